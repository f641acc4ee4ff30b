-- Stand-in for the ERP's own tables in the company database: only the tables, and only the columns,
-- that the start and the add-on's queries read. Names are created as the code writes them: quoted,
-- in the ERP's mixed case ("OADM"."MainCurncy"), since the code's SQL quotes them.
-- The host (stubs/Host, which embeds this file) runs it when table "OADM" is missing or its comment
-- differs from the marker at the end; every statement may be run again, so a later version only
-- adds to it and changes the marker (then the host runs it again on existing companies).
-- The admin row takes its values from settings of the session when they are set (the host sets
-- them from its own settings before it runs the file):
--   erp.company_name   "CompnyName"   (default 'Company')
--   erp.main_currency  "MainCurncy"   local currency: EUR for a Slovak company, CZK for a Czech one
-- By hand: psql -v ON_ERROR_STOP=1 -c "SET erp.main_currency = 'CZK'" -f erp.sql (or without the SET).

SELECT pg_advisory_xact_lock(7345002);

-- Company administration: one row.
--   CompnyName      company name
--   MainCurncy      local currency (the start gives it to the main add-on)
--   SysCurrncy      system currency
--   TotalsAccuracy  decimals of totals (admin value "TotalsAccuracy" of the declarations' forms)
--   EnableBranches  'Y' when the company works with branches (admin value "EnableBranches")
CREATE TABLE IF NOT EXISTS "OADM" (
    "CompnyName"     varchar(100) NOT NULL DEFAULT '',
    "MainCurncy"     varchar(3)   NOT NULL DEFAULT 'EUR',
    "SysCurrncy"     varchar(3)   NOT NULL DEFAULT 'EUR',
    "TotalsAccuracy" smallint     NOT NULL DEFAULT 2,
    "EnableBranches" char(1)      NOT NULL DEFAULT 'N'
);
ALTER TABLE "OADM" ADD COLUMN IF NOT EXISTS "CompnyName"     varchar(100) NOT NULL DEFAULT '';
ALTER TABLE "OADM" ADD COLUMN IF NOT EXISTS "MainCurncy"     varchar(3)   NOT NULL DEFAULT 'EUR';
ALTER TABLE "OADM" ADD COLUMN IF NOT EXISTS "SysCurrncy"     varchar(3)   NOT NULL DEFAULT 'EUR';
ALTER TABLE "OADM" ADD COLUMN IF NOT EXISTS "TotalsAccuracy" smallint     NOT NULL DEFAULT 2;
ALTER TABLE "OADM" ADD COLUMN IF NOT EXISTS "EnableBranches" char(1)      NOT NULL DEFAULT 'N';

INSERT INTO "OADM" ("CompnyName", "MainCurncy", "SysCurrncy", "TotalsAccuracy", "EnableBranches")
SELECT COALESCE(NULLIF(current_setting('erp.company_name', true), ''), 'Company'),
       COALESCE(NULLIF(current_setting('erp.main_currency', true), ''), 'EUR'),
       'EUR', 2, 'N'
 WHERE NOT EXISTS (SELECT 1 FROM "OADM");

-- User-field definitions: one row per user field of a table (the DI stand-in's AddUserField records
-- each field it adds; the add-on tests a field by counting its row).
--   TableID  table of the field ("OITM", "@CALLAZA_SKAT")
--   AliasID  the field's name without its U_
CREATE TABLE IF NOT EXISTS "CUFD" (
    "TableID" varchar(128) NOT NULL,
    "AliasID" varchar(128) NOT NULL,
    PRIMARY KEY ("TableID", "AliasID")
);

-- The ERP tables that the add-on's company structure (src/Resources/CALLAZA_Company.xml) gives user
-- fields U_CALLAZA_... at the start: business partners, items, and the marketing documents with their
-- lines. Here only their keys; the columns that the add-on's queries read come with the issues that
-- read them (as ALTER TABLE ... ADD COLUMN IF NOT EXISTS, so that an existing company gets them too).
CREATE TABLE IF NOT EXISTS "OCRD" ("CardCode" varchar(15) NOT NULL PRIMARY KEY);
CREATE TABLE IF NOT EXISTS "OITM" ("ItemCode" varchar(50) NOT NULL PRIMARY KEY);
CREATE TABLE IF NOT EXISTS "OINV" ("DocEntry" integer NOT NULL PRIMARY KEY); -- A/R invoices
CREATE TABLE IF NOT EXISTS "INV1" ("DocEntry" integer NOT NULL, "LineNum" integer NOT NULL, PRIMARY KEY ("DocEntry", "LineNum"));
CREATE TABLE IF NOT EXISTS "ORDR" ("DocEntry" integer NOT NULL PRIMARY KEY); -- sales orders
CREATE TABLE IF NOT EXISTS "RDR1" ("DocEntry" integer NOT NULL, "LineNum" integer NOT NULL, PRIMARY KEY ("DocEntry", "LineNum"));
CREATE TABLE IF NOT EXISTS "ODLN" ("DocEntry" integer NOT NULL PRIMARY KEY); -- deliveries
CREATE TABLE IF NOT EXISTS "DLN1" ("DocEntry" integer NOT NULL, "LineNum" integer NOT NULL, PRIMARY KEY ("DocEntry", "LineNum"));
CREATE TABLE IF NOT EXISTS "OPCH" ("DocEntry" integer NOT NULL PRIMARY KEY); -- A/P invoices
CREATE TABLE IF NOT EXISTS "PCH1" ("DocEntry" integer NOT NULL, "LineNum" integer NOT NULL, PRIMARY KEY ("DocEntry", "LineNum"));
CREATE TABLE IF NOT EXISTS "OPOR" ("DocEntry" integer NOT NULL PRIMARY KEY); -- purchase orders
CREATE TABLE IF NOT EXISTS "POR1" ("DocEntry" integer NOT NULL, "LineNum" integer NOT NULL, PRIMARY KEY ("DocEntry", "LineNum"));
CREATE TABLE IF NOT EXISTS "OPDN" ("DocEntry" integer NOT NULL PRIMARY KEY); -- goods receipt POs
CREATE TABLE IF NOT EXISTS "PDN1" ("DocEntry" integer NOT NULL, "LineNum" integer NOT NULL, PRIMARY KEY ("DocEntry", "LineNum"));
CREATE TABLE IF NOT EXISTS "OQUT" ("DocEntry" integer NOT NULL PRIMARY KEY); -- sales quotations
CREATE TABLE IF NOT EXISTS "QUT1" ("DocEntry" integer NOT NULL, "LineNum" integer NOT NULL, PRIMARY KEY ("DocEntry", "LineNum"));
CREATE TABLE IF NOT EXISTS "ORIN" ("DocEntry" integer NOT NULL PRIMARY KEY); -- A/R credit memos
CREATE TABLE IF NOT EXISTS "RIN1" ("DocEntry" integer NOT NULL, "LineNum" integer NOT NULL, PRIMARY KEY ("DocEntry", "LineNum"));
CREATE TABLE IF NOT EXISTS "ORDN" ("DocEntry" integer NOT NULL PRIMARY KEY); -- returns
CREATE TABLE IF NOT EXISTS "RDN1" ("DocEntry" integer NOT NULL, "LineNum" integer NOT NULL, PRIMARY KEY ("DocEntry", "LineNum"));
CREATE TABLE IF NOT EXISTS "ORPC" ("DocEntry" integer NOT NULL PRIMARY KEY); -- A/P credit memos
CREATE TABLE IF NOT EXISTS "RPC1" ("DocEntry" integer NOT NULL, "LineNum" integer NOT NULL, PRIMARY KEY ("DocEntry", "LineNum"));
CREATE TABLE IF NOT EXISTS "ORPD" ("DocEntry" integer NOT NULL PRIMARY KEY); -- goods returns
CREATE TABLE IF NOT EXISTS "RPD1" ("DocEntry" integer NOT NULL, "LineNum" integer NOT NULL, PRIMARY KEY ("DocEntry", "LineNum"));

COMMENT ON TABLE "OADM" IS 'ERP tables 1';
