// Stand-in for the base framework's menu class (CALLAZA.Base.Menu.CALLAZA_Menu), the base of a
// segment's menu object. The add-on creates it through its CALLAZA_m_LoaderCallazaMenu(name) in
// CALLAZA_m_RefreshMenu and then calls SetMenuInfoGroups and LoadCallazaMenu; menu events of the
// client come to CALLAZA_m_MenuEvent_BeforeActionTRUE (before the client's action; BubbleEvent
// false cancels it).
// Files: CALLAZA_p_MenuFileName = <menu directory><menu name>.xml, CALLAZA_p_MenuSchema = <menu
// directory><menu name>.xsd (menu name "CALLAZA_Menu" from the add-on).
// Module menu: the client's "Modules" menu (uid 43520); created as a top-level popup when the
// client has none. The segment's own level-1 entries (e.g. CALLAZA_IS) hang under it.
using System;
using SAPbouiCOM;

namespace CALLAZA.Base.Menu
{
    public class CALLAZA_Menu
    {
        /// <summary>Uid of the client's module menu.</summary>
        public const string CALLAZA_c_ModuleMenuUID = "43520";

        private readonly CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsAddOn;
        private readonly string callaza_i_sMenuName;
        private int callaza_i_iFreeze = 0;

        public CALLAZA_Menu(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMenuName)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sMenuName = callaza_a_sMenuName ?? "";
        }

        public CALLAZA.Base.AddOn.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public string CALLAZA_p_MenuFileName
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_MenuDirectoryPath + callaza_i_sMenuName + ".xml"; }
        }

        public string CALLAZA_p_MenuSchema
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_MenuDirectoryPath + callaza_i_sMenuName + ".xsd"; }
        }

        public void CALLAZA_m_FreezeMenu(bool callaza_a_bFreeze)
        {
            if (callaza_a_bFreeze) callaza_i_iFreeze++;
            else if (callaza_i_iFreeze > 0) callaza_i_iFreeze--;
        }

        /// <summary>The client's module menu (created when missing).</summary>
        public SAPbouiCOM.MenuItem CALLAZA_m_GetModuleMenu()
        {
            SAPbouiCOM.Menus callaza_l_menus = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Menus;
            if (!callaza_l_menus.Exists(CALLAZA_c_ModuleMenuUID))
            {
                return callaza_l_menus.Add(CALLAZA_c_ModuleMenuUID, "Modules", BoMenuType.mt_POPUP, -1);
            }
            return callaza_l_menus.Item(CALLAZA_c_ModuleMenuUID);
        }

        public virtual void CALLAZA_m_SetMenuInfoGroups()
        {
        }

        public virtual void CALLAZA_m_LoadCallazaMenu()
        {
        }

        public virtual void CALLAZA_m_UnLoadCallazaMenu()
        {
        }

        public virtual void CALLAZA_m_LoadCallazaExtendedMenu()
        {
        }

        public virtual void CALLAZA_m_UnLoadCallazaExtendedMenu()
        {
        }

        protected virtual void CALLAZA_m_MenuEvent_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>Calls the menu handler for a menu event of the client.</summary>
        internal void CALLAZA_m_DispatchMenuEvent(ref MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            if (pVal.BeforeAction)
            {
                CALLAZA_m_MenuEvent_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
    }
}
