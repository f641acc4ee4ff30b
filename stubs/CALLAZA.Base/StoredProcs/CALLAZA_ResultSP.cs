// Stand-in for the base framework's stored-procedure result (CALLAZA.Base.StoredProcs). IsError
// starts true: only a call that ran and reported "0" (or no rows) clears it, so a failed or missing
// procedure is always seen as an error.
using System;
using System.Data;

namespace CALLAZA.Base.StoredProcs
{
    public class CALLAZA_ResultSP
    {
        private bool callaza_i_bIsError = true;
        private bool callaza_i_bIsResultTableNullRows = true;
        private string callaza_i_sErrorCode = "";
        private string callaza_i_sErrorMsg = "";
        private string callaza_i_sErrorDescription = "";
        private string callaza_i_sSboReturnCode = "";
        private DataTable callaza_i_dtResult = null;

        public CALLAZA_ResultSP()
        {
        }

        public bool CALLAZA_p_IsError
        {
            get { return callaza_i_bIsError; }
            set { callaza_i_bIsError = value; }
        }

        public string CALLAZA_p_ErrorCode
        {
            get { return callaza_i_sErrorCode; }
            set { callaza_i_sErrorCode = value ?? ""; }
        }

        public string CALLAZA_p_ErrorMsg
        {
            get { return callaza_i_sErrorMsg; }
            set { callaza_i_sErrorMsg = value ?? ""; }
        }

        public string CALLAZA_p_ErrorDescription
        {
            get
            {
                if (callaza_i_sErrorDescription != "") return callaza_i_sErrorDescription;
                if (callaza_i_sErrorCode != "" && callaza_i_sErrorMsg != "") return callaza_i_sErrorCode + ": " + callaza_i_sErrorMsg;
                return callaza_i_sErrorMsg != "" ? callaza_i_sErrorMsg : callaza_i_sErrorCode;
            }
            set { callaza_i_sErrorDescription = value ?? ""; }
        }

        /// <summary>
        /// "0" when the DI layer ran the call.
        /// </summary>
        public string CALLAZA_p_SboReturnCode
        {
            get { return callaza_i_sSboReturnCode; }
            set { callaza_i_sSboReturnCode = value ?? ""; }
        }

        /// <summary>
        /// False when the procedure returned at least one row.
        /// </summary>
        public bool CALLAZA_p_IsResultTableNullRows
        {
            get { return callaza_i_bIsResultTableNullRows; }
            set { callaza_i_bIsResultTableNullRows = value; }
        }

        public DataTable CALLAZA_p_ResultTable
        {
            get { return callaza_i_dtResult; }
            set { callaza_i_dtResult = value; }
        }
    }
}
