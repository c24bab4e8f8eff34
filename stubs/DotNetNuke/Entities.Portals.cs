// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here:
// the portal records of DotNetNuke.Entities.Portals, read from the site file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Xml;

namespace DotNetNuke.Entities.Portals
{
    public class PortalAliasInfo
    {
        public string HTTPAlias { get; set; }
    }

    public class PortalInfo
    {
        public int PortalID { get; set; }

        /// <summary>
        /// Application-relative folder of the portal without slashes at the ends, e.g. "Portals/0".
        /// </summary>
        public string HomeDirectory { get; set; }

        /// <summary>
        /// Physical folder of the portal, ending with the separator.
        /// </summary>
        public string HomeDirectoryMapPath
        {
            get { return HttpContext.Current.Server.MapPath("~/" + HomeDirectory).TrimEnd('/', '\\') + Path.DirectorySeparatorChar; }
        }
    }

    public class PortalSettings
    {
        public PortalSettings(int portalId)
        {
            XmlElement e = SiteData.Find("portal", "id", portalId.ToString());
            PortalInfo portal = PortalController.FromElement(e);
            PortalId = portal.PortalID;
            HomeDirectory = VirtualPathUtility.ToAbsolute("~/" + portal.HomeDirectory + "/");
            HomeDirectoryMapPath = portal.HomeDirectoryMapPath;
            AdministratorRoleName = e.GetAttribute("administratorRoleName");
            DefaultLanguage = e.GetAttribute("defaultLanguage");
            PortalAlias = new PortalAliasInfo();
            PortalAlias.HTTPAlias = e.GetAttribute("httpAlias");
            TimeZone = e.HasAttribute("timeZone") ? TimeZoneInfo.FindSystemTimeZoneById(e.GetAttribute("timeZone")) : TimeZoneInfo.Utc;
        }

        /// <summary>
        /// The settings of the current request's portal: those a module of the request has loaded,
        /// else those of the portal of the module that the query-string value "mid" names, else those
        /// of the site file's first portal.
        /// </summary>
        public static PortalSettings Current
        {
            get
            {
                PortalSettings current = HttpContext.Current.Items["PortalSettings"] as PortalSettings;
                if (current == null)
                {
                    XmlElement module = SiteData.Find("module", "id", HttpContext.Current.Request.QueryString["mid"]);
                    current = new PortalSettings(module != null ? SiteData.Int(module, "portalId") : SiteData.Int((XmlElement)SiteData.Site.SelectSingleNode("portal"), "id"));
                    HttpContext.Current.Items["PortalSettings"] = current;
                }
                return current;
            }
        }

        public int PortalId { get; private set; }

        /// <summary>
        /// Virtual path of the portal's folder, ending with "/", e.g. "/Portals/0/".
        /// </summary>
        public string HomeDirectory { get; private set; }

        /// <summary>
        /// Physical folder of the portal, ending with the separator.
        /// </summary>
        public string HomeDirectoryMapPath { get; private set; }

        public string AdministratorRoleName { get; private set; }

        public string DefaultLanguage { get; private set; }

        public PortalAliasInfo PortalAlias { get; private set; }

        public TimeZoneInfo TimeZone { get; private set; }
    }

    public class PortalController
    {
        public PortalInfo GetPortal(int portalId)
        {
            XmlElement e = SiteData.Find("portal", "id", portalId.ToString());
            return e == null ? null : FromElement(e);
        }

        /// <summary>
        /// The &lt;setting&gt;s of the portal, by name.
        /// </summary>
        public static Dictionary<string, string> GetPortalSettingsDictionary(int portalId)
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();
            XmlElement e = SiteData.Find("portal", "id", portalId.ToString());
            foreach (XmlElement setting in e.SelectNodes("setting"))
            {
                settings[setting.GetAttribute("name")] = setting.GetAttribute("value");
            }
            return settings;
        }

        internal static PortalInfo FromElement(XmlElement e)
        {
            PortalInfo portal = new PortalInfo();
            portal.PortalID = SiteData.Int(e, "id");
            portal.HomeDirectory = e.GetAttribute("homeDirectory").Trim('/');
            return portal;
        }
    }
}
