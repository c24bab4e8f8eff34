using System;
using System.Net;
using DotNetNuke.Entities.Portals;
using LanraVex.Modules.LanraVexGallery.Common;
using Newtonsoft.Json.Linq;

namespace LanraVex.Modules.LanraVexGallery.ApiIntegration
{
    /// <summary>
    /// Talks to the Wistia web service (the data API at the current portal's WistiaApiUrl, with
    /// its WistiaAPIKey). Uploads are posted to WistiaUploadUrl by the Upload control itself.
    /// </summary>
    public static class WistiaAPI
    {
        /// <summary>
        /// Downloads the video's thumbnail into folderUrl and returns its address, or an empty
        /// value when there is none; fileName gets the name the file was saved under.
        /// </summary>
        public static string DownloadVideoThumbnail(string folderUrl, ref string fileName, string videoId, bool overwrite)
        {
            GalleryPortalSettings settings = PortalSettingsController.LoadPortalSettings(PortalSettings.Current.PortalId);
            using (WebClient client = new WebClient())
            {
                string thumbnailUrl;
                try
                {
                    JObject media = JObject.Parse(client.DownloadString(settings.WistiaApiUrl + "medias/" + Uri.EscapeDataString(videoId) + ".json?api_password=" + Uri.EscapeDataString(settings.WistiaAPIKey)));
                    thumbnailUrl = (string)media["thumbnail"]["url"];
                }
                catch (WebException)
                {
                    return string.Empty;
                }

                return FileManagment.DownloadFile(client, thumbnailUrl, folderUrl, videoId + ".jpg", overwrite, ref fileName);
            }
        }
    }
}
