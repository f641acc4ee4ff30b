// Stands in for the ERP client plus the main add-on (the start): the client's screen. Everything the
// client shows (status bar, message boxes, the answers to the user's commands) is written here; it
// goes on to the sink (the console) as it comes and is also kept for the command that is running,
// so that CALLAZA_Host.Execute can return it.
using System.IO;
using System.Text;

namespace CALLAZA.Host
{
    internal sealed class CALLAZA_HostWriter : TextWriter
    {
        private readonly object callaza_i_oLock = new object();
        private readonly StringBuilder callaza_i_sbTranscript = new StringBuilder();
        private StringBuilder callaza_i_sbCapture;

        public CALLAZA_HostWriter(TextWriter callaza_a_twSink)
        {
            CALLAZA_p_Sink = callaza_a_twSink;
        }

        /// <summary>Where the text goes as it comes (null: kept only).</summary>
        public TextWriter CALLAZA_p_Sink { get; set; }

        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }

        /// <summary>All text written so far.</summary>
        public string CALLAZA_p_Transcript
        {
            get { lock (callaza_i_oLock) return callaza_i_sbTranscript.ToString(); }
        }

        /// <summary>Starts keeping the text of one command.</summary>
        public void CALLAZA_m_BeginCapture()
        {
            lock (callaza_i_oLock) callaza_i_sbCapture = new StringBuilder();
        }

        /// <summary>The text written since BeginCapture; stops keeping it.</summary>
        public string CALLAZA_m_EndCapture()
        {
            lock (callaza_i_oLock)
            {
                string callaza_l_s = callaza_i_sbCapture == null ? "" : callaza_i_sbCapture.ToString();
                callaza_i_sbCapture = null;
                return callaza_l_s;
            }
        }

        public override void Write(char value)
        {
            Write(value.ToString());
        }

        public override void Write(char[] buffer, int index, int count)
        {
            Write(new string(buffer, index, count));
        }

        public override void Write(string value)
        {
            if (string.IsNullOrEmpty(value)) return;
            lock (callaza_i_oLock)
            {
                callaza_i_sbTranscript.Append(value);
                if (callaza_i_sbCapture != null) callaza_i_sbCapture.Append(value);
                TextWriter callaza_l_tw = CALLAZA_p_Sink;
                if (callaza_l_tw != null)
                {
                    callaza_l_tw.Write(value);
                }
            }
        }

        public override void WriteLine(string value)
        {
            Write((value ?? "") + NewLine);
        }

        public override void Flush()
        {
            lock (callaza_i_oLock)
            {
                CALLAZA_p_Sink?.Flush();
            }
        }
    }
}
