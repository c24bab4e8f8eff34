/*
 * Moves the media files staged in the portal's temp folder for the current module and user into
 * the selected gallery folder, one database record per file. For each staged media file it copies
 * the file under a name not already in the folder, picks or saves a thumbnail and an optional
 * startup image, can build a title from the file name, inserts the record, then generates
 * thumbnails, updates the gallery's last-modified time and adds tags. The title, width and height
 * text boxes are written during the loop, so their values carry into later files until the method
 * clears them at the end.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using DotNetNuke.Entities;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;
using System.Web.Caching;
using System.Data;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Xml.XPath;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;

using DotNetNuke;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Localization;

namespace LanraVex.Modules.LanraVexGallery
{
	public partial class Upload : PortalModuleBase,IActionable
    {
        protected void MultiVideoUpload(object sender, System.EventArgs e)
        {
            String realFilepath;

            String strPath;
            String thumbtable;
            int fileadded = 0;
            String autoStartUp;
            // Parsing both hidden ids first makes a non-numeric category or gallery value throw
            // before any folder or file is touched.
            int.Parse(hfMainSelectedCategory.Value);
            int.Parse(hfMainSelectedGallery.Value);
            // Rejects the request before any file work when an uploaded thumbnail, or an uploaded
            // startup image (used only while the startup checkbox is unchecked), is not an image
            // file name.
            if ((this.rblMultiVideoThumbnailSelect.SelectedValue == "upload" && !IsImageFileName(this.fuMultiFlashThumbnail.FileName)) || (!this.cbMultiVideoStartUp.Checked && this.rblMultiVideoStartupImageSelect.SelectedValue == "upload" && !IsImageFileName(this.fuMultiStartupUpload.FileName)))
            {
                this.lblMultiVideoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("FileTypeIncorect", this.LocalResourceFile);
                this.lblMultiVideoUploadMessage.CssClass = "dnnFormMessage dnnFormValidationError";
                return;
            }
            // The gallery's files live under the portal home folder as
            // Gallery\<category>\<gallery>, and later copies need this folder to exist.
            if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "Gallery\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value))
            {

                Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + "Gallery\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value);
            }
            thumbtable = "";
            autoStartUp = "";

            DirectoryInfo dirInf = new DirectoryInfo(PortalSettings.HomeDirectoryMapPath.ToString() + "temp\\");
            // Only files staged as "<ModuleId>_<UserId>_..." are picked up; with ModuleId 5 and
            // UserId 12 the pattern is "5_12_*.*", so other modules' or users' uploads are left
            // alone.
            FileInfo[] FileList = dirInf.GetFiles(this.ModuleId.ToString() + "_" + this.UserId.ToString() + "_*.*");
            foreach (FileInfo uploadedFile in FileList)
            {
                string fileExt = Path.GetExtension(uploadedFile.Name);
                if (fileExt.ToLower() == ".flv" || fileExt.ToLower() == ".swf" || fileExt.ToLower() == ".mp4" || fileExt.ToLower() == ".mp3" || fileExt.ToLower() == ".m4v")
                {
                    string coreMediaType = "";
                    // Strips any "-<ModuleId><UserId>" run and any "-Video" from the staged name;
                    // with ModuleId 5 and UserId 12, "clip-512.mp4" becomes "clip.mp4".
                    string filmName = uploadedFile.Name.Replace("" + "-" + ModuleId.ToString() + UserId.ToString(), "").Replace("-Video", "");
                    string ext = fileExt;

                    string extMediaType = Path.GetExtension(uploadedFile.Name);
                    // Only .mp3 and .flv are tagged ".video"; the other accepted types are stored
                    // with an empty media type.
                    if (extMediaType.ToLower() == ".mp3" || fileExt.ToLower() == ".flv")
                    {
                        coreMediaType = ".video";
                    }
                    // Writing the default into the box means every later file in this batch also
                    // uses 320 until the box is cleared at the end.
                    if (tbMultiFlashWidth.Text == "")
                    {
                        tbMultiFlashWidth.Text = "320";
                    }
                    if (tbMultiFlashHeight.Text == "")
                    {
                        tbMultiFlashHeight.Text = "320";
                    }

                    strPath = ControlPath + "video/";

                    int fileAddNumber = 1;
                    string fileName = Path.GetFileNameWithoutExtension(filmName);

                    // Appends a counter before the extension until the name is free: if "clip.mp4"
                    // exists it tries "clip1.mp4", then "clip2.mp4", and so on.
                    while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "Gallery\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + filmName))
                        filmName = fileName + fileAddNumber++ + ext;

                    File.Copy(PortalSettings.HomeDirectoryMapPath.ToString() + "temp\\" + uploadedFile.Name, PortalSettings.HomeDirectoryMapPath.ToString() + "Gallery\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + filmName);
                    realFilepath = PortalSettings.HomeDirectory.ToString() + "Gallery" + "/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + filmName;

                    // If neither "sel" nor "upload" is chosen, strPath stays the control's
                    // "video/" folder, so the thumbnail file name taken later is empty.
                    if (this.rblMultiVideoThumbnailSelect.SelectedValue == "sel")
                    {
                        strPath = ControlPath + "video/" + this.ddlMultiVUThumbSelect.SelectedItem.Text;

                        int fileAddNumber3 = 1;
                        string standardThumbName = this.ddlMultiVUThumbSelect.SelectedItem.Text;
                        // fileName and fileExt are reused for the thumbnail here, which is why the
                        // media extension is kept separately in ext.
                        fileName = Path.GetFileNameWithoutExtension(standardThumbName);
                        fileExt = Path.GetExtension(standardThumbName);

                        while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "Gallery\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + standardThumbName))
                            standardThumbName = fileName + fileAddNumber3++ + fileExt;

                        File.Copy(Server.MapPath(strPath), PortalSettings.HomeDirectoryMapPath.ToString() + "Gallery\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + standardThumbName);
                        strPath = PortalSettings.HomeDirectory.ToString() + "Gallery" + "/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + standardThumbName;
                    }
                    else if (this.rblMultiVideoThumbnailSelect.SelectedValue == "upload")
                    {
                        // The same posted thumbnail is saved again for every video in the batch,
                        // each copy under its own numbered name.
                        string fileNameNew = StringHelpers.CleanFileName(this.fuMultiFlashThumbnail.FileName);

                        int fileAddNumber3 = 1;
                        fileName = Path.GetFileNameWithoutExtension(fileNameNew);
                        fileExt = Path.GetExtension(fileNameNew);

                        while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "Gallery\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + fileNameNew))
                            fileNameNew = fileName + fileAddNumber3++ + fileExt;

                        this.fuMultiFlashThumbnail.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "Gallery\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + fileNameNew);
                        strPath = PortalSettings.HomeDirectory.ToString() + "Gallery" + "/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + fileNameNew;
                    }


                    // autoStartUp is declared outside the loop, so when the checkbox is checked it
                    // keeps whatever an earlier iteration set, or stays empty.
                    if (!this.cbMultiVideoStartUp.Checked)
                    {
                        if (this.rblMultiVideoStartupImageSelect.SelectedValue == "sel")
                        {
                            // A stock startup image is referenced in the control's video folder
                            // without being copied into the gallery.
                            autoStartUp = ControlPath + "video/" + this.ddlMultiStartupStandard.SelectedItem.Text;
                        }
                        else if (this.rblMultiVideoStartupImageSelect.SelectedValue == "upload")
                        {
                            // Unlike the thumbnail, the startup image gets no counter, so a file
                            // with the same name in StartUpImages is overwritten.
                            string startUpFileName = Path.GetFileName(StringHelpers.CleanFileName(Path.GetFileName(this.fuMultiStartupUpload.FileName)));
                            // CreateDirectory does nothing when the folder already exists, so it
                            // is safe to call for every video.
                            Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + "Gallery\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + "StartUpImages");
                            this.fuMultiStartupUpload.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "Gallery\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + "StartUpImages" + "\\" + startUpFileName);
                            autoStartUp = PortalSettings.HomeDirectory.ToString() + "Gallery" + "/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + "StartUpImages" + "/" + startUpFileName;
                        }
                    }

                    // Example: "my_holiday-clip.mp4" with extension removal, both replacements and
                    // "title" becomes "My Holiday Clip"; without this option every file shares the
                    // title typed by the user.
                    if (this.cbMultiVideoUploadFilenameAsTitle.Checked)
                    {
                        this.tbMultiFlashTitle.Text = filmName;

                        if (this.cbMultiVideoUploadTitleRemoveExtenzion.Checked)
                        {
                            if (this.tbMultiFlashTitle.Text.Contains("."))
                            {
                                this.tbMultiFlashTitle.Text = this.tbMultiFlashTitle.Text.Substring(0, this.tbMultiFlashTitle.Text.LastIndexOf("."));
                            }
                        }

                        if (this.cbMultiVideoUploadTitleReplaceUnderscore.Checked)
                        {
                            this.tbMultiFlashTitle.Text = this.tbMultiFlashTitle.Text.Replace("_", " ");
                        }

                        if (this.cbMultiVideoUploadTitleReplaceMinus.Checked)
                        {
                            this.tbMultiFlashTitle.Text = this.tbMultiFlashTitle.Text.Replace("-", " ");
                        }

                        if (this.rblMulitVideoUploadTitleOptionsList.SelectedValue == "upp")
                        {
                            this.tbMultiFlashTitle.Text = this.tbMultiFlashTitle.Text.ToUpper();
                        }
                        else if (this.rblMulitVideoUploadTitleOptionsList.SelectedValue == "low")
                        {
                            this.tbMultiFlashTitle.Text = this.tbMultiFlashTitle.Text.ToLower();
                        }
                        else if (this.rblMulitVideoUploadTitleOptionsList.SelectedValue == "title")
                        {
                            // A fixed en-US culture keeps title casing the same whatever the
                            // server or request culture is.
                            TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                            this.tbMultiFlashTitle.Text = textInfo.ToTitleCase(this.tbMultiFlashTitle.Text);
                        }
                        else if (this.rblMulitVideoUploadTitleOptionsList.SelectedValue == "first")
                        {
                            // "first" changes only the first character and leaves the rest as it
                            // was.
                            this.tbMultiFlashTitle.Text = this.tbMultiFlashTitle.Text[0].ToString().ToUpper() + this.tbMultiFlashTitle.Text.Substring(1);
                        }

                    }
                    fileadded++;
                    // The file size stored with the record is read from the gallery copy by
                    // mapping its web path back to disk.
                    FileInfo coreFile1 = new FileInfo(this.Server.MapPath(realFilepath));


                    String realthumbPath = "";
                    String realcorefilepathpart = "";

                    // Keeps only the part after the last "/", so
                    // "/Portals/0/Gallery/3/7/thumb1.jpg" gives "thumb1.jpg".
                    String thumbFileName = strPath;
                    if (thumbFileName.Contains("/"))
                    {
                        thumbFileName = thumbFileName.Substring(thumbFileName.LastIndexOf("/") + 1);
                    }
                    // The stored size format is "width=W,height=H", and the enable-approve flag is
                    // passed as its string form.
                    int returnedGalleryCoreId = DataAcess.InsertVideoAudioMediaDataIntoGallery(PortalId, ModuleId, UserId,
                                int.Parse(this.hfMainSelectedGallery.Value), int.Parse(this.hfMainSelectedCategory.Value), this.tbMultiFlashTitle.Text, this.tbMultiFlashDescription.Text, realFilepath + "width=" + tbMultiFlashWidth.Text + ",height=" + tbMultiFlashHeight.Text, strPath, thumbtable, "width=" + tbMultiFlashWidth.Text + ",height=" + tbMultiFlashHeight.Text, thumbFileName, coreMediaType,
                                ext, this.EnableApprove.ToString(), autoStartUp, coreFile1.Length, tbMultiVideoUploadSubtitle.Text);

                    // Notifications go out only in community mode or for a user media manager, and
                    // then only when the setting for approve notifications is on.
                    if (ModuleSettings.EnableCommunityMode || userMediaManager)
                    {
                        if (gravityGallerySettings.SendApproveNotification)
                        {
                            LanraVex.Modules.LanraVexGallery.Notifications.edsNotifications.SendNewMediaNotification(PortalId, UserInfo, ModuleId, returnedGalleryCoreId, thumbFileName, strPath);
                        }
                    }

                    // strPath is replaced through the out parameter here, which is harmless
                    // because the next iteration resets it.
                    ImageCreation.GenerateAllThumbsForImage(PortalId, ControlPath, int.Parse(this.hfMainSelectedGallery.Value), returnedGalleryCoreId, strPath,
                             out realthumbPath, out strPath, out realcorefilepathpart);

                    DataAcess.UpdateGalleryLastModified(int.Parse(this.hfMainSelectedGallery.Value), System.DateTime.UtcNow);
                    AddTagsToMedia(returnedGalleryCoreId, this.tbxUploadMultiVideoTags);
                    this.lblUploadMediaStatus.Text = DotNetNuke.Services.Localization.Localization.GetString("UploadSuccessMessage", this.LocalResourceFile);
                    this.gvGalleryImages.DataBind();
                }

                // Every staged file for this module and user is deleted, including ones whose
                // extension was not a media type and so were skipped.
                File.Delete(PortalSettings.HomeDirectoryMapPath.ToString() + "temp\\" + uploadedFile.Name);

            }

            // The count covers only files whose extension matched a media type, not every staged
            // file.
            this.lblMultiVideoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("UploadedVideoCount", this.LocalResourceFile) + fileadded + ".";
            this.lblMultiVideoUploadMessage.CssClass = "dnnFormMessage dnnFormSuccess";

            this.tbMultiFlashDescription.Text = "";
            this.tbMultiFlashTitle.Text = "";
            // Clearing width and height lets the 320 default apply again on the next upload.
            this.tbMultiFlashWidth.Text = "";
            this.tbMultiFlashHeight.Text = "";
            this.tbxUploadMultiVideoTags.Text = string.Empty;
        }

    }
}
