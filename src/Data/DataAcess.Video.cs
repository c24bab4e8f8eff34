using System;
using Mono.Data.Sqlite;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The uploaded videos and audio.
    /// </summary>
    public static partial class DataAcess
    {
        public static int InsertVideoAudioMediaDataIntoGallery(int portalId, int moduleId, int userId, int galleryId, int categoryId, string title, string description, string fileName, string thumbUrl, string value10, string value11, string thumbFileName, string value13, string fileType, string approved, string startupImage, long fileSize, string subtitle)
        {
            throw new NotImplementedException();
        }
    }
}
