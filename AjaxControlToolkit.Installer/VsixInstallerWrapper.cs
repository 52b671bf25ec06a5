namespace AjaxControlToolkit.Installer {
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// Runs VSIXInstaller.exe quietly to install or uninstall the extension, and reads its exit
    /// codes.
    /// </summary>
    public static class VsixInstallerWrapper {
        static readonly IDictionary<int, string> Messages = new Dictionary<int, string> {
            { 0, "The operation completed successfully" },
            { 1001, "The extension is already installed" },
            { 1002, "The extension is not installed" },
            { 2001, "The installer's command line is invalid" },
            { 2003, "No installed Visual Studio can take the extension" },
            { 2004, "Visual Studio or another blocking process is running" }
        };

        public static string GetMessage(int exitCode) {
            string message;
            return Messages.TryGetValue(exitCode, out message) ? message : "The installer failed with an unknown error";
        }

        /// <summary>
        /// Installs the given package, or uninstalls the extension by its id, in the instances that
        /// have a setup instance id (every applicable one when none has), and gives the exit code.
        /// </summary>
        public static int Run(EnvironmentInfo info, bool installFlag, string vsixFile) {
            string arguments = installFlag ? "/quiet /admin \"" + vsixFile + "\"" : "/quiet /admin /uninstall:" + VsixInfo.Id;
            var instanceIds = info.InstalledVS.Select(vs => vs.Instance.ID).Where(id => id != null).ToArray();
            if(instanceIds.Any())
                arguments += " /instanceIds:" + string.Join(",", instanceIds);

            Logger.Log(info.VsixInstallerPath + " " + arguments, NLog.LogLevel.Info);
            using(var process = Process.Start(new ProcessStartInfo(info.VsixInstallerPath, arguments) { UseShellExecute = false })) {
                process.WaitForExit();
                Logger.Log(string.Format("Exit code {0}: {1}", process.ExitCode, GetMessage(process.ExitCode)), NLog.LogLevel.Info);
                return process.ExitCode;
            }
        }
    }
}
