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
-- lines. Here only their keys; the columns that the add-on's queries read are added further down
-- (as ALTER TABLE ... ADD COLUMN IF NOT EXISTS, so that an existing company gets them too).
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

-- Exchange rates (the client's rates table, form 866): one rate per currency and day, in units of the
-- local currency (OADM "MainCurncy") for one unit of the currency (direct quotation).
--   RateDate  day of the rate
--   Currency  currency code
--   Rate      the rate
CREATE TABLE IF NOT EXISTS "ORTT" (
    "RateDate" date          NOT NULL,
    "Currency" varchar(3)    NOT NULL,
    "Rate"     numeric(19,6) NOT NULL,
    PRIMARY KEY ("RateDate", "Currency")
);

-- Users of the company (the host adds the user who logs on).
--   USER_CODE  the user's code (the DI company's UserName)
--   U_NAME     the user's name
CREATE TABLE IF NOT EXISTS "OUSR" (
    "USER_CODE" varchar(25)  NOT NULL PRIMARY KEY,
    "U_NAME"    varchar(155) NOT NULL DEFAULT ''
);

-- Business partners, items and the marketing documents with their lines: the columns that the
-- client's own forms (stubs/Host/ErpForms) show and save and that the add-on's hook on them
-- (CALLAZA_SAPFORM, selects 2-5) reads.
--   OCRD  CardName name; CardType C customer, S supplier
--   OITM  ItemName name; ItemType I item, F fixed asset (L labour, T travel); InvntItem Y stock item;
--         TreeType N none, S sales BOM (P production, A assembly, T template); NumInBuy / NumInSale
--         inventory units in one purchase / sales unit; BuyUnitMsr / SalUnitMsr those units' names;
--         BWeight1 / SWeight1 weight of one purchase / sales unit in the weight unit BWght1Unit /
--         SWght1Unit (OWGT "UnitCode"); CodeBars bar code
--   headers  DocNum number; CardCode, CardName partner; DocDate posting date, DocDueDate due date,
--            TaxDate document date, VatDate tax date; DocStatus O open, C closed
--   lines    ItemCode, Dscription item and its text; SubCatNum partner's catalogue number; CodeBars
--            bar code; Quantity quantity in the line's unit unitMsr, which holds NumPerMsr inventory
--            units; LineStatus O open, C closed
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "CardName" varchar(100) NOT NULL DEFAULT '';
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "CardType" char(1)      NOT NULL DEFAULT 'C';
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "ItemName"   varchar(100)  NOT NULL DEFAULT '';
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "ItemType"   char(1)       NOT NULL DEFAULT 'I';
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "InvntItem"  char(1)       NOT NULL DEFAULT 'Y';
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "TreeType"   char(1)       NOT NULL DEFAULT 'N';
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "NumInBuy"   numeric(19,6) NOT NULL DEFAULT 1;
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "NumInSale"  numeric(19,6) NOT NULL DEFAULT 1;
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "BuyUnitMsr" varchar(100)  NOT NULL DEFAULT '';
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "SalUnitMsr" varchar(100)  NOT NULL DEFAULT '';
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "BWeight1"   numeric(19,6) NOT NULL DEFAULT 0;
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "BWght1Unit" integer;
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "SWeight1"   numeric(19,6) NOT NULL DEFAULT 0;
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "SWght1Unit" integer;
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "CodeBars"   varchar(254)  NOT NULL DEFAULT '';
DO $$
DECLARE t text;
BEGIN
    FOREACH t IN ARRAY ARRAY['OINV', 'ORDR', 'ODLN', 'OPCH', 'OPOR', 'OPDN', 'OQUT', 'ORIN', 'ORDN', 'ORPC', 'ORPD'] LOOP
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "DocNum" integer', t);
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "CardCode" varchar(15) NOT NULL DEFAULT %L', t, '');
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "CardName" varchar(100) NOT NULL DEFAULT %L', t, '');
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "DocDate" date', t);
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "DocDueDate" date', t);
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "TaxDate" date', t);
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "VatDate" date', t);
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "DocStatus" char(1) NOT NULL DEFAULT %L', t, 'O');
    END LOOP;
    FOREACH t IN ARRAY ARRAY['INV1', 'RDR1', 'DLN1', 'PCH1', 'POR1', 'PDN1', 'QUT1', 'RIN1', 'RDN1', 'RPC1', 'RPD1'] LOOP
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "ItemCode" varchar(50) NOT NULL DEFAULT %L', t, '');
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "Dscription" varchar(100) NOT NULL DEFAULT %L', t, '');
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "SubCatNum" varchar(50) NOT NULL DEFAULT %L', t, '');
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "CodeBars" varchar(254) NOT NULL DEFAULT %L', t, '');
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "Quantity" numeric(19,6) NOT NULL DEFAULT 0', t);
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "unitMsr" varchar(100) NOT NULL DEFAULT %L', t, '');
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "NumPerMsr" numeric(19,6) NOT NULL DEFAULT 1', t);
        EXECUTE format('ALTER TABLE %I ADD COLUMN IF NOT EXISTS "LineStatus" char(1) NOT NULL DEFAULT %L', t, 'O');
    END LOOP;
END $$;

-- Weight units (SAPFORM select 9: kg = weight x "UnitWeight" / 1000000), with the units a new
-- company has.
--   UnitCode    the unit's number (OITM "BWght1Unit" / "SWght1Unit")
--   UnitName    its name
--   UnitWeight  its weight in milligrams
CREATE TABLE IF NOT EXISTS "OWGT" (
    "UnitCode"   integer       NOT NULL PRIMARY KEY,
    "UnitName"   varchar(20)   NOT NULL DEFAULT '',
    "UnitWeight" numeric(19,6) NOT NULL DEFAULT 0
);
INSERT INTO "OWGT" ("UnitCode", "UnitName", "UnitWeight")
VALUES (1, 'mg', 1), (2, 'g', 1000), (3, 'kg', 1000000), (4, 't', 1000000000)
ON CONFLICT DO NOTHING;

-- Formatted searches: a user's query (OUQR) put on a field of one of the client's forms (CSHS); the
-- client's value picker of that field lists the query's rows (stubs/Host/ErpForms/Picker.srf).
--   OUQR  IntrnalKey the query's number; QName its name; QString its SQL
--   CSHS  FormID form type; ItemID item; ColID column ("-1" for an item that is no matrix);
--         QueryId the query (OUQR "IntrnalKey")
CREATE TABLE IF NOT EXISTS "OUQR" (
    "IntrnalKey" integer      NOT NULL PRIMARY KEY,
    "QName"      varchar(100) NOT NULL DEFAULT '',
    "QString"    text         NOT NULL DEFAULT ''
);
CREATE TABLE IF NOT EXISTS "CSHS" (
    "FormID"  varchar(20) NOT NULL,
    "ItemID"  varchar(50) NOT NULL,
    "ColID"   varchar(50) NOT NULL DEFAULT '-1',
    "QueryId" integer     NOT NULL,
    PRIMARY KEY ("FormID", "ItemID", "ColID")
);

-- User tables: one row per user table of the company (the DI stand-in's AddUserTable records each
-- table it creates, as the client does; the add-on finds the client's form of a table here).
--   TableName  the table's name without its @ ("CALLAZA_IOCS")
--   Descr      its description
--   FormType   the type of the client's form of the table ("UDT_" + TableName)
--   MenuUID    the client's menu that opens that form ("UDTM_" + TableName)
-- A company whose user tables were made before this table existed gets their rows here.
CREATE TABLE IF NOT EXISTS "OUTB" (
    "TableName" varchar(50)  NOT NULL PRIMARY KEY,
    "Descr"     varchar(254) NOT NULL DEFAULT '',
    "FormType"  varchar(50)  NOT NULL DEFAULT '',
    "MenuUID"   varchar(50)  NOT NULL DEFAULT ''
);
INSERT INTO "OUTB" ("TableName", "Descr", "FormType", "MenuUID")
SELECT substr(c.relname, 2), COALESCE(obj_description(c.oid, 'pg_class'), ''), 'UDT_' || substr(c.relname, 2), 'UDTM_' || substr(c.relname, 2)
  FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
 WHERE n.nspname = current_schema() AND c.relkind = 'r' AND c.relname LIKE '@%'
ON CONFLICT DO NOTHING;

-- User fields (CUFD): also the field's description and its length (the company settings offer the
-- document header's user fields long enough to hold a VAT number); NULL for the fields that the DI
-- stand-in records.
ALTER TABLE "CUFD" ADD COLUMN IF NOT EXISTS "Descr" varchar(254);
ALTER TABLE "CUFD" ADD COLUMN IF NOT EXISTS "EditSize" integer;

-- Branches (the company works with them when "OADM"."EnableBranches" = 'Y'; the declarations' branch
-- filter CALLAZA_FZPOB lists the branches of the user):
--   OBPL  BPLId the branch, BPLName its name, BPLFrName its foreign name, TaxIdNum its tax ID, Street,
--         City, Disabled 'Y' for a branch no longer used
--   USR6  UserCode the user (OUSR "USER_CODE") who works for the branch BPLId
CREATE TABLE IF NOT EXISTS "OBPL" (
    "BPLId"     integer      NOT NULL PRIMARY KEY,
    "BPLName"   varchar(100) NOT NULL DEFAULT '',
    "BPLFrName" varchar(100) NOT NULL DEFAULT '',
    "TaxIdNum"  varchar(32)  NOT NULL DEFAULT '',
    "Street"    varchar(100) NOT NULL DEFAULT '',
    "City"      varchar(100) NOT NULL DEFAULT '',
    "Disabled"  char(1)      NOT NULL DEFAULT 'N'
);
CREATE TABLE IF NOT EXISTS "USR6" (
    "UserCode" varchar(25) NOT NULL,
    "BPLId"    integer     NOT NULL,
    PRIMARY KEY ("UserCode", "BPLId")
);

-- Currencies of the company (the client's rates form 866 has a column for each but the local
-- currency), with a few common ones in a new company; the local currency and the currencies of
-- rates entered before this table existed are added.
--   CurrCode  the currency's code
CREATE TABLE IF NOT EXISTS "OCRN" ("CurrCode" varchar(3) NOT NULL PRIMARY KEY);
INSERT INTO "OCRN" ("CurrCode")
VALUES ('CHF'), ('CZK'), ('EUR'), ('GBP'), ('HUF'), ('PLN'), ('USD')
ON CONFLICT DO NOTHING;
INSERT INTO "OCRN" ("CurrCode")
SELECT "MainCurncy" FROM "OADM" UNION SELECT "Currency" FROM "ORTT"
ON CONFLICT DO NOTHING;

COMMENT ON TABLE "OADM" IS 'ERP tables 7';
