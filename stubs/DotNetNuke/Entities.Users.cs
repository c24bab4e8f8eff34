// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here:
// the users of DotNetNuke.Entities.Users, read from the site file. The current user is the one named
// by the query-string value "user" (for a request the page makes, such as its upload handler's, the page's value),
// else the site's defaultUser; a name not in the file is anonymous.
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;
using DotNetNuke.Entities.Portals;

namespace DotNetNuke.Entities.Users
{
    public class UserInfo
    {
        public UserInfo()
        {
            UserID = -1;
            PortalID = -1;
            Roles = new string[0];
        }

        public int UserID { get; set; }

        public int PortalID { get; set; }

        public string Username { get; set; }

        public string Email { get; set; }

        public bool IsSuperUser { get; set; }

        public string[] Roles { get; set; }

        /// <summary>
        /// A super user is in every role.
        /// </summary>
        public bool IsInRole(string role)
        {
            return IsSuperUser || Array.IndexOf(Roles, role) >= 0;
        }
    }

    public class UserController
    {
        /// <summary>
        /// The user of the portal with this user name (super users belong to every portal), or null.
        /// </summary>
        public static UserInfo GetUserByName(int portalId, string username)
        {
            foreach (XmlElement e in SiteData.Site.SelectNodes("user"))
            {
                if (e.GetAttribute("username") == username && (SiteData.Int(e, "portalId") == portalId || SiteData.Bool(e, "superUser")))
                {
                    UserInfo user = new UserInfo();
                    user.UserID = SiteData.Int(e, "id");
                    user.PortalID = SiteData.Int(e, "portalId");
                    user.Username = username;
                    user.Email = e.GetAttribute("email");
                    user.IsSuperUser = SiteData.Bool(e, "superUser");
                    user.Roles = e.GetAttribute("roles").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    return user;
                }
            }
            return null;
        }

        /// <summary>
        /// The user of the portal with this id (super users belong to every portal), or null.
        /// </summary>
        public static UserInfo GetUserById(int portalId, int userId)
        {
            XmlElement e = SiteData.Find("user", "id", userId.ToString());
            return e == null ? null : GetUserByName(portalId, e.GetAttribute("username"));
        }

        /// <summary>
        /// The users of the portal in the role.
        /// </summary>
        public static List<UserInfo> GetUsersByRole(int portalId, string roleName)
        {
            List<UserInfo> users = new List<UserInfo>();
            foreach (XmlElement e in SiteData.Site.SelectNodes("user"))
            {
                UserInfo user = GetUserByName(portalId, e.GetAttribute("username"));
                if (user != null && user.IsInRole(roleName))
                {
                    users.Add(user);
                }
            }
            return users;
        }

        /// <summary>
        /// The user signed in to the portal of the current request.
        /// </summary>
        public static UserInfo GetCurrentUserInfo()
        {
            return GetCurrentUser(PortalSettings.Current.PortalId);
        }

        internal static UserInfo GetCurrentUser(int portalId)
        {
            HttpRequest request = HttpContext.Current.Request;
            string username = request.QueryString["user"];
            if (username == null && request.UrlReferrer != null)
            {
                username = HttpUtility.ParseQueryString(request.UrlReferrer.Query)["user"];
            }
            if (username == null)
            {
                username = SiteData.Site.GetAttribute("defaultUser");
            }
            UserInfo user = GetUserByName(portalId, username);
            if (user == null)
            {
                user = new UserInfo();
                user.PortalID = portalId;
            }
            return user;
        }
    }
}
