using System;
using System.IO;

namespace LanraVex.Modules.LanraVexGallery.ApiIntegration
{
    /// <summary>
    /// Talks to the Vimeo web service.
    /// </summary>
    public static class VimeoAPI
    {
        /// <summary>
        /// Uploads the video in stream; on success returns true and sets videoUri to the new
        /// video's address.
        /// </summary>
        public static bool UploadFile(string accessToken, Stream stream, long length, ref string videoUri)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Downloads the video's thumbnail into folderUrl and returns its address, or an empty
        /// value when there is none; fileName gets the name the file was saved under.
        /// </summary>
        public static string DownloadVideoThumbnail(string folderUrl, ref string fileName, string videoId, bool overwrite, string httpAlias)
        {
            throw new NotImplementedException();
        }
    }
}
