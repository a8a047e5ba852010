-- Stand-in for the TORDARIX Oracle database, on PostgreSQL: the tables HOAutoUpdate2 reads and writes,
-- and views for the parts of Oracle's catalog it queries (ALL_TABLES, DBA_TABLES, V$SESSION).
-- Run by psql as superuser against an existing empty database tordarix owned by role tordarix;
-- every object is created as role tordarix, so it owns them, and unqualified names resolve in schema public.

-- Oracle's V$SESSION.MACHINE names the client's machine; sessions from this machine get this name (psql runs `uname -n`).
\set machine `uname -n`

-- V$SESSION shows every session, also those of other roles.
GRANT pg_read_all_stats TO tordarix;

SET ROLE tordarix;

CREATE SCHEMA gateway;

-- DB versions are stored dotted and unpadded ('11.136.0'); the program pads them to 011136000.
CREATE TABLE gateway.packdef
(
    db_version varchar(20),
    cp varchar(20),
    webcp varchar(20),
    sw_version varchar(20),
    sw_serial varchar(50),
    sw_licensedata text,
    mis_version varchar(20),
    locked varchar(1),
    application varchar(100),
    reason varchar(400),
    versionupdated integer,
    chk_upd_threshold_date timestamp
);

INSERT INTO gateway.packdef (db_version, cp, webcp, sw_version, sw_serial, sw_licensedata, mis_version, locked, application, reason, versionupdated)
VALUES ('11.136.0', 'CP136', 'WEB136', '11.136.0', 'HO-00042', '', '1', 'N', '', '', 0);

CREATE TABLE gateway.patch_history
(
    patch_version varchar(20),
    status integer,
    applied_on timestamp DEFAULT now()
);

-- A patch script sets updstatus to 1 when it has run to its end; the program sets it to 0 before each run.
CREATE TABLE dbupdatestatus
(
    updstatus integer
);

-- Where the TORDARIX licensing service listens; nothing here runs it.
CREATE TABLE licssetting
(
    servername varchar(100),
    port varchar(10),
    domain varchar(100),
    username varchar(100),
    password varchar(100)
);

INSERT INTO licssetting (servername, port, domain, username, password)
VALUES ('localhost', '8523', '', '', '');

-- The OLAP patch has run and OLAP is configured 'Same as Production DB': the OLAP schema is MISRETAIL on this database.
-- MisretailPwd holds MISRETAIL's password 'misretail' as HOAutoUpdateDataAccess.Encrypt gives it.
CREATE TABLE gateway.mis_connection_config
(
    connection_key varchar(50),
    value varchar(400)
);

INSERT INTO gateway.mis_connection_config (connection_key, value)
VALUES ('MisretailPwd', '%!)_dAj!$'),
       ('ReadDBDataSource', '(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=localhost)(PORT=5432))(CONNECT_DATA=(SERVICE_NAME=tordarix)))'),
       ('ProductionDBAsWriteDB', 'Y'),
       ('WriteDBDataSource', '');

-- OLAP cube refresh sessions in progress; none.
CREATE TABLE olap_cube_session
(
    session_id integer,
    started_on timestamp
);

-- Oracle's catalog answers names in upper case; a table in schema public belongs to its owner, as in an Oracle user's own schema.
CREATE VIEW dba_tables AS
SELECT upper(CASE WHEN n.nspname = 'public' THEN pg_get_userbyid(c.relowner)::text ELSE n.nspname::text END) AS owner,
       upper(c.relname::text) AS table_name
FROM pg_catalog.pg_class c
JOIN pg_catalog.pg_namespace n ON n.oid = c.relnamespace
WHERE c.relkind IN ('r', 'p')
  AND n.nspname NOT IN ('pg_catalog', 'information_schema', 'pg_toast');

CREATE VIEW all_tables AS
SELECT upper(CASE WHEN t.table_schema = 'public' THEN c.tableowner::text ELSE t.table_schema::text END) AS owner,
       upper(t.table_name::text) AS table_name
FROM information_schema.tables t
JOIN pg_catalog.pg_tables c ON c.schemaname = t.table_schema AND c.tablename = t.table_name
WHERE t.table_type = 'BASE TABLE'
  AND t.table_schema NOT IN ('pg_catalog', 'information_schema');

-- MODULE and PROGRAM are the application name the client gave (the stand-in ODP.NET gives its program's file name).
CREATE VIEW v$session AS
SELECT a.pid AS sid,
       upper(a.usename::text) AS username,
       CASE WHEN a.state = 'active' THEN 'ACTIVE' ELSE 'INACTIVE' END AS status,
       CASE WHEN a.client_addr IS NULL OR host(a.client_addr) IN ('127.0.0.1', '::1')
            THEN :'machine'
            ELSE COALESCE(a.client_hostname, host(a.client_addr))
       END AS machine,
       a.application_name AS program,
       a.application_name AS module,
       a.backend_start AS logon_time
FROM pg_catalog.pg_stat_activity a
WHERE a.backend_type = 'client backend';

-- CALL DBMS_UTILITY.COMPILE_SCHEMA(USER, FALSE) recompiles a schema's invalid objects on Oracle.
-- PostgreSQL keeps no invalid objects, so there is nothing to recompile.
CREATE SCHEMA dbms_utility;

CREATE PROCEDURE dbms_utility.compile_schema(schema text, compile_all boolean DEFAULT true)
LANGUAGE plpgsql
AS $$
BEGIN
    NULL;
END
$$;

RESET ROLE;

-- MISRETAIL's own schema, found first for its unqualified names; its PACKDEF holds the OLAP database's MIS_VERSION.
CREATE SCHEMA misretail AUTHORIZATION misretail;

SET ROLE misretail;

CREATE TABLE misretail.packdef
(
    mis_version varchar(20)
);

INSERT INTO misretail.packdef (mis_version) VALUES ('1');

RESET ROLE;
