namespace LanraVex.Modules.LanraVexGallery.Facebook
{
    /// <summary>
    /// One size of a Facebook photo.
    /// </summary>
    public class Image
    {
        public long Width { get; set; }

        public string Source { get; set; }
    }
}
