using System;
using DotNetNuke.Entities.Users;

namespace LanraVex.Modules.LanraVexGallery.Notifications
{
    public static class edsNotifications
    {
        /// <summary>
        /// Tells the people who approve media that new media was added.
        /// </summary>
        public static void SendNewMediaNotification(int portalId, UserInfo user, int moduleId, int mediaId, string notificationType, string thumbUrl)
        {
            throw new NotImplementedException();
        }
    }
}
