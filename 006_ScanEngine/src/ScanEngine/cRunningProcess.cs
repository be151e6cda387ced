/*
 * Collects the executable paths of the running processes. For each process, GetRunningProcess
 * opens a query-only handle, reads the image path through Win32, closes the handle and appends the
 * path to the caller's list if it is non-empty and not already present. On systems older than
 * version 6, the kernel returns device-form paths. These are rewritten to drive letters using a
 * map built from QueryDosDevice before any process is read. A failure for one process is logged
 * and the rest are still read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using Common;

namespace ScanEngine
{
    public class cRunningProcess
    {
        #region Native Methods

        /// <summary>
        /// lpdwSize carries the buffer capacity in characters on input and the written length on
        /// return.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool QueryFullProcessImageName(
                [In] IntPtr hProcess,
                [In] int dwFlags,
                [Out, MarshalAs(UnmanagedType.LPTStr)] StringBuilder lpExeName,
                ref int lpdwSize);

        /// <summary>
        /// Returns the image path in device form, with a device name in place of the drive letter,
        /// hence the drive map in GetRunningProcess.
        /// </summary>
        [DllImport("psapi.dll")]
        static extern uint GetProcessImageFileName(
                IntPtr hProcess,
                [Out] StringBuilder lpImageFileName,
                [In, MarshalAs(UnmanagedType.U4)] int nSize);

        /// <summary>
        /// Writes the device target for a drive name given without a trailing backslash, such as
        /// "C:".
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern uint QueryDosDevice(string lpDeviceName, StringBuilder lpTargetPath, int ucchMax);

        // https://msdn.microsoft.com/en-us/library/windows/desktop/ms684880(v=vs.85).aspx
        [Flags]
        public enum ProcessAccessFlags : uint
        {
            All = 0x001F0FFF,
            Terminate = 0x00000001,
            CreateThread = 0x00000002,
            VirtualMemoryOperation = 0x00000008,
            VirtualMemoryRead = 0x00000010,
            VirtualMemoryWrite = 0x00000020,
            DuplicateHandle = 0x00000040,
            CreateProcess = 0x000000080,
            SetQuota = 0x00000100,
            SetInformation = 0x00000200,
            QueryInformation = 0x00000400,
            QueryLimitedInformation = 0x00001000,
            Synchronize = 0x00100000
        }

        // https://msdn.microsoft.com/en-us/library/windows/desktop/ms684320(v=vs.85).aspx
        [DllImport("kernel32.dll")]
        public static extern IntPtr OpenProcess(ProcessAccessFlags processAccess, bool bInheritHandle, int processId);

        // https://msdn.microsoft.com/en-us/library/windows/desktop/ms724211(v=vs.85).aspx
        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);

        #endregion Native Methods

        #region Public Methods

        /// <summary>
        /// Appends to the list the caller passes and never clears it. Entries already present block
        /// duplicates, and several instances of one executable yield one entry.
        /// </summary>
        public static void GetRunningProcess(ref List<string> lsRunningProcess)
        {
            try
            {
                Process[] processList = Process.GetProcesses();

                Dictionary<string, string> dictDriveMap = new Dictionary<string, string>();
                // The drive map is built only for systems older than version 6, because only that
                // branch receives device paths.
                if (Environment.OSVersion.Version.Major < 6) // if windows < vista
                {
                    string objDrive = string.Empty;
                    foreach (string drive in Environment.GetLogicalDrives())
                    {
                        objDrive = drive;
                        // Strips the trailing backslash, so "C:\\" becomes "C:" as QueryDosDevice
                        // expects. The map then pairs the lower-cased device target with "c:".
                        if (objDrive.EndsWith("\\"))
                        {
                            objDrive = objDrive.Substring(0, objDrive.Length - 1);
                        }
                        StringBuilder lpTargetPath = new StringBuilder(250);
                        QueryDosDevice(objDrive, lpTargetPath, 250);
                        string sDefValue = lpTargetPath.ToString();
                        if (!string.IsNullOrEmpty(sDefValue))
                        {
                            sDefValue = sDefValue.ToLower();
                            string sDrivePath = objDrive.ToLower();
                            dictDriveMap.Add(sDefValue, sDrivePath);
                        }
                    }
                }

                foreach (Process unknownProcess in processList)
                {
                    try
                    {
                        string exeFilePath = string.Empty;
                        // Limited query access is enough for the path calls and is granted for
                        // more processes than full query access. Systems before Vista do not know
                        // it, so they ask for full query access.
                        IntPtr hProcess = OpenProcess(Environment.OSVersion.Version.Major > 5 ? ProcessAccessFlags.QueryLimitedInformation : ProcessAccessFlags.QueryInformation, false, unknownProcess.Id);

                        #region OS NewGen

                        if (Environment.OSVersion.Version.Major > 5) // if windows == vista or greater 
                        {
                            // Capacity of 1024 characters; the call overwrites nChars with the
                            // actual length.
                            int nChars = 1024;
                            StringBuilder Buff = new StringBuilder(nChars);

                            //https://msdn.microsoft.com/en-us/library/windows/desktop/ms684919(v=vs.85).aspx
                            //must be vista or greater
                            QueryFullProcessImageName(hProcess, 0, Buff, ref nChars);
                            exeFilePath = Buff.ToString();
                        }
                        #endregion
                        #region OS OldAtHeart
                        else //else OLD OS
                        {
                            StringBuilder Buff = new StringBuilder(1024);
                            //https://msdn.microsoft.com/en-us/library/windows/desktop/ms683217(v=vs.85).aspx
                            // must be XP or greater
                            GetProcessImageFileName(hProcess, Buff, 1024);
                            exeFilePath = Buff.ToString();

                            // Old-system paths are lower-cased so they match the lower-cased map
                            // keys. Vista-and-later paths keep their original case.
                            if (!string.IsNullOrEmpty(exeFilePath))
                            {
                                exeFilePath = exeFilePath.ToLower();
                            }

                            foreach (KeyValuePair<string, string> oDriveMap in dictDriveMap)
                            {
                                // The first matching device prefix is swapped for its drive
                                // letter. For example, "\\device\\harddiskvolume1\\a.exe" with key
                                // "\\device\\harddiskvolume1" becomes "c:\\a.exe".
                                if (exeFilePath.StartsWith(oDriveMap.Key))
                                {
                                    exeFilePath = exeFilePath.Replace(oDriveMap.Key, oDriveMap.Value);
                                    break;
                                }
                            }
                        }
                        #endregion

                        CloseHandle(hProcess);

                        // Contains is an exact, case-sensitive comparison, so one path returned in
                        // two different casings would be stored twice.
                        if (!string.IsNullOrEmpty(exeFilePath) && !lsRunningProcess.Contains(exeFilePath))
                        {
                            lsRunningProcess.Add(exeFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        cErrorLog.WriteLog("cScanner", "GetRunningProcess-mainmodule", ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "GetRunningProcess", ex.Message);
            }
        }

        #endregion Public Methods
    }
}
