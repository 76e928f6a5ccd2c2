-- The hymnal module template (hymnal.mdb, embedded in lanrotor as LANROTOR.Resources.hymnal.mdb): the
-- tables of a hymnal, empty, each with its record's schema. Module.CreateModule copies it out for a new
-- hymnal; user.sql and the seeded hymnals under Hymnals/ start from it (sqlite3 .read, run in data/).
-- Types as in user.sql.

CREATE TABLE [Properties] ([name] VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, [value] IMAGE);
INSERT INTO [Properties] ([name], [value]) VALUES ('Version', CAST('1.7' AS BLOB));

CREATE TABLE [Tunes] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150), [alternate] VARCHAR(150), [meter] VARCHAR(50), [authors] IMAGE, [copyrights] IMAGE);

CREATE TABLE [Liturgies] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150), [category] VARCHAR(100), [elements] IMAGE);

CREATE TABLE [Rites] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150), [category] VARCHAR(100), [elements] IMAGE);

CREATE TABLE [Elements] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150), [category] VARCHAR(100), [liturgyID] UNIQUEIDENTIFIER, [roleID] UNIQUEIDENTIFIER, [scripture] TEXT,
	[tuneID] UNIQUEIDENTIFIER, [key] VARCHAR(6), [authors] IMAGE, [copyrights] IMAGE, [midi] IMAGE, [text] IMAGE, [melody] IMAGE, [setting] IMAGE);

CREATE TABLE [Hymns] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150), [category] VARCHAR(100), [topics] IMAGE, [scripture] TEXT, [roleID] UNIQUEIDENTIFIER,
	[tuneID] UNIQUEIDENTIFIER, [key] VARCHAR(6), [number] VARCHAR(50), [canReorderStanzas] BIT, [authors] IMAGE, [copyrights] IMAGE,
	[midi] IMAGE, [melodySlices] IMAGE, [settingSlices] IMAGE, [textLocked] BIT, [melodyLocked] BIT,
	[textInHymnLicense] BIT, [melodyInHymnLicense] BIT, [setting1InHymnLicense] BIT);

CREATE TABLE [Stanzas] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [hymnID] UNIQUEIDENTIFIER, [number] VARCHAR(50), [language] VARCHAR(50), [scripture] TEXT, [isSelectedDefault] BIT,
	[authors] IMAGE, [isRefrain] BIT, [isDoxological] BIT, [name] VARCHAR(150), [text] IMAGE);

CREATE TABLE [CopyrightHolders] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150), [contacts] IMAGE);

CREATE TABLE [Collects] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150), [topic] VARCHAR(100), [textShort] IMAGE, [textLong] IMAGE);

CREATE TABLE [PsalmTones] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150), [image] IMAGE);
