using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using DotNetNuke.Entities.Portals;
using LanraVex.Modules.LanraVexGallery.SocialMediaStream;
using Newtonsoft.Json.Linq;

namespace LanraVex.Modules.LanraVexGallery.ApiIntegration
{
    /// <summary>
    /// Talks to the Flickr web service, at the current portal's FlickrApiUrl.
    /// </summary>
    public static class FlickrApi
    {
        /// <summary>
        /// True when Flickr knows a user of that name (and the key is valid).
        /// </summary>
        public static bool CheckUserName(string apiKey, string userName)
        {
            return FindUserId(apiKey, userName) != null;
        }

        public static List<Photoset> GetUserAlbums(string apiKey, string userName, bool useCache)
        {
            JObject answer = Call(apiKey, "flickr.photosets.getList", "&user_id=" + Uri.EscapeDataString(FindUserId(apiKey, userName)));
            return answer["photosets"]["photoset"]
                .Select(set => new Photoset { Id = (string)set["id"], Name = (string)set["title"]["_content"] })
                .ToList();
        }

        /// <summary>
        /// Returns at most maxItems photos of the user's album albumId, or of the whole photo
        /// stream when albumId is empty.
        /// </summary>
        public static List<SocialMediaStreamItem> GetUserPhotoStream(string apiKey, string userName, string albumId, int maxItems, bool useCache)
        {
            string query = "&user_id=" + Uri.EscapeDataString(FindUserId(apiKey, userName)) + "&extras=url_s,url_o&per_page=" + maxItems;
            JToken photos = string.IsNullOrEmpty(albumId)
                ? Call(apiKey, "flickr.people.getPublicPhotos", query)["photos"]["photo"]
                : Call(apiKey, "flickr.photosets.getPhotos", query + "&photoset_id=" + Uri.EscapeDataString(albumId))["photoset"]["photo"];
            return photos.Select(photo => new SocialMediaStreamItem
            {
                Picture = (string)photo["url_s"],
                Name = (string)photo["title"],
                Images = new[] { "s", "o" }
                    .Select(size => new Image { Width = (long)photo["width_" + size], Source = (string)photo["url_" + size] })
                    .ToList()
            }).ToList();
        }

        /// <summary>
        /// The user's Flickr id, or null when the name is unknown or the key is refused.
        /// </summary>
        private static string FindUserId(string apiKey, string userName)
        {
            JObject answer = Call(apiKey, "flickr.people.findByUsername", "&username=" + Uri.EscapeDataString(userName));
            return (string)answer["stat"] == "ok" ? (string)answer["user"]["nsid"] : null;
        }

        /// <summary>
        /// Calls a method of the REST API and returns its JSON answer; a refused call answers
        /// with "stat" "fail".
        /// </summary>
        private static JObject Call(string apiKey, string method, string query)
        {
            string apiUrl = PortalSettingsController.LoadPortalSettings(PortalSettings.Current.PortalId).FlickrApiUrl;
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return JObject.Parse(client.DownloadString(apiUrl + "?method=" + method + "&api_key=" + Uri.EscapeDataString(apiKey) + query + "&format=json&nojsoncallback=1"));
            }
        }
    }
}
