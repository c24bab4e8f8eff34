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
        /// for .flv, else "Video". value10 (the provider or kind the caller names) is the Info; value13
        /// is not stored.
        /// </summary>
        public static int InsertVideoAudioMediaDataIntoGallery(int portalId, int moduleId, int userId, int galleryId, int categoryId, string title, string description, string fileName, string thumbUrl, string value10, string size, string thumbFileName, string value13, string fileType, string approved, string startupImage, long fileSize, string subtitle)
        {
            string address = fileName;
            Match wh = Regex.Match(size, @"^(?:\^flw_|width=)(.*?)(?:¬fhi_|[,&]height=)(.*)$");
            if (wh.Success && fileName.EndsWith(size))
            {
                address = fileName.Substring(0, fileName.Length - size.Length);
                fileName = address + ";w=flw_" + wh.Groups[1].Value + ";h=¬fhi_" + wh.Groups[2].Value;
            }

            string extension = Path.GetExtension(address).ToLowerInvariant();
            return InsertMedia(portalId, moduleId, userId, galleryId, categoryId, extension == ".mp3" ? "MP3Audio" : extension == ".flv" ? "FLV" : "Video",
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Description", description),
                new SqliteParameter("@FileName", fileName),
                new SqliteParameter("@ThumbUrl", thumbUrl),
                new SqliteParameter("@Info", value10),
                new SqliteParameter("@ThumbFileName", thumbFileName),
                new SqliteParameter("@FileExtension", fileType),
                new SqliteParameter("@Approved", approved),
                new SqliteParameter("@StartupImage", startupImage),
                new SqliteParameter("@FileSize", fileSize),
                new SqliteParameter("@Subtitle", subtitle));
        }
    }
}
