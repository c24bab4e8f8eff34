using System;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The uploaded videos and audio.
    /// </summary>
    public static partial class DataAcess
    {
        /// <summary>
        /// Adds a video or an audio file at the end of its gallery's list and returns its id. fileName
        /// is the file's address followed by the player size in the form the caller passes as size
        /// ("^flw_W¬fhi_H", "width=W,height=H" or "width=W&amp;height=H"); for audio, size is the
        /// address itself. FileName keeps the address and the size in the form the video editor reads:
        /// address;w=flw_W;h=¬fhi_H. MediaType follows the file's extension: "MP3Audio" for .mp3, "FLV"
        /// for .flv, else "Video". info (the provider or kind the caller names) is the Info; value13
        /// is not stored.
        /// </summary>
        public static int InsertVideoAudioMediaDataIntoGallery(int portalId, int moduleId, int userId, int galleryId, int categoryId, string title, string description, string fileName, string thumbUrl, string info, string size, string thumbFileName, string value13, string fileType, string approved, string startupImage, long fileSize, string subtitle)
        {
            fileName = VideoFileName(fileName, size);
            string extension = Path.GetExtension(fileName.Split(';')[0]).ToLowerInvariant();
            return InsertMedia(portalId, moduleId, userId, galleryId, categoryId, extension == ".mp3" ? "MP3Audio" : extension == ".flv" ? "FLV" : "Video",
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Description", description),
                new SqliteParameter("@FileName", fileName),
                new SqliteParameter("@ThumbUrl", thumbUrl),
                new SqliteParameter("@Info", info),
                new SqliteParameter("@ThumbFileName", thumbFileName),
                new SqliteParameter("@FileExtension", fileType),
                new SqliteParameter("@Approved", approved),
                new SqliteParameter("@StartupImage", startupImage),
                new SqliteParameter("@FileSize", fileSize),
                new SqliteParameter("@Subtitle", subtitle));
        }

        /// <summary>
        /// Saves a video's texts and startup image. fileNameWithSize is its address followed by size,
        /// the player size as "xWxH"; FileName keeps both in the form the video editor reads.
        /// </summary>
        public static void UpdateVideo(int mediaId, string title, string subtitle, string fileNameWithSize, string size, string description, string startupImage)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Media SET Title = @Title, Subtitle = @Subtitle, FileName = @FileName, Description = @Description, StartupImage = @StartupImage WHERE MediaID = @MediaID",
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Subtitle", subtitle),
                new SqliteParameter("@FileName", VideoFileName(fileNameWithSize, size)),
                new SqliteParameter("@Description", description),
                new SqliteParameter("@StartupImage", startupImage),
                new SqliteParameter("@MediaID", mediaId));
        }

        public static void UpdateAudio(int mediaId, string title, string subtitle, string description)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Media SET Title = @Title, Subtitle = @Subtitle, Description = @Description WHERE MediaID = @MediaID",
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Subtitle", subtitle),
                new SqliteParameter("@Description", description),
                new SqliteParameter("@MediaID", mediaId));
        }

        /// <summary>
        /// The video's address with the player size that ends it (size: "^flw_W¬fhi_H", "width=W,height=H",
        /// "width=W&amp;height=H" or "xWxH") in the form the video editor reads: address;w=flw_W;h=¬fhi_H. Any
        /// other fileName is kept as it is.
        /// </summary>
        private static string VideoFileName(string fileName, string size)
        {
            Match wh = Regex.Match(size, @"^(?:\^flw_|width=|x)(.*?)(?:¬fhi_|[,&]height=|x)(.*)$");
            if (!wh.Success || !fileName.EndsWith(size))
            {
                return fileName;
            }
            return fileName.Substring(0, fileName.Length - size.Length) + ";w=flw_" + wh.Groups[1].Value + ";h=¬fhi_" + wh.Groups[2].Value;
        }
    }
}
