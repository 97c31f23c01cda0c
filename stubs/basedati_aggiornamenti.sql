-- Sample installation, stand-in data: basedati_aggiornamenti.mdb as SQLite, the update database.
CREATE TABLE tblTipoDato (IDTipoDato INTEGER, Dato TEXT, idTraduzione INTEGER);
INSERT INTO tblTipoDato VALUES (1, 'Numero', 101), (5, 'Testo', 105), (21, 'Tensione', 121), (22, 'Corrente', 122);

CREATE TABLE tblTipoUnitaMisura (IDTipoUnitaMisura INTEGER, UnitaMisura TEXT);
INSERT INTO tblTipoUnitaMisura VALUES (1, 'V'), (2, 'A');

CREATE TABLE tblTipoProva (IDTipoProva INTEGER, Descrizione TEXT, tp_gruppo INTEGER, tp_tipo INTEGER, IDTraduzione INTEGER);
INSERT INTO tblTipoProva VALUES (50, 'Prova vecchia', 0, 0, 101), (100, 'Prova nuova', 2, 2, 102), (101, 'Prova freni', 3, 1, 130);

CREATE TABLE tblTraduzioni (IDTraduzione INTEGER, LCID INTEGER, Descrizione TEXT, DataIns DATETIME, OperatoreIns TEXT, TabellaMaster TEXT);
INSERT INTO tblTraduzioni VALUES
	(105, 1040, 'Testo', '2009-01-07 10:00:00', 'SEDE', 'tblTipoDato'),
	(120, 1040, 'Remoto', '2009-01-07 10:00:00', 'SEDE', 'tblTipoDato'),
	(130, 1040, 'Prova freni', '2009-01-07 10:00:00', 'SEDE', 'tblTipoProva'),
	(130, 2057, 'Brake test', '2009-01-07 10:00:00', 'SEDE', 'tblTipoProva');

CREATE TABLE tblNewAuto (ids TEXT, variante TEXT, categoria TEXT, marca TEXT, modello TEXT, motore TEXT, codice_motore TEXT, linea TEXT, periodo TEXT);
INSERT INTO tblNewAuto VALUES
	('p-188', 'PUNTO 1.2 8V', 'AUTO', 'FIAT', 'PUNTO', '1.2', '188A4000', 'BERLINA', '1999-2003'),
	('p-187', 'PANDA 1.1', 'AUTO', 'FIAT', 'PANDA', '1.1', '187A1000', 'BERLINA', '1986-2003');

CREATE TABLE tblNazioni (IDNazione INTEGER, [ar-AE] TEXT, [bg-BG] TEXT, [cs-CZ] TEXT, [da-DK] TEXT, [de-DE] TEXT, [el-GR] TEXT, [en-GB] TEXT, [es-ES] TEXT, [fa-IR] TEXT, [fi-FI] TEXT, [fr-FR] TEXT, [he-IL] TEXT, [hr-HR] TEXT, [hu-HU] TEXT, [ja-JP] TEXT, [it-IT] TEXT, [lt-LT] TEXT, [nl-NL] TEXT, [pl-PL] TEXT, [pt-PT] TEXT, [ro-RO] TEXT, [ru-RU] TEXT, [sr-Latn] TEXT, [sk-SK] TEXT, [sl-SI] TEXT, [sv-SE] TEXT, [tr-TR] TEXT);
INSERT INTO tblNazioni (IDNazione, [de-DE], [en-GB], [it-IT], [tr-TR]) VALUES (1, 'Italien', 'Italy', 'Italia', 'İtalya'), (3, 'Frankreich', 'France', 'Francia', 'Fransa');
