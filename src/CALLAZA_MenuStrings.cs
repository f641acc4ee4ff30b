/*
 * CALLAZA_e_MenuStruct numbers positions 0 to 9, with length = 10 as their count.
 * CALLAZA_e_MenuInfo stores a character code as each member's value.
 */
namespace CALLAZA.INTRASTAT
{
  /// <summary>
  /// CALLAZA_e_MenuStruct
  /// </summary>
  enum CALLAZA_e_MenuStruct
  {
    level = 0,
    type = 1,
    item = 2,
    txt = 3,
    info = 4,
    img = 5,
    beforeitem = 6, 
    modul = 7,
    submodul = 8,
    demo = 9,
    length = 10
  }
  /// <summary>
  /// CALLAZA_e_MenuInfo
  /// </summary>
  enum CALLAZA_e_MenuInfo
  {
    Normal = 'N',
    Licence = 'L',
    Extended = 'E',
    LicenceExtended = 'X',
    Upgrade = 'U'
  }
}
