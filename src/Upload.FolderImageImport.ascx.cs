/*
 * Runs the event handlers of the gallery upload control: importing files from a portal folder into
 * a gallery, filling folder dropdowns, blocking deletion of non-empty categories, copying a
 * gallery, and editing per-language text for media and galleries. The folder import copies each
 * matching file into the gallery's category/gallery directory under a randomized name. It then
 * reads EXIF and GPS data, builds thumbnails, optionally resizes, derives a title, inserts a
 * database row and tags, and finally refreshes the grid and caches. Handlers read the current
 * category, gallery and media from hidden fields, so those must hold valid ids before the buttons
 * are used.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Text;
using DotNetNuke.Entities.Users;

using LanraVex.Modules.LanraVexGallery;
using LanraVex.Modules.LanraVexGallery.Exif;

using DotNetNuke.Entities.Host;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Modules.Actions;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : DotNetNuke.Entities.Modules.PortalModuleBase, DotNetNuke.Entities.Modules.IActionable
    {
        /// <summary>
        /// Imports every .flv, .jpg, .jpeg, .png or .gif file found directly in the selected portal
        /// folder into the selected gallery, one database row per file.
        /// </summary>
        protected void btnAddImagesFromFolder_Click(object sender, EventArgs e)
        {
            // Cleared first so a message from an earlier postback does not stay on screen if this
            // run fails early.
            lblImageFromFolderMessage.Text = "";

            try
            {
                // Panel visibility is set again from the checkbox states on each click, so the
                // option panels match the checkboxes after the postback.
                if (cbAddImagesFromFolderTitleFilename.Checked)
                {
                    divIAFUseFilename.Style["display"] = "block";
                }
                else
                {
                    divIAFUseFilename.Style["display"] = "none";
                }

                if (cbAFImageUploadResize.Checked)
                {
                    divAIFImagResize.Style["display"] = "block";
                }
                else
                {
                    divAIFImagResize.Style["display"] = "none";
                }

                // int.Parse throws on an empty or non-numeric hidden field, which drops straight
                // into the catch below and shows the server error message.
                int categoryId = int.Parse(hfMainSelectedCategory.Value);
                int galleryId = int.Parse(hfMainSelectedGallery.Value);

                // The target is HomeDirectoryMapPath + "LanraVexGallery/{category}\{gallery}". It
                // is created when missing so the File.Copy calls below have a destination.
                if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + categoryId + "\\" + galleryId))
                {
                    Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + categoryId + "\\" + galleryId);
                }

                // Counts only files that pass the extension filter and finish without an
                // exception; the count goes into the final message.
                int itemcount = 0;

                // The dropdown value is a folder path relative to the portal home. GetFiles on
                // this DirectoryInfo lists only that folder's own files, not its subfolders.
                DirectoryInfo d = new DirectoryInfo(PortalSettings.HomeDirectoryMapPath.ToString() + ddlAddImageFolder.SelectedValue);
                FileInfo[] Files = d.GetFiles("*.*");

                foreach (FileInfo filed in Files)
                {
                    string imageorg = "";
                    // Default title is the shared textbox value; the filename or metadata options
                    // below may replace it per file.
                    string title = tbServerFolderTitleName.Text;

                    // The extension is lowercased before comparing, so "PHOTO.JPG" is accepted;
                    // any other file is skipped and not counted.
                    if (filed.Extension.ToLower() == ".flv" || filed.Extension.ToLower() == ".jpg" || filed.Extension.ToLower() == ".jpeg" || filed.Extension.ToLower() == ".png" || filed.Extension.ToLower() == ".gif")
                    {

                        string fextenzion = filed.Extension;

                        Random random = new Random();
                        // Next(10000, 99999) yields a five-digit number from 10000 to 99998.
                        // Inserted before the last dot, "beach.jpg" with 48213 becomes
                        // "beach48213.jpg".
                        string randomnum = random.Next(10000, 99999).ToString();
                        string newfname = filed.Name.Insert(filed.Name.LastIndexOf('.'), randomnum);


                        // Redraws while either the name or its "_Resized" variant (e.g.
                        // "beach48213_Resized.jpg") already exists in the gallery folder, so
                        // neither this image nor a later resize overwrites an earlier import.
                        while (File.Exists(PortalSettings.HomeDirectoryMapPath + "LanraVexGallery/" + categoryId + @"\" + galleryId + @"\" + newfname) || File.Exists(PortalSettings.HomeDirectoryMapPath + "LanraVexGallery/" + categoryId + @"\" + galleryId + @"\" + newfname.Insert(newfname.LastIndexOf('.'), "_Resized")))
                        {
                            // Rebuilt from the original name each time, so only one random number
                            // is ever inserted.
                            newfname = filed.Name.Insert(filed.Name.LastIndexOf('.'), random.Next(10000, 99999).ToString());
                        }
                        // Copies rather than moves; the source file stays in the selected folder.
                        File.Copy(PortalSettings.HomeDirectoryMapPath + ddlAddImageFolder.SelectedValue + @"\" + filed.Name, PortalSettings.HomeDirectoryMapPath + "LanraVexGallery/" + categoryId + @"\" + galleryId + @"\" + newfname);


                        string imagepath = PortalSettings.HomeDirectory + "LanraVexGallery" + "/" + categoryId + "/" + galleryId + "/" + newfname;

                        // lblFileName serves as the working virtual path for this file for the
                        // rest of the iteration. It is switched to the resized path when a resize
                        // happens, and later steps read whichever value it holds.
                        lblFileName.Text = PortalSettings.HomeDirectory + "LanraVexGallery" + "/" + categoryId + "/" + galleryId + "/" + newfname;

                        // Start at 0 and are passed by ref so the EXIF reader can fill them with
                        // the image's coordinates.
                        float flatitude = 0;
                        float flongitude = 0;

                        string ImageExifAndGPS = ExifTagsManipulation.GetExifAndGPSMetada(lblFileName.Text, ref flatitude, ref flongitude);

                        // Builds a 150 by 150 main thumbnail from the copied file in the gallery
                        // folder.
                        string autothumb = ImageCreation.GenerateMainThumb(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), newfname, Convert.ToInt32(hfMainSelectedCategory.Value), int.Parse(hfMainSelectedGallery.Value), 150, 150);

                        // A result containing a backslash is not used as a thumbnail URL; the full
                        // image's virtual path takes its place.
                        if (autothumb.Contains(@"\"))
                        {
                            autothumb = lblFileName.Text;
                        }

                        string resizedfilepath = "";
                        string downloadsrc = "";

                        // Width and height come from textboxes; a non-numeric value throws and
                        // aborts the remaining files, while files already imported stay imported.
                        if (cbAFImageUploadResize.Checked)
                        {
                            resizedfilepath = ImageCreation.ResizeMainImage(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), newfname, Convert.ToInt32(hfMainSelectedCategory.Value), int.Parse(hfMainSelectedGallery.Value), int.Parse(tbAFImageUploadResizeWidth.Text), int.Parse(tbAFImageUploadResizeHeight.Text));

                            // When a resize happened, the original is either kept as the download
                            // source or deleted, and the record then points at the "_Resized"
                            // file.
                            if (resizedfilepath != ConstantStrings.NoResizeNecessary)
                            {
                                if (cbServerFolderOriginalAsDownload.Checked)
                                {
                                    downloadsrc = lblFileName.Text;
                                }
                                else
                                {
                                    // Server.MapPath of the virtual path resolves to the copy in
                                    // the gallery folder, not the file in the source folder.
                                    File.Delete(Server.MapPath(lblFileName.Text));
                                }
                                // Uses the same "_Resized" naming that the collision loop above
                                // checks for.
                                lblFileName.Text = PortalSettings.HomeDirectory + "LanraVexGallery" + "/" + categoryId + "/" + galleryId + "/" + newfname.Insert(newfname.LastIndexOf('.'), "_Resized");
                            }
                        }


                        string thumb = "";
                        string type = "";
                        string video = "";


                        // Title transforms run in order: strip extension, underscores to spaces,
                        // hyphens to spaces, then case. Example: "my_summer-trip.jpg" with all
                        // options and FirstUpper becomes "my summer trip", then "My Summer Trip".
                        if (cbAddImagesFromFolderTitleFilename.Checked)
                        {
                            //Strve sa dava filed name pri dodadavane cez folder;
                            title = filed.Name;
                            if (cbIUAFRemoveExtenzion.Checked && title.Contains("."))
                            {
                                title = title.Substring(0, title.LastIndexOf("."));
                            }

                            if (cbAFReplaceTitle.Checked)
                            {
                                title = title.Replace("_", " ");
                            }

                            if (cbAFReplaceMinus.Checked)
                            {
                                title = title.Replace("-", " ");
                            }

                            if (rblImageFolderTitleOptions.SelectedValue == "Upper")
                            {
                                title = title.ToUpper();
                            }
                            else if (rblImageFolderTitleOptions.SelectedValue == "Lower")
                            {
                                title = title.ToLower();
                            }
                            else if (rblImageFolderTitleOptions.SelectedValue == "FirstUpper")
                            {
                                // A fixed en-US culture keeps title casing independent of the
                                // server's culture. ToTitleCase leaves words that are entirely
                                // uppercase unchanged.
                                System.Globalization.CultureInfo cultur = new System.Globalization.CultureInfo("en-US", false);

                                System.Globalization.TextInfo textInfo = cultur.TextInfo;
                                title = textInfo.ToTitleCase(title);
                            }
                            else if (rblImageFolderTitleOptions.SelectedValue == "FirstLetter" && title.Length > 0)
                            {
                                // Only the first character is uppercased; the rest keep their
                                // case, and the length check guards an empty title.
                                title = title[0].ToString().ToUpper() + title.Substring(1);
                            }
                        }

                        // Runs after the filename options, so a metadata title replaces a filename
                        // title when both boxes are checked.
                        if (cbAddImagesFromFolderTitleMetadata.Checked)
                        {
                            title = ExifTagsManipulation.GetSelectedExifMetaData(ImageExifAndGPS, cblImageFolderMetadataOptions);
                        }

                        //set description as metadata
                        if (cbAddImagesFromFolderDescriptionUseMetadata.Checked)
                        {
                            // Writes into the description textbox itself, because InsertImage
                            // reads the description from that textbox; with this option on, each
                            // file overwrites the previous value.
                            tbIUAFImageDescription.Text = ExifTagsManipulation.GetSelectedExifMetaData(ImageExifAndGPS, cblAddImagesFromFolderDescriptionMetadataOptions);
                        }

                        // Size is taken from the file lblFileName points to now, which is the
                        // resized copy when a resize happened.
                        FileInfo ImageFileInfo = new FileInfo(Server.MapPath(lblFileName.Text));

                        // The returned media id is needed for the thumbnail generation, tags and
                        // notification that follow, so they must come after this insert.
                        int mediaid = DataAcess.InsertImage(PortalId, ModuleId, UserId, int.Parse(hfMainSelectedGallery.Value), int.Parse(hfMainSelectedCategory.Value), title, tbIUAFImageDescription.Text, lblFileName.Text, autothumb, "", video, "", "", fextenzion, tbAFImagesUrl.Text, EnableApprove.ToString(), "", downloadsrc, null, ImageFileInfo.Length, ImageExifAndGPS, flatitude, flongitude, tbImagesFromFolderSubstitle.Text);

                        ImageCreation.GenerateAllThumbsForImage(PortalId, ControlPath, int.Parse(hfMainSelectedGallery.Value), mediaid, lblFileName.Text, out thumb, out type, out video);

                        // The same tag textbox is applied to every imported file; it is cleared
                        // only after the loop.
                        AddTagsToMedia(mediaid, tbxServerFolderPictureTags);

                        itemcount++;

                        //Notifikacia;
                        if (ModuleSettings.EnableCommunityMode || userMediaManager)
                        {
                            // A notification is sent only in community mode or for a user media
                            // manager, and only when the approve-notification setting is on.
                            if (gravityGallerySettings.SendApproveNotification)
                            {
                                Notifications.edsNotifications.SendNewMediaNotification(PortalId, UserInfo, ModuleId, mediaid, EnableApprove.ToString(), autothumb);
                            }
                        }

                    }
                }

                // Input fields are reset once after all files, not per file.
                tbImageTitle.Text = "";
                tbImageDescription.Text = "";
                tbxServerFolderPictureTags.Text = string.Empty;
                gvGalleryImages.DataBind();

                // The gallery's last-modified time is stored in UTC.
                DataAcess.UpdateGalleryLastModified(int.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);

                RefreshRotatorIntegrations();

                // Example: three imported files give the localized "FilesUploaded" text followed
                // by "3.".
                lblImageFromFolderMessage.Text = Localization.GetString("FilesUploaded.Text", LocalResourceFile) + itemcount.ToString() + ".";
                lblImageFromFolderMessage.CssClass = "NormalRed";
            }
            catch
            {
                // Any exception ends the whole import here. Files processed before it stay copied
                // and inserted, but the grid rebind, last-modified update and success message are
                // skipped.
                lblImageFromFolderMessage.Text = Localization.GetString("ImageFromFolderServerError.Text", LocalResourceFile);
                lblImageFromFolderMessage.CssClass = "Error";
            }


            // Outside the try, so the gallery cache is cleared after both success and failure.
            CacheController.ClearGalleryCache();
        }

        /// <summary>
        /// Cancels a category row delete while the category still has galleries, and shows the
        /// reason in the status label instead.
        /// </summary>
        protected void gvCategories_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The first data key of the deleted row is taken as the category id.
            string deleteCategoryId = e.Keys[0].ToString();

            if (DataAcess.GetNumberOfGalleries(Convert.ToInt32(deleteCategoryId), 0) > 0)
            {
                e.Cancel = true;
                lblCategoriesStatusMessage.Text = Localization.GetString("GalleryDelete.Text", LocalResourceFile);
                lblCategoriesStatusMessage.CssClass = "Error";
            }
        }

        protected void rblFlashThumbnail_Load(object sender, EventArgs e)
        {
            // "S" shows the upload-thumbnail panel and hides the standard-image panel; "U" does
            // the reverse; any other value leaves both as they are.
            if (rblVideoThumbnailSelect.SelectedValue == "S")
            {
                divVUStandardImage.Style["display"] = "none";
                divVUUploadThumb.Style["display"] = "block";
            }
            else if (rblVideoThumbnailSelect.SelectedValue == "U")
            {
                divVUStandardImage.Style["display"] = "block";
                divVUUploadThumb.Style["display"] = "none";
            }
        }

        /// <summary>
        /// Sets the image-folder option panels again from their checkboxes, then refills the audio
        /// folder dropdown. Whether the gallery folder is included depends on
        /// cbAAFShowMainGalFolder.
        /// </summary>
        protected void cbAAFShowMainGalFolder_CheckedChanged(object sender, EventArgs e)
        {
            if (cbAddImagesFromFolderTitleFilename.Checked)
            {
                divIAFUseFilename.Style["display"] = "block";
            }
            else
            {
                divIAFUseFilename.Style["display"] = "none";
            }

            if (cbAFImageUploadResize.Checked)
            {
                divAIFImagResize.Style["display"] = "block";
            }
            else
            {
                divAIFImagResize.Style["display"] = "none";
            }
            ddlAddAudioFolder.Items.Clear();
            ddlAddAudioFolder.DataSource = initDdlHomePortalFolders(cbAAFShowMainGalFolder.Checked);
            ddlAddAudioFolder.DataBind();
        }

        /// <summary>
        /// Returns the path, relative to the portal home, of every subdirectory at any depth below
        /// it. When galfolder is false, folders under the gallery root folder are left out. A
        /// missing home directory yields an empty list.
        /// </summary>
        protected ArrayList initDdlHomePortalFolders(bool galfolder)
        {
            ArrayList sl = new ArrayList();
            DirectoryInfo d = new DirectoryInfo(PortalSettings.HomeDirectoryMapPath.ToString());

            if (d.Exists)
            {
                // The prefix length is cut from each full path. Example: home "C:\Portals\0\" and
                // folder "C:\Portals\0\Images\Trips" give "Images\Trips".
                int homestringlength = PortalSettings.HomeDirectoryMapPath.ToString().Length;

                DirectoryInfo[] Folders = d.GetDirectories("*.*", SearchOption.AllDirectories);

                //Do not put gallery folder in audio folder list;
                foreach (DirectoryInfo Folder in Folders)
                {
                    if (galfolder)
                    {
                        sl.Add(Folder.FullName.Substring(homestringlength));
                    }
                    else if (!(Folder.FullName.Substring(homestringlength).Replace('\\', '/') + "/").StartsWith(FoldersAndFilenames.RootFolderName))
                    {
                        sl.Add(Folder.FullName.Substring(homestringlength));
                    }
                }
            }

            return sl;

        }

        /// <summary>
        /// Restores the video thumbnail and title panels from their controls, then refills the
        /// video folder dropdown, with or without the gallery folder.
        /// </summary>
        protected void cbAVFShowMainGalFolder_CheckedChanged(object sender, EventArgs e)
        {
            if (rblVideoThumbnailSelect.SelectedValue == "S")
            {
                divVUStandardImage.Style["display"] = "none";
                divVUUploadThumb.Style["display"] = "block";
            }
            else if (rblVideoThumbnailSelect.SelectedValue == "U")
            {
                divVUStandardImage.Style["display"] = "block";
                divVUUploadThumb.Style["display"] = "none";
            }
            // With filename-as-title unchecked, the title panel is hidden and the
            // filename-as-title panel shown; checked, the reverse.
            if (!cbVideoUploadFilenameAsTitle.Checked)
            {
                divVideoTitle.Style["display"] = "none";
                divVUFilenameAsTitle.Style["display"] = "block";
            }
            else
            {
                divVideoTitle.Style["display"] = "block";
                divVUFilenameAsTitle.Style["display"] = "none";
            }
            ddlAVFFolders.Items.Clear();
            ddlAVFFolders.DataSource = initDdlHomePortalFolders(cbAVFShowMainGalFolder.Checked);
            ddlAVFFolders.DataBind();
        }

        /// <summary>
        /// Copies the current gallery into the category chosen in ddlCategoryMove, then clears the
        /// cache for the whole portal.
        /// </summary>
        protected void btncopy_Click(object sender, System.EventArgs e)
        {
            int galleryId = Convert.ToInt32(hfMainSelectedGallery.Value);
            string newcategoryid = ddlCategoryMove.SelectedValue;

            CopyGallery(galleryId, newcategoryid);
            CacheController.ClearGalleryCacheByPortal(PortalId);
        }

        /// <summary>
        /// Clears the localization fields, then fills them with the stored translation for the
        /// chosen language, if one exists. The value "null" marks that no language is chosen.
        /// </summary>
        protected void ddlImageEditorContentLocalizationSelectLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            tbContentLocalizationTitle.Text = "";
            txtContentLocalizationDescription.Text = "";
            tbContentLocalizationSubTitle.Text = "";
            // Both the plain and rich-text parts of the description editor are cleared so neither
            // shows the previous language's text.
            txtContentLocalizationDescription.RichText.Text = "";
            tbContentLocalizationMediaUrl.Text = "";
            tbContentLocalizationAmazonUrl.Text = "";

            if (ddlContentLocalizationSelectLanguage.SelectedValue != "null")
            {
                if (DataAcess.CheckForMediaContentLocalization(Convert.ToInt32(hfEditorMediaID.Value), ddlContentLocalizationSelectLanguage.SelectedItem.Value, PortalId))
                {
                    DataSet ds = DataAcess.GetMediaContentLocalization(Convert.ToInt32(hfEditorMediaID.Value), ddlContentLocalizationSelectLanguage.SelectedItem.Value, PortalId);
                    tbContentLocalizationTitle.Text = ds.Tables[0].Rows[0]["LocalizedMediaTitle"].ToString();
                    tbContentLocalizationSubTitle.Text = ds.Tables[0].Rows[0]["LocalizedMediaSubtitle"].ToString();
                    txtContentLocalizationDescription.Text = ds.Tables[0].Rows[0]["LocalizedMediaDescription"].ToString();
                    tbContentLocalizationMediaUrl.Text = ds.Tables[0].Rows[0]["LocalizedMediaLink"].ToString();
                    tbContentLocalizationAmazonUrl.Text = ds.Tables[0].Rows[0]["LocalizedMediaAmazonUrl"].ToString();
                    // The query part of the stored Amazon URL is cut for editing, e.g. "item?x=1"
                    // becomes "item". On update the handler below appends the embed string again.
                    if (tbContentLocalizationAmazonUrl.Text.Contains("?"))
                    {
                        tbContentLocalizationAmazonUrl.Text = tbContentLocalizationAmazonUrl.Text.Substring(0, tbContentLocalizationAmazonUrl.Text.IndexOf("?"));
                    }
                }
            }
        }

        protected void btnImageEditorContentLocalizationUpdate_Click(object sender, EventArgs e)
        {
            if (ddlContentLocalizationSelectLanguage.SelectedValue != "null")
            {
                // Inserts or updates the translation for this media and language. The description
                // is HTML-decoded, and an empty Amazon URL is stored as "" without the appended
                // embed string.
                DataAcess.InsertUpdateMediaContentLocalization(
                    Convert.ToInt32(hfEditorMediaID.Value),
                    ddlContentLocalizationSelectLanguage.SelectedItem.Value,
                    ddlContentLocalizationSelectLanguage.SelectedItem.Text,
                    tbContentLocalizationTitle.Text,
                    tbContentLocalizationSubTitle.Text,
                    Server.HtmlDecode(txtContentLocalizationDescription.Text),
                    tbContentLocalizationMediaUrl.Text,
                    string.IsNullOrEmpty(tbContentLocalizationAmazonUrl.Text) ? "" : tbContentLocalizationAmazonUrl.Text + DataAcess.SelectShortEmbedUrl(Convert.ToInt32(hfEditorMediaID.Value)),
                    PortalId);

                lblMediaLocalizationMessage.Text = Localization.GetString("UpdatedContentLocalizationNotification.Text", LocalResourceFile);
                lblMediaLocalizationMessage.CssClass = "NormalRed";

                // The cache is cleared only when a translation was saved.
                CacheController.ClearGalleryCache();
            }           
        }

        protected void btnContentLocalizationClose_Click(object sender, EventArgs e)
        {
            // Deselects the grid row and returns to the media management section with focus on the
            // grid.
            gvGalleryImages.SelectedIndex = -1;
            ChangeManagmentSection("hfCurrentManagment_Media_Manage");
            Page.SetFocus(gvGalleryImages);
            gvGalleryImages.Focus();
        }

        protected void btnContentLocalizationCopyDefault_Click(object sender, EventArgs e)
        {
            // Fills the fields with the media's default-language title, subtitle, description and
            // link; the Amazon URL is not copied. Nothing is saved until Update is clicked.
            if (ddlContentLocalizationSelectLanguage.SelectedValue != "null")
            {
                GalleryMedia media = DataAcess.LoadSingleMediaWithInfo(Convert.ToInt32(hfEditorMediaID.Value), "");
                tbContentLocalizationSubTitle.Text = media.Subtitle;
                tbContentLocalizationTitle.Text = media.Title;
                txtContentLocalizationDescription.Text = media.Description;
                tbContentLocalizationMediaUrl.Text = media.MediaLink;
            }
        }

        protected void btnGalleryLocalizationCopyDefault_Click(object sender, EventArgs e)
        {
            // Fills the gallery translation fields with the default name and description; like the
            // media version, nothing is stored until saved.
            if (ddlGalleryLocalizationSelectLanguage.SelectedValue != "null")
            {
                tbGalleryLocalizationTitle.Text = DataAcess.SelectGalleryName(Convert.ToInt32(hfMainSelectedGallery.Value));
                txtGalleryLocalizationDescription.Text = DataAcess.SelectGalleryDescription(Convert.ToInt32(hfMainSelectedGallery.Value));
            }
        }
    }
}
