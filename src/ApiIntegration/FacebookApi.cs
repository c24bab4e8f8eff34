using System;
using System.Net;
using System.Text;
using DotNetNuke.Entities.Portals;
using LanraVex.Modules.LanraVexGallery.Facebook;
using LanraVex.Modules.LanraVexGallery.SocialMediaStream;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanraVex.Modules.LanraVexGallery.ApiIntegration
{
    /// <summary>
    /// Talks to the Facebook web service (the Graph API at the current portal's FacebookGraphUrl).
    /// </summary>
    public static class FacebookApi
    {
        /// <summary>
        /// The albums of the user (or page) userId; null when Facebook refuses the token.
        /// </summary>
        public static FacebookAlbumInfo GetAlbumList(string userId, string accessToken, bool useCache, string dataSource, SocialMediaStreamThumbnailSize thumbnailSize)
        {
            return Get<FacebookAlbumInfo>(Uri.EscapeDataString(userId) + "/albums?fields=id,name&access_token=" + Uri.EscapeDataString(accessToken));
        }

        /// <summary>
        /// The photos of the album, each in every size Facebook has; null when Facebook refuses
        /// the token.
        /// </summary>
        public static FacebookPhotoInfo GetAlbumPhotos(string albumId, string accessToken, string userId)
        {
            return Get<FacebookPhotoInfo>(Uri.EscapeDataString(albumId) + "/photos?fields=name,picture,images&access_token=" + Uri.EscapeDataString(accessToken));
        }

        /// <summary>
        /// Turns the code of a finished sign-in into the signed-in user's account: the portal's app
        /// trades the code (with the redirect address the sign-in was given) for a token, then asks
        /// whose token it is.
        /// </summary>
        public static FacebookAccessTokenInfo GetAccessToken(string code, string redirectUri)
        {
            GalleryPortalSettings settings = PortalSettingsController.LoadPortalSettings(PortalSettings.Current.PortalId);
            using (WebClient client = new WebClient())
            {
                JObject token = JObject.Parse(client.DownloadString(settings.FacebookGraphUrl + "oauth/access_token?client_id=" + Uri.EscapeDataString(settings.FacebookAppID)
                    + "&client_secret=" + Uri.EscapeDataString(settings.FacebookAppSecret) + "&redirect_uri=" + Uri.EscapeDataString(redirectUri) + "&code=" + Uri.EscapeDataString(code)));
                string accessToken = (string)token["access_token"];
                JObject user = JObject.Parse(client.DownloadString(settings.FacebookGraphUrl + "me?fields=id&access_token=" + Uri.EscapeDataString(accessToken)));
                return new FacebookAccessTokenInfo { Id = (string)user["id"], Token = accessToken, SocialMediaStreamDataSource = "Facebook" };
            }
        }

        /// <summary>
        /// Reads the Graph API's answer at path into T; Facebook answers a refused request with
        /// an error status, which gives null.
        /// </summary>
        private static T Get<T>(string path) where T : class
        {
            string graphUrl = PortalSettingsController.LoadPortalSettings(PortalSettings.Current.PortalId).FacebookGraphUrl;
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                try
                {
                    return JsonConvert.DeserializeObject<T>(client.DownloadString(graphUrl + path));
                }
                catch (WebException)
                {
                    return null;
                }
            }
        }
    }
}
