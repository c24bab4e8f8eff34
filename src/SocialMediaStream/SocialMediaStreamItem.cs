using System.Collections.Generic;

namespace LanraVex.Modules.LanraVexGallery.SocialMediaStream
{
    /// <summary>
    /// One photo from a photo service's stream.
    /// </summary>
    public class SocialMediaStreamItem
    {
        /// <summary>
        /// The photo's address.
        /// </summary>
        public string Picture { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The photo in each size the service offers.
        /// </summary>
        public List<Image> Images { get; set; }
    }
}
