using System;

namespace LanraVex.Modules.LanraVexGallery
{
    public static class TagController
    {
        /// <summary>
        /// Stores the tag and returns its id; 0 means it was not stored.
        /// </summary>
        public static int InsertTag(Models.Tag tag)
        {
            throw new NotImplementedException();
        }

        public static void AddTagToMedia(int tagId, int mediaId)
        {
            throw new NotImplementedException();
        }

        public static void DeleteAllMediaTags(int mediaId)
        {
            throw new NotImplementedException();
        }

        public static void DeleteUnsuedTags()
        {
            throw new NotImplementedException();
        }
    }
}
