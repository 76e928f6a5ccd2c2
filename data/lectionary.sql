-- The lectionary module template (lectionary.mdb, embedded in lanrotor as LANROTOR.Resources.lectionary.mdb):
-- the tables of a lectionary, empty, each with its record's schema. Module.CreateModule copies it out for a
-- new lectionary; the seeded lectionaries under Lectionaries/ start from it. Types as in user.sql.

CREATE TABLE [Properties] ([name] VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, [value] IMAGE);
INSERT INTO [Properties] ([name], [value]) VALUES ('Version', CAST('1.7' AS BLOB));

CREATE TABLE [Propers] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [modified2] BINARY(8), [holidayID] UNIQUEIDENTIFIER, [year] INT, [values2] IMAGE);

CREATE TABLE [Holidays] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150), [fullName] VARCHAR(255), [type] INT, [color] VARCHAR(50), [date] VARCHAR(50), [season] VARCHAR(50),
	[liturgyHymnalName] VARCHAR(255), [liturgyID] UNIQUEIDENTIFIER);

CREATE TABLE [Suggestions] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [holidayID] UNIQUEIDENTIFIER, [hymnID] UNIQUEIDENTIFIER, [year] INT, [type] INT);
