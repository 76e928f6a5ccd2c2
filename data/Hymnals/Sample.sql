-- A hymnal for trying the program: its order of service (two liturgies and two rites, whose elements
-- use the roles of system.sql and cover each content source), their static texts, four hymns (one under
-- copyright) with their stanzas and tunes, a copyright holder and three collects. The texts are public
-- domain or written for this project. Built into bin/Templates/Hymnals/; start.sh installs it.
-- Stored formats: text and HTML columns are UTF-8 (HTML without images); authors/copyrights, a
-- liturgy's or rite's elements are Script text (a tag a line); topics and scripture a line each.

.read ../hymnal.sql

-- The module's name, its id (the 16 bytes of Guid.ToByteArray) and the abbreviation before hymn numbers.
INSERT INTO [Properties] ([name], [value]) VALUES
	('name', CAST('Sample Hymnal' AS BLOB)),
	('id', X'FA7A71C69018BF578213A3B57ED7F84F'),
	('abbreviation', CAST('SH' AS BLOB));

-- The static texts of the liturgies and rites (ElementPackage "element,<hymnal>,<id>," names them).
INSERT INTO [Elements] ([id], [order], [name], [category], [liturgyID], [roleID], [text]) VALUES
	('f338ed59-4fc2-5ad0-99d3-0b8f66be2cbb', 1, 'Invocation', '', '0948b011-da0c-55fd-8269-6ec8cc358b38', 'd26a358f-8382-5b4d-87e8-f52f4a73680b',
		CAST('<P>In the name of the Father and of the Son and of the Holy Spirit.</P><P><B>Amen.</B></P>' AS BLOB)),
	('5a6ab6fd-532e-595e-9279-204c35ec4b55', 2, 'Confession of Sins', '', '3d1783ab-1e14-5f8c-a247-667c8a4f29b4', 'd26a358f-8382-5b4d-87e8-f52f4a73680b',
		CAST('<P>Let us confess our sins to God.</P><P><B>Gracious God, we come before you with the wrong we have done and the good we have left undone. Look on us with mercy, forgive us for the sake of Jesus Christ, and give us new hearts to follow you. Amen.</B></P>' AS BLOB)),
	('e6b09586-99fe-5a79-bbc4-a9e69a257182', 3, 'Absolution', '', '3d1783ab-1e14-5f8c-a247-667c8a4f29b4', 'd26a358f-8382-5b4d-87e8-f52f4a73680b',
		CAST('<P>God is faithful and just to forgive us our sins. For the sake of Jesus Christ your sins are forgiven; go in peace.</P><P><B>Amen.</B></P>' AS BLOB)),
	('5061adc4-0aa3-58ec-a58a-bbcc459955b4', 4, 'The Lord''s Prayer', '', '902f0b4c-3070-558e-852f-5c2596949ba6', 'd26a358f-8382-5b4d-87e8-f52f4a73680b',
		CAST('<P><B>Our Father, who art in heaven, hallowed be thy name; thy kingdom come; thy will be done on earth as it is in heaven. Give us this day our daily bread; and forgive us our trespasses, as we forgive those who trespass against us; and lead us not into temptation, but deliver us from evil. For thine is the kingdom, and the power, and the glory, for ever and ever. Amen.</B></P>' AS BLOB)),
	('9b0553d3-a5d3-5538-b7a3-9d683c2633ca', 5, 'Benediction', '', '902f0b4c-3070-558e-852f-5c2596949ba6', 'd26a358f-8382-5b4d-87e8-f52f4a73680b',
		CAST('<P>The LORD bless thee, and keep thee: the LORD make his face shine upon thee, and be gracious unto thee: the LORD lift up his countenance upon thee, and give thee peace.</P><P><B>Amen.</B></P>' AS BLOB)),
	('c18c8b18-5a94-545d-b80d-a08de4167ebb', 6, 'Opening Versicle', '', 'ba0ac0b6-e33e-5841-bd79-91bda0385376', 'd26a358f-8382-5b4d-87e8-f52f4a73680b',
		CAST('<P>O Lord, open thou our lips.</P><P><B>And our mouth shall shew forth thy praise.</B></P>' AS BLOB)),
	('2bd8fa4c-66f2-5c65-a3cc-e77a42c0da45', 7, 'Dismissal', '', '902f0b4c-3070-558e-852f-5c2596949ba6', 'd26a358f-8382-5b4d-87e8-f52f4a73680b',
		CAST('<P>Go in peace and serve the Lord.</P><P><B>Thanks be to God.</B></P>' AS BLOB)),
	('fc7f107d-fb88-53ff-aa33-1c79544a3de8', 8, 'Apostolic Benediction', '', '0948b011-da0c-55fd-8269-6ec8cc358b38', 'd26a358f-8382-5b4d-87e8-f52f4a73680b',
		CAST('<P>The grace of the Lord Jesus Christ, and the love of God, and the communion of the Holy Ghost, be with you all.</P><P><B>Amen.</B></P>' AS BLOB)),
	('2ce7d8c5-c1e8-5180-9758-38c541c4a8d5', 9, 'Let Us Bless the Lord', '', 'ba0ac0b6-e33e-5841-bd79-91bda0385376', 'd26a358f-8382-5b4d-87e8-f52f4a73680b',
		CAST('<P>Let us bless the Lord.</P><P><B>Thanks be to God.</B></P>' AS BLOB));

-- Orders of service: each element a tag (LiturgyElementGeneric.WriteAttributes after the name Element),
-- the elements under an element between <GROUP> and </GROUP>. A fixed text is the element's package and
-- its suggestions package0, package1, … (the texts the Content task offers to choose from).
INSERT INTO [Liturgies] ([id], [order], [name], [category], [elements]) VALUES ('0948b011-da0c-55fd-8269-6ec8cc358b38', 1, 'Service of the Word', 'Sunday', CAST(
	'<Element roleID="56101bed-af7c-527a-b7d1-690494275a77" display="Opening Hymn" replaceable contentSource="1" subheadingType="1" seasonsToHide="">' || char(13,10) ||
	'<Element roleID="d26a358f-8382-5b4d-87e8-f52f4a73680b" display="Invocation" replaceable canSubstituteHymn rewriteable contentSource="0" subheadingType="0" seasonsToHide="" package="element,Sample Hymnal,f338ed59-4fc2-5ad0-99d3-0b8f66be2cbb," package0="element,Sample Hymnal,f338ed59-4fc2-5ad0-99d3-0b8f66be2cbb,">' || char(13,10) ||
	'<Element roleID="d26a358f-8382-5b4d-87e8-f52f4a73680b" display="Confession of Sins" replaceable canSubstituteHymn rewriteable contentSource="0" subheadingType="0" seasonsToHide="" package="element,Sample Hymnal,5a6ab6fd-532e-595e-9279-204c35ec4b55," package0="element,Sample Hymnal,5a6ab6fd-532e-595e-9279-204c35ec4b55,">' || char(13,10) ||
	'<Element roleID="d26a358f-8382-5b4d-87e8-f52f4a73680b" display="Absolution" replaceable canSubstituteHymn rewriteable contentSource="0" subheadingType="0" seasonsToHide="" package="element,Sample Hymnal,e6b09586-99fe-5a79-bbc4-a9e69a257182," package0="element,Sample Hymnal,e6b09586-99fe-5a79-bbc4-a9e69a257182,">' || char(13,10) ||
	'<Element roleID="03e0f93f-6c42-5038-a40a-dd0d4570dd8e" display="Collect of the Day" contentSource="5" subheadingType="0" seasonsToHide="" lectionaryField="Collect">' || char(13,10) ||
	'<Element roleID="34570102-6db1-5d7a-a488-4cdb0f5e0010" display="Old Testament Reading" contentSource="3" subheadingType="1" seasonsToHide="" lectionaryField="Old Testament">' || char(13,10) ||
	'<Element roleID="42af537d-ade4-5b4b-bb96-f731d58cd8e3" display="Psalm" canSubstituteHymn contentSource="3" subheadingType="1" seasonsToHide="" lectionaryField="Psalm">' || char(13,10) ||
	'<Element roleID="34570102-6db1-5d7a-a488-4cdb0f5e0010" display="Epistle" contentSource="3" subheadingType="1" seasonsToHide="" lectionaryField="Epistle">' || char(13,10) ||
	'<Element roleID="34570102-6db1-5d7a-a488-4cdb0f5e0010" display="Gospel" contentSource="3" subheadingType="1" seasonsToHide="" lectionaryField="Gospel">' || char(13,10) ||
	'<Element roleID="56101bed-af7c-527a-b7d1-690494275a77" display="Hymn of the Day" replaceable contentSource="1" subheadingType="1" seasonsToHide="">' || char(13,10) ||
	'<Element roleID="51409ef6-261a-50c6-a0a6-955860e4d429" display="Sermon" contentSource="4" subheadingType="4" seasonsToHide="">' || char(13,10) ||
	'<Element roleID="e221b66b-c63f-5078-83a3-8957fa22b0ac" display="Prayers" replaceable rewriteable contentSource="2" subheadingType="0" seasonsToHide="">' || char(13,10) ||
	'<Element roleID="d26a358f-8382-5b4d-87e8-f52f4a73680b" display="The Lord''s Prayer" replaceable canSubstituteHymn rewriteable contentSource="0" subheadingType="0" seasonsToHide="" package="element,Sample Hymnal,5061adc4-0aa3-58ec-a58a-bbcc459955b4," package0="element,Sample Hymnal,5061adc4-0aa3-58ec-a58a-bbcc459955b4,">' || char(13,10) ||
	'<Element roleID="d26a358f-8382-5b4d-87e8-f52f4a73680b" display="Benediction" replaceable canSubstituteHymn rewriteable contentSource="0" subheadingType="0" seasonsToHide="" package="element,Sample Hymnal,9b0553d3-a5d3-5538-b7a3-9d683c2633ca," package0="element,Sample Hymnal,9b0553d3-a5d3-5538-b7a3-9d683c2633ca," package1="element,Sample Hymnal,fc7f107d-fb88-53ff-aa33-1c79544a3de8,">' || char(13,10) ||
	'<Element roleID="56101bed-af7c-527a-b7d1-690494275a77" display="Closing Hymn" replaceable contentSource="1" subheadingType="1" seasonsToHide="">' AS BLOB));
INSERT INTO [Liturgies] ([id], [order], [name], [category], [elements]) VALUES ('ba0ac0b6-e33e-5841-bd79-91bda0385376', 2, 'Evening Prayer', 'Weekday', CAST(
	'<Element roleID="d26a358f-8382-5b4d-87e8-f52f4a73680b" display="Opening Versicle" replaceable canSubstituteHymn rewriteable contentSource="0" subheadingType="0" seasonsToHide="" package="element,Sample Hymnal,c18c8b18-5a94-545d-b80d-a08de4167ebb," package0="element,Sample Hymnal,c18c8b18-5a94-545d-b80d-a08de4167ebb,">' || char(13,10) ||
	'<Element roleID="56101bed-af7c-527a-b7d1-690494275a77" display="Evening Hymn" replaceable contentSource="1" subheadingType="1" seasonsToHide="">' || char(13,10) ||
	'<Element roleID="42af537d-ade4-5b4b-bb96-f731d58cd8e3" display="Psalm" canSubstituteHymn contentSource="3" subheadingType="1" seasonsToHide="" lectionaryField="Psalm">' || char(13,10) ||
	'<Element roleID="34570102-6db1-5d7a-a488-4cdb0f5e0010" display="Reading" contentSource="3" subheadingType="1" seasonsToHide="" lectionaryField="Gospel">' || char(13,10) ||
	'<Element roleID="e221b66b-c63f-5078-83a3-8957fa22b0ac" display="Prayers" replaceable rewriteable contentSource="2" subheadingType="0" seasonsToHide="">' || char(13,10) ||
	'<Element roleID="03e0f93f-6c42-5038-a40a-dd0d4570dd8e" display="Collect" contentSource="5" subheadingType="0" seasonsToHide="" lectionaryField="Collect">' || char(13,10) ||
	'<Element roleID="d26a358f-8382-5b4d-87e8-f52f4a73680b" display="The Lord''s Prayer" replaceable canSubstituteHymn rewriteable contentSource="0" subheadingType="0" seasonsToHide="" package="element,Sample Hymnal,5061adc4-0aa3-58ec-a58a-bbcc459955b4," package0="element,Sample Hymnal,5061adc4-0aa3-58ec-a58a-bbcc459955b4,">' || char(13,10) ||
	'<Element roleID="d26a358f-8382-5b4d-87e8-f52f4a73680b" display="Dismissal" replaceable canSubstituteHymn rewriteable contentSource="0" subheadingType="0" seasonsToHide="" package="element,Sample Hymnal,2bd8fa4c-66f2-5c65-a3cc-e77a42c0da45," package0="element,Sample Hymnal,2bd8fa4c-66f2-5c65-a3cc-e77a42c0da45," package1="element,Sample Hymnal,2ce7d8c5-c1e8-5180-9758-38c541c4a8d5,">' AS BLOB));

-- Rites: the root element (role Rite) holds the rite's elements.
INSERT INTO [Rites] ([id], [order], [name], [category], [elements]) VALUES ('3d1783ab-1e14-5f8c-a247-667c8a4f29b4', 1, 'Confession and Forgiveness', 'Preparation', CAST(
	'<Element roleID="00000000-0000-0000-0000-000000000004" display="Confession and Forgiveness">' || char(13,10) ||
	'<GROUP>' || char(13,10) ||
	'<Element roleID="d26a358f-8382-5b4d-87e8-f52f4a73680b" display="Confession of Sins" replaceable canSubstituteHymn rewriteable contentSource="0" subheadingType="0" seasonsToHide="" package="element,Sample Hymnal,5a6ab6fd-532e-595e-9279-204c35ec4b55," package0="element,Sample Hymnal,5a6ab6fd-532e-595e-9279-204c35ec4b55,">' || char(13,10) ||
	'<Element roleID="d26a358f-8382-5b4d-87e8-f52f4a73680b" display="Absolution" replaceable canSubstituteHymn rewriteable contentSource="0" subheadingType="0" seasonsToHide="" package="element,Sample Hymnal,e6b09586-99fe-5a79-bbc4-a9e69a257182," package0="element,Sample Hymnal,e6b09586-99fe-5a79-bbc4-a9e69a257182,">' || char(13,10) ||
	'</GROUP>' AS BLOB));
INSERT INTO [Rites] ([id], [order], [name], [category], [elements]) VALUES ('902f0b4c-3070-558e-852f-5c2596949ba6', 2, 'Closing Rite', 'Sending', CAST(
	'<Element roleID="00000000-0000-0000-0000-000000000004" display="Closing Rite">' || char(13,10) ||
	'<GROUP>' || char(13,10) ||
	'<Element roleID="d26a358f-8382-5b4d-87e8-f52f4a73680b" display="The Lord''s Prayer" replaceable canSubstituteHymn rewriteable contentSource="0" subheadingType="0" seasonsToHide="" package="element,Sample Hymnal,5061adc4-0aa3-58ec-a58a-bbcc459955b4," package0="element,Sample Hymnal,5061adc4-0aa3-58ec-a58a-bbcc459955b4,">' || char(13,10) ||
	'<Element roleID="d26a358f-8382-5b4d-87e8-f52f4a73680b" display="Benediction" replaceable canSubstituteHymn rewriteable contentSource="0" subheadingType="0" seasonsToHide="" package="element,Sample Hymnal,9b0553d3-a5d3-5538-b7a3-9d683c2633ca," package0="element,Sample Hymnal,9b0553d3-a5d3-5538-b7a3-9d683c2633ca,">' || char(13,10) ||
	'<Element roleID="d26a358f-8382-5b4d-87e8-f52f4a73680b" display="Dismissal" replaceable canSubstituteHymn rewriteable contentSource="0" subheadingType="0" seasonsToHide="" package="element,Sample Hymnal,2bd8fa4c-66f2-5c65-a3cc-e77a42c0da45," package0="element,Sample Hymnal,2bd8fa4c-66f2-5c65-a3cc-e77a42c0da45,">' || char(13,10) ||
	'</GROUP>' AS BLOB));

-- A made-up copyright holder; contacts: Int32 count, then office, address, phone, fax, email as
-- BinaryWriter strings (CopyrightHolder.PreSaveContacts).
INSERT INTO [CopyrightHolders] ([id], [order], [name], [contacts]) VALUES ('1e97d460-3ad8-529c-a8d0-85e95cccf4dc', 1, 'Meadowlark Hymn Press', X'010000000B5065726D697373696F6E731C3132204F726368617264204C616E652C20537072696E676669656C64083535352D30313432001E7065726D697373696F6E73406D6561646F776C61726B2E6578616D706C65');

-- Tunes, with their composers and copyrights (public domain).
INSERT INTO [Tunes] ([id], [order], [name], [alternate], [meter], [authors], [copyrights]) VALUES ('73b59993-9505-5912-a856-f3882924bc0f', 1, 'VENI EMMANUEL', '', 'LM with refrain',
	CAST(
		'<Author type="Tune" line="French processional, 15th cent." minYear="0" maxYear="0">' || char(13,10) ||
		'<Author type="Tune" line="adapt. Thomas Helmore" minYear="1811" maxYear="1890">' AS BLOB),
	CAST(
		'<Copyright id="a4df8d8b-e123-5449-9660-bce8c1babe84" type="Tune" holder="8ab04f0a-b41f-4f80-9692-dc1f8cfaa25f">' AS BLOB));
INSERT INTO [Tunes] ([id], [order], [name], [alternate], [meter], [authors], [copyrights]) VALUES ('a0e14ace-1bcc-59d2-82c2-d0c138344cb8', 2, 'NICAEA', '', '11 12 12 10',
	CAST(
		'<Author type="Tune" line="John B. Dykes" minYear="1823" maxYear="1876">' AS BLOB),
	CAST(
		'<Copyright id="b9b5b0ee-289a-52eb-a3a8-4fdc0a981eee" type="Tune" holder="8ab04f0a-b41f-4f80-9692-dc1f8cfaa25f">' AS BLOB));
INSERT INTO [Tunes] ([id], [order], [name], [alternate], [meter], [authors], [copyrights]) VALUES ('9efd425f-65e4-5323-b497-f96ecd3486b7', 3, 'NUN DANKET', '', '67 67 66 66',
	CAST(
		'<Author type="Tune" line="Johann Crüger" minYear="1598" maxYear="1662">' AS BLOB),
	CAST(
		'<Copyright id="0243d6e1-b39f-557a-bcf6-af3a60996f0f" type="Tune" holder="8ab04f0a-b41f-4f80-9692-dc1f8cfaa25f">' AS BLOB));
INSERT INTO [Tunes] ([id], [order], [name], [alternate], [meter], [authors], [copyrights]) VALUES ('2e45bd96-871b-56c0-8fe3-46760a6aaed6', 4, 'ST. ANNE', '', 'CM',
	CAST(
		'<Author type="Tune" line="William Croft" minYear="1678" maxYear="1727">' AS BLOB),
	CAST(
		'<Copyright id="c370492c-e6d3-598e-a39c-a73fb0153658" type="Tune" holder="8ab04f0a-b41f-4f80-9692-dc1f8cfaa25f">' AS BLOB));

-- Hymns and their stanzas (text: UTF-8 HTML, lines split by <BR>).
INSERT INTO [Hymns] ([id], [order], [name], [category], [topics], [scripture], [roleID], [tuneID], [key], [number], [canReorderStanzas],
		[authors], [copyrights], [textLocked], [melodyLocked], [textInHymnLicense], [melodyInHymnLicense], [setting1InHymnLicense])
	VALUES ('30fae272-d030-5816-b20e-451efcbca356', 1, 'O Come, O Come, Emmanuel', 'Advent', CAST('Advent' || char(13,10) || 'Hope' AS BLOB), 'Isaiah 7:14' || char(13,10) || 'Matthew 1:23', '56101bed-af7c-527a-b7d1-690494275a77', '73b59993-9505-5912-a856-f3882924bc0f', 'Em', '1', 0,
	CAST(
		'<Author type="Text" line="Latin hymn, 12th cent." minYear="0" maxYear="0">' || char(13,10) ||
		'<Author type="Text" line="tr. John M. Neale" minYear="1818" maxYear="1866">' AS BLOB),
	CAST(
		'<Copyright id="d3a765ab-6f14-5ad6-ba08-8b76a8767597" type="Text" holder="8ab04f0a-b41f-4f80-9692-dc1f8cfaa25f">' AS BLOB), 0, 0, 0, 0, 0);
INSERT INTO [Stanzas] ([id], [order], [hymnID], [number], [language], [isSelectedDefault], [isRefrain], [isDoxological], [text]) VALUES
	('d0b55047-9b93-5063-9d27-166a8dbade2f', 1, '30fae272-d030-5816-b20e-451efcbca356', '1', 'English', 1, 0, 0,
		CAST('<P>O come, O come, Emmanuel,<BR>And ransom captive Israel,<BR>That mourns in lonely exile here<BR>Until the Son of God appear.</P>' AS BLOB)),
	('e52882eb-c9c9-525a-81ab-8120517073c8', 2, '30fae272-d030-5816-b20e-451efcbca356', 'Ref.', 'English', 1, 1, 0,
		CAST('<P>Rejoice! Rejoice! Emmanuel<BR>Shall come to thee, O Israel.</P>' AS BLOB)),
	('f43094e5-f800-5c31-aa64-55127b6021e4', 3, '30fae272-d030-5816-b20e-451efcbca356', '2', 'English', 1, 0, 0,
		CAST('<P>O come, Thou Rod of Jesse, free<BR>Thine own from Satan’s tyranny;<BR>From depths of hell Thy people save,<BR>And give them victory o’er the grave.</P>' AS BLOB)),
	('e263dcde-f57e-5156-9b46-ddd598f9bd10', 4, '30fae272-d030-5816-b20e-451efcbca356', '3', 'English', 1, 0, 0,
		CAST('<P>O come, Thou Dayspring, come and cheer<BR>Our spirits by Thine advent here;<BR>Disperse the gloomy clouds of night,<BR>And death’s dark shadows put to flight.</P>' AS BLOB));
INSERT INTO [Hymns] ([id], [order], [name], [category], [topics], [scripture], [roleID], [tuneID], [key], [number], [canReorderStanzas],
		[authors], [copyrights], [textLocked], [melodyLocked], [textInHymnLicense], [melodyInHymnLicense], [setting1InHymnLicense])
	VALUES ('8b95662e-04d5-5b5a-a720-eb8b107fdf42', 2, 'Holy, Holy, Holy', 'Holy Trinity', CAST('Trinity' || char(13,10) || 'Praise' AS BLOB), 'Isaiah 6:3' || char(13,10) || 'Revelation 4:8', '56101bed-af7c-527a-b7d1-690494275a77', 'a0e14ace-1bcc-59d2-82c2-d0c138344cb8', 'D', '2', 0,
	CAST(
		'<Author type="Text" line="Reginald Heber" minYear="1783" maxYear="1826">' AS BLOB),
	CAST(
		'<Copyright id="4e271e49-98bb-5795-82b6-40d509d94eee" type="Text" holder="8ab04f0a-b41f-4f80-9692-dc1f8cfaa25f">' AS BLOB), 0, 0, 0, 0, 0);
INSERT INTO [Stanzas] ([id], [order], [hymnID], [number], [language], [isSelectedDefault], [isRefrain], [isDoxological], [text]) VALUES
	('28b3da0b-dc37-580d-8b91-33f030978c8c', 1, '8b95662e-04d5-5b5a-a720-eb8b107fdf42', '1', 'English', 1, 0, 0,
		CAST('<P>Holy, holy, holy! Lord God Almighty!<BR>Early in the morning our song shall rise to Thee;<BR>Holy, holy, holy! merciful and mighty!<BR>God in three Persons, blessed Trinity!</P>' AS BLOB)),
	('7e89bf73-fef2-5eca-a1d2-a113c0a0a0f0', 2, '8b95662e-04d5-5b5a-a720-eb8b107fdf42', '2', 'English', 1, 0, 0,
		CAST('<P>Holy, holy, holy! All the saints adore Thee,<BR>Casting down their golden crowns around the glassy sea;<BR>Cherubim and seraphim falling down before Thee,<BR>Which wert, and art, and evermore shalt be.</P>' AS BLOB)),
	('f177d65b-6307-56d0-900c-a79bb12eba9c', 3, '8b95662e-04d5-5b5a-a720-eb8b107fdf42', '3', 'English', 1, 0, 0,
		CAST('<P>Holy, holy, holy! though the darkness hide Thee,<BR>Though the eye of sinful man Thy glory may not see;<BR>Only Thou art holy; there is none beside Thee,<BR>Perfect in power, in love, and purity.</P>' AS BLOB)),
	('87d918dd-a5a4-57b6-970d-5df3a6ef7659', 4, '8b95662e-04d5-5b5a-a720-eb8b107fdf42', '4', 'English', 1, 0, 0,
		CAST('<P>Holy, holy, holy! Lord God Almighty!<BR>All Thy works shall praise Thy name, in earth, and sky, and sea;<BR>Holy, holy, holy! merciful and mighty!<BR>God in three Persons, blessed Trinity!</P>' AS BLOB));
INSERT INTO [Hymns] ([id], [order], [name], [category], [topics], [scripture], [roleID], [tuneID], [key], [number], [canReorderStanzas],
		[authors], [copyrights], [textLocked], [melodyLocked], [textInHymnLicense], [melodyInHymnLicense], [setting1InHymnLicense])
	VALUES ('f18231e9-8e8b-577d-89a7-c3f4dc057d29', 3, 'Now Thank We All Our God', 'Thanksgiving', CAST('Thanksgiving' || char(13,10) || 'Harvest' AS BLOB), 'Psalm 65:11', '56101bed-af7c-527a-b7d1-690494275a77', '9efd425f-65e4-5323-b497-f96ecd3486b7', 'F', '3', 0,
	CAST(
		'<Author type="Text" line="Martin Rinkart" minYear="1586" maxYear="1649">' || char(13,10) ||
		'<Author type="Text" line="tr. Catherine Winkworth" minYear="1827" maxYear="1878">' AS BLOB),
	CAST(
		'<Copyright id="1a008bac-0d86-5034-926a-e459f1041326" type="Text" holder="8ab04f0a-b41f-4f80-9692-dc1f8cfaa25f">' AS BLOB), 0, 0, 0, 0, 0);
INSERT INTO [Stanzas] ([id], [order], [hymnID], [number], [language], [isSelectedDefault], [isRefrain], [isDoxological], [text]) VALUES
	('69ced0e6-91a3-5989-8e73-8b8e5db577f4', 1, 'f18231e9-8e8b-577d-89a7-c3f4dc057d29', '1', 'English', 1, 0, 0,
		CAST('<P>Now thank we all our God<BR>With heart and hands and voices,<BR>Who wondrous things hath done,<BR>In whom His world rejoices;<BR>Who from our mothers’ arms<BR>Hath blessed us on our way<BR>With countless gifts of love,<BR>And still is ours today.</P>' AS BLOB)),
	('af7d3f74-c5b3-5336-b7e8-1c39a86837be', 2, 'f18231e9-8e8b-577d-89a7-c3f4dc057d29', '2', 'English', 1, 0, 0,
		CAST('<P>O may this bounteous God<BR>Through all our life be near us,<BR>With ever joyful hearts<BR>And blessed peace to cheer us;<BR>And keep us in His grace,<BR>And guide us when perplexed,<BR>And free us from all ills<BR>In this world and the next.</P>' AS BLOB)),
	('334f7195-f909-5feb-b61f-74e16f3df7be', 3, 'f18231e9-8e8b-577d-89a7-c3f4dc057d29', '3', 'English', 1, 0, 1,
		CAST('<P>All praise and thanks to God<BR>The Father now be given,<BR>The Son, and Him who reigns<BR>With Them in highest heaven,<BR>The one eternal God,<BR>Whom earth and heaven adore;<BR>For thus it was, is now,<BR>And shall be evermore.</P>' AS BLOB));
INSERT INTO [Hymns] ([id], [order], [name], [category], [topics], [scripture], [roleID], [tuneID], [key], [number], [canReorderStanzas],
		[authors], [copyrights], [textLocked], [melodyLocked], [textInHymnLicense], [melodyInHymnLicense], [setting1InHymnLicense])
	VALUES ('9e360012-7d76-58d9-9a09-8f0ee6d52192', 4, 'We Gather at Your Word', 'The Word of God', CAST('Word of God' || char(13,10) || 'Morning' AS BLOB), 'Isaiah 55:10-11' || char(13,10) || 'Psalm 119:105', '56101bed-af7c-527a-b7d1-690494275a77', '2e45bd96-871b-56c0-8fe3-46760a6aaed6', 'C', '4', 0,
	CAST(
		'<Author type="Text" line="Anna M. Lindqvist" minYear="1961" maxYear="0">' AS BLOB),
	CAST(
		'<Copyright id="14a0fede-09e4-5502-aa48-aa76ef28ecc7" type="Text" holder="1e97d460-3ad8-529c-a8d0-85e95cccf4dc" origin="2024">' AS BLOB), 0, 0, 0, 0, 0);
INSERT INTO [Stanzas] ([id], [order], [hymnID], [number], [language], [isSelectedDefault], [isRefrain], [isDoxological], [text]) VALUES
	('36bdcd27-a5de-56ea-86af-243fe6e2cc95', 1, '9e360012-7d76-58d9-9a09-8f0ee6d52192', '1', 'English', 1, 0, 0,
		CAST('<P>We gather at Your word, O Lord,<BR>As morning gathers light;<BR>Speak now, and let Your living word<BR>Make all our darkness bright.</P>' AS BLOB)),
	('43a925f7-47a1-5ce7-a442-f527cf7dca6b', 2, '9e360012-7d76-58d9-9a09-8f0ee6d52192', '2', 'English', 1, 0, 0,
		CAST('<P>You spoke, and from the silent deep<BR>The hills and oceans came;<BR>Speak now to hearts that wake or sleep<BR>And call us each by name.</P>' AS BLOB)),
	('4fd098c5-2b72-5f31-965f-ead0d62dfd53', 3, '9e360012-7d76-58d9-9a09-8f0ee6d52192', '3', 'English', 1, 0, 0,
		CAST('<P>Then send us out, Your word in hand,<BR>To serve where You have led,<BR>Until in every waiting land<BR>The hungry all are fed.</P>' AS BLOB));

-- Collects for the collect search (textShort/textLong: UTF-8 HTML, the short and the long ending).
INSERT INTO [Collects] ([id], [order], [name], [topic], [textShort], [textLong]) VALUES ('2658aa1a-6b79-5cae-87e3-3e94e78592a1', 1, 'For Advent', 'Advent',
	CAST('<P>Lord Jesus, you came once in humility and will come again in glory. Wake us from sleep and make us ready to welcome you; through Jesus Christ our Lord. Amen.</P>' AS BLOB),
	CAST('<P>Lord Jesus, you came once in humility and will come again in glory. Wake us from sleep and make us ready to welcome you; through Jesus Christ, your Son, our Lord, who lives and reigns with you and the Holy Spirit, one God, now and forever. Amen.</P>' AS BLOB));
INSERT INTO [Collects] ([id], [order], [name], [topic], [textShort], [textLong]) VALUES ('e13c3de6-08cf-5530-9494-f72e68463044', 2, 'For Thanksgiving', 'Thanksgiving',
	CAST('<P>Gracious God, you crown the year with your goodness and give us our daily bread. Make us thankful for your gifts and generous to all in need; through Jesus Christ our Lord. Amen.</P>' AS BLOB),
	CAST('<P>Gracious God, you crown the year with your goodness and give us our daily bread. Make us thankful for your gifts and generous to all in need; through Jesus Christ, your Son, our Lord, who lives and reigns with you and the Holy Spirit, one God, now and forever. Amen.</P>' AS BLOB));
INSERT INTO [Collects] ([id], [order], [name], [topic], [textShort], [textLong]) VALUES ('450d6376-4822-5104-9a5e-3382ffed758f', 3, 'For Peace', 'Peace',
	CAST('<P>God of peace, quiet the storms of our hearts and of our world, and make us bearers of your peace wherever we go; through Jesus Christ our Lord. Amen.</P>' AS BLOB),
	CAST('<P>God of peace, quiet the storms of our hearts and of our world, and make us bearers of your peace wherever we go; through Jesus Christ, your Son, our Lord, who lives and reigns with you and the Holy Spirit, one God, now and forever. Amen.</P>' AS BLOB));
