namespace LanraVex.Modules.LanraVexGallery
{
    public static class AppConfig
    {
        /// <summary>
        /// The galleries' media folder under the portal's home directory, with its trailing "/".
        /// </summary>
        public const string GALLERIES_FOLDER = "LanraVexGallery/";
    }
}
