/*
 * Manages URL category rows in tblUrlCategory of CT.db. Each row holds a category name, a blocked
 * flag and an AgeCateID number. The constructor creates the table if needed. An instance then
 * serves as one record: Save inserts its properties, Update writes them to a chosen ID, and
 * GetUrlCategory fills them from a stored row. GetList and GetCountCategory read the whole table.
 * Failures inside the query methods are logged through cErrorLog.WriteLog and returned as false,
 * null or 0.
 */
namespace DBManager
{
    using Common;
    using System;
    using System.Data;

    public class cUrlCategory : IDisposable
    {
        /// <summary>
        /// Used by every method. Dispose sets it to null, after which the query methods fail inside
        /// their try blocks and log the error.
        /// </summary>
        private cDBManager oDBManager = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public cUrlCategory()
        {
            //Create Database Object
            this.oDBManager = new cDBManager("CT.db");

            // IF NOT EXISTS lets each new instance run this statement without error. SQLite does
            // not enforce the 150 in text(150).
            string sQuery = @"CREATE TABLE IF NOT EXISTS `tblUrlCategory`(
                        ID integer primary key autoincrement,
                        Category text(150) default '',
                        IsBlocked integer,
                        AgeCateID integer)";

            // A failure here is not caught and reaches the caller of the constructor.
            oDBManager.Query(sQuery);
        }

        #region Enums
        // enum for columns named as in the database tables
        public enum eUrlCategory
        {
            /// <summary>
            /// Names match the columns. ID has no member.
            /// </summary>
            Category,
            IsBlocked,
            AgeCateID
        };
        #endregion

        #region Properties

        /// <summary>
        /// Only GetUrlCategory assigns this, so Save does not fill in the new row's ID.
        /// </summary>
        private long m_ID;
        public long ID
        {
            get { return this.m_ID; }
        }
        private string m_Category = string.Empty;
        public string Category
        {
            get { return this.m_Category; }
            set { this.m_Category = value; }
        }
        private bool m_IsBlocked;
        public bool IsBlocked
        {
            get { return this.m_IsBlocked; }
            set { this.m_IsBlocked = value; }
        }
        /// <summary>
        /// Kept as a long, but Save and Update pass it through Convert.ToInt32. A value outside the
        /// Int32 range throws OverflowException, which is logged and makes those methods return
        /// false.
        /// </summary>
        private long m_AgeCateID;

        public long AgeCateID
        {
            get { return this.m_AgeCateID; }
            set { this.m_AgeCateID = value; }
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
            // Doubles single quotes so the text can sit inside a quoted SQL literal. Null becomes
            // an empty string.
            return Convert.ToString(oValue).Replace("'", "''");
        }

        /// <summary>
        /// Save Category List 
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            bool bReturn = false;

            try
            {
                // The category is escaped and quoted. IsBlocked becomes 1 or 0, and AgeCateID is
                // written as a plain number.
                string sQuery = "INSERT INTO tblUrlCategory("
                              + @"Category,IsBlocked,AgeCateID) VALUES('"
                              + SqlText(this.m_Category) + "'," + Convert.ToInt32(this.m_IsBlocked)
                              + "," + Convert.ToInt32(this.m_AgeCateID) + ");";

                this.oDBManager.Query(sQuery);

                bReturn = true;

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cUrlCategory", "Save", ex.Message);
            }

            return bReturn;
        }

        /// <summary>
        /// Update Category list for particular record
        /// </summary>
        /// <returns></returns>
        public bool Update(long ID)
        {
            bool bReturn = false;
            try
            {
                // Targets the row given by the argument, not the ID field, and rewrites all three
                // data columns.
                string sQuery = "UPDATE tblUrlCategory SET Category='" + SqlText(this.m_Category)
                              + "', IsBlocked=" + Convert.ToInt32(this.m_IsBlocked)
                              + ", AgeCateID=" + Convert.ToInt32(this.m_AgeCateID)
                              + " Where ID=" + ID;

                this.oDBManager.Query(sQuery);
                bReturn = true;

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cUrlCategory", "Update", ex.Message);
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
                // ID is the primary key, so at most one row is removed.
                sQuery = "DELETE FROM tblUrlCategory WHERE ID=" + ID;
                this.oDBManager.Query(sQuery);
                bReturn = true;
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cUrlCategory", "DeleteCurrent", ex.Message);
            }
            return bReturn;
        }

        /// <summary>
        /// Get Category List by ID
        /// </summary>
        /// <param name="ID"></param>
        public void GetUrlCategory(long ID)
        {
            DataTable oDataTable = null;
            try
            {
                // If no row has this ID, every field keeps its previous value.
                oDataTable = this.oDBManager.Select("SELECT * FROM tblUrlCategory Where ID= " + ID);

                if (oDataTable != null && oDataTable.Rows.Count > 0)
                {
                    if ((oDataTable.Rows[0]["ID"] != null))
                    {
                        this.m_ID = (long)oDataTable.Rows[0]["ID"];
                    }
                    if ((oDataTable.Rows[0]["Category"] != null && oDataTable.Rows[0]["Category"].GetType() != typeof(DBNull)))
                    {
                        this.m_Category = oDataTable.Rows[0]["Category"].ToString();
                    }

                    if ((oDataTable.Rows[0]["IsBlocked"] != null && oDataTable.Rows[0]["IsBlocked"].GetType() != typeof(DBNull)))
                    {
                        // Any non-zero stored value becomes true.
                        this.m_IsBlocked = Convert.ToBoolean(oDataTable.Rows[0]["IsBlocked"]);
                    }
                    if ((oDataTable.Rows[0]["AgeCateID"] != null && oDataTable.Rows[0]["AgeCateID"].GetType() != typeof(DBNull)))
                    {
                        // The cast needs a boxed Int64. Another type throws InvalidCastException,
                        // which is caught and logged after ID, Category and IsBlocked have already
                        // been copied.
                        this.m_AgeCateID = (long)oDataTable.Rows[0]["AgeCateID"];
                    }

                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cUrlCategory", "GetUrlCategory", ex.Message);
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
                // SQLite's default BINARY collation compares bytes, so names starting with an
                // uppercase letter sort before lowercase ones.
                sQuery = "SELECT * FROM tblUrlCategory Order By Category asc";

                oDataTable = this.oDBManager.Select(sQuery);

            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cUrlCategory", "GetList", ex.Message);
            }
            return oDataTable;
        }

        /// <summary>
        /// Count Category In Database
        /// </summary>
        /// <returns></returns>
        public int GetCountCategory()
        {
            DataTable oDataTable = null;
            int iCount = 0;
            string sQuery = string.Empty;
            try
            {
                // Counts by loading every row and reading Rows.Count. The result is 0 if Select
                // throws or returns null.
                sQuery = "SELECT * FROM tblUrlCategory";

                oDataTable = this.oDBManager.Select(sQuery);

                if (oDataTable != null)
                {
                    iCount = oDataTable.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cUrlCategory", "GetCountCategory", ex.Message);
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
        /// Only drops the reference. A second call finds null and does nothing.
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
