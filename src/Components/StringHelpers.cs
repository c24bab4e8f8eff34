using System;
using System.Text;
using System.Xml;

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

        /// <summary>
        /// Returns the text without the characters that XML 1.0 does not allow.
        /// </summary>
        public static string CleanInvalidHexadecimalChars(string text)
        {
            StringBuilder cleanText = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsSurrogatePair(text, i))
                {
                    cleanText.Append(text, i++, 2);
                }
                else if (XmlConvert.IsXmlChar(text[i]))
                {
                    cleanText.Append(text[i]);
                }
            }
            return cleanText.ToString();
        }
    }
}
