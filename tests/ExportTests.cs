// Output: the export of the declarations of a period and reporting unit into a message CALLAZA_FZGS (menu
// CALLAZA_IS_GenerXML: an XML file for SK, a CSV file for CZ, written into the folder of the user settings
// and logged in "@CALLAZA_IOSPR"), the list of sent messages CALLAZA_FZSPR (menu CALLAZA_IS_Spravy) and a
// message CALLAZA_FDSPR, through the host. The reporting unit, the contact person, the user settings, the
// declarations and their lines are seeded with INSERTs; the check of the lines calls a stored procedure
// that is not here, so the export asks whether to go on after its message (answered with the buttons).
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Xunit;
using static CALLAZA.INTRASTAT.Tests.Db;

namespace CALLAZA.INTRASTAT.Tests
{
    public class ExportTests
    {
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "intrastat-export-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Reporting unit 1 (its declarations: 1 full SK, Y Czech), contact person 1 and the user
        /// settings of manager with the folder of the XML files.</summary>
        private static void Seed(TestSession s, string form, string folder)
        {
            Run(s, "INSERT INTO \"@CALLAZA_IOSJ\" (Code, Name, U_CALLAZA_OSJ, U_CALLAZA_NAZ, U_CALLAZA_DIC, U_CALLAZA_COJ, U_CALLAZA_UL, U_CALLAZA_PSC, U_CALLAZA_OBEC,"
                + " U_CALLAZA_ODOS, U_CALLAZA_PRIJ, U_CALLAZA_ZAST, U_CALLAZA_DAS) VALUES ('00000001', '00000001', 1, 'Unit One', 'SK2020123401', '000', 'Hlavná 1', '81101', 'Bratislava',"
                + " @p0, @p0, 'N', DATE '2010-01-01')", form);
            Run(s, "INSERT INTO \"@CALLAZA_IOKO\" (Code, Name, U_CALLAZA_OKO, U_CALLAZA_MENO, U_CALLAZA_PRIE, U_CALLAZA_UL, U_CALLAZA_PSC, U_CALLAZA_OBEC, U_CALLAZA_TEL, U_CALLAZA_MAIL,"
                + " U_CALLAZA_DAS) VALUES ('00000001', '00000001', 1, 'Jana', 'Nová', 'Krátka 2', '81102', 'Bratislava', '+421 2 1234', 'jana@example.sk', DATE '2010-01-01')");
            Run(s, "INSERT INTO \"@CALLAZA_IONAS\" (Code, Name, U_CALLAZA_ONAS, U_CALLAZA_USER, U_CALLAZA_OSJ, U_CALLAZA_OKO, U_CALLAZA_DIR) VALUES ('00000001', '00000001', 1, 'manager', 1, 1, @p0)", folder);
        }

        /// <summary>A declaration of unit 1 (type, flow, period 03/2024, function code, state R or O, local currency).</summary>
        private static void Declaration(TestSession s, int id, string type, string flow, string fc, string state, string currency)
        {
            Run(s, "INSERT INTO \"@CALLAZA_IOHLA\" (Code, Name, U_CALLAZA_OHLA, U_CALLAZA_CISH, U_CALLAZA_TOK, U_CALLAZA_MES, U_CALLAZA_ROK, U_CALLAZA_ZJED, U_CALLAZA_FC, U_CALLAZA_STAV,"
                + " U_CALLAZA_OSJ, U_CALLAZA_OKO, U_CALLAZA_USER, U_CALLAZA_BLK, U_CALLAZA_BULK, U_CALLAZA_LC) VALUES (@p0, @p0, @p1, @p1, @p2, '03', 2024, @p3, @p4, @p5, 1, 1, 'manager', 'N', 'N', @p6)",
                id.ToString("D8"), id, flow, type, fc, state, currency);
        }

        /// <summary>Two lines of declaration 1: 84713000 to DE (12.5 kg, 4.2 pieces, 1000.40, partner DE123456789)
        /// and 85171300 to AT (0.4 kg, no supplementary unit, 250, no partner).</summary>
        private static void Lines(TestSession s)
        {
            Run(s, "INSERT INTO \"@CALLAZA_IHLA1\" (Code, Name, U_CALLAZA_HLA1, U_CALLAZA_OHLA, U_CALLAZA_CISR, U_CALLAZA_KOD, U_CALLAZA_DSC, U_CALLAZA_CLST, U_CALLAZA_KPOV, U_CALLAZA_REG,"
                + " U_CALLAZA_DOA, U_CALLAZA_DOB, U_CALLAZA_DP, U_CALLAZA_DOPR, U_CALLAZA_IDOP, U_CALLAZA_MJ, U_CALLAZA_MNOZ, U_CALLAZA_HMOT, U_CALLAZA_SUMF, U_CALLAZA_CURR, U_CALLAZA_SUMS,"
                + " U_CALLAZA_KUM, U_CALLAZA_TD, U_CALLAZA_SZ)"
                + " VALUES ('00000001', '00000001', 1, 1, 1, '84713000', 'Laptops', 'DE', 'CN', '01', '1', '1', 'EXW', '3', 'DE123456789', 'p/st', 4.2, 12.5, 1000.40, 'EUR', 1000.40, 'N', 'ST', 'AB'),"
                + " ('00000002', '00000002', 2, 1, 2, '85171300', 'Phones', 'AT', 'CN', '01', '1', '1', 'DAP', '3', '', '', 0, 0.4, 250, 'EUR', 250, 'N', 'ST', '')");
        }

        /// <summary>Chooses 03/2024 in the export and presses Generate, answering the next message boxes
        /// with button 1 (the check's message for each declaration, then going on and generating).</summary>
        private static string Generate(TestSession s, int answers)
        {
            s.Execute("select CALLAZA_FZGS CALLAZA_CMES 03");
            s.Execute("select CALLAZA_FZGS CALLAZA_CROK 2024");
            for (int i = 0; i < answers; i++) s.Execute("answer 1");
            return s.Execute("press CALLAZA_FZGS 5");
        }

        private const string Message = "SELECT Code || '|' || U_CALLAZA_CISS || '|' || U_CALLAZA_NAZS || '|' || U_CALLAZA_POCH || '|' || U_CALLAZA_USER || '|' || U_CALLAZA_MES || '|'"
            + " || U_CALLAZA_ROK || '|' || U_CALLAZA_SJ || '|' || TO_CHAR(U_CALLAZA_DATE, 'YYYYMMDD') FROM \"@CALLAZA_IOSPR\"";
        private const string States = "SELECT STRING_AGG(U_CALLAZA_OHLA || ':' || U_CALLAZA_STAV || ':' || IFNULL(CAST(U_CALLAZA_OSPR AS VARCHAR(10)), '-'), ',' ORDER BY U_CALLAZA_OHLA) FROM \"@CALLAZA_IOHLA\"";

        // Job 1 (SK): the declarations of the period not sent yet go into one INSTAT XML message in the
        // folder of the user settings, the message is logged, the declarations are marked sent with it and
        // the message opens.
        [Fact]
        public void TheExportWritesTheXmlMessageLogsItAndMarksTheDeclarationsSent()
        {
            string folder = NewFolder();
            try
            {
                using (var s = TestSession.Start())
                {
                    Seed(s, "1", folder);
                    Declaration(s, 1, "1", "D", "O", "R", "EUR");
                    Lines(s);
                    Declaration(s, 2, "1", "A", "O", "O", "EUR");
                    // the company's limit of lines of a message
                    s.Execute("menu CALLAZA_IS_NastaveniaS");
                    s.Execute("set CALLAZA_FDNAS CALLAZA_ELRH 1000");
                    s.Execute("press CALLAZA_FDNAS 1");
                    s.Execute("close CALLAZA_FDNAS");

                    Assert.Contains("Form opened: CALLAZA_FZGS_", s.Execute("menu CALLAZA_IS_GenerXML"));
                    string output = Generate(s, 3);
                    Assert.Contains("MessageBox: The XML message was generated.", output);
                    Assert.Contains("Form closed: CALLAZA_FZGS_", output);
                    Assert.Contains("Form opened: CALLAZA_FDSPR_", output);
                    string today = DateTime.Today.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                    Assert.Equal("00000001|1|AA00001|1|manager|03|2024|1|" + today, Value(s, Message));
                    Assert.Equal("1:O:1,2:O:-", Value(s, States));
                    string form = s.Execute("show CALLAZA_FDSPR");
                    Assert.Contains("CALLAZA_EOSPR@ [edit] = \"1\"", form);
                    Assert.Contains("CALLAZA_ENAZS [edit] = \"AA00001\"", form);

                    string file = Value(s, "SELECT U_CALLAZA_SUB FROM \"@CALLAZA_IOSPR\"");
                    Assert.StartsWith(folder, file);
                    Assert.EndsWith("_00001.xml", file);
                    Assert.Contains("2024-03", file);
                    Assert.True(File.Exists(file));
                    var xml = new XmlDocument();
                    xml.Load(file);
                    XmlElement root = xml.DocumentElement;
                    Assert.Equal("INSTAT", root.Name);
                    Assert.Equal("instat62.xsd", root.GetAttribute("noNamespaceSchemaLocation", "http://www.w3.org/2001/XMLSchema-instance"));
                    Assert.Equal("AA00001|1", Text(root, "Envelope/envelopeId") + "|" + Text(root, "Envelope/numberOfDeclarations"));
                    var sender = (XmlElement)root.SelectSingleNode("Envelope/Party");
                    Assert.Equal("PSI|sender|SK2020123401|Unit One|Hlavná 1", sender.GetAttribute("partyType") + "|" + sender.GetAttribute("partyRole") + "|"
                        + Text(sender, "partyId") + "|" + Text(sender, "partyName") + "|" + Text(sender, "Address/streetName"));
                    XmlNode declaration = root.SelectSingleNode("Envelope/Declaration");
                    Assert.Equal("1|2024-03|SK2020123401|1|D|EUR|2|O", Text(declaration, "declarationId") + "|" + Text(declaration, "referencePeriod") + "|" + Text(declaration, "PSIId")
                        + "|" + Text(declaration, "declarationTypeCode") + "|" + Text(declaration, "flowCode") + "|" + Text(declaration, "currencyCode")
                        + "|" + Text(declaration, "totalNumberLines") + "|" + Text(declaration, "Function/functionCode"));
                    Assert.Equal("Jana Nová", Text(declaration, "Party/ContactPerson/contactPersonName"));
                    XmlNodeList items = declaration.SelectNodes("Item");
                    Assert.Equal(2, items.Count);
                    // EUR amounts rounded up, mass and quantity to whole units (at least 1), the partner's VAT ID
                    Assert.Equal("1|84713000|p/st|DE|1001|13|5|CN|DE123456789|11|EXW|3", Item(items[0]));
                    Assert.Equal("2|85171300||AT|250|1||CN|QV999999999999|11|DAP|3", Item(items[1]));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private static string Text(XmlNode node, string path)
        {
            XmlNode found = node.SelectSingleNode(path);
            return found == null ? "" : found.InnerText;
        }

        private static string Item(XmlNode item)
        {
            return Text(item, "itemNumber") + "|" + Text(item, "CN8/CN8Code") + "|" + Text(item, "CN8/SUCode") + "|" + Text(item, "MSConsDestCode") + "|" + Text(item, "invoicedAmount")
                + "|" + Text(item, "netMass") + "|" + Text(item, "quantityInSU") + "|" + Text(item, "countryOfOriginCode") + "|" + Text(item, "partnerId")
                + "|" + Text(item, "NatureOfTransaction/natureOfTransactionACode") + Text(item, "NatureOfTransaction/natureOfTransactionBCode")
                + "|" + Text(item, "DeliveryTerms/TODCode") + "|" + Text(item, "modeOfTransportCode");
        }

        // Job 1 (CZ): one CSV message for all declarations of the period, a declaration without lines as
        // its negative row.
        [Fact]
        public void TheCzechExportWritesTheCsvMessageWithTheNegativeRowOfADeclarationWithoutLines()
        {
            string folder = NewFolder();
            try
            {
                using (var s = TestSession.Start("CZ"))
                {
                    Seed(s, "Y", folder);
                    Declaration(s, 1, "Y", "D", "O", "R", "CZK");
                    Lines(s);
                    Declaration(s, 2, "Y", "A", "N", "R", "CZK");

                    s.Execute("menu CALLAZA_IS_GenerXML");
                    string output = Generate(s, 4);
                    Assert.Contains("MessageBox: The CSV message was generated.", output);
                    Assert.Contains("Form opened: CALLAZA_FDSPR_", output);
                    Assert.Equal("1:O:1,2:O:1", Value(s, States));
                    Assert.StartsWith("00000001|1|AA00001|2|manager|03|2024|1|", Value(s, Message));

                    string file = Value(s, "SELECT U_CALLAZA_SUB FROM \"@CALLAZA_IOSPR\"");
                    Assert.StartsWith(folder, file);
                    Assert.EndsWith("_00001.csv", file);
                    Assert.Equal(new[]
                    {
                        "03;2024;2020123401;A;;;;;;;;NN;;;;;;;NEGATIVNÍ;*",
                        "03;2024;2020123401;D;DE123456789;DE;;CN;11;3;EXW;ST;84713000;AB;;13.000;4.000;1001;;*",
                        "03;2024;2020123401;D;;AT;;CN;11;3;DAP;ST;85171300;;;0.400;0.000;250;;*",
                    }, File.ReadAllLines(file));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // The export needs user settings, and a period whose declarations are not all sent yet.
        [Fact]
        public void TheExportRefusesAUserWithoutSettingsAndAPeriodWithNothingToSend()
        {
            string folder = NewFolder();
            try
            {
                using (var s = TestSession.Start())
                {
                    string output = s.Execute("menu CALLAZA_IS_GenerXML");
                    Assert.Contains("User manager has no Intrastat user settings", output);
                    Assert.DoesNotContain("Form opened", output);

                    Seed(s, "1", folder);
                    Declaration(s, 1, "1", "D", "O", "O", "EUR");
                    s.Execute("menu CALLAZA_IS_GenerXML");
                    output = Generate(s, 0);
                    Assert.Contains("MessageBox: The reporting unit has no declaration of this period that is not sent yet.", output);
                    Assert.DoesNotContain("Form closed", output);
                    Assert.Equal("0", Value(s, "SELECT COUNT(*) FROM \"@CALLAZA_IOSPR\""));
                    Assert.Empty(Directory.GetFileSystemEntries(folder));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // Job 2: the sent messages are searched by number and dates; a message opens with its file and
        // lists its declarations; its file opens in the outside viewer when it exists; the list is
        // searched again afterwards.
        [Fact]
        public void TheSentMessagesAreSearchedAndAMessageShowsItsDeclarationsAndOpensItsFile()
        {
            string folder = NewFolder();
            try
            {
                using (var s = TestSession.Start("CZ"))
                {
                    Seed(s, "Y", folder);
                    string file = Path.Combine(folder, "2024-03-15_101500_00002.csv");
                    File.WriteAllText(file, "03;2024;2020123401;A;;;;;;;;NN;;;;;;;NEGATIVNÍ;*\r\n");
                    Run(s, "INSERT INTO \"@CALLAZA_IOSPR\" (Code, Name, U_CALLAZA_CISS, U_CALLAZA_NAZS, U_CALLAZA_DATE, U_CALLAZA_TIME, U_CALLAZA_POCH, U_CALLAZA_USER, U_CALLAZA_SUB, U_CALLAZA_SJ)"
                        + " VALUES ('00000001', '00000001', 1, 'AA00001', DATE '2024-02-10', '0930', 1, 'manager', @p0, 1), ('00000002', '00000002', 2, 'AA00002', DATE '2024-04-12', '1015', 2, 'manager', @p1, 1)",
                        Path.Combine(folder, "old.csv"), file);
                    Declaration(s, 1, "Y", "D", "O", "O", "CZK");
                    Declaration(s, 2, "Y", "A", "N", "O", "CZK");
                    Declaration(s, 3, "Y", "D", "O", "O", "CZK");
                    Run(s, "UPDATE \"@CALLAZA_IOHLA\" SET U_CALLAZA_OSPR = CASE WHEN U_CALLAZA_OHLA = 3 THEN 1 ELSE 2 END");

                    Assert.Contains("Form opened: CALLAZA_FZSPR_", s.Execute("menu CALLAZA_IS_Spravy"));
                    string list = s.Execute("show CALLAZA_FZSPR");
                    Assert.Contains("| 1 | 1 | AA00001 | 10.02.2024 |", list);
                    Assert.Contains("| 2 | 2 | AA00002 | 12.04.2024 |", list);
                    s.Execute("set CALLAZA_FZSPR CALLAZA_ECISS 2");
                    s.Execute("press CALLAZA_FZSPR 5");
                    list = s.Execute("show CALLAZA_FZSPR");
                    Assert.DoesNotContain("AA00001", list);
                    Assert.Contains("AA00002", list);
                    s.Execute("set CALLAZA_FZSPR CALLAZA_ECISS ");
                    s.Execute("set CALLAZA_FZSPR CALLAZA_EDAOD 01.02.2024");
                    s.Execute("set CALLAZA_FZSPR CALLAZA_EDADO 31.03.2024");
                    s.Execute("press CALLAZA_FZSPR 5");
                    list = s.Execute("show CALLAZA_FZSPR");
                    Assert.Contains("AA00001", list);
                    Assert.DoesNotContain("AA00002", list);
                    s.Execute("set CALLAZA_FZSPR CALLAZA_EDADO 30.04.2024");
                    s.Execute("set CALLAZA_FZSPR CALLAZA_EDAOD 01.04.2024");
                    s.Execute("press CALLAZA_FZSPR 5");

                    Assert.Contains("Form opened: CALLAZA_FDSPR_", s.Execute("dblclick CALLAZA_FZSPR CALLAZA_MSPR Col1 1"));
                    string message = s.Execute("show CALLAZA_FDSPR");
                    Assert.Contains("CALLAZA_EOSPR@ [edit] = \"2\"", message);
                    Assert.Contains("CALLAZA_ECISS [edit] = \"2\"", message);
                    Assert.Contains("CALLAZA_ESUB [edit] = \"" + file + "\"", message);

                    s.Execute("press CALLAZA_FDSPR 5");
                    string declarations = s.Execute("show CALLAZA_FZHLA");
                    Assert.Contains("| 1 | 1 | 03/2024 |", declarations);
                    Assert.Contains("| 2 | 2 | 03/2024 |", declarations);
                    Assert.DoesNotContain("| 3 | 3 | 03/2024 |", declarations);
                    s.Execute("close CALLAZA_FZHLA");

                    // the viewer is started for a file that exists; a missing file gets the message
                    Assert.DoesNotContain("MessageBox", s.Execute("press CALLAZA_FDSPR 6"));
                    File.Delete(file);
                    Assert.Contains("MessageBox: The file of the message does not exist.", s.Execute("press CALLAZA_FDSPR 6"));

                    // after a message's declarations were listed, the list is searched again and
                    // another message opens from it
                    s.Execute("close CALLAZA_FDSPR");
                    s.Execute("set CALLAZA_FZSPR CALLAZA_EDAOD ");
                    s.Execute("set CALLAZA_FZSPR CALLAZA_EDADO ");
                    s.Execute("set CALLAZA_FZSPR CALLAZA_ECISS 1");
                    Assert.DoesNotContain("Error", s.Execute("press CALLAZA_FZSPR 5"));
                    s.Execute("dblclick CALLAZA_FZSPR CALLAZA_MSPR Col1 1");
                    Assert.Contains("CALLAZA_ENAZS [edit] = \"AA00001\"", s.Execute("show CALLAZA_FDSPR"));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // A sent declaration links to its message, in the full and in the simplified form.
        [Fact]
        public void ASentDeclarationOpensItsMessage()
        {
            using (var s = TestSession.Start())
            {
                Seed(s, "1", "");
                Run(s, "INSERT INTO \"@CALLAZA_IOSPR\" (Code, Name, U_CALLAZA_CISS, U_CALLAZA_NAZS, U_CALLAZA_DATE, U_CALLAZA_POCH, U_CALLAZA_SUB, U_CALLAZA_SJ)"
                    + " VALUES ('00000001', '00000001', 1, 'AA00001', DATE '2014-04-10', 1, 'a.xml', 1), ('00000002', '00000002', 2, 'AA00002', DATE '2024-04-12', 1, 'b.xml', 1)");
                Declaration(s, 1, "2", "A", "O", "O", "EUR");
                Declaration(s, 2, "1", "D", "O", "O", "EUR");
                Run(s, "UPDATE \"@CALLAZA_IOHLA\" SET U_CALLAZA_ROK = 2014, U_CALLAZA_OSPR = 1 WHERE U_CALLAZA_OHLA = 1");
                Run(s, "UPDATE \"@CALLAZA_IOHLA\" SET U_CALLAZA_OSPR = 2 WHERE U_CALLAZA_OHLA = 2");

                s.OpenDeclaration(1);
                Assert.Contains("Form opened: CALLAZA_FDSPR_", s.Execute("press CALLAZA_FDHLZ CALLAZA_NOSPR"));
                Assert.Contains("CALLAZA_ENAZS [edit] = \"AA00001\"", s.Execute("show CALLAZA_FDSPR"));
                s.Execute("close CALLAZA_FDSPR");
                s.OpenDeclaration(2);
                s.Execute("press CALLAZA_FDHLU CALLAZA_NOSPR");
                Assert.Contains("CALLAZA_ENAZS [edit] = \"AA00002\"", s.Execute("show CALLAZA_FDSPR"));
            }
        }
    }
}
