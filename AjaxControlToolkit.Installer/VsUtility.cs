namespace AjaxControlToolkit.Installer {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// The Visual Studio versions the installer targets and where their extensions are installed.
    /// </summary>
    public static class VsUtility {
        public static readonly Version V2017 = new Version(15, 0);

        public static readonly IEnumerable<Version> TargetVersions = new[] {
            new Version(12, 0), new Version(14, 0), V2017, new Version(16, 0), new Version(17, 0)
        };

        /// <summary>
        /// Edition keys under DevDiv\VS\Servicing of the versions before 2017, which have no setup
        /// API.
        /// </summary>
        public static readonly IDictionary<Version, string[]> EditionsRegistryMnemonics = new Dictionary<Version, string[]> {
            { new Version(12, 0), new[] { "ultimate", "premium", "professional", "community", "vwdexpress" } },
            { new Version(14, 0), new[] { "enterprise", "professional", "community", "vwdexpress" } }
        };

        static readonly IDictionary<int, string> ReleaseYears = new Dictionary<int, string> {
            { 12, "2013" }, { 14, "2015" }, { 15, "2017" }, { 16, "2019" }, { 17, "2022" }
        };

        public static string GetReadableVersion(Version version) {
            string year;
            return ReleaseYears.TryGetValue(version.Major, out year) ? year : version.ToString();
        }

        /// <summary>
        /// Searches the instance's per-user extension folder, then its per-machine one under the
        /// IDE folder, for the extension.vsixmanifest whose identity is the given id.
        /// </summary>
        public static XmlDocument GetExtensionManifestById(VsInstance instance, string id) {
            string userFolder = instance.ID == null ? instance.Version.ToString() : instance.Version.Major + ".0_" + instance.ID;
            var extensionFolders = new[] {
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft", "VisualStudio", userFolder, "Extensions"),
                Path.Combine(EnvironmentInfo.GetInstallDirFor(instance), "Extensions")
            };
            foreach(string manifestPath in extensionFolders.Where(Directory.Exists)
                .SelectMany(f => Directory.EnumerateFiles(f, "extension.vsixmanifest", SearchOption.AllDirectories))) {
                var manifest = new XmlDocument();
                try {
                    manifest.Load(manifestPath);
                } catch(XmlException e) {
                    Logger.Log(e, "Unable to read " + manifestPath);
                    continue;
                }
                if(VsixInfo.GetIdentity(manifest, "Id") == id) {
                    Logger.Log("Extension manifest found: " + manifestPath, NLog.LogLevel.Info);
                    return manifest;
                }
            }
            return null;
        }
    }
}
