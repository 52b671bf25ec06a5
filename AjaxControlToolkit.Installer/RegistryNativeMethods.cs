/*
 * Wraps advapi32's RegLoadAppKey to load a hive file as a process-private key with full access.
 * The handle is returned as an int. Exceptions and non-zero result codes are logged rather than
 * thrown.
 */
using System;
using System.Runtime.InteropServices;

namespace AjaxControlToolkit.Installer {
    internal class RegistryNativeMethods {
        /// <summary>
        /// Option flag passed so the loaded key is private to this process.
        /// </summary>
        const int REG_PROCESS_APPKEY = 0x00000001;

        // https://msdn.microsoft.com/en-us/library/windows/desktop/ms724885(v=vs.85).aspx
        [Flags]
        public enum RegSAM {
            /// <summary>
            /// Only the full-access right is defined, because it is the only one passed.
            /// </summary>
            AllAccess = 0xF003F
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegLoadAppKey(string hiveFile,
                                        out int hKey,
                                        RegSAM samDesired,
                                        int options,
                                        int reserved);

        // https://msdn.microsoft.com/en-us/library/windows/desktop/ms724881(v=vs.85).aspx
        public static int RegLoadAppKey(string hiveFile) {
            // Starts at 0, so an exception during the call returns 0.
            int key = 0;
            int result = 0;
            try {
                result = RegLoadAppKey(hiveFile, out key, RegSAM.AllAccess, REG_PROCESS_APPKEY, 0);
            } catch(Exception e) {
                Logger.Log(e, $"Failed during RegLoadAppKey for file {hiveFile}");
            }
            // Zero means success; any other result is logged as an error code, but the key value
            // is still returned.
            if(result != 0)
                Logger.Log($"Failed during RegLoadAppKey for file {hiveFile}. Error code: {result}", NLog.LogLevel.Error);

            return key;
        }
    }
}
