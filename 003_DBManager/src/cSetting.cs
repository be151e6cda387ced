/*
 * Keeps the application's settings in one object whose private fields mirror the columns of the
 * table tblSetting, and moves them to and from the database through cDBManager. Constructing an
 * instance makes sure the table exists. GetSettings copies the first row into the fields, or sets
 * FirstTime when the table is empty, and Save writes every field back: it inserts a row while the
 * held ID is zero and updates otherwise. Dates are kept as DateTime tick counts in long fields and
 * booleans are stored as 1 or 0, with the properties converting on read and write. Calling
 * GetSettings before Save lets Save update the loaded row instead of adding another, and errors in
 * both methods go to cErrorLog instead of being thrown.
 */
using System;
using System.Data;
using Common;

namespace DBManager
{
    /// <summary>
    /// This class is used to manage settings in application.
    /// </summary>
    public class cSetting : IDisposable
    {
        /// <summary>
        /// This variable is used to hold reference of database manager.
        /// </summary>
        private cDBManager oDBManager;

        /// <summary>
        /// Row key of the loaded or inserted row. Zero means no row is known yet, which sends Save
        /// down its INSERT branch. Only GetSettings and the insert in Save change it, because the
        /// ID property has no setter.
        /// </summary>
        private long m_ID;
        private long m_CustomerID;
        /// <summary>
        /// Set to true by GetSettings when tblSetting has no rows. Otherwise it is loaded from the
        /// FirstTime column, where any nonzero number reads as true.
        /// </summary>
        private bool m_bFirstTime;
        /// <summary>
        /// Install time as DateTime ticks, where zero means unset. m_DatabaseDate, m_ActivateDate,
        /// m_LicenseValidDate and m_RTS_StopRequestOnTime use the same encoding, and Save writes
        /// the raw tick count into the column. For example, one day is 864000000000 ticks.
        /// </summary>
        private long m_InstallDate;
        private long m_DatabaseDate;
        private bool m_IsActivated;
        private long m_ActivateDate;
        private long m_RemainingDays;
        /// <summary>
        /// Initial values such as 30 here belong only to a new instance. GetSettings keeps them
        /// only when the matching column is NULL, and Save writes them out when nothing was loaded.
        /// The table's own defaults differ (LicenseDays defaults to 0), but the INSERT in Save
        /// names every column except ID, so those column defaults never fill a row this class
        /// inserts.
        /// </summary>
        private long m_LicenseDays = 30;
        private bool m_CheckAppUpdate = true;
        private bool m_IsNotifyDbOutOfDate = true;
        private long m_NotifyDbOutOfDateDurataion = 30;
        private bool m_IsProxySettingRequired;
        /// <summary>
        /// String fields start empty instead of null. SqlText turns a null assigned through a
        /// property into an empty literal, so a null saved by Save comes back from GetSettings as
        /// an empty string.
        /// </summary>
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
        /// <summary>
        /// Held as long to match the integer column and the unboxing in GetSettings, while the
        /// DBVerion property exposes it as int.
        /// </summary>
        private long m_DBVerion;

       
        /// <summary>
        /// The getter narrows the long field to int and the setter widens an int. A value set
        /// through this property therefore always fits back into int; only a larger number loaded
        /// from the table is affected by the narrowing.
        /// </summary>
        public int DBVerion
        {
            get { return (int)this.m_DBVerion; }
            set { this.m_DBVerion = value; }
        }

        public string ProductKey
        {
            get { return m_ProductKey; }
            set { m_ProductKey = value; }
        }

        /// <summary>
        /// Public field that also backs the IsRealTimeProtection property, so writes through either
        /// are seen by Save. The INSERT reads the property and the UPDATE reads the field, and both
        /// give the same value.
        /// </summary>
        public bool m_IsRealTimeProtection = true;
        private bool m_IsAutoUpdate = true;
        private bool m_IsAutoSilentMode = true;
        private string m_LastScanType = string.Empty;
        private string m_LastScanDateTime = string.Empty;
        private string m_TollFreeNo = string.Empty;
        private string m_NewsTitleContent = string.Empty;
        private bool m_IsEnableNotifications = true;
        private long m_NotificationDuration = 30;
        private bool m_IsAutoQuarantine = true;
        private string m_CustomerName = string.Empty;
        private long m_LicenseValidDate;
        private string m_CustEmailID = string.Empty;
        /// <summary>
        /// Numeric option codes such as this one, m_USBScanOption, m_ActionOnVirus and
        /// m_DBUpdatesActions are passed through unchanged. This class neither checks their range
        /// nor gives the numbers any meaning.
        /// </summary>
        private long m_RTS_ScanFiles = 1;
        private long m_USBScanOption = 1;
        private bool m_IsCheckSpecificThreats;
        private long m_RTS_TurnOffSpell = 15;
        private long m_RTS_StopRequestOnTime;
        private string m_News_SourceUrl = string.Empty;
        private bool m_IsContextMenuOn;
        /// <summary>
        /// Save writes this value through Convert.ToInt32, as it does m_ActionOnVirus and
        /// m_DBUpdatesActions, and m_NotificationDuration in the UPDATE. A long outside the Int32
        /// range makes Convert.ToInt32 throw OverflowException, which Save catches and logs before
        /// returning false.
        /// </summary>
        private long m_QuarantinedDeleteInDays = 30;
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
        /// This Constructor creates the settings table if it does not exist yet.
        /// </summary>
        public cSetting()
        {
            // The manager is created for the database file named here, with null as the second
            // argument. The constructor catches nothing, so a failure in creating the manager or
            // the table reaches the caller, unlike failures in Save and GetSettings.
            oDBManager = new cDBManager("CT.db", null);

            //create table
            string sQuery = @"CREATE TABLE IF NOT EXISTS `tblSetting`(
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
                        IsContextMenuOn Integer Default 1,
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
            // CREATE TABLE IF NOT EXISTS leaves an existing table and its rows untouched, so every
            // construction of cSetting can run it. Because it only creates a missing table, a
            // column added to this list will not appear in a table that already exists.
            // GetSettings indexes every column by name, and a missing column makes the DataRow
            // indexer throw ArgumentException, which is then only logged. This list, both
            // statements in Save and the reads in GetSettings must change together.
            oDBManager.Query(sQuery);
        }

        #region ... Properties ...

        /// <summary>
        /// This property is used to get Unique ID of the row.
        /// </summary>
        public long ID
        {
            // Read-only from outside. A caller can test it against zero to see whether Save will
            // insert or update.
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

        public DateTime InstallDate
        {
            get 
            {
                // A zero tick count means no install time has been stored. The getter then returns
                // the current time instead of DateTime.MinValue, so each read of an unset value
                // gives a different moment. A stored 864000000000 comes back as one day after
                // DateTime.MinValue.
                if (m_InstallDate == 0)
                    return DateTime.Now;
                return new DateTime(m_InstallDate); 
            }
            // Only value.Ticks is stored, so DateTimeKind is lost. A UTC and a local value with
            // the same clock reading store the same number and read back with an unspecified kind.
            set { m_InstallDate = value.Ticks; }
        }
		public DateTime DatabaseDate
        {
            get 
            {
                // Unlike InstallDate, an unset database date reads as DateTime.MinValue, so
                // callers can test for a never-set value by comparing with MinValue.
                if (m_DatabaseDate == 0)
                    return DateTime.MinValue;
			    return new DateTime(m_DatabaseDate); 
            }
            set { m_DatabaseDate = value.Ticks; }
        }

        public bool IsActivated
        {
            get { return m_IsActivated; }
            set { m_IsActivated = value; }
        }
        public DateTime ActivateDate
        {
            // No zero check here: new DateTime(0) is DateTime.MinValue, so an unset activation
            // time reads like DatabaseDate. A tick count outside the DateTime range loaded from
            // the table makes the constructor throw ArgumentOutOfRangeException on read.
            get { return new DateTime(m_ActivateDate); }
            set { m_ActivateDate = value.Ticks; }
        }
        /// <summary>
        /// Stored exactly as set. This class does not work it out from ActivateDate or LicenseDays,
        /// so whoever changes those values must update it too.
        /// </summary>
        public long RemainingDays
        {
            get { return m_RemainingDays; }
            set { m_RemainingDays = value; }
        }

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

        /// <summary>
        /// Kept as long and written as a bare number. Nothing here limits it to a port range.
        /// </summary>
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
        /// Unlike the date settings, this is free text stored as given, not a tick count, and no
        /// DateTime conversion happens in this class.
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

        public DateTime LicenseValidDate
        {
            get 
            {
                // Zero reads as the current time, as InstallDate does. An unset validity date
                // therefore appears to fall on the moment it is read.
                if (m_LicenseValidDate == 0)
                    return DateTime.Now;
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

        public DateTime RTS_StopRequestOnTime
        {
            get 
            {
                // Same rule as InstallDate: a zero tick count returns DateTime.Now, otherwise the
                // stored ticks are turned back into a DateTime.
                if (m_RTS_StopRequestOnTime == 0)
                    return DateTime.Now;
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
        public string UserScanPath
        {
            get { return m_UserScanPath; }
            set { m_UserScanPath = value; }
        }
        /// <summary>
        /// Kept in its own column apart from CustEmailID. This class never copies one into the
        /// other.
        /// </summary>
        public string EmailAddress
        {
            get { return m_EmailAddress; }
            set { m_EmailAddress = value; }
        }

        #endregion

        #region ... Methods ...

        /// <summary>
        /// This method is used to escape a text value for use inside a quoted SQL literal.
        /// </summary>
        private static string SqlText(string value)
        {
            // A null turns into an empty string so the built SQL still has a complete literal
            // between the quotes the caller adds. Doubling each single quote keeps the quote
            // inside the literal: it's becomes it''s, which the database reads back as it's. Only
            // single quotes are changed, and callers must write the surrounding quotes themselves.
            if (value == null)
                return string.Empty;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// This method is used to save setting.
        /// </summary>
        public bool Save()
        {
            // Starts as false and turns true only after the chosen INSERT or UPDATE returns
            // without throwing. Any exception, including one raised while the query string is
            // built, leaves it false.
            bool bSuccess = false;

            string sQuery = string.Empty;

            try
            {
                // m_ID is zero on a fresh instance and after a GetSettings that found no row. It
                // is nonzero after GetSettings loaded a row, or after an earlier Save stored a
                // value through the out argument below. Without GetSettings first, a new instance
                // always inserts.
                if (m_ID == 0)
                {
                    //insert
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
                                            VALUES(" +
                                        m_CustomerID + "," +
                                        Convert.ToInt32(m_bFirstTime) + "," +
                                        m_InstallDate + "," +
                                        m_DatabaseDate + "," +
                                        Convert.ToInt32(m_IsActivated) + "," +
                                        m_ActivateDate + "," +
                                        m_RemainingDays + "," +
                                        m_LicenseDays + "," +
                                        Convert.ToInt32(m_CheckAppUpdate) + "," +
                                        Convert.ToInt32(m_IsNotifyDbOutOfDate) + "," +
                                        m_NotifyDbOutOfDateDurataion + "," +
                                        Convert.ToInt32(m_IsProxySettingRequired) + ",'" +
                                        SqlText(m_ProxyServer) + "'," +
                                        m_ProxyPort + ",'" +
                                        SqlText(m_ProxyUserName) + "','" +
                                        SqlText(m_ProxyPassword) + "'," +
                                        Convert.ToInt32(m_IsAuthenticated) + "," +
                                        Convert.ToInt32(m_IsStartAtStartup) + "," +
                                        Convert.ToInt32(m_IsAllowHistoryStaticalData) + "," +
                                        Convert.ToInt32(m_IsEnableHistoryExportLog) + ",'" +
                                        SqlText(m_HistoryExportLogPath) + "','" +
                                        SqlText(m_ProductKey) + "'," +
                                        m_DBVerion + "," +
                                        Convert.ToInt32(IsRealTimeProtection) + "," +
                                        Convert.ToInt32(m_IsAutoUpdate) + "," +
                                        Convert.ToInt32(m_IsAutoSilentMode) + ",'" +
                                        SqlText(m_LastScanType) + "','" +
                                        SqlText(m_LastScanDateTime) + "','" +
                                        SqlText(m_TollFreeNo) + "','" +
                                        SqlText(m_NewsTitleContent) + "'," +
                                        Convert.ToInt32(m_IsEnableNotifications) + "," +
                                        m_NotificationDuration + "," +
                                        Convert.ToInt32(m_IsAutoQuarantine) + ",'" +
                                        SqlText(m_CustomerName) + "'," +
                                        m_LicenseValidDate + ",'" +
                                        SqlText(m_CustEmailID) + "'," +
                                        m_RTS_ScanFiles + "," +
                                        m_USBScanOption + "," +
                                        Convert.ToInt32(m_IsCheckSpecificThreats) + "," +
                                        m_RTS_TurnOffSpell + "," +
                                        m_RTS_StopRequestOnTime + ",'" +
                                        SqlText(m_News_SourceUrl) + "'," +
                                        Convert.ToInt32(m_IsContextMenuOn) + "," +
                                        Convert.ToInt32(m_QuarantinedDeleteInDays) + "," +
                                        Convert.ToInt32(m_ActionOnVirus) + "," +
                                        Convert.ToInt32(m_IsEnableAutoRoguewareScan) + "," +
                                        Convert.ToInt32(m_IsEnableUSBScan) + "," +
                                        Convert.ToInt32(m_IsEnableUSBAccess) + "," +
                                        Convert.ToInt32(m_DBUpdatesActions) + "," +
                                        Convert.ToInt32(m_IsEnableScanNotifications) + "," +
                                        Convert.ToInt32(m_IsEnableQuarantineDelete) + ",'" +
                                        SqlText(m_UserScanPath) + "','" +
                                        SqlText(m_EmailAddress) + "');";
                    // The out argument writes into m_ID; if that value is nonzero, the next Save
                    // on this instance takes the UPDATE branch. Each value above is placed in the
                    // statement inline: booleans become 1 or 0 through Convert.ToInt32, dates go
                    // in as raw tick counts, and text passes through SqlText inside single quotes.
                    // The column list and the value list must therefore stay in the same order,
                    // one for one.
                    this.oDBManager.Query(sQuery, out m_ID);
                }
                else
                {
                    //update
                    sQuery = @"UPDATE tblSetting SET CustomerID=" + m_CustomerID +
                            ",FirstTime=" + Convert.ToInt32(m_bFirstTime) +
                            ",InstallDate=" + m_InstallDate +
                            ",DatabaseDate=" + m_DatabaseDate +
                            ",IsActivated=" + Convert.ToInt32(m_IsActivated) +
                            ",ActivateDate=" + m_ActivateDate +
                            ",RemainingDays=" + m_RemainingDays +
                            ",LicenseDays=" + m_LicenseDays +
                            ",CheckAppUpdate=" + Convert.ToInt32(m_CheckAppUpdate) +
                            ",IsNotifyDbOutOfDate=" + Convert.ToInt32(m_IsNotifyDbOutOfDate) +
                            ",NotifyDbOutOfDateDurataion=" + m_NotifyDbOutOfDateDurataion +
                            ",IsProxySettingRequired=" + Convert.ToInt32(m_IsProxySettingRequired) +
                            ",ProxyServer='" + SqlText(m_ProxyServer) + "'" +
                            ",ProxyPort=" + m_ProxyPort +
                            ",ProxyUserName='" + SqlText(m_ProxyUserName) + "'" +
                            ",ProxyPassword='" + SqlText(m_ProxyPassword) + "'" +
                            ",IsAuthenticated=" + Convert.ToInt32(m_IsAuthenticated) +
                            ",IsStartAtStartup=" + Convert.ToInt32(m_IsStartAtStartup) +
                            ",IsAllowHistoryStaticalData=" + Convert.ToInt32(m_IsAllowHistoryStaticalData) +
                            ",IsEnableHistoryExportLog=" + Convert.ToInt32(m_IsEnableHistoryExportLog) +
                            ",HistoryExportLogPath='" + SqlText(m_HistoryExportLogPath) + "'" +
                            ",ProductKey='" + SqlText(m_ProductKey) + "'" +
                            ",DBVerion=" + m_DBVerion +
                            ",IsRealTimeProtection=" + Convert.ToInt32(m_IsRealTimeProtection) +
                            ",IsAutoUpdate=" + Convert.ToInt32(m_IsAutoUpdate) +
                            ",IsAutoSilentMode=" + Convert.ToInt32(m_IsAutoSilentMode) +
                            ",LastScanType='" + SqlText(m_LastScanType) + "'" +
                            ",LastScanDateTime='" + SqlText(m_LastScanDateTime) + "'" +
                            ",TollFreeNo='" + SqlText(m_TollFreeNo) + "'" +
                            ",NewsTitleContent='" + SqlText(m_NewsTitleContent) + "'" +
                            ",IsEnableNotifications=" + Convert.ToInt32(m_IsEnableNotifications) +
                            ",NotificationDuration=" + Convert.ToInt32(m_NotificationDuration) +
                            ",IsAutoQuarantine=" + Convert.ToInt32(m_IsAutoQuarantine) +
                            ",CustomerName='" + SqlText(m_CustomerName) + "'" +
                            ",LicenseValidDate=" + m_LicenseValidDate +
                            ",CustEmailID='" + SqlText(m_CustEmailID) + "'" +
                            ",RTS_ScanFiles=" + m_RTS_ScanFiles +
                            ",USBScanOption=" + m_USBScanOption +
                            ",IsCheckSpecificThreats=" + Convert.ToInt32(m_IsCheckSpecificThreats) +
                            ",RTS_TurnOffSpell=" + m_RTS_TurnOffSpell +
                            ",RTS_StopRequestOnTime=" + m_RTS_StopRequestOnTime +
                            ",News_SourceUrl='" + SqlText(m_News_SourceUrl) + "'" +
                            ",IsContextMenuOn=" + Convert.ToInt32(m_IsContextMenuOn) +
                            ",QuarantinedDeleteInDays=" + Convert.ToInt32(m_QuarantinedDeleteInDays) +
                            ",ActionOnVirus=" + Convert.ToInt32(m_ActionOnVirus) +
                            ",IsEnableAutoRoguewareScan=" + Convert.ToInt32(m_IsEnableAutoRoguewareScan) +
                            ",IsEnableUSBScan=" + Convert.ToInt32(m_IsEnableUSBScan) +
                            ",IsEnableUSBAccess=" + Convert.ToInt32(m_IsEnableUSBAccess) +
                            ",DBUpdatesActions=" + Convert.ToInt32(m_DBUpdatesActions) +
                            ",IsEnableScanNotifications=" + Convert.ToInt32(m_IsEnableScanNotifications) +
                            ",IsEnableQuarantineDelete=" + Convert.ToInt32(m_IsEnableQuarantineDelete) +
                            ",UserScanPath='" + SqlText(m_UserScanPath) + "'" +
                            ",EmailAddress='" + SqlText(m_EmailAddress) + "'";
                    // The statement has no WHERE clause, so it sets these values on every row in
                    // tblSetting; with the single row GetSettings reads, it rewrites that row. The
                    // column names and conversions must stay in step with the INSERT above and
                    // with the reads in GetSettings.
                    this.oDBManager.Query(sQuery);
                }

                // Reached only when the query call returned normally. The number of rows changed
                // is not checked, so an update that touches no row still counts as success.
                bSuccess = true;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged and nothing is rethrown. Callers see the
                // failure only as the false return value.
                cErrorLog.WriteLog("cSetting", "Save", ex.Message);
            }

            return bSuccess;
        }

        /// <summary>
        /// This method is used to get setting by current instance of the cSetting object. 
        /// </summary>
        public void GetSettings()
        {
            // Declared outside the try so the finally block can clear it whether the select
            // succeeded or threw.
            DataTable DT = null;
            try
            {
                // Selects all rows but uses only the first. The query has no ORDER BY, so which
                // row comes first is up to the database when there is more than one.
                DT = oDBManager.Select("SELECT * FROM tblSetting");
                if (DT != null && DT.Rows.Count > 0)
                {
                    // ID is copied after only a null check, while every other column also checks
                    // for DBNull; a NULL cell leaves its field as it was, keeping the initial
                    // value or one from an earlier load. Integer columns are unboxed with (long),
                    // which works only when the cell holds a boxed Int64. Any other boxed type
                    // throws InvalidCastException, which the catch logs: fields copied before that
                    // point keep their new values and later ones stay unchanged.
                    if (DT.Rows[0]["ID"] != null)
                    {
                        m_ID = (long)DT.Rows[0]["ID"];
                    }

                    if (DT.Rows[0]["CustomerID"] != null && DT.Rows[0]["CustomerID"].GetType() != typeof(DBNull))
                    {
                        m_CustomerID = (long)DT.Rows[0]["CustomerID"];
                    }
                    if (DT.Rows[0]["FirstTime"] != null && DT.Rows[0]["FirstTime"].GetType() != typeof(DBNull))
                    {
                        // Convert.ToBoolean maps zero to false and any other number to true, so a
                        // stored 1 or 2 both read as true, and Save then writes back 1.
                        m_bFirstTime = Convert.ToBoolean(DT.Rows[0]["FirstTime"]);
                    }
                    if (DT.Rows[0]["InstallDate"] != null && DT.Rows[0]["InstallDate"].GetType() != typeof(DBNull))
                    {
                        m_InstallDate = (long)DT.Rows[0]["InstallDate"];
                    }
                    if (DT.Rows[0]["DatabaseDate"] != null && DT.Rows[0]["DatabaseDate"].GetType() != typeof(DBNull))
                    {
                        m_DatabaseDate = (long)DT.Rows[0]["DatabaseDate"];
                    }
                    if (DT.Rows[0]["IsActivated"] != null && DT.Rows[0]["IsActivated"].GetType() != typeof(DBNull))
                    {
                        m_IsActivated = Convert.ToBoolean(DT.Rows[0]["IsActivated"]);
                    }
                    if (DT.Rows[0]["ActivateDate"] != null && DT.Rows[0]["ActivateDate"].GetType() != typeof(DBNull))
                    {
                        m_ActivateDate = (long)DT.Rows[0]["ActivateDate"];
                    }
                    if (DT.Rows[0]["RemainingDays"] != null && DT.Rows[0]["RemainingDays"].GetType() != typeof(DBNull))
                    {
                        m_RemainingDays = (long)DT.Rows[0]["RemainingDays"];
                    }
                    if (DT.Rows[0]["LicenseDays"] != null && DT.Rows[0]["LicenseDays"].GetType() != typeof(DBNull))
                    {
                        m_LicenseDays = (long)DT.Rows[0]["LicenseDays"];
                    }
                    if (DT.Rows[0]["CheckAppUpdate"] != null && DT.Rows[0]["CheckAppUpdate"].GetType() != typeof(DBNull))
                    {
                        m_CheckAppUpdate = Convert.ToBoolean(DT.Rows[0]["CheckAppUpdate"]);
                    }
                    if (DT.Rows[0]["IsNotifyDbOutOfDate"] != null && DT.Rows[0]["IsNotifyDbOutOfDate"].GetType() != typeof(DBNull))
                    {
                        m_IsNotifyDbOutOfDate = Convert.ToBoolean(DT.Rows[0]["IsNotifyDbOutOfDate"]);
                    }
                    if (DT.Rows[0]["NotifyDbOutOfDateDurataion"] != null && DT.Rows[0]["NotifyDbOutOfDateDurataion"].GetType() != typeof(DBNull))
                    {
                        m_NotifyDbOutOfDateDurataion = (long)DT.Rows[0]["NotifyDbOutOfDateDurataion"];
                    }
                    if (DT.Rows[0]["IsProxySettingRequired"] != null && DT.Rows[0]["IsProxySettingRequired"].GetType() != typeof(DBNull))
                    {
                        m_IsProxySettingRequired = Convert.ToBoolean(DT.Rows[0]["IsProxySettingRequired"]);
                    }
                    if (DT.Rows[0]["ProxyServer"] != null && DT.Rows[0]["ProxyServer"].GetType() != typeof(DBNull))
                    {
                        // Text columns go through ToString, so a value stored in a non-text form
                        // still comes back as its string representation instead of causing a cast
                        // error.
                        m_ProxyServer = DT.Rows[0]["ProxyServer"].ToString();
                    }
                    if (DT.Rows[0]["ProxyPort"] != null && DT.Rows[0]["ProxyPort"].GetType() != typeof(DBNull))
                    {
                        m_ProxyPort = (long)DT.Rows[0]["ProxyPort"];
                    }
                    if (DT.Rows[0]["ProxyUserName"] != null && DT.Rows[0]["ProxyUserName"].GetType() != typeof(DBNull))
                    {
                        m_ProxyUserName = DT.Rows[0]["ProxyUserName"].ToString();
                    }
                    if (DT.Rows[0]["ProxyPassword"] != null && DT.Rows[0]["ProxyPassword"].GetType() != typeof(DBNull))
                    {
                        m_ProxyPassword = DT.Rows[0]["ProxyPassword"].ToString();
                    }
                    if (DT.Rows[0]["IsAuthenticated"] != null && DT.Rows[0]["IsAuthenticated"].GetType() != typeof(DBNull))
                    {
                        m_IsAuthenticated = Convert.ToBoolean(DT.Rows[0]["IsAuthenticated"]);
                    }
                    if (DT.Rows[0]["IsStartAtStartup"] != null && DT.Rows[0]["IsStartAtStartup"].GetType() != typeof(DBNull))
                    {
                        m_IsStartAtStartup = Convert.ToBoolean(DT.Rows[0]["IsStartAtStartup"]);
                    }
                    if (DT.Rows[0]["IsAllowHistoryStaticalData"] != null && DT.Rows[0]["IsAllowHistoryStaticalData"].GetType() != typeof(DBNull))
                    {
                        m_IsAllowHistoryStaticalData = Convert.ToBoolean(DT.Rows[0]["IsAllowHistoryStaticalData"]);
                    }
                    if (DT.Rows[0]["IsEnableHistoryExportLog"] != null && DT.Rows[0]["IsEnableHistoryExportLog"].GetType() != typeof(DBNull))
                    {
                        m_IsEnableHistoryExportLog = Convert.ToBoolean(DT.Rows[0]["IsEnableHistoryExportLog"]);
                    }
                    if (DT.Rows[0]["HistoryExportLogPath"] != null && DT.Rows[0]["HistoryExportLogPath"].GetType() != typeof(DBNull))
                    {
                        m_HistoryExportLogPath = DT.Rows[0]["HistoryExportLogPath"].ToString();
                    }
                    if (DT.Rows[0]["ProductKey"] != null && DT.Rows[0]["ProductKey"].GetType() != typeof(DBNull))
                    {
                        m_ProductKey = DT.Rows[0]["ProductKey"].ToString();
                    }
                    if (DT.Rows[0]["DBVerion"] != null && DT.Rows[0]["DBVerion"].GetType() != typeof(DBNull))
                    {
                        // Loaded as long; reading it through the DBVerion property narrows it to
                        // int.
                        this.m_DBVerion = ((long)DT.Rows[0]["DBVerion"]);
                    }
                    if (DT.Rows[0]["IsRealTimeProtection"] != null && DT.Rows[0]["IsRealTimeProtection"].GetType() != typeof(DBNull))
                    {
                        m_IsRealTimeProtection = Convert.ToBoolean(DT.Rows[0]["IsRealTimeProtection"]);
                    }
                    if (DT.Rows[0]["IsAutoUpdate"] != null && DT.Rows[0]["IsAutoUpdate"].GetType() != typeof(DBNull))
                    {
                        m_IsAutoUpdate = Convert.ToBoolean(DT.Rows[0]["IsAutoUpdate"]);
                    }
                    if (DT.Rows[0]["IsAutoSilentMode"] != null && DT.Rows[0]["IsAutoSilentMode"].GetType() != typeof(DBNull))
                    {
                        m_IsAutoSilentMode = Convert.ToBoolean(DT.Rows[0]["IsAutoSilentMode"]);
                    }
                    if (DT.Rows[0]["LastScanType"] != null && DT.Rows[0]["LastScanType"].GetType() != typeof(DBNull))
                    {
                        m_LastScanType = DT.Rows[0]["LastScanType"].ToString();
                    }
                    if (DT.Rows[0]["LastScanDateTime"] != null && DT.Rows[0]["LastScanDateTime"].GetType() != typeof(DBNull))
                    {
                        m_LastScanDateTime = DT.Rows[0]["LastScanDateTime"].ToString();
                    }
                    if (DT.Rows[0]["TollFreeNo"] != null && DT.Rows[0]["TollFreeNo"].GetType() != typeof(DBNull))
                    {
                        m_TollFreeNo = DT.Rows[0]["TollFreeNo"].ToString();
                    }

                    if (DT.Rows[0]["NewsTitleContent"] != null && DT.Rows[0]["NewsTitleContent"].GetType() != typeof(DBNull))
                    {
                        m_NewsTitleContent = DT.Rows[0]["NewsTitleContent"].ToString();
                    }
                    if (DT.Rows[0]["IsEnableNotifications"] != null && DT.Rows[0]["IsEnableNotifications"].GetType() != typeof(DBNull))
                    {
                        m_IsEnableNotifications = Convert.ToBoolean(DT.Rows[0]["IsEnableNotifications"]);
                    }
                    if (DT.Rows[0]["NotificationDuration"] != null && DT.Rows[0]["NotificationDuration"].GetType() != typeof(DBNull))
                    {
                        m_NotificationDuration = (long)DT.Rows[0]["NotificationDuration"];
                    }

                    if (DT.Rows[0]["IsAutoQuarantine"] != null && DT.Rows[0]["IsAutoQuarantine"].GetType() != typeof(DBNull))
                    {
                        m_IsAutoQuarantine = Convert.ToBoolean(DT.Rows[0]["IsAutoQuarantine"]);
                    }
                    if (DT.Rows[0]["CustomerName"] != null && DT.Rows[0]["CustomerName"].GetType() != typeof(DBNull))
                    {
                        m_CustomerName = DT.Rows[0]["CustomerName"].ToString();
                    }
                    if (DT.Rows[0]["LicenseValidDate"] != null && DT.Rows[0]["LicenseValidDate"].GetType() != typeof(DBNull))
                    {
                        m_LicenseValidDate = (long)DT.Rows[0]["LicenseValidDate"];
                    }
                    if (DT.Rows[0]["CustEmailID"] != null && DT.Rows[0]["CustEmailID"].GetType() != typeof(DBNull))
                    {
                        m_CustEmailID = DT.Rows[0]["CustEmailID"].ToString();
                    }

                    if (DT.Rows[0]["RTS_ScanFiles"] != null && DT.Rows[0]["RTS_ScanFiles"].GetType() != typeof(DBNull))
                    {
                        m_RTS_ScanFiles = (long)DT.Rows[0]["RTS_ScanFiles"];
                    }

                    if (DT.Rows[0]["USBScanOption"] != null && DT.Rows[0]["USBScanOption"].GetType() != typeof(DBNull))
                    {
                        m_USBScanOption = (long)DT.Rows[0]["USBScanOption"];
                    }

                    if (DT.Rows[0]["IsCheckSpecificThreats"] != null && DT.Rows[0]["IsCheckSpecificThreats"].GetType() != typeof(DBNull))
                    {
                        m_IsCheckSpecificThreats = Convert.ToBoolean(DT.Rows[0]["IsCheckSpecificThreats"]);
                    }

                    if (DT.Rows[0]["RTS_TurnOffSpell"] != null && DT.Rows[0]["RTS_TurnOffSpell"].GetType() != typeof(DBNull))
                    {
                        m_RTS_TurnOffSpell = (long)DT.Rows[0]["RTS_TurnOffSpell"];
                    }

                    if (DT.Rows[0]["RTS_StopRequestOnTime"] != null && DT.Rows[0]["RTS_StopRequestOnTime"].GetType() != typeof(DBNull))
                    {
                        m_RTS_StopRequestOnTime = (long)DT.Rows[0]["RTS_StopRequestOnTime"];
                    }

                    if (DT.Rows[0]["News_SourceUrl"] != null && DT.Rows[0]["News_SourceUrl"].GetType() != typeof(DBNull))
                    {
                        m_News_SourceUrl = DT.Rows[0]["News_SourceUrl"].ToString();
                    }

                    if (DT.Rows[0]["IsContextMenuOn"] != null && DT.Rows[0]["IsContextMenuOn"].GetType() != typeof(DBNull))
                    {
                        m_IsContextMenuOn = Convert.ToBoolean(DT.Rows[0]["IsContextMenuOn"]);
                    }

                    if (DT.Rows[0]["QuarantinedDeleteInDays"] != null && DT.Rows[0]["QuarantinedDeleteInDays"].GetType() != typeof(DBNull))
                    {
                        m_QuarantinedDeleteInDays = (long)DT.Rows[0]["QuarantinedDeleteInDays"];
                    }

                    if (DT.Rows[0]["ActionOnVirus"] != null && DT.Rows[0]["ActionOnVirus"].GetType() != typeof(DBNull))
                    {
                        m_ActionOnVirus = (long)DT.Rows[0]["ActionOnVirus"];
                    }

                    if (DT.Rows[0]["IsEnableAutoRoguewareScan"] != null && DT.Rows[0]["IsEnableAutoRoguewareScan"].GetType() != typeof(DBNull))
                    {
                        m_IsEnableAutoRoguewareScan = Convert.ToBoolean(DT.Rows[0]["IsEnableAutoRoguewareScan"]);
                    }
                    if (DT.Rows[0]["IsEnableUSBScan"] != null && DT.Rows[0]["IsEnableUSBScan"].GetType() != typeof(DBNull))
                    {
                        m_IsEnableUSBScan = Convert.ToBoolean(DT.Rows[0]["IsEnableUSBScan"]);
                    }
                    if (DT.Rows[0]["IsEnableUSBAccess"] != null && DT.Rows[0]["IsEnableUSBAccess"].GetType() != typeof(DBNull))
                    {
                        m_IsEnableUSBAccess = Convert.ToBoolean(DT.Rows[0]["IsEnableUSBAccess"]);
                    }

                    if (DT.Rows[0]["DBUpdatesActions"] != null && DT.Rows[0]["DBUpdatesActions"].GetType() != typeof(DBNull))
                    {
                        m_DBUpdatesActions = (long)DT.Rows[0]["DBUpdatesActions"];
                    }

                    if (DT.Rows[0]["IsEnableScanNotifications"] != null && DT.Rows[0]["IsEnableScanNotifications"].GetType() != typeof(DBNull))
                    {
                        m_IsEnableScanNotifications = Convert.ToBoolean(DT.Rows[0]["IsEnableScanNotifications"]);
                    }

                    if (DT.Rows[0]["IsEnableQuarantineDelete"] != null && DT.Rows[0]["IsEnableQuarantineDelete"].GetType() != typeof(DBNull))
                    {
                        m_IsEnableQuarantineDelete = Convert.ToBoolean(DT.Rows[0]["IsEnableQuarantineDelete"]);
                    }
                    if (DT.Rows[0]["UserScanPath"] != null && DT.Rows[0]["UserScanPath"].GetType() != typeof(DBNull))
                    {
                        m_UserScanPath = DT.Rows[0]["UserScanPath"].ToString();
                    }

                    if (DT.Rows[0]["EmailAddress"] != null && DT.Rows[0]["EmailAddress"].GetType() != typeof(DBNull))
                    {
                        this.m_EmailAddress = DT.Rows[0]["EmailAddress"].ToString();
                    }
                }
                else
                {
                    //only first time
                    m_bFirstTime = true;
                }
            }
            catch (Exception ex)
            {
                // A failure part way through is only logged. Fields assigned before it keep their
                // new values with no rollback, and m_bFirstTime is not set on this path.
                cErrorLog.WriteLog("cSetting", "GetSettings", ex.Message);
            }
            finally
            {
                if (DT != null)
                {
                    // Clearing removes the rows from the table object before the reference is
                    // dropped; the DataTable itself is not disposed here.
                    DT.Clear();
                    DT = null;
                }
            }
        }

        /// <summary>
        /// This method is used to release resources claimed by cSetting class.
        /// </summary>
        public void Dispose()
        {
            // Only clears the reference to the database manager; no method is called on it first.
            // After Dispose, Save and GetSettings call through a null manager. The
            // NullReferenceException this throws is caught and logged, so Save returns false and
            // GetSettings leaves every field unchanged.
            if (oDBManager != null)
            {
                oDBManager = null;
            }
        }

        #endregion
    }
}
