/*
 * Handles the postback after videos have been uploaded to Wistia or Vimeo in the browser and turns
 * each one into a gallery entry. The upload results arrive as a JSON array in a hidden field. Both
 * handlers first make sure the folder for the selected category and gallery exists, then process
 * the results one at a time. For Wistia, each video gets a title built from its filename, a
 * thumbnail copied into that folder, an embed shortcode and a database row. The new row id then
 * drives later thumbnail generation, notifications and journal posts. The form controls are shared
 * state, and the title box is rewritten for every video.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using LanraVex.Modules.LanraVexGallery.Common;
using LanraVex.Modules.LanraVexGallery.Notifications;

using DotNetNuke.Services.Localization;

using System.IO;


using Newtonsoft.Json;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : DotNetNuke.Entities.Modules.PortalModuleBase
    {
        #region Wistia

        /// <summary>
        /// Click handler for the Wistia multi-upload; it only does work when the hidden field holds
        /// a non-empty JSON list of upload results.
        /// </summary>
        protected void WistiaMultiVideoUpload(object sender, EventArgs e)
        {
            //Make directory
            if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value))
            {
                // The gallery folder has to exist before any thumbnail is saved or copied into it
                // during processing.
                Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value);
            }

            if (!string.IsNullOrEmpty(hfWistiaUploadedVideos.Value))
            {
                List<WistiaUploadResult> uploadResult = JsonConvert.DeserializeObject<List<WistiaUploadResult>>(hfWistiaUploadedVideos.Value);

                foreach (WistiaUploadResult wistiaUploadResult in uploadResult)
                {
                    // Each result is processed in turn with the page's gravityGallerySettings
                    // field; a result that returns early does not stop the loop.
                    ProcessWistiaUpload(gravityGallerySettings, wistiaUploadResult);
                }

                // Rebinding once after the loop makes the grid show every newly inserted entry.
                gvGalleryImages.DataBind();
            }
        }

        /// <summary>
        /// Builds one gallery entry for a Wistia upload result: title, thumbnail file, embed code
        /// and database row, then follow-up work keyed on the returned picture id.
        /// </summary>
        private void ProcessWistiaUpload(GravityGallerySettings fileSettings, WistiaUploadResult upres)
        {
            // The title box is overwritten only when this is checked; otherwise every video in the
            // batch shares the typed title. Example: "my_holiday-clip.mp4" with extension removal
            // and both replacements becomes "my holiday clip", and FirstWordFirstUpper then gives
            // "My holiday clip".
            if (cbWistiaUploadFilenameAsTitle.Checked)
            {
                tbWistiaVideoTitle.Text = upres.filename;

                if (cbWistiaVideoUploadTitleRemoveExtenzion.Checked && tbWistiaVideoTitle.Text.Contains("."))
                {
                    // Cuts at the last dot only, so "a.b.mp4" becomes "a.b".
                    tbWistiaVideoTitle.Text = tbWistiaVideoTitle.Text.Substring(0, tbWistiaVideoTitle.Text.LastIndexOf("."));
                }


                if (cbWistiaVideoUploadTitleReplaceUnderscore.Checked)
                {
                    tbWistiaVideoTitle.Text = tbWistiaVideoTitle.Text.Replace("_", " ");
                }

                if (cbWistiaVideoUploadTitleReplaceMinus.Checked)
                {
                    tbWistiaVideoTitle.Text = tbWistiaVideoTitle.Text.Replace("-", " ");
                }

                if (rblWistiaVideoUploadTitleOptions.SelectedValue == "EveryWordFirstUpper")
                {
                    tbWistiaVideoTitle.Text = tbWistiaVideoTitle.Text.ToUpper();
                }
                else if (rblWistiaVideoUploadTitleOptions.SelectedValue == "EveryWordFirstLower")
                {
                    tbWistiaVideoTitle.Text = tbWistiaVideoTitle.Text.ToLower();
                }
                else if (rblWistiaVideoUploadTitleOptions.SelectedValue == "SentenceFirstUpper")
                {
                    System.Globalization.TextInfo myTI = new System.Globalization.CultureInfo("en-US", false).TextInfo;
                    tbWistiaVideoTitle.Text = myTI.ToTitleCase(tbWistiaVideoTitle.Text);
                }
                else if (rblWistiaVideoUploadTitleOptions.SelectedValue == "FirstWordFirstUpper")
                {
                    tbWistiaVideoTitle.Text = tbWistiaVideoTitle.Text[0].ToString().ToUpper() + tbWistiaVideoTitle.Text.Substring(1);
                }
            }

            // Example: an id of 42 gives "WistiaUploader_42", which is stored with the row.
            string uniqueId = "WistiaUploader_" + upres.id.ToString();

            //Save thumbnail
            string thumbPathOriginal = string.Empty;
            // thumbPathOriginal holds the bare file name inside the gallery folder;
            // thumbPathPortal holds the web path stored with the row and used for thumbs and
            // notifications.
            string thumbPathPortal = string.Empty;

            if (rblWistiaVideoThumbnail.SelectedValue == "UploadThumbnail")
            {
                // The upload is used only if a file was posted, its name passes IsImageFileName,
                // and its target path inside the gallery folder passes IsInsideGalleryRoot.
                if (fuWistiaUploadThumbnail.HasFile && IsImageFileName(fuWistiaUploadThumbnail.FileName) && IsInsideGalleryRoot(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + Path.GetFileName(fuWistiaUploadThumbnail.FileName)))
                {
                    thumbPathOriginal = Path.GetFileName(fuWistiaUploadThumbnail.FileName);

                    // The saved file takes whatever name FileManagment.GetAvailableFilename
                    // returns for this folder.
                    thumbPathOriginal = FileManagment.GetAvailableFilename(thumbPathOriginal, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/");
                    fuWistiaUploadThumbnail.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + thumbPathOriginal);


                    thumbPathPortal = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + thumbPathOriginal + "";
                }
                else
                {
                    lblWistiaUploadMessage.Text = Localization.GetString("NoFileSelected.Text", LocalResourceFile);
                    lblWistiaUploadMessage.CssClass = "NormalRed";
                    // Leaves without a database row for this video, and the caller moves on to the
                    // next result.
                    return;
                }
            }
            else if (rblWistiaVideoThumbnail.SelectedValue == "SelectAvailable")
            {
                // The chosen stock image lives under the control's WistiaUpload folder and is
                // copied into the gallery folder rather than referenced in place.
                thumbPathPortal = ControlPath + "WistiaUpload/" + ddlWistiaVideoThumbSelect.SelectedValue.ToString();

                thumbPathOriginal = ddlWistiaVideoThumbSelect.SelectedValue.ToString();
                thumbPathOriginal = FileManagment.GetAvailableFilename(thumbPathOriginal, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/");

                var thumbPath = Server.MapPath(thumbPathPortal);
                File.Copy(thumbPath, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + thumbPathOriginal);

                // Rewritten to the copy's web path so the row points at the gallery folder.
                thumbPathPortal = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + thumbPathOriginal;
            }
            else if (rblWistiaVideoThumbnail.SelectedValue == "DownloadThumbnail")
            {
                try
                {
                    WebClient client = new WebClient();

                    // The downloaded thumbnail is named after the video's hashed id plus ".jpg";
                    // thumbPathOriginal stays empty in this branch.
                    thumbPathPortal = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + Path.GetFileName(upres.hashed_id.ToString()) + ".jpg";
                    client.DownloadFile(upres.thumbnail.url, Server.MapPath( thumbPathPortal));
                    client.Dispose();
                }
                catch (Exception) 
                {
                    // If the download fails for any reason, this falls back to the stock image
                    // chosen in the dropdown.
                    thumbPathPortal = ControlPath + "WistiaUpload/" + ddlWistiaVideoThumbSelect.SelectedValue.ToString();

                    int i = 1;
                    thumbPathOriginal = ddlWistiaVideoThumbSelect.SelectedValue.ToString();
                    string name = Path.GetFileNameWithoutExtension(thumbPathOriginal);
                    string ext = Path.GetExtension(thumbPathOriginal);
                    // Example: if "thumb.jpg" exists, "thumb1.jpg" is tried next, then
                    // "thumb2.jpg". Each candidate is built from the original base name, so
                    // suffixes do not pile up.
                    while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + thumbPathOriginal))
                    {
                        thumbPathOriginal = name + i.ToString() + ext;
                        i++;
                    }

                    var thumbPath = Server.MapPath(thumbPathPortal);
                    File.Copy(thumbPath, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + thumbPathOriginal);
                    
                    thumbPathPortal = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + thumbPathOriginal;
                }
            }



            // Width and height text is placed into the shortcode as typed, and the same values are
            // reused for the poster and the right container.
            string embedCode = "[edss_wistia id=\"" + upres.hashed_id + "\" width=\"" + tbWistiaVideoWidth.Text + "\" height=\"" + tbWistiaVideoHeight.Text + "\" thumb=\"video:91026\" posterheight=\"" + tbWistiaVideoHeight.Text + "\" posterwidth=\"" + tbWistiaVideoWidth.Text + "\" right_container_width=\"" + tbWistiaVideoWidth.Text + "\"]";

            //Save in database
            int pictureId = DataAcess.InsertEmbed(PortalId, ModuleId, UserId, Int32.Parse(hfMainSelectedGallery.Value), Int32.Parse(hfMainSelectedCategory.Value), tbWistiaVideoTitle.Text, tbWistiaVideoDescription.Text, embedCode, thumbPathPortal, "video/mp4", "http://h264.fast.wistia.com/embed/medias/" + upres.hashed_id, thumbPathOriginal, uniqueId, EnableApprove.ToString(), tbWistiaVideoUploadSubstitle.Text);

            // Only the download mode queues a scheduler item that links the Wistia hashed id to
            // the new picture id. CheckAndAddScheduler is called before the item is saved.
            if (rblWistiaVideoThumbnail.SelectedValue == "DownloadThumbnail")
            {
                VideoServiceSchedulerItem vssi = new VideoServiceSchedulerItem();
                vssi.VideoID = upres.hashed_id.ToString();
                vssi.PictureID = pictureId;
                vssi.VideoService = VideoServices.Wistia;
                VideoServiceSchedulerController.CheckAndAddScheduler();
                VideoServiceSchedulerController.SaveVideoServiceSchedulerItem(vssi);
            }

            // update the View data: table gallery
            DataAcess.UpdateGalleryLastModified(Int32.Parse(hfMainSelectedGallery.Value), System.DateTime.UtcNow);

            //Generate small and large thumbs
            string smallSizeFileName = string.Empty;
            string largeSizeFileName = string.Empty;
            string originalSizeFileName = string.Empty;

            // Builds the sized images from the thumbnail's web path; the three out names are not
            // used afterwards in this method.
            ImageCreation.GenerateAllThumbsForImage(PortalId, ControlPath, Int32.Parse(hfMainSelectedGallery.Value), pictureId, thumbPathPortal, out smallSizeFileName, out largeSizeFileName, out originalSizeFileName);

            // The success message replaces any earlier message, so in a batch the last processed
            // video decides what is shown.
            lblWistiaUploadMessage.Text = Localization.GetString("VideoSaved.Text", LocalResourceFile);
            lblWistiaUploadMessage.CssClass = "NormalRed";
            // A new-media notification goes out only in community mode or for a user media
            // manager, and only if the settings ask for approval notifications.
            if (ModuleSettings.EnableCommunityMode || userMediaManager)
            {
                if (fileSettings.SendApproveNotification)
                {
                    edsNotifications.SendNewMediaNotification(PortalId, UserInfo, ModuleId, pictureId, "Video", thumbPathPortal);
                }
            }

            //Post Notice to Journal
            if (cbMvUPostToJournal.Checked)
            {
                // Embed mode is on whenever the settings carry a non-zero module id.
                bool enableEmbedMode = false;
                if (fileSettings.ModuleID != 0)
                {
                    enableEmbedMode = true;
                }

                string postImageUser = thumbPathPortal;
                bool postToProfile = true;



                // One journal post is made for each selected social group, and any successful
                // group post suppresses the profile post. The try wraps the whole loop, so an
                // exception skips the remaining groups.
                try
                {
                    foreach (ListItem li in lbGallerySocialSecurityGroups.Items)
                    {
                        if (li.Selected)
                        {
                            JournalControler.PostVideoInfoToJournal(PortalSettings, ModuleId, TabId, UserId, ModuleSettings.ModuleToOpenDetails, ModuleSettings.ModuleToOpenGroupDetails, postImageUser, Convert.ToInt32(li.Value), pictureId, Int32.Parse(hfMainSelectedGallery.Value), lblSelectedGalleryName.Text, enableEmbedMode);
                            postToProfile = false;
                        }
                    }
                }
                catch { }

                // Posts to the user's own journal with group id 0 when no group post got through;
                // its own try keeps a failure here from reaching the caller.
                try
                {
                    if (postToProfile)
                    {
                        JournalControler.PostVideoInfoToJournal(PortalSettings, ModuleId, TabId, UserId, ModuleSettings.ModuleToOpenDetails, ModuleSettings.ModuleToOpenGroupDetails, postImageUser, 0, pictureId, Int32.Parse(hfMainSelectedGallery.Value), lblSelectedGalleryName.Text, enableEmbedMode);
                    }
                }
                catch { }

            }
        }

        #endregion
        #region Vimeo
        /// <summary>
        /// Shows the panel for the selected thumbnail mode: "0" shows the upload panel, "1" shows
        /// the stock image panel, and "2" hides both.
        /// </summary>
        protected void rblVimeoVideoThumbnail_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblVimeoVideoThumbnail.SelectedValue == "2")
            {
                this.divVimeoStandardThumbnail.Style["display"] = "none";
                this.divVimeoUploadThumbnail.Style["display"] = "none";
            }
            else if (rblVimeoVideoThumbnail.SelectedValue == "0")
            {
                this.divVimeoStandardThumbnail.Style["display"] = "none";
                this.divVimeoUploadThumbnail.Style["display"] = "inline";
            }
            else if (rblVimeoVideoThumbnail.SelectedValue == "1")
            {
                this.divVimeoStandardThumbnail.Style["display"] = "inline";
                this.divVimeoUploadThumbnail.Style["display"] = "none";
            }
        }

        /// <summary>
        /// Click handler for the Vimeo multi-upload, with the same folder and JSON steps as the
        /// Wistia one.
        /// </summary>
        protected void VimeoMultiVideoUpload(object sender, EventArgs e)
        {

            //Make directory
            if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value))
            {
                Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value);
            }

            if (!string.IsNullOrEmpty(hfVimeoUploadedVideos.Value))
            {
                List<VimeoUploadResult> uploadResult = JsonConvert.DeserializeObject<List<VimeoUploadResult>>(hfVimeoUploadedVideos.Value);

                // Settings are loaded fresh for this module once per postback and shared by every
                // video in the batch.
                GravityGallerySettings fileSettings = new GravityGalleryController().LoadSettings(ModuleId);

                foreach (VimeoUploadResult vimeoUploadResult in uploadResult)
                {
                    // Each Vimeo result is handed to ProcessUploadedVideo with those settings.
                    ProcessUploadedVideo(fileSettings, vimeoUploadResult);
                }

                gvGalleryImages.DataBind();
            }
        }


        #endregion
    }
}
