using System.IO;
using System.Web;
using DotNetNuke.Entities.Portals;
using LanraVex.Modules.LanraVexGallery.Common;

namespace LanraVex.Modules.LanraVexGallery
{
    public static class MediaController
    {
        /// <summary>
        /// Copies one media item, with its file and thumbnail and tags, into another gallery: the files
        /// go to that gallery's folder LanraVexGallery/category/gallery/ under a free name, and the
        /// copy gets its viewer thumbnails.
        /// </summary>
        public static void CopyMedia(PortalSettings portalSettings, int moduleId, int userId, string controlPath, int mediaId, int newGalleryId, int newCategoryId)
        {
            GalleryMedia media = DataAcess.LoadSingleMediaWithInfo(mediaId, "");
            string folder = portalSettings.HomeDirectory + FoldersAndFilenames.RootFolderName + newCategoryId + "/" + newGalleryId + "/";
            string fileName = CopyFile(portalSettings, media.FileName, folder);
            string thumbUrl = CopyFile(portalSettings, media.ThumbUrl, folder);
            int copyId = DataAcess.CopyMediaRow(mediaId, newGalleryId, newCategoryId, fileName, thumbUrl);
            foreach (Models.Tag tag in media.Tags)
            {
                TagController.AddTagToMedia(TagController.InsertTag(tag), copyId);
            }

            string first, second, third;
            ImageCreation.GenerateAllThumbsForImage(portalSettings.PortalId, controlPath, newGalleryId, copyId, fileName, out first, out second, out third);
        }

        /// <summary>
        /// Copies the file at address (when it is a file of the portal) into folder (virtual) under a
        /// free name and returns the copy's address; any other address is returned as it is.
        /// </summary>
        private static string CopyFile(PortalSettings portalSettings, string address, string folder)
        {
            string source = address.Split('?')[0];
            if (!source.StartsWith(portalSettings.HomeDirectory) || !File.Exists(HttpContext.Current.Server.MapPath(source)))
            {
                return address;
            }

            string folderMapPath = HttpContext.Current.Server.MapPath(folder);
            Directory.CreateDirectory(folderMapPath);
            string name = FileManagment.GetAvailableFilename(Path.GetFileName(source), folderMapPath.TrimEnd('/', '\\') + Path.DirectorySeparatorChar);
            File.Copy(HttpContext.Current.Server.MapPath(source), Path.Combine(folderMapPath, name));
            return folder + name;
        }
    }
}
