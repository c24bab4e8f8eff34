/*
 * These handlers belong to the gallery's upload control. They save the audio editor form and keep
 * the single-image and zip upload forms in step with their options. btnAESaveSettings_Click can
 * replace the media thumbnail, either with a file uploaded from the user's computer or with a
 * standard image copied from the control's GalleryUploads folder into the gallery's folder. It
 * then regenerates viewer thumbnails from the rows DataAcess.GetThumbs returns, saves the audio
 * fields and tags, resets the panels and clears the gallery cache. The other handlers rebuild the
 * image or zip file dropdowns from the portal home directory or a chosen subfolder. They also
 * reapply the show/hide styles of the option divs from the checkbox state on each postback.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using System.IO;
using System.Data;
using System.Text;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Common;
using DotNetNuke.Framework;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;
using System.Web.Configuration;
using ICSharpCode.SharpZipLib.Zip;
using System.Drawing.Imaging;
using System.Web.Services;
using Newtonsoft.Json;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {

        protected void btnAESaveSettings_Click(object sender, EventArgs e)
        {
            // An empty or non-numeric hidden field value makes Convert.ToInt32 throw a
            // FormatException, so the editor must have set the media id first.
            int intMediaId = Convert.ToInt32(hfEditorMediaID.Value);
            string strFullPath = "";
            string strThumbName = "";

            // Starts true, so the ServerAdded branch goes on to thumbnail regeneration. Only the
            // MyComputer branch can turn it false, when no usable file was posted.
            bool isUpdated = true;
            string strVirtualPath = "";
            if (cbAEAddNewThumbnail.Checked)
            {
                if (rblAESelectNewThumbnail.SelectedValue == "MyComputer")
                {
                    // Needs both a posted file and a file name that IsImageFileName accepts;
                    // otherwise no file is saved and thumbnails are left as they are.
                    isUpdated = fuAEReplaceThumbnail.HasFile && IsImageFileName(fuAEReplaceThumbnail.FileName);
                    if (isUpdated)
                    {
                        // The target is <home>\LanraVexGallery\<category id>\<gallery id>\.
                        // Path.GetFileName keeps only the name part of the client-supplied file
                        // name, and SaveAs overwrites a file of the same name in that folder.
                        fuAEReplaceThumbnail.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery\\" + int.Parse(hfMainSelectedCategory.Value) + "\\" + int.Parse(hfMainSelectedGallery.Value) + "\\" + Path.GetFileName(fuAEReplaceThumbnail.FileName));
                        // Holds the same location as a virtual path, so later Server.MapPath calls
                        // reach the saved file and UpdateThumb can store it.
                        strVirtualPath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + int.Parse(hfMainSelectedCategory.Value) + "/" + int.Parse(hfMainSelectedGallery.Value) + "/" + Path.GetFileName(fuAEReplaceThumbnail.FileName);
                    }
                }
                if (rblAESelectNewThumbnail.SelectedValue == "ServerAdded")
                {
                    strVirtualPath = ControlPath + "GalleryUploads/" + ddlAESelectStandardThumb.SelectedValue.ToString();
                    int index = 1;
                    strFullPath = ddlAESelectStandardThumb.SelectedValue.ToString();
                    string fileName = Path.GetFileNameWithoutExtension(strFullPath);
                    string fileExt = Path.GetExtension(strFullPath);
                    // Picks a free name in the gallery folder by numbering the base name. For
                    // example, with star.png and star1.png taken, the tries are star.png, then
                    // star1.png, then star2.png, and star2.png is used.
                    while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery\\" + int.Parse(hfMainSelectedCategory.Value) + "\\" + int.Parse(hfMainSelectedGallery.Value) + "\\" + strFullPath))
                    {
                        strFullPath = fileName + index.ToString() + fileExt;
                        index++;
                    }
                    string srcFilePath = Server.MapPath(strVirtualPath);
                    // File.Copy is called without overwrite, which relies on the loop above having
                    // found a name that did not exist at check time.
                    File.Copy(srcFilePath, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery\\" + int.Parse(hfMainSelectedCategory.Value) + "\\" + int.Parse(hfMainSelectedGallery.Value) + "\\" + strFullPath);
                    // From here on, strVirtualPath is the copy inside the gallery folder, not the
                    // shared source image.
                    strVirtualPath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + int.Parse(hfMainSelectedCategory.Value) + "/" + int.Parse(hfMainSelectedGallery.Value) + "/" + strFullPath;
                }

                if (isUpdated)
                {
                    // Clears this media's previously generated thumbnail records before new ones
                    // are made.
                    DataAcess.DeleteGravityThumbCreated(intMediaId);
                    //Generate thumbs for the difference viewers
                    int intWidth = 150;
                    int intHeight = 150;
                    // The rows are read by column position. Column 0 is a media id, column 2 a
                    // type string, columns 3/4 and 5/6 width/height pairs, column 7 a thumb kind,
                    // columns 8 and 9 booleans and column 13 an effect name. Each row also has a
                    // GalleryId column.
                    DataSet ds = DataAcess.GetThumbs(int.Parse(hfMainSelectedGallery.Value));
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        int intThisMediaId = int.Parse(row.ItemArray[0].ToString());
                        intWidth = int.Parse(row.ItemArray[3].ToString());
                        intHeight = int.Parse(row.ItemArray[4].ToString());
                        // Every row first gets a base viewer thumb built from the new source
                        // image, using that row's own media id and size. Later calls in the loop
                        // may replace strThumbName.
                        strThumbName = ImageCreation.GenerateViewerThumb(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(strVirtualPath), int.Parse(row.ItemArray[0].ToString()), row.ItemArray[2].ToString(), intWidth, intHeight, "", Convert.ToInt32(row["GalleryId"]), false, 95);
                        // The (bool) cast needs a real boolean in column 8; a DBNull value throws
                        // InvalidCastException.
                        if ((bool)row.ItemArray[8])
                        {
                            // For example, a row with column 8 true and column 9 false leaves
                            // strThumbName set to this cropped result.
                            strThumbName = ImageCreation.CropVerticalImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(strVirtualPath), intThisMediaId, row.ItemArray[2].ToString(), intWidth, intHeight, "", Convert.ToInt32(row["GalleryId"]), false, 95);
                        }
                        if ((bool)row.ItemArray[9])
                        {
                            strThumbName = ImageCreation.SmartResizeAndCrop(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(strVirtualPath), intThisMediaId, row.ItemArray[2].ToString(), intWidth, intHeight, "", Convert.ToInt32(row["GalleryId"]), false, 95);
                        }
                        if (row.ItemArray[7].ToString() == "SquareThumb")
                        {
                            // The square thumb uses the second size pair (columns 5 and 6), and
                            // its return value is not kept.
                            ImageCreation.SmartResizeAndCrop(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(strVirtualPath), intThisMediaId, row.ItemArray[2].ToString(), int.Parse(row.ItemArray[5].ToString()), int.Parse(row.ItemArray[6].ToString()), "SquareThumb", Convert.ToInt32(row["GalleryId"]), false, 95);
                        }

                        if ((bool)row.ItemArray[9])
                        {
                            
                            // A gray-scale crop is made only when column 13 reads exactly
                            // "GrayScale"; any other value gets the colour crop.
                            if (row.ItemArray[13].ToString() != "" && row.ItemArray[13].ToString() == "GrayScale")
                            {
                                strThumbName = ImageCreation.SmartResizeAndCropGrayScale(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(strVirtualPath), intThisMediaId, row.ItemArray[2].ToString(), intWidth, intHeight, "");
                            }
                            else
                            {
                                strThumbName = ImageCreation.SmartResizeAndCrop(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(strVirtualPath), intThisMediaId, row.ItemArray[2].ToString(), intWidth, intHeight, "", Convert.ToInt32(row["GalleryId"]), false, 95);
                            }                            
                        }
                        //check for youtube video or for vertical so 16by9 vid
                        if (row.ItemArray[2].ToString() == "EmbedLinked" && row.ItemArray[9].ToString() == "True" && row.ItemArray[8].ToString() == "True")
                        {
                            ImageCreation.GenerateViewerThumbSSTN(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(strVirtualPath), int.Parse(row.ItemArray[0].ToString()), row.ItemArray[2].ToString(), int.Parse(row.ItemArray[5].ToString()), int.Parse(row.ItemArray[6].ToString()), false, Convert.ToInt32(row["GalleryId"]), false, 95);
                        }
                        // With column 8 false, the SSTN thumb is made only when CheckForVertical
                        // returns the string "True" for the source image.
                        if (row.ItemArray[2].ToString() == "EmbedLinked" && row.ItemArray[8].ToString() == "False" && ImageCreation.CheckForVertical(Server.MapPath(strVirtualPath)) == "True")
                        {

                            ImageCreation.GenerateViewerThumbSSTN(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(strVirtualPath), int.Parse(row.ItemArray[0].ToString()), row.ItemArray[2].ToString(), int.Parse(row.ItemArray[5].ToString()), int.Parse(row.ItemArray[6].ToString()), false, Convert.ToInt32(row["GalleryId"]), false, 95);
                        }
                    }

                    // Stores the new source path and the strThumbName left by the last call of the
                    // last row. If GetThumbs returns no rows, strThumbName is still "".
                    DataAcess.UpdateThumb(intMediaId, strVirtualPath, strThumbName);
                }
            }


            // Runs whether or not the thumbnail changed. The description is HTML-decoded before it
            // is stored.
            DataAcess.UpdateAudio(int.Parse(hfEditorMediaID.Value), tbAEName.Text, tbAudioEditSubtitle.Text, Server.HtmlDecode(txtAEDescription.Text));
            ReplaceMediaTags(int.Parse(hfEditorMediaID.Value), tbxAudioTagsEdit);
            DataAcess.UpdateGalleryLastModified(int.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);
            RefreshRotatorIntegrations();
            // Refreshed with the current UTC tick count before the grid is rebound.
            hfTimeTicks.Value = DateTime.UtcNow.Ticks.ToString();
            gvGalleryImages.DataBind();
            // Clears the editor fields and sets the panels so the media manager, image upload and
            // listing show again with no grid row selected.
            tbAEName.Text = "";
            txtAEDescription.Text = "";
            tbxAudioTagsEdit.Text = string.Empty;
            pnlAudioEdit.Visible = false;
            gvGalleryImages.SelectedIndex = -1;
            pnlVideoUploadContainer.Visible = false;
            pnlAudioUploadContainer.Visible = false;
            pnlMediaManagerWrapper.Visible = true;
            pnlImageUploadContainer.Visible = true;
            pnlMediaListingWrapper.Visible = true;
            lblMedidaManagerMessage.Text = Localization.GetString("ThumbUpdated.Text", LocalResourceFile);
            lblMedidaManagerMessage.CssClass = "normalgreen";
            // The cache is cleared after all database and file writes above.
            CacheController.ClearGalleryCache();
        }       

        /// <summary>
        /// Rebinds the recently modified gallery list after the count selection changes.
        /// </summary>
        protected void ddlNumLastGals_SelectedIndexChanged(object sender, EventArgs e)
        {
            dlLastModified.DataBind();
        }

        /// <summary>
        /// Value "0" hides both divs, "3" shows the file upload and "2" shows the thumbnail picker.
        /// Any other value leaves both styles unchanged.
        /// </summary>
        protected void rblEVThumbCreate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblEmbedVideoThumbnail.SelectedValue == "0")
            {
                divEVESelectThumb.Style["display"] = "none";
                divEVEFileUpload.Style["display"] = "none";
            }
            else if (rblEmbedVideoThumbnail.SelectedValue == "3")
            {
                divEVESelectThumb.Style["display"] = "none";
                divEVEFileUpload.Style["display"] = "block";
            }
            else if (rblEmbedVideoThumbnail.SelectedValue == "2")
            {
                divEVESelectThumb.Style["display"] = "block";
                divEVEFileUpload.Style["display"] = "none";
            }
        }

        /// <summary>
        /// The display styles are recomputed from the checkboxes on each postback, because they are
        /// not kept by the handler otherwise.
        /// </summary>
        protected void rblSIUSelction_SelectedIndexChanged(object sender, EventArgs e)
        {

            // If both checkboxes are checked, the title box, the filename checkbox div and the
            // metadata div all end up hidden, and the filename-title div is shown.
            if (cbSingleImageUploadTitleUseMetadata.Checked)
            {
                SIUTitleTextBox.Style["display"] = "none";
                DivSIUseExifMetadata.Style["display"] = "block";
                DivUseFilenameCB.Style["display"] = "none";
            }
            else
            {
                DivSIUseExifMetadata.Style["display"] = "none";
                DivUseFilenameCB.Style["display"] = "block";
            }

            if (cbSingleImageUploadFilenameAsTitle.Checked)
            {
                SIUTitleTextBox.Style["display"] = "none";
                SIUTitleFeomFilename.Style["display"] = "block";
                DivUseExifMetada.Style["display"] = "none";
            }
            else
            {
                SIUTitleFeomFilename.Style["display"] = "none";
                DivUseExifMetada.Style["display"] = "block";
            }

            // The manual title box comes back only when neither the metadata nor the filename
            // option is checked.
            if (!cbSingleImageUploadTitleUseMetadata.Checked && !cbSingleImageUploadFilenameAsTitle.Checked)
            {
                SIUTitleTextBox.Style["display"] = "block";
            }


            if (cbImageUploadResize.Checked)
            {
                divSIUResize.Style["display"] = "block";
            }
            else
            {
                divSIUResize.Style["display"] = "none";
            }



            // SOURCE_UPLOAD shows the upload panel. SOURCE_FOLDER shows the server picker and
            // refills its folder and file lists.
            if (rblSingleImageUploadSelectSource.SelectedValue == "SOURCE_UPLOAD")
            {
                pnlSIUCOmp.Visible = true;
                pnlSIUAddfromServer.Visible = false;
                lblSingleImageUploadMessage.Text = "";
            }
            if (rblSingleImageUploadSelectSource.SelectedValue == "SOURCE_FOLDER")
            {
                pnlSIUCOmp.Visible = false;
                pnlSIUAddfromServer.Visible = true;
                lblSingleImageUploadMessage.Text = "";
                ddlSIUSelectfolder.Items.Clear();
                ddlSIUSelectfolder.DataSource = initDdlHomePortalFolders(cbSIUShowMinGalFOlder.Checked);
                ddlSIUSelectfolder.DataBind();
                // The first item has an empty value; the folder handler reads that as the portal
                // home directory itself.
                ddlSIUSelectfolder.Items.Insert(0, new ListItem("Portal Directory", ""));
                DirectoryInfo objDir = new DirectoryInfo(PortalSettings.HomeDirectoryMapPath);
                if (objDir.Exists)
                {
                    // Only the top level of the home directory is listed; subfolders are not
                    // searched.
                    FileInfo[] files = objDir.GetFiles("*.*");
                    ddlSIUSelectFile.Items.Clear();
                    foreach (FileInfo file in files)
                    {
                        // The extension check is case-insensitive through ToLower and accepts only
                        // these five extensions.
                        if (file.Extension.ToLower() == ".jpg" || file.Extension.ToLower() == ".jpeg" || file.Extension.ToLower() == ".gif" || file.Extension.ToLower() == ".png" || file.Extension.ToLower() == ".tiff")
                        {
                            ddlSIUSelectFile.Items.Add(new ListItem(file.Name, file.Name));
                        }
                    }
                }
            }
        }

        protected void ddlSIUSelectfolder_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbImageUploadResize.Checked)
            {
                divSIUResize.Style["display"] = "block";
            }
            else
            {
                divSIUResize.Style["display"] = "none";
            }

                // The selected value is appended to the home directory path. The check below turns
                // an empty value into the root itself.
                string strCurrentFolderPath = PortalSettings.HomeDirectoryMapPath.ToString() + ddlSIUSelectfolder.SelectedValue;
            if (ddlSIUSelectfolder.SelectedValue == "")
            {
                strCurrentFolderPath = PortalSettings.HomeDirectoryMapPath.ToString();
            }

            DirectoryInfo objDir = new DirectoryInfo(strCurrentFolderPath);
            // The folder must exist, or GetFiles throws DirectoryNotFoundException.
            FileInfo[] files = objDir.GetFiles("*.*");
            ddlSIUSelectFile.Items.Clear();
            foreach (FileInfo file in files)
            {
                if (file.Extension.ToLower() == ".jpg" || file.Extension.ToLower() == ".jpeg" || file.Extension.ToLower() == ".gif" || file.Extension.ToLower() == ".png" || file.Extension.ToLower() == ".tiff")
                {
                    ddlSIUSelectFile.Items.Add(new ListItem(file.Name, file.Name));
                }
            }
        }

        /// <summary>
        /// Does for the zip upload form what the single-image source handler does, including the
        /// resize and filename-title div styles.
        /// </summary>
        protected void rblTUSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbZipUploadImageResize.Checked)
            {
                divZUImageResize.Style["display"] = "block";
            }
            else
            {
                divZUImageResize.Style["display"] = "none";
            }

            if (cbZipUpladUseFilenameTitle.Checked)
            {
                divZUUseFilename.Style["display"] = "block";
            }
            else
            {
                divZUUseFilename.Style["display"] = "none";
            }



            // MyComputer shows the zip upload panel. FromServer shows the server picker and lists
            // .zip files from the home directory root.
            if (rblZipUploadSource.SelectedValue == "MyComputer")
            {
                pnlZUpload.Visible = true;
                pnlZUAddFromServer.Visible = false;
                lblZipUploadMessage.Text = "";
            }
            if (rblZipUploadSource.SelectedValue == "FromServer")
            {
                pnlZUpload.Visible = false;
                pnlZUAddFromServer.Visible = true;
                lblZipUploadMessage.Text = "";
                ddlZUFolders.Items.Clear();
                ddlZUFolders.DataSource = initDdlHomePortalFolders(cbZUShowMainGalFolder.Checked);
                ddlZUFolders.DataBind();
                ddlZUFolders.Items.Insert(0, new ListItem("Portal Directory", ""));
                DirectoryInfo objDir = new DirectoryInfo(PortalSettings.HomeDirectoryMapPath);
                FileInfo[] files = objDir.GetFiles("*.*");
                ddlZUFiles.Items.Clear();
                foreach (FileInfo file in files)
                {
                    // Only files whose extension is .zip, in any letter case, are offered.
                    if (file.Extension.ToLower() == ".zip")
                    {
                        ddlZUFiles.Items.Add(new ListItem(file.Name, file.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Does for zip files what ddlSIUSelectfolder_SelectedIndexChanged does for images. An
        /// empty value means the home directory root.
        /// </summary>
        protected void ddlZUFolders_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbZipUploadImageResize.Checked)
            {
                divZUImageResize.Style["display"] = "block";
            }
            else
            {
                divZUImageResize.Style["display"] = "none";
            }

            if (cbZipUpladUseFilenameTitle.Checked)
            {
                divZUUseFilename.Style["display"] = "block";
            }
            else
            {
                divZUUseFilename.Style["display"] = "none";
            }

            string strCurrentFolderPath = PortalSettings.HomeDirectoryMapPath.ToString() + ddlZUFolders.SelectedValue;
            if (ddlZUFolders.SelectedValue == "")
            {
                strCurrentFolderPath = PortalSettings.HomeDirectoryMapPath.ToString();
            }
            // The selected folder must exist, or GetFiles throws.
            DirectoryInfo objDir = new DirectoryInfo(strCurrentFolderPath);
            FileInfo[] files = objDir.GetFiles("*.*");
            ddlZUFiles.Items.Clear();
            foreach (FileInfo file in files)
            {
                if (file.Extension.ToLower() == ".zip")
                {
                    ddlZUFiles.Items.Add(new ListItem(file.Name, file.Name));
                }
            }
        }
    }
}
