using System;
using Mono.Data.Sqlite;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The embedded and hosted videos.
    /// </summary>
    public static partial class DataAcess
    {
        public static int InsertEmbed(int portalId, int moduleId, int userId, int galleryId, int categoryId, string title, string description, string embedCode, string thumbUrl, string value10, string url, string thumbFileName, string value13, string approved, string subtitle)
        {
            throw new NotImplementedException();
        }
    }
}
