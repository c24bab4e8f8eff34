using System;
using System.Collections.Generic;
using LanraVex.Modules.LanraVexGallery.SocialMediaStream;

namespace LanraVex.Modules.LanraVexGallery.ApiIntegration
{
    /// <summary>
    /// Talks to the Flickr web service.
    /// </summary>
    public static class FlickrApi
    {
        public static bool CheckUserName(string apiKey, string userName)
        {
            throw new NotImplementedException();
        }

        public static List<Photoset> GetUserAlbums(string apiKey, string userName, bool useCache)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns at most maxItems photos of the user's album albumId, or of the whole photo
        /// stream when albumId is empty.
        /// </summary>
        public static List<SocialMediaStreamItem> GetUserPhotoStream(string apiKey, string userName, string albumId, int maxItems, bool useCache)
        {
            throw new NotImplementedException();
        }
    }
}
