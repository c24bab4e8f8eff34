namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// How the page loads jQuery: "true" or "false" in each field.
    /// </summary>
    public class GalleryGeneralSettins
    {
        public string jQuery { get; set; }

        public string jQueryNoConflict { get; set; }
    }
}
