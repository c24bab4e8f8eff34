// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here.
// DNN keeps portals, modules, users, roles and languages in its database; the stand-in reads them
// from one plain file of the example site, ~/App_Data/site.xml.
using System;
using System.IO;
using System.Web;
using System.Xml;

namespace DotNetNuke
{
    internal static class SiteData
    {
        private static readonly object sync = new object();
        private static XmlDocument document;
        private static string documentPath;
        private static DateTime documentTime;

        /// <summary>
        /// The site file, read again when it was written since the last read.
        /// </summary>
        public static XmlDocument Document
        {
            get
            {
                string path = HttpContext.Current.Server.MapPath("~/App_Data/site.xml");
                DateTime time = File.GetLastWriteTimeUtc(path);
                lock (sync)
                {
                    if (document == null || documentPath != path || documentTime != time)
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(path);
                        document = doc;
                        documentPath = path;
                        documentTime = time;
                    }
                    return document;
                }
            }
        }

        public static XmlElement Site
        {
            get { return Document.DocumentElement; }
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
