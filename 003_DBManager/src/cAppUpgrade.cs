/*
 * Keeps one record of application settings in a local database file. The constructor opens CT.db
 * under the given folder through cDBManager and creates the settings table and a customer
 * registration table if they are missing. Each setting lives in a private field with a default
 * value and is exposed through a property; date settings are held as DateTime ticks in long
 * fields. GetSettings copies the first row of tblSetting into the fields, and Save writes every
 * field back, inserting when m_ID is 0 and updating otherwise. The order construct, GetSettings,
 * change properties, Save lets Save find a nonzero m_ID; calling Save before GetSettings takes the
 * insert path and adds another row.
 */
using Common;
using System;
using System.Data;
using System.Linq;
using System.Configuration;

namespace DBManager
{
    /// <summary>
    /// Class will handle application settings
    /// </summary>
    public class cAppUpgrade : IDisposable
    {
        /// <summary>
        /// handle to database manager
        /// </summary>
        private cDBManager oDBManager;

        /// <summary>
        /// Member variables
        /// </summary>
        private long m_ID;

        /// <summary>
        /// Together with m_ID above, whose value 0 sends Save down the INSERT branch, these fields
        /// map one for one onto tblSetting columns. Adding or renaming a setting means changing the
        /// field, the CREATE TABLE text, the INSERT column list, the INSERT values in the same
        /// position, the UPDATE text, GetSettings and the property, or the column and value lists
        /// fall out of step.
        /// </summary>
        private long m_CustomerID;

        /// <summary>
        /// Flag to represent application running first time or not
        /// </summary>
        private bool m_bFirstTime;

        /// <summary>
        /// Dates are stored as DateTime.Ticks in long fields, where one day is 864000000000 ticks.
        /// The DateTime properties convert on every get and set, and a stored 0 is treated as not
        /// yet set.
        /// </summary>
        private long m_InstallDate;
        private long m_DatabaseDate;

        /// <summary>
        /// Boolean settings are written as 1 or 0 by Save through Convert.ToInt32 and read back
        /// with Convert.ToBoolean, which maps any nonzero integer to true.
        /// </summary>
        private bool m_IsActivated;
        private long m_ActivateDate;

        private long m_RemainingDays;
        /// <summary>
        /// Field initial values such as this 30 act only until GetSettings finds a row; any
        /// non-null stored value, 0 included, replaces them. The column DEFAULT clauses in the
        /// constructor apply only to inserts that leave the column out, and Save's INSERT names
        /// every column.
        /// </summary>
        private long m_LicenseDays = 30;

        /// <summary>
        /// These two flags start as true, so a new object with no stored row reports update checks
        /// and out-of-date notices as switched on.
        /// </summary>
        private bool m_CheckAppUpdate = true;
        private bool m_IsNotifyDbOutOfDate = true;
        private long m_NotifyDbOutOfDateDurataion = 30;

        /// <summary>
        /// The proxy values are only stored and loaded here; nothing in this class checks that the
        /// server, port or credentials are consistent with IsProxySettingRequired.
        /// </summary>
        private bool m_IsProxySettingRequired;
        private string m_ProxyServer = string.Empty;
        private long m_ProxyPort;
        private string m_ProxyUserName = string.Empty;
        private string m_ProxyPassword = string.Empty;

        private bool m_IsAuthenticated;
        private bool m_IsStartAtStartup = true;
        private bool m_IsAllowHistoryStaticalData;

        private bool m_IsEnableHistoryExportLog = true;
        private string m_HistoryExportLogPath = string.Empty;
        private string m_ProductKey = string.Empty;
        private long m_DBVerion;
        /// <summary>
        /// This public field is the same storage as the IsRealTimeProtection property, so writes
        /// through either are seen by both and by Save; the INSERT statement reads it through the
        /// property, the UPDATE through the field.
        /// </summary>
        public bool m_IsRealTimeProtection;
        private bool m_IsAutoUpdate = true;
        private bool m_IsAutoSilentMode = true;
        /// <summary>
        /// String settings start as string.Empty. Save writes a null string as an empty SQL
        /// literal, so a null set here comes back from GetSettings as an empty string, not null.
        /// </summary>
        private String m_LastScanType = string.Empty;
        private string m_LastScanDateTime = string.Empty;
        private string m_TollFreeNo = string.Empty;
        private string m_NewsTitleContent = string.Empty;
        /// <summary>
        /// NotificationDuration starts at 5 and, like the other numeric defaults, stays in effect
        /// only while no stored value has been loaded.
        /// </summary>
        private bool m_IsEnableNotifications = true;
        private long m_NotificationDuration = 5;
        private bool m_IsAutoQuarantine = true;
        private string m_CustomerName = string.Empty;

        private long m_LicenseValidDate;
        private string m_CustEmailID = string.Empty;

        /// <summary>
        /// These long codes are only persisted and loaded by this class; their meaning is applied
        /// by the code that reads the properties.
        /// </summary>
        private long m_RTS_ScanFiles = 1; 
        private long m_USBScanOption = 1; 
        private bool m_IsCheckSpecificThreats;
        private long m_RTS_TurnOffSpell = 15;
        private long m_RTS_StopRequestOnTime;
        private string m_News_SourceUrl = string.Empty;
        private bool m_IsContextMenuOn = true;
        /// <summary>
        /// Held as long, but Save passes this value through Convert.ToInt32. A value above
        /// 2147483647, for example 3000000000, makes Convert throw OverflowException, which Save
        /// logs before returning false without writing anything.
        /// </summary>
        private long m_QuarantinedDeleteInDays = 30;
        /// <summary>
        /// ActionOnVirus and DBUpdatesActions below go through the same Convert.ToInt32 step in
        /// both Save statements, so they share the overflow limit noted above.
        /// </summary>
        private long m_ActionOnVirus; 
        private bool m_IsEnableAutoRoguewareScan = true; 
        private bool m_IsEnableUSBScan = true;
        private bool m_IsEnableUSBAccess;
        private long m_DBUpdatesActions;
        private bool m_IsEnableScanNotifications = true; 
        private bool m_IsEnableQuarantineDelete = true;
        private string m_UserScanPath = string.Empty;
        private string m_EmailAddress = string.Empty;



        /// <summary>
        /// Narrows the stored long to int when read. In C#'s default unchecked context a stored
        /// 3000000000 comes back as -1294967296; values within int range come back unchanged.
        /// </summary>
        public int DBVerion
        {
            get { return (int)m_DBVerion; }
            set { m_DBVerion = value; }
        }

        /// <summary>
        /// The product key is saved as a quoted SQL literal, so it passes through SqlText and may
        /// contain single quotes.
        /// </summary>
        public string ProductKey
        {
            get { return m_ProductKey; }
            set { m_ProductKey = value; }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sDatabasePath">Configuration database path</param>
        public cAppUpgrade(string sDatabasePath)
        {
            // Every instance opens the file CT.db in the folder passed by the caller. This class
            // calls Query and Select on the handle but never closes it; Dispose only drops the
            // reference.
            oDBManager = new cDBManager("CT.db", sDatabasePath);

            // CREATE TABLE IF NOT EXISTS does nothing when tblSetting already exists. A column
            // added to this text therefore reaches new database files only, and GetSettings will
            // fail on older files that lack it.
            String sQuery = @"CREATE TABLE IF NOT EXISTS `tblSetting`(
                        ID integer primary key autoincrement,
						CustomerID Integer Default 0,
                        FirstTime Integer,
                        InstallDate long,
						DatabaseDate long,
                        IsActivated Integer,
						ActivateDate long,
                        RemainingDays Integer Default 0,
                        LicenseDays integer default 0,
                        CheckAppUpdate Integer,
						IsNotifyDbOutOfDate Integer,
                        NotifyDbOutOfDateDurataion Integer Default 0,
                        IsProxySettingRequired Integer,
                        ProxyServer text(254) default '',
                        ProxyPort integer default 0,
                        ProxyUserName text(50) default '',
                        ProxyPassword text(50) default '',
                        IsAuthenticated Integer,
                        IsStartAtStartup Integer,
                        IsAllowHistoryStaticalData integer,
                        IsEnableHistoryExportLog integer,
                        HistoryExportLogPath text(254),
                        ProductKey text(254),
                        DBVerion integer,
                        IsRealTimeProtection Integer,
                        IsAutoUpdate Integer,
                        IsAutoSilentMode Integer,
                        LastScanType  text(50) default '',
                        LastScanDateTime  text(50) default '',
                        TollFreeNo  text(50) default '',
                        NewsTitleContent  text(250) default '',
                        IsEnableNotifications Integer,
                        NotificationDuration Integer Default 0,
                        IsAutoQuarantine Integer,
                        CustomerName text(250) default '',
                        LicenseValidDate  Integer,
                        CustEmailID text(250) default '',
                        RTS_ScanFiles Integer Default 0,
                        USBScanOption Integer Default 0,
                        IsCheckSpecificThreats Integer Default 0,
                        RTS_TurnOffSpell Integer Default 0,
                        RTS_StopRequestOnTime long,
                        News_SourceUrl text(250) Default '',
                        IsContextMenuOn Integer Default 0,
                        QuarantinedDeleteInDays Integer Default 0,
                        ActionOnVirus Integer Default 0,
                        IsEnableAutoRoguewareScan Integer Default 0,
                        IsEnableUSBScan Integer Default 0,
                        IsEnableUSBAccess Integer Default 0,
                        DBUpdatesActions Integer Default 0,
                        IsEnableScanNotifications Integer Default 0,
                        IsEnableQuarantineDelete Integer Default 0,
                        UserScanPath  text(255) Default '',
                        EmailAddress  text(255) Default ''
                        );";

            // The settings table must exist before Save or GetSettings run, which is why it is
            // created in the constructor. A failure here is not caught inside this class and
            // propagates to the caller.
            oDBManager.Query(sQuery);

            // The registration table is created next to the settings table, but this class only
            // reads and writes tblSetting.
            sQuery = @"CREATE TABLE IF NOT EXISTS tblCustRegistration(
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

            // Runs after tblSetting has been created; an exception here leaves the first table in
            // place.
            oDBManager.Query(sQuery);            
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal
        /// </summary>
        private static string SqlText(string sValue)
        {
            // A null string is returned as null. The string concatenation in Save then turns it
            // into nothing, so the column is written as the empty literal ''.
            if (sValue == null)
            {
                return sValue;
            }
            // Doubling the quote keeps the value inside its SQL literal: it's becomes it''s, which
            // the database stores as it's again. Only single quotes are changed.
            return sValue.Replace("'", "''");
        }

        /// <summary>
        /// save or update setting
        /// </summary>
        public bool Save()
        {
            // Stays false unless the whole statement is built and run without an exception, so
            // callers can tell a failed save from a good one.
            bool ret = false;
            string sQuery = string.Empty;

            try
            {
                // m_ID is 0 until GetSettings loads a row or an insert returns a new ID, so the
                // first save from a fresh object inserts.
                if (m_ID == 0)
                {//insert
                    // Booleans are written as 1 or 0, numbers are written unquoted, and strings
                    // are wrapped in single quotes after SqlText. The Nth value must line up with
                    // the Nth name in the column list, because SQL matches them by position only.
                    sQuery = @"INSERT INTO tblSetting( CustomerID, FirstTime, InstallDate, DatabaseDate, IsActivated,
                                                    ActivateDate, RemainingDays,LicenseDays, CheckAppUpdate, IsNotifyDbOutOfDate,
                                                    NotifyDbOutOfDateDurataion, IsProxySettingRequired, ProxyServer,
                                                    ProxyPort, ProxyUserName, ProxyPassword, IsAuthenticated,IsStartAtStartup,
                                                    IsAllowHistoryStaticalData,IsEnableHistoryExportLog,HistoryExportLogPath,
                                                    ProductKey, DBVerion,IsRealTimeProtection,IsAutoUpdate,IsAutoSilentMode,
                                                    LastScanType,LastScanDateTime,TollFreeNo,NewsTitleContent,IsEnableNotifications,
                                                    NotificationDuration,IsAutoQuarantine,CustomerName,LicenseValidDate,CustEmailID,
                                                    RTS_ScanFiles,USBScanOption,IsCheckSpecificThreats,RTS_TurnOffSpell,RTS_StopRequestOnTime,
                                                    News_SourceUrl,IsContextMenuOn,QuarantinedDeleteInDays,ActionOnVirus,IsEnableAutoRoguewareScan,
                                                    IsEnableUSBScan,IsEnableUSBAccess,DBUpdatesActions,IsEnableScanNotifications,IsEnableQuarantineDelete, UserScanPath, EmailAddress)
                                            VALUES(" + m_CustomerID + "," + Convert.ToInt32(m_bFirstTime) + "," + m_InstallDate +
                                                                "," + m_DatabaseDate +
                                                                "," + Convert.ToInt32(m_IsActivated) +
                                                                "," + m_ActivateDate +
                                                                "," + m_RemainingDays +
                                                                "," + m_LicenseDays +
                                                                "," + Convert.ToInt32(m_CheckAppUpdate) +
                                                                "," + Convert.ToInt32(m_IsNotifyDbOutOfDate) +
                                                                "," + m_NotifyDbOutOfDateDurataion +
                                                                "," + Convert.ToInt32(m_IsProxySettingRequired) +
                                                                ",'" + SqlText(m_ProxyServer) + "'," + m_ProxyPort +
                                                                ",'" + SqlText(m_ProxyUserName) + "','" + SqlText(m_ProxyPassword) + "'," +
                                                                Convert.ToInt32(m_IsAuthenticated) +
                                                                 "," + Convert.ToInt32(m_IsStartAtStartup) +
                                                                 "," + Convert.ToInt32(m_IsAllowHistoryStaticalData) +
                                                                 "," + Convert.ToInt32(m_IsEnableHistoryExportLog) +
                                                                 ",'" + SqlText(m_HistoryExportLogPath) + "','" + SqlText(m_ProductKey) + "'," + m_DBVerion +
                                                                 "," + Convert.ToInt32(IsRealTimeProtection) +
                                                                 "," + Convert.ToInt32(m_IsAutoUpdate) +
                                                                 "," + Convert.ToInt32(m_IsAutoSilentMode) +
                                                                 ",'" + SqlText(m_LastScanType) + "','" + SqlText(m_LastScanDateTime) +
                                                                 "','" + SqlText(m_TollFreeNo) +
                                                                 "','" + SqlText(m_NewsTitleContent) +
                                                                 "'," + Convert.ToInt32(m_IsEnableNotifications) +
                                                                 "," + m_NotificationDuration +
                                                                 "," + Convert.ToInt32(m_IsAutoQuarantine) +
                                                                 ",'" + SqlText(m_CustomerName) +
                                                                 "'," + m_LicenseValidDate +
                                                                 ",'" + SqlText(m_CustEmailID) + "'," +
                                                                  m_RTS_ScanFiles + "," +
                                                                  m_USBScanOption + "," +
                                                                  Convert.ToInt32(m_IsCheckSpecificThreats) + "," +
                                                                   m_RTS_TurnOffSpell + "," +
                                                                   m_RTS_StopRequestOnTime +
                                                                 ",'" + SqlText(m_News_SourceUrl) +
                                                                 "'," + Convert.ToInt32(m_IsContextMenuOn) +
                                                                 "," + Convert.ToInt32(m_QuarantinedDeleteInDays) +
                                                                 "," + Convert.ToInt32(m_ActionOnVirus) +
                                                                 "," + Convert.ToInt32(m_IsEnableAutoRoguewareScan) +
                                                                 "," + Convert.ToInt32(m_IsEnableUSBScan) +
                                                                 "," + Convert.ToInt32(m_IsEnableUSBAccess) +
                                                                 "," + Convert.ToInt32(m_DBUpdatesActions) +
                                                                 "," + Convert.ToInt32(m_IsEnableScanNotifications) +
                                                                 "," + Convert.ToInt32(m_IsEnableQuarantineDelete) +
                                                                 ",'" + SqlText(m_UserScanPath) + "','" + SqlText(m_EmailAddress) + "');";
                    // The ID reported by Query through its out parameter is stored in m_ID. If
                    // that value is nonzero, later Save calls on this object take the UPDATE
                    // branch.
                    oDBManager.Query(sQuery, out m_ID);
                }
                else
                {//Update
                    // This UPDATE has no WHERE clause, so it writes the same values into every row
                    // of tblSetting. GetSettings reads only the first row back.
                    sQuery = "UPDATE tblSetting " +
                                "SET CustomerID=" + m_CustomerID +
                                ",FirstTime=" + Convert.ToInt32(m_bFirstTime) + ",InstallDate=" + m_InstallDate +
                                ",DatabaseDate=" + m_DatabaseDate +
                                ",IsActivated=" + Convert.ToInt32(m_IsActivated) + ",ActivateDate=" + m_ActivateDate +
                                ",RemainingDays=" + m_RemainingDays +
                                ",LicenseDays=" + m_LicenseDays +
                                ",CheckAppUpdate=" + Convert.ToInt32(m_CheckAppUpdate) +
                                ",IsNotifyDbOutOfDate=" + Convert.ToInt32(m_IsNotifyDbOutOfDate) +
                                ",NotifyDbOutOfDateDurataion=" + m_NotifyDbOutOfDateDurataion +
                                ",IsProxySettingRequired=" + Convert.ToInt32(m_IsProxySettingRequired) +
                                ",ProxyServer='" + SqlText(m_ProxyServer) + "',ProxyPort=" + m_ProxyPort +
                                ",ProxyUserName='" + SqlText(m_ProxyUserName) + "',ProxyPassword='" + SqlText(m_ProxyPassword) + "'," +
                                "IsAuthenticated=" + Convert.ToInt32(m_IsAuthenticated) +
                                 ",IsStartAtStartup=" + Convert.ToInt32(m_IsStartAtStartup) +
                                 ",IsAllowHistoryStaticalData=" + Convert.ToInt32(m_IsAllowHistoryStaticalData) +
                                  ",IsEnableHistoryExportLog=" + Convert.ToInt32(m_IsEnableHistoryExportLog) +
                                   ",HistoryExportLogPath='" + SqlText(m_HistoryExportLogPath) +
                                    "',ProductKey='" + SqlText(m_ProductKey) + "'," +
                                    "DBVerion=" + m_DBVerion + "," +
                                     "IsRealTimeProtection=" + Convert.ToInt32(m_IsRealTimeProtection) +
                                      ",IsAutoUpdate=" + Convert.ToInt32(m_IsAutoUpdate) +
                                    ",IsAutoSilentMode=" + Convert.ToInt32(m_IsAutoSilentMode) +
                                     ",LastScanType='" + SqlText(m_LastScanType) + "',LastScanDateTime='" + SqlText(m_LastScanDateTime) +
                                     "',TollFreeNo='" + SqlText(m_TollFreeNo) +
                                      "',NewsTitleContent='" + SqlText(m_NewsTitleContent) +
                                      "',IsEnableNotifications=" + Convert.ToInt32(m_IsEnableNotifications) +
                                       ",NotificationDuration=" + Convert.ToInt32(m_NotificationDuration) +
                                       ",IsAutoQuarantine=" + Convert.ToInt32(m_IsAutoQuarantine) +
                                       ",CustomerName='" + SqlText(m_CustomerName) +
                                       "',LicenseValidDate=" + m_LicenseValidDate +
                                       ",CustEmailID='" + SqlText(m_CustEmailID) + "'," +
                                       "RTS_ScanFiles=" + m_RTS_ScanFiles + "," +
                                       "USBScanOption=" + m_USBScanOption + "," +
                                       "IsCheckSpecificThreats=" + Convert.ToInt32(m_IsCheckSpecificThreats) + "," +
                                       "RTS_TurnOffSpell=" + m_RTS_TurnOffSpell + "," +
                                       "RTS_StopRequestOnTime=" + m_RTS_StopRequestOnTime +
                                       ",News_SourceUrl='" + SqlText(m_News_SourceUrl) +
                                       "',IsContextMenuOn=" + Convert.ToInt32(m_IsContextMenuOn) +
                                       ",QuarantinedDeleteInDays=" + Convert.ToInt32(m_QuarantinedDeleteInDays) +
                                       ",ActionOnVirus=" + Convert.ToInt32(m_ActionOnVirus) +
                                       ",IsEnableAutoRoguewareScan=" + Convert.ToInt32(m_IsEnableAutoRoguewareScan) +
                                       ",IsEnableUSBScan=" + Convert.ToInt32(m_IsEnableUSBScan) + 
                                       ",IsEnableUSBAccess=" + Convert.ToInt32(m_IsEnableUSBAccess) + 
                                       ",DBUpdatesActions=" + Convert.ToInt32(m_DBUpdatesActions) +
                                       ",IsEnableScanNotifications=" + Convert.ToInt32(m_IsEnableScanNotifications) +
                                       ",IsEnableQuarantineDelete=" + Convert.ToInt32(m_IsEnableQuarantineDelete) +
                                       ",UserScanPath='" + SqlText(m_UserScanPath) +
                                       "',EmailAddress='" + SqlText(m_EmailAddress) + "'";
                    // Uses the Query overload without an out parameter, so m_ID keeps the value it
                    // already had.
                    oDBManager.Query(sQuery);
                }

                // Reached only when the statement was built and run without throwing, including
                // when the Convert.ToInt32 calls did not overflow.
                ret = true;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller sees only the false
                // return value; the fields keep whatever values were set.
                cErrorLog.WriteLog("cSetting", "Save", ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// get
        /// </summary>       
        public void GetSettings()
        {
            // Declared outside the try so the finally block can clear the table whether or not
            // loading fails.
            DataTable dt = null;

            try
            {
                // SELECT * has no ORDER BY, and only row 0 is used, so when the table holds
                // several rows the engine's return order decides which row is loaded.
                dt = oDBManager.Select("SELECT * FROM tblSetting");
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    // ID has no DBNull check, unlike the columns below, and the (long) cast is an
                    // unboxing cast that succeeds only if the provider returns Int64.
                    if (dt.Rows[0]["ID"] != null) { m_ID = (long)dt.Rows[0]["ID"]; }
                    // Each column is copied only when it is non-null and not DBNull, so a NULL
                    // column keeps the field's current value. A (long) unboxing cast throws
                    // InvalidCastException when the provider boxes the value as another type, such
                    // as Int32.
                    if ((dt.Rows[0]["CustomerID"] != null) && ((dt.Rows[0]["CustomerID"]).GetType() != typeof(System.DBNull))) { m_CustomerID = (long)dt.Rows[0]["CustomerID"]; }
                    // Convert.ToBoolean on a stored integer gives false for 0 and true for any
                    // other value, matching the 1 or 0 that Save writes.
                    if ((dt.Rows[0]["FirstTime"] != null) && ((dt.Rows[0]["FirstTime"]).GetType() != typeof(System.DBNull))) { m_bFirstTime = Convert.ToBoolean(dt.Rows[0]["FirstTime"]); }
                    if ((dt.Rows[0]["InstallDate"] != null) && ((dt.Rows[0]["InstallDate"]).GetType() != typeof(System.DBNull))) { m_InstallDate = (long)dt.Rows[0]["InstallDate"]; }
                    if ((dt.Rows[0]["DatabaseDate"] != null) && ((dt.Rows[0]["DatabaseDate"]).GetType() != typeof(System.DBNull))) { m_DatabaseDate = (long)dt.Rows[0]["DatabaseDate"]; }
                    if ((dt.Rows[0]["IsActivated"] != null) && ((dt.Rows[0]["IsActivated"]).GetType() != typeof(System.DBNull))) { m_IsActivated = Convert.ToBoolean(dt.Rows[0]["IsActivated"]); }
                    if ((dt.Rows[0]["ActivateDate"] != null) && ((dt.Rows[0]["ActivateDate"]).GetType() != typeof(System.DBNull))) { m_ActivateDate = (long)dt.Rows[0]["ActivateDate"]; }
                    if ((dt.Rows[0]["RemainingDays"] != null) && ((dt.Rows[0]["RemainingDays"]).GetType() != typeof(System.DBNull))) { m_RemainingDays = (long)dt.Rows[0]["RemainingDays"]; }
                    if ((dt.Rows[0]["LicenseDays"] != null) && ((dt.Rows[0]["LicenseDays"]).GetType() != typeof(System.DBNull))) { m_LicenseDays = (long)dt.Rows[0]["LicenseDays"]; }
                    if ((dt.Rows[0]["CheckAppUpdate"] != null) && ((dt.Rows[0]["CheckAppUpdate"]).GetType() != typeof(System.DBNull))) { m_CheckAppUpdate = Convert.ToBoolean(dt.Rows[0]["CheckAppUpdate"]); }
                    if ((dt.Rows[0]["IsNotifyDbOutOfDate"] != null) && ((dt.Rows[0]["IsNotifyDbOutOfDate"]).GetType() != typeof(System.DBNull))) { m_IsNotifyDbOutOfDate = Convert.ToBoolean(dt.Rows[0]["IsNotifyDbOutOfDate"]); }
                    // Indexing a row by a column name that the table lacks throws
                    // ArgumentException, so an older database file missing any of these columns
                    // stops loading at that point.
                    if ((dt.Rows[0]["NotifyDbOutOfDateDurataion"] != null) && ((dt.Rows[0]["NotifyDbOutOfDateDurataion"]).GetType() != typeof(System.DBNull))) { m_NotifyDbOutOfDateDurataion = (long)dt.Rows[0]["NotifyDbOutOfDateDurataion"]; }                    
                    if ((dt.Rows[0]["IsProxySettingRequired"] != null) && ((dt.Rows[0]["IsProxySettingRequired"]).GetType() != typeof(System.DBNull))) { m_IsProxySettingRequired = Convert.ToBoolean(dt.Rows[0]["IsProxySettingRequired"]); }
                    // Text columns are read with ToString, so a stored empty string loads as
                    // string.Empty rather than keeping the field default.
                    if ((dt.Rows[0]["ProxyServer"] != null) && ((dt.Rows[0]["ProxyServer"]).GetType() != typeof(System.DBNull))) { m_ProxyServer = dt.Rows[0]["ProxyServer"].ToString(); }
                    if ((dt.Rows[0]["ProxyPort"] != null) && ((dt.Rows[0]["ProxyPort"]).GetType() != typeof(System.DBNull))) { m_ProxyPort = (long)dt.Rows[0]["ProxyPort"]; }
                    if ((dt.Rows[0]["ProxyUserName"] != null) && ((dt.Rows[0]["ProxyUserName"]).GetType() != typeof(System.DBNull))) { m_ProxyUserName = dt.Rows[0]["ProxyUserName"].ToString(); }
                    if ((dt.Rows[0]["ProxyPassword"] != null) && ((dt.Rows[0]["ProxyPassword"]).GetType() != typeof(System.DBNull))) { m_ProxyPassword = dt.Rows[0]["ProxyPassword"].ToString(); }
                    if ((dt.Rows[0]["IsAuthenticated"] != null) && ((dt.Rows[0]["IsAuthenticated"]).GetType() != typeof(System.DBNull))) { m_IsAuthenticated = Convert.ToBoolean(dt.Rows[0]["IsAuthenticated"]); }
                    if ((dt.Rows[0]["IsStartAtStartup"] != null) && ((dt.Rows[0]["IsStartAtStartup"]).GetType() != typeof(System.DBNull))) { m_IsStartAtStartup = Convert.ToBoolean(dt.Rows[0]["IsStartAtStartup"]); }
                    if ((dt.Rows[0]["IsAllowHistoryStaticalData"] != null) && ((dt.Rows[0]["IsAllowHistoryStaticalData"]).GetType() != typeof(System.DBNull))) { m_IsAllowHistoryStaticalData = Convert.ToBoolean(dt.Rows[0]["IsAllowHistoryStaticalData"]); }
                    if ((dt.Rows[0]["IsEnableHistoryExportLog"] != null) && ((dt.Rows[0]["IsEnableHistoryExportLog"]).GetType() != typeof(System.DBNull))) { m_IsEnableHistoryExportLog = Convert.ToBoolean(dt.Rows[0]["IsEnableHistoryExportLog"]); }
                    if ((dt.Rows[0]["HistoryExportLogPath"] != null) && ((dt.Rows[0]["HistoryExportLogPath"]).GetType() != typeof(System.DBNull))) { m_HistoryExportLogPath = dt.Rows[0]["HistoryExportLogPath"].ToString(); }
                    if ((dt.Rows[0]["ProductKey"] != null) && ((dt.Rows[0]["ProductKey"]).GetType() != typeof(System.DBNull))) { m_ProductKey = dt.Rows[0]["ProductKey"].ToString(); }
                    // Loaded as long here and narrowed to int only when the DBVerion property is
                    // read.
                    if ((dt.Rows[0]["DBVerion"] != null) && ((dt.Rows[0]["DBVerion"]).GetType() != typeof(System.DBNull))) { m_DBVerion = (long)dt.Rows[0]["DBVerion"]; }
                    if ((dt.Rows[0]["IsRealTimeProtection"] != null) && ((dt.Rows[0]["IsRealTimeProtection"]).GetType() != typeof(System.DBNull))) { m_IsRealTimeProtection = Convert.ToBoolean(dt.Rows[0]["IsRealTimeProtection"]); }
                    if ((dt.Rows[0]["IsAutoUpdate"] != null) && ((dt.Rows[0]["IsAutoUpdate"]).GetType() != typeof(System.DBNull))) { m_IsAutoUpdate = Convert.ToBoolean(dt.Rows[0]["IsAutoUpdate"]); }
                    if ((dt.Rows[0]["IsAutoSilentMode"] != null) && ((dt.Rows[0]["IsAutoSilentMode"]).GetType() != typeof(System.DBNull))) { m_IsAutoSilentMode = Convert.ToBoolean(dt.Rows[0]["IsAutoSilentMode"]); }
                    if ((dt.Rows[0]["LastScanType"] != null) && ((dt.Rows[0]["LastScanType"]).GetType() != typeof(System.DBNull))) { m_LastScanType = dt.Rows[0]["LastScanType"].ToString(); }
                    if ((dt.Rows[0]["LastScanDateTime"] != null) && ((dt.Rows[0]["LastScanDateTime"]).GetType() != typeof(System.DBNull))) { m_LastScanDateTime = dt.Rows[0]["LastScanDateTime"].ToString(); }
                    if ((dt.Rows[0]["TollFreeNo"] != null) && ((dt.Rows[0]["TollFreeNo"]).GetType() != typeof(System.DBNull))) { m_TollFreeNo = dt.Rows[0]["TollFreeNo"].ToString(); }
                    if ((dt.Rows[0]["NewsTitleContent"] != null) && ((dt.Rows[0]["NewsTitleContent"]).GetType() != typeof(System.DBNull))) { m_NewsTitleContent = dt.Rows[0]["NewsTitleContent"].ToString(); }
                    if ((dt.Rows[0]["IsEnableNotifications"] != null) && ((dt.Rows[0]["IsEnableNotifications"]).GetType() != typeof(System.DBNull))) { m_IsEnableNotifications = Convert.ToBoolean(dt.Rows[0]["IsEnableNotifications"]); }
                    if ((dt.Rows[0]["NotificationDuration"] != null) && ((dt.Rows[0]["NotificationDuration"]).GetType() != typeof(System.DBNull))) { m_NotificationDuration = (long)dt.Rows[0]["NotificationDuration"]; }
                    if ((dt.Rows[0]["IsAutoQuarantine"] != null) && ((dt.Rows[0]["IsAutoQuarantine"]).GetType() != typeof(System.DBNull))) { m_IsAutoQuarantine = Convert.ToBoolean(dt.Rows[0]["IsAutoQuarantine"]); }
                    if ((dt.Rows[0]["CustomerName"] != null) && ((dt.Rows[0]["CustomerName"]).GetType() != typeof(System.DBNull))) { m_CustomerName = dt.Rows[0]["CustomerName"].ToString(); }
                    // Loaded as raw ticks; the LicenseValidDate property turns 0 into the current
                    // time when read.
                    if ((dt.Rows[0]["LicenseValidDate"] != null) && ((dt.Rows[0]["LicenseValidDate"]).GetType() != typeof(System.DBNull))) { m_LicenseValidDate = (long)dt.Rows[0]["LicenseValidDate"]; }
                    if ((dt.Rows[0]["CustEmailID"] != null) && ((dt.Rows[0]["CustEmailID"]).GetType() != typeof(System.DBNull))) { m_CustEmailID = dt.Rows[0]["CustEmailID"].ToString(); }
                    if ((dt.Rows[0]["RTS_ScanFiles"] != null) && ((dt.Rows[0]["RTS_ScanFiles"]).GetType() != typeof(System.DBNull))) { m_RTS_ScanFiles =(long)dt.Rows[0]["RTS_ScanFiles"]; }
                    if ((dt.Rows[0]["USBScanOption"] != null) && ((dt.Rows[0]["USBScanOption"]).GetType() != typeof(System.DBNull))) { m_USBScanOption = (long)dt.Rows[0]["USBScanOption"]; }
                    if ((dt.Rows[0]["IsCheckSpecificThreats"] != null) && ((dt.Rows[0]["IsCheckSpecificThreats"]).GetType() != typeof(System.DBNull))) { m_IsCheckSpecificThreats = Convert.ToBoolean(dt.Rows[0]["IsCheckSpecificThreats"]); }
                    if ((dt.Rows[0]["RTS_TurnOffSpell"] != null) && ((dt.Rows[0]["RTS_TurnOffSpell"]).GetType() != typeof(System.DBNull))) { m_RTS_TurnOffSpell = (long)dt.Rows[0]["RTS_TurnOffSpell"]; }
                    // RTS_StopRequestOnTime was created as a long column, so its value must come
                    // back from the provider as Int64 for this cast to succeed.
                    if ((dt.Rows[0]["RTS_StopRequestOnTime"] != null) && ((dt.Rows[0]["RTS_StopRequestOnTime"]).GetType() != typeof(System.DBNull))) { m_RTS_StopRequestOnTime = (long)dt.Rows[0]["RTS_StopRequestOnTime"]; }
                    if ((dt.Rows[0]["News_SourceUrl"] != null) && ((dt.Rows[0]["News_SourceUrl"]).GetType() != typeof(System.DBNull))) { m_News_SourceUrl = dt.Rows[0]["News_SourceUrl"].ToString(); }
                    if ((dt.Rows[0]["IsContextMenuOn"] != null) && ((dt.Rows[0]["IsContextMenuOn"]).GetType() != typeof(System.DBNull))) { m_IsContextMenuOn = Convert.ToBoolean(dt.Rows[0]["IsContextMenuOn"]); }
                    // Read back as long even though Save writes it through Convert.ToInt32, so any
                    // value that Save accepted loads without loss.
                    if ((dt.Rows[0]["QuarantinedDeleteInDays"] != null) && ((dt.Rows[0]["QuarantinedDeleteInDays"]).GetType() != typeof(System.DBNull))) { m_QuarantinedDeleteInDays = (long)dt.Rows[0]["QuarantinedDeleteInDays"]; }
                    if ((dt.Rows[0]["ActionOnVirus"] != null) && ((dt.Rows[0]["ActionOnVirus"]).GetType() != typeof(System.DBNull))) { m_ActionOnVirus = (long)dt.Rows[0]["ActionOnVirus"]; }
                    if ((dt.Rows[0]["IsEnableAutoRoguewareScan"] != null) && ((dt.Rows[0]["IsEnableAutoRoguewareScan"]).GetType() != typeof(System.DBNull))) { m_IsEnableAutoRoguewareScan = Convert.ToBoolean(dt.Rows[0]["IsEnableAutoRoguewareScan"]); }
                    if ((dt.Rows[0]["IsEnableUSBScan"] != null) && ((dt.Rows[0]["IsEnableUSBScan"]).GetType() != typeof(System.DBNull))) { m_IsEnableUSBScan = Convert.ToBoolean(dt.Rows[0]["IsEnableUSBScan"]); }
                    if ((dt.Rows[0]["IsEnableUSBAccess"] != null) && ((dt.Rows[0]["IsEnableUSBAccess"]).GetType() != typeof(System.DBNull))) { m_IsEnableUSBAccess = Convert.ToBoolean(dt.Rows[0]["IsEnableUSBAccess"]); }
                    if ((dt.Rows[0]["DBUpdatesActions"] != null) && ((dt.Rows[0]["DBUpdatesActions"]).GetType() != typeof(System.DBNull))) { m_DBUpdatesActions = (long)dt.Rows[0]["DBUpdatesActions"]; }
                    if ((dt.Rows[0]["IsEnableScanNotifications"] != null) && ((dt.Rows[0]["IsEnableScanNotifications"]).GetType() != typeof(System.DBNull))) { m_IsEnableScanNotifications = Convert.ToBoolean(dt.Rows[0]["IsEnableScanNotifications"]); }
                    if ((dt.Rows[0]["IsEnableQuarantineDelete"] != null) && ((dt.Rows[0]["IsEnableQuarantineDelete"]).GetType() != typeof(System.DBNull))) { m_IsEnableQuarantineDelete = Convert.ToBoolean(dt.Rows[0]["IsEnableQuarantineDelete"]); }
                    if ((dt.Rows[0]["UserScanPath"] != null) && ((dt.Rows[0]["UserScanPath"]).GetType() != typeof(System.DBNull))) { m_UserScanPath = dt.Rows[0]["UserScanPath"].ToString(); }
                    // This is the last column copied; an exception at any earlier line leaves this
                    // and every column after that line at their previous values.
                    if ((dt.Rows[0]["EmailAddress"] != null) && ((dt.Rows[0]["EmailAddress"]).GetType() != typeof(System.DBNull))) { m_EmailAddress = dt.Rows[0]["EmailAddress"].ToString(); }
                }
                else
                {
                    // With no row stored, only the first-time flag changes and every other field
                    // keeps its initial value; m_ID stays 0, so the next Save inserts.
                    m_bFirstTime = true;
                }
            }
            catch (Exception ex)
            {
                // Fields assigned before the failing column keep the loaded values and the rest
                // keep their old ones, so the object can hold a mix of stored and default
                // settings.
                cErrorLog.WriteLog("cSetting", "GetSettings", ex.Message);
            }
            finally
            {
                // Clearing releases the rows of the local table copy; the finally block runs after
                // both a normal load and a logged exception.
                if (dt != null)
                {
                    dt.Clear();
                    dt = null;
                }
            }
        }
      
        /// <summary>
        /// Read-only: only Save, through the insert's out parameter, and GetSettings assign it, and
        /// its value decides between INSERT and UPDATE.
        /// </summary>
        public long ID
        {
            get { return m_ID; }
        }

        public long CustomerID
        {
            get { return m_CustomerID; }
            set { m_CustomerID = value; }
        }

        public bool FirstTime
        {
            get { return m_bFirstTime; }
            set { m_bFirstTime = value; }
        }

        /// <summary>
        /// When no install date is stored, the getter returns the current time, so the value
        /// changes from one read to the next until a date is set and saved.
        /// </summary>
        public DateTime InstallDate
        {
            get 
            {
                if (m_InstallDate == 0)
                {
                    return DateTime.Now;
                }
                return new DateTime(m_InstallDate);
            }
            // Storing Ticks drops DateTime.Kind; the getter builds a DateTime of kind Unspecified.
            // Setting DateTime.MinValue stores 0, which the getter then reports as the current
            // time.
            set { m_InstallDate = value.Ticks; }
        }

        /// <summary>
        /// new DateTime(0) already equals DateTime.MinValue, so for a 0 value both branches return
        /// the same result.
        /// </summary>
        public DateTime DatabaseDate
        {
            get 
            {
                if (m_DatabaseDate == 0)
                {
                    return DateTime.MinValue;
                }
                return new DateTime(m_DatabaseDate);
            }
            set { m_DatabaseDate = value.Ticks; }
        }

        public bool IsActivated
        {
            get { return m_IsActivated; }
            set { m_IsActivated = value; }
        }

        /// <summary>
        /// Unlike the other date properties, there is no zero check here, so an unset activation
        /// date reads as DateTime.MinValue.
        /// </summary>
        public DateTime ActivateDate
        {
            get { return new DateTime(m_ActivateDate); }
            set { m_ActivateDate = value.Ticks; }
        }

        /// <summary>
        /// Not computed in this class: whatever the caller assigns is saved and loaded as is, and
        /// it is not derived from LicenseDays or the date fields.
        /// </summary>
        public long RemainingDays
        {
            get { return m_RemainingDays; }
            set { m_RemainingDays = value; }
        }

        /// <summary>
        /// Starts at 30 until a stored value is loaded; any later count has to be set by the caller
        /// and saved.
        /// </summary>
        public long LicenseDays
        {
            get { return m_LicenseDays; }
            set { m_LicenseDays = value; }
        }

        public bool CheckAppUpdate
        {
            get { return m_CheckAppUpdate; }
            set { m_CheckAppUpdate = value; }
        }

        public bool IsNotifyDbOutOfDate
        {
            get { return m_IsNotifyDbOutOfDate; }
            set { m_IsNotifyDbOutOfDate = value; }
        }

        public long NotifyDbOutOfDateDurataion
        {
            get { return m_NotifyDbOutOfDateDurataion; }
            set { m_NotifyDbOutOfDateDurataion = value; }
        }

        /// <summary>
        /// Only a stored flag; nothing here stops proxy values from being saved while it is false.
        /// </summary>
        public bool IsProxySettingRequired
        {
            get { return m_IsProxySettingRequired; }
            set { m_IsProxySettingRequired = value; }
        }

        public string ProxyServer
        {
            get { return m_ProxyServer; }
            set { m_ProxyServer = value; }
        }

        public long ProxyPort
        {
            get { return m_ProxyPort; }
            set { m_ProxyPort = value; }
        }

        public string ProxyUserName
        {
            get { return m_ProxyUserName; }
            set { m_ProxyUserName = value; }
        }

        public string ProxyPassword
        {
            get { return m_ProxyPassword; }
            set { m_ProxyPassword = value; }
        }

        public bool IsAuthenticated
        {
            get { return m_IsAuthenticated; }
            set { m_IsAuthenticated = value; }
        }

        public bool IsStartAtStartup
        {
            get { return m_IsStartAtStartup; }
            set { m_IsStartAtStartup = value; }
        }

        public bool IsAllowHistoryStaticalData
        {
            get { return m_IsAllowHistoryStaticalData; }
            set { m_IsAllowHistoryStaticalData = value; }
        }

        public bool IsEnableHistoryExportLog
        {
            get { return m_IsEnableHistoryExportLog; }
            set { m_IsEnableHistoryExportLog = value; }
        }

        public string HistoryExportLogPath
        {
            get { return m_HistoryExportLogPath; }
            set { m_HistoryExportLogPath = value; }
        }
       
        /// <summary>
        /// Wraps the public field m_IsRealTimeProtection, so a change through either one is visible
        /// through the other.
        /// </summary>
        public bool IsRealTimeProtection
        {
            get { return m_IsRealTimeProtection; }
            set { m_IsRealTimeProtection = value; }
        }

        public bool IsAutoUpdate
        {
            get { return m_IsAutoUpdate; }
            set { m_IsAutoUpdate = value; }
        }

        public bool IsAutoSilentMode
        {
            get { return m_IsAutoSilentMode; }
            set { m_IsAutoSilentMode = value; }
        }

        public string LastScanType
        {
            get { return m_LastScanType; }
            set { m_LastScanType = value; }
        }

        /// <summary>
        /// Kept as free text rather than ticks, so its format is whatever the caller writes; it
        /// passes through SqlText on save.
        /// </summary>
        public string LastScanDateTime
        {
            get { return m_LastScanDateTime; }
            set { m_LastScanDateTime = value; }
        }

        public string TollFreeNo
        {
            get { return m_TollFreeNo; }
            set { m_TollFreeNo = value; }
        }

        public string NewsTitleContent
        {
            get { return m_NewsTitleContent; }
            set { m_NewsTitleContent = value; }
        }

        public bool IsEnableNotifications
        {
            get { return m_IsEnableNotifications; }
            set { m_IsEnableNotifications = value; }
        }

        /// <summary>
        /// The INSERT writes this long as is, while the UPDATE passes it through Convert.ToInt32,
        /// so only an update fails for values outside int range.
        /// </summary>
        public long NotificationDuration
        {
            get { return m_NotificationDuration; }
            set { m_NotificationDuration = value; }
        }

        public bool IsAutoQuarantine
        {
            get { return m_IsAutoQuarantine; }
            set { m_IsAutoQuarantine = value; }
        }       

        public string CustomerName
        {
            get { return m_CustomerName; }
            set { m_CustomerName = value; }
        }

        /// <summary>
        /// A stored 0 reads as the current time, so an unset license date looks like the present
        /// moment to any caller comparing dates.
        /// </summary>
        public DateTime LicenseValidDate
        {
            get
            {
                 if (m_LicenseValidDate ==0)
                {
                    return DateTime.Now;
                }
                return new DateTime(m_LicenseValidDate);
            }
            set { m_LicenseValidDate = value.Ticks; }
        }

        public string CustEmailID
        {
            get { return m_CustEmailID; }
            set { m_CustEmailID = value; }
        }

        public long RTS_ScanFiles
        {
            get { return m_RTS_ScanFiles; }
            set { m_RTS_ScanFiles = value; }
        }

        public long USBScanOption
        {
            get { return m_USBScanOption; }
            set { m_USBScanOption = value; }
        }

        public bool IsCheckSpecificThreats
        {
            get { return m_IsCheckSpecificThreats; }
            set { m_IsCheckSpecificThreats = value; }
        }

        public long RTS_TurnOffSpell
        {
            get { return m_RTS_TurnOffSpell; }
            set { m_RTS_TurnOffSpell = value; }
        }

        /// <summary>
        /// Same zero rule as LicenseValidDate: 0 reads as the current time, and the setter stores
        /// ticks, so DateTime.MinValue also comes back as the current time.
        /// </summary>
        public DateTime RTS_StopRequestOnTime
        {
            get
            {
                if (m_RTS_StopRequestOnTime == 0)
                {
                    return DateTime.Now;
                }
                return new DateTime(m_RTS_StopRequestOnTime);
            }
            set { m_RTS_StopRequestOnTime = value.Ticks; }
        }
              
        public string News_SourceUrl
        {
            get { return m_News_SourceUrl; }
            set { m_News_SourceUrl = value; }
        }

        public bool IsContextMenuOn
        {
            get { return m_IsContextMenuOn; }
            set { m_IsContextMenuOn = value; }
        }

        /// <summary>
        /// Both Save statements convert this value with Convert.ToInt32; values above int range
        /// make Save return false.
        /// </summary>
        public long QuarantinedDeleteInDays
        {
            get { return m_QuarantinedDeleteInDays; }
            set { m_QuarantinedDeleteInDays = value; }
        }

        public long ActionOnVirus
        {
            get { return m_ActionOnVirus; }
            set { m_ActionOnVirus = value; }
        }

        public bool IsEnableAutoRoguewareScan
        {
            get { return m_IsEnableAutoRoguewareScan; }
            set { m_IsEnableAutoRoguewareScan = value; }
        }

        public bool IsEnableUSBScan
        {
            get { return m_IsEnableUSBScan; }
            set { m_IsEnableUSBScan = value; }
        }

        public bool IsEnableUSBAccess
        {
            get { return m_IsEnableUSBAccess; }
            set { m_IsEnableUSBAccess = value; }
        }

        /// <summary>
        /// Shares the Convert.ToInt32 step in both Save statements, so it has the same overflow
        /// limit as QuarantinedDeleteInDays.
        /// </summary>
        public long DBUpdatesActions
        {
            get { return m_DBUpdatesActions; }
            set { m_DBUpdatesActions = value; }
        }

        public bool IsEnableScanNotifications
        {
            get { return m_IsEnableScanNotifications; }
            set { m_IsEnableScanNotifications = value; }
        }

        public bool IsEnableQuarantineDelete
        {
            get { return m_IsEnableQuarantineDelete; }
            set { m_IsEnableQuarantineDelete = value; }
        }

        /// <summary>
        /// The path is saved as a quoted literal through SqlText, so single quotes in folder names
        /// are kept.
        /// </summary>
        public string UserScanPath
        {
            get { return m_UserScanPath; }
            set { m_UserScanPath = value; }
        }

        public string EmailAddress
        {
            get { return m_EmailAddress; }
            set { m_EmailAddress = value; }
        }

        /// <summary>
        /// Only the reference to the database manager is dropped; no method is called on it. Any
        /// later Save or GetSettings on this object throws NullReferenceException, and the
        /// exception is logged inside those methods' catch blocks.
        /// </summary>
        public void Dispose()
        {
            if (oDBManager != null)
            {
                oDBManager = null;
            }
        }
    }
}
