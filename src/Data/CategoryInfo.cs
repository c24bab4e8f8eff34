namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// One category, as loaded by DataAcess.LoadCategoryInfo.
    /// </summary>
    public class CategoryInfo
    {
        public string Title { get; set; }

        public bool ViewAll { get; set; }

        public bool EditAll { get; set; }
    }
}
