// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here:
// the texts and languages of DotNetNuke.Services.Localization.
using System.Collections.Generic;
using System.Web;
using System.Xml;

namespace DotNetNuke.Services.Localization
{
    public class Localization
    {
        /// <summary>
        /// The text of the key in the resource file (a virtual path without ".resx", e.g.
        /// "/DesktopModules/LanraVexGallery/App_LocalResources/upload.ascx"); a key without "." is read
        /// as key + ".Text". A missing key gives null.
        /// </summary>
        public static string GetString(string key, string resourceFile)
        {
            if (key.IndexOf('.') < 0)
            {
                key = key + ".Text";
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(HttpContext.Current.Server.MapPath(resourceFile + ".resx"));
            foreach (XmlElement data in doc.DocumentElement.SelectNodes("data"))
            {
                if (data.GetAttribute("name") == key)
                {
                    return data.SelectSingleNode("value").InnerText;
                }
            }
            return null;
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
