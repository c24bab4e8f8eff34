using System;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// One gallery, as loaded by DataAcess.LoadGalleryInfoByGalleryID. PublishDate and ExpireDate
    /// are UTC; DateTime.MinValue means none.
    /// </summary>
    public class GalleryInfo
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public DateTime PublishDate { get; set; }

        public DateTime ExpireDate { get; set; }

        public bool Active { get; set; }

        public bool Approved { get; set; }

        public bool ViewAll { get; set; }

        public bool EditAll { get; set; }
    }
}
