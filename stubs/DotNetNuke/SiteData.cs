// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here.
// DNN keeps portals, modules, users, roles and languages in its database; the stand-in reads them
// from one plain file of the example site, ~/App_Data/site.xml.
using System;
using System.Web;
using System.Xml;

namespace DotNetNuke
{
    internal static class SiteData
    {
        /// <summary>
        /// The root of the site file.
        /// </summary>
        public static XmlElement Site
        {
            get
            {
                XmlDocument document = new XmlDocument();
                document.Load(HttpContext.Current.Server.MapPath("~/App_Data/site.xml"));
                return document.DocumentElement;
            }
        }

        public static XmlElement Find(string element, string attribute, string value)
        {
            foreach (XmlElement e in Site.GetElementsByTagName(element))
            {
                if (e.GetAttribute(attribute) == value)
                {
                    return e;
                }
            }
            return null;
        }

        public static XmlElement FirstModule()
        {
            return (XmlElement)Site.SelectSingleNode("module");
        }

        public static int Int(XmlElement e, string attribute)
        {
            return Convert.ToInt32(e.GetAttribute(attribute));
        }

        public static bool Bool(XmlElement e, string attribute)
        {
            return e.GetAttribute(attribute).Equals("true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
