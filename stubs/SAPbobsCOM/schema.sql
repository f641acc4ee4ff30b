-- Stand-in for the company database's own SQL dialect (the DI API stand-in's schema file).
-- The add-on's SQL speaks the HANA dialect; PostgreSQL lacks a few of its functions and its
-- catalogue view. This file defines exactly those that the add-on's SQL text uses:
--   TO_VARCHAR(date|timestamp|number [, format])  text of a value, with a to_char format
--   IFNULL(a, b)                                   first non-NULL of two values
--   SYS.OBJECTS (SCHEMA_NAME, OBJECT_NAME, OBJECT_TYPE)  the catalogue of tables, views,
--                                                  sequences, indexes, functions and procedures
-- (CURRENT_SCHEMA, CURRENT_DATE, TO_DATE and N'...' literals are PostgreSQL's own.)
-- It is embedded in SAPbobsCOM.dll and run by Company.Connect() when the marker comment on
-- schema sys differs from the one below; it can also be run by hand (psql -f schema.sql).
-- Every statement may be run again.

CREATE SCHEMA IF NOT EXISTS sys;

-- TO_VARCHAR with a format: the format letters of dates (YYYY, YY, MM, DD, HH24, MI, SS ...)
-- and of numbers (9, 0, D, G ...) are those of to_char.
CREATE OR REPLACE FUNCTION public.to_varchar(d date, fmt text) RETURNS varchar
    LANGUAGE sql IMMUTABLE AS $$ SELECT to_char(d::timestamp, fmt)::varchar $$;
CREATE OR REPLACE FUNCTION public.to_varchar(t timestamp, fmt text) RETURNS varchar
    LANGUAGE sql IMMUTABLE AS $$ SELECT to_char(t, fmt)::varchar $$;
CREATE OR REPLACE FUNCTION public.to_varchar(t timestamptz, fmt text) RETURNS varchar
    LANGUAGE sql STABLE AS $$ SELECT to_char(t, fmt)::varchar $$;
CREATE OR REPLACE FUNCTION public.to_varchar(n numeric, fmt text) RETURNS varchar
    LANGUAGE sql IMMUTABLE AS $$ SELECT to_char(n, fmt)::varchar $$;
CREATE OR REPLACE FUNCTION public.to_varchar(n double precision, fmt text) RETURNS varchar
    LANGUAGE sql IMMUTABLE AS $$ SELECT to_char(n, fmt)::varchar $$;

-- TO_VARCHAR without a format: dates as YYYY-MM-DD, timestamps as YYYY-MM-DD HH24:MI:SS,
-- anything else as its text.
CREATE OR REPLACE FUNCTION public.to_varchar(d date) RETURNS varchar
    LANGUAGE sql IMMUTABLE AS $$ SELECT to_char(d::timestamp, 'YYYY-MM-DD')::varchar $$;
CREATE OR REPLACE FUNCTION public.to_varchar(t timestamp) RETURNS varchar
    LANGUAGE sql IMMUTABLE AS $$ SELECT to_char(t, 'YYYY-MM-DD HH24:MI:SS')::varchar $$;
CREATE OR REPLACE FUNCTION public.to_varchar(s text) RETURNS varchar
    LANGUAGE sql IMMUTABLE AS $$ SELECT s::varchar $$;
CREATE OR REPLACE FUNCTION public.to_varchar(x anyelement) RETURNS varchar
    LANGUAGE sql STABLE AS $$ SELECT x::text::varchar $$;

-- IFNULL: both arguments are brought to a common type (IFNULL(numeric_column, 0) and
-- IFNULL(varchar_column, '') both work).
CREATE OR REPLACE FUNCTION public.ifnull(a anycompatible, b anycompatible) RETURNS anycompatible
    LANGUAGE sql IMMUTABLE AS $$ SELECT COALESCE(a, b) $$;

-- SYS.OBJECTS: one row per table, view, sequence, index, function and procedure of every schema.
-- Column names are unquoted, so SCHEMA_NAME, OBJECT_NAME and OBJECT_TYPE find them.
CREATE OR REPLACE VIEW sys.objects AS
    SELECT n.nspname::varchar(256) AS schema_name,
           p.proname::varchar(256) AS object_name,
           (CASE p.prokind WHEN 'p' THEN 'PROCEDURE' ELSE 'FUNCTION' END)::varchar(32) AS object_type
      FROM pg_catalog.pg_proc p
      JOIN pg_catalog.pg_namespace n ON n.oid = p.pronamespace
    UNION ALL
    SELECT n.nspname::varchar(256),
           c.relname::varchar(256),
           (CASE c.relkind WHEN 'r' THEN 'TABLE' WHEN 'p' THEN 'TABLE' WHEN 'f' THEN 'TABLE'
                           WHEN 'v' THEN 'VIEW' WHEN 'm' THEN 'VIEW'
                           WHEN 'S' THEN 'SEQUENCE' ELSE 'INDEX' END)::varchar(32)
      FROM pg_catalog.pg_class c
      JOIN pg_catalog.pg_namespace n ON n.oid = c.relnamespace
     WHERE c.relkind IN ('r', 'p', 'f', 'v', 'm', 'S', 'i', 'I');

COMMENT ON SCHEMA sys IS 'DI stand-in schema 1';
