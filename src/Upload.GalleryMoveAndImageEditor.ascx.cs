/*
 * Code-behind for a module control that moves a gallery to another category and edits or replaces
 * single images. A gallery move deletes any folder with the same gallery id under the target
 * category. It then updates the database, re-inserts viewer-thumbnail rows with rewritten paths,
 * moves the folder, and rebuilds every viewer thumbnail for every media item. The edit-panel
 * handlers save text fields and tags, apply any rotation accumulated in a hidden field, regenerate
 * thumbnails, refresh rotator integrations and clear the gallery cache. State is shared through
 * hidden fields holding the selected media, gallery and category ids, and through lblFileName,
 * which holds the current file's virtual path.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web.Security;
using DotNetNuke;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Users;
namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {
       

        /// <summary>
        /// Does nothing, on disk or in the database, unless the gallery's folder exists under the
        /// old category. Paths are the portal home directory plus the gallery folder, category id
        /// and gallery id, e.g. category 3 and gallery 12 give ".../3/12".
        /// </summary>
        private void MoveGalleryAndRebuildThumbs(int gallID, int newCategoryId, int oldCategoryId)
        {

            if (Directory.Exists(Server.MapPath(PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + oldCategoryId + "/" + gallID)))
            {
                // Directory.Move needs the destination's parent folder to exist, so the category
                // folder is created first.
                if (!Directory.Exists(Server.MapPath(PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + newCategoryId + "/")))
                {
                    Directory.CreateDirectory(Server.MapPath(PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + newCategoryId + "/"));
                }
                // Directory.Move throws if the destination exists, so a leftover folder with this
                // gallery id under the new category is deleted recursively, along with its files.
                if (Directory.Exists(Server.MapPath(PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + newCategoryId + "/" + gallID)))
                {
                    Directory.Delete(Server.MapPath(PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + newCategoryId + "/" + gallID), true);
                }
                // The database is changed before the folder is moved, so if the move at the next
                // steps throws, the records name the new category while the files are still under
                // the old one.
                DataAcess.MoveGalley( gallID, newCategoryId);
                DataAcess.UpdateMovedGalleyMediaPaths(gallID, newCategoryId, oldCategoryId);
               DataSet dsAll;
                // The second argument is passed as 1 as it stands; the rows read here drive the
                // delete-and-insert loop below.
                dsAll = DataAcess.GetThumbsDataForNestedCats(newCategoryId, 1);
                Directory.Move(Server.MapPath(PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + oldCategoryId + "/" + gallID), Server.MapPath(PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + newCategoryId + "/" + gallID));
                // Each row is deleted and then inserted again against gallID. Only the "old
                // category/gallery id/" path segment is rewritten, e.g. ".../3/12/a.jpg" with old
                // 3 and new 5 becomes ".../5/12/a.jpg". Paths without that segment stay as they
                // are.
                foreach (DataRow row in dsAll.Tables[0].Rows)
                {
			//USING a delete populate to avoid inserting DUPLICATES IN TABLE 
		DataAcess.DeleteThumbsData(int.Parse(row["GalMediaID"].ToString()),gallID);
                    // int.Parse on an empty or DBNull column throws FormatException, which is not
                    // caught here and stops the move after the folder has already moved.
                    DataAcess.InsertViewerThumbData(int.Parse(row["GalMediaID"].ToString()), gallID, row["ThumbPath"].ToString().Replace("LanraVexGallery/" + oldCategoryId + "/" + gallID + "/", "LanraVexGallery/" + newCategoryId + "/" + gallID + "/"), int.Parse(row["MediaPosition"].ToString()), int.Parse(row["ContainerHeight"].ToString()), int.Parse(row["EValue"].ToString()), int.Parse(row["GValue"].ToString()), row["PhoneImageURL"].ToString().Replace("LanraVexGallery/" + oldCategoryId + "/" + gallID + "/", "LanraVexGallery/" + newCategoryId + "/" + gallID + "/"), Convert.ToBoolean(row["CropVerticalImages"].ToString()), Convert.ToBoolean(row["CropMediaSquare"].ToString()), Convert.ToInt32(row["SSTNCornerRadius"]));
                }
                dsAll.Dispose();
                DataSet dsThumbs;
                // Thumbnail definitions are read by ordinal below. Column 0 is the id, 3 and 4 a
                // width and height, and 5 and 6 a second size. Columns 2 and 7 are compared with
                // "front", "random" and "list", 8 and 9 are cast to bool, 10 goes to the random
                // generators and 13 is compared with "off".
                dsThumbs = DataAcess.GetThumbs(gallID);
                int width;
                int height;
                int CornerRadius;
                // With no definitions nothing is regenerated; the 150 defaults are overwritten per
                // row at the top of the inner loop anyway.
                if (dsThumbs.Tables[0].Rows.Count > 0)
                {
                    width = 150;
                    height = 150;

                    DataSet dsImages;
                    dsImages = DataAcess.GetImagesFromGallery(gallID);
                    // Every media item is paired with every definition, e.g. 20 items and 3
                    // definitions give 60 passes, each opening the image file again.
                    foreach (DataRow rowImages in dsImages.Tables[0].Rows)
                    {
                        foreach (DataRow rowThumbs in dsThumbs.Tables[0].Rows)
                        {
                            try
                            {
                                // Images use their FileName; other media use MediaThumbPath, so
                                // thumbnails for those are built from their thumbnail image. The
                                // path is parked in lblFileName and mapped with Server.MapPath for
                                // each call.
                                if (rowImages["GalleryMediaType"].ToString() == "Image")
                                {
                                    lblFileName.Text = rowImages["FileName"].ToString();
                                }
                                else
                                {
                                    lblFileName.Text = rowImages["MediaThumbPath"].ToString();
                                }
                                int viewerThumbId = int.Parse(rowThumbs.ItemArray[0].ToString());
                                width = int.Parse(rowThumbs.ItemArray[3].ToString());
                                height = int.Parse(rowThumbs.ItemArray[4].ToString());
                                // The corner radius falls back to 97 when the column is empty or
                                // not numeric.
                                if(!int.TryParse(rowThumbs["SSTNCornerRadius"].ToString(), out CornerRadius)){
                                    CornerRadius = 97;
                                }
                                ImageCreation.GenerateViewerThumb(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory.ToString(), Server.MapPath(lblFileName.Text), int.Parse(rowThumbs.ItemArray[0].ToString()), rowThumbs.ItemArray[2].ToString(), width, height, "", CornerRadius, false, 95);
                                //for vertical img 
                                using (Bitmap originalImageForVert = new Bitmap(Server.MapPath(lblFileName.Text)))
                                {
                                // The (bool) cast throws InvalidCastException on DBNull, which the
                                // catch below logs. Portrait or square images (Height >= Width)
                                // with the flag set go to CropVerticalImage, e.g. 800×1200. A
                                // 1200×800 image gets the plain viewer thumb again.
                                if ((bool)rowThumbs.ItemArray[8] && originalImageForVert.Height >= originalImageForVert.Width)
                                {
                                    ImageCreation.CropVerticalImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory.ToString(), Server.MapPath(lblFileName.Text), viewerThumbId, rowThumbs.ItemArray[2].ToString(), width, height, "", CornerRadius, false, 95);
                                }
                                else
                                {
                                    ImageCreation.GenerateViewerThumb(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory.ToString(), Server.MapPath(lblFileName.Text), int.Parse(rowThumbs.ItemArray[0].ToString()), rowThumbs.ItemArray[2].ToString(), width, height, "", CornerRadius, false, 95);
                                }
                                // With flag 9 set, column 13 equal to "off" picks the grayscale
                                // variant; any other value, including empty, picks the colour one.
                                if ((bool)rowThumbs.ItemArray[9])
                                {

                                    if (rowThumbs.ItemArray[13].ToString() != "" && rowThumbs.ItemArray[13].ToString() == "off")
                                    {
                                        ImageCreation.SmartResizeAndCrop2GrayScale(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory.ToString(), Server.MapPath(lblFileName.Text), viewerThumbId, rowThumbs.ItemArray[2].ToString(), width, height, "", false, 95);
                                    }
                                    else
                                    {
                                        ImageCreation.SmartResizeAndCrop2(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory.ToString(), Server.MapPath(lblFileName.Text), viewerThumbId, rowThumbs.ItemArray[2].ToString(), width, height, "", false, 95);
                                    }


                                }


                                // For "front" or "random" in column 7, an "SSTN_"-prefixed crop is
                                // made at the column 5/6 size, followed by the same colour or
                                // grayscale crop at the row's width and height.
                                if (rowThumbs.ItemArray[7].ToString() == "front" || rowThumbs.ItemArray[7].ToString() == "random")
                                {
                                    ImageCreation.SmartResizeAndCrop(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory.ToString(), Server.MapPath(lblFileName.Text), viewerThumbId, rowThumbs.ItemArray[2].ToString(), int.Parse(rowThumbs.ItemArray[5].ToString()), int.Parse(rowThumbs.ItemArray[6].ToString()), "SSTN_", CornerRadius, false, 95);

                                    if (rowThumbs.ItemArray[13].ToString() != "" && rowThumbs.ItemArray[13].ToString() == "off")
                                    {
                                        ImageCreation.SmartResizeAndCrop2GrayScale(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory.ToString(), Server.MapPath(lblFileName.Text), viewerThumbId, rowThumbs.ItemArray[2].ToString(), width, height, "", false, 95);
                                    }
                                    else
                                    {
                                        ImageCreation.SmartResizeAndCrop2(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory.ToString(), Server.MapPath(lblFileName.Text), viewerThumbId, rowThumbs.ItemArray[2].ToString(), width, height, "", false, 95);
                                    }


                                    // Column 2 (not 7) decides the random variant. It passes
                                    // this.ModuleId where the other calls pass the thumbnail id,
                                    // plus column 10.
                                    if (rowThumbs.ItemArray[2].ToString() == "random")
                                    {
                                        width = int.Parse(rowThumbs.ItemArray[5].ToString());
                                        height = int.Parse(rowThumbs.ItemArray[6].ToString());

                                        string NewThumnailPosition;
                                        NewThumnailPosition = ImageCreation.SmartResizeAndCropRandom(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory.ToString(), Server.MapPath(lblFileName.Text), this.ModuleId, rowThumbs.ItemArray[2].ToString(), width, height, "SSTN_", rowThumbs.ItemArray[10].ToString(), CornerRadius);

                                    }
                                }

                                //generate sstn and sstn_random if applicable 
                                if ((bool)rowThumbs.ItemArray[9])
                                {
                                    // Here column 2 is tested for "front" and column 7 for
                                    // "random", so a row with "front" only in column 7 skips this
                                    // block.
                                    if (rowThumbs.ItemArray[2].ToString() == "front" || rowThumbs.ItemArray[7].ToString() == "random")
                                    {
                                        ImageCreation.GenerateViewerThumbSSTN(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory.ToString(), Server.MapPath(lblFileName.Text), int.Parse(rowThumbs.ItemArray[0].ToString()), rowThumbs.ItemArray[2].ToString(), int.Parse(rowThumbs.ItemArray[5].ToString()), int.Parse(rowThumbs.ItemArray[6].ToString()), false, CornerRadius, false, 95);

                                        if (rowThumbs.ItemArray[2].ToString() == "random")
                                        {
                                            width = int.Parse(rowThumbs.ItemArray[5].ToString());
                                            height = int.Parse(rowThumbs.ItemArray[6].ToString());
                                            string StringSSTNRandom;
                                            StringSSTNRandom = ImageCreation.GenerateViewerThumbSSTNRandom(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory.ToString(), Server.MapPath(lblFileName.Text), this.ModuleId, rowThumbs.ItemArray[2].ToString(), width, height, rowThumbs.ItemArray[10].ToString(), CornerRadius);
                                        }
                                    }
                                }




                                // List-type definitions with both flags set always get the SSTN
                                // thumbnail, whatever the image's shape.
                                if (rowThumbs.ItemArray[2].ToString() == "list" && (bool)rowThumbs.ItemArray[9] && (bool)rowThumbs.ItemArray[8])
                                {
                                    ImageCreation.GenerateViewerThumbSSTN(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory.ToString(), Server.MapPath(lblFileName.Text), int.Parse(rowThumbs.ItemArray[0].ToString()), rowThumbs.ItemArray[2].ToString(), int.Parse(rowThumbs.ItemArray[5].ToString()), int.Parse(rowThumbs.ItemArray[6].ToString()), false, CornerRadius, false, 95);

                                }
                                // Without flag 8, only strictly portrait images qualify: Height >
                                // Width, so a square image, unlike the vertical-crop test above,
                                // is excluded.
                                if (rowThumbs.ItemArray[2].ToString() == "list" && !(bool)rowThumbs.ItemArray[8] && originalImageForVert.Height > originalImageForVert.Width)
                                {
                                    ImageCreation.GenerateViewerThumbSSTN(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory.ToString(), Server.MapPath(lblFileName.Text), int.Parse(rowThumbs.ItemArray[0].ToString()), rowThumbs.ItemArray[2].ToString(), int.Parse(rowThumbs.ItemArray[5].ToString()), int.Parse(rowThumbs.ItemArray[6].ToString()), false, CornerRadius, false, 95);
                                }
                                originalImageForVert.Dispose();
                                }
                            }
                            catch (Exception ex)
                            {
                                // Failures are logged per image/definition pair and the loop moves
                                // on. The message uses FileName even for non-image media.
                                DataAcess.LogException(ex, "Thumbnail regeneration after moving the gallery failed for media: " + rowImages["FileName"].ToString(), UserId, PortalSettings);
                            }
                        }//END OF INUNER loop in theory will process all thumbs for each IMAGE
                       
                        
                        
                        
                    }//end of foreachc loop
                }



            }

        }

        /// <summary>
        /// Renumbers all media positions in the order the data source returns them, as multiples of
        /// 10: the first row gets 10, the third 30. The throwaway grid has AllowPaging false by
        /// default, so every row is bound. Cells[0] must hold the media id, i.e. the data source's
        /// first column.
        /// </summary>
        protected void btnOrgPozicije_Click(object sender, EventArgs e)
        {

            GridView gvlip = new GridView();
            gvlip.PageSize = 5000; ;
            int counter = 1;
            gvlip.DataSource = odsGalleryImages;
            gvlip.DataBind();
            foreach (GridViewRow row in gvlip.Rows)
            {
                TextBox tbPozicija = (TextBox)row.FindControl("tbPozicija");
                DataAcess.UpdateImagePosition(int.Parse(row.Cells[0].Text), counter * 10);
                counter++;

            }
            // The visible grid is rebound so it shows the new order, then the temporary grid is
            // disposed.
            gvGalleryImages.DataBind();
            gvlip.Dispose();
            lblMedidaManagerMessage.Text = Localization.GetString("Positions_orgcompleted.Text", this.LocalResourceFile);
            lblMedidaManagerMessage.CssClass = "NormalGreen";
        }

        protected void ddlImagesPerPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The dropdown's value becomes the page size; a non-numeric value makes int.Parse
            // throw.
            gvGalleryImages.PageSize = int.Parse(ddlImagesPerPage.SelectedValue);
            gvGalleryImages.DataBind();
        }

        protected void ddlNumOfGalSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same as the images dropdown, for the gallery grid.
            gvGalleries.PageSize = int.Parse(ddlNumOfGalSelect.SelectedValue);
            gvGalleries.DataBind();
        }
        protected void lbImageRotate_Click(object sender, EventArgs e)
        {
            // Rotation is only accumulated in the hidden field here; the file changes on save.
            // Left adds 270, any other sender adds 90, modulo 360: 0 → left 270 → left 180 → right
            // 270.
            hfImageEditRotateValue.Value = ((int.Parse(hfImageEditRotateValue.Value) + (sender == lbImageRotateLeft ? 270 : 90)) % 360).ToString();
        }
        protected void btnImageEditPanelSave_Click(object sender, EventArgs e)
        {
            // Title, subtitle, HTML-decoded description and URL are written first, then tags, then
            // the gallery's last-modified time in UTC.
            DataAcess.UpdateGalleryImageFromPanel(int.Parse(hfEditorMediaID.Value), tbEditTitlePanel.Text, tbEditSubtitlePanel.Text, Server.HtmlDecode(txtDescHmlEdit.Text), tbEditImageUrl.Text);
            ReplaceMediaTags(int.Parse(hfEditorMediaID.Value), tbxEditImageTags);
            DataAcess.UpdateGalleryLastModified(int.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);

            // Starting from 0, the field only holds 0, 90, 180 or 270; any other non-zero value
            // matches no branch and the image is saved back unrotated.
            if (hfImageEditRotateValue.Value != "0")
            {
                GalleryMedia mediaPicture = DataAcess.LoadSingleMediaWithInfo(int.Parse(hfEditorMediaID.Value), "");
                string strImageFileName = Server.MapPath(mediaPicture.FileName);
                System.Drawing.Image originalImage = ImageCreation.Open(strImageFileName);

                if (hfImageEditRotateValue.Value == "90")
                {
                    originalImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }
                else if (hfImageEditRotateValue.Value == "180")
                {
                    originalImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                }
                else if (hfImageEditRotateValue.Value == "270")
                {
                    originalImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                }
                // The rotated bitmap overwrites the original file in place before thumbnails are
                // rebuilt from it.
                originalImage.Save(strImageFileName);
                originalImage.Dispose();
                // Called for the picture before the main and derived thumbnails are regenerated
                // from the rotated file.
                DataAcess.DeleteGravityThumbCreated(mediaPicture.PictureID);
                string fileName = System.IO.Path.GetFileName(mediaPicture.FileName);
                string tmpThumbURL = "";
                string tmpThumbURLRaw = "";
                // The main 150×150 thumbnail is built from the bare file name inside the selected
                // category and gallery folders, so the media file is expected to sit in that
                // folder.
                tmpThumbURL = ImageCreation.GenerateMainThumb(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), fileName, System.Convert.ToInt32(hfMainSelectedCategory.Value), int.Parse(hfMainSelectedGallery.Value), 150, 150);
                string tmpwatermarkAssetImageFullURL = "";
                string tmpwatermarkAssetImageFullURLRaw = "";
                ImageCreation.GenerateAllThumbsForImage(PortalId, ControlPath, int.Parse(hfMainSelectedGallery.Value), mediaPicture.PictureID, mediaPicture.FileName, out tmpwatermarkAssetImageFullURL, out tmpThumbURLRaw, out tmpwatermarkAssetImageFullURLRaw);

            }


            // Rotator data is refreshed and a new UTC tick count is stored, so the value differs
            // after every save. The grid is then rebound and the panels return to the listing
            // view.
            RefreshRotatorIntegrations();
            hfTimeTicks.Value = System.DateTime.UtcNow.Ticks.ToString();
            gvGalleryImages.DataBind();
            pnlImageEdit.Visible = false;
            gvGalleryImages.SelectedIndex = -1;
            pnlImageUploadContainer.Visible = true;
            pnlVideoUploadContainer.Visible = false;
            pnlAudioUploadContainer.Visible = false;
            pnlMediaManagerWrapper.Visible = true;
            pnlMediaListingWrapper.Visible = true;
            gvGalleryImages.Visible = true;
            txtDescHmlEdit.Text = "";
            tbEditTitlePanel.Text = "";
            tbxEditImageTags.Text = string.Empty;
            lblMedidaManagerMessage.Text = Localization.GetString("ChangesSavedAfterEditText", this.LocalResourceFile);
            lblMedidaManagerMessage.CssClass = "NormalGreen";
            // The gallery cache is cleared last, after all database and file changes.
            CacheController.ClearGalleryCache();

        }

        /// <summary>
        /// Clears the portal's news and rotator cache, then updates the gallery and the picture
        /// integrations. Each update sits in its own try, so a failure in the first, including
        /// int.Parse on an empty hidden field, does not stop the second. Exceptions from both are
        /// discarded.
        /// </summary>
        private void RefreshRotatorIntegrations()
        {
            DataAcess.ClearNewsAndRotatorCacheByPortal(PortalId);
            try
            {
                DataAcess.UpdateRotatorGalleryIntegration(int.Parse(hfMainSelectedGallery.Value));
            }
            catch
            {
            }
            try
            {
                DataAcess.UpdateRotatorPictureIntegration(int.Parse(hfEditorMediaID.Value));
            }
            catch
            {
            }
        }

        protected void btnReplacemage_Click(object sender, EventArgs e)
        {
            // This conversion is outside the try, so an empty or non-numeric hidden field throws
            // out of the handler.
            int mediaId = System.Convert.ToInt32(hfEditorMediaID.Value);
            try
            {
                // Without a posted file or an image file name the handler does nothing and gives
                // no message.
                if (fuReplaceImage.HasFile && IsImageFileName(fuReplaceImage.FileName))
                {
                    DataAcess.DeleteGravityThumbCreated(mediaId);
                    string strMainImageUrl;
                    string strWatermarkedImageURL;
                    int selectedCategoryID = System.Convert.ToInt32(hfMainSelectedCategory.Value);
                    int selectedGalleryID = int.Parse(hfMainSelectedGallery.Value);
                    string strRenamedimageFile = StringHelpers.CleanFileName(fuReplaceImage.FileName);
                    string strRenamedimageFileName = Path.GetFileNameWithoutExtension(strRenamedimageFile);
                    string strRenamedimageFileExt = Path.GetExtension(strRenamedimageFile);
                    // The existing file is kept and the upload gets a numbered name: if
                    // "photo.jpg" exists it becomes "photo1.jpg", then "photo2.jpg", and so on.
                    int counter = 1;
                    //If the file already exists in the gallery,  to avoid overwriting it,  change name of file
                    while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + selectedCategoryID + "\\" + selectedGalleryID + "\\" + strRenamedimageFile))
                    {
                        strRenamedimageFile = strRenamedimageFileName + counter.ToString() + strRenamedimageFileExt;
                        counter++;
                    }
                    // lblFileName now holds the virtual path of the saved full-size upload; it is
                    // used for the download link and for deletion below.
                    lblFileName.Text = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + selectedCategoryID + "/" + selectedGalleryID + "/" + strRenamedimageFile;

                    //Save the original file in the gallery
                    string downloadImageURL = "";
                    fuReplaceImage.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + selectedCategoryID + "\\" + selectedGalleryID + "\\" + strRenamedimageFile);


                    if (cbIEResizeNewImage.Checked)
                    {



                        //Now we will resize the image if the user had the check box to resize the image marked 
                        string SaveResized = ImageCreation.ResizeMainImage(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), strRenamedimageFile, System.Convert.ToInt32(hfMainSelectedCategory.Value), int.Parse(hfMainSelectedGallery.Value), int.Parse(tbIEResizeWidth.Text), int.Parse(tbIEResizeHeight.Text));
                        // "imageTooSmall" means no resized copy was made, so the original name and
                        // an empty download URL are kept.
                        if (SaveResized != "imageTooSmall")
                        {
                            //AT this point the image is resized OR the original image is still to be used

                            if (cbIEUseUnresizedAsDownload.Checked)
                            {
                                //Here we use the full size UNRESIZE image as the download
                                downloadImageURL = lblFileName.Text;
                            }
                            else
                            {
                                //Here we dont want to use the unresized as the download link and want to delete the unresized as well 
                                File.Delete(Server.MapPath(lblFileName.Text));

                            }
                            // Later steps point at the resized copy, whose name has the main-size
                            // suffix inserted before the extension, e.g. "photo1.jpg" becomes
                            // "photo1" + suffix + ".jpg".
                            strRenamedimageFile = strRenamedimageFile.Insert(strRenamedimageFile.LastIndexOf('.'), ZENVELIOConst.MainSizeFileNameExtension);
                        }
                    }
                    // Generate thumbs for newly uploaded image 
                    strWatermarkedImageURL = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + selectedCategoryID + "/" + selectedGalleryID + "/" + strRenamedimageFile;
                    // This full-image URL is overwritten by the main thumbnail URL on the next
                    // line; strWatermarkedImageURL keeps the full-image path.
                    strMainImageUrl = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + selectedCategoryID + "/" + selectedGalleryID + "/" + strRenamedimageFile;
                    strMainImageUrl = ImageCreation.GenerateMainThumb(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), strRenamedimageFile, System.Convert.ToInt32(hfMainSelectedCategory.Value), int.Parse(hfMainSelectedGallery.Value), 150, 150);
                    string tmpThumbURLRaw = strMainImageUrl;
                    string tmpwatermarkAssetImageFullURL = "";
                    string tmpwatermarkAssetImageFullURLRaw = "";
                    // The out parameters replace the value given to tmpThumbURLRaw and supply the
                    // URLs stored below.
                    ImageCreation.GenerateAllThumbsForImage(PortalId, ControlPath, int.Parse(hfMainSelectedGallery.Value), mediaId, strWatermarkedImageURL, out tmpwatermarkAssetImageFullURL, out tmpThumbURLRaw, out tmpwatermarkAssetImageFullURLRaw);

                    //Update the DB
                    DataAcess.ReplaceImageNew(mediaId, strWatermarkedImageURL, strMainImageUrl, tmpThumbURLRaw, tmpwatermarkAssetImageFullURLRaw, downloadImageURL, tmpwatermarkAssetImageFullURL);

                    imgEditPanelthumb.ImageUrl = strMainImageUrl;
                    // Fixed sizes are cleared so the preview shows the new thumbnail at its
                    // natural size.
                    imgEditPanelthumbDownload.Width = Unit.Empty;
                    imgEditPanelthumbDownload.Height = Unit.Empty;
                    imgEditPanelthumbDownload.ImageUrl = imgEditPanelthumb.ImageUrl;
                    imgEditPanelthumbDownload.Visible = true;
                    // The view link is read back from the database rather than built from the
                    // local paths.
                    string ImageViewURL = DataAcess.SelectFileName(mediaId);
                    hlIEViewImage.NavigateUrl = ImageViewURL;
                    hlIEDownloadImage.NavigateUrl = downloadImageURL;
                    RefreshRotatorIntegrations();
                    gvGalleryImages.DataBind();
                }

            }
            catch (Exception ex)
            {

                // Any failure inside the try is written as raw text into the response; nothing is
                // logged.
                Response.Output.Write(ex.Message);

            }
        }

        /// <summary>
        /// Clears the editor fields, hides the edit panel, restores the image upload and listing
        /// panels and clears grid selections.
        /// </summary>
        protected void btnCancelEditPanel_Click(object sender, EventArgs e)
        {
            txtDescHmlEdit.Text = null;
            tbEditTitlePanel.Text = "";
            pnlImageEdit.Visible = false;
            pnlImageUploadContainer.Visible = true;
            pnlVideoUploadContainer.Visible = false;
            pnlAudioUploadContainer.Visible = false;
            pnlMediaListingWrapper.Visible = true;
            gvGalleryImages.SelectedIndex = -1;
            gvCategories.SelectedIndex = -1;
            dlLastModified.DataBind();
        }
        /// <summary>
        /// Returns to gallery management. In community mode the category and last-modified panels
        /// stay hidden.
        /// </summary>
        protected void Button1_Click1(object sender, EventArgs e)
        {   if(ModuleSettings.EnableCommunityMode == true){
                pnlCategoryManagment.Visible = false;
                pnlLastModGals.Visible = false;
            }else{
                pnlCategoryManagment.Visible = true;
                pnlLastModGals.Visible = true;
            }
            pnlGalleryManagment.Visible = true;
            pnlGalleryManagment.Enabled = true;

            pnlMediaManagerWrapper.Visible = false;

            pnlCategoryManagment.Enabled = true;

            pnlContentLocalization.Visible = false;
            // When the close came with source "mm", the flag is reset, selections are cleared and
            // gallery management is hidden again.
            if (hfCloseSource.Value == "mm")
            {
                hfCloseSource.Value = "";
                gvGalleries.SelectedIndex = -1;
                gvCategories.SelectedIndex = -1;
                pnlGalleryManagment.Visible = false;
            }
            gvGalleries.DataBind();
            dlLastModified.DataBind();
        }
    }
}
