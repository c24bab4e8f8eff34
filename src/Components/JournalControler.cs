using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Journal;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Posts news of new media to the site's journal: to the user's own journal, or to a social
    /// group's when socialGroupId is not 0.
    /// </summary>
    public static class JournalControler
    {
        public static void PostImageInfoToJournal(PortalSettings portalSettings, int moduleId, int tabId, int userId, int moduleToOpenDetails, int moduleToOpenGroupDetails, int mediaCount, string imageUrl, int socialGroupId, int mediaId, int galleryId, string galleryName, bool isProfile)
        {
            Post(portalSettings, tabId, userId, socialGroupId == 0 ? moduleToOpenDetails : moduleToOpenGroupDetails, mediaCount.ToString(), imageUrl, socialGroupId, mediaId, galleryId, galleryName);
        }

        public static void PostVideoInfoToJournal(PortalSettings portalSettings, int moduleId, int tabId, int userId, int moduleToOpenDetails, int moduleToOpenGroupDetails, string message, int socialGroupId, int mediaId, int galleryId, string galleryName, bool includeGroupFooter)
        {
            Post(portalSettings, tabId, userId, socialGroupId == 0 ? moduleToOpenDetails : moduleToOpenGroupDetails, message, "", socialGroupId, mediaId, galleryId, galleryName);
        }

        /// <summary>
        /// Saves one journal item that links to the gallery (and the media, when mediaId is not 0) on
        /// the page detailsTabId.
        /// </summary>
        private static void Post(PortalSettings portalSettings, int tabId, int userId, int detailsTabId, string summary, string imageUrl, int socialGroupId, int mediaId, int galleryId, string galleryName)
        {
            JournalItem item = new JournalItem();
            item.PortalId = portalSettings.PortalId;
            item.UserId = userId;
            item.ProfileId = userId;
            item.SocialGroupId = socialGroupId;
            item.Title = galleryName;
            item.Summary = summary;
            item.SecuritySet = socialGroupId == 0 ? "E," : "R" + socialGroupId + ",";
            item.ItemData = new ItemData();
            item.ItemData.Title = galleryName;
            item.ItemData.ImageUrl = imageUrl;
            item.ItemData.Url = mediaId == 0
                ? Globals.NavigateURL(detailsTabId, "", "galleryid=" + galleryId)
                : Globals.NavigateURL(detailsTabId, "", "galleryid=" + galleryId, "mediaid=" + mediaId);
            JournalController.Instance.SaveJournalItem(item, tabId);
        }
    }
}
