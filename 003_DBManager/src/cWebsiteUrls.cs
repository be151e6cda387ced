/*
 * Maintains a list of web addresses, each with a blocked flag, in tblWebUrlList of CT.db, and
 * creates the table on construction. Single records go through the instance fields: Save inserts,
 * Update rewrites a row by ID, DeleteCurrent removes one, and GetWebUrlList loads one. The
 * DataTable overload of Save replaces the whole list instead. It builds a delete-all statement
 * followed by one insert per row and hands the batch to the database object in a single Query
 * call. GetList returns the list sorted by address, and GetCountUrls counts the rows that have the
 * current blocked flag.
 */
namespace DBManager
{
    using Common;
    using System;
    using System.Collections.Generic;
    using System.Data;

    public class cWebsiteUrls : IDisposable
    {
        /// <summary>
        /// Used by every method. Dispose sets it to null, after which the query methods fail inside
        /// their try blocks and log the error.
        /// </summary>
        private cDBManager oDBManager = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public cWebsiteUrls()
        {
            //Create Database Object
            this.oDBManager = new cDBManager("CT.db");

            // SQLite does not enforce the 254 in text(254). IF NOT EXISTS lets each new instance
            // run this statement without error.
            string sQuery = @"CREATE TABLE IF NOT EXISTS `tblWebUrlList`(
                        ID integer primary key autoincrement,
                        WebUrl text(254) default '',
                        IsBlocked integer)";

            // Not inside a try block, so a failure here propagates to the constructor's caller.
            oDBManager.Query(sQuery);
        }

        #region Enums
        // enum for columns named as in the database tables
        public enum eWebUrls
        {
            /// <summary>
            /// GetInsertQuery uses these names both as the SQL column names and as the columns to
            /// read from the incoming DataRow, so renaming a member changes both.
            /// </summary>
            ID,
            WebUrl,
            IsBlocked
        };
        #endregion

        #region Properties

        /// <summary>
        /// Only GetWebUrlList assigns it. Save and Update leave it unchanged.
        /// </summary>
        private long m_ID;
        public long ID
        {
            get { return this.m_ID; }
        }
        private string m_WebUrl = string.Empty;
        public string WebUrl
        {
            get { return this.m_WebUrl; }
            set { this.m_WebUrl = value; }
        }
        private bool m_IsBlocked;
        public bool IsBlocked
        {
            get { return this.m_IsBlocked; }
            set { this.m_IsBlocked = value; }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Escape text for use inside a SQL string literal
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        private static string SqlText(object oValue)
        {
            // Doubles single quotes for use inside a quoted SQL literal. Convert.ToString gives an
            // empty string for null and for DBNull.
            return Convert.ToString(oValue).Replace("'", "''");
        }

        /// <summary>
        /// Save Url List 
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            bool bReturn = false;

            try
            {
                // The address is escaped and quoted, and the flag goes in as 1 or 0. The new row's
                // ID is not read back.
                string sQuery = "INSERT INTO tblWebUrlList("
                              + @"WebUrl,IsBlocked) VALUES('"
                              + SqlText(this.m_WebUrl) + "'," + Convert.ToInt32(this.m_IsBlocked) + ");";

                this.oDBManager.Query(sQuery);

                bReturn = true;

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cWebsiteUrls", "Save", ex.Message);
            }

            return bReturn;
        }

        /// <summary>
        /// Save using DataTable
        /// </summary>
        /// <param name="oDataTable"></param>
        /// <returns></returns>
        public bool Save(DataTable oDataTable)
        {
            // A null oDataTable throws when its Rows are read, so Query is never reached: the
            // table is untouched and the method returns false. A row missing a needed column makes
            // GetInsertQuery log the error and return an empty string, which is still added to the
            // batch.
            bool bReturn = false;
            List<string> lstQuery = new List<string>();

            try
            {
                //Delete existing Wesite Detail
                lstQuery.Add(GetDeleteQuery());

                foreach (DataRow dtRow in oDataTable.Rows)
                {
                    lstQuery.Add(GetInsertQuery(dtRow));
                }

                // The delete-all statement comes first in the list, so the old rows go before the
                // new ones arrive. If it came after the inserts, the fresh rows would be wiped as
                // well.
                this.oDBManager.Query(lstQuery);

                bReturn = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cWebsiteUrls", "Save", ex.Message);
            }
            finally
            {
                if (lstQuery != null)
                {
                    lstQuery.Clear();
                    lstQuery = null;
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Delete Query
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        private string GetDeleteQuery(long ID = -1)
        {
            // The default of -1 yields a statement that empties the table. Save(DataTable) relies
            // on this by calling the method without an argument.
            string sQueryReturn = string.Empty;
            try
            {
                //Get Query
                if (ID == -1)
                {
                    sQueryReturn = "DELETE FROM tblWebUrlList";
                }
                else
                {
                    sQueryReturn = "DELETE FROM tblWebUrlList WHERE ID=" + ID;
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cWebsiteUrls", "GetDeleteQuery", ex.Message);
            }

            return sQueryReturn;
        }

        /// <summary>
        /// GetInsertQuery
        /// </summary>
        /// <param name="oDataRow"></param>
        /// <returns></returns>
        private string GetInsertQuery(DataRow oDataRow)
        {
            string sQueryReturn = string.Empty;
            try
            {
                // Both values pass through SqlText and are quoted. A row IsBlocked of 1 therefore
                // becomes '1', which the column's integer affinity stores as the integer 1.
                sQueryReturn = "Insert Into tblWebUrlList (" 
                               + cWebsiteUrls.eWebUrls.WebUrl.ToString() + ", "
                               + cWebsiteUrls.eWebUrls.IsBlocked.ToString() +") Values ('"
                               + SqlText(oDataRow[cWebsiteUrls.eWebUrls.WebUrl.ToString()]) + "','"
                               + SqlText(oDataRow[cWebsiteUrls.eWebUrls.IsBlocked.ToString()]) + "')";
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cWebsiteUrls", "GetInsertQuery", ex.Message);
            }

            return sQueryReturn;
        }
        /// <summary>
        /// Update Url list for particular record
        /// </summary>
        /// <returns></returns>
        public bool Update(long ID)
        {
            bool bReturn = false;
            try
            {
                // Rewrites WebUrl and IsBlocked in the row given by the argument. The ID field is
                // not used.
                string sQuery = "UPDATE tblWebUrlList SET WebUrl='" + SqlText(this.m_WebUrl)
                              + "', IsBlocked=" + Convert.ToInt32(this.m_IsBlocked)
                              + " Where ID=" + ID;

                this.oDBManager.Query(sQuery);
                bReturn = true;

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cWebsiteUrls", "Update", ex.Message);
            }

            return bReturn;
        }

        /// <summary>
        /// Delete Current
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool DeleteCurrent(long ID)
        {
            bool bReturn = false;
            string sQuery = string.Empty;
            try
            {
                // ID is the primary key, so at most one row is deleted.
                sQuery = "DELETE FROM tblWebUrlList WHERE ID=" + ID;
                this.oDBManager.Query(sQuery);
                bReturn = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cWebsiteUrls", "DeleteCurrent", ex.Message);
            }
            return bReturn;
        }

        /// <summary>
        /// Get Url List by ID
        /// </summary>
        /// <param name="ID"></param>
        public void GetWebUrlList(long ID)
        {
            DataTable oDataTable = null;
            try
            {
                // A missing ID leaves every field as it was. A non-Int64 ID cell throws
                // InvalidCastException into the catch.
                oDataTable = this.oDBManager.Select("SELECT * FROM tblWebUrlList Where ID= " + ID);

                if (oDataTable != null && oDataTable.Rows.Count > 0)
                {
                    if ((oDataTable.Rows[0]["ID"] != null))
                    {
                        this.m_ID = (long)oDataTable.Rows[0]["ID"];
                    }
                    if ((oDataTable.Rows[0]["WebUrl"] != null && oDataTable.Rows[0]["WebUrl"].GetType() != typeof(DBNull)))
                    {
                        this.m_WebUrl = oDataTable.Rows[0]["WebUrl"].ToString();
                    }

                    if ((oDataTable.Rows[0]["IsBlocked"] != null && oDataTable.Rows[0]["IsBlocked"].GetType() != typeof(DBNull)))
                    {
                        // Any non-zero stored value becomes true.
                        this.m_IsBlocked = Convert.ToBoolean(oDataTable.Rows[0]["IsBlocked"]);
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cWebsiteUrls", "GetScanHistory", ex.Message);
            }
            finally
            {
                if (oDataTable != null)
                {
                    oDataTable.Clear();
                    oDataTable = null;
                }
            }
        }

        /// <summary>
        /// Bind List
        /// </summary>
        /// <returns></returns>
        public DataTable GetList()
        {
            DataTable oDataTable = null;
            string sQuery = string.Empty;
            try
            {
                // Sorted with SQLite's default byte-wise comparison, so uppercase letters come
                // before lowercase ones.
                sQuery = "SELECT * FROM tblWebUrlList Order By WebUrl asc";

                oDataTable = this.oDBManager.Select(sQuery);

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cWebsiteUrls", "GetList", ex.Message);
            }
            return oDataTable;
        }

        /// <summary>
        /// Count Urls In Database
        /// </summary>
        /// <returns></returns>
        public int GetCountUrls()
        {
            DataTable oDataTable = null;
            int iCount = 0;
            string sQuery = string.Empty;
            try
            {
                // Counts only the rows whose flag equals m_IsBlocked. On a fresh instance that
                // flag is false, so the unblocked rows are counted.
                sQuery = "SELECT * FROM tblWebUrlList Where IsBlocked=" + Convert.ToInt32(this.m_IsBlocked);

                oDataTable = this.oDBManager.Select(sQuery);

                if (oDataTable != null)
                {
                    iCount = oDataTable.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cWebsiteUrls", "GetCountUrls", ex.Message);
            }
            finally
            {
                if (oDataTable != null)
                {
                    oDataTable = null;
                }
            }
            return iCount;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only drops the reference, and repeating the call has no further effect.
        /// </summary>
        public void Dispose()
        {
            if (this.oDBManager != null)
            {
                this.oDBManager = null;
            }
        }

        #endregion
    }
}
