namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The values of the zip upload's source list: a file from the user's computer or a zip file
    /// already in the portal's folders.
    /// </summary>
    public static class SourceFolders
    {
        public const string UploadFolder = "MyComputer";

        public const string ZIPMediaManagerFolder = "FromServer";
    }
}
