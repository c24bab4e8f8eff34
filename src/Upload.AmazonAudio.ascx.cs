/*
 * Handles the events of the gallery upload and management control: registering an MP3 given by URL
 * as gallery audio, deleting media and whole galleries, choosing a download version for an image,
 * selecting a community category and saving a gallery's sharing rules. The hidden fields
 * hfMainSelectedCategory and hfMainSelectedGallery carry the current selection between postbacks.
 * They supply the IDs and the folder paths used by the upload, high-resolution and sharing
 * handlers, so a category and gallery must be chosen first. Success and failure are reported
 * through localized label text, and the upload handler clears the gallery cache on every exit.
 */
using System;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;
using ICSharpCode.SharpZipLib.Zip;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using System.Security.Cryptography;
using System.Xml.XPath;
using System.Text;
using System.Globalization;


namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {




        protected void btnAmazonAudioUpload_Click(Object sender, EventArgs e)
        {
            // Re-applies the display state of the video upload sections so that, after this
            // postback, they match the current radio and checkbox choices.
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

            // When the checkbox is unchecked, the title field is hidden and the filename-as-title
            // block is shown.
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
            // Exactly one source panel is shown for "U", "F" or "A"; any other value leaves the
            // panels as they were.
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



            string ThumbToUse = "";
            try
            {
                string CompleteVideoPath;
                string VideoFilename;
                string VideoExtension;
                // The int.Parse round-trip makes sure both hidden fields hold integers, and a
                // non-numeric value throws into the catch below; for example, category 3 and
                // gallery 12 give "LanraVexGalleryMedia/3/12".
                string GalleryFolder = "LanraVexGalleryMedia/" + int.Parse(hfMainSelectedCategory.Value).ToString() + "/" + int.Parse(hfMainSelectedGallery.Value).ToString();

                // The folder must exist before an uploaded thumbnail is saved into it.
                if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath + GalleryFolder))
                {
                    Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath + GalleryFolder);
                }


                // The filename is the text after the last '/', so "a/music/song.mp3" gives
                // "song.mp3"; the extension is read from the whole text, so anything after ".mp3"
                // means it is not treated as audio.
                VideoFilename = Path.GetFileName(tbAmazonAudioURL.Text.Substring(tbAmazonAudioURL.Text.LastIndexOf('/')+1));
                VideoExtension = Path.GetExtension(tbAmazonAudioURL.Text);

                //audio only
                if (VideoExtension.ToLower() == ".mp3")
                {
                    // This default thumbnail stays when the thumbnail choice is neither "1" nor
                    // "0".
                    ThumbToUse = ControlPath + "images/audiothumb.png";
                    CompleteVideoPath = tbAmazonAudioURL.Text;
                    if (rblAmazonAudioThumbnailSelect.SelectedValue == "1")
                    {
                        ThumbToUse = ControlPath + "audio-thumbs/" + ddlAmazobAudioThumbSelect.SelectedItem.Text;
                    }
                    else if (rblAmazonAudioThumbnailSelect.SelectedValue == "0")
                    {
                        // Without an uploaded file, option "0" falls back to the image chosen in
                        // the list, as option "1" does.
                        if (fuAmazonAudioThumbnail.HasFile)
                        {
                            string ThumbFilename = Common.FileManagment.GetAvailableFilename(Path.GetFileName(fuAmazonAudioThumbnail.FileName), PortalSettings.HomeDirectoryMapPath + GalleryFolder + "/");
                            // A rejected image type throws before anything is saved, and the catch
                            // shows the generic error message.
                            if (!IsImageFileName(ThumbFilename))
                            {
                                throw new ArgumentException("Unsupported image file type.");
                            }
                            fuAmazonAudioThumbnail.SaveAs(PortalSettings.HomeDirectoryMapPath + GalleryFolder + "/" + ThumbFilename);
                            // The thumbnail is kept as a virtual path so that Server.MapPath can
                            // resolve it for each viewer thumbnail below.
                            ThumbToUse = PortalSettings.HomeDirectory + GalleryFolder + "/" + ThumbFilename;
                        }
                        else
                        {
                            ThumbToUse = ControlPath + "audio-thumbs/" + ddlAmazobAudioThumbSelect.SelectedItem.Text;
                        }
                    }



                    // These defaults are replaced by each row's width and height; they only remain
                    // if the query returns no rows.
                    int ImageTileWidth = 150;
                    int ImageTileHeight = 150;

                    // Holds the file produced for the last row processed, which is stored with the
                    // media; it stays empty when there are no rows.
                    String LastFilename = "";
                    DataSet dData = DataAcess.GetThumbs(Convert.ToInt32(hfMainSelectedGallery.Value));
                    foreach (DataRow dr in dData.Tables[0].Rows)
                    {
                        string PathToThings;
                        string ThingsRoot;

                        // Column 12 holds a portal ID; when it names another portal, that portal's
                        // home directory is used for output instead of the current one.
                        if (dr[12] != DBNull.Value && Convert.ToInt32(dr[12]) != PortalId)
                        {

                            PortalInfo PI = new PortalController().GetPortal(Convert.ToInt32(dr[12]));
                            ThingsRoot = "/" + PI.HomeDirectory + "/";
                            PathToThings = PI.HomeDirectoryMapPath;

                        }
                        else
                        {

                            ThingsRoot = PortalSettings.HomeDirectory;
                            PathToThings = PortalSettings.HomeDirectoryMapPath;
                        }

                        int ViewerMediaID = int.Parse(dr.ItemArray[0].ToString());

                        ImageTileWidth = int.Parse(dr.ItemArray[3].ToString());
                        ImageTileHeight = int.Parse(dr.ItemArray[4].ToString());

                        // Each row gets a thumbnail sized from columns 3 and 4, made from the
                        // chosen audio thumbnail image.
                        LastFilename = ImageCreation.GenerateViewerThumb(PathToThings, ThingsRoot, Server.MapPath(ThumbToUse), int.Parse(dr.ItemArray[0].ToString()), dr.ItemArray[2].ToString(), ImageTileWidth, ImageTileHeight, "", Convert.ToInt32(dr["ThumbMethod"]), false, 95);

                        // Later steps overwrite LastFilename, so the last variant that applies
                        // (cropped, then grayscale or smart-resized) is the one recorded. The
                        // (bool) casts throw on a DBNull flag, which ends in the catch.
                        if ((bool)dr.ItemArray[8] == true)
                        {
                            LastFilename = ImageCreation.CropVerticalImage(PathToThings, ThingsRoot, Server.MapPath(ThumbToUse), ViewerMediaID, dr.ItemArray[2].ToString(), ImageTileWidth, ImageTileHeight, "", Convert.ToInt32(dr["ThumbMethod"]), false, 95);
                        }

                        //MAKE GRAY SCALE THUMB IF NEEDE
                        if ((bool)dr.ItemArray[9] == true)
                        {
                            // Only the value "1" in column 13 selects the grayscale variant; any
                            // other value uses the plain smart resize.
                            if (dr.ItemArray[13].ToString() != "" && dr.ItemArray[13].ToString() == "1")
                            {
                                LastFilename = ImageCreation.SmartResizeAndCropGrayScale(PathToThings, ThingsRoot, Server.MapPath(ThumbToUse), ViewerMediaID, dr.ItemArray[2].ToString(), ImageTileWidth, ImageTileHeight, "");
                            }
                            else
                            {
                                LastFilename = ImageCreation.SmartResizeAndCrop(PathToThings, ThingsRoot, Server.MapPath(ThumbToUse), ViewerMediaID, dr.ItemArray[2].ToString(), ImageTileWidth, ImageTileHeight, "", Convert.ToInt32(dr["ThumbMethod"]), false, 95);
                            }
                        }
                    }

                    if (cbAmazonAudioUploadFilenameAsTitle.Checked)
                    {
                        // Worked example: "my_old-song.mp3" with the extension removed,
                        // underscores and minus signs replaced and option "2" becomes "My Old
                        // Song".
                        tbAmazonAudioTitle.Text = tbAmazonAudioURL.Text.Substring(tbAmazonAudioURL.Text.LastIndexOf('/') + 1);

                        // Only the text after the last dot is removed, so "a.b.mp3" gives "a.b".
                        if (cbAmazonAudioUploadTitleRemoveExtenzion.Checked && tbAmazonAudioTitle.Text.Contains("."))
                        {
                            tbAmazonAudioTitle.Text = tbAmazonAudioTitle.Text.Substring(0, tbAmazonAudioTitle.Text.LastIndexOf("."));
                        }

                        if (cbAmazonAudioUploadTitleReplaceUnderscore.Checked)
                        {
                            tbAmazonAudioTitle.Text = tbAmazonAudioTitle.Text.Replace("_", " ");
                        }

                        if (cbAmazonAudioUploadTitleReplaceMinus.Checked)
                        {
                            tbAmazonAudioTitle.Text = tbAmazonAudioTitle.Text.Replace("-", " ");
                        }

                        if (rblAmazonAudioUploadTitleOptions.SelectedValue == "0")
                        {
                            tbAmazonAudioTitle.Text = tbAmazonAudioTitle.Text.ToUpper();
                        }
                        else if (rblAmazonAudioUploadTitleOptions.SelectedValue == "1")
                        {
                            tbAmazonAudioTitle.Text = tbAmazonAudioTitle.Text.ToLower();
                        }
                        else if (rblAmazonAudioUploadTitleOptions.SelectedValue == "2")
                        {
                            // A fixed en-US culture makes title casing the same whatever culture
                            // the request runs under.
                            TextInfo txtinfo = new CultureInfo("en-US", false).TextInfo;
                            tbAmazonAudioTitle.Text = txtinfo.ToTitleCase(tbAmazonAudioTitle.Text);
                        }
                        else if (rblAmazonAudioUploadTitleOptions.SelectedValue == "3")
                        {
                            // Only the first character is raised, so "my old song" gives "My old
                            // song"; an empty title makes the indexing throw, which the catch
                            // reports as an error.
                            tbAmazonAudioTitle.Text = tbAmazonAudioTitle.Text[0].ToString().ToUpper() + tbAmazonAudioTitle.Text.Substring(1);
                        }
                    }


                    // The URL itself is stored as the media path, together with the thumbnail and
                    // the last generated viewer thumbnail, as media of type "audio".
                    DataAcess.InsertVideoAudioMediaDataIntoGallery(this.PortalId, this.ModuleId, this.UserId, int.Parse(hfMainSelectedGallery.Value), int.Parse(hfMainSelectedCategory.Value), tbAmazonAudioTitle.Text, tbAmazonAudioDescription.Text, CompleteVideoPath, ThumbToUse, "audio", CompleteVideoPath, LastFilename, "1", "0", this.EnableApprove.ToString(), "", 0, tbAmazonAudioUploadSubtitle.Text);
                    // The gallery's last-modified time is set in UTC after the insert succeeds.
                    DataAcess.UpdateGalleryLastModified(int.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);
                    RefreshRotatorIntegrations();

                    lblAmazonAudioUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("lblAmazonAudioUploadSuccess.Text", this.LocalResourceFile);
                    lblAmazonAudioUploadMessage.CssClass = "GalleryModuleSuccess";

                    lblUploadMediaStatus.Text = DotNetNuke.Services.Localization.Localization.GetString("lblMediaUploadedSuccesfullyStatus.Text", LocalResourceFile);
                    // Rebinding shows the new item in the media grid, and the fields are then
                    // cleared so the form is ready for the next URL.
                    gvGalleryImages.DataBind();
                    tbAmazonAudioDescription.Text = "";
                    tbAmazonAudioURL.Text = "";
                    tbAmazonAudioTitle.Text = "";
                }




                else
                {
                    // Non-MP3 extensions store nothing and only show the not-supported message.
                    lblAmazonAudioUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("lblVideoUploadNotSupported.Text", LocalResourceFile);
                    lblAmazonAudioUploadMessage.CssClass = "NormalRed";
                }
            }
            catch
            {
                // Every exception in the block, including parse and thumbnail failures, ends in
                // this single generic error message.
                lblAmazonAudioUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("lblAmazonAudioUploadError.Text", this.LocalResourceFile);
                lblAmazonAudioUploadMessage.CssClass = "NormalRed";
            }

            // Runs after both success and failure, so cached gallery data is always discarded.
            CacheController.ClearGalleryCache();
        }
    
       

        //gvGalleryImages
        protected void gvGalleryImages_RowDeleting1(object sender, GridViewDeleteEventArgs e)
        {
            // The first data key of the deleted row is the media ID.
            int MediaToDelete = Convert.ToInt32(e.Keys[0].ToString());

            DeleteManager.DeleteMediaAndViewThumbnails(PortalSettings.HomeDirectory, MediaToDelete, Convert.ToInt32(hfMainSelectedGallery.Value),this.UserId);
        }



        protected void gvGalleries_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // Each media item is removed through DeleteManager first, then the gallery's files,
            // then its folder.
            int GalleryToDelete = Convert.ToInt32(e.Keys[0].ToString());

            DataSet dData = DataAcess.GetImagesFromGallery(GalleryToDelete);

            foreach (DataRow dr in dData.Tables[0].Rows)
            {
                // Column 0 of each returned row is used as the media ID.
                int ImageToDelete = Convert.ToInt32(dr.ItemArray[0].ToString());

                DeleteManager.DeleteMediaAndViewThumbnails(PortalSettings.HomeDirectory, ImageToDelete, GalleryToDelete,this.UserId);
            }

            //BEGIN: DELETE TOP LEVEL THUMBS
            try
            {
                // The category comes from the selected row of gvCategories; with no selection,
                // SelectedDataKey is null and the exception is logged by this catch.
                string FullImagePath = PortalSettings.HomeDirectory + "LanraVexGalleryMedia/" + gvCategories.SelectedDataKey.Value.ToString() + "/" + GalleryToDelete.ToString();
                if (Directory.Exists(Server.MapPath(FullImagePath)))
                {
                    // Only files directly in the gallery folder are removed here; subfolders are
                    // left for the recursive delete below.
                    string[] files = Directory.GetFiles(Server.MapPath(FullImagePath), @"*.*");

                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                }
            }
            catch (Exception exc)
            {
                DataAcess.LogException(exc, "Error deleting gallery thumbnails", this.UserId, PortalSettings);
            }
            //END: DELETE TOP LEVEL THUMBS

            //Delete all files for this gallery
            try
            {
                // Kept in its own try so that this recursive delete still runs when the file loop
                // above fails; each failure is logged separately.
                string FullImagePath = PortalSettings.HomeDirectory + "LanraVexGalleryMedia/" + gvCategories.SelectedDataKey.Value.ToString() + "/" + GalleryToDelete.ToString();
                if (Directory.Exists(Server.MapPath(FullImagePath)))
                {
                    Directory.Delete(Server.MapPath(FullImagePath), true);
                }

            }
            catch (Exception exc)
            {
                DataAcess.LogException(exc, "Error deleting gallery sub directories", this.UserId, PortalSettings);

            }
        }

        protected void btnHiRes_Click(object sender, EventArgs e)
        {
            int MediaID = Convert.ToInt32(hfEditorMediaID.Value);
            

            if (fuIEHiResVersion.HasFile)
            {
                // A random prefix from 10000 to 99999 is added to the cleaned name, so "photo.jpg"
                // might become "48213photo.jpg".
                string filename = Path.GetFileName(StringHelpers.CleanFileName(fuIEHiResVersion.FileName));
                Random rand = new Random();
                string generatedstring = rand.Next(10000, 99999).ToString();
                filename = generatedstring + filename;
                string xt = System.IO.Path.GetExtension(filename);


                // Only these image extensions are accepted; any other file is ignored without a
                // message.
                if (xt.ToLower() == ".jpg" || xt.ToLower() == ".jpeg" || xt.ToLower() == ".gif" || xt.ToLower() == ".png" || xt.ToLower() == ".tiff")
                {
                    string GalleryFolder = "LanraVexGallery/" + int.Parse(hfMainSelectedCategory.Value).ToString() + "/" + int.Parse(hfMainSelectedGallery.Value).ToString();
                    // The target folder is not created here, so SaveAs needs it to exist already.
                    fuIEHiResVersion.SaveAs(PortalSettings.HomeDirectoryMapPath + GalleryFolder + "/"+filename);
                    string HighResImage = PortalSettings.HomeDirectory + GalleryFolder + "/" + filename;


                    // The size is read from the saved file on disk, so it is the stored length in
                    // bytes.
                    System.IO.FileInfo objFileInfo = new System.IO.FileInfo(Server.MapPath(HighResImage));
                    DataAcess.UpdateHiResVersion(MediaID, HighResImage, objFileInfo.Length);

                    // The preview is shown at a fixed 100 by 100 pixels.
                    imgEditPanelthumbDownload.Width = 100;
                    imgEditPanelthumbDownload.Height = 100;
                    imgEditPanelthumbDownload.Visible = true;
                    imgEditPanelthumbDownload.ImageUrl = HighResImage;
                    hlIEDownloadImage.NavigateUrl = HighResImage;
                }

            }

        }

        protected void btnUseViewVersionAsDownload_Click(object sender, EventArgs e)
        {

            int MediaID = Convert.ToInt32(hfEditorMediaID.Value);

            // Resetting width and height to Unit.Empty lets the preview show the view image at its
            // natural size.
            imgEditPanelthumbDownload.Width = Unit.Empty;
            imgEditPanelthumbDownload.Height = Unit.Empty;
            imgEditPanelthumbDownload.ImageUrl = imgEditPanelthumb.ImageUrl;
            imgEditPanelthumbDownload.Visible = true;
            // The stored view file path becomes the download version, and its size on disk is
            // recorded with it.
            string FilePath = DataAcess.SelectFileName(MediaID);
            System.IO.FileInfo objFileInfo = new System.IO.FileInfo(Server.MapPath(FilePath));
            DataAcess.UpdateHiResVersion(MediaID, FilePath, objFileInfo.Length);
            hlIEDownloadImage.NavigateUrl = FilePath;
        }


        protected void cbIEResizeNewImage_CheckedChanged(object sender, EventArgs e)
        {
            // The resize options are shown only while the checkbox is checked.
            pnlIEResizeNewImage.Visible = cbIEResizeNewImage.Checked;
        }


        protected void odsCommunityCategories_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            // Outside community mode the category query is cancelled, so no data is loaded.
            if (!CommunityMode)
                e.Cancel = true;
        }

        protected void repCommunityModeCats_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            if (e.CommandName == "OpenCategory")
            {
                //Reset all buttons css classes
                foreach (RepeaterItem ri in repCommunityModeCats.Items)
                {
                    LinkButton lbTitle = (LinkButton)ri.FindControl("lbTitle");
                    if (lbTitle != null)
                    {
                        lbTitle.CssClass = "MenuItem";
                    }
                }

                //Select Button
                LinkButton lb = (LinkButton)e.CommandSource;
                lb.CssClass = "MenuItemSelected";


                odsCommunityCategories.SelectParameters[0].DefaultValue = PortalId.ToString();
                gvCategories.DataSourceID = odsCommunityCategories.ID;
                // The repeater and the grid must list categories in the same order: item 23 with a
                // page size of 10 opens page 2 and selects row 3.
                gvCategories.PageIndex = e.Item.ItemIndex / gvCategories.PageSize;
                gvCategories.DataBind();

                // The command argument carries the category ID, which becomes the current
                // category.
                int SelectedCategoryID = Convert.ToInt32(e.CommandArgument);
                gvCategories.SelectedIndex = e.Item.ItemIndex % gvCategories.PageSize;
                pnlGalleryContentLocalization.Visible = false;
                pnlGalleryManagment.Visible = true;
                pnlGalleryViewOptions.Visible = true;
                hfMainSelectedCategory.Value = SelectedCategoryID.ToString();


                // The galleries query uses the category ID, the current user ID and "0" as its
                // first three parameters.
                odsGalleries.SelectParameters[0].DefaultValue = SelectedCategoryID.ToString();
                odsGalleries.SelectParameters[1].DefaultValue = this.UserId.ToString();
                odsGalleries.SelectParameters[2].DefaultValue = "0";
                gvGalleries.DataBind();


                // In community mode the journal category cannot receive new galleries, so the
                // add-gallery panel is hidden.
                if (ModuleSettings.EnableCommunityMode && int.Parse(hfMainSelectedCategory.Value) == DataAcess.GetJOurnalCategoryID(PortalId))
                {
                    pnlAddGallery.Visible = false;
                }
                else
                {
                    pnlAddGallery.Visible = true;

                    // The groups a new gallery can be shared with, filled as for an open gallery.
                    lbSocialSecurityGroups.Items.Clear();
                    foreach (DataRow row in DataAcess.GetnewsSocialSecurityGroupsByUserAndGalleryID(this.PortalId, this.UserId, -1).Tables[0].Rows)
                    {
                        lbSocialSecurityGroups.Items.Add(new ListItem(row["GroupName"].ToString(), row["GroupKey"].ToString()));
                    }
                }
            }
        }



        protected void btnSaveGallerySharing_Click(object sender, EventArgs e)
        {
            int GalleryID = int.Parse(hfMainSelectedGallery.Value);

            // Existing sharing rows are deleted first, so each save replaces the rules rather than
            // adding to them.
            DataAcess.DeleteGallerySharing(GalleryID);

            if (ddlPostToJournalSettings.SelectedValue == "NO")
            {
                DataAcess.InsertGallerySecurity(GalleryID, "NO");
            }
            else if (ddlPostToJournalSettings.SelectedValue == "AllFollowers")
            {
                DataAcess.InsertGallerySecurity(GalleryID, "AllFollowers");
                // Most keys carry the user ID; for user 42, "3rdParty" stores "AllFollowers42",
                // "MyFollowers42" and "3rdParty42".
                DataAcess.InsertGallerySecurity(GalleryID, "AllFollowers" + this.UserId.ToString());
            }
            else if (ddlPostToJournalSettings.SelectedValue == "3rdParty")
            {
                DataAcess.InsertGallerySecurity(GalleryID, "AllFollowers" + this.UserId.ToString());
                DataAcess.InsertGallerySecurity(GalleryID, "MyFollowers" + this.UserId.ToString());
                DataAcess.InsertGallerySecurity(GalleryID, "3rdParty" + this.UserId.ToString());
            }
            else if (ddlPostToJournalSettings.SelectedValue == "AllMinusAmFollowing")
            {
                DataAcess.InsertGallerySecurity(GalleryID, "AllFollowers" + this.UserId.ToString());
                DataAcess.InsertGallerySecurity(GalleryID, "AllMinusAmFollowing");
            }

            // Group permissions are replaced the same way; the "-1" entry and unselected items are
            // skipped.
            DataAcess.DeleteGallerySocialGroupSecurity(GalleryID);
            foreach (ListItem lb in lbGallerySocialSecurityGroups.Items)
            {
                if (lb.Value != "-1" && lb.Selected == true)
                {
                    DataAcess.InsertGallerySocialGroupSecurity(GalleryID, Convert.ToInt32(lb.Value));
                }
            }


            

        }

        protected void odsTopGalleris_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {

        }

        


        protected void odsGalleries_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            // A hidden gallery grid cancels its query, so no data is loaded for it.
            if (gvGalleries.Visible == false)
            {
                e.Cancel = true;
            }
        }

        protected void odsMoveCategories_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {

        }

        protected void btnCategoryPermissionsClose_Click(object sender, EventArgs e)
        {
            // Closing the panel re-enables the category controls and clears the grid selection.
            pnlCategoryPermissionSettings.Visible = false;
            EnableCategories();
            gvCategories.SelectedIndex = -1; 
        }

      
    }
}
