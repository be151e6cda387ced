/*
 * Keeps the list of cleanable applications in the SQLite table tblCleanApps in CT.db, each with a
 * display name, a system name and a category number. The constructor creates the table; Save,
 * Update and DeleteCurrent change single rows, and text values pass through Esc before they are
 * placed in SQL. InsertDefaultValues fills an empty table with seven fixed rows, using
 * GetCountries to detect whether any rows already exist. GetCleanCategory copies one row into the
 * fields, while GetList hands back whole tables, optionally filtered by category.
 */
using System;
using System.Data;
using System.Data.SQLite;
using Common;

namespace DBManager {
    /// <summary>
    /// Applications that can be cleaned
    /// </summary>
    public class cCleanApps : IDisposable {
        #region Enumerator
        /// <summary>
        /// This enumerator is used as column index to read the values from database
        /// </summary>
        public enum eAppsCols {
            /// <summary>
            /// Clean ID Index
            /// </summary>
            ID = 0,
            /// <summary>
            ///  AppDispName Index
            /// </summary>
            AppDispName,
            /// <summary>
            ///  AppSysName Index
            /// </summary>
            AppSysName,
            /// <summary>
            ///  CleanCatID Index
            /// </summary>
            CleanCatID
        }
        #endregion
        #region " Class Variables "

        /// <summary>
        /// Helper for CT.db, shared by every method; Dispose sets it to null, after which calls
        /// inside the try blocks fail with an exception that is logged.
        /// </summary>
        private cDBManager oDBManager;

        //Variables
        private long m_ID;
        private string m_AppDispName = string.Empty;
        private string m_AppSysName = string.Empty;
        /// <summary>
        /// Category number of the app; the seeded rows use 1, 2 and 3.
        /// </summary>
        private long m_CleanCatID;

        #endregion
        #region " Properties "
        /// <summary>
        /// ID
        /// </summary>
        public long ID {
            // Read-only here; it is filled only by GetCleanCategory, so a Save does not change it.
            get { return m_ID; }
        }

        public string AppDispName{
            get { return m_AppDispName; }
            set { m_AppDispName = value; }
        }

        public string AppSysName{
            get { return m_AppSysName; }
            set { m_AppSysName = value; }
        }

        public long CleanCatID {
            get { return m_CleanCatID; }
            set { m_CleanCatID = value; }
        }
        #endregion

        public cCleanApps() {
            oDBManager = new cDBManager("CT.db", null);

            // IF NOT EXISTS keeps existing rows on later runs; text columns default to empty
            // strings, while CleanCatID has no default.
            string sQuery = @"CREATE TABLE IF NOT EXISTS `tblCleanApps`(
                        ID integer primary key autoincrement,
                        AppDispName text(254) default '',
                        AppSysName text(254) default '',
                        CleanCatID integer)";

            oDBManager.Query(sQuery);
        }

        /// <summary>
        /// Escapes a text value for use inside a quoted SQL literal
        /// </summary>
        private static string Esc(string sValue) {
            // Doubling each single quote lets the value sit inside a quoted SQL literal, and null
            // becomes an empty string. Example: O'Neil becomes O''Neil, which SQLite stores as
            // O'Neil.
            return sValue == null ? string.Empty : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Insert clean app
        /// </summary>
        public bool Save() {
            bool bStatus = false;
            try {
                // Convert.ToInt32 throws OverflowException if CleanCatID is outside the int range;
                // that exception is caught below and Save returns false without inserting.
                string sQuery = @"INSERT INTO tblCleanApps(
                              AppDispName,AppSysName,CleanCatID) VALUES('" + Esc(m_AppDispName) + "','" + Esc(m_AppSysName) + "'," + Convert.ToInt32(m_CleanCatID) + ");";
                oDBManager.Query(sQuery);
                bStatus = true;
            } catch (Exception ex) {
                cErrorLog.WriteLog("cCleanApps", "Save", ex.Message);
            }
            return bStatus;
        }

        /// <summary>
        /// Insert the default clean apps
        /// </summary>
        public bool InsertDefaultValues() {
            bool bStatus = false;
            string sQuery = string.Empty;
            try {
                // The defaults are inserted only into an empty table, and in that case false is
                // returned without any insert. A false result can therefore mean either that rows
                // already exist or that a failure was logged.
                if (this.GetCountries() > 0) {
                    return bStatus;
                }
                // Seven rows are inserted by separate statements. If one fails, the earlier rows
                // remain, and the next call sees a count above zero and does not add the rest.
                sQuery = "INSERT INTO tblCleanApps(AppDispName,AppSysName,CleanCatID) VALUES('Internet Explorer','Internet Explorer',1);";
                oDBManager.Query(sQuery);

                sQuery = "INSERT INTO tblCleanApps(AppDispName,AppSysName,CleanCatID) VALUES('Windows Explorer','Windows Explorer',1);";
                oDBManager.Query(sQuery);

                sQuery = "INSERT INTO tblCleanApps(AppDispName,AppSysName,CleanCatID) VALUES('System','System',1);";
                oDBManager.Query(sQuery);

                sQuery = "INSERT INTO tblCleanApps(AppDispName,AppSysName,CleanCatID) VALUES('Firefox','Firefox.exe',2);";
                oDBManager.Query(sQuery);

                sQuery = "INSERT INTO tblCleanApps(AppDispName,AppSysName,CleanCatID) VALUES('Google Chrome','Chrome.exe',2);";
                oDBManager.Query(sQuery);

                sQuery = "INSERT INTO tblCleanApps(AppDispName,AppSysName,CleanCatID) VALUES('Opera','Opera.exe',2);";
                oDBManager.Query(sQuery);

                sQuery = "INSERT INTO tblCleanApps(AppDispName,AppSysName,CleanCatID) VALUES('Registry','Registry',3);";
                oDBManager.Query(sQuery);

                bStatus = true;
            } catch (Exception ex) {
                cErrorLog.WriteLog("cCleanApps", "Save", ex.Message);
            }

            return bStatus;
        }

        /// <summary>
        /// Update clean app Detail
        /// </summary>
        /// <param name="ID"></param>
        public bool Update(long ID) {
            // The parameter ID hides the ID property, so the row to change is the one the caller
            // passes in, not m_ID. Text is escaped and CleanCatID goes through the same int
            // conversion as in Save.
            bool bStatus = false;
            try {
                string sQuery = "UPDATE tblCleanApps SET AppDispName='" + Esc(m_AppDispName) + "',AppSysName='" + Esc(m_AppSysName) + "', CleanCatID=" + Convert.ToInt32(m_CleanCatID) + " Where ID=" + ID;
                oDBManager.Query(sQuery);
                bStatus = true;
            } catch (Exception ex) {
                cErrorLog.WriteLog("cCleanApps", "Update", ex.Message);
            }
            return bStatus;
        }

        /// <summary>
        /// Delete clean app Detail
        /// </summary>
        /// <param name="ID"></param>
        public bool DeleteCurrent(long ID) {
            bool bStatus = false;
            string sQuery = string.Empty;
            try {
                // Returns true even when no row has that ID, because a DELETE that matches nothing
                // is not an error.
                sQuery = "DELETE FROM tblCleanApps WHERE ID=" + ID;
                oDBManager.Query(sQuery);
                bStatus = true;
            } catch (Exception ex) {
                cErrorLog.WriteLog("cCleanApps", "DeleteCurrent", ex.Message);
            }

            return bStatus;
        }

        /// <summary>
        /// Get clean app Detail
        /// </summary>
        /// <param name="ID"></param>
        public void GetCleanCategory(long ID) {
            DataTable oTable = null;

            try {
                // Loads the row with the given ID into the fields; when no row matches, every
                // field keeps its current value.
                oTable = oDBManager.Select("SELECT * FROM tblCleanApps Where ID= " + ID);
                if (oTable != null && oTable.Rows.Count > 0) {
                    // ID is the integer primary key and cannot be NULL, so only a plain null check
                    // is made before the unboxing cast.
                    if (oTable.Rows[0]["ID"] != null) {
                        m_ID = (long)oTable.Rows[0]["ID"];
                    }

                    // Columns holding NULL come back as DBNull; those columns are skipped, so the
                    // field keeps its previous value.
                    if (oTable.Rows[0]["AppDispName"] != null && oTable.Rows[0]["AppDispName"].GetType() != typeof(DBNull)) {
                        m_AppDispName = oTable.Rows[0]["AppDispName"].ToString();
                    }

                    if (oTable.Rows[0]["AppSysName"] != null && oTable.Rows[0]["AppSysName"].GetType() != typeof(DBNull)) {
                        m_AppSysName = oTable.Rows[0]["AppSysName"].ToString();
                    }

                    if (oTable.Rows[0]["CleanCatID"] != null && oTable.Rows[0]["CleanCatID"].GetType() != typeof(DBNull)) {
                        m_CleanCatID = (long)oTable.Rows[0]["CleanCatID"];
                    }

                }
            } catch (Exception ex) {
                cErrorLog.WriteLog("cCleanApps", "GetCleanCategory", ex.Message);
            } finally {
                if (oTable != null) {
                    oTable.Clear();
                    oTable = null;
                }
            }
        }

        /// <summary>
        ///  Get List of clean apps
        /// </summary>
        /// <returns>clean app list</returns>
        public DataTable GetList(long CleanCatID = 0) {
            DataTable oTable = null;
            string sQuery = string.Empty;
            try {
                // Zero is taken to mean no filter, so every row is returned; any other value
                // returns only the rows in that category, in ID order.
                if (CleanCatID == 0) {
                    sQuery = "SELECT * FROM tblCleanApps Order By ID asc";
                } else {
                    sQuery = "SELECT * FROM tblCleanApps Where CleanCatID in (" + CleanCatID + ") Order By ID asc";
                }
                oTable = oDBManager.Select(sQuery);

            } catch (Exception ex) {
                cErrorLog.WriteLog("cCleanApps", "GetList", ex.Message);
            }

            // Returns null if the query threw; the caller owns the returned table.
            return oTable;
        }

        /// <summary>
        /// Get the count of clean apps
        /// </summary>
        /// <param name="CleanCatID"></param>
        /// <returns></returns>
        public int GetCountries(long CleanCatID = 0) {
            DataTable oTable = null;
            int iCount = 0;
            string sQuery = string.Empty;
            try {
                // Counts rows by fetching them all and reading Rows.Count. A failure returns 0,
                // which makes InsertDefaultValues try to seed the table.
                if (CleanCatID == 0) {
                    sQuery = "SELECT * FROM tblCleanApps";
                } else {
                    sQuery = "SELECT * FROM tblCleanApps Where CleanCatID= " + CleanCatID;
                }

                oTable = oDBManager.Select(sQuery);
                if (oTable != null) {
                    iCount = oTable.Rows.Count;
                }

            } catch (Exception ex) {
                cErrorLog.WriteLog("cCleanApps", "GetCountries", ex.Message);
            } finally {
                if (oTable != null) {
                    oTable = null;
                }
            }
            return iCount;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose() {
            // Only drops the reference to the helper; no other resource is released here.
            if (oDBManager != null) {
                oDBManager = null;
            }
        }
    }
}
