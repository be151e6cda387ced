/*
 * Scans running processes, startup entries, the registry and chosen folders, and sends each
 * candidate executable to a file engine over a pipe client. Two threads share the work. The
 * calling thread walks the sources and filters files, then puts each path into one of two lists
 * under m_oFilePathListLock and signals m_oScanThreadEvent. The RunScan thread flips
 * m_nFilePathListNo, drains the list that was being filled and records each reply. Pause and stop
 * go through m_oPauseScanEvent and m_bAbortScan, which are checked after PauseScan calls. Progress
 * goes out through SendEventToUI under m_oScanProgressLock, and MessageClient must be assigned
 * before Scan for any path to be sent.
 */
using Common;
using DBManager;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;

namespace ScanEngine
{
    /// <summary>
    /// Scan resets the per-scan fields at its start and releases most of them in its finally block,
    /// so these fields belong to whichever Scan call is running.
    /// </summary>
    public class cScanner : IDisposable
    {
        #region << Variables >>

        /// <summary>
        /// Scan uses this value to choose QuickScan, FullScan or CustomScan; any other value runs
        /// no phase.
        /// </summary>
        public enum eScanType
        {
            QuickScan,
            FullScan,
            CustomScan
        }

        #region << Private Variables >>

        /// <summary>
        /// Guards the progress counters; the handler itself may be null.
        /// </summary>
        readonly object m_oScanProgressLock = new object();
        /// <summary>
        /// SendEventToUI raises this while it holds m_oScanProgressLock. It often runs on a thread
        /// started only for that call, so handlers may run on threads other than the one that
        /// called Scan.
        /// </summary>
        public event delScanProgress ScanProgress;

        /// <summary>
        /// Pausing resets this event in IsScanPause, and PauseScan waits on it. It is recreated
        /// as signalled at the start of every Scan.
        /// </summary>
        ManualResetEvent m_oPauseScanEvent;
        /// <summary>
        /// Each scan-type method creates a new one, and it is not cleared after the scan.
        /// SendEventToUI reads its totals for every phase except ePreScan, and Stop and IsScanPause
        /// pass their calls on to it.
        /// </summary>
        cPreScan oPreScan = null;

        string m_sDbFilePath;
        /// <summary>
        /// Stop sets this and Scan clears it at the start. Loops check it right after PauseScan, so
        /// a thread woken by Stop returns instead of going on.
        /// </summary>
        bool m_bAbortScan;
        /// <summary>
        /// PauseScan waits on the event only while this is true, so the flag decides whether to
        /// wait and the event decides how long.
        /// </summary>
        bool m_bPauseScan;
        /// <summary>
        /// Holds either a file path or a registry key name, depending on the phase, and
        /// SendEventToUI reports it as CurrentFilePath.
        /// </summary>
        string m_sLastScannedFilePath = string.Empty;
        /// <summary>
        /// QuickScan creates this and empties it in its finally block. QuickScanFolderRecursive
        /// adds each folder after walking it.
        /// </summary>
        List<string> m_lsFolderPath;

        /// <summary>
        /// cRunningProcess.GetRunningProcess fills this with process file paths in QuickScan and
        /// ScanMemoryObjects.
        /// </summary>
        List<string> m_lsRunningProcess;
        /// <summary>
        /// RunScan adds one entry for each reply with a positive result. Scan replaces the list at
        /// its start, and it is kept after the scan until Dispose.
        /// </summary>
        List<cVirusInfo> m_lsVirusInfo;
        /// <summary>
        /// RunScan adds each path whose reply was -2. Scan writes the list to the suspicious-file
        /// log only after joining RunScan, so the list is complete by then.
        /// </summary>
        List<string> m_lsSuspiciousFiles;

        /// <summary>
        /// Counts files in the current phase only. The memory and startup phases store their totals
        /// in their own counters and then set this back to zero, and SendEventToUI adds all four
        /// together.
        /// </summary>
        long m_nScannedFileCount;
        /// <summary>
        /// ScanRegistry sets this to zero, and ParseRegistryRecursive adds one for each key it
        /// opens, including keys whose subkeys cannot be read.
        /// </summary>
        long m_RegistryScannedCount = 0;
        long m_MemoryObjectScannedCount = 0;
        long m_StartupObjectScannedCount = 0;

        /// <summary>
        /// Entries are matched by exact equality against a lowercased path. Scan adds the default
        /// exclusions to these lists and then empties them and sets them to null in its finally
        /// block, so the caller has to assign them again before each Scan.
        /// </summary>
        List<string> m_lsExcludeFolders;
        List<string> m_lsExcludeFiles;

        #region << File parsing and virus scan >>

        /// <summary>
        /// Runs RunScan. Scan starts it before any path is queued and joins it before the final
        /// progress event.
        /// </summary>
        Thread m_oScanThread;
        /// <summary>
        /// This list and lsFilePath1 form a double buffer. ScanFile fills the one selected by
        /// m_nFilePathListNo while RunScan drains the other. RunScan clears a drained list in
        /// place, so the same object is ready to be filled again.
        /// </summary>
        List<string> lsFilePath0;
        List<string> lsFilePath1;
        /// <summary>
        /// ScanFile sets this on every path it queues, and Scan sets it once parsing ends. RunScan
        /// resets it before each wait.
        /// </summary>
        ManualResetEvent m_oScanThreadEvent;
        /// <summary>
        /// Set to true only after the chosen scan method returns. After that RunScan stops waiting,
        /// ends at the first empty list and counts progress directly.
        /// </summary>
        bool m_bParsingCompeleted;
        /// <summary>
        /// Always 0 or 1. RunScan flips it under the list lock each time it takes a list.
        /// </summary>
        int m_nFilePathListNo = 0;
        /// <summary>
        /// Held while ScanFile reads m_nFilePathListNo and adds to that list, and while RunScan flips
        /// it and takes the list, so no path goes to a list that RunScan is already draining.
        /// </summary>
        readonly object m_oFilePathListLock = new object();
        #endregion

        /// <summary>
        /// RunScan sends every non-excluded queued path through this and parses the string it
        /// returns.
        /// </summary>
        PipeClient m_MessageClient;
        /// <summary>
        /// The current phase, which selects the counter and total that SendEventToUI reports.
        /// </summary>
        eScanState m_ScanState;
        #endregion

        #region << Public Variables >>

        /// <summary>
        /// RegistryCount is reset only when ScanRegistry runs. MemoryObjectCount and
        /// StartupObjectCount are overwritten only when their phase runs. A CustomScan does not
        /// scan startup objects, so it keeps the previous startup count unless the caller resets
        /// it.
        /// </summary>
        public long RegistryCount
        {
            get { return m_RegistryScannedCount; }
            set { m_RegistryScannedCount = value; }
        }
        public long MemoryObjectCount
        {
            get { return m_MemoryObjectScannedCount; }
            set { m_MemoryObjectScannedCount = value; }
        }
        public long StartupObjectCount
        {
            get { return m_StartupObjectScannedCount; }
            set { m_StartupObjectScannedCount = value; }
        }
        public long ScannedFileCount
        {
            get { return m_nScannedFileCount; }
            set { m_nScannedFileCount = value; }
        }
        /// <summary>
        /// Scan replaces the list at its start, so a reference taken before a new scan still holds
        /// the older results.
        /// </summary>
        public List<cVirusInfo> lsVirusInfo
        {
            get { return m_lsVirusInfo; }
            set { m_lsVirusInfo = value; }
        }
        /// <summary>
        /// Scan empties the list object the caller assigned, not a copy, when it finishes.
        /// </summary>
        public List<string> lsExcludeFolders
        {
            get { return m_lsExcludeFolders; }
            set { m_lsExcludeFolders = value; }
        }
        public List<string> lsExcludeFiles
        {
            get { return m_lsExcludeFiles; }
            set { m_lsExcludeFiles = value; }
        }
        /// <summary>
        /// Readable only while a scan runs, because Scan empties it and sets it to null in its
        /// finally block; afterwards the results are only in the suspicious-file log.
        /// </summary>
        public List<string> lstSuspiciousFiles
        {
            get { return m_lsSuspiciousFiles; }
            set { m_lsSuspiciousFiles = value; }
        }
        public PipeClient MessageClient
        {
            get { return m_MessageClient; }
            set { m_MessageClient = value; }
        }
        #endregion
        #endregion

        #region << Constructor >>
        /// <summary>
        /// Only stores the database path. Lists, events and the scan thread are all created later
        /// by Scan.
        /// </summary>
        public cScanner(string sDbFilePath)
        {
            try
            {
                m_sDbFilePath = sDbFilePath;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "cScanner", ex.Message);
            }
        }
        #endregion

        #region << Public Methods >>
        /// <summary>
        /// When resuming, the pause event is set so every thread blocked in PauseScan continues.
        /// When pausing, the event is reset, so each thread waits at its next PauseScan call.
        /// </summary>
        public void IsScanPause(bool bPauseScan)
        {
            // With no scan running there is nothing to pause or resume, as with Stop.
            ManualResetEvent oPauseScanEvent = m_oPauseScanEvent;
            if (oPauseScanEvent == null)
                return;
            // Passes the request to the pre-scan counter so its counting also pauses or resumes.
            if (oPreScan != null)
                oPreScan.IsScanPause(bPauseScan);

            m_bPauseScan = bPauseScan;
            if (!bPauseScan)
            {
                oPauseScanEvent.Set();
            }
            else
            {
                oPauseScanEvent.Reset();
            }
        }
        /// <summary>
        /// The abort flag is set before anything is resumed. Threads woken from PauseScan then see
        /// it at once and return instead of scanning another item.
        /// </summary>
        public void Stop()
        {
            try
            {
                m_bAbortScan = true;
                if (oPreScan != null)
                {
                    oPreScan.Stop();
                    // Resumes the pre-scan in case it was paused, so it can see its own stop
                    // request.
                    oPreScan.IsScanPause(false);
                }
                // Sets the pause event so any scan thread blocked in PauseScan wakes up.
                IsScanPause(false);
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "Stop", ex.Message);
            }
        }
        /// <summary>
        /// Blocks only while a pause is requested. It does not check for abort itself, so callers
        /// check m_bAbortScan after it.
        /// </summary>
        private void PauseScan()
        {
            try
            {
                if (m_bPauseScan)
                {
                    m_oPauseScanEvent.WaitOne();
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "PauseScan", ex.Message);
            }
        }
        /// <summary>
        /// Runs on the caller's thread and returns only after RunScan has finished. Any exception
        /// is logged, and the finally block still sends a last progress event and releases the
        /// per-scan lists.
        /// </summary>
        public void Scan(eScanType oScanType, List<string> lsCustomScan = null)
        {
            try
            {
                // Created signalled, so PauseScan lets calls through until IsScanPause(true)
                // resets it. While this field is null, IsScanPause does nothing.
                m_oPauseScanEvent = new ManualResetEvent(true);

                m_lsVirusInfo = new List<cVirusInfo>();
                lstSuspiciousFiles = new List<string>();
                m_nScannedFileCount = 0;
                m_bParsingCompeleted = false;
                m_nFilePathListNo = 0;
                m_bAbortScan = false;

                PauseScan();
                if (m_bAbortScan)
                    return;
                // RunScan resets this before its first wait, so its starting state does not hold
                // paths back.
                m_oScanThreadEvent = new ManualResetEvent(true);
                lsFilePath0 = new List<string>();
                lsFilePath1 = new List<string>();
                // The consumer starts before any path is queued and waits on m_oScanThreadEvent
                // until ScanFile signals it.
                m_oScanThread = new Thread(new ThreadStart(RunScan));
                m_oScanThread.Priority = ThreadPriority.Highest;
                m_oScanThread.Start();





                // The defaults are added to whatever the caller assigned. Because the finally
                // block sets both lists to null, defaults do not pile up over repeated scans.
                if (m_lsExcludeFolders == null)
                    m_lsExcludeFolders = new List<string>();
                m_lsExcludeFolders.AddRange(cDefaultExclusion.GetDefaultFolderExclusion());

                if (m_lsExcludeFiles == null)
                    m_lsExcludeFiles = new List<string>();
                m_lsExcludeFiles.AddRange(cDefaultExclusion.GetDefaultFileExclusion());


                PauseScan();
                if (m_bAbortScan)
                    return;
                switch (oScanType)
                {
                    case eScanType.QuickScan: QuickScan(); break;
                    case eScanType.FullScan: FullScan(); break;
                    case eScanType.CustomScan: CustomScan(lsCustomScan); break;
                }


                // Order matters here. The flag stops RunScan from waiting again, the event wakes it
                // if it is waiting, and Join then blocks until every queued path has been sent.
                m_bParsingCompeleted = true;
                m_oScanThreadEvent.Set();
                m_oScanThread.Join();

                // The list is written only here, after RunScan has stopped adding to it.
                cSuspiciousFiles.cWriteToLog(m_lsSuspiciousFiles);
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "Scan", ex.Message);
            }
            finally
            {
                // SendEventToUI returns early when m_bAbortScan is set, so a stopped scan gets no
                // final event.
                SendEventToUI();

                // After this, IsScanPause returns at once until the next Scan creates a new event.
                if (m_oPauseScanEvent != null)
                    m_oPauseScanEvent = null;

                if (m_lsExcludeFiles != null)
                {
                    m_lsExcludeFiles.Clear();
                    m_lsExcludeFiles = null;
                }

                if (m_lsExcludeFolders != null)
                {
                    m_lsExcludeFolders.Clear();
                    m_lsExcludeFolders = null;
                }
                if (lsFilePath0 != null)
                {
                    lsFilePath0.Clear();
                    lsFilePath0 = null;
                }
                if (lsFilePath1 != null)
                {
                    lsFilePath1.Clear();
                    lsFilePath1 = null;
                }
                if (lstSuspiciousFiles != null)
                {
                    lstSuspiciousFiles.Clear();
                    lstSuspiciousFiles = null;
                }

                if (m_oScanThreadEvent != null)
                {
                    m_oScanThreadEvent = null;
                }
                if (m_oScanThread != null)
                {
                    m_oScanThread = null;
                }

                GC.Collect(); GC.Collect(); GC.Collect();
            }
        }
        /// <summary>
        /// Does nothing for a null or empty path. It walks the lowercased folder first and only
        /// then records it in m_lsFolderPath.
        /// </summary>
        private void QuickScanFolderRecursive(string sPath)
        {
            if (String.IsNullOrEmpty(sPath))
                return;

            sPath = sPath.ToLower();
            ScanFolderRecursive(sPath);
            m_lsFolderPath.Add(sPath);
        }
        /// <summary>
        /// Phases run in this order: pre-scan count, files of running processes, startup objects,
        /// registry, then a walk of each process folder outside the Windows directory. Each phase
        /// is preceded by a pause check and an abort check.
        /// </summary>
        private void QuickScan()
        {
            try
            {
                oPreScan = new cPreScan();
                PauseScan();
                if (m_bAbortScan)
                    return;
                m_ScanState = eScanState.ePreScan;
                SendEventToUI();
                // Fills the totals that SendEventToUI reports as TotalFileCount for each phase.
                oPreScan.GetCount(eScanType.QuickScan, null);

                m_lsFolderPath = new List<string>();
                m_lsRunningProcess = new List<string>();
                m_ScanState = eScanState.eMemory; SendEventToUI();
                cRunningProcess.GetRunningProcess(ref m_lsRunningProcess);

                PauseScan();
                if (m_bAbortScan)
                    return;

                // Every process file is queued here, including those under windir. The windir
                // filter below only affects the later folder walk.
                ScanFiles(m_lsRunningProcess);
                // The count is the number of process paths listed, including any that were missing
                // or ignored. Resetting m_nScannedFileCount makes the file-system phase start from
                // zero.
                m_MemoryObjectScannedCount = m_lsRunningProcess.Count;
                m_nScannedFileCount = 0;
                SendEventToUI();
                // The null-conditional gives null when windir is not set, and the filter below
                // then keeps every path. For example, windir C:\Windows becomes c:\windows, so
                // c:\windows\explorer.exe is removed and c:\tools\app.exe is kept.
                string sWindowsPath = Environment.GetEnvironmentVariable("windir")?.ToLower();
                List<string> lsFiles = new List<string>();
                // Removes process paths that begin with the lowercased windir value, so the
                // folders under the Windows directory are not walked later. The removed paths are
                // collected in lsFiles and then discarded. Without windir nothing is removed.
                m_lsRunningProcess.RemoveAll(X =>
                {
                    if (sWindowsPath != null && X.StartsWith(sWindowsPath))
                    {
                        lsFiles.Add(X);
                        return true;
                    }
                    return false;
                }
                );
                lsFiles.Clear();
                lsFiles = null;
                PauseScan();
                if (m_bAbortScan)
                    return;
                ScanStartupObjects();
                PauseScan();
                if (m_bAbortScan)
                    return;
                ScanRegistry();
                PauseScan();
                if (m_bAbortScan)
                    return;
                m_ScanState = eScanState.eFileSystem; SendEventToUI();

                // Each process folder is walked in full, including its subfolders. A path at a
                // drive root has no directory name, so the walk gets null and Directory.Exists
                // rejects it.
                foreach (string sFilePath in m_lsRunningProcess)
                {
                    try
                    {
                        ScanFolderRecursive(Path.GetDirectoryName(sFilePath));
                    }
                    catch (Exception ex)
                    {
                        cErrorLog.WriteLog("cScanner", "QuickScan-memory objects", ex.Message);
                    }
                }
                m_lsRunningProcess.Clear();
                m_lsRunningProcess = null;

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "QuickScan", ex.Message);
            }
            finally
            {
                // Both lists are released here even when a phase returned early or threw.
                if (m_lsFolderPath != null)
                {
                    m_lsFolderPath.Clear();
                    m_lsFolderPath = null;
                }
                if (m_lsRunningProcess != null)
                {
                    m_lsRunningProcess.Clear();
                    m_lsRunningProcess = null;
                }

            }
        }
        /// <summary>
        /// Used by FullScan and CustomScan. Unlike QuickScan, it applies no windir filter, so every
        /// listed process file is queued. It scans a copy of the process list and takes the phase
        /// count from the original list.
        /// </summary>
        private void ScanMemoryObjects()
        {
            try
            {
                m_ScanState = eScanState.eMemory;
                SendEventToUI();
                m_lsRunningProcess = new List<string>();
                cRunningProcess.GetRunningProcess(ref m_lsRunningProcess);
                string sWindowsPath = Environment.GetEnvironmentVariable("windir")?.ToLower();
                List<string> lsFiles = new List<string>();
                foreach (string sFP in m_lsRunningProcess)
                {
                    lsFiles.Add(sFP);
                }
                // Like QuickScan, it counts every listed process path and then resets the file
                // counter so the next phase starts from zero.
                ScanFiles(lsFiles);
                m_MemoryObjectScannedCount = m_lsRunningProcess.Count;
                m_nScannedFileCount = 0;

                lsFiles.Clear();
                lsFiles = null;
                SendEventToUI();
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "ScanMemoryObjects", ex.Message);
            }
        }
        /// <summary>
        /// Queues every existing startup file and stores the number of listed entries as the phase
        /// count. If the list is null, ScanFiles returns, reading Count throws, the catch logs it
        /// and the count is left unchanged.
        /// </summary>
        private void ScanStartupObjects()
        {
            try
            {
                m_ScanState = eScanState.eStartup;
                SendEventToUI();
                StartupPrograms.Startups starpPro = new StartupPrograms.Startups();
                List<string> result = starpPro.getAllStartUps();

                ScanFiles(result);
                m_StartupObjectScannedCount = result.Count;
                m_nScannedFileCount = 0;
                SendEventToUI();
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "ScanStartupObjects", ex.Message);
            }
        }
        /// <summary>
        /// Walks HKEY_CURRENT_USER and then HKEY_LOCAL_MACHINE. Resetting the counter first makes
        /// progress for this phase start from zero.
        /// </summary>
        private void ScanRegistry()
        {
            try
            {
                m_ScanState = eScanState.eRegistry;
                m_RegistryScannedCount = 0;
                SendEventToUI();
                ParseRegistryRecursive(Registry.CurrentUser);
                PauseScan();
                if (m_bAbortScan)
                    return;
                ParseRegistryRecursive(Registry.LocalMachine);
                PauseScan();
                if (m_bAbortScan)
                    return;
                SendEventToUI();
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "ScanRegistry", ex.Message);
            }
        }
        /// <summary>
        /// Walks the keys depth-first with read-only opens and counts each key it reaches. It does
        /// not return any result; its effect is the counter, the last key name and progress events.
        /// </summary>
        private void ParseRegistryRecursive(RegistryKey oRegKey)
        {
            try
            {
                if (oRegKey != null)
                {
                    lock (m_oScanProgressLock)
                    {
                        // The counter and key name change under the progress lock so an event
                        // never pairs a new count with an old name. Events fire on the first key
                        // and then on every 25th key (1, 25, 50 and so on).
                        m_sLastScannedFilePath = oRegKey.Name;

                        m_RegistryScannedCount++;
                        if (m_RegistryScannedCount % 25 == 0 || m_RegistryScannedCount == 1)
                        {
                            // The new thread takes the same lock in SendEventToUI, so it runs only
                            // after this block releases the lock, and the walk is not held up
                            // while the handler runs.
                            Thread oRegistryThread = new Thread(new ThreadStart(SendEventToUI));
                            oRegistryThread.Start();
                        }
                    }
                    string[] lsKeyNames = oRegKey.GetValueNames();
                    string[] sSubKeyNames = oRegKey.GetSubKeyNames();
                    foreach (string SubKeyName in sSubKeyNames)
                    {
                        PauseScan();
                        if (m_bAbortScan)
                            return;
                        try
                        {
                            // OpenSubKey gives null for a key that is missing, and the recursive
                            // call ignores null. An exception, such as access denied, skips only
                            // that subtree, and the walk goes on with the next sibling.
                            RegistryKey oSubRegKey = oRegKey.OpenSubKey(SubKeyName, false);
                            ParseRegistryRecursive(oSubRegKey);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    // Setting the variable to null after closing means the finally block does not
                    // close it again. The finally block still closes the key when an abort return
                    // or an exception skips this line.
                    oRegKey.Close();
                    oRegKey = null;
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                oRegKey?.Close();
            }
        }
        /// <summary>
        /// Runs the pre-scan count, process files, startup objects and the registry, then walks
        /// each logical drive root in the order Environment.GetLogicalDrives returns them.
        /// </summary>
        private void FullScan()
        {
            try
            {
                oPreScan = new cPreScan();
                PauseScan();
                if (m_bAbortScan)
                    return;
                m_ScanState = eScanState.ePreScan;
                SendEventToUI();
                oPreScan.GetCount(eScanType.FullScan, null);
                ScanMemoryObjects();

                PauseScan();
                if (m_bAbortScan)
                    return;
                ScanStartupObjects();
                PauseScan();
                if (m_bAbortScan)
                    return;
                ScanRegistry();

                m_ScanState = eScanState.eFileSystem; SendEventToUI();
                string[] sLogicalDrives = Environment.GetLogicalDrives();

                foreach (string sDrive in sLogicalDrives)
                {
                    PauseScan();
                    if (m_bAbortScan)
                        return;
                    ScanFolderRecursive(sDrive);
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "FullScan", ex.Message);
            }
        }
        /// <summary>
        /// A null or empty list returns before the pre-scan count and before any phase, so only the
        /// default progress events are sent. Otherwise process files are scanned first, then each
        /// path in the list.
        /// </summary>
        private void CustomScan(List<string> lsCustomScan)
        {
            try
            {
                oPreScan = new cPreScan();
                PauseScan();
                if (m_bAbortScan)
                    return;
                if (lsCustomScan == null || lsCustomScan.Count == 0)
                    return;
                m_ScanState = eScanState.ePreScan;
                SendEventToUI();
                oPreScan.GetCount(eScanType.CustomScan, lsCustomScan);

                ScanMemoryObjects();

                // No abort check follows this call; the loop below checks for abort before its
                // first path.
                PauseScan();
                m_ScanState = eScanState.eFileSystem;
                SendEventToUI();
                foreach (string CustomScanPath in lsCustomScan)
                {
                    try
                    {
                        PauseScan();
                        if (m_bAbortScan)
                            return;
                        if (String.IsNullOrEmpty(CustomScanPath))
                            continue;
                        // A folder is walked recursively and a file is queued directly. A path
                        // that is neither a folder nor a file is skipped silently.
                        if (Directory.Exists(CustomScanPath))
                        {
                            ScanFolderRecursive(CustomScanPath);
                        }
                        else if (File.Exists(CustomScanPath))
                        {
                            ScanFile(CustomScanPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        cErrorLog.WriteLog("cScanner", "CustomScan-inner", ex.Message);
                    }
                }


            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "CustomScan", ex.Message);
            }
            finally
            {
                // Empties the list the caller passed in, so the caller cannot reuse its contents
                // after the scan.
                if (lsCustomScan != null)
                {
                    lsCustomScan.Clear();
                    lsCustomScan = null;
                }
            }
        }

        /// <summary>
        /// Only the argument is lowercased, so an entry matches only if it is stored in lowercase.
        /// For example, the entry c:\temp matches C:\Temp, but the entry C:\Temp never matches. A
        /// null argument throws in ToLower, which is logged, and false is returned.
        /// </summary>
        private bool IsExcludeFolder(string sFolderPath)
        {
            bool bResult = false;
            try
            {
                if (m_lsExcludeFolders != null)
                {
                    sFolderPath = sFolderPath.ToLower();
                    List<string> lsTemp = m_lsExcludeFolders.Where(X => X.Equals(sFolderPath)).ToList<string>();
                    if (lsTemp != null && lsTemp.Count > 0)
                    {
                        bResult = true;
                        lsTemp.Clear(); lsTemp = null;
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "ExcludeFolders", ex.Message);
            }
            return bResult;
        }
        /// <summary>
        /// Uses the same exact, lowercase matching as IsExcludeFolder. RunScan calls it after the
        /// path has been queued, so an excluded file skips only the pipe request and is still
        /// counted as scanned.
        /// </summary>
        private bool IsExcludeFile(string sFilePath)
        {
            bool bResult = false;
            try
            {
                if (m_lsExcludeFiles != null)
                {
                    sFilePath = sFilePath.ToLower();
                    List<string> lsTemp = m_lsExcludeFiles.Where(X => X.Equals(sFilePath)).ToList<string>();
                    if (lsTemp != null && lsTemp.Count > 0)
                    {
                        bResult = true;
                        lsTemp.Clear(); lsTemp = null;
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "ExcludeFiles", ex.Message);
            }
            return bResult;
        }
        /// <summary>
        /// Each existing path is handed to ScanFile. An exception is logged for that file only and
        /// the loop goes on, while an abort stops the loop at the next path.
        /// </summary>
        private void ScanFiles(List<string> lsFiles)
        {
            try
            {
                if (lsFiles == null || lsFiles.Count == 0)
                    return;
                foreach (string sFilePath in lsFiles)
                {
                    PauseScan();
                    if (m_bAbortScan)
                        break;
                    try
                    {
                        if (!String.IsNullOrEmpty(sFilePath) && File.Exists(sFilePath))
                        {
                            ScanFile(sFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        cErrorLog.WriteLog("cScanner-inner", "ScanFiles", ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner-outer", "ScanFiles", ex.Message);
            }
        }
        /// <summary>
        /// Files that pass IsFileIgnore are queued for RunScan, which counts them. Ignored files,
        /// meaning files that are not executables, are protected or are too large, are counted here
        /// on the walking thread.
        /// </summary>
        private void ScanFile(string sFilePath)
        {
            try
            {
                PauseScan();
                if (m_bAbortScan)
                    return;

                if (!IsFileIgnore(sFilePath))
                {
                    //Virus Scan
                    lock (m_oFilePathListLock)
                    {
                        // The list is chosen and filled under the same lock RunScan uses to flip
                        // the index, so the path goes into the list RunScan will take next. Set
                        // wakes RunScan if it is waiting.
                        if (m_nFilePathListNo == 0)
                        {
                            lsFilePath0.Add(sFilePath);
                            m_oScanThreadEvent.Set();
                        }
                        else
                        {
                            lsFilePath1.Add(sFilePath);
                            m_oScanThreadEvent.Set();
                        }
                    }
                    return;
                }
                lock (m_oScanProgressLock)
                {
                    m_sLastScannedFilePath = sFilePath;

                    m_nScannedFileCount++;
                    // Sends a progress event on the first count and then on every 25th count, on a
                    // new thread that waits for this lock to be released.
                    if (m_nScannedFileCount % 25 == 0 || m_nScannedFileCount == 1)
                    {
                        Thread oFileThread = new Thread(new ThreadStart(SendEventToUI));
                        oFileThread.Start();
                    }
                }

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "ScanFile", ex.Message);
            }
        }
        /// <summary>
        /// Queues the folder's own files first, then walks each subfolder depth-first. Subfolders
        /// matched by IsExcludeFolder are skipped, but the folder passed in is walked even if it is
        /// excluded.
        /// </summary>
        private void ScanFolderRecursive(string sFolder)
        {
            try
            {
                string[] sSubFolders = null;
                if (Directory.Exists(sFolder))
                {
                    List<string> lsFiles = null;
                    try
                    {
                        lsFiles = new List<string>();
                        // If listing the files fails, for example because access is denied, this
                        // folder's files are skipped without logging, and its subfolders are still
                        // tried.
                        lsFiles.AddRange(Directory.GetFiles(sFolder));
                        ScanFiles(lsFiles);
                    }
                    catch (Exception ex) { }
                    if (lsFiles != null)
                    {
                        lsFiles.Clear();
                        lsFiles = null;
                    }
                    try
                    {
                        // Only access-denied errors are handled here. Other errors reach the outer
                        // catch, which logs them and ends the walk of this folder.
                        sSubFolders = Directory.GetDirectories(sFolder);
                    }
                    catch (UnauthorizedAccessException ex)
                    {

                    }
                    if (sSubFolders != null)
                    {
                        foreach (string sSubFolder in Directory.GetDirectories(sFolder))
                        {
                            try
                            {
                                PauseScan();
                                if (m_bAbortScan)
                                    return;
                                if (IsExcludeFolder(sSubFolder))
                                    continue;
                                DirectoryInfo dirInfo = new DirectoryInfo(sSubFolder);
                                // Reparse points such as junctions and symbolic links are not
                                // entered. A junction that points back to an ancestor folder would
                                // otherwise make the walk recurse without end.
                                if ((dirInfo.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint)
                                {
                                    ScanFolderRecursive(sSubFolder);
                                    PauseScan();
                                    if (m_bAbortScan)
                                        return;
                                }
                                dirInfo = null;
                            }
                            catch (Exception ex)
                            {
                                cErrorLog.WriteLog("cScanner", "ScanFolderRecursive-inner", ex.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "ScanFolderRecursive", ex.Message);
            }
        }
        /// <summary>
        /// Returns true for a file that is not an executable, is protected, or is larger than 25
        /// MB. If an exception is thrown, it returns false, so the file is still queued.
        /// </summary>
        private bool IsFileIgnore(string sFilePath)
        {
            bool bResult = false;
            try
            {
                if (IsFilePE(sFilePath))
                {
                    bResult = cUtils.IsFileProtected(sFilePath);
                    if (!bResult)
                    {
                        FileInfo fileInfo = new FileInfo(sFilePath);
                        // 26214400 is 25 × 1024 × 1024, so a file of exactly that size is not
                        // ignored.
                        if (fileInfo.Length > 26214400)  //25MB
                            bResult = true;
                        fileInfo = null;
                    }
                }
                else
                    bResult = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "IsFileIgnore", ex.Message);
            }
            return bResult;
        }
        /// <summary>
        /// Reads the first two bytes and compares them, as text, with "MZ". A file shorter than two
        /// bytes, or one that cannot be opened, gives false, and IsFileIgnore then skips it.
        /// </summary>
        private bool IsFilePE(string sFilePath)
        {
            bool bResult = false;
            FileStream fs = null;
            BinaryReader br = null;
            byte[] sTemp = null;
            try
            {
                String sPE_Sig = "MZ";
                // This constructor opens the file with FileShare.Read, so a file that another
                // process has open for writing fails to open and is treated as not matching.
                fs = new FileStream(sFilePath, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(fs);

                sTemp = br.ReadBytes(2);
                String sFilePath1 = System.Text.Encoding.UTF8.GetString(sTemp);
                if (sPE_Sig.CompareTo(sFilePath1) == 0)
                    bResult = true;
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
                if (br != null)
                {
                    br.Close();
                    br = null;
                }
                if (sTemp != null)
                {
                    sTemp = null;
                }
            }
            return bResult;
        }

        #endregion

        #region << Dispose >>
        /// <summary>
        /// Empties and releases the detection list, including the list object callers got from
        /// lsVirusInfo, so detections must be read before Dispose is called.
        /// </summary>
        public void Dispose()
        {

            if (lsVirusInfo != null)
            {
                lsVirusInfo.Clear();
                lsVirusInfo = null;
            }

            GC.Collect();
            GC.Collect();
            GC.Collect();
        }
        #endregion

        #region << File parsing and virus scan >>
        /// <summary>
        /// Each loop waits for a signal while parsing continues, then flips the index under the
        /// lock and takes the list that was being filled. It sends every path to the file engine
        /// and records the result. A list found empty at the flip ends the loop, and after parsing
        /// has completed that happens once both lists are drained.
        /// </summary>
        private void RunScan()
        {
            string sVirusName = string.Empty;
            int nScanResult = 0;
            List<string> lsFilePath = null;
            long _TempScannedFileCount = 0;
            bool bSendEvent = false;
            try
            {
                while (true)
                {
                    // lsFilePath is the same object as lsFilePath0 or lsFilePath1, so clearing it
                    // here empties that buffer in place before ScanFile can fill it again.
                    if (lsFilePath != null)
                    {
                        lsFilePath.Clear();
                        lsFilePath = null;
                        GC.Collect();
                    }
                    PauseScan();
                    if (m_bAbortScan)
                        return;

                    // While parsing continues, it waits for ScanFile to signal. Reset comes before
                    // the flag is read again and before WaitOne, so a Set that arrives later, or
                    // the end of parsing, still wakes it.
                    if (!m_bParsingCompeleted)
                    {
                        m_oScanThreadEvent.Reset();
                        if (!m_bParsingCompeleted)
                            m_oScanThreadEvent.WaitOne();
                    }


                    PauseScan();
                    if (m_bAbortScan)
                        return;
                    lock (m_oFilePathListLock)
                    {
                        if (m_nFilePathListNo == 0)
                        {
                            Interlocked.Increment(ref m_nFilePathListNo);
                            if (lsFilePath0.Count > 0)
                            {
                                lsFilePath = lsFilePath0;
                            }
                            else
                                break;
                        }
                        else
                        {
                            Interlocked.Decrement(ref m_nFilePathListNo);
                            if (lsFilePath1.Count > 0)
                            {
                                lsFilePath = lsFilePath1;
                            }
                            else
                                break;
                        }
                    }

                    foreach (string sFilePath in lsFilePath)
                    {
                        PauseScan();
                        if (m_bAbortScan)
                            return;
                        if (!IsExcludeFile(sFilePath))
                        {
                            nScanResult = 0;
                            sVirusName = string.Empty;
                            // The request is "2|" followed by the path. The reply's first field is
                            // a number, and the optional second field is a name.
                            string sContent = "2" + "|" + sFilePath;
                            string sResult = m_MessageClient.SendMessage(sContent);  //communicate with file engine

                            if (!String.IsNullOrEmpty(sResult))
                            {
                                // For example, "5|Name" records a detection named Name, "-2" marks
                                // the file as suspicious and "0" means clean. Any other non-zero
                                // number is logged as a scan error. A first field that is not a
                                // number makes Convert throw, the outer catch ends RunScan, and no
                                // further paths are sent.
                                string[] sFilePath1 = sResult.Split(new string[] { "|" }, StringSplitOptions.None);
                                if (sFilePath1.Length > 0)
                                    nScanResult = Convert.ToInt32(sFilePath1[0]);
                                if (nScanResult > 0)
                                {
                                    if (sFilePath1.Length > 1) //virusname
                                        sVirusName = sFilePath1[1];
                                }
                                else if (nScanResult == -2)
                                {
                                    m_lsSuspiciousFiles.Add(sFilePath);
                                }
                            }
                        }
                        else
                            nScanResult = 0;
                        if (nScanResult > 0)
                        {
                            cVirusInfo oVirusInfo = new cVirusInfo();
                            oVirusInfo.sVirusName = sVirusName;
                            oVirusInfo.sFilePath = sFilePath;
                            m_lsVirusInfo.Add(oVirusInfo);
                            oVirusInfo = null;
                        }
                        else if (nScanResult != 0 && nScanResult != -2)
                        {
                            cErrorLog.WriteLog("cScanner", "RunScan Filescan_error", sFilePath);
                        }
                        // While parsing runs, counts build up in _TempScannedFileCount and are
                        // added to the shared counter only when there is a detection. Once parsing
                        // is done, the first file adds the remainder once and counting becomes
                        // direct. For example, 40 clean files during parsing add 40 here, and the
                        // next file makes it 41 more than before.
                        if (m_bParsingCompeleted)
                        {
                            if (!bSendEvent)
                            {
                                m_nScannedFileCount = m_nScannedFileCount + _TempScannedFileCount;
                                bSendEvent = true;
                            }
                            m_sLastScannedFilePath = sFilePath;
                            m_nScannedFileCount++;
                            // Now that parsing has finished, events are sent on this thread every
                            // 25th count and on each detection.
                            if (m_nScannedFileCount % 25 == 0 || nScanResult > 0)
                            {
                                SendEventToUI();

                            }
                        }
                        else
                        {
                            _TempScannedFileCount++;
                            if (nScanResult > 0)
                            {
                                // A detection during parsing adds the pending count under the
                                // lock, resets it, and reports the infected path on a separate
                                // thread.
                                lock (m_oScanProgressLock)
                                {
                                    m_nScannedFileCount = m_nScannedFileCount + _TempScannedFileCount;
                                    m_sLastScannedFilePath = sFilePath;
                                    _TempScannedFileCount = 0;
                                    Thread oFileThread = new Thread(new ThreadStart(SendEventToUI));
                                    oFileThread.Start();
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "RunScan", ex.Message);
            }
            finally
            {
                if (lsFilePath != null)
                {
                    lsFilePath.Clear();
                    lsFilePath = null;
                }
            }
        }
        /// <summary>
        /// The whole event is built under the progress lock so the path and counters match each
        /// other. ScannedFileCount adds the file, registry, memory and startup counts together.
        /// When there is no handler or the scan was aborted, no event is built.
        /// </summary>
        private void SendEventToUI()
        {
            try
            {
                lock (m_oScanProgressLock)
                {
                    PauseScan();
                    if (m_bAbortScan)
                        return;
                    if (ScanProgress != null)
                    {
                        cScanProgress oScanProgress = new cScanProgress();
                        oScanProgress.CurrentFilePath = m_sLastScannedFilePath;
                        oScanProgress.InfectedFileCount = m_lsVirusInfo.Count;
                        oScanProgress.ScannedFileCount = m_nScannedFileCount + m_RegistryScannedCount + m_MemoryObjectScannedCount + m_StartupObjectScannedCount;
                        oScanProgress.ScanState = m_ScanState;
                        // The phase chooses which counter and pre-scan total are reported. For
                        // ePreScan, both keep their default values.
                        switch (m_ScanState)
                        {
                            case eScanState.eMemory:
                                oScanProgress.CurrentScannedCount = m_MemoryObjectScannedCount;
                                oScanProgress.TotalFileCount = oPreScan.TotalMemoryObjectCount;
                                break;
                            case eScanState.eStartup:
                                oScanProgress.CurrentScannedCount = m_StartupObjectScannedCount;
                                oScanProgress.TotalFileCount = oPreScan.TotalStartupObjectCount;
                                break;
                            case eScanState.eRegistry:
                                oScanProgress.CurrentScannedCount = m_RegistryScannedCount;
                                oScanProgress.TotalFileCount = oPreScan.TotalRegistryObjectCount;
                                break;
                            case eScanState.eFileSystem:
                                oScanProgress.CurrentScannedCount = m_nScannedFileCount;
                                oScanProgress.TotalFileCount = oPreScan.TotalFileObjectCount;
                                break;
                            case eScanState.ePreScan:
                                break;
                        }
                        ScanProgress(this, oScanProgress);
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScanner", "SendEventToUI", ex.Message);
            }
        }
        #endregion
    }
}
