/*
 * A static front end to the native scanner wrapper. InitializeScanner captures the running
 * processes and builds the wrapper with the signature database and the trusted and signer lists.
 * It must run before ScanFile or ScanFileR, which call through the wrapper. LoadSettings fills the
 * file and folder exclusion lists from the database and the defaults, and IsExcludeFile consults
 * them. Scan results come back as "code|name" strings, or as an empty string when the file is
 * skipped or an error is logged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Common;
using DBManager;
using System.Data;

namespace ScanEngine
{
    public static class cScan
    {
        #region Private Members

        // to confirm whether scan engine and child threads has been freed.
        private static cScannerWrapper m_oScannerWrapper = null;

        private static string m_sDbFilePath = string.Empty;

        /// <summary>
        /// Both exclusion lists stay null until LoadSettings runs. While null, IsExcludeFile
        /// excludes nothing.
        /// </summary>
        private static List<string> m_lsExcludeFiles = null;
        private static List<string> m_lsExcludeFolders = null;
        /// <summary>
        /// Filled at initialization. ScanFileR skips any path that exactly equals one of these
        /// entries.
        /// </summary>
        private static List<string> m_lsRunningProcess = new List<string>();

        #endregion Private Memebers

        #region Public Members
        /// <summary>
        /// Must be set before InitializeScanner or ReloadDatabase. Both pass it as the source for
        /// the trusted list and the signer list alike.
        /// </summary>
        public static string m_sTrustedFilePath = string.Empty;
        #endregion Public Members

        #region Public Methods

        // exposed methods
        public static bool InitializeScanner(string sDbFilePath)
        {
            bool bInitialize = false;
            try
            {
                //get running processes
                cRunningProcess.GetRunningProcess(ref m_lsRunningProcess);
                DBManager.cDBManager.DatabasePath = sDbFilePath;
                // Later calls update only the database path and the process list; an existing
                // wrapper is kept, not rebuilt.
                if (m_oScannerWrapper == null)
                {
                    m_oScannerWrapper = new cScannerWrapper();
                    m_oScannerWrapper.InitializeScanner(sDbFilePath);
                    m_oScannerWrapper.InitializeTrustedList(m_sTrustedFilePath);
                    m_oScannerWrapper.InitializeSignerList(m_sTrustedFilePath);
                }

                bInitialize = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScan", "InitializeScanner", ex.Message);
            }
            return bInitialize;
        }

        public static bool LoadSettings(string sDbFilePath)
        {
            bool loadSettings = false;
            try
            {
                DBManager.cDBManager.DatabasePath = sDbFilePath;
                cManualExclusions oManualExclusions = new cManualExclusions();
                DataTable dtExclusions = oManualExclusions.GetList(-1);
                if (dtExclusions != null)
                {
                    m_lsExcludeFiles = new List<string>();
                    m_lsExcludeFolders = new List<string>();
                    string sLocation = string.Empty;
                    string sCategory = string.Empty;
                    // Rows whose category is "file", in any case, become file exclusions; every
                    // other category becomes a folder exclusion. Both are lower-cased for the
                    // comparisons in IsExcludeFile.
                    foreach (DataRow row in dtExclusions.Rows)
                    {
                        sLocation = row["Location"].ToString().ToLower();
                        sCategory = row["Category"].ToString().ToLower();
                        if (sCategory == "file")
                        {
                            m_lsExcludeFiles.Add(sLocation);
                        }
                        else
                        {
                            m_lsExcludeFolders.Add(sLocation);
                        }
                    }
                }

                // If the table is null, earlier lists are kept. The defaults are appended on every
                // call, so calling this repeatedly repeats the default entries.
                if (m_lsExcludeFiles == null)
                {
                    m_lsExcludeFiles = new List<string>();
                }
                m_lsExcludeFiles.AddRange(cDefaultExclusion.GetDefaultFileExclusion());

                if (m_lsExcludeFolders == null)
                {
                    m_lsExcludeFolders = new List<string>();
                }
                m_lsExcludeFolders.AddRange(cDefaultExclusion.GetDefaultFolderExclusion());
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScan", "LoadSettings", ex.Message);
            }
            return loadSettings;
        }

        public static bool ReloadDatabase()
        {
            bool bReloadDatabase = false;
            try
            {
                // Requires a prior InitializeScanner. With no wrapper this throws, and the error
                // is logged and false is returned. The rebuilt wrapper uses the database path
                // stored by the last initialize or load call.
                m_oScannerWrapper.FreeScannerWrapper();
                m_oScannerWrapper = null;
                if (m_oScannerWrapper == null)
                {
                    m_oScannerWrapper = new cScannerWrapper();
                    m_oScannerWrapper.InitializeScanner(DBManager.cDBManager.DatabasePath);
                    m_oScannerWrapper.InitializeTrustedList(m_sTrustedFilePath);
                    m_oScannerWrapper.InitializeSignerList(m_sTrustedFilePath);
                }

                bReloadDatabase = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScan", "ReloadDatabase", ex.Message);
            }

            return bReloadDatabase;
        }

        public static void FreeScanner()
        {
            try
            {
                // Free ScannerWrapper to signal child threads to exit
                if (m_oScannerWrapper != null)
                {
                    // Freed before the exclusion lists are dropped. Afterwards, scans throw and
                    // are logged, returning an empty string until InitializeScanner runs again.
                    m_oScannerWrapper.FreeScannerWrapper();
                    m_oScannerWrapper = null;
                }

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
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScan", "FreeScanner", ex.Message);
            }
        }

        /// <summary>
        /// Scanning the file.
        /// </summary>
        /// <param name="sFilePath">file path to be scanned.</param>
        public static string ScanFile(string sFilePath)
        {
            string strVirusResult = string.Empty;
            try
            {
                if (!IsExcludeFile(sFilePath))
                {
                    string sVirusName = string.Empty;
                    int iResult = m_oScannerWrapper.ScanFile(sFilePath, ref sVirusName);
                    // A result code of 1 with no name gets a generic name, giving
                    // "1|Trojan.Agent". A code of 0 with no name gives "0|".
                    if (iResult == 1 && string.IsNullOrEmpty(sVirusName))
                    {
                        sVirusName = "Trojan.Agent";
                    }
                    strVirusResult = iResult.ToString() + "|" + sVirusName;
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScan", "ScanFile", ex.Message);
            }
            return strVirusResult;
        }

        /// <summary>
        /// Scanning the file (for registry scan).
        /// </summary>
        /// <param name="sFilePath">file path to be scanned.</param>
        public static string ScanFileR(string sFilePath)
        {
            string strVirusResult = string.Empty;
            try
            {
                if (!IsExcludeFile(sFilePath))
                {
                    // Comparison is exact and case-sensitive against the list as captured at
                    // initialization. A skipped process returns an empty string, the same as an
                    // excluded file.
                    if (!m_lsRunningProcess.Contains(sFilePath))
                    {
                        string sVirusName = string.Empty;
                        int iResult = m_oScannerWrapper.ScanFile(sFilePath, ref sVirusName);
                        if (iResult == 1 && string.IsNullOrEmpty(sVirusName))
                        {
                            sVirusName = "Trojan.Agent";
                        }
                        strVirusResult = iResult.ToString() + "|" + sVirusName;
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScan", "ScanFileR", ex.Message);
            }
            return strVirusResult;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Check whether the received file is under exclude list.
        /// </summary>
        /// <param name="sFilePath">file path to be checked for exclude.</param>
        private static bool IsExcludeFile(string sFilePath)
        {
            // A file is excluded if it equals an excluded file path or lies under an excluded
            // folder path, both compared in lower case, so "c:\\recovery" does not exclude
            // "c:\\recoveryx\\a.exe".
            bool bExcludeFile = false;
            try
            {
                if (!string.IsNullOrEmpty(sFilePath))
                {
                    sFilePath = sFilePath.ToLower();
                }

                if (m_lsExcludeFiles != null)
                {
                    // Entries are already lower-case, so plain equality with the lower-cased path
                    // suffices.
                    List<string> lsMatchingData = m_lsExcludeFiles.Where(X => X.Equals(sFilePath)).ToList();
                    if (lsMatchingData != null && lsMatchingData.Count > 0)
                    {
                        bExcludeFile = true;
                        lsMatchingData.Clear();
                        lsMatchingData = null;
                    }
                }

                if (!bExcludeFile)
                {
                    if (m_lsExcludeFolders != null)
                    {
                        // Trimming and then re-adding the separator makes "c:\\recovery" and
                        // "c:\\recovery\\" act alike. The folder path itself, with no separator
                        // after it, is not matched. A null path throws here, so the error is
                        // logged and the file is reported as not excluded.
                        List<string> lsMatchingData = m_lsExcludeFolders.Where(x => sFilePath.StartsWith(x.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar)).ToList();
                        if (lsMatchingData != null && lsMatchingData.Count > 0)
                        {
                            bExcludeFile = true;
                            lsMatchingData.Clear();
                            lsMatchingData = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cScan", "ExcludeFiles", ex.Message);
            }

            return bExcludeFile;
        }

        #endregion Private Methods
    }
}
