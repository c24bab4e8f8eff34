using DotNetNuke.Entities.Portals;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Reads the gallery settings of a portal.
    /// </summary>
    public static class PortalSettingsController
    {
        public static GalleryPortalSettings LoadPortalSettings(int portalId)
        {
            return SettingsReader.Read<GalleryPortalSettings>(PortalController.GetPortalSettingsDictionary(portalId));
        }

        /// <summary>
        /// Returns the value of the video upload type list item of the portal's preferred video
        /// service ("WistiaVideo" or "VimeoVideo"), or "" when the portal prefers none.
        /// </summary>
        public static string GetPreferredVideoService(GalleryPortalSettings portalSettings)
        {
            return portalSettings.PreferedVideoService == VideoServices.None ? "" : portalSettings.PreferedVideoService + "Video";
        }
    }
}
