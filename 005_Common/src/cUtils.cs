using System;
using System.Runtime.InteropServices;

namespace Common
{
    public static class cUtils
    {
        [DllImport("sfc.dll")]
        private static extern bool SfcIsFileProtected(IntPtr RpcHandle, [MarshalAs(UnmanagedType.LPWStr)] string ProtFileName);

        /// <summary>
        /// True for a file that Windows File Protection guards. Where that service does not
        /// exist (sfc.dll missing) no file is protected.
        /// </summary>
        public static bool IsFileProtected(string sFilePath)
        {
            try
            {
                return SfcIsFileProtected(IntPtr.Zero, sFilePath);
            }
            catch (DllNotFoundException)
            {
                return false;
            }
        }
    }
}
