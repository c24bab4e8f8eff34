using System;
using System.Text;

namespace LanraVex.Modules.LanraVexGallery
{
    public static class StringHelpers
    {
        // The characters that are not allowed in a Windows file name; characters below 32 are
        // removed as well.
        private static readonly char[] InvalidFileNameChars = "\"<>|:*?\\/".ToCharArray();

        /// <summary>
        /// Returns the name without the characters that are not allowed in a file name.
        /// </summary>
        public static string CleanFileName(this string fileName)
        {
            StringBuilder cleanName = new StringBuilder(fileName.Length);
            foreach (char c in fileName)
            {
                if (c >= 32 && Array.IndexOf(InvalidFileNameChars, c) < 0)
                {
                    cleanName.Append(c);
                }
            }
            return cleanName.ToString();
        }

        public static string CleanInvalidHexadecimalChars(string text)
        {
            throw new NotImplementedException();
        }
    }
}
