using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using ElnoNix.Util;

namespace ElnoNix.Push
{
    /// <summary>
    /// A client for the firstrun ("Neon") service, which hands a new device its APID.
    /// </summary>
    internal class NeonClient
    {
        private string baseUrl;

        internal NeonClient(string baseUrl)
        {
            this.baseUrl = baseUrl;
        }

        /// <summary>
        /// POSTs to {baseUrl}api/firstrun; the answer's body is the APID.
        /// </summary>
        /// <returns>The new APID.</returns>
        /// <exception cref="FirstrunException">When the request fails or the answer is empty.</exception>
        internal async Task<String> FirstrunAsync()
        {
            Uri firstrunUrl = new Uri(new Uri(baseUrl), "api/firstrun");

            Logger.Debug("URL: " + firstrunUrl.AbsoluteUri);

            HttpWebRequest req = (HttpWebRequest) WebRequest.CreateHttp(firstrunUrl);
            req.Method = "POST";

            String apid;
            try
            {
                using (HttpWebResponse res = (HttpWebResponse) await req.GetResponseAsync())
                {
                    using (StreamReader sr = new StreamReader(res.GetResponseStream()))
                    {
                        apid = (await sr.ReadToEndAsync()).Trim();
                    }
                }
            }
            catch (WebException webe)
            {
                throw new FirstrunException(webe.Message);
            }

            if (apid.Length == 0)
            {
                throw new FirstrunException("Firstrun answered no APID");
            }

            return apid;
        }
    }
}
