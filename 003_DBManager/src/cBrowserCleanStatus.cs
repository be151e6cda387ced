/*
 * Stores one set of integer cleaning-option flags per row in the SQLite table tblBrowserStatus in
 * CT.db, covering Firefox, Chrome, Internet Explorer and several Windows components. The
 * constructor opens the database helper and creates the table if it is missing, so it runs before
 * any other method. Save adds a new row with every option set to 1, without reading the
 * properties. getBrowserCheckedStatus and Update both act on the row whose ID equals the ID
 * property, so the caller sets ID before calling them. Update writes the fields back after the
 * caller changes them through the properties.
 */
using System;

using System.Data;
using System.Data.SQLite;
using Common;

namespace DBManager
{
    /// <summary>
    /// Browser and system clean status
    /// </summary>
    public class cBrowserCleanStatus
    {
        #region Enumerator
        /// <summary>
        /// This enumerator is used as column index to read the values from database
        /// </summary>
        public enum eBrowserNames
        {
            /// <summary>
            /// Firefox browser Index
            /// </summary>
            Firefox = 0,
            /// <summary>
            /// Chrome browser Index
            /// </summary>
            Chrome,
            /// <summary>
            /// Internet Explorer browser Index
            /// </summary>
            InternetExplorer,
            /// <summary>
            /// Windows Explorer Index
            /// </summary>
            WindowsExplorer,
            /// <summary>
            /// System Index
            /// </summary>
            System

        }
        #endregion
        #region " Class Variables "

        /// <summary>
        /// Helper for CT.db, created in the constructor and used by every query in this class; null
        /// is passed as its second argument.
        /// </summary>
        private cDBManager oDBManager;
        //Variables
        private long m_ID;
        private int m_checkedStatus;
        private string m_CleanTitle = string.Empty;
        /// <summary>
        /// Each option is an int that mirrors the column of the same name in tblBrowserStatus;
        /// getBrowserCheckedStatus fills these fields from a row and Update writes them back.
        /// </summary>
        private int m_intHistoryfirefox;
        private int m_intCookiesfirefox;
        private int m_intDownloadHistoryfirefox;
        private int m_intCachefirefox;
        private int m_intCacheChrome;
        private int m_intHistoryChrome;
        private int m_intCookiesChrome;
        private int m_intDownloadHistoryChrome;
        private int m_emptyRecycleBin;

        private int m_tempFilesSystem;
        private int m_winErrorReport;
        private int m_winLogFiles;
        private int m_recentDocs;
        private int m_runStartMenu;
        private int m_thumbCache;

        private int m_tastBarJumpList;
        private int m_historyIntExpl;
        private int m_cookiesIntExpl;
        private int m_recentUrlIntExpl;
        private int m_tempIntFilesIntExpl;

        #endregion
        
        #region " Properties "
        /// <summary>
        /// ID
        /// </summary>
        public int ID {
            // m_ID is assigned only through this int setter, so narrowing it back to int in the
            // getter loses nothing for values set here.
            get { return (int)m_ID; }
            set { m_ID = value; }
        }


        /// <summary>
        /// Clean Cache for firefox.
        /// </summary>
        public int intCachefirefox {
            get { return m_intCachefirefox; }
            set { m_intCachefirefox = value; }
        }

        /// <summary>
        /// Clean History for firefox
        /// </summary>
        public int intHistoryfirefox {
            get { return m_intHistoryfirefox; }
            set { m_intHistoryfirefox = value; }
        }

        /// <summary>
        /// Clean cookies for firefox
        /// </summary>
        public int intCookiesfirefox {
            get { return m_intCookiesfirefox; }
            set { m_intCookiesfirefox = value; }
        }

        /// <summary>
        /// Clean Download history for firefox
        /// </summary>
        public int intDownloadHistoryfirefox {
            get { return m_intDownloadHistoryfirefox; }
            set { m_intDownloadHistoryfirefox = value; }
        }

        /// <summary>
        /// Clean Cache for Chrome.
        /// </summary>
        public int intCacheChrome {
            get { return m_intCacheChrome; }
            set { m_intCacheChrome = value; }
        }

        /// <summary>
        /// Clean History for Chrome
        /// </summary>
        public int intHistoryChrome {
            get { return m_intHistoryChrome; }
            set { m_intHistoryChrome = value; }
        }

        /// <summary>
        /// Clean cookies for Chrome
        /// </summary>
        public int intCookiesChrome {
            get { return m_intCookiesChrome; }
            set { m_intCookiesChrome = value; }
        }

        /// <summary>
        /// Clean Download history for Chrome
        /// </summary>
        public int intDownloadHistoryChrome {
            get { return m_intDownloadHistoryChrome; }
            set { m_intDownloadHistoryChrome = value; }
        }

        /// <summary>
        ///  Clean Recycle Bin.
        /// </summary>
        public int emptyRecycleBin {
            get { return m_emptyRecycleBin; }
            set { m_emptyRecycleBin = value; }
        }


        /// <summary>
        ///  Delete temporary System Files  
        /// </summary>
        public int tempFilesSystem {
            get { return m_tempFilesSystem; }
            set { m_tempFilesSystem = value; }
        }

        /// <summary>
        ///  Clean Windows Error Reporting
        /// </summary>
        public int winErrorReport {
            get { return m_winErrorReport; }
            set { m_winErrorReport = value; }
        }
        /// <summary>
        ///  Delete Windows Log Files
        /// </summary>
        public int winLogFiles {
            get { return m_winLogFiles; }
            set { m_winLogFiles = value; }
        }
        /// <summary>
        ///  Clean Recent Documents List
        /// </summary>
        public int recentDocs {
            get { return m_recentDocs; }
            set { m_recentDocs = value; }
        }
        /// <summary>
        ///  Clean Run Start Menu
        /// </summary>
        public int runStartMenu {
            get { return m_runStartMenu; }
            set { m_runStartMenu = value; }
        }
        /// <summary>
        ///  Clean Thumbnail Cache
        /// </summary>
        public int thumbCache {
            get { return m_thumbCache; }
            set { m_thumbCache = value; }
        }

        /// <summary>
        /// Clean TaskBar Jump List
        /// </summary>
        public int tastBarJumpList {
            get { return m_tastBarJumpList; }
            set { m_tastBarJumpList = value; }
        }

        /// <summary>
        /// Delete temporary Internet Files
        /// </summary>
        public int tempIntFilesIntExpl {
            get { return m_tempIntFilesIntExpl; }
            set { m_tempIntFilesIntExpl = value; }
        }

        /// <summary>
        /// Clean History
        /// </summary>
        public int historyIntExpl {
            get { return m_historyIntExpl; }
            set { m_historyIntExpl = value; }
        }

        /// <summary>
        ///  Delete Cookies
        /// </summary>
        public int cookiesIntExpl {
            get { return m_cookiesIntExpl; }
            set { m_cookiesIntExpl = value; }
        }

        /// <summary>
        ///  Delete Recent URLs Typed
        /// </summary>
        public int recentUrlIntExpl {
            get { return m_recentUrlIntExpl; }
            set { m_recentUrlIntExpl = value; }
        }

        /// <summary>
        /// Delete Temporary Intenet Files here
        /// </summary>
        public int tempIntFilesIntExplr{
            // Reads and writes the same field as tempIntFilesIntExpl, so a value set through
            // either property is seen by both and ends up in the tempIntFilesIntExpl column.
            get { return m_tempIntFilesIntExpl; }
            set { m_tempIntFilesIntExpl = value; }
        }

        #endregion

        public cBrowserCleanStatus()
        {
            // Each instance opens its own helper on CT.db; the table is created here so that Save,
            // Update and the loader can rely on it being present.
            oDBManager = new cDBManager("CT.db", null);

            // IF NOT EXISTS means that later runs leave the existing table and its rows untouched.
            // AUTOINCREMENT gives each inserted row an ID that SQLite does not reuse, even after
            // rows are deleted.
            string sQuery = @"CREATE TABLE IF NOT EXISTS `tblBrowserStatus`(
                        ID integer primary key autoincrement,
                        intCachefirefox integer ,
                        intHistoryfirefox integer,
                        intCookiesfirefox integer,
                        intDownloadHistoryfirefox integer,
                        intCacheChrome integer,
                        intHistoryChrome integer,
                        intCookiesChrome integer,
                        intDownloadHistoryChrome integer,
                        emptyRecycleBin integer,
                        tempFilesSystem integer,
                        winErrorReport integer,
                        winLogFiles integer,
                        recentDocs integer,
                        runStartMenu integer,
                        thumbCache integer,
                        tastBarJumpList integer,
                        tempIntFilesIntExpl integer,
                        historyIntExpl integer,
                        cookiesIntExpl integer,
                        recentUrlIntExpl integer)";

            // No try block wraps this call, so anything Query throws leaves the constructor,
            // unlike the other methods, which log and swallow errors.
            oDBManager.Query(sQuery);
        }

        /// <summary>
        /// Insert detail
        /// </summary>
        public bool Save()
        {
            // Becomes true only after Query returns without throwing, so false means an exception
            // was raised and logged.
            bool bStatus = false;

            try
            {
                // Inserts a new row with the value 1 in all twenty option columns; the property
                // values play no part. Some of the 1s are quoted text and some are not, but the
                // columns are declared integer, so SQLite stores the text '1' as the integer 1 and
                // every column reads back as 1. The new row's ID is not read back, so the ID
                // property keeps its old value.
                string sQuery = @"INSERT INTO tblBrowserStatus(
                              intCachefirefox,intHistoryfirefox,intCookiesfirefox,intDownloadHistoryfirefox,intCacheChrome,intHistoryChrome,intCookiesChrome,intDownloadHistoryChrome,emptyRecycleBin,tempFilesSystem,winErrorReport,winLogFiles,recentDocs,runStartMenu,thumbCache,tastBarJumpList,tempIntFilesIntExpl,historyIntExpl,cookiesIntExpl,recentUrlIntExpl) VALUES('" + 1 + "'," + 1 + ",'" + 1 + "','" + 1 + "','" + 1 + "'," + 1 + ",'" + 1 + "','" + 1 + "','" + 1 + "'," + 1 + ",'" + 1 + "','" + 1 + "','" + 1 + "'," + 1 + ",'" + 1 + "','" + 1 + "','" + 1 + "'," + 1 + ",'" + 1 + "','" + 1 + "');";
                oDBManager.Query(sQuery);
                bStatus = true;
            }
            catch (Exception ex)
            {
                // The message goes to the error log and the method returns false; the exception
                // does not reach the caller.
                cErrorLog.WriteLog("cCleanTitles", "Save", ex.Message);
            }
            return bStatus;
        }

        /// <summary>
        /// Loads the option flags from the row whose ID equals the ID property, so ID must be set
        /// first; when no row matches, the fields keep their current values. A NULL column makes
        /// Convert.ToInt32 throw when given DBNull. The exception is logged, fields assigned before
        /// that column keep their new values, and the rest stay as they were. Rows written by Save
        /// have no NULLs.
        /// </summary>
        public void getBrowserCheckedStatus()
        {
            DataTable oTable = null;

            try
            {
                // Reads the row whose ID is the ID property; no row leaves the fields unchanged.
                oTable = oDBManager.Select("SELECT * FROM tblBrowserStatus WHERE ID=@ID", new SQLiteParameter("@ID", ID));
                // ID is the primary key, so at most one row can match and only Rows[0] is read.
                if (oTable != null && oTable.Rows.Count > 0)
                {
                    DataRow oRow = oTable.Rows[0];
                    m_intCachefirefox = Convert.ToInt32(oRow["intCachefirefox"]);
                    m_intHistoryfirefox = Convert.ToInt32(oRow["intHistoryfirefox"]);
                    m_intCookiesfirefox = Convert.ToInt32(oRow["intCookiesfirefox"]);
                    m_intDownloadHistoryfirefox = Convert.ToInt32(oRow["intDownloadHistoryfirefox"]);
                    m_intCacheChrome = Convert.ToInt32(oRow["intCacheChrome"]);
                    m_intHistoryChrome = Convert.ToInt32(oRow["intHistoryChrome"]);
                    m_intCookiesChrome = Convert.ToInt32(oRow["intCookiesChrome"]);
                    m_intDownloadHistoryChrome = Convert.ToInt32(oRow["intDownloadHistoryChrome"]);
                    m_emptyRecycleBin = Convert.ToInt32(oRow["emptyRecycleBin"]);
                    m_tempFilesSystem = Convert.ToInt32(oRow["tempFilesSystem"]);
                    m_winErrorReport = Convert.ToInt32(oRow["winErrorReport"]);
                    m_winLogFiles = Convert.ToInt32(oRow["winLogFiles"]);
                    m_recentDocs = Convert.ToInt32(oRow["recentDocs"]);
                    m_runStartMenu = Convert.ToInt32(oRow["runStartMenu"]);
                    m_thumbCache = Convert.ToInt32(oRow["thumbCache"]);
                    m_tastBarJumpList = Convert.ToInt32(oRow["tastBarJumpList"]);
                    m_tempIntFilesIntExpl = Convert.ToInt32(oRow["tempIntFilesIntExpl"]);
                    m_historyIntExpl = Convert.ToInt32(oRow["historyIntExpl"]);
                    m_cookiesIntExpl = Convert.ToInt32(oRow["cookiesIntExpl"]);
                    m_recentUrlIntExpl = Convert.ToInt32(oRow["recentUrlIntExpl"]);
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cBrowserCleanStatus", "getBrowserCheckedStatus", ex.Message);
            }
            finally
            {
                // The table is emptied once its values have been copied into the fields, because
                // nothing after this method uses it.
                if (oTable != null)
                {
                    oTable.Clear();
                    oTable = null;
                }
            }
        }

        /// <summary>
        /// Update Browser Detail
        /// </summary>
        public bool Update()
        {
            // Writes all twenty fields to the row whose ID equals the ID property. The values are
            // ints, so concatenating them cannot break the quoting; quoted and unquoted values are
            // stored alike, as in Save. If no row has that ID, nothing changes and true is still
            // returned, because an UPDATE that matches no row is not an error in SQLite.
            bool bStatus = false;
            try
            {
                // Example: with ID 5 and every field 0, the statement ends with recentUrlIntExpl =
                // '0'Where ID=5; the closing quote is followed directly by Where, which SQLite
                // still tokenizes as a separate keyword.
                string sQuery = @"UPDATE tblBrowserStatus SET 
                intCachefirefox='" + m_intCachefirefox + "', intHistoryfirefox=" + m_intHistoryfirefox + @",intCookiesfirefox='" + m_intCookiesfirefox + @"', intDownloadHistoryfirefox=" + m_intDownloadHistoryfirefox + @",intCacheChrome='" + m_intCacheChrome + @"', intHistoryChrome=" + m_intHistoryChrome + @",intCookiesChrome='" + m_intCookiesChrome + @"',intDownloadHistoryChrome=" + m_intDownloadHistoryChrome + @",emptyRecycleBin='" + m_emptyRecycleBin + @"', tempFilesSystem=" + m_tempFilesSystem + @",winErrorReport='" + m_winErrorReport + @"',winLogFiles='" + m_winLogFiles + @"', recentDocs=" + m_recentDocs + @",runStartMenu='" + m_runStartMenu + @"',thumbCache=" + m_thumbCache +
                            @",tastBarJumpList='" + m_tastBarJumpList + @"',tempIntFilesIntExpl=" + m_tempIntFilesIntExpl + @",historyIntExpl='" + m_historyIntExpl + @"',cookiesIntExpl=" + m_cookiesIntExpl + @", recentUrlIntExpl = '" + m_recentUrlIntExpl + @"'Where ID=" + ID;

                oDBManager.Query(sQuery);
                bStatus = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCleanTitles", "Update", ex.Message);
            }
            return bStatus;
        }
    }
}
