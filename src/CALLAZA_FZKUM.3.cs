/*
 * Drives a matrix form that lists the detail rows (table CALLAZA_IHLA2) of one header record
 * (table CALLAZA_IHLA1), taken from a parent form of type CALLAZA_FDPOLU or CALLAZA_FDPOLCZ. When
 * Col4, Col5 or Col6 of a row is validated, Col7 is recomputed as Col4 converted with the exchange
 * rate for currency Col5 on date Col6. The rate comes from the standard rate query, or from the CZ
 * query when TypHlasenia is "Y" and _bColnyKurz is set. Every validated row number goes into
 * callaza_FZKUM_alRowsChanged. Pressing item "1" in update mode checks only those rows, writes
 * them back, recomputes the header totals and reloads the matrix. Closing the form asks the parent
 * to refresh.
 */
using CALLAZA.Base.Utils;
using System;
using System.Collections;
using System.Data;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_FZKUM : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Created with the add-on, the form name and the parent form. The parent decides which
        /// header id the matrix is loaded for.
        /// </summary>
        public CALLAZA_FZKUM(CALLAZA.INTRASTAT.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Table 1 receives the recomputed header totals in CALLAZA_m_UpdateIHLA1. Table 2
            // receives the edited matrix rows in CALLAZA_m_UpdateFZKUM.
            callaza_i_sUserTableName1 = "CALLAZA_IHLA1";
            callaza_i_sUserTableName2 = "CALLAZA_IHLA2";
            callaza_i_sIdPOL = "";
            callaza_i_sSumDec = "";
            callaza_i_sSelectKUMX = "";
            callaza_i_sSelectKUM = "";
            callaza_i_sSelectCurrencyRate = "";
            callaza_i_sSelectCurrencyRateCZ = "";
            callaza_i_sSelectSumKum = "";
            // Must be assigned before the SQL templates below are read, because
            // CALLAZA_p_Bussiness reaches the business object through this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Loads five SQL templates by index from the form's SQL source file. Their
            // placeholders are replaced with real values later: 1 fills the matrix, 2 the data
            // supply, 3 and 4 the two rate lookups, and 5 the header sums.
            callaza_i_sSelectKUMX = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectKUM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectCurrencyRate = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectCurrencyRateCZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectSumKum = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);

            // Runs after the base constructor has stored the parent object. CALLAZA_m_LoadForm and
            // the close handler rely on the parent reference set here.
            CALLAZA_m_SettingParentForms();
        }

        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                // Matches on the full type name. Any other parent, or none, leaves both references
                // null, so the header id stays empty and closing refreshes nothing.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLU": callaza_i_clsFDPOLU = (CALLAZA.INTRASTAT.CALLAZA_FDPOLU)CALLAZA_p_ParentObject; break;
                    // Czech
                    case "CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ": callaza_i_clsFDPOLCZ = (CALLAZA.INTRASTAT.CALLAZA_FDPOLCZ)CALLAZA_p_ParentObject; break;
                }
            }

        }

        //Globals
        public CALLAZA.INTRASTAT.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        public CALLAZA.INTRASTAT.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        //Event procedures
        protected override void CALLAZA_m_FormLoadEvent()
        {
            //Get total decimal number in admin
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_i_sSumDec);

            // callaza_i_sSumDec must already be filled here. It is parsed later as the number of
            // decimal places used when rounding every computed Col7 sum.
            CALLAZA_m_LoadForm();

            // The base load handler runs only after the matrix has been filled and configured.
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            
                try
                {
                   
                    // Reacts only to the link arrow in Col10 on a data row. Row 0 is not treated
                    // as a record.
                    if (pVal.ItemUID == "CALLAZA_MKUM"
                        && pVal.Row > 0
                        && pVal.ColUID == "Col10")
                    {
                        // Col11 holds the object code that picks the link type. Col12 holds the
                        // document number to open.
                        string ls_sObject = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MKUM", "Col11", pVal.Row);
                        string ls_sDocNum = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MKUM", "Col12", pVal.Row);
                        // Starts as invoice, so a code in Col11 that matches no case below still
                        // opens an invoice link.
                        SAPbouiCOM.BoLinkedObject lo_boType = SAPbouiCOM.BoLinkedObject.lf_Invoice;
                        switch (ls_sObject)
                        {
                            case "13":
                                lo_boType = SAPbouiCOM.BoLinkedObject.lf_Invoice;
                                break;
                            case "14":
                                lo_boType = SAPbouiCOM.BoLinkedObject.lf_InvoiceCreditMemo;
                                break;
                            case "15":
                                lo_boType = SAPbouiCOM.BoLinkedObject.lf_DeliveryNotes;
                                break;
                            case "16":
                                lo_boType = SAPbouiCOM.BoLinkedObject.lf_DeliveryNotesReturns;
                                break;
                            case "21":
                                lo_boType = SAPbouiCOM.BoLinkedObject.lf_GoodsReturns;
                                break;
                            case "18":
                                //Nakup faktury odberatele
                                lo_boType = SAPbouiCOM.BoLinkedObject.lf_PurchaseInvoice;
                                break;
                            case "19":
                                //Nakup dobropisy
                                lo_boType = SAPbouiCOM.BoLinkedObject.lf_PurchaseInvoiceCreditMemo;
                                break;
                            case "20":
                                //Nakup dodavatel
                                lo_boType = SAPbouiCOM.BoLinkedObject.lf_GoodsReceiptPO;
                                break;
                        }
                       // The document number goes into CALLAZA_EDEB, and the link item
                       // CALLAZA_NDEB is pointed at the chosen object type and clicked, which
                       // opens the document. Any failure is swallowed so the event still reaches
                       // the base handler.
                       CALLAZA_p_Items.get_Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = ls_sDocNum;
                        CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", lo_boType, ls_sObject);
                        CALLAZA_p_Items.get_Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(SAPbouiCOM.BoCellClickType.ct_Linked);
                    }
                }
                catch
                {
                }

            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Every validated data row is recorded, not only the currency columns, so any touched
            // row is tested and saved later. The Contains check keeps each row number in the list
            // once.
            if (pVal.Row > 0)
            {
                if (!callaza_FZKUM_alRowsChanged.Contains(pVal.Row))
                {
                    callaza_FZKUM_alRowsChanged.Add(pVal.Row);
                }

                if (pVal.ColUID == "Col4"
                    || pVal.ColUID == "Col5"
                    || pVal.ColUID == "Col6")
                {
                    // Recalculates only in update mode, the mode the form enters after the user
                    // edits a field.
                    if (pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                    {
                        // With TypHlasenia "Y", the flag set while loading picks the CZ rate path.
                        // Every other report type always uses the standard rate path.
                        if (CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")
                        {
                            if (!_bColnyKurz)
                            {
                                CALLAZA_m_ConvertCurrency(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(CALLAZA_p_SboForm, "CALLAZA_MKUM", pVal.Row), pVal.Row);
                            }
                            else
                            {
                                CALLAZA_m_ConvertCurrencyCZ(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(CALLAZA_p_SboForm, "CALLAZA_MKUM", pVal.Row), pVal.Row);
                            }
                        }
                        else
                        {
                            CALLAZA_m_ConvertCurrency(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecord(CALLAZA_p_SboForm, "CALLAZA_MKUM", pVal.Row), pVal.Row);
                        }
                    }
                }

            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs before the system handles button "1", and only when there are unsaved edits.
            // The order matters: detail rows are saved first, because the header sums are read
            // back by SQL from the detail table. The matrix is then reloaded without the header
            // part.
            if (pVal.ItemUID == "1" && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
            {
                if (CALLAZA_m_Test())
                {
                    CALLAZA_m_UpdateFZKUM();
                    CALLAZA_m_UpdateIHLA1();
                    CALLAZA_m_RefreshFDPOL(false);
                }
                else
                {
                    // If any changed row fails the test, nothing is written and the form is kept
                    // in update mode, so the edits stay pending.
                    CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
                }
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Lets the parent form reload, so it shows what was saved here.
            if (callaza_i_clsFDPOLU != null)
            {
                callaza_i_clsFDPOLU.CALLAZA_m_RefreshFromChildForm();
            }
            else if (callaza_i_clsFDPOLCZ != null)
            {
                callaza_i_clsFDPOLCZ.CALLAZA_m_RefreshFromChildForm();
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //Procedures

        private void CALLAZA_m_LoadForm()
        {

            // Disables all toolbar icons and resets the changed-row list. It then takes the header
            // id from whichever parent is set, loads the data, and sets column editability and
            // visibility.
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // A fresh list on each load, so row numbers from an earlier load are never saved
                // again.
                callaza_FZKUM_alRowsChanged = new ArrayList();

                if (callaza_i_clsFDPOLU != null)
                {
                    callaza_i_sIdPOL = callaza_i_clsFDPOLU.CALLAZA_p_IdPOLU;
                }
                else if (callaza_i_clsFDPOLCZ != null)
                {
                    callaza_i_sIdPOL = callaza_i_clsFDPOLCZ.CALLAZA_p_IdPOLCZ;
                }

                // true also sets the Col7 caption, loads the data supply and decides _bColnyKurz.
                // That is why it must come before the CALLAZA_ESTAV value is read below.
                CALLAZA_m_RefreshFDPOL(true);

                // Status "O" makes the whole matrix read-only. Otherwise only Col4, Col5, Col6,
                // Col8 and Col9 are made editable. Editability also decides which columns
                // CALLAZA_m_UpdateFZKUM writes back.
                if (CALLAZA_p_Items.get_Item("CALLAZA_ESTAV").CALLAZA_p_ValueConverted == "O")
                {
                    foreach (SAPbouiCOM.Column callaza_loc_SboColumn in CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns)
                    {
                        callaza_loc_SboColumn.Editable = false;
                    }
                }
                else
                {
                    CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item("Col4").Editable = true;
                    CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item("Col5").Editable = true;
                    CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item("Col6").Editable = true;
                    CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item("Col8").Editable = true;
                    CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item("Col9").Editable = true;
                }


                // Report types "1" and "Y" show pane 1. Any other type hides Col8 and Col9
                // instead.
                if (CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "1" || CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetPaneLevel(CALLAZA_p_SboForm, 1);
                }
                else
                {
                    CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item("Col8").Visible = false;
                    CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item("Col9").Visible = false;
                }

                CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.AutoResizeColumns();

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        private void CALLAZA_m_UpdateIHLA1()
        {
            string ls_sDocNum = "";
            try
            {

                // Called before any numbers are turned into strings for the update.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                ls_sDocNum = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EHLA1@").ToString();

                // Fills the single placeholder with the header document number read from
                // CALLAZA_EHLA1@. The result must have at least one row, because Rows[0] is read
                // directly.
                string ls_sSQL = callaza_i_sSelectSumKum.Replace("callaza_parameter", ls_sDocNum);
                DataTable ldt_Data = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(ls_sSQL);

                // Clears values left from any earlier update, then adds the four totals from the
                // first result row as header fields keyed "S_" plus a short name.
                CALLAZA_p_AdditiveValues.Clear();
                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_SUMS", callaza_i_sUserTableName1, "U_CALLAZA_SUMS", ldt_Data.Rows[0]["U_CALLAZA_SUMS"].ToString());
                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_SUMF", callaza_i_sUserTableName1, "U_CALLAZA_SUMF", ldt_Data.Rows[0]["U_CALLAZA_SUMS"].ToString());
                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_HMOT", callaza_i_sUserTableName1, "U_CALLAZA_HMOT", ldt_Data.Rows[0]["U_CALLAZA_HMOT"].ToString());
                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_MNOZ", callaza_i_sUserTableName1, "U_CALLAZA_MNOZ", ldt_Data.Rows[0]["U_CALLAZA_MNOZ"].ToString());

                // Passes no key item. The key value is the document number set on the primary key
                // item.
                CALLAZA.Base.Form.CALLAZA_Items ldx_PrimaryKeyItemUID = null;
                CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = ls_sDocNum;

                CALLAZA.Base.Record.CALLAZA_RecordResult lr_Result = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName1, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, ldx_PrimaryKeyItemUID, CALLAZA_p_AdditiveValues);

                // The data supply is refreshed before any error is shown, so the form reloads even
                // when the update failed. A failure is reported in a message box and is not
                // thrown.
                CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();

                if (lr_Result.CALLAZA_p_IsError) CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(lr_Result.CALLAZA_p_ErrorDescription, 1, "", "", "");

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Reads only the rows listed in callaza_FZKUM_alRowsChanged. For each row it builds a
        /// field set and updates one record of table 2, using the row's Col1 value as the key.
        /// </summary>
        private void CALLAZA_m_UpdateFZKUM()
        {
            string ls_sDocEntry = "";

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // An empty changed-row list is handed over as is.
                DataTable ldt_Items = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecords(CALLAZA_p_SboForm, "CALLAZA_MKUM", callaza_FZKUM_alRowsChanged);

                foreach (DataRow ldx_DataRow in ldt_Items.Rows)
                {
                    ls_sDocEntry = ldx_DataRow["Col1"].ToString();
                    // Values are cleared per row, so fields from one row never carry into the next
                    // update.
                    CALLAZA_p_AdditiveValues.Clear();

                    foreach (DataColumn ldx_DataColumn in ldx_DataRow.Table.Columns)
                    {
                        // Every DataTable column must exist as a matrix column, because it is
                        // looked up by name. Col7 is written even though it is not editable, since
                        // it holds the computed sum.
                        if (CALLAZA_p_Matrixes.get_Item("CALLAZA_MKUM").CALLAZA_p_SboMatrix.Columns.Item(ldx_DataColumn.ColumnName).Editable
                            || ldx_DataColumn.ColumnName == "Col7")
                        {
                            if (ldx_DataColumn.ColumnName == "Col6")//date fix
                            {
                                // The field name comes from the column caption, for example a
                                // caption ending "_SUMS" maps to U_CALLAZA_SUMS. The Col6 value is
                                // reformatted by the business layer before it is stored.
                                string ls_FieldName = CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(ldx_DataColumn.Caption);
                                string ls_DateValue = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSqlSeparated(ldx_DataRow[ldx_DataColumn].ToString());
                                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_" + ls_FieldName, callaza_i_sUserTableName2, ls_FieldName, ls_DateValue);
                            }
                            else
                            {
                                // The "#" caption column is never written.
                                if (ldx_DataColumn.Caption != "#")
                                {
                                    string ls_FieldName = CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(ldx_DataColumn.Caption);

                                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("S_" + ls_FieldName, callaza_i_sUserTableName2, ls_FieldName, ldx_DataRow[ldx_DataColumn].ToString());
                                }
                            }
                        }
                    }

                    // One update per row. An error is shown and the loop goes on with the next
                    // row, so earlier rows stay saved.
                    CALLAZA.Base.Record.CALLAZA_RecordResult lr_Result = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName2, ls_sDocEntry, null, CALLAZA_p_AdditiveValues);
                    if (lr_Result.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(lr_Result.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Freezes the form while Col7 is rewritten. The rate is fetched here only as a gate;
        /// CALLAZA_m_GetSumS fetches it again. An empty rate leaves Col7 unchanged, because the
        /// rate entry was already opened during the lookup.
        /// </summary>
        private void CALLAZA_m_ConvertCurrency(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
        {
            try
            {

                CALLAZA_p_SboForm.Freeze(true);

                if (CALLAZA_m_GetCurrencyRate(callaza_a_dtChangedRow.Rows[0]) != "")
                {
                    CALLAZA_m_CalculateSum(callaza_a_dtChangedRow, callaza_a_iRow);
                }
                CALLAZA_p_SboForm.Freeze(false);

                CALLAZA_p_SboForm.Update();
                CALLAZA_p_SboForm.Refresh();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_ConvertCurrencyCZ(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
        {
            try
            {
                // Unlike the standard path, unfreezing, Update and Refresh sit in finally, so they
                // run even when the lookup throws.
                CALLAZA_p_SboForm.Freeze(true);

                if (CALLAZA_m_GetCurrencyRateCZ(callaza_a_dtChangedRow.Rows[0]) != "")
                {
                    CALLAZA_m_CalculateSumCZ(callaza_a_dtChangedRow, callaza_a_iRow);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);

                CALLAZA_p_SboForm.Update();
                CALLAZA_p_SboForm.Refresh();
            }
        }

        private string CALLAZA_m_GetCurrencyRate(DataRow callaza_a_drChangedRow)
        {
            string ls_sRate = "";

            try
            {
                // Col5 is the row currency. The local currency always yields rate "1" without any
                // query.
                string ls_sCurrency = callaza_a_drChangedRow["Col5"].ToString();

                if (ls_sCurrency != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    string ls_sRateDate = callaza_a_drChangedRow["Col6"].ToString();
                    // Both values have their quotes doubled before they are put into the template.
                    // callaza_parameter1 is the currency and callaza_parameter2 the Col6 date.
                    string ls_sSQL = callaza_i_sSelectCurrencyRate.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(ls_sCurrency));
                    ls_sSQL = ls_sSQL.Replace("callaza_parameter2", CALLAZA_m_SqlLiteral(ls_sRateDate));

                    ls_sRate = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(ls_sSQL);

                    // An empty result stores this form as the caller, opens
                    // CALLAZA_m_KurzovyListok for the currency and date, and returns "". The
                    // caller then skips the calculation.
                    if (ls_sRate == "")
                    {
                        CALLAZA_p_CallerForm = this;
                        CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(ls_sCurrency, ls_sRateDate);
                    }
                }
                else
                {
                    ls_sRate = "1";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ls_sRate;
        }

        private string CALLAZA_m_GetCurrencyRateCZ(DataRow callaza_a_drChangedRow)
        {
            string ls_sRate = "";

            try
            {
                string ls_sCurrency = callaza_a_drChangedRow["Col5"].ToString();

                if (ls_sCurrency != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    string ls_sRateDate = callaza_a_drChangedRow["Col6"].ToString();
                    string ls_sSQL = callaza_i_sSelectCurrencyRateCZ.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(ls_sCurrency));

                    ls_sSQL = ls_sSQL.Replace("callaza_parameter2", CALLAZA_m_SqlLiteral(ls_sRateDate));
                    // Col6 must be at least six characters long: the first four go into parameter3
                    // and the next two into parameter4. A shorter value makes Substring throw, and
                    // the exception is rethrown.
                    ls_sSQL = ls_sSQL.Replace("callaza_parameter3", CALLAZA_m_SqlLiteral(ls_sRateDate.Substring(0, 4)));
                    ls_sSQL = ls_sSQL.Replace("callaza_parameter4", CALLAZA_m_SqlLiteral(ls_sRateDate.Substring(4, 2)));

                    DataTable ldt_CurrRates = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(ls_sSQL);

                    if (ldt_CurrRates.Rows.Count > 0)
                    {
                        // With DirectRate the rate is KURZ divided by KOEF, for example 25.5 / 100
                        // = 0.255. A KOEF of 0 throws DivideByZeroException. Without DirectRate,
                        // KURZ is returned as it stands and KOEF is ignored.
                        if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                        {
                            decimal ld_Kurz = CALLAZA_m_ParseDecimal(ldt_CurrRates.Rows[0]["U_CALLAZA_KURZ"].ToString());
                            decimal ld_Koef = CALLAZA_m_ParseDecimal(ldt_CurrRates.Rows[0]["U_CALLAZA_KOEF"].ToString());
                            ls_sRate = (ld_Kurz / ld_Koef).ToString();
                        }
                        else
                        {
                            ls_sRate = ldt_CurrRates.Rows[0]["U_CALLAZA_KURZ"].ToString();
                        }
                    }

                    // No matching row leaves the rate empty and opens CALLAZA_m_KurzovyListokCZ,
                    // which takes no currency or date.
                    if (ls_sRate == "")
                    {
                        //Denny Import Notification
                        CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListokCZ();
                    }
                }
                else
                {
                    ls_sRate = "1";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ls_sRate;
        }

        private void CALLAZA_m_CalculateSum(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
        {
            try
            {
                // Writes the result into Col7 of the given matrix row. The value is a string, and
                // it is empty when no rate was found.
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MKUM", "Col7", callaza_a_iRow, CALLAZA_m_GetSumS(callaza_a_dtChangedRow.Rows[0]));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CALLAZA_m_CalculateSumCZ(DataTable callaza_a_dtChangedRow, int callaza_a_iRow)
        {
            try
            {
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(CALLAZA_p_SboForm, "CALLAZA_MKUM", "Col7", callaza_a_iRow, CALLAZA_m_GetSumSCZ(callaza_a_dtChangedRow.Rows[0]));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// With DirectRate the amount is multiplied by the rate, for example 100 × 25.5 = 2550.
        /// Otherwise it is divided, for example 100 / 0.04 = 2500. The result is then rounded to
        /// callaza_i_sSumDec places and returned as a string.
        /// </summary>
        private string CALLAZA_m_GetSumS(DataRow callaza_a_drChangedRow)
        {
            string ls_sSum = "";

            try
            {
               CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

               // An empty rate means no sum, and the method returns "".
               string ls_sRate = CALLAZA_m_GetCurrencyRate(callaza_a_drChangedRow);
                if (ls_sRate != "")
                {
                    string ls_sSf = callaza_a_drChangedRow["Col4"].ToString();

                    decimal ld_SUM;
                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                    {
                        ld_SUM = CALLAZA_m_ParseDecimal(ls_sSf) * CALLAZA_m_ParseDecimal(ls_sRate);
                    }
                    else
                    {
                        ld_SUM = CALLAZA_m_ParseDecimal(ls_sSf) / CALLAZA_m_ParseDecimal(ls_sRate);
                    }

                    // callaza_i_sSumDec comes from the TotalsAccuracy setting read at form load.
                    // With 2 places, 123.456 becomes a two-decimal value.
                    ld_SUM = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(ld_SUM, CALLAZA_m_ParseInt(callaza_i_sSumDec));
                    ls_sSum = ld_SUM.ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ls_sSum;
        }

        /// <summary>
        /// Same calculation as CALLAZA_m_GetSumS, but with the CZ rate. With DirectRate that rate
        /// is already KURZ/KOEF, so KURZ 25 and KOEF 1 give rate 25, and an amount of 10 gives 250.
        /// </summary>
        private string CALLAZA_m_GetSumSCZ(DataRow callaza_a_drChangedRow)
        {
            string ls_sSum = "";

            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                string ls_sRate = CALLAZA_m_GetCurrencyRateCZ(callaza_a_drChangedRow);
                if (ls_sRate != "")
                {
                    string ls_sSf = callaza_a_drChangedRow["Col4"].ToString();

                    decimal ld_SUM;
                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                    {
                        ld_SUM = CALLAZA_m_ParseDecimal(ls_sSf) * CALLAZA_m_ParseDecimal(ls_sRate);
                    }
                    else
                    {
                        ld_SUM = CALLAZA_m_ParseDecimal(ls_sSf) / CALLAZA_m_ParseDecimal(ls_sRate);
                    }

                    ld_SUM = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(ld_SUM, CALLAZA_m_ParseInt(callaza_i_sSumDec));
                    ls_sSum = ld_SUM.ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ls_sSum;
        }

        /// <summary>
        /// positive value callaza_a_bResult = everything is OK
        /// negative value callaza_a_bResult = something is wrong
        /// </summary>
        private bool CALLAZA_m_TestRow(DataRow callaza_a_drRow, int callaza_a_iRow)
        {
            // Recomputes the row's sum with the rate from the business layer and returns false
            // when the rate is missing or the sum is zero.
            bool lb_bResult = true;

            string ls_sSf = "";
            string ls_sSum = "";
            string ls_sRateDate = "";
            string ls_sCurr = "";
            string ls_sRate = "";
            decimal ld_SUM = 0;

            try
            {
                ls_sSf = callaza_a_drRow["Col4"].ToString();
                ls_sSum = callaza_a_drRow["Col7"].ToString();
                ls_sRateDate = callaza_a_drRow["Col6"].ToString();
                ls_sCurr = callaza_a_drRow["Col5"].ToString();

                // Picks the same rate source as the validate handler: CZ only when TypHlasenia is
                // "Y" and _bColnyKurz is set.
                if (CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")
                {
                    if (!_bColnyKurz)
                    {
                        ls_sRate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRate(ls_sRateDate, ls_sCurr);
                    }
                    else
                    {
                        // Like the CZ lookup above, this needs Col6 to be at least six characters,
                        // split into year-like and month-like parts.
                        ls_sRate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRateCZ(ls_sRateDate, ls_sCurr, ls_sRateDate.Substring(0, 4), ls_sRateDate.Substring(4, 2));
                    }
                }
                else
                {
                    ls_sRate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrencyRate(ls_sRateDate, ls_sCurr);
                }

                // Here a missing rate is reported as "0", not "". The matching rate entry is
                // opened and the row fails.
                if (ls_sRate == "0")
                {
                    CALLAZA_p_CallerForm = this;

                    if (CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")
                    {
                        if (!_bColnyKurz)
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(ls_sCurr, ls_sRateDate);
                        }
                        else
                        {
                            CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListokCZ();
                        }
                    }
                    else
                    {
                        CALLAZA_p_Bussiness.CALLAZA_m_KurzovyListok(ls_sCurr, ls_sRateDate);
                    }

                    lb_bResult = false;
                }
                else 
                {
                    if (CALLAZA_p_AddOn.CALLAZA_p_DirectRate)
                    {
                        ld_SUM = CALLAZA_m_ParseDecimal(ls_sSf) * CALLAZA_m_ParseDecimal(ls_sRate);
                    }
                    else
                    {
                        ld_SUM = CALLAZA_m_ParseDecimal(ls_sSf) / CALLAZA_m_ParseDecimal(ls_sRate);
                    }

                    ld_SUM = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(ld_SUM, CALLAZA_m_ParseInt(callaza_i_sSumDec));

                    // Only a zero recomputed sum fails the row. A Col7 value that differs from a
                    // nonzero recomputed sum still passes. For example, computed 250 against
                    // stored 240 returns true, while computed 0 returns false whatever Col7 holds.
                    if (ld_SUM != CALLAZA_m_ParseDecimal(ls_sSum))
                    {
                        if (ld_SUM == 0)
                        {
                            lb_bResult = false;
                        }
                    }
                    else if (ld_SUM == 0)
                    {
                        lb_bResult = false;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return lb_bResult;
        }

        /// <summary>
        /// positive value lb_bResult = everything is OK
        /// negative value lb_bResult = something is wrong
        /// </summary>
        private bool CALLAZA_m_Test()
        {
            // Tests the changed rows in order and stops at the first failure. With no changed rows
            // the loop never runs and the result stays true.
            bool lb_bResult = true;

            try
            {
                DataTable dt_Items = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixRecords(CALLAZA_p_SboForm, "CALLAZA_MKUM", callaza_FZKUM_alRowsChanged);

                int li_iIndex = 0;
                foreach (DataRow ldx_DataRow in dt_Items.Rows)
                {
                    // The index passed counts from 0 over the changed rows, not the matrix row
                    // number.
                    lb_bResult = CALLAZA_m_TestRow(ldx_DataRow, li_iIndex);
                    li_iIndex++;

                    if (!lb_bResult)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return lb_bResult;
        }

        /// <summary>
        /// The header part runs only at load time. It puts the document's local currency into the
        /// "#par#" marker of the Col7 caption, loads and positions the data supply, and, for report
        /// type "Y", sets _bColnyKurz from the CALLAZA_EROK and CALLAZA_EMES values. Both calls
        /// then clear the matrix and refill it.
        /// </summary>
        private void CALLAZA_m_RefreshFDPOL(bool callaza_a_bHeader)
        {
            try
            {
                string selectCmd = "";
                if (callaza_a_bHeader)
                {
                    string docLocalCurrency = CALLAZA_p_Bussiness.CALLAZA_m_GetDocLocalCurrency(callaza_i_sIdPOL);
                    SAPbouiCOM.Matrix dataGrid = (SAPbouiCOM.Matrix)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_MKUM").Specific;

                    string columnTitle = dataGrid.Columns.Item("Col7").TitleObject.Caption;
                    // Once the marker has been replaced it is gone from the caption, so a later
                    // header refresh changes nothing.
                    columnTitle = columnTitle.Replace("#par#", docLocalCurrency);
                    dataGrid.Columns.Item("Col7").TitleObject.Caption = columnTitle;

                    selectCmd = callaza_i_sSelectKUM.Replace("callaza_parameter", callaza_i_sIdPOL);
                    CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(selectCmd);
                    CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                    if (CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_TypHlasenia == "Y")
                    {
                        _bColnyKurz = CALLAZA_p_Bussiness.CALLAZA_m_ManageColnyKurz(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EROK").ToString(), CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EMES").ToString());
                    }
                }

                // The template placeholder is the literal text callaza_parameter(CALLAZA_EHLA1@),
                // replaced by the header id.
                selectCmd = callaza_i_sSelectKUMX.Replace("callaza_parameter(CALLAZA_EHLA1@)", callaza_i_sIdPOL);

                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixClear(CALLAZA_p_SboForm, "CALLAZA_MKUM");
                CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MKUM", selectCmd);
                CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeAuto(CALLAZA_p_SboForm, "CALLAZA_MKUM");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: a'b becomes
        /// a''b. null becomes "".
        /// </summary>
        private static string CALLAZA_m_SqlLiteral(string callaza_a_sValue)
        {
            return callaza_a_sValue == null ? "" : callaza_a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Takes the caption text after its last underscore, adds the U_CALLAZA_ prefix and removes
        /// "@". For example, X_ABC@ becomes U_CALLAZA_ABC. A caption with no underscore gives -1
        /// here, so the whole caption is kept.
        /// </summary>
        private string CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(string callaza_a_sItemUID)
        {
            int li_iPosition = callaza_a_sItemUID.LastIndexOf("_");
            return ("U_CALLAZA_" + callaza_a_sItemUID.Substring(li_iPosition + 1)).Replace("@", "");
        }
    }
}
