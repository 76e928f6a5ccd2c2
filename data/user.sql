-- The user database template (user.mdb): the tables the code reads from user.mdb. The build makes it
-- with sqlite3 (Directory.Build.targets). Types: INT, REAL (float), DOUBLE, BIT, UNIQUEIDENTIFIER
-- (GUIDs stored as text), VARCHAR(n)/TEXT, BINARY(8)/IMAGE; the columns of a record's schema in its order.
-- Tables whose record class is not written yet hold the columns the code names so far.

CREATE TABLE [Properties] ([name] VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, [value] IMAGE);
INSERT INTO [Properties] ([name], [value]) VALUES ('Version', CAST('1.7' AS BLOB));

CREATE TABLE [Elements] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150), [category] VARCHAR(100), [liturgyID] UNIQUEIDENTIFIER, [roleID] UNIQUEIDENTIFIER, [scripture] TEXT,
	[tuneID] UNIQUEIDENTIFIER, [key] VARCHAR(6), [authors] IMAGE, [copyrights] IMAGE, [midi] IMAGE, [text] IMAGE, [melody] IMAGE, [setting] IMAGE);

CREATE TABLE [Hymns] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150), [category] VARCHAR(100), [topics] IMAGE, [scripture] TEXT, [roleID] UNIQUEIDENTIFIER,
	[tuneID] UNIQUEIDENTIFIER, [key] VARCHAR(6), [number] VARCHAR(50), [canReorderStanzas] BIT);

CREATE TABLE [Stanzas] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [hymnID] UNIQUEIDENTIFIER, [number] VARCHAR(50), [language] VARCHAR(50), [scripture] TEXT, [isSelectedDefault] BIT,
	[authors] IMAGE, [isRefrain] BIT);

CREATE TABLE [CopyrightHolders] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150), [contacts] IMAGE);

CREATE TABLE [PsalmTones] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150), [image] IMAGE);

CREATE TABLE [Tunes] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150));

CREATE TABLE [Liturgies] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150));

CREATE TABLE [Rites] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150));

CREATE TABLE [Collects] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150));

CREATE TABLE [Stylesheets] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[name] VARCHAR(150), [readonly] BIT, [scriptureInColumns] BIT, [hymnsInColumns] BIT, [styles] IMAGE, [columnGutter] REAL,
	[linesAfterCaption] INT, [linesAfterContent] INT, [noTables] BIT);

CREATE TABLE [SlideTemplates] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150));

CREATE TABLE [Comments] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[text] IMAGE);

CREATE TABLE [Locations] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[name] VARCHAR(150), [lectionaryName] VARCHAR(255), [attendanceBracket] INT,
	[weeklyTimes] IMAGE, [weeklyLiturgyHymnalName] VARCHAR(255), [weeklyLiturgyID] UNIQUEIDENTIFIER,
	[advent] BIT, [adventDay] INT, [adventTimes] IMAGE, [adventLiturgyHymnalName] VARCHAR(255), [adventLiturgyID] UNIQUEIDENTIFIER,
	[lent] BIT, [lentDay] INT, [lentTimes] IMAGE, [lentLiturgyHymnalName] VARCHAR(255), [lentLiturgyID] UNIQUEIDENTIFIER,
	[textMusicHymns] INT, [textMusicLiturgy] INT, [stylesheetID] UNIQUEIDENTIFIER, [masterSlideTemplateID] UNIQUEIDENTIFIER,
	[paperWidth] DOUBLE, [paperHeight] DOUBLE, [folded] BIT, [marginLeft] DOUBLE, [marginTop] DOUBLE, [marginRight] DOUBLE, [marginBottom] DOUBLE,
	[slideWidth] DOUBLE, [slideHeight] DOUBLE);

CREATE TABLE [Services] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[name] VARCHAR(150), [date] DATETIME, [uncheckedTimes] IMAGE, [times] IMAGE, [holidayID] UNIQUEIDENTIFIER, [locationID] UNIQUEIDENTIFIER, [reported] BIT);

CREATE TABLE [ReportQueue] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT);
