/*
 * Prints one declaration as a PDF. It reads the header row and its item rows ordered by row
 * number, fills a DataSet whose tables come from an XSD schema, and picks one of four report files
 * from the flow and type fields. It then passes everything to CALLAZA_ReportPDF, which creates the
 * PDF and saves it in the reports directory. CALLAZA_m_FillDataSet builds a tree of linked rows:
 * Envelope holds Declaration and PartyEnv; Declaration holds PartyDecl, Function and the Item
 * rows; each Item holds CN8, NatureOfTransaction and DeliveryTerms rows. Optional parts are still
 * written as empty rows, so each of these tables gets at least one row. Every query, path, culture
 * setting and message lookup goes through the business object given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using CALLAZA.Base;
using sapb1;
using SAPbouiCOM.Framework;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;
using CrystalDecisions.Shared;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Class CALLAZA_TlacHlasenie
    /// </summary>
    public partial class CALLAZA_TlacHlasenia
    {
        #region Variables declaration

        /// <summary>
        /// Form name
        /// </summary>
        private string callaza_i_sFormName;
        /// <summary>
        /// Holds the last localized message built by CALLAZA_m_FillDataSet, which is also the text
        /// of the exception it throws.
        /// </summary>
        private string callaza_i_sErrMsg;


        #endregion Variables declaration

        #region constuctors
        /// <summary>
        /// The business object is kept for the life of this instance and backs every query and path
        /// used by the printing methods.
        /// </summary>
        public CALLAZA_TlacHlasenia(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_sFormName = "CALLAZA_TlacHlasenia";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }


        #endregion constuctors
        #region Properties

        /// <summary>
        /// CALLAZA_p_Bussiness
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness; }
        }

        #endregion Properties

        #region Methods declaration
        /// <summary>
        /// CALLAZA_m_TlacHlasenie - tlač hlásenia
        /// </summary>
        /// <param name="callaza_a_sEOHLA"></param>
        public void CALLAZA_m_TlacHlasenie(string callaza_a_sEOHLA)
        {
            
            string sEOHLA = "";

            DataTable dtHlasenie = null;
            DataTable dtPolozkyHlasenia = null;
            string sReportPath = "";
            string sReportsFolder = "";
           
            
            try
            {
                // decimal.Parse in CALLAZA_m_FillDataSet depends on the current culture, so the
                // culture in effect here decides how stored amounts and masses are read.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // A new report helper is created for each print, using the same business object.
                CALLAZA_ReportPDF callaza_clsReportPDF = new CALLAZA_ReportPDF(CALLAZA_p_Bussiness);

                // If parsing fails, nEOHLA stays 0, so an input such as "12a" queries declaration
                // 0. Only the parsed number is placed into both SQL texts.
                long nEOHLA;
                long.TryParse(callaza_a_sEOHLA, out nEOHLA);
                sEOHLA = nEOHLA.ToString();
                // The later steps read only Rows[0], so they expect exactly one header row. With
                // no matching row, indexing Rows[0] throws.
                dtHlasenie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable("SELECT * FROM \"@CALLAZA_IOHLA\" WHERE U_CALLAZA_OHLA=" + sEOHLA);
                // Items come ordered by U_CALLAZA_CISR, and that order is their order in the
                // report.
                dtPolozkyHlasenia = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable("SELECT * FROM \"@CALLAZA_IHLA1\" WHERE U_CALLAZA_OHLA=" + sEOHLA + " ORDER BY U_CALLAZA_CISR");
                
                
                // The schema sets up the tables and relations that CALLAZA_m_FillDataSet addresses
                // by name, such as "Envelope", "Item" and "CN8".
                DataSet dsTlacHlasenia = callaza_clsReportPDF.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + "TlacIntrastatHlas.xsd");                
                // The fill method adds rows to the same DataSet instance it is given and returns
                // it.
                dsTlacHlasenia = CALLAZA_m_FillDataSet(dsTlacHlasenia, dtHlasenie, dtPolozkyHlasenia);
                
                // U_CALLAZA_TOK "A" (arrival, per the item code below) or "D" picks the flow, and
                // U_CALLAZA_ZJED "1" or "2" picks the Uplne or Zjednod report. Any other pair
                // leaves sReportPath empty.
                if (dtHlasenie.Rows[0]["U_CALLAZA_TOK"].ToString() == "A" && dtHlasenie.Rows[0]["U_CALLAZA_ZJED"].ToString() == "1")
                {
                    sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "UplneHlasOPrijati" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                }
                else if (dtHlasenie.Rows[0]["U_CALLAZA_TOK"].ToString() == "A" && dtHlasenie.Rows[0]["U_CALLAZA_ZJED"].ToString() == "2")
                {
                    sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "ZjednodHlasOPrijati" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                }
                else if (dtHlasenie.Rows[0]["U_CALLAZA_TOK"].ToString() == "D" && dtHlasenie.Rows[0]["U_CALLAZA_ZJED"].ToString() == "1")
                {
                    sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "UplneHlasOOdoslani" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                }
                else if (dtHlasenie.Rows[0]["U_CALLAZA_TOK"].ToString() == "D" && dtHlasenie.Rows[0]["U_CALLAZA_ZJED"].ToString() == "2")
                {
                    sReportPath = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + "ZjednodHlasOOdoslani" + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_RptExtension;
                }

                // The PDF is saved in the reports directory, not in the directory that holds the
                // report files.
                sReportsFolder = CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // The helper gets the filled data, the chosen report path and the destination
                // folder.
                callaza_clsReportPDF.CALLAZA_m_CreatePDFAndSave(dsTlacHlasenia, sReportPath, sReportsFolder, "", 1);
                     
              
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Both tables are released on every path, in the reverse order of their creation.
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtPolozkyHlasenia);
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtHlasenie);
            }

            }

        /// <summary>
        /// CALLAZA_m_FillDataSet - naplnenie dataset, ktorý tvorí základ pre report v tvare pdf
        /// </summary>
        /// <param name="callaza_a_dsHlasenie"></param>
        /// <param name="callaza_a_dtHlasenie"></param>
        /// <param name="callaza_a_dtPolozkyHlasenia"></param>
        /// <returns></returns>
        private DataSet CALLAZA_m_FillDataSet(DataSet callaza_a_dsHlasenie, DataTable callaza_a_dtHlasenie, DataTable callaza_a_dtPolozkyHlasenia)
        {
            // One variable is reused for every new row. Each row is added to its table before the
            // next NewRow call replaces the reference.
            DataRow drNewRow = null;

            DataTable dtSubjektJu = null;
            DataTable dtSubjektZa = null;
            DataTable dtOsobaKO = null;


            try
            {
                // Sets the culture again, so decimal parsing below also uses it when this method
                // is called on its own.
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                #region add default values

                // enevelope
                drNewRow = callaza_a_dsHlasenie.Tables["Envelope"].NewRow();
                // Always "1", because each DataSet built here holds one declaration.
                drNewRow["numberOfDeclarations"] = "1";
                callaza_a_dsHlasenie.Tables["Envelope"].Rows.Add(drNewRow);

                // declaration
                drNewRow = callaza_a_dsHlasenie.Tables["Declaration"].NewRow();
                drNewRow["stav"] = callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_STAV"];
                // Joins the two stored values with a hyphen, as they are, with no padding. Values
                // 10 and 3 give "10-3".
                drNewRow["referencePeriod"] = callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_ROK"] + "-" + callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_MES"];
                drNewRow["declarationId"] = callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_CISH"];
                drNewRow["totalNumberLines"] = callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_POCP"];
                callaza_a_dsHlasenie.Tables["Declaration"].Rows.Add(drNewRow);
                // SetParentRow links the row through the schema's relation. A parent row must
                // already be in its table, which is why each parent is added before its children.
                callaza_a_dsHlasenie.Tables["Declaration"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Envelope"].Rows[0]);

                // subjekt podávajúci hlásenie - partyDecl
                dtSubjektJu = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable("SELECT * FROM \"@CALLAZA_IOSJ\" WHERE U_CALLAZA_OSJ = '" + callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_OSJ"].ToString().Replace("'", "''") + "'");
                // A reporting subject with no matching record stops the fill with the localized
                // message "_01".
                if (dtSubjektJu.Rows.Count == 0)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FillDataSet_01");
                    throw new Exception(callaza_i_sErrMsg);
                }

                drNewRow = callaza_a_dsHlasenie.Tables["PartyDecl"].NewRow();
                drNewRow["partyId1"] = dtSubjektJu.Rows[0]["U_CALLAZA_DIC"];
                drNewRow["organizationUnit1"] = dtSubjektJu.Rows[0]["U_CALLAZA_COJ"];
                drNewRow["partyName1"] = dtSubjektJu.Rows[0]["U_CALLAZA_NAZ"];
                callaza_a_dsHlasenie.Tables["PartyDecl"].Rows.Add(drNewRow);
                // Rows[0] is always the row just added, because each of these header tables gets
                // exactly one row in this method.
                callaza_a_dsHlasenie.Tables["PartyDecl"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Declaration"].Rows[0]);

                // adresa subjektu podávajúceho hlásenie - addressPartyDecl - adresa subjektu, ktorý predkladá 
                // hlásenie na členský štát odoslania
                drNewRow = callaza_a_dsHlasenie.Tables["AddressPartyDecl"].NewRow();
                drNewRow["streetName1"] = dtSubjektJu.Rows[0]["U_CALLAZA_UL"];
                drNewRow["postalCode1"] = dtSubjektJu.Rows[0]["U_CALLAZA_PSC"];
                drNewRow["cityName1"] = dtSubjektJu.Rows[0]["U_CALLAZA_OBEC"];
                callaza_a_dsHlasenie.Tables["AddressPartyDecl"].Rows.Add(drNewRow);
                callaza_a_dsHlasenie.Tables["AddressPartyDecl"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["PartyDecl"].Rows[0]);


                // zastupca + zastupovaný subjekt - partyEnv
                if (callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_OZ"].ToString() != "0")
                {
                    dtSubjektZa = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable("SELECT * FROM \"@CALLAZA_IOSJ\" WHERE U_CALLAZA_OSJ ='" + callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_OZ"].ToString().Replace("'", "''") + "'");
                    if (dtSubjektZa.Rows.Count == 0)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FillDataSet_02");
                        throw new Exception(callaza_i_sErrMsg);
                    }

                    drNewRow = callaza_a_dsHlasenie.Tables["PartyEnv"].NewRow();
                    drNewRow["partyId"] = dtSubjektZa.Rows[0]["U_CALLAZA_DIC"];
                    // The representative's organization unit is always written as blank.
                    drNewRow["organizationUnit"] = "";
                    drNewRow["partyName"] = dtSubjektZa.Rows[0]["U_CALLAZA_NAZ"];
                    callaza_a_dsHlasenie.Tables["PartyEnv"].Rows.Add(drNewRow);
                    callaza_a_dsHlasenie.Tables["PartyEnv"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Envelope"].Rows[0]);

                    // adresa zastupovaného subjektu - addressPartyEnv
                    drNewRow = callaza_a_dsHlasenie.Tables["AddressPartyEnv"].NewRow();
                    drNewRow["streetName"] = dtSubjektZa.Rows[0]["U_CALLAZA_UL"];
                    drNewRow["postalCode"] = dtSubjektZa.Rows[0]["U_CALLAZA_PSC"];
                    drNewRow["cityName"] = dtSubjektZa.Rows[0]["U_CALLAZA_OBEC"];
                    callaza_a_dsHlasenie.Tables["AddressPartyEnv"].Rows.Add(drNewRow);
                    callaza_a_dsHlasenie.Tables["AddressPartyEnv"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["PartyEnv"].Rows[0]);
                }
                else
                {
                    // Empty PartyEnv and AddressPartyEnv rows are still added, so the Envelope has
                    // the same children in both branches.
                    drNewRow = callaza_a_dsHlasenie.Tables["PartyEnv"].NewRow();
                    callaza_a_dsHlasenie.Tables["PartyEnv"].Rows.Add(drNewRow);
                    callaza_a_dsHlasenie.Tables["PartyEnv"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Envelope"].Rows[0]);

                    // adresa zastupovaného subjektu - addressPartyEnv
                    drNewRow = callaza_a_dsHlasenie.Tables["AddressPartyEnv"].NewRow();
                    callaza_a_dsHlasenie.Tables["AddressPartyEnv"].Rows.Add(drNewRow);
                    callaza_a_dsHlasenie.Tables["AddressPartyEnv"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["PartyEnv"].Rows[0]);
                }

                // kontaktná osoba - uvádza sa iba pri odosielaní hlásenia v  zmysle § 21 ods. 2
                if (callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_OKO"].ToString() != "")
                {
                    dtOsobaKO = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable("SELECT * FROM \"@CALLAZA_IOKO\" WHERE U_CALLAZA_OKO = '" + callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_OKO"].ToString().Replace("'", "''") + "'");
                    if (dtOsobaKO.Rows.Count == 0)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FillDataSet_03");
                        throw new Exception(callaza_i_sErrMsg);
                    }

                    drNewRow = callaza_a_dsHlasenie.Tables["ContactPerson"].NewRow();
                    // Joins U_CALLAZA_MENO and U_CALLAZA_PRIE with a space.
                    drNewRow["contactPersonName"] = dtOsobaKO.Rows[0]["U_CALLAZA_MENO"] + " " + dtOsobaKO.Rows[0]["U_CALLAZA_PRIE"];
                    callaza_a_dsHlasenie.Tables["ContactPerson"].Rows.Add(drNewRow);
                    callaza_a_dsHlasenie.Tables["ContactPerson"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["PartyDecl"].Rows[0]);

                    // adresa kontaktnej osoby - addressContactPerson
                    drNewRow = callaza_a_dsHlasenie.Tables["AddressContactPerson"].NewRow();
                    // Puts the street on one line and the postal code and city on the next, all in
                    // a single field.
                    drNewRow["streetName2"] = dtOsobaKO.Rows[0]["U_CALLAZA_UL"] + "\n" + dtOsobaKO.Rows[0]["U_CALLAZA_PSC"] + " " + dtOsobaKO.Rows[0]["U_CALLAZA_OBEC"];
                    // Falls back to U_CALLAZA_MOB when U_CALLAZA_TEL is empty. A null value also
                    // reads as empty here.
                    if (dtOsobaKO.Rows[0]["U_CALLAZA_TEL"].ToString() != "")
                    {
                        drNewRow["phoneNumber"] = dtOsobaKO.Rows[0]["U_CALLAZA_TEL"];
                    }
                    else
                    {
                        drNewRow["phoneNumber"] = dtOsobaKO.Rows[0]["U_CALLAZA_MOB"];
                    }
                    drNewRow["faxNumber"] = dtOsobaKO.Rows[0]["U_CALLAZA_FAX"];
                    drNewRow["e-mail"] = dtOsobaKO.Rows[0]["U_CALLAZA_MAIL"];
                    callaza_a_dsHlasenie.Tables["AddressContactPerson"].Rows.Add(drNewRow);
                    callaza_a_dsHlasenie.Tables["AddressContactPerson"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["ContactPerson"].Rows[0]);
                }
                else
                {
                    drNewRow = callaza_a_dsHlasenie.Tables["ContactPerson"].NewRow();
                    callaza_a_dsHlasenie.Tables["ContactPerson"].Rows.Add(drNewRow);
                    callaza_a_dsHlasenie.Tables["ContactPerson"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["PartyDecl"].Rows[0]);

                    // adresa kontaktnej osoby - addressContactPerson
                    drNewRow = callaza_a_dsHlasenie.Tables["AddressContactPerson"].NewRow();
                    callaza_a_dsHlasenie.Tables["AddressContactPerson"].Rows.Add(drNewRow);
                    callaza_a_dsHlasenie.Tables["AddressContactPerson"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["ContactPerson"].Rows[0]);
                }


                // function - uvádza sa iba v prípade, ak ide o:
                //                        - opravu alebo storno predchádzajúcich podaní,
                //                        - opravu opravy.
                drNewRow = callaza_a_dsHlasenie.Tables["Function"].NewRow();

                // A value of "0" gives a blank previousDeclarationId; any other value is copied as
                // it is.
                if (callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_OPR"].ToString() != "0")
                {
                    drNewRow["previousDeclarationId"] = callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_OPR"];
                }
                else
                {
                    drNewRow["previousDeclarationId"] = "";
                }
                callaza_a_dsHlasenie.Tables["Function"].Rows.Add(drNewRow);
                callaza_a_dsHlasenie.Tables["Function"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Declaration"].Rows[0]);



                #endregion add default values



                #region item - položky hlásenia

                // ak je hodnota pole U_CALLAZA_POCP = 0, to znamená, že sa v hlásení ukazujú len subjekty, bez jejich polozkovych tovarov.
                // v takomto pripade sa vypisu defaultne hodnoty a data sa nevypisuju z tabuliek

                if (callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_POCP"].ToString() == "0")
                {
                    drNewRow = callaza_a_dsHlasenie.Tables["Item"].NewRow();
                    drNewRow["LocalCurrency"] = callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_LC"];
                    drNewRow["itemNumber"] = "";
                    callaza_a_dsHlasenie.Tables["Item"].Rows.Add(drNewRow);
                    callaza_a_dsHlasenie.Tables["Item"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Declaration"].Rows[0]);

                    drNewRow = callaza_a_dsHlasenie.Tables["CN8"].NewRow();
                    callaza_a_dsHlasenie.Tables["CN8"].Rows.Add(drNewRow);
                    callaza_a_dsHlasenie.Tables["CN8"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Item"].Rows[0]);

                    drNewRow = callaza_a_dsHlasenie.Tables["NatureOfTransaction"].NewRow();
                    callaza_a_dsHlasenie.Tables["NatureOfTransaction"].Rows.Add(drNewRow);
                    callaza_a_dsHlasenie.Tables["NatureOfTransaction"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Item"].Rows[0]);

                    drNewRow = callaza_a_dsHlasenie.Tables["DeliveryTerms"].NewRow();
                    callaza_a_dsHlasenie.Tables["DeliveryTerms"].Rows.Add(drNewRow);
                    callaza_a_dsHlasenie.Tables["DeliveryTerms"].Rows[0].SetParentRow(callaza_a_dsHlasenie.Tables["Item"].Rows[0]);
                }
                else
                {
                    // iRowIndex is the position of the row just added in each of the four item
                    // tables. Rows at the same index belong together, which holds only because
                    // these tables start empty.
                    int iRowIndex = 0;
                    foreach (DataRow dr in callaza_a_dtPolozkyHlasenia.Rows)
                    {
                        drNewRow = callaza_a_dsHlasenie.Tables["Item"].NewRow();
                        drNewRow["LocalCurrency"] = callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_LC"];
                        drNewRow["itemNumber"] = dr["U_CALLAZA_CISR"];
                        drNewRow["goodsDescription"] = dr["U_CALLAZA_DSC"];
                        drNewRow["MSConsDestCode"] = dr["U_CALLAZA_CLST"];
                        // A null mass leaves netMass unset. Below 1 it is raised to 1 (0.4 becomes
                        // 1); otherwise CALLAZA_m_ZaokruhliMatematicky rounds it to 0 decimals.
                        if (dr["U_CALLAZA_HMOT"] != System.DBNull.Value)
                        {
                            if (decimal.Parse(dr["U_CALLAZA_HMOT"].ToString()) < 1)
                            {
                                drNewRow["netMass"] = 1;
                            }
                            else
                            {
                                drNewRow["netMass"] = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(decimal.Parse(dr["U_CALLAZA_HMOT"].ToString()), 0);
                            }
                        }

                        decimal iAmountRound;
                        // EUR amounts go through CALLAZA_m_ZaokruhliNaCeleHore and all other
                        // currencies through CALLAZA_m_ZaokruhliNaCeleDole. U_CALLAZA_SUMS must
                        // hold a number: a null reads as "" and decimal.Parse throws.
                        if (callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_LC"].ToString() == "EUR")
                        {
                            iAmountRound = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliNaCeleHore(decimal.Parse(dr["U_CALLAZA_SUMS"].ToString()));
                        }
                        else
                        {
                            iAmountRound = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliNaCeleDole(decimal.Parse(dr["U_CALLAZA_SUMS"].ToString()));
                        }

                        // Any rounded amount below 1, including 0 or a negative, is reported as 1.
                        if (iAmountRound < 1)
                        {
                            iAmountRound = 1;
                        }

                        drNewRow["invoicedAmount"] = iAmountRound;
                        drNewRow["modeOfTransportCode"] = dr["U_CALLAZA_DOPR"];
                        // Both "" and "-" mean no region and give a blank regionCode.
                        if (dr["U_CALLAZA_REG"].ToString() == "" || dr["U_CALLAZA_REG"].ToString() == "-")
                        {
                            drNewRow["regionCode"] = "";
                        }
                        else
                        {
                            drNewRow["regionCode"] = dr["U_CALLAZA_REG"];
                        }

                        // Both branches assign U_CALLAZA_KPOV, so countryOfOriginCode is the same
                        // for either flow.
                        if (callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_TOK"].ToString() == "A")//A - Prijatie tovaru
                        {
                            drNewRow["countryOfOriginCode"] = dr["U_CALLAZA_KPOV"];
                        }
                        else
                        {
                            drNewRow["countryOfOriginCode"] = dr["U_CALLAZA_KPOV"];
                        }

                        // partnerId is blank for flow "A"; for any other flow it comes from
                        // U_CALLAZA_IDOP.
                        if (callaza_a_dtHlasenie.Rows[0]["U_CALLAZA_TOK"].ToString() == "A")//A - Prijatie tovaru
                        {
                            drNewRow["partnerId"] = "";
                        }
                        else
                        {
                            drNewRow["partnerId"] = dr["U_CALLAZA_IDOP"];
                        }


                        // quantityInSU is filled only when a supplementary unit is set; "", "-"
                        // and "ZZZ" mean none and leave it unset. The quantity is rounded with
                        // CALLAZA_m_ZaokruhliNaCeleHore in every currency and floored at 1.
                        if ((dr["U_CALLAZA_MJ"].ToString() != "") && (dr["U_CALLAZA_MJ"].ToString() != "-") && (dr["U_CALLAZA_MJ"].ToString() != "ZZZ"))
                        {
                            decimal iQuantityRound;
                            iQuantityRound = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliNaCeleHore(decimal.Parse(dr["U_CALLAZA_MNOZ"].ToString()));
                            if(iQuantityRound < 1)
                            {
                                iQuantityRound = 1;
                            }
                            drNewRow["quantityInSU"] = iQuantityRound;
                        }

                        callaza_a_dsHlasenie.Tables["Item"].Rows.Add(drNewRow);
                        // Rows[iRowIndex] is the Item row added by the line above.
                        callaza_a_dsHlasenie.Tables["Item"].Rows[iRowIndex].SetParentRow(callaza_a_dsHlasenie.Tables["Declaration"].Rows[0]);

                        // cn8code sa uvadza na 8 cislic
                        drNewRow = callaza_a_dsHlasenie.Tables["CN8"].NewRow();

                        // Codes longer than 8 characters keep only the first 8, so "1234567890"
                        // becomes "12345678". Shorter codes are kept as they are, without padding.
                        int pocZnakov = dr["U_CALLAZA_KOD"].ToString().Length;
                        string sCN8 = dr["U_CALLAZA_KOD"].ToString();
                        if (pocZnakov > 8)
                        {
                            sCN8 = sCN8.Remove(8, pocZnakov - 8);
                        }

                        drNewRow["CN8Code"] = sCN8;
                        callaza_a_dsHlasenie.Tables["CN8"].Rows.Add(drNewRow);
                        // The CN8 row is linked to the Item row at the same index.
                        callaza_a_dsHlasenie.Tables["CN8"].Rows[iRowIndex].SetParentRow(callaza_a_dsHlasenie.Tables["Item"].Rows[iRowIndex]);


                        drNewRow = callaza_a_dsHlasenie.Tables["NatureOfTransaction"].NewRow();
                        // The A and B transaction codes come from U_CALLAZA_DOA and U_CALLAZA_DOB.
                        drNewRow["natureOfTransactionACode"] = dr["U_CALLAZA_DOA"];
                        drNewRow["natureOfTransactionBCode"] = dr["U_CALLAZA_DOB"];
                        callaza_a_dsHlasenie.Tables["NatureOfTransaction"].Rows.Add(drNewRow);
                        callaza_a_dsHlasenie.Tables["NatureOfTransaction"].Rows[iRowIndex].SetParentRow(callaza_a_dsHlasenie.Tables["Item"].Rows[iRowIndex]);

                        drNewRow = callaza_a_dsHlasenie.Tables["DeliveryTerms"].NewRow();
                        // The delivery terms code comes from U_CALLAZA_DP.
                        drNewRow["TODCode"] = dr["U_CALLAZA_DP"];
                        callaza_a_dsHlasenie.Tables["DeliveryTerms"].Rows.Add(drNewRow);
                        callaza_a_dsHlasenie.Tables["DeliveryTerms"].Rows[iRowIndex].SetParentRow(callaza_a_dsHlasenie.Tables["Item"].Rows[iRowIndex]);
                        // The index moves on only after all four rows for this item are added and
                        // linked.
                        iRowIndex++;
                    }
                }
                #endregion item - položky hlásenia

            }

            catch (Exception ex)
            {
                throw ex;
            }

            // Returns the same DataSet that was passed in, now filled.
            return callaza_a_dsHlasenie;
        }

        #endregion Methods declaration
    }
}
