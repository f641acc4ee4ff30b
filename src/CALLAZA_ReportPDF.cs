/*
 * Turns a Crystal report into printed pages, or into a PDF on disk that is then opened in a
 * reader. CALLAZA_m_CreatePDFAndSave loads the report and binds the DataSet. It then either prints
 * or calls CALLAZA_m_Export, which names the output after the report file and gets a numbered slot
 * from CALLAZA_m_SetPath. CALLAZA_m_CreateDataSetFromXSDSchema supplies an empty DataSet for
 * callers to fill first.
 */
using System;
using System.Data;
using System.IO;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CALLAZA.Base;

namespace CALLAZA.INTRASTAT;

public partial class CALLAZA_ReportPDF
{
	private CALLAZA_Bussiness callaza_i_clsBusiness;

	public enum FileType
	{
		pdf,
		htm,
		doc
	}

	private string callaza_i_sFormName;

	private string callaza_i_sErrMsg;

	public CALLAZA_Bussiness CALLAZA_p_Bussiness => callaza_i_clsBusiness;

	public CALLAZA_ReportPDF(CALLAZA_Bussiness callaza_a_clsBusiness)
	{
		callaza_i_sFormName = "CALLAZA_ReportPDF";
		callaza_i_sErrMsg = string.Empty;
		callaza_i_clsBusiness = callaza_a_clsBusiness;
	}

	public string CALLAZA_m_Export(FileType callaza_a_ftOutput, ReportDocument callaza_a_rdReport, string callaza_a_sPathToPdf)
	{
		try
		{
			// Takes the report file's base name: for C:\R\Invoice.rpt, num is 5 and length 7,
			// giving Invoice. callaza_a_sPathToPdf is joined without a separator, so it must end
			// with one.
			int num = callaza_a_rdReport.FilePath.LastIndexOf("\\") + 1;
			int length = callaza_a_rdReport.FilePath.LastIndexOf(".") - num;
			string text = callaza_a_rdReport.FilePath.Substring(num, length);
			string callaza_a_sFile = callaza_a_sPathToPdf + text;
			DiskFileDestinationOptions diskFileDestinationOptions = new DiskFileDestinationOptions();
			// Only the pdf type exports; for other types nothing is written and the returned name
			// has no extension.
			if (callaza_a_ftOutput == FileType.pdf)
			{
				callaza_a_sFile = CALLAZA_m_SetPath(callaza_a_sFile, callaza_a_ftOutput);
				callaza_a_rdReport.ExportOptions.ExportFormatType = ExportFormatType.PortableDocFormat;
				callaza_a_rdReport.ExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
				diskFileDestinationOptions.DiskFileName = callaza_a_sFile;
				callaza_a_rdReport.ExportOptions.DestinationOptions = diskFileDestinationOptions;
				callaza_a_rdReport.Export();
			}
			return new FileInfo(callaza_a_sFile).Name;
		}
		catch (Exception ex)
		{
			throw ex;
		}
	}

	/// <summary>
	/// Returns base + three-digit slot + extension for the first slot from 000 to 100 that does not
	/// exist yet. Taking slot 50 deletes leftovers 091 to 100, and taking slot 100 deletes 000 to
	/// 090 and returns 000 instead, so slots are reused in a cycle.
	/// </summary>
	private string CALLAZA_m_SetPath(string callaza_a_sFile, FileType callaza_a_ftOutput)
	{
		try
		{
			string str = "." + callaza_a_ftOutput.ToString();
			string result = "";
			int num = 0;
			for (num = 0; num <= 100; num++)
			{
				// Pads to three digits: 7 gives 007, 42 gives 042, 100 stays 100.
				result = ((num < 100) ? ((num >= 10) ? (callaza_a_sFile + "0" + num + str) : (callaza_a_sFile + "00" + num + str)) : (callaza_a_sFile + num + str));
				if (!System.IO.File.Exists(result))
				{
					if (num == 50)
					{
						string path = "";
						for (int i = 91; i <= 100; i++)
						{
							path = ((i >= 100) ? (callaza_a_sFile + i + str) : (callaza_a_sFile + "0" + i + str));
							if (System.IO.File.Exists(path))
							{
								System.IO.File.Delete(path);
							}
						}
					}
					break;
				}
			}
			if (num == 100)
			{
				for (num = 0; num <= 90; num++)
				{
					result = ((num < 10) ? (callaza_a_sFile + "00" + num + str) : (callaza_a_sFile + "0" + num + str));
					if (System.IO.File.Exists(result))
					{
						System.IO.File.Delete(result);
					}
				}
				result = callaza_a_sFile + "000" + str;
			}
			return result;
		}
		catch (Exception ex)
		{
			throw ex;
		}
	}

	/// <summary>
	/// Builds an empty DataSet with only the tables and columns from the XSD. Constraints are off,
	/// so rows that break keys or relations load without an exception.
	/// </summary>
	public DataSet CALLAZA_m_CreateDataSetFromXSDSchema(string callaza_a_sPathToXSD)
	{
		DataSet result = null;
		try
		{
			result = new DataSet();
			result.ReadXmlSchema(callaza_a_sPathToXSD);
			result.EnforceConstraints = false;
			return result;
		}
		catch (Exception ex)
		{
			throw ex;
		}
	}

	public void CALLAZA_m_CreatePDFAndSave(DataSet callaza_a_dsDataSet, string callaza_a_sPathToRpt, string callaza_a_sPathToPdf, string callaza_a_sPrinter, int callaza_a_iCopies)
	{
		try
		{
			// The report document is closed and released when this block ends, after the print or
			// the export.
			using ReportDocument reportDocument = new ReportDocument();
			reportDocument.Load(callaza_a_sPathToRpt);
			reportDocument.SetDataSource(callaza_a_dsDataSet);
			reportDocument.PrintOptions.PaperSize = PaperSize.PaperA4;
			PageMargins pageMargins = reportDocument.PrintOptions.PageMargins;
			pageMargins.topMargin = 800;
			// The left margin depends on the global token: 450 when it is D, 200 otherwise.
			pageMargins.leftMargin = ((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D") ? 450 : 200);
			pageMargins.bottomMargin = 180;
			reportDocument.PrintOptions.ApplyPageMargins(pageMargins);
			// Null also takes the print branch, since only the empty string is excluded. After
			// printing, or after a failure reported with the printer name in braces, the method
			// returns without creating a PDF.
			if (callaza_a_sPrinter != "")
			{
				try
				{
					reportDocument.PrintOptions.PrinterName = callaza_a_sPrinter;
					if (callaza_a_iCopies < 1)
					{
						callaza_a_iCopies = 1;
					}
					reportDocument.PrintToPrinter(callaza_a_iCopies, collated: false, 0, 0);
				}
				catch
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreatePDFAndSave_02");
					CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "{" + callaza_a_sPrinter + "}", 1, "", "", "");
				}
				return;
			}
			// The export returns only the file name, so it is appended to the folder for the
			// reader.
			string text = CALLAZA_m_Export(FileType.pdf, reportDocument, callaza_a_sPathToPdf);
			callaza_a_sPathToPdf += text;
			try
			{
				// If neither reader executable starts, a localized message is shown and the
				// exported file stays on disk.
				System.Diagnostics.Process.Start("AcroRd32.exe", "\"" + callaza_a_sPathToPdf + "\"");
			}
			catch
			{
				try
				{
					System.Diagnostics.Process.Start("Acrobat.exe", "\"" + callaza_a_sPathToPdf + "\"");
				}
				catch
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreatePDFAndSave_01");
					CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
			}
		}
		catch (Exception ex)
		{
			throw ex;
		}
	}
}
