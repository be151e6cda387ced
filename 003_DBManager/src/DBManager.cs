/*
 * Maps tables in the database file CT.db to objects. Each of the six table classes opens its own
 * cDBManager on that file, creates its table in the constructor, holds one row's values in private
 * fields, and reads or writes them with SQL built by string concatenation. Text values pass
 * through cSqlText.Escape before being put in quotes, numbers are appended as digits, and cLogin
 * hashes passwords through cPasswordHash in its Password setter. Callers construct an object, set
 * properties before Save or Update, and call a load method before reading properties back. Every
 * query method other than the constructors catches its exceptions, logs them with
 * Common.cErrorLog, and returns false, 0 or null where it has a result.
 */
using System;

using System.Data;
using System.Security.Cryptography;


namespace DBManager
{
    internal static class cSqlText
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal: it's becomes
        /// it''s, and the parser reads the pair back as one quote. Null is tested first because
        /// calling Replace on it would throw, and it yields an empty string, so a null property is
        /// stored as ''.
        /// </summary>
        public static string Escape(string sValue)
        {
            return sValue == null ? string.Empty : sValue.Replace("'", "''");
        }
    }

    /// <summary>
    /// Passwords are kept as a PBKDF2 hash, so the database file never holds them. The salt is
    /// fixed because the checks look the hash up in SQL. An empty password stays empty.
    /// </summary>
    internal static class cPasswordHash
    {
        /// <summary>
        /// The result depends only on the password text, so equal passwords give equal strings. The
        /// 32 derived bytes always encode to 44 Base64 characters: 32 bytes make 10 full groups of
        /// 3 plus one padded group, and 11 groups of 4 characters give 44.
        /// </summary>
        public static string Hash(string sPassword)
        {
            if (string.IsNullOrEmpty(sPassword))
                return string.Empty;
            // Rfc2898DeriveBytes is PBKDF2, run here with 10000 iterations of HMAC-SHA256.
            // Changing the count, the algorithm, the output length or the salt text changes every
            // hash, so rows already stored would stop matching in IsValidated. The using block
            // disposes the deriver once the bytes are taken.
            using (Rfc2898DeriveBytes oHash = new Rfc2898DeriveBytes(sPassword, System.Text.Encoding.UTF8.GetBytes("DBManager.Password"), 10000, HashAlgorithmName.SHA256))
            {
                return Convert.ToBase64String(oHash.GetBytes(32));
            }
        }
    }

    /// <summary>
    /// Holds one login's user name and password hash. GetLogin reads the first row of tblLogin into
    /// the fields, Save inserts them as a new row, Update overwrites a given row, and IsValidated
    /// checks the held hash against the stored rows.
    /// </summary>
    public class cLogin : IDisposable
    {
        /// <summary>
        /// Each name matches a column of tblLogin.
        /// </summary>
        public enum eLogin
        {
            ID,
            UserName,
            Password
        }
        /// <summary>
        /// Set by the constructor and used by every query; Dispose only drops this reference.
        /// </summary>
        private cDBManager oDBManager;

        private long m_ID = 0;
        private string m_UserName = string.Empty;
        /// <summary>
        /// Holds a hash or the empty string, not the typed password: the setter hashes its value,
        /// and GetLogin copies the stored column value in without hashing it again.
        /// </summary>
        private string m_Password = string.Empty;

        /// <summary>
        /// Neither Save nor Update reads this value, since Update takes the row ID as its own
        /// argument, and GetLogin does not set it.
        /// </summary>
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
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }
        /// <summary>
        /// Reading returns the hash, not what was assigned: assigning "abc" stores Hash("abc"), and
        /// assigning the getter's result back would hash the hash.
        /// </summary>
        public string Password
        {
            get { return m_Password; }
            set { m_Password = cPasswordHash.Hash(value); }
        }



        /// <summary>
        /// Creates tblLogin if it is absent, so the other methods can assume the table exists.
        /// There is no try block here, so anything Query throws reaches the caller.
        /// </summary>
        public cLogin()
        {
            this.oDBManager = new cDBManager("CT.db");

            string sSQL = @"CREATE TABLE IF NOT EXISTS tblLogin(
                        ID integer primary key autoincrement,
                        UserName text(50) default '',
                        Password text(50) default '')";

            this.oDBManager.Query(sSQL);

        }
        /// <summary>
        /// Inserts the current fields as a new row, and the ID column is filled by autoincrement.
        /// Calling Save twice with the same values adds two rows. Returns false only when building
        /// or running the statement throws, after logging it.
        /// </summary>
        public bool Save()
        {
            bool bRetVal = false;
            try
            {
                // The password written is the hash held in m_Password; both text values are
                // escaped and quoted.
                string strSQL = @"INSERT INTO tblLogin(
                              UserName,Password) VALUES('" + cSqlText.Escape(m_UserName) + "','" + cSqlText.Escape(m_Password) + "');";

                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cLogin", "Save", ex.Message);
            }

            return bRetVal;
        }
        /// <summary>
        /// Overwrites UserName and Password of the row whose ID matches. The ID is a long, so
        /// concatenation adds only digits and possibly a minus sign. A true result means only that
        /// no exception reached the catch; whether any row matched is not checked here.
        /// </summary>
        public bool Update(long ID)
        {
            bool bRetVal = false;
            try
            {
                string strSQL = @"UPDATE tblLogin SET UserName='" + cSqlText.Escape(m_UserName) + @"',Password='" + cSqlText.Escape(m_Password)
                                  + "' Where ID=" + ID;
                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cLogin", "Update", ex.Message);
            }

            return bRetVal;
        }
        /// <summary>
        /// Loads the first row the SELECT returns, which has no ORDER BY, into the fields. With an
        /// empty table the fields keep their earlier values, and m_ID is not touched in either
        /// case.
        /// </summary>
        public void GetLogin()
        {
            DataTable dt = null;
            try
            {
                dt = this.oDBManager.Select("SELECT * FROM tblLogin");

                if (dt != null && dt.Rows.Count > 0)
                {
                    // A null or DBNull column leaves the field as it was. DBNull is tested by type
                    // because a DataRow indexer returns DBNull.Value, not null, for SQL NULL.
                    if (dt.Rows[0]["UserName"] != null && dt.Rows[0]["UserName"].GetType() != typeof(System.DBNull))
                    {
                        m_UserName = dt.Rows[0]["UserName"].ToString();
                    }
                    if (dt.Rows[0]["Password"] != null && dt.Rows[0]["Password"].GetType() != typeof(System.DBNull))
                    {
                        // The stored hash is copied as it is, bypassing the Password setter, so it
                        // is not hashed a second time.
                        m_Password = dt.Rows[0]["Password"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cPC_Settings", "GetPcSettings", ex.Message);
            }
            finally
            {
                // The fields keep the strings already read, so clearing the table's rows here does
                // not affect them.
                if (dt != null)
                {
                    dt.Clear();
                    dt = null;
                }
            }
        }
        /// <summary>
        /// Returns true when some row has UserName admin and a Password equal to the held hash. Set
        /// Password first, which hashes it. The user name is fixed in the query, and m_UserName is
        /// not consulted.
        /// </summary>
        public bool IsValidated()
        {
            DataTable dt = null;
            string strSQL = string.Empty;

            bool bRetVal = false;
            try
            {
                // An empty hash comes from an empty or never-set password. It returns false at
                // once without querying, which also stops rows whose Password column holds the
                // default '' from matching.
                if (m_Password.Length == 0)
                {
                    return false;
                }

                strSQL = @"SELECT * FROM tblLogin Where UserName='admin' and Password='" + cSqlText.Escape(m_Password) + "'";

                dt = this.oDBManager.Select(strSQL);

                // Any exception here, including one from a null table, is caught below, logged,
                // and leaves the result false.
                if (dt.Rows.Count > 0)
                {
                    bRetVal = true;
                }

            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cLogin", "IsValidated", ex.Message);
            }

            return bRetVal;

        }

        /// <summary>
        /// Only clears the reference; no method on cDBManager is called. After this, each query
        /// method throws NullReferenceException inside its try block, so it logs the error and
        /// returns its default.
        /// </summary>
        public void Dispose()
        {
            if (this.oDBManager != null)
            {
                this.oDBManager = null;
            }
        }
    }

    /// <summary>
    /// Holds one row of tblAgeCategory. GetAgeCategory loads a row by ID, Save inserts Category as
    /// a new row, Update and DeleteCurrent act on a given ID, and GetList returns all rows sorted
    /// by Category.
    /// </summary>
    public class cAgeCategory : IDisposable
    {
        /// <summary>
        /// The one name matches the Category column.
        /// </summary>
        public enum eAgeCate
        {
            Category,
        }
        private cDBManager oDBManager;

        private long m_ID = 0;
        private string m_Category = string.Empty;

        /// <summary>
        /// Read-only. It is set only when GetAgeCategory finds a row, and it stays 0 after Save
        /// because the new key is not read back.
        /// </summary>
        public long ID
        {
            get
            {
                return m_ID;
            }
        }

        public string Category
        {
            get { return m_Category; }
            set { m_Category = value; }
        }

        /// <summary>
        /// Creates the table if it is absent. Unlike cOffSpellList and cCountry, this class seeds
        /// no rows.
        /// </summary>
        public cAgeCategory()
        {
            this.oDBManager = new cDBManager("CT.db");

            string sSQL = @"CREATE TABLE IF NOT EXISTS `tblAgeCategory`(
                        ID integer primary key autoincrement,
                        Category text(50) default '')";

            this.oDBManager.Query(sSQL);
        }
        public bool Save()
        {
            bool bRetVal = false;
            try
            {
                // Category is escaped and quoted, and ID is left to autoincrement.
                string strSQL = @"INSERT INTO tblAgeCategory(Category) VALUES('" + cSqlText.Escape(m_Category) + "')";
                this.oDBManager.Query(strSQL);
                bRetVal = true;
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cAgeCategory", "Save", ex.Message);
            }

            return bRetVal;
        }
        public bool Update(long ID)
        {
            bool bRetVal = false;
            try
            {
                // Only Category changes. The row to change comes from the argument, not from the
                // ID property.
                string strSQL = @"UPDATE tblAgeCategory SET Category='" + cSqlText.Escape(m_Category) + "' Where ID=" + ID;

                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cAgeCategory", "Update", ex.Message);
            }

            return bRetVal;
        }
        /// <summary>
        /// Removes at most the one row with this key. True means no exception reached the catch.
        /// </summary>
        public bool DeleteCurrent(long ID)
        {
            bool bRetVal = false;
            string strSQL = string.Empty;
            try
            {
                strSQL = "DELETE FROM tblAgeCategory WHERE ID=" + ID;
                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cAgeCategory", "DeleteCurrent", ex.Message);
            }

            return bRetVal;
        }
        /// <summary>
        /// Fills ID and Category from the row with this key. When no row matches, the fields keep
        /// their previous values, so a reused instance can still show an earlier row.
        /// </summary>
        public void GetAgeCategory(long ID)
        {
            DataTable dt = null;
            try
            {
                dt = this.oDBManager.Select("SELECT * FROM tblAgeCategory Where ID= " + ID);

                if (dt != null && dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["ID"] != null)
                    {
                        // The cast unboxes, so the column value must be a boxed Int64. Any other
                        // type throws InvalidCastException, which the catch logs, and Category is
                        // then left unread.
                        m_ID = (Int64)dt.Rows[0]["ID"];
                    }
                    if (dt.Rows[0]["Category"] != null && dt.Rows[0]["Category"].GetType() != typeof(System.DBNull))
                    {
                        m_Category = dt.Rows[0]["Category"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cAgeCategory", "GetAgeCategory", ex.Message);
            }
            finally
            {
                if (dt != null)
                {
                    dt.Clear();
                    dt = null;
                }
            }
        }
        /// <summary>
        /// Returns the whole DataTable, which the caller then owns, or null if Select throws.
        /// Unlike the load methods, it does not clear the table.
        /// </summary>
        public DataTable GetList()
        {
            DataTable dt = null;
            try
            {
                string strSQL = @"SELECT * FROM tblAgeCategory Order By Category asc";

                dt = this.oDBManager.Select(strSQL);

            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cAgeCategory", "GetList", ex.Message);
            }

            return dt;
        }

        /// <summary>
        /// As in cLogin, only the reference is dropped.
        /// </summary>
        public void Dispose()
        {
            if (this.oDBManager != null)
            {
                this.oDBManager = null;
            }
        }
    }

    /// <summary>
    /// Holds the choices kept in tblOffSpellList, each a display name with an integer value. The
    /// constructor creates the table and seeds five rows when it is empty. Rows are then read by ID
    /// into the fields, or as a whole table ordered by value.
    /// </summary>
    public class cOffSpellList : IDisposable
    {
        /// <summary>
        /// Names match the two data columns of tblOffSpellList.
        /// </summary>
        public enum eUrlSpellName
        {
            SpellName,
            SpellValue
        }
        private cDBManager oDBManager;

        private long m_ID = 0;
        private string m_SpellName = string.Empty;
        private long m_SpellValue = 0;

        public long ID
        {
            get
            {
                return m_ID;
            }
        }

        public string SpellName
        {
            get { return m_SpellName; }
            set { m_SpellName = value; }
        }
        public long SpellValue
        {
            get { return m_SpellValue; }
            set { m_SpellValue = value; }
        }

        /// <summary>
        /// The CREATE must run before InsertDefaultValues, because seeding counts the rows of this
        /// table and inserts into it.
        /// </summary>
        public cOffSpellList()
        {
            this.oDBManager = new cDBManager("CT.db");

            string sSQL = @"CREATE TABLE IF NOT EXISTS `tblOffSpellList`(
                        ID integer primary key autoincrement,
                        SpellName text(150) default '',
                        SpellValue integer)";

            this.oDBManager.Query(sSQL);

            this.InsertDefaultValues();
        }

        /// <summary>
        /// Seeds only when GetCountSpellName reports zero rows, so repeated construction leaves
        /// existing data alone. GetCountSpellName also returns 0 when its query fails, and the
        /// inserts are then attempted anyway. If one insert throws, the rows before it remain; the
        /// table is then no longer empty, so later constructions do not add the rest.
        /// </summary>
        private bool InsertDefaultValues()
        {
            bool bRetVal = false;
            string strSQL = string.Empty;

            try
            {
                if (this.GetCountSpellName() > 0)
                {
                    return bRetVal;
                }

                // Five fixed rows with the values 15, 30, 60, 111 and 222. GetList sorts by value,
                // so they come back in this order.
                strSQL = @"INSERT INTO tblOffSpellList(SpellName,SpellValue) VALUES('In 15 Minutes',15);";
                this.oDBManager.Query(strSQL);

                strSQL = @"INSERT INTO tblOffSpellList(SpellName,SpellValue) VALUES('In 30 Minutes',30);";
                this.oDBManager.Query(strSQL);

                strSQL = @"INSERT INTO tblOffSpellList(SpellName,SpellValue) VALUES('In 1 Hour',60);";
                this.oDBManager.Query(strSQL);

                strSQL = @"INSERT INTO tblOffSpellList(SpellName,SpellValue) VALUES('On Next Reboot',111);";
                this.oDBManager.Query(strSQL);

                strSQL = @"INSERT INTO tblOffSpellList(SpellName,SpellValue) VALUES('Permanent Disable',222);";
                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch(Exception ex)
            {
                Common.cErrorLog.WriteLog("cOffSpellList", "Save", ex.Message);
            }
            return bRetVal;
            
        }
        /// <summary>
        /// Convert.ToInt32 narrows the long. A value beyond the Int32 range, such as 3000000000,
        /// throws OverflowException, which is logged, and Save returns false.
        /// </summary>
        public bool Save()
        {
            bool bRetVal = false;
            try
            {
                string strSQL = @"INSERT INTO tblOffSpellList(
                              SpellName,SpellValue) VALUES('" + cSqlText.Escape(m_SpellName) + "'," + Convert.ToInt32(m_SpellValue) + ");";
                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cOffSpellList", "Save", ex.Message);
            }

            return bRetVal;
        }
        /// <summary>
        /// Both columns change for the given ID. The same Int32 narrowing and overflow rule as in
        /// Save applies to SpellValue.
        /// </summary>
        public bool Update(long ID)
        {
            bool bRetVal = false;
            try
            {
                string strSQL = @"UPDATE tblOffSpellList SET SpellName='" + cSqlText.Escape(m_SpellName) + "', SpellValue=" + Convert.ToInt32(m_SpellValue)
                                  + " Where ID=" + ID;

                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch(Exception ex)
            {
                Common.cErrorLog.WriteLog("cOffSpellList", "Update", ex.Message);
            }

            return bRetVal;
        }
        /// <summary>
        /// Seeded rows can be deleted like any other. Once every row is gone, the next construction
        /// seeds all five again.
        /// </summary>
        public bool DeleteCurrent(long ID)
        {
            bool bRetVal = false;
            string strSQL = string.Empty;
            try
            {
                strSQL = "DELETE FROM tblOffSpellList WHERE ID=" + ID;
                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cOffSpellList", "DeleteCurrent", ex.Message);
            }

            return bRetVal;
        }
        /// <summary>
        /// Loads the ID, name and value of the row with this key. When no row matches, the fields
        /// are unchanged.
        /// </summary>
        public void GetUrlSpellName(long ID)
        {
            DataTable dt = null;
            try
            {
                dt = this.oDBManager.Select("SELECT * FROM tblOffSpellList Where ID= " + ID);

                if (dt != null && dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["ID"] != null)
                    {
                        m_ID = (Int64)dt.Rows[0]["ID"];
                    }
                    if (dt.Rows[0]["SpellName"] != null && dt.Rows[0]["SpellName"].GetType() != typeof(System.DBNull))
                    {
                        m_SpellName = dt.Rows[0]["SpellName"].ToString();
                    }
                    if (dt.Rows[0]["SpellValue"] != null && dt.Rows[0]["SpellValue"].GetType() != typeof(System.DBNull))
                    {
                        // SpellValue is unboxed as Int64, like the key, so it must come back as a
                        // 64-bit integer or the cast throws and is logged.
                        m_SpellValue = (Int64)dt.Rows[0]["SpellValue"];
                    }
                }
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cOffSpellList", "GetUrlSpellName", ex.Message);
            }
            finally
            {
                if (dt != null)
                {
                    dt.Clear();
                    dt = null;
                }
            }
        }
        /// <summary>
        /// Selects only SpellName and SpellValue, not ID, ordered by value ascending. Returns null
        /// if Select throws.
        /// </summary>
        public DataTable GetList()
        {
            DataTable dt = null;
            try
            {
                string strSQL = @"SELECT SpellName,SpellValue FROM tblOffSpellList Order By SpellValue asc";

                dt = this.oDBManager.Select(strSQL);

            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cOffSpellList", "GetList", ex.Message);
            }

            return dt;
        }

        /// <summary>
        /// Counts by loading every row and reading Rows.Count. It returns 0 when the table is
        /// empty, when Select returns null, and when an exception is logged, so callers cannot tell
        /// these cases apart.
        /// </summary>
        public Int32 GetCountSpellName()
        {
            DataTable dt = null;
            Int32 nRetVal = 0;
            try
            {
                string strSQL = @"SELECT * FROM tblOffSpellList";

                dt = this.oDBManager.Select(strSQL);

                if (dt != null)
                {
                    nRetVal = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cOffSpellList", "GetCountSpellName", ex.Message);
            }
            finally
            {

                if (dt != null)
                {
                    dt = null;
                }
            }

            return nRetVal;
        }

        public void Dispose()
        {
            if (this.oDBManager != null)
            {
                this.oDBManager = null;
            }
        }
    }

    /// <summary>
    /// Holds a single customer registration whose fields map the columns of tblCustRegistration.
    /// GetCustRegistrations loads the first row, Save inserts, Update rewrites a row by ID, Delete
    /// removes one row or all, and CheckIsRegistered reports whether any row exists.
    /// </summary>
    public class cCustRegistration : IDisposable
    {
        /// <summary>
        /// Each name matches a column of tblCustRegistration.
        /// </summary>
        public enum eCustRegistration
        {
            ID,
            CustName,
            EmailID,
            CountryID,
            StateID,
            District,
            City,
            MobileNo,
            DealerCode
        }
        private cDBManager oDBManager;

        private long m_ID = 0;
        private string m_CustName = string.Empty;
        private string m_LastName = string.Empty;
        private string m_LicenseType = string.Empty;
        private string m_EmailID = string.Empty;
        private long m_CountryID = 0;
        private long m_StateID = 0;
        private string m_District = string.Empty;
        private string m_City = string.Empty;
        private string m_MobileNo = string.Empty;
        private string m_DealerCode = string.Empty;

        /// <summary>
        /// Read-only; set by GetCustRegistrations, not by Save.
        /// </summary>
        public long ID
        {
            get
            {
                return m_ID;
            }
        }

        public string CustName
        {
            get { return m_CustName; }
            set { m_CustName = value; }
        }
        public string LastName
        {
            get { return m_LastName; }
            set { m_LastName = value; }
        }
        public string LicenseType
        {
            get { return m_LicenseType; }
            set { m_LicenseType = value; }
        }
        public string EmailID
        {
            get { return m_EmailID; }
            set { m_EmailID = value; }
        }
        public long CountryID
        {
            get { return m_CountryID; }
            set { m_CountryID = value; }
        }
        public long StateID
        {
            get { return m_StateID; }
            set { m_StateID = value; }
        }
        public string District
        {
            get { return m_District; }
            set { m_District = value; }
        }
        public string City
        {
            get { return m_City; }
            set { m_City = value; }
        }
        public string MobileNo
        {
            get { return m_MobileNo; }
            set { m_MobileNo = value; }
        }
        public string DealerCode
        {
            get { return m_DealerCode; }
            set { m_DealerCode = value; }
        }

        /// <summary>
        /// Creates the eleven-column table if it is absent. CountryID and StateID are declared with
        /// a default of 0.
        /// </summary>
        public cCustRegistration()
        {
            this.oDBManager = new cDBManager("CT.db");

            string sSQL = @"CREATE TABLE IF NOT EXISTS tblCustRegistration(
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

            this.oDBManager.Query(sSQL);
        }
        public bool Save()
        {
            bool bRetVal = false;
            try
            {
                // Ten values in the same order as the column list: eight escaped strings in quotes
                // and the two IDs as bare numbers from ToString. A new column must be added at the
                // matching position in both lists.
                string strSQL = @"INSERT INTO tblCustRegistration(
                              CustName,LastName,LicenseType, EmailID,CountryID, StateID,District, City, MobileNo,DealerCode ) VALUES('" + cSqlText.Escape(m_CustName) + "','" +
                                                                                                    cSqlText.Escape(m_LastName) + "','" + cSqlText.Escape(m_LicenseType) + "','" +
                                                                                                    cSqlText.Escape(m_EmailID) + "'," + m_CountryID.ToString() + "," + m_StateID.ToString() + ",'" +
                                                                                                    cSqlText.Escape(m_District) + "','" + cSqlText.Escape(m_City) + "','" +
                                                                                                    cSqlText.Escape(m_MobileNo) + "','" + cSqlText.Escape(m_DealerCode) + "');";
                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cCustRegistration", "Save", ex.Message);
            }

            return bRetVal;
        }
        public bool Update(long ID)
        {
            bool bRetVal = false;
            try
            {
                // Rewrites every data column of the row with this key from the fields, so a field
                // that was never set overwrites the stored value with '' or 0.
                string strSQL = @"UPDATE tblCustRegistration SET CustName='" + cSqlText.Escape(m_CustName) + "',LastName='" + cSqlText.Escape(m_LastName) +
                                    "',LicenseType='" + cSqlText.Escape(m_LicenseType) + "',EmailID='" + cSqlText.Escape(m_EmailID) + "',CountryID=" +
                                    m_CountryID.ToString() + ",StateID=" + m_StateID.ToString() + ",District='" +
                                    cSqlText.Escape(m_District) + "',City='" + cSqlText.Escape(m_City) + "',MobileNo='" + cSqlText.Escape(m_MobileNo) + "',DealerCode='" +
                                    cSqlText.Escape(m_DealerCode) + "' Where ID=" + ID;

                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cCustRegistration", "Update", ex.Message);
            }

            return bRetVal;
        }
        /// <summary>
        /// The default of -1 removes every row, after which CheckIsRegistered returns false; any
        /// other value deletes only the row with that key. For example, Delete() runs DELETE FROM
        /// tblCustRegistration, while Delete(5) adds WHERE ID=5.
        /// </summary>
        public bool Delete(long ID=-1)
        {
            bool bRetVal = false;
            string strSQL = string.Empty;
            try
            {
                if (ID == -1)
                {
                    strSQL = "DELETE FROM tblCustRegistration";
                }
                else
                {
                    strSQL = "DELETE FROM tblCustRegistration WHERE ID=" + ID;
                }
                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cCustRegistration", "Delete", ex.Message);
            }

            return bRetVal;
        }
        /// <summary>
        /// Reads only the first row returned, with no filter or ORDER BY. An empty table leaves the
        /// fields as they were.
        /// </summary>
        public void GetCustRegistrations()
        {
            DataTable dt = null;
            try
            {
                dt = this.oDBManager.Select("SELECT * FROM tblCustRegistration");

                if (dt != null && dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["ID"] != null)
                    {
                        m_ID = (Int64)dt.Rows[0]["ID"];
                    }
                    if (dt.Rows[0]["CustName"] != null && dt.Rows[0]["CustName"].GetType() != typeof(System.DBNull))
                    {
                        m_CustName = dt.Rows[0]["CustName"].ToString();
                    }
                    if (dt.Rows[0]["LastName"] != null && dt.Rows[0]["LastName"].GetType() != typeof(System.DBNull))
                    {
                        m_LastName = dt.Rows[0]["LastName"].ToString();
                    }
                    if (dt.Rows[0]["LicenseType"] != null && dt.Rows[0]["LicenseType"].GetType() != typeof(System.DBNull))
                    {
                        m_LicenseType = dt.Rows[0]["LicenseType"].ToString();
                    }
                    if (dt.Rows[0]["EmailID"] != null && dt.Rows[0]["EmailID"].GetType() != typeof(System.DBNull))
                    {
                        m_EmailID = dt.Rows[0]["EmailID"].ToString();
                    }
                    if (dt.Rows[0]["CountryID"] != null && dt.Rows[0]["CountryID"].GetType() != typeof(System.DBNull))
                    {
                        // CountryID and StateID are unboxed as Int64. A type mismatch throws and
                        // is logged, and every field after it keeps its old value.
                        m_CountryID = (Int64)dt.Rows[0]["CountryID"];
                    }
                    if (dt.Rows[0]["StateID"] != null && dt.Rows[0]["StateID"].GetType() != typeof(System.DBNull))
                    {
                        m_StateID = (Int64)dt.Rows[0]["StateID"];
                    }
                    if (dt.Rows[0]["District"] != null && dt.Rows[0]["District"].GetType() != typeof(System.DBNull))
                    {
                        m_District = dt.Rows[0]["District"].ToString();
                    }
                    if (dt.Rows[0]["City"] != null && dt.Rows[0]["City"].GetType() != typeof(System.DBNull))
                    {
                        m_City = dt.Rows[0]["City"].ToString();
                    }
                    if (dt.Rows[0]["MobileNo"] != null && dt.Rows[0]["MobileNo"].GetType() != typeof(System.DBNull))
                    {
                        m_MobileNo = dt.Rows[0]["MobileNo"].ToString();
                    }
                    if (dt.Rows[0]["DealerCode"] != null && dt.Rows[0]["DealerCode"].GetType() != typeof(System.DBNull))
                    {
                        m_DealerCode = dt.Rows[0]["DealerCode"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cCustRegistration", "GetCustRegistrations", ex.Message);
            }
            finally
            {
                if (dt != null)
                {
                    dt.Clear();
                    dt = null;
                }
            }
        }
        /// <summary>
        /// Returns every row as a DataTable owned by the caller, or null if Select throws.
        /// </summary>
        public DataTable GetList()
        {
            DataTable dt = null;
            try
            {
                string strSQL = @"SELECT * FROM tblCustRegistration;";

                dt = this.oDBManager.Select(strSQL);

            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cCustRegistration", "GetList", ex.Message);
            }

            return dt;
        }
        /// <summary>
        /// True when the table has at least one row. An empty table, a null result and a logged
        /// exception all give false.
        /// </summary>
        public bool CheckIsRegistered()
        {
            DataTable dt = null;
            bool bRetVal = false;
            try
            {
                string strSQL = @"SELECT * FROM tblCustRegistration";

                dt = this.oDBManager.Select(strSQL);

                if (dt != null)
                {
                    bRetVal = dt.Rows.Count>0;
                }
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cCustRegistration", "GetCountCustRegistration", ex.Message);
            }
            finally
            {

                if (dt != null)
                {
                    dt = null;
                }
            }

            return bRetVal;
        }
        /// <summary>
        /// Drops the reference only, as the other classes do.
        /// </summary>
        public void Dispose()
        {
            if (this.oDBManager != null)
            {
                this.oDBManager = null;
            }
        }
    }

    /// <summary>
    /// Keeps country rows in tblCountry, each with a name and a RegionalID. The constructor seeds
    /// one row when the table is empty, and GetList filters by region while also including rows
    /// whose RegionalID is 0.
    /// </summary>
    public class cCountry : IDisposable
    {
        /// <summary>
        /// Names match the two data columns of tblCountry.
        /// </summary>
        public enum eCountry
        {
            CountryName,
            RegionalID
        }
        private cDBManager oDBManager;

        private long m_ID = 0;
        private string m_CountryName = string.Empty;
        private long m_RegionalID = 0;

        public long ID
        {
            get
            {
                return m_ID;
            }
        }

        public string CountryName
        {
            get { return m_CountryName; }
            set { m_CountryName = value; }
        }
        public long RegionalID
        {
            get { return m_RegionalID; }
            set { m_RegionalID = value; }
        }

        /// <summary>
        /// The CREATE runs before InsertDefaultValues because seeding counts the rows of this
        /// table.
        /// </summary>
        public cCountry()
        {
            this.oDBManager = new cDBManager("CT.db");

            string sSQL = @"CREATE TABLE IF NOT EXISTS `tblCountry`(
                        ID integer primary key autoincrement,
                        CountryName text(254) default '',
                        RegionalID integer)";

            this.oDBManager.Query(sSQL);

            this.InsertDefaultValues();
        }
        public bool Save()
        {
            bool bRetVal = false;
            try
            {
                // RegionalID is narrowed with Convert.ToInt32, so a value past the Int32 range
                // throws, is logged, and Save returns false.
                string strSQL = @"INSERT INTO tblCountry(
                              CountryName,RegionalID) VALUES('" + cSqlText.Escape(m_CountryName) + "'," + Convert.ToInt32(m_RegionalID) + ");";
                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch(Exception ex)
            {
                Common.cErrorLog.WriteLog("cCountry", "Save", ex.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Adds the single row INDIA with RegionalID 1 only when GetCountries(0) returns 0, which
        /// it also does when its query fails. The argument 0 counts all regions. Any other argument
        /// would count one region only and could seed again while other regions still have rows.
        /// </summary>
        private bool InsertDefaultValues()
        {
            bool bRetVal = false;
            string strSQL = string.Empty;

            try
            {
                if (this.GetCountries(0) > 0)
                {
                    return bRetVal;
                }

                strSQL = @"INSERT INTO tblCountry(CountryName,RegionalID) VALUES('INDIA',1);";
                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cCountry", "Save", ex.Message);
            }
            return bRetVal;

        }
        /// <summary>
        /// Rewrites the name and region of the row with this key. The same Int32 narrowing applies
        /// to RegionalID.
        /// </summary>
        public bool Update(long ID)
        {
            bool bRetVal = false;
            try
            {
                string strSQL = @"UPDATE tblCountry SET CountryName='" + cSqlText.Escape(m_CountryName) + "', RegionalID=" + Convert.ToInt32(m_RegionalID)
                                  + " Where ID=" + ID;

                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cCountry", "Update", ex.Message);
            }

            return bRetVal;
        }
        /// <summary>
        /// Deleting every row lets the next construction seed INDIA again.
        /// </summary>
        public bool DeleteCurrent(long ID)
        {
            bool bRetVal = false;
            string strSQL = string.Empty;
            try
            {
                strSQL = "DELETE FROM tblCountry WHERE ID=" + ID;
                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cCountry", "DeleteCurrent", ex.Message);
            }

            return bRetVal;
        }
        /// <summary>
        /// Loads the ID, name and region of the row with this key into the fields. When no row
        /// matches, they are unchanged.
        /// </summary>
        public void GetUrlCategory(long ID)
        {
            DataTable dt = null;
            try
            {
                dt = this.oDBManager.Select("SELECT * FROM tblCountry Where ID= " + ID);

                if (dt != null && dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["ID"] != null)
                    {
                        m_ID = (Int64)dt.Rows[0]["ID"];
                    }
                    if (dt.Rows[0]["CountryName"] != null && dt.Rows[0]["CountryName"].GetType() != typeof(System.DBNull))
                    {
                        m_CountryName = dt.Rows[0]["CountryName"].ToString();
                    }
                    if (dt.Rows[0]["RegionalID"] != null && dt.Rows[0]["RegionalID"].GetType() != typeof(System.DBNull))
                    {
                        m_RegionalID = (Int64)dt.Rows[0]["RegionalID"];
                    }
                }
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cCountry", "GetUrlCategory", ex.Message);
            }
            finally
            {
                if (dt != null)
                {
                    dt.Clear();
                    dt = null;
                }
            }
        }
        /// <summary>
        /// Returns rows whose RegionalID is 0 or the argument, sorted by name. With the default of
        /// 1 the filter is in (0,1), which includes the seeded row; passing 0 gives in (0,0), which
        /// returns only region 0.
        /// </summary>
        public DataTable GetList(long RegionalID = 1)
        {
            DataTable dt = null;
            try
            {
                string strSQL = @"SELECT * FROM tblCountry Where RegionalID in (0," + RegionalID + ") Order By CountryName asc";

                dt = this.oDBManager.Select(strSQL);

            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cCountry", "GetList", ex.Message);
            }

            return dt;
        }

        /// <summary>
        /// Counts all rows when the argument is 0, otherwise only those with exactly that
        /// RegionalID, by loading them and reading Rows.Count. For example, after seeding,
        /// GetCountries(0) and GetCountries(1) give 1 and GetCountries(2) gives 0. Errors are
        /// logged and return 0.
        /// </summary>
        public Int32 GetCountries(long RegionalID = 0)
        {
            DataTable dt = null;
            Int32 nRetVal = 0;
            string strSQL = string.Empty;
            try
            {
                if (RegionalID == 0)
                {
                    strSQL = @"SELECT * FROM tblCountry";
                }
                else
                {
                    strSQL = @"SELECT * FROM tblCountry Where RegionalID= " + RegionalID + "";
                }

                dt = this.oDBManager.Select(strSQL);

                if (dt != null)
                {
                    nRetVal = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cCountry", "GetCountries", ex.Message);
            }
            finally
            {

                if (dt != null)
                {
                    dt = null;
                }
            }

            return nRetVal;
        }

        /// <summary>
        /// Only the reference is cleared here.
        /// </summary>
        public void Dispose()
        {
            if (this.oDBManager != null)
            {
                this.oDBManager = null;
            }
        }
    }

    /// <summary>
    /// Stores web address entries in tblUrlCategoryDtl, each tied to a category number. It follows
    /// the same load, insert, update, delete and list pattern as the classes above, and it seeds no
    /// rows.
    /// </summary>
    public class cUrlCategoryDtl : IDisposable
    {
        /// <summary>
        /// Names match the two data columns of tblUrlCategoryDtl.
        /// </summary>
        public enum eUrlCategory
        {
            WebUrl,
            UrlCategoryID
        }
        private cDBManager oDBManager;

        private long m_ID = 0;
        private string m_WebUrl = string.Empty;
        private long m_UrlCategoryID = 0;

        public long ID
        {
            get
            {
                return m_ID;
            }
        }

        public string WebUrl
        {
            get { return m_WebUrl; }
            set { m_WebUrl = value; }
        }
        public long UrlCategoryID
        {
            get { return m_UrlCategoryID; }
            set { m_UrlCategoryID = value; }
        }

        /// <summary>
        /// Creates the table if it is absent; no default rows are added.
        /// </summary>
        public cUrlCategoryDtl()
        {
            this.oDBManager = new cDBManager("CT.db");

            string sSQL = @"CREATE TABLE IF NOT EXISTS `tblUrlCategoryDtl`(
                        ID integer primary key autoincrement,
                        WebUrl text(254) default '',
                        UrlCategoryID integer)";

            this.oDBManager.Query(sSQL);
        }
        public bool Save()
        {
            bool bRetVal = false;
            try
            {
                // WebUrl is escaped and quoted. UrlCategoryID is narrowed to Int32, and a value
                // out of that range throws OverflowException, which is logged.
                string strSQL = @"INSERT INTO tblUrlCategoryDtl(
                              WebUrl,UrlCategoryID) VALUES('" + cSqlText.Escape(m_WebUrl) + "'," + Convert.ToInt32(m_UrlCategoryID) + ");";
                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch(Exception ex)
            {
                Common.cErrorLog.WriteLog("cUrlCategoryDtl", "Save", ex.Message);
            }

            return bRetVal;
        }
        /// <summary>
        /// Rewrites both data columns of the row with this key, with the same Int32 narrowing as
        /// Save.
        /// </summary>
        public bool Update(long ID)
        {
            bool bRetVal = false;
            try
            {
                string strSQL = @"UPDATE tblUrlCategoryDtl SET WebUrl='" + cSqlText.Escape(m_WebUrl) + "', UrlCategoryID=" + Convert.ToInt32(m_UrlCategoryID)
                                  + " Where ID=" + ID;

                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch(Exception ex)
            {
                Common.cErrorLog.WriteLog("cUrlCategoryDtl", "Update", ex.Message);
            }

            return bRetVal;
        }
        /// <summary>
        /// Removes at most the row with this key. True means only that no exception was caught.
        /// </summary>
        public bool DeleteCurrent(long ID)
        {
            bool bRetVal = false;
            string strSQL = string.Empty;
            try
            {
                strSQL = "DELETE FROM tblUrlCategoryDtl WHERE ID=" + ID;
                this.oDBManager.Query(strSQL);

                bRetVal = true;
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cUrlCategoryDtl", "DeleteCurrent", ex.Message);
            }

            return bRetVal;
        }
        /// <summary>
        /// Loads the ID, address and category number of the row with this key. When no row matches,
        /// the fields are unchanged.
        /// </summary>
        public void GetUrlCategory(long ID)
        {
            DataTable dt = null;
            try
            {
                dt = this.oDBManager.Select("SELECT * FROM tblUrlCategoryDtl Where ID= " + ID);

                if (dt != null && dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["ID"] != null)
                    {
                        m_ID = (Int64)dt.Rows[0]["ID"];
                    }
                    if (dt.Rows[0]["WebUrl"] != null && dt.Rows[0]["WebUrl"].GetType() != typeof(System.DBNull))
                    {
                        m_WebUrl = dt.Rows[0]["WebUrl"].ToString();
                    }
                    if (dt.Rows[0]["UrlCategoryID"] != null && dt.Rows[0]["UrlCategoryID"].GetType() != typeof(System.DBNull))
                    {
                        // Unboxed as Int64 like the key, so a value of another type throws and is
                        // logged.
                        m_UrlCategoryID = (Int64)dt.Rows[0]["UrlCategoryID"];
                    }
                }
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cUrlCategoryDtl", "GetUrlCategory", ex.Message);
            }
            finally
            {
                if (dt != null)
                {
                    dt.Clear();
                    dt = null;
                }
            }
        }
        /// <summary>
        /// Returns all rows ordered by WebUrl ascending, owned by the caller, or null if Select
        /// throws.
        /// </summary>
        public DataTable GetList()
        {
            DataTable dt = null;
            try
            {
                string strSQL = @"SELECT * FROM tblUrlCategoryDtl Order By WebUrl asc" ;

                dt = this.oDBManager.Select(strSQL);

            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cUrlCategoryDtl", "GetList", ex.Message);
            }

            return dt;
        }

        /// <summary>
        /// A CategoryID of 0 counts every row, and any other value counts only rows with that
        /// UrlCategoryID, so rows stored with category 0 cannot be counted on their own. The count
        /// comes from loading the rows and reading Rows.Count, and an error gives 0.
        /// </summary>
        public Int32 GetCountUrls(long CategoryID = 0)
        {
            DataTable dt = null;
            Int32 nRetVal= 0;
            string strSQL = string.Empty;
            try
            {
                if (CategoryID == 0)
                {
                    strSQL = @"SELECT * FROM tblUrlCategoryDtl";
                }
                else
                {
                    strSQL = @"SELECT * FROM tblUrlCategoryDtl Where UrlCategoryID= " + CategoryID + "";
                }

                dt = this.oDBManager.Select(strSQL);

                if (dt != null)
                {
                    nRetVal = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                Common.cErrorLog.WriteLog("cUrlCategoryDtl", "GetCountUrls", ex.Message);
            }
            finally
            {

                if (dt != null)
                {
                    dt = null;
                }
            }

            return nRetVal;
        }

        /// <summary>
        /// Drops the reference only; nothing is closed here.
        /// </summary>
        public void Dispose()
        {
            if (this.oDBManager != null)
            {
                this.oDBManager = null;
            }
        }
    }

}
