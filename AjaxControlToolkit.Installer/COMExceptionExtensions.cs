/*
 * Adds a GetHResult extension to COMException that serializes the exception into a
 * SerializationInfo and reads back the integer stored under "HResult"; GetQuery's exception filter
 * relies on it to recognize REGDB_E_CLASSNOTREG.
 */
namespace AjaxControlToolkit.Installer {
    using System.Runtime.InteropServices;

    static class COMExceptionExtensions {
        public static int GetHResult(this COMException ex) {
            var info = new System.Runtime.Serialization.SerializationInfo(typeof(COMException), new System.Runtime.Serialization.FormatterConverter());
            ex.GetObjectData(info, new System.Runtime.Serialization.StreamingContext());
            return info.GetInt32("HResult");
        }
    }
}
