using System;

namespace LanraVex.Modules.LanraVexGallery.Exif
{
    public static class MapsManipulation
    {
        /// <summary>
        /// Converts degrees, minutes and seconds with their GPS reference ("N", "S", "E" or "W")
        /// to decimal degrees.
        /// </summary>
        public static float ConvertDegreeAngleToDouble(double degrees, double minutes, double seconds, string reference)
        {
            throw new NotImplementedException();
        }
    }
}
