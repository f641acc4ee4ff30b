// Stand-in for the namespaces of the base framework that src names in a `using` but takes no type
// from. An empty namespace declaration does not reach another assembly (the compiler sees a
// referenced assembly's namespaces only through its types), so each holds one internal marker type.
// Namespaces with real types (AddOn, Form, Menu, MainAddOn, BaseForm, Collections, Bussiness,
// DataSupply, DataProvider, Record, StoredProcs, ProgressBar, VatService, ...) are declared by them.
// Note for code inside CALLAZA.Base.*: Application, Matrix, MenuItem, Grid, Form, Menu, Xml, ... are
// namespaces here, so write SAPbouiCOM.Application, SAPbouiCOM.Matrix ... in full.
// CALLAZA.Base.Form.DataTable makes the simple name DataTable inside namespace CALLAZA.Base.Form mean
// that namespace: write System.Data.DataTable there. The last namespaces are outside CALLAZA.Base
// (CALLAZA.Bussiness, CALLAZA.DataBase, CALLAZA.INTRASTAT.Datasrv, INTRASTAT): src names them in a
// `using` too and nothing declares them.
namespace CALLAZA.Base.Application { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Connector { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Constants { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Control { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Crystal { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Customize { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Dao { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.DocumentWizard { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.DocumentsAddOn { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Forms { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Grid { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Hash { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Log { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Manager { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Matrix { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.MenuItem { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Messenger { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Query { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.RptForm { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.SDK { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Sbo { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.User { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.UserData { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Utilities { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Xml { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Base.Form.DataTable { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Bussiness { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.Bussiness.Support { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.DataBase { internal static class CALLAZA_NamespaceMarker { } }
namespace CALLAZA.INTRASTAT.Datasrv { internal static class CALLAZA_NamespaceMarker { } }
namespace INTRASTAT { internal static class CALLAZA_NamespaceMarker { } }
