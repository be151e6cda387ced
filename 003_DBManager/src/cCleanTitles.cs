/*
 * Stores the individual clean items in the tblCleanTitles table of CT.db, each row holding a
 * title, the CleanAppID group it belongs to and a CheckedStatus flag. The constructor only creates
 * the table; default rows come from the public InsertDefaultValues, which a caller must invoke and
 * which does nothing once any row exists. Instance fields act as a buffer for a single row:
 * GetUrlCategory loads them by key, Save inserts them as a new row, and Update writes them over a
 * row located by an app ID and title pair. List and count methods filter by CleanAppID, with 0
 * meaning all groups, and every method logs failures through cErrorLog rather than throwing.
 */
using System;
using System.Data;
using System.IO;

using Common;

namespace DBManager
{
    public class cCleanTitles : IDisposable
    {
        cDBManager oDBManager;

        #region Declaration

        /// <summary>
        /// Key of the loaded row; only GetUrlCategory sets it, since the ID property has no setter.
        /// </summary>
        long m_ID;
        string m_CleanTitle = string.Empty;
        int m_CleanAppID;
        /// <summary>
        /// New items start checked (1) unless the caller changes CheckedStatus before Save.
        /// </summary>
        int m_CheckedStatus = 1;

        #endregion

        #region Enum

        /// <summary>
        /// Names only two of the four table columns; ID and CheckedStatus have no member here.
        /// </summary>
        public enum eCleanTitles
        {
            CleanTitle,
            CleanAppID
        }

        #endregion

        public long ID
        {
            get
            {
                return m_ID;
            }
        }

        public string CleanTitle
        {
            get
            {
                return m_CleanTitle;
            }

            set
            {
                m_CleanTitle = value;
            }
        }

        public int CleanAppID
        {
            get
            {
                return m_CleanAppID;
            }

            set
            {
                m_CleanAppID = value;
            }
        }

        public int CheckedStatus
        {
            get
            {
                return m_CheckedStatus;
            }

            set
            {
                m_CheckedStatus = value;
            }
        }

        public cCleanTitles()
        {
            // Each instance opens its own manager on CT.db.
            oDBManager = new cDBManager("CT.db", null);

            // IF NOT EXISTS leaves an existing table and its rows intact, so constructing an
            // instance never clears or reseeds data.
            string query = "CREATE TABLE IF NOT EXISTS `tblCleanTitles`(\r\n                        " +
                            "ID integer primary key autoincrement,\r\n                        " +
                             "CleanTitle text(254) default '',\r\n                        " +
                             "CleanAppID integer," +
                             "CheckedStatus integer)";

            oDBManager.Query(query);
        }

        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Inserts the buffered fields as a new row without reading back the generated key, so ID
        /// is unchanged. CheckedStatus is written as a quoted literal while CleanAppID is written
        /// bare.
        /// </summary>
        public bool Save()
        {
            bool isSuccess = false;
            try
            {
                string query = "INSERT INTO tblCleanTitles(\r\n                              " +
                    "CleanTitle,CleanAppID,CheckedStatus) VALUES('" +
                    EscapeSql(m_CleanTitle) + "'," + Convert.ToInt32(m_CleanAppID) + "," + "'" +
                    m_CheckedStatus + "'" + ");";

                oDBManager.Query(query);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCleanTitles", "Save",ex.Message);
            }
            return isSuccess;
        }

        /// <summary>
        /// Seeds 28 rows, four titles for each CleanAppID from 1 to 7, all with CheckedStatus 1,
        /// and returns true once all are inserted. The same title appears under several groups
        /// (Cookies under 1, 4, 5 and 6), so a title alone does not identify a row, which is why
        /// Update takes both values.
        /// </summary>
        public bool InsertDefaultValues()
        {
            bool isSuccess = false;
            string query = string.Empty;
            try
            {
                // Passing 0 counts rows across all groups, so even one row in any group returns
                // false without inserting.
                if (GetRecordCounts(0) > 0)
                    return isSuccess;

               
                // Each insert is a separate Query call, so rows inserted before a thrown exception
                // remain in the table.
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Temporary Internet Files',1,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('History',1,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Cookies',1,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Recently Typed URLs',1,1);";
                oDBManager.Query(query);

                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Recent Documents',2,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Run(in Start Menu)',2,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Thumbnail Cache',2,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Taskbar Jump List',2,1);";
                oDBManager.Query(query);

                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Empty Recycle Bin',3,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Temporary Files',3,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Windows Error Report',3,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Window Log Files',3,1);";
                oDBManager.Query(query);

                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Internet Cache',4,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Internet History',4,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Cookies',4,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Download History',4,1);";
                oDBManager.Query(query);

                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Internet Cache',5,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Internet History',5,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Cookies',5,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Download History',5,1);";
                oDBManager.Query(query);

                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Internet Cache',6,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Internet History',6,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Cookies',6,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Download History',6,1);";
                oDBManager.Query(query);

                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Missing Shared DLLs',7,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Unused File Extension',7,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Application Path',7,1);";
                oDBManager.Query(query);
                query = "INSERT INTO tblCleanTitles(CleanTitle,CleanAppID,CheckedStatus) VALUES('Run At Startup',7,1);";
                oDBManager.Query(query);

                isSuccess = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCleanTitles", "Save", ex.Message);
            }
            return isSuccess;
        }

        /// <summary>
        /// The parameters locate the row to change and the fields supply its new values, so the
        /// title and group themselves can be changed. Example: with CleanTitle set to Cookies,
        /// CleanAppID to 4 and CheckedStatus to 0, Update(4, "Cookies") unchecks only the Cookies
        /// row of group 4 and leaves those of groups 1, 5 and 6 checked. If no row matches the
        /// pair, the subquery yields NULL and no row is updated.
        /// </summary>
        public bool Update(int CleanAppID, string CleanTitle)
        {
            bool isSuccess = false;
            try
            {
                string query = "UPDATE tblCleanTitles SET CleanTitle='" + EscapeSql(m_CleanTitle) + "', CleanAppID=" + Convert.ToInt32(m_CleanAppID) + ",CheckedStatus = '" +
                  m_CheckedStatus + "' Where ID = (Select ID from tblCleanTitles where CleanAppID = '" + CleanAppID + "' and CleanTitle = '" + EscapeSql(CleanTitle) + "' )";

                oDBManager.Query(query);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCleanTitles", "Update", ex.Message);
            }
            return isSuccess;
        }
        /// <summary>
        /// Deletes by the key passed in; the parameter hides the ID property.
        /// </summary>
        public bool DeleteCurrent(long ID)
        {
            bool isSuccess = false;
            string query = string.Empty;
            try
            {
                query = "DELETE FROM tblCleanTitles WHERE ID=" + ID;
                oDBManager.Query(query);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCleanTitles", "DeleteCurrent", ex.Message);
            }
            return isSuccess;
        }
        /// <summary>
        /// Copies the row with the given key into the fields. ID is unboxed with a (long) cast and
        /// needs a 64-bit value from the provider, while CleanAppID and CheckedStatus go through
        /// Convert.ToInt32. DBNull columns leave their fields as they were, and an unknown key
        /// changes nothing.
        /// </summary>
        public void GetUrlCategory(long ID)
        {
            DataTable dtCleanTitles = null;
            try
            {
                dtCleanTitles = oDBManager.Select("SELECT * FROM tblCleanTitles Where ID= " + ID);

                if (dtCleanTitles != null && dtCleanTitles.Rows.Count > 0)
                {
                    if (dtCleanTitles.Rows[0]["ID"] != null)
                        m_ID = (long)dtCleanTitles.Rows[0]["ID"];

                    if (dtCleanTitles.Rows[0]["CleanTitle"] != null && dtCleanTitles.Rows[0]["CleanTitle"].GetType() != typeof(System.DBNull))
                        m_CleanTitle = dtCleanTitles.Rows[0]["CleanTitle"].ToString();

                    if (dtCleanTitles.Rows[0]["CleanAppID"] != null && dtCleanTitles.Rows[0]["CleanAppID"].GetType() != typeof(System.DBNull))
                        m_CleanAppID = Convert.ToInt32(dtCleanTitles.Rows[0]["CleanAppID"]);

                    if (dtCleanTitles.Rows[0]["CheckedStatus"] != null && dtCleanTitles.Rows[0]["CheckedStatus"].GetType() != typeof(System.DBNull))
                        m_CheckedStatus = Convert.ToInt32(dtCleanTitles.Rows[0]["CheckedStatus"]);
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCleanTitles", "GetUrlCategory", ex.Message);
            }
            finally
            {
                if (dtCleanTitles != null)
                {
                    dtCleanTitles.Clear();
                    dtCleanTitles = null;
                }
            }
        }
        /// <summary>
        /// 0 returns every row; any other value filters to that one group, e.g. after seeding
        /// GetList(2) returns the four rows from Recent Documents to Taskbar Jump List in key
        /// order. Returns null if the query threw; the caller owns the table.
        /// </summary>
        public DataTable GetList(long CleanAppID = 0)
        {
            string query = string.Empty;
            DataTable dtCleanTitles = null;
            try
            {
                if (CleanAppID == 0)
                {
                    query = "SELECT * FROM tblCleanTitles Order By ID asc";
                }
                else
                {
                    // The value is placed alone inside IN (...), so this matches exactly one
                    // group.
                    query = "SELECT * FROM tblCleanTitles Where CleanAppID in (" + CleanAppID + ") Order By ID asc";
                }

                dtCleanTitles = oDBManager.Select(query);
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCleanTitles", "GetList", ex.Message);
            }
            return dtCleanTitles;
        }

        /// <summary>
        /// Counts by loading the matching rows and reading Rows.Count. 0 counts all rows and any
        /// other value only that group, e.g. 4 for any group from 1 to 7 after seeding; failures
        /// yield 0.
        /// </summary>
        public int GetRecordCounts(long CleanAppID = 0)
        {
            DataTable dtCleanTitles = null;
            int RecCount = 0;
            string query = string.Empty;
            try
            {
                if (CleanAppID == 0)
                {
                    query = "SELECT * FROM tblCleanTitles";
                }
                else
                {
                    query = "SELECT * FROM tblCleanTitles Where CleanAppID= " + CleanAppID;
                }
                dtCleanTitles = oDBManager.Select(query);

                if (dtCleanTitles != null)
                {
                    RecCount = dtCleanTitles.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCleanTitles", "GetRecordCounts", ex.Message);
            }
            finally
            {
                if (dtCleanTitles != null)
                {
                    dtCleanTitles = null;
                }
            }
            return RecCount;
        }

        /// <summary>
        /// Only drops the manager reference; later calls fail inside their try blocks and are
        /// logged.
        /// </summary>
        public void Dispose()
        {
            if (oDBManager != null)
                oDBManager = null;
        }
    }
}
