namespace LanraVex.Modules.LanraVexGallery.Models
{
    /// <summary>
    /// A tag given to a media item.
    /// </summary>
    public class Tag
    {
        public string Name { get; set; }

        public int PortalId { get; set; }
    }
}
