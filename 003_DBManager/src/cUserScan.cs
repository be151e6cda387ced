/*
 * Keeps a user-chosen path in the tblUserScan table of CT.db. GetUserPath loads the first row's
 * path and ID into the instance. Save then inserts when the ID is 0 and updates otherwise, so
 * calling GetUserPath before Save stops each save from adding another row.
 */
namespace DBManager
{
    using Common;
    using System;
    using System.Data;

    public class cUserScan : IDisposable
    {
        private cDBManager oDBManager = null;

        public cUserScan()
        {
            //Create Database Object
            this.oDBManager = new cDBManager("CT.db");

            // IF NOT EXISTS lets every instance run this statement. A failure here is not caught
            // and propagates out of the constructor.
            string sQuery = @"CREATE TABLE IF NOT EXISTS tblUserScan(
                        ID integer primary key autoincrement,
                        UserPath text(255))";

            oDBManager.Query(sQuery);
        }

        #region Properties
        private long m_ID = 0;
        /// <summary>
        /// Starts as the text "Path", which Save stores if nothing was loaded or set first.
        /// </summary>
        private string m_UserPath = "Path";

        public long ID
        {
            get
            {
                return this.m_ID;
            }
            set
            {
                this.m_ID = value;
            }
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
            return Convert.ToString(oValue).Replace("'", "''");
        }

        public bool Save()
        {
            bool bReturn = false;
            string sQuery = string.Empty;
            try
            {
                // m_ID is 0 until GetUserPath finds a row or the insert below fills it through the
                // out argument. So the first save on a fresh instance inserts, and a later save
                // takes the update branch if Query wrote a non-zero value.
                if (this.m_ID == 0)
                {
                    sQuery = "INSERT INTO tblUserScan (UserPath) VALUES('" + SqlText(this.m_UserPath) + "');";
                    this.oDBManager.Query(sQuery, out this.m_ID);
                }
                else
                {
                    // There is no WHERE clause, so every row of tblUserScan receives the new
                    // UserPath, whatever m_ID holds.
                    sQuery = "UPDATE tblUserScan SET UserPath='" + SqlText(this.m_UserPath) + "'";
                    this.oDBManager.Query(sQuery);
                }
                bReturn = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cSetting", "Save", ex.Message);
            }
            return bReturn;
        }

        public string UserPath
        {
            get { return this.m_UserPath; }
            set { this.m_UserPath = value; }
        }
        /// <summary>
        /// Get User Path
        /// </summary>
        public void GetUserPath()
        {
            DataTable oDataTable = null;
            try
            {
                // Reads the whole table but uses only its first row. With no rows, both fields
                // keep their current values.
                oDataTable = this.oDBManager.Select("SELECT * FROM tblUserScan");
                if (oDataTable != null && oDataTable.Rows.Count > 0)
                {
                    if ((oDataTable.Rows[0]["UserPath"] != null && oDataTable.Rows[0]["UserPath"].GetType() != typeof(DBNull)))
                    {
                        this.m_UserPath = oDataTable.Rows[0]["UserPath"].ToString();
                    }
                    if ((oDataTable.Rows[0]["ID"] != null && oDataTable.Rows[0]["ID"].GetType() != typeof(DBNull)))
                    {
                        this.m_ID = (long)oDataTable.Rows[0]["ID"];
                    }
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cUserScan", "GetUserPath", ex.Message);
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
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only clears the reference. Later calls to Save or GetUserPath fail inside their try
        /// blocks.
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
