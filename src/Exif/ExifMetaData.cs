namespace LanraVex.Modules.LanraVexGallery.Exif
{
    /// <summary>
    /// The EXIF data that ExifTagsManipulation.ReadExifData returns as JSON.
    /// </summary>
    public class ExifMetaData
    {
        public string GPSLatitude { get; set; }

        public string GPSLongitude { get; set; }

        public string GPSLatitudeRef { get; set; }

        public string GPSLongitudeRef { get; set; }

        public string Orientation { get; set; }
    }
}
