using System.Collections.Generic;

namespace LanraVex.Modules.LanraVexGallery.Facebook
{
    /// <summary>
    /// The photos of one Facebook album.
    /// </summary>
    public class FacebookPhotoInfo
    {
        public List<FacebookPhoto> Data { get; set; }
    }

    public class FacebookPhoto
    {
        /// <summary>
        /// The photo's address.
        /// </summary>
        public string Picture { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The photo in each size Facebook offers.
        /// </summary>
        public List<Image> Images { get; set; }
    }
}
