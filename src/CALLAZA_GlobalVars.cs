/*
 * Holds process-wide static values that forms read and write to pass choices, codes, select text
 * and open flags to each other. Nothing here resets them: each value stays until some code
 * overwrites it, and every reader sees the last value written. Most strings start empty, the
 * booleans start false, and callaza_FDSJ_sZastupca starts as "N". GV_FZGS_Params is created once
 * when the class is first used, and that single table is shared by all users.
 */
using System.Collections;

namespace CALLAZA.INTRASTAT
{
    public class CALLAZA_GlobalVars
    {
        public static string callaza_glo_sPouzivatel = "";
        public static string callaza_glo_sZdrojovyFormular = "";
        public static string callaza_glo_sZdrojovyItem = "";
        public static string callaza_glo_sZdrojovyItem1 = "";
        public static string callaza_glo_sSelect = "";
        public static string callaza_glo_sConditions = "";

        public static string callaza_glo_FDHLPDescription = "";
        public static string callaza_glo_FDHLPHelp = "";

        public static string callaza_glo_TypHlasenia = "";

        //Globalne premenne
        public static bool callaza_FDSJ_bPridat = false;
        public static string callaza_FDSJ_sOSJ = "";
        /// <summary>
        /// Starts as "N", unlike the other strings here, which start empty.
        /// </summary>
        public static string callaza_FDSJ_sZastupca = "N";

        //Globalne premenne
        public static string callaza_glo_FDKO = "";
        public static bool callaza_FDKO_bPridat = false;
        public static string CALLAZA_FDKO_sOKO = "";


        public static string callaza_glo_FZSJ = "";
        public static string callaza_glo_FZKO = "";

        public static string callaza_glo_FDHLU = "";
        public static string callaza_glo_FDHLZ = "";
        public static string callaza_glo_FDHLCZ = "";

        public static string callaza_glo_sGlobalTok = "";

        public static string callaza_FDHLO_sCISHLA = "";
        public static string callaza_FDHL_sDetailRiadka = "";

        public static string callaza_FDHLU_sEHLA1 = "";
        public static string callaza_FDHLU_sStavHlasenia="";

        public static string callaza_FDHLZ_sEHLA1 = "";
        public static string callaza_FDHLZ_sStavHlasenia = "";

        public static string callaza_FDHLCZ_sEHLA1 = "";
        public static string callaza_FDHLCZ_sStavHlasenia = "";

        public static string callaza_glo_sCisloHlasenia = "";
        public static string callaza_glo_sFC = "";
        public static string callaza_glo_sStavHlasenia = "";

        //Globalne premenne
        public static string callaza_glo_FDPOLU = "";
        public static string callaza_glo_FDPOLZ = "";
        public static string callaza_glo_FDPOLCZ = "";

        public static string callaza_FDCS_EKod = "";
        public static string callaza_FDCS_EPopis = "";

        public static string callaza_glo_FDPOL = "";

        public static string callaza_glo_FDVZP = "";
        public static string callaza_FDVZP_Zdroj = "";
        public static string callaza_FDVZP_EHLA3 = "";
        public static bool callaza_FDVZP_UlozitAkoVzor = false;

        public static string callaza_glo_FZVZP = "";
        public static string callaza_glo_sSelectFZVZP = "";


        public static string callaza_glo_FVHLA = "";

        public static bool callaza_glo_bOpravneHlasenie = false;

        public static string callaza_glo_FZHLA = "";
        public static bool callaza_FZHLA_sZdroj = false;
        public static bool callaza_FZHLA_AutoOpen = false;


        public static string callaza_glo_FDSPR = "";

        public static string callaza_glo_FZGS = "";
        public static bool GV_FZGS_AutoOpen = false;
        /// <summary>
        /// A non-generic Hashtable, so keys and values are objects that readers must cast. Entries
        /// stay until someone removes them or clears the table.
        /// </summary>
        public static Hashtable GV_FZGS_Params = new Hashtable();

        public static string callaza_glo_FDOH = "";

        public static string callaza_glo_FDKON = "";
    }
}
