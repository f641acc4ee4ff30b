/*
 * Event data for reporting insertion progress to a progress bar: the constructor captures a
 * maximum and a current value, and the two read-only properties return them unchanged.
 */
using System;
using System.Windows.Forms;
using CALLAZA.Base.Menu;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Business;
using CALLAZA.Base;
// SAP UI API
using SAPbouiCOM;
// SAP Data Ifterface API
using SAPbobsCOM;

namespace CALLAZA.INTRASTAT
{
  // progressbar communication
  public class CALLAZA_InsertingEventArgs : EventArgs
  {
    private long callaza_i_lInsertingProgressMaxValue;
    private long callaza_i_lInsertingProgressCurrentValue;

    /// <summary>
    /// Nothing ties the two values together, so a handler computing a fraction must itself handle a
    /// zero maximum or a current value above it.
    /// </summary>
    public CALLAZA_InsertingEventArgs(long callaza_a_lInsertingProgressMaxValue, long callaza_a_lInsertingProgressCurrentValue)
    {
      callaza_i_lInsertingProgressMaxValue = callaza_a_lInsertingProgressMaxValue;
      callaza_i_lInsertingProgressCurrentValue = callaza_a_lInsertingProgressCurrentValue;
    }

    public long CALLAZA_p_InsertingProgressMaxValue
    {
      get { return (callaza_i_lInsertingProgressMaxValue); }
    }

    public long CALLAZA_p_InsertingProgressCurrentValue
    {
      get { return (callaza_i_lInsertingProgressCurrentValue); }
    }

  }  // end class CALLAZA_InsertingEventArgs

}
