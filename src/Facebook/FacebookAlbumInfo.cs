using System.Collections.Generic;

namespace LanraVex.Modules.LanraVexGallery.Facebook
{
    /// <summary>
    /// A user's Facebook albums; Data is bound to the album check box list.
    /// </summary>
    public class FacebookAlbumInfo
    {
        public List<FacebookAlbum> Data { get; set; }
    }

    public class FacebookAlbum
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
