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
        /// service ("WistiaVideo" or "VimeoVideo"), or an empty value when the portal prefers none.
        /// </summary>
        public static string GetPreferredVideoService(GalleryPortalSettings portalSettings)
        {
            if (portalSettings.PreferedVideoService == VideoServices.Wistia)
            {
                return "WistiaVideo";
            }
            if (portalSettings.PreferedVideoService == VideoServices.Vimeo)
            {
                return "VimeoVideo";
            }
            return string.Empty;
        }
    }
}
