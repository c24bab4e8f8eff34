using System.IO;

namespace LanraVex.Modules.LanraVexGallery
{
    public static class PathConsts
    {
        /// <summary>
        /// The galleries' media folder under the portal's virtual home directory.
        /// </summary>
        public const string GalleriesDefaultFolder = "LanraVexGallery/";

        /// <summary>
        /// The separator of virtual paths.
        /// </summary>
        public const string PathSeparator = "/";

        /// <summary>
        /// The separator of physical paths.
        /// </summary>
        public static readonly char PathSeparatorChar = Path.DirectorySeparatorChar;

        /// <summary>
        /// The galleries' media folder under the portal's physical home directory.
        /// </summary>
        public static readonly string GalleriesDefaultPath = "LanraVexGallery" + Path.DirectorySeparatorChar;
    }
}
