using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using DBManager;
using Xunit;

namespace Tests
{
    public class DBManagerTests : TestFolder
    {
        [Fact]
        public void NewDatabaseGetsTheSchemaAndAFailedBatchLeavesNoRow()
        {
            cDBManager oDb = new cDBManager("CT.db");
            Assert.True(File.Exists(Path.Combine(sFolder, "CT.db")));
            Assert.Equal(0L, oDb.Select("SELECT versionnumber FROM tblVersion").Rows[0][0]);

            long nID;
            oDb.Query("INSERT INTO tblManualExclusions(Location, Category) VALUES('a','File')", out nID);
            Assert.Equal(1L, nID);
            Assert.ThrowsAny<Exception>(() => oDb.Query(new List<string> { "INSERT INTO tblManualExclusions(Location) VALUES('b')", "INSERT INTO tblNoSuchTable VALUES(1)" }));
            Assert.Single(oDb.Select("SELECT * FROM tblManualExclusions").Rows);
            Assert.ThrowsAny<Exception>(() => oDb.Select("SELECT * FROM tblNoSuchTable"));
        }

        [Fact]
        public void RegistrationUserPathAndUpgradeSettingsAreSavedAndReadBack()
        {
            cCustUpdate oCustomer = new cCustUpdate(sFolder);
            Assert.False(oCustomer.CheckIsRegistered());
            oCustomer.CustName = "O'Neil";
            Assert.True(oCustomer.Save());
            long nID = (long)oCustomer.GetList().Rows[0]["ID"];
            oCustomer.CustName = "Ann";
            Assert.True(oCustomer.Update(nID));
            Assert.Equal("Ann", oCustomer.GetList().Rows[0]["CustName"]);
            Assert.True(oCustomer.Delete(nID));
            Assert.False(oCustomer.CheckIsRegistered());

            cUserScan oUserScan = new cUserScan();
            oUserScan.UserPath = "/home/user";
            Assert.True(oUserScan.Save());
            cUserScan oUserRead = new cUserScan();
            oUserRead.GetUserPath();
            Assert.Equal("/home/user", oUserRead.UserPath);

            cAppUpgrade oUpgrade = new cAppUpgrade(sFolder);
            oUpgrade.LicenseDays = 45;
            Assert.True(oUpgrade.Save());
            cAppUpgrade oUpgradeRead = new cAppUpgrade(sFolder);
            oUpgradeRead.GetSettings();
            Assert.Equal(45, oUpgradeRead.LicenseDays);
            Assert.False(oUpgradeRead.IsActivated);
            cSetting oSetting = new cSetting();
            oSetting.GetSettings();
            Assert.Equal(45, oSetting.LicenseDays);
        }

        [Fact]
        public void SettingsAreSavedReadBackAndUpdated()
        {
            cSetting oSetting = new cSetting();
            oSetting.ActionOnVirus = 1;
            oSetting.RemainingDays = 12;
            oSetting.IsEnableUSBScan = false;
            Assert.True(oSetting.Save());

            cSetting oRead = new cSetting();
            oRead.GetSettings();
            Assert.Equal(1, oRead.ActionOnVirus);
            Assert.Equal(12, oRead.RemainingDays);
            Assert.False(oRead.IsEnableUSBScan);

            oRead.RemainingDays = 3;
            Assert.True(oRead.Save());
            cSetting oAgain = new cSetting();
            oAgain.GetSettings();
            Assert.Equal(3, oAgain.RemainingDays);
            Assert.Single(new cDBManager("CT.db").Select("SELECT * FROM tblSetting").Rows);
        }

        [Fact]
        public void QuarantineItemsAreListedAndDeleted()
        {
            cQuarantineItems oItem = new cQuarantineItems { FileName = "a.exe", VirusName = "It's.Bad", FileSrcPath = "/x/a.exe", DateAdded = "2026-12-01" };
            Assert.True(oItem.Save());
            DataTable dt = oItem.GetQuarantinedItems();
            Assert.Equal("It's.Bad", dt.Rows[0]["VirusName"]);
            Assert.Single(oItem.GetQuarantinedItems(new DateTime(2026, 12, 11), 10).Rows);
            Assert.Empty(oItem.GetQuarantinedItems(new DateTime(2026, 12, 5), 10).Rows);

            oItem.ID = Convert.ToInt32(dt.Rows[0]["ID"]);
            Assert.True(oItem.Delete());
            Assert.Equal(0, oItem.GetCounts());
        }

        [Fact]
        public void ScanHistoryAndSchedulesAreSavedListedAndDeleted()
        {
            cScanHistory oHistory = new cScanHistory { ScanType = "QuickScan", FileName = "log.txt", ScanDate = new DateTime(2026, 12, 1) };
            Assert.True(oHistory.Save());
            DataTable dt = oHistory.GetList();
            Assert.Equal("QuickScan", dt.Rows[0]["ScanType"]);
            Assert.True(oHistory.DeleteCurrent(Convert.ToInt64(dt.Rows[0]["ScanHistoryID"])));
            Assert.Equal(0, oHistory.GetCountHistory());

            cSchedule oSchedule = new cSchedule { ScheduleName = "Night", ScanType = "FullScan", StartDate = new DateTime(2026, 12, 1) };
            Assert.True(oSchedule.Save());
            Assert.Equal(1, oSchedule.GetCountSchedule("Night"));
            Assert.True(oSchedule.Delete());
            Assert.Empty(oSchedule.GetList().Rows);
        }

        [Fact]
        public void TwoSavedRowsAreEachReadBackByTheirID()
        {
            cBrowserCleanStatus oStatus = new cBrowserCleanStatus();
            Assert.True(oStatus.Save());
            Assert.True(oStatus.Save());
            oStatus.ID = 2;
            oStatus.cookiesIntExpl = 1;
            Assert.True(oStatus.Update());
            for (int nID = 1; nID <= 2; nID++)
            {
                cBrowserCleanStatus oRead = new cBrowserCleanStatus { ID = nID };
                oRead.getBrowserCheckedStatus();
                Assert.Equal(nID == 1 ? 1 : 0, oRead.intCachefirefox);
                Assert.Equal(nID == 1 ? 1 : 0, oRead.recentUrlIntExpl);
                Assert.Equal(1, oRead.cookiesIntExpl);
            }

            for (int i = 0; i < 2; i++)
            {
                Assert.True(new cCleanCategory { CategoryName = "Cat" + i, CleanStatus = i == 0, LastScan = new DateTime(2026, 12, 1 + i) }.Save());
                Assert.True(new cCleanTitles { CleanTitle = "Title" + i, CleanAppID = 7 + i, CheckedStatus = i }.Save());
                Assert.True(new cDistrict { DistrictName = "District" + i, StateID = 3 + i }.Save() > 0);
                Assert.True(new cSchedule { ScheduleName = "Schedule" + i, StartDate = new DateTime(2026, 12, 1 + i) }.Save());
            }
            for (int i = 0; i < 2; i++)
            {
                cCleanCategory oCategory = new cCleanCategory();
                oCategory.GetUrlCategoryName(4 + i);
                Assert.Equal(new object[] { 4L + i, "Cat" + i, i == 0, new DateTime(2026, 12, 1 + i) }, new object[] { oCategory.ID, oCategory.CategoryName, oCategory.CleanStatus, oCategory.LastScan });

                cCleanTitles oTitle = new cCleanTitles();
                oTitle.GetUrlCategory(1 + i);
                Assert.Equal(new object[] { 1L + i, "Title" + i, 7 + i, i }, new object[] { oTitle.ID, oTitle.CleanTitle, oTitle.CleanAppID, oTitle.CheckedStatus });

                cDistrict oDistrict = new cDistrict();
                oDistrict.GetUrlCategory(2 + i);
                Assert.Equal(new object[] { 2L + i, "District" + i, 3L + i }, new object[] { oDistrict.ID, oDistrict.DistrictName, oDistrict.StateID });

                cSchedule oSchedule = new cSchedule();
                oSchedule.GetSchedules(1 + i);
                Assert.Equal(new object[] { 1L + i, "Schedule" + i, new DateTime(2026, 12, 1 + i) }, new object[] { oSchedule.ID, oSchedule.ScheduleName, oSchedule.StartDate });
            }
        }

        [Fact]
        public void SecureDeleteListReplacesTheOldOne()
        {
            cSecureDelete oSecureDelete = new cSecureDelete();
            DataTable dt = new DataTable();
            dt.Columns.Add("SecurePath");
            dt.Columns.Add("FileFolderType");
            dt.Rows.Add("/tmp/o'k", "File");
            Assert.True(oSecureDelete.Save(dt));
            Assert.True(oSecureDelete.Save(dt));
            Assert.Equal("/tmp/o'k", oSecureDelete.GetList().Rows[0]["SecurePath"]);
            Assert.Single(oSecureDelete.GetList().Rows);
        }

        [Fact]
        public void PasswordsAreCheckedWithoutBeingStored()
        {
            cLogin oLogin = new cLogin { UserName = "admin", Password = "s3cret" };
            Assert.True(oLogin.Save());
            Assert.True(new cLogin { Password = "s3cret" }.IsValidated());
            Assert.False(new cLogin { Password = "wrong" }.IsValidated());

            cPC_Settings oPcSettings = new cPC_Settings { PWD = "s3cret", CurrentAgeCategory = "Teen" };
            Assert.True(oPcSettings.Save());
            oPcSettings = new cPC_Settings();
            oPcSettings.GetPC_Settings();
            oPcSettings.CurrentAgeCategory = "Adult";
            Assert.True(oPcSettings.Save());
            Assert.True(oPcSettings.IsValidated("s3cret"));
            Assert.False(oPcSettings.IsValidated("wrong"));

            Assert.DoesNotContain("s3cret", File.ReadAllText(Path.Combine(sFolder, "CT.db")));
        }
    }
}
