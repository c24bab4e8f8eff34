/*
 * Handles the single-image upload button. It takes one image, either from the browser upload
 * control or from a file already in a portal folder, copies it into the gallery folder named by
 * the selected category and gallery ids, and registers it. Both branches follow the same sequence:
 * pick a free file name, read EXIF and GPS data, optionally watermark, build the 150x150 main
 * thumbnail, optionally resize, derive the title and description, insert the database row, then
 * attach tags and generate the other thumbnails from the new row id. The hidden fields
 * hfMainSelectedCategory and hfMainSelectedGallery supply the ids for every path and database
 * call, and lblFileName carries the current virtual path of the stored image from step to step.
 * Any exception in that sequence lands in one catch, and the gallery cache is cleared after the
 * try/catch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke.Entities.Modules.Actions;
using System.Xml.Linq;
using System.Linq;
using LanraVex.Modules.LanraVexGallery.Exif;
using DotNetNuke.Entities.Users;


using System.Web.UI;
using DotNetNuke.Services.Localization;

using System.Web.UI.HtmlControls;
using System.Security.Cryptography;

using System.Web.Configuration;
using Newtonsoft.Json;
using System.Text;
using System.Data;
using System.Linq.Expressions;
using LanraVex.Modules.LanraVexGallery.Notifications;
using System.Security.AccessControl;


namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : DotNetNuke.Entities.Modules.PortalModuleBase, DotNetNuke.Entities.Modules.IActionable
    {



        /// <summary>
        /// Runs on postback from the single-upload button. The database insert comes before tagging
        /// and the secondary thumbnails because both need the new row id.
        /// </summary>
        protected void btnSingleImageUpload_Click(object sender, EventArgs e)
        {


            // Everything sits inside this try, including integer parsing of the ids and of the
            // resize width and height. The catch takes every exception type, so parse, IO,
            // database and thumbnail errors all end in the same no-file message, and files already
            // written stay on disk.
            try
            {
                // category and gallery are numeric ids that name the folders below the portal's LanraVexGallery directory
                Convert.ToInt32(hfMainSelectedCategory.Value);
                // Both parsed values are discarded. The calls only make a non-numeric id throw
                // into the catch before any folder or file path is built from those strings.
                int.Parse(hfMainSelectedGallery.Value);

                // The gallery folder is created on the first upload into a gallery, so that SaveAs
                // and File.Copy below have a target directory.
                if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value))
                {
                    Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value);
                }

                // Only these two source values are handled. Any other selection ends the try after
                // the folder step, with no message set.
                if (rblSingleImageUploadSelectSource.SelectedValue == "SOURCE_UPLOAD")
                {
                    // When no file was posted, the same invalid-file message as for a bad
                    // extension is shown.
                    if (fuImageUpload.HasFile)
                    {
                        string anImagePath;
                        string fileNameSiu = "";
                        string fileNameOrigSiu = "";
                        // The cleaned name becomes the stored file name. The raw client name is
                        // used later only to build the title.
                        string fileNameOnly = StringHelpers.CleanFileName(fuImageUpload.FileName);
                        string Extension = System.IO.Path.GetExtension(fileNameOnly);
                        // i is the numeric suffix inserted before the extension while the
                        // candidate name is taken.
                        int i = 1;
                        string tempFileName = System.IO.Path.GetFileNameWithoutExtension(fileNameOnly);
                        // A name counts as taken if either the file itself or its main-size
                        // variant (base name plus ZENVELIOConst.MainSizeFileNameExtension plus
                        // extension) exists. Example: with photo.jpg present, the loop tries
                        // photo1.jpg, then photo2.jpg, always appending to the original base name
                        // rather than to the previous candidate.
                        while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + fileNameOnly) || File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + System.IO.Path.GetFileNameWithoutExtension(fileNameOnly) + ZENVELIOConst.MainSizeFileNameExtension + Extension))
                        {
                            // File already exists
                            fileNameOnly = tempFileName + i.ToString() + Extension;
                            i++;

                        }


                        // The extension test runs before anything is written, so a rejected file
                        // never reaches the gallery folder. ToLower makes .JPG and .jpg equal.
                        if (Extension.ToLower() == ".jpg" || Extension.ToLower() == ".jpeg" || Extension.ToLower() == ".gif" || Extension.ToLower() == ".png" || Extension.ToLower() == ".webp")
                        {

                            fuImageUpload.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + fileNameOnly);
                            // lblFileName holds the web path built from HomeDirectory with '/'
                            // separators, while SaveAs used the physical HomeDirectoryMapPath.
                            // Later steps turn it back into a disk path with Server.MapPath.
                            lblFileName.Text = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + fileNameOnly;
                            anImagePath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + fileNameOnly;

                            // Both coordinates start at zero and are filled by reference by the
                            // metadata reader. If it sets nothing, zero is what gets stored in the
                            // row.
                            float Latitude = 0;
                            float Longitude = 0;

                            // read Metadada tags
                            string metadataDetails = ExifTagsManipulation.GetExifAndGPSMetada(anImagePath, ref Latitude, ref Longitude);

                            // The watermark is applied to the saved file before its name is handed
                            // to the thumbnail and resize calls. The transparency setting is
                            // divided by 100f, so a stored 40 is passed as 0.4.
                            if (cbSiuAddWatermark.Checked) ImageCreation.AddWatermark(lblFileName.Text, ddlSiuWatermarkrSelect.SelectedValue, portalSettings.WaterMarkTransparency / 100f, portalSettings.WaterMarkPosition, portalSettings.WaterMarkSize);

                            // The result is compared with the literal "<<ERROR>>" below. Any other
                            // value is stored as the thumbnail name in the row and passed to the
                            // notification.
                            fileNameSiu = ImageCreation.GenerateMainThumb(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), fileNameOnly, Convert.ToInt32(hfMainSelectedCategory.Value), int.Parse(hfMainSelectedGallery.Value), 150, 150);


                            if (fileNameSiu != "<<ERROR>>")
                            {
                                // fi supplies the file size for the insert. It measures whichever
                                // file lblFileName points to at this moment.
                                var fi = new System.IO.FileInfo(Server.MapPath(lblFileName.Text));

                                if (cbImageUploadResize.Checked == true)
                                {
                                    // Width and height are parsed here. Non-numeric text in the
                                    // resize boxes throws into the catch after the original has
                                    // already been saved and thumbnailed.
                                    string resizeImageMessage = ImageCreation.ResizeMainImage(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), fileNameOnly, Convert.ToInt32(hfMainSelectedCategory.Value), int.Parse(hfMainSelectedGallery.Value), int.Parse(tbImageUploadResizeWidth.Text), int.Parse(tbImageUploadResizeHeight.Text));
                                    // When a resize took place, the stored path moves to the
                                    // _Resized copy. Example: photo.jpg becomes photo_Resized.jpg
                                    // in the same gallery folder.
                                    if (resizeImageMessage != ConstantStrings.NoResizeNecessary)
                                    {
                                        // Without the keep-original option, the unresized file is
                                        // deleted. With it, that file's web path is kept in
                                        // fileNameOrigSiu and stored as the original for download.
                                        if (cbSIUOriginalAsDownload.Checked == false) File.Delete(Server.MapPath(lblFileName.Text));
                                        else fileNameOrigSiu = lblFileName.Text;
                                        lblFileName.Text = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + fileNameOnly.Insert(fileNameOnly.LastIndexOf('.'), "_Resized");
                                        // fi is refreshed only when the original was deleted. When
                                        // the original is kept, the size recorded in the row stays
                                        // that of the original file.
                                        if (cbSIUOriginalAsDownload.Checked == false) fi = new System.IO.FileInfo(Server.MapPath(lblFileName.Text));
                                    }


                                }



                                // These are empty when passed to the insert. They are filled only
                                // afterwards, as out arguments of GenerateAllThumbsForImage.
                                string imgIptcCreator = "";
                                string imgIptcHeadline = "";
                                string imgIptcCaption = "";



                                // The title is built in a fixed order: strip markers, drop the
                                // extension, replace underscores, replace hyphens, then change
                                // case. Each step works on the result of the one before.
                                if (cbSingleImageUploadFilenameAsTitle.Checked == true)
                                {
                                    // This uses the raw client file name, not the cleaned stored
                                    // name, and removes the FILENAME_STRIP marker and any double
                                    // underscore.
                                    tbImageTitle.Text = fuImageUpload.FileName.Replace("FILENAME_STRIP", "").Replace("__", "");
                                    if (cbSingleImageUploadRemoveExtenzion.Checked == true)
                                    {
                                        // Only the text from the last dot on is dropped, so
                                        // my.photo.jpg becomes my.photo, and a name without a dot
                                        // is kept whole.
                                        if (tbImageTitle.Text.Contains("."))
                                            tbImageTitle.Text = tbImageTitle.Text.Substring(0, tbImageTitle.Text.LastIndexOf(".", StringComparison.Ordinal));
                                    }

                                    if (cbSingleImageUploadTitleReplaceUnderscore.Checked == true)
                                    {
                                        tbImageTitle.Text = tbImageTitle.Text.Replace("_", " ");
                                    }

                                    if (cbSinbleImageUploadTitleReplaceMinus.Checked == true)
                                    {
                                        tbImageTitle.Text = tbImageTitle.Text.Replace("-", " ");
                                    }

                                    // Values 0 to 3 pick upper, lower, title and sentence case,
                                    // and any other value keeps the casing. Sentence case
                                    // uppercases only the first character, so "my photo" becomes
                                    // "My photo", and it is skipped for an empty title.
                                    if (rblSingleImageUploadFilenameTitleOptions.SelectedValue == "0")
                                    {
                                        // upper
                                        tbImageTitle.Text = tbImageTitle.Text.ToUpper();

                                    }
                                    else if (rblSingleImageUploadFilenameTitleOptions.SelectedValue == "1")
                                    { tbImageTitle.Text = tbImageTitle.Text.ToLower(); }
                                    else if (rblSingleImageUploadFilenameTitleOptions.SelectedValue == "2")
                                    {
                                        //propercase

                                        TextInfo ti = new CultureInfo("en", false).TextInfo;
                                        // ToTitleCase with English rules turns "my photo" into "My
                                        // Photo" but leaves words that are already all upper case
                                        // unchanged.
                                        tbImageTitle.Text = ti.ToTitleCase(tbImageTitle.Text);
                                    }
                                    else if (rblSingleImageUploadFilenameTitleOptions.SelectedValue == "3" && tbImageTitle.Text.Length > 0)
                                    {
                                        //sentence case
                                        tbImageTitle.Text = tbImageTitle.Text[0].ToString().ToUpper() + tbImageTitle.Text.Substring(1);
                                    }
                                }


                                // When metadata titles are enabled, they overwrite any title built
                                // from the file name or typed by the user.
                                if (cbSingleImageUploadTitleUseMetadata.Checked == true)
                                {
                                    tbImageTitle.Text = ExifTagsManipulation.GetSelectedExifMetaData(metadataDetails, cblSingleImageUploadTitleUseMetadataOptions);


                                }

                                // The selected EXIF fields replace the description box rather than
                                // being appended to it.
                                if (cbSingleImageUploadseExifMetadataDescription.Checked == true)
                                {
                                    tbImageDescription.Text = ExifTagsManipulation.GetSelectedExifMetaData(metadataDetails, cbSingleImageUploadseExifMetadataDescriptionOptions);


                                }

                                // The row stores the final web path (resized or not), the
                                // thumbnail name, the kept original path, the size from fi, the
                                // raw metadata text and the coordinates. EnableApprove is passed
                                // in its string form.
                                int newImageId = DataAcess.InsertImage(PortalId, ModuleId, UserId, int.Parse(hfMainSelectedGallery.Value), int.Parse(hfMainSelectedCategory.Value), tbImageTitle.Text, tbImageDescription.Text, lblFileName.Text, fileNameSiu, "", imgIptcHeadline, imgIptcCaption, "", Extension, tbSIImageUrl.Text, EnableApprove.ToString(), imgIptcCreator, fileNameOrigSiu, null, fi.Length, metadataDetails, Latitude, Longitude, tbSingleImageSubtitle.Text);

                                // The gallery's last-modified time is recorded in UTC.
                                DataAcess.UpdateGalleryLastModified(int.Parse(hfMainSelectedGallery.Value), System.DateTime.UtcNow);



                                // Process Picture Tags


                                AddTagsToMedia(newImageId, tbxSingleUploadPictureTags);


                                // Runs after the insert and before the remaining thumbnails are
                                // generated, so the new row already exists at this point.
                                RefreshRotatorIntegrations();



                                // The other thumbnail sizes are built from the final stored path,
                                // which is the _Resized copy when a resize took place, and keyed
                                // by the new image id.
                                ImageCreation.GenerateAllThumbsForImage(PortalId, ControlPath, Int32.Parse(hfMainSelectedGallery.Value), newImageId, lblFileName.Text, out imgIptcCreator, out imgIptcHeadline, out imgIptcCaption);


                                // Clearing the fields after success means the next upload starts
                                // without the previous title, description and tags.
                                tbImageTitle.Text = "";
                                tbImageDescription.Text = "";
                                tbxSingleUploadPictureTags.Text = string.Empty;
                                lblSingleImageUploadMessage.Text = Localization.GetString("SINGLEIMAGEUPLOAD_OK_IMGUPLOAD", LocalResourceFile);
                                lblSingleImageUploadMessage.CssClass = "HydeGalleryNormalGreen";

                                // Rebinding the grid shows the new row on this same response.
                                gvGalleryImages.DataBind();
                                // A notification is sent only when community mode or
                                // userMediaManager is on and the gallery settings request approval
                                // notifications.
                                if (ModuleSettings.EnableCommunityMode || userMediaManager)
                                {
                                    if (gravityGallerySettings.SendApproveNotification)
                                    {
                                        edsNotifications.SendNewMediaNotification(PortalId, UserInfo, ModuleId, newImageId, "_list", fileNameSiu);
                                    }
                                }

                                lblUploadMediaStatus.Text = Localization.GetString("SINGLEIMAGEUPLOAD_OK_IMGUPLOAD", LocalResourceFile);
                            }
                            else
                            {
                                // On a thumbnail failure, no row is inserted, and the file saved
                                // above stays in the gallery folder.
                                lblSingleImageUploadMessage.Text = Localization.GetString("SINGLEIMAGEUPLOAD_ERROR_THUMBNAILERROR", LocalResourceFile);
                                lblSingleImageUploadMessage.CssClass = "HydeGalleryNormalRed";
                            }
                        }
                        else
                        {
                            lblSingleImageUploadMessage.Text = Localization.GetString("SINGLEIMAGEUPLOAD_ERROR_INVALIDFILE", LocalResourceFile);
                            lblSingleImageUploadMessage.CssClass = "HydeGalleryNormalRed";
                        }


                    }
                    else
                    {
                        lblSingleImageUploadMessage.Text = Localization.GetString("SINGLEIMAGEUPLOAD_ERROR_INVALIDFILE", LocalResourceFile);
                        lblSingleImageUploadMessage.CssClass = "HydeGalleryNormalRed";
                    }
                }
                else if (rblSingleImageUploadSelectSource.SelectedValue == "SOURCE_FOLDER")
                {
                    // A SelectedIndex of -1 means nothing is selected in the folder's file list.
                    if (ddlSIUSelectFile.SelectedIndex != -1)
                    {
                        string fileNameOrigSiu = "";
                        string Extension = System.IO.Path.GetExtension(ddlSIUSelectFile.SelectedItem.Text);
                        // In this branch the FILENAME_STRIP marker is removed from the stored name
                        // itself, while sourceFilePath keeps the name as listed.
                        string fileNameOnly = ddlSIUSelectFile.SelectedItem.Text.Replace("FILENAME_STRIP", "");
                        string galleryFilePath = PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + fileNameOnly;
                        // The source sits below the portal root, in the folder chosen in
                        // ddlSIUSelectfolder, under its listed name.
                        string sourceFilePath = PortalSettings.HomeDirectoryMapPath.ToString() + "\\" + ddlSIUSelectfolder.SelectedValue + "\\" + ddlSIUSelectFile.SelectedItem.Text;

                        int i = 1;
                        string tempFileName = System.IO.Path.GetFileNameWithoutExtension(fileNameOnly);
                        // Same collision rule as the upload branch, but galleryFilePath is rebuilt
                        // on each pass because the test uses the full path. ChangeExtension with
                        // null strips the extension to form the main-size variant's name.
                        while (File.Exists(galleryFilePath) || File.Exists(System.IO.Path.ChangeExtension(galleryFilePath, null) + ZENVELIOConst.MainSizeFileNameExtension + Extension))
                        {
                            // File already exists
                            fileNameOnly = tempFileName + i.ToString() + Extension;
                            galleryFilePath = PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + fileNameOnly;
                            i++;
                        }
                        // File.Copy leaves the source file in place. It is deleted only at the
                        // end, on request, after the row and thumbnails exist.
                        File.Copy(sourceFilePath, galleryFilePath);

                        string anImagePath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + fileNameOnly;
                        lblFileName.Text = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + fileNameOnly;

                        float Latitude = 0;
                        float Longitude = 0;

                        // read Metadada tags
                        string metadataDetails = ExifTagsManipulation.GetExifAndGPSMetada(anImagePath, ref Latitude, ref Longitude);

                        if (cbSiuAddWatermark.Checked) ImageCreation.AddWatermark(lblFileName.Text, ddlSiuWatermarkrSelect.SelectedValue, portalSettings.WaterMarkTransparency / 100f, portalSettings.WaterMarkPosition, portalSettings.WaterMarkSize);

                        // Same 150x150 main thumbnail call as the upload branch, run on the copied
                        // and possibly watermarked file.
                        string fileNameSiu = ImageCreation.GenerateMainThumb(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), fileNameOnly, Convert.ToInt32(hfMainSelectedCategory.Value), int.Parse(hfMainSelectedGallery.Value), 150, 150);
                        // If the thumbnail result contains a backslash, the stored web path of the
                        // image is used in its place for the row and the notification.
                        if (fileNameSiu.Contains("\\")) fileNameSiu = lblFileName.Text;

                        // As in the upload branch, fi first measures the copied file.
                        var fi = new System.IO.FileInfo(Server.MapPath(lblFileName.Text));

                        if (cbImageUploadResize.Checked == true)
                        {
                            // A non-numeric width or height throws here, after the copy, into the
                            // catch.
                            string resizeImageMessage = ImageCreation.ResizeMainImage(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), fileNameOnly, Convert.ToInt32(hfMainSelectedCategory.Value), int.Parse(hfMainSelectedGallery.Value), int.Parse(tbImageUploadResizeWidth.Text), int.Parse(tbImageUploadResizeHeight.Text));
                            if (resizeImageMessage != ConstantStrings.NoResizeNecessary)
                            {
                                // Without the keep-original option the copy is deleted; with it,
                                // its web path is kept in fileNameOrigSiu.
                                if (cbSIUOriginalAsDownload.Checked == false) File.Delete(Server.MapPath(lblFileName.Text));
                                else fileNameOrigSiu = lblFileName.Text;
                                // Example: a copied scan.png becomes scan_Resized.png in the
                                // gallery folder.
                                lblFileName.Text = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + fileNameOnly.Insert(fileNameOnly.LastIndexOf('.'), "_Resized");
                                // As above, fi moves to the resized file only when the copy was
                                // deleted.
                                if (cbSIUOriginalAsDownload.Checked == false) fi = new System.IO.FileInfo(Server.MapPath(lblFileName.Text));
                            }
                        }

                        string imgIptcCreator = string.Empty;
                        string imgIptcHeadline = string.Empty;
                        string imgIptcCaption = string.Empty;

                        if (cbSingleImageUploadFilenameAsTitle.Checked == true)
                        {
                            // The title starts from the listed file name with only the
                            // FILENAME_STRIP marker removed. The double-underscore removal of the
                            // upload branch is not applied.
                            tbImageTitle.Text = ddlSIUSelectFile.SelectedItem.Text.Replace("FILENAME_STRIP", "");
                            if (cbSingleImageUploadRemoveExtenzion.Checked == true)
                            {
                                if (tbImageTitle.Text.Contains("."))
                                    tbImageTitle.Text = tbImageTitle.Text.Substring(0, tbImageTitle.Text.LastIndexOf(".", StringComparison.Ordinal));
                            }

                            if (cbSingleImageUploadTitleReplaceUnderscore.Checked == true)
                            {
                                tbImageTitle.Text = tbImageTitle.Text.Replace("_", " ");
                            }

                            if (cbSinbleImageUploadTitleReplaceMinus.Checked == true)
                            {
                                tbImageTitle.Text = tbImageTitle.Text.Replace("-", " ");
                            }

                            // Same case options as the upload branch: 0 upper, 1 lower, 2 title, 3
                            // sentence case on a non-empty title.
                            if (rblSingleImageUploadFilenameTitleOptions.SelectedValue == "0")
                            {
                                // upper
                                tbImageTitle.Text = tbImageTitle.Text.ToUpper();
                            }
                            else if (rblSingleImageUploadFilenameTitleOptions.SelectedValue == "1")
                            { tbImageTitle.Text = tbImageTitle.Text.ToLower(); }
                            else if (rblSingleImageUploadFilenameTitleOptions.SelectedValue == "2")
                            {
                                //propercase
                                TextInfo ti = new CultureInfo("en", false).TextInfo;
                                tbImageTitle.Text = ti.ToTitleCase(tbImageTitle.Text);
                            }
                            else if (rblSingleImageUploadFilenameTitleOptions.SelectedValue == "3" && tbImageTitle.Text.Length > 0)
                            {
                                //sentence case
                                tbImageTitle.Text = tbImageTitle.Text[0].ToString().ToUpper() + tbImageTitle.Text.Substring(1);
                            }
                        }

                        // Metadata text overwrites the title from the file name here too.
                        if (cbSingleImageUploadTitleUseMetadata.Checked == true)
                        {
                            tbImageTitle.Text = ExifTagsManipulation.GetSelectedExifMetaData(metadataDetails, cblSingleImageUploadTitleUseMetadataOptions);
                        }

                        if (cbSingleImageUploadseExifMetadataDescription.Checked == true)
                        {
                            tbImageDescription.Text = ExifTagsManipulation.GetSelectedExifMetaData(metadataDetails, cbSingleImageUploadseExifMetadataDescriptionOptions);
                        }

                        // Same insert as the upload branch. The row points at the gallery copy,
                        // never at the source folder file.
                        int newImageId = DataAcess.InsertImage(PortalId, ModuleId, UserId, int.Parse(hfMainSelectedGallery.Value), int.Parse(hfMainSelectedCategory.Value), tbImageTitle.Text, tbImageDescription.Text, lblFileName.Text, fileNameSiu, "", imgIptcHeadline, imgIptcCaption, "", Extension, tbSIImageUrl.Text, EnableApprove.ToString(), imgIptcCreator, fileNameOrigSiu, null, fi.Length, metadataDetails, Latitude, Longitude, tbSingleImageSubtitle.Text);

                        DataAcess.UpdateGalleryLastModified(int.Parse(hfMainSelectedGallery.Value), System.DateTime.UtcNow);

                        // Process Picture Tags
                        AddTagsToMedia(newImageId, tbxSingleUploadPictureTags);

                        RefreshRotatorIntegrations();

                        // Thumbnails are built from the final stored path after the row exists, as
                        // in the upload branch.
                        ImageCreation.GenerateAllThumbsForImage(PortalId, ControlPath, Int32.Parse(hfMainSelectedGallery.Value), newImageId, lblFileName.Text, out imgIptcCreator, out imgIptcHeadline, out imgIptcCaption);

                        // The source is deleted last, so a failure at any earlier step leaves the
                        // folder file untouched.
                        if (cbSIUDeleteOriginalFile.Checked)
                        {
                            File.Delete(sourceFilePath);
                            // The folder selection handler is run again with the same sender and
                            // arguments after the source file is gone.
                            ddlSIUSelectfolder_SelectedIndexChanged(sender, e);
                        }

                        tbImageTitle.Text = "";
                        tbImageDescription.Text = "";
                        // This branch also clears the subtitle box along with title, description
                        // and tags.
                        tbSingleImageSubtitle.Text = "";
                        tbxSingleUploadPictureTags.Text = string.Empty;
                        lblSingleImageUploadMessage.Text = Localization.GetString("SINGLEIMAGEUPLOAD_OK_IMGUPLOAD", LocalResourceFile);
                        lblSingleImageUploadMessage.CssClass = "HydeGalleryNormalGreen";

                        gvGalleryImages.DataBind();
                        if (ModuleSettings.EnableCommunityMode || userMediaManager)
                        {
                            if (gravityGallerySettings.SendApproveNotification)
                            {
                                // Same notification condition as the upload branch, with the
                                // thumbnail name (or its replacement from above) passed along.
                                edsNotifications.SendNewMediaNotification(PortalId, UserInfo, ModuleId, newImageId, "_list", fileNameSiu);
                            }
                        }

                        lblUploadMediaStatus.Text = Localization.GetString("SINGLEIMAGEUPLOAD_OK_IMGUPLOAD", LocalResourceFile);
                    }
                    else
                    {
                        lblSingleImageUploadMessage.Text = Localization.GetString("SINGLEIMAGEUPLOAD_ERROR_INVALIDFILE", LocalResourceFile);
                        lblSingleImageUploadMessage.CssClass = "HydeGalleryNormalRed";
                    }
                }


            }
            catch
            {
                // handle no file

                lblSingleImageUploadMessage.Text = Localization.GetString("SINGLEIMAGEUPLOAD_ERROR_NOFILE", LocalResourceFile);
                lblSingleImageUploadMessage.CssClass = "HydeGalleryNormalRed";
            }


            // Sits after the try/catch, so the gallery cache is cleared after a success and after
            // a caught failure alike.
            CacheController.ClearGalleryCache();
        }
    }
}
