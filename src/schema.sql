-- The program's database: settings, records and the saved queries the program calls by name.
-- Create it with: sqlite3 obveza.db < schema.sql

-- Settings: the value is the fifth column. Names are compared without case, as Jet does.
CREATE TABLE lov (
	id INTEGER PRIMARY KEY,
	ambito TEXT COLLATE NOCASE,
	categoria TEXT COLLATE NOCASE,
	nome TEXT COLLATE NOCASE,
	valore TEXT
);

-- The records; the grid lists those whose tipocontroparte is 'C'.
CREATE TABLE anagrafica (
	id INTEGER PRIMARY KEY,
	tipocontroparte TEXT,
	nominativo TEXT,
	padre TEXT,
	madre TEXT,
	email TEXT,
	sezione TEXT,
	insegnante TEXT,
	anno TEXT
);

-- Saved queries, run by name as stored procedures; their ? parameters bind by position.
CREATE TABLE queries (
	name TEXT PRIMARY KEY COLLATE NOCASE,
	sql TEXT
);

INSERT INTO queries VALUES ('qryGetLov', 'SELECT * FROM lov WHERE ambito = ? AND categoria = ? AND nome = ?');
INSERT INTO queries VALUES ('qrySetLov', 'UPDATE lov SET valore = ? WHERE ambito = ? AND categoria = ? AND nome = ?');
INSERT INTO queries VALUES ('qryGrid', 'SELECT id, nominativo AS NOMINATIVO, padre AS PADRE, madre AS MADRE, email AS [E-MAIL], sezione, insegnante, anno FROM anagrafica WHERE tipocontroparte = ? ORDER BY nominativo');

-- The sender and the SMTP server on this machine (python3-aiosmtpd, see README).
INSERT INTO lov (ambito, categoria, nome, valore) VALUES
	('eNORVEDEX', 'mail', 'MailFromUID', 'segreteria@localhost'),
	('eNORVEDEX', 'mail', 'MailFirma', 'Segreteria'),
	('eNORVEDEX', 'mail', 'MailFromPWD', ''),
	('eNORVEDEX', 'mail', 'MailHost', '127.0.0.1'),
	('eNORVEDEX', 'mail', 'MailPort', '2525'),
	('eNORVEDEX', 'mail', 'MailEnableSsl', 'False'),
	('eNORVEDEX', 'mail', 'MailDefaultCredentials', 'False'),
	('eNORVEDEX', 'mail', 'mailsendusing', '2'),
	('eNORVEDEX', 'mail', 'mailsmtpusessl', 'False'),
	('eNORVEDEX', 'mail', 'mailsmtpauthenticate', '0');

-- The company's data, used in the title and the mails' signature.
INSERT INTO lov (ambito, categoria, nome, valore) VALUES
	('eNORVEDEX', 'azi', 'ragsoc', 'Scuola di Prova'),
	('eNORVEDEX', 'azi', 'indirizzo', 'Via Roma 1'),
	('eNORVEDEX', 'azi', 'localita', 'Milano'),
	('eNORVEDEX', 'azi', 'provincia', 'MI'),
	('eNORVEDEX', 'azi', 'cap', '20100'),
	('eNORVEDEX', 'azi', 'cf', '00000000000'),
	('eNORVEDEX', 'azi', 'piva', '00000000000'),
	('eNORVEDEX', 'azi', 'cognome_r', 'Rossi'),
	('eNORVEDEX', 'azi', 'nome_r', 'Mario');
