using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using Image = System.Drawing.Image;
using Newtonsoft.Json;

namespace LanraVex.Modules.LanraVexGallery.Exif
{
    /// <summary>
    /// Reads the EXIF and GPS metadata of images. The metadata text is a JSON object of the parts below by
    /// name; GPSLatitude and GPSLongitude are "degrees,minutes,seconds".
    /// </summary>
    public static class ExifTagsManipulation
    {
        private const int OrientationTag = 0x0112;

        // The EXIF tags read, by id, with the part names of the metadata text.
        private static readonly Dictionary<int, string> Parts = new Dictionary<int, string>
        {
            { 0x0001, "GPSLatitudeRef" },
            { 0x0002, "GPSLatitude" },
            { 0x0003, "GPSLongitudeRef" },
            { 0x0004, "GPSLongitude" },
            { 0x010E, "ImageDescription" },
            { 0x010F, "Make" },
            { 0x0110, "Model" },
            { OrientationTag, "Orientation" },
            { 0x0132, "DateTime" },
            { 0x013B, "Artist" },
            { 0x8298, "Copyright" },
            { 0x9003, "DateTimeOriginal" }
        };

        // The turn of each EXIF orientation that makes the image upright.
        private static readonly Dictionary<int, RotateFlipType> Turns = new Dictionary<int, RotateFlipType>
        {
            { 2, RotateFlipType.RotateNoneFlipX },
            { 3, RotateFlipType.Rotate180FlipNone },
            { 4, RotateFlipType.Rotate180FlipX },
            { 5, RotateFlipType.Rotate90FlipX },
            { 6, RotateFlipType.Rotate90FlipNone },
            { 7, RotateFlipType.Rotate270FlipX },
            { 8, RotateFlipType.Rotate270FlipNone }
        };

        /// <summary>
        /// Returns the metadata of the image at imageUrl (a virtual path) as one text and sets the
        /// GPS position (decimal degrees) through the ref parameters when the image has one.
        /// </summary>
        public static string GetExifAndGPSMetada(string imageUrl, ref float latitude, ref float longitude)
        {
            string metaData = ReadExifData(ImageCreation.MapPath(imageUrl));
            ExifMetaData exif = JsonConvert.DeserializeObject<ExifMetaData>(metaData);
            if (exif.GPSLatitude != null && exif.GPSLongitude != null)
            {
                latitude = Degrees(exif.GPSLatitude, exif.GPSLatitudeRef);
                longitude = Degrees(exif.GPSLongitude, exif.GPSLongitudeRef);
            }
            return metaData;
        }

        /// <summary>
        /// Returns the values of the metadata parts whose names are the values of the items checked in
        /// options, separated by spaces.
        /// </summary>
        public static string GetSelectedExifMetaData(string metaData, CheckBoxList options)
        {
            Dictionary<string, string> parts = JsonConvert.DeserializeObject<Dictionary<string, string>>(metaData);
            return string.Join(" ", options.Items.Cast<ListItem>().Where(i => i.Selected && parts.ContainsKey(i.Value)).Select(i => parts[i.Value]));
        }

        /// <summary>
        /// Returns the EXIF data of the image at imageMapPath as JSON in the shape of ExifMetaData, with
        /// the other parts of the metadata text beside.
        /// </summary>
        public static string ReadExifData(string imageMapPath)
        {
            Dictionary<string, string> parts = new Dictionary<string, string>();
            // libgdiplus reads the EXIF of an image from its file only, not from a stream.
            using (Image image = Image.FromFile(ImageCreation.Normalise(imageMapPath)))
            {
                foreach (PropertyItem item in image.PropertyItems)
                {
                    string name;
                    if (Parts.TryGetValue(item.Id, out name) && !parts.ContainsKey(name) && (item.Type == 2 || item.Type == 3 || item.Type == 5))
                    {
                        parts[name] = Value(item);
                    }
                }
            }
            return JsonConvert.SerializeObject(parts);
        }

        /// <summary>
        /// Turns the image at imageUrl (a virtual path) upright from its EXIF orientation (2 to 8).
        /// </summary>
        public static void FixImageOrientation(string imageUrl, int orientation)
        {
            string path = ImageCreation.MapPath(imageUrl);
            using (Image image = ImageCreation.Open(path))
            {
                ImageFormat format = image.RawFormat;
                image.RotateFlip(Turns[orientation]);
                if (image.PropertyIdList.Contains(OrientationTag))
                {
                    PropertyItem item = image.GetPropertyItem(OrientationTag);
                    item.Value = BitConverter.GetBytes((short)1);
                    image.SetPropertyItem(item);
                }
                ImageCreation.SaveAs(image, format, 95, path);
            }
        }

        // The value of a text (2), short (3) or rational (5; several joined with ",") item.
        private static string Value(PropertyItem item)
        {
            switch (item.Type)
            {
                case 3:
                    return BitConverter.ToUInt16(item.Value, 0).ToString();
                case 5:
                    return string.Join(",", Enumerable.Range(0, item.Len / 8).Select(i => (BitConverter.ToUInt32(item.Value, i * 8) / (double)BitConverter.ToUInt32(item.Value, i * 8 + 4)).ToString(CultureInfo.InvariantCulture)));
                default:
                    return Encoding.UTF8.GetString(item.Value).TrimEnd('\0').Trim();
            }
        }

        private static float Degrees(string degreesMinutesSeconds, string reference)
        {
            double[] values = degreesMinutesSeconds.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            return MapsManipulation.ConvertDegreeAngleToDouble(values[0], values[1], values[2], reference);
        }
    }
}
