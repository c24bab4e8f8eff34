namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Values used to make titles and file names of uploaded images.
    /// </summary>
    public static class ZENVELIOConst
    {
        /// <summary>
        /// Put before the extension of a resized image's file name.
        /// </summary>
        public const string MainSizeFileNameExtension = "_Resized";

        /// <summary>
        /// The dot that starts a file extension.
        /// </summary>
        public const string PHOTOEXTENSIONSEEK = ".";

        public const string UNDERSCOR = "_";

        public const string SPACE = " ";

        public const string MINUS = "-";

        // The values of the title options list: all upper case, all lower case, every word
        // capitalised, first letter upper case.
        public const string OPTION1 = "1";

        public const string OPTION2 = "2";

        public const string OPTION3 = "3";

        public const string OPTION4 = "4";

        public const string DEFAULTCULTURE = "en-US";

        public const string PNGEXTENSION = ".png";

        public const string GIFEXTENSION = ".gif";
    }
}
