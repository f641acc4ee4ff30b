/*
 * Lists statements in the CALLAZA_MHLA matrix and lets the user open one or start a corrective
 * statement from a selected row. The constructor reads two queries from the form's XML source.
 * Loading adds the global filter conditions to the list query, fills the matrix and may open the
 * first row at once. Pressing a matrix row stores it in callaza_i_iRow, and pressing item "5" then
 * reads that row's cells to choose between the stored procedure, a message, or opening
 * CALLAZA_FDOH with a matrix filled by a query chosen from Col7 and the CLCReq code. The global
 * callaza_glo_bOpravneHlasenie flag, set on that path, turns off double-click opening and sets
 * pane level 5 on later loads.
 */
using System;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using System.Collections;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FZHLA : CALLAZA_Form
    {
        public CALLAZA_FZHLA(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)  //konstruktor
        {
            callaza_i_sFormName = "CALLAZA_FZHLA";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sSelectList = "";
            callaza_i_sSelectPocetPoloziek = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Query 1 is the list query, completed with conditions and sorting in
            // CALLAZA_m_LoadForm. Query 2 counts a statement's items and gets its
            // "callaza_parameter" placeholder filled in CALLAZA_m_MsgOpravneHlasenie.
            callaza_i_sSelectList = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectPocetPoloziek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }

        #region Property

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Set only on the item "5" path that opens CALLAZA_FDOH: 1 for a non-corrective row
        /// outside CZ, 2 for a corrective row, 3 for a non-corrective row under CZ.
        /// </summary>
        public int CALLAZA_p_PaneOH
        {
            get
            {
                return callaza_i_iPaneOH;
            }
        }

        #endregion

        #region Method

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The global holds this form's UniqueID so other code can find it; activation writes
            // it again and closing clears it to "".
            CALLAZA_GlobalVars.callaza_glo_FZHLA = CALLAZA_p_SboForm.UniqueID;
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FZHLA = CALLAZA_p_SboForm.UniqueID;
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_GlobalVars.callaza_glo_FZHLA = "";
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Double-click opens the statement whose code is in Col1 of the clicked row. Row > 0
            // ignores clicks that are not on a data row, and the whole action is skipped once a
            // corrective statement has been started.
            if (CALLAZA_GlobalVars.callaza_glo_bOpravneHlasenie == false && pVal.ItemUID == "CALLAZA_MHLA" && pVal.Row > 0)
            {
                string p_sCellValue = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, pVal.ItemUID, "Col1", pVal.Row);
                CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(p_sCellValue, this);
            }

            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_MHLA")
            {
                // Item "5" acts on the row stored here, so a matrix row must be pressed first;
                // while the stored value is 0, message 03 is shown instead.
                callaza_i_iRow = pVal.Row;
            }

            if (pVal.ItemUID == "5")
            {
                if (callaza_i_iRow != 0)
                {
                    // The flag is set before any check below, so it stays true even when the user
                    // answers No or the row fails the Col9 check.
                    CALLAZA_GlobalVars.callaza_glo_bOpravneHlasenie = true;
                    string p_sValueEIDPPODO = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MHLA", "Col1", callaza_i_iRow);
                    string p_sValueOprava = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MHLA", "Col7", callaza_i_iRow);
                    string p_sPocetPol = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MHLA", "Col6", callaza_i_iRow);

                    string p_sSKPlatnost = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MHLA", "Col9", callaza_i_iRow);

                    // Col6 holds the item count. For "0" a Yes/No box is shown, and only a return
                    // of 1, the first button (Yes), runs the stored procedure with type "D".
                    if (p_sPocetPol == "0")
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                            if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)    //Ano
                            {
                                CALLAZA_m_OpravneHlasenie(p_sValueEIDPPODO, "D");
                            }
                        }
                        else if (p_sSKPlatnost != "Y")
                        {
                            // Col9 must be exactly "Y"; any other value, including an empty cell,
                            // stops with message 02 and opens no form.
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        else
                        {
                            string p_sSelect = "";
                            string p_sNameForm = "";

                            // Col7 "Y" marks a corrective row and selects query 3, pane 2 and
                            // matrix CALLAZA_MPHZ. Otherwise CZ selects query 8, pane 3 and
                            // CALLAZA_MPHCZ, and any other code selects query 2, pane 1 and
                            // CALLAZA_MPHU.
                            if (p_sValueOprava != "Y")
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                                {
                                    callaza_i_iPaneOH = 3;
                                    p_sSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_FDOH.xml", 8);
                                    p_sNameForm = "CALLAZA_MPHCZ";
                                }
                                else
                                {
                                    callaza_i_iPaneOH = 1;
                                    p_sSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_FDOH.xml", 2);
                                    p_sNameForm = "CALLAZA_MPHU";
                                }
                            }
                            else
                            {
                                callaza_i_iPaneOH = 2;
                                p_sSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_FDOH.xml", 3);
                                p_sNameForm = "CALLAZA_MPHZ";
                            }

                            // The details form is created first because its UniqueID, read back
                            // from callaza_glo_FDOH, is used for every write below.
                            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDOH", this, true);
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDOH, "CALLAZA_EIDPH", p_sValueEIDPPODO);

                            string p_sSelect1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + "CALLAZA_FDOH.xml", 1);
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_04");
                            // Message 04 is a semicolon-separated list whose first four parts fill
                            // %par1% to %par4% in query 1. With fewer than four parts the indexing
                            // throws IndexOutOfRangeException.
                            string[] a_sMessageParameters = callaza_i_sErrMsg.Split(';');

                            p_sSelect1 = p_sSelect1.Replace("%par1%", a_sMessageParameters[0]);
                            p_sSelect1 = p_sSelect1.Replace("%par2%", a_sMessageParameters[1]);
                            p_sSelect1 = p_sSelect1.Replace("%par3%", a_sMessageParameters[2]);
                            p_sSelect1 = p_sSelect1.Replace("%par4%", a_sMessageParameters[3]);
                            p_sSelect1 = p_sSelect1.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
                            p_sSelect1 = p_sSelect1.Replace("callaza_parameter(S_CALLAZA_OHLA)", p_sValueEIDPPODO);

                            // Only the first value of the query's first record goes into
                            // CALLAZA_TPH.
                            string p_sValue = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(p_sSelect1);
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_GlobalVars.callaza_glo_FDOH, "CALLAZA_TPH", p_sValue);

                            Form p_SboForm;
                            p_SboForm = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FDOH);

                            // The statement code is put into the matrix query only here. The
                            // matrix is cleared before filling so rows from an earlier fill do not
                            // remain.
                            p_sSelect = p_sSelect.Replace("callaza_parameter(S_EIDPH@)", p_sValueEIDPPODO);
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(p_SboForm, p_sNameForm);
                            CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(p_SboForm, p_sNameForm, p_sSelect);
                            CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(p_SboForm, p_sNameForm);
                        }
                    }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }

            // Base handling runs on every path, whichever branch above was taken.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region Operations

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar switches are turned off for this list form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                if (CALLAZA_GlobalVars.callaza_glo_bOpravneHlasenie)
                {
                    // On a reload after a corrective action has started, the form opens at pane
                    // level 5.
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 5);
                }

                // Whatever text callaza_glo_sConditions holds is placed between the stored query
                // and the ORDER BY clause, and the finished query is also kept in the global
                // callaza_glo_sSelect. callaza_parameter1 and callaza_parameter2 are then replaced
                // with the message language and the CLCReq code.
                CALLAZA_GlobalVars.callaza_glo_sSelect = callaza_i_sSelectList + CALLAZA_GlobalVars.callaza_glo_sConditions + " ORDER BY T0.U_CALLAZA_ROK,T0.U_CALLAZA_MES,S_NAZ";
                CALLAZA_GlobalVars.callaza_glo_sSelect = CALLAZA_GlobalVars.callaza_glo_sSelect.Replace("callaza_parameter1", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
                CALLAZA_GlobalVars.callaza_glo_sSelect = CALLAZA_GlobalVars.callaza_glo_sSelect.Replace("callaza_parameter2", CALLAZA_p_AddOn.CALLAZA_p_CLCReq);

                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MHLA");
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MHLA", CALLAZA_GlobalVars.callaza_glo_sSelect);
                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, "CALLAZA_MHLA");

                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq == "CZ")
                {
                    // Under CZ, Col7, the corrective flag column read by item "5", is given zero
                    // width.
                    CALLAZA_p_Matrixes["CALLAZA_MHLA"].CALLAZA_p_ColumnsMtx["Col7"].CALLAZA_p_SboColumn.Width = 0;
                }
                CALLAZA_p_Matrixes["CALLAZA_MHLA"].CALLAZA_p_SboMatrix.AutoResizeColumns();

                // Auto-open is used only once: it is cleared before the row check, so an empty
                // matrix also uses it up. When rows exist, the Col1 code of row 1 is opened.
                if (CALLAZA_GlobalVars.callaza_FZHLA_AutoOpen == true)
                {
                    CALLAZA_GlobalVars.callaza_FZHLA_AutoOpen = false;
                    if (CALLAZA_p_Matrixes["CALLAZA_MHLA"].CALLAZA_p_SboMatrix.RowCount > 0)
                    {
                        string p_sCellValue = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MHLA", "Col1", 1);
                        CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(p_sCellValue, this);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_OpravneHlasenie(string callaza_a_sIDpovHlas, string callaza_a_sTyp)
        {
            try
            {
                // The procedure name is "sp_" followed by the prefix namespace, the add-on code
                // and "_OpravneHlasenie". For example, prefix "X" with code "Y" gives
                // "sp_XY_OpravneHlasenie". Parameters are passed by position in the order marked
                // on each line.
                CALLAZA_StoredProc p_StoredProc = new CALLAZA_StoredProc(CALLAZA_p_AddOn, CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                ArrayList p_aParameters = new ArrayList();
                p_aParameters.Add(callaza_a_sIDpovHlas);        //@sKod
                p_aParameters.Add(callaza_a_sTyp);              //@sTyp
                p_aParameters.Add(CALLAZA_GlobalVars.callaza_glo_sPouzivatel);         //@sPouzivatel
                p_aParameters.Add(CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency); //@sLocalCurrency
                CALLAZA_ResultSP p_ResultSP = p_StoredProc.CALLAZA_m_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_OpravneHlasenie", p_aParameters);

                if (p_ResultSP.CALLAZA_p_IsError == true)
                {
                    // Error code and message are shown joined with no separator.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(p_ResultSP.CALLAZA_p_ErrorCode + p_ResultSP.CALLAZA_p_ErrorMsg, 1, "", "", "");
                }
                else
                {
                    // On success the new statement's number is read from column IDoprHla of the
                    // first result row.
                    CALLAZA_m_MsgOpravneHlasenie(p_ResultSP.CALLAZA_p_ResultTable.Rows[0]["IDoprHla"].ToString());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_MsgOpravneHlasenie(string callaza_a_sCisloHlasenia)
        {
            try
            {
                // Every "callaza_parameter" in the count query is replaced with the new statement
                // number. The count fills %par1% of message 01, and the message is shown before
                // the new statement is opened.
                string p_sCount = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectPocetPoloziek.Replace("callaza_parameter", callaza_a_sCisloHlasenia));

                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MsgOpravneHlasenie_01");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", p_sCount);
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                CALLAZA_p_Bussiness.CALLAZA_m_OpenFDHL(callaza_a_sCisloHlasenia, this);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
