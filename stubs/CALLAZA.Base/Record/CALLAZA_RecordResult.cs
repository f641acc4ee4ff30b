// Stand-in for the base framework's record API (CALLAZA.Base.Record): the outcome of one write to a
// user table.
using System;

namespace CALLAZA.Base.Record
{
    /// <summary>
    /// Outcome of a record operation. IsError starts true and is cleared only by an operation
    /// that succeeded.
    /// </summary>
    public class CALLAZA_RecordResult
    {
        private bool callaza_i_bIsError = true;
        private string callaza_i_sErrorCode = "";
        private string callaza_i_sErrorMsg = "";
        private string callaza_i_sErrorDescription = "";
        private string callaza_i_sCode = "";
        private int callaza_i_iRowsAffected = 0;

        public CALLAZA_RecordResult()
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

        /// <summary>
        /// Text for the user: the code and the message.
        /// </summary>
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
        /// The record's key (Code column) the operation worked on.
        /// </summary>
        public string CALLAZA_p_Code
        {
            get { return callaza_i_sCode; }
            set { callaza_i_sCode = value ?? ""; }
        }

        public int CALLAZA_p_RowsAffected
        {
            get { return callaza_i_iRowsAffected; }
            set { callaza_i_iRowsAffected = value; }
        }

        internal static CALLAZA_RecordResult CALLAZA_m_Ok(string callaza_a_sCode)
        {
            CALLAZA_RecordResult r = new CALLAZA_RecordResult();
            r.CALLAZA_p_IsError = false;
            r.CALLAZA_p_Code = callaza_a_sCode;
            return r;
        }

        internal static CALLAZA_RecordResult CALLAZA_m_Error(string callaza_a_sCode, string callaza_a_sErrorCode, string callaza_a_sMessage)
        {
            CALLAZA_RecordResult r = new CALLAZA_RecordResult();
            r.CALLAZA_p_IsError = true;
            r.CALLAZA_p_Code = callaza_a_sCode;
            r.CALLAZA_p_ErrorCode = callaza_a_sErrorCode;
            r.CALLAZA_p_ErrorMsg = callaza_a_sMessage;
            return r;
        }
    }
}
