/*
 * Builds the default lists of paths that scanning skips: the hibernation and page files on the
 * system drive, and the system-volume, recycle-bin and recovery folders at the root of each
 * logical drive. The static constructor fills both lists once, before either getter can run. Every
 * entry is lower-cased to match the lower-cased comparisons used when excluding files. Both
 * getters return the same list objects every time, so a change made through one reference is seen
 * by every later caller.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ScanEngine
{
    public static class cDefaultExclusion
    {
        private static List<string> lsDefaultFileExclusion = null;
        private static List<string> lsDefaultFolderExclusion = null;

        public static List<string> GetDefaultFileExclusion()
        {
            return lsDefaultFileExclusion;
        }

        public static List<string> GetDefaultFolderExclusion()
        {
            return lsDefaultFolderExclusion;
        }

        /// <summary>
        /// Creates both lists before filling them, so the getters never return null even if filling
        /// fails partway.
        /// </summary>
        static cDefaultExclusion()
        {
            lsDefaultFileExclusion = new List<string>();
            lsDefaultFolderExclusion = new List<string>();
            SetDefaultFileExclusion();
            SetDefaultFolderExclusion();
        }

        private static void SetDefaultFileExclusion()
        {
            // Any failure is swallowed, which leaves whatever entries were already added; an empty
            // list is a possible result.
            try
            {
                // If SystemDrive is unset, the null concatenates as empty, so the root becomes
                // "\\" and the entries become "\\hiberfil.sys" and "\\pagefile.sys".
                string sDrive = Environment.GetEnvironmentVariable("SystemDrive") + "\\";
                string currentPath = Path.Combine(sDrive, "hiberfil.sys").ToLower();
                lsDefaultFileExclusion.Add(currentPath);

                currentPath = Path.Combine(sDrive, "pagefile.sys").ToLower();
                lsDefaultFileExclusion.Add(currentPath);
            }
            catch (Exception)
            {
            }
        }

        private static void SetDefaultFolderExclusion()
        {
            string currentPath = string.Empty;
            try
            {
                // Drive strings arrive as roots such as "C:\\", so the first entry for that drive
                // becomes "c:\\system volume information".
                string[] arrayAllDrives = Environment.GetLogicalDrives();
                foreach (string sDrive in arrayAllDrives)
                {
                    currentPath = Path.Combine(sDrive, "System Volume Information").ToLower();
                    lsDefaultFolderExclusion.Add(currentPath);

                    currentPath = Path.Combine(sDrive, "$RECYCLE.BIN").ToLower();
                    lsDefaultFolderExclusion.Add(currentPath);

                    currentPath = Path.Combine(sDrive, "Recovery").ToLower();
                    lsDefaultFolderExclusion.Add(currentPath);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
