namespace AjaxControlToolkit.Installer {
    using System;

    /// <summary>
    /// One installed Visual Studio; ID is the setup instance id, null for versions before 2017.
    /// </summary>
    public class VsInstance {
        public VsInstance(Version version, string id) {
            Version = version;
            ID = id;
        }

        public Version Version { get; private set; }
        public string ID { get; private set; }
    }
}
