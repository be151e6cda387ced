/*
 * Stores scan categories in the tblCleanCategory table of CT.db, one row per category with a name,
 * a clean flag and a last-scan time kept as DateTime ticks. Constructing an instance creates the
 * table if needed and then seeds the Windows, Application and Registry rows when the table is
 * empty, so a fresh database gets three rows. The fields behind the properties act as a buffer for
 * one row: GetUrlCategoryName fills them by key, Save inserts them as a new row, and Update writes
 * them over the row named by ID. Errors are logged through cErrorLog and reported as false, zero
 * or a null table instead of being thrown.
 */
using System;
using System.Data;

using Common;

namespace DBManager
{
    public class cCleanCategory : IDisposable
    {
        /// <summary>
        /// One manager per instance, created in the constructor and used by every query.
        /// </summary>
        cDBManager oDBManager;

        #region Declaration

        long m_ID;
        string m_CategoryName = string.Empty;
        bool m_CleanStatus;

        /// <summary>
        /// Last scan time as DateTime ticks; 0 means no scan time has been recorded.
        /// </summary>
        long m_lastScan;

        #endregion

        #region Enum

        /// <summary>
        /// Members follow the column order that GetList selects, so their ordinal values match the
        /// column positions of its result: ID is 0, CategoryName 1, CleanStatus 2 and LastScan 3.
        /// </summary>
        public enum eCleanCategory
        {
            ID,
            CategoryName,
            CleanStatus,
            LastScan
        }

        #endregion

        #region Getters and Setters
        public long ID
        {
            get
            {
                return m_ID;
            }

            set
            {
                m_ID = value;
            }
        }
        /// <summary>
        /// A stored 0 reads back as the current time, which changes on every call; any other value
        /// is rebuilt from ticks, e.g. 10,000,000 ticks is one second past DateTime.MinValue. The
        /// setter keeps only Ticks, so the Kind of the assigned value is lost.
        /// </summary>
        public DateTime LastScan
        {
            get
            {
                if (m_lastScan == 0)
                    return DateTime.Now;

                return new DateTime(m_lastScan);
            }

            set
            {
                m_lastScan = value.Ticks;
            }
        }
        public string CategoryName
        {
            get
            {
                return m_CategoryName;
            }

            set
            {
                m_CategoryName = value;
            }
        }

        public bool CleanStatus
        {
            get
            {
                return m_CleanStatus;
            }

            set
            {
                m_CleanStatus = value;
            }
        }

        #endregion

        public cCleanCategory()
        {
            // The table must exist before InsertDefaultValues runs, because that method counts and
            // inserts rows in it.
            oDBManager = new cDBManager("CT.db", null);

            string query = "CREATE TABLE IF NOT EXISTS `tblCleanCategory`(\r\n                        " +
                            "ID integer primary key autoincrement,\r\n                        " +
                             "CategoryName text(150) default '',\r\n                        " +
                             "CleanStatus integer,\r\n                        " +
                             "LastScan long)";

            oDBManager.Query(query);

            InsertDefaultValues();
        }

        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
 
        /// <summary>
        /// Seeds only when GetCountCategoryName returns 0, so it inserts on the first construction
        /// against an empty table and does nothing afterwards. Each seeded row has CleanStatus 0
        /// and LastScan 0, which the LastScan property reports as the current time. A failed count
        /// also returns 0 after logging, and seeding is then attempted.
        /// </summary>
        private bool InsertDefaultValues()
        {
            bool isSuccess = false;
            string query = string.Empty;
            try
            {
                if (GetCountCategoryName() > 0)
                    return isSuccess;

                query = "INSERT INTO tblCleanCategory(CategoryName,CleanStatus,LastScan) VALUES('Windows',0,0);";
                oDBManager.Query(query);

                query = "INSERT INTO tblCleanCategory(CategoryName,CleanStatus,LastScan) VALUES('Application',0,0);";
                oDBManager.Query(query);

                query = "INSERT INTO tblCleanCategory(CategoryName,CleanStatus,LastScan) VALUES('Registry',0,0);";
                oDBManager.Query(query);

                isSuccess = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCleanCategory", "Save", ex.Message);
            }
            return isSuccess;
        }


        /// <summary>
        /// Inserts a new row from the fields on every call, with CleanStatus written as 0 or 1; the
        /// generated key is not read back, so ID keeps whatever it held before.
        /// </summary>
        public bool Save()
        {
            bool isSuccess = false;
            try
            {
                string query = "INSERT INTO tblCleanCategory(\r\n                              " +
                    "CategoryName,CleanStatus,LastScan) VALUES('" +
                    EscapeSql(m_CategoryName) + "'," + Convert.ToInt32(m_CleanStatus) + ",'" + m_lastScan + "');";

                oDBManager.Query(query);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCleanCategory", "Save", ex.Message);
            }
            return isSuccess;
        }

        /// <summary>
        /// Overwrites all three columns of the row whose key equals ID; load the row with
        /// GetUrlCategoryName or set ID first so the intended row is matched.
        /// </summary>
        public bool Update()
        {
            bool isSuccess = false;
            try
            {
                string query = "UPDATE tblCleanCategory SET CategoryName='" + EscapeSql(m_CategoryName) + "', CleanStatus=" +
                    Convert.ToInt32(m_CleanStatus) + ",LastScan = '" + m_lastScan + "' Where ID=" + ID;

                oDBManager.Query(query);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCleanCategory", "Update", ex.Message);
            }
            return isSuccess;
        }
        public bool DeleteCurrent(long ID)
        {
            bool isSuccess = false;
            string query = string.Empty;
            try
            {
                query = "DELETE FROM tblCleanCategory WHERE ID=" + ID;
                oDBManager.Query(query);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCleanCategory", "DeleteCurrent", ex.Message);
            }
            return isSuccess;
        }
        /// <summary>
        /// Loads one row by key into the fields. ID and LastScan are unboxed with a direct (long)
        /// cast, so they need 64-bit integers from the provider; if a cast throws, fields assigned
        /// before it keep their new values and the rest keep their old ones. CleanStatus goes
        /// through Convert.ToBoolean, so any nonzero value reads as true.
        /// </summary>
        public void GetUrlCategoryName(long ID)
        {
            DataTable dtCleanCategory = null;
            try
            {
                dtCleanCategory = oDBManager.Select("SELECT * FROM tblCleanCategory Where ID= " + ID);

                if (dtCleanCategory != null && dtCleanCategory.Rows.Count > 0)
                {
                    if (dtCleanCategory.Rows[0]["ID"] != null)
                        m_ID = (long)dtCleanCategory.Rows[0]["ID"];

                    if (dtCleanCategory.Rows[0]["CategoryName"] != null && dtCleanCategory.Rows[0]["CategoryName"].GetType() != typeof(System.DBNull))
                        m_CategoryName = dtCleanCategory.Rows[0]["CategoryName"].ToString();

                    if (dtCleanCategory.Rows[0]["CleanStatus"] != null && dtCleanCategory.Rows[0]["CleanStatus"].GetType() != typeof(System.DBNull))
                        m_CleanStatus = Convert.ToBoolean(dtCleanCategory.Rows[0]["CleanStatus"]);

                    if (dtCleanCategory.Rows[0]["LastScan"] != null && dtCleanCategory.Rows[0]["LastScan"].GetType() != typeof(System.DBNull))
                        m_lastScan = (long)dtCleanCategory.Rows[0]["LastScan"];
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCleanCategory", "GetUrlCategoryName", ex.Message);
            }
            finally
            {
                if (dtCleanCategory != null)
                {
                    dtCleanCategory.Clear();
                    dtCleanCategory = null;
                }
            }
        }
        /// <summary>
        /// Returns every category ordered by key, or null if the query threw; the caller owns the
        /// returned table.
        /// </summary>
        public DataTable GetList()
        {
            DataTable dtCleanCategory = null;
            try
            {
                string query = "SELECT ID,CategoryName,CleanStatus,LastScan FROM tblCleanCategory Order By ID asc";
                dtCleanCategory = oDBManager.Select(query);
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCleanCategory", "GetList", ex.Message);
            }
            return dtCleanCategory;
        }
        /// <summary>
        /// Counts by loading all rows and reading Rows.Count; returns 0 for an empty table or on
        /// failure.
        /// </summary>
        public int GetCountCategoryName()
        {
            DataTable dtCleanCategory = null;
            int RecCount = 0;
            try
            {
                string query = "SELECT * FROM tblCleanCategory";
                dtCleanCategory = oDBManager.Select(query);

                if (dtCleanCategory != null)
                {
                    RecCount = dtCleanCategory.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCleanCategory", "GetCountCategoryName", ex.Message);
            }
            finally
            {
                if (dtCleanCategory != null)
                {
                    dtCleanCategory = null;
                }
            }
            return RecCount;
        }

        /// <summary>
        /// Only drops the manager reference; methods called afterwards fail inside their try blocks
        /// and log the error.
        /// </summary>
        public void Dispose()
        {
            if (oDBManager != null)
                oDBManager = null;
        }
    }
}
