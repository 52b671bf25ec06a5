/*
 * Finds installed Visual Studio instances and chooses the VSIXInstaller.exe to run.
 * GetEnvironmentInfo walks VsUtility.TargetVersions. Versions below 2017 are detected through
 * servicing registry keys, and later ones through the Setup Configuration COM API, which falls
 * back to the native DLL when the COM class is not registered. For each instance it reads the
 * toolkit's extension manifest and resolves the IDE directory through a fallback chain: setup
 * configuration, HKLM, the COMNTOOLS environment variable, then HKCU. Most lookups log failures
 * and return empty strings or empty lists instead of throwing, so Validate is the point where a
 * usable result is checked.
 */
namespace AjaxControlToolkit.Installer {
    using Microsoft.VisualStudio.Setup.Configuration;
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;
    using System.Xml;

    public class EnvironmentInfo {
        /// <summary>
        /// HRESULT for "class not registered". When COM activation of SetupConfiguration fails with
        /// this code, GetQuery switches to the native export.
        /// </summary>
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        /// <summary>
        /// Native entry point that GetQuery uses only after COM activation fails with
        /// REGDB_E_CLASSNOTREG. A negative return value is treated as a failing HRESULT.
        /// </summary>
        [DllImport("Microsoft.VisualStudio.Setup.Configuration.Native.dll", ExactSpelling = true)]
        private static extern int GetSetupConfiguration(
            [MarshalAs(UnmanagedType.Interface), Out] out ISetupConfiguration configuration,
            IntPtr reserved);

        /// <summary>
        /// The constructor is private, so instances exist only through GetEnvironmentInfo, which
        /// always fills InstalledVS before returning.
        /// </summary>
        private EnvironmentInfo() { }

        public string VsixInstallerPath { get; private set; }
        public IEnumerable<VsInfo> InstalledVS { get; private set; }
        /// <summary>
        /// True only when a non-blank installer path was chosen and at least one instance was
        /// detected. InstalledVS must already be set, or Any would throw.
        /// </summary>
        public bool Validate() {
            return
                !string.IsNullOrWhiteSpace(VsixInstallerPath) &&
                InstalledVS.Any();
        }

        public static EnvironmentInfo GetEnvironmentInfo() {
            EnvironmentInfo info = new EnvironmentInfo();

            info.InstalledVS = PopulateInstalledVSs();
            // Skips instances whose installer path is blank and takes the one with the highest
            // target version. For example, a 15.0 instance and a 16.0 instance that both have
            // paths yield the 16.0 path. Instances sharing a version keep their enumeration order,
            // because OrderByDescending is stable. If no instance has a path, the result is null.
            info.VsixInstallerPath = info.InstalledVS
                .Where(vs => !string.IsNullOrWhiteSpace(vs.VsixInstallerPath))
                .OrderByDescending(vs => vs.Instance.Version)
                .Select(vs => vs.VsixInstallerPath)
                .FirstOrDefault();

            // Logs every instance's path, including empty ones, so the log shows which instances
            // lacked VSIXInstaller.exe.
            foreach(VsInfo vs in info.InstalledVS)
                Logger.Log(vs.VsixInstallerPath, NLog.LogLevel.Info);
            Logger.Log("Vsix installer path is " + info.VsixInstallerPath, NLog.LogLevel.Info);

            return info;
        }

        static ICollection<VsInfo> PopulateInstalledVSs() {
            List<VsInfo> installedVSs = new List<VsInfo>();

            foreach(Version version in VsUtility.TargetVersions) {
                foreach(VsInstance vsInstance in GetInstalledInstances(version)) {
                    Version vsixVersion = null;
                    string vsixPath = null;
                    // When no manifest matches VsixInfo.Id, vsixVersion and vsixPath stay null.
                    // The instance is still recorded.
                    XmlDocument manifest = VsUtility.GetExtensionManifestById(vsInstance, VsixInfo.Id);
                    if(manifest != null) {
                        vsixVersion = VsixInfo.GetVsixVersion(manifest, "15.1.0.0");
                        vsixPath = VsixInfo.GetVsixPath(manifest);
                    }
                    // Every detected instance is added, even one with no manifest or with an empty
                    // installer path; only the selection in GetEnvironmentInfo filters them.
                    installedVSs.Add(new VsInfo(vsInstance, vsixVersion, GetInstallerPath(vsInstance), vsixPath));
                }
            }

            return installedVSs;
        }

        /// <summary>
        /// Returns the full path to VSIXInstaller.exe inside the resolved IDE directory, or an
        /// empty string when the file is not there.
        /// </summary>
        static string GetInstallerPath(VsInstance instance) {
            string filePath = Path.Combine(GetInstallDirFor(instance), "VSIXInstaller.exe");
            if(File.Exists(filePath)) {
                Logger.Log(filePath + " EXISTS", NLog.LogLevel.Trace);
                return filePath;
            } else {
                Logger.Log(filePath + " does not exist", NLog.LogLevel.Trace);
                return string.Empty;
            }
        }

        /// <summary>
        /// Tries the sources in a fixed order and returns the first non-blank answer. If all four
        /// fail, it logs an error and returns an empty string.
        /// </summary>
        internal static string GetInstallDirFor(VsInstance vsInstance) {
            string vsInstallDir = GetInstallDirFromSetupConfiguration(vsInstance);
            if(!string.IsNullOrWhiteSpace(vsInstallDir))
                return vsInstallDir;

            vsInstallDir = GetInstallDirFromHklm(vsInstance.Version);
            if(!string.IsNullOrWhiteSpace(vsInstallDir))
                return vsInstallDir;

            vsInstallDir = GetInstallDirFromEnvVariable(vsInstance.Version);
            if(!string.IsNullOrWhiteSpace(vsInstallDir))
                return vsInstallDir;

            vsInstallDir = GetInstallDirFromHkcu(vsInstance.Version);
            if(!string.IsNullOrWhiteSpace(vsInstallDir))
                return vsInstallDir;

            Logger.Log("Unable to get InstallDir for Visual Studio " + VsUtility.GetReadableVersion(vsInstance.Version), NLog.LogLevel.Error);
            return string.Empty;
        }

        /// <summary>
        /// Matches the setup instance by ID. Legacy instances carry a null ID, match nothing and
        /// return null, so their lookup falls through to the registry. The result joins the
        /// installation path with the directory part of the product path; for a product path of
        /// Common7\IDE\devenv.exe, the result is the installation path plus Common7\IDE.
        /// </summary>
        static string GetInstallDirFromSetupConfiguration(VsInstance vsInstance) {
            IEnumerable<ISetupInstance2> vsInstances = GetVisualStudioInstances(vsInstance.Version.Major);
            ISetupInstance2 instance = vsInstances.FirstOrDefault(i => i.GetInstanceId() == vsInstance.ID);
            if(instance == null)
                return null;

            string installationPath = instance.GetInstallationPath();
            return Path.Combine(installationPath, Path.GetDirectoryName(instance.GetProductPath()));
        }

        static string GetInstallDirFromEnvVariable(Version version) {
            // The variable name is built from major and minor with no separator. Version 14.0
            // reads VS140COMNTOOLS.
            string commonTools = Environment.GetEnvironmentVariable(string.Format("VS{0}{1}COMNTOOLS", version.Major, version.Minor));
            if(string.IsNullOrWhiteSpace(commonTools))
                return string.Empty;

            Logger.Log(string.Format("CommonTools dir for Visual Studio {0}: {1}", VsUtility.GetReadableVersion(version), commonTools), NLog.LogLevel.Info);

            string vsInstallDir = string.Empty;
            try {
                // Goes up two levels from the tools path and appends IDE. The trailing separator
                // matters: "C:\VS\Common7\Tools\" gives "C:\VS\Common7\IDE\", but
                // "C:\VS\Common7\Tools" would give "C:\VS\IDE\". Any failure, such as a missing
                // parent, is logged and leaves the empty string.
                vsInstallDir = Path.Combine(Directory.GetParent(commonTools).Parent.FullName, @"IDE\");
            } catch(Exception) {
                Logger.Log("Unable to get path for " + commonTools, NLog.LogLevel.Error);
            }
            return vsInstallDir;
        }

        static string GetInstallDirFromHkcu(Version version) {
            // Uses the full Version string, so 14.0 opens
            // Software\Microsoft\VisualStudio\14.0_Config.
            string regKey = @"Software\Microsoft\VisualStudio\" + version + @"_Config";
            try {
                using(RegistryKey key = Registry.CurrentUser.OpenSubKey(regKey)) {
                    if(key == null) {
                        Logger.Log(string.Format("RegKey '{0}' not found", regKey), NLog.LogLevel.Warn);
                        return string.Empty;
                    }

                    // A missing value gives null, which the caller treats as not found. A
                    // non-string value throws InvalidCastException, which is caught below and
                    // turned into an empty string.
                    string vsInstallDir = (string)key.GetValue("InstallDir");
                    Logger.Log(string.Format("InstallDir for {0}: {1}", VsUtility.GetReadableVersion(version), vsInstallDir), NLog.LogLevel.Info);
                    return vsInstallDir;
                }
            } catch(Exception e) {
                Logger.Log(e, "Error while getting InstallDir for " + version);
                return string.Empty;
            }
        }

        static string GetInstallDirFromHklm(Version version) {
            // On a 64-bit OS the 32-bit view is read explicitly, for example
            // Software\Wow6432Node\Microsoft\VisualStudio\14.0.
            string regKey = string.Format(@"{0}\Microsoft\VisualStudio\{1}.{2}", Environment.Is64BitOperatingSystem ? @"Software\Wow6432Node" : "Software", version.Major, version.Minor);
            try {
                using(RegistryKey key = Registry.LocalMachine.OpenSubKey(regKey)) {
                    if(key == null) {
                        Logger.Log(string.Format("RegKey '{0}' not found", regKey), NLog.LogLevel.Warn);
                        return string.Empty;
                    }

                    string vsInstallDir = (string)key.GetValue("InstallDir");
                    Logger.Log(string.Format("InstallDir for {0}: {1}", VsUtility.GetReadableVersion(version), vsInstallDir), NLog.LogLevel.Info);
                    return vsInstallDir;
                }
            } catch(Exception e) {
                Logger.Log(e, "Error while getting InstallDir for " + version);
                return string.Empty;
            }
        }

        /// <summary>
        /// Pre-2017 versions yield at most one instance with a null ID. Later versions yield one
        /// instance per setup instance of that major version, excluding the BuildTools product.
        /// </summary>
        public static IEnumerable<VsInstance> GetInstalledInstances(Version version) {
            if(version < VsUtility.V2017) {
                if(CheckLegacyVersionIsInstalled(version))
                    return new List<VsInstance> { new VsInstance(version, null) };
                else
                    return new List<VsInstance>();
            }

            // This query is lazy. The instance list is fetched once inside
            // GetVisualStudioInstances, but logging, Any and Select each rerun the filters and
            // their COM getter calls.
            var vsInstances = GetVisualStudioInstances(version.Major)
                .Where(i => i.GetProduct().GetId() != "Microsoft.VisualStudio.Product.BuildTools");
            foreach(var vsInstance in vsInstances)
                LogInstanceInfo(vsInstance, version);
            if(!vsInstances.Any())
                Logger.Log(string.Format("VisualStudio {0} not detected", VsUtility.GetReadableVersion(version)), NLog.LogLevel.Info);
            return vsInstances.Select(i => new VsInstance(version, i.GetInstanceId()));
        }

        /// <summary>
        /// Fetches every registered instance eagerly, then filters by version. If enumeration fails
        /// partway, the error is logged and the instances already collected are still returned.
        /// </summary>
        static IEnumerable<ISetupInstance2> GetVisualStudioInstances(int majorVersion) {
            var setupInstances = new List<ISetupInstance2>();
            try {
                var enumerator = ((ISetupConfiguration2)GetQuery()).EnumAllInstances();
                // A one-element buffer is reused. Next(1, ...) is called until it reports zero
                // fetched items.
                var instances = new ISetupInstance2[1];
                int fetched;
                do {
                    enumerator.Next(1, instances, out fetched);
                    if(fetched > 0)
                        setupInstances.Add(instances[0]);
                } while(fetched > 0);
            } catch(Exception e) {
                Logger.Log(e, "Error while querying ISetupConfiguration2 instances");
            }
            // The trailing dot keeps majors apart: 15 matches "15.9.28307.1000" but 1 does not
            // match "16.0". Instances with an empty product path are dropped.
            return setupInstances.Where(i => !string.IsNullOrEmpty(i.GetProductPath()) && i.GetInstallationVersion().StartsWith(majorVersion + "."));
        }

        /// <summary>
        /// Installation path is logged only for instances with the Local flag, and product path and
        /// workloads only for those with the Registered flag.
        /// </summary>
        static void LogInstanceInfo(ISetupInstance2 instance, Version version) {
            var state = instance.GetState();
            Logger.Log(string.Format("VisualStudio detected, InstanceId: {0} ({1}, {2})", instance.GetInstanceId(), state == InstanceState.Complete ? "Complete" : "Incomplete", ((uint)state).ToString("X2")), NLog.LogLevel.Info);
            Logger.Log(string.Format("InstallationVersion: {0}", instance.GetInstallationVersion()), NLog.LogLevel.Info);
            if((state & InstanceState.Local) == InstanceState.Local) {
                Logger.Log(string.Format("InstallationPath: {0}", instance.GetInstallationPath()), NLog.LogLevel.Info);
            }
            if((state & InstanceState.Registered) == InstanceState.Registered) {
                Logger.Log(string.Format("ProductPath: {0}", instance.GetProductPath()), NLog.LogLevel.Info);
                IEnumerable<ISetupPackageReference> workloads = GetWorkloads(instance.GetPackages());
                PrintWorkloads(workloads);
                Logger.Log(string.Format("VisualStudio {0} {1} detected", VsUtility.GetReadableVersion(version), instance.GetProduct().GetId()), NLog.LogLevel.Info);
            }
        }

        static IEnumerable<ISetupPackageReference> GetWorkloads(ISetupPackageReference[] setupPackageReference) {
            // GetType here is the package reference's own string-returning member, not
            // object.GetType. The string comparison overload only accepts strings.
            return setupPackageReference.Where(p => string.Equals(p.GetType(), "Workload", StringComparison.OrdinalIgnoreCase));
        }
        static void PrintWorkloads(IEnumerable<ISetupPackageReference> workloads) {
            // Workloads are logged in ID order, so logs from different runs can be compared line
            // by line.
            foreach(var workload in workloads.OrderBy(w => w.GetId()))
                Logger.Log(string.Format(workload.GetId()), NLog.LogLevel.Info);
        }

        /// <summary>
        /// Other COM errors are not caught here. They propagate to GetVisualStudioInstances, which
        /// logs them and returns no instances.
        /// </summary>
        static ISetupConfiguration GetQuery() {
            try {
                return new SetupConfiguration();
            } catch(System.Runtime.InteropServices.COMException ex) when(ex.GetHResult() == REGDB_E_CLASSNOTREG) {
                // Fallback to the native COM API from the library DLL directly
                ISetupConfiguration setupConfiguration;
                // A negative result is rethrown as a COMException carrying that code.
                int err = GetSetupConfiguration(out setupConfiguration, IntPtr.Zero);
                if(err < 0)
                    throw new System.Runtime.InteropServices.COMException("Failed to get query", err);
                return setupConfiguration;
            }
        }

        /// <summary>
        /// Checks each edition mnemonic for the version in order and returns true at the first
        /// whose servicing key has an Install value of 1.
        /// </summary>
        static bool CheckLegacyVersionIsInstalled(Version version) {
            string arch = Environment.Is64BitOperatingSystem ? @"Software\Wow6432Node\" : @"Software\";
            foreach(string edition in VsUtility.EditionsRegistryMnemonics[version]) {
                try {
                    var regKey = string.Format(@"{0}\Microsoft\DevDiv\VS\Servicing\{1}\{2}", arch, version, edition);
                    using(RegistryKey key = Registry.LocalMachine.OpenSubKey(regKey)) {
                        // The nullable cast turns a missing value into null, which fails the
                        // comparison. A non-integer value throws and is logged as a warning, and
                        // the loop moves on to the next edition.
                        if(key != null && (int?)key.GetValue("Install") == 1) {
                            Logger.Log(string.Format("VisualStudio {0} {1} detected", VsUtility.GetReadableVersion(version), edition), NLog.LogLevel.Info);
                            return true;
                        }
                    }
                } catch {
                    Logger.Log(string.Format("Unable to check VisualStudio {0} {1}", VsUtility.GetReadableVersion(version), edition), NLog.LogLevel.Warn);
                }
            }
            Logger.Log(string.Format("VisualStudio {0} not detected", VsUtility.GetReadableVersion(version)), NLog.LogLevel.Info);
            return false;
        }
    }
}
