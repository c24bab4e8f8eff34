// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here:
// the security roles of DotNetNuke.Security.Roles, read from the site file's <role>s.
using System.Collections.Generic;
using System.Xml;

namespace DotNetNuke.Security.Roles
{
    public class RoleInfo
    {
        public int RoleID { get; set; }

        public string RoleName { get; set; }
    }

    public class RoleController
    {
        /// <summary>
        /// The roles of the portal, in the order of the site file.
        /// </summary>
        public static List<RoleInfo> GetRoles(int portalId)
        {
            List<RoleInfo> roles = new List<RoleInfo>();
            foreach (XmlElement e in SiteData.Site.SelectNodes("role"))
            {
                if (SiteData.Int(e, "portalId") == portalId)
                {
                    RoleInfo role = new RoleInfo();
                    role.RoleID = SiteData.Int(e, "id");
                    role.RoleName = e.GetAttribute("name");
                    roles.Add(role);
                }
            }
            return roles;
        }
    }
}
