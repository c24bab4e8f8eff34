namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// A video whose thumbnail is fetched later from its video service.
    /// </summary>
    public class VideoServiceSchedulerItem
    {
        public string VideoID { get; set; }

        public int PictureID { get; set; }

        public VideoServices VideoService { get; set; }
    }
}
