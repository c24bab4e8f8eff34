/*
 * Imports photos from a user's Flickr stream into the gallery and category chosen in the upload
 * control's hidden fields. The import button either pulls the whole stream or loops over each
 * album ticked in a checkbox list, with the same limit passed to each request. For each photo it
 * takes the widest size and downloads it into the gallery folder, skipping names already recorded
 * for that gallery. It then reads EXIF and GPS data, builds the main thumbnail, inserts a database
 * row and creates the remaining thumbnails for the new image id. A checkbox handler hides album
 * selection while "all albums" is ticked, and small static key selectors supply image widths to
 * the LINQ ordering.
 */
using System;
using System.Web;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Users;
using System.Net;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DotNetNuke.Common;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml.Serialization;
using DotNetNuke.Entities.Portals;
using LanraVex.Modules.LanraVexGallery.Common;
using LanraVex.Modules.LanraVexGallery.SocialMediaStream;
using LanraVex.Modules.LanraVexGallery.ApiIntegration;
using LanraVex.Modules.LanraVexGallery.Exif;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {

        /// <summary>
        /// Creates the portal and module settings objects so that the handlers can read values such
        /// as the Flickr API key from them.
        /// </summary>
        public Upload()
        {
            portalSettings = new GalleryPortalSettings();
            ModuleSettings = new GalleryModuleSettings();
        }

        /// <summary>
        /// Importa Fotos do Flickr no Gallery
        /// </summary>               
        protected void lbFlickrStartImport_Click(object sender, EventArgs e)
        {
            // Counts only photos that reach the database insert, and the success message shows
            // this count.
            int itemsImported = 0;

            // When the checkbox is ticked, one request is made for the whole stream with an empty
            // album argument; otherwise one request is made per selected album.
            if (cbFlickrImportAllalbums.Checked)
            {
                // The maximum count comes from a textbox through Convert.ToInt32, so a non-numeric
                // entry throws before any request is made.
                var images = FlickrApi.GetUserPhotoStream(portalSettings.FlickrApiKey, tbxFlickrUsername.Text, "", Convert.ToInt32(tbxFlickrImportMaxNumberOfImages.Text), false);

                if ((images != null) && (images.Count > 0))
                {
                    foreach (var image in images)
                    {
                        // Photos with no size variants are skipped, because there is no source URL
                        // to download.
                        if ((image.Images != null) && (image.Images.Count > 0))
                        {
                            string tempFileName = image.Picture;

                            // Drops any query string before taking the file name. For example,
                            // "photos/123_ab.jpg?zz=1" becomes "photos/123_ab.jpg", and
                            // Path.GetFileName then gives "123_ab.jpg".
                            if (tempFileName.Contains("?"))
                            {
                                tempFileName = tempFileName.Substring(0, tempFileName.IndexOf("?"));
                            }

                            tempFileName = Path.GetFileName(tempFileName);
                            tempFileName = StringHelpers.CleanFileName(tempFileName);

                            string imageExtension = Path.GetExtension(tempFileName);

                            // The extension is compared in lower case, so ".JPG" passes. Any other
                            // extension skips the photo without counting it.
                            if ((imageExtension.ToLower() == ".gif") || (imageExtension.ToLower() == ".jpg") ||
                                (imageExtension.ToLower() == ".png") || (imageExtension.ToLower() == ".bmp") ||
                                (imageExtension.ToLower() == ".jpeg"))
                            {

                                // Looks up the virtual path built from the raw hidden field
                                // values, so a photo whose path is already stored for this gallery
                                // is not imported again.
                                if (DataAcess.CheckForFileName(Convert.ToInt32(hfMainSelectedGallery.Value), base.PortalSettings.HomeDirectory + PathConsts.GalleriesDefaultFolder + hfMainSelectedCategory.Value + PathConsts.PathSeparator + hfMainSelectedGallery.Value + PathConsts.PathSeparator + tempFileName) == false)
                                {
                                    // Passing the ids through int normalises the folder names (for
                                    // example "07" becomes "7") and throws if a hidden field is
                                    // not numeric.
                                    string categoryFolder = Convert.ToInt32(hfMainSelectedCategory.Value).ToString();
                                    string galleryFolder = Convert.ToInt32(hfMainSelectedGallery.Value).ToString();

                                    // The candidate name is checked against the physical folder
                                    // under HomeDirectoryMapPath. The virtual path built next uses
                                    // the name returned here.
                                    tempFileName = FileManagment.GetAvailableFilename(tempFileName, base.PortalSettings.HomeDirectoryMapPath.ToString() + PathConsts.GalleriesDefaultPath + categoryFolder + PathConsts.PathSeparatorChar + galleryFolder + PathConsts.PathSeparatorChar);

                                    string fileToSave = base.PortalSettings.HomeDirectory + PathConsts.GalleriesDefaultFolder + categoryFolder + PathConsts.PathSeparator + galleryFolder + PathConsts.PathSeparator + tempFileName;

                                    WebClient client = new WebClient();
                                    // Orders the size variants by width, largest first, and
                                    // downloads the first one. Because OrderByDescending is
                                    // stable, the earliest listed variant wins a tie.
                                    // Server.MapPath turns the virtual path into a disk path.
                                    client.DownloadFile(image.Images.OrderByDescending(GetSocialMediaImageWidth).First().Source, Server.MapPath(fileToSave));
                                    client.Dispose();

                                    string FileName = base.PortalSettings.HomeDirectory.ToString() + PathConsts.GalleriesDefaultFolder + categoryFolder + PathConsts.PathSeparator + galleryFolder + PathConsts.PathSeparator + tempFileName;

                                    // Both coordinates start at zero and are passed by ref so the
                                    // EXIF reader can set them.
                                    float latitude = 0;
                                    float longitude = 0;
                                    string exif = ExifTagsManipulation.GetExifAndGPSMetada(FileName, ref latitude, ref longitude);

                                    // The main thumbnail is 150 by 150. An empty return value
                                    // skips the insert and the count for this photo.
                                    FileName = ImageCreation.GenerateMainThumb(base.PortalSettings.HomeDirectoryMapPath.ToString(), base.PortalSettings.HomeDirectory.ToString(), tempFileName, Convert.ToInt32(hfMainSelectedCategory.Value), int.Parse(hfMainSelectedGallery.Value), 150, 150);
                                    if (FileName != "")
                                    {
                                        // The file's length on disk is stored as the image size.
                                        System.IO.FileInfo fi = new System.IO.FileInfo(Server.MapPath(fileToSave));

                                        string medium;
                                        string small;
                                        string big_thumb;

                                        // Inserts the row with "flickr" as the source, the photo
                                        // title or an empty string, and the current approval
                                        // setting. The inline assignments pass empty thumbnail
                                        // names and also give the locals a value before the call
                                        // below.
                                        int newImageId = DataAcess.InsertImage(base.PortalId, base.ModuleId, base.UserId, int.Parse(hfMainSelectedGallery.Value), int.Parse(hfMainSelectedCategory.Value), image.Name ?? "", "", fileToSave, FileName, "flickr", big_thumb = "", small = "", "", imageExtension, "", EnableApprove.ToString(), medium = "", "", null, fi.Length, exif, latitude, longitude, "");
                                        // Marks the gallery as changed, using UTC time.
                                        DataAcess.UpdateGalleryLastModified(int.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);

                                        // Applies the tags typed for the Flickr import to the new
                                        // image. Only this branch makes this call.
                                        AddTagsToMedia(newImageId, tbFlickrPictureTags);

                                        // Runs after the insert because it needs the new image id.
                                        // It returns the medium, small and big thumbnail names
                                        // through out parameters.
                                        ImageCreation.GenerateAllThumbsForImage(base.PortalId, base.ControlPath, int.Parse(hfMainSelectedGallery.Value), newImageId, fileToSave, out medium, out small, out big_thumb);


                                        itemsImported++;
                                    }
                                }
                            }
                        }

                    }
                }
            }
            else
            {
                // Each ticked album gets its own request. The maximum count applies to each album
                // separately, so three albums with a limit of 10 can import up to 30 photos.
                foreach (ListItem li in cblFlickrSelectAlbums.Items)
                {
                    if (li.Selected)
                    {
                        // The album is chosen by the list item's value. Processing then follows
                        // the same steps as the all-albums branch above.
                        var images = FlickrApi.GetUserPhotoStream(portalSettings.FlickrApiKey, tbxFlickrUsername.Text, li.Value, Convert.ToInt32(tbxFlickrImportMaxNumberOfImages.Text), false);

                        if ((images != null) && (images.Count > 0))
                        {
                            foreach (var image in images)
                            {
                                if ((image.Images != null) && (image.Images.Count > 0))
                                {
                                    string tempFileName = image.Picture;

                                    if (tempFileName.Contains("?"))
                                    {
                                        tempFileName = tempFileName.Substring(0, tempFileName.IndexOf("?"));
                                    }

                                    tempFileName = Path.GetFileName(tempFileName);
                                    tempFileName = StringHelpers.CleanFileName(tempFileName);

                                    string imageExtension = Path.GetExtension(tempFileName);

                                    if ((imageExtension.ToLower() == ".gif") || (imageExtension.ToLower() == ".jpg") ||
                                        (imageExtension.ToLower() == ".png") || (imageExtension.ToLower() == ".bmp") ||
                                        (imageExtension.ToLower() == ".jpeg"))
                                    {

                                        if (DataAcess.CheckForFileName(Convert.ToInt32(hfMainSelectedGallery.Value), base.PortalSettings.HomeDirectory + PathConsts.GalleriesDefaultFolder + hfMainSelectedCategory.Value + PathConsts.PathSeparator + hfMainSelectedGallery.Value + PathConsts.PathSeparator + tempFileName) == false)
                                        {
                                            string categoryFolder = Convert.ToInt32(hfMainSelectedCategory.Value).ToString();
                                            string galleryFolder = Convert.ToInt32(hfMainSelectedGallery.Value).ToString();

                                            tempFileName = FileManagment.GetAvailableFilename(tempFileName, base.PortalSettings.HomeDirectoryMapPath.ToString() + PathConsts.GalleriesDefaultPath + categoryFolder + PathConsts.PathSeparatorChar + galleryFolder + PathConsts.PathSeparatorChar);

                                            string fileToSave = base.PortalSettings.HomeDirectory + PathConsts.GalleriesDefaultFolder + categoryFolder + PathConsts.PathSeparator + galleryFolder + PathConsts.PathSeparator + tempFileName;

                                            WebClient client = new WebClient();
                                            // Uses the stream width selector to pick the widest
                                            // variant. It returns the same Width value as the
                                            // selector used in the other branch.
                                            client.DownloadFile(image.Images.OrderByDescending(GetStreamImageWidth).First().Source, Server.MapPath(fileToSave));
                                            client.Dispose();

                                            string FileName = base.PortalSettings.HomeDirectory.ToString() + PathConsts.GalleriesDefaultFolder + categoryFolder + PathConsts.PathSeparator + galleryFolder + PathConsts.PathSeparator + tempFileName;

                                            float latitude = 0;
                                            float longitude = 0;
                                            string exif = ExifTagsManipulation.GetExifAndGPSMetada(FileName, ref latitude, ref longitude);

                                            FileName = ImageCreation.GenerateMainThumb(base.PortalSettings.HomeDirectoryMapPath.ToString(), base.PortalSettings.HomeDirectory.ToString(), tempFileName, Convert.ToInt32(hfMainSelectedCategory.Value), int.Parse(hfMainSelectedGallery.Value), 150, 150);
                                            if (FileName != "")
                                            {
                                                System.IO.FileInfo fi = new System.IO.FileInfo(Server.MapPath(fileToSave));

                                                string medium;
                                                string small;
                                                string big_thumb;

                                                // Builds the same row as the all-albums branch, with
                                                // "flickr" as the source and empty thumbnail names.
                                                int newImageId = DataAcess.InsertImage(base.PortalId, base.ModuleId, base.UserId, int.Parse(hfMainSelectedGallery.Value), int.Parse(hfMainSelectedCategory.Value), image.Name ?? "", "", fileToSave, FileName, "flickr", big_thumb = "", small = "", "", imageExtension, "", EnableApprove.ToString(), medium = "", "", null, fi.Length, exif, latitude, longitude, "");
                                                DataAcess.UpdateGalleryLastModified(int.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);

                                                ImageCreation.GenerateAllThumbsForImage(base.PortalId, base.ControlPath, int.Parse(hfMainSelectedGallery.Value), newImageId, fileToSave, out medium, out small, out big_thumb);


                                                itemsImported++;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            
            // Refreshes the rotator integrations and rebinds the image grid after all imports, so
            // that both include the new rows. The message then formats the localized
            // "ImportSuccessMessage" text with the import count.
            RefreshRotatorIntegrations();
            gvGalleryImages.DataBind();

            //Show label out here
            lblFlickrImportMessage.Text = string.Format(Localization.GetString("ImportSuccessMessage", LocalResourceFile), itemsImported);
            lblFlickrImportMessage.CssClass = "normal";
        }
               
        protected void cbFlickrImportAllalbums_CheckedChanged(object sender, EventArgs e)
        {
            // Hides the album checkbox list while all albums are being imported, because the
            // selection is ignored in that case.
            trFlickrImportAlbumSelection.Visible = !cbFlickrImportAllalbums.Checked;
        }

        /// <summary>
        /// Key selector that returns a category's title.
        /// </summary>
        private static string GetCategoryTitle(CategoryInfo category)
        {
            return category.Title;
        }

        /// <summary>
        /// Key selector that returns a Facebook image's width as a long, for use in LINQ ordering.
        /// </summary>
        private static long GetFacebookImageWidth(Facebook.Image image)
        {
            return image.Width;
        }

        /// <summary>
        /// Key selector used by the all-albums import to sort the Flickr size variants by width.
        /// </summary>
        private static long GetSocialMediaImageWidth(SocialMediaStream.Image image)
        {
            return image.Width;
        }

        /// <summary>
        /// Key selector used by the per-album import. Its result is identical to
        /// GetSocialMediaImageWidth.
        /// </summary>
        private static long GetStreamImageWidth(SocialMediaStream.Image image)
        {
            return image.Width;
        }
    }
}
