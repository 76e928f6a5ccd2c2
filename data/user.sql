-- The user database template (user.mdb): the tables the code reads from user.mdb, empty: the hymnal's
-- (hymnal.sql) and the user's own. The build makes it with sqlite3 (Directory.Build.targets), run in data/.
-- Types: INT, REAL (float), DOUBLE, BIT, UNIQUEIDENTIFIER (GUIDs stored as lower-case text), DATETIME,
-- VARCHAR(n)/TEXT, BINARY(8)/IMAGE; the columns of a record's schema in its order.

.read hymnal.sql

CREATE TABLE [Stylesheets] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[name] VARCHAR(150), [readonly] BIT, [scriptureInColumns] BIT, [hymnsInColumns] BIT, [styles] IMAGE, [columnGutter] REAL,
	[linesAfterCaption] INT, [linesAfterContent] INT, [noTables] BIT);

CREATE TABLE [SlideTemplates] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150), [backgroundColor] INT, [backgroundPath] VARCHAR(255), [backgroundPosition] INT, [backgroundOrigin] INT,
	[showCaption] INT, [horizontalMargin] INT, [verticalMargin] INT, [styles] IMAGE);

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
	[name] VARCHAR(150), [date] DATETIME, [uncheckedTimes] IMAGE, [times] IMAGE, [holidayID] UNIQUEIDENTIFIER, [locationID] UNIQUEIDENTIFIER, [reported] BIT,
	[liturgyHymnalName] VARCHAR(255), [liturgyID] UNIQUEIDENTIFIER, [elements] IMAGE, [author] VARCHAR(150), [coverArt] IMAGE,
	[textMusicHymns] INT, [textMusicLiturgy] INT, [stylesheetID] UNIQUEIDENTIFIER, [masterSlideTemplateID] UNIQUEIDENTIFIER,
	[paperWidth] DOUBLE, [paperHeight] DOUBLE, [folded] BIT, [marginLeft] DOUBLE, [marginTop] DOUBLE, [marginRight] DOUBLE, [marginBottom] DOUBLE,
	[bulletinMusicScale] REAL, [bulletinDontAutoScale] BIT);

CREATE TABLE [ReportQueue] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [hymnalName] VARCHAR(255), [hymnID] UNIQUEIDENTIFIER, [dateUsed] DATETIME, [textMusic] INT, [usedSpanishStanzas] BIT,
	[format] INT, [reported] BIT);
