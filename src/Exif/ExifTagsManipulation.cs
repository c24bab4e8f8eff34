using System;
using System.Web.UI.WebControls;

namespace LanraVex.Modules.LanraVexGallery.Exif
{
    /// <summary>
    /// Reads the EXIF and GPS metadata of images.
    /// </summary>
    public static class ExifTagsManipulation
    {
        /// <summary>
        /// Returns the metadata of the image at imageUrl (a virtual path) as one text and sets the
        /// GPS position through the ref parameters.
        /// </summary>
        public static string GetExifAndGPSMetada(string imageUrl, ref float latitude, ref float longitude)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the parts of the metadata text that are checked in options.
        /// </summary>
        public static string GetSelectedExifMetaData(string metaData, CheckBoxList options)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the EXIF data of the image at imageMapPath as JSON in the shape of ExifMetaData.
        /// </summary>
        public static string ReadExifData(string imageMapPath)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Turns the image at imageUrl (a virtual path) upright from its EXIF orientation (2 to 8).
        /// </summary>
        public static void FixImageOrientation(string imageUrl, int orientation)
        {
            throw new NotImplementedException();
        }
    }
}
