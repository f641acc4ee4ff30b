/*
 * Adds output-file and progress helpers to the business class for the ICDPH check. Result files
 * get numbered names that rotate, so old ones are removed. The two result lists are written as
 * text with a heading before each non-empty list. Progress values of the inserting event type are
 * mirrored into the progress bar and status text that m_InitItems prepares on the form.
 */
using System;
using System.IO;
using System.Collections;
using System.Data.SqlClient;
using System.Windows.Forms;

using CALLAZA.Base;

namespace CALLAZA.INTRASTAT
{
	public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
	{

		/// <summary>
		/// Tries names made of file + three-digit counter + . + extension from 000 to 100 and
		/// returns the first that does not exist. For example, rep with counter 7 and extension xml
		/// gives rep007.xml.
		/// </summary>
		private string m_SetPath(string callaza_a_sFile, string callaza_a_sFTOutput)
		{
			string callaza_l_sExt;
			string callaza_l_sResultPath;
			
			try
			{	
				callaza_l_sExt = "." + callaza_a_sFTOutput.ToString();
				callaza_l_sResultPath = "";
				int callaza_l_iCounter = 0;
				for (callaza_l_iCounter = 0; callaza_l_iCounter <= 100; callaza_l_iCounter++)
				{
					if (callaza_l_iCounter < 100)
					{
						if (callaza_l_iCounter < 10)
						{
							callaza_l_sResultPath = callaza_a_sFile + "00" + callaza_l_iCounter.ToString() + callaza_l_sExt;
						}
						else
						{
							callaza_l_sResultPath = callaza_a_sFile + "0" + callaza_l_iCounter.ToString() + callaza_l_sExt;
						}
					}
					else
					{
						callaza_l_sResultPath = callaza_a_sFile + callaza_l_iCounter.ToString() + callaza_l_sExt;
					}
					if (File.Exists(callaza_l_sResultPath) == false)
					{
						// Taking free slot 50 deletes 091 to 100 in advance, so those names are
						// free when the numbering gets there.
						if (callaza_l_iCounter == 50)
						{
							string callaza_l_sTMPFN = "";
							for (int callaza_l_iCounterTemp = 91; callaza_l_iCounterTemp <= 100; callaza_l_iCounterTemp++)
							{
								if (callaza_l_iCounterTemp < 100)
								{
									callaza_l_sTMPFN = callaza_a_sFile + "0" + callaza_l_iCounterTemp.ToString() + callaza_l_sExt;
								}
								else
								{
									callaza_l_sTMPFN = callaza_a_sFile + callaza_l_iCounterTemp.ToString() + callaza_l_sExt;
								}
								if (File.Exists(callaza_l_sTMPFN) == true)
								{
									File.Delete(callaza_l_sTMPFN);
								}
							}
						}
						break;
					}
				}

				// A counter of 100 means 000 to 099 all exist and 100 was free. In that case files
				// 000 to 090 are deleted and 000 is returned. If 100 also exists, the loop ends at
				// 101 and the existing name ending in 100 is returned.
				if (callaza_l_iCounter == 100)
				{
					for (callaza_l_iCounter = 0; callaza_l_iCounter <= 90; callaza_l_iCounter++)
					{
						if (callaza_l_iCounter < 10)
						{
							callaza_l_sResultPath = callaza_a_sFile + "00" + callaza_l_iCounter.ToString() + callaza_l_sExt;
						}
						else
						{
							callaza_l_sResultPath = callaza_a_sFile + "0" + callaza_l_iCounter.ToString() + callaza_l_sExt;
						}
                
						if (File.Exists(callaza_l_sResultPath) == true)
						{
							File.Delete(callaza_l_sResultPath);
						}  
					}	
					callaza_l_sResultPath = callaza_a_sFile + "000" + callaza_l_sExt;
				}
			}
			catch (Exception callaza_l_clsException)
			{
				throw callaza_l_clsException;
			}
			return callaza_l_sResultPath; 
		}

		private void m_ZapisDoSuboruICDPH(string a_sOutputFile, ref ArrayList a_alNeplatne, ref ArrayList a_alNeoverene)
		{
			System.IO.StreamWriter m_streamout = null;
			try
			{
				// StreamWriter with a path creates the file or overwrites an existing one.
				m_streamout = new System.IO.StreamWriter(a_sOutputFile);
				string callaza_l_sRetazec;
				// Each heading is written only when its list has items, so two empty lists leave
				// an empty file. Items are written one per line with ToString.
				if (a_alNeplatne.Count > 0)
				{                                     
					callaza_l_sRetazec = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_09");
					m_streamout.WriteLine(callaza_l_sRetazec);
				}
				for (int callaza_l_iCounter = 0; callaza_l_iCounter < a_alNeplatne.Count; callaza_l_iCounter++)
				{ 
					callaza_l_sRetazec = a_alNeplatne[callaza_l_iCounter].ToString();
					m_streamout.WriteLine(callaza_l_sRetazec);
				}

				if (a_alNeoverene.Count > 0)
				{                                     
					callaza_l_sRetazec = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "m_OverenieICDPH_10");
					m_streamout.WriteLine(callaza_l_sRetazec);
				}
				for (int callaza_l_iCounter = 0; callaza_l_iCounter < a_alNeoverene.Count; callaza_l_iCounter++)
				{ 
					callaza_l_sRetazec = a_alNeoverene[callaza_l_iCounter].ToString();
					m_streamout.WriteLine(callaza_l_sRetazec);
				}
				return;
			}
			catch (Exception callaza_l_clsException)
			{
				throw new Exception("m_ZapisDoSuboruICDPH :: " + callaza_l_clsException.Message);
			}
			finally
			{
				// The writer is closed on every exit, including after a write error.
				if (m_streamout != null)
				{
					m_streamout.Close();
				}
			}
		}

		private void m_InitItems(ref SAPbouiCOM.Form a_sboForm)
		{
			try
			{
				// m_ProgressMessage writes its text into the edit text kept here.
				_sboEPS = (SAPbouiCOM.EditText) a_sboForm.Items.Item("CALLAZA_EPS").Specific;
				_sboEPS.String = "";
				_clsProgressBar.CALLAZA_m_Restore();
				CALLAZA_m_SetItemValue(a_sboForm, "CALLAZA_EPB", "");
				a_sboForm.Items.Item("CALLAZA_EPS").Visible = true;
				a_sboForm.Items.Item("CALLAZA_EPB").Visible = true; 
			}
			catch (Exception callaza_l_clsException)
			{
				throw callaza_l_clsException;
			}
		}

		#region Overovanie ICDPH
		private void m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			try
			{
				// Both values are copied from the event arguments before a single refresh.
				_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
				_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
				_clsProgressBar.CALLAZA_m_Refresh();
				return;
			}
			catch (Exception callaza_l_clsException)
			{
				throw callaza_l_clsException; 
			}
			finally
			{
				// Setting sender to null only clears the local parameter. GC.Collect forces a full
				// collection on every progress event.
				sender = null;
				GC.Collect();
			}
		}

		private void m_ProgressMessage(string callaza_a_sMessage)
		{
			_sboEPS.String = callaza_a_sMessage;
		}

		private bool m_IsEmptyICDPH(string a_sCLC, string a_sKod)
		{
			bool callaza_l_bResult = false;
			// Codes are matched exactly and case-sensitively against fixed values. For CZ only
			// QV123 counts, so (CZ, QV999999999999) gives false while (SK, QT999999999999) gives
			// true.
			if (a_sCLC == "CZ")
			{
				callaza_l_bResult = (a_sKod == "QV123");
			}
			else
			{
				callaza_l_bResult = (a_sKod == "QV999999999999" || a_sKod == "QT999999999999" || a_sKod == "QN999999999999");
			}
			return callaza_l_bResult;
		}
		#endregion

		private void m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			// The null check skips raising the event when nobody is subscribed.
			if (callaza_Inserting != null)
			{
				callaza_Inserting(this, callaza_EventArgs);
			}
		}
	}

}
