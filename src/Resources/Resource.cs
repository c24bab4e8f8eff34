namespace LanraVex.Modules.LanraVexGallery.Resources
{
    /// <summary>
    /// The gallery's global texts.
    /// </summary>
    public static class Resource
    {
        public static string UploadZipSuccesfully
        {
            get { return "The zip file was uploaded."; }
        }
    }
}
