/*
 * Plain data holder for one media item of a gallery: numeric ids, a media type string, display
 * texts, several file and link strings, and a list of tags. It has no logic of its own, so each
 * property holds only what its loader stored.
 */
using System.Collections.Generic;
using LanraVex.Modules.LanraVexGallery.Models;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// One media item of a gallery, as loaded by DataAcess.LoadSingleMediaWithInfo.
    /// </summary>
    public class GalleryMedia
    {
        public int PictureID { get; set; }

        public int GalleryID { get; set; }

        public string MediaType { get; set; }

        public string Title { get; set; }

        public string Subtitle { get; set; }

        public string Description { get; set; }

        public string FileName { get; set; }

        public string ThumbUrl { get; set; }

        public string MediaLink { get; set; }

        public string HiResVersion { get; set; }

        public string ShortEmbedUrl { get; set; }

        public string Info { get; set; }

        public string StartupImage { get; set; }

        public List<Tag> Tags { get; set; }
    }
}
