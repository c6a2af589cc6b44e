using System;
using System.Net;
using System.IO.IsolatedStorage;
using System.IO;
using Microsoft.Phone.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace Norvinex.AdSDK
{

    static class Parser
    {
        internal static void Parse(WebHeaderCollection headers, string HTML, object placeHolder)
        {

            INorvinex NorvinexControl = null;

            if (headers == null)
            {
                AdManager.fireAdFailed(HTML, false, null, placeHolder);
            }
            else
            {

#if DEBUG
                foreach (string key in headers.AllKeys) // print all headers for debuging
                    System.Diagnostics.Debug.WriteLine("[Norvinex] " + key + ": " + headers[key]);
#endif

                if (headers["Norvinex-Status"] == null || headers["Norvinex-Status"] != "6200")
                {                    
                    AdManager.fireAdFailed(HTML, false, null, placeHolder);                    
                }
                else
                    if (string.IsNullOrEmpty(HTML))
                    {                        
                        AdManager.fireAdFailed(headers["Norvinex-Status-Description"], false, null, placeHolder);
                    }
                    else
                    {
                        bool isRichMedia = !string.IsNullOrEmpty(headers["Richmedia"]) && headers["NORVINEX-MEDIATION"] != "RICH_MEDIA_TAG";
                        if (HTML.ToLower().Contains("<script") || HTML.ToLower().Contains("ormma") || HTML.ToLower().Contains("mraid"))
                            isRichMedia = true;

                        parseHTML(ref HTML, isRichMedia);

                        string fileName =  dir + hashCode(HTML) + (isRichMedia ? "r" : "") + ".htm";                
                        if (!TrySaveFile(fileName, HTML))
                            AdManager.fireAdFailed("Ad file could not be saved", false, null, placeHolder);
                        else if ( NorvinexControl == null || !(NorvinexControl is NorvinexAdView))
                            {
                                NorvinexControl = new NorvinexAdView(fileName);
                                if (placeHolder is NorvinexAdPlaceHolder)
                                {
                                    (NorvinexControl as NorvinexAdView).palceholder = (placeHolder as NorvinexAdPlaceHolder);
                                    (placeHolder as NorvinexAdPlaceHolder).addControl((NorvinexAdView)NorvinexControl);
                                }
                            }
                    }
            }
        }

        public static uint hashCode(string bytes)
        {
            int hash = 0x09;
            int mult = 0x0D;

            for (int k = 0; k < bytes.Length; k++)
            {
                hash = hash * mult + bytes[k];
            }
            return (uint)hash;
        }


        static string bgColor = "FFFFFF";
        static string bodyColor = "000000";


        internal static void setBgColor(System.Windows.Media.SolidColorBrush brush)
        {
            bgColor = brush.Color.ToString().Replace("#FF", "");
            if (bgColor == "000000") bodyColor = "FFFFFF";
        }

        static void parseHTML(ref string HTMLfragment, bool richMedia)
        {
            
            if (HTMLfragment.Trim().StartsWith("<HTML"))
                return;

            string screenSize = "device-width";
            if (HTMLfragment.Contains("width=\"480\""))
                screenSize = "480";

            string Header = "<!DOCTYPE html><HTML><HEAD><meta name=\"viewport\" content=\"height=device-height, width=" + screenSize + ", user-scalable=no\" /><style type=\"text/css\">body{margin-top:0;padding-top:0} img{border:0}</style>";
            if(richMedia)
            {
                TrySaveFile(dir + "ormma.js", js.ormma);
                TrySaveFile(dir + "ormma_bridge_wp7.js", js.ormmaBridge);
                Header += "<script type=\"text/javascript\" src=\"ormma_bridge_wp7.js\"></script>";
                Header += "<script type=\"text/javascript\" src=\"ormma.js\"></script>";
            }

            Header +=  "</HEAD><BODY bgcolor=\"#" + bgColor + "\"><div align=\"center\" style=\"margin:0;padding:0;\">";

            string footer = "</div></BODY></HTML>";
            HTMLfragment = Header + HTMLfragment + footer;

            System.Diagnostics.Debug.WriteLine(HTMLfragment);
        }


        private static bool TrySaveFile(string fileName, string ad)
        {
            bool success = false;
            try
            {
                using (var iso = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (iso.FileExists(fileName))
                    {
                        // the ad is already on the device
                        return true;
                    }
                    iso.CreateDirectory("norvinex");
                    using (IsolatedStorageFileStream isoFile = iso.OpenFile(fileName, FileMode.Create))
                    {
                        using (StreamWriter sw = new StreamWriter(isoFile))
                        {
                            sw.Write(ad);
                            success = true;
                        }
                    }
                }
            }
            catch (Exception){}
            return success;

        }

        internal static string dir = "norvinex\\";
    }
}
