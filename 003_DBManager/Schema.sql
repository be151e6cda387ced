CREATE TABLE IF NOT EXISTS tblManualExclusions(
    ID integer primary key autoincrement,
    Location text(254) default '',
    Category text(30) default '');
CREATE TABLE IF NOT EXISTS tblmalwaresig(
    ID integer primary key autoincrement,
    sig text(255) default '',
    nameid integer);
CREATE TABLE IF NOT EXISTS tblmalwarenames(
    nameid integer primary key,
    malwarename text(255) default '');
CREATE TABLE IF NOT EXISTS tblVersion(
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    versionnumber INTEGER NOT NULL);
INSERT INTO tblVersion(versionnumber) SELECT 0 WHERE NOT EXISTS (SELECT 1 FROM tblVersion);
