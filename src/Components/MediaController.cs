using System;
using DotNetNuke.Entities.Portals;

namespace LanraVex.Modules.LanraVexGallery
{
    public static class MediaController
    {
        /// <summary>
        /// Copies one media item, with its files, into another gallery.
        /// </summary>
        public static void CopyMedia(PortalSettings portalSettings, int moduleId, int userId, string controlPath, int mediaId, int newGalleryId, int newCategoryId)
        {
            throw new NotImplementedException();
        }
    }
}
