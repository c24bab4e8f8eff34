using System;
using System.IO;
using System.Linq;
using System.Net;
using DotNetNuke.Entities.Portals;
using LanraVex.Modules.LanraVexGallery.Common;
using Newtonsoft.Json.Linq;

namespace LanraVex.Modules.LanraVexGallery.ApiIntegration
{
    /// <summary>
    /// Talks to the Vimeo web service (the API at the current portal's VimeoApiUrl).
    /// </summary>
    public static class VimeoAPI
    {
        /// <summary>
        /// Uploads the video in stream; on success returns true and sets videoUri to the new
        /// video's address. Vimeo refuses a wrong token with an error status, which gives false.
        /// </summary>
        public static bool UploadFile(string accessToken, Stream stream, long length, ref string videoUri)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Settings().VimeoApiUrl + "me/videos");
            request.Method = "POST";
            request.Headers["Authorization"] = "bearer " + accessToken;
            request.ContentType = "application/octet-stream";
            request.ContentLength = length;
            using (Stream body = request.GetRequestStream())
            {
                stream.CopyTo(body);
            }

            try
            {
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    videoUri = (string)JObject.Parse(reader.ReadToEnd())["uri"];
                    return true;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }

        /// <summary>
        /// Downloads the video's thumbnail (its largest picture) into folderUrl and returns its
        /// address, or an empty value when there is none; fileName gets the name the file was
        /// saved under.
        /// </summary>
        public static string DownloadVideoThumbnail(string folderUrl, ref string fileName, string videoId, bool overwrite, string httpAlias)
        {
            GalleryPortalSettings settings = Settings();
            using (WebClient client = new WebClient())
            {
                client.Headers["Authorization"] = "bearer " + settings.VimeoAPIToken;
                string thumbnailUrl;
                try
                {
                    JObject video = JObject.Parse(client.DownloadString(settings.VimeoApiUrl + "videos/" + Uri.EscapeDataString(videoId)));
                    thumbnailUrl = (string)video["pictures"]["sizes"].OrderByDescending(size => (int)size["width"]).First()["link"];
                }
                catch (WebException)
                {
                    return string.Empty;
                }

                return FileManagment.DownloadFile(client, thumbnailUrl, folderUrl, videoId + ".jpg", overwrite, ref fileName);
            }
        }

        private static GalleryPortalSettings Settings()
        {
            return PortalSettingsController.LoadPortalSettings(PortalSettings.Current.PortalId);
        }
    }
}
