/*
 * Handles postbacks of the gallery media manager control: saving edits to a single media item,
 * switching the audio upload panels, acting on grid row commands and moving media between
 * galleries. Gallery, category and media identifiers travel between requests in hidden fields such
 * as hfMainSelectedGallery, hfMainSelectedCategory, hfEditorMediaID and hfMultiMediaMoveList, and
 * handlers read them back on a later postback. Uploaded and copied files go under the portal home
 * directory in LanraVexGallery, then category, then gallery, with physical paths built and checked
 * by MapGalleryFilePath. Data changes go through DataAcess, after which the grid is rebound and
 * the gallery cache cleared so readers see the new state. Section changes go through
 * ChangeManagmentSection with the name of a hidden field.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke.Common;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Services.Localization;
using System.Drawing;
using System.Net.Mail;
using Image = System.Drawing.Image;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.IO;


namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The upload Class is the class to manage multimedia galleries.
    /// </summary>
    public partial class Upload : PortalModuleBase, IActionable
    {
        #region Process Button Events

        /// <summary>
        /// Performs all operations for updating Gallery File like Title, Description, editing thumbnail, startup image etc.
        /// </summary>
        protected void Button2btnFlashEditorSave_Click(object sender, EventArgs e)
        {
            #region Setup Calling Variables

            // The media being edited was put into this hidden field when the EditMedia or Edit row
            // command opened the editor; a non-numeric value throws here, before anything is
            // changed.
            int mediaID = Convert.ToInt32(hfEditorMediaID.Value);
            string Thumblink = "";
            // Starts true so that the Standard branch always goes on to update the thumb; only the
            // Computer branch can turn it off.
            bool blAddImg = true;

            #endregion
           
            #region Update Thumb
            // Replaces the thumb image of the selected media, either uploaded or copied from a standard image.

            if (cbVideoEditAddNewThumbnail.Checked)
            {
                if (rblVideoEditSelectNewThumb.SelectedValue == "Computer")
                {
                    // With no file posted, the whole thumb update, including clearing the
                    // thumb-created flags, is skipped and the old thumb stays.
                    blAddImg = fuFLEReplaceThumbnail.HasFile;
                    if (blAddImg)
                    {
                        // The uploaded name is reduced to its last path part and checked against
                        // the gallery folder before saving; a bad category or gallery value throws
                        // here and nothing is written.
                        string thumbPath = MapGalleryFilePath(fuFLEReplaceThumbnail.FileName);
                        fuFLEReplaceThumbnail.SaveAs(thumbPath);
                        // The stored link is the web path of the same file, e.g. home directory
                        // "/Portals/0/", category 3, gallery 7 and "a.jpg" give
                        // "/Portals/0/LanraVexGallery/3/7/a.jpg".
                        Thumblink = PortalSettings.HomeDirectory + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + Path.GetFileName(thumbPath) + "";
                    }
                }
                else if (rblVideoEditSelectNewThumb.SelectedValue == "Standard")
                {
                    // Thumblink first points at the standard image in the module's images folder;
                    // it serves as the copy source below and is then replaced by the link to the
                    // copy.
                    Thumblink = ControlPath + "/images/" + ddlVEStandardImage.SelectedValue.ToString();


                    int i = 1;
                    string fileToSave = Path.GetFileName(ddlVEStandardImage.SelectedValue.ToString());
                    string name = System.IO.Path.GetFileNameWithoutExtension(fileToSave);
                    string ext = System.IO.Path.GetExtension(fileToSave);

                    // Finds a free name in the gallery folder by adding a counter before the
                    // extension: if "play.png" exists the next try is "play1.png", then
                    // "play2.png". Each try is built from the original name, so counters never
                    // pile up as "play12.png".
                    while (File.Exists(PortalSettings.HomeDirectoryMapPath + @"LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fileToSave))
                    {
                        fileToSave = name + i.ToString() + ext;
                        i++;
                    }

                    string source = Server.MapPath(Thumblink);
                    string dest = MapGalleryFilePath(fileToSave);
                    // File.Copy does not overwrite, so it relies on the loop above having found an
                    // unused name; otherwise it throws.
                    File.Copy(source, dest);

                    Thumblink = PortalSettings.HomeDirectory + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + fileToSave;
                }
                if (blAddImg)
                {
                    //Delete ThumbCreated Flags for Gallery Images, so they are generated on next Gallery Request
                    DataAcess.DeleteGravityThumbCreated(mediaID);

                    System.String thumbUrl = "";
                    System.String smallThumbUrl = "";

                    String fileName = Thumblink;

                    //remove anything before the Filename
                    if (fileName.Contains("/"))
                    {
                        // Keeps only the text after the last slash, e.g.
                        // "/Portals/0/LanraVexGallery/3/7/a.jpg" gives "a.jpg".
                        fileName = fileName.Substring(fileName.LastIndexOf("/") + 1);
                    }
                    // Both the full link and the bare file name are stored on the media record
                    // before new thumbnail sizes are generated from that link.
                    DataAcess.UpdateThumb(mediaID, Thumblink, fileName);

                    // Regenerates the thumbnails for this media from the new thumb image, using
                    // the selected gallery ID; it runs after the flag deletion and UpdateThumb
                    // above.
                    ImageCreation.GenerateAllThumbsForImage(PortalId, ControlPath, Int32.Parse(hfMainSelectedGallery.Value), mediaID, Thumblink, out thumbUrl, out Thumblink, out smallThumbUrl);
                }
                #endregion
            }

            #region Update Startup Image

            // Starts from the image already shown in the editor, so the current startup image is
            // kept when the box is unchecked or no file is posted.
            string StartupImageLink = imgVideoEditStartupImage.ImageUrl;

            if (cbVideoEditAddNewStartupImage.Checked)
            {
                if (rblVideoEditSelectNewStartupImage.SelectedValue == "Computer")
                {
                    if (fuVideoEditStartupImage.HasFile)
                    {
                        string startupPath = MapGalleryFilePath(fuVideoEditStartupImage.FileName);
                        fuVideoEditStartupImage.SaveAs(startupPath);
                        StartupImageLink = PortalSettings.HomeDirectory + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + Path.GetFileName(startupPath) + "";
                    }
                }

                // A Standard choice links straight into the module's images folder without copying
                // the image into the gallery, unlike the Standard thumb above.
                if (rblVideoEditSelectNewStartupImage.SelectedValue == "Standard")
                {
                    StartupImageLink = ControlPath + "/images/" + ddlVideoEditStandardStartup.SelectedValue.ToString();
                }
            }

            //Filter out then Fallback - image if we are in editor
            if (StartupImageLink.Contains("fallback"))
            {
                // Any link whose text contains "fallback" anywhere in the path is stored as empty
                // rather than as the item's startup image.
                StartupImageLink = "";
            }

            #endregion

            #region VideoDataUpdate

            // Width and height are joined into "x"-separated strings: with helper label "L", width
            // "640" and height "360" the fourth argument is "Lx640x360" and the fifth "x640x360";
            // empty boxes give "xx". The description is HTML-decoded before storing.
            DataAcess.UpdateVideo(
                    int.Parse(hfEditorMediaID.Value),
                    tbFlashEditorTitle.Text,
                    tbVideoEditorSubtitle.Text,
                    lblFlashEditorHelper.Text + "x" + tbVideoEditorWidth.Text + "x" + tbVideoEditorHeight.Text,
                    "x" + tbVideoEditorWidth.Text + "x" + tbVideoEditorHeight.Text,
                    Server.HtmlDecode(txtVideoEditDescription.Text),
                    StartupImageLink);

            #endregion

            #region Update Tags
            //Update Tags
            ReplaceMediaTags(int.Parse(hfEditorMediaID.Value), tbxEditVideoTags);
            #endregion

            #region Visibilty Settings

            //Last Modified
            DataAcess.UpdateGalleryLastModified(Int32.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);

            RefreshRotatorIntegrations();

            //gettime ticks was needed because of caching issues client side
            hfTimeTicks.Value = DateTime.UtcNow.Ticks.ToString();

            //Rebind Datasource and clear form
            gvGalleryImages.DataBind();
            // The editor fields are cleared and the editor hidden after the save so the next edit
            // starts from an empty form.
            tbFlashEditorTitle.Text = "";
            tbVideoEditorWidth.Text = "";
            tbVideoEditorHeight.Text = "";
            txtVideoEditDescription.Text = "";
            tbxEditVideoTags.Text = string.Empty;
            pnlVideoEdit.Visible = false;

            //Select  nothing
            gvGalleryImages.SelectedIndex = -1;

            //reset upload
            pnlImageUploadContainer.Visible = true;
            // The upload area goes back to the image upload panel, with the video and audio panels
            // hidden.
            pnlVideoUploadContainer.Visible = false;
            pnlAudioUploadContainer.Visible = false;
            cbVideoEditAddNewStartupImage.Checked = false;

            //Publish
            pnlMediaManagerWrapper.Visible = true;
            pnlImageUploadContainer.Visible = true;

            pnlMediaListingWrapper.Visible = true;

            // The confirmation text is read from the control's local resource file.
            lblMedidaManagerMessage.Text = Localization.GetString("SaveVideoInformationDone", LocalResourceFile);
            lblMedidaManagerMessage.CssClass = "mmMessage";

            //Clear Cache
            CacheController.ClearGalleryCache();

            #endregion

        }

        /// <summary>
        /// This function is fired when change Selected Option from Upload DropDownList.
        /// Which Selecotr have choosen (FileUpload, Add from Server, EMedia) depending choosen selction.
        /// </summary>
        protected void rblSelectAudioUpload_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Re-applies the whole audio upload layout from three controls: the title checkbox,
            // the thumb source list and the upload type list. The first two use CSS display, so
            // both divs stay in the page; the upload type uses Visible, which leaves hidden panels
            // out of the rendered page.
            if (cbAudioUploadFilenameAsTitle.Checked)
            {
                divAUFilenameAsTitle.Style["display"] = "block";
                divAUTitleTextBox.Style["display"] = "none";
            }
            else
            {
                divAUFilenameAsTitle.Style["display"] = "none";
                divAUTitleTextBox.Style["display"] = "block";
            }
            //thumb select 
            if (rblAudioUploadSelectThumbSource.SelectedValue == "ds")
            {
                // A thumb source other than "ds" or "np" leaves both divs as they were.
                divAUSelectStantard.Style["display"] = "block";
                divAUUploadThumb.Style["display"] = "none";
            }
            else if (rblAudioUploadSelectThumbSource.SelectedValue == "np")
            {
                divAUSelectStantard.Style["display"] = "none";
                divAUUploadThumb.Style["display"] = "block";
            }
            //upload select
            if (rblAudioUploadSelectType.SelectedValue == "np")
            {
                // Each upload type value shows its own set of panels; a value matching none of the
                // five leaves the panels unchanged.
                pnlMultiAudioFileUpload.Visible = false;
                pnlAuFile.Visible = true;
                pnlAUUploadFile.Visible = true;
                pnlAUAddFileFromServer.Visible = false;
                pnlAAF.Visible = false;
                lblUploadMediaStatus.Text = "";
                pnlAmazonS3AudioUpload.Visible = false;
            }
            if (rblAudioUploadSelectType.SelectedValue == "ser")
            {
                pnlMultiAudioFileUpload.Visible = false;
                pnlAuFile.Visible = true;
                pnlAUUploadFile.Visible = true;
                pnlAUUploadFile.Visible = false;
                pnlAUAddFileFromServer.Visible = true;
                pnlAAF.Visible = false;
                lblUploadMediaStatus.Text = "";
                pnlAmazonS3AudioUpload.Visible = false;
                // Both lists are emptied before rebinding so repeated selections do not add
                // duplicate entries.
                ddlAUFolders.Items.Clear();
                ddlAUFiles.Items.Clear();
                // The checkbox value is passed to initDdlHomePortalFolders, which supplies the
                // folder list.
                ddlAUFolders.DataSource = initDdlHomePortalFolders(cbAUShowMinGalFolder.Checked);
                ddlAUFolders.DataBind();

                // The root entry is inserted after DataBind, which would otherwise replace it, and
                // takes index 0 so it comes first; its value is a single backslash.
                ddlAUFolders.Items.Insert(0, new ListItem("root", @"\"));
                DirectoryInfo d = new DirectoryInfo(PortalSettings.HomeDirectoryMapPath);
                if (d.Exists)
                {
                    // The "*.*" pattern lists only files directly in the home directory, not in
                    // subfolders. The extension is lower-cased before the test, so "SONG.MP3" is
                    // listed too, and each item uses the bare file name as text and value.
                    FileInfo[] Files = d.GetFiles("*.*");
                    ddlAUFiles.Items.Clear();
                    foreach (FileInfo file in Files)
                    {
                        if (file.Extension.ToLower() == ".mp3")
                        {
                            ddlAUFiles.Items.Add(new ListItem(file.Name, file.Name));
                        }
                    }

                }
            }
            if (rblAudioUploadSelectType.SelectedValue == "afs")
            {
                pnlMultiAudioFileUpload.Visible = false;
                pnlAuFile.Visible = true;
                pnlAUUploadFile.Visible = true;
                pnlAUUploadFile.Visible = false;
                pnlAUAddFileFromServer.Visible = false;
                pnlAAF.Visible = true;
                lblUploadMediaStatus.Text = "";
                pnlAmazonS3AudioUpload.Visible = false;
                ddlAddAudioFolder.Items.Clear();
                // This choice fills only the folder list, from its own checkbox; no file list is
                // built.
                ddlAddAudioFolder.DataSource = initDdlHomePortalFolders(cbAAFShowMainGalFolder.Checked);
                ddlAddAudioFolder.DataBind();
            }
            if (rblAudioUploadSelectType.SelectedValue == "MultiUpload")
            {
                pnlMultiAudioFileUpload.Visible = true;
                pnlAuFile.Visible = false;
                pnlAUUploadFile.Visible = true;
                pnlAUUploadFile.Visible = false;
                pnlAUAddFileFromServer.Visible = false;
                pnlAAF.Visible = true;
                lblUploadMediaStatus.Text = "";
                pnlAmazonS3AudioUpload.Visible = false;
            }
            if (rblAudioUploadSelectType.SelectedValue == "AmazonS3")
            {
                pnlMultiAudioFileUpload.Visible = false;
                pnlAuFile.Visible = false;
                pnlAUUploadFile.Visible = false;
                pnlAUUploadFile.Visible = false;
                pnlAUAddFileFromServer.Visible = false;
                pnlAAF.Visible = false;
                lblUploadMediaStatus.Text = "";
                // The Amazon S3 choice hides every other upload panel and shows only its own.
                pnlAmazonS3AudioUpload.Visible = true;
            }
        }

        /// <summary>
        /// Performs all actions like delete, edit, selecting.
        /// </summary>
        protected void gvGalleryImages_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Erase and MoveMedia both read the cbDelete checkbox in each row, so one set of ticks
            // selects rows for either deletion or a move.
            if (e.CommandName == "Erase")
            {
                foreach (GridViewRow gvRow in gvGalleryImages.Rows)
                {
                    CheckBox CheckDelete = (CheckBox)gvRow.FindControl("cbDelete");
                    if (CheckDelete != null)
                    {
                        if (CheckDelete.Checked == true)
                        {
                            HiddenField MediaID = (HiddenField)gvRow.FindControl("hfG_IImageID");
                            if (MediaID != null)
                            {
                                int iMediaID = Convert.ToInt32(MediaID.Value);

                                #region Delete Physical File
                                // For each ticked row the physical media and its thumbnails are
                                // removed first, then the database record; a row without the
                                // hidden ID field is skipped.
                                DeleteManager.DeleteMediaAndViewThumbnails(PortalSettings.HomeDirectory, iMediaID, Convert.ToInt32(hfMainSelectedGallery.Value), UserId);

                                #endregion


                                //Delete Record frm Database
                                DataAcess.DeleteImage(iMediaID);
                                MediaID.Dispose();
                            }
                        }
                        CheckDelete.Dispose();
                    }
                }
                // The grid is rebound once after all deletions to show the reduced list, and the
                // cache is cleared so galleries stop serving the removed items.
                gvGalleryImages.DataBind();
                //Clear Cache
                CacheController.ClearGalleryCache();
            }
            else if (e.CommandName == "EditMedia")
            {
                //Toogle from Media Manager to Media Edit
                hfEditorMediaID.Value = e.CommandArgument.ToString();

                //Change to Edit Window
                ChangeManagmentSection("hfCurrentManagment_Media_Edit");
            }
            else if (e.CommandName == "MoveMediaSingle")
            {
                // Emptying the move list makes btnMMMove_Click take its single-media branch; the
                // command argument is used as the grid row index.
                hfMultiMediaMoveList.Value = "";
                gvGalleryImages.SelectedIndex = Convert.ToInt32(e.CommandArgument);
                ChangeManagmentSection("hfCurrentManagment_MoveMedia");
            }
            else if (e.CommandName == "MoveMedia")
            {
                //clear List 
                hfMultiMediaMoveList.Value = "";

                //build move list
                foreach (GridViewRow gvRow in gvGalleryImages.Rows)
                {
                    CheckBox checkDelete = (CheckBox)gvRow.FindControl("cbDelete");
                    if (checkDelete != null)
                    {
                        if (checkDelete.Checked == true)
                        {
                            HiddenField MediaID = (HiddenField)gvRow.FindControl("hfG_IImageID");
                            if (MediaID != null)
                            {
                                // IDs are joined with a trailing semicolon, e.g. ticked IDs 12 and
                                // 15 give "12;15;", which btnMMMove_Click splits again.
                                hfMultiMediaMoveList.Value += MediaID.Value + ";";
                            }
                        }
                        checkDelete.Dispose();
                    }

                }
                // With nothing ticked a message is shown and the section stays unchanged.
                if (string.IsNullOrEmpty(hfMultiMediaMoveList.Value))
                {
                    lblMedidaManagerMessage.Text = Localization.GetString("MMNoDataSelectedToMove", LocalResourceFile);
                    lblMedidaManagerMessage.CssClass = "mmMessage";

                }
                else
                {
                    ChangeManagmentSection("hfCurrentManagment_MoveMedia");
                }
            }
            else if (e.CommandName == "MoveUp")
            {
                // The argument is parsed as a number and passed with direction 1 for up; MoveDown
                // passes 0. After either swap the gallery's last-modified time is updated and the
                // cache cleared.
                DataAcess.ExchangeGalleryPicturePositions(int.Parse(e.CommandArgument.ToString()), 1);
                gvGalleryImages.DataBind();
                lblMedidaManagerMessage.Text = Localization.GetString("MMMediaMovedUp", LocalResourceFile);
                lblMedidaManagerMessage.CssClass = "mmMessage";
                //Save Last Modified
                DataAcess.UpdateGalleryLastModified(Int32.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);
                //Update Gallery
                CacheController.ClearGalleryCache();

            }
            else if (e.CommandName == "MoveDown")
            {
                DataAcess.ExchangeGalleryPicturePositions(int.Parse(e.CommandArgument.ToString()), 0);
                gvGalleryImages.DataBind();
                lblMedidaManagerMessage.Text = Localization.GetString("MMMediaMovedDown", LocalResourceFile);
                lblMedidaManagerMessage.CssClass = "mmMessage";
                //Save Last Modified
                DataAcess.UpdateGalleryLastModified(Int32.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);
                //Update Gallery
                CacheController.ClearGalleryCache();

            }
            //Publish or Unpublish Image
            else if (e.CommandName == "PublishImage")
            {
                // Approval is passed as the string "True" or "False", not as a bool.
                DataAcess.UpdateApproveImage(int.Parse(e.CommandArgument.ToString()), "True");
                gvGalleryImages.DataBind();
                CacheController.ClearGalleryCache();
            }
            else if (e.CommandName == "UnpublishImage")
            {
                DataAcess.UpdateApproveImage(int.Parse(e.CommandArgument.ToString()), "False");
                gvGalleryImages.DataBind();
                CacheController.ClearGalleryCache();
            }
            else if (e.CommandName == "LocalizeMedia")
            {
                // Stores the media ID for the localization section the same way EditMedia does for
                // the editor.
                hfEditorMediaID.Value = e.CommandArgument.ToString();
                ChangeManagmentSection("hfCurrentManagment_ContentLocalization");
            }
            else if (e.CommandName == "Edit")
            {
                // The argument is the row index, which the grid also puts into edit mode.
                hfEditorMediaID.Value = gvGalleryImages.DataKeys[Convert.ToInt32(e.CommandArgument)].Value.ToString();
                // Resets the rotation held for the image editor to 0 so a new edit does not
                // inherit an earlier rotation.
                hfImageEditRotateValue.Value = "0";
                ChangeManagmentSection("hfCurrentManagment_Media_Edit");
            }
        }

        /// <summary>
        /// Maps a file name to its physical path inside the selected gallery folder.
        /// </summary>
        private string MapGalleryFilePath(string fileName)
        {
            // The root is normalised with GetFullPath first so the prefix check below compares two
            // paths in the same form; the trailing backslash stops a sibling folder whose name
            // merely starts with "LanraVexGallery" from passing the check.
            string categoriesRoot = Path.GetFullPath(PortalSettings.HomeDirectoryMapPath + @"LanraVexGallery\");
            // Path.GetFileName drops any folders in the supplied name, so "..\x.jpg" becomes
            // "x.jpg"; only the two hidden fields add folder levels. With category "3", gallery
            // "7" and "a.jpg" the result is the root followed by "3\7\a.jpg".
            string target = Path.GetFullPath(categoriesRoot + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + Path.GetFileName(fileName));
            // Rejects a result that resolves outside the LanraVexGallery folder, for example when a
            // hidden field holds "..", and a result with no file name. The comparison ignores case
            // because Windows paths do.
            if (!target.StartsWith(categoriesRoot, StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(Path.GetFileName(target)))
            {
                // No caller in this file catches this, so the click handler stops here, before
                // SaveAs or any later database update runs.
                throw new ArgumentException("Invalid gallery file path.", "fileName");
            }
            return target;
        }

        /// <summary>
        /// Cancels moving media and returns to the gallery media list.
        /// </summary>
        protected void btnMMMoveCancel_Click(object sender, EventArgs e)
        {
            // Clearing the selection drops the row chosen by MoveMediaSingle before returning to
            // the list.
            gvGalleryImages.SelectedIndex = -1;
            ChangeManagmentSection("hfCurrentManagment_Media_Manage");
        }

        /// <summary>
        /// Moves the single or the listed media to the selected gallery.
        /// </summary>
        protected void btnMMMove_Click(object sender, EventArgs e)
        {
            // With no target gallery selected nothing is moved and no message is shown.
            if (!string.IsNullOrEmpty(ddlMMSelectGallery.SelectedValue))
            {
                //single file between gallerys
                if (string.IsNullOrEmpty(hfMultiMediaMoveList.Value))
                {
                    // The single media ID is read from lblMoveMediaID2 rather than from the
                    // selected grid row.
                    int iMediaID = int.Parse(lblMoveMediaID2.Text);
                    MoveSelectedMedia(iMediaID);
                }
                else
                {
                    // RemoveEmptyEntries drops the empty piece after the trailing semicolon;
                    // pieces are parsed and moved one at a time, so a non-numeric piece throws
                    // after earlier items have already moved.
                    string[] arMoveList = hfMultiMediaMoveList.Value.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    foreach (string id in arMoveList)
                    {
                        MoveSelectedMedia(int.Parse(id));
                    }
                }
                // The portal-wide cache is cleared once after all moves, since both the source and
                // the target galleries change.
                CacheController.ClearGalleryCacheByPortal(PortalId);
            }
        }

        #endregion

    }
}
