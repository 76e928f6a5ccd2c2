-- The system module template (system.mdb; the installer, start.sh, copies it into the data folder): the
-- program's own module, which holds the roles of a service's elements (SystemModule.Roles). Types as in
-- user.sql; Roles has the columns the code names so far (the recordset adds the columns of its record's
-- schema when it opens).

CREATE TABLE [Properties] ([name] VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, [value] IMAGE);
INSERT INTO [Properties] ([name], [value]) VALUES ('Version', CAST('1.7' AS BLOB));

CREATE TABLE [Roles] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150));
