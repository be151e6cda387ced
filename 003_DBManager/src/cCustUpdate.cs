/*
 * Stores customer registration details in the SQLite table tblCustRegistration in CT.db, which is
 * opened at a path supplied by the caller. The constructor creates the table; Save inserts the
 * fields as a new row, Update and Delete act on a given ID, and Delete with no argument removes
 * every row. GetCustRegistrations copies the first row the query returns into the fields, and
 * CheckIsRegistered reports whether any row exists at all. Text values go through Esc before being
 * placed in SQL, and every method logs exceptions instead of throwing them, returning false or
 * null.
 */
using System;
using System.Data;
using System.Data.SQLite;
using Common;

namespace DBManager {
    /// <summary>
    /// Customer registration details
    /// </summary>
    public class cCustUpdate : IDisposable {
        #region Enumerator
        /// <summary>
        /// This enumerator is used as column index to read the values from database
        /// </summary>
        public enum eCustDetail {
            /// <summary>
            /// ID Index
            /// </summary>
            ID = 0,
            /// <summary>
            /// CustName Index
            /// </summary>
            CustName,
            /// <summary>
            /// EmailID Index
            /// </summary>
            EmailID,
            /// <summary>
            /// CountryID Index
            /// </summary>
            CountryID,
            /// <summary>
            /// StateID Index
            /// </summary>
            StateID,
            /// <summary>
            /// District Index
            /// </summary>
            District,
            /// <summary>
            /// City Index
            /// </summary>
            City,
            /// <summary>
            /// MobileNo Index
            /// </summary>
            MobileNo,
            /// <summary>
            /// DealerCode Index
            /// </summary>
            DealerCode
        }
        #endregion
        #region " Class Variables "

        /// <summary>
        /// Helper for CT.db, shared by every method and set to null by Dispose.
        /// </summary>
        private cDBManager oDBManager;

        //Variables
        private long m_ID;
        private string m_CustName = string.Empty;
        private string m_LastName = string.Empty;
        private string m_LicenseType = string.Empty;
        private string m_EmailID = string.Empty;

        private long m_CountryID;
        private long m_StateID;

        private string m_District = string.Empty;
        private string m_City = string.Empty;
        private string m_MobileNo = string.Empty;
        private string m_DealerCode = string.Empty;

        #endregion
        #region " Properties "
        /// <summary>
        /// ID
        /// </summary>
        public long ID {
            // Read-only; only GetCustRegistrations sets m_ID, so Save leaves this value unchanged.
            get {
                
                    return m_ID;

            }
        }

        public string CustName {
            get { return m_CustName; }
            set { m_CustName = value; }
        }
        public string LastName {
            get {  return m_LastName; }
            set { m_LastName = value; }
        }
        public string LicenseType {
            get { return m_LicenseType; }
            set { m_LicenseType = value; }
        }
        
        public string EmailID {
            get { return m_EmailID; }
            set { m_EmailID = value; }
        }

        public long CountryID {
            get { return m_CountryID; }
            set { m_CountryID = value; }
        }

        public long StateID {
            get { return m_StateID; }
            set { m_StateID = value; }
        }

        public string District {
            get { return m_District; }
            set { m_District = value; }
        }

        public string City {
            get { return m_City; }
            set { m_City = value; }
        }

        public string MobileNo {
            get { return m_MobileNo; }
            set { m_MobileNo = value; }
        }

        public string DealerCode {
            get { return m_DealerCode; }
            set { m_DealerCode = value; }
        }

        #endregion

        public cCustUpdate(string sDatabasePath) {
            // Unlike the other tables in CT.db, the caller's path is passed to the helper as its
            // second argument.
            oDBManager = new cDBManager("CT.db", sDatabasePath);

            // IF NOT EXISTS keeps any existing registration on later runs; text columns default to
            // empty strings and the two number columns default to 0.
            string sQuery = @"CREATE TABLE IF NOT EXISTS tblCustRegistration(
                        ID integer primary key autoincrement,
                        CustName text(100) default '',
                        LastName text(100) default '',
                        LicenseType text(50) default '',
                        EmailID text(255) default '',
                        CountryID long Default 0,
                        StateID long Default 0,
                        District text(100) Default '',
                        City text(100) Default '',
                        MobileNo text(20) default '',
                        DealerCode text(20) default '')";

            oDBManager.Query(sQuery);
        }

        /// <summary>
        /// Escapes a text value for use inside a quoted SQL literal
        /// </summary>
        private static string Esc(string sValue) {
            // Doubles each single quote so that the value can sit inside a quoted SQL literal;
            // null becomes an empty string. Example: D'Souza is written as D''Souza and stored as
            // D'Souza.
            return sValue == null ? string.Empty : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Insert detail
        /// </summary>
        public bool Save() {
            bool bStatus = false;
                      
            try {
                // Numbers are written unquoted and all eight text fields are escaped. A new row is
                // added each time, so calling Save twice leaves two registrations.
                string sQuery = @"INSERT INTO tblCustRegistration(
                              CustName,LastName,LicenseType, EmailID,CountryID, StateID,District, City, MobileNo,DealerCode ) VALUES('" + Esc(m_CustName) + "','" + Esc(m_LastName) + "','" + Esc(m_LicenseType) + "', '" + Esc(m_EmailID) + "'," + m_CountryID + "," + m_StateID + ",'" + Esc(m_District) + "','" + Esc(m_City) + "','" + Esc(m_MobileNo) + "','" + Esc(m_DealerCode) + "');";
                oDBManager.Query(sQuery);
                bStatus = true;
            } catch (Exception ex) {
                cErrorLog.WriteLog("cCustRegistration", "Save", ex.Message);
            }
            return bStatus;
        }
        /// <summary>
        /// Update profile Detail
        /// </summary>
        /// <param name="ID"></param>
        public bool Update(long ID) {
            bool bStatus = false;
            try {
                // The parameter ID hides the ID property, so the row changed is the one the caller
                // passes in. Returns true even when no row has that ID.
                string sQuery = "UPDATE tblCustRegistration SET CustName='" + Esc(m_CustName) + "',LastName='"+ Esc(m_LastName) + "',LicenseType='" + Esc(m_LicenseType) + "',EmailID='" + Esc(m_EmailID) + "',CountryID=" + m_CountryID + ",StateID=" + m_StateID + ",District='" + Esc(m_District) + "',City='" + Esc(m_City) + "',MobileNo='" + Esc(m_MobileNo) + "',DealerCode='" + Esc(m_DealerCode) + "' Where ID=" + ID;
                oDBManager.Query(sQuery);
                bStatus = true;
            } catch (Exception ex) {
                cErrorLog.WriteLog("cCustRegistration", "Update", ex.Message);
            }
            return bStatus;
        }

        /// <summary>
        /// Delete profile Detail
        /// </summary>
        /// <param name="ID"></param>
        public bool Delete(long ID = -1) {
            bool bStatus = false;
            string sQuery = string.Empty;

            try {
                // The default of -1 deletes every row; any other value deletes only that row.
                // Example: Delete() empties the table, while Delete(3) removes the row with ID 3.
                if (ID == -1) {
                    sQuery = "DELETE FROM tblCustRegistration";
                } else {
                    sQuery = "DELETE FROM tblCustRegistration WHERE ID=" + ID;
                }
                oDBManager.Query(sQuery);
                bStatus = true;
            } catch (Exception ex) {
                cErrorLog.WriteLog("cCustRegistration", "Delete", ex.Message);
            }
            return bStatus;
        }

        /// <summary>
        /// Get profile Detail
        /// </summary>
        public void GetCustRegistrations() {
            DataTable oTable = null;

            try {
                // There is no WHERE or ORDER BY, so when there are several rows, the one read is
                // whichever SQLite returns first.
                oTable = oDBManager.Select("SELECT * FROM tblCustRegistration");

                if (oTable != null && oTable.Rows.Count > 0)
                {
                    // ID is the integer primary key and cannot be NULL, so only a plain null check
                    // is made before the cast.
                    if (oTable.Rows[0]["ID"] != null) {
                        m_ID = (long)oTable.Rows[0]["ID"];
                    }

                    // A NULL column comes back as DBNull and is skipped, so that field keeps its
                    // previous value.
                    if (oTable.Rows[0]["CustName"] != null && oTable.Rows[0]["CustName"].GetType() != typeof(DBNull)) {
                        m_CustName = oTable.Rows[0]["CustName"].ToString();
                    }

                    if (oTable.Rows[0]["LastName"] != null && oTable.Rows[0]["LastName"].GetType() != typeof(DBNull)) {
                        m_LastName = oTable.Rows[0]["LastName"].ToString();
                    }

                    if (oTable.Rows[0]["LicenseType"] != null && oTable.Rows[0]["LicenseType"].GetType() != typeof(DBNull)) {
                        m_LicenseType = oTable.Rows[0]["LicenseType"].ToString();
                    }

                    if (oTable.Rows[0]["EmailID"] != null && oTable.Rows[0]["EmailID"].GetType() != typeof(DBNull)) {
                        m_EmailID = oTable.Rows[0]["EmailID"].ToString();
                    }

                    if (oTable.Rows[0]["CountryID"] != null && oTable.Rows[0]["CountryID"].GetType() != typeof(DBNull)) {
                        // The unboxing cast succeeds only when the column value arrives as a boxed
                        // long; any other type throws, the error is logged, and the fields from
                        // this one onward are left unchanged.
                        m_CountryID = (long)oTable.Rows[0]["CountryID"];
                    }

                    if (oTable.Rows[0]["StateID"] != null && oTable.Rows[0]["StateID"].GetType() != typeof(DBNull)) {
                        m_StateID = (long)oTable.Rows[0]["StateID"];
                    }

                    if (oTable.Rows[0]["District"] != null && oTable.Rows[0]["District"].GetType() != typeof(DBNull)) {
                        m_District = oTable.Rows[0]["District"].ToString();
                    }

                    if (oTable.Rows[0]["City"] != null && oTable.Rows[0]["City"].GetType() != typeof(DBNull)) {
                        m_City = oTable.Rows[0]["City"].ToString();
                    }

                    if (oTable.Rows[0]["MobileNo"] != null && oTable.Rows[0]["MobileNo"].GetType() != typeof(DBNull)) {
                        m_MobileNo = oTable.Rows[0]["MobileNo"].ToString();
                    }

                    if (oTable.Rows[0]["DealerCode"] != null && oTable.Rows[0]["DealerCode"].GetType() != typeof(DBNull)) {
                        m_DealerCode = oTable.Rows[0]["DealerCode"].ToString();
                    }

                    
                }

            } catch (Exception ex) {
                cErrorLog.WriteLog("cCustRegistration", "GetCustRegistrations", ex.Message);
            } finally {
                if (oTable != null) {
                    // The table is emptied once its values are in the fields, since nothing after
                    // this method uses it.
                    oTable.Clear();
                    oTable = null;
                }
            }
        }
   
        /// <summary>
        ///  Get List of customer registrations
        /// </summary>
        /// <returns>customer registration list</returns>
        public DataTable GetList() {
            DataTable oTable = null;
            
            try {
                // All rows are returned unfiltered; the result is null if the query threw, and the
                // caller owns the table.
                string sQuery = "SELECT * FROM tblCustRegistration;";
                oTable = oDBManager.Select(sQuery);
                
            } catch (Exception ex) {
                cErrorLog.WriteLog("cCustRegistration", "GetList", ex.Message);
            }

            return oTable;
        }

        /// <summary>
        /// Check whether a customer registration exists
        /// </summary>
        /// <returns></returns>
        public bool CheckIsRegistered() {
            DataTable oTable = null;
            bool bStatus = false;

            try
            {   
                // Fetches every row only to test whether the count is above zero. A failure logs
                // and returns false, the same answer as for an empty table.
                string sQuery = "SELECT * FROM tblCustRegistration";

                oTable = oDBManager.Select(sQuery);
                if (oTable != null)
                {
                    bStatus = (oTable.Rows.Count > 0);                   
                }

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cCustRegistration", "GetCountCustRegistration", ex.Message);
            }
            finally
            {
                if (oTable != null)
                {
                    oTable = null;
                }
            }

            return bStatus;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose() {
            // Only drops the reference to the helper; later calls inside the try blocks then throw
            // a NullReferenceException, which is logged.
            if (oDBManager != null) {
                oDBManager = null;
            }
        }
    }
}
