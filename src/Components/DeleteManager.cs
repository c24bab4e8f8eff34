using System;

namespace LanraVex.Modules.LanraVexGallery
{
    public static class DeleteManager
    {
        /// <summary>
        /// Deletes a media item with its files and viewer thumbnails.
        /// </summary>
        public static void DeleteMediaAndViewThumbnails(string homeDirectory, int mediaId, int galleryId, int userId)
        {
            throw new NotImplementedException();
        }
    }
}
