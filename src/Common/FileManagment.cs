using System.IO;
using System.Net;
using System.Web;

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

        /// <summary>
        /// Downloads address into the virtual folder folderUrl under name (with overwrite), or under
        /// the first free name like it, and returns the file's address; fileName gets the name used.
        /// </summary>
        internal static string DownloadFile(WebClient client, string address, string folderUrl, string name, bool overwrite, ref string fileName)
        {
            string folderPath = HttpContext.Current.Server.MapPath(folderUrl).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folderPath);
            fileName = overwrite ? name : GetAvailableFilename(name, folderPath);
            client.DownloadFile(address, folderPath + fileName);
            return folderUrl + fileName;
        }
    }
}
