/*
 * Adds video media to a gallery from one of three sources chosen in the upload form: a file posted
 * by the browser ("U"), a single file already in a portal folder ("F"), or every video file in a
 * portal folder ("A"). Each accepted video is placed in a gallery folder named after the selected
 * category and gallery IDs. It then gets a thumbnail and an optional start-up image and is written
 * to the data layer, which returns the media ID. That ID drives notification, thumbnail
 * generation, tagging and the gallery's last-modified stamp. GetPermittedFileName checks uploaded
 * image names against the host's allowed extensions, and any exception in the work is turned into
 * one error message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using LanraVex.Modules.LanraVexGallery;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : DotNetNuke.Entities.Modules.PortalModuleBase, DotNetNuke.Entities.Modules.IActionable
    {
        /// <summary>
        /// Click handler for the video upload button. It first restores section visibility from the
        /// posted choices, then does the upload inside one try block. Any failure is reported
        /// through lblSingleVideoUploadMessage, and the gallery cache is cleared afterwards.
        /// </summary>
        protected void btnVideoUpload_Click(Object sender, EventArgs e)
        {
            // Sets the client-side display of the thumbnail sections from the posted choice. This
            // runs before any upload work, so the layout is restored even when the upload later
            // fails.
            if (rblVideoThumbnailSelect.SelectedValue == "U")
            {
                divVUStandardImage.Style["display"] = "";
                divVUUploadThumb.Style["display"] = "none";
            }
            else if (rblVideoThumbnailSelect.SelectedValue == "S")
            {
                divVUStandardImage.Style["display"] = "none";
                divVUUploadThumb.Style["display"] = "";
            }

            // When the filename-as-title box is checked, divVideoTitle is shown and
            // divVUFilenameAsTitle is hidden; the reverse happens when it is unchecked.
            if (cbVideoUploadFilenameAsTitle.Checked == true)
            {
                divVideoTitle.Style["display"] = "";
                divVUFilenameAsTitle.Style["display"] = "none";
            }
            else
            {
                divVideoTitle.Style["display"] = "none";
                divVUFilenameAsTitle.Style["display"] = "";
            }

            // Unlike the divs above, these panels use server-side Visible, so a hidden panel is
            // not rendered at all. Exactly one panel stays visible for each of "U", "F" and "A";
            // any other value leaves them as they were.
            if (rblVideoUploadSelctSource.SelectedValue == "U")
            {
                pnlUVUpload.Visible = true;
                pnlVideoUploadFromServer.Visible = false;
                pnlAVF.Visible = false;
            }
            else if (rblVideoUploadSelctSource.SelectedValue == "F")
            {
                pnlUVUpload.Visible = false;
                pnlVideoUploadFromServer.Visible = true;
                pnlAVF.Visible = false;
            }
            else if (rblVideoUploadSelctSource.SelectedValue == "A")
            {
                pnlUVUpload.Visible = false;
                pnlVideoUploadFromServer.Visible = false;
                pnlAVF.Visible = true;
            }

            // fileType and urlStartUp stay empty unless a branch fills them. videoMediaType
            // becomes "Video" only for .avi and .mp4, while defaultVRMediaType is always sent as
            // "Image". vetroThumb is given a value in each branch before it is used.
            string fileType = "";
            string urlStartUp = "";
            string vetroThumb;
            string defaultVRMediaType = "Image";
            string videoMediaType = "Image";

            try
            {
                // The parsed values are thrown away. These calls only make non-numeric
                // hidden-field text throw before it is joined into any file path, and the catch
                // below turns that into the error message.
                Int32.Parse(hfMainSelectedCategory.Value);
                Int32.Parse(hfMainSelectedGallery.Value);

                // Directory.CreateDirectory also creates any missing parent folders, so a first
                // upload to a new category builds LanraVexGallery/category/gallery in one call.
                if (!System.IO.Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value))
                {
                    System.IO.Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value);
                }

                if (rblVideoUploadSelctSource.SelectedValue == "U")
                {
                    // HasFile is false when no file was posted or the posted file is empty; that
                    // case falls through to the "ErrorSelectImageToInsert" message.
                    if (fuSingleVideoUpload.HasFile)
                    {
                        // Removes ^ and ¬ because the stored media path later gets "^flw_" and
                        // "¬fhi_" appended as markers; this way only those markers contain these
                        // characters. The regex then turns whitespace and the listed symbols into
                        // '-', so "My Clip (1).mp4" becomes "My-Clip--1-.mp4".
                        string newFilePath = fuSingleVideoUpload.FileName.Replace("^", "").Replace("¬", "");
                        newFilePath = System.Text.RegularExpressions.Regex.Replace(newFilePath, @"[\s!@#$%^&*()+=,?/<>~``|\\]", "-");
                        // The extension comes from the original posted name, not the cleaned one.
                        // The type check below therefore sees exactly what the browser sent.
                        string ext = System.IO.Path.GetExtension(fuSingleVideoUpload.FileName);
                        int i = 1;
                        string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(newFilePath);
                        // Picks a name not yet taken in the gallery folder by inserting a counter
                        // before the extension. If clip.mp4 and clip1.mp4 exist, the loop settles
                        // on clip2.mp4.
                        while (System.IO.File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + newFilePath))
                        {
                            newFilePath = fileNameWithoutExtension + (i++) + ext;
                        }
                        // Only these five extensions are accepted, compared case-insensitively.
                        // Any other type gets the "FileTypeIncorect" message and nothing is saved.
                        if (ext.ToLower() == ".mp4" || ext.ToLower() == ".webm" || ext.ToLower() == ".ogg" || ext.ToLower() == ".avi" || ext.ToLower() == ".mov")
                        {
                                // fileType is captured here, before ext is reused for the
                                // thumbnail name below, so the stored type stays the video's
                                // extension.
                                fileType = ext;
                                string newExt = System.IO.Path.GetExtension(fuSingleVideoUpload.FileName);
                                // Only .avi and .mp4 are marked "Video"; .webm, .ogg and .mov keep
                                // the "Image" media type.
                                if (newExt.ToLower() == ".avi" || ext.ToLower() == ".mp4")
                                {
                                    videoMediaType = "Video";
                                }
                                // Blank width or height becomes "auto". These values go into the
                                // "^flw_…¬fhi_…" suffix stored with the media path.
                                if (tbFlashWidth.Text == "")
                                {
                                    tbFlashWidth.Text = "auto";
                                }
                                if (tbFlashHeight.Text == "")
                                {
                                    tbFlashHeight.Text = "auto";
                                }
                                // This is the fallback thumbnail, used when the thumbnail choice
                                // is neither "U" nor "S".
                                vetroThumb = ControlPath + "Images/startup_chooseimage.jpg";
                                FileUpload thefu = fuSingleVideoUpload;
                                // The physical path (HomeDirectoryMapPath) is used for disk
                                // writes, while the virtual path built next (HomeDirectory) is
                                // what gets stored and shown.
                                thefu.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + newFilePath);
                                string fullImageFilePath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + newFilePath;

                                // "U" copies an image already in the module's Uploads folder into
                                // the gallery folder. The copy gets a numbered name if that name
                                // is taken, so the File.Copy call, which does not overwrite, finds
                                // the target free.
                                if (rblVideoThumbnailSelect.SelectedValue == "U")
                                {
                                    vetroThumb = ControlPath + "Uploads/" + ddlVUThumbSelect.SelectedValue.ToString();
                                    i = 1;

                                    string newFilePathNewThumb = ddlVUThumbSelect.SelectedValue.ToString();
                                    fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(newFilePathNewThumb);
                                    ext = System.IO.Path.GetExtension(newFilePathNewThumb);
                                    while (System.IO.File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + newFilePathNewThumb))
                                    {
                                        newFilePathNewThumb = fileNameWithoutExtension + (i++) + ext;
                                    }
                                    // The thumbnail's virtual path is mapped to disk for the copy,
                                    // and vetroThumb is then rewritten to point at the copy in the
                                    // gallery folder.
                                    string existingThumb = Server.MapPath(vetroThumb);
                                    System.IO.File.Copy(existingThumb, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + newFilePathNewThumb);
                                    vetroThumb = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + newFilePathNewThumb;
                                }
                                else if (rblVideoThumbnailSelect.SelectedValue == "S")
                                {
                                    // "S" saves the separately posted thumbnail.
                                    // GetPermittedFileName throws when its extension is missing or
                                    // not allowed by the host, which includes an empty name when
                                    // no thumbnail was posted. At this point the video is already
                                    // saved, so the throw leaves that file on disk with no record.
                                    string newFilePathNewThumb = "";
                                    i = 1;

                                    newFilePathNewThumb = GetPermittedFileName(StringHelpers.CleanFileName(fuFlashThumbnail.FileName));
                                    fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(newFilePathNewThumb);
                                    ext = System.IO.Path.GetExtension(newFilePathNewThumb);
                                    while (System.IO.File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + newFilePathNewThumb))
                                    {
                                        newFilePathNewThumb = fileNameWithoutExtension + (i++) + ext;
                                    }

                                    FileUpload thefu1 = fuFlashThumbnail;
                                    thefu1.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + newFilePathNewThumb);
                                    vetroThumb = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + newFilePathNewThumb;
                                }

                                // A start-up image is set only when cbVideoStartUp is unchecked;
                                // otherwise urlStartUp stays empty.
                                if (cbVideoStartUp.Checked == false)
                                {
                                    if (rblVideoStartupImageSelect.SelectedValue == "U")
                                    {
                                        // The start-up image is referenced in place under Uploads,
                                        // not copied, and it uses the item's Text where the
                                        // thumbnail dropdown uses its Value.
                                        urlStartUp = ControlPath + "Uploads/" + ddlVUStartImageSelect.SelectedItem.Text;
                                    }
                                    else if (rblVideoStartupImageSelect.SelectedValue == "S")
                                    {
                                        // The posted start-up image is saved as "thupmb_" plus its
                                        // permitted name. No free-name search is done, so the same
                                        // name always maps to the same path.
                                        string startupFileName = GetPermittedFileName(fuVideoStartupImage.FileName);
                                        fuVideoStartupImage.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + "thupmb_" + startupFileName);
                                        urlStartUp = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + "thupmb_" + startupFileName;
                                    }
                                }

                                // Builds the title from the original posted name, with only ^ and
                                // ¬ removed, so spaces and symbols the stored file name lost are
                                // kept. With all options on and "Titlecase",
                                // "summer_trip-final.mp4" becomes "Summer Trip Final".
                                if (cbVideoUploadFilenameAsTitle.Checked == true)
                                {
                                    tbFlashTitle.Text = fuSingleVideoUpload.FileName.Replace("^", "").Replace("¬", "");
                                    if (cbVideoUploadTitleRemoveExtenzion.Checked == true && tbFlashTitle.Text.Contains("."))
                                    {
                                        // LastIndexOf removes only the final extension, so
                                        // "a.b.mp4" becomes "a.b".
                                        tbFlashTitle.Text = tbFlashTitle.Text.Substring(0, tbFlashTitle.Text.LastIndexOf("."));
                                    }
                                    if (cbVideoUploadTitleReplaceUnderscore.Checked == true)
                                    {
                                        tbFlashTitle.Text = tbFlashTitle.Text.Replace("_", " ");
                                    }
                                    if (cbVideoUploadTitleReplaceMinus.Checked == true)
                                    {
                                        tbFlashTitle.Text = tbFlashTitle.Text.Replace("-", " ");
                                    }
                                    if (rblVideoUploadTitleOptions.SelectedValue == "All")
                                    {
                                        tbFlashTitle.Text = tbFlashTitle.Text.ToUpper();
                                    }
                                    else if (rblVideoUploadTitleOptions.SelectedValue == "None")
                                    {
                                        tbFlashTitle.Text = tbFlashTitle.Text.ToLower();
                                    }
                                    else if (rblVideoUploadTitleOptions.SelectedValue == "Titlecase")
                                    {
                                        // A fixed en-US culture, ignoring user overrides, makes
                                        // casing independent of the request culture. ToTitleCase
                                        // leaves words that are entirely upper case unchanged.
                                        System.Globalization.TextInfo textInfo = new System.Globalization.CultureInfo("en-US", false).TextInfo;
                                        tbFlashTitle.Text = textInfo.ToTitleCase(tbFlashTitle.Text);
                                    }
                                    else if (rblVideoUploadTitleOptions.SelectedValue == "First")
                                    {
                                        // Upper-cases only the first character. An empty title
                                        // makes Text[0] throw, and the outer catch reports the
                                        // error before any record is inserted.
                                        tbFlashTitle.Text = tbFlashTitle.Text[0].ToString().ToUpper() + tbFlashTitle.Text.Substring(1);
                                    }
                                }
                                // The FileInfo points at the saved video; its Length (size in
                                // bytes) is passed to the insert. localOriginalImageURL starts as
                                // the thumbnail's full path.
                                System.IO.FileInfo theFile = new System.IO.FileInfo(Server.MapPath(fullImageFilePath)); string thumbUrl = "";
                                string smallThumbUrl = ""; string localOriginalImageURL = vetroThumb;

                                // Keeps only the part after the last '/', so "a/b/thumb1.jpg"
                                // becomes "thumb1.jpg".
                                if (localOriginalImageURL.Contains("/"))
                                {
                                    localOriginalImageURL = localOriginalImageURL.Substring(localOriginalImageURL.LastIndexOf("/") + 1);
                                }

                                int thepportalid = PortalId;
                                int themodid = ModuleId;
                                int theuserid = UserId;
                                int thepgalleryid = Int32.Parse(hfMainSelectedGallery.Value);
                                int thepcategoryid = Int32.Parse(hfMainSelectedCategory.Value);
                                string thepvideotitle = tbFlashTitle.Text;
                                string thepvideodesc = tbFlashDescription.Text;

                                // The returned ID is needed by every later step. The media path
                                // carries the size suffix, for example
                                // ".../clip.mp4^flw_640¬fhi_auto", and the same suffix is also
                                // passed on its own. The approval flag is sent as EnableApprove's
                                // string form.
                                int mediaid = DataAcess.InsertVideoAudioMediaDataIntoGallery(thepportalid, themodid, theuserid, thepgalleryid, thepcategoryid, thepvideotitle, thepvideodesc, fullImageFilePath + "^flw_" + tbFlashWidth.Text + "¬fhi_" + tbFlashHeight.Text, vetroThumb, defaultVRMediaType, "^flw_" + tbFlashWidth.Text + "¬fhi_" + tbFlashHeight.Text, localOriginalImageURL, videoMediaType, fileType, EnableApprove.ToString(), urlStartUp, theFile.Length, tbVideoUploadSubstitle.Text);

                                // A "Waiting Approval" notification goes out only when community
                                // mode is on or userMediaManager is set, and the gallery settings
                                // ask for approval notifications.
                                if (ModuleSettings.EnableCommunityMode || userMediaManager)
                                {
                                    if (gravityGallerySettings.SendApproveNotification)
                                    {
                                        LanraVex.Modules.LanraVexGallery.Notifications.edsNotifications.SendNewMediaNotification(PortalId, UserInfo, ModuleId, mediaid, "Waiting Approval", vetroThumb);
                                    }
                                }

                                // Runs after the insert because it needs the media ID. It takes
                                // the stored thumbnail path, and its out values overwrite
                                // vetroThumb.
                                ImageCreation.GenerateAllThumbsForImage(PortalId, ControlPath, Int32.Parse(hfMainSelectedGallery.Value), mediaid, vetroThumb, out thumbUrl, out vetroThumb, out smallThumbUrl);
                                // The gallery's last-modified time is recorded in UTC.
                                DataAcess.UpdateGalleryLastModified(Int32.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);
                                AddTagsToMedia(mediaid, tbxUploadVideoTags);
                                RefreshRotatorIntegrations();
                                lblSingleVideoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("ImageInserted", this.LocalResourceFile);
                                lblSingleVideoUploadMessage.CssClass = "vr_thumb_note";
                                lblUploadMediaStatus.Text = DotNetNuke.Services.Localization.Localization.GetString("ClickToReloadTheGallery", this.LocalResourceFile);
                                // Rebinds the grid so the new entry appears. The fields cleared
                                // below stay empty on the returned page, while width and height
                                // keep their values.
                                gvGalleryImages.DataBind();
                                tbFlashDescription.Text = "";
                                tbFlashTitle.Text = "";
                                tbxUploadVideoTags.Text = string.Empty;
                            }
                            else
                            {
                                lblSingleVideoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("FileTypeIncorect", this.LocalResourceFile);
                                lblSingleVideoUploadMessage.CssClass = "vr_thumb_note_error";
                            }
                        }
                        else {
                            lblSingleVideoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("ErrorSelectImageToInsert", this.LocalResourceFile);
                            lblSingleVideoUploadMessage.CssClass = "vr_thumb_note_error";
                        } 
                    }
                    else if (rblVideoUploadSelctSource.SelectedValue == "F")
                    {
                        // SelectedIndex is -1 when the list has no selection; that case gets the
                        // "ErrorSelectImageToInsert" message.
                        if (ddlVUFiles.SelectedIndex != -1)
                        {
                            // The file type is taken from the listed name's extension, and .avi or
                            // .mp4 again gives "Video".
                            string ext = System.IO.Path.GetExtension(ddlVUFiles.SelectedItem.Text);
                            fileType = ext;
                            string newExt = System.IO.Path.GetExtension(ddlVUFiles.SelectedItem.Text);
                            if (newExt.ToLower() == ".avi" || ext.ToLower() == ".mp4")
                            {
                                videoMediaType = "Video";
                            }
                            if (tbFlashWidth.Text == "")
                            {
                                tbFlashWidth.Text = "auto";
                            }
                            if (tbFlashHeight.Text == "")
                            {
                                tbFlashHeight.Text = "auto";
                            }
                            vetroThumb = ControlPath + "Images/startup_chooseimage.jpg";

                            // The source is copied only when no file of that name is already in
                            // the gallery folder. If one exists, the new record points at that
                            // existing file.
                            if (System.IO.File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + ddlVUFiles.SelectedItem.Text) == false)
                            {
                                // The source folder is the dropdown value taken relative to the
                                // portal's home directory.
                                string existingpath = PortalSettings.HomeDirectoryMapPath.ToString() + ddlVideoUploadFolders.SelectedValue + "/" + ddlVUFiles.SelectedItem.Text;
                                System.IO.File.Copy(existingpath, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + ddlVUFiles.SelectedItem.Text);
                            }
                            string fullImageFilePath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + ddlVUFiles.SelectedItem.Text;

                            if (rblVideoThumbnailSelect.SelectedValue == "U")
                            {
                                vetroThumb = ControlPath + "Uploads/" + ddlVUThumbSelect.SelectedValue.ToString();
                                int i = 1;

                                string newFilePath = ddlVUThumbSelect.SelectedValue.ToString();
                                string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(newFilePath);
                                ext = System.IO.Path.GetExtension(newFilePath);
                                while (System.IO.File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + newFilePath))
                                {
                                    newFilePath = fileNameWithoutExtension + (i++) + ext;
                                }
                                string existingThumb = Server.MapPath(vetroThumb);
                                System.IO.File.Copy(existingThumb, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + newFilePath);
                                vetroThumb = PortalSettings.HomeDirectory.ToString()+"LanraVexGallery/"+ hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/"+ newFilePath;
                            }
                            else if (rblVideoThumbnailSelect.SelectedValue == "S")
                            {
                                // Uses the same extension check as the upload branch.
                                // Common.FileManagment.GetAvailableFilename receives the permitted
                                // name and the gallery folder, and the thumbnail is saved under
                                // the name it returns.
                                string thumbFileName = GetPermittedFileName(fuFlashThumbnail.FileName);
                                thumbFileName = Common.FileManagment.GetAvailableFilename(thumbFileName, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/");
                                FileUpload thefu1 = fuFlashThumbnail;
                                thefu1.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + thumbFileName);
                                vetroThumb = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + thumbFileName;
                            }

                            // Combines the unchecked start-up box with the chosen source in each
                            // condition, giving the same outcome as the nested test in the upload
                            // branch.
                            if (cbVideoStartUp.Checked == false && rblVideoStartupImageSelect.SelectedValue == "U")
                            {
                                urlStartUp = ControlPath + "Uploads/" + ddlVUStartImageSelect.SelectedItem.Text;
                            }
                            else if (cbVideoStartUp.Checked == false && rblVideoStartupImageSelect.SelectedValue == "S")
                            {
                                string startupFileName = GetPermittedFileName(fuVideoStartupImage.FileName);
                                FileUpload thefu = fuVideoStartupImage;
                                thefu.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + "thupmb_" + startupFileName);
                                urlStartUp = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + "thupmb_" + startupFileName;
                            }

                            if (cbVideoUploadFilenameAsTitle.Checked == true)
                            {
                                // The title comes from the listed file name, which still holds its
                                // extension unless the remove-extension option strips it.
                                tbFlashTitle.Text = ddlVUFiles.SelectedItem.Text;
                                if (cbVideoUploadTitleRemoveExtenzion.Checked == true && tbFlashTitle.Text.Contains("."))
                                {
                                    tbFlashTitle.Text = tbFlashTitle.Text.Substring(0, tbFlashTitle.Text.LastIndexOf("."));
                                }
                                if (cbVideoUploadTitleReplaceUnderscore.Checked == true)
                                {
                                    tbFlashTitle.Text = tbFlashTitle.Text.Replace("_", " ");
                                }
                                if (cbVideoUploadTitleReplaceMinus.Checked == true)
                                {
                                    tbFlashTitle.Text = tbFlashTitle.Text.Replace("-", " ");
                                }
                                if (rblVideoUploadTitleOptions.SelectedValue == "All")
                                {
                                    tbFlashTitle.Text = tbFlashTitle.Text.ToUpper();
                                }
                                else if (rblVideoUploadTitleOptions.SelectedValue == "None")
                                {
                                    tbFlashTitle.Text = tbFlashTitle.Text.ToLower();
                                }
                                else if (rblVideoUploadTitleOptions.SelectedValue == "Titlecase")
                                {
                                    System.Globalization.TextInfo textInfo = new System.Globalization.CultureInfo("en-US", false).TextInfo;
                                    tbFlashTitle.Text = textInfo.ToTitleCase(tbFlashTitle.Text);
                                }
                                else if (rblVideoUploadTitleOptions.SelectedValue == "First")
                                {
                                    tbFlashTitle.Text = tbFlashTitle.Text[0].ToString().ToUpper() + tbFlashTitle.Text.Substring(1);
                                }
                            }

                            // The file is present here, either just copied or already in the
                            // gallery folder, so Length can be read.
                            System.IO.FileInfo theFile = new System.IO.FileInfo(Server.MapPath(fullImageFilePath));

                            string thumbUrl = "";
                            string smallThumbUrl = ""; string localOriginalImageURL = vetroThumb;

                            if (localOriginalImageURL.Contains("/"))
                            {
                                localOriginalImageURL = localOriginalImageURL.Substring(localOriginalImageURL.LastIndexOf("/") + 1);
                            }

                            int thepportalid = PortalId;
                            int themodid = ModuleId;
                            int theuserid = UserId;
                            int thepgalleryid = Int32.Parse(hfMainSelectedGallery.Value);
                            int thepcategoryid = Int32.Parse(hfMainSelectedCategory.Value);
                            string thepvideotitle = tbFlashTitle.Text;
                            string thepvideodesc = tbFlashDescription.Text;

                            // The subtitle is sent as empty for server files; only the upload
                            // branch passes tbVideoUploadSubstitle.
                            int mediaid = DataAcess.InsertVideoAudioMediaDataIntoGallery(thepportalid, themodid, theuserid, thepgalleryid, thepcategoryid, thepvideotitle, thepvideodesc, fullImageFilePath + "^flw_" + tbFlashWidth.Text + "¬fhi_" + tbFlashHeight.Text, vetroThumb, defaultVRMediaType, "^flw_" + tbFlashWidth.Text + "¬fhi_" + tbFlashHeight.Text, localOriginalImageURL, videoMediaType, fileType, EnableApprove.ToString(), urlStartUp, theFile.Length, "");

                            if (ModuleSettings.EnableCommunityMode || userMediaManager)
                            {
                                if (gravityGallerySettings.SendApproveNotification)
                                {
                                    LanraVex.Modules.LanraVexGallery.Notifications.edsNotifications.SendNewMediaNotification(PortalId, UserInfo, ModuleId, mediaid, "Waiting Approval", vetroThumb);
                                }
                            }

                            ImageCreation.GenerateAllThumbsForImage(PortalId, ControlPath, Int32.Parse(hfMainSelectedGallery.Value), mediaid, vetroThumb, out thumbUrl, out vetroThumb, out smallThumbUrl);

                            DataAcess.UpdateGalleryLastModified(Int32.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);
                            AddTagsToMedia(mediaid, tbxUploadVideoTags);
                            RefreshRotatorIntegrations();
                            // The source is deleted only after the record and thumbnails exist.
                            // The record points at the gallery copy, so removing the source leaves
                            // it intact. The folder-change handler is then called with this
                            // click's sender and arguments.
                            if (cbVUDeleteFile.Checked == true)
                            {
                                System.IO.File.Delete(PortalSettings.HomeDirectoryMapPath.ToString() + ddlVideoUploadFolders.SelectedValue + "/" + ddlVUFiles.SelectedItem.Text);
                                ddlFolders_SelectedIndexChanged(sender, e);
                            }
                            lblSingleVideoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("ImageInserted", this.LocalResourceFile);
                            lblSingleVideoUploadMessage.CssClass = "vr_thumb_note";
                            lblUploadMediaStatus.Text = DotNetNuke.Services.Localization.Localization.GetString("ClickToReloadTheGallery", this.LocalResourceFile);
                            gvGalleryImages.DataBind();
                            tbFlashDescription.Text = "";
                            tbFlashTitle.Text = "";
                            tbxUploadVideoTags.Text = string.Empty;
                        }
                        else
                        {
                            lblSingleVideoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("ErrorSelectImageToInsert", this.LocalResourceFile);
                            lblSingleVideoUploadMessage.CssClass = "vr_thumb_note_error";
                        }
                    }
                    else if (rblVideoUploadSelctSource.SelectedValue == "A")
                    {
                        // GetFiles returns an array of the folder's top-level files taken once.
                        // Deleting files inside the loop therefore does not disturb the iteration.
                        System.IO.DirectoryInfo mydir = new System.IO.DirectoryInfo(PortalSettings.HomeDirectoryMapPath.ToString() + ddlAVFFolders.SelectedValue);
                        System.IO.FileInfo[] getFiles = mydir.GetFiles("*.*");
                        // This message is shown only if the folder holds no files; every file
                        // processed overwrites it, so the label ends up showing the last file's
                        // outcome.
                        lblSingleVideoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("YoutubeVideoExFile", this.LocalResourceFile);

                        foreach (System.IO.FileInfo foundFile in getFiles)
                        {
                            // Each file is tested against the same five video extensions as the
                            // upload branch.
                            string ext = System.IO.Path.GetExtension(foundFile.Name);
                            if (ext.ToLower() == ".mp4" || ext.ToLower() == ".webm" || ext.ToLower() == ".ogg" || ext.ToLower() == ".avi" || ext.ToLower() == ".mov")
                            {

                                fileType = ext;
                                string newExt = ext;
                                // videoMediaType is shared across loop passes, so it is reset
                                // here. Without the reset, an .mp4 would leave "Video" set for a
                                // following .webm.
                                videoMediaType = "Image";
                                if (newExt.ToLower() == ".avi" || ext.ToLower() == ".mp4")
                                {
                                    videoMediaType = "Video";
                                }
                                // Blank width or height becomes "auto" on the first video, and
                                // every later file in the folder shares that value.
                                if (tbFlashWidth.Text == "")
                                {
                                    tbFlashWidth.Text = "auto";
                                }
                                if (tbFlashHeight.Text == "")
                                {
                                    tbFlashHeight.Text = "auto";
                                }
                                // The fallback thumbnail is reset for each file because vetroThumb
                                // holds the previous file's generated thumbnail.
                                vetroThumb = ControlPath + "Images/startup_chooseimage.jpg";

                                // As in the single-file branch, a same-named file already in the
                                // gallery folder is reused rather than copied over.
                                if (System.IO.File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + foundFile.Name) == false)
                                {
                                    string existingpath = PortalSettings.HomeDirectoryMapPath.ToString() + ddlAVFFolders.SelectedValue + "/" + foundFile.Name;
                                    System.IO.File.Copy(existingpath, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + foundFile.Name);
                                }
                                string fullImageFilePath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + foundFile.Name;

                                // With "U", each video gets its own numbered copy of the chosen
                                // Uploads image: thumb.jpg, then thumb1.jpg, and so on.
                                if (rblVideoThumbnailSelect.SelectedValue == "U")
                                {
                                    vetroThumb = ControlPath + "Uploads/" + ddlVUThumbSelect.SelectedValue.ToString();
                                    int i = 1;

                                    string newFilePath = ddlVUThumbSelect.SelectedValue.ToString();
                                    string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(newFilePath);
                                    ext = System.IO.Path.GetExtension(newFilePath);
                                    while (System.IO.File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + newFilePath))
                                    {
                                        newFilePath = fileNameWithoutExtension + (i++) + ext;
                                    }
                                    string existingThumb = Server.MapPath(vetroThumb);
                                    System.IO.File.Copy(existingThumb, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + newFilePath);
                                    vetroThumb = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + newFilePath;
                                }
                                else if (rblVideoThumbnailSelect.SelectedValue == "S")
                                {
                                    // With "S", the one posted thumbnail is saved again for each
                                    // video under the name the helper returns.
                                    string thumbFileName = GetPermittedFileName(fuFlashThumbnail.FileName);
                                    thumbFileName = Common.FileManagment.GetAvailableFilename(thumbFileName, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/");
                                    FileUpload thefu1 = fuFlashThumbnail;
                                    thefu1.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + thumbFileName);
                                    vetroThumb = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + thumbFileName;
                                }

                                if (cbVideoStartUp.Checked == false && rblVideoStartupImageSelect.SelectedValue == "U")
                                {
                                    urlStartUp = ControlPath + "Uploads/" + ddlVUStartImageSelect.SelectedItem.Text;
                                }
                                else if (cbVideoStartUp.Checked == false && rblVideoStartupImageSelect.SelectedValue == "S")
                                {
                                    string startupFileName = GetPermittedFileName(fuVideoStartupImage.FileName);
                                    FileUpload thefu = fuVideoStartupImage;
                                    thefu.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + "thupmb_" + startupFileName);
                                    urlStartUp = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + "thupmb_" + startupFileName;
                                }

                                // When unchecked, every file in the folder receives the same typed
                                // title. When checked, each file's name is turned into its title.
                                if (cbVideoUploadFilenameAsTitle.Checked == true)
                                {
                                    tbFlashTitle.Text = foundFile.Name;
                                    if (cbVideoUploadTitleRemoveExtenzion.Checked == true && tbFlashTitle.Text.Contains("."))
                                    {
                                        tbFlashTitle.Text = tbFlashTitle.Text.Substring(0, tbFlashTitle.Text.LastIndexOf("."));
                                    }
                                    if (cbVideoUploadTitleReplaceUnderscore.Checked == true)
                                    {
                                        tbFlashTitle.Text = tbFlashTitle.Text.Replace("_", " ");
                                    }
                                    if (cbVideoUploadTitleReplaceMinus.Checked == true)
                                    {
                                        tbFlashTitle.Text = tbFlashTitle.Text.Replace("-", " ");
                                    }
                                    if (rblVideoUploadTitleOptions.SelectedValue == "All")
                                    {
                                        tbFlashTitle.Text = tbFlashTitle.Text.ToUpper();
                                    }
                                    else if (rblVideoUploadTitleOptions.SelectedValue == "None")
                                    {
                                        tbFlashTitle.Text = tbFlashTitle.Text.ToLower();
                                    }
                                    else if (rblVideoUploadTitleOptions.SelectedValue == "Titlecase")
                                    {
                                        System.Globalization.TextInfo textInfo = new System.Globalization.CultureInfo("en-US", false).TextInfo;
                                        tbFlashTitle.Text = textInfo.ToTitleCase(tbFlashTitle.Text);
                                    }
                                    else if (rblVideoUploadTitleOptions.SelectedValue == "First")
                                    {
                                        tbFlashTitle.Text = tbFlashTitle.Text[0].ToString().ToUpper() + tbFlashTitle.Text.Substring(1);
                                    }
                                }

                                // Each file's size is read from its gallery copy for the insert.
                                System.IO.FileInfo theFile = new System.IO.FileInfo(Server.MapPath(fullImageFilePath));
                                string thumbUrl = "";
                                string smallThumbUrl = ""; string localOriginalImageURL = vetroThumb;

                                if (localOriginalImageURL.Contains("/"))
                                {
                                    localOriginalImageURL = localOriginalImageURL.Substring(localOriginalImageURL.LastIndexOf("/") + 1);
                                }

                                int thepportalid = PortalId;
                                int themodid = ModuleId;
                                int theuserid = UserId;
                                int thepgalleryid = Int32.Parse(hfMainSelectedGallery.Value);
                                int thepcategoryid = Int32.Parse(hfMainSelectedCategory.Value);
                                string thepvideotitle = tbFlashTitle.Text;
                                string thepvideodesc = tbFlashDescription.Text;

                                // Each accepted file gets its own record. Tags and description
                                // come from fields that are cleared only after the loop, so all
                                // files share them.
                                int mediaid = DataAcess.InsertVideoAudioMediaDataIntoGallery(thepportalid, themodid, theuserid, thepgalleryid, thepcategoryid, thepvideotitle, thepvideodesc, fullImageFilePath + "^flw_" + tbFlashWidth.Text + "¬fhi_" + tbFlashHeight.Text, vetroThumb, defaultVRMediaType, "^flw_" + tbFlashWidth.Text + "¬fhi_" + tbFlashHeight.Text, localOriginalImageURL, videoMediaType, fileType, EnableApprove.ToString(), urlStartUp, theFile.Length, "");

                                if (ModuleSettings.EnableCommunityMode || userMediaManager)
                                {
                                    if (gravityGallerySettings.SendApproveNotification)
                                    {
                                        LanraVex.Modules.LanraVexGallery.Notifications.edsNotifications.SendNewMediaNotification(PortalId, UserInfo, ModuleId, mediaid, "Waiting Approval", vetroThumb);
                                    }
                                }

                                // Thumbnails are generated per file after its insert, using that
                                // file's media ID.
                                ImageCreation.GenerateAllThumbsForImage(PortalId, ControlPath, Int32.Parse(hfMainSelectedGallery.Value), mediaid, vetroThumb, out thumbUrl, out vetroThumb, out smallThumbUrl);

                                DataAcess.UpdateGalleryLastModified(Int32.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);
                                AddTagsToMedia(mediaid, tbxUploadVideoTags);
                                RefreshRotatorIntegrations();
                                // The source file is deleted inside the loop, right after its
                                // record is complete.
                                if (cbAVFDeleteFile.Checked == true)
                                {
                                    System.IO.File.Delete(PortalSettings.HomeDirectoryMapPath.ToString() + ddlAVFFolders.SelectedValue + "/" + foundFile.Name);
                                }
                                lblSingleVideoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("ImageInserted", this.LocalResourceFile);
                                lblSingleVideoUploadMessage.CssClass = "vr_thumb_note";
                                lblUploadMediaStatus.Text = DotNetNuke.Services.Localization.Localization.GetString("ClickToReloadTheGallery", this.LocalResourceFile);
                                // The grid is rebound after each inserted file. An exception in a
                                // later file stops the loop, but records already inserted remain.
                                gvGalleryImages.DataBind();

                            }
                            else
                            {
                                // A non-video file sets the error message. Because the label is
                                // overwritten per file, a folder ending with a non-video file
                                // shows this error even if earlier videos were added.
                                lblSingleVideoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("ErrorSelectImageToInsert", this.LocalResourceFile);
                                lblSingleVideoUploadMessage.CssClass = "vr_thumb_note_error";
                            }
                        }
                        // The form is cleared once after the whole folder is processed, including
                        // width and height, which the other branches keep.
                        tbFlashDescription.Text = "";
                        tbFlashTitle.Text = "";
                        tbFlashWidth.Text = "";
                        tbFlashHeight.Text = "";
                        tbxUploadVideoTags.Text = string.Empty;
                    }
                }
                catch
                {
                    // This bare catch covers every failure in the try block (a non-numeric ID, a
                    // rejected image name, a failed copy or save, an empty title) with the same
                    // "ErrorFileTypeIncorect" message.
                    lblSingleVideoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("ErrorFileTypeIncorect", this.LocalResourceFile);
                    lblSingleVideoUploadMessage.CssClass = "vr_thumb_note_error";
                }

            // Runs whether the try block completed or its exception was caught, so the gallery
            // cache is cleared after every attempt.
            CacheController.ClearGalleryCache();
        }

        /// <summary>
        /// Returns the bare file name when its extension is in the host's allowed list, and
        /// otherwise throws InvalidOperationException. GetFileName drops any directory part a
        /// browser may send. The list is lower-cased, stripped of spaces and wrapped in commas, so
        /// "jpg, png,gif" becomes ",jpg,png,gif,". "Photo.PNG" is then found as ",png," and
        /// returned with its case unchanged. The commas prevent partial matches such as "pn". A
        /// name with no extension always throws, as does any name when the host list is null.
        /// </summary>
        private static string GetPermittedFileName(string fileName)
        {
            string name = System.IO.Path.GetFileName(fileName);
            string ext = System.IO.Path.GetExtension(name).TrimStart('.').ToLowerInvariant();
            string allowed = "," + (DotNetNuke.Entities.Host.Host.FileExtensions ?? "").ToLowerInvariant().Replace(" ", "") + ",";
            if (ext.Length == 0 || !allowed.Contains("," + ext + ","))
            {
                throw new InvalidOperationException();
            }
            return name;
        }
    }
}
