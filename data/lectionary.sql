-- The lectionary module template (lectionary.mdb, embedded in lanrotor as LANROTOR.Resources.lectionary.mdb):
-- the tables of a lectionary, empty. Module.CreateModule copies it out for a new lectionary. Types as in
-- user.sql; Propers has its record's schema (ProperRecord), Holidays and Suggestions the columns the code
-- names so far (a recordset adds the columns of its record's schema when it opens).

CREATE TABLE [Properties] ([name] VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, [value] IMAGE);
INSERT INTO [Properties] ([name], [value]) VALUES ('Version', CAST('1.7' AS BLOB));

CREATE TABLE [Propers] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [modified2] BINARY(8), [holidayID] UNIQUEIDENTIFIER, [year] INT, [values2] IMAGE);

CREATE TABLE [Holidays] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150));

CREATE TABLE [Suggestions] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [hymnID] UNIQUEIDENTIFIER, [year] INT);
