// Stand-in for the base framework's resource "crypting" helper (a Bussiness object's
// CALLAZA_p_GlobalCrypting). It decodes nothing: the text it is given, or reads from a stream, is
// returned unchanged, so plain resources and files pass through.
using System;
using System.IO;
using System.Text;

namespace CALLAZA.Base.Bussiness
{
    public class CALLAZA_GlobalCrypting
    {
        public CALLAZA_GlobalCrypting()
        {
        }

        /// <summary>
        /// Reads the stream to its end as text (UTF-8 unless a byte-order mark says otherwise) and
        /// returns it unchanged. The key is not used. The stream is left open.
        /// </summary>
        public string CALLAZA_m_DecryptDataG(string callaza_a_sKey, Stream callaza_a_oStream)
        {
            if (callaza_a_oStream == null)
            {
                return "";
            }
            using (StreamReader callaza_l_sr = new StreamReader(callaza_a_oStream, Encoding.UTF8, true, 4096, true))
            {
                return callaza_l_sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Returns the text unchanged. The key is not used.
        /// </summary>
        public string CALLAZA_m_DecryptDataG(string callaza_a_sKey, string callaza_a_sData)
        {
            return callaza_a_sData ?? "";
        }
    }
}
