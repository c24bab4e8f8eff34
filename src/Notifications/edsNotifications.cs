using System.Collections.Generic;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Mail;

namespace LanraVex.Modules.LanraVexGallery.Notifications
{
    public static class edsNotifications
    {
        /// <summary>
        /// Tells the people who approve media (the portal's administrators) by e-mail that the user
        /// added new media: the subject is notificationType, the body names the media and its thumbnail.
        /// </summary>
        public static void SendNewMediaNotification(int portalId, UserInfo user, int moduleId, int mediaId, string notificationType, string thumbUrl)
        {
            List<UserInfo> approvers = UserController.GetUsersByRole(portalId, new PortalSettings(portalId).AdministratorRoleName);
            foreach (UserInfo approver in approvers)
            {
                Mail.SendEmail(user.Email, approver.Email, notificationType,
                    "Module: " + moduleId + "\r\nMedia: " + mediaId + "\r\nUser: " + user.Username + "\r\nThumbnail: " + thumbUrl);
            }
        }
    }
}
