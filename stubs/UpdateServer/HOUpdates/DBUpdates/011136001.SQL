-- TORDARIX database patch 11.136.1 (from 11.136.0), for the stand-in database (PostgreSQL) and the SQL*Plus stand-in.
-- Arguments: &1 system password, &2 user, &3 password, &4 data source, &5 spool output path.
SET ECHO OFF
SET FEEDBACK ON
SPOOL &5
PROMPT Applying TORDARIX database patch 11.136.1 (user &2)

UPDATE gateway.packdef SET db_version = '11.136.1', cp = 'CP136';

INSERT INTO gateway.patch_history (patch_version, status, applied_on) VALUES ('011136001', 1, now());

UPDATE dbupdatestatus SET updstatus = 1;

PROMPT TORDARIX database patch 11.136.1 applied.
SPOOL OFF
EXIT
