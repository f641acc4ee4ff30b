/*
 * Builds and prints a PDF report for one declaration record. It loads the header row from
 * @CALLAZA_IOHLA and its item rows from @CALLAZA_IHLA1. It creates an empty DataSet from the
 * TlacIntrastatHlas.xsd schema, and CALLAZA_m_FillDataSet fills it as a tree of single-parent rows
 * linked with SetParentRow, with further lookups in @CALLAZA_IOSJ and @CALLAZA_IOKO. A report
 * template is then chosen from the header's TOK and ZJED values, and the filled DataSet goes to
 * CALLAZA_ReportPDF for output. The two DataTables read here are handed back to the business
 * object in a finally block.
 */
using CALLAZA.Base;
using System;
using System.Data;

namespace CALLAZA.INTRASTAT
{
    public class CALLAZA_TlacHlasenia
    {
        /// <summary>
        /// Business object shared by both methods: it runs the SQL queries, releases DataTables,
        /// supplies the rounding helpers and exposes the add-on settings such as schema, template
        /// and output directories.
        /// </summary>
        private CALLAZA_Bussiness callaza_i_clsBusiness;
        /// <summary>
        /// Passed with a message key to CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness to look up the
        /// localized text of each validation error.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_TlacHlasenia";
        /// <summary>
        /// Holds the text of the most recent validation error; it is set just before the matching
        /// exception is thrown.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Only stores the reference. A null argument is not rejected here, so it first fails when
        /// a method dereferences CALLAZA_p_Bussiness.
        /// </summary>
        public CALLAZA_TlacHlasenia(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            this.callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        #region   *** properties ***

        /// <summary>
        /// Read-only access to the business object; both methods go through this property rather
        /// than the field.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness; }
        }

        #endregion       

        /// <summary>
        /// Prints the declaration whose key is given as text. The key must parse as a long, so
        /// non-numeric input throws FormatException and out-of-range input throws OverflowException
        /// before any query runs.
        /// </summary>
        public void CALLAZA_m_TlacHlasenie(string callaza_a_sEOHLA)
        {
            // The locals are declared outside the try and start as null or empty, so the finally
            // block can refer to the DataTables even when an earlier step throws.
            string callaza_l_sEOHLA = "";
            DataTable callaza_l_dtHlasenie = null;
            DataTable callaza_l_dtPolozkyHlasenia = null;
            string callaza_l_sReportPath = "";
            string callaza_l_sReportsDirectoryPath = "";

            try
            {
                // Called before anything is read or parsed; CALLAZA_m_FillDataSet makes the same
                // call again on entry.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                //Vytvorim instanciu triedy tlaci PDF report

                CALLAZA_ReportPDF callaza_l_ReportPDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                //Do premennej callaza_l_sEOHLA ulozim hlasenie pre ktore sa bude tlacit PDF report
                callaza_l_sEOHLA = long.Parse(callaza_a_sEOHLA).ToString();
                //Do datatable-u callaza_l_dtHlasenie ulozim udaje o hlaseni, ktore od si uzivatel vyselektoval
                callaza_l_dtHlasenie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable("SELECT * FROM \"@CALLAZA_IOHLA\" WHERE U_CALLAZA_OHLA=" + callaza_l_sEOHLA);
                //Do datatable-u callaza_l_dtPolozkyHlasenia ulozim udaje o poloziek hlasenia, ktore od si uzivatel vyselektoval
                callaza_l_dtPolozkyHlasenia = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable("SELECT * FROM \"@CALLAZA_IHLA1\" WHERE U_CALLAZA_OHLA=" + callaza_l_sEOHLA + " ORDER BY U_CALLAZA_CISR");

                //Zo suboru schemy XSD vytvorim dataset
                DataSet callaza_l_dsHlasenie = callaza_l_ReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "TlacIntrastatHlas.xsd");
                //Do vytvoreneho datasetu callaza_l_dsHlasenie naplnim udaje z datatable-ov
                callaza_l_dsHlasenie = CALLAZA_m_FillDataSet(callaza_l_dsHlasenie, callaza_l_dtHlasenie, callaza_l_dtPolozkyHlasenia);

                // The template is picked from the header row's TOK and ZJED values: A/1 gives
                // UplneHlasOPrijati, A/2 ZjednodHlasOPrijati, D/1 UplneHlasOOdoslani, D/2
                // ZjednodHlasOOdoslani. Any other pair leaves the path as the empty string. A
                // missing header row has already thrown inside CALLAZA_m_FillDataSet, so Rows[0]
                // exists here.
                if ((callaza_l_dtHlasenie.Rows[0]["U_CALLAZA_TOK"].ToString() == "A") && (callaza_l_dtHlasenie.Rows[0]["U_CALLAZA_ZJED"].ToString() == "1"))
                {
                    callaza_l_sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "UplneHlasOPrijati" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                }
                else if ((callaza_l_dtHlasenie.Rows[0]["U_CALLAZA_TOK"].ToString() == "A") && (callaza_l_dtHlasenie.Rows[0]["U_CALLAZA_ZJED"].ToString() == "2"))
                {
                    callaza_l_sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "ZjednodHlasOPrijati" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                }
                else if ((callaza_l_dtHlasenie.Rows[0]["U_CALLAZA_TOK"].ToString() == "D") && (callaza_l_dtHlasenie.Rows[0]["U_CALLAZA_ZJED"].ToString() == "1"))
                {
                    callaza_l_sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "UplneHlasOOdoslani" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                }
                else if ((callaza_l_dtHlasenie.Rows[0]["U_CALLAZA_TOK"].ToString() == "D") && (callaza_l_dtHlasenie.Rows[0]["U_CALLAZA_ZJED"].ToString() == "2"))
                {
                    callaza_l_sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "ZjednodHlasOOdoslani" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                }

                // The reports directory is passed with the template path, so the template and the
                // output location are configured separately.
                callaza_l_sReportsDirectoryPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                //Zavolam kod na tlac vyplneneho hlasenia

                callaza_l_ReportPDF.CALLAZA_m_CreatePDFAndSave(callaza_l_dsHlasenie, callaza_l_sReportPath, callaza_l_sReportsDirectoryPath, "", 1);

            }
            catch (Exception ex)
            {
                // Every failure, including the validation exceptions from CALLAZA_m_FillDataSet,
                // reaches the caller; the finally block still runs first.
                throw ex;
            }
            finally
            {
                // Runs on success and on failure alike, releasing the item table first and then
                // the header table.
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dtPolozkyHlasenia);
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dtHlasenie);
            }
        }

        /// <summary>
        /// Fills the schema DataSet with one declaration. The order is fixed because each child row
        /// is linked to Rows[0] (or the row at the running index) of its parent table, so the
        /// parent row must already be added: Envelope, Declaration, PartyDecl, AddressPartyDecl,
        /// PartyEnv, AddressPartyEnv, ContactPerson, AddressContactPerson, Function, then per item
        /// Item, CN8, NatureOfTransaction and DeliveryTerms. The table and column names must match
        /// the XSD, and the header table must have at least one row.
        /// </summary>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsHlasenie, DataTable callaza_a_dtHlasenie, DataTable callaza_a_dtPolozkyHlasenia)
        {
            DataRow callaza_l_drRow = null;
            DataTable callaza_l_dtMasterData = null;
            DataTable callaza_l_dtOznamovatel = null;
            DataTable callaza_l_dtKontaktnaOsoba = null;

            try
            {
                // Sets the culture again so decimal.Parse on the item values below runs after it,
                // even if this method is called on its own.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                #region *** Envelope ***

                // The Envelope always gets exactly one row declaring one declaration; it is the
                // root that Declaration and PartyEnv are linked to.
                callaza_l_drRow = callaza_a_dsHlasenie.Tables["Envelope"].NewRow();
                callaza_l_drRow["numberOfDeclarations"] = "1";
                callaza_a_dsHlasenie.Tables["Envelope"].Rows.Add(callaza_l_drRow);

                #endregion

                #region *** Declaration ***

                // Only header row 0 is used, so extra header rows are ignored.
                callaza_l_drRow = callaza_a_dsHlasenie.Tables["Declaration"].NewRow();
                callaza_l_drRow["stav"] = callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_STAV"];
                // Year and month are joined as they are with a hyphen, with no padding added: a
                // month stored as 5 stays 5 in the period text.
                callaza_l_drRow["referencePeriod"] = callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_ROK"] + "-" + callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_MES"];
                callaza_l_drRow["declarationId"] = callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_CISH"];
                // The line count comes from the header's POCP value, not from the number of item
                // rows. The same value decides below whether a placeholder item is written.
                callaza_l_drRow["totalNumberLines"] = callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_POCP"];
                callaza_a_dsHlasenie.Tables["Declaration"].Rows.Add(callaza_l_drRow);

                // SetParentRow with only a row argument links through the schema's relation
                // between these two tables, which nests Declaration under Envelope.
                callaza_a_dsHlasenie.Tables["Declaration"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Envelope"].Rows[0]);

                #endregion

                #region *** PartyDecl ****

                // Loads the declaring unit by the header's OSJ value. Single quotes are doubled so
                // the value stays inside the SQL string literal. An empty result stops the fill
                // with message key _01.
                callaza_l_dtMasterData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable("SELECT * FROM \"@CALLAZA_IOSJ\" WHERE U_CALLAZA_OSJ = '" + callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_OSJ"].ToString().Replace("'", "''") + "'");
                if (callaza_l_dtMasterData.Rows.Count == 0)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FillDataSet_01");
                    throw new Exception(callaza_i_sErrMsg);
                }
                
                callaza_l_drRow = callaza_a_dsHlasenie.Tables["PartyDecl"].NewRow();
                // All three declarant fields come from the first matching @CALLAZA_IOSJ row.
                callaza_l_drRow["partyId1"] = callaza_l_dtMasterData.Rows[0]["U_CALLAZA_DIC"];
                callaza_l_drRow["organizationUnit1"] = callaza_l_dtMasterData.Rows[0]["U_CALLAZA_COJ"];
                callaza_l_drRow["partyName1"] = callaza_l_dtMasterData.Rows[0]["U_CALLAZA_NAZ"];
                callaza_a_dsHlasenie.Tables["PartyDecl"].Rows.Add(callaza_l_drRow);

                callaza_a_dsHlasenie.Tables["PartyDecl"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Declaration"].Rows[0]);

                #endregion

                #region *** AddressParty ***

                // The address reuses the same master row as PartyDecl, so no second query is made.
                callaza_l_drRow = callaza_a_dsHlasenie.Tables["AddressPartyDecl"].NewRow();
                callaza_l_drRow["streetName1"] = callaza_l_dtMasterData.Rows[0]["U_CALLAZA_UL"];
                callaza_l_drRow["postalCode1"] = callaza_l_dtMasterData.Rows[0]["U_CALLAZA_PSC"];
                callaza_l_drRow["cityName1"] = callaza_l_dtMasterData.Rows[0]["U_CALLAZA_OBEC"];
                callaza_a_dsHlasenie.Tables["AddressPartyDecl"].Rows.Add(callaza_l_drRow);
               
                callaza_a_dsHlasenie.Tables["AddressPartyDecl"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["PartyDecl"].Rows[0]);

                #endregion

                #region *** PartyEnv ****

                //Kontrola na existenciu oznamovatela
                if (callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_OZ"].ToString() != "0")
                {
                    // OZ equal to "0" means no separate reporting party; any other value is looked
                    // up in the same @CALLAZA_IOSJ table. A missing row stops the fill with
                    // message key _02.
                    callaza_l_dtOznamovatel = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable("SELECT * FROM \"@CALLAZA_IOSJ\" WHERE U_CALLAZA_OSJ ='" + callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_OZ"].ToString().Replace("'", "''") + "'");
                    if (callaza_l_dtOznamovatel.Rows.Count == 0)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FillDataSet_02");
                        throw new Exception(callaza_i_sErrMsg);
                    }

                    callaza_l_drRow = callaza_a_dsHlasenie.Tables["PartyEnv"].NewRow();
                    callaza_l_drRow["partyId"] = callaza_l_dtOznamovatel.Rows[0]["U_CALLAZA_DIC"];
                    // The organization unit of the reporting party is always written empty, even
                    // though the master row has one.
                    callaza_l_drRow["organizationUnit"] = "";
                    callaza_l_drRow["partyName"] = callaza_l_dtOznamovatel.Rows[0]["U_CALLAZA_NAZ"];
                    callaza_a_dsHlasenie.Tables["PartyEnv"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsHlasenie.Tables["PartyEnv"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Envelope"].Rows[0]);

                    #region *** AddressParty ***

                    callaza_l_drRow = callaza_a_dsHlasenie.Tables["AddressPartyEnv"].NewRow();
                    callaza_l_drRow["streetName"] = callaza_l_dtOznamovatel.Rows[0]["U_CALLAZA_UL"];
                    callaza_l_drRow["postalCode"] = callaza_l_dtOznamovatel.Rows[0]["U_CALLAZA_PSC"];
                    callaza_l_drRow["cityName"] = callaza_l_dtOznamovatel.Rows[0]["U_CALLAZA_OBEC"];
                    callaza_a_dsHlasenie.Tables["AddressPartyEnv"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsHlasenie.Tables["AddressPartyEnv"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["PartyEnv"].Rows[0]);

                    #endregion
                }
                else
                {
                    // With no reporting party, empty PartyEnv and AddressPartyEnv rows are still
                    // added and linked, so the nested structure has the same shape in both
                    // branches and only the field values differ.
                    callaza_l_drRow = callaza_a_dsHlasenie.Tables["PartyEnv"].NewRow();
                    callaza_a_dsHlasenie.Tables["PartyEnv"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsHlasenie.Tables["PartyEnv"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Envelope"].Rows[0]);

                    #region *** AddressParty ***

                    callaza_l_drRow = callaza_a_dsHlasenie.Tables["AddressPartyEnv"].NewRow();
                    callaza_a_dsHlasenie.Tables["AddressPartyEnv"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsHlasenie.Tables["AddressPartyEnv"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["PartyEnv"].Rows[0]);

                    #endregion

                }
                #endregion

                #region *** ContactPerson ****

                //Kontrola na existenciu kontaktnej osoby
                if (callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_OKO"].ToString() != "")
                {
                    // An empty OKO value (a DBNull also reads as empty through ToString) means no
                    // contact person. Otherwise the person is loaded from @CALLAZA_IOKO, and a
                    // missing row stops the fill with message key _03.
                    callaza_l_dtKontaktnaOsoba = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable("SELECT * FROM \"@CALLAZA_IOKO\" WHERE U_CALLAZA_OKO = '" + callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_OKO"].ToString().Replace("'", "''") + "'");
                    if (callaza_l_dtKontaktnaOsoba.Rows.Count == 0)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FillDataSet_03");
                        throw new Exception(callaza_i_sErrMsg);
                    }

                    callaza_l_drRow = callaza_a_dsHlasenie.Tables["ContactPerson"].NewRow();
                    // First name and surname are joined with one space, so if either is empty the
                    // result has a leading or trailing space.
                    callaza_l_drRow["contactPersonName"] = callaza_l_dtKontaktnaOsoba.Rows[0]["U_CALLAZA_MENO"] + " " + callaza_l_dtKontaktnaOsoba.Rows[0]["U_CALLAZA_PRIE"];
                    callaza_a_dsHlasenie.Tables["ContactPerson"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsHlasenie.Tables["ContactPerson"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["PartyDecl"].Rows[0]);

                    #region *** AddressContactPerson ***

                    callaza_l_drRow = callaza_a_dsHlasenie.Tables["AddressContactPerson"].NewRow();
                    // Street, postal code and city go into one two-line field: street "Main 1",
                    // postal code "12345" and city "Town" give "Main 1\n12345 Town".
                    callaza_l_drRow["streetName2"] = callaza_l_dtKontaktnaOsoba.Rows[0]["U_CALLAZA_UL"] + "\n" + callaza_l_dtKontaktnaOsoba.Rows[0]["U_CALLAZA_PSC"] + " " + callaza_l_dtKontaktnaOsoba.Rows[0]["U_CALLAZA_OBEC"];
                    // The landline (TEL) is used when it is non-empty; otherwise the mobile (MOB)
                    // is used, and a null TEL also falls back because DBNull converts to an empty
                    // string.
                    if (callaza_l_dtKontaktnaOsoba.Rows[0]["U_CALLAZA_TEL"].ToString() != "")
                    {
                        callaza_l_drRow["phoneNumber"] = callaza_l_dtKontaktnaOsoba.Rows[0]["U_CALLAZA_TEL"];
                    }
                    else
                    {
                        callaza_l_drRow["phoneNumber"] = callaza_l_dtKontaktnaOsoba.Rows[0]["U_CALLAZA_MOB"];
                    }

                    callaza_l_drRow["faxNumber"] = callaza_l_dtKontaktnaOsoba.Rows[0]["U_CALLAZA_FAX"];
                    callaza_l_drRow["e-mail"] = callaza_l_dtKontaktnaOsoba.Rows[0]["U_CALLAZA_MAIL"];
                    callaza_a_dsHlasenie.Tables["AddressContactPerson"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsHlasenie.Tables["AddressContactPerson"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["ContactPerson"].Rows[0]);

                    #endregion
                }
                else
                {
                    // As with PartyEnv, empty ContactPerson and AddressContactPerson rows keep the
                    // structure complete when no contact person is set.
                    callaza_l_drRow = callaza_a_dsHlasenie.Tables["ContactPerson"].NewRow();
                    callaza_a_dsHlasenie.Tables["ContactPerson"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsHlasenie.Tables["ContactPerson"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["PartyDecl"].Rows[0]);

                    #region *** AddressParty ***

                    callaza_l_drRow = callaza_a_dsHlasenie.Tables["AddressContactPerson"].NewRow();
                    callaza_a_dsHlasenie.Tables["AddressContactPerson"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsHlasenie.Tables["AddressContactPerson"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["ContactPerson"].Rows[0]);

                    #endregion
                }

                #endregion

                #region *** Function ****

                callaza_l_drRow = callaza_a_dsHlasenie.Tables["Function"].NewRow();
                // OPR equal to "0" means no earlier declaration, and it is written as an empty id;
                // any other value is copied as it is.
                if (callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_OPR"].ToString() != "0")
                {
                    callaza_l_drRow["previousDeclarationId"] = callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_OPR"];
                }
                else
                {
                    callaza_l_drRow["previousDeclarationId"] = "";
                }
                callaza_a_dsHlasenie.Tables["Function"].Rows.Add(callaza_l_drRow);

                callaza_a_dsHlasenie.Tables["Function"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Declaration"].Rows[0]);
                #endregion

                #region *** Items ***

                //V priade, ze nie je ziadna polozka vygenerujem prazdny zaznam. Vsetky polia su povinne preto musia byt vyplnene
                if (callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_POCP"].ToString() == "0")
                {
                    // When POCP is "0", one placeholder Item is written with only the currency and
                    // an empty item number, together with empty CN8, NatureOfTransaction and
                    // DeliveryTerms children. The item table is not read in this branch, whatever
                    // rows it holds.
                    callaza_l_drRow = callaza_a_dsHlasenie.Tables["Item"].NewRow();
                    callaza_l_drRow["LocalCurrency"] = callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_LC"];
                    callaza_l_drRow["itemNumber"] = "";
                    callaza_a_dsHlasenie.Tables["Item"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsHlasenie.Tables["Item"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Declaration"].Rows[0]);

                    //CN8
                    callaza_l_drRow = callaza_a_dsHlasenie.Tables["CN8"].NewRow();
                    callaza_a_dsHlasenie.Tables["CN8"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsHlasenie.Tables["CN8"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Item"].Rows[0]);

                    //NatureOfTransaction
                    callaza_l_drRow = callaza_a_dsHlasenie.Tables["NatureOfTransaction"].NewRow();
                    callaza_a_dsHlasenie.Tables["NatureOfTransaction"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsHlasenie.Tables["NatureOfTransaction"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Item"].Rows[0]);

                    //DeliveryTerms
                    callaza_l_drRow = callaza_a_dsHlasenie.Tables["DeliveryTerms"].NewRow();
                    callaza_a_dsHlasenie.Tables["DeliveryTerms"].Rows.Add(callaza_l_drRow);

                    callaza_a_dsHlasenie.Tables["DeliveryTerms"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Item"].Rows[0]);
                }
                else
                {

                    // Running index shared by Item, CN8, NatureOfTransaction and DeliveryTerms.
                    // Each pass adds exactly one row to each of these tables, which start empty,
                    // so Rows[index] in each table is the row just added and the children are
                    // linked to the matching Item.
                    int callaza_l_iPoradoveCislo = 0;
                    foreach (DataRow callaza_l_rPolozkaHlasenia in callaza_a_dtPolozkyHlasenia.Rows)
                    {
                        //Item
                        callaza_l_drRow = callaza_a_dsHlasenie.Tables["Item"].NewRow();
                        callaza_l_drRow["LocalCurrency"] = callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_LC"];
                        callaza_l_drRow["itemNumber"] = callaza_l_rPolozkaHlasenia["U_CALLAZA_CISR"];                        
                        callaza_l_drRow["goodsDescription"] = callaza_l_rPolozkaHlasenia["U_CALLAZA_DSC"];                        
                        callaza_l_drRow["MSConsDestCode"] = callaza_l_rPolozkaHlasenia["U_CALLAZA_CLST"];                        

                        // A null net mass leaves netMass unset. A value below 1 is written as 1
                        // (0.3 becomes 1). Anything else goes through
                        // CALLAZA_m_ZaokruhliMatematicky with 0 decimals.
                        if (callaza_l_rPolozkaHlasenia["U_CALLAZA_HMOT"] != System.DBNull.Value)
                        {

                            if (decimal.Parse(callaza_l_rPolozkaHlasenia["U_CALLAZA_HMOT"].ToString()) < 1)
                            {
                                callaza_l_drRow["netMass"] = 1;
                            }
                            else
                            {
                                callaza_l_drRow["netMass"] = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(decimal.Parse(callaza_l_rPolozkaHlasenia["U_CALLAZA_HMOT"].ToString()), 0);
                            }
                        }

                        decimal callaza_l_dMinPovolenaHodnotaFaktury;
                        // EUR amounts go through CALLAZA_m_ZaokruhliNaCeleHore and all other
                        // currencies through CALLAZA_m_ZaokruhliNaCeleDole. SUMS must parse as a
                        // decimal, so a null value throws here.
                        if (callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_LC"].ToString() == "EUR")
                        {
                            callaza_l_dMinPovolenaHodnotaFaktury = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliNaCeleHore(decimal.Parse(callaza_l_rPolozkaHlasenia["U_CALLAZA_SUMS"].ToString()));
                        }
                        else
                        {
                            callaza_l_dMinPovolenaHodnotaFaktury = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliNaCeleDole(decimal.Parse(callaza_l_rPolozkaHlasenia["U_CALLAZA_SUMS"].ToString()));
                        }

                        // Whatever the rounding helper returns below 1 is raised to 1, so
                        // invoicedAmount is always at least 1.
                        if (callaza_l_dMinPovolenaHodnotaFaktury < 1)
                        {
                            callaza_l_dMinPovolenaHodnotaFaktury = 1;
                        }
                        callaza_l_drRow["invoicedAmount"] = callaza_l_dMinPovolenaHodnotaFaktury;

                        callaza_l_drRow["modeOfTransportCode"] = callaza_l_rPolozkaHlasenia["U_CALLAZA_DOPR"];


                        // Both an empty region and "-" are written as an empty region code.
                        if ((callaza_l_rPolozkaHlasenia["U_CALLAZA_REG"].ToString() == "") || (callaza_l_rPolozkaHlasenia["U_CALLAZA_REG"].ToString() == "-"))
                        {
                            callaza_l_drRow["regionCode"] = "";
                        }
                        else
                        {
                            callaza_l_drRow["regionCode"] = callaza_l_rPolozkaHlasenia["U_CALLAZA_REG"];
                        }

                        if (callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_TOK"].ToString() == "A")
                        {
                            callaza_l_drRow["countryOfOriginCode"] = callaza_l_rPolozkaHlasenia["U_CALLAZA_KPOV"];                            
                        }
                        else
                        {
                            callaza_l_drRow["countryOfOriginCode"] = callaza_l_rPolozkaHlasenia["U_CALLAZA_KPOV"];                            
                        }

                        // For TOK "A" the partner id is always empty; for every other TOK value it
                        // is taken from the item's IDOP value.
                        if (callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_TOK"].ToString() == "A")
                        {
                            callaza_l_drRow["partnerId"] = "";
                        }
                        else
                        {
                            callaza_l_drRow["partnerId"] = callaza_l_rPolozkaHlasenia["U_CALLAZA_IDOP"];
                        }

                        // The quantity is written only when the unit (MJ) is set and is neither
                        // "-" nor "ZZZ". It is rounded with CALLAZA_m_ZaokruhliNaCeleHore and
                        // raised to at least 1; otherwise quantityInSU stays unset.
                        if ((callaza_l_rPolozkaHlasenia["U_CALLAZA_MJ"].ToString() != "") && (callaza_l_rPolozkaHlasenia["U_CALLAZA_MJ"].ToString() != "-") && (callaza_l_rPolozkaHlasenia["U_CALLAZA_MJ"].ToString() != "ZZZ"))
                        {
                            decimal callaza_l_dMinPovolenaHodnotaFaktury2 = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliNaCeleHore(decimal.Parse(callaza_l_rPolozkaHlasenia["U_CALLAZA_MNOZ"].ToString()));
                            if (callaza_l_dMinPovolenaHodnotaFaktury2 < 1)
                            {
                                callaza_l_dMinPovolenaHodnotaFaktury2 = 1;
                            }

                            callaza_l_drRow["quantityInSU"] = callaza_l_dMinPovolenaHodnotaFaktury2;
                        }


                        callaza_a_dsHlasenie.Tables["Item"].Rows.Add(callaza_l_drRow);

                        // Links the Item just added, found by the running index, to the single
                        // Declaration row.
                        callaza_a_dsHlasenie.Tables["Item"].Rows[callaza_l_iPoradoveCislo].SetParentRow(callaza_a_dsHlasenie.Tables["Declaration"].Rows[0]);

                        //CN8
                        callaza_l_drRow = callaza_a_dsHlasenie.Tables["CN8"].NewRow();

                        // A CN8 code longer than 8 characters is cut to its first 8: "1234567890"
                        // becomes "12345678". Shorter codes, including empty ones, are kept as
                        // they are.
                        int callaza_l_iKodCN8KarakterDlzka = callaza_l_rPolozkaHlasenia["U_CALLAZA_KOD"].ToString().Length;
                        string callaza_l_iKodCN8 = callaza_l_rPolozkaHlasenia["U_CALLAZA_KOD"].ToString();
                        if (callaza_l_iKodCN8KarakterDlzka > 8)
                        {
                            callaza_l_iKodCN8 = callaza_l_iKodCN8.Remove(8, callaza_l_iKodCN8KarakterDlzka - 8);
                        }

                        callaza_l_drRow["CN8Code"] = callaza_l_iKodCN8;
                        callaza_a_dsHlasenie.Tables["CN8"].Rows.Add(callaza_l_drRow);

                        callaza_a_dsHlasenie.Tables["CN8"].Rows[callaza_l_iPoradoveCislo].SetParentRow(callaza_a_dsHlasenie.Tables["Item"].Rows[callaza_l_iPoradoveCislo]);

                        //NatureOfTransaction
                        callaza_l_drRow = callaza_a_dsHlasenie.Tables["NatureOfTransaction"].NewRow();
                        // The two transaction codes are copied unchanged from DOA and DOB.
                        callaza_l_drRow["natureOfTransactionACode"] = callaza_l_rPolozkaHlasenia["U_CALLAZA_DOA"];
                        callaza_l_drRow["natureOfTransactionBCode"] = callaza_l_rPolozkaHlasenia["U_CALLAZA_DOB"];
                        callaza_a_dsHlasenie.Tables["NatureOfTransaction"].Rows.Add(callaza_l_drRow);

                        callaza_a_dsHlasenie.Tables["NatureOfTransaction"].Rows[callaza_l_iPoradoveCislo].SetParentRow(callaza_a_dsHlasenie.Tables["Item"].Rows[callaza_l_iPoradoveCislo]);

                        //DeliveryTerms
                        callaza_l_drRow = callaza_a_dsHlasenie.Tables["DeliveryTerms"].NewRow();
                        // The delivery term code is copied unchanged from DP.
                        callaza_l_drRow["TODCode"] = callaza_l_rPolozkaHlasenia["U_CALLAZA_DP"];
                        callaza_a_dsHlasenie.Tables["DeliveryTerms"].Rows.Add(callaza_l_drRow);

                        callaza_a_dsHlasenie.Tables["DeliveryTerms"].Rows[callaza_l_iPoradoveCislo].SetParentRow(callaza_a_dsHlasenie.Tables["Item"].Rows[callaza_l_iPoradoveCislo]);

                        // The index is raised only after all four tables have their row for this
                        // item, which keeps the tables aligned.
                        callaza_l_iPoradoveCislo++;
                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Returns the same DataSet instance it was given, now filled; the caller's reference
            // and this return value point to one object.
            return callaza_a_dsHlasenie;
        }
    }

}
