/*
 * Provides the business logic behind an INTRASTAT form set in an SAP Business One UI add-on. The
 * constructor loads a fixed set of SQL statements by index from one XML source and then loads the
 * add-on settings; the properties expose that state and a group of plain settings. The methods do
 * several jobs: show help text from a per-form XML file, copy a value picked in a matrix back to
 * the form that asked for it, enable or disable items from accumulated item counts, run the
 * item-check stored procedure and list its findings in a form, refresh the report list matrix, and
 * open linked marketing documents. Data moves between forms through static fields of
 * CALLAZA_GlobalVars, so the order in which those fields are set, read and cleared matters. Each
 * method wraps its body in a try block that passes any exception on to the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Collections;
using CrystalDecisions.Shared;
using CALLAZA.Base;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.EventHandlerParams;
using CALLAZA.Base.ApplicationMessageParams;
using CALLAZA.Base.ApplicationOnStandardMenuEventParams;
using CALLAZA.Base.ApplicationOnFormDataEventParams;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.ProgressBar;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_Bussiness : Base.Bussiness.CALLAZA_Bussiness
    {
        #region Definicia premennych	
        /// <summary>
        /// Because the event is private, handlers can only be attached, and the event raised, from
        /// code inside this class.
        /// </summary>
        private event callaza_InsertingEventHandler callaza_Inserting;
        #endregion Definicia premennych 
        #region Konstuktor	
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Objekt pre pracu s framework-om</param>
        public CALLAZA_Bussiness(CALLAZA_AddOn callaza_a_clsAddOn) : base(callaza_a_clsAddOn)
        {
            // ulozenie objektu Add-onu
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // nacitanie sady selectov
            callaza_i_sSelectPlatnost = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 1);
            // The add-on object is stored before any statement is loaded because the path is built
            // through CALLAZA_p_AddOn, which returns that stored field. Every statement comes from
            // the same file (SQL source directory + form name + SQL extension) and is chosen by
            // its index in that file. The indexes used are 1 to 37, then 131, 102 and 103, and the
            // add-on settings are loaded only after all of them.
            callaza_i_sSelectONAS = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 2);
            callaza_i_sSelectLocalCurrency = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 3);
            callaza_i_sSelectTableDescr = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 4);
            callaza_i_sSelectCISH = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 5);
            callaza_i_sSelectFC = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 6);
            callaza_i_sSelectPOCP = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 7);
            callaza_i_sSelectPOCP_Count = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 8);
            callaza_i_sSelectPolozky = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 9);
            callaza_i_sSelectNuloveHlas = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 10);
            callaza_i_sSelectPredosleHlas = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 11);
            callaza_i_sSelectPocetKum = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 12);
            callaza_i_sSelectCurrencyRate = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 13);
            // Index 131 is read from the same file as the others; it does not have to follow on
            // from 13, because it is only used as a key.
            callaza_i_sSelectCurrencyRateCZ = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 131);
            callaza_i_sSelectTypHlasenia = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 14);
            callaza_i_sSelectFunkcnyKod = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 15);
            callaza_i_sSelectCountFC = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 16);
            callaza_i_sSelectUDTInfo = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 17);
            // The UDT info statement gets its placeholders replaced once, here, so every later use
            // of callaza_i_sSelectUDTInfo sees the edited text; callaza_parameter9 is removed
            // entirely.
            callaza_i_sSelectUDTInfo = this.callaza_i_sSelectUDTInfo.Replace("callaza_parameter9", "");
            // Putting the SQL line-comment marker in place of callaza_parameter10 turns everything
            // after it on that line of the statement into a comment.
            callaza_i_sSelectUDTInfo = this.callaza_i_sSelectUDTInfo.Replace("callaza_parameter10", "--");

            callaza_i_sSelectFSInfo = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 18);
            callaza_i_sSelectUpdateBLK = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 19);
            callaza_i_sSelectBLK = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 20);
            callaza_i_sSelectIOSZ1 = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 21);
            callaza_i_sSelectIOSZ2 = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 22);
            callaza_i_sSelectSJZjed = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 23);
            callaza_i_sSelectMsgDisp = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 24);
            callaza_i_sSelectMsgDispUpdate = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 25);

            callaza_i_sSelectExistsIOMJ = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 26);
            callaza_i_sSelectExistsIODO = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 27);
            callaza_i_sSelectExistsIOVH = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 28);
            callaza_i_sSelectExistsIOCS_SK = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 29);
            callaza_i_sSelectExistsIOCS_CZ = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 30);
            callaza_i_sSelectExistsIOCS_MJ_SK = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 31);
            callaza_i_sSelectExistsIOCS_MJ_CZ = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 32);
            callaza_i_sSelectHlav = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 33);
            this._sSelectUvolni = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 34);
            this._sSelectExistsIOST = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 35);

            this._sSelectLastCISH = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 36);
            this._sSelectSUMH = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 37);

            // The two AddonRecords statements use indexes 102 and 103, outside the 1 to 37 run,
            // but they come from the same XML file.
            this.callaza_i_sSelectAddonRecordsSKK = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 102);
            this.callaza_i_sSelectAddonRecordsEUR = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + this.callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 103);

            // nacitanie nastaveni Add-onu
            CALLAZA_m_GetAddOnSettings();
        }
        #endregion Konstuktor
        #region Properties
        /// <summary>
        /// Get-ová property callaza_p_AddOn
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // Returns the add-on object stored by the constructor; the SQL paths, message boxes,
            // form creation and company connection in this class all go through it.
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Get-ová property CALLAZA_p_MessageBOF
        /// </summary>
        public string CALLAZA_p_MessageBOF
        {
            // Read-only; the caller gets whatever the field holds at the moment of reading, and
            // this class offers no setter for it.
            get
            {
                return callaza_i_sMessageBOF;
            }
        }

        /// <summary>
        /// Get-ová property CALLAZA_p_MessageEOF
        /// </summary>
        public string CALLAZA_p_MessageEOF
        {
            get
            {
                return callaza_i_sMessageEOF;
            }
        }

        /// <summary>
        /// Get-ová property CALLAZA_p_MessageYes
        /// </summary>
        public string CALLAZA_p_MessageYes
        {
            get
            {
                return callaza_i_sMessageYes;
            }
        }

        /// <summary>
        /// Get-ová property CALLAZA_p_MessageNo
        /// </summary>
        public string CALLAZA_p_MessageNo
        {
            get
            {
                return callaza_i_sMessageNo;
            }

        }

        /// <summary>
        /// Get-ová property CALLAZA_p_MessageOK
        /// </summary>
        public string CALLAZA_p_MessageOK
        {
            get
            {
                return callaza_i_sMessageOK;
            }

        }

        /// <summary>
        /// Get-ová property CALLAZA_p_MessageCancel
        /// </summary>
        public string CALLAZA_p_MessageCancel
        {
            get
            {
                return callaza_i_sMessageCancel;
            }

        }

        /// <summary>
        /// Get-ová property CALLAZA_p_MessageContinue
        /// </summary>
        public string CALLAZA_p_MessageContinue
        {
            get
            {
                return callaza_i_sMessageContinue;
            }

        }

        /// <summary>
        /// Get-ová property CALLAZA_p_PlatnostSJaKO
        /// </summary>
        public string CALLAZA_p_PlatnostSJaKO
        {
            get
            {
                // Read-only, like the message texts; nothing in this class assigns it through a
                // property.
                return this.callaza_i_sPlatnostSJaKO;
            }
        }

        public bool CALLAZA_p_PressedRates
        {
            // Plain read/write flag with no side effects; setting it does not trigger any action
            // here.
            get
            {
                return this.callaza_i_bPressedRates;
            }
            set
            {
                this.callaza_i_bPressedRates = value;
            }
        }

        public ArrayList CALLAZA_p_RatesParams
        {
            get
            {
                // Returns the ArrayList instance itself rather than a copy, so callers that add or
                // remove entries change the list this object holds.
                return this.callaza_i_alRatesParams;
            }
        }

        public int CALLAZA_p_DPP
        {
            // This value is converted to a string and sent as the fourth parameter of the
            // item-check stored procedure in CALLAZA_m_ExecuteSP_KontrolaPoloziek.
            get
            {
                return callaza_i_iDPP;
            }
            set
            {
                callaza_i_iDPP = value;
            }
        }

        public string CALLAZA_p_TYPD
        {
            // This and the next few properties simply store what they are given; no validation is
            // done, so null or empty strings are kept as they are.
            get
            {
                return callaza_i_sTYPD;
            }
            set
            {
                callaza_i_sTYPD = value;
            }
        }

        public string CALLAZA_p_ANP
        {
            get
            {
                return callaza_i_sANP;
            }
            set
            {
                callaza_i_sANP = value;
            }
        }

        public int CALLAZA_p_LPP
        {
            get
            {
                return callaza_i_iLPP;
            }
            set
            {
                callaza_i_iLPP = value;
            }
        }

        public string CALLAZA_p_KPCS
        {
            get
            {
                return callaza_i_sKPCS;
            }
            set
            {
                callaza_i_sKPCS = value;
            }
        }

        public string p_DO
        {
            // The p_ properties are backed by underscore-prefixed fields; like the others, their
            // setters accept any value unchanged.
            get
            {
                return _sDO;
            }
            set
            {
                _sDO = value;
            }
        }

        public string p_DP
        {
            get
            {
                return _sDP;
            }
            set
            {
                _sDP = value;
            }
        }

        public string p_DOPR
        {
            get
            {
                return _sDOPR;
            }
            set
            {
                _sDOPR = value;
            }
        }

        public bool p_DRFH
        {
            // Plain boolean switches; setting one has no immediate effect within this class.
            get
            {
                return _bDRFH;
            }
            set
            {
                _bDRFH = value;
            }
        }

        public bool p_ORFH
        {
            get
            {
                return _bORFH;
            }
            set
            {
                _bORFH = value;
            }
        }

        public bool p_AZV
        {
            get
            {
                return _bAZV;
            }
            set
            {
                _bAZV = value;
            }
        }

        public int p_LZV
        {
            // Integer settings accept any int, including zero and negative values, because no
            // range check is made.
            get
            {
                return _iLZV;
            }
            set
            {
                _iLZV = value;
            }
        }

        public int p_LRH
        {
            get
            {
                return _iLRH;
            }
            set
            {
                _iLRH = value;
            }
        }
        #endregion Properties
        #region Metody	
        /// <summary>
        /// Metoda pre zobrazenie formulára s HELP-om
        /// </summary>
        /// <param name="callaza_a_sFormName">Názov formulára</param>
        /// <param name="callaza_a_sItemName">Názov Itemu</param>
        public void CALLAZA_m_GetHelp(string callaza_a_sFormName, string callaza_a_sItemName)
        {
            // The path stays in a local variable because it is rebuilt on each call from the form
            // name given.
            string callaza_l_sPath = "";
            string callaza_l_sDescription = "";

            // Failures other than a missing or unreadable help file reach the outer catch and are
            // rethrown to the caller.
            try
            {
                // nastavenie formatu oddelovaca desatinej casti na bodku
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // vybratie nazvu cesty pre XML subor
                callaza_l_sPath = CALLAZA_p_AddOn.CALLAZA_p_AddOnStartUpPath + "Help\\" + callaza_a_sFormName + "_HLP.xml";

                // kontrola, ci vobec existuje Help XML subor
                DataSet callaza_l_dsHelpXml = new DataSet();

                // Reading the XML is wrapped on its own so that a missing or malformed help file
                // gives the user a message instead of an exception.
                try
                {
                    callaza_l_dsHelpXml.ReadXml(callaza_l_sPath);
                }
                catch
                {
                    // chybová správa
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_GetHelp_01");   //Pre momentálny formulár neexistuje Help.

                    // zobrazenie chybovej spravy
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    // Returns early, because without a loaded DataSet there is nothing to look up.
                    return;
                }

                // The lookup filters the "item" table on its uid column; if the file has no table
                // of that name, Tables["item"] returns null and the resulting exception goes to
                // the outer catch.
                DataRow[] callaza_l_drHelp = callaza_l_dsHelpXml.Tables["item"].Select("uid='" + callaza_a_sItemName + "'");

                // When several rows share the uid, only the first one is used.
                if (callaza_l_drHelp.Length != 0)
                {
                    // Both columns are turned into strings, so a DBNull value becomes an empty
                    // string instead of causing an error.
                    callaza_l_sDescription = callaza_l_drHelp[0]["description"].ToString();
                    string callaza_l_sHelp = callaza_l_drHelp[0]["help"].ToString();

                    // The help texts are handed over through global variables rather than
                    // parameters, and they are assigned before CALLAZA_FDHLP is created.
                    CALLAZA_GlobalVars.callaza_glo_FDHLPDescription = callaza_l_sDescription;
                    CALLAZA_GlobalVars.callaza_glo_FDHLPHelp = callaza_l_sHelp;
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLP", this);
                }
                else
                {
                    // chybová správa
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_GetHelp_02");   //Pre momentálnu položku neexistuje Help.

                    // zobrazenie chybovej spravy
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception callaza_l_Exp)
            {
                // Passes the exception on to the caller.
                throw callaza_l_Exp;
            }
        }

        /// <summary>
        /// Metoda pre nastavenie Item-ov pri signalizacií vybraného riadka v matici
        /// </summary>
        /// <param name="callaza_a_sboForm">Formulár</param>
        /// <param name="callaza_a_sMatrix">Matica</param>
        /// <param name="callaza_a_sColumn">Stĺpec</param>
        /// <param name="callaza_a_iRow">Riadok</param>
        public void CALLAZA_m_SetDetailFromMatrixRow(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, string callaza_a_sColumn, int callaza_a_iRow)
        {
            // Starts empty, so if the row read fails before assignment nothing is written to the
            // source form.
            string callaza_l_sTempValue = "";

            try
            {
                // nastavenie formatu oddelovaca desatinej casti na bodku
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // označenie príslušného riadka v stĺpci matice a získanie hodnoty bunky v tomto riadku
                ((SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific).GetLineData(callaza_a_iRow);

                // nevyhnutnost signalizovania riadka v matici najprv vykonat
                callaza_l_sTempValue = callaza_a_sboForm.DataSources.UserDataSources.Item(callaza_a_sColumn).ValueEx;

                // nastavenie hodnoty do zdrojoveho formulara
                if (CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular != "" && CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem != "")
                {
                    // The value is written back only when both the source form and the source item
                    // are known; if either is empty the picked value is dropped.
                    base.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular, CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem, callaza_l_sTempValue);
                }

                // Both globals are cleared whether or not a value was written, so a later pick
                // cannot write into a form that asked earlier. If an exception is thrown before
                // this point they keep their old values.
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyFormular = "";
                CALLAZA_GlobalVars.callaza_glo_sZdrojovyItem = "";
                // The picker form is closed in every successful run, even when there was no target
                // to write to.
                callaza_a_sboForm.Close();
            }
            catch (Exception callaza_l_Exp)
            {
                // Passes the exception on to the caller.
                throw callaza_l_Exp;
            }
        }

        /// <summary>
        /// Kumulácia poloziek v hlásení
        /// </summary>
        /// <param name="callaza_a_sboForm"></param>
        public int CALLAZA_m_TestKumulaciePoloziek(SAPbouiCOM.Form callaza_a_sboForm)
        {
            // Stays 0 if reading the count fails before assignment; in that case the exception is
            // rethrown, so 0 is never returned for a failure.
            int callaza_l_iPocetKum = 0;

            try
            {
                // The report id, the CFC value and the CSTAV value are read from the form's items
                // and turned into strings before they are compared.
                string callaza_l_sIDHla = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_EOHLA@").ToString();
                string callaza_l_sCFORM = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CFC").ToString();
                string callaza_l_sCSTAV = CALLAZA_m_GetItemValue(callaza_a_sboForm, "CALLAZA_CSTAV").ToString();

                // The count is fetched before any condition is checked, so it is returned even for
                // forms whose items are left alone.
                callaza_l_iPocetKum = this.CALLAZA_m_GetPocetKumPoloziek(callaza_l_sIDHla);

                // Items are switched only for CFC values "O" or "N" combined with CSTAV "R"; any
                // other combination leaves all four items as they were.
                if (callaza_l_sCFORM == "O" || callaza_l_sCFORM == "N")
                {
                    if (callaza_l_sCSTAV == "R")
                    {
                        // A non-zero accumulated count locks items 5, 6 and 11 and enables 13; a
                        // zero count does the reverse.
                        if (callaza_l_iPocetKum != 0)
                        {
                            base.CALLAZA_m_DisableItem(callaza_a_sboForm, "5");
                            base.CALLAZA_m_DisableItem(callaza_a_sboForm, "6");
                            base.CALLAZA_m_DisableItem(callaza_a_sboForm, "11");
                            base.CALLAZA_m_EnableItem(callaza_a_sboForm, "13", false);
                        }
                        else
                        {
                            base.CALLAZA_m_EnableItem(callaza_a_sboForm, "5", false);
                            base.CALLAZA_m_EnableItem(callaza_a_sboForm, "6", false);
                            base.CALLAZA_m_EnableItem(callaza_a_sboForm, "11", false);
                            base.CALLAZA_m_DisableItem(callaza_a_sboForm, "13");
                        }

                        // This check runs after the branch above and can override it. Example:
                        // accumulated count 0 and item count 0 gives 5 and 11 enabled and 6 and 13
                        // disabled; accumulated count 2 and item count 0 gives all four disabled.
                        if (this.CALLAZA_m_GetPocetPoloziek(callaza_l_sIDHla) == 0)
                        {
                            base.CALLAZA_m_DisableItem(callaza_a_sboForm, "6");
                            base.CALLAZA_m_DisableItem(callaza_a_sboForm, "13");
                        }
                    }
                }

            }
            catch (Exception callaza_l_Exp)
            {
                throw callaza_l_Exp;
            }

            // The count is returned even when the conditions above left the items unchanged.
            return callaza_l_iPocetKum;

        }

        /// <summary>
        /// Spustenie volania procedúry pre kontrolu položiek hlásenia
        /// </summary>
        /// <param name="callaza_a_sIDHla">ID dokladu</param>
        /// <param name="callaza_a_sIDPol">ID položky</param>
        /// <param name="callaza_a_sPriznak">Znak pre vyhodnotenie</param>
        /// <param name="callaza_a_bMsg">Zobrazenie hlásenia</param>
        /// <returns>Bool hodnota podľa toho, či hlásenie obsahuje chybné položky alebo nie</returns>
        public bool CALLAZA_m_ExecuteSP_KontrolaPoloziek(string callaza_a_sIDHla, string callaza_a_sIDPol, string callaza_a_sPriznak, bool callaza_a_bMsg)
        {
            // Holds the stored procedure's result, which reports either an error (code and
            // message) or a result table.
            CALLAZA_ResultSP callaza_l_clsResult;
            ArrayList callaza_l_alParams = new ArrayList();
            // Starts as false, so both the error path and the path with faulty items return false;
            // only an empty result table turns it to true.
            bool callaza_l_bKontrolaPoloziek = false;

            try
            {
                // nastavenie formatu oddelovaca desatinej casti na bodku
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // A new stored-procedure runner is built on each call from the add-on and its
                // company connection.
                CALLAZA_StoredProc callaza_l_clsSP = new CALLAZA_StoredProc(this.CALLAZA_p_AddOn, this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);

                // naplnenie parametrov pre procedúru
                callaza_l_alParams.Add(callaza_a_sIDHla);
                // The parameter order is report id, item id, flag, then the DPP setting as a
                // string; it has to match the procedure's parameter list.
                callaza_l_alParams.Add(callaza_a_sIDPol);
                callaza_l_alParams.Add(callaza_a_sPriznak);
                callaza_l_alParams.Add(callaza_i_iDPP.ToString());

                // spustenie procedúry pre kontrolu položiek
                callaza_l_clsResult = callaza_l_clsSP.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_KontrolaPoloziek", callaza_l_alParams);

                // vyhodnotenie výsledkov procedúry pre kontrolu položiek
                if (callaza_l_clsResult.CALLAZA_p_IsError)
                {
                    // chybová správa
                    callaza_i_sErrMsg = this.m_GetSPErrorMsg(callaza_l_clsResult.CALLAZA_p_ErrorCode, callaza_l_clsResult.CALLAZA_p_ErrorMsg, false);

                    // zobrazenie chybovej spravy
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
                else
                {
                    // Each row in the result table is one faulty item; any rows at all mean the
                    // check failed.
                    if (callaza_l_clsResult.CALLAZA_p_ResultTable.Rows.Count > 0)
                    {
                        foreach (DataRow callaza_l_Row in callaza_l_clsResult.CALLAZA_p_ResultTable.Rows)
                        {
                            // S_POPCH comes back from the procedure as a message key and is
                            // replaced in place with the translated text looked up under
                            // "CALLAZA_SP", before the table is shown.
                            callaza_l_Row["S_POPCH"] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,"CALLAZA_SP",callaza_l_Row["S_POPCH"].ToString());
                        }
                        // vytvorenie a otvorenie formulara zo zoznamom chybných položiek
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKON", this);

                        // presun záznamov do matice na formulári zo zoznamom chybných položiek
                        CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_GlobalVars.callaza_glo_FDKON, "CALLAZA_MKON", callaza_l_clsResult.CALLAZA_p_ResultTable);
                    }
                    else
                    {
                        // An empty result table means every item passed the check.
                        callaza_l_bKontrolaPoloziek = true;

                        // The success message is optional so that callers doing a silent check get
                        // only the returned value.
                        if (callaza_a_bMsg == true)
                        {
                            // chybová správa
                            this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_ExecuteSP_KontrolaPoloziek_01");   //Všetky položky hlásenia sú správne vyplnené !!!

                            // zobrazenie chybovej spravy
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                }
            }
            catch (Exception callaza_l_Exp)
            {
                // Passes the exception on to the caller.
                throw callaza_l_Exp;
            }

            // True only when the procedure ran without error and returned no faulty items.
            return callaza_l_bKontrolaPoloziek;
        }

        /// <summary>
        /// Metoda pre signalizáciu zoznamu hlásení s varovaniami, aj z dôvodu možných zmien v otvorenom hlásení
        /// </summary>
        public void CALLAZA_m_RefreshFZHLA()
        {
            try
            {
                // An empty global form id means the report list is not open, so nothing is
                // refreshed.
                if (CALLAZA_GlobalVars.callaza_glo_FZHLA != "")
                {
                    // nacitanie sql prikazu z XML (nacitame iba prvy)
                    CALLAZA_GlobalVars.callaza_glo_sSelect = base.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_FZHLA" + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 1) + CALLAZA_GlobalVars.callaza_glo_sConditions;

                    // nahradenie parametra1 za jazyk sprav
                    CALLAZA_GlobalVars.callaza_glo_sSelect = CALLAZA_GlobalVars.callaza_glo_sSelect.Replace("callaza_parameter1", this.CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);

                    // The open list form is looked up by the uid held in the global, not created
                    // again.
                    SAPbouiCOM.Form callaza_l_sboForm = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FZHLA);

                    // naplnenie matice
                    base.CALLAZA_m_SetMatrixClear(callaza_l_sboForm, "CALLAZA_MHLA");
                    // The matrix is cleared first so the rows returned by the new query replace
                    // the old ones instead of being added to them.
                    base.CALLAZA_m_SetMatrixFromDataSupply(callaza_l_sboForm, "CALLAZA_MHLA", CALLAZA_GlobalVars.callaza_glo_sSelect);
                    // The selection mode is applied again after the refill.
                    base.CALLAZA_m_MatrixSelectionModeAuto(callaza_l_sboForm, "CALLAZA_MHLA");
                }

            }
            catch (Exception callaza_l_Exp)
            {
                throw callaza_l_Exp;
            }
        }

        /// <summary>
        /// Links a form item to a marketing document type chosen from the first two characters of
        /// the short name.
        /// </summary>
        public void CALLAZA_m_OpenAndSetMarketingDocuments(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sDocShortName)
        {
            try
            {
                // Names of two characters or fewer are skipped, so no link is set for them.
                if (callaza_a_sDocShortName.Length > 2)
                {
                    // Removing everything from index 2 onward leaves the first two characters.
                    // Example: "FA1024" gives "FA", which links the item to lf_Invoice.
                    string callaza_a_sLBItemUID = callaza_a_sDocShortName.Remove(2, callaza_a_sDocShortName.Length - 2);

                    // A prefix that matches none of the cases leaves the item's link unchanged.
                    switch (callaza_a_sLBItemUID)
                    {
                        case "FA":
                            base.CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, SAPbouiCOM.BoLinkedObject.lf_Invoice);
                            break;
                        case "DO":
                            base.CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, SAPbouiCOM.BoLinkedObject.lf_DeliveryNotes);
                            break;
                        case "VP":
                            base.CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, SAPbouiCOM.BoLinkedObject.lf_GoodsReturns);
                            break;
                        case "DN":
                            base.CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, SAPbouiCOM.BoLinkedObject.lf_PurchaseInvoiceCreditMemo);
                            break;
                        case "OD":
                            base.CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, SAPbouiCOM.BoLinkedObject.lf_InvoiceCreditMemo);
                            break;
                        case "VD":
                            base.CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, SAPbouiCOM.BoLinkedObject.lf_DeliveryNotesReturns);
                            break;
                        case "DF":
                            base.CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, SAPbouiCOM.BoLinkedObject.lf_PurchaseInvoice);
                            break;
                        case "PR":
                            base.CALLAZA_m_LinkToBObject(callaza_a_sboForm, callaza_a_sItemUID, SAPbouiCOM.BoLinkedObject.lf_GoodsReceiptPO);
                            break;
                    }
                }
            }
            catch (Exception callaza_l_Exp)
            {
                // Passes the exception on to the caller.
                throw callaza_l_Exp;
            }
        }

        /// <summary>
        /// Matrix-row variant: it copies the document reference from a matrix cell into an edit
        /// item, points a link button at the matching document type and clicks the button.
        /// </summary>
        public void CALLAZA_m_OpenAndSetMarketingDocuments(SAPbouiCOM.Form a_sboForm, string a_sMtxUID, string a_ColUid, int a_iRow, string a_sDocShortName, string a_sLB_Item, string a_sET_Item)
        {
            try
            {
                // As in the other overload, names of two characters or fewer do nothing.
                if (a_sDocShortName.Length > 2)
                {
                    // Keeps only the first two characters; for example "DO77" gives "DO", which
                    // picks item "15" and lf_DeliveryNotes.
                    string callaza_l_sLBItemUID = a_sDocShortName.Remove(2, a_sDocShortName.Length - 2);

                    string callaza_l_sItemUID = "";
                    // lf_None and the empty item id together mark the case where no prefix
                    // matched.
                    SAPbouiCOM.BoLinkedObject callaza_l_sLinkedObj = SAPbouiCOM.BoLinkedObject.lf_None;

                    switch (callaza_l_sLBItemUID)
                    {
                        case "FA":
                            callaza_l_sItemUID = "13";
                            callaza_l_sLinkedObj = SAPbouiCOM.BoLinkedObject.lf_Invoice;
                            break;
                        case "DO":
                            callaza_l_sItemUID = "15";
                            callaza_l_sLinkedObj = (SAPbouiCOM.BoLinkedObject.lf_DeliveryNotes);
                            break;
                        case "VP":
                            callaza_l_sItemUID = "21";
                            callaza_l_sLinkedObj = (SAPbouiCOM.BoLinkedObject.lf_GoodsReturns);
                            break;
                        case "DN":
                            callaza_l_sItemUID = "19";
                            callaza_l_sLinkedObj = (SAPbouiCOM.BoLinkedObject.lf_PurchaseInvoiceCreditMemo);
                            break;
                        case "OD":
                            callaza_l_sItemUID = "14";
                            callaza_l_sLinkedObj = (SAPbouiCOM.BoLinkedObject.lf_InvoiceCreditMemo);
                            break;
                        case "VD":
                            callaza_l_sItemUID = "16";
                            callaza_l_sLinkedObj = (SAPbouiCOM.BoLinkedObject.lf_DeliveryNotesReturns);
                            break;
                        case "DF":
                            callaza_l_sItemUID = "18";
                            callaza_l_sLinkedObj = (SAPbouiCOM.BoLinkedObject.lf_PurchaseInvoice);
                            break;
                        case "PR":
                            callaza_l_sItemUID = "20";
                            callaza_l_sLinkedObj = (SAPbouiCOM.BoLinkedObject.lf_GoodsReceiptPO);
                            break;

                    }
                    // An unknown prefix leaves the id empty, so the form is left untouched instead
                    // of clicking a link with no target.
                    if (callaza_l_sItemUID != "")
                    {
                        // The cell value from the given row is put into the edit item before the
                        // link is set up and clicked, so the value is in place when the click
                        // happens.
                        CALLAZA_m_SetItemValue(a_sboForm, a_sET_Item, CALLAZA_m_GetMatrixCellValue(a_sboForm, a_sMtxUID, a_ColUid, a_iRow));

                        // Unlike the other overload, this call also passes the item id chosen in
                        // the switch.
                        CALLAZA_m_LinkToBObject(a_sboForm, a_sLB_Item, callaza_l_sLinkedObj, callaza_l_sItemUID);
                        // A regular click is simulated on the link item, so the linked document
                        // opens without any user action.
                        a_sboForm.Items.Item(a_sLB_Item).Click(SAPbouiCOM.BoCellClickType.ct_Regular);
                    }
                }
            }
            catch (Exception callaza_l_Exp)
            {
                // Passes the exception on to the caller.
                throw callaza_l_Exp;
            }
        }
        #endregion Metody
    }
}
