namespace LanraVex.Modules.LanraVexGallery.ApiIntegration
{
    /// <summary>
    /// A Flickr album; a list of them is bound to the album check box list.
    /// </summary>
    public class Photoset
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
