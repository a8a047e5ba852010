#!/bin/bash
# Sets up the stand-in TORDARIX database on this machine's PostgreSQL 15 cluster: starts the cluster,
# drops and recreates roles tordarix (password tordarix) and misretail (password misretail, the OLAP schema's login)
# and database tordarix, and loads tordarix.sql.
# Idempotent: every run leaves the database at its starter row. Run as root.
set -euo pipefail

here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
cd /

if ! pg_lsclusters -h | awk '$1 == "15" && $2 == "main"' | grep -q .; then
    pg_createcluster 15 main
fi
if ! pg_lsclusters -h | awk '$1 == "15" && $2 == "main" { print $4 }' | grep -q online; then
    pg_ctlcluster 15 main start
fi

runuser -u postgres -- psql -X -q -v ON_ERROR_STOP=1 -d postgres <<'SQL'
SET client_min_messages = warning;
DROP DATABASE IF EXISTS tordarix WITH (FORCE);
DROP ROLE IF EXISTS tordarix;
DROP ROLE IF EXISTS misretail;
CREATE ROLE tordarix LOGIN PASSWORD 'tordarix';
CREATE ROLE misretail LOGIN PASSWORD 'misretail';
CREATE DATABASE tordarix OWNER tordarix;
SQL

runuser -u postgres -- psql -X -q -v ON_ERROR_STOP=1 -d tordarix -f - < "$here/tordarix.sql"
echo "Database tordarix is ready (role tordarix, password tordarix, port 5432)."
