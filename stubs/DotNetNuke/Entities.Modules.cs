// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here:
// the module base class and the module records of DotNetNuke.Entities.Modules.
using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Xml;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;

namespace DotNetNuke.Entities.Modules
{
    /// <summary>
    /// Base of a module's user control. The host page sets ModuleConfiguration; when it does not, the
    /// module is the first &lt;module&gt; of the site file.
    /// </summary>
    public class PortalModuleBase : UserControl
    {
        private ModuleInfo moduleConfiguration;
        private string localResourceFile;

        public ModuleInfo ModuleConfiguration
        {
            get
            {
                if (moduleConfiguration == null)
                {
                    moduleConfiguration = ModuleController.FromElement(SiteData.FirstModule());
                }
                return moduleConfiguration;
            }
            set
            {
                moduleConfiguration = value;
            }
        }

        public int ModuleId
        {
            get { return ModuleConfiguration.ModuleID; }
        }

        public int TabId
        {
            get { return ModuleConfiguration.TabID; }
        }

        public int PortalId
        {
            get { return ModuleConfiguration.PortalID; }
        }

        public Hashtable Settings
        {
            get { return ModuleConfiguration.ModuleSettings; }
        }

        public PortalSettings PortalSettings
        {
            get
            {
                PortalSettings current = HttpContext.Current.Items["PortalSettings"] as PortalSettings;
                if (current == null || current.PortalId != PortalId)
                {
                    current = new PortalSettings(PortalId);
                    HttpContext.Current.Items["PortalSettings"] = current;
                }
                return current;
            }
        }

        public UserInfo UserInfo
        {
            get
            {
                return UserController.GetCurrentUser(PortalId);
            }
        }

        public int UserId
        {
            get { return UserInfo.UserID; }
        }

        public string ControlPath
        {
            get { return TemplateSourceDirectory + "/"; }
        }

        public string LocalResourceFile
        {
            get
            {
                if (localResourceFile == null)
                {
                    localResourceFile = ControlPath + "App_LocalResources/" + Path.GetFileName(AppRelativeVirtualPath);
                }
                return localResourceFile;
            }
            set
            {
                localResourceFile = value;
            }
        }
    }

    public interface IActionable
    {
        ModuleActionCollection ModuleActions { get; }
    }

    public class ModuleInfo
    {
        public ModuleInfo()
        {
            ModuleID = -1;
            TabID = -1;
            PortalID = -1;
            ModuleSettings = new Hashtable();
        }

        public int ModuleID { get; set; }

        public int TabID { get; set; }

        public int PortalID { get; set; }

        public Hashtable ModuleSettings { get; set; }
    }

    public class ModuleController
    {
        /// <summary>
        /// The module with this id in the site file, or null.
        /// </summary>
        public ModuleInfo GetModule(int moduleId)
        {
            XmlElement e = SiteData.Find("module", "id", moduleId.ToString());
            return e == null ? null : FromElement(e);
        }

        internal static ModuleInfo FromElement(XmlElement e)
        {
            ModuleInfo module = new ModuleInfo();
            module.ModuleID = SiteData.Int(e, "id");
            module.TabID = SiteData.Int(e, "tabId");
            module.PortalID = SiteData.Int(e, "portalId");
            foreach (XmlElement setting in e.SelectNodes("setting"))
            {
                module.ModuleSettings[setting.GetAttribute("name")] = setting.GetAttribute("value");
            }
            return module;
        }
    }
}

namespace DotNetNuke.Entities.Modules.Actions
{
    /// <summary>
    /// The actions a module adds to its menu in DNN; the example site shows no module menu.
    /// </summary>
    public class ModuleActionCollection : CollectionBase
    {
    }
}
