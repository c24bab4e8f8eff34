namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The JSON reply of a Wistia upload; the names follow the JSON fields.
    /// </summary>
    public class WistiaUploadResult
    {
        public long id { get; set; }

        public string hashed_id { get; set; }

        public string type { get; set; }

        public string filename { get; set; }

        public WistiaUploadThumbnail thumbnail { get; set; }
    }

    public class WistiaUploadThumbnail
    {
        public string url { get; set; }
    }
}
