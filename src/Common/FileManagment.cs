using System.IO;

namespace LanraVex.Modules.LanraVexGallery.Common
{
    public static class FileManagment
    {
        /// <summary>
        /// Returns fileName when no file of that name is in folderMapPath (a physical folder that
        /// ends with a separator); otherwise the name with "_1", "_2", ... put before the
        /// extension, the first that is free.
        /// </summary>
        public static string GetAvailableFilename(string fileName, string folderMapPath)
        {
            string availableName = fileName;
            string nameOnly = Path.GetFileNameWithoutExtension(fileName);
            string extension = Path.GetExtension(fileName);
            int counter = 1;
            while (File.Exists(folderMapPath + availableName))
            {
                availableName = nameOnly + "_" + counter + extension;
                counter++;
            }
            return availableName;
        }
    }
}
