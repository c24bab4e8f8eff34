using Mono.Data.Sqlite;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The embedded and hosted videos.
    /// </summary>
    public static partial class DataAcess
    {
        /// <summary>
        /// Adds an embedded or hosted video (media type "EmbedVideo") at the end of its gallery's list and
        /// returns its id. embedCode is kept as the media's FileName, url as its ShortEmbedUrl and info
        /// (the video's source: "y", "v", "WistiaUploader_" + id, ...) as its Info, which the embed
        /// video editor reads; approved is "True" or "False". value10 carries what the callers put there
        /// (a type or provider name) and is not stored.
        /// </summary>
        public static int InsertEmbed(int portalId, int moduleId, int userId, int galleryId, int categoryId, string title, string description, string embedCode, string thumbUrl, string value10, string url, string thumbFileName, string info, string approved, string subtitle)
        {
            return InsertMedia(portalId, moduleId, userId, galleryId, categoryId, "EmbedVideo",
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Description", description),
                new SqliteParameter("@FileName", embedCode),
                new SqliteParameter("@ThumbUrl", thumbUrl),
                new SqliteParameter("@ShortEmbedUrl", url),
                new SqliteParameter("@ThumbFileName", thumbFileName),
                new SqliteParameter("@Info", info),
                new SqliteParameter("@Approved", approved),
                new SqliteParameter("@Subtitle", subtitle));
        }

        /// <summary>
        /// Records a hosted video whose processing the video service scheduler checks later.
        /// </summary>
        public static void InsertVideoServiceSchedulerItem(string videoId, int pictureId, string videoService)
        {
            ExecuteScalar(
                "INSERT INTO LanraVexGallery_VideoServiceSchedulerItems (VideoID, PictureID, VideoService) VALUES (@VideoID, @PictureID, @VideoService)",
                new SqliteParameter("@VideoID", videoId),
                new SqliteParameter("@PictureID", pictureId),
                new SqliteParameter("@VideoService", videoService));
        }
    }
}
