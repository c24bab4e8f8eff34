namespace LanraVex.Modules.LanraVexGallery
{
    public static class FoldersAndFilenames
    {
        /// <summary>
        /// The galleries' media folder under the portal's home directory, with its trailing "/".
        /// </summary>
        public const string RootFolderName = "LanraVexGallery/";

        /// <summary>
        /// The separator between the category, gallery and file parts of a media path.
        /// </summary>
        public const string MediaFolder = "/";
    }
}
