namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Upload settings of one module. GravityGalleryController.LoadSettings fills them from the
    /// module's settings, where each is stored under its property name.
    /// </summary>
    public class GravityGallerySettings
    {
        public bool SendApproveNotification { get; set; }

        /// <summary>
        /// The module set in the settings (0 when none); media posted to the journal from a page
        /// with one set is posted as a profile or group item.
        /// </summary>
        public int ModuleID { get; set; }
    }
}
