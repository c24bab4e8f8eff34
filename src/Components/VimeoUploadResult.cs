namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// A video uploaded to Vimeo: its address there and the uploaded file's name.
    /// </summary>
    public class VimeoUploadResult
    {
        public string url { get; set; }

        public string filename { get; set; }
    }
}
