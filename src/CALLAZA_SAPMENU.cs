/*
 * Builds and removes the add-on's entries in the SAP Business One module menu from an XML menu
 * description, and routes clicks on those entries to the add-on's forms. Loading reads the
 * description into a hashtable. The file is decrypted first when CALLAZA_p_Sec is set. The
 * hashtable maps each top entry's UID to a flat list of ten-slot records in depth-first order, and
 * every create, exist and delete method walks it afterwards. Creation filters records by the info
 * groups filled in CALLAZA_m_SetMenuInfoGroups and by module registration or demo rules, and it
 * either adds SAP menu items or reuses existing ones as parents. The before-action handler checks
 * that the add-on started correctly, sets shared codes or global flags, and opens the matching
 * form; the report entries first check the current user's settings and expiry dates in user
 * tables.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using SAP = SAPbouiCOM;

namespace CALLAZA.INTRASTAT
{
	/// <summary>
	/// Derives from CALLAZA_Menu and fills in its load, unload and menu-event overrides. The
	/// members used through base or without a local definition come from that class: the menu file
	/// and schema paths, CALLAZA_m_FreezeMenu, CALLAZA_m_GetModuleMenu and the final event
	/// handling.
	/// </summary>
	public class CALLAZA_SAPMENU : CALLAZA.Base.Menu.CALLAZA_Menu
	{
		/// <summary>
		/// callaza_i_sFormName is the form part of every localized error-message lookup,
		/// callaza_i_sErrMsg holds the last looked-up text, and callaza_i_sKodCiselnika is the code
		/// a menu click sets just before it opens a form; CALLAZA_p_KodCiselnika reads it back.
		/// </summary>
		private string callaza_i_sFormName, callaza_i_sErrMsg, callaza_i_sKodCiselnika;
		/// <summary>
		/// Maps the key UID of each top entry to an ArrayList of ten-slot records. The slots are:
		/// level "1" to "6", type "STRING" or "POPUP", UID, caption, CALLAZA_e_MenuInfo, image
		/// file, beforeitem UID, modul, submodul and demo flag. Every method that walks a list
		/// steps by 10 and depends on this slot order.
		/// </summary>
		private Hashtable callaza_i_htMenus;
		/// <summary>
		/// Info groups used as filters. The normal group picks the records a plain load creates.
		/// The extended group picks what the extended load adds and the extended unload removes.
		/// The upgrade group picks the deeper records built when the add-on is not active. They are
		/// empty until CALLAZA_m_SetMenuInfoGroups runs.
		/// </summary>
		private ArrayList callaza_i_alInfoNormal, callaza_i_alInfoExtended, callaza_i_alInfoUpgrade;
		private CALLAZA.INTRASTAT.CALLAZA_AddOn callaza_i_clsAddOn;
		/// <summary>
		/// Set to true once the extended load has added or found an Extended-group item.
		/// CALLAZA_m_ExistMenusExtended returns it and the extended unload clears it, so it keeps
		/// the extended items from being added twice.
		/// </summary>
		private bool callaza_i_bMenuUserExtended;
		/// <summary>
		/// Module menu under which every top entry is placed; each public load and unload method
		/// fetches it again before use.
		/// </summary>
		private SAPbouiCOM.MenuItem callaza_i_sboModuleMenuItem;

		#region CONSTRUCTOR & DESTRUCTOR

		/// <summary>
		/// Only stores references and creates empty containers; nothing is read from the menu file
		/// or added to SAP until CALLAZA_m_LoadCallazaMenu runs.
		/// </summary>
		public CALLAZA_SAPMENU(CALLAZA.INTRASTAT.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMenuName) : base (callaza_a_clsAddOn, callaza_a_sMenuName)
		{
			// Used with each message ID passed to CALLAZA_m_GetErrMsgMenu, so the texts are looked
			// up under this name.
			callaza_i_sFormName = "CALLAZA_SAPMENU";
			callaza_i_sErrMsg = string.Empty;
			callaza_i_htMenus = new System.Collections.Hashtable();

			callaza_i_alInfoNormal = new System.Collections.ArrayList();
			callaza_i_alInfoExtended = new System.Collections.ArrayList();
			callaza_i_alInfoUpgrade = new System.Collections.ArrayList();

			// Stays empty until a menu click that opens a settings, code-list or listing form sets
			// it.
			callaza_i_sKodCiselnika = "";

			// Kept in a typed field so the add-on's own members such as CALLAZA_p_Bussiness can be
			// reached without casting the base reference.
			callaza_i_clsAddOn = callaza_a_clsAddOn;
		}

		#endregion


		#region OWNER PROPERTIES

		/// <summary>
		/// Typed access to the owning add-on passed to the constructor.
		/// </summary>
		public CALLAZA.INTRASTAT.CALLAZA_AddOn CALLAZA_p_AddOn 
		{
			get {return callaza_i_clsAddOn;}
		}

		/// <summary>
		/// Shortcut to the add-on's business object, which runs every SQL query and helper in this
		/// class; it throws NullReferenceException if the constructor received a null add-on.
		/// </summary>
		public CALLAZA.INTRASTAT.CALLAZA_Bussiness CALLAZA_p_Bussiness 
		{
			get {return callaza_i_clsAddOn.CALLAZA_p_Bussiness;}
		}

		/// <summary>
		/// Written by the extended create and delete methods; the owner can read it to learn
		/// whether extended items are currently in the menu.
		/// </summary>
		public bool CALLAZA_p_MenuUserExtended
		{
			set {callaza_i_bMenuUserExtended = value;}
			get {return callaza_i_bMenuUserExtended;}
		}

		/// <summary>
		/// Read-only view of the last code set by the menu handler, for example "IOMJ" after a
		/// click on CALLAZA_IS_MerneJednotky.
		/// </summary>
		public string CALLAZA_p_KodCiselnika 
		{
			get {return callaza_i_sKodCiselnika;}
		}

		#endregion  


		#region OWNER METHODS

		/// <summary>
		/// Fills the three info groups that the create and extended delete methods filter by, so it
		/// has to run before them. Entries are appended, so a second call adds duplicates, but
		/// ArrayList.Contains gives the same answers.
		/// </summary>
		public override void CALLAZA_m_SetMenuInfoGroups()
		{
			try
			{
				// A plain load with an active add-on creates both Normal and Licence records.
				callaza_i_alInfoNormal.Add(CALLAZA.INTRASTAT.CALLAZA_e_MenuInfo.Normal);
				callaza_i_alInfoNormal.Add(CALLAZA.INTRASTAT.CALLAZA_e_MenuInfo.Licence);
				// This pair is what the extended load adds and the extended unload deletes.
				callaza_i_alInfoExtended.Add(CALLAZA.INTRASTAT.CALLAZA_e_MenuInfo.Extended);
				callaza_i_alInfoExtended.Add(CALLAZA.INTRASTAT.CALLAZA_e_MenuInfo.LicenceExtended);
				// When the add-on is not active, Upgrade records are the only ones below level 1
				// that CALLAZA_m_CreateMenus builds.
				callaza_i_alInfoUpgrade.Add(CALLAZA.INTRASTAT.CALLAZA_e_MenuInfo.Upgrade);
			}
			catch (System.Exception ex) 
			{
				throw ex;
			}
		}

		/// <summary>
		/// Loads the menu description for the current message language and adds it to the module
		/// menu unless some of its items are already there.
		/// </summary>
		public override void CALLAZA_m_LoadCallazaMenu()
		{
			try
			{
				// The menu stays frozen for the whole change; the finally block unfreezes it even
				// when reading or creation throws.
				CALLAZA_m_FreezeMenu(true);

				// Refreshed here because the existence check and creation both start from this
				// item.
				callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();
				// Rebuilds the shared hashtable from the file. An empty result, caused by a
				// missing level1 table or missing language rows, makes the existence check false
				// and creation adds nothing.
				callaza_i_htMenus = CALLAZA_m_GetMenusDescription(base.CALLAZA_p_MenuFileName, base.CALLAZA_p_MenuSchema, CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
				// If any item of any entry is already present, creation is skipped completely, so
				// a second load does not add the tree again.
				if (!CALLAZA_m_ExistMenus())
				{
					CALLAZA_m_CreateMenus();
				}
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
			finally
			{
				CALLAZA_m_FreezeMenu(false);
			}
		}

		/// <summary>
		/// Removes every menu item found for the loaded entries and then empties the hashtable.
		/// Later extended load or unload calls find nothing to walk until the next full load.
		/// </summary>
		public override void CALLAZA_m_UnLoadCallazaMenu()
		{
			try
			{
				CALLAZA_m_FreezeMenu(true);

				callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();
				// Deletion walks the hashtable, so it has to run before the clear below.
				CALLAZA_m_DeleteMenus();
				callaza_i_htMenus.Clear();
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
			finally
			{
				CALLAZA_m_FreezeMenu(false);
			}
		}

		/// <summary>
		/// Adds the Extended-group items on top of the base menu. It acts only when the base menu
		/// is present and the extended flag is still false, so a repeated call after success does
		/// nothing.
		/// </summary>
		public override void CALLAZA_m_LoadCallazaExtendedMenu()
		{
			try
			{
				CALLAZA_m_FreezeMenu(true);

				callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();
				// Both tests must pass; without base items the extended records would have no
				// parents to attach to.
				if (CALLAZA_m_ExistMenus() && !CALLAZA_m_ExistMenusExtended())
				{
					CALLAZA_m_CreateMenusExtended();
				}
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
			finally
			{
				CALLAZA_m_FreezeMenu(false);
			}
		}

		/// <summary>
		/// Removes only the Extended-group items, leaves the base entries in place, and resets the
		/// extended flag.
		/// </summary>
		public override void CALLAZA_m_UnLoadCallazaExtendedMenu()
		{
			try
			{
				CALLAZA_m_FreezeMenu(true);

				callaza_i_sboModuleMenuItem = CALLAZA_m_GetModuleMenu();
				// Relies on the hashtable from the last full load; after a full unload it is empty
				// and nothing is removed.
				CALLAZA_m_DeleteMenusExtended();
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
			finally
			{
				CALLAZA_m_FreezeMenu(false);
			}
		}

		#endregion


		#region PRIVATE METHODS

		/// <summary>
		/// Reads the menu XML against its schema and turns each level1 row of the requested
		/// language, in id order, into one hashtable entry through CALLAZA_m_GetMenuDescription. A
		/// missing level1 table or missing language rows show a message box and return an empty
		/// hashtable instead of throwing. The DataSet is disposed in finally on every path.
		/// </summary>
		private Hashtable CALLAZA_m_GetMenusDescription(string callaza_a_sXmlFilePath, string callaza_a_sXmlSchemaPath, string callaza_a_sLng)
		{
			Hashtable callaza_tl_htMenus = new System.Collections.Hashtable();
			// Name of the top table; the nested tables level2 to level6 are reached through
			// relations named like level1_level2.
			string callaza_tl_sParentId = "level1";
			ArrayList callaza_tl_alMenuItem = new System.Collections.ArrayList();
			System.Data.DataSet callaza_tl_dsMenus = null;
		
			try
			{
				callaza_tl_dsMenus = new DataSet();
				try
				{
					// With CALLAZA_p_Sec set, the whole file is decrypted to a string before
					// parsing; otherwise the DataSet reads the path directly. In both cases the
					// schema is loaded first, so the XML fills the expected tables and relations.
					if (base.CALLAZA_p_AddOn.CALLAZA_p_Sec)
					{
						FileStream callaza_l_oFS = new FileStream(callaza_a_sXmlFilePath, FileMode.Open, FileAccess.Read);
						// The result is cast with as, so a non-string result becomes null;
						// StringReader then throws ArgumentNullException, which ends in the
						// not-found exception below.
						string callaza_l_sMenuText = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", callaza_l_oFS) as string;
						callaza_l_oFS.Close();

						callaza_tl_dsMenus.ReadXmlSchema(callaza_a_sXmlSchemaPath);
						StringReader callaza_l_oSR = new StringReader(callaza_l_sMenuText);
						callaza_tl_dsMenus.ReadXml(callaza_l_oSR, XmlReadMode.Auto);
						callaza_l_oSR.Close();
					}
					else 
					{
						callaza_tl_dsMenus.ReadXmlSchema(callaza_a_sXmlSchemaPath);
						// Plain mode reads the file as it is, so the same schema must describe
						// both the plain and the decrypted text.
						callaza_tl_dsMenus.ReadXml(callaza_a_sXmlFilePath);
					}
				}
				catch
				{
					// Any failure while opening, decrypting or parsing, not just a missing file,
					// surfaces as this single message naming both paths.
					throw new Exception("Menu File or Schema not found: " + callaza_a_sXmlFilePath + " / " + callaza_a_sXmlSchemaPath);
				}
				
				// The schema defines the tables, so a file that does not produce level1 rows is
				// reported as invalid here.
				if (callaza_tl_dsMenus.Tables.Contains(callaza_tl_sParentId))
				{
					string callaza_tl_sMainMenu = "";
					// The language code is spliced into the filter expression, and rows are sorted
					// by the id column, which fixes the order of the top entries.
					DataRow[] callaza_tl_drMenu1Rows = callaza_tl_dsMenus.Tables[callaza_tl_sParentId].Select("lng='"+callaza_a_sLng+"'","id");
					if (callaza_tl_drMenu1Rows.Length > 0)
					{
						foreach (DataRow callaza_tl_drMenu1 in callaza_tl_drMenu1Rows)
						{
							callaza_tl_alMenuItem = CALLAZA_m_GetMenuDescription(callaza_tl_drMenu1, callaza_a_sLng, out callaza_tl_sMainMenu);
							// Hashtable.Add throws on a duplicate key. Two top rows that give the
							// same key UID, including two that both found no prefixed UID, end the
							// load with an exception.
							callaza_tl_htMenus.Add(callaza_tl_sMainMenu,callaza_tl_alMenuItem);
						}
					}
					else
					{
						((SAP.IApplication)base.CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox("Selected Language not found in Menu File!",1,"","","");								
					}
				}
				else
				{
					((SAP.IApplication)base.CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox("Invalid Menu File!",1,"","","");
				}
			}
			catch (System.Exception ex) 
			{
				throw ex;
			}
			finally
			{
				// Runs after both the normal return and a rethrow, so the DataSet never outlives
				// the call.
				if (callaza_tl_dsMenus != null) callaza_tl_dsMenus.Dispose();
			}

			return callaza_tl_htMenus;
		}

		/// <summary>
		/// Flattens one level1 row and all its descendants down to level6 into ten-slot records in
		/// depth-first order. Through callaza_a_sMainMenu it returns the first UID on that walk
		/// that starts with the add-on's prefix and code. callaza_tl_iCnt is the current depth: it
		/// rises before each child loop and falls after it. Example: popup P with child A (no
		/// children) and child B (child C) gives 1/POPUP/P, 2/STRING/A, 2/POPUP/B, 3/STRING/C.
		/// </summary>
		private ArrayList CALLAZA_m_GetMenuDescription(DataRow callaza_tl_drMenuItem, string callaza_a_sLng, out string callaza_a_sMainMenu)
		{
			ArrayList callaza_tl_alMenuItem = new System.Collections.ArrayList();
			callaza_a_sMainMenu = "";
		
			// Depth counter written into slot 0 of each record; it starts at 1 for the row passed
			// in.
			int callaza_tl_iCnt = 1;
			int callaza_tl_iMaxMenu1;

			string callaza_tl_sParentId = "level1";
			string callaza_tl_sSubmenu1Id = "level2";
			string callaza_tl_sSubmenu2Id = "level3";
			string callaza_tl_sSubmenu3Id = "level4";
			string callaza_tl_sSubmenu4Id = "level5";
			string callaza_tl_sSubmenu5Id = "level6";

			string callaza_tl_sMenuItemUid = "";

			try
			{
				callaza_tl_iMaxMenu1 = callaza_tl_iCnt;
				// Each new record starts with the placeholder type "par", which is replaced by
				// STRING or POPUP once its child rows are known.
				callaza_tl_alMenuItem.Add(callaza_tl_iMaxMenu1.ToString());
				callaza_tl_alMenuItem.Add("par");
				// Columns are read by ordinal from ItemArray; each named column must exist in the
				// schema or the lookup throws.
				callaza_tl_sMenuItemUid = callaza_tl_drMenuItem.ItemArray.GetValue(callaza_tl_drMenuItem.Table.Columns["item"].Ordinal).ToString();
				// Only the first match is kept: once callaza_a_sMainMenu is non-empty, the same
				// expression returns it unchanged.
				callaza_a_sMainMenu = (callaza_a_sMainMenu == "" && callaza_tl_sMenuItemUid.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) ? callaza_tl_sMenuItemUid : callaza_a_sMainMenu;
				callaza_tl_alMenuItem.Add(callaza_tl_sMenuItemUid); 
				// The following values fill slots 3 to 9 in the order caption, info, image,
				// beforeitem, modul, submodul, demo; the creation code reads them back by these
				// offsets.
				callaza_tl_alMenuItem.Add(callaza_tl_drMenuItem.ItemArray.GetValue(callaza_tl_drMenuItem.Table.Columns["txt"].Ordinal));
				callaza_tl_alMenuItem.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_tl_drMenuItem.ItemArray.GetValue(callaza_tl_drMenuItem.Table.Columns["info"].Ordinal).ToString()));
				callaza_tl_alMenuItem.Add(callaza_tl_drMenuItem.ItemArray.GetValue(callaza_tl_drMenuItem.Table.Columns["img"].Ordinal));
				callaza_tl_alMenuItem.Add(callaza_tl_drMenuItem.ItemArray.GetValue(callaza_tl_drMenuItem.Table.Columns["beforeitem"].Ordinal));
				callaza_tl_alMenuItem.Add(callaza_tl_drMenuItem.ItemArray.GetValue(callaza_tl_drMenuItem.Table.Columns["modul"].Ordinal));
				callaza_tl_alMenuItem.Add(callaza_tl_drMenuItem.ItemArray.GetValue(callaza_tl_drMenuItem.Table.Columns["submodul"].Ordinal));
				callaza_tl_alMenuItem.Add(callaza_tl_drMenuItem.ItemArray.GetValue(callaza_tl_drMenuItem.Table.Columns["demo"].Ordinal));


				// Child rows come through the DataSet relation named after the parent and child
				// tables; GetChildRows throws if the schema lacks that relation.
				DataRow[] callaza_tl_drSubmenu1Rows = callaza_tl_drMenuItem.GetChildRows(callaza_tl_sParentId +  "_" + callaza_tl_sSubmenu1Id);
				if (callaza_tl_drSubmenu1Rows.Length == 0)
				{
					// Looks for a record at the current level that still has type "par". Earlier
					// records at this level were already resolved, so only the one just added
					// matches, and it becomes a STRING leaf because there are no child rows.
					for (int i = 0; i < callaza_tl_alMenuItem.Count; i+=10)
					{
						if (callaza_tl_alMenuItem[i].ToString() == callaza_tl_iMaxMenu1.ToString() & callaza_tl_alMenuItem[i+1].ToString() == "par")
						{
							callaza_tl_alMenuItem[i+1] = "STRING";
						}
					}
				}
				else
				{
					// With child rows present, the same record becomes POPUP; at creation this
					// selects mt_POPUP so that items can be added under it.
					for (int i = 0; i < callaza_tl_alMenuItem.Count; i+=10)
					{
						if (callaza_tl_alMenuItem[i].ToString() == callaza_tl_iMaxMenu1.ToString() & callaza_tl_alMenuItem[i+1].ToString() == "par")
						{
							callaza_tl_alMenuItem[i+1] = "POPUP";
						}
					}
				}

				// Moves one level deeper before adding children; the matching decrement after the
				// loop restores it, so siblings share a level.
				callaza_tl_iCnt++;

				// Each child is appended right after its parent's subtree so far, which gives the
				// depth-first order that CALLAZA_m_CreateMenus needs to find parents.
				foreach (DataRow callaza_tl_drSubmenu1 in callaza_tl_drSubmenu1Rows)
				{
					callaza_tl_alMenuItem.Add(callaza_tl_iCnt.ToString());
					callaza_tl_alMenuItem.Add("par");
					callaza_tl_sMenuItemUid = callaza_tl_drSubmenu1.ItemArray.GetValue(callaza_tl_drSubmenu1.Table.Columns["item"].Ordinal).ToString();
					callaza_a_sMainMenu = (callaza_a_sMainMenu == "" && callaza_tl_sMenuItemUid.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) ? callaza_tl_sMenuItemUid : callaza_a_sMainMenu;
					callaza_tl_alMenuItem.Add(callaza_tl_sMenuItemUid);
					callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu1.ItemArray.GetValue(callaza_tl_drSubmenu1.Table.Columns["txt"].Ordinal));
					callaza_tl_alMenuItem.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_tl_drSubmenu1.ItemArray.GetValue(callaza_tl_drSubmenu1.Table.Columns["info"].Ordinal).ToString()));
					callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu1.ItemArray.GetValue(callaza_tl_drSubmenu1.Table.Columns["img"].Ordinal));
					callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu1.ItemArray.GetValue(callaza_tl_drSubmenu1.Table.Columns["beforeitem"].Ordinal));
					callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu1.ItemArray.GetValue(callaza_tl_drSubmenu1.Table.Columns["modul"].Ordinal));
					callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu1.ItemArray.GetValue(callaza_tl_drSubmenu1.Table.Columns["submodul"].Ordinal));
					callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu1.ItemArray.GetValue(callaza_tl_drSubmenu1.Table.Columns["demo"].Ordinal));
				
					
					// Same pattern one level down: add the record, read its children through
					// level2_level3, then resolve "par" from their count.
					DataRow[] callaza_tl_drSubmenu2Rows = callaza_tl_drSubmenu1.GetChildRows(callaza_tl_sSubmenu1Id + "_" + callaza_tl_sSubmenu2Id);
					if (callaza_tl_drSubmenu2Rows.Length == 0)
					{
						for (int i = 0; i < callaza_tl_alMenuItem.Count; i+=10)
						{
							if (callaza_tl_alMenuItem[i].ToString() == callaza_tl_iCnt.ToString() & callaza_tl_alMenuItem[i+1].ToString() == "par")
							{
								callaza_tl_alMenuItem[i+1] = "STRING";
							}
						}
					}
					else
					{
						for (int i = 0; i < callaza_tl_alMenuItem.Count; i+=10)
						{
							if (callaza_tl_alMenuItem[i].ToString() == callaza_tl_iCnt.ToString() & callaza_tl_alMenuItem[i+1].ToString() == "par")
							{
								callaza_tl_alMenuItem[i+1] = "POPUP";
							}
						}
					}

					callaza_tl_iCnt++;


					foreach (DataRow callaza_tl_drSubmenu2 in callaza_tl_drSubmenu2Rows)
					{
						callaza_tl_alMenuItem.Add(callaza_tl_iCnt.ToString());
						callaza_tl_alMenuItem.Add("par");
						callaza_tl_sMenuItemUid = callaza_tl_drSubmenu2.ItemArray.GetValue(callaza_tl_drSubmenu2.Table.Columns["item"].Ordinal).ToString();
						callaza_a_sMainMenu = (callaza_a_sMainMenu == "" && callaza_tl_sMenuItemUid.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) ? callaza_tl_sMenuItemUid : callaza_a_sMainMenu;
						callaza_tl_alMenuItem.Add(callaza_tl_sMenuItemUid);
						callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu2.ItemArray.GetValue(callaza_tl_drSubmenu2.Table.Columns["txt"].Ordinal));
						callaza_tl_alMenuItem.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_tl_drSubmenu2.ItemArray.GetValue(callaza_tl_drSubmenu2.Table.Columns["info"].Ordinal).ToString()));
						callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu2.ItemArray.GetValue(callaza_tl_drSubmenu2.Table.Columns["img"].Ordinal));
						callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu2.ItemArray.GetValue(callaza_tl_drSubmenu2.Table.Columns["beforeitem"].Ordinal));
						callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu2.ItemArray.GetValue(callaza_tl_drSubmenu2.Table.Columns["modul"].Ordinal));
						callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu2.ItemArray.GetValue(callaza_tl_drSubmenu2.Table.Columns["submodul"].Ordinal));
						callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu2.ItemArray.GetValue(callaza_tl_drSubmenu2.Table.Columns["demo"].Ordinal));



						// Third level of the same pattern, through the level3_level4 relation.
						DataRow[] callaza_tl_drSubmenu3Rows = callaza_tl_drSubmenu2.GetChildRows(callaza_tl_sSubmenu2Id + "_" + callaza_tl_sSubmenu3Id);
						if (callaza_tl_drSubmenu3Rows.Length == 0)
						{
							for (int i = 0; i < callaza_tl_alMenuItem.Count; i+=10)
							{
								if (callaza_tl_alMenuItem[i].ToString() == callaza_tl_iCnt.ToString() & callaza_tl_alMenuItem[i+1].ToString() == "par")
								{
									callaza_tl_alMenuItem[i+1] = "STRING";
								}
							}
						}
						else
						{
							for (int i = 0; i < callaza_tl_alMenuItem.Count; i+=10)
							{
								if (callaza_tl_alMenuItem[i].ToString() == callaza_tl_iCnt.ToString() & callaza_tl_alMenuItem[i+1].ToString() == "par")
								{
									callaza_tl_alMenuItem[i+1] = "POPUP";
								}
							}
						}

						callaza_tl_iCnt++;


						foreach (DataRow callaza_tl_drSubmenu3 in callaza_tl_drSubmenu3Rows)
						{
							callaza_tl_alMenuItem.Add(callaza_tl_iCnt.ToString());
							callaza_tl_alMenuItem.Add("par");
							callaza_tl_sMenuItemUid = callaza_tl_drSubmenu3.ItemArray.GetValue(callaza_tl_drSubmenu3.Table.Columns["item"].Ordinal).ToString();
							callaza_a_sMainMenu = (callaza_a_sMainMenu == "" && callaza_tl_sMenuItemUid.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) ? callaza_tl_sMenuItemUid : callaza_a_sMainMenu;
							callaza_tl_alMenuItem.Add(callaza_tl_sMenuItemUid);
							callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu3.ItemArray.GetValue(callaza_tl_drSubmenu3.Table.Columns["txt"].Ordinal));
							callaza_tl_alMenuItem.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_tl_drSubmenu3.ItemArray.GetValue(callaza_tl_drSubmenu3.Table.Columns["info"].Ordinal).ToString()));
							callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu3.ItemArray.GetValue(callaza_tl_drSubmenu3.Table.Columns["img"].Ordinal));
							callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu3.ItemArray.GetValue(callaza_tl_drSubmenu3.Table.Columns["beforeitem"].Ordinal));
							callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu3.ItemArray.GetValue(callaza_tl_drSubmenu3.Table.Columns["modul"].Ordinal));
							callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu3.ItemArray.GetValue(callaza_tl_drSubmenu3.Table.Columns["submodul"].Ordinal));
							callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu3.ItemArray.GetValue(callaza_tl_drSubmenu3.Table.Columns["demo"].Ordinal));



							// Fourth level, through level4_level5.
							DataRow[] callaza_tl_drSubmenu4Rows = callaza_tl_drSubmenu3.GetChildRows(callaza_tl_sSubmenu3Id + "_" + callaza_tl_sSubmenu4Id);
							if (callaza_tl_drSubmenu4Rows.Length == 0)
							{
								for (int i = 0; i < callaza_tl_alMenuItem.Count; i+=10)
								{
									if (callaza_tl_alMenuItem[i].ToString() == callaza_tl_iCnt.ToString() & callaza_tl_alMenuItem[i+1].ToString() == "par")
									{
										callaza_tl_alMenuItem[i+1] = "STRING";
									}
								}
							}
							else
							{
								for (int i = 0; i < callaza_tl_alMenuItem.Count; i+=10)
								{
									if (callaza_tl_alMenuItem[i].ToString() == callaza_tl_iCnt.ToString() & callaza_tl_alMenuItem[i+1].ToString() == "par")
									{
										callaza_tl_alMenuItem[i+1] = "POPUP";
									}
								}
							}

							callaza_tl_iCnt++;

							foreach (DataRow callaza_tl_drSubmenu4 in callaza_tl_drSubmenu4Rows)
							{
								callaza_tl_alMenuItem.Add(callaza_tl_iCnt.ToString());
								callaza_tl_alMenuItem.Add("par");
								callaza_tl_sMenuItemUid = callaza_tl_drSubmenu4.ItemArray.GetValue(callaza_tl_drSubmenu4.Table.Columns["item"].Ordinal).ToString();
								callaza_a_sMainMenu = (callaza_a_sMainMenu == "" && callaza_tl_sMenuItemUid.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) ? callaza_tl_sMenuItemUid : callaza_a_sMainMenu;
								callaza_tl_alMenuItem.Add(callaza_tl_sMenuItemUid);
								callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu4.ItemArray.GetValue(callaza_tl_drSubmenu4.Table.Columns["txt"].Ordinal));
								callaza_tl_alMenuItem.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_tl_drSubmenu4.ItemArray.GetValue(callaza_tl_drSubmenu4.Table.Columns["info"].Ordinal).ToString()));
								callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu4.ItemArray.GetValue(callaza_tl_drSubmenu4.Table.Columns["img"].Ordinal));
								callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu4.ItemArray.GetValue(callaza_tl_drSubmenu4.Table.Columns["beforeitem"].Ordinal));
								callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu4.ItemArray.GetValue(callaza_tl_drSubmenu4.Table.Columns["modul"].Ordinal));
								callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu4.ItemArray.GetValue(callaza_tl_drSubmenu4.Table.Columns["submodul"].Ordinal));
								callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu4.ItemArray.GetValue(callaza_tl_drSubmenu4.Table.Columns["demo"].Ordinal));

								// Fifth level, through level5_level6; this is the deepest relation
								// the walk reads.
								DataRow[] callaza_tl_drSubmenu5Rows = callaza_tl_drSubmenu4.GetChildRows(callaza_tl_sSubmenu4Id + "_" + callaza_tl_sSubmenu5Id);
								if (callaza_tl_drSubmenu5Rows.Length == 0)
								{
									for (int i = 0; i < callaza_tl_alMenuItem.Count; i+=10)
									{
										if (callaza_tl_alMenuItem[i].ToString() == callaza_tl_iCnt.ToString() & callaza_tl_alMenuItem[i+1].ToString() == "par")
										{
											callaza_tl_alMenuItem[i+1] = "STRING";
										}
									}
								}
								else
								{
									for (int i = 0; i < callaza_tl_alMenuItem.Count; i+=10)
									{
										if (callaza_tl_alMenuItem[i].ToString() == callaza_tl_iCnt.ToString() & callaza_tl_alMenuItem[i+1].ToString() == "par")
										{
											callaza_tl_alMenuItem[i+1] = "POPUP";
										}
									}
								}

								callaza_tl_iCnt++;

								foreach (DataRow callaza_tl_drSubmenu5 in callaza_tl_drSubmenu5Rows)
								{
									// Level-6 records are written as STRING directly, because the
									// walk reads no relation below level6.
									callaza_tl_alMenuItem.Add(callaza_tl_iCnt.ToString());
									callaza_tl_alMenuItem.Add("STRING");
									callaza_tl_sMenuItemUid = callaza_tl_drSubmenu5.ItemArray.GetValue(callaza_tl_drSubmenu5.Table.Columns["item"].Ordinal).ToString();
									callaza_a_sMainMenu = (callaza_a_sMainMenu == "" && callaza_tl_sMenuItemUid.StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode)) ? callaza_tl_sMenuItemUid : callaza_a_sMainMenu;
									callaza_tl_alMenuItem.Add(callaza_tl_sMenuItemUid);
									callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu5.ItemArray.GetValue(callaza_tl_drSubmenu5.Table.Columns["txt"].Ordinal));
									callaza_tl_alMenuItem.Add(CALLAZA_m_ConvertStringToMenuInfo(callaza_tl_drSubmenu5.ItemArray.GetValue(callaza_tl_drSubmenu5.Table.Columns["info"].Ordinal).ToString()));
									callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu5.ItemArray.GetValue(callaza_tl_drSubmenu5.Table.Columns["img"].Ordinal));
									callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu5.ItemArray.GetValue(callaza_tl_drSubmenu5.Table.Columns["beforeitem"].Ordinal));
									callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu5.ItemArray.GetValue(callaza_tl_drSubmenu5.Table.Columns["modul"].Ordinal));
									callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu5.ItemArray.GetValue(callaza_tl_drSubmenu5.Table.Columns["submodul"].Ordinal));
									callaza_tl_alMenuItem.Add(callaza_tl_drSubmenu5.ItemArray.GetValue(callaza_tl_drSubmenu5.Table.Columns["demo"].Ordinal));

								}

								// Each decrement undoes the increment made before the child loop
								// at that depth; after the last one the counter is back to 1.
								callaza_tl_iCnt--;

							}

							callaza_tl_iCnt--;

						}

						callaza_tl_iCnt--;

					}

					callaza_tl_iCnt--;

				}

				callaza_tl_iCnt--;
			}
			catch (System.Exception ex) 
			{
				throw ex;
			}

			// The list holds 10 slots per node, so its count is always a multiple of 10.
			return callaza_tl_alMenuItem;
		}

		/// <summary>
		/// Casts the first character of the info column to the enum, so the character's code must
		/// equal the value of an enum member. An empty info value throws IndexOutOfRangeException.
		/// </summary>
		private CALLAZA_e_MenuInfo CALLAZA_m_ConvertStringToMenuInfo(string callaza_a_sString)
		{
			return (CALLAZA_e_MenuInfo)callaza_a_sString.ToCharArray()[0];
		}

		/// <summary>
		/// Reports whether any loaded entry already has an item under the module menu. An exception
		/// from the SAP calls is swallowed and the count gathered so far decides, so a failure on
		/// the first entry reads as "no menus".
		/// </summary>
		private bool CALLAZA_m_ExistMenus()
		{
			bool callaza_l_bExistMenu = false;
			int callaza_l_iExistMenu1 = 0; 
			
			try
			{
				foreach (DictionaryEntry de in callaza_i_htMenus)
				{		
					// Checks one entry's whole subtree, starting from the module menu.
					callaza_l_bExistMenu = CALLAZA_m_ExistSelectedChilds(callaza_i_sboModuleMenuItem,de);
					callaza_l_iExistMenu1 += (callaza_l_bExistMenu) ? 1 : 0;
				}
			}
			catch
			{
			}
			// True if at least one entry matched; the loop variable alone would only reflect the
			// last entry.
			callaza_l_bExistMenu = ((callaza_l_iExistMenu1) > 0) ? true : false;
			return callaza_l_bExistMenu;
		}

		/// <summary>
		/// Makes no SAP lookup: the answer is the in-memory flag only, so items added or removed by
		/// other code are not reflected.
		/// </summary>
		private bool CALLAZA_m_ExistMenusExtended()
		{
			return CALLAZA_p_MenuUserExtended;
		}

		/// <summary>
		/// Searches under a SAP menu for an item of this entry. A listed UID that begins with the
		/// entry key counts as found. Listed items without that prefix that are popups are searched
		/// after the loop, so the search descends only through popups the menu file itself names,
		/// such as existing module menus used as parents.
		/// </summary>
		private bool CALLAZA_m_ExistSelectedChilds(SAP.MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu)
		{
			bool callaza_l_bRet = false;
			string callaza_tl_sMenuId = callaza_a_deMenu.Key.ToString();
			ArrayList callaza_tl_alMenu = (ArrayList) callaza_a_deMenu.Value;
			string callaza_tl_sParentUid = callaza_a_sboParentMenuItem.UID;

			ArrayList callaza_tl_alPopupMenu = new System.Collections.ArrayList();

			foreach (SAP.MenuItem callaza_tl_sboSubmenu in callaza_a_sboParentMenuItem.SubMenus)
			{
				string callaza_tl_sMenuUID = callaza_tl_sboSubmenu.UID;
				if (callaza_tl_alMenu.Contains(callaza_tl_sMenuUID))
				{
					// IndexOf(key, 0) == 0 is a starts-with test; for key X1 it matches X1 and
					// X1_A but not A_X1.
					if (callaza_tl_sboSubmenu.UID.IndexOf(callaza_tl_sMenuId,0) == 0)
					{
						return true;
					}
					else
					{
						 if (callaza_tl_sboSubmenu.Type == SAP.BoMenuType.mt_POPUP)
						 {
							callaza_tl_alPopupMenu.Add(callaza_tl_sboSubmenu);
						 }
					}
				}
			}

			// Recursion returns on the first hit, so at most one matching item has to be found.
			foreach (SAP.MenuItem callaza_tl_sboPopupMenu in callaza_tl_alPopupMenu)
			{
				if (CALLAZA_m_ExistSelectedChilds(callaza_tl_sboPopupMenu,callaza_a_deMenu))
				{
					return true;
				}
			}

			return callaza_l_bRet;
		}

		/// <summary>
		/// Deletes, for each loaded entry, every item found the same way as in
		/// CALLAZA_m_ExistSelectedChilds. Exceptions pass to the unload caller, whose finally
		/// unfreezes the menu.
		/// </summary>
		private void CALLAZA_m_DeleteMenus()
		{
			try
			{
				foreach (DictionaryEntry de in callaza_i_htMenus)
				{
					CALLAZA_m_DeleteSelectedChilds(callaza_i_sboModuleMenuItem,de);
				}
			}
			catch (System.Exception ex ) 
			{
				throw ex;
			}
		}

		/// <summary>
		/// Removes the Extended-group records of every entry from below that entry's top item, then
		/// clears the flag. The flag stays set if any deletion throws.
		/// </summary>
		private void CALLAZA_m_DeleteMenusExtended()
		{
			try
			{
				foreach (DictionaryEntry de in callaza_i_htMenus)
				{
					CALLAZA_m_DeleteSelectedMenu(callaza_i_sboModuleMenuItem,de,callaza_i_alInfoExtended);
				}
				CALLAZA_p_MenuUserExtended = false;
			}
			catch (System.Exception ex ) 
			{
				throw ex;
			}
		}

		/// <summary>
		/// Removes an item and everything beneath it, depth first. Reading SubMenus of an item that
		/// has none may throw; that is caught and treated as having no children. In both branches
		/// the item itself is then removed from its parent.
		/// </summary>
		private void CALLAZA_m_DeleteMenuTree(SAP.MenuItem callaza_a_sboParentMenuItem, SAP.MenuItem callaza_a_sboMenuItem)
		{
			SAP.Menus callaza_tl_sboSubmenus = null;
			try 
			{
				callaza_tl_sboSubmenus = callaza_a_sboMenuItem.SubMenus;
			}
			catch 
			{
			}
			if (callaza_tl_sboSubmenus != null)
			{	
				// Removal runs from the last index down, so earlier indexes stay valid while the
				// collection shrinks; with three children the loop visits 2, 1, 0.
				for (int i = callaza_tl_sboSubmenus.Count-1; i > -1 ; i--)
				{
					SAP.MenuItem callaza_tl_sboSubmenu = callaza_tl_sboSubmenus.Item(i);
					CALLAZA_m_DeleteMenuTree(callaza_a_sboMenuItem,callaza_tl_sboSubmenu);
				}
				// The parent collection removes the item by reference after all its children are
				// gone.
				callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);

			}
			else
			{
				callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);
			}
		}

		/// <summary>
		/// Collects the UIDs of this entry's records whose info is in callaza_a_alInfo, then
		/// deletes the matching items found below the entry's top item. Nothing is touched when no
		/// record matches. Item(key) assumes the top item exists under callaza_a_sboParentMenuItem.
		/// </summary>
		private void CALLAZA_m_DeleteSelectedMenu(SAP.MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu, ArrayList callaza_a_alInfo)
		{
			CALLAZA_e_MenuInfo callaza_tl_eMenuInfo;
			ArrayList callaza_tl_alMenu = new System.Collections.ArrayList();
			ArrayList callaza_tl_alMenuSelected = new System.Collections.ArrayList();
			string callaza_tl_sMenuId = callaza_a_deMenu.Key.ToString();
			callaza_tl_alMenu = (ArrayList) callaza_a_deMenu.Value;
			// Slot 4 is the info value and slot 2 the UID of each ten-slot record.
			for (int i=0; i < callaza_tl_alMenu.Count; i+=10)
			{
				callaza_tl_eMenuInfo = (CALLAZA_e_MenuInfo)callaza_tl_alMenu[i+4];
				if (callaza_a_alInfo.Contains(callaza_tl_eMenuInfo))
				{
					callaza_tl_alMenuSelected.Add(callaza_tl_alMenu[i+2]);
				}
			}

			if (callaza_tl_alMenuSelected.Count > 0)
			{
				// The entry key is the UID of the top item, so it is looked up directly under the
				// module menu.
				SAP.MenuItem callaza_tl_sboMenuItem = callaza_a_sboParentMenuItem.SubMenus.Item(callaza_tl_sMenuId);
				SAP.Menus callaza_tl_sboSubmenus = callaza_tl_sboMenuItem.SubMenus;
				if (callaza_tl_sboSubmenus != null)
				{	
					// Runs backwards so that removing a child does not shift the indexes still to
					// be visited.
					for (int i = callaza_tl_sboSubmenus.Count-1; i > -1 ; i--)
					{
						SAP.MenuItem callaza_tl_sboSubmenu = callaza_tl_sboSubmenus.Item(i);
						// A selected child is removed with its whole subtree if it is a popup,
						// otherwise by UID. An unselected child is searched one level further by
						// CALLAZA_m_DeleteSelectedSubmenu.
						if (callaza_tl_alMenuSelected.Contains(callaza_tl_sboSubmenu.UID))
						{
							if (callaza_tl_sboSubmenu.Type == SAP.BoMenuType.mt_POPUP)
							{
								CALLAZA_m_DeleteMenuTree(callaza_tl_sboMenuItem,callaza_tl_sboSubmenu);
							}
							else
							{
								callaza_tl_sboMenuItem.SubMenus.RemoveEx(callaza_tl_sboSubmenu.UID);
							}
						}
						else
						{
							CALLAZA_m_DeleteSelectedSubmenu(callaza_tl_sboMenuItem,callaza_tl_sboSubmenu,callaza_tl_alMenuSelected);
						}
					}
				}
				else
				{
					// Without submenus, the top item itself is removed if it was selected.
					if(callaza_tl_alMenuSelected.Contains(callaza_tl_sboMenuItem.UID))
					{
						callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_tl_sboMenuItem);
					}
				}
			}
		}

		/// <summary>
		/// One more level of the selective delete. It removes the selected direct children of
		/// callaza_a_sboMenuItem, or the item itself when the item has no submenus and is selected.
		/// It looks only at direct children and does not call itself.
		/// </summary>
		private void CALLAZA_m_DeleteSelectedSubmenu(SAP.MenuItem callaza_a_sboParentMenuItem, SAP.MenuItem callaza_a_sboMenuItem, ArrayList callaza_a_alMenuSelected)
		{
			SAP.Menus callaza_tl_sboSubmenus = callaza_a_sboMenuItem.SubMenus;
			if (callaza_tl_sboSubmenus != null)
			{	
				for (int i = callaza_tl_sboSubmenus.Count-1; i > -1 ; i--)
				{
					SAP.MenuItem callaza_tl_sboSubmenu = callaza_tl_sboSubmenus.Item(i);
					if (callaza_a_alMenuSelected.Contains(callaza_tl_sboSubmenu.UID))
					{
						if (callaza_tl_sboSubmenu.Type == SAP.BoMenuType.mt_POPUP)
						{
							CALLAZA_m_DeleteMenuTree(callaza_a_sboMenuItem,callaza_tl_sboSubmenu);
						}
						else
						{
							callaza_a_sboMenuItem.SubMenus.RemoveEx(callaza_tl_sboSubmenu.UID);
						}
					}
				}
			}
			else
			{
				if(callaza_a_alMenuSelected.Contains(callaza_a_sboMenuItem.UID))
				{
					callaza_a_sboParentMenuItem.SubMenus.Remove(callaza_a_sboMenuItem);
				}
			}
		}

		/// <summary>
		/// Deletes every item under the given menu that is listed for this entry and starts with
		/// the entry key, together with its subtree. It recurses into listed popups without that
		/// prefix, as CALLAZA_m_ExistSelectedChilds does. Popups are collected first and searched
		/// after the loop over the parent's submenus.
		/// </summary>
		private void CALLAZA_m_DeleteSelectedChilds(SAP.MenuItem callaza_a_sboParentMenuItem, DictionaryEntry callaza_a_deMenu)
		{
			string callaza_tl_sMenuId = callaza_a_deMenu.Key.ToString();
			ArrayList callaza_tl_alMenu = (ArrayList) callaza_a_deMenu.Value;
			ArrayList callaza_tl_alPopupMenu = new System.Collections.ArrayList();
			string callaza_tl_sParentUid = callaza_a_sboParentMenuItem.UID;

			// An empty parent skips straight to the popup loop, which then has nothing to visit.
			if (callaza_a_sboParentMenuItem.SubMenus.Count > 0)
			{
				foreach (SAP.MenuItem callaza_tl_sboSubmenu in callaza_a_sboParentMenuItem.SubMenus)
				{
					string callaza_tl_sMenuUID = callaza_tl_sboSubmenu.UID;
					if (callaza_tl_alMenu.Contains(callaza_tl_sMenuUID))
					{
						if (callaza_tl_sboSubmenu.UID.IndexOf(callaza_tl_sMenuId,0) == 0)
						{
							// The whole subtree goes with the item, so its children are not
							// searched separately.
							CALLAZA_m_DeleteMenuTree(callaza_a_sboParentMenuItem,callaza_tl_sboSubmenu);
						}
						else
						{
							if (callaza_tl_sboSubmenu.Type == SAP.BoMenuType.mt_POPUP)
							{
								callaza_tl_alPopupMenu.Add(callaza_tl_sboSubmenu);
							}
						}
					}
				}
			}

			foreach (SAP.MenuItem callaza_tl_sboPopupMenu in callaza_tl_alPopupMenu)
			{
				CALLAZA_m_DeleteSelectedChilds(callaza_tl_sboPopupMenu,callaza_a_deMenu);
			}
		}

		/// <summary>
		/// Adds the loaded entries to the module menu. With an active add-on, every Normal or
		/// Licence record that passes CALLAZA_m_IsPermittedMenuItem is added under the last item
		/// built one level up. With an inactive add-on, only entries containing Upgrade records are
		/// processed: level 1 is always placed and deeper Upgrade records are added. Their missing
		/// ancestors are rebuilt on demand from the key tables of CALLAZA_m_GetMenuStructure.
		/// </summary>
		private void CALLAZA_m_CreateMenus()
		{
			try 
			{
				// Last item placed or found at each level. A record at level n attaches to the
				// item one level up, so records must arrive in the depth-first order produced by
				// CALLAZA_m_GetMenuDescription.
				SAP.MenuItem callaza_tl_sboP1 = null;
				SAP.MenuItem callaza_tl_sboP2 = null;
				SAP.MenuItem callaza_tl_sboP3 = null;
				SAP.MenuItem callaza_tl_sboP4 = null;
				SAP.MenuItem callaza_tl_sboP5 = null;
				SAP.MenuItem callaza_tl_sboP6 = null;
				ArrayList callaza_tl_alMenu = new System.Collections.ArrayList();
				int callaza_tl_iItemPosition = 0;
				string callaza_tl_sItemCaption = "";
				bool callaza_tl_bIsPermitted = true;
				CALLAZA_e_MenuInfo callaza_tl_eMenuInfo;
				
				foreach (DictionaryEntry de in callaza_i_htMenus)
				{
					callaza_tl_alMenu = (ArrayList) de.Value;
				
					// The add-on's active state selects between the normal build and the
					// upgrade-only build below.
					if (base.CALLAZA_p_AddOn.CALLAZA_p_AddOnActive )
					{
						for (int i = 0; i < callaza_tl_alMenu.Count; i+=10)
						{
							callaza_tl_eMenuInfo = (CALLAZA_e_MenuInfo)callaza_tl_alMenu[i+4];
							// Records outside the normal group are skipped without changing any
							// parent variable.
							if (callaza_i_alInfoNormal.Contains(callaza_tl_eMenuInfo))
							{
								// Permission is checked per record; a refused record is skipped
								// and leaves the parent variables as they were.
								callaza_tl_bIsPermitted = CALLAZA_m_IsPermittedMenuItem(ref callaza_tl_alMenu, i);

								switch(callaza_tl_alMenu[i].ToString()) 
								{

									case "1":
										if (callaza_tl_bIsPermitted) 
										{
											// A UID with the add-on prefix and code is always
											// added. Any other UID is added only when missing;
											// otherwise the existing item is reused as the parent,
											// which lets the file hang add-on items under menus
											// already in the module.
											if (callaza_tl_alMenu[i+2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) || !callaza_i_sboModuleMenuItem.SubMenus.Exists(callaza_tl_alMenu[i+2].ToString()))
											{
												// An empty beforeitem appends at the end (position
												// equals the current count). Otherwise the item goes
												// right after the named sibling, or at the end when
												// that sibling is not found. Example: siblings A, B,
												// C with beforeitem B give position 2.
												if (callaza_tl_alMenu[i+6].ToString() == "")
												{
													callaza_tl_iItemPosition = callaza_i_sboModuleMenuItem.SubMenus.Count;
												}
												else
												{
													callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, callaza_tl_alMenu[i+6].ToString());
													callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_i_sboModuleMenuItem.SubMenus.Count : callaza_tl_iItemPosition;
												}
												// The caption is the txt value, plus the demo suffix
												// when demo mode is on and the record's demo flag is
												// Y.
												callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
												if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
												{
													callaza_tl_sboP1 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
												}
												else
												{
													callaza_tl_sboP1 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
												}
												// An image is set only when a name is given and the
												// file exists.
												CALLAZA_m_SetMenuItemImage(callaza_tl_sboP1, callaza_tl_alMenu, i);	
											}
											else
											{
												// The reused item becomes the level-1 parent for the
												// records that follow.
												callaza_tl_sboP1 = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
										break;

									// Levels 2 to 5 repeat the level-1 steps with the item from
									// the level above as parent, and store the result for the next
									// level.
									case "2":
										if (callaza_tl_bIsPermitted) 
										{
											if (callaza_tl_alMenu[i+2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) || !callaza_tl_sboP1.SubMenus.Exists(callaza_tl_alMenu[i+2].ToString()))
											{
												if (callaza_tl_alMenu[i+6].ToString() == "")
												{
													callaza_tl_iItemPosition = callaza_tl_sboP1.SubMenus.Count;
												}
												else
												{
													callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP1, callaza_tl_alMenu[i+6].ToString());
													callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP1.SubMenus.Count : callaza_tl_iItemPosition;
												}
												callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
												if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
												{
													callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
												}
												else
												{
													callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
												}
												CALLAZA_m_SetMenuItemImage(callaza_tl_sboP2, callaza_tl_alMenu, i);	
											}
											else
											{
												callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
										break;
							
									case "3":
										if (callaza_tl_bIsPermitted) 
										{
											if (callaza_tl_alMenu[i+2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) || !callaza_tl_sboP2.SubMenus.Exists(callaza_tl_alMenu[i+2].ToString()))
											{
												if (callaza_tl_alMenu[i+6].ToString() == "")
												{
													callaza_tl_iItemPosition = callaza_tl_sboP2.SubMenus.Count;
												}
												else
												{
													callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP2, callaza_tl_alMenu[i+6].ToString());
													callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP2.SubMenus.Count : callaza_tl_iItemPosition;
												}
												callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
												if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
												{
													callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
												}
												else
												{
													callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
												}
												CALLAZA_m_SetMenuItemImage(callaza_tl_sboP3, callaza_tl_alMenu, i);	
											}
											else
											{
												callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}				
										break;

									case "4":
										if (callaza_tl_bIsPermitted) 
										{
											if (callaza_tl_alMenu[i+2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) || !callaza_tl_sboP3.SubMenus.Exists(callaza_tl_alMenu[i+2].ToString()))
											{
												if (callaza_tl_alMenu[i+6].ToString() == "")
												{
													callaza_tl_iItemPosition = callaza_tl_sboP3.SubMenus.Count;
												}
												else
												{
													callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP3, callaza_tl_alMenu[i+6].ToString());
													callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP3.SubMenus.Count : callaza_tl_iItemPosition;
												}
												callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
												if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
												{
													callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
												}
												else
												{
													callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
												}
												CALLAZA_m_SetMenuItemImage(callaza_tl_sboP4, callaza_tl_alMenu, i);	
											}
											else
											{
												callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}				
										break;

									case "5":
										if (callaza_tl_bIsPermitted) 
										{
											if (callaza_tl_alMenu[i+2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) || !callaza_tl_sboP4.SubMenus.Exists(callaza_tl_alMenu[i+2].ToString()))
											{
												if (callaza_tl_alMenu[i+6].ToString() == "")
												{
													callaza_tl_iItemPosition = callaza_tl_sboP4.SubMenus.Count;
												}
												else
												{
													callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP4, callaza_tl_alMenu[i+6].ToString());
													callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP4.SubMenus.Count : callaza_tl_iItemPosition;
												}
												callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
												if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
												{
													callaza_tl_sboP5 = callaza_tl_sboP4.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
												}
												else
												{
													callaza_tl_sboP5 = callaza_tl_sboP4.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
												}
												CALLAZA_m_SetMenuItemImage(callaza_tl_sboP5, callaza_tl_alMenu, i);	
											}
											else
											{
												callaza_tl_sboP5 = callaza_tl_sboP4.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}				
										break; 
								
									// Level 6 has no prefix or existence check and always adds the
									// item.
									case "6":
										if (callaza_tl_bIsPermitted) 
										{
											if (callaza_tl_alMenu[i+6].ToString() == "")
											{
												callaza_tl_iItemPosition = callaza_tl_sboP5.SubMenus.Count;
											}
											else
											{
												callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP5, callaza_tl_alMenu[i+6].ToString());
												callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP5.SubMenus.Count : callaza_tl_iItemPosition;
											}
											callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
											if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
											{
												callaza_tl_sboP6 = callaza_tl_sboP5.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
											}
											else
											{
												callaza_tl_sboP6 = callaza_tl_sboP5.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
											}
											CALLAZA_m_SetMenuItemImage(callaza_tl_sboP6, callaza_tl_alMenu, i);	
										}
										break;

									default: 
										break;
								} 					
							} 
						} 
					}
					else
					{
						// Inactive add-on: the key tables are built with 10 slots per record and
						// counter width 3. CALLAZA_m_GetMenuStructure returns false when the entry
						// has no Upgrade record, and then nothing of the entry is created.
						int callaza_tl_iItemsCnt = 3;
						Hashtable callaza_tl_htCurrSubmenu = new System.Collections.Hashtable();
						Hashtable callaza_tl_htNextSubmenu = new System.Collections.Hashtable();

						if (CALLAZA_m_GetMenuStructure(ref callaza_tl_htCurrSubmenu, ref callaza_tl_htNextSubmenu, callaza_tl_alMenu, 10, callaza_tl_iItemsCnt, callaza_i_alInfoUpgrade))
						{
							string callaza_tl_sPopupKey;
							int callaza_tl_iCurrPos, callaza_tl_iPrevPos, callaza_tl_iPrevPrevPos, callaza_tl_iFirstPos;
							// P2 to P6 are set to null whenever a non-Upgrade record appears at
							// their level. A later Upgrade record deeper down can then tell that
							// its ancestors were not built, and builds them from their own records
							// first.
							for (int i = 0; i < callaza_tl_alMenu.Count; i+=10)
							{
								callaza_tl_eMenuInfo = (CALLAZA_e_MenuInfo)callaza_tl_alMenu[i+4];

								switch(callaza_tl_alMenu[i].ToString()) 
								{
									case "1":
										// Level 1 is handled whatever its info group: a prefixed
										// UID is added, any other is taken from the module menu
										// and must already exist.
										if (callaza_tl_alMenu[i+2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
										{
											if (callaza_tl_alMenu[i+6].ToString() == "")
											{
												callaza_tl_iItemPosition = callaza_i_sboModuleMenuItem.SubMenus.Count;
											}
											else
											{
												callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, callaza_tl_alMenu[i+6].ToString());
												callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_i_sboModuleMenuItem.SubMenus.Count : callaza_tl_iItemPosition;
											}
											callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
											if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
											{
												callaza_tl_sboP1 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
											}
											else
											{
												callaza_tl_sboP1 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
											}
											CALLAZA_m_SetMenuItemImage(callaza_tl_sboP1, callaza_tl_alMenu, i);	
										}
										else
										{
											callaza_tl_sboP1 = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
										}
										break;
						
									case "2":
										// Only Upgrade records are built from level 2 down.
										if (callaza_i_alInfoUpgrade.Contains(callaza_tl_eMenuInfo)) 
										{
											if (callaza_tl_alMenu[i+2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
											{
												if (callaza_tl_alMenu[i+6].ToString() == "")
												{
													callaza_tl_iItemPosition = callaza_tl_sboP1.SubMenus.Count;
												}
												else
												{
													callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP1, callaza_tl_alMenu[i+6].ToString());
													callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP1.SubMenus.Count : callaza_tl_iItemPosition;
												}
												callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
												if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
												{
													callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
												}
												else
												{
													callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
												}
												CALLAZA_m_SetMenuItemImage(callaza_tl_sboP2, callaza_tl_alMenu, i);	
											}
											else
											{
												callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
										else
										{
											// A skipped level-2 record clears its own level and
											// every deeper parent, so records that follow see them
											// as not built.
											callaza_tl_sboP6 = null;
											callaza_tl_sboP5 = null;
											callaza_tl_sboP4 = null;
											callaza_tl_sboP3 = null;
											callaza_tl_sboP2 = null;
										}
										break;
							
									case "3":
										if (callaza_i_alInfoUpgrade.Contains(callaza_tl_eMenuInfo)) 
										{
											if (callaza_tl_alMenu[i+2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
											{
												// When the parent is missing, htNextSubmenu gives
												// this record's key. The part from index 4, length
												// 3, is the parent reference. That reference plus
												// "2" plus CALLAZA_m_DoplnNaPocetZnakov(1, 3) is the
												// level-2 parent's key in htCurrSubmenu, which
												// yields its record index. int.Parse and the indexer
												// throw if the built key is absent.
												if (callaza_tl_sboP2 == null && callaza_tl_htNextSubmenu.ContainsKey(i))
												{
													callaza_tl_sPopupKey = callaza_tl_htNextSubmenu[i].ToString();
													callaza_tl_sPopupKey = callaza_tl_sPopupKey.Substring(callaza_tl_iItemsCnt+1,callaza_tl_iItemsCnt) + "2" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_tl_iItemsCnt);
													callaza_tl_iCurrPos = int.Parse(callaza_tl_htCurrSubmenu[callaza_tl_sPopupKey].ToString());
													// The ancestor is added when its UID starts with the
													// prefix alone, without the add-on code; otherwise
													// the existing item is fetched.
													if (callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
													{
														if (callaza_tl_alMenu[callaza_tl_iCurrPos+6].ToString() == "")
														{
															callaza_tl_iItemPosition = callaza_tl_sboP1.SubMenus.Count;
														}
														else
														{
															callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP1, callaza_tl_alMenu[callaza_tl_iCurrPos+6].ToString());
															callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP1.SubMenus.Count : callaza_tl_iItemPosition;
														}
														callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString(),callaza_tl_alMenu[callaza_tl_iCurrPos+3].ToString(),callaza_tl_alMenu[callaza_tl_iCurrPos+9].ToString());
														if (callaza_tl_alMenu[callaza_tl_iCurrPos+1].ToString() == "POPUP")
														{
															callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
														}
														else
														{
															callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
														}
														CALLAZA_m_SetMenuItemImage(callaza_tl_sboP2, callaza_tl_alMenu, callaza_tl_iCurrPos);	
													}
													else
													{
														callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Item(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString());
													}
												}

												// With the parent in place, the level-3 record
												// itself is added under P2.
												if (callaza_tl_alMenu[i+6].ToString() == "")
												{
													callaza_tl_iItemPosition = callaza_tl_sboP2.SubMenus.Count;
												}
												else
												{
													callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP2, callaza_tl_alMenu[i+6].ToString());
													callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP2.SubMenus.Count : callaza_tl_iItemPosition;
												}
												callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
												if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
												{
													callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
												}
												else
												{
													callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
												}
												CALLAZA_m_SetMenuItemImage(callaza_tl_sboP3, callaza_tl_alMenu, i);	
											}
											else
											{
												callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
										else
										{
											// A skipped level-3 record leaves P2 intact, so later
											// level-3 siblings still find their level-2 parent.
											callaza_tl_sboP6 = null;
											callaza_tl_sboP5 = null;
											callaza_tl_sboP4 = null;
											callaza_tl_sboP3 = null;
										}
										break;

									case "4":
										if (callaza_i_alInfoUpgrade.Contains(callaza_tl_eMenuInfo)) 
										{
											if (callaza_tl_alMenu[i+2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
											{
												// Two levels may be missing. The level-3 parent is
												// found from this record's key; if P2 is also null,
												// the level-2 grandparent is found from that
												// parent's key. Both are then built top down before
												// the record itself.
												if (callaza_tl_sboP3 == null && callaza_tl_htNextSubmenu.ContainsKey(i))
												{
													callaza_tl_sPopupKey = callaza_tl_htNextSubmenu[i].ToString();
													callaza_tl_sPopupKey = callaza_tl_sPopupKey.Substring(callaza_tl_iItemsCnt+1,callaza_tl_iItemsCnt) + "3" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_tl_iItemsCnt);
													callaza_tl_iCurrPos = int.Parse(callaza_tl_htCurrSubmenu[callaza_tl_sPopupKey].ToString());
													if (callaza_tl_sboP2 == null && callaza_tl_htNextSubmenu.ContainsKey(callaza_tl_iCurrPos))
													{
														callaza_tl_sPopupKey = callaza_tl_htNextSubmenu[callaza_tl_iCurrPos].ToString();
														callaza_tl_sPopupKey = callaza_tl_sPopupKey.Substring(callaza_tl_iItemsCnt+1,callaza_tl_iItemsCnt) + "2" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_tl_iItemsCnt);
														callaza_tl_iPrevPos = int.Parse(callaza_tl_htCurrSubmenu[callaza_tl_sPopupKey].ToString());
														if (callaza_tl_alMenu[callaza_tl_iPrevPos+2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
														{
															if (callaza_tl_alMenu[callaza_tl_iPrevPos+6].ToString() == "")
															{
																callaza_tl_iItemPosition = callaza_tl_sboP1.SubMenus.Count;
															}
															else
															{
																callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP1, callaza_tl_alMenu[callaza_tl_iPrevPos+6].ToString());
																callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP1.SubMenus.Count : callaza_tl_iItemPosition;
															}
															callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[callaza_tl_iPrevPos+2].ToString(),callaza_tl_alMenu[callaza_tl_iPrevPos+3].ToString(),callaza_tl_alMenu[callaza_tl_iPrevPos+9].ToString());
															if (callaza_tl_alMenu[callaza_tl_iPrevPos+1].ToString() == "POPUP")
															{
																callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iPrevPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
															}
															else
															{
																callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iPrevPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
															}
															CALLAZA_m_SetMenuItemImage(callaza_tl_sboP2, callaza_tl_alMenu, callaza_tl_iPrevPos);	
														}
														else
														{
															callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Item(callaza_tl_alMenu[callaza_tl_iPrevPos+2].ToString());
														}
													}

													// The level-3 ancestor is built under the P2 that is
													// now present, whether it was just rebuilt or
													// already existed.
													if (callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
													{
														if (callaza_tl_alMenu[callaza_tl_iCurrPos+6].ToString() == "")
														{
															callaza_tl_iItemPosition = callaza_tl_sboP2.SubMenus.Count;
														}
														else
														{
															callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP2, callaza_tl_alMenu[callaza_tl_iCurrPos+6].ToString());
															callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP2.SubMenus.Count : callaza_tl_iItemPosition;
														}
														callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString(),callaza_tl_alMenu[callaza_tl_iCurrPos+3].ToString(),callaza_tl_alMenu[callaza_tl_iCurrPos+9].ToString());
														if (callaza_tl_alMenu[callaza_tl_iCurrPos+1].ToString() == "POPUP")
														{
															callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
														}
														else
														{
															callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
														}
														CALLAZA_m_SetMenuItemImage(callaza_tl_sboP3, callaza_tl_alMenu, callaza_tl_iCurrPos);	
													}
													else
													{
														callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Item(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString());
													}
												}

												// Finally the level-4 record is added under the
												// rebuilt or existing P3.
												if (callaza_tl_alMenu[i+6].ToString() == "")
												{
													callaza_tl_iItemPosition = callaza_tl_sboP3.SubMenus.Count;
												}
												else
												{
													callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP3, callaza_tl_alMenu[i+6].ToString());
													callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP3.SubMenus.Count : callaza_tl_iItemPosition;
												}
												callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
												if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
												{
													callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
												}
												else
												{
													callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
												}
												CALLAZA_m_SetMenuItemImage(callaza_tl_sboP4, callaza_tl_alMenu, i);	
											}
											else
											{
												callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
										else
										{
											callaza_tl_sboP6 = null;
											callaza_tl_sboP5 = null;
											callaza_tl_sboP4 = null;
										}
										break;

									case "5":
										if (callaza_i_alInfoUpgrade.Contains(callaza_tl_eMenuInfo)) 
										{
											if (callaza_tl_alMenu[i+2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode))
											{
												// Up to three missing ancestors are resolved the
												// same way, each lookup using the key of the record
												// found one level up: iPrevPos is the level-4
												// record, iPrevPrevPos level 3, iCurrPos level 2.
												// Building runs from level 2 down to level 4.
												if (callaza_tl_sboP4 == null && callaza_tl_htNextSubmenu.ContainsKey(i))
												{
													callaza_tl_sPopupKey = callaza_tl_htNextSubmenu[i].ToString();
													callaza_tl_sPopupKey = callaza_tl_sPopupKey.Substring(callaza_tl_iItemsCnt+1,callaza_tl_iItemsCnt) + "4" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_tl_iItemsCnt);
													callaza_tl_iPrevPos = int.Parse(callaza_tl_htCurrSubmenu[callaza_tl_sPopupKey].ToString());
													if (callaza_tl_sboP3 == null && callaza_tl_htNextSubmenu.ContainsKey(callaza_tl_iPrevPos))
													{
														callaza_tl_sPopupKey = callaza_tl_htNextSubmenu[callaza_tl_iPrevPos].ToString();
														callaza_tl_sPopupKey = callaza_tl_sPopupKey.Substring(callaza_tl_iItemsCnt+1,callaza_tl_iItemsCnt) + "3" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_tl_iItemsCnt);
														callaza_tl_iPrevPrevPos = int.Parse(callaza_tl_htCurrSubmenu[callaza_tl_sPopupKey].ToString());
														if (callaza_tl_sboP2 == null && callaza_tl_htNextSubmenu.ContainsKey(callaza_tl_iPrevPrevPos))
														{
															callaza_tl_sPopupKey = callaza_tl_htNextSubmenu[callaza_tl_iPrevPrevPos].ToString();
															callaza_tl_sPopupKey = callaza_tl_sPopupKey.Substring(callaza_tl_iItemsCnt+1,callaza_tl_iItemsCnt) + "2" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_tl_iItemsCnt);
															callaza_tl_iCurrPos = int.Parse(callaza_tl_htCurrSubmenu[callaza_tl_sPopupKey].ToString());
															if (callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
															{
																if (callaza_tl_alMenu[callaza_tl_iCurrPos+6].ToString() == "")
																{
																	callaza_tl_iItemPosition = callaza_tl_sboP1.SubMenus.Count;
																}
																else
																{
																	callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP1, callaza_tl_alMenu[callaza_tl_iCurrPos+6].ToString());
																	callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP1.SubMenus.Count : callaza_tl_iItemPosition;
																}
																callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString(),callaza_tl_alMenu[callaza_tl_iCurrPos+3].ToString(),callaza_tl_alMenu[callaza_tl_iCurrPos+9].ToString());
																if (callaza_tl_alMenu[callaza_tl_iCurrPos+1].ToString() == "POPUP")
																{
																	callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
																}
																else
																{
																	callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
																}
																CALLAZA_m_SetMenuItemImage(callaza_tl_sboP2, callaza_tl_alMenu, callaza_tl_iCurrPos);	
															}
															else
															{
																callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Item(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString());
															}
														}

														if (callaza_tl_alMenu[callaza_tl_iPrevPrevPos+2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
														{
															if (callaza_tl_alMenu[callaza_tl_iPrevPrevPos+6].ToString() == "")
															{
																callaza_tl_iItemPosition = callaza_tl_sboP2.SubMenus.Count;
															}
															else
															{
																callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP2, callaza_tl_alMenu[callaza_tl_iPrevPrevPos+6].ToString());
																callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP2.SubMenus.Count : callaza_tl_iItemPosition;
															}
															callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[callaza_tl_iPrevPrevPos+2].ToString(),callaza_tl_alMenu[callaza_tl_iPrevPrevPos+3].ToString(),callaza_tl_alMenu[callaza_tl_iPrevPrevPos+9].ToString());
															if (callaza_tl_alMenu[callaza_tl_iPrevPrevPos+1].ToString() == "POPUP")
															{
																callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iPrevPrevPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
															}
															else
															{
																callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iPrevPrevPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
															}
															CALLAZA_m_SetMenuItemImage(callaza_tl_sboP3, callaza_tl_alMenu, callaza_tl_iPrevPrevPos);	
														}
														else
														{
															callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Item(callaza_tl_alMenu[callaza_tl_iPrevPrevPos+2].ToString());
														}
													}

													if (callaza_tl_alMenu[callaza_tl_iPrevPos+2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
													{
														if (callaza_tl_alMenu[callaza_tl_iPrevPos+6].ToString() == "")
														{
															callaza_tl_iItemPosition = callaza_tl_sboP3.SubMenus.Count;
														}
														else
														{
															callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP3, callaza_tl_alMenu[callaza_tl_iPrevPos+6].ToString());
															callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP3.SubMenus.Count : callaza_tl_iItemPosition;
														}
														callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[callaza_tl_iPrevPos+2].ToString(),callaza_tl_alMenu[callaza_tl_iPrevPos+3].ToString(),callaza_tl_alMenu[callaza_tl_iPrevPos+9].ToString());
														if (callaza_tl_alMenu[callaza_tl_iPrevPos+1].ToString() == "POPUP")
														{
															callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iPrevPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
														}
														else
														{
															callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iPrevPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
														}
														CALLAZA_m_SetMenuItemImage(callaza_tl_sboP4, callaza_tl_alMenu, callaza_tl_iPrevPos);	
													}
													else
													{
														callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Item(callaza_tl_alMenu[callaza_tl_iPrevPos+2].ToString());
													}
												}

												// After its ancestors are restored, the level-5
												// record goes under P4.
												if (callaza_tl_alMenu[i+6].ToString() == "")
												{
													callaza_tl_iItemPosition = callaza_tl_sboP4.SubMenus.Count;
												}
												else
												{
													callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP4, callaza_tl_alMenu[i+6].ToString());
													callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP4.SubMenus.Count : callaza_tl_iItemPosition;
												}
												callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
												if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
												{
													callaza_tl_sboP5 = callaza_tl_sboP4.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
												}
												else
												{
													callaza_tl_sboP5 = callaza_tl_sboP4.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
												}
												CALLAZA_m_SetMenuItemImage(callaza_tl_sboP5, callaza_tl_alMenu, i);	
											}
											else
											{
												callaza_tl_sboP5 = callaza_tl_sboP4.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
										else
										{
											callaza_tl_sboP6 = null;
											callaza_tl_sboP5 = null;
										}
										break; 
					
									case "6":
										if (callaza_i_alInfoUpgrade.Contains(callaza_tl_eMenuInfo)) 
										{
											// Level 6 can need up to four ancestors: iPrevPos at
											// level 5, iPrevPrevPos at level 4, iCurrPos at level
											// 3, iFirstPos at level 2. Each inner lookup runs only
											// when that level's parent is also null, and building
											// goes from level 2 down to level 5.
											if (callaza_tl_sboP5 == null && callaza_tl_htNextSubmenu.ContainsKey(i))
											{
												callaza_tl_sPopupKey = callaza_tl_htNextSubmenu[i].ToString();
												callaza_tl_sPopupKey = callaza_tl_sPopupKey.Substring(callaza_tl_iItemsCnt+1,callaza_tl_iItemsCnt) + "5" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_tl_iItemsCnt);
												callaza_tl_iPrevPos = int.Parse(callaza_tl_htCurrSubmenu[callaza_tl_sPopupKey].ToString());
												if (callaza_tl_sboP4 == null && callaza_tl_htNextSubmenu.ContainsKey(callaza_tl_iPrevPos))
												{
													callaza_tl_sPopupKey = callaza_tl_htNextSubmenu[callaza_tl_iPrevPos].ToString();
													callaza_tl_sPopupKey = callaza_tl_sPopupKey.Substring(callaza_tl_iItemsCnt+1,callaza_tl_iItemsCnt) + "4" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_tl_iItemsCnt);
													callaza_tl_iPrevPrevPos = int.Parse(callaza_tl_htCurrSubmenu[callaza_tl_sPopupKey].ToString());
													if (callaza_tl_sboP3 == null && callaza_tl_htNextSubmenu.ContainsKey(callaza_tl_iPrevPrevPos))
													{
														callaza_tl_sPopupKey = callaza_tl_htNextSubmenu[callaza_tl_iPrevPrevPos].ToString();
														callaza_tl_sPopupKey = callaza_tl_sPopupKey.Substring(callaza_tl_iItemsCnt+1,callaza_tl_iItemsCnt) + "3" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_tl_iItemsCnt);
														callaza_tl_iCurrPos = int.Parse(callaza_tl_htCurrSubmenu[callaza_tl_sPopupKey].ToString());
														if (callaza_tl_sboP2 == null && callaza_tl_htNextSubmenu.ContainsKey(callaza_tl_iCurrPos))
														{
															callaza_tl_sPopupKey = callaza_tl_htNextSubmenu[callaza_tl_iCurrPos].ToString();
															callaza_tl_sPopupKey = callaza_tl_sPopupKey.Substring(callaza_tl_iItemsCnt+1,callaza_tl_iItemsCnt) + "2" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_tl_iItemsCnt);
															callaza_tl_iFirstPos = int.Parse(callaza_tl_htCurrSubmenu[callaza_tl_sPopupKey].ToString());
															if (callaza_tl_alMenu[callaza_tl_iFirstPos+2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
															{
																if (callaza_tl_alMenu[callaza_tl_iFirstPos+6].ToString() == "")
																{
																	callaza_tl_iItemPosition = callaza_tl_sboP1.SubMenus.Count;
																}
																else
																{
																	callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP1, callaza_tl_alMenu[callaza_tl_iFirstPos+6].ToString());
																	callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP1.SubMenus.Count : callaza_tl_iItemPosition;
																}
																callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[callaza_tl_iFirstPos+2].ToString(),callaza_tl_alMenu[callaza_tl_iFirstPos+3].ToString(),callaza_tl_alMenu[callaza_tl_iFirstPos+9].ToString());
																if (callaza_tl_alMenu[callaza_tl_iFirstPos+1].ToString() == "POPUP")
																{
																	callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iFirstPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
																}
																else
																{
																	callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iFirstPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
																}
																CALLAZA_m_SetMenuItemImage(callaza_tl_sboP2, callaza_tl_alMenu, callaza_tl_iFirstPos);	
															}
															else
															{
																callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Item(callaza_tl_alMenu[callaza_tl_iFirstPos+2].ToString());
															}
														}

														if (callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
														{
															if (callaza_tl_alMenu[callaza_tl_iCurrPos+6].ToString() == "")
															{
																callaza_tl_iItemPosition = callaza_tl_sboP2.SubMenus.Count;
															}
															else
															{
																callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP2, callaza_tl_alMenu[callaza_tl_iCurrPos+6].ToString());
																callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP2.SubMenus.Count : callaza_tl_iItemPosition;
															}
															callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString(),callaza_tl_alMenu[callaza_tl_iCurrPos+3].ToString(),callaza_tl_alMenu[callaza_tl_iCurrPos+9].ToString());
															if (callaza_tl_alMenu[callaza_tl_iCurrPos+1].ToString() == "POPUP")
															{
																callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
															}
															else
															{
																callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
															}
															CALLAZA_m_SetMenuItemImage(callaza_tl_sboP3, callaza_tl_alMenu, callaza_tl_iCurrPos);	
														}
														else
														{
															callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Item(callaza_tl_alMenu[callaza_tl_iCurrPos+2].ToString());
														}
													}

													if (callaza_tl_alMenu[callaza_tl_iPrevPrevPos+2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
													{
														if (callaza_tl_alMenu[callaza_tl_iPrevPrevPos+6].ToString() == "")
														{
															callaza_tl_iItemPosition = callaza_tl_sboP3.SubMenus.Count;
														}
														else
														{
															callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP3, callaza_tl_alMenu[callaza_tl_iPrevPrevPos+6].ToString());
															callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP3.SubMenus.Count : callaza_tl_iItemPosition;
														}
														callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[callaza_tl_iPrevPrevPos+2].ToString(),callaza_tl_alMenu[callaza_tl_iPrevPrevPos+3].ToString(),callaza_tl_alMenu[callaza_tl_iPrevPrevPos+9].ToString());
														if (callaza_tl_alMenu[callaza_tl_iPrevPrevPos+1].ToString() == "POPUP")
														{
															callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iPrevPrevPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
														}
														else
														{
															callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iPrevPrevPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
														}
														CALLAZA_m_SetMenuItemImage(callaza_tl_sboP4, callaza_tl_alMenu, callaza_tl_iPrevPrevPos);	
													}
													else
													{
														callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Item(callaza_tl_alMenu[callaza_tl_iPrevPrevPos+2].ToString());
													}
												}

												if (callaza_tl_alMenu[callaza_tl_iPrevPos+2].ToString().StartsWith(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace))
												{
													if (callaza_tl_alMenu[callaza_tl_iPrevPos+6].ToString() == "")
													{
														callaza_tl_iItemPosition = callaza_tl_sboP4.SubMenus.Count;
													}
													else
													{
														callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP4, callaza_tl_alMenu[callaza_tl_iPrevPos+6].ToString());
														callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP4.SubMenus.Count : callaza_tl_iItemPosition;
													}
													callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[callaza_tl_iPrevPos+2].ToString(),callaza_tl_alMenu[callaza_tl_iPrevPos+3].ToString(),callaza_tl_alMenu[callaza_tl_iPrevPos+9].ToString());
													if (callaza_tl_alMenu[callaza_tl_iPrevPos+1].ToString() == "POPUP")
													{
														callaza_tl_sboP5 = callaza_tl_sboP4.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iPrevPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
													}
													else
													{
														callaza_tl_sboP5 = callaza_tl_sboP4.SubMenus.Add(callaza_tl_alMenu[callaza_tl_iPrevPos+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
													}
													CALLAZA_m_SetMenuItemImage(callaza_tl_sboP5, callaza_tl_alMenu, callaza_tl_iPrevPos);	
												}
												else
												{
													callaza_tl_sboP5 = callaza_tl_sboP4.SubMenus.Item(callaza_tl_alMenu[callaza_tl_iPrevPos+2].ToString());
												}
											}

											// The level-6 record has no prefix check of its own
											// and is always added under P5.
											if (callaza_tl_alMenu[i+6].ToString() == "")
											{
												callaza_tl_iItemPosition = callaza_tl_sboP5.SubMenus.Count;
											}
											else
											{
												callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP5, callaza_tl_alMenu[i+6].ToString());
												callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP5.SubMenus.Count : callaza_tl_iItemPosition;
											}
											callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
											if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
											{
												callaza_tl_sboP6 = callaza_tl_sboP5.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
											}
											else
											{
												callaza_tl_sboP6 = callaza_tl_sboP5.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
											}
											CALLAZA_m_SetMenuItemImage(callaza_tl_sboP6, callaza_tl_alMenu, i);	
										}
										else
										{
											// A skipped level-6 record clears only P6.
											callaza_tl_sboP6 = null;
										}
										break;

									default: 
										break;
								} 		
							} 
						} 
					}

				}
			}
			catch (System.Exception ex ) 
			{
				throw ex;
			} 
		}

		/// <summary>
		/// Adds the Extended and LicenceExtended records of each entry on top of an existing menu,
		/// and only when the add-on is active. Every record is checked for permission. Level-1
		/// items are looked up, or added when prefixed and missing, so deeper records find their
		/// parents. Deeper records outside the Extended group are fetched as parents unless they
		/// are Upgrade records, which are passed over.
		/// </summary>
		private void CALLAZA_m_CreateMenusExtended()
		{
			try 
			{
				SAP.MenuItem callaza_tl_sboP1 = null;
				SAP.MenuItem callaza_tl_sboP2 = null;
				SAP.MenuItem callaza_tl_sboP3 = null;
				SAP.MenuItem callaza_tl_sboP4 = null;
				SAP.MenuItem callaza_tl_sboP5 = null;
				SAP.MenuItem callaza_tl_sboP6 = null;
				ArrayList callaza_tl_alMenu = new System.Collections.ArrayList();
				int callaza_tl_iItemPosition = 0;
				string callaza_tl_sItemCaption = "";
				bool callaza_tl_bIsPermitted = true;
				CALLAZA_e_MenuInfo callaza_tl_eMenuInfo;

				foreach (DictionaryEntry de in callaza_i_htMenus)
				{
					callaza_tl_alMenu = (ArrayList) de.Value;
				
					if (base.CALLAZA_p_AddOn.CALLAZA_p_AddOnActive )
					{
						for (int i = 0; i < callaza_tl_alMenu.Count; i+=10)
						{
							callaza_tl_eMenuInfo = (CALLAZA_e_MenuInfo)callaza_tl_alMenu[i+4];
							
							// Unlike the plain build, permission is checked for every record, with
							// no info-group filter first.
							callaza_tl_bIsPermitted = CALLAZA_m_IsPermittedMenuItem(ref callaza_tl_alMenu, i);

							switch(callaza_tl_alMenu[i].ToString()) 
							{

								case "1":
									if (callaza_tl_bIsPermitted) 
									{
										// With && a prefixed item is added only when missing; in
										// every other case the existing item is fetched and must
										// be present.
										if (callaza_tl_alMenu[i+2].ToString().StartsWith(base.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + base.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode) && !callaza_i_sboModuleMenuItem.SubMenus.Exists(callaza_tl_alMenu[i+2].ToString()))
										{
											if (callaza_tl_alMenu[i+6].ToString() == "")
											{
												callaza_tl_iItemPosition = callaza_i_sboModuleMenuItem.SubMenus.Count;
											}
											else
											{
												callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_i_sboModuleMenuItem, callaza_tl_alMenu[i+6].ToString());
												callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_i_sboModuleMenuItem.SubMenus.Count : callaza_tl_iItemPosition;
											}
											callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
											if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
											{
												callaza_tl_sboP1 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
											}
											else
											{
												callaza_tl_sboP1 = callaza_i_sboModuleMenuItem.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
											}
											CALLAZA_m_SetMenuItemImage(callaza_tl_sboP1, callaza_tl_alMenu, i);	
										}
										else
										{
											callaza_tl_sboP1 = callaza_i_sboModuleMenuItem.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
										}
									}
									break;

								case "2":
									if (callaza_tl_bIsPermitted) 
									{
										if (callaza_i_alInfoExtended.Contains(callaza_tl_eMenuInfo)) 
										{
											// Finding or adding any Extended record marks the menu
											// as extended, which stops
											// CALLAZA_m_LoadCallazaExtendedMenu from running this
											// again.
											CALLAZA_p_MenuUserExtended = true;
											// Added only when missing, whatever its UID prefix, so
											// a rerun after a partial add does not duplicate
											// items.
											if (!callaza_tl_sboP1.SubMenus.Exists(callaza_tl_alMenu[i+2].ToString()))
											{
												if (callaza_tl_alMenu[i+6].ToString() == "")
												{
													callaza_tl_iItemPosition = callaza_tl_sboP1.SubMenus.Count;
												}
												else
												{
													callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP1, callaza_tl_alMenu[i+6].ToString());
													callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP1.SubMenus.Count : callaza_tl_iItemPosition;
												}
												callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
												if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
												{
													callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
												}
												else
												{
													callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
												}
												CALLAZA_m_SetMenuItemImage(callaza_tl_sboP2, callaza_tl_alMenu, i);	
											}
											else
											{
												callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
										else
										{
											// Records in neither the Extended nor the Upgrade
											// group are fetched by UID to serve as parents for
											// extended children and must exist. Upgrade records
											// leave the previous parent in place.
											if (!callaza_i_alInfoUpgrade.Contains(callaza_tl_eMenuInfo))
											{
												callaza_tl_sboP2 = callaza_tl_sboP1.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
									}
									break;
							
								case "3":
									if (callaza_tl_bIsPermitted) 
									{
										if (callaza_i_alInfoExtended.Contains(callaza_tl_eMenuInfo)) 
										{
											CALLAZA_p_MenuUserExtended = true;
											if (!callaza_tl_sboP2.SubMenus.Exists(callaza_tl_alMenu[i+2].ToString()))
											{
												if (callaza_tl_alMenu[i+6].ToString() == "")
												{
													callaza_tl_iItemPosition = callaza_tl_sboP2.SubMenus.Count;
												}
												else
												{
													callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP2, callaza_tl_alMenu[i+6].ToString());
													callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP2.SubMenus.Count : callaza_tl_iItemPosition;
												}
												callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
												if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
												{
													callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
												}
												else
												{
													callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
												}
												CALLAZA_m_SetMenuItemImage(callaza_tl_sboP3, callaza_tl_alMenu, i);	
											}
											else
											{
												callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
										else
										{
											if (!callaza_i_alInfoUpgrade.Contains(callaza_tl_eMenuInfo))
											{
												callaza_tl_sboP3 = callaza_tl_sboP2.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
									}				
									break;

								case "4":
									if (callaza_tl_bIsPermitted) 
									{
										if (callaza_i_alInfoExtended.Contains(callaza_tl_eMenuInfo)) 
										{
											CALLAZA_p_MenuUserExtended = true;
											if (!callaza_tl_sboP3.SubMenus.Exists(callaza_tl_alMenu[i+2].ToString()))
											{
												if (callaza_tl_alMenu[i+6].ToString() == "")
												{
													callaza_tl_iItemPosition = callaza_tl_sboP3.SubMenus.Count;
												}
												else
												{
													callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP3, callaza_tl_alMenu[i+6].ToString());
													callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP3.SubMenus.Count : callaza_tl_iItemPosition;
												}
												callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
												if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
												{
													callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
												}
												else
												{
													callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
												}
												CALLAZA_m_SetMenuItemImage(callaza_tl_sboP4, callaza_tl_alMenu, i);	
											}
											else
											{
												callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
										else
										{
											if (!callaza_i_alInfoUpgrade.Contains(callaza_tl_eMenuInfo))
											{
												callaza_tl_sboP4 = callaza_tl_sboP3.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
									}				
									break;

								case "5":
									if (callaza_tl_bIsPermitted) 
									{
										if (callaza_i_alInfoExtended.Contains(callaza_tl_eMenuInfo)) 
										{
											CALLAZA_p_MenuUserExtended = true;
											if (!callaza_tl_sboP4.SubMenus.Exists(callaza_tl_alMenu[i+2].ToString()))
											{
												if (callaza_tl_alMenu[i+6].ToString() == "")
												{
													callaza_tl_iItemPosition = callaza_tl_sboP4.SubMenus.Count;
												}
												else
												{
													callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP4, callaza_tl_alMenu[i+6].ToString());
													callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP4.SubMenus.Count : callaza_tl_iItemPosition;
												}
												callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
												if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
												{
													callaza_tl_sboP5 = callaza_tl_sboP4.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
												}
												else
												{
													callaza_tl_sboP5 = callaza_tl_sboP4.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
												}
												CALLAZA_m_SetMenuItemImage(callaza_tl_sboP5, callaza_tl_alMenu, i);	
											}
											else
											{
												callaza_tl_sboP5 = callaza_tl_sboP4.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
										else
										{
											if (!callaza_i_alInfoUpgrade.Contains(callaza_tl_eMenuInfo))
											{
												callaza_tl_sboP5 = callaza_tl_sboP4.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
									}				
									break; 
								
								case "6":
									if (callaza_tl_bIsPermitted) 
									{
										if (callaza_i_alInfoExtended.Contains(callaza_tl_eMenuInfo)) 
										{
											CALLAZA_p_MenuUserExtended = true;
											if (!callaza_tl_sboP5.SubMenus.Exists(callaza_tl_alMenu[i+2].ToString()))
											{
												if (callaza_tl_alMenu[i+6].ToString() == "")
												{
													callaza_tl_iItemPosition = callaza_tl_sboP5.SubMenus.Count;
												}
												else
												{
													callaza_tl_iItemPosition = CALLAZA_m_GetMenuItemPosition(callaza_tl_sboP5, callaza_tl_alMenu[i+6].ToString());
													callaza_tl_iItemPosition = (callaza_tl_iItemPosition < 0) ? callaza_tl_sboP5.SubMenus.Count : callaza_tl_iItemPosition;
												}
												callaza_tl_sItemCaption = CALLAZA_m_SetMenuItemTxt(callaza_tl_alMenu[i+2].ToString(),callaza_tl_alMenu[i+3].ToString(),callaza_tl_alMenu[i+9].ToString());
												if (callaza_tl_alMenu[i+1].ToString() == "POPUP")
												{
													callaza_tl_sboP6 = callaza_tl_sboP5.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_POPUP, callaza_tl_iItemPosition);
												}
												else
												{
													callaza_tl_sboP6 = callaza_tl_sboP5.SubMenus.Add(callaza_tl_alMenu[i+2].ToString(), callaza_tl_sItemCaption, SAP.BoMenuType.mt_STRING, callaza_tl_iItemPosition);
												}
												CALLAZA_m_SetMenuItemImage(callaza_tl_sboP6, callaza_tl_alMenu, i);	
											}
											else
											{
												callaza_tl_sboP6 = callaza_tl_sboP5.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
										else
										{
											if (!callaza_i_alInfoUpgrade.Contains(callaza_tl_eMenuInfo))
											{
												callaza_tl_sboP6 = callaza_tl_sboP5.SubMenus.Item(callaza_tl_alMenu[i+2].ToString());
											}
										}
									}
									break;

								default: 
									break;
							} 					
						} 
					}
				}
			}
			catch (System.Exception ex ) 
			{
				throw ex;
			} 
		}

		/// <summary>
		/// Indexes an entry's records for parent lookups. callaza_a_htMenu1 maps a key to the
		/// record's start index; the key is a per-level running counter, the level digit and a
		/// parent reference, both numbers formatted by CALLAZA_m_DoplnNaPocetZnakov to
		/// callaza_a_iMenuLength. callaza_a_htMenu2 maps the index back to its key. Returns true
		/// when any record's info is in callaza_a_alInfo.
		/// </summary>
		private bool CALLAZA_m_GetMenuStructure(ref Hashtable callaza_a_htMenu1, ref Hashtable callaza_a_htMenu2, ArrayList callaza_a_alMenu, int callaza_a_iItems, int callaza_a_iMenuLength, ArrayList callaza_a_alInfo)
		{
			bool callaza_tl_bRet = false;	

			// Both tables are cleared first, so they describe only the list passed in.
			callaza_a_htMenu1.Clear();
			callaza_a_htMenu2.Clear();

			int callaza_tl_iCntId22 = 0;
			int callaza_tl_iCntId33 = 0;
			int callaza_tl_iCntId44 = 0;
			int callaza_tl_iCntId55 = 0;
			int callaza_tl_iCntId66 = 0;
			int callaza_tl_iCntSubMenuLength = 0;
			int callaza_tl_idMenu2ForId1ForCnt = 1;
			int callaza_tl_idMenu2ForId2Cnt = 0;
			int callaza_tl_idMenu2ForId3Cnt = 0;
			int callaza_tl_idMenu2ForId4Cnt = 0;
			int callaza_tl_idMenu2ForId5Cnt = 0;

			int callaza_tl_iWhilePos = 0;
			
			string callaza_tl_sKey;
			int callaza_tl_iValue;

			CALLAZA_e_MenuInfo callaza_tl_eMenuInfo;

			// The first record's level sets the starting depth and seeds the parent references for
			// lists that begin below level 1; lists from CALLAZA_m_GetMenuDescription start at
			// level 1.
			string callaza_tl_sMenuItemId = callaza_a_alMenu[0].ToString();
			switch(callaza_tl_sMenuItemId) 
			{
				case "1":
					callaza_tl_iWhilePos = 0;
					break;
				case "2":
					callaza_tl_iWhilePos = 1;
					break;
				case "3":
					callaza_tl_idMenu2ForId2Cnt = 1;
					callaza_tl_iWhilePos = 2;
					break;
				case "4":
					callaza_tl_idMenu2ForId2Cnt = 1;
					callaza_tl_idMenu2ForId3Cnt = 1;
					callaza_tl_iWhilePos = 3;
					break;
				case "5":
					callaza_tl_idMenu2ForId2Cnt = 1;
					callaza_tl_idMenu2ForId3Cnt = 1;
					callaza_tl_idMenu2ForId4Cnt = 1;
					callaza_tl_iWhilePos = 4;
					break;
				case "6":
					callaza_tl_idMenu2ForId2Cnt = 1;
					callaza_tl_idMenu2ForId3Cnt = 1;
					callaza_tl_idMenu2ForId4Cnt = 1;
					callaza_tl_idMenu2ForId5Cnt = 1;
					callaza_tl_iWhilePos = 5;
					break;
			}


			// callaza_tl_iWhilePos holds the previous record's level, which decides whether a
			// level's reference is copied from the level above or incremented.
			for (int i = 0; i < callaza_a_alMenu.Count; i+=callaza_a_iItems)
			{
				
				callaza_tl_eMenuInfo = (CALLAZA_e_MenuInfo)callaza_a_alMenu[i+4];
				// One Upgrade record anywhere in the list is enough to make the result true.
				callaza_tl_bRet |= callaza_a_alInfo.Contains(callaza_tl_eMenuInfo);

				callaza_tl_sMenuItemId = callaza_a_alMenu[i].ToString();
				switch(callaza_tl_sMenuItemId) 
				{
					case "1":
						callaza_tl_iWhilePos = 1;
						callaza_tl_iCntSubMenuLength++;
						// Level-1 keys use the count of level-1 records seen and a fixed parent
						// reference of 1.
						callaza_tl_sKey = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_tl_iCntSubMenuLength, callaza_a_iMenuLength) + "1" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(1, callaza_a_iMenuLength);
						callaza_a_htMenu1.Add(callaza_tl_sKey,i);
						break;
					case "2":
						// A level-2 record after a deeper record advances the level-2 reference. A
						// level-2 record right after level 1 or another level 2 resets it to
						// callaza_tl_idMenu2ForId1ForCnt, which stays 1. Example: levels
						// 1,2,3,3,2,3 give the second level-2 record reference 2, and the last
						// level-3 key carries that 2 as its parent part.
						if (callaza_tl_iWhilePos > 2)
						{
							callaza_tl_idMenu2ForId2Cnt++;
						}
						else
						{
							callaza_tl_idMenu2ForId2Cnt = callaza_tl_idMenu2ForId1ForCnt;
						}
						callaza_tl_iWhilePos = 2;
						callaza_tl_iCntId22++;
						// Level-2 keys always end in reference 1, which is why CreateMenus
						// rebuilds a level-2 key with CALLAZA_m_DoplnNaPocetZnakov(1, 3) as the
						// last part.
						callaza_tl_sKey = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_tl_iCntId22, callaza_a_iMenuLength) + "2" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_tl_idMenu2ForId1ForCnt, callaza_a_iMenuLength);
						callaza_a_htMenu1.Add(callaza_tl_sKey,i);
						break;
					case "3":
						if (callaza_tl_iWhilePos <= 3)
						{
							callaza_tl_idMenu2ForId3Cnt = callaza_tl_idMenu2ForId2Cnt;
						}
						else
						{
							callaza_tl_idMenu2ForId3Cnt++;
						}
						callaza_tl_iWhilePos = 3;
						callaza_tl_iCntId33++;
						// The parent part of a level-3 key is the current level-2 reference, so
						// CreateMenus can read it from the key and find the level-2 record with
						// that counter.
						callaza_tl_sKey = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_tl_iCntId33, callaza_a_iMenuLength) + "3" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_tl_idMenu2ForId2Cnt, callaza_a_iMenuLength);
						callaza_a_htMenu1.Add(callaza_tl_sKey,i);
						break;
					case "4":
						if (callaza_tl_iWhilePos <= 4)
						{
							callaza_tl_idMenu2ForId4Cnt = callaza_tl_idMenu2ForId3Cnt;
						}
						else
						{
							callaza_tl_idMenu2ForId4Cnt++;
						}
						callaza_tl_iWhilePos = 4;
						callaza_tl_iCntId44++;
						// Deeper levels follow the same scheme, each key taking as its parent part
						// the running reference left by the level above.
						callaza_tl_sKey = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_tl_iCntId44, callaza_a_iMenuLength) + "4" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_tl_idMenu2ForId3Cnt, callaza_a_iMenuLength);
						callaza_a_htMenu1.Add(callaza_tl_sKey,i);
						break;
					case "5":
						if (callaza_tl_iWhilePos <= 5)
						{
							callaza_tl_idMenu2ForId5Cnt = callaza_tl_idMenu2ForId4Cnt;
						}
						else
						{
							callaza_tl_idMenu2ForId5Cnt++;
						}
						callaza_tl_iWhilePos = 5;
						callaza_tl_iCntId55++;
						callaza_tl_sKey = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_tl_iCntId55, callaza_a_iMenuLength) + "5" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_tl_idMenu2ForId4Cnt, callaza_a_iMenuLength);
						callaza_a_htMenu1.Add(callaza_tl_sKey,i);
						break;
					case "6":
						callaza_tl_iWhilePos = 6;
						callaza_tl_iCntId66++;
						callaza_tl_sKey = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_tl_iCntId66, callaza_a_iMenuLength) + "6" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_tl_idMenu2ForId5Cnt, callaza_a_iMenuLength);
						// Add throws on a duplicate key, and CreateMenus rethrows it, which ends
						// creation of the whole menu.
						callaza_a_htMenu1.Add(callaza_tl_sKey,i);
						break;
				}
			}
			

			foreach (object o in callaza_a_htMenu1.Keys)
			{
				callaza_tl_sKey = o.ToString();
				callaza_tl_iValue = int.Parse(callaza_a_htMenu1[callaza_tl_sKey].ToString());
				// Index keys are unique because each record is added once, so this Add does not
				// collide.
				callaza_a_htMenu2.Add(callaza_tl_iValue, callaza_tl_sKey);
			}
				

			return callaza_tl_bRet;
		}

		/// <summary>
		/// Returns one more than the index of the last submenu whose UID matches, which is the
		/// position just after it. Returns -1 when nothing matches; every caller turns -1 into an
		/// append.
		/// </summary>
		private int CALLAZA_m_GetMenuItemPosition(SAP.MenuItem callaza_a_sboMenuItem, string callaza_a_sMenuUID)
		{
			int callaza_l_iRes = -1;

			SAP.Menus callaza_tl_sboMenu = callaza_a_sboMenuItem.SubMenus;

			for (int i=0; i<callaza_tl_sboMenu.Count; i++)
			{
				if(callaza_tl_sboMenu.Item(i).UID == callaza_a_sMenuUID)
				{
					callaza_l_iRes = i+1;
				}
			}

			return callaza_l_iRes;
		}

		/// <summary>
		/// Appends " (demo)" to the caption only when demo mode is on and the record's demo flag is
		/// exactly Y.
		/// </summary>
		private string CALLAZA_m_SetMenuItemTxt(string callaza_a_sMenuItem, string callaza_a_sMenuTxt, string callaza_a_sDemo)
		{
			string callaza_tl_sMenuItemTxt = callaza_a_sMenuTxt;

			if (CALLAZA.INTRASTAT.CALLAZA_DEMO.CALLAZA_p_UseDemo && callaza_a_sDemo == "Y")
			{
				callaza_tl_sMenuItemTxt += " (demo)";
			}

			return callaza_tl_sMenuItemTxt;
		}

		/// <summary>
		/// callaza_a_iPoc is the start index of a record, and slot 5 holds its image file name. The
		/// name is joined to the main add-on's images directory by plain concatenation, so that
		/// path must end with a separator.
		/// </summary>
		private void CALLAZA_m_SetMenuItemImage(SAP.MenuItem callaza_a_sboMenuItem, ArrayList callaza_a_alMenu, int callaza_a_iPoc)
		{
			if (callaza_a_alMenu[callaza_a_iPoc+5].ToString() != "")
			{
				string callaza_tl_sFilePath = callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_ImagesDirectoryPath + callaza_a_alMenu[callaza_a_iPoc+5].ToString();
				if (File.Exists(callaza_tl_sFilePath))
				{
					callaza_a_sboMenuItem.Image = callaza_tl_sFilePath;
				}
			}
		}

		/// <summary>
		/// Gate used by every menu action: returns CALLAZA_p_AddOnWasAllOK. When it is false, it
		/// first shows the localized CALLAZA_m_EnabledMenuItem_01 text with %par1% replaced by the
		/// main add-on's name.
		/// </summary>
		private bool CALLAZA_m_EnabledMenuItem()
		{
			bool callaza_tl_bEnabled = false;
			
			try 
			{
				callaza_tl_bEnabled = base.CALLAZA_p_AddOn.CALLAZA_p_AddOnWasAllOK;
                if (!callaza_tl_bEnabled)
				{
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_EnabledMenuItem_01");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName);
					((SAP.IApplication)CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
			}
			catch (System.Exception ex) 
			{
				throw ex;
			}
			
			return callaza_tl_bEnabled;
		}

		/// <summary>
		/// Decides whether a record may be shown. In demo mode a record passes when it names no
		/// module or its demo flag is Y. Outside demo mode, records without a module pass and the
		/// rest depend on CALLAZA_m_IsRegisteredModul for the modul and submodul values. Example:
		/// modul set and demo N in demo mode give false.
		/// </summary>
		private bool CALLAZA_m_IsPermittedMenuItem(ref ArrayList callaza_a_alMenu, int callaza_a_iPoc)
		{
			bool callaza_l_bRet = true;

			try 
			{
				string callaza_l_sModulAll = callaza_a_alMenu[callaza_a_iPoc+7].ToString();

				if (CALLAZA.INTRASTAT.CALLAZA_DEMO.CALLAZA_p_UseDemo)
				{
					callaza_l_bRet = (callaza_l_sModulAll == "" || callaza_a_alMenu[callaza_a_iPoc+9].ToString() == "Y") ? true : false;
				}
				else
				{
					// An empty modul means the item needs no registration and keeps the default
					// true.
					if (callaza_l_sModulAll != "")
					{
						callaza_l_bRet = base.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_IsRegisteredModul(callaza_l_sModulAll, callaza_a_alMenu[callaza_a_iPoc+8].ToString());
					}
				}
			}
			catch (System.Exception ex) 
			{
				throw ex;
			}
			return callaza_l_bRet;
		}

		/// <summary>
		/// Escapes a value for a quoted SQL literal by doubling single quotes, so a'b becomes a''b;
		/// null becomes an empty string.
		/// </summary>
		private string CALLAZA_m_SqlText(string callaza_a_sValue)
		{
			return (callaza_a_sValue == null) ? "" : callaza_a_sValue.Replace("'", "''");
		}

		#endregion

		/// <summary>
		/// Handles a click on one of the add-on's menu items before SAP acts on it. Every case
		/// first calls CALLAZA_m_EnabledMenuItem and stops when it returns false. Several then set
		/// callaza_i_sKodCiselnika or global flags before calling CALLAZA_m_CreateForm with this
		/// object as owner. Exceptions are swallowed, and unknown UIDs go straight to the base
		/// handler.
		/// </summary>
		protected override void CALLAZA_m_MenuEvent_BeforeActionTRUE(ref SAP.MenuEvent pVal, out bool BubbleEvent)
		{
		    try 
			{
				string callaza_l_sMenuUID = pVal.MenuUID;
				switch (callaza_l_sMenuUID)
				{
					// Both settings entries open the same form and differ only in the code set
					// first, "1" or "2".
					case "CALLAZA_IS_NastaveniaS":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						callaza_i_sKodCiselnika = "1";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDNAS",this);
						break;
					case "CALLAZA_IS_NastaveniaUser":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						callaza_i_sKodCiselnika = "2";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDNAS",this);
						break;
					case "CALLAZA_IS_ImportCL":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDIC",this);
						break;
					case "CALLAZA_IS_ModifyCS":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDACS",this);
						break;
					case "CALLAZA_IS_Odoslanie": //Odoslanie hlášení - D
						if (!CALLAZA_m_EnabledMenuItem()) break;
						// The global token tells CALLAZA_m_TestNastaveni which column to check: D
						// reads ODOS and A reads PRIJ.
						CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sGlobalTok = "D";
						CALLAZA_m_TestNastaveni();
						break;
					case "CALLAZA_IS_Prijatie": //Prijatie hlaseni - A
						if (!CALLAZA_m_EnabledMenuItem()) break;
						CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sGlobalTok = "A";
						CALLAZA_m_TestNastaveni();
						break;
					case "CALLAZA_IS_OprHlasenie": //Opravné hlásenia - D
						if (!CALLAZA_m_EnabledMenuItem()) break;
						// Set before the form is created so it is already in place when the form
						// opens; the plain CALLAZA_IS_Hlasenia entry sets it back to false.
						CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_bOpravneHlasenie = true;
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVHLA",this);
						// The form is found by the UID stored in callaza_glo_FVHLA. Freezing
						// around the changes keeps the form from redrawing between them.
						SAP.Form callaza_fVHLA = CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.Item(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FVHLA);
						callaza_fVHLA.Freeze(true);
						CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_fVHLA, "CALLAZA_ODOS", true);
						CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(callaza_fVHLA, "CALLAZA_OROZ");
						CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(callaza_fVHLA, "CALLAZA_OVS");
						CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_DisableItem(callaza_fVHLA, "CALLAZA_HOPR");
						callaza_fVHLA.Freeze(false);
						break;
					case "CALLAZA_IS_GenerXML": //Generovat XML hlášení
						// Report generation also needs a settings row for the current user,
						// checked after the enable gate.
						if (!(CALLAZA_m_EnabledMenuItem() && CALLAZA_m_IsUzivNastavenie())) break;
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZGS",this);
						break;
					case "CALLAZA_IS_SJ":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_FDSJ_bPridat = true;
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSJ",this);
						break;
					case "CALLAZA_IS_KO":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_FDKO_bPridat = true;
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKO",this);
						break;
					case "CALLAZA_IS_Hlasenia": //Hlásenia
						if (!CALLAZA_m_EnabledMenuItem()) break;
						CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_bOpravneHlasenie = false;
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVHLA",this);
						break;
					case "CALLAZA_IS_PolVypisCZ":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						// POLV goes to its own form type, CALLAZA_FTLAC, instead of the shared
						// code-list form.
						callaza_i_sKodCiselnika = "POLV";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FTLAC", this);
						break;
					case "CALLAZA_IS_Spravy":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						// Emptied before the form opens, so no conditions from an earlier use
						// carry over.
						CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sConditions = "";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZSPR",this);
						break;
					case "CALLAZA_IS_VzoryPol":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_FDPOL = "";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZVZP",this);
						break;
					case "CALLAZA_IS_CS":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						string callaza_tl_sFormId=""; 
						string callaza_tl_sMenuItem="";
						// Asks the business object for the form type and menu UID registered for
						// the CALLAZA_IOCS user table. Both must be non-empty; otherwise a
						// localized message is shown.
						CALLAZA_p_Bussiness.CALLAZA_m_GetFormUDTInfo("CALLAZA_IOCS", out callaza_tl_sFormId, out callaza_tl_sMenuItem);
						if (callaza_tl_sFormId != "" && callaza_tl_sMenuItem != "")
						{
							CALLAZA_p_AddOn.CALLAZA_p_FormTypeUDT_IOCS = callaza_tl_sFormId;
							// The form type is stored before ActivateMenuItem, so it is already
							// set when the activated menu opens its form.
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem(callaza_tl_sMenuItem);
						}
						else
						{
							callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MenuEvent_BeforeActionTRUE_01");
							((SAP.IApplication)CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox(callaza_i_sErrMsg,1,"","","");
						}
						break;
					case "CALLAZA_IS_MerneJednotky":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						// These entries all open CALLAZA_FZCIS and differ only in the code set
						// just before, which CALLAZA_p_KodCiselnika exposes to the opened form.
						callaza_i_sKodCiselnika = "IOMJ";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS",this);
						break;
					case "CALLAZA_IS_DodPodm":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						callaza_i_sKodCiselnika = "IODP";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS",this);
						break;
					case "CALLAZA_IS_DruhDopravy":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						callaza_i_sKodCiselnika = "IODD";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS",this);
						break;
					case "CALLAZA_IS_DruhObchodu":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						callaza_i_sKodCiselnika = "IODO";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS",this);
						break;
					case "CALLAZA_IS_Staty":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						callaza_i_sKodCiselnika = "IOST";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS",this);
						break;
					case "CALLAZA_IS_Region":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						callaza_i_sKodCiselnika = "IORG";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS",this);
						break;
					case "CALLAZA_IS_VynHmot":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						callaza_i_sKodCiselnika = "IOVH";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS",this);
						break;
					case "CALLAZA_IS_TypDekl":
						if (!CALLAZA_m_EnabledMenuItem()) break;
						callaza_i_sKodCiselnika = "IOTD";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS",this);
						break;
                    case "CALLAZA_IS_StatZnak":
                        if (!CALLAZA_m_EnabledMenuItem()) break;
                        callaza_i_sKodCiselnika = "IOSZ";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this);
                        break;
                    case "CALLAZA_IS_ColKurz":
                        if (!CALLAZA_m_EnabledMenuItem()) break;
                        callaza_i_sKodCiselnika = "OCK";
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZCIS", this);
                        break;
				} 
			}
			catch (System.Exception) 
			{
			}
			// Runs after the switch on every path, including after a swallowed exception, so the
			// base handler always assigns BubbleEvent.
			base.CALLAZA_m_MenuEvent_BeforeActionTRUE (ref pVal, out BubbleEvent);
		}

		private bool CALLAZA_m_IsUzivNastavenie()
		{
			bool callaza_tl_bRet = false;
			try 
			{

				if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT COUNT(*) FROM \"@CALLAZA_IONAS\" WHERE U_CALLAZA_USER=N'" + CALLAZA_m_SqlText(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sPouzivatel) +"'") == "0")
				{
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_IsUzivNastavenie_01");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sPouzivatel);
					((SAP.IApplication)CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox(callaza_i_sErrMsg,1,"","","");
				}
				else
				{
					callaza_tl_bRet = true;
				}
			}
			catch (System.Exception ex) 
			{
				throw ex;
			}
			return callaza_tl_bRet;
		}

		private bool CALLAZA_m_TestNastaveni()
		{
			bool callaza_tl_bRetVal = true;

			try 
			{
				if (CALLAZA_m_IsUzivNastavenie())
				{
					string callaza_tl_sOsoba = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT U_CALLAZA_OSJ FROM \"@CALLAZA_IONAS\" WHERE U_CALLAZA_USER=N'" + CALLAZA_m_SqlText(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sPouzivatel) + "'");
					// The OSJ value goes unquoted into the WHERE clause, so it is compared as a
					// number.
					string callaza_tl_sOdosli = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT U_CALLAZA_ODOS FROM \"@CALLAZA_IOSJ\" WHERE U_CALLAZA_OSJ=" + callaza_tl_sOsoba);
					string callaza_tl_sPrijima = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT U_CALLAZA_PRIJ FROM \"@CALLAZA_IOSJ\" WHERE U_CALLAZA_OSJ=" + callaza_tl_sOsoba);

					// && binds tighter than ||, so each test reads as (token D and ODOS matches)
					// or (token A and PRIJ matches).
					if (CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sGlobalTok=="D" && callaza_tl_sOdosli=="2" || CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sGlobalTok=="A" && callaza_tl_sPrijima=="2")
					{
						if (CALLAZA_m_TestPlatnosti())
						{
							// The report type and callaza_FZHLA_sZdroj are set in globals before
							// the form is created.
							CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_TypHlasenia = "2";
							CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_FZHLA_sZdroj = false;
							CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLZ",this);
						}
					}
					else if (CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sGlobalTok=="D" && callaza_tl_sOdosli=="1" || CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sGlobalTok=="A" && callaza_tl_sPrijima=="1")
					{
						if (CALLAZA_m_TestPlatnosti())
						{
							CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_TypHlasenia = "1";
							CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_FZHLA_sZdroj = false;
							CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLU",this);
						}
					}
					else if (CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sGlobalTok=="D" && callaza_tl_sOdosli=="Y" || CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sGlobalTok=="A" && callaza_tl_sPrijima=="Y")
					{
						if (CALLAZA_m_TestPlatnosti())
						{
							CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_TypHlasenia = "Y";
							CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_FZHLA_sZdroj = false;
							CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDHLCZ",this);
						}
					}
					else if (CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sGlobalTok=="D" && callaza_tl_sOdosli=="N" || CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sGlobalTok=="A" && callaza_tl_sPrijima=="N")
					{
						// A value of N for the chosen direction only shows this message and opens
						// nothing.
						callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestNastaveni_02");
						((SAP.IApplication)CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox(callaza_i_sErrMsg,1,"","","");
					}

				}
			}
			catch (System.Exception ex) 
			{
				throw ex;
			}

			return callaza_tl_bRetVal;
		}

		private bool CALLAZA_m_TestPlatnosti()
		{
			bool callaza_tl_bRetVal = true;

			string callaza_tl_sDatNarEx = "";
			string callaza_tl_sDatOrgEx = "";
			string callaza_tl_sDatKolKrEx = "";

			try 
			{
				// Dates come back as DD.MM.YY text and are converted by
				// CALLAZA_m_ConvertDateSapToSql. Both converted values go through int.Parse, so
				// they must be digit strings in the same order-preserving form.
				callaza_tl_sDatNarEx = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT TO_VARCHAR(U_CALLAZA_DAE,'DD.MM.YY') FROM \"@CALLAZA_IOSJ\" WHERE U_CALLAZA_OSJ =(SELECT U_CALLAZA_OSJ FROM \"@CALLAZA_IONAS\" WHERE U_CALLAZA_USER='" + CALLAZA_m_SqlText(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sPouzivatel) + "')");
				callaza_tl_sDatOrgEx = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT TO_VARCHAR(U_CALLAZA_DAE,'DD.MM.YY') FROM \"@CALLAZA_IOSJ\" WHERE U_CALLAZA_OSJ =(SELECT U_CALLAZA_OZ FROM \"@CALLAZA_IONAS\" WHERE U_CALLAZA_USER='" + CALLAZA_m_SqlText(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sPouzivatel) + "')");
				callaza_tl_sDatKolKrEx = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord("SELECT TO_VARCHAR(U_CALLAZA_DAE,'DD.MM.YY') FROM \"@CALLAZA_IOKO\" WHERE U_CALLAZA_OKO =(SELECT U_CALLAZA_OKO FROM \"@CALLAZA_IONAS\" WHERE U_CALLAZA_USER='" + CALLAZA_m_SqlText(CALLAZA.INTRASTAT.CALLAZA_GlobalVars.callaza_glo_sPouzivatel) + "')");

				if (callaza_tl_sDatNarEx != "")
				{
					// Expired means strictly earlier than today, so a date equal to today still
					// passes.
					if (int.Parse(CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_tl_sDatNarEx, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany)) < int.Parse(CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false)))
					{
						callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPlatnosti_01");
						((SAP.IApplication)CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox(callaza_i_sErrMsg,1,"","","");
						callaza_tl_bRetVal = false;
					}
				}
				else if (callaza_tl_sDatOrgEx != "" && callaza_tl_sDatOrgEx != "0")
				{
					// The OZ date is also skipped when the query returns "0".
					if (int.Parse(CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_tl_sDatOrgEx, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany)) < int.Parse(CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false)))
					{
						callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPlatnosti_02");
						((SAP.IApplication)CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox(callaza_i_sErrMsg,1,"","","");
						callaza_tl_bRetVal = false;
					}
				}
				else if (callaza_tl_sDatKolKrEx != "")
				{
					// The OKO date is checked only when neither OSJ date was found.
					if (int.Parse(CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_tl_sDatKolKrEx, false, CALLAZA_p_AddOn.CALLAZA_p_SboCompany)) < int.Parse(CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false)))
					{
						callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_TestPlatnosti_03");
						((SAP.IApplication)CALLAZA_p_AddOn.CALLAZA_p_SboApplication).MessageBox(callaza_i_sErrMsg,1,"","","");
						callaza_tl_bRetVal = false;
					}
				}
			}
			catch (System.Exception ex) 
			{
				throw ex;
			}
			return callaza_tl_bRetVal;
		}


	}
	
}
