/*
 * Command-line updater that applies downloaded signature databases and list files to a local
 * signature.db and other data files, then reports the resulting database version as the process
 * exit code. Main hands one pipe-separated argument to IntializeValues, then UpdateDb asks
 * GetDBList for the downloaded files and their action codes and handles each file in path order by
 * its code. Merging and false-positive removal each load all signatures and names of signature.db
 * into dictionaries. They pass these and one open manager to MergedDatabase or
 * FalsePositiveDatabase for each downloaded file, then write the applied version back to
 * tblVersion. The static fields are shared state: the paths and nVersion are set once at start,
 * while nCurrentDbVersion and oDBAction change as files are handled.
 */
using DBManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Common;

namespace DbUpdator
{
    #region enumeration
    /// <summary>
    /// Action codes come from the action column of a downloaded database's tblDbaction table; .SNI
    /// and .WSNI files are given MergeWhiteList and MergeWebControlDb without reading any table.
    /// </summary>
    enum eAction
    {
        NoAction = 0,
        MergeMD5s = 1,
        DeleteMD5s = 2,
        MergeWhiteList = 3,
        MergeWebControlDb = 4,
        /// <summary>
        /// ReplaceDB copies databases over signature.db instead of merging their rows.
        /// </summary>
        ReplaceDB = 5
    }
    #endregion

    class Program
    {
        /// <summary>
        /// Folder holding the downloaded update files; while it is empty no files are listed and no
        /// update case runs.
        /// </summary>
        static string m_DownloadPath = string.Empty;
        /// <summary>
        /// Folder of the local signature.db; the temporary files of the list merges are also
        /// written here.
        /// </summary>
        static string m_UpdateDbFilePath = string.Empty;
        /// <summary>
        /// Action of the entry currently handled in UpdateDb; it is reassigned for every entry and
        /// read by the switch.
        /// </summary>
        static eAction oDBAction = eAction.NoAction;
        /// <summary>
        /// Version reported as the exit code: it starts equal to nVersion and rises as downloaded
        /// databases are applied, and stays 0 when the first argument field is missing or
        /// unparsable.
        /// </summary>
        static int nCurrentDbVersion = 0;
        /// <summary>
        /// Version passed in by the caller; downloaded databases are applied only when their own
        /// tblVersion number is greater than this, and it does not change after parsing.
        /// </summary>
        static int nVersion = 0;

        static void Main(string[] args)
        { 
            try
            {
                // With no arguments nothing is updated and the process exits with code 0.
                if (args.Length > 0)
                {
                    // Parse failures are already logged by IntializeValues; returning here still
                    // runs the finally block and its exit.
                    if (IntializeValues(args) != true)
                    {
                        return;
                    }

                    // UpdateDb returns false after a logged exception, and then no completion
                    // message is printed.
                    if (UpdateDb() == true)
                    {
                        Console.WriteLine("Database Operation Completed");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the finally block still ends the process with the
                // current version.
                cErrorLog.WriteLog("DbUpdator", "Main", ex.Message);
            }
            finally
            {
                // The exit code carries the version now in effect, e.g. starting at 12 and merging
                // a version 14 database gives 14, while a run that applies nothing returns the
                // version it was given.
                Environment.ExitCode = nCurrentDbVersion;
                Environment.Exit(Environment.ExitCode);
            }
        }

        /// <summary>
        /// method to initialize private member variables with the values.
        /// </summary>
        /// <param name="Args">The command line arguments.</param>
        /// <returns>boolean value after initializing the member
        /// variables.</returns>
        static bool IntializeValues(string[] Args)
        {
            // Stays false unless all four argument fields were read and parsed.
            bool bRetVal = false;
            try
            {
                // Set before any parsing so that a failure below is written to the common log
                // path.
                cErrorLog.LogFilePath = cCommonPath.sLogPath;
                // Expects one argument shaped version|downloadFolder|count|updateFolder, e.g.
                // "12|dl|3|db" gives nVersion 12, download folder dl and database folder db.
                string[] sSplitArgs = Args[0].Split("|".ToCharArray());
                // Both versions start equal; a non-integer first field throws here and
                // initialisation fails.
                nVersion = nCurrentDbVersion = Int32.Parse(sSplitArgs[0]);
                m_DownloadPath = sSplitArgs[1];
                // The third field must parse as an integer, otherwise initialisation fails.
                int nRemovableCount = Int32.Parse(sSplitArgs[2]);
                m_UpdateDbFilePath = sSplitArgs[3];
                bRetVal = true;
            }
            catch (Exception ex)
            {
                // Fewer than four fields, or a non-integer field, end up here, so the method
                // returns false and Main exits without updating.
                cErrorLog.WriteLog("DbUpdator", "IntializeValues", ex.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// method to get the databaseList based on the downloaded updates.
        /// </summary>
        /// <returns>the downloaded files with their actions.</returns>
        static SortedDictionary<string, int> GetDBList()
        {
            cDBManager oDBManager = null;
            DataTable oDTbl = null;
            // Keyed by full file path, so entries come out sorted by path rather than by action,
            // and UpdateDb handles them in that order.
            SortedDictionary<string, int> oRetValue = new SortedDictionary<string, int>();

            try
            {
                // An empty download path returns an empty list, so UpdateDb does nothing and still
                // returns true.
                if (string.IsNullOrEmpty(m_DownloadPath) != true)
                {
                    // Each downloaded .db file is opened from the download folder and contributes
                    // the action in the first row of its tblDbaction table; a file whose select
                    // returns null or no rows is left out.
                    foreach (string sFile in Directory.GetFiles(m_DownloadPath, "*.db"))
                    {
                        oDBManager = new cDBManager(Path.GetFileName(sFile), m_DownloadPath);
                        string queryString = "select action from tblDbaction";
                        oDTbl = oDBManager.Select(queryString);
                        if (oDTbl != null && oDTbl.Rows.Count > 0)
                        {
                            int action = Convert.ToInt32(oDTbl.Rows[0]["action"]);
                            oRetValue.Add(sFile, action);
                        }
                        oDBManager = null;
                        oDTbl = null;
                    }


                    #region Add SNI and WSNI files
                    // .SNI and .WSNI files carry no action table and are added with fixed actions.
                    string[] files = Directory.GetFiles(m_DownloadPath, "*.SNI");
                    foreach (string fileName in files)
                    {
                        oRetValue.Add(fileName, (int)eAction.MergeWhiteList);
                    }

                    string[] wsni_files = Directory.GetFiles(m_DownloadPath, "*.WSNI");
                    foreach (string fileName in wsni_files)
                    {
                        oRetValue.Add(fileName, (int)eAction.MergeWebControlDb);
                    }
                    #endregion Add SNI and WSNI files
                }
            }
            catch (Exception ex)
            {
                // An exception stops the scan and is logged, and the entries collected up to that
                // point are still returned.
                cErrorLog.WriteLog("DbUpdator", "GetDBList", ex.Message);
            }
            finally
            {
                oDBManager = null;
                oDTbl = null;
            }
            return oRetValue;
        }

        /// <summary>
        /// method to update the database based on the merge and delete md5.
        /// </summary>
        /// <returns>false when an update failed part-way.</returns>
        static bool UpdateDb()
        {
            bool bRetVal = false;
            cDBManager oDBManager = null;
            SortedDictionary<string, int> oDBList = null;
            string queryString = string.Empty;
            DataTable oDTable = null;
            try
            {
                // A failure is logged and makes UpdateDb return false, so Main prints no
                // completion message.
                oDBList = new SortedDictionary<string, int>(GetDBList());

                #region Merging Files
                // Queue of databases to merge, keyed by path with the file's version as value; it
                // is filled and cleared within the handling of one MergeMD5s entry.
                SortedDictionary<string, int> oMergeFileList = new SortedDictionary<string, int>();

                // Each case handles its own entry, except DeleteMD5s and ReplaceDB, which scan the
                // whole list again.
                foreach (KeyValuePair<string, int> oDb in oDBList)
                {
                    if (string.IsNullOrEmpty(oDb.Key) != true)
                    {                        
                        // The stored integer is cast straight to the enum; a code outside the
                        // listed values matches no case and the entry is skipped.
                        oDBAction = (eAction)oDb.Value;
                        switch (oDBAction)
                        {
                            case eAction.NoAction:
                                break;
                            case eAction.MergeMD5s:                                                               
                                if (string.IsNullOrEmpty(m_DownloadPath) != true)
                                {
                                    if ((oDb.Value == (int)eAction.MergeMD5s))//Full Database for remove duplicates
                                    {
                                        // The version in the downloaded file's tblVersion decides
                                        // what happens; e.g. with nVersion 12 a file at version 10
                                        // is ignored and one at 14 is queued.
                                        oDBManager = new cDBManager(Path.GetFileName(oDb.Key), m_DownloadPath);
                                        queryString = "select versionnumber from tblVersion";
                                        oDTable = oDBManager.Select(queryString);
                                        if (oDTable != null && oDTable.Rows.Count > 0)
                                        {
                                            int nDbVersion = Convert.ToInt32(oDTable.Rows[0]["versionnumber"]);
                                            if (nDbVersion > nVersion)
                                            {
                                                // A version 1 database, reachable only when nVersion
                                                // is 0, replaces signature.db by copying instead of
                                                // being merged, and sets the current version to 1.
                                                if (nDbVersion == 1)
                                                {
                                                    string sFileName = Path.Combine(m_UpdateDbFilePath, "signature.db");
                                                    if (File.Exists(sFileName))
                                                    {
                                                        File.Delete(sFileName);
                                                    }
                                                    File.Copy(oDb.Key, sFileName, true);

                                                    nCurrentDbVersion = nDbVersion;
                                                }
                                                else
                                                {
                                                    // Any newer version above 1 goes to the merge queue
                                                    // with its version, e.g. path mapped to 14.
                                                    oMergeFileList.Add(oDb.Key, nDbVersion);
                                                }
                                            }
                                        }
                                    }
                                    oDBManager = null;
                                    oDTable = null;

                                    // The queue holds at most the current entry, because it is
                                    // cleared at the end of each MergeMD5s case.
                                    if (oMergeFileList.Count > 0)
                                    {
                                        // The static DatabasePath is set to the update folder
                                        // before a manager is created from the bare file name
                                        // signature.db.
                                        cDBManager.DatabasePath = m_UpdateDbFilePath;
                                        oDBManager = new cDBManager("signature.db");

                                        // The CREATE statements let a merge start from a
                                        // signature.db missing these tables; tblVersion receives a
                                        // single 0 row only when it is empty, so the version
                                        // update at the end has a row to change.
                                        queryString = "CREATE TABLE IF NOT EXISTS tblmalwaresig(" +
                                                                          "ID integer primary key autoincrement," +
                                                                          "sig text(255) default ''," +
                                                                          "nameid integer);";

                                        oDBManager.Query(queryString);

                                        queryString = "CREATE TABLE IF NOT EXISTS tblmalwarenames(" +
                                                                          "nameid integer primary key," +
                                                                          "malwarename text(255) default ''" +
                                                                          ");";
                                        oDBManager.Query(queryString);


                                        queryString = "CREATE TABLE IF NOT EXISTS tblVersion(" +
                                                                                    "id INTEGER PRIMARY KEY AUTOINCREMENT," +
                                                                                    "versionnumber INTEGER NOT NULL" +
                                                                                    ");" +
                                                                                    "INSERT INTO tblVersion(versionnumber) SELECT 0 WHERE NOT EXISTS (SELECT 1 FROM tblVersion);";
                                        oDBManager.Query(queryString);

                                        queryString = "SELECT sig,nameid FROM tblmalwaresig;";
                                        DataTable oBigDataTable = oDBManager.Select(queryString);
                                        // All stored signatures are loaded once, keyed in lower
                                        // case so lookups ignore case; two stored signatures equal
                                        // after lowering make ToDictionary throw, which UpdateDb
                                        // logs before returning false.
                                        Dictionary<string, int> oSiglist = oBigDataTable.Rows.Cast<DataRow>()
                                                                                .ToDictionary(x => Convert.ToString(x["sig"]).ToLower(), y => Convert.ToInt32(y["nameid"]));
                                        // The table is cleared and disposed once the dictionary
                                        // holds its data, and collections are forced, so the table
                                        // and the dictionary are not both held longer than needed.
                                        if (oBigDataTable != null)
                                        {
                                            oBigDataTable.Clear();
                                            oBigDataTable.Dispose();
                                            oBigDataTable = null;
                                        }
                                        GC.Collect();
                                        GC.Collect();
                                        GC.Collect();
                                        queryString = "SELECT nameid,malwarename FROM tblmalwarenames;";
                                        DataTable oMalNamesDataTable = oDBManager.Select(queryString);
                                        // Malware names keyed by nameid; a repeated nameid throws
                                        // in the same way.
                                        Dictionary<int, string> oNameidlist = oMalNamesDataTable.Rows.Cast<DataRow>()
                                                                                    .ToDictionary(x => Convert.ToInt32(x["nameid"]), y => Convert.ToString(y["malwarename"]));

                                        if (oMalNamesDataTable != null)
                                        {
                                            oMalNamesDataTable.Clear();
                                            oMalNamesDataTable.Dispose();
                                            oMalNamesDataTable = null;
                                        }
                                        GC.Collect();
                                        GC.Collect();
                                        GC.Collect();

                                        // Each queued file is merged through the shared manager
                                        // and dictionaries, and MergedDatabase adds what it
                                        // inserts to the dictionaries, so rows already added are
                                        // skipped later.
                                        foreach (KeyValuePair<string, int> kvpMergeFile in oMergeFileList)
                                        {
                                            // The version rises only when the merge succeeded and
                                            // the file is newer than the version already applied;
                                            // e.g. current 14 with a file at 13 keeps 14.
                                            if (MergedDatabase(oDBManager, oSiglist, oNameidlist, kvpMergeFile.Key) && kvpMergeFile.Value > nCurrentDbVersion)
                                            {
                                                nCurrentDbVersion = kvpMergeFile.Value;
                                            }
                                            // The downloaded file of the current entry is deleted
                                            // whether or not the merge succeeded.
                                            File.Delete(oDb.Key);
                                        }

                                        if (oSiglist != null)
                                        {
                                            oSiglist.Clear();
                                            oSiglist = null;
                                        }
                                        if (oNameidlist != null)
                                        {
                                            oNameidlist.Clear();
                                            oNameidlist = null;
                                        }
                                        // Every row of tblVersion is set to the current version,
                                        // which is unchanged if no merge succeeded.
                                        queryString = "update tblVersion set versionnumber=" + nCurrentDbVersion;
                                        oDBManager.Query(queryString);

                                        oDBManager = null;
                                        GC.Collect();
                                        GC.Collect();
                                        GC.Collect();
                                    }
                                    // Clearing here keeps the next MergeMD5s entry from merging
                                    // this file again.
                                    oMergeFileList.Clear();
                                }
                                break;
                            case eAction.DeleteMD5s:
                                // False-positive removal collects every DeleteMD5s entry of the
                                // list, not only the current one.
                                SortedDictionary<string, int> oDeleteDbList = new SortedDictionary<string, int>();
                                foreach (KeyValuePair<string, int> kvpDeleteDbList in oDBList)
                                {
                                    // The File.Exists test makes a later DeleteMD5s entry skip
                                    // files already applied and deleted on an earlier pass, so
                                    // each file is applied at most once.
                                    if (kvpDeleteDbList.Value == (int)eAction.DeleteMD5s && File.Exists(kvpDeleteDbList.Key))
                                    {
                                        oDBManager = new cDBManager(Path.GetFileName(kvpDeleteDbList.Key), m_DownloadPath);
                                        queryString = "select versionnumber from tblVersion";
                                        oDTable = oDBManager.Select(queryString);
                                        if (oDTable != null && oDTable.Rows.Count > 0)
                                        {
                                            int nDbVersion = Convert.ToInt32(oDTable.Rows[0]["versionnumber"]);
                                            // As with merges, only files newer than the starting
                                            // version are applied; older ones are neither applied
                                            // nor deleted.
                                            if (nDbVersion > nVersion)
                                            {
                                                oDeleteDbList.Add(kvpDeleteDbList.Key, nDbVersion);
                                            }
                                        }
                                    }
                                    oDBManager = null;
                                    oDTable = null;
                                }

                                cDBManager.DatabasePath = m_UpdateDbFilePath;
                                // No tables are created on this path; the selects below read
                                // signature.db as it stands.
                                oDBManager = new cDBManager("signature.db");
                                queryString = "SELECT sig,nameid FROM tblmalwaresig;";
                                DataTable oBigDataTable1 = oDBManager.Select(queryString);
                                // Same lower-case signature map as in the merge path, passed to
                                // FalsePositiveDatabase for lookups.
                                Dictionary<string, int> oSiglist1 = oBigDataTable1.Rows.Cast<DataRow>()
                                                                        .ToDictionary(x => Convert.ToString(x["sig"]).ToLower(), y => Convert.ToInt32(y["nameid"]));
                                if (oBigDataTable1 != null)
                                {
                                    oBigDataTable1.Clear();
                                    oBigDataTable1.Dispose();
                                    oBigDataTable1 = null;
                                }
                                GC.Collect();
                                GC.Collect();
                                GC.Collect();
                                queryString = "SELECT nameid,malwarename FROM tblmalwarenames;";
                                DataTable oMalNamesDataTable1 = oDBManager.Select(queryString);
                                Dictionary<int, string> oNameidlist1 = oMalNamesDataTable1.Rows.Cast<DataRow>()
                                                                            .ToDictionary(x => Convert.ToInt32(x["nameid"]), y => Convert.ToString(y["malwarename"]));
                                if (oMalNamesDataTable1 != null)
                                {
                                    oMalNamesDataTable1.Clear();
                                    oMalNamesDataTable1.Dispose();
                                    oMalNamesDataTable1 = null;
                                }
                                GC.Collect();
                                GC.Collect();
                                GC.Collect();

                                foreach (KeyValuePair<string, int> kvpDeleteFile in oDeleteDbList)
                                {
                                    // Only a false-positive file whose deletes all ran advances
                                    // the version.
                                    if (FalsePositiveDatabase(oDBManager, oSiglist1, oNameidlist1, kvpDeleteFile.Key) && kvpDeleteFile.Value > nCurrentDbVersion)
                                    {
                                        nCurrentDbVersion = kvpDeleteFile.Value;
                                    }
                                    // Each queued false-positive file is deleted after its
                                    // attempt, whether it succeeded or not.
                                    File.Delete(kvpDeleteFile.Key);
                                }

                                if (oSiglist1 != null)
                                {
                                    oSiglist1.Clear();
                                    oSiglist1 = null;
                                }
                                if (oNameidlist1 != null)
                                {
                                    oNameidlist1.Clear();
                                    oNameidlist1 = null;
                                }
                                // Written even when no file was applied, in which case the stored
                                // version becomes the unchanged current value.
                                queryString = "update tblVersion set versionnumber=" + nCurrentDbVersion;
                                oDBManager.Query(queryString);

                                oDBManager = null;
                                GC.Collect();
                                GC.Collect();
                                GC.Collect();
                                break;
                            case eAction.MergeWhiteList:
                                // Temporary file in the update folder that receives the downloaded
                                // list before it is merged.
                                string sMergeWTsi = Path.Combine(m_UpdateDbFilePath, "tSniperW.tmp");

                                // cEnDatabase is set up through static properties, so
                                // DestinationPath points at the temp file for sli_loadDbW and is
                                // then set to the white-list file before sli_MergeW runs with the
                                // temp file.
                                cEnDatabase.SourceDataBase = oDb.Key;
                                cEnDatabase.DestinationPath = sMergeWTsi;

                                cEnDatabase.sli_loadDbW();
                                cEnDatabase.DestinationPath = cCommonPath.sWhiteListFilePath;
                                cEnDatabase.sli_MergeW(sMergeWTsi, false);
                                // Both the temp file and the downloaded .SNI file are removed
                                // after the merge.
                                File.Delete(sMergeWTsi);
                                File.Delete(oDb.Key);
                                break;
                            case eAction.MergeWebControlDb:
                                // Same two-step load and merge as the white list, with its own
                                // temp file.
                                string sMergeTsi = Path.Combine(m_UpdateDbFilePath, "tSniperWeb.tmp");
                                cEnDatabase.SourceDataBase = oDb.Key;
                                cEnDatabase.DestinationPath = sMergeTsi;
                                cEnDatabase.sli_loadDbW();
                                // The target is Web_Urls.SNI in a subfolder next to the running
                                // executable.
                                cEnDatabase.DestinationPath = Path.Combine(Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "SniperWebProtection"), "Web_Urls.SNI");
                                cEnDatabase.sli_MergeW(sMergeTsi, false);
                                File.Delete(sMergeTsi);
                                File.Delete(oDb.Key);
                                break;
                            case eAction.ReplaceDB:
                                if (string.IsNullOrEmpty(m_DownloadPath) != true)
                                {
                                    // Each MergeMD5s database of the list is copied over
                                    // signature.db in path order without comparing versions, so
                                    // the last one wins and its version becomes the exit code,
                                    // even if lower than nVersion.
                                    foreach (KeyValuePair<string, int> oKeyPair in oDBList)
                                    {
                                        if (oKeyPair.Value == (int)eAction.MergeMD5s)//Only databases
                                        {
                                            oDBManager = new cDBManager(Path.GetFileName(oKeyPair.Key), m_DownloadPath);
                                            queryString = "select versionnumber from tblVersion";
                                            oDTable = oDBManager.Select(queryString);
                                            if (oDTable != null && oDTable.Rows.Count > 0)
                                            {
                                                nCurrentDbVersion = Convert.ToInt32(oDTable.Rows[0]["versionnumber"]);
                                                string sFileName = Path.Combine(m_UpdateDbFilePath, "signature.db");
                                                if (File.Exists(sFileName))
                                                {
                                                    File.Delete(sFileName);
                                                }
                                                File.Copy(oKeyPair.Key, sFileName, true);

                                            }
                                        }
                                        oDBManager = null;
                                        oDTable = null;
                                    }
                                }
                                break;
                        }
                    }
                }


                #endregion Merging Files
                // Reached only if no step threw; helpers that fail return false and log without
                // stopping this loop.
                bRetVal = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("DbUpdator", "UpdateDb", ex.Message);
            }
            finally
            {
                oDBManager = null;
                oDBList = null;
                queryString = string.Empty;
                oDTable = null;
            }
            return bRetVal;
        }


        /// <summary>
        /// method to remove the signatures and malware names of the given file from the database.
        /// </summary>
        static bool FalsePositiveDatabase(cDBManager o_DBManager, Dictionary<string, int> o_SigList, Dictionary<int, string> o_NameIdList, string sFilePath)
        {
            bool bRetVal = false;
            try
            {
                // The downloaded file is opened by splitting its full path into file name and
                // folder.
                cDBManager oUpdateDBManager = new cDBManager(Path.GetFileName(sFilePath), Path.GetDirectoryName(sFilePath));
                string sSelectQuery = "SELECT * FROM tblmalwaresig";
                DataTable oUpdateSigTable = oUpdateDBManager.Select(sSelectQuery);
                string queryString = string.Empty;
                // Only signatures already present in o_SigList get a delete; each is lower-cased
                // and its single quotes are doubled for the SQL literal, e.g. ab'C becomes
                // 'ab''c'.
                string[] rowDeleteFromSig = oUpdateSigTable.Rows.Cast<DataRow>()
                                                           .Where(x => o_SigList.ContainsKey(Convert.ToString(x["sig"]).ToLower()))
                                                           .Select(x => string.Format("delete from tblmalwaresig where sig = '{0}';", Convert.ToString(x["sig"]).ToLower().Replace("'", "''")))
                                                           .ToArray();
                // All deletes are joined into one batch and sent in one Query call; when nothing
                // matches, no query is sent.
                queryString = string.Join(string.Empty, rowDeleteFromSig);
                if (string.IsNullOrEmpty(queryString) != true)
                {
                    o_DBManager.Query(queryString);
                }

                queryString = string.Empty;
                sSelectQuery = "SELECT * FROM tblmalwarenames";
                DataTable oUpdateNameTable = oUpdateDBManager.Select(sSelectQuery);
                // Names are deleted by nameid only when the id is present in o_NameIdList; the id
                // is written as a quoted literal.
                string[] rowDeleteFromMalName = oUpdateNameTable.Rows.Cast<DataRow>()
                                                                 .Where(x => o_NameIdList.ContainsKey(Convert.ToInt32(x["nameid"])))
                                                                 .Select(x => string.Format("delete from tblmalwarenames where nameid = '{0}';", Convert.ToInt32(x["nameid"])))
                                                                 .ToArray();
                queryString = string.Join(string.Empty, rowDeleteFromMalName);
                if (string.IsNullOrEmpty(queryString) != true)
                {
                    o_DBManager.Query(queryString);
                }
                // True means both batches ran without throwing; the deletes do not remove entries
                // from o_SigList or o_NameIdList.
                bRetVal = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("DbUpdator", "FalsePositiveDatabase", ex.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// method to add the new signatures and malware names of the given file to the database.
        /// </summary>
        static bool MergedDatabase(cDBManager oDBManager, Dictionary<string, int> oSiglist, Dictionary<int, string> oNameidlist, string sFilePath)
        {
            bool bRetVal = false;
            try
            {
                // The downloaded file is opened by splitting its full path into file name and
                // folder.
                cDBManager oUpdateDBManager = new cDBManager(Path.GetFileName(sFilePath), Path.GetDirectoryName(sFilePath));
                string sSelectQuery = "SELECT * FROM tblmalwaresig";
                DataTable oUpdateSigTable = oUpdateDBManager.Select(sSelectQuery);
                string queryString = string.Empty;
                // Inserts are sent in batches of at most this many statements.
                int nRowCount = 1000;
                // Signatures not yet in oSiglist become inserts with lower-cased, quote-doubled
                // text and the nameid taken from the downloaded file.
                string[] rowInsertIntoSig = oUpdateSigTable.Rows.Cast<DataRow>()
                                                            .Where(x => oSiglist.ContainsKey(Convert.ToString(x["sig"]).ToLower()) == false)
                                                            .Select(x => string.Format("insert into tblmalwaresig(sig,nameid) values('{0}',{1});", Convert.ToString(x["sig"]).ToLower().Replace("'", "''"), Convert.ToInt32(x["nameid"])))
                                                            .ToArray();
                // Batching example: 2500 inserts go out as 0–999, 1000–1999 and 2000–2499; on the
                // last step nRowCount drops to 500, and nStep then reaches 2500 and ends the loop.
                for (int nStep = 0; nStep < rowInsertIntoSig.Length; nStep += nRowCount)
                {
                    nRowCount = ((rowInsertIntoSig.Length - nStep) < nRowCount) ? (rowInsertIntoSig.Length - nStep) : nRowCount;
                    string[] queryStr = rowInsertIntoSig.ToList().GetRange(nStep, nRowCount).ToArray();
                    queryString = string.Join(string.Empty, queryStr);
                    if (string.IsNullOrEmpty(queryString) != true)
                    {
                        oDBManager.Query(queryString);
                        // After the first batch, every still-unknown signature of the whole file
                        // is added to oSiglist, not only that batch, so later batches add nothing
                        // and later files skip them; a signature repeated in the file makes
                        // ToDictionary throw after the batch was sent.
                        Dictionary<string, int> oNewSiglist = oUpdateSigTable.Rows.Cast<DataRow>()
                                                                    .Where(x => oSiglist.ContainsKey(Convert.ToString(x["sig"]).ToLower()) == false)
                                                                    .ToDictionary(x => Convert.ToString(x["sig"]).ToLower(), y => Convert.ToInt32(y["nameid"]));
                        oNewSiglist.ToList().ForEach(x => oSiglist.Add(x.Key, x.Value));
                    }
                }

                queryString = string.Empty;
                sSelectQuery = "SELECT * FROM tblmalwarenames";
                DataTable oUpdateNameTable = oUpdateDBManager.Select(sSelectQuery);

                // Malware names whose id is not yet in oNameidlist are inserted in one batch, with
                // quotes in the name doubled.
                string[] rowInsertIntoMalName = oUpdateNameTable.Rows.Cast<DataRow>()
                                                                 .Where(x => oNameidlist.ContainsKey(Convert.ToInt32(x["nameid"])) == false)
                                                                 .Select(x => string.Format("insert into tblmalwarenames(malwarename,nameid) values('{0}',{1});", Convert.ToString(x["malwarename"]).Replace("'", "''"), Convert.ToInt32(x["nameid"])))
                                                                 .ToArray();
                queryString = string.Join(string.Empty, rowInsertIntoMalName);
                if (string.IsNullOrEmpty(queryString) != true)
                {
                    oDBManager.Query(queryString);
                    // oNameidlist is extended so later merged files do not insert the same ids
                    // again.
                    Dictionary<int, string> oNewNameidlist = oUpdateNameTable.Rows.Cast<DataRow>()
                                                                .Where(x => oNameidlist.ContainsKey(Convert.ToInt32(x["nameid"])) == false)
                                                                .ToDictionary(x => Convert.ToInt32(x["nameid"]), y => Convert.ToString(y["malwarename"]));
                    oNewNameidlist.ToList().ForEach(x => oNameidlist.Add(x.Key, x.Value));
                }
                // On an exception false is returned, and statements already sent by then are not
                // undone here.
                bRetVal = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("DbUpdator", "MergedDatabase", ex.Message);
            }
            return bRetVal;
        }
    }
}
