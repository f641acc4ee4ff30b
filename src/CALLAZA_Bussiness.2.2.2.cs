using System;

using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.DIApi;
using CALLAZA.Base.Form;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.ProgressBar;

namespace CALLAZA.INTRASTAT {
	/// <summary>
	/// Summary description for CALLAZA_Bussiness.
	/// </summary>
	public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness {

		//Default NULL hodnota pre integer
		//Defautl NULL hodnota pre String
		protected static int callaza_i_iDPP = 0;
		/// <summary>
		/// These are static, so every CALLAZA_Bussiness instance shares one value.
		/// </summary>
		protected static String callaza_i_sTYPD = "";
		protected static String callaza_i_sANP = "";
		protected static int callaza_i_iLPP = 0;
		protected static String callaza_i_sKPCS = "";
		


		#region privatne premenne
		//deklaracie privatnych premennych
		//_s - string
		//_i - integer
		//_sbo - SAPbouiCOM
		//_htbx - CALLAZA_SAPbouiCOM
		//_rbt - CALLAZA_SAPbobsCOM
		//_b - boolean
		//_ht - hastable
		//_al - arraylist
		//_o - object
		//_tx - timer
		//_sql - sqlquery
		//_ds - datasource
		//_clsPB - probgressbar
		private static String _sDO = "";
		/// <summary>
		/// These are static and shared across all instances. A value set from one form remains
		/// visible to any other form until it is overwritten.
		/// </summary>
		private static String _sDP = "";
		private static String _sDOPR = "";
		private static Boolean _bDRFH = false;
		private static Boolean _bORFH = false;
		private static Boolean _bAZV = false;
		private static Int32 _iLZV = 0;
		private static Int32 _iLRH = 0;
		#endregion

		public CALLAZA_Bussiness() {
		}

	}
}
