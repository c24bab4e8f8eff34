using System;

namespace LanraVex.Modules.LanraVexGallery.ApiIntegration
{
    /// <summary>
    /// Talks to the Wistia web service.
    /// </summary>
    public static class WistiaAPI
    {
        /// <summary>
        /// Downloads the video's thumbnail into folderUrl and returns its address, or an empty
        /// value when there is none; fileName gets the name the file was saved under.
        /// </summary>
        public static string DownloadVideoThumbnail(string folderUrl, ref string fileName, string videoId, bool overwrite)
        {
            throw new NotImplementedException();
        }
    }
}
