// Test helper: SQL on a session's company database, for test data and for a look at what a job wrote.
using System;
using System.Globalization;

namespace CALLAZA.INTRASTAT.Tests
{
    public static class Db
    {
        private static SAPbobsCOM.Recordset Execute(SAPbobsCOM.Company company, string sql, object[] values)
        {
            var recordset = (SAPbobsCOM.Recordset)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            recordset.DoQuery(sql, values);
            return recordset;
        }

        public static void Run(TestSession s, string sql, params object[] values) => Execute(s.Company, sql, values);

        public static string Value(TestSession s, string sql, params object[] values) => Value(s.Company, sql, values);

        /// <summary>The first column of the first row ("" without a row).</summary>
        public static string Value(SAPbobsCOM.Company company, string sql, params object[] values)
        {
            var recordset = Execute(company, sql, values);
            return recordset.RecordCount == 0 ? "" : Convert.ToString(recordset.Fields.Item(0).Value, CultureInfo.InvariantCulture);
        }
    }
}
