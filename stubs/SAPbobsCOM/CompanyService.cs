// Stand-in for the ERP client's DI API company service and its admin info
// (SAPbobsCOM.CompanyService, SAPbobsCOM.AdminInfo). GetAdminInfo reads the company's
// administration row (table "OADM", which the ERP tables of the stand-in provide) and gives its
// columns as Fields, like a recordset standing on that row.
namespace SAPbobsCOM
{
    /// <summary>The company's services.</summary>
    public class CompanyService
    {
        private readonly Company callaza_i_company;

        internal CompanyService(Company company)
        {
            callaza_i_company = company;
        }

        /// <summary>
        /// Reads the administration row. A COMException when the company has no such table or row.
        /// </summary>
        public AdminInfo GetAdminInfo()
        {
            var rs = new Recordset(callaza_i_company);
            rs.DoQuery("SELECT * FROM \"OADM\" LIMIT 1");
            if (rs.RecordCount == 0)
            {
                throw callaza_i_company.Fail("The company has no administration row (OADM).");
            }
            return new AdminInfo(rs);
        }
    }

    /// <summary>The company's administration settings: the columns of its administration row.</summary>
    public class AdminInfo
    {
        private readonly Recordset callaza_i_rs;

        internal AdminInfo(Recordset rs)
        {
            callaza_i_rs = rs;
        }

        /// <summary>The row's columns (Item by name, any case).</summary>
        public Fields Fields
        {
            get { return callaza_i_rs.Fields; }
        }
    }
}
