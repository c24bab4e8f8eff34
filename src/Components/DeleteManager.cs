using System.IO;
using System.Web;

namespace LanraVex.Modules.LanraVexGallery
{
    public static class DeleteManager
    {
        /// <summary>
        /// Deletes a media item with its files and viewer thumbnails: every file it names inside the
        /// portal's home folder (homeDirectory, virtual) goes, then its rows.
        /// </summary>
        public static void DeleteMediaAndViewThumbnails(string homeDirectory, int mediaId, int galleryId, int userId)
        {
            foreach (string address in DataAcess.SelectMediaFiles(mediaId))
            {
                if (address.StartsWith(homeDirectory))
                {
                    File.Delete(HttpContext.Current.Server.MapPath(address.Split('?', ';')[0]));
                }
            }
            DataAcess.DeleteThumbsData(mediaId, galleryId);
            DataAcess.DeleteImage(mediaId);
        }
    }
}
