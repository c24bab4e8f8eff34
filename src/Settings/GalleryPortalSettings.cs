namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The gallery settings of one portal. PortalSettingsController.LoadPortalSettings fills them
    /// from the portal's settings, where each is stored under its property name.
    /// </summary>
    public class GalleryPortalSettings
    {
        public string FacebookAppID { get; set; }

        public string FacebookAppSecret { get; set; }

        public string FlickrApiKey { get; set; }

        public string WistiaAPIKey { get; set; }

        public string VimeoAPIToken { get; set; }

        /// <summary>
        /// Base address of the Facebook Graph API, ending with "/".
        /// </summary>
        public string FacebookGraphUrl { get; set; }

        /// <summary>
        /// Address of the Flickr REST API.
        /// </summary>
        public string FlickrApiUrl { get; set; }

        /// <summary>
        /// Base address of the Wistia data API, ending with "/".
        /// </summary>
        public string WistiaApiUrl { get; set; }

        /// <summary>
        /// Address that Wistia uploads are posted to.
        /// </summary>
        public string WistiaUploadUrl { get; set; }

        /// <summary>
        /// Base address of the Vimeo API, ending with "/".
        /// </summary>
        public string VimeoApiUrl { get; set; }

        public VideoServices PreferedVideoService { get; set; }

        /// <summary>
        /// The watermark's transparency in percent.
        /// </summary>
        public int WaterMarkTransparency { get; set; }

        public string WaterMarkPosition { get; set; }

        public int WaterMarkSize { get; set; }
    }
}
