/*
 * Shows a Crystal report in a modal, maximized window after pointing every table, including those
 * of subreports, at the current company database. The constructor reads the report user, decrypted
 * password and integrated-security flag from add-on settings once. The CALLAZA_m_ShowReport
 * overloads fill in defaults and reach the full version. That version builds logon info via
 * CALLAZA_m_SetConnectionInfo, loads the file and applies logons, data and parameters. It then
 * hands a new viewer to CALLAZA_m_CrystalReportViewer, which blocks until the window closes, and
 * failures are shown in the application message box rather than thrown.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.BaseForm;

namespace CALLAZA.INTRASTAT;

public partial class CALLAZA_ReportView
{
	private CALLAZA_AddOn callaza_i_clsAddOn;

	private string callaza_i_sFormName;

	private string callaza_i_sErrMsg;

	/// <summary>
	/// Viewer of the current ShowReport call; the error handler reaches the hosting window through
	/// it.
	/// </summary>
	private CrystalReportViewer callaza_i_crCrystalReportViewer;

	/// <summary>
	/// Report login settings, loaded once in the constructor and shared by every ShowReport call.
	/// </summary>
	private string callaza_i_sUserRpt;

	private string callaza_i_sPassword;

	private bool callaza_i_bIntegratedSecurity;

	public CALLAZA_AddOn CALLAZA_p_AddOn => callaza_i_clsAddOn;

	public CALLAZA_Bussiness CALLAZA_p_Bussiness => callaza_i_clsAddOn.CALLAZA_p_Bussiness;

	public CALLAZA_ReportView(CALLAZA_AddOn callaza_a_clsAddOn)
	{
		callaza_i_sFormName = "CALLAZA_ReportView";
		callaza_i_sErrMsg = string.Empty;
		callaza_i_sUserRpt = "";
		callaza_i_sPassword = "";
		callaza_i_bIntegratedSecurity = true;
		callaza_i_clsAddOn = callaza_a_clsAddOn;
		callaza_i_sUserRpt = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaDF("U_CALLAZA_RPTN");
		callaza_i_sPassword = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaDF("U_CALLAZA_RPTP");
		// The stored password is decrypted before use, and integrated security is on only when the
		// setting is exactly Y.
		callaza_i_sPassword = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("G", callaza_i_sPassword);
		callaza_i_bIntegratedSecurity = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaDF("U_CALLAZA_RPTIS") == "Y";
	}

	/// <summary>
	/// Shortest overload: no DataSet and connection info requested. The chain below adds
	/// whole-DataSet binding and an empty path, which selects the default report folder.
	/// </summary>
	public void CALLAZA_m_ShowReport(string callaza_a_sNameRpt, string callaza_a_sLocation, Hashtable callaza_a_htParams)
	{
		CALLAZA_m_ShowReport(callaza_a_sNameRpt, callaza_a_sLocation, callaza_a_htParams, null, callaza_a_bSetConnectionInfo: true);
	}

	public void CALLAZA_m_ShowReport(string callaza_a_sNameRpt, string callaza_a_sLocation, Hashtable callaza_a_htParams, DataSet callaza_a_dsInputData, bool callaza_a_bSetConnectionInfo)
	{
		CALLAZA_m_ShowReport(callaza_a_sNameRpt, callaza_a_sLocation, callaza_a_htParams, callaza_a_dsInputData, callaza_a_bSetConnectionInfo, callaza_a_bSetDataSourceDataSet: true);
	}

	public void CALLAZA_m_ShowReport(string callaza_a_sNameRpt, string callaza_a_sLocation, Hashtable callaza_a_htParams, DataSet callaza_a_dsInputData, bool callaza_a_bSetConnectionInfo, bool callaza_a_bSetDataSourceDataSet)
	{
		CALLAZA_m_ShowReport(callaza_a_sNameRpt, callaza_a_sLocation, callaza_a_htParams, callaza_a_dsInputData, callaza_a_bSetConnectionInfo, callaza_a_bSetDataSourceDataSet, "");
	}

	/// <summary>
	/// An empty callaza_a_sFilePath reads the report from the add-on's report folder; otherwise the
	/// given folder is used. In both cases the name and the add-on's report extension are appended,
	/// so a folder must end with a separator.
	/// </summary>
	public void CALLAZA_m_ShowReport(string callaza_a_sNameRpt, string callaza_a_sLocation, Hashtable callaza_a_htParams, DataSet callaza_a_dsInputData, bool callaza_a_bSetConnectionInfo, bool callaza_a_bSetDataSourceDataSet, string callaza_a_sFilePath)
	{
		ReportDocument reportDocument = null;
		try
		{
			// Stops early only when a connection is requested, no report user is configured and
			// integrated security is off. callaza_a_bSetConnectionInfo is read only in this check;
			// the logons below are applied either way.
			if (callaza_i_sUserRpt == "" && !callaza_i_bIntegratedSecurity && callaza_a_bSetConnectionInfo)
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ShowReport_01");
				CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				return;
			}
			ConnectionInfo callaza_a_crConnectionInfo = new ConnectionInfo();
			CALLAZA_m_SetConnectionInfo(ref callaza_a_crConnectionInfo, ref callaza_i_sUserRpt, ref callaza_i_sPassword, ref callaza_i_bIntegratedSecurity);
			string callaza_a_sFile = "";
			callaza_a_sFile = (string.IsNullOrEmpty(callaza_a_sFilePath) ? (CALLAZA_p_AddOn.CALLAZA_p_RptDirectoryPath + callaza_a_sNameRpt + CALLAZA_p_AddOn.CALLAZA_p_RptExtension) : (callaza_a_sFilePath + callaza_a_sNameRpt + CALLAZA_p_AddOn.CALLAZA_p_RptExtension));
			reportDocument = new ReportDocument();
			reportDocument.Load(callaza_a_sFile);
			TableLogOnInfos tableLogOnInfos = new TableLogOnInfos();
			TableLogOnInfo tableLogOnInfo = new TableLogOnInfo();
			try
			{
				Tables tables = reportDocument.Database.Tables;
				string text = callaza_a_crConnectionInfo.ServerName;
				string text2 = "";
				// A server name with @ is split into tenant and node: ABC@srv gives tenant ABC and
				// node srv, and selects the template with DATABASENAME. Without @, the whole name
				// is the node and that key is left out.
				int num = text.IndexOf('@');
				if (num > -1)
				{
					text2 = text.Substring(0, num);
					text = text.Substring(num + 1);
				}
				// The ODBC driver name in the template follows the process bitness.
				string value = ((text2 != "") ? (Environment.Is64BitProcess ? "DRIVER={HDBODBC};UID=callaza_parameter(UID);PWD=callaza_parameter(PWD);SERVERNODE=callaza_parameter(SERVERNODE);DATABASE=callaza_parameter(DB);DATABASENAME=callaza_parameter(TENANTDB)" : "DRIVER={HDBODBC32};UID=callaza_parameter(UID);PWD=callaza_parameter(PWD);SERVERNODE=callaza_parameter(SERVERNODE);DATABASE=callaza_parameter(DB);DATABASENAME=callaza_parameter(TENANTDB)") : (Environment.Is64BitProcess ? "DRIVER={HDBODBC};UID=callaza_parameter(UID);PWD=callaza_parameter(PWD);SERVERNODE=callaza_parameter(SERVERNODE);DATABASE=callaza_parameter(DB)" : "DRIVER={HDBODBC32};UID=callaza_parameter(UID);PWD=callaza_parameter(PWD);SERVERNODE=callaza_parameter(SERVERNODE);DATABASE=callaza_parameter(DB)"));
				// The placeholders are filled with the report user, password, node, tenant and
				// company database.
				value = value.Replace("callaza_parameter(UID)", callaza_i_sUserRpt);
				value = value.Replace("callaza_parameter(PWD)", callaza_i_sPassword);
				value = value.Replace("callaza_parameter(SERVERNODE)", text);
				value = value.Replace("callaza_parameter(TENANTDB)", text2);
				value = value.Replace("callaza_parameter(DB)", callaza_a_crConnectionInfo.DatabaseName);
				foreach (Table table in tables)
				{
					tableLogOnInfo = table.LogOnInfo;
					// Tables whose logon has a Connection String property get the built string
					// plus server, database, user and password. Others take the whole
					// ConnectionInfo built by CALLAZA_m_SetConnectionInfo.
					if (tableLogOnInfo.ConnectionInfo.LogonProperties.ContainsKey("Connection String"))
					{
						tableLogOnInfo.ConnectionInfo.LogonProperties.LookupNameValuePair("Connection String").Value = value;
						tableLogOnInfo.ConnectionInfo.DatabaseName = callaza_a_crConnectionInfo.DatabaseName;
						tableLogOnInfo.ConnectionInfo.ServerName = callaza_a_crConnectionInfo.ServerName;
						tableLogOnInfo.ConnectionInfo.UserID = callaza_i_sUserRpt;
						tableLogOnInfo.ConnectionInfo.Password = callaza_i_sPassword;
						table.ApplyLogOnInfo(tableLogOnInfo);
						tableLogOnInfos.Add(tableLogOnInfo);
					}
					else
					{
						tableLogOnInfo.ConnectionInfo = callaza_a_crConnectionInfo;
						table.ApplyLogOnInfo(tableLogOnInfo);
						tableLogOnInfos.Add(tableLogOnInfo);
					}
				}
				// With a DataSet, either the whole set is bound, or each DataTable goes to the
				// report table with exactly the same name. Report tables without a match keep only
				// their database logon.
				if (callaza_a_dsInputData != null && callaza_a_bSetDataSourceDataSet)
				{
					reportDocument.SetDataSource(callaza_a_dsInputData);
				}
				else if (callaza_a_dsInputData != null && !callaza_a_bSetDataSourceDataSet)
				{
					foreach (DataTable table2 in callaza_a_dsInputData.Tables)
					{
						foreach (Table item in (ICollection)tables)
						{
							if (item.Name == table2.TableName)
							{
								item.SetDataSource(table2);
							}
						}
					}
				}
				// Subreport tables get the same logon treatment as the main report, but no DataSet
				// is bound to them.
				foreach (Section section in reportDocument.ReportDefinition.Sections)
				{
					foreach (ReportObject reportObject in section.ReportObjects)
					{
						if (reportObject.Kind != ReportObjectKind.SubreportObject)
						{
							continue;
						}
						SubreportObject subreportObject = (SubreportObject)reportObject;
						ReportDocument reportDocument2 = subreportObject.OpenSubreport(subreportObject.SubreportName);
						foreach (Table table3 in reportDocument2.Database.Tables)
						{
							tableLogOnInfo = table3.LogOnInfo;
							if (tableLogOnInfo.ConnectionInfo.LogonProperties.ContainsKey("Connection String"))
							{
								tableLogOnInfo.ConnectionInfo.LogonProperties.LookupNameValuePair("Connection String").Value = value;
								tableLogOnInfo.ConnectionInfo.DatabaseName = callaza_a_crConnectionInfo.DatabaseName;
								tableLogOnInfo.ConnectionInfo.ServerName = callaza_a_crConnectionInfo.ServerName;
								tableLogOnInfo.ConnectionInfo.UserID = callaza_i_sUserRpt;
								tableLogOnInfo.ConnectionInfo.Password = callaza_i_sPassword;
								table3.ApplyLogOnInfo(tableLogOnInfo);
								tableLogOnInfos.Add(tableLogOnInfo);
							}
							else
							{
								tableLogOnInfo.ConnectionInfo = callaza_a_crConnectionInfo;
								table3.ApplyLogOnInfo(tableLogOnInfo);
								tableLogOnInfos.Add(tableLogOnInfo);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			callaza_i_crCrystalReportViewer = new CrystalReportViewer();
			ParameterFields parameterFields = reportDocument.ParameterFields;
			if (callaza_a_htParams != null)
			{
				ParameterValues parameterValues = new ParameterValues();
				// Each Hashtable key names a report parameter and gets one discrete value,
				// converted by the parameter's type. Dates, numbers and currency go through the
				// business parse helpers, and anything else is passed as text.
				foreach (DictionaryEntry callaza_a_oInput in callaza_a_htParams)
				{
					parameterValues = new ParameterValues();
					ParameterField parameterField = parameterFields[callaza_a_oInput.Key.ToString()];
					ParameterDiscreteValue parameterDiscreteValue = new ParameterDiscreteValue();
					switch (parameterField.ParameterValueType.ToString())
					{
					case "DateParameter":
						parameterDiscreteValue.Value = CALLAZA_p_Bussiness.CALLAZA_m_ParseDateTime(callaza_a_oInput.Value.ToString());
						break;
					case "NumberParameter":
						parameterDiscreteValue.Value = CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(callaza_a_oInput.Value.ToString());
						break;
					case "CurrencyParameter":
						parameterDiscreteValue.Value = CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_a_oInput.Value.ToString());
						break;
					default:
						parameterDiscreteValue.Value = callaza_a_oInput.Value.ToString();
						break;
					}
					parameterValues.Add(parameterDiscreteValue);
					parameterField.CurrentValues = parameterValues;
				}
				// The refresh button is hidden when parameters are supplied. It is shown only when
				// the report has parameters and none were passed.
				callaza_i_crCrystalReportViewer.ShowRefreshButton = false;
			}
			else if (parameterFields.Count > 0)
			{
				callaza_i_crCrystalReportViewer.ShowRefreshButton = true;
			}
			callaza_i_crCrystalReportViewer.ActiveViewIndex = 0;
			callaza_i_crCrystalReportViewer.BorderStyle = BorderStyle.FixedSingle;
			callaza_i_crCrystalReportViewer.Dock = DockStyle.Fill;
			callaza_i_crCrystalReportViewer.Location = new Point(0, 0);
			callaza_i_crCrystalReportViewer.Name = "CALLAZA_CrystalReportViewer";
			callaza_i_crCrystalReportViewer.Size = new Size(545, 379);
			callaza_i_crCrystalReportViewer.TabIndex = 0;
			callaza_i_crCrystalReportViewer.ReportSource = reportDocument;
			callaza_i_crCrystalReportViewer.ToolPanelView = ToolPanelViewType.None;
			// Blocks until the report window is closed.
			CALLAZA_m_CrystalReportViewer(callaza_a_sNameRpt);
		}
		catch (Exception ex2)
		{
			// Any failure in loading, logon, parameters or the dialog ends here as a message box
			// and is not rethrown.
			CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex2.Message, 1, "", "", "");
		}
		finally
		{
			// ShowDialog blocks, so this runs after the window closes or after a failure; the
			// field is cleared for the next call, and the report document is closed and released.
			if (callaza_i_crCrystalReportViewer != null)
			{
				callaza_i_crCrystalReportViewer.Dispose();
				callaza_i_crCrystalReportViewer = null;
			}
			if (reportDocument != null)
			{
				reportDocument.Close();
				reportDocument.Dispose();
			}
		}
	}

	/// <summary>
	/// Hosts the viewer in a new maximized base form with the Report.ico icon from the add-on's
	/// images folder and shows it modally. After the window closes, the form is closed and
	/// disposed. An exception whose message starts with Cannot access a disposed object. is
	/// ignored; any other one goes back to CALLAZA_m_ShowReport, which shows it.
	/// </summary>
	private void CALLAZA_m_CrystalReportViewer(string callaza_a_sNameRpt)
	{
		try
		{
			CALLAZA_BaseForm callaZa_BaseForm = new CALLAZA_BaseForm();
			callaZa_BaseForm.Controls.Add(callaza_i_crCrystalReportViewer);
			// Routes viewer errors to the handler below, which closes this window.
			callaza_i_crCrystalReportViewer.Error += CALLAZA_m_CrystalReportViewer_Error;
			callaZa_BaseForm.SuspendLayout();
			callaZa_BaseForm.Name = callaza_a_sNameRpt;
			callaZa_BaseForm.Text = callaza_a_sNameRpt;
			if (callaZa_BaseForm.CanSelect)
			{
				callaZa_BaseForm.Select();
			}
			callaZa_BaseForm.ShowInTaskbar = true;
			callaZa_BaseForm.ControlBox = true;
			callaZa_BaseForm.MaximizeBox = true;
			callaZa_BaseForm.MinimizeBox = true;
			callaZa_BaseForm.Opacity = 1.0;
			callaZa_BaseForm.WindowState = FormWindowState.Maximized;
			Icon icon = new Icon(CALLAZA_p_AddOn.CALLAZA_p_ImagesDirectoryPath + "Report.ico");
			callaZa_BaseForm.Icon = icon;
			callaZa_BaseForm.ResumeLayout(performLayout: false);
			callaZa_BaseForm.ShowDialog();
			callaZa_BaseForm.Select();
			callaZa_BaseForm.Close();
			callaZa_BaseForm.Dispose();
			callaZa_BaseForm = null;
			GC.Collect();
		}
		catch (Exception ex)
		{
			if (!ex.Message.StartsWith("Cannot access a disposed object."))
			{
				throw ex;
			}
		}
	}

	/// <summary>
	/// Marks the viewer error as handled, shows its message and closes the hosting form. This ends
	/// ShowDialog and lets the caller's cleanup run.
	/// </summary>
	private void CALLAZA_m_CrystalReportViewer_Error(object source, ExceptionEventArgs e)
	{
		e.Handled = true;
		CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Exception.Message, 1, "", "", "");
		callaza_i_crCrystalReportViewer.ParentForm.Close();
	}

	/// <summary>
	/// Fills the server and database from the connected company. With integrated security only that
	/// flag is set; otherwise the report user and password are set and custom connections are
	/// allowed. Errors are shown in a message box, so the caller continues with a partly filled
	/// ConnectionInfo.
	/// </summary>
	private void CALLAZA_m_SetConnectionInfo(ref ConnectionInfo callaza_a_crConnectionInfo, ref string callaza_a_sRptUser, ref string callaza_a_sPassword, ref bool callaza_a_bIntegratedSecurity)
	{
		try
		{
			callaza_a_crConnectionInfo.ServerName = CALLAZA_p_AddOn.CALLAZA_p_SboCompany.Server;
			callaza_a_crConnectionInfo.DatabaseName = CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB;
			if (callaza_a_bIntegratedSecurity)
			{
				callaza_a_crConnectionInfo.IntegratedSecurity = true;
				return;
			}
			callaza_a_crConnectionInfo.UserID = callaza_a_sRptUser;
			callaza_a_crConnectionInfo.Password = callaza_a_sPassword;
			callaza_a_crConnectionInfo.AllowCustomConnection = true;
		}
		catch (Exception ex)
		{
			CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
		}
	}
}
