namespace AjaxControlToolkit.Installer {
    using System;

    /// <summary>
    /// A Visual Studio instance with the extension's installed version and folder (null when it is
    /// not installed there) and the path of its VSIXInstaller.exe (empty when it has none).
    /// </summary>
    public class VsInfo {
        public VsInfo(VsInstance instance, Version vsixVersion, string vsixInstallerPath, string vsixPath) {
            Instance = instance;
            VsixVersion = vsixVersion;
            VsixInstallerPath = vsixInstallerPath;
            VsixPath = vsixPath;
        }

        public VsInstance Instance { get; private set; }
        public Version VsixVersion { get; private set; }
        public string VsixInstallerPath { get; private set; }
        public string VsixPath { get; private set; }
    }
}
