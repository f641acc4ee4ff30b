// Stands in for the ERP client plus the main add-on (the start): the console program. It reads the
// settings (host.settings beside the exe, or the file given as the first argument, with the
// INTRASTAT_... environment overrides), starts the host and runs the command loop on standard
// input and output. Exit code 0 after quit or the end of the input, 1 when the start failed.
using System;
using System.IO;
using System.Text;

namespace CALLAZA.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var callaza_l_twOut = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true };
            var callaza_l_trIn = new StreamReader(Console.OpenStandardInput(), new UTF8Encoding(false));
            var callaza_l_host = new CALLAZA_Host(callaza_l_twOut);
            try
            {
                string callaza_l_sFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "host.settings");
                CALLAZA_HostSettings callaza_l_settings = CALLAZA_HostSettings.CALLAZA_m_Load(callaza_l_sFile);
                callaza_l_host.Start(callaza_l_settings);
            }
            catch (Exception ex)
            {
                callaza_l_twOut.WriteLine("error: start failed: " + ex.Message);
                callaza_l_host.Stop();
                return 1;
            }
            bool callaza_l_bRedirected = Console.IsInputRedirected;
            callaza_l_host.Run(callaza_l_trIn, callaza_l_twOut, !callaza_l_bRedirected, callaza_l_bRedirected);
            return 0;
        }
    }
}
