/*
 * Each test gets a Visual Studio 14.0 set up from scratch: an Install flag and an InstallDir in
 * the registry, an empty VSIXInstaller.exe and an extension manifest. The tests then check what
 * EnvironmentInfo.GetEnvironmentInfo reports from that setup. xUnit creates a new instance for
 * every test and calls Dispose after it, so no test sees another's folders or keys. The last test
 * only maps installer exit codes to messages.
 */
using System;
using System.IO;
using AjaxControlToolkit.Installer;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Detection under Mono's emulated registry: a Visual Studio 2015 registered as the machine
    /// registers it, its IDE folder a temp folder, and the extension installed for the user.
    /// </summary>
    public class InstallerTests : IDisposable
    {
        const string Servicing = @"Software\Wow6432Node\Microsoft\DevDiv\VS\Servicing\14.0\community";
        const string VisualStudio = @"Software\Wow6432Node\Microsoft\VisualStudio\14.0";
        /// <summary>
        /// The GUID suffixes give every test instance its own folders, so one test's leftovers
        /// cannot be found by the next.
        /// </summary>
        readonly string ideFolder = Path.Combine(Path.GetTempPath(), "ide-" + Guid.NewGuid());
        readonly string extensionFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "Microsoft", "VisualStudio", "14.0", "Extensions", "test-" + Guid.NewGuid());

        public InstallerTests()
        {
            Directory.CreateDirectory(ideFolder);
            Directory.CreateDirectory(extensionFolder);
            // The file is empty. The second test shows that only whether it exists decides
            // VsixInstallerPath.
            File.WriteAllText(Path.Combine(ideFolder, "VSIXInstaller.exe"), "");
            // The Identity Id must equal VsixInfo.Id. Its Version 17.1.1 is what the first test
            // expects back as VsixVersion.
            File.WriteAllText(Path.Combine(extensionFolder, "extension.vsixmanifest"),
                "<PackageManifest xmlns='http://schemas.microsoft.com/developer/vsx-schema/2011'><Metadata>" +
                "<Identity Id='" + VsixInfo.Id + "' Version='17.1.1' /></Metadata></PackageManifest>");
            using (var key = Registry.LocalMachine.CreateSubKey(Servicing))
                key.SetValue("Install", 1);
            using (var key = Registry.LocalMachine.CreateSubKey(VisualStudio))
                key.SetValue("InstallDir", ideFolder);
        }

        public void Dispose()
        {
            // Passing false makes the delete quietly skip a key that is already gone instead of
            // throwing.
            Registry.LocalMachine.DeleteSubKeyTree(Servicing, false);
            Registry.LocalMachine.DeleteSubKeyTree(VisualStudio, false);
            Directory.Delete(ideFolder, true);
            Directory.Delete(extensionFolder, true);
        }

        [Fact]
        public void FindsTheLegacyInstanceItsInstallerAndTheExtensionVersion()
        {
            var info = EnvironmentInfo.GetEnvironmentInfo();

            var vs = Assert.Single(info.InstalledVS);
            Assert.Equal(new Version(14, 0), vs.Instance.Version);
            // An instance found through these registry keys is expected to carry no ID.
            Assert.Null(vs.Instance.ID);
            Assert.Equal(new Version(17, 1, 1), vs.VsixVersion);
            Assert.Equal(extensionFolder, vs.VsixPath);
            Assert.Equal(Path.Combine(ideFolder, "VSIXInstaller.exe"), info.VsixInstallerPath);
            Assert.True(info.Validate());
        }

        [Fact]
        public void WithoutAnInstallerThereIsNothingToRun()
        {
            // The installer is removed before detection runs, while the registry keys stay in
            // place.
            File.Delete(Path.Combine(ideFolder, "VSIXInstaller.exe"));

            var info = EnvironmentInfo.GetEnvironmentInfo();

            Assert.Single(info.InstalledVS);
            Assert.Null(info.VsixInstallerPath);
            // Validate fails when there is no installer to run, even though an instance was found.
            Assert.False(info.Validate());
        }

        [Fact]
        public void InstallerExitCodesReadAsMessages()
        {
            Assert.Equal("The extension is already installed", VsixInstallerWrapper.GetMessage(1001));
            // -5 has no message of its own, so it falls back to the generic text.
            Assert.Equal("The installer failed with an unknown error", VsixInstallerWrapper.GetMessage(-5));
        }
    }
}
