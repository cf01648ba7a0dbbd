#!/usr/bin/env bash
# Installs what is missing (Debian), starts PostgreSQL 15, creates the role and database kja,
# loads db/kja.sql, and starts Xvfb on :99 when DISPLAY is unset or :99 and none runs there
# (a lock left by an X server that is gone is removed).
set -euo pipefail
cd "$(dirname "$0")/.."
need=""
for package in mono-devel libgdiplus xvfb postgresql-15; do
    dpkg -s $package >/dev/null 2>&1 || need="$need $package"
done
fc-list :lang=zh 2>/dev/null | grep -q . || need="$need fonts-wqy-microhei"
if [ -n "$need" ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q $need
fi
pg_lsclusters -h | grep -q '^15 *main' || pg_createcluster 15 main
pg_ctlcluster 15 main start 2>/dev/null || true
for i in $(seq 30); do pg_isready -q && break; sleep 1; done
su postgres -c "psql -q -tc \"SELECT 1 FROM pg_roles WHERE rolname = 'kja'\" | grep -q 1 || psql -q -c \"CREATE ROLE kja LOGIN PASSWORD 'kja'\""
su postgres -c "psql -q -tc \"SELECT 1 FROM pg_database WHERE datname = 'kja'\" | grep -q 1 || createdb -O kja kja"
PGPASSWORD=kja PGOPTIONS="-c client_min_messages=warning" psql -q -h localhost -U kja -d kja -v ON_ERROR_STOP=1 -f db/kja.sql
if [ "${DISPLAY:-:99}" = ":99" ] && ! kill -0 $(cat /tmp/.X99-lock 2>/dev/null) 2>/dev/null; then
    rm -f /tmp/.X99-lock /tmp/.X11-unix/X99
    (Xvfb :99 -screen 0 1280x1024x24 >/dev/null 2>&1 &)
    for i in $(seq 20); do [ -S /tmp/.X11-unix/X99 ] && break; sleep 0.5; done
fi
