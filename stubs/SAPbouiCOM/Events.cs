// Stand-in for the ERP client's UI API: the event objects and the handler delegates that the
// client calls (item events, menu events, form data events, application events).
namespace SAPbouiCOM
{
    public delegate void ItemEventHandler(string FormUID, ref ItemEvent pVal, out bool BubbleEvent);
    public delegate void MenuEventHandler(ref MenuEvent pVal, out bool BubbleEvent);
    public delegate void FormDataEventHandler(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent);
    public delegate void AppEventHandler(BoAppEventTypes EventType);

    /// <summary>An event on a form or one of its items.</summary>
    public class ItemEvent
    {
        public string FormUID { get; set; } = "";
        public string FormTypeEx { get; set; } = "";
        public int FormType { get; set; }
        public int FormTypeCount { get; set; } = 1;
        public string ItemUID { get; set; } = "";
        public string ColUID { get; set; } = "";
        public int Row { get; set; } = -1;
        public BoEventTypes EventType { get; set; }
        public bool BeforeAction { get; set; }
        public bool Action_Success { get; set; } = true;
        public bool ItemChanged { get; set; }
        /// <summary>The form's mode as a number (BoFormMode).</summary>
        public int FormMode { get; set; }

        public override string ToString()
        {
            return EventType + (BeforeAction ? " before" : " after") + " form=" + FormUID + " item=" + ItemUID
                + (ColUID != "" ? " col=" + ColUID : "") + (Row >= 0 ? " row=" + Row : "");
        }
    }

    /// <summary>A menu activation.</summary>
    public class MenuEvent
    {
        public string MenuUID { get; set; } = "";
        public bool BeforeAction { get; set; }
        public bool InnerEvent { get; set; }
    }

    /// <summary>A form data event (load, add, update, delete of the form's business object).</summary>
    public class BusinessObjectInfo
    {
        public string FormUID { get; set; } = "";
        public string FormTypeEx { get; set; } = "";
        public BoEventTypes EventType { get; set; }
        public bool BeforeAction { get; set; }
        public string ObjectKey { get; set; } = "";
        public string Type { get; set; } = "";
    }
}
