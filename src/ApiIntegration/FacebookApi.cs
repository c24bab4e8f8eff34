using System;
using LanraVex.Modules.LanraVexGallery.Facebook;
using LanraVex.Modules.LanraVexGallery.SocialMediaStream;

namespace LanraVex.Modules.LanraVexGallery.ApiIntegration
{
    /// <summary>
    /// Talks to the Facebook web service.
    /// </summary>
    public static class FacebookApi
    {
        public static FacebookAlbumInfo GetAlbumList(string userId, string accessToken, bool useCache, string dataSource, SocialMediaStreamThumbnailSize thumbnailSize)
        {
            throw new NotImplementedException();
        }

        public static FacebookPhotoInfo GetAlbumPhotos(string albumId, string accessToken, string userId)
        {
            throw new NotImplementedException();
        }
    }
}
