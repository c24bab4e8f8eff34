namespace LanraVex.Modules.LanraVexGallery.SocialMediaStream
{
    /// <summary>
    /// One size of a photo from a photo service's stream.
    /// </summary>
    public class Image
    {
        public long Width { get; set; }

        public string Source { get; set; }
    }
}
