namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The gallery settings of one module. GravityGalleryController.LoadModuleSettings fills them
    /// from the module's settings, where each is stored under its property name.
    /// </summary>
    public class GalleryModuleSettings
    {
        public bool EnableCommunityMode { get; set; }

        public int ModuleToOpenDetails { get; set; }

        public int ModuleToOpenGroupDetails { get; set; }

        public bool EnableAutoResize { get; set; }

        public int ResizeWidth { get; set; }

        public int ResizeHeight { get; set; }

        public bool EnablePostingToJournal { get; set; }

        public bool AutoJournalPost { get; set; }
    }
}
