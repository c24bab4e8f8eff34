using System.Data;
using Mono.Data.Sqlite;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The viewer thumbnails of the galleries' media, and the thumbnail configurations of the viewers
    /// that show a gallery (written by the viewers).
    /// </summary>
    public static partial class DataAcess
    {
        private const string ViewerThumbColumns =
            "GalMediaID, GalleryID, ThumbPath, MediaPosition, ContainerHeight, EValue, GValue, PhoneImageURL, CropVerticalImages, CropMediaSquare, SSTNCornerRadius";

        /// <summary>
        /// The viewer thumbnails recorded for the galleries of a category. Categories are not nested, so
        /// every level is the category's own galleries. Each row gives its columns also under the names
        /// that adding a gallery (Content...) and copying one (ChildGalleryID...) read, in the order of
        /// InsertViewerThumbData's arguments.
        /// </summary>
        public static DataSet GetThumbsDataForNestedCats(int categoryId, int level)
        {
            return FillDataSet(
                "SELECT " + ViewerThumbColumns + ", " +
                "GalMediaID AS ContentId, ThumbPath AS ContentType, MediaPosition AS ContentW, ContainerHeight AS ContentH, EValue AS ContentXPos, " +
                "GValue AS ContentYPos, PhoneImageURL AS ContentTitle, CropVerticalImages AS ContentIsOriginalPicSize, CropMediaSquare AS ContentShowWaterMark, SSTNCornerRadius AS ShowMapLocIcon, " +
                "GalMediaID AS ChildGalleryID, ThumbPath AS ThumbnailUrlValue, MediaPosition AS ImageOriginalWidth, ContainerHeight AS ImageOriginalHeight, EValue AS ImageThumbnailWidth, " +
                "GValue AS ImageThumbnailHeight, PhoneImageURL AS ImageFileName, CropVerticalImages AS VideoThumbUploaded, CropMediaSquare AS VideoAutoPlay, SSTNCornerRadius AS SortBy " +
                "FROM LanraVexGallery_ViewerThumbs " +
                "WHERE GalleryID IN (SELECT Gallery_ID FROM LanraVexGallery_Galleries WHERE Category_ID = @CategoryID)",
                new SqliteParameter("@CategoryID", categoryId));
        }

        /// <summary>
        /// The thumbnail configurations of the viewers that show the gallery, one row each, columns in the
        /// order the callers read them by index.
        /// </summary>
        public static DataSet GetThumbs(int galleryId)
        {
            return FillDataSet(
                "SELECT ViewerThumbID, ModuleID, ThumbType, ThumbWidth, ThumbHeight, SSTNWidth, SSTNHeight, SSTNType, " +
                "CropVerticalImages, CropMediaSquare, RandomSettings, TabID, PortalID, GrayScale, SSTNCornerRadius, ThumbMethod, " +
                "TransparentBackground, GalleryId FROM LanraVexGallery_ViewerThumbSettings WHERE GalleryId = @GalleryID ORDER BY ViewerThumbID",
                new SqliteParameter("@GalleryID", galleryId));
        }

        public static void InsertViewerThumbData(int galMediaId, int galleryId, string thumbPath, int mediaPosition, int containerHeight, int eValue, int gValue, string phoneImageUrl, bool cropVerticalImages, bool cropMediaSquare, int sstnCornerRadius)
        {
            ExecuteScalar(
                "INSERT INTO LanraVexGallery_ViewerThumbs (" + ViewerThumbColumns + ") VALUES " +
                "(@GalMediaID, @GalleryID, @ThumbPath, @MediaPosition, @ContainerHeight, @EValue, @GValue, @PhoneImageURL, @CropVerticalImages, @CropMediaSquare, @SSTNCornerRadius)",
                new SqliteParameter("@GalMediaID", galMediaId),
                new SqliteParameter("@GalleryID", galleryId),
                new SqliteParameter("@ThumbPath", thumbPath),
                new SqliteParameter("@MediaPosition", mediaPosition),
                new SqliteParameter("@ContainerHeight", containerHeight),
                new SqliteParameter("@EValue", eValue),
                new SqliteParameter("@GValue", gValue),
                new SqliteParameter("@PhoneImageURL", phoneImageUrl),
                new SqliteParameter("@CropVerticalImages", cropVerticalImages),
                new SqliteParameter("@CropMediaSquare", cropMediaSquare),
                new SqliteParameter("@SSTNCornerRadius", sstnCornerRadius));
        }

        public static void DeleteThumbsData(int galMediaId, int galleryId)
        {
            ExecuteScalar(
                "DELETE FROM LanraVexGallery_ViewerThumbs WHERE GalMediaID = @GalMediaID AND GalleryID = @GalleryID",
                new SqliteParameter("@GalMediaID", galMediaId),
                new SqliteParameter("@GalleryID", galleryId));
        }
    }
}
