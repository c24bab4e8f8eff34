namespace LanraVex.Modules.LanraVexGallery.Exif
{
    public static class MapsManipulation
    {
        /// <summary>
        /// Converts degrees, minutes and seconds with their GPS reference ("N", "S", "E" or "W")
        /// to decimal degrees, negative for "S" and "W".
        /// </summary>
        public static float ConvertDegreeAngleToDouble(double degrees, double minutes, double seconds, string reference)
        {
            double value = degrees + minutes / 60 + seconds / 3600;
            return (float)(reference == "S" || reference == "W" ? -value : value);
        }
    }
}
