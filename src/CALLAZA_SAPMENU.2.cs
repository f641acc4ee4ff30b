/*
 * Builds, extends and removes the add-on's entries in the SAP Business One menu, and handles
 * clicks on them. CALLAZA_m_LoadCallazaMenu reads an XML menu description into callaza_i_htMenus.
 * The XML is decrypted first when CALLAZA_p_Sec is set. The table maps a main-menu UID to a flat
 * ArrayList of ten-slot records in depth-first order. The create and delete methods walk these
 * records and add or remove MenuItem objects under the module menu held in
 * callaza_i_sboModuleMenuItem. Each record's info code, matched against three groups from
 * CALLAZA_m_SetMenuInfoGroups, and a licence or demo check decide whether the record is used.
 * Before-action menu events set shared state (the code-list key, global flags) and then open a
 * form; report menus first check the user's settings and validity dates in the company database.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.Menu;

namespace CALLAZA.INTRASTAT
{
    public partial class CALLAZA_SAPMENU : CALLAZA_Menu
    {
        /// <summary>
        /// Creates empty containers only. The info groups and the menu table are filled later by
        /// CALLAZA_m_SetMenuInfoGroups and CALLAZA_m_LoadCallazaMenu, so until those run every
        /// lookup against them finds nothing.
        /// </summary>
        public CALLAZA_SAPMENU(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMenuName) : base(callaza_a_clsAddOn, callaza_a_sMenuName)
        {
            // Passed to CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu together with a message id, so it
            // selects which group of localized error texts this class reads.
            callaza_i_sFormName = "CALLAZA_SAPMENU";
            // Scratch field shared by every method that shows a message; each of them overwrites
            // it just before calling MessageBox, so its value only matters right after it is set.
            callaza_i_sErrMsg = string.Empty;

            // Starts empty, so CALLAZA_m_ExistMenus returns false and the delete methods find
            // nothing to act on before a load. CALLAZA_m_LoadCallazaMenu replaces the whole table
            // with a freshly built one.
            callaza_i_htMenus = new Hashtable();

            // The three groups start empty. A create pass that runs before
            // CALLAZA_m_SetMenuInfoGroups has filled them matches no info code, so the normal pass
            // for an active add-on would add nothing.
            callaza_i_alInfoNormal = new ArrayList();
            callaza_i_alInfoExtended = new ArrayList();
            callaza_i_alInfoUpgrade = new ArrayList();

            // Stays empty until a menu click picks a code list. Forms opened from here read it
            // through CALLAZA_p_KodCiselnika.
            callaza_i_sKodCiselnika = "";

            // Kept as a field of this class in addition to being passed to the base constructor;
            // CALLAZA_p_AddOn, CALLAZA_p_Bussiness and the error-message lookups below read this
            // copy.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
        }


        #region properties ******************************************************
        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        /// <summary>
        /// Reads through the add-on on every call, so it returns whatever business object the
        /// add-on holds at that moment.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }

        /// <summary>
        /// Set to true by CALLAZA_m_CreateMenusExtended when it meets a permitted Extended-group
        /// record, and back to false by CALLAZA_m_DeleteMenusExtended. CALLAZA_m_ExistMenusExtended
        /// reports this flag, which stops the extended pass from running a second time.
        /// </summary>
        public bool CALLAZA_p_MenuUserExtended { get { return callaza_i_bMenuUserExtended; } set { callaza_i_bMenuUserExtended = value; } }

        /// <summary>
        /// Holds the last code chosen by a menu click. It is read after the form has been created,
        /// so it must be set before CALLAZA_m_CreateForm runs.
        /// </summary>
        public string CALLAZA_p_KodCiselnika { get { return callaza_i_sKodCiselnika; } }
        #endregion


        #region public methods **************************************************
        /// <summary>
        /// Fills the three info-code groups that decide which records each pass handles. The Normal
        /// group (Normal, Licence) drives CALLAZA_m_CreateMenus for an active add-on. The Extended
        /// group (Extended, LicenceExtended) drives the extended create and delete passes. The
        /// Upgrade group drives the create pass for an add-on that is not active and marks records
        /// the extended pass skips. The lists are appended to and never cleared here, so a second
        /// call adds duplicates; ArrayList.Contains still gives the same answers.
        /// </summary>
        public override void CALLAZA_m_SetMenuInfoGroups()
        {
            try
            {
                // Any info code outside these five values belongs to no group, so a record
                // carrying it is neither created nor deleted by the group-driven passes.
                callaza_i_alInfoNormal.Add(CALLAZA_e_MenuInfo.Normal);
                callaza_i_alInfoNormal.Add(CALLAZA_e_MenuInfo.Licence);

                // Both extended codes are treated the same way everywhere they are tested; nothing
                // in this class tells them apart.
                callaza_i_alInfoExtended.Add(CALLAZA_e_MenuInfo.Extended);
                callaza_i_alInfoExtended.Add(CALLAZA_e_MenuInfo.LicenceExtended);

                // Upgrade is the only code that lets a record appear while the add-on is not
                // active.
                callaza_i_alInfoUpgrade.Add(CALLAZA_e_MenuInfo.Upgrade);
            }
            catch (Exception callaza_a_exc)
            {
                // The same exception object is rethrown; passing the caught variable to throw
                // starts its stack trace again at this method. The same pattern recurs in the
                // methods below.
                throw callaza_a_exc;
            }
        }


        /// <summary>
        /// Loads the menu description and adds the normal items, but only when none of the
        /// described top-level menus is already found under the module menu, so calling it again
        /// after a successful load adds nothing. The menu is frozen for the whole operation and
        /// unfrozen in the finally block, so a failure while reading or adding still leaves the
        /// menu unfrozen.
        /// </summary>
        public override void CALLAZA_m_LoadCallazaMenu()
        {
            try
            {
                // Freezing first lets all the additions below be drawn once at the end rather than
                // item by item.
                CALLAZA_m_FreezeMenu(true);

                // Refreshes the module menu reference before any lookup; CALLAZA_m_ExistMenus and
                // CALLAZA_m_CreateMenus both start their search from this item.
                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();

                // Rebuilt on every load, so the records follow the current menu file and message
                // language. If the XML has no level1 table or no rows for the language, a message
                // box is shown and the table comes back empty.
                callaza_i_htMenus = CALLAZA_m_GetMenusDescription(this.CALLAZA_p_MenuFileName, this.CALLAZA_p_MenuSchema, CALLAZA_Lang.CALLAZA_p_MessagesLng);

                // With an empty table CALLAZA_m_ExistMenus returns false, so CALLAZA_m_CreateMenus
                // still runs but has no entry to iterate over.
                if (!CALLAZA_m_ExistMenus())
                    CALLAZA_m_CreateMenus();
            }
            catch (Exception callaza_a_exc)
            {
                throw callaza_a_exc;
            }
            finally
            {
                // Runs even when an exception is rethrown above, so this method does not leave the
                // menu frozen.
                CALLAZA_m_FreezeMenu(false);
            }
        }


        /// <summary>
        /// Removes the add-on's menus using the records loaded earlier, then clears the table. The
        /// records are what tell the delete methods which UIDs belong to the add-on, so this must
        /// run before a reload replaces them. Afterwards CALLAZA_m_ExistMenus returns false, and
        /// CALLAZA_m_LoadCallazaExtendedMenu does nothing until the normal menus are loaded again.
        /// </summary>
        public override void CALLAZA_m_UnLoadCallazaMenu()
        {
            try
            {
                // Frozen for the same reason as on load: many removals are drawn once.
                this.CALLAZA_m_FreezeMenu(true);

                // Fetched again rather than reused, so deletion starts from the module menu item
                // as it is now.
                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();

                // Removes, for each entry, the subtree whose top UID begins with the entry key,
                // wherever it sits below the module menu.
                CALLAZA_m_DeleteMenus();
                // Clearing after deletion leaves later existence checks with nothing to match. If
                // deletion throws, this step is skipped and the records stay in the table.
                callaza_i_htMenus.Clear();
            }
            catch (Exception callaza_a_exc)
            {
                throw callaza_a_exc;
            }
            finally
            {
                this.CALLAZA_m_FreezeMenu(false);
            }
        }

        /// <summary>
        /// Adds the Extended-group items only when the normal menus are present and
        /// CALLAZA_p_MenuUserExtended is still false. The create pass sets that flag, so a second
        /// call does not add the items again.
        /// </summary>
        public override void CALLAZA_m_LoadCallazaExtendedMenu()
        {
            try
            {
                // Frozen so the extended items appear together when the finally block unfreezes
                // the menu.
                this.CALLAZA_m_FreezeMenu(true);

                // Refreshed for the same reason as in the normal load: the extended pass starts
                // its walk at this item.
                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();

                // Both conditions are needed. Below level 1, the extended pass fetches the parents
                // of extended items with SubMenus.Item instead of creating them, so those parents
                // must already exist from the normal pass.
                if (CALLAZA_m_ExistMenus() && !CALLAZA_m_ExistMenusExtended())
                    CALLAZA_m_CreateMenusExtended();
            }
            catch (Exception callaza_a_exc)
            {
                throw callaza_a_exc;
            }
            finally
            {
                this.CALLAZA_m_FreezeMenu(false);
            }
        }

        /// <summary>
        /// Removes only the Extended-group items and resets CALLAZA_p_MenuUserExtended through
        /// CALLAZA_m_DeleteMenusExtended. The table is kept, so the extended items can be added
        /// again without rereading the menu file.
        /// </summary>
        public override void CALLAZA_m_UnLoadCallazaExtendedMenu()
        {
            try
            {
                this.CALLAZA_m_FreezeMenu(true);

                callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();

                // Works from the records still in callaza_i_htMenus; after a full unload the table
                // is empty and this call removes nothing.
                CALLAZA_m_DeleteMenusExtended();
            }
            catch (Exception callaza_a_exc)
            {
                throw callaza_a_exc;
            }
            finally
            {
                this.CALLAZA_m_FreezeMenu(false);
            }
        }
        #endregion


        #region private methods *************************************************
        /// <summary>
        /// Reads the menu XML into a DataSet and turns every level1 row for the given language into
        /// one table entry. The key is the main-menu UID found by CALLAZA_m_GetMenuDescription; the
        /// value is the flat record list of that row and its descendants. The schema is read first
        /// in both branches so the DataSet gets its tables and the level relations that
        /// GetChildRows follows. When the level1 table or the language is missing, a message box is
        /// shown and an empty table is returned instead of an exception.
        /// </summary>
        private Hashtable CALLAZA_m_GetMenusDescription(string callaza_a_sXmlFilePath, string callaza_a_sXmlSchemaPath, string callaza_a_sLng)
        {
            Hashtable callaza_a_htMenus = new Hashtable();
            // Name of the root table in the schema. The deeper tables follow the same pattern, and
            // the relations between them are named from pairs of these table names.
            string callaza_l_sWorksheetName = "level1";
            DataSet callaza_i_dsMenuFromXml = null;
            ArrayList alMenuDescription = new ArrayList();
            try
            {
                // Created inside the try so the finally block can dispose it whatever happens
                // below; it stays null only if construction itself fails.
                callaza_i_dsMenuFromXml = new DataSet();
                try
                {
                    // With CALLAZA_p_Sec set, the file is not parsed directly: its whole content
                    // is decrypted into a string and parsed from memory, while the schema is still
                    // read from its plain path.
                    if (base.CALLAZA_p_AddOn.CALLAZA_p_Sec)
                    {
                        // Opened read-only and handed to the decryption call. If decryption
                        // throws, control goes to the catch below, which reports every failure in
                        // this block with one message.
                        FileStream callaza_l_fsMenu = new FileStream(callaza_a_sXmlFilePath, FileMode.Open, FileAccess.Read);
                        string callaza_l_sDecryptedData = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", callaza_l_fsMenu);
                        callaza_l_fsMenu.Close();

                        // The schema is loaded before the data so that ReadXml fills the
                        // predefined tables and relations instead of inferring its own.
                        callaza_i_dsMenuFromXml.ReadXmlSchema(callaza_a_sXmlSchemaPath);

                        // A StringReader lets ReadXml parse the decrypted text as if it were a
                        // file.
                        StringReader callaza_l_srMenu = new StringReader(callaza_l_sDecryptedData);
                        callaza_i_dsMenuFromXml.ReadXml(callaza_l_srMenu, XmlReadMode.Auto);
                        callaza_l_srMenu.Close();
                    }
                    else
                    {
                        // Same order as the encrypted branch: schema first, then data.
                        callaza_i_dsMenuFromXml.ReadXmlSchema(callaza_a_sXmlSchemaPath);
                        // Here the path itself is handed to ReadXml, which opens and reads the
                        // file.
                        callaza_i_dsMenuFromXml.ReadXml(callaza_a_sXmlFilePath);
                    }
                }
                catch
                {
                    // Any exception from reading the schema, the data or the decryption is
                    // replaced by this one, so the original cause is not carried along; the
                    // message names both paths.
                    throw new Exception("Menu File or Schema not found: " + callaza_a_sXmlFilePath + " / " + callaza_a_sXmlSchemaPath);
                }

                // Looked up by table name; XML whose content does not produce a level1 table gets
                // the invalid-file message and an empty result.
                if (callaza_i_dsMenuFromXml.Tables.Contains(callaza_l_sWorksheetName))
                {
                    string callaza_a_sMainMenu = "";
                    // Select keeps the rows whose lng column equals the language and sorts them by
                    // id; for a language value X the filter reads lng='X'. The id order fixes the
                    // order of the Add calls below, but enumerating a Hashtable later does not
                    // follow insertion order.
                    DataRow[] callaza_l_drParentCollection = callaza_i_dsMenuFromXml.Tables[callaza_l_sWorksheetName].Select("lng='" + callaza_a_sLng + "'", "id");
                    // Zero rows means the file has no menu for this language; the user is told and
                    // nothing is created.
                    if (callaza_l_drParentCollection.Length > 0)
                    {
                        foreach (DataRow callaza_l_drParent in callaza_l_drParentCollection)
                        {
                            // Each level1 row yields its own record list and main-menu UID; rows
                            // are not merged with one another.
                            alMenuDescription = CALLAZA_m_GetMenuDescription(callaza_l_drParent, callaza_a_sLng, out callaza_a_sMainMenu);
                            // Hashtable.Add throws ArgumentException on a duplicate key, so two
                            // level1 rows that yield the same main-menu value stop the whole load
                            // at this point.
                            callaza_a_htMenus.Add(callaza_a_sMainMenu, alMenuDescription);
                        }
                    }
                    else
                    {
                        ((IApplication)base.CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox("Selected Language not found in Menu File!", 1, "", "", "");
                    }
                }
                else
                {
                    ((IApplication)base.CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox("Invalid Menu File!", 1, "", "", "");
                }
            }
            catch (Exception callaza_a_exc)
            {
                // Rethrows the failure so CALLAZA_m_LoadCallazaMenu can still unfreeze the menu in
                // its finally block.
                throw callaza_a_exc;
            }
            finally
            {
                // Disposed in every case. The records already hold the cell values taken from
                // ItemArray, so they stay usable after the DataSet is gone.
                if (callaza_i_dsMenuFromXml != null)
                    callaza_i_dsMenuFromXml.Dispose();
            }

            // Empty when the XML had no level1 table or no rows for the language; the callers
            // treat an empty table as "nothing to create or delete".
            return callaza_a_htMenus;
        }

        /// <summary>
        /// Flattens one level1 row and its descendants, down to level6, into ten-slot records in
        /// depth-first order: each row is followed by all of its descendants before its next
        /// sibling. A record holds the level as a string, the type, item UID, text, info code,
        /// image name, before-item UID, module, submodule and demo flag. Record k therefore starts
        /// at index 10*k, and every consumer steps by 10. The out parameter receives the first UID
        /// in this order that begins with the add-on's namespace prefix plus add-on code; if none
        /// does, it stays empty.
        /// </summary>
        private ArrayList CALLAZA_m_GetMenuDescription(DataRow callaza_dt1, string callaza_a_sLng, out string callaza_a_sMainMenu)
        {
            ArrayList callaza_a_alMenu = new ArrayList();
            // Assigned before anything else so the out parameter has a value even if reading a
            // column throws.
            callaza_a_sMainMenu = "";
            // Only the starting value of the level counter. The counter is raised before each
            // child loop and lowered after it, so while a record is written it equals that
            // record's depth.
            int callaza_l_iLevelNumber = 1;
            int callaza_l_iLevel;
            string callaza_l_sWorksheetName1 = "level1";
            string callaza_l_sWorksheetName2 = "level2";
            string callaza_l_sWorksheetName3 = "level3";
            string callaza_l_sWorksheetName4 = "level4";
            string callaza_l_sWorksheetName5 = "level5";
            string callaza_l_sWorksheetName6 = "level6";
            string callaza_l_sMenuItem = "";

            try
            {
                // The level is stored as text, so the create methods switch on "1" to "6" rather
                // than on numbers.
                callaza_l_iLevel = callaza_l_iLevelNumber;
                callaza_a_alMenu.Add(callaza_l_iLevel.ToString());                                                                 //callaza_a_alMenu(0 or 10...)
                // "par" marks a record whose type is not known yet; it becomes STRING or POPUP as
                // soon as the row's children have been looked up below.
                callaza_a_alMenu.Add("par");

                // Column access by name through the table's ordinal, so the column order in the
                // schema does not matter, but a missing column makes Columns[...] return null and
                // the Ordinal read throw.
                callaza_l_sMenuItem = callaza_dt1.ItemArray[callaza_dt1.Table.Columns["item"].Ordinal].ToString();
                // Keeps the first match only: once callaza_a_sMainMenu is non-empty the condition
                // is false, and the value is carried unchanged through all deeper rows. Example:
                // rows in order SYS1, P+A, P+B, where P is prefix plus add-on code, give P+A.
                callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") && callaza_l_sMenuItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                              ? callaza_l_sMenuItem : callaza_a_sMainMenu;
                // Slot 2, the UID, is what SAP menu items are created, searched and removed by in
                // the other methods.
                callaza_a_alMenu.Add(callaza_l_sMenuItem);                                                                          //callaza_a_alMenu(2 or 12...)

                // The display text is kept as the raw cell object; CALLAZA_m_SetMenuItemTxt turns
                // it into a string when the item is created.
                callaza_a_alMenu.Add(callaza_dt1.ItemArray[callaza_dt1.Table.Columns["txt"].Ordinal]);                                  //callaza_a_alMenu(3 or 13...)
                // The info cell is reduced to its first character;
                // CALLAZA_m_ConvertStringToMenuInfo throws on an empty cell.
                callaza_a_alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_dt1.ItemArray[callaza_dt1.Table.Columns["info"].Ordinal].ToString()));//callaza_a_alMenu(4 or 14...)

                // Cells are stored as the raw objects from ItemArray. A missing cell is DBNull,
                // whose ToString() is empty, so the create methods read it as "no image" or "no
                // before-item".
                callaza_a_alMenu.Add(callaza_dt1.ItemArray[callaza_dt1.Table.Columns["img"].Ordinal]);                                  //callaza_a_alMenu(5 or 15...)
                // Slot 6 names the sibling after which the new item is placed; empty means "append
                // at the end".
                callaza_a_alMenu.Add(callaza_dt1.ItemArray[callaza_dt1.Table.Columns["beforeitem"].Ordinal]);                           //callaza_a_alMenu(6 or 16...)

                // Module and submodule feed the licence check in CALLAZA_m_IsPermittedMenuItem; an
                // empty module means the record needs no licence.
                callaza_a_alMenu.Add(callaza_dt1.ItemArray[callaza_dt1.Table.Columns["modul"].Ordinal]);                                //callaza_a_alMenu(7 or 17...)
                callaza_a_alMenu.Add(callaza_dt1.ItemArray[callaza_dt1.Table.Columns["submodul"].Ordinal]);                             //callaza_a_alMenu(8 or 18...)
                // Slot 9 is compared with "Y" both for the demo suffix and for demo-mode
                // permission.
                callaza_a_alMenu.Add(callaza_dt1.ItemArray[callaza_dt1.Table.Columns["demo"].Ordinal]);                                 //callaza_a_alMenu(9 or 19...)

                // The relation name is built from the two table names, here level1_level2; the
                // schema must define relations with exactly these names for children to be found.
                DataRow[] callaza_l_drChildCollection = callaza_dt1.GetChildRows(callaza_l_sWorksheetName1 + "_" + callaza_l_sWorksheetName2);
                // No children means a plain clickable entry (STRING); children make it a submenu
                // (POPUP) that deeper records can be added to.
                if (callaza_l_drChildCollection.Length == 0)
                {
                    // Scans the whole list in steps of ten, but only the record just added at this
                    // level can still hold "par": every earlier record of the same level was
                    // resolved right after it was written. At level 1 the list holds just this one
                    // record.
                    for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += 10)
                    {
                        // Uses the non-short-circuit &, so both comparisons run for every record;
                        // the outcome is the same as with &&.
                        if ((callaza_a_alMenu[callaza_l_i].ToString() == callaza_l_iLevel.ToString()) & (callaza_a_alMenu[callaza_l_i + 1].ToString() == "par"))
                        {
                            // The type drives BoMenuType in the create methods: STRING items
                            // cannot hold submenus.
                            callaza_a_alMenu[callaza_l_i + 1] = "STRING";
                        }
                    }
                }
                else
                {
                    for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += 10)
                    {
                        if ((callaza_a_alMenu[callaza_l_i].ToString() == callaza_l_iLevel.ToString()) & (callaza_a_alMenu[callaza_l_i + 1].ToString() == "par"))
                        {
                            // A POPUP here means at least one child row follows directly after
                            // this record in the list.
                            callaza_a_alMenu[callaza_l_i + 1] = "POPUP";
                        }
                    }
                }

                // Children are written one level deeper; the matching decrement after the loop
                // brings the counter back before control returns to this row's level.
                callaza_l_iLevel++;
                // Each child's record is appended right after its parent's subtree so far, which
                // gives the create methods their rule: a level-n record is added under the most
                // recent level-(n-1) item they handled.
                foreach (DataRow callaza_dt2 in callaza_l_drChildCollection)
                {
                    // Same ten-slot layout as the level-1 record, so consumers never need to know
                    // a record's depth before reading its slots.
                    callaza_a_alMenu.Add(callaza_l_iLevel.ToString());                                                              //callaza_a_alMenu(0 or 10...)
                    callaza_a_alMenu.Add("par");

                    callaza_l_sMenuItem = callaza_dt2.ItemArray[callaza_dt2.Table.Columns["item"].Ordinal].ToString();
                    // Level-2 UIDs are also candidates for the main menu when the level1 row
                    // itself is a system menu.
                    callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") && callaza_l_sMenuItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                           ? callaza_l_sMenuItem : callaza_a_sMainMenu;
                    callaza_a_alMenu.Add(callaza_l_sMenuItem);                                                                      //callaza_a_alMenu(2 or 12...)

                    callaza_a_alMenu.Add(callaza_dt2.ItemArray[callaza_dt2.Table.Columns["txt"].Ordinal]);                              //callaza_a_alMenu(3 or 13...)
                    callaza_a_alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_dt2.ItemArray[callaza_dt2.Table.Columns["info"].Ordinal].ToString()));//callaza_a_alMenu(4 or 14...)

                    callaza_a_alMenu.Add(callaza_dt2.ItemArray[callaza_dt2.Table.Columns["img"].Ordinal]);                              //callaza_a_alMenu(5 or 15...)
                    callaza_a_alMenu.Add(callaza_dt2.ItemArray[callaza_dt2.Table.Columns["beforeitem"].Ordinal]);                       //callaza_a_alMenu(6 or 16...)

                    callaza_a_alMenu.Add(callaza_dt2.ItemArray[callaza_dt2.Table.Columns["modul"].Ordinal]);                            //callaza_a_alMenu(7 or 17...)
                    callaza_a_alMenu.Add(callaza_dt2.ItemArray[callaza_dt2.Table.Columns["submodul"].Ordinal]);                         //callaza_a_alMenu(8 or 18...)
                    callaza_a_alMenu.Add(callaza_dt2.ItemArray[callaza_dt2.Table.Columns["demo"].Ordinal]);                             //callaza_a_alMenu(9 or 19...)

                    // Level2-to-level3 relation, named by the same rule as the first one.
                    DataRow[] callaza_l_drChildCollection1 = callaza_dt2.GetChildRows(callaza_l_sWorksheetName2 + "_" + callaza_l_sWorksheetName3);
                    if (callaza_l_drChildCollection1.Length == 0)
                    {
                        // Example: after a level-1 POPUP at 0, a level-2 STRING at 10 and a
                        // level-2 row just written at 20 with "par", the scan at level 2 checks 0
                        // (level 1, skipped), 10 (already STRING, skipped) and 20, which is the
                        // only record changed.
                        for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += 10)
                        {
                            if ((callaza_a_alMenu[callaza_l_i].ToString() == callaza_l_iLevel.ToString()) & (callaza_a_alMenu[callaza_l_i + 1].ToString() == "par"))
                            {
                                callaza_a_alMenu[callaza_l_i + 1] = "STRING";
                            }
                        }
                    }
                    else
                    {
                        for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += 10)
                        {
                            if ((callaza_a_alMenu[callaza_l_i].ToString() == callaza_l_iLevel.ToString()) & (callaza_a_alMenu[callaza_l_i + 1].ToString() == "par"))
                            {
                                callaza_a_alMenu[callaza_l_i + 1] = "POPUP";
                            }
                        }
                    }

                    // Level-3 rows follow; the same resolve-then-descend pattern repeats through
                    // level 5.
                    callaza_l_iLevel++;
                    foreach (DataRow callaza_dt3 in callaza_l_drChildCollection1)
                    {
                        // Written with the counter value 3 while inside this loop; the counter
                        // only changes again when a deeper loop starts.
                        callaza_a_alMenu.Add(callaza_l_iLevel.ToString());                                                          //callaza_a_alMenu(0 or 10...)
                        callaza_a_alMenu.Add("par");

                        callaza_l_sMenuItem = callaza_dt3.ItemArray[callaza_dt3.Table.Columns["item"].Ordinal].ToString();
                        // The main-menu search keeps going through every depth, so an add-on item
                        // found only at level 3 can still become the key.
                        callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") && callaza_l_sMenuItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                               ? callaza_l_sMenuItem : callaza_a_sMainMenu;
                        callaza_a_alMenu.Add(callaza_l_sMenuItem);                                                                  //callaza_a_alMenu(2 or 12...)

                        callaza_a_alMenu.Add(callaza_dt3.ItemArray[callaza_dt3.Table.Columns["txt"].Ordinal]);                          //callaza_a_alMenu(3 or 13...)
                        callaza_a_alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_dt3.ItemArray[callaza_dt3.Table.Columns["info"].Ordinal].ToString()));//callaza_a_alMenu(4 or 14...)

                        callaza_a_alMenu.Add(callaza_dt3.ItemArray[callaza_dt3.Table.Columns["img"].Ordinal]);                          //callaza_a_alMenu(5 or 15...)
                        callaza_a_alMenu.Add(callaza_dt3.ItemArray[callaza_dt3.Table.Columns["beforeitem"].Ordinal]);                   //callaza_a_alMenu(6 or 16...)

                        callaza_a_alMenu.Add(callaza_dt3.ItemArray[callaza_dt3.Table.Columns["modul"].Ordinal]);                        //callaza_a_alMenu(7 or 17...)
                        callaza_a_alMenu.Add(callaza_dt3.ItemArray[callaza_dt3.Table.Columns["submodul"].Ordinal]);                     //callaza_a_alMenu(8 or 18...)
                        callaza_a_alMenu.Add(callaza_dt3.ItemArray[callaza_dt3.Table.Columns["demo"].Ordinal]);                         //callaza_a_alMenu(9 or 19...)

                        // Level3-to-level4 relation; same naming rule as above.
                        DataRow[] callaza_l_drChildCollection2 = callaza_dt3.GetChildRows(callaza_l_sWorksheetName3 + "_" + callaza_l_sWorksheetName4);
                        if (callaza_l_drChildCollection2.Length == 0)
                        {
                            for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += 10)
                            {
                                if ((callaza_a_alMenu[callaza_l_i].ToString() == callaza_l_iLevel.ToString()) & (callaza_a_alMenu[callaza_l_i + 1].ToString() == "par"))
                                {
                                    callaza_a_alMenu[callaza_l_i + 1] = "STRING";
                                }
                            }
                        }
                        else
                        {
                            for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += 10)
                            {
                                if ((callaza_a_alMenu[callaza_l_i].ToString() == callaza_l_iLevel.ToString()) & (callaza_a_alMenu[callaza_l_i + 1].ToString() == "par"))
                                {
                                    callaza_a_alMenu[callaza_l_i + 1] = "POPUP";
                                }
                            }
                        }

                        // Raised to 4 before the level-4 loop and lowered again after it.
                        callaza_l_iLevel++;
                        foreach (DataRow callaza_dt4 in callaza_l_drChildCollection2)
                        {
                            // Level-4 record; its parent is the level-3 record written just before
                            // its subtree.
                            callaza_a_alMenu.Add(callaza_l_iLevel.ToString());                                                      //callaza_a_alMenu(0 or 10...)
                            callaza_a_alMenu.Add("par");

                            callaza_l_sMenuItem = callaza_dt4.ItemArray[callaza_dt4.Table.Columns["item"].Ordinal].ToString();
                            callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") && callaza_l_sMenuItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                                   ? callaza_l_sMenuItem : callaza_a_sMainMenu;
                            callaza_a_alMenu.Add(callaza_l_sMenuItem);                                                              //callaza_a_alMenu(2 or 12...)

                            callaza_a_alMenu.Add(callaza_dt4.ItemArray[callaza_dt4.Table.Columns["txt"].Ordinal]);                      //callaza_a_alMenu(3 or 13...)
                            callaza_a_alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_dt4.ItemArray[callaza_dt4.Table.Columns["info"].Ordinal].ToString()));//callaza_a_alMenu(4 or 14...)

                            callaza_a_alMenu.Add(callaza_dt4.ItemArray[callaza_dt4.Table.Columns["img"].Ordinal]);                      //callaza_a_alMenu(5 or 15...)
                            callaza_a_alMenu.Add(callaza_dt4.ItemArray[callaza_dt4.Table.Columns["beforeitem"].Ordinal]);               //callaza_a_alMenu(6 or 16...)

                            callaza_a_alMenu.Add(callaza_dt4.ItemArray[callaza_dt4.Table.Columns["modul"].Ordinal]);                    //callaza_a_alMenu(7 or 17...)
                            callaza_a_alMenu.Add(callaza_dt4.ItemArray[callaza_dt4.Table.Columns["submodul"].Ordinal]);                 //callaza_a_alMenu(8 or 18...)
                            callaza_a_alMenu.Add(callaza_dt4.ItemArray[callaza_dt4.Table.Columns["demo"].Ordinal]);                     //callaza_a_alMenu(9 or 19...)

                            // Level4-to-level5 relation.
                            DataRow[] callaza_l_drChildCollection3 = callaza_dt4.GetChildRows(callaza_l_sWorksheetName4 + "_" + callaza_l_sWorksheetName5);
                            if (callaza_l_drChildCollection3.Length == 0)
                            {
                                for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += 10)
                                {
                                    if ((callaza_a_alMenu[callaza_l_i].ToString() == callaza_l_iLevel.ToString()) & (callaza_a_alMenu[callaza_l_i + 1].ToString() == "par"))
                                    {
                                        callaza_a_alMenu[callaza_l_i + 1] = "STRING";
                                    }
                                }
                            }
                            else
                            {
                                for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += 10)
                                {
                                    if ((callaza_a_alMenu[callaza_l_i].ToString() == callaza_l_iLevel.ToString()) & (callaza_a_alMenu[callaza_l_i + 1].ToString() == "par"))
                                    {
                                        callaza_a_alMenu[callaza_l_i + 1] = "POPUP";
                                    }
                                }
                            }

                            // Raised to 5 for the level-5 rows.
                            callaza_l_iLevel++;
                            foreach (DataRow callaza_dt5 in callaza_l_drChildCollection3)
                            {
                                // Level-5 record; the type decision below is the last one made
                                // from child rows.
                                callaza_a_alMenu.Add(callaza_l_iLevel.ToString());                                                  //callaza_a_alMenu(0 or 10...)
                                callaza_a_alMenu.Add("par");

                                callaza_l_sMenuItem = callaza_dt5.ItemArray[callaza_dt5.Table.Columns["item"].Ordinal].ToString();
                                callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") && callaza_l_sMenuItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                                       ? callaza_l_sMenuItem : callaza_a_sMainMenu;
                                callaza_a_alMenu.Add(callaza_l_sMenuItem);                                                          //callaza_a_alMenu(2 or 12...)

                                callaza_a_alMenu.Add(callaza_dt5.ItemArray[callaza_dt5.Table.Columns["txt"].Ordinal]);                  //callaza_a_alMenu(3 or 13...)
                                callaza_a_alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_dt5.ItemArray[callaza_dt5.Table.Columns["info"].Ordinal].ToString()));//callaza_a_alMenu(4 or 14...)

                                callaza_a_alMenu.Add(callaza_dt5.ItemArray[callaza_dt5.Table.Columns["img"].Ordinal]);                  //callaza_a_alMenu(5 or 15...)
                                callaza_a_alMenu.Add(callaza_dt5.ItemArray[callaza_dt5.Table.Columns["beforeitem"].Ordinal]);           //callaza_a_alMenu(6 or 16...)

                                callaza_a_alMenu.Add(callaza_dt5.ItemArray[callaza_dt5.Table.Columns["modul"].Ordinal]);                //callaza_a_alMenu(7 or 17...)
                                callaza_a_alMenu.Add(callaza_dt5.ItemArray[callaza_dt5.Table.Columns["submodul"].Ordinal]);             //callaza_a_alMenu(8 or 18...)
                                callaza_a_alMenu.Add(callaza_dt5.ItemArray[callaza_dt5.Table.Columns["demo"].Ordinal]);                 //callaza_a_alMenu(9 or 19...)

                                // Level5-to-level6 relation; the deepest relation followed.
                                DataRow[] callaza_l_drChildCollection4 = callaza_dt5.GetChildRows(callaza_l_sWorksheetName5 + "_" + callaza_l_sWorksheetName6);
                                if (callaza_l_drChildCollection4.Length == 0)
                                {
                                    for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += 10)
                                    {
                                        if ((callaza_a_alMenu[callaza_l_i].ToString() == callaza_l_iLevel.ToString()) & (callaza_a_alMenu[callaza_l_i + 1].ToString() == "par"))
                                        {
                                            callaza_a_alMenu[callaza_l_i + 1] = "STRING";
                                        }
                                    }
                                }
                                else
                                {
                                    for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += 10)
                                    {
                                        if ((callaza_a_alMenu[callaza_l_i].ToString() == callaza_l_iLevel.ToString()) & (callaza_a_alMenu[callaza_l_i + 1].ToString() == "par"))
                                        {
                                            callaza_a_alMenu[callaza_l_i + 1] = "POPUP";
                                        }
                                    }
                                }

                                callaza_l_iLevel++;
                                // Level 6 is the deepest table read. Its rows are given STRING
                                // directly, because no level7 relation is followed and nothing
                                // below them is ever read.
                                foreach (DataRow callaza_dt6 in callaza_l_drChildCollection4)
                                {
                                    callaza_a_alMenu.Add(callaza_l_iLevel.ToString());                                              //callaza_a_alMenu(0 or 10...)
                                    callaza_a_alMenu.Add("STRING");         //callaza_a_alMenu(1 or 11...)

                                    callaza_l_sMenuItem = callaza_dt6.ItemArray[callaza_dt6.Table.Columns["item"].Ordinal].ToString();
                                    callaza_a_sMainMenu = ((callaza_a_sMainMenu == "") && callaza_l_sMenuItem.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                                           ? callaza_l_sMenuItem : callaza_a_sMainMenu;
                                    callaza_a_alMenu.Add(callaza_l_sMenuItem);                                                      //callaza_a_alMenu(2 or 12...)

                                    callaza_a_alMenu.Add(callaza_dt6.ItemArray[callaza_dt6.Table.Columns["txt"].Ordinal]);              //callaza_a_alMenu(3 or 13...)
                                    callaza_a_alMenu.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_dt6.ItemArray[callaza_dt6.Table.Columns["info"].Ordinal].ToString()));//callaza_a_alMenu(4 or 14...)

                                    callaza_a_alMenu.Add(callaza_dt6.ItemArray[callaza_dt6.Table.Columns["img"].Ordinal]);              //callaza_a_alMenu(5 or 15...)
                                    callaza_a_alMenu.Add(callaza_dt6.ItemArray[callaza_dt6.Table.Columns["beforeitem"].Ordinal]);       //callaza_a_alMenu(6 or 16...)

                                    callaza_a_alMenu.Add(callaza_dt6.ItemArray[callaza_dt6.Table.Columns["modul"].Ordinal]);            //callaza_a_alMenu(7 or 17...)
                                    callaza_a_alMenu.Add(callaza_dt6.ItemArray[callaza_dt6.Table.Columns["submodul"].Ordinal]);         //callaza_a_alMenu(8 or 18...)
                                    callaza_a_alMenu.Add(callaza_dt6.ItemArray[callaza_dt6.Table.Columns["demo"].Ordinal]);             //callaza_a_alMenu(9 or 19...)
                                }
                                // Restores level 5 after the level-6 children; each decrement
                                // below undoes one increment on the way back up.
                                callaza_l_iLevel--;
                            }
                            callaza_l_iLevel--;
                        }
                        callaza_l_iLevel--;
                    }
                    callaza_l_iLevel--;
                }
                // Brings the counter back to its starting value; it is not read afterwards.
                callaza_l_iLevel--;
            }
            catch (Exception callaza_a_exc)
            { 
                // Rethrown as the same object; CALLAZA_m_GetMenusDescription catches and rethrows
                // it again.
                throw callaza_a_exc; 
            }
            // Holds at least the record of the level1 row itself, so CALLAZA_m_GetMenuStructure
            // can read index 0 without checking for an empty list.
            return callaza_a_alMenu;
        }

        /// <summary>
        /// Casts the first character's code to the enum, so a member matches a row only if its
        /// underlying value equals that character's code; any characters after the first are
        /// ignored. An empty string throws IndexOutOfRangeException, which ends the whole load, so
        /// every row needs a non-empty info cell.
        /// </summary>
        private CALLAZA_e_MenuInfo CALLAZA_m_ConvertStringToMenuInfo(string callaza_a_sString)
        {
            return (CALLAZA_e_MenuInfo)callaza_a_sString.ToCharArray()[0];
        }
        #endregion


        #region menu methods ****************************************************
        /// <summary>
        /// Returns true when the main menu of at least one table entry is found somewhere under the
        /// module menu. Any exception during the search is swallowed and the count reached so far
        /// decides the result; an empty table gives false.
        /// </summary>
        private bool CALLAZA_m_ExistMenus()
        {
            bool callaza_l_bMenuExists = false;
            int callaza_l_iMenuExists = 0;

            try
            {
                foreach (DictionaryEntry callaza_l_deMenu in callaza_i_htMenus)
                {
                    // Checked entry by entry, and the counter rather than the last result decides,
                    // so a later entry that is absent does not hide an earlier one that is
                    // present.
                    callaza_l_bMenuExists = CALLAZA_m_ExistSelectedChilds(callaza_i_sboModuleMenuItem, callaza_l_deMenu);
                    callaza_l_iMenuExists += ((callaza_l_bMenuExists) ? 1 : 0);
                }
            }
            catch { }

            // Example: three entries where only the second is found give a count of 1 and the
            // result true.
            callaza_l_bMenuExists = (callaza_l_iMenuExists > 0);

            return callaza_l_bMenuExists;
        }

        /// <summary>
        /// Answers from the flag alone and does not inspect the SAP menu, so it reports what this
        /// class last did rather than what the menu currently holds.
        /// </summary>
        private bool CALLAZA_m_ExistMenusExtended()
        {
            return CALLAZA_p_MenuUserExtended;
        }


        /// <summary>
        /// Searches depth-first below a parent for a child whose UID appears in the entry's record
        /// list and begins with the entry key. Listed POPUP children that do not begin with the key
        /// are searched only after all direct children were checked, so a match at a shallower
        /// level is found first.
        /// </summary>
        private bool CALLAZA_m_ExistSelectedChilds(MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu)
        {
            bool callaza_l_bMenuExists = false;

            string callaza_l_sMenuToDelete = callaza_a_deMenu.Key.ToString();
            ArrayList callaza_a_alMenuToDelete = (ArrayList)callaza_a_deMenu.Value;

            // The parent's UID is read but not compared with anything in this method.
            string callaza_l_suid = callaza_a_sboParentMenuItem.UID;
            ArrayList callaza_l_alMenuPopup = new ArrayList();
            // The entry value is the flat list of all record slots, so Contains compares a child
            // UID with every slot (text, image name and the rest), not only with item UIDs.
            foreach (MenuItem callaza_l_miChild in callaza_a_sboParentMenuItem.SubMenus)
            {
                string callaza_l_sUidChild = callaza_l_miChild.UID;
                if (callaza_a_alMenuToDelete.Contains(callaza_l_sUidChild))
                {
                    // IndexOf(key, 0) == 0 is a "begins with" test; a child whose UID equals the
                    // key matches too.
                    if (callaza_l_miChild.UID.IndexOf(callaza_l_sMenuToDelete, 0) == 0)
                    {
                        return true;
                    }
                    else if (callaza_l_miChild.Type == BoMenuType.mt_POPUP)
                    {
                        // Only listed POPUPs are descended into, so an add-on item placed under a
                        // system submenu is found only if that submenu's UID is also in the record
                        // list, which it is when the menu file describes that submenu as a parent
                        // row.
                        callaza_l_alMenuPopup.Add(callaza_l_miChild);
                    }
                }
            }

            // Each queued submenu is searched with the same entry, so the key and list stay fixed
            // through the whole recursion.
            foreach (MenuItem callaza_l_miChild in callaza_l_alMenuPopup)
            {
                if (CALLAZA_m_ExistSelectedChilds(callaza_l_miChild, callaza_a_deMenu))
                {
                    return true;
                }
            }

            // Still false at this point; the method returns true only from inside the loops.
            return callaza_l_bMenuExists;
        }

        /// <summary>
        /// Removes every entry's add-on menu tree, searching from the module menu. Exceptions are
        /// rethrown to the unload method, whose finally block unfreezes the menu.
        /// </summary>
        private void CALLAZA_m_DeleteMenus()
        {
            try
            {
                foreach (DictionaryEntry callaza_l_deMenu in callaza_i_htMenus)
                {
                    // The module menu item is the starting parent for each entry, so entries
                    // placed under system submenus are found through the recursion in
                    // CALLAZA_m_DeleteSelectedChilds.
                    CALLAZA_m_DeleteSelectedChilds(callaza_i_sboModuleMenuItem, callaza_l_deMenu);
                }
            }
            catch (Exception callaza_a_exc)
            {
                throw callaza_a_exc;
            }
        }

        /// <summary>
        /// Removes, under each entry's main menu, only the records whose info code is in the
        /// Extended group, then clears CALLAZA_p_MenuUserExtended. The flag is reset only when
        /// every entry was processed without an exception.
        /// </summary>
        private void CALLAZA_m_DeleteMenusExtended()
        {
            try
            {
                foreach (DictionaryEntry callaza_l_deMenu in callaza_i_htMenus)
                {
                    // The main menu is looked up directly under the module menu item, not searched
                    // for deeper down.
                    CALLAZA_m_DeleteSelectedMenu(callaza_i_sboModuleMenuItem, callaza_l_deMenu, callaza_i_alInfoExtended);
                }

                // Cleared after the removal so a later CALLAZA_m_LoadCallazaExtendedMenu can add
                // the items again.
                CALLAZA_p_MenuUserExtended = false;
            }
            catch (Exception callaza_a_exc)
            {
                throw callaza_a_exc;
            }
        }

        /// <summary>
        /// Removes an item and everything below it, deepest items first. Children are visited from
        /// the last index down, so removing one does not shift the indices still to be visited, and
        /// the item itself is removed from its parent after its children are gone.
        /// </summary>
        private void CALLAZA_m_DeleteMenuTree(MenuItem callaza_a_sboParentMenuItem, MenuItem callaza_a_sboMenuItem)
        {
            Menus callaza_l_miChildren = null;
            try
            {
                // Reading SubMenus may throw for an item without submenus; the exception is
                // swallowed, and a null collection sends control to the plain removal below.
                callaza_l_miChildren = callaza_a_sboMenuItem.SubMenus;
            }
            catch { }

            if (callaza_l_miChildren != null)
            {
                // Example: with three children at 0, 1 and 2 the loop visits 2, then 1, then 0;
                // after 2 is removed, indices 0 and 1 still point at the same items.
                for (int callaza_l_i = callaza_l_miChildren.Count - 1; callaza_l_i > -1; callaza_l_i--)
                {
                    MenuItem callaza_l_miChild = callaza_l_miChildren.Item(callaza_l_i);
                    // The current item becomes the parent for the recursive call, so each child is
                    // removed from the collection it belongs to.
                    CALLAZA_m_DeleteMenuTree(callaza_a_sboMenuItem, callaza_l_miChild);
                }

                // Both branches end with the same removal; they differ only in whether the
                // children were cleared first.
                callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);
            }
            else
            {
                callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);
            }
        }

        /// <summary>
        /// Deletes from one main menu the records whose info code is in the given group. It
        /// collects those records' UIDs, looks up the main menu by the entry key directly under the
        /// given parent, and walks its children from last to first. Listed children are removed,
        /// together with their subtree when they are POPUPs; unlisted ones are handed to
        /// CALLAZA_m_DeleteSelectedSubmenu, which looks one level further down.
        /// </summary>
        private void CALLAZA_m_DeleteSelectedMenu(MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu, ArrayList callaza_a_alInfo)
        {
            CALLAZA_e_MenuInfo callaza_l_eInfo;
            ArrayList callaza_a_alMenu = new ArrayList();
            ArrayList callaza_l_alUid = new ArrayList();

            string callaza_l_sMenuToDelete = callaza_a_deMenu.Key.ToString();
            // The stored list is used as it is; the new ArrayList created above is replaced at
            // once.
            callaza_a_alMenu = (ArrayList)callaza_a_deMenu.Value;

            // Slot 4 holds the info code and slot 2 the UID. The enum is boxed in the list, so
            // Contains compares enum values with the group members.
            for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += 10)
            {
                callaza_l_eInfo = (CALLAZA_e_MenuInfo)callaza_a_alMenu[callaza_l_i + 4];
                if (callaza_a_alInfo.Contains(callaza_l_eInfo))
                {
                    callaza_l_alUid.Add(callaza_a_alMenu[callaza_l_i + 2]);
                }
            }

            // With no matching record the main menu is not looked up at all, so an absent main
            // menu raises no error in that case.
            if (callaza_l_alUid.Count > 0)
            {
                // Requires the key to name a direct child of the given parent; SubMenus.Item does
                // not search deeper levels.
                MenuItem callaza_l_miChild = callaza_a_sboParentMenuItem.SubMenus.Item(callaza_l_sMenuToDelete);
                Menus callaza_l_miChildren = callaza_l_miChild.SubMenus;
                if (callaza_l_miChildren != null)
                {
                    // Walked from the last index down so removals do not shift the children still
                    // to be visited.
                    for (int callaza_l_i = callaza_l_miChildren.Count - 1; callaza_l_i > -1; callaza_l_i--)
                    {
                        MenuItem callaza_l_miSubChild = callaza_l_miChildren.Item(callaza_l_i);
                        if (callaza_l_alUid.Contains(callaza_l_miSubChild.UID))
                        {
                            if (callaza_l_miSubChild.Type == BoMenuType.mt_POPUP)
                            {
                                // A listed POPUP goes through CALLAZA_m_DeleteMenuTree so its
                                // children are removed before it is.
                                CALLAZA_m_DeleteMenuTree(callaza_l_miChild, callaza_l_miSubChild);
                            }
                            else
                            {
                                // Plain items are removed by UID through RemoveEx.
                                callaza_l_miChild.SubMenus.RemoveEx(callaza_l_miSubChild.UID);
                            }
                        }
                        else
                        {
                            // An unlisted child is kept, but its own listed children are still
                            // removed.
                            CALLAZA_m_DeleteSelectedSubmenu(callaza_l_miChild, callaza_l_miSubChild, callaza_l_alUid);
                        }
                    }
                }
                else
                {
                    // Reached when the main menu exposes no submenu collection; the main menu
                    // itself is removed only if its own UID is in the selected set.
                    if (callaza_l_alUid.Contains(callaza_l_miChild.UID))
                    {
                        callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_l_miChild);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the selected direct children of one item, last index first, with their subtrees
        /// when they are POPUPs. When the item has no submenu collection, the item itself is
        /// removed from its parent if it is selected. Unselected children are not searched further,
        /// so from CALLAZA_m_DeleteSelectedMenu the removal reaches the grandchildren of the main
        /// menu and no deeper.
        /// </summary>
        private void CALLAZA_m_DeleteSelectedSubmenu(MenuItem callaza_a_sboParentMenuItem, MenuItem callaza_a_sboMenuItem, ArrayList callaza_a_alMenuSelected)
        {
            Menus callaza_l_miChildren = callaza_a_sboMenuItem.SubMenus;
            if (callaza_l_miChildren != null)
            {
                for (int callaza_l_i = callaza_l_miChildren.Count - 1; callaza_l_i > -1; callaza_l_i--)
                {
                    MenuItem callaza_l_miChild = callaza_l_miChildren.Item(callaza_l_i);
                    // Matched by UID against the selected list built from the group filter, so
                    // other records in the same subtree are left in place.
                    if (callaza_a_alMenuSelected.Contains(callaza_l_miChild.UID))
                    {
                        if (callaza_l_miChild.Type == BoMenuType.mt_POPUP)
                        {
                            CALLAZA_m_DeleteMenuTree(callaza_a_sboMenuItem, callaza_l_miChild);
                        }
                        else
                        {
                            // RemoveEx removes by UID, which needs no MenuItem reference to the
                            // child.
                            callaza_a_sboMenuItem.SubMenus.RemoveEx(callaza_l_miChild.UID);
                        }
                    }
                }
            }
            else
            {
                // A childless item is itself the candidate; removing it needs the parent passed in
                // by the caller.
                if (callaza_a_alMenuSelected.Contains(callaza_a_sboMenuItem.UID))
                {

                    callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);
                }
            }
        }

        /// <summary>
        /// Removal used on unload. Among a parent's children that are listed in the entry's
        /// records, those whose UID begins with the entry key are removed with their whole subtree.
        /// Listed POPUPs that do not begin with it are searched in turn after the loop over the
        /// current level ends.
        /// </summary>
        private void CALLAZA_m_DeleteSelectedChilds(MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu)
        {
            string callaza_l_suid1 = callaza_a_deMenu.Key.ToString();
            // The same flat list as elsewhere, so Contains below compares the child UID with every
            // slot of every record.
            ArrayList callaza_l_alUid = (ArrayList)callaza_a_deMenu.Value;

            ArrayList callaza_l_alLevel = new ArrayList();

            // The parent's UID is read but not used in this method.
            string callaza_l_suid = callaza_a_sboParentMenuItem.UID;
            // The Count check only skips the loop for an item without children; the recursion
            // below then runs over an empty list.
            if (callaza_a_sboParentMenuItem.SubMenus.Count > 0)
            {
                foreach (MenuItem callaza_l_miChild in callaza_a_sboParentMenuItem.SubMenus)
                {
                    string callaza_l_sUidChild = callaza_l_miChild.UID;
                    if (callaza_l_alUid.Contains(callaza_l_sUidChild))
                    {
                        if (callaza_l_miChild.UID.IndexOf(callaza_l_suid1, 0) == 0)
                        {
                            // Starting from the add-on's own top item removes everything below it
                            // in one step, including items of every info group.
                            CALLAZA_m_DeleteMenuTree(callaza_a_sboParentMenuItem, callaza_l_miChild);
                        }
                        else if (callaza_l_miChild.Type == BoMenuType.mt_POPUP)
                        {
                            // Queued rather than searched right away, so every direct child is
                            // checked before any deeper level.
                            callaza_l_alLevel.Add(callaza_l_miChild);
                        }
                    }
                }
            }

            foreach (MenuItem callaza_l_miChild in callaza_l_alLevel)
            {
                // Recurses with the same entry; the search ends in a branch when no listed POPUP
                // is left below it.
                CALLAZA_m_DeleteSelectedChilds(callaza_l_miChild, callaza_a_deMenu);
            }
        }


        /// <summary>
        /// Adds menu items for every table entry. When the add-on is active, it walks each record
        /// list in order and handles only Normal-group records that pass
        /// CALLAZA_m_IsPermittedMenuItem. Such a record is created when its UID begins with the
        /// add-on's prefix and code or is not yet present; otherwise the existing item is fetched
        /// so deeper records can hang under it. When the add-on is not active, only entries with at
        /// least one Upgrade-group record are built, and ancestors of Upgrade records are created
        /// on demand through the key tables from CALLAZA_m_GetMenuStructure.
        /// </summary>
        private void CALLAZA_m_CreateMenus()
        {
            try
            {
                // One holder per depth: a record of level n is added under the level-(n-1) holder,
                // the last item created or fetched at that depth. The holders are declared outside
                // the entry loop, so they keep their items from the previous entry until
                // overwritten.
                MenuItem callaza_l_miUpLevel_01 = null;
                MenuItem callaza_l_miUpLevel_02 = null;
                MenuItem callaza_l_miUpLevel_03 = null;
                MenuItem callaza_l_miUpLevel_04 = null;
                MenuItem callaza_l_miUpLevel_05 = null;
                MenuItem callaza_l_miUpLevel_06 = null;
                ArrayList callaza_a_alMenu = new ArrayList();
                // Insert position passed to SubMenus.Add; it is recomputed for every record before
                // use.
                int callaza_l_iPosition = 0;
                string callaza_l_sMenuTxt;
                // Reassigned for every Normal-group record before the level switch reads it.
                bool callaza_l_bPermitted = true;
                CALLAZA_e_MenuInfo callaza_l_MenuInfo;

                // Hashtable order, not file order, decides which entry is built first; items
                // anchored to a before-item UID are placed relative to that item whatever the
                // entry order.
                foreach (DictionaryEntry callaza_l_deMenu in callaza_i_htMenus)
                {
                    callaza_a_alMenu = (ArrayList)callaza_l_deMenu.Value;
                    // Chosen once per entry: the full Normal build for an active add-on, otherwise
                    // the reduced Upgrade build.
                    if (CALLAZA_p_AddOn.CALLAZA_p_AddOnActive)
                    {
                        for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += 10)
                        {
                            callaza_l_MenuInfo = (CALLAZA_e_MenuInfo)callaza_a_alMenu[callaza_l_i + 4];
                            // Records of other groups are skipped here and do not update any
                            // holder.
                            if (callaza_i_alInfoNormal.Contains(callaza_l_MenuInfo))
                            {
                                // Called only for Normal-group records. The result gates every
                                // case below, and a refused record leaves its level's holder at
                                // its previous value.
                                callaza_l_bPermitted = CALLAZA_m_IsPermittedMenuItem(ref callaza_a_alMenu, callaza_l_i);
                                switch (callaza_a_alMenu[callaza_l_i].ToString())
                                {
                                    // Level-1 records are added directly under the module menu
                                    // item.
                                    case "1":
                                        if (callaza_l_bPermitted)
                                        {
                                            // Items of the add-on are always added; other UIDs are
                                            // added only if absent, so a record naming an existing
                                            // system menu just makes that menu the level-1 holder.
                                            if (callaza_a_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)
                                                || !(callaza_i_sboModuleMenuItem.SubMenus.Exists(callaza_a_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                // An empty before-item, DBNull included, appends at
                                                // the end. Otherwise the item goes one past the
                                                // named sibling, or at the end if that sibling is
                                                // not found. Example: siblings A, B, C and
                                                // before-item B give position 2.
                                                if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_i_sboModuleMenuItem.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_i_sboModuleMenuItem.SubMenus.Count : callaza_l_iPosition);
                                                }

                                                // The text comes from slot 3, with " (demo)"
                                                // appended for demo records while demo mode is on.
                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                                // The type resolved in CALLAZA_m_GetMenuDescription
                                                // picks POPUP or STRING; only a POPUP can receive
                                                // the deeper records that follow.
                                                if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                    callaza_l_miUpLevel_01 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                else
                                                    callaza_l_miUpLevel_01 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                // The image is set after Add because it needs the
                                                // created item.
                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_01, callaza_a_alMenu, callaza_l_i);
                                            }
                                            else
                                            {
                                                // Fetches the existing system item by UID so the
                                                // next level can be added beneath it.
                                                callaza_l_miUpLevel_01 = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                        break;

                                    // Same steps as level 1, one depth lower: the level-1 holder
                                    // is the parent and the result becomes the level-2 holder.
                                    case "2":
                                        if (callaza_l_bPermitted)
                                        {
                                            // The existence check looks only among the level-1
                                            // holder's own children.
                                            if (callaza_a_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)
                                                || !(callaza_l_miUpLevel_01.SubMenus.Exists(callaza_a_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_miUpLevel_01.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    // Positions are looked up among the level-1 holder's
                                                    // children, so a before-item must be a sibling at
                                                    // the same depth.
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_01, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_01.SubMenus.Count : callaza_l_iPosition);
                                                }

                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                    callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                else
                                                    callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_02, callaza_a_alMenu, callaza_l_i);
                                            }
                                            else
                                            {
                                                callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                        break;

                                    // Level 3 under the level-2 holder; the result becomes the
                                    // level-3 holder.
                                    case "3":
                                        if (callaza_l_bPermitted)
                                        {
                                            if (callaza_a_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)
                                                || !(callaza_l_miUpLevel_02.SubMenus.Exists(callaza_a_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_miUpLevel_02.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    // Before-item lookup among the level-2 holder's
                                                    // children.
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_02, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_02.SubMenus.Count : callaza_l_iPosition);
                                                }

                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                    callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                else
                                                    callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_03, callaza_a_alMenu, callaza_l_i);
                                            }
                                            else
                                            {
                                                callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                        break;

                                    // Level 4 under the level-3 holder.
                                    case "4":
                                        if (callaza_l_bPermitted)
                                        {
                                            if (callaza_a_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)
                                                || !(callaza_l_miUpLevel_03.SubMenus.Exists(callaza_a_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_miUpLevel_03.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    // Before-item lookup among the level-3 holder's
                                                    // children.
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_03, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_03.SubMenus.Count : callaza_l_iPosition);
                                                }

                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                    callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                else
                                                    callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_04, callaza_a_alMenu, callaza_l_i);
                                            }
                                            else
                                            {
                                                callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                        break;

                                    // Level 5 under the level-4 holder.
                                    case "5":
                                        if (callaza_l_bPermitted)
                                        {
                                            if (callaza_a_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)
                                                || !(callaza_l_miUpLevel_04.SubMenus.Exists(callaza_a_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_miUpLevel_04.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    // Before-item lookup among the level-4 holder's
                                                    // children.
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_04, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_04.SubMenus.Count : callaza_l_iPosition);
                                                }

                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                    callaza_l_miUpLevel_05 = callaza_l_miUpLevel_04.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                else
                                                    callaza_l_miUpLevel_05 = callaza_l_miUpLevel_04.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_05, callaza_a_alMenu, callaza_l_i);
                                            }
                                            else
                                            {
                                                callaza_l_miUpLevel_05 = callaza_l_miUpLevel_04.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                        break;

                                    // Level 6 has neither a prefix nor an existence check: every
                                    // permitted Normal level-6 record is added under the level-5
                                    // holder.
                                    case "6":
                                        if (callaza_l_bPermitted)
                                        {
                                            if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                            {
                                                callaza_l_iPosition = callaza_l_miUpLevel_05.SubMenus.Count;
                                            }
                                            else
                                            {
                                                callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_05, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_05.SubMenus.Count : callaza_l_iPosition);
                                            }

                                            callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                            if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                            {
                                                callaza_l_miUpLevel_06 = callaza_l_miUpLevel_05.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                            }
                                            else
                                            {
                                                callaza_l_miUpLevel_06 = callaza_l_miUpLevel_05.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);
                                            }

                                            // The level-6 holder is set but never read as a
                                            // parent, since no deeper level exists.
                                            CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_06, callaza_a_alMenu, callaza_l_i);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    else // the add-on is not funcional
                    {
                        // Width of each numeric part of the structure keys; the Substring calls
                        // below cut keys with this same width.
                        int callaza_l_iLevelLenghtBaseOne = 3;
                        Hashtable callaza_a_htMainMenuStructure = new Hashtable();
                        Hashtable callaza_a_htMainMenuItems = new Hashtable();
                        // Builds both key tables for this entry and returns whether any record is
                        // in the Upgrade group; an entry without one adds nothing while the add-on
                        // is inactive.
                        if (CALLAZA_m_GetMenuStructure(ref callaza_a_htMainMenuStructure, ref callaza_a_htMainMenuItems, callaza_a_alMenu, 10, callaza_l_iLevelLenghtBaseOne, callaza_i_alInfoUpgrade))
                        {
                            string callaza_l_sKeyPOS;
                            // Record indexes of ancestor records found through the key tables,
                            // kept in variables because a deeper record may need several of them.
                            int callaza_l_iPopUpPositionUpLevel_01 = 0;
                            int callaza_l_iPopUpPositionUpLevel_02 = 0;
                            int callaza_l_iPopUpPositionUpLevel_03 = 0;
                            int callaza_l_iPopUpPositionUpLevel_04 = 0;

                            for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += 10)
                            {
                                // Read for every record; the level-1 case below does not use it.
                                callaza_l_MenuInfo = (CALLAZA_e_MenuInfo)callaza_a_alMenu[callaza_l_i + 4];
                                switch (callaza_a_alMenu[callaza_l_i].ToString())
                                {
                                    // Level 1 is handled without a group check: when the entry
                                    // holds any Upgrade record, its top record is created (add-on
                                    // UID) or fetched (other UID).
                                    case "1":
                                        // No existence check here, unlike the active build: an
                                        // add-on top item is added whenever this branch runs.
                                        if (callaza_a_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                        {
                                            if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                            {
                                                callaza_l_iPosition = callaza_i_sboModuleMenuItem.SubMenus.Count;
                                            }
                                            else
                                            {
                                                callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_i_sboModuleMenuItem.SubMenus.Count : callaza_l_iPosition);
                                            }

                                            callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                            if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                callaza_l_miUpLevel_01 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                            else
                                                callaza_l_miUpLevel_01 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                            CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_01, callaza_a_alMenu, callaza_l_i);
                                        }
                                        else
                                        {
                                            callaza_l_miUpLevel_01 = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                        }
                                        break;

                                    case "2":
                                        // A level-2 record outside the Upgrade group clears the
                                        // holders from level 2 down; the null then tells deeper
                                        // Upgrade records that their ancestors still have to be
                                        // built.
                                        if (callaza_i_alInfoUpgrade.Contains(callaza_l_MenuInfo))
                                        {
                                            // An Upgrade record with an add-on UID is created; any
                                            // other UID is fetched as an existing item.
                                            if (callaza_a_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                            {
                                                if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_miUpLevel_01.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_01, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_01.SubMenus.Count : callaza_l_iPosition);
                                                }

                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                    callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                else
                                                    callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_02, callaza_a_alMenu, callaza_l_i);
                                            }
                                            else
                                            {
                                                callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                        else
                                        {
                                            // Every deeper holder is cleared too, so no record
                                            // below can attach to an item from an earlier branch.
                                            callaza_l_miUpLevel_02 = null;
                                            callaza_l_miUpLevel_03 = null;
                                            callaza_l_miUpLevel_04 = null;
                                            callaza_l_miUpLevel_05 = null;
                                            callaza_l_miUpLevel_06 = null;
                                        }
                                        break;

                                    case "3":
                                        // Level-3 Upgrade records; building their missing level-2
                                        // ancestor first is the extra step compared with level 2.
                                        if (callaza_i_alInfoUpgrade.Contains(callaza_l_MenuInfo))
                                        {
                                            if (callaza_a_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                            {
                                                // Reached when the level-2 ancestor has not been
                                                // built. The key of this record is cut to its last
                                                // part and rebuilt as a level-2 key, which the
                                                // structure table maps to a record index. Example,
                                                // writing p(n) for n padded to three characters:
                                                // records at levels 1, 2, 3, 2, 3 give the second
                                                // level-3 record the key p(2)+"3"+p(2), rebuilt as
                                                // p(2)+"2"+p(1), the key of the level-2 record at
                                                // index 30.
                                                if (callaza_l_miUpLevel_02 == null && callaza_a_htMainMenuItems.ContainsKey(callaza_l_i))
                                                {
                                                    callaza_l_sKeyPOS = callaza_a_htMainMenuItems[callaza_l_i].ToString();
                                                    // Substring(4, 3) skips the own-count part and the
                                                    // level digit and takes the last part;
                                                    // CALLAZA_m_DoplnNaPocetZnakov(1, 3) supplies the
                                                    // same padded 1 that ends every level-2 key.
                                                    callaza_l_sKeyPOS = callaza_l_sKeyPOS.Substring(callaza_l_iLevelLenghtBaseOne + 1, callaza_l_iLevelLenghtBaseOne) + "2" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iLevelLenghtBaseOne);
                                                    // The structure table stores the index as a boxed
                                                    // int; ToString and int.Parse turn it back into an
                                                    // int usable as a list index.
                                                    callaza_l_iPopUpPositionUpLevel_01 = int.Parse(callaza_a_htMainMenuStructure[callaza_l_sKeyPOS].ToString());
                                                    // This ancestor test uses the namespace prefix
                                                    // alone, while the record tests use prefix plus
                                                    // add-on code. A matching ancestor is created; any
                                                    // other is fetched from the level-1 holder.
                                                    if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                    {
                                                        if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 6].ToString() == "")
                                                        {
                                                            callaza_l_iPosition = callaza_l_miUpLevel_01.SubMenus.Count;
                                                        }
                                                        else
                                                        {
                                                            callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_01, callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 6].ToString());
                                                            callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_01.SubMenus.Count : callaza_l_iPosition);
                                                        }

                                                        callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 3].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 9].ToString());
                                                        if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 1].ToString() == "POPUP")
                                                            callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                        else
                                                            callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                        // The image is read from the ancestor's record, not
                                                        // from the current one.
                                                        CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_02, callaza_a_alMenu, callaza_l_iPopUpPositionUpLevel_01);
                                                    }
                                                    else
                                                    {
                                                        callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Item(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString());
                                                    }
                                                }

                                                // The record itself is then placed under the level-2
                                                // holder, whether that holder was just built or
                                                // already set by an earlier sibling.
                                                if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_miUpLevel_02.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_02, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_02.SubMenus.Count : callaza_l_iPosition);
                                                }

                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                    callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                else
                                                    callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_03, callaza_a_alMenu, callaza_l_i);
                                            }
                                            else
                                            {
                                                callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                        else
                                        {
                                            // Clears level 3 and below; the level-2 holder stays,
                                            // so a following level-3 Upgrade sibling still has a
                                            // parent.
                                            callaza_l_miUpLevel_03 = null;
                                            callaza_l_miUpLevel_04 = null;
                                            callaza_l_miUpLevel_05 = null;
                                            callaza_l_miUpLevel_06 = null;
                                        }
                                        break;

                                    case "4":
                                        // Level-4 Upgrade records may need up to two missing
                                        // ancestors built before them.
                                        if (callaza_i_alInfoUpgrade.Contains(callaza_l_MenuInfo))
                                        {
                                            if (callaza_a_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                            {
                                                // First step of the walk upward: the level-3
                                                // ancestor's index is found from this record's key.
                                                if (callaza_l_miUpLevel_03 == null && callaza_a_htMainMenuItems.ContainsKey(callaza_l_i))
                                                {
                                                    callaza_l_sKeyPOS = callaza_a_htMainMenuItems[callaza_l_i].ToString();
                                                    // Rebuilt as a level-3 key: last part of this key,
                                                    // digit "3", padded 1.
                                                    callaza_l_sKeyPOS = callaza_l_sKeyPOS.Substring(callaza_l_iLevelLenghtBaseOne + 1, callaza_l_iLevelLenghtBaseOne) + "3" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iLevelLenghtBaseOne);
                                                    callaza_l_iPopUpPositionUpLevel_02 = int.Parse(callaza_a_htMainMenuStructure[callaza_l_sKeyPOS].ToString());
                                                    // Second step, taken only when level 2 is missing
                                                    // too: the level-2 ancestor's index is found from
                                                    // the level-3 ancestor's key. If level 2 is already
                                                    // built, only the level-3 ancestor is created below.
                                                    if (callaza_l_miUpLevel_02 == null && callaza_a_htMainMenuItems.ContainsKey(callaza_l_iPopUpPositionUpLevel_02))
                                                    {
                                                        callaza_l_sKeyPOS = callaza_a_htMainMenuItems[callaza_l_iPopUpPositionUpLevel_02].ToString();
                                                        callaza_l_sKeyPOS = callaza_l_sKeyPOS.Substring(callaza_l_iLevelLenghtBaseOne + 1, callaza_l_iLevelLenghtBaseOne) + "2" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iLevelLenghtBaseOne);
                                                        callaza_l_iPopUpPositionUpLevel_01 = int.Parse(callaza_a_htMainMenuStructure[callaza_l_sKeyPOS].ToString());
                                                        // Same prefix-only test as in the level-3 case,
                                                        // applied to the level-2 ancestor.
                                                        if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                        {
                                                            if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 6].ToString() == "")
                                                            {
                                                                callaza_l_iPosition = callaza_l_miUpLevel_01.SubMenus.Count;
                                                            }
                                                            else
                                                            {
                                                                callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_01, callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 6].ToString());
                                                                callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_01.SubMenus.Count : callaza_l_iPosition);
                                                            }

                                                            callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 3].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 9].ToString());
                                                            if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 1].ToString() == "POPUP")
                                                                callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                            else
                                                                callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                            CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_02, callaza_a_alMenu, callaza_l_iPopUpPositionUpLevel_01);
                                                        }
                                                        else
                                                        {
                                                            callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Item(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString());
                                                        }
                                                    }

                                                    // Built after the level-2 step so it has a parent;
                                                    // this runs whenever the level-3 holder was null,
                                                    // even if level 2 already existed.
                                                    if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                    {
                                                        if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 6].ToString() == "")
                                                        {
                                                            callaza_l_iPosition = callaza_l_miUpLevel_02.SubMenus.Count;
                                                        }
                                                        else
                                                        {
                                                            callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_02, callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 6].ToString());
                                                            callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_02.SubMenus.Count : callaza_l_iPosition);
                                                        }

                                                        callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 2].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 3].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 9].ToString());
                                                        if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 1].ToString() == "POPUP")
                                                            callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                        else
                                                            callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                        // The level-3 holder now points at the ancestor, so
                                                        // later level-4 siblings skip this whole block.
                                                        CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_03, callaza_a_alMenu, callaza_l_iPopUpPositionUpLevel_02);
                                                    }
                                                    else
                                                    {
                                                        callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Item(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 2].ToString());
                                                    }
                                                }

                                                // The record itself goes under the level-3 holder.
                                                if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_miUpLevel_03.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_03, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_03.SubMenus.Count : callaza_l_iPosition);
                                                }

                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                    callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                else
                                                    callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_04, callaza_a_alMenu, callaza_l_i);
                                            }
                                            else
                                            {
                                                callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                        else
                                        {
                                            // Clears level 4 and below only.
                                            callaza_l_miUpLevel_04 = null;
                                            callaza_l_miUpLevel_05 = null;
                                            callaza_l_miUpLevel_06 = null;
                                        }
                                        break;

                                    case "5":
                                        // Level-5 Upgrade records may need up to three missing
                                        // ancestors.
                                        if (callaza_i_alInfoUpgrade.Contains(callaza_l_MenuInfo))
                                        {
                                            if (callaza_a_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                            {
                                                // The walk goes up one level at a time and stops at
                                                // the first holder that is already set.
                                                if (callaza_l_miUpLevel_04 == null && callaza_a_htMainMenuItems.ContainsKey(callaza_l_i))
                                                {
                                                    callaza_l_sKeyPOS = callaza_a_htMainMenuItems[callaza_l_i].ToString();
                                                    // Rebuilt as a level-4 key from this record's key.
                                                    callaza_l_sKeyPOS = callaza_l_sKeyPOS.Substring(callaza_l_iLevelLenghtBaseOne + 1, callaza_l_iLevelLenghtBaseOne) + "4" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iLevelLenghtBaseOne);
                                                    callaza_l_iPopUpPositionUpLevel_03 = int.Parse(callaza_a_htMainMenuStructure[callaza_l_sKeyPOS].ToString());

                                                    // Level-3 ancestor index, looked up only when the
                                                    // level-3 holder is also null.
                                                    if (callaza_l_miUpLevel_03 == null && callaza_a_htMainMenuItems.ContainsKey(callaza_l_iPopUpPositionUpLevel_03))
                                                    {
                                                        callaza_l_sKeyPOS = callaza_a_htMainMenuItems[callaza_l_iPopUpPositionUpLevel_03].ToString();
                                                        callaza_l_sKeyPOS = callaza_l_sKeyPOS.Substring(callaza_l_iLevelLenghtBaseOne + 1, callaza_l_iLevelLenghtBaseOne) + "3" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iLevelLenghtBaseOne);
                                                        callaza_l_iPopUpPositionUpLevel_02 = int.Parse(callaza_a_htMainMenuStructure[callaza_l_sKeyPOS].ToString());

                                                        // Level-2 ancestor index, looked up only when the
                                                        // level-2 holder is null as well.
                                                        if (callaza_l_miUpLevel_02 == null && callaza_a_htMainMenuItems.ContainsKey(callaza_l_iPopUpPositionUpLevel_02))
                                                        {
                                                            callaza_l_sKeyPOS = callaza_a_htMainMenuItems[callaza_l_iPopUpPositionUpLevel_02].ToString();
                                                            callaza_l_sKeyPOS = callaza_l_sKeyPOS.Substring(callaza_l_iLevelLenghtBaseOne + 1, callaza_l_iLevelLenghtBaseOne) + "2" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iLevelLenghtBaseOne);
                                                            callaza_l_iPopUpPositionUpLevel_01 = int.Parse(callaza_a_htMainMenuStructure[callaza_l_sKeyPOS].ToString());

                                                            if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                            {
                                                                if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 6].ToString() == "")
                                                                {
                                                                    callaza_l_iPosition = callaza_l_miUpLevel_01.SubMenus.Count;
                                                                }
                                                                else
                                                                {
                                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_01, callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 6].ToString());
                                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_01.SubMenus.Count : callaza_l_iPosition);
                                                                }

                                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 3].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 9].ToString());
                                                                if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 1].ToString() == "POPUP")
                                                                    callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                                else
                                                                    callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_02, callaza_a_alMenu, callaza_l_iPopUpPositionUpLevel_01);
                                                            }
                                                            else
                                                            {
                                                                callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Item(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString());
                                                            }
                                                        }

                                                        // After the level-2 step, the level-3 ancestor is
                                                        // built under the level-2 holder.
                                                        if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                        {
                                                            if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 6].ToString() == "")
                                                            {
                                                                callaza_l_iPosition = callaza_l_miUpLevel_02.SubMenus.Count;
                                                            }
                                                            else
                                                            {
                                                                callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_02, callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 6].ToString());
                                                                callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_02.SubMenus.Count : callaza_l_iPosition);
                                                            }

                                                            callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 2].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 3].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 9].ToString());
                                                            if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 1].ToString() == "POPUP")
                                                                callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                            else
                                                                callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                            CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_03, callaza_a_alMenu, callaza_l_iPopUpPositionUpLevel_02);
                                                        }
                                                        else
                                                        {
                                                            callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Item(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 2].ToString());
                                                        }
                                                    }

                                                    // The level-4 ancestor is built last, directly under
                                                    // the level-3 holder.
                                                    if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                    {
                                                        if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 6].ToString() == "")
                                                        {
                                                            callaza_l_iPosition = callaza_l_miUpLevel_03.SubMenus.Count;
                                                        }
                                                        else
                                                        {
                                                            callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_03, callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 6].ToString());
                                                            callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_03.SubMenus.Count : callaza_l_iPosition);
                                                        }

                                                        callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 2].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 3].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 9].ToString());
                                                        if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 1].ToString() == "POPUP")
                                                            callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                        else
                                                            callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                        CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_04, callaza_a_alMenu, callaza_l_iPopUpPositionUpLevel_03);
                                                    }
                                                    else
                                                    {
                                                        callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Item(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 2].ToString());
                                                    }
                                                }

                                                // With every ancestor in place, the record itself
                                                // goes under the level-4 holder.
                                                if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_miUpLevel_04.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_04, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_04.SubMenus.Count : callaza_l_iPosition);
                                                }

                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                    callaza_l_miUpLevel_05 = callaza_l_miUpLevel_04.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                else
                                                    callaza_l_miUpLevel_05 = callaza_l_miUpLevel_04.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_05, callaza_a_alMenu, callaza_l_i);
                                            }
                                            else
                                            {
                                                callaza_l_miUpLevel_05 = callaza_l_miUpLevel_04.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                        else
                                        {
                                            // Clears only levels 5 and 6.
                                            callaza_l_miUpLevel_05 = null;
                                            callaza_l_miUpLevel_06 = null;
                                        }
                                        break;

                                    case "6":
                                        // Level 6 has no prefix test on the record itself. When
                                        // the level-5 holder is null the ancestors are built
                                        // through up to four key lookups, and then the record is
                                        // always added under the level-5 holder.
                                        if (callaza_i_alInfoUpgrade.Contains(callaza_l_MenuInfo))
                                        {
                                            if (callaza_l_miUpLevel_05 == null && callaza_a_htMainMenuItems.ContainsKey(callaza_l_i))
                                            {
                                                callaza_l_sKeyPOS = callaza_a_htMainMenuItems[callaza_l_i].ToString();
                                                // Rebuilt as a level-5 key from this record's key.
                                                callaza_l_sKeyPOS = callaza_l_sKeyPOS.Substring(callaza_l_iLevelLenghtBaseOne + 1, callaza_l_iLevelLenghtBaseOne) + "5" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iLevelLenghtBaseOne);
                                                callaza_l_iPopUpPositionUpLevel_04 = int.Parse(callaza_a_htMainMenuStructure[callaza_l_sKeyPOS].ToString());

                                                // Level-4 ancestor index, looked up only when the
                                                // level-4 holder is null too.
                                                if (callaza_l_miUpLevel_04 == null && callaza_a_htMainMenuItems.ContainsKey(callaza_l_iPopUpPositionUpLevel_04))
                                                {
                                                    callaza_l_sKeyPOS = callaza_a_htMainMenuItems[callaza_l_iPopUpPositionUpLevel_04].ToString();
                                                    callaza_l_sKeyPOS = callaza_l_sKeyPOS.Substring(callaza_l_iLevelLenghtBaseOne + 1, callaza_l_iLevelLenghtBaseOne) + "4" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iLevelLenghtBaseOne);
                                                    callaza_l_iPopUpPositionUpLevel_03 = int.Parse(callaza_a_htMainMenuStructure[callaza_l_sKeyPOS].ToString());

                                                    // Level-3 ancestor index.
                                                    if (callaza_l_miUpLevel_03 == null && callaza_a_htMainMenuItems.ContainsKey(callaza_l_iPopUpPositionUpLevel_03))
                                                    {
                                                        callaza_l_sKeyPOS = callaza_a_htMainMenuItems[callaza_l_iPopUpPositionUpLevel_03].ToString();
                                                        callaza_l_sKeyPOS = callaza_l_sKeyPOS.Substring(callaza_l_iLevelLenghtBaseOne + 1, callaza_l_iLevelLenghtBaseOne) + "3" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iLevelLenghtBaseOne);
                                                        callaza_l_iPopUpPositionUpLevel_02 = int.Parse(callaza_a_htMainMenuStructure[callaza_l_sKeyPOS].ToString());

                                                        // Level-2 ancestor index; the deepest chain this
                                                        // method walks.
                                                        if (callaza_l_miUpLevel_02 == null && callaza_a_htMainMenuItems.ContainsKey(callaza_l_iPopUpPositionUpLevel_02))
                                                        {
                                                            callaza_l_sKeyPOS = callaza_a_htMainMenuItems[callaza_l_iPopUpPositionUpLevel_02].ToString();
                                                            callaza_l_sKeyPOS = callaza_l_sKeyPOS.Substring(callaza_l_iLevelLenghtBaseOne + 1, callaza_l_iLevelLenghtBaseOne) + "2" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_l_iLevelLenghtBaseOne);
                                                            callaza_l_iPopUpPositionUpLevel_01 = int.Parse(callaza_a_htMainMenuStructure[callaza_l_sKeyPOS].ToString());

                                                            if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                            {
                                                                if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 6].ToString() == "")
                                                                {
                                                                    callaza_l_iPosition = callaza_l_miUpLevel_01.SubMenus.Count;
                                                                }
                                                                else
                                                                {
                                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_01, callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 6].ToString());
                                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_01.SubMenus.Count : callaza_l_iPosition);
                                                                }

                                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 3].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 9].ToString());
                                                                if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 1].ToString() == "POPUP")
                                                                    callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                                else
                                                                    callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_02, callaza_a_alMenu, callaza_l_iPopUpPositionUpLevel_01);
                                                            }
                                                            else
                                                            {
                                                                callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Item(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_01 + 2].ToString());
                                                            }
                                                        }

                                                        // Ancestors are built top-down: level 2, then 3,
                                                        // then 4, then 5.
                                                        if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                        {
                                                            if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 6].ToString() == "")
                                                            {
                                                                callaza_l_iPosition = callaza_l_miUpLevel_02.SubMenus.Count;
                                                            }
                                                            else
                                                            {
                                                                callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_02, callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 6].ToString());
                                                                callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_02.SubMenus.Count : callaza_l_iPosition);
                                                            }

                                                            callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 2].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 3].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 9].ToString());
                                                            if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 1].ToString() == "POPUP")
                                                                callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                            else
                                                                callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                            CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_03, callaza_a_alMenu, callaza_l_iPopUpPositionUpLevel_02);
                                                        }
                                                        else
                                                        {
                                                            callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Item(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_02 + 2].ToString());
                                                        }
                                                    }

                                                    // Level-3 ancestor under the level-2 holder.
                                                    if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                    {
                                                        if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 6].ToString() == "")
                                                        {
                                                            callaza_l_iPosition = callaza_l_miUpLevel_03.SubMenus.Count;
                                                        }
                                                        else
                                                        {
                                                            callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_03, callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 6].ToString());
                                                            callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_03.SubMenus.Count : callaza_l_iPosition);
                                                        }

                                                        callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 2].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 3].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 9].ToString());
                                                        if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 1].ToString() == "POPUP")
                                                            callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                        else
                                                            callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                        CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_04, callaza_a_alMenu, callaza_l_iPopUpPositionUpLevel_03);
                                                    }
                                                    else
                                                    {
                                                        callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Item(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_03 + 2].ToString());
                                                    }
                                                }

                                                // Level-5 ancestor under the level-4 holder.
                                                if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_04 + 2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
                                                {
                                                    if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_04 + 6].ToString() == "")
                                                    {
                                                        callaza_l_iPosition = callaza_l_miUpLevel_04.SubMenus.Count;
                                                    }
                                                    else
                                                    {
                                                        callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_04, callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_04 + 6].ToString());
                                                        callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_04.SubMenus.Count : callaza_l_iPosition);
                                                    }

                                                    callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_04 + 2].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_04 + 3].ToString(), callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_04 + 9].ToString());
                                                    if (callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_04 + 1].ToString() == "POPUP")
                                                        callaza_l_miUpLevel_05 = callaza_l_miUpLevel_04.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_04 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                    else
                                                        callaza_l_miUpLevel_05 = callaza_l_miUpLevel_04.SubMenus.Add(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_04 + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                    CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_05, callaza_a_alMenu, callaza_l_iPopUpPositionUpLevel_04);
                                                }
                                                else
                                                {
                                                    callaza_l_miUpLevel_05 = callaza_l_miUpLevel_04.SubMenus.Item(callaza_a_alMenu[callaza_l_iPopUpPositionUpLevel_04 + 2].ToString());
                                                }
                                            }

                                            // The record goes under the level-5 holder.
                                            if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                            {
                                                callaza_l_iPosition = callaza_l_miUpLevel_05.SubMenus.Count;
                                            }
                                            else
                                            {
                                                callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_05, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_05.SubMenus.Count : callaza_l_iPosition);
                                            }

                                            callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                            if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                callaza_l_miUpLevel_06 = callaza_l_miUpLevel_05.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                            else
                                                callaza_l_miUpLevel_06 = callaza_l_miUpLevel_05.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                            CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_06, callaza_a_alMenu, callaza_l_i);
                                        }
                                        else
                                        {
                                            // Only the level-6 holder is cleared, since no deeper
                                            // level depends on it.
                                            callaza_l_miUpLevel_06 = null;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception callaza_a_exc)
            {
                throw callaza_a_exc;
            }
        }


        /// <summary>
        /// Second pass, run after the normal one, that adds the Extended-group records. It walks
        /// each record list in the same depth-first order and uses items already in the SAP menu as
        /// holders. Level-1 add-on items are created only if absent; other level-1 items and
        /// non-Extended records below are fetched with SubMenus.Item. Upgrade records are skipped
        /// without touching their holder. Nothing is added when the add-on is not active.
        /// </summary>
        private void CALLAZA_m_CreateMenusExtended()
        {
            try
            {
                MenuItem callaza_l_miUpLevel_01 = null;
                MenuItem callaza_l_miUpLevel_02 = null;
                MenuItem callaza_l_miUpLevel_03 = null;
                MenuItem callaza_l_miUpLevel_04 = null;
                MenuItem callaza_l_miUpLevel_05 = null;
                MenuItem callaza_l_miUpLevel_06 = null;
                ArrayList callaza_a_alMenu = new ArrayList();
                int callaza_l_iPosition = 0;
                string callaza_l_sMenuTxt;
                bool callaza_l_bPermitted = true;
                CALLAZA_e_MenuInfo callaza_l_MenuInfo;

                // Same table and iteration as the normal pass, so extended items land under the
                // parents that pass created.
                foreach (DictionaryEntry callaza_l_deMenu in callaza_i_htMenus)
                {
                    callaza_a_alMenu = (ArrayList)callaza_l_deMenu.Value;
                    if (CALLAZA_p_AddOn.CALLAZA_p_AddOnActive)
                    {
                        for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += 10)
                        {
                            callaza_l_MenuInfo = (CALLAZA_e_MenuInfo)callaza_a_alMenu[callaza_l_i + 4];
                            // Unlike the normal pass, permission is checked for every record,
                            // whatever its group, before the level switch.
                            callaza_l_bPermitted = CALLAZA_m_IsPermittedMenuItem(ref callaza_a_alMenu, callaza_l_i);
                            switch (callaza_a_alMenu[callaza_l_i].ToString())
                            {
                                case "1":
                                    if (callaza_l_bPermitted)
                                    {
                                        // A level-1 add-on item is created only when absent, so an
                                        // existing top item is reused rather than added twice.
                                        if (callaza_a_alMenu[callaza_l_i + 2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
                                        {
                                            if (!(callaza_i_sboModuleMenuItem.SubMenus.Exists(callaza_a_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_i_sboModuleMenuItem.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_i_sboModuleMenuItem.SubMenus.Count : callaza_l_iPosition);
                                                }

                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                    callaza_l_miUpLevel_01 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                else
                                                    callaza_l_miUpLevel_01 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_01, callaza_a_alMenu, callaza_l_i);
                                            }
                                            else
                                            {
                                                callaza_l_miUpLevel_01 = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                        else
                                            callaza_l_miUpLevel_01 = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                    }
                                    break;

                                case "2":
                                    if (callaza_l_bPermitted)
                                    {
                                        // Only Extended-group records are added by this pass.
                                        if (callaza_i_alInfoExtended.Contains(callaza_l_MenuInfo))
                                        {
                                            // The flag is set for every permitted Extended record,
                                            // created or already present, so
                                            // CALLAZA_m_ExistMenusExtended reports true after this
                                            // pass even if nothing new was added.
                                            CALLAZA_p_MenuUserExtended = true;
                                            // Checked against the current children so an extended
                                            // item that is already present is fetched rather than
                                            // added again.
                                            if (!(callaza_l_miUpLevel_01.SubMenus.Exists(callaza_a_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_miUpLevel_01.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_01, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_01.SubMenus.Count : callaza_l_iPosition);
                                                }

                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                    callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                else
                                                    callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_02, callaza_a_alMenu, callaza_l_i);
                                            }
                                            else
                                            {
                                                callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                        else
                                        {
                                            // A non-Extended record other than Upgrade is expected
                                            // to be present already, from the normal pass or the
                                            // system, and is fetched to serve as holder; an
                                            // Upgrade record leaves the holder unchanged.
                                            if (!callaza_i_alInfoUpgrade.Contains(callaza_l_MenuInfo))
                                            {
                                                callaza_l_miUpLevel_02 = callaza_l_miUpLevel_01.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                    }
                                    break;

                                case "3":
                                    if (callaza_l_bPermitted)
                                    {
                                        // Level 3 follows the same rule under the level-2 holder.
                                        if (callaza_i_alInfoExtended.Contains(callaza_l_MenuInfo))
                                        {
                                            CALLAZA_p_MenuUserExtended = true;
                                            if (!(callaza_l_miUpLevel_02.SubMenus.Exists(callaza_a_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_miUpLevel_02.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_02, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_02.SubMenus.Count : callaza_l_iPosition);
                                                }

                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                    callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                else
                                                    callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_03, callaza_a_alMenu, callaza_l_i);
                                            }
                                            else
                                            {
                                                callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                        else
                                        {
                                            // Fetching the existing level-3 item keeps the holder
                                            // in step with the menu tree for the level-4 records
                                            // that follow.
                                            if (!callaza_i_alInfoUpgrade.Contains(callaza_l_MenuInfo))
                                            {
                                                callaza_l_miUpLevel_03 = callaza_l_miUpLevel_02.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                    }
                                    break;

                                case "4":
                                    if (callaza_l_bPermitted)
                                    {
                                        // Level 4 under the level-3 holder.
                                        if (callaza_i_alInfoExtended.Contains(callaza_l_MenuInfo))
                                        {
                                            CALLAZA_p_MenuUserExtended = true;
                                            if (!(callaza_l_miUpLevel_03.SubMenus.Exists(callaza_a_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_miUpLevel_03.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_03, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_03.SubMenus.Count : callaza_l_iPosition);
                                                }

                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                    callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                else
                                                    callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_04, callaza_a_alMenu, callaza_l_i);
                                            }
                                            else
                                            {
                                                callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                        else
                                        {
                                            if (!callaza_i_alInfoUpgrade.Contains(callaza_l_MenuInfo))
                                            {
                                                callaza_l_miUpLevel_04 = callaza_l_miUpLevel_03.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                    }
                                    break;

                                case "5":
                                    if (callaza_l_bPermitted)
                                    {
                                        // Level 5 under the level-4 holder.
                                        if (callaza_i_alInfoExtended.Contains(callaza_l_MenuInfo))
                                        {
                                            CALLAZA_p_MenuUserExtended = true;
                                            if (!(callaza_l_miUpLevel_04.SubMenus.Exists(callaza_a_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_miUpLevel_04.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_04, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_04.SubMenus.Count : callaza_l_iPosition);
                                                }

                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                    callaza_l_miUpLevel_05 = callaza_l_miUpLevel_04.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                else
                                                    callaza_l_miUpLevel_05 = callaza_l_miUpLevel_04.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_05, callaza_a_alMenu, callaza_l_i);
                                            }
                                            else
                                            {
                                                callaza_l_miUpLevel_05 = callaza_l_miUpLevel_04.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                        else
                                        {
                                            if (!callaza_i_alInfoUpgrade.Contains(callaza_l_MenuInfo))
                                            {
                                                callaza_l_miUpLevel_05 = callaza_l_miUpLevel_04.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                    }
                                    break;

                                case "6":
                                    if (callaza_l_bPermitted)
                                    {
                                        // Level 6 under the level-5 holder; unlike the normal
                                        // pass, an existence check is made here too.
                                        if (callaza_i_alInfoExtended.Contains(callaza_l_MenuInfo))
                                        {
                                            CALLAZA_p_MenuUserExtended = true;
                                            if (!(callaza_l_miUpLevel_05.SubMenus.Exists(callaza_a_alMenu[callaza_l_i + 2].ToString())))
                                            {
                                                if (callaza_a_alMenu[callaza_l_i + 6].ToString() == "")
                                                {
                                                    callaza_l_iPosition = callaza_l_miUpLevel_05.SubMenus.Count;
                                                }
                                                else
                                                {
                                                    callaza_l_iPosition = CALLAZA_m_GetMenuItemPosition(callaza_l_miUpLevel_05, callaza_a_alMenu[callaza_l_i + 6].ToString());
                                                    callaza_l_iPosition = ((callaza_l_iPosition < 0) ? callaza_l_miUpLevel_05.SubMenus.Count : callaza_l_iPosition);
                                                }

                                                callaza_l_sMenuTxt = CALLAZA_m_SetMenuItemTxt(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_a_alMenu[callaza_l_i + 3].ToString(), callaza_a_alMenu[callaza_l_i + 9].ToString());
                                                if (callaza_a_alMenu[callaza_l_i + 1].ToString() == "POPUP")
                                                    callaza_l_miUpLevel_06 = callaza_l_miUpLevel_05.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_POPUP, callaza_l_iPosition);
                                                else
                                                    callaza_l_miUpLevel_06 = callaza_l_miUpLevel_05.SubMenus.Add(callaza_a_alMenu[callaza_l_i + 2].ToString(), callaza_l_sMenuTxt, BoMenuType.mt_STRING, callaza_l_iPosition);

                                                CALLAZA_m_SetMenuItemImage(callaza_l_miUpLevel_06, callaza_a_alMenu, callaza_l_i);
                                            }
                                            else
                                            {
                                                callaza_l_miUpLevel_06 = callaza_l_miUpLevel_05.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                        else
                                        {
                                            if (!callaza_i_alInfoUpgrade.Contains(callaza_l_MenuInfo))
                                            {
                                                callaza_l_miUpLevel_06 = callaza_l_miUpLevel_05.SubMenus.Item(callaza_a_alMenu[callaza_l_i + 2].ToString());
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception callaza_a_exc)
            {
                throw callaza_a_exc;
            }
        }


        /// <summary>
        /// Indexes an entry's records by a structure key and returns whether any record's info code
        /// is in the given group. A key has three parts: the count of records seen so far at the
        /// record's level, padded by CALLAZA_m_DoplnNaPocetZnakov; the level digit; and a padded
        /// ordinal taken from the counters of the level above. callaza_a_htMenu1 maps key to record
        /// index and callaza_a_htMenu2 the reverse; the inactive branch of CALLAZA_m_CreateMenus
        /// rebuilds ancestor keys from these parts, which needs each padded part to be exactly
        /// callaza_a_iMenuLength characters.
        /// </summary>
        private bool CALLAZA_m_GetMenuStructure(ref Hashtable callaza_a_htMenu1, ref Hashtable callaza_a_htMenu2, ArrayList callaza_a_alMenu, int callaza_a_iItems, int callaza_a_iMenuLength, ArrayList callaza_a_alInfo)
        {
            bool callaza_l_bUpgrade = false;
            // Both tables are cleared first, so reused tables start empty for each entry.
            callaza_a_htMenu1.Clear();
            callaza_a_htMenu2.Clear();
            int callaza_l_iUpLevel_01 = 0;
            int callaza_l_iUpLevel_02 = 0;
            int callaza_l_iUpLevel_03 = 0;
            int callaza_l_iUpLevel_04 = 0;
            int callaza_l_iUpLevel_05 = 0;
            int callaza_l_iUpLevel_06 = 0;
            // Never changed in this method; it only supplies the last part of level-2 keys.
            int callaza_l_iLevel = 1;
            int callaza_l_iPopUpPositionUpLevel_02 = 0;
            int callaza_l_iPopUpPositionUpLevel_03 = 0;
            int callaza_l_iPopUpPositionUpLevel_04 = 0;
            int callaza_l_iPopUpPositionUpLevel_05 = 0;
            // Depth of the previous record; compared with the current depth to tell a step down
            // from a return upward.
            int callaza_l_iBaseTen = 0;
            string callaza_l_sKeyMenu;
            int callaza_l_iMenuPosition;
            CALLAZA_e_MenuInfo callaza_l_MenuInfo;

            // Pre-sets the counters for a list that starts below level 1. Every path in
            // CALLAZA_m_GetMenuDescription starts with a level-1 record, so "1" is the case
            // actually met.
            switch (callaza_a_alMenu[0].ToString())
            {
                case "1":
                    callaza_l_iBaseTen = 0;
                    break;
                case "2":
                    callaza_l_iBaseTen = 1;
                    break;
                case "3":
                    callaza_l_iPopUpPositionUpLevel_02 = 1;
                    callaza_l_iBaseTen = 2;
                    break;
                case "4":
                    callaza_l_iPopUpPositionUpLevel_02 = 1;
                    callaza_l_iPopUpPositionUpLevel_03 = 1;
                    callaza_l_iBaseTen = 3;
                    break;
                case "5":
                    callaza_l_iPopUpPositionUpLevel_02 = 1;
                    callaza_l_iPopUpPositionUpLevel_03 = 1;
                    callaza_l_iPopUpPositionUpLevel_04 = 1;
                    callaza_l_iBaseTen = 4;
                    break;
                case "6":
                    callaza_l_iPopUpPositionUpLevel_02 = 1;
                    callaza_l_iPopUpPositionUpLevel_03 = 1;
                    callaza_l_iPopUpPositionUpLevel_04 = 1;
                    callaza_l_iPopUpPositionUpLevel_05 = 1;
                    callaza_l_iBaseTen = 5;
                    break;
            }


            for (int callaza_l_i = 0; callaza_l_i < callaza_a_alMenu.Count; callaza_l_i += callaza_a_iItems)
            {
                callaza_l_MenuInfo = (CALLAZA_e_MenuInfo)callaza_a_alMenu[callaza_l_i + 4];
                // |= keeps the result true once any record has matched.
                callaza_l_bUpgrade |= callaza_a_alInfo.Contains(callaza_l_MenuInfo);
                switch (callaza_a_alMenu[callaza_l_i].ToString())
                {
                    case "1":
                        // Level-1 key: its own count, digit 1 and a padded 1. Example: the first
                        // level-1 record, at index 0, gets p(1)+"1"+p(1).
                        callaza_l_iBaseTen = 1;
                        callaza_l_iUpLevel_01 += 1;
                        callaza_l_sKeyMenu = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iUpLevel_01, callaza_a_iMenuLength) + "1" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_a_iMenuLength);
                        // Hashtable.Add throws ArgumentException if two records produce the same
                        // key, which ends CALLAZA_m_CreateMenus and the load along with it.
                        callaza_a_htMenu1.Add(callaza_l_sKeyMenu, callaza_l_i);
                        break;

                    case "2":
                        // If the previous record was at level 1 or 2 the ordinal is reset to 1;
                        // after a deeper record it is raised by one. Example: records at levels 1,
                        // 2, 3, 2 give the ordinal 1 for the first level-2 record and 2 for the
                        // second.
                        if (callaza_l_iBaseTen <= 2)
                        {
                            callaza_l_iPopUpPositionUpLevel_02 = callaza_l_iLevel;
                        }
                        else
                        {
                            callaza_l_iPopUpPositionUpLevel_02 += 1;
                        }
                        callaza_l_iBaseTen = 2;
                        callaza_l_iUpLevel_02 += 1;
                        // Level-2 keys all end in p(1). In the example above the two level-2
                        // records get p(1)+"2"+p(1) and p(2)+"2"+p(1).
                        callaza_l_sKeyMenu = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iUpLevel_02, callaza_a_iMenuLength) + "2" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iLevel, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(callaza_l_sKeyMenu, callaza_l_i);
                        break;

                    case "3":
                        // Copies the level-2 ordinal when the previous record was at depth 3 or
                        // less, and raises its own value by one after a deeper record.
                        if (callaza_l_iBaseTen <= 3)
                        {
                            callaza_l_iPopUpPositionUpLevel_03 = callaza_l_iPopUpPositionUpLevel_02;
                        }
                        else
                        {
                            callaza_l_iPopUpPositionUpLevel_03 += 1;
                        }
                        callaza_l_iBaseTen = 3;
                        callaza_l_iUpLevel_03 += 1;
                        // The last part is the level-2 ordinal. Example for records at levels 1,
                        // 2, 3, 2, 3: the level-3 records at 20 and 40 get p(1)+"3"+p(1) and
                        // p(2)+"3"+p(2).
                        callaza_l_sKeyMenu = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iUpLevel_03, callaza_a_iMenuLength) + "3" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iPopUpPositionUpLevel_02, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(callaza_l_sKeyMenu, callaza_l_i);
                        break;

                    case "4":
                        // Same pattern one level down: copied from the level-3 counter after a
                        // record at depth 4 or less, raised by one after a deeper one.
                        if (callaza_l_iBaseTen <= 4)
                        {
                            callaza_l_iPopUpPositionUpLevel_04 = callaza_l_iPopUpPositionUpLevel_03;
                        }
                        else
                        {
                            callaza_l_iPopUpPositionUpLevel_04 += 1;
                        }
                        callaza_l_iBaseTen = 4;
                        callaza_l_iUpLevel_04 += 1;
                        // The last part is the level-3 counter's current value.
                        callaza_l_sKeyMenu = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iUpLevel_04, callaza_a_iMenuLength) + "4" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iPopUpPositionUpLevel_03, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(callaza_l_sKeyMenu, callaza_l_i);
                        break;

                    case "5":
                        // Same pattern for level 5.
                        if (callaza_l_iBaseTen <= 5)
                        {
                            callaza_l_iPopUpPositionUpLevel_05 = callaza_l_iPopUpPositionUpLevel_04;
                        }
                        else
                        {
                            callaza_l_iPopUpPositionUpLevel_05 += 1;
                        }
                        callaza_l_iBaseTen = 5;
                        callaza_l_iUpLevel_05 += 1;
                        // The last part is the level-4 counter's current value.
                        callaza_l_sKeyMenu = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iUpLevel_05, callaza_a_iMenuLength) + "5" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iPopUpPositionUpLevel_04, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(callaza_l_sKeyMenu, callaza_l_i);
                        break;

                    // Level 6 keeps no ordinal of its own; its key ends in the level-5 counter.
                    case "6":
                        callaza_l_iBaseTen = 6;
                        callaza_l_iUpLevel_06 += 1;
                        callaza_l_sKeyMenu = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iUpLevel_06, callaza_a_iMenuLength) + "6" + base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iPopUpPositionUpLevel_05, callaza_a_iMenuLength);
                        callaza_a_htMenu1.Add(callaza_l_sKeyMenu, callaza_l_i);
                        break;
                }
            }

            // Builds the reverse table, record index to key, so the create pass can get a record's
            // own key from its index.
            foreach (string callaza_l_sKey in callaza_a_htMenu1.Keys)
            {
                callaza_l_sKeyMenu = callaza_l_sKey;
                // Values were stored as boxed ints; ToString and int.Parse turn them back into
                // ints, and boxed int keys compare by value in a Hashtable, so lookups by an int
                // index match.
                callaza_l_iMenuPosition = int.Parse(callaza_a_htMenu1[callaza_l_sKeyMenu].ToString());
                callaza_a_htMenu2.Add(callaza_l_iMenuPosition, callaza_l_sKeyMenu);
            }

            return callaza_l_bUpgrade;
        }


        /// <summary>
        /// Returns one past the index of the child whose UID equals the given one, or -1 when none
        /// does. The loop does not stop at a match, so the last match counts. Callers turn -1 into
        /// "append at the end".
        /// </summary>
        private int CALLAZA_m_GetMenuItemPosition(MenuItem callaza_a_sboMenuItem, string callaza_a_sMenuUID)
        {
            int callaza_l_iMenuPosition = -1;

            Menus callaza_l_miChildren = callaza_a_sboMenuItem.SubMenus;
            for (int callaza_l_i = 0; callaza_l_i < callaza_l_miChildren.Count; callaza_l_i++)
            {
                if (callaza_l_miChildren.Item(callaza_l_i).UID == callaza_a_sMenuUID)
                {
                    // Example: UIDs X, Y, Z and a search for Y give 1 + 1 = 2.
                    callaza_l_iMenuPosition = callaza_l_i + 1;
                }
            }

            return callaza_l_iMenuPosition;
        }

        /// <summary>
        /// Adds " (demo)" to the text only when demo mode is on and the record's demo slot is
        /// exactly "Y". Example: text "Reports" with demo flag "Y" in demo mode becomes "Reports
        /// (demo)"; a flag of "y" or DBNull leaves it unchanged.
        /// </summary>
        private string CALLAZA_m_SetMenuItemTxt(string callaza_a_sMenuItem, string callaza_a_sMenuTxt, string callaza_a_sDemo)
        {
            string callaza_l_sMenuTxt = callaza_a_sMenuTxt;
            if (CALLAZA_DEMO.CALLAZA_p_UseDemo && callaza_a_sDemo == "Y")
                callaza_l_sMenuTxt += " (demo)";
            return callaza_l_sMenuTxt;
        }

        /// <summary>
        /// Sets an icon from slot 5 when it names a file that exists under the images directory.
        /// The name is appended to the directory path without a separator, so that path must
        /// already end with one; an absent file is skipped without a message.
        /// </summary>
        private void CALLAZA_m_SetMenuItemImage(MenuItem callaza_a_sboMenuItem, ArrayList callaza_a_alMenu, int callaza_a_iPoc)
        {
            if (callaza_a_alMenu[callaza_a_iPoc + 5].ToString() != "")
            {
                string callaza_l_sImage = base.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_ImagesDirectoryPath + callaza_a_alMenu[callaza_a_iPoc + 5].ToString();
                if (System.IO.File.Exists(callaza_l_sImage))
                {
                    callaza_a_sboMenuItem.Image = callaza_l_sImage;
                }
            }
        }

        /// <summary>
        /// Gates every menu action. It returns CALLAZA_p_AddOnWasAllOK and, when that is false,
        /// shows the localized error text with %par1% replaced by the main add-on's name, so each
        /// refused click tells the user why.
        /// </summary>
        private bool CALLAZA_m_EnabledMenuItem()
        {
            bool callaza_l_bEnabled = false;
            try
            {
                callaza_l_bEnabled = CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK;
                if (!callaza_l_bEnabled)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_EnabledMenuItem_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception callaza_a_Exc)
            {
                throw callaza_a_Exc;
            }
            return callaza_l_bEnabled;
        }

        /// <summary>
        /// Decides whether a record may be shown. In demo mode the licence is not consulted: a
        /// record is permitted when its module slot is empty or its demo flag is "Y". Otherwise a
        /// record with a module is checked through CALLAZA_m_IsRegisteredModul with module and
        /// submodule, and a record without one is permitted. Example: module "X" with demo flag "N"
        /// is refused in demo mode whatever the licence says.
        /// </summary>
        private bool CALLAZA_m_IsPermittedMenuItem(ref ArrayList callaza_a_alMenu, int callaza_a_iPoc)
        {
            bool callaza_l_bPermitted = true;
            try
            {
                string callaza_l_sModul = callaza_a_alMenu[callaza_a_iPoc + 7].ToString();
                if (CALLAZA_DEMO.CALLAZA_p_UseDemo)
                {
                    callaza_l_bPermitted = (callaza_l_sModul == "" || callaza_a_alMenu[callaza_a_iPoc + 9].ToString() == "Y") ? true : false;
                }
                else
                {
                    if (callaza_l_sModul != "")
                    {
                        callaza_l_bPermitted = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_IsRegisteredModul(callaza_l_sModul, callaza_a_alMenu[callaza_a_iPoc + 8].ToString());
                    }
                }
            }
            catch (Exception callaza_a_Exc)
            {
                throw callaza_a_Exc;
            }
            return callaza_l_bPermitted;
        }
        #endregion


        #region events override *************************************************
        /// <summary>
        /// Runs before SAP processes a menu click. Each known UID is accepted only after
        /// CALLAZA_m_EnabledMenuItem; it then sets the state the target form reads during creation
        /// (code-list key, global flags) and opens the form, or runs the report checks. Any
        /// exception raised here is discarded, and the base handler is called afterwards in every
        /// case; that call is what assigns BubbleEvent.
        /// </summary>
        protected override void CALLAZA_m_MenuEvent_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // UIDs not listed fall through the switch and go straight to the base handler.
                switch (pVal.MenuUID)
                {
                    case "CALLAZA_IS_NastaveniaS":      //INTRASTAT: Nastavenia - Nastavenia spoločnosti
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            // "1" and "2" open the same form; the value read through
                            // CALLAZA_p_KodCiselnika is what tells it which settings to show.
                            callaza_i_sKodCiselnika = "1";
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDNAS", this);
                        }
                        break;

                    case "CALLAZA_IS_NastaveniaUser":   //INTRASTAT: Nastavenia - Nastavenia užívateľa
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "2";
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDNAS", this);
                        }
                        break;

                    case "CALLAZA_IS_ImportCL":         //INTRASTAT: Hlásenia - Import colných lístkov
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            // No code-list value is set here, so CALLAZA_p_KodCiselnika still
                            // holds whatever an earlier click left in it.
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDIC", this);
                        }
                        break;

                    case "CALLAZA_IS_ModifyCS":         //INTRASTAT: Hlásenia - Modifikácia zákazníka / dodávateľa
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDACS", this);
                        }
                        break;

                    case "CALLAZA_IS_Odoslanie":        //INTRASTAT: Odoslanie hlásenia
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            // Direction flag read by CALLAZA_m_TestNastaveni: "D" selects the type
                            // from U_CALLAZA_ODOS, "A" the type from U_CALLAZA_PRIJ.
                            CALLAZA_GlobalVars.callaza_glo_sGlobalTok = "D";
                            // The bool result is not used here; the method shows its own messages
                            // and opens the form itself.
                            this.CALLAZA_m_TestNastaveni();
                        }
                        break;

                    case "CALLAZA_IS_Prijatie":         //INTRASTAT: Načítanie hlásenia
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            CALLAZA_GlobalVars.callaza_glo_sGlobalTok = "A";
                            this.CALLAZA_m_TestNastaveni();
                        }
                        break;

                    case "CALLAZA_IS_OprHlasenie":      //INTRASTAT: Opravné hlásenia
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            // The flag must be set before CALLAZA_m_CreateForm, and the same form
                            // opened from the reports menu resets it to false.
                            CALLAZA_GlobalVars.callaza_glo_bOpravneHlasenie = true;

                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVHLA", this);
                            // Looks the new form up by the UID held in
                            // CALLAZA_GlobalVars.callaza_glo_FVHLA, so that value must name the
                            // form just opened; the form's items are changed after creation, not
                            // during it.
                            Form callaza_lsboFVHLA = this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA_GlobalVars.callaza_glo_FVHLA);

                            // Frozen while its items are changed so the form is redrawn once when
                            // unfrozen.
                            callaza_lsboFVHLA.Freeze(true);
                            this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_lsboFVHLA, "CALLAZA_ODOS", true); //sme v sekcii odosielanie
                            this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(callaza_lsboFVHLA, "CALLAZA_OROZ");
                            this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(callaza_lsboFVHLA, "CALLAZA_OVS");
                            this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(callaza_lsboFVHLA, "CALLAZA_HOPR");
                            callaza_lsboFVHLA.Freeze(false);
                        }
                        break;

                    case "CALLAZA_IS_GenerXML":         //INTRASTAT: XML - Generácia XML
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            // XML generation also requires a row for the current user in
                            // @CALLAZA_IONAS; without one the user gets a message and the form is
                            // not opened.
                            if (this.CALLAZA_m_IsUzivNastavenie())
                            {
                                this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZGS", this);
                            }
                        }
                        break;

                    case "CALLAZA_IS_SJ":       //INTRASTAT: Správy - Štatistické jednotky
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            // Set before creation so the opened form reads it; it is set on every
                            // open from this menu.
                            CALLAZA_GlobalVars.callaza_FDSJ_bPridat = true;
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ", this);
                        }
                        break;

                    case "CALLAZA_IS_KO":       //INTRASTAT: Správy - Kontaktné osoby
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            CALLAZA_GlobalVars.callaza_FDKO_bPridat = true;
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKO", this);
                        }
                        break;

                    case "CALLAZA_IS_Hlasenia":         //INTRASTAT: Správy - Hlásenia
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            // Resets the flag that the corrective-report menu sets, so this entry
                            // always opens the form in its normal mode.
                            CALLAZA_GlobalVars.callaza_glo_bOpravneHlasenie = false;
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVHLA", this);
                        }
                        break;

                    case "CALLAZA_IS_PolVypisCZ":       //INTRASTAT: Položkový výpis CZ
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            // CALLAZA_FTLAC reads this code through CALLAZA_p_KodCiselnika after
                            // creation, like the code-list form below.
                            callaza_i_sKodCiselnika = "POLV";
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FTLAC", this);
                        }
                        break;

                    case "CALLAZA_IS_Spravy":            //INTRASTAT: Správy
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            // Cleared before the form opens, so the form does not start with a
                            // value left by earlier code.
                            CALLAZA_GlobalVars.callaza_glo_sConditions = "";
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZSPR", this);
                        }
                        break;

                    case "CALLAZA_IS_VzoryPol":         //INTRASTAT: Vzory položiek
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            // Emptied for the same reason before CALLAZA_FZVZP opens.
                            CALLAZA_GlobalVars.callaza_glo_FDPOL = "";
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZVZP", this);
                        }
                        break;

                    case "CALLAZA_IS_CS":               //INTRASTAT: Obch.partneri
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            string callaza_l_sFormTypeUDT, callaza_l_sMenuItemUDT;
                            // Looks up the form type and menu UID recorded for CALLAZA_IOCS; both
                            // must be non-empty, otherwise a localized message is shown instead.
                            CALLAZA_p_Bussiness.CALLAZA_m_GetFormUDTInfo("CALLAZA_IOCS", out callaza_l_sFormTypeUDT, out callaza_l_sMenuItemUDT);
                            if (callaza_l_sFormTypeUDT != "" && callaza_l_sMenuItemUDT != "")
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_FormTypeUDT_IOCS = callaza_l_sFormTypeUDT;
                                // The form type is stored on the add-on before the menu item is
                                // activated, so code handling the form that SAP then opens can
                                // read it.
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem(callaza_l_sMenuItemUDT);
                            }
                            else
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MenuEvent_BeforeActionTRUE_01");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        break;

                    //IOMJ: Merné jednotky
                    //IODP: Druhy dodacích podmienok
                    //IODD: Druhy dopravy
                    //IODO: Druhy obchodov
                    //IOST: Štáty určenia/pôvodu
                    //IORG: Regióny pôvodu tovaru
                    //IOVH: Výnosy z hmotnosti
                    //IOTD: Typy dekl. obchodu
                    //IOSZ: Štatistické znaky
                    //OCK:  Ciselnik kurzu

                    case "CALLAZA_IS_MerneJednotky":    //INTRASTAT: CIS - Merné jednotky
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "IOMJ";
                            // Every code-list menu below opens this same form; the code set just
                            // before tells it which list to show.
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this);
                        }
                        break;

                    case "CALLAZA_IS_DodPodm":    //INTRASTAT: CIS - Dodacie podmienky
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "IODP";
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this);
                        }
                        break;

                    case "CALLAZA_IS_DruhDopravy":    //INTRASTAT: CIS - Druhy dopravy
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "IODD";
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this);
                        }
                        break;

                    case "CALLAZA_IS_DruhObchodu":    //INTRASTAT: CIS - Druhy obchodov
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "IODO";
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this);
                        }
                        break;

                    case "CALLAZA_IS_Staty":    //INTRASTAT: CIS - Štáty určenia/pôvodu
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "IOST";
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this);
                        }
                        break;

                    case "CALLAZA_IS_Region":    //INTRASTAT: CIS - Regióny pôvodu tovaru
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "IORG";
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this);
                        }
                        break;

                    case "CALLAZA_IS_VynHmot":    //INTRASTAT: CIS - Výnosy z hmotnosti
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "IOVH";
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this);
                        }
                        break;

                    case "CALLAZA_IS_TypDekl":    //INTRASTAT: CIS - Typy dekl. obchodu
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "IOTD";
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this);
                        }
                        break;

                    case "CALLAZA_IS_StatZnak":    //INTRASTAT: CIS - Štatistické znaky
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "IOSZ";
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this);
                        }
                        break;

                    case "CALLAZA_IS_ColKurz":    //INTRASTAT: CIS - Ciselnik kurzu
                        if (this.CALLAZA_m_EnabledMenuItem())
                        {
                            callaza_i_sKodCiselnika = "OCK";
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this);
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }

            // Runs after the switch whether or not a case succeeded, so the base class always gets
            // the event and sets BubbleEvent.
            base.CALLAZA_m_MenuEvent_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        #endregion


        private bool CALLAZA_m_IsUzivNastavenie()
        {
            bool callaza_l_bSetIsUser = false;
            try
            {
                //give me information from SAP B1 company database
                if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT COUNT(*) FROM \"@CALLAZA_IONAS\" WHERE U_CALLAZA_USER=N'" + CALLAZA_GlobalVars.callaza_glo_sPouzivatel.Replace("'", "''") + @"'") == "0")
                {
                    // %par1% in the localized text is replaced by the user name on the next line.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_IsUzivNastavenie_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_GlobalVars.callaza_glo_sPouzivatel);
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                else
                {
                    // Any answer other than the string "0" counts as configured.
                    callaza_l_bSetIsUser = true;
                }
            }
            catch (Exception callaza_a_exc)
            {
                throw callaza_a_exc;
            }
            return callaza_l_bSetIsUser;
        }

        private bool CALLAZA_m_TestNastaveni()
        {
            bool callaza_l_bTestOK = true;
            try
            {
                //give me information from SAP B1 company database
                if (this.CALLAZA_m_IsUzivNastavenie())
                {
                    string callaza_l_sSetSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT U_CALLAZA_OSJ FROM \"@CALLAZA_IONAS\" WHERE U_CALLAZA_USER=N'" + CALLAZA_GlobalVars.callaza_glo_sPouzivatel.Replace("'", "''") + @"'");
                    // Both type columns are read whichever direction is set; only the one matching
                    // callaza_glo_sGlobalTok is compared below.
                    string callaza_l_sTypHlaseniaOdos = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT U_CALLAZA_ODOS FROM \"@CALLAZA_IOSJ\" WHERE U_CALLAZA_OSJ=" + callaza_l_sSetSJ);
                    string callaza_l_sTypHlaseniaPrij = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT U_CALLAZA_PRIJ FROM \"@CALLAZA_IOSJ\" WHERE U_CALLAZA_OSJ=" + callaza_l_sSetSJ);
                    // Example: with callaza_glo_sGlobalTok "A" and U_CALLAZA_PRIJ "1", the second
                    // branch sets callaza_glo_TypHlasenia to "1" and opens CALLAZA_FDHLU, whatever
                    // U_CALLAZA_ODOS holds.
                    if ((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && callaza_l_sTypHlaseniaOdos == "2") ||
                        (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" && callaza_l_sTypHlaseniaPrij == "2"))
                    {
                        // The validity check runs only once the type is known; if it fails, it
                        // shows its own message and no form is opened.
                        if (this.CALLAZA_m_TestPlatnosti())
                        {
                            // Set before CreateForm for the form to read: the chosen type, and
                            // callaza_FZHLA_sZdroj cleared.
                            CALLAZA_GlobalVars.callaza_glo_TypHlasenia = "2";
                            CALLAZA_GlobalVars.callaza_FZHLA_sZdroj = false;
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLZ", this);
                        }
                    }
                    else if ((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && callaza_l_sTypHlaseniaOdos == "1") ||
                        (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" && callaza_l_sTypHlaseniaPrij == "1"))
                    {
                        if (this.CALLAZA_m_TestPlatnosti())
                        {
                            CALLAZA_GlobalVars.callaza_glo_TypHlasenia = "1";
                            CALLAZA_GlobalVars.callaza_FZHLA_sZdroj = false;
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLU", this);
                        }
                    }
                    else if ((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && callaza_l_sTypHlaseniaOdos == "Y") ||
                        (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" && callaza_l_sTypHlaseniaPrij == "Y"))
                    {
                        if (this.CALLAZA_m_TestPlatnosti())
                        {
                            CALLAZA_GlobalVars.callaza_glo_TypHlasenia = "Y";
                            CALLAZA_GlobalVars.callaza_FZHLA_sZdroj = false;
                            // "Y" opens a third form; the three accepted types differ only in the
                            // form opened and the type stored.
                            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLCZ", this);
                        }
                    }
                    else if ((CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "D" && callaza_l_sTypHlaseniaOdos == "N") ||
                        (CALLAZA_GlobalVars.callaza_glo_sGlobalTok == "A" && callaza_l_sTypHlaseniaPrij == "N"))
                    {
                        // "N" is the one recognised value that opens nothing; the user gets a
                        // localized message instead.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestNastaveni_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception callaza_a_exc)
            {
                throw callaza_a_exc;
            }
            return callaza_l_bTestOK;
        }

        private bool CALLAZA_m_TestPlatnosti()
        {
            bool callaza_l_bTestOK = true;

            string callaza_l_sPlatnostOsobaSJ = "", callaza_l_sPlatnostOsobaOZ = "", callaza_l_sPlatnostKO = "";
            try
            {
                // TO_VARCHAR with 'DD.MM.YY' returns the date as day.month.two-digit-year text,
                // which CALLAZA_m_ConvertDateSapToSql then converts for the comparison.
                callaza_l_sPlatnostOsobaSJ = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT TO_VARCHAR(U_CALLAZA_DAE,'DD.MM.YY') FROM \"@CALLAZA_IOSJ\" WHERE U_CALLAZA_OSJ =(SELECT U_CALLAZA_OSJ FROM \"@CALLAZA_IONAS\" WHERE U_CALLAZA_USER='" + CALLAZA_GlobalVars.callaza_glo_sPouzivatel.Replace("'", "''") + "')");
                callaza_l_sPlatnostOsobaOZ = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT TO_VARCHAR(U_CALLAZA_DAE,'DD.MM.YY') FROM \"@CALLAZA_IOSJ\" WHERE U_CALLAZA_OSJ =(SELECT U_CALLAZA_OZ FROM \"@CALLAZA_IONAS\" WHERE U_CALLAZA_USER='" + CALLAZA_GlobalVars.callaza_glo_sPouzivatel.Replace("'", "''") + "')");
                callaza_l_sPlatnostKO = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT TO_VARCHAR(U_CALLAZA_DAE,'DD.MM.YY') FROM \"@CALLAZA_IOKO\" WHERE U_CALLAZA_OKO =(SELECT U_CALLAZA_OKO FROM \"@CALLAZA_IONAS\" WHERE U_CALLAZA_USER='" + CALLAZA_GlobalVars.callaza_glo_sPouzivatel.Replace("'", "''") + "')");

                if (callaza_l_sPlatnostOsobaSJ != "")
                {
                    // Both sides are parsed with Int32.Parse, so the converted date and the
                    // current date must be digit-only strings of one layout in which numeric order
                    // matches date order; a non-numeric string throws FormatException, which is
                    // rethrown to the caller.
                    if (Int32.Parse(CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_l_sPlatnostOsobaSJ, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany)) < Int32.Parse(CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false)))    //pracuj len na hlaseniach za ostatne obdobia
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPlatnosti_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        // Only the first date found is checked; a passed date here ends the check
                        // without looking at the other two.
                        callaza_l_bTestOK = false;
                    }
                }
                else
                {
                    // Checked only when the first date is empty; a value of "0" is treated like an
                    // empty one here.
                    if (callaza_l_sPlatnostOsobaOZ != "" && callaza_l_sPlatnostOsobaOZ != "0")
                    {
                        if (Int32.Parse(CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_l_sPlatnostOsobaOZ, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany)) < Int32.Parse(CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false)))    //pracuj len na hlaseniach za ostatne obdobia
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPlatnosti_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            callaza_l_bTestOK = false;
                        }
                    }
                    else
                    {
                        // Last fallback. The empty test comes first in the &&, so Int32.Parse is
                        // not given an empty string.
                        if (callaza_l_sPlatnostKO != "" && Int32.Parse(CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_l_sPlatnostKO, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany)) < Int32.Parse(CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false)))    //pracuj len na hlaseniach za ostatne obdobia
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPlatnosti_03");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            callaza_l_bTestOK = false;
                        }
                    }
                }
            }
            catch (Exception callaza_a_exc)
            {
                throw callaza_a_exc;
            }
            // True unless one of the three branches found a date earlier than today.
            return callaza_l_bTestOK;
        }
    }
}
