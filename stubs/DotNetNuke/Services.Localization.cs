// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here:
// the texts and languages of DotNetNuke.Services.Localization.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Xml;

namespace DotNetNuke.Services.Localization
{
    public class Localization
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<string, Dictionary<string, string>> files = new Dictionary<string, Dictionary<string, string>>();
        private static readonly Dictionary<string, DateTime> fileTimes = new Dictionary<string, DateTime>();

        /// <summary>
        /// The text of the key in the resource file (a virtual path without ".resx", e.g.
        /// "/DesktopModules/LanraVexGallery/App_LocalResources/upload.ascx"); a key without "." is read
        /// as key + ".Text". A key or file that is missing gives null.
        /// </summary>
        public static string GetString(string key, string resourceFile)
        {
            if (key.IndexOf('.') < 0)
            {
                key = key + ".Text";
            }
            string path = HttpContext.Current.Server.MapPath(resourceFile + ".resx");
            if (!File.Exists(path))
            {
                return null;
            }
            DateTime time = File.GetLastWriteTimeUtc(path);
            Dictionary<string, string> texts;
            lock (sync)
            {
                if (!files.TryGetValue(path, out texts) || fileTimes[path] != time)
                {
                    texts = new Dictionary<string, string>();
                    XmlDocument doc = new XmlDocument();
                    doc.Load(path);
                    foreach (XmlElement data in doc.DocumentElement.SelectNodes("data"))
                    {
                        XmlNode value = data.SelectSingleNode("value");
                        texts[data.GetAttribute("name")] = value == null ? "" : value.InnerText;
                    }
                    files[path] = texts;
                    fileTimes[path] = time;
                }
            }
            string text;
            return texts.TryGetValue(key, out text) ? text : null;
        }
    }

    public class Locale
    {
        public string Code { get; set; }

        public string Text { get; set; }
    }

    public class LocaleController
    {
        /// <summary>
        /// The site's languages (the &lt;locale&gt;s of the site file) by code.
        /// </summary>
        public Dictionary<string, Locale> GetLocales(int portalId)
        {
            Dictionary<string, Locale> locales = new Dictionary<string, Locale>();
            foreach (XmlElement e in SiteData.Site.SelectNodes("locale"))
            {
                Locale locale = new Locale();
                locale.Code = e.GetAttribute("code");
                locale.Text = e.GetAttribute("text");
                locales[locale.Code] = locale;
            }
            return locales;
        }
    }
}
