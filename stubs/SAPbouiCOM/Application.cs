// Stand-in for the ERP client's UI API: the client application object. No window is shown: the
// forms are kept as data, and what the client would show (message boxes, status-bar texts) is
// written as lines to Application.Output.
//
// Plumbing for the base stand-in and the host (not part of the client's own surface):
//   Output              TextWriter that messages go to (default Console.Out).
//   QueryRunner         Func<string, System.Data.DataTable> run by DataTable.ExecuteQuery;
//                       set by the host/base over the DI stand-in.
//   QueueAnswer(n)      the next MessageBox returns button n (else its default button).
//   MenuAction          Action<string> run for an activated menu between its before and after
//                       MenuEvent (the client's own work, e.g. the host opening rates form 866
//                       for menu "3333").
//   LinkedObjectOpener  Action<string objectType, string key> for linked buttons / link cells.
//   DateFormat          display format of dates in EditText.String (default "dd.MM.yy").
//   User... methods     what a user's action does in the client: they raise the events the
//                       client raises, before (BeforeAction=true, BubbleEvent=false cancels)
//                       and after. See UserActions.cs.
using System;
using System.Collections.Generic;
using System.IO;

namespace SAPbouiCOM
{
    /// <summary>The client application's interface (the add-on casts the application to it).</summary>
    public interface IApplication
    {
        Forms Forms { get; }
        Menus Menus { get; }
        StatusBar StatusBar { get; }
        BoLanguages Language { get; }
        int MessageBox(string Text, int DefaultBtn = 1, string Btn1Caption = "Ok", string Btn2Caption = "", string Btn3Caption = "");
        void SetStatusBarMessage(string Text, BoMessageTime Seconds = BoMessageTime.bmt_Medium, bool IsError = true);
        void ActivateMenuItem(string MenuUID);
        void SendKeys(string Keys);
    }

    public partial class Application : IApplication
    {
        private readonly Queue<int> answers = new Queue<int>();

        public Application()
        {
            Output = Console.Out;
            Forms = new Forms(this);
            Menus = new Menus(this, null);
            StatusBar = new StatusBar(this);
            Language = BoLanguages.ln_English;
            DateFormat = "dd.MM.yy";
        }

        // ---- plumbing -------------------------------------------------------------------------

        /// <summary>Where the client's visible output goes.</summary>
        public TextWriter Output { get; set; }

        /// <summary>Runs a select against the company database and returns its rows
        /// (used by DataTable.ExecuteQuery).</summary>
        public Func<string, System.Data.DataTable> QueryRunner { get; set; }

        /// <summary>Display format of date values (EditText.String).</summary>
        public string DateFormat { get; set; }

        /// <summary>The answer (button number, 1-based) the next MessageBox returns.</summary>
        public void QueueAnswer(int button) { lock (answers) answers.Enqueue(button); }

        internal void Write(string line)
        {
            var o = Output;
            if (o == null) return;
            lock (answers)
            {
                o.WriteLine(line);
                o.Flush();
            }
        }

        internal System.Data.DataTable RunQuery(string sql)
        {
            if (QueryRunner == null)
                throw new InvalidOperationException("Application.QueryRunner is not set: no database to run the query on.");
            return QueryRunner(sql);
        }

        // ---- client surface -------------------------------------------------------------------

        public Forms Forms { get; }
        public Menus Menus { get; }
        public StatusBar StatusBar { get; }
        public BoLanguages Language { get; set; }
        public bool MetadataAutoRefresh { get; set; }
        public string Company { get; set; } = "";

        public int MessageBox(string Text, int DefaultBtn = 1, string Btn1Caption = "Ok", string Btn2Caption = "", string Btn3Caption = "")
        {
            var captions = new List<string>();
            if (!string.IsNullOrEmpty(Btn1Caption)) captions.Add(Btn1Caption);
            if (!string.IsNullOrEmpty(Btn2Caption)) captions.Add(Btn2Caption);
            if (!string.IsNullOrEmpty(Btn3Caption)) captions.Add(Btn3Caption);
            if (captions.Count == 0) captions.Add("Ok");
            int answer;
            lock (answers) answer = answers.Count > 0 ? answers.Dequeue() : DefaultBtn;
            if (answer < 1 || answer > captions.Count) answer = DefaultBtn >= 1 && DefaultBtn <= captions.Count ? DefaultBtn : 1;
            var buttons = new System.Text.StringBuilder();
            for (int i = 0; i < captions.Count; i++)
                buttons.Append(" [").Append(i + 1).Append(':').Append(captions[i]).Append(']');
            Write("MessageBox: " + Text + buttons + " -> " + answer);
            return answer;
        }

        public void SetStatusBarMessage(string Text, BoMessageTime Seconds = BoMessageTime.bmt_Medium, bool IsError = true)
        {
            StatusBar.SetText(Text, Seconds, IsError ? BoStatusBarMessageType.smt_Error : BoStatusBarMessageType.smt_Warning);
        }

        /// <summary>Activates a menu as if the user chose it (MenuEvent before and after).</summary>
        public void ActivateMenuItem(string MenuUID)
        {
            RunMenu(MenuUID, false);
        }

        /// <summary>Keys sent to the client; written to Output (there is no keyboard focus here).</summary>
        public void SendKeys(string Keys)
        {
            Write("Keys: " + Keys);
        }

        // ---- events ---------------------------------------------------------------------------

        public event ItemEventHandler ItemEvent;
        public event MenuEventHandler MenuEvent;
        public event FormDataEventHandler FormDataEvent;
        public event AppEventHandler AppEvent;

        /// <summary>Raises an item event to every subscriber. Returns false when a subscriber
        /// set BubbleEvent to false (meaningful before the action). A subscriber's exception is
        /// written to Output, as the client reports an add-on's failure and goes on.</summary>
        public bool RaiseItemEvent(ItemEvent pVal)
        {
            var h = ItemEvent;
            if (h == null) return true;
            bool bubble = true;
            foreach (ItemEventHandler d in h.GetInvocationList())
            {
                try
                {
                    bool b;
                    d(pVal.FormUID, ref pVal, out b);
                    if (!b) bubble = false;
                }
                catch (Exception ex)
                {
                    ReportException(pVal.EventType.ToString(), ex);
                }
            }
            return bubble;
        }

        public bool RaiseMenuEvent(MenuEvent pVal)
        {
            var h = MenuEvent;
            if (h == null) return true;
            bool bubble = true;
            foreach (MenuEventHandler d in h.GetInvocationList())
            {
                try
                {
                    bool b;
                    d(ref pVal, out b);
                    if (!b) bubble = false;
                }
                catch (Exception ex)
                {
                    ReportException("menu " + pVal.MenuUID, ex);
                }
            }
            return bubble;
        }

        public bool RaiseFormDataEvent(BusinessObjectInfo info)
        {
            var h = FormDataEvent;
            if (h == null) return true;
            bool bubble = true;
            foreach (FormDataEventHandler d in h.GetInvocationList())
            {
                try
                {
                    bool b;
                    d(ref info, out b);
                    if (!b) bubble = false;
                }
                catch (Exception ex)
                {
                    ReportException(info.EventType.ToString(), ex);
                }
            }
            return bubble;
        }

        public void RaiseAppEvent(BoAppEventTypes type)
        {
            var h = AppEvent;
            if (h == null) return;
            foreach (AppEventHandler d in h.GetInvocationList())
            {
                try { d(type); }
                catch (Exception ex) { ReportException(type.ToString(), ex); }
            }
        }

        /// <summary>When true, an exception thrown by an event subscriber is rethrown instead of
        /// being written to Output.</summary>
        public bool RethrowHandlerExceptions { get; set; }

        private void ReportException(string where, Exception ex)
        {
            if (RethrowHandlerExceptions)
                throw new InvalidOperationException("Event handler failed (" + where + ")", ex);
            Write("Error in add-on (" + where + "): " + ex.GetType().Name + ": " + ex.Message);
        }

        /// <summary>Raises the before/after pair of an item event on a form; the after event is
        /// raised only when the before event was not cancelled and <paramref name="action"/>
        /// (the client's own work, may be null) returns true.</summary>
        internal bool RaisePair(Form form, BoEventTypes type, string itemUid, string colUid, int row, bool itemChanged, Func<bool> action)
        {
            var before = form.NewEvent(type, itemUid, colUid, row, true, itemChanged);
            if (!RaiseItemEvent(before)) return false;
            bool ok = action == null || action();
            if (!form.IsOpen && type != BoEventTypes.et_FORM_CLOSE && type != BoEventTypes.et_FORM_UNLOAD) return ok;
            var after = form.NewEvent(type, itemUid, colUid, row, false, itemChanged);
            after.Action_Success = ok;
            RaiseItemEvent(after);
            return ok;
        }

        /// <summary>The client's own work for a menu (e.g. opening one of its forms), run by the
        /// host between the before and the after MenuEvent; null: the client does nothing.</summary>
        public Action<string> MenuAction { get; set; }

        internal bool RunMenu(string menuUid, bool byUser)
        {
            var before = new MenuEvent { MenuUID = menuUid, BeforeAction = true, InnerEvent = !byUser };
            if (!RaiseMenuEvent(before)) return false;
            MenuAction?.Invoke(menuUid);
            var after = new MenuEvent { MenuUID = menuUid, BeforeAction = false, InnerEvent = !byUser };
            RaiseMenuEvent(after);
            return true;
        }
    }

    /// <summary>The client's status bar; each text is written to Application.Output.</summary>
    public class StatusBar
    {
        private readonly Application app;
        internal StatusBar(Application app) { this.app = app; }

        /// <summary>The last text shown.</summary>
        public string LastText { get; private set; } = "";

        public void SetText(string Text, BoMessageTime Seconds = BoMessageTime.bmt_Short, BoStatusBarMessageType Type = BoStatusBarMessageType.smt_Error)
        {
            LastText = Text ?? "";
            string kind = Type == BoStatusBarMessageType.smt_None ? "" : " (" + Type.ToString().Substring(4) + ")";
            app.Write("Status" + kind + ": " + LastText);
        }
    }
}
