#!/usr/bin/env bash
# Installs the game's server database (MariaDB, Debian's package) where it is missing, starts it,
# creates the database chemgame with its user and loads server.sql. Run as root; it can run again.
set -e
cd "$(dirname "$0")"
if ! command -v mariadbd >/dev/null 2>&1 && ! [ -x /usr/sbin/mariadbd ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
if ! mariadb-admin ping >/dev/null 2>&1; then
    service mariadb start
fi
mariadb <<SQL
CREATE DATABASE IF NOT EXISTS chemgame CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'chemgame'@'localhost' IDENTIFIED BY 'chemgame';
CREATE USER IF NOT EXISTS 'chemgame'@'127.0.0.1' IDENTIFIED BY 'chemgame';
GRANT ALL ON chemgame.* TO 'chemgame'@'localhost';
GRANT ALL ON chemgame.* TO 'chemgame'@'127.0.0.1';
SQL
mariadb chemgame < server.sql
echo "MariaDB is up with the database chemgame"
