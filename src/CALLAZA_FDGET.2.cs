/*
 * Lets the user pick one of three decimal options for a parent declaration form, which is either a
 * CALLAZA_FDHLU or a CALLAZA_FDHLCZ. The constructor stores the parent and the table that the
 * parent's CALLAZA_p_ParamGET returns. On load, that table's "code" entry picks a pane and
 * pre-selects its first option button. Pressing CALLAZA_BDO writes the chosen option number to the
 * parent's "value" entry, marks the parent as selected and closes the form. Closing without
 * choosing, or an error while choosing, marks the parent as canceled and empties "value".
 */
using System;
using CALLAZA.INTRASTAT.DataBaseSAP;
using SAPbobsCOM;
using SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
	/// <summary>
	/// Sélection de la décimale retenue.
	/// </summary>
	public partial class CALLAZA_FDGET : CALLAZA.Base.Form.CALLAZA_Form
	{

		public CALLAZA_FDGET(CALLAZA.INTRASTAT.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			//Add-on
			callaza_i_sErrMsg = "";
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			//Parent Object (il peut s'agir soit de la fiche CALLAZA_FDHLU, soit de la fiche CALLAZA_FDHLCZ)
			if (this.CALLAZA_p_ParentObject != null)
			{
				// The parent is matched by its full type name. Any other parent type leaves both
				// parent fields and _htParam null, so load selects nothing and the press and close
				// handlers change no parent.
				switch (this.CALLAZA_p_ParentObject.GetType().FullName)
				{
					case "CALLAZA.INTRASTAT.CALLAZA_FDHLU":
						this.callaza_i_clsFDHLU = (CALLAZA.INTRASTAT.CALLAZA_FDHLU)this.CALLAZA_p_ParentObject;
						this._htParam = this.callaza_i_clsFDHLU.CALLAZA_p_ParamGET;
						break;
					case "CALLAZA.INTRASTAT.CALLAZA_FDHLCZ":
						this.callaza_i_clsFDHLCZ = (CALLAZA.INTRASTAT.CALLAZA_FDHLCZ)this.CALLAZA_p_ParentObject;
						this._htParam = this.callaza_i_clsFDHLCZ.CALLAZA_p_ParamGET;
						break;
				}
			}
		}

		/// <summary>
		/// Add-on Intrastat
		/// </summary>
		public new CALLAZA.INTRASTAT.CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return this.callaza_i_clsAddOn;
			}
		}

		/// <summary>
		/// Classe métier de l'Add-on Intrastat
		/// </summary>
		public CALLAZA.INTRASTAT.CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
			}
		}

		/// <summary>
		/// Evénement PLDEventHandler (CALLAZA.Base.Form.CALLAZA_Form)
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			this.CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// Evénement ItemEventHandler (CALLAZA.Base.Form.CALLAZA_Form)
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
            {
				//Choix de la décimale
				if (pVal.ItemUID == "CALLAZA_BDO")
                {
					string sPrefix = "";
					// Maps the pane level to an option-button prefix, using the same mapping as
					// load: pane 1 is I, 2 is K, 3 is R and 4 is C.
					switch (this.CALLAZA_p_SboForm.PaneLevel)
					{
						case 1:
							sPrefix = "CALLAZA_OTI";
							break;
						case 2:
							sPrefix = "CALLAZA_OTK";
							break;
						case 3:
							sPrefix = "CALLAZA_OTR";
							break;
						case 4:
							sPrefix = "CALLAZA_OTC";
							break;
					}
					//Fiche Déclaration HLU
					if (this.callaza_i_clsFDHLU != null)
					{
						// The choice is applied only while the parent's ActivatedGET flag is true.
						// The flag is cleared before Close() so the close handler below finds it
						// false and keeps the chosen value instead of marking a cancel.
						if (callaza_i_clsFDHLU.CALLAZA_p_ActivatedGET == true)
                        {
							this.callaza_i_clsFDHLU.CALLAZA_p_ActivatedGET = false;
							this.callaza_i_clsFDHLU.CALLAZA_p_SelectedGET = true;
							// "value" starts at "1", and buttons 2 and 3 override it, checked in
							// that order. For example, on pane 2 with CALLAZA_OTK3 selected, the
							// lookups test CALLAZA_OTK2 and then CALLAZA_OTK3, so "value" becomes
							// "3".
							this.callaza_i_clsFDHLU.CALLAZA_p_ParamGET["value"] = "1";
							if (this.CALLAZA_p_Items.Item(sPrefix + "2").CALLAZA_p_SboOptionButton.Selected == true)
								this.callaza_i_clsFDHLU.CALLAZA_p_ParamGET["value"] = "2";
							else if (this.CALLAZA_p_Items.Item(sPrefix + "3").CALLAZA_p_SboOptionButton.Selected == true)
								this.callaza_i_clsFDHLU.CALLAZA_p_ParamGET["value"] = "3";
							this.CALLAZA_p_SboForm.Close();
						}
					}
					//Fiche Déclaration HLCZ
					else if (this.callaza_i_clsFDHLCZ != null)
					{
						if (callaza_i_clsFDHLCZ.CALLAZA_p_ActivatedGET == true)
						{
							this.callaza_i_clsFDHLCZ.CALLAZA_p_ActivatedGET = false;
							this.callaza_i_clsFDHLCZ.CALLAZA_p_SelectedGET = true;
							this.callaza_i_clsFDHLCZ.CALLAZA_p_ParamGET["value"] = "1";
							if (this.CALLAZA_p_Items.Item(sPrefix + "2").CALLAZA_p_SboOptionButton.Selected == true)
								this.callaza_i_clsFDHLCZ.CALLAZA_p_ParamGET["value"] = "2";
							else if (this.CALLAZA_p_Items.Item(sPrefix + "3").CALLAZA_p_SboOptionButton.Selected == true)
								this.callaza_i_clsFDHLCZ.CALLAZA_p_ParamGET["value"] = "3";
							this.CALLAZA_p_SboForm.Close();
						}
					}
				}
			}
			catch
			{
				// Any exception while choosing marks the parent as canceled with an empty value.
				// Unlike the normal path, this does not check ActivatedGET first.
				if (this.callaza_i_clsFDHLU != null)
				{
					this.callaza_i_clsFDHLU.CALLAZA_p_ActivatedGET = false;
					this.callaza_i_clsFDHLU.CALLAZA_p_CanceledGET = true;
					this.callaza_i_clsFDHLU.CALLAZA_p_ParamGET["value"] = "";
				}
				else if (this.callaza_i_clsFDHLCZ != null)
				{
					this.callaza_i_clsFDHLCZ.CALLAZA_p_ActivatedGET = false;
					this.callaza_i_clsFDHLCZ.CALLAZA_p_CanceledGET = true;
					this.callaza_i_clsFDHLCZ.CALLAZA_p_ParamGET["value"] = "";
				}
			}
			// The base handler runs after both the normal and the exception path, and it is what
			// sets BubbleEvent.
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal , out bool BubbleEvent)
        {
			try
			{
				//Fiche Déclaration HLU
				if (this.callaza_i_clsFDHLU != null)
                {
					// Closing counts as a cancel only while the parent is still active, which
					// means no choice was applied through CALLAZA_BDO.
					if (callaza_i_clsFDHLU.CALLAZA_p_ActivatedGET == true)
					{
						this.callaza_i_clsFDHLU.CALLAZA_p_ActivatedGET = false;
						this.callaza_i_clsFDHLU.CALLAZA_p_CanceledGET = true;
						this.callaza_i_clsFDHLU.CALLAZA_p_ParamGET["value"] = "";
					}
				}
				//Fiche Déclaration HLCZ
				else if (this.callaza_i_clsFDHLCZ != null)
				{
					if (callaza_i_clsFDHLCZ.CALLAZA_p_ActivatedGET == true)
                    {
						this.callaza_i_clsFDHLCZ.CALLAZA_p_ActivatedGET = false;
						this.callaza_i_clsFDHLCZ.CALLAZA_p_CanceledGET = true;
						this.callaza_i_clsFDHLCZ.CALLAZA_p_ParamGET["value"] = "";
					}
				}
			}
			catch { }
			// Exceptions above are swallowed, so the base close handling and BubbleEvent are still
			// reached.
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#region Private methods
		/// <summary>
		/// Chargement de la fiche.
		/// </summary>
		/// <remarks>Fonction privée</remarks>
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				//Initialisation des variables de la fiche
				this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				//D'après les paramètres reçues, on identifie le niveau de décimale à cocher.
				if (this._htParam != null)
				{
					// Codes I, K, R and C select panes 1 to 4 and the first option button on that
					// pane, so an unchanged choice yields "1". Any other code leaves both the pane
					// and the selection untouched.
					switch (this._htParam["code"].ToString())
					{
						case "I":
							this.CALLAZA_p_SboForm.PaneLevel = 1;
							this.CALLAZA_p_Items.Item("CALLAZA_OTI1").CALLAZA_p_SboOptionButton.Selected = true;
							break;
						case "K":
							this.CALLAZA_p_SboForm.PaneLevel = 2;
							this.CALLAZA_p_Items.Item("CALLAZA_OTK1").CALLAZA_p_SboOptionButton.Selected = true;
							break;
						case "R":
							this.CALLAZA_p_SboForm.PaneLevel = 3;
							this.CALLAZA_p_Items.Item("CALLAZA_OTR1").CALLAZA_p_SboOptionButton.Selected = true;
							break;
						case "C":
							this.CALLAZA_p_SboForm.PaneLevel = 4;
							this.CALLAZA_p_Items.Item("CALLAZA_OTC1").CALLAZA_p_SboOptionButton.Selected = true;
							break;
						default:
							break;
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		#endregion
	}
}
