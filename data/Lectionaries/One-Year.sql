-- A one-year lectionary for trying the program: the main Sundays and feasts of one church year and an
-- occasion, with their propers (the collect and four readings) and hymn suggestions from the sample
-- hymnal. Collects written for this project. Built into bin/Templates/Lectionaries/; start.sh installs it.
-- Holidays.date, the rule of a day's date: "MM/DD" a fixed date; "Easter+N", "Easter-N", "AdventOne+N"
-- N days after (before) Easter or the First Sunday in Advent; "" a day of no date (an occasion).
-- Propers.values2: Script text, a tag per proper (ProperRecord.PreSavePropers2); a lesson's html is empty,
-- so its text comes from esv.xml by its reference. year: the year of the series, from 0.

.read ../lectionary.sql

INSERT INTO [Properties] ([name], [value]) VALUES
	('name', CAST('One-Year' AS BLOB)),
	('id', X'61D4B3552E2BF95B997B46031BFDB7E4'),
	('SeriesLength', CAST('1' AS BLOB)),
	('year', CAST('2024' AS BLOB));

-- The days (type: 0 a Sunday of its season, 1 a festival, 2 an occasion; color: ARGB, NULL for the
-- season's; the liturgy each suggests, from the sample hymnal).
INSERT INTO [Holidays] ([id], [order], [name], [fullName], [type], [color], [date], [season], [liturgyHymnalName], [liturgyID]) VALUES
	('f233a11d-05d4-5d67-a0d5-34252e4eb890', 1, 'Advent 1', 'First Sunday in Advent', 0, NULL, 'Advent', 'Advent', 'Sample Hymnal', '0948b011-da0c-55fd-8269-6ec8cc358b38'),
	('647d6795-4021-50ca-870d-b1f3e5a1a659', 2, 'Christmas Day', 'The Nativity of Our Lord', 1, 'White', '12/25', 'Christmas', 'Sample Hymnal', '0948b011-da0c-55fd-8269-6ec8cc358b38'),
	('48568125-27a4-5b78-94ea-4dcf6d08a5a3', 3, 'Epiphany', 'The Epiphany of Our Lord', 1, 'White', '01/06', 'Epiphany', 'Sample Hymnal', '0948b011-da0c-55fd-8269-6ec8cc358b38'),
	('03df0c39-e59c-5593-8d11-554c12e0788e', 4, 'Ash Wednesday', 'Ash Wednesday', 1, 'Black', 'Easter-46', 'Lent', 'Sample Hymnal', 'ba0ac0b6-e33e-5841-bd79-91bda0385376'),
	('ad2c8e49-4967-5aa0-afbc-38dfeffc255b', 5, 'Lent 1', 'First Sunday in Lent', 0, NULL, 'Easter-42', 'Lent', 'Sample Hymnal', '0948b011-da0c-55fd-8269-6ec8cc358b38'),
	('dcbe6997-fa71-5362-9419-02a71005ce6e', 6, 'Palm Sunday', 'Palm Sunday', 0, NULL, 'Easter-7', 'Lent', 'Sample Hymnal', '0948b011-da0c-55fd-8269-6ec8cc358b38'),
	('d96b9ffe-73cc-5659-87d7-31141e8e5561', 7, 'Good Friday', 'Good Friday', 1, 'Black', 'Easter-2', 'Lent', 'Sample Hymnal', 'ba0ac0b6-e33e-5841-bd79-91bda0385376'),
	('0c4334c6-a8df-507a-a2a8-4b03a7c65823', 8, 'Easter Day', 'The Resurrection of Our Lord', 1, 'White', 'Easter+0', 'Easter', 'Sample Hymnal', '0948b011-da0c-55fd-8269-6ec8cc358b38'),
	('f6ed2b79-8204-5ebf-80d8-3621494aa026', 9, 'Easter 3', 'Third Sunday of Easter', 0, NULL, 'Easter+14', 'Easter', 'Sample Hymnal', '0948b011-da0c-55fd-8269-6ec8cc358b38'),
	('88712ccf-427f-5416-8fa4-8db4cf712750', 10, 'Ascension', 'The Ascension of Our Lord', 1, 'White', 'Easter+39', 'Easter', 'Sample Hymnal', '0948b011-da0c-55fd-8269-6ec8cc358b38'),
	('b90c12bf-f5d2-58bb-93de-9ab519fcab67', 11, 'Pentecost', 'The Day of Pentecost', 1, 'Red', 'Easter+49', 'Pentecost', 'Sample Hymnal', '0948b011-da0c-55fd-8269-6ec8cc358b38'),
	('188c2034-b5bc-5a48-8e5b-40ed1c23c1ae', 12, 'Holy Trinity', 'The Holy Trinity', 1, 'White', 'Easter+56', 'Pentecost', 'Sample Hymnal', '0948b011-da0c-55fd-8269-6ec8cc358b38'),
	('b61af5ca-3870-5490-a2e0-bd81e8c2ba64', 13, 'All Saints'' Day', 'All Saints'' Day', 1, 'White', '11/01', 'Pentecost', 'Sample Hymnal', '0948b011-da0c-55fd-8269-6ec8cc358b38'),
	('93463f7b-a6be-5dcd-9b77-b72274fd6376', 14, 'Harvest Thanksgiving', 'Day of Harvest Thanksgiving', 2, NULL, '', 'None', 'Sample Hymnal', '0948b011-da0c-55fd-8269-6ec8cc358b38');

-- Their propers: the collect and the readings.
INSERT INTO [Propers] ([id], [holidayID], [year], [values2]) VALUES ('d7e1c2b8-6c16-5520-ad20-ce97609caf5d', 'f233a11d-05d4-5d67-a0d5-34252e4eb890', 0, CAST(
	'<Proper name="Introit" html="" reference="">' || char(13,10) ||
	'<Proper name="Collect" html="&lt;P&gt;Lord Jesus, you came once in humility and will come again in glory. Wake us from sleep, clothe us with your light, and make us ready to welcome you; for you live and reign with the Father and the Holy Spirit, one God, now and forever. Amen.&lt;/P&gt;" reference="">' || char(13,10) ||
	'<Proper name="Gradual" html="" reference="">' || char(13,10) ||
	'<Proper name="Verse" html="" reference="">' || char(13,10) ||
	'<Lesson name="Psalm" html="" reference="Psalm 24:7-8">' || char(13,10) ||
	'<Lesson name="Old Testament" html="" reference="Jeremiah 23:5-6">' || char(13,10) ||
	'<Lesson name="Epistle" html="" reference="Romans 13:11-12">' || char(13,10) ||
	'<Lesson name="Gospel" html="" reference="Matthew 21:9">' AS BLOB));
INSERT INTO [Propers] ([id], [holidayID], [year], [values2]) VALUES ('91063f57-bca0-5202-8a70-58cc3e844bb8', '647d6795-4021-50ca-870d-b1f3e5a1a659', 0, CAST(
	'<Proper name="Introit" html="" reference="">' || char(13,10) ||
	'<Proper name="Collect" html="&lt;P&gt;Almighty God, on this day your Word became flesh and lived among us. Let the light of his birth shine in our hearts and in our deeds; through Jesus Christ our Lord. Amen.&lt;/P&gt;" reference="">' || char(13,10) ||
	'<Proper name="Gradual" html="" reference="">' || char(13,10) ||
	'<Proper name="Verse" html="" reference="">' || char(13,10) ||
	'<Lesson name="Psalm" html="" reference="Psalm 96:1-3">' || char(13,10) ||
	'<Lesson name="Old Testament" html="" reference="Isaiah 9:6-7">' || char(13,10) ||
	'<Lesson name="Epistle" html="" reference="Titus 2:11-14">' || char(13,10) ||
	'<Lesson name="Gospel" html="" reference="Luke 2:10-14">' AS BLOB));
INSERT INTO [Propers] ([id], [holidayID], [year], [values2]) VALUES ('aa0bb76c-f838-5afb-a26a-56efd1cfacd4', '48568125-27a4-5b78-94ea-4dcf6d08a5a3', 0, CAST(
	'<Proper name="Introit" html="" reference="">' || char(13,10) ||
	'<Proper name="Collect" html="&lt;P&gt;God of all nations, by a star you led the wise men to the child of Bethlehem. Lead us also by your word, until we see your glory face to face; through Jesus Christ our Lord. Amen.&lt;/P&gt;" reference="">' || char(13,10) ||
	'<Proper name="Gradual" html="" reference="">' || char(13,10) ||
	'<Proper name="Verse" html="" reference="">' || char(13,10) ||
	'<Lesson name="Psalm" html="" reference="Psalm 72:10-11">' || char(13,10) ||
	'<Lesson name="Old Testament" html="" reference="Isaiah 60:1-3">' || char(13,10) ||
	'<Lesson name="Epistle" html="" reference="Ephesians 3:6">' || char(13,10) ||
	'<Lesson name="Gospel" html="" reference="Matthew 2:1-2">' AS BLOB));
INSERT INTO [Propers] ([id], [holidayID], [year], [values2]) VALUES ('07fb9ba0-2cd8-5ea5-b72e-feae10fbc62e', '03df0c39-e59c-5593-8d11-554c12e0788e', 0, CAST(
	'<Proper name="Introit" html="" reference="">' || char(13,10) ||
	'<Proper name="Collect" html="&lt;P&gt;Merciful God, you turn away no one who turns to you. Give us honest hearts to confess our sins and to receive your forgiveness; through Jesus Christ our Lord. Amen.&lt;/P&gt;" reference="">' || char(13,10) ||
	'<Proper name="Gradual" html="" reference="">' || char(13,10) ||
	'<Proper name="Verse" html="" reference="">' || char(13,10) ||
	'<Lesson name="Psalm" html="" reference="Psalm 51:10-12">' || char(13,10) ||
	'<Lesson name="Old Testament" html="" reference="Joel 2:12-13">' || char(13,10) ||
	'<Lesson name="Epistle" html="" reference="2 Corinthians 6:2">' || char(13,10) ||
	'<Lesson name="Gospel" html="" reference="Matthew 6:19-21">' AS BLOB));
INSERT INTO [Propers] ([id], [holidayID], [year], [values2]) VALUES ('41ce06a0-6f42-5d67-b713-ac6d5f32e7f9', 'ad2c8e49-4967-5aa0-afbc-38dfeffc255b', 0, CAST(
	'<Proper name="Introit" html="" reference="">' || char(13,10) ||
	'<Proper name="Collect" html="&lt;P&gt;Lord Jesus, you were tempted in every way as we are, yet without sin. Stand by us in our trials and keep us in your word; for you live and reign with the Father and the Holy Spirit, one God, now and forever. Amen.&lt;/P&gt;" reference="">' || char(13,10) ||
	'<Proper name="Gradual" html="" reference="">' || char(13,10) ||
	'<Proper name="Verse" html="" reference="">' || char(13,10) ||
	'<Lesson name="Psalm" html="" reference="Psalm 91:1-2">' || char(13,10) ||
	'<Lesson name="Old Testament" html="" reference="Genesis 3:15">' || char(13,10) ||
	'<Lesson name="Epistle" html="" reference="Hebrews 4:15-16">' || char(13,10) ||
	'<Lesson name="Gospel" html="" reference="Matthew 4:1-4">' AS BLOB));
INSERT INTO [Propers] ([id], [holidayID], [year], [values2]) VALUES ('9dfc695f-d17b-544f-ba49-79881cb28cf7', 'dcbe6997-fa71-5362-9419-02a71005ce6e', 0, CAST(
	'<Proper name="Introit" html="" reference="">' || char(13,10) ||
	'<Proper name="Collect" html="&lt;P&gt;Lord Jesus, you entered Jerusalem lowly and riding on a colt. Give us grace to welcome you with praise and to follow you to the cross; for you live and reign with the Father and the Holy Spirit, one God, now and forever. Amen.&lt;/P&gt;" reference="">' || char(13,10) ||
	'<Proper name="Gradual" html="" reference="">' || char(13,10) ||
	'<Proper name="Verse" html="" reference="">' || char(13,10) ||
	'<Lesson name="Psalm" html="" reference="Psalm 118:26">' || char(13,10) ||
	'<Lesson name="Old Testament" html="" reference="Zechariah 9:9">' || char(13,10) ||
	'<Lesson name="Epistle" html="" reference="Philippians 2:8-11">' || char(13,10) ||
	'<Lesson name="Gospel" html="" reference="Matthew 21:8-9">' AS BLOB));
INSERT INTO [Propers] ([id], [holidayID], [year], [values2]) VALUES ('9eecc4cb-f698-5b9a-b0c3-05dc57c5fdec', 'd96b9ffe-73cc-5659-87d7-31141e8e5561', 0, CAST(
	'<Proper name="Introit" html="" reference="">' || char(13,10) ||
	'<Proper name="Collect" html="&lt;P&gt;Holy God, your Son bore our griefs and carried our sorrows on the cross. Keep before our eyes the greatness of his love, and let us live as people set free; through Jesus Christ our Lord. Amen.&lt;/P&gt;" reference="">' || char(13,10) ||
	'<Proper name="Gradual" html="" reference="">' || char(13,10) ||
	'<Proper name="Verse" html="" reference="">' || char(13,10) ||
	'<Lesson name="Psalm" html="" reference="Psalm 22:1">' || char(13,10) ||
	'<Lesson name="Old Testament" html="" reference="Isaiah 53:4-6">' || char(13,10) ||
	'<Lesson name="Epistle" html="" reference="2 Corinthians 5:21">' || char(13,10) ||
	'<Lesson name="Gospel" html="" reference="John 19:30">' AS BLOB));
INSERT INTO [Propers] ([id], [holidayID], [year], [values2]) VALUES ('de9ec196-2191-5086-bbaa-56939df8e3e6', '0c4334c6-a8df-507a-a2a8-4b03a7c65823', 0, CAST(
	'<Proper name="Introit" html="" reference="">' || char(13,10) ||
	'<Proper name="Collect" html="&lt;P&gt;Lord God, by the rising of your Son you have broken the power of death. Raise us with him to new life, and fill us with the joy of Easter; through Jesus Christ our Lord. Amen.&lt;/P&gt;" reference="">' || char(13,10) ||
	'<Proper name="Gradual" html="" reference="">' || char(13,10) ||
	'<Proper name="Verse" html="" reference="">' || char(13,10) ||
	'<Lesson name="Psalm" html="" reference="Psalm 118:24">' || char(13,10) ||
	'<Lesson name="Old Testament" html="" reference="Isaiah 25:8">' || char(13,10) ||
	'<Lesson name="Epistle" html="" reference="1 Corinthians 15:20-22">' || char(13,10) ||
	'<Lesson name="Gospel" html="" reference="Mark 16:6">' AS BLOB));
INSERT INTO [Propers] ([id], [holidayID], [year], [values2]) VALUES ('4320cdd4-fb80-5590-9487-952f100b8280', 'f6ed2b79-8204-5ebf-80d8-3621494aa026', 0, CAST(
	'<Proper name="Introit" html="" reference="">' || char(13,10) ||
	'<Proper name="Collect" html="&lt;P&gt;Lord Jesus, good shepherd, you laid down your life for the sheep. Seek us when we stray, and lead us home to your flock; for you live and reign with the Father and the Holy Spirit, one God, now and forever. Amen.&lt;/P&gt;" reference="">' || char(13,10) ||
	'<Proper name="Gradual" html="" reference="">' || char(13,10) ||
	'<Proper name="Verse" html="" reference="">' || char(13,10) ||
	'<Lesson name="Psalm" html="" reference="Psalm 23:1-3">' || char(13,10) ||
	'<Lesson name="Old Testament" html="" reference="Ezekiel 34:11">' || char(13,10) ||
	'<Lesson name="Epistle" html="" reference="1 Peter 2:25">' || char(13,10) ||
	'<Lesson name="Gospel" html="" reference="John 10:11">' AS BLOB));
INSERT INTO [Propers] ([id], [holidayID], [year], [values2]) VALUES ('3d48cfaa-4a1a-55ac-a699-1ce47eb7941a', '88712ccf-427f-5416-8fa4-8db4cf712750', 0, CAST(
	'<Proper name="Introit" html="" reference="">' || char(13,10) ||
	'<Proper name="Collect" html="&lt;P&gt;Almighty God, your Son ascended far above all heavens to fill all things. Lift our hearts to him, and keep us in his promise to come again; through Jesus Christ our Lord. Amen.&lt;/P&gt;" reference="">' || char(13,10) ||
	'<Proper name="Gradual" html="" reference="">' || char(13,10) ||
	'<Proper name="Verse" html="" reference="">' || char(13,10) ||
	'<Lesson name="Psalm" html="" reference="Psalm 47:5">' || char(13,10) ||
	'<Lesson name="Old Testament" html="" reference="2 Kings 2:11">' || char(13,10) ||
	'<Lesson name="Epistle" html="" reference="Acts 1:9-11">' || char(13,10) ||
	'<Lesson name="Gospel" html="" reference="Mark 16:19">' AS BLOB));
INSERT INTO [Propers] ([id], [holidayID], [year], [values2]) VALUES ('5a5968d7-aac4-56fa-873e-c038fd350fbe', 'b90c12bf-f5d2-58bb-93de-9ab519fcab67', 0, CAST(
	'<Proper name="Introit" html="" reference="">' || char(13,10) ||
	'<Proper name="Collect" html="&lt;P&gt;God of wind and fire, you poured out your Spirit on the believers gathered in one place. Pour out the same Spirit on us, that we may tell of your mighty works; through Jesus Christ our Lord. Amen.&lt;/P&gt;" reference="">' || char(13,10) ||
	'<Proper name="Gradual" html="" reference="">' || char(13,10) ||
	'<Proper name="Verse" html="" reference="">' || char(13,10) ||
	'<Lesson name="Psalm" html="" reference="Psalm 104:30">' || char(13,10) ||
	'<Lesson name="Old Testament" html="" reference="Joel 2:28">' || char(13,10) ||
	'<Lesson name="Epistle" html="" reference="Acts 2:1-4">' || char(13,10) ||
	'<Lesson name="Gospel" html="" reference="John 14:26">' AS BLOB));
INSERT INTO [Propers] ([id], [holidayID], [year], [values2]) VALUES ('cc56e8a5-98bf-5400-91f4-5b4ad1042e98', '188c2034-b5bc-5a48-8e5b-40ed1c23c1ae', 0, CAST(
	'<Proper name="Introit" html="" reference="">' || char(13,10) ||
	'<Proper name="Collect" html="&lt;P&gt;Holy God, Father, Son, and Holy Spirit, you have made yourself known to us. Keep us steadfast in this faith, and bring us at last to see you in your glory; for you live and reign, one God, now and forever. Amen.&lt;/P&gt;" reference="">' || char(13,10) ||
	'<Proper name="Gradual" html="" reference="">' || char(13,10) ||
	'<Proper name="Verse" html="" reference="">' || char(13,10) ||
	'<Lesson name="Psalm" html="" reference="Psalm 8:1">' || char(13,10) ||
	'<Lesson name="Old Testament" html="" reference="Isaiah 6:3">' || char(13,10) ||
	'<Lesson name="Epistle" html="" reference="2 Corinthians 13:14">' || char(13,10) ||
	'<Lesson name="Gospel" html="" reference="Matthew 28:19-20">' AS BLOB));
INSERT INTO [Propers] ([id], [holidayID], [year], [values2]) VALUES ('61a762e8-e26c-581a-aaf5-0476b023a43a', 'b61af5ca-3870-5490-a2e0-bd81e8c2ba64', 0, CAST(
	'<Proper name="Introit" html="" reference="">' || char(13,10) ||
	'<Proper name="Collect" html="&lt;P&gt;Eternal God, we thank you for all your saints who have finished their course in faith. Give us grace to follow their example, until with them we see you face to face; through Jesus Christ our Lord. Amen.&lt;/P&gt;" reference="">' || char(13,10) ||
	'<Proper name="Gradual" html="" reference="">' || char(13,10) ||
	'<Proper name="Verse" html="" reference="">' || char(13,10) ||
	'<Lesson name="Psalm" html="" reference="Psalm 149:1">' || char(13,10) ||
	'<Lesson name="Old Testament" html="" reference="Daniel 12:3">' || char(13,10) ||
	'<Lesson name="Epistle" html="" reference="Revelation 7:9">' || char(13,10) ||
	'<Lesson name="Gospel" html="" reference="Matthew 5:3-5">' AS BLOB));
INSERT INTO [Propers] ([id], [holidayID], [year], [values2]) VALUES ('76026678-db8b-5144-b705-b3492f09e6c0', '93463f7b-a6be-5dcd-9b77-b72274fd6376', 0, CAST(
	'<Proper name="Introit" html="" reference="">' || char(13,10) ||
	'<Proper name="Collect" html="&lt;P&gt;Gracious God, you crown the year with your goodness and give us our daily bread. Make us thankful for your gifts and generous to all in need; through Jesus Christ our Lord. Amen.&lt;/P&gt;" reference="">' || char(13,10) ||
	'<Proper name="Gradual" html="" reference="">' || char(13,10) ||
	'<Proper name="Verse" html="" reference="">' || char(13,10) ||
	'<Lesson name="Psalm" html="" reference="Psalm 65:11">' || char(13,10) ||
	'<Lesson name="Old Testament" html="" reference="Deuteronomy 8:10">' || char(13,10) ||
	'<Lesson name="Epistle" html="" reference="2 Corinthians 9:6">' || char(13,10) ||
	'<Lesson name="Gospel" html="" reference="Luke 17:15-16">' AS BLOB));

-- Hymn suggestions (type: 0 hymn of the day, 1 for the readings, 2 other).
INSERT INTO [Suggestions] ([id], [order], [holidayID], [hymnID], [year], [type]) VALUES
	('b07de430-395f-534e-a225-8a3eb6065bbe', 1, 'f233a11d-05d4-5d67-a0d5-34252e4eb890', '30fae272-d030-5816-b20e-451efcbca356', 0, 0),
	('3caeba54-4861-5cfb-a7c5-4c20cf3ac1f4', 2, '188c2034-b5bc-5a48-8e5b-40ed1c23c1ae', '8b95662e-04d5-5b5a-a720-eb8b107fdf42', 0, 0),
	('84f59f21-0ef5-5741-b645-abfe9e1aa135', 3, '93463f7b-a6be-5dcd-9b77-b72274fd6376', 'f18231e9-8e8b-577d-89a7-c3f4dc057d29', 0, 0),
	('9dbff03a-fae8-5adc-813b-61de2d90999c', 4, 'b61af5ca-3870-5490-a2e0-bd81e8c2ba64', 'f18231e9-8e8b-577d-89a7-c3f4dc057d29', 0, 2),
	('fe2302b6-759a-53e6-adb6-bee003d3d3b3', 5, 'f6ed2b79-8204-5ebf-80d8-3621494aa026', '9e360012-7d76-58d9-9a09-8f0ee6d52192', 0, 1),
	('a029b5ff-41a8-5bbf-b123-eb95267cf0c3', 6, 'b90c12bf-f5d2-58bb-93de-9ab519fcab67', '9e360012-7d76-58d9-9a09-8f0ee6d52192', 0, 2);
