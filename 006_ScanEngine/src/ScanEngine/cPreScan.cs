/*
 * Estimates how many objects a scan will visit, kept as four public counters: running processes,
 * files, startup entries and registry keys. GetCount chooses the quick, full or custom recipe.
 * Quick and full scans count files on a background thread while the calling thread goes on to the
 * startup and registry counts. Custom scans count processes and files on the caller's thread. The
 * counting loops call PauseScan and then check m_ScanAborted, so IsScanPause can block them on the
 * shared event and Stop can make them unwind. ParseAllDrives separately walks every ready drive,
 * using one thread per top-level folder, and waits until all of those threads finish.
 */
using System;
using Common;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using StartupPrograms;

namespace ScanEngine
{
    public class cPreScan
    {
        #region Private Memebers

        /// <summary>
        /// One per counter, so a new counter does not take over the event that another one waits on.
        /// </summary>
        private ManualResetEvent m_oPauseScanEvent;
        /// <summary>
        /// Set only by Stop and never cleared here, so once an instance is stopped, its later
        /// counts return at their first abort check.
        /// </summary>
        private bool m_ScanAborted;
        /// <summary>
        /// PauseScan waits on the event only while this flag is true; otherwise the event's state
        /// is never consulted.
        /// </summary>
        private bool m_bScanPaused;

        /// <summary>
        /// The four counters are reset and filled by the counting methods. The file counter is
        /// written from a background thread during quick and full scans, so reading it during a
        /// scan gives a running value.
        /// </summary>
        private long m_TotalMemoryObjectCount;
        private long m_TotalStartupObjectCount;
        private long m_TotalRegistryObjectCount;
        private long m_TotalFileObjectCount;

        #endregion Private Memebers

        #region Public Members

        public long TotalMemoryObjectCount
        {
            get { return m_TotalMemoryObjectCount; }
            set { m_TotalMemoryObjectCount = value; }
        }

        public long TotalStartupObjectCount
        {
            get { return m_TotalStartupObjectCount; }
            set { m_TotalStartupObjectCount = value; }
        }

        public long TotalRegistryObjectCount
        {
            get { return m_TotalRegistryObjectCount; }
            set { m_TotalRegistryObjectCount = value; }
        }

        public long TotalFileObjectCount
        {
            get { return m_TotalFileObjectCount; }
            set { m_TotalFileObjectCount = value; }
        }

        #endregion Public Members

        #region Constructor

        public cPreScan()
        {
            // Starts signalled, so a wait passes straight through until IsScanPause(true) resets
            // the event.
            m_oPauseScanEvent = new ManualResetEvent(true);
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Getting the count of all the objects scanned by scan engine.
        /// </summary>
        /// <param name="oScanType">enumeration for the current active scan.</param>
        /// <param name="lsCustomScan">list of the location provided in custom scan.</param>
        public void GetCount(cScanner.eScanType oScanType, List<string> lsCustomScan = null)
        {
            try
            {
                // Any value other than full or custom, including an unknown one, falls to the
                // default and is counted as a quick scan.
                switch (oScanType)
                {
                    case cScanner.eScanType.QuickScan:
                    default:
                        {
                            GetQuickScanCount();
                        }
                        break;
                    case cScanner.eScanType.FullScan:
                        {
                            GetFullScanCount();
                        }
                        break;
                    case cScanner.eScanType.CustomScan:
                        {
                            GetCustomScanCount(lsCustomScan);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // The error is only logged; the counters keep whatever values they had reached.
                cErrorLog.WriteLog("cPreScan", "GetCount", ex.Message);
            }
        }

        /// <summary>
        /// Getting the count of all the objects scanned by quick scan.
        /// </summary>
        private void GetQuickScanCount()
        {
            try
            {
                //0. get running processes
                List<string> allRunningProcess = new List<string>();
                cRunningProcess.GetRunningProcess(ref allRunningProcess);
                // The memory count is taken before any filtering, so processes under the Windows
                // folder still count as memory objects.
                m_TotalMemoryObjectCount = allRunningProcess.Count;

                // Lower-cased because process paths are compared with StartsWith, which is
                // case-sensitive. Without windir (off Windows) no process is dropped.
                string sWindowsPath = Environment.GetEnvironmentVariable("windir")?.ToLower();

                List<string> lsFiles = new List<string>();
                // Drops processes whose path begins with the Windows directory, so only the
                // folders of the remaining processes feed the file count.
                allRunningProcess.RemoveAll(X =>
                {
                    if (sWindowsPath != null && X.StartsWith(sWindowsPath))
                    {
                        lsFiles.Add(X);
                        return true;
                    }
                    return false;
                });
                lsFiles.Clear();
                lsFiles = null;

                PauseScan();
                if (m_ScanAborted)
                    return;

                List<string> allRunningFolders = new List<string>();
                // Each remaining executable contributes its containing folder; a path that
                // GetDirectoryName rejects is logged and skipped, and the rest continue.
                foreach (string folder in allRunningProcess)
                {
                    try
                    {
                        allRunningFolders.Add(Path.GetDirectoryName(folder));
                    }
                    catch (Exception ex)
                    {
                        cErrorLog.WriteLog("cPreScan", "GetQuickScanCount", ex.Message);
                    }
                }
                allRunningProcess.Clear();
                allRunningProcess = null;

                // Runs on a background thread, so this method can return before the file total is
                // final. IsBackground lets the process exit without waiting for the thread.
                Thread fileCountThread = new Thread(GetFileScanCount);
                fileCountThread.IsBackground = true;
                fileCountThread.Start(allRunningFolders);

                //2. start up programs
                GetStartupObjectsCount();

                PauseScan();
                if (m_ScanAborted)
                    return;

                // 3. System Registry
                GetRegistryCount();
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cPreScan", "GetQuickScanCount", ex.Message);
            }
        }

        /// <summary>
        /// Getting the count of all the objects scanned by full scan.
        /// </summary>
        private void GetFullScanCount()
        {
            try
            {
                // 1. memory
                GetMemoryObjectCount();

                PauseScan();
                if (m_ScanAborted)
                    return;

                //2. all the files and folders
                List<string> lsallfolders = new List<string>();
                string[] arrayAllDrives = Environment.GetLogicalDrives();

                // Each logical drive root becomes one target, so the background thread counts
                // every file on every drive. Pause and abort are honoured between drives.
                foreach (string sDrives in arrayAllDrives)
                {
                    PauseScan();
                    if (m_ScanAborted)
                        return;
                    lsallfolders.Add(sDrives);
                }

                Thread fileCountThread = new Thread(GetFileScanCount);
                fileCountThread.IsBackground = true;
                fileCountThread.Start(lsallfolders);

                PauseScan();
                if (m_ScanAborted)
                    return;

                //3. start up programs
                GetStartupObjectsCount();

                PauseScan();
                if (m_ScanAborted)
                    return;

                // 4. System Registry
                GetRegistryCount();
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cPreScan", "GetFullScanCount", ex.Message);
            }
        }

        /// <summary>
        /// Getting the count of all the files (recursively) in the received folder
        /// </summary>
        /// <param name="obj">list of files and folders to be scanned</param>
        private void GetFileScanCount(object obj)
        {
            // A null argument leaves the file counter untouched. Any other argument resets the
            // counter to zero before counting starts.
            if (obj == null)
            {
                return;
            }

            m_TotalFileObjectCount = 0;
            try
            {
                List<string> lsTargetFolders = (List<string>)obj;
                foreach (string sCurrentPath in lsTargetFolders)
                {
                    try
                    {
                        PauseScan();
                        if (m_ScanAborted)
                            return;

                        // An empty entry is skipped, a folder is counted recursively, an existing
                        // file adds one, and a path that is neither adds nothing.
                        if (string.IsNullOrEmpty(sCurrentPath))
                            continue;

                        if (Directory.Exists(sCurrentPath))
                        {
                            GetFileCountRecursive(sCurrentPath);
                        }
                        else if (File.Exists(sCurrentPath))
                        {
                            m_TotalFileObjectCount += 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one target is logged and counting continues with the next
                        // target.
                        cErrorLog.WriteLog("cPreScan", "GetFileScanCount-inner", ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cPreScan", "GetFileScanCount", ex.Message);
            }
        }

        /// <summary>
        /// Getting the count of all the objects scanned by custom scan.
        /// </summary>
        /// <param name="lsCustomScan">list of the location provided in custom scan.</param>
        private void GetCustomScanCount(List<string> lsCustomScan)
        {
            try
            {
                // With no locations given, the method returns without changing any counter. The
                // startup and registry counts are never refreshed for custom scans.
                if (lsCustomScan == null || lsCustomScan.Count == 0)
                {
                    return;
                }
                GetMemoryObjectCount();
                // Called directly rather than on a thread, so GetCount returns only after the
                // custom file count is complete.
                GetFileScanCount(lsCustomScan);
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cPreScan", "GetCustomScanCount", ex.Message);
            }
        }

        /// <summary>
        /// Getting the count of all the files (recursively) in the received folder
        /// </summary>
        /// <param name="sFolder">folder to be scanned</param>
        private void GetFileCountRecursive(string sFolder)
        {
            try
            {
                // Counts the files directly in this folder, then recurses into its subfolders. If
                // listing the files fails, for example through access denial, nothing is added for
                // this folder but its subfolders are still tried.
                if (Directory.Exists(sFolder))
                {
                    string[] arrFiles = null;
                    try
                    {
                        arrFiles = Directory.GetFiles(sFolder);
                        m_TotalFileObjectCount += arrFiles.Length;
                        arrFiles = null;
                    }
                    catch (Exception)
                    {
                    }

                    // recursive call
                    foreach (string dir in Directory.GetDirectories(sFolder))
                    {
                        PauseScan();
                        if (m_ScanAborted)
                            return;

                        try
                        {
                            DirectoryInfo objDir = new DirectoryInfo(dir);
                            // Folders that are reparse points, such as junctions, are not entered.
                            // This keeps the walk from looping or following a link into a tree
                            // that is counted elsewhere.
                            if ((objDir.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint)
                            {
                                GetFileCountRecursive(dir);
                            }
                            objDir = null;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Getting the count of all the memory objects.
        /// </summary>
        private void GetMemoryObjectCount()
        {
            // Reset before collecting, so a failure leaves the count at zero rather than a stale
            // value.
            m_TotalMemoryObjectCount = 0;
            try
            {
                //loading all the running process
                List<string> scan_list = new List<string>();
                cRunningProcess.GetRunningProcess(ref scan_list);
                m_TotalMemoryObjectCount = scan_list.Count;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cPreScan", "GetMemoryObjectCount", ex.Message);
            }
        }

        /// <summary>
        /// Getting the count of all the start up objects.
        /// </summary>
        private void GetStartupObjectsCount()
        {
            // Reset first, so if listing startup entries throws, the count stays at zero.
            m_TotalStartupObjectCount = 0;
            try
            {
                Startups objStartups = new Startups();
                List<string> lsStartups = objStartups.getAllStartUps();

                m_TotalStartupObjectCount = lsStartups.Count;
                objStartups = null;
                lsStartups = null;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cPreScan", "GetStartupObjectsCount", ex.Message);
            }
        }

        /// <summary>
        /// Getting the count of all the registry keys in HKLM and HKCU.
        /// </summary>
        private void GetRegistryCount()
        {
            m_TotalRegistryObjectCount = 0;
            try
            {
                // Sums the key trees under the current-user and local-machine hives in that order,
                // checking pause and abort between the two hives.
                m_TotalRegistryObjectCount += GetRegistryCountRecursive(Registry.CurrentUser);

                PauseScan();
                if (m_ScanAborted)
                    return;

                m_TotalRegistryObjectCount += GetRegistryCountRecursive(Registry.LocalMachine);

                PauseScan();
                if (m_ScanAborted)
                    return;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cPreScan", "GetRegistryCount", ex.Message);
            }
        }

        /// <summary>
        /// Returns 1 for the given key plus the counts of all its readable subkeys, recursively. A
        /// key with two childless subkeys gives 3. A null key counts as 0, which covers subkeys
        /// that cannot be opened.
        /// </summary>
        private long GetRegistryCountRecursive(RegistryKey oRegKey)
        {
            long currentCount = 0;
            try
            {
                if (oRegKey != null)
                {
                    currentCount += 1;
                    string[] currentValues = oRegKey.GetValueNames();
                    string[] subKeys = oRegKey.GetSubKeyNames();
                    foreach (string sSubKeyName in subKeys)
                    {
                        PauseScan();
                        if (m_ScanAborted)
                            return currentCount;

                        try
                        {
                            // Opened read-only. A subkey that throws while opening or counting is
                            // skipped without logging.
                            RegistryKey subKey = oRegKey.OpenSubKey(sSubKeyName, false);
                            currentCount += GetRegistryCountRecursive(subKey);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // Setting the reference to null after closing keeps the finally block from
                    // closing the key a second time. The finally block still closes the key if an
                    // exception escaped before this point.
                    oRegKey.Close();
                    oRegKey = null;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                oRegKey?.Close();
            }

            return currentCount;
        }

        /// <summary>
        /// Setting true resets the event, so the next PauseScan call blocks. Setting false
        /// releases any waiting thread.
        /// </summary>
        public void IsScanPause(bool bPauseScan)
        {
            try
            {
                m_bScanPaused = bPauseScan;
                if (!bPauseScan)
                {
                    m_oPauseScanEvent.Set();
                }
                else
                {
                    m_oPauseScanEvent.Reset();
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cPreScan", "IsScanPause", ex.Message);
            }
        }

        public void Stop()
        {
            try
            {
                // Clears the pause after setting the abort flag, so a thread blocked in PauseScan
                // wakes up, sees the abort and returns.
                m_ScanAborted = true;
                IsScanPause(false);
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cPreScan", "Stop", ex.Message);
            }
        }

        private void PauseScan()
        {
            try
            {
                if (m_bScanPaused)
                {
                    m_oPauseScanEvent.WaitOne();
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cPreScan", "PauseScan", ex.Message);
            }
        }

        /// <summary>
        /// Walks every ready drive without counting anything. Each top-level folder gets its own
        /// background thread, and each thread removes itself from oThreadList when done. The method
        /// then polls once a second until the list is empty.
        /// </summary>
        public void ParseAllDrives()
        {
            try
            {
                string[] arrayAllDrives = Environment.GetLogicalDrives();
                oThreadList.Clear();

                foreach (string sDrives in arrayAllDrives)
                {
                    // Drives that are not ready, such as an empty removable drive, are skipped.
                    if (!new DriveInfo(sDrives).IsReady)
                        continue;
                    // If listing a drive root throws, the outer catch logs the error and the
                    // remaining drives are not walked.
                    foreach (string sFolderPath in Directory.GetDirectories(sDrives))
                    {
                        Thread oParseThread = new Thread(ParseFolder);
                        oParseThread.IsBackground = true;
                        // The thread is added before it starts. If the order were reversed, a fast
                        // thread could remove itself first and then be added afterwards, and the
                        // wait loop below would never see an empty list.
                        lock (oThreadList)
                        {
                            oThreadList.Add(oParseThread);
                        }
                        oParseThread.Start(sFolderPath);
                    }
                }

                while (true)
                {
                    bool bBreakLoop = false;
                    // Polls the shared list's count, which worker threads shrink under lock as
                    // they finish.
                    if (oThreadList.Count == 0)
                    {
                        bBreakLoop = true;
                    }

                    if (bBreakLoop)
                    {
                        break;
                    }
                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cPreScan", "ParseAllDrives", ex.Message);
            }
        }

        private void ParseFolderRecursive(string sFolder)
        {
            try
            {
                if (Directory.Exists(sFolder))
                {
                    // A failure to list the files is ignored, so the subfolders are still visited.
                    try
                    {
                        Directory.GetFiles(sFolder);
                    }
                    catch (Exception)
                    {
                    }

                    //recursive call
                    foreach (string dir in Directory.GetDirectories(sFolder))
                    {
                        try
                        {
                            bool isTraverse = false;
                            DirectoryInfo objDir = new DirectoryInfo(dir);
                            // Reparse points are not followed, for the same looping reason as in
                            // GetFileCountRecursive.
                            if ((objDir.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint)
                            {
                                isTraverse = true;
                            }
                            objDir = null;

                            if (isTraverse)
                            {
                                ParseFolderRecursive(dir);
                            }
                        }
                        catch (Exception ex)
                        {
                            cErrorLog.WriteLog("cPreScan", "ParseFolderRecursive-inner", ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cPreScan", "ParseFolderRecursive", ex.Message);
            }
        }

        private void ParseFolder(object objPath)
        {
            try
            {
                string sFilePath = Convert.ToString(objPath);

                ParseFolderRecursive(sFilePath);

                // Removes this worker from the wait list after its walk. ParseFolderRecursive
                // catches its own errors, so a failed walk still reaches this removal.
                lock (oThreadList)
                {
                    oThreadList.Remove(Thread.CurrentThread);
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cPreScan", "ParseFolder", ex.Message);
            }
        }

        /// <summary>
        /// Shared between ParseAllDrives and its worker threads. Adds and removes are guarded by
        /// locking the list itself.
        /// </summary>
        private List<Thread> oThreadList = new List<Thread>();

        #endregion Private Methods
    }
}
