/*
 * Uploads a posted video file to Vimeo and turns the returned video URI into a gallery embed item
 * with a derived title, a player embed URL and a thumbnail, then optionally sends an approval
 * notification and posts to the journal. The hidden fields hfMainSelectedCategory and
 * hfMainSelectedGallery hold the current category and gallery across postbacks;
 * dlLastModified_ItemCommand sets them and ProcessUploadedVideo reads them for folder paths and
 * database calls. ProcessUploadedVideo runs only after Vimeo accepts the file, and InsertEmbed
 * must run before the scheduler, thumbnail, notification and journal steps because they all need
 * its pictureId. gvCategories_PreRender adjusts the category grid's reorder buttons and footer
 * just before rendering.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing.Drawing2D;
using System.IO;
using LanraVex.Modules.LanraVexGallery.Common;

using DotNetNuke;
using DotNetNuke.Entities.Users;

using LanraVex.Modules.LanraVexGallery.ApiIntegration;
using LanraVex.Modules.LanraVexGallery.Notifications;

using Newtonsoft.Json;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : DotNetNuke.Entities.Modules.PortalModuleBase, DotNetNuke.Entities.Modules.IActionable
    {
        /// <summary>
        /// Only the no-file case writes a message; if the token is empty or UploadFile returns
        /// false, the handler returns without touching the label or the grid.
        /// </summary>
        protected void btnVimeoSingleUpload_Click(object sender, EventArgs e)
        {
            if (fuVimeoVideoFileInput.HasFile)
            {
                if (!string.IsNullOrEmpty(portalSettings.VimeoAPIToken))
                {
                    var vimeoVideoURI = string.Empty;
                    // The stream and its length go to Vimeo directly, without saving the file
                    // locally; on success vimeoVideoURI is filled through the ref argument and
                    // later split to get the video id.
                    if (VimeoAPI.UploadFile(portalSettings.VimeoAPIToken, fuVimeoVideoFileInput.PostedFile.InputStream, fuVimeoVideoFileInput.PostedFile.InputStream.Length, ref vimeoVideoURI))
                    {
                        JsonSerializerSettings setiings = new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore,
                            Formatting = Newtonsoft.Json.Formatting.None
                        };

                        // Per-module settings, read later for SendApproveNotification and for
                        // ModuleID, which decides journal wall posting.
                        GravityGallerySettings ggSettings = new GravityGalleryController().LoadSettings(ModuleId);

                        var uploadResult = new VimeoUploadResult();
                        uploadResult.url = vimeoVideoURI;
                        uploadResult.filename = fuVimeoVideoFileInput.FileName;

                        ProcessUploadedVideo(ggSettings, uploadResult);
                        // Rebinding makes the new embed item show in the grid on this same
                        // postback.
                        gvGalleryImages.DataBind();
                    }
                }
            }
            else
            {
                lblVimeoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("VimeoUploadEmptyResult.Text", base.LocalResourceFile);
                lblVimeoUploadMessage.CssClass = "NormalRed";
            }
        }

        /// <summary>
        /// Works in stages: title, embed URL, thumbnail file, database insert, then follow-up steps
        /// keyed by the new pictureId. An early return in the thumbnail stage leaves the video on
        /// Vimeo with no gallery item.
        /// </summary>
        private void ProcessUploadedVideo(GravityGallerySettings ggSettings, VimeoUploadResult uploadResult)
        {
            #region filename processing
            // The rules apply in order, each to the previous result. With underscore and minus
            // replacement and option "2", "my_holiday-clip" becomes "my holiday clip", then "My
            // Holiday Clip". When unchecked, the title typed by the user is kept.
            if (cbVimeoUploadFilenameAsTitle.Checked == true)//"Use Filename as title" is checked
            {                
                tbVimeoVideoTitle.Text = uploadResult.filename;

                if (cbVimeoVideoUploadTitleRemoveExtenzion.Checked == true && tbVimeoVideoTitle.Text.Contains("."))
                {
                    tbVimeoVideoTitle.Text = tbVimeoVideoTitle.Text.Substring(0, tbVimeoVideoTitle.Text.LastIndexOf(Convert.ToChar(0x2e)));
                }
                if (cbVimeoVideoUploadTitleReplaceUnderscore.Checked == true)
                {
                    tbVimeoVideoTitle.Text = tbVimeoVideoTitle.Text.Replace("_", " ");
                }
                if (cbVimeoVideoUploadTitleReplaceMinus.Checked == true)
                {
                    tbVimeoVideoTitle.Text = tbVimeoVideoTitle.Text.Replace("-", " ");
                }
                if (rblVimeoVideoUploadTitleOptions.SelectedValue == "0")
                {
                    tbVimeoVideoTitle.Text = tbVimeoVideoTitle.Text.ToUpper();
                }
                else if (rblVimeoVideoUploadTitleOptions.SelectedValue == "1")
                {
                    tbVimeoVideoTitle.Text = tbVimeoVideoTitle.Text.ToLower();
                }
                else if (rblVimeoVideoUploadTitleOptions.SelectedValue == "2")
                {
                    System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("en", false);
                    System.Globalization.TextInfo textInfo = cultureInfo.TextInfo;
                    // A fixed "en" culture with user overrides off keeps casing independent of the
                    // server's culture; ToTitleCase leaves words already in all capitals
                    // unchanged.
                    tbVimeoVideoTitle.Text = textInfo.ToTitleCase(tbVimeoVideoTitle.Text);
                }
                else if (rblVimeoVideoUploadTitleOptions.SelectedValue == "3")
                {
                    // Option "3" upper-cases only the first character and keeps the rest as it is,
                    // so "my Clip" becomes "My Clip".
                    tbVimeoVideoTitle.Text = tbVimeoVideoTitle.Text[0].ToString().ToUpper() + tbVimeoVideoTitle.Text.Substring(1);
                }
            }
            #endregion

            // The id is whatever follows the last slash, e.g. "/videos/123456" gives "123456"; a
            // URI without a slash gives the whole string, since LastIndexOf returns -1 and -1 + 1
            // = 0.
            string videoId = uploadResult.url.Substring(uploadResult.url.LastIndexOf("/") + 1);

            //embed video url processing
            var tempEmbedurl = string.Empty;
            var thumbFileName = string.Empty;
            var embed_type = string.Empty;
            // The full iframe markup, with width and height from the text boxes, is also stored as
            // the item's file path (filePath below).
            string urlSource = "<iframe width=\"" + tbVimeoVideoWidth.Text + @""" height=""" + tbVimeoVideoHeight.Text + "\" src=\"https://player.vimeo.com/video/" + videoId + @""" frameborder=""0"" webkitallowfullscreen mozallowfullscreen allowfullscreen></iframe>";
            var iframeSrc = urlSource.Substring(urlSource.IndexOf("src=\"") + 5);
            iframeSrc = iframeSrc.Substring(0, iframeSrc.IndexOf("\""));
            tbEmbedVideoURL.Text = iframeSrc;
            tempEmbedurl = tbEmbedVideoURL.Text.Insert(tbEmbedVideoURL.Text.Length, "?wmode=transparent");
            tbEmbedVideoURL.Text = tempEmbedurl;
            //end processing embed video url

            //gallery source for embed

            embed_type = "Vimeo";

            //end gallery source

            //thumbnail stuffs
            var thumbAPath = string.Empty;
            var thumbRPath = string.Empty;
            // Parsing and reformatting the hidden fields makes a non-numeric value throw here,
            // before any thumbnail is written; the two numbers name the gallery's folder under
            // LanraVexGallery/.
            var categoryFolder = Convert.ToInt32(hfMainSelectedCategory.Value).ToString();
            var galleryFolder = Convert.ToInt32(hfMainSelectedGallery.Value).ToString();

            var filePath = urlSource;
            // Thumbnail modes: "0" uses an uploaded image, "1" copies a bundled default image, "2"
            // lets VimeoAPI fetch one. Any other value leaves thumbAPath and thumbFileName empty
            // for the insert.
            if (rblVimeoVideoThumbnail.SelectedValue == "0")
            {
                if (fuVimeoUploadThumbnail.HasFile && IsImageFileName(fuVimeoUploadThumbnail.FileName))
                {
                    thumbFileName = Path.GetFileName(fuVimeoUploadThumbnail.FileName);
                    // GetAvailableFilename picks a name not yet used in the gallery folder, and
                    // GetFileName drops any directory part it returns. SaveAs needs the physical
                    // path (HomeDirectoryMapPath), while thumbAPath stores the site path
                    // (HomeDirectory).
                    thumbFileName = FileManagment.GetAvailableFilename(thumbFileName, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + categoryFolder + @"/" + galleryFolder + @"/");
                    thumbFileName = Path.GetFileName(thumbFileName);
                    fuVimeoUploadThumbnail.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + categoryFolder + @"/" + galleryFolder + @"/" + thumbFileName);
                    thumbAPath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + categoryFolder + @"/" + galleryFolder + "/" + thumbFileName;
                }
                else
                {
                    // Missing or non-image thumbnail uploads stop processing here, after the Vimeo
                    // upload but before any database insert.
                    lblVimeoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("NoThumbnailSelected.Text", base.LocalResourceFile);
                    lblVimeoUploadMessage.CssClass = "NormalRed";
                    return;
                }
            }
            else if (rblVimeoVideoThumbnail.SelectedValue == "1")
            {
                var defaultThumbName = Path.GetFileName(ddlVimeoVideoThumbSelect.SelectedValue.ToString());
                // thumbAPath briefly holds the virtual path of the default image so Server.MapPath
                // can resolve it; it is replaced after the copy with the copy's site path.
                thumbAPath = this.ControlPath + @"VideoDefaults/" + defaultThumbName;
                thumbFileName = defaultThumbName;
                thumbFileName = FileManagment.GetAvailableFilename(thumbFileName, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + categoryFolder + @"/" + galleryFolder + @"/");
                thumbFileName = Path.GetFileName(thumbFileName);
                var tpath = Server.MapPath(thumbAPath);
                
                // The copy target name was made free just above, so the copy does not hit an
                // existing file of the same name.
                File.Copy(tpath, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + categoryFolder + @"/" + galleryFolder + @"/" + thumbFileName);
                thumbAPath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + categoryFolder + @"/" + galleryFolder + "/" + thumbFileName;
            }
            else if (rblVimeoVideoThumbnail.SelectedValue == "2") //generated
            {
                thumbAPath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + categoryFolder + @"/" + galleryFolder + "/";
                // The gallery folder's site path goes in, thumbFileName comes back through the ref
                // argument, and the returned value becomes the stored thumbnail path.
                thumbAPath = VimeoAPI.DownloadVideoThumbnail(thumbAPath, ref thumbFileName, videoId, false, PortalSettings.PortalAlias.HTTPAlias);
            }

            //end thumbnail stuffs

            //insert item and save pictureId
            var pictureId = DataAcess.InsertEmbed(PortalId, ModuleId, UserId, Convert.ToInt32(hfMainSelectedGallery.Value), Convert.ToInt32(hfMainSelectedCategory.Value), tbVimeoVideoTitle.Text, tbVimeoVideoDescription.Text, filePath, thumbAPath, "Vimeo", tbEmbedVideoURL.Text, thumbFileName, embed_type, this.EnableApprove.ToString(), tbVimeoVideoUploadSubstitle.Text);

            // For generated thumbnails, a scheduler item ties the Vimeo id to the new picture;
            // CheckAndAddScheduler runs before the item is saved.
            if (rblVimeoVideoThumbnail.SelectedValue == "2")
            {
                var videoSchedluerItem = new VideoServiceSchedulerItem();
                videoSchedluerItem.VideoID = videoId;
                videoSchedluerItem.PictureID = pictureId;
                videoSchedluerItem.VideoService = VideoServices.Vimeo;
                VideoServiceSchedulerController.CheckAndAddScheduler();
                VideoServiceSchedulerController.SaveVideoServiceSchedulerItem(videoSchedluerItem);
            }

            // The gallery's last-modified time is stored in UTC.
            DataAcess.UpdateGalleryLastModified(Convert.ToInt32(hfMainSelectedGallery.Value), DateTime.UtcNow);
            RefreshRotatorIntegrations();

            var firstThumbResult = string.Empty;
            var secondThumbResult = string.Empty;
            var thirdThumbResult = string.Empty;
            // Thumbnails for the new picture are built from thumbAPath, so the thumbnail chosen
            // above feeds this step.
            ImageCreation.GenerateAllThumbsForImage(PortalId, this.ControlPath, Convert.ToInt32(hfMainSelectedGallery.Value), pictureId, thumbAPath, out firstThumbResult, out secondThumbResult, out thirdThumbResult);

            lblVimeoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("UploadResult.Text", base.LocalResourceFile);
            lblVimeoUploadMessage.CssClass = "NormalBold";

            // A notification goes out only when the item may need approval (community mode or user
            // media manager) and the module setting asks for it.
            if (ModuleSettings.EnableCommunityMode == true || userMediaManager == true)//if request pending approve is true
            {
                if (ggSettings.SendApproveNotification == true)
                {
                    
                    var _notificationType = "EddMediaAddNewVideoRequest";
                    edsNotifications.SendNewMediaNotification(PortalId, UserInfo, ModuleId, pictureId, _notificationType, thumbAPath);
                }
            }


            if (cbMvUPostToJournal.Checked == true)//post to journals portal
            {
                #region post video
                bool postToJournalWall = false;
                // Wall posting depends on the loaded settings having a non-zero ModuleID.
                if (ggSettings.ModuleID != 0) postToJournalWall = true;

                string journalUrl = thumbAPath;

                // Stays true unless at least one group post returns; with two selected groups
                // there are two posts and no general one, and with none selected a single post
                // goes out with group id 0.
                bool videoIsPostedOnGeneral = true;

                // An exception from any group post is swallowed and ends the loop, so later
                // selected groups are not posted to.
                try
                {
                    foreach (ListItem theItem in lbGallerySocialSecurityGroups.Items)
                    {
                        if (theItem.Selected)
                        {
                            JournalControler.PostVideoInfoToJournal(PortalSettings,
                                                              ModuleId,
                                                              TabId,
                                                              UserId,
                                                              ModuleSettings.ModuleToOpenDetails,
                                                              ModuleSettings.ModuleToOpenGroupDetails,
                                                              journalUrl, Convert.ToInt32(theItem.Value),
                                                              pictureId,
                                                              Convert.ToInt32(hfMainSelectedGallery.Value),
                                                              lblSelectedGalleryName.Text,
                                                              postToJournalWall);
                            videoIsPostedOnGeneral = false;
                        }
                    }
                }
                catch
                {

                }
                //posting to everyone
                try
                {
                    if (videoIsPostedOnGeneral) //if is not posted to social security group post to general
                    {
                        JournalControler.PostVideoInfoToJournal(PortalSettings,
                                                              ModuleId,
                                                              TabId,
                                                              UserId,
                                                              ModuleSettings.ModuleToOpenDetails,
                                                              ModuleSettings.ModuleToOpenGroupDetails,
                                                              journalUrl, 0,
                                                              pictureId,
                                                              Convert.ToInt32(hfMainSelectedGallery.Value),
                                                              lblSelectedGalleryName.Text,
                                                              postToJournalWall);
                    }
                }
                catch
                {

                }
                //send journal logic end

                #endregion
            }
        }

        /// <summary>
        /// Runs after data binding, so the row count reflects the current page of categories.
        /// </summary>
        protected void gvCategories_PreRender(object sender, EventArgs e)
        {
            if (gvCategories.Rows.Count > 0)
            {
                lblNoCategoryItems.Visible = false;
                categoryItemsPerPage.Visible = true;

                // The first row cannot move up and the last cannot move down; with a single row
                // both of its buttons are hidden.
                LinkButton moveUpButton = (LinkButton)gvCategories.Rows[0].FindControl("lbCategoryUp");
                if (moveUpButton != null)
                {
                    moveUpButton.Visible = false;
                    moveUpButton.Dispose();
                }

                LinkButton moveDownButton = (LinkButton)gvCategories.Rows[gvCategories.Rows.Count - 1].FindControl("lbCategoryDown");
                if (moveDownButton != null)
                {
                    moveDownButton.Visible = false;
                    moveDownButton.Dispose();
                }

                if (gvCategories.FooterRow != null)
                {
                    // The count is read before cells are removed so the remaining cell can span
                    // the full original width.
                    int footerCellCount = gvCategories.FooterRow.Cells.Count;
                    // Removing from index count-2 down to 0 keeps only the original last cell;
                    // with 5 cells, indexes 3, 2, 1 and 0 go and the last cell spans 5 columns.
                    for (int i = gvCategories.FooterRow.Cells.Count - 2; i >= 0; i--)
                    {
                        gvCategories.FooterRow.Cells.RemoveAt(i);
                    }
                    gvCategories.FooterRow.Cells[0].ColumnSpan = footerCellCount;
                }
            }
            else
            {
                lblNoCategoryItems.Visible = true;
                lblNoCategoryItems.Text = DotNetNuke.Services.Localization.Localization.GetString("NoCategoryItems.Text", base.LocalResourceFile);
                categoryItemsPerPage.Visible = false;
            }
        }

        /// <summary>
        /// Switches the manager to a gallery picked from the last-modified list, setting the same
        /// hidden fields that the upload code later reads for folders and inserts.
        /// </summary>
        protected void dlLastModified_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            if (e.CommandName == "OpenGallery")
            {
                string galleryId = e.CommandArgument.ToString();
                hfMainSelectedCategory.Value = DataAcess.SelectCategoryId(PortalId, int.Parse(galleryId)).ToString();
                odsGalleries.SelectParameters[0].DefaultValue = galleryId;
                lblSelectedGalleryName.Text = DataAcess.GetGalleryName(int.Parse(galleryId)).ToString();
                hfMainSelectedGallery.Value = galleryId;
                lblSelCatNameAtMediaManager.Text = DataAcess.SelectCatName(Convert.ToInt32(hfMainSelectedCategory.Value));
                ddlCategoryMove.DataBind();
                // Both sections are switched in turn, the galleries one and then the media manage
                // one, after the labels and data source have been updated.
                ChangeManagmentSection("hfCurrentManagment_Galleries_Add");
                ChangeManagmentSection("hfCurrentManagment_Media_Manage");
            }
        }
    }

}
