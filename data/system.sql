-- The system module (system.mdb; the installer, start.sh, copies it into the data folder): the program's
-- own module, which holds the roles of a service's elements (SystemModule.Roles), with its record's
-- schema. Types as in user.sql.

CREATE TABLE [Properties] ([name] VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, [value] IMAGE);
INSERT INTO [Properties] ([name], [value]) VALUES ('Version', CAST('1.7' AS BLOB));

CREATE TABLE [Roles] ([id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, [created2] BINARY(8), [createdBy] VARCHAR(50), [modified2] BINARY(8), [modifiedBy] VARCHAR(50),
	[order] INT, [name] VARCHAR(150), [replaceable] BIT, [canSubstituteHymn] BIT, [rewriteable] BIT, [contentSource] INT, [commentsType] INT,
	[lectionaryField] VARCHAR(50), [hideFromUser] BIT, [standardValues] IMAGE);

-- The roles an element of a service can play. contentSource: 0 static text, 1 hymn, 2 text the user
-- writes, 3 what the lectionary supplies (lectionaryField names the proper), 4 none, 5 collect;
-- commentsType (the subcaption): 0 none, 1 content, 4 custom. standardValues is left empty: the static
-- texts are the elements of a hymnal's liturgies and rites.
INSERT INTO [Roles] ([id], [order], [name], [replaceable], [canSubstituteHymn], [rewriteable], [contentSource], [commentsType], [lectionaryField], [hideFromUser]) VALUES
	('56101bed-af7c-527a-b7d1-690494275a77', 1, 'Hymn', 1, 0, 0, 1, 1, '', 0),
	('d26a358f-8382-5b4d-87e8-f52f4a73680b', 2, 'Liturgical Text', 1, 1, 1, 0, 0, '', 0),
	('34570102-6db1-5d7a-a488-4cdb0f5e0010', 3, 'Reading', 0, 0, 0, 3, 1, 'Gospel', 0),
	('42af537d-ade4-5b4b-bb96-f731d58cd8e3', 4, 'Psalm', 0, 1, 0, 3, 1, 'Psalm', 0),
	('03e0f93f-6c42-5038-a40a-dd0d4570dd8e', 5, 'Collect', 0, 0, 0, 5, 0, 'Collect', 0),
	('e221b66b-c63f-5078-83a3-8957fa22b0ac', 6, 'Prayer', 1, 0, 1, 2, 0, '', 0),
	('51409ef6-261a-50c6-a0a6-955860e4d429', 7, 'Sermon', 0, 0, 0, 4, 4, '', 0);
