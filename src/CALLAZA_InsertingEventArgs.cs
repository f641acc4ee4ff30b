/*
 * Carries two progress numbers for an inserting event: a maximum and a current value, both as
 * longs. Both are set once in the constructor and exposed only through getters, so a handler
 * cannot change them.
 */
using System;

namespace CALLAZA.INTRASTAT
{
    /// <summary>
    /// Class CALLAZA_InsertingEventArgs
    /// </summary>
    public class CALLAZA_InsertingEventArgs : EventArgs
    {

        #region Variables declaration

        /// <summary>
        /// CALLAZA_i_lInsertingProgressMaxValue
        /// </summary>
        private long callaza_i_lInsertingProgressMaxValue;

        /// <summary>
        /// CALLAZA_i_lInsertingProgressCurrentValue
        /// </summary>
        private long callaza_i_lInsertingProgressCurrentValue;

        #endregion Variables declaration

        #region constructors

        /// <summary>
        /// Basic constructor - CALLAZA_InsertingEventArgs
        /// </summary>
        /// <param name="callaza_a_lInsertingProgressMaxValue">long</param>
        /// <param name="callaza_a_lInsertingProgressCurrentValue">long</param>
        public CALLAZA_InsertingEventArgs(long callaza_a_lInsertingProgressMaxValue, long callaza_a_lInsertingProgressCurrentValue)
        {
            // The values are stored as given, with no check on their range or that current does
            // not exceed maximum.
            callaza_i_lInsertingProgressMaxValue = callaza_a_lInsertingProgressMaxValue;
            callaza_i_lInsertingProgressCurrentValue = callaza_a_lInsertingProgressCurrentValue;

        }

        #endregion constructors

        #region Properties

        /// <summary>
        /// CALLAZA_p_InsertingProgressMaxValue
        /// </summary>
        public long CALLAZA_p_InsertingProgressMaxValue
        {
            get { return callaza_i_lInsertingProgressMaxValue; }
        }

        /// <summary>
        /// CALLAZA_p_InsertingProgressCurrentValue
        /// </summary>
        public long CALLAZA_p_InsertingProgressCurrentValue
        {
            get { return callaza_i_lInsertingProgressCurrentValue; }
        }

        #endregion Properties

    }
}
