using System;
using Mono.Data.Sqlite;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The tags of the portals' media: each name once per portal, linked to any number of media.
    /// </summary>
    public static class TagController
    {
        /// <summary>
        /// Stores the tag, or finds it when the portal has it already, and returns its id; 0 means
        /// it was not stored (a tag without a name).
        /// </summary>
        public static int InsertTag(Models.Tag tag)
        {
            if (string.IsNullOrEmpty(tag.Name))
            {
                return 0;
            }
            return Convert.ToInt32(DataAcess.ExecuteScalar(
                "INSERT OR IGNORE INTO LanraVexGallery_Tags (PortalID, Name) VALUES (@PortalID, @Name); " +
                "SELECT TagID FROM LanraVexGallery_Tags WHERE PortalID = @PortalID AND Name = @Name",
                new SqliteParameter("@PortalID", tag.PortalId),
                new SqliteParameter("@Name", tag.Name)));
        }

        public static void AddTagToMedia(int tagId, int mediaId)
        {
            DataAcess.ExecuteScalar(
                "INSERT OR IGNORE INTO LanraVexGallery_MediaTags (TagID, MediaID) VALUES (@TagID, @MediaID)",
                new SqliteParameter("@TagID", tagId),
                new SqliteParameter("@MediaID", mediaId));
        }

        public static void DeleteAllMediaTags(int mediaId)
        {
            DataAcess.ExecuteScalar("DELETE FROM LanraVexGallery_MediaTags WHERE MediaID = @MediaID", new SqliteParameter("@MediaID", mediaId));
        }

        /// <summary>
        /// Deletes the tags that no media has any more.
        /// </summary>
        public static void DeleteUnsuedTags()
        {
            DataAcess.ExecuteScalar("DELETE FROM LanraVexGallery_Tags WHERE TagID NOT IN (SELECT TagID FROM LanraVexGallery_MediaTags)");
        }
    }
}
