using System.Collections;

namespace CALLAZA.INTRASTAT
{
  /// <summary>
  /// Summary description for CALLAZA_GlobalVars.
  /// </summary>
  public class CALLAZA_GlobalVars
  {
    /// <summary>
    /// Static members only; every value lives for the whole process and is shared by all forms.
    /// </summary>
    public CALLAZA_GlobalVars()
    {
    }
    public static string callaza_glo_sPouzivatel = "";
    //Global variables for forms
    public static string callaza_glo_sZdrojovyFormular = "";
    public static string callaza_glo_sZdrojovyItem = "";
    public static string callaza_glo_sZdrojovyItem1 = "";
    public static string callaza_glo_sSelect = "";
    public static string callaza_glo_sConditions = "";
    //Global variables for CALLAZA_HLP
    public static string callaza_glo_FDHLPDescription = "";
    public static string callaza_glo_FDHLPHelp = "";
    //Variables for shared forms
    public static string callaza_glo_TypHlasenia = "";
    //Variables for SJ
    public static bool callaza_FDSJ_bPridat = false;
    public static string callaza_FDSJ_sOSJ = "";
    /// <summary>
    /// Holds "N" by default and not an empty string.
    /// </summary>
    public static string callaza_FDSJ_sZastupca = "N";

    //Variables for KO
    public static string callaza_glo_FDKO = "";
    public static bool callaza_FDKO_bPridat = false;
    public static string CALLAZA_FDKO_sOKO = "";
    //Variables for ZSJ
    public static string callaza_glo_FZSJ = "";

    //Variables for ZKO
    public static string callaza_glo_FZKO = "";

    //Global variables for CALLAZA_HLU
    public static string callaza_glo_FDHLU = "";
    public static string callaza_FDHLO_sCISHLA = "";
    public static string callaza_FDHL_sDetailRiadka = "";

    //Global variables for CALLAZA_HLZ
    public static string callaza_glo_FDHLZ = "";

    //Global variables for CALLAZA_HLCZ
    public static string callaza_glo_FDHLCZ = "";

    public static string callaza_glo_sGlobalTok = "";
    //Global variables for CALLAZA_HLU
    public static string callaza_FDHLU_sEHLA1 = "";
    public static string callaza_FDHLU_sStavHlasenia = "";
    //Global variables for CALLAZA_HLZ
    public static string callaza_FDHLZ_sEHLA1 = "";
    public static string callaza_FDHLZ_sStavHlasenia = "";

    //Global variables for CALLAZA_HLCZ
    public static string callaza_FDHLCZ_sEHLA1 = "";
    public static string callaza_FDHLCZ_sStavHlasenia = "";

    public static string callaza_glo_sCisloHlasenia = "";
    public static string callaza_glo_sFC = "";
    public static string callaza_glo_sStavHlasenia = "";

    //Globalne premenne pre celu poloz. 
    public static string callaza_glo_FDPOLU = "";
    public static string callaza_glo_FDPOLZ = "";
    public static string callaza_glo_FDPOLCZ = "";

    public static string callaza_FDCS_EKod  = "";
    public static string callaza_FDCS_EPopis  = "";
    public static string callaza_glo_FDPOL = "";

    //Globalne premenne pre Zadanie VZP
    public static string callaza_glo_FDVZP = "";
    public static string callaza_FDVZP_Zdroj = "";
    public static string callaza_FDVZP_EHLA3 = "";
    public static bool callaza_FDVZP_UlozitAkoVzor = false;
    public static string callaza_glo_FZVZP = "";
    public static string callaza_glo_sSelectFZVZP = "";
    //Globalne premenne pre Vytvorenie hlasenia
    public static string callaza_glo_FVHLA = "";
    public static bool callaza_glo_bOpravneHlasenie = false;
    //Globalne premenne pre Zmena ucto dokladov
    public static string callaza_glo_FZHLA = "";
    public static bool callaza_FZHLA_sZdroj = false;
    public static bool callaza_FZHLA_AutoOpen = false;
    //Globalne premenne pre Zobrazenie Hlasenia
    public static string callaza_glo_FDSPR = "";
    //Globalne premenne pre Zmena stavu Hlasenia
    public static string callaza_glo_FZGS = "";
    public static bool GV_FZGS_AutoOpen = false;
    /// <summary>
    /// A single shared table; entries stay until something removes them.
    /// </summary>
    public static Hashtable GV_FZGS_Params = new Hashtable();

    //Globalne premenne pre Zaslanie hlasenia
    public static string callaza_glo_FDOH = "";

    //Globalne premenne pre Kontrola odoslania hlasenia
    public static string callaza_glo_FDKON = "";
  }
}
