using System;
using DotNetNuke.Entities.Portals;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Posts news of new media to the site's journal.
    /// </summary>
    public static class JournalControler
    {
        public static void PostImageInfoToJournal(PortalSettings portalSettings, int moduleId, int tabId, int userId, int moduleToOpenDetails, int moduleToOpenGroupDetails, int mediaCount, string imageUrl, int socialGroupId, int mediaId, int galleryId, string galleryName, bool isProfile)
        {
            throw new NotImplementedException();
        }

        public static void PostVideoInfoToJournal(PortalSettings portalSettings, int moduleId, int tabId, int userId, int moduleToOpenDetails, int moduleToOpenGroupDetails, string message, int socialGroupId, int mediaId, int galleryId, string galleryName, bool includeGroupFooter)
        {
            throw new NotImplementedException();
        }
    }
}
