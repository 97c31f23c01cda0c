-- Sample installation, stand-in data: basedati.mdb as SQLite, before the upgrade.
CREATE TABLE tblLCID (LCID INTEGER, CultureInfo TEXT);
INSERT INTO tblLCID VALUES (1040, NULL), (2057, 'en'), (1031, NULL), (1042, NULL), (1033, 'en-US');

CREATE TABLE tblTraduzioni (IDTraduzione INTEGER, LCID INTEGER, Descrizione TEXT(50), DataIns DATETIME, OperatoreIns TEXT, TabellaMaster TEXT);
INSERT INTO tblTraduzioni VALUES
	(101, 1040, 'Numero', '2008-05-01 10:00:00', 'SETUP', 'tblTipoDato'),
	(120, 1040, 'Locale', '2008-05-01 10:00:00', 'SETUP', 'tblTipoDato'),
	(159, 1040, 'Vecchia sessione', '2008-05-01 10:00:00', 'SETUP', 'tblTipoDato');

CREATE TABLE tblDati (IDDato INTEGER, Valore TEXT(50), DatoTesto TEXT(50));

CREATE TABLE tblTipoDato (IDTipoDato INTEGER, Dato TEXT);
INSERT INTO tblTipoDato VALUES (1, 'Numero'), (21, 'Tensione');

CREATE TABLE tblTipoUnitaMisura (IDTipoUnitaMisura INTEGER, UnitaMisura TEXT);
INSERT INTO tblTipoUnitaMisura VALUES (1, 'V');

CREATE TABLE tblTipoProva (IDTipoProva INTEGER, Descrizione TEXT, Template TEXT, tp_icona INTEGER, tp_exe TEXT, tp_gruppo INTEGER, tp_tipo INTEGER, IDTraduzione INTEGER);
INSERT INTO tblTipoProva VALUES
	(10, 'Prova base', 'BASE', 0, 'BASE', 0, 0, 101),
	(100, 'Prova locale', 'LOC', 0, 'LOC', 1, 1, 101),
	(111, 'Prove di OBD Matrix', 'VECCHIO', 1, 'VECCHIO', 0, 1, 160);

CREATE TABLE tblVeicoli (Targa TEXT, VarianteVeicolo TEXT, Categoria TEXT, Marca TEXT, Modello TEXT, Motorizzazione TEXT, CodiceMotore TEXT, Silhouette TEXT, Periodo TEXT, Pathid TEXT);
INSERT INTO tblVeicoli VALUES
	('AB123CD', 'vecchia', 'AUTO', 'FIAT', 'PUNTO', '1.2', '188A4000', 'BERLINA', '1999-2003', 'p-vecchio'),
	('EF456GH', 'vecchia', 'AUTO', 'FIAT', 'PANDA', '1.1', '187A1000', 'BERLINA', '2003-2012', 'p-vecchio');

CREATE TABLE tblNazioni (IDNazione INTEGER, Nazione TEXT);
INSERT INTO tblNazioni VALUES (1, 'Italia'), (2, 'Malta');

CREATE TABLE tblInterventi (IDIntervento INTEGER, Targa TEXT);
