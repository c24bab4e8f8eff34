using System;
using System.Data;
using Mono.Data.Sqlite;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The viewer thumbnails of the galleries' media.
    /// </summary>
    public static partial class DataAcess
    {
        public static DataSet GetThumbsDataForNestedCats(int categoryId, int level)
        {
            throw new NotImplementedException();
        }

        public static DataSet GetThumbs(int galleryId)
        {
            throw new NotImplementedException();
        }

        public static void InsertViewerThumbData(int galMediaId, int galleryId, string thumbPath, int mediaPosition, int containerHeight, int eValue, int gValue, string phoneImageUrl, bool cropVerticalImages, bool cropMediaSquare, int sstnCornerRadius)
        {
            throw new NotImplementedException();
        }

        public static void DeleteThumbsData(int galMediaId, int galleryId)
        {
            throw new NotImplementedException();
        }
    }
}
