namespace AjaxControlToolkit.Installer {
    using System;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// The extension this installer carries, and what its installed manifest says of it.
    /// </summary>
    public static class VsixInfo {
        public const string Id = "AjaxControlToolkit.VsExtension";

        /// <summary>
        /// The manifest's Identity Version, or the fallback when the manifest gives none.
        /// </summary>
        public static Version GetVsixVersion(XmlDocument manifest, string fallbackVersion) {
            return new Version(GetIdentity(manifest, "Version") ?? fallbackVersion);
        }

        /// <summary>
        /// The folder the extension is installed in: the one that holds its manifest.
        /// </summary>
        public static string GetVsixPath(XmlDocument manifest) {
            return Path.GetDirectoryName(new Uri(manifest.BaseURI).LocalPath);
        }

        internal static string GetIdentity(XmlDocument manifest, string attribute) {
            var node = manifest.SelectSingleNode("//*[local-name()='Identity']/@" + attribute);
            return node == null ? null : node.Value;
        }
    }
}
