/*
 * Adds a video that is hosted at a remote address to the selected gallery, and can post a matching
 * journal entry. btnAmazonVideoUpload_Click first re-applies the form's section and panel
 * visibility. It then checks the URL's extension, picks a thumbnail and builds the title, stores
 * the media record, and with the returned id generates thumbnails, updates the gallery, adds tags
 * and resets the inputs. PostGalleryJournal builds a journal item whose link and security level
 * come from the gallery in hfMainSelectedGallery, the hidden field both methods read the selected
 * gallery from. Every outcome of the click ends by clearing the gallery cache.
 */
#region

using System;
using System.Data;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Journal;
using DotNetNuke.Services.Localization;

#endregion

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {
        /// <summary>
        /// Builds and saves one journal item. SocialGroupID picks between the profile and the group
        /// target; albumUpload and groupSelectedCategory pick the kind of link built.
        /// </summary>
        private void PostGalleryJournal(int GalleryID, string GalleryRecordTitle, int SocialGroupID, int groupSelectedCategory, int groupSelectedAlbum, bool albumUpload)
        {
            JournalItem ji = new JournalItem();
            ji.PortalId = base.PortalId;
            ji.UserId = base.UserId;
            // ProfileId is always the current user; a non-zero SocialGroupID also ties the item to
            // that group.
            if (SocialGroupID == 0)
            {
                ji.ProfileId = base.UserId;
            }
            else
            {
                ji.ProfileId = base.UserId;
                ji.SocialGroupId = SocialGroupID;
            }
            // ContentItemId is parsed from the hidden gallery field, so a non-numeric value throws
            // here before anything is saved.
            ji.ContentItemId = Convert.ToInt32(hfMainSelectedGallery.Value);
            ji.Title = "";
            ItemData ji2 = new ItemData();
            ji2.Title = "";
            ji2.Description = "";
            ji.ItemData = ji2;
            ji.DateCreated = DateTime.Now;
            // The link defaults to the current tab and module and moves to the configured details
            // module only when GetModule finds it.
            int tabIdToPost = TabId;
            int moduleIdToPost = ModuleId;
            string titleForURL = "";
            if (SocialGroupID == 0)
            {
                ModuleInfo mi = (new ModuleController()).GetModule(ModuleSettings.ModuleToOpenDetails);
                if (mi != null)
                {
                    moduleIdToPost = ModuleSettings.ModuleToOpenDetails;
                    tabIdToPost = mi.TabID;
                }
                // titleForURL is a $-separated list. For example, UserId 7, module 42 and category
                // 3 give "LanraVexGallery$7$42$fc$3". A category of 0 falls back to the album form
                // "fa" with groupSelectedAlbum.
                if (albumUpload)
                {
                    if (groupSelectedCategory != 0)
                    {
                        titleForURL = "LanraVexGallery$" + UserId + "$" + moduleIdToPost + "$fc$" + groupSelectedCategory;
                    }
                    else
                    {
                        titleForURL = "LanraVexGallery$" + UserId + "$" + moduleIdToPost + "$fa$" + groupSelectedAlbum;
                    }
                }
                else
                {
                    // With user 7, gallery 15 and module 42 this gives
                    // "LanraVexGallery$7$pc$15$42$". The trailing separator adds nothing, because
                    // the split below drops empty entries.
                    titleForURL = "LanraVexGallery$" + UserId + "$pc$" + hfMainSelectedGallery.Value + "$" + moduleIdToPost + "$";
                }
            }
            else
            {
                ModuleInfo mi = (new ModuleController()).GetModule(ModuleSettings.ModuleToOpenGroupDetails);
                if (mi != null)
                {
                    moduleIdToPost = ModuleSettings.ModuleToOpenGroupDetails;
                    tabIdToPost = mi.TabID;
                }
                if (albumUpload)
                {
                    if (groupSelectedCategory != 0)
                    {
                        titleForURL = "LanraVexGallery$" + UserId + "$" + moduleIdToPost + "$fc$" + groupSelectedCategory;
                    }
                    else
                    {
                        titleForURL = "LanraVexGallery$" + UserId + "$" + moduleIdToPost + "$fa$" + groupSelectedAlbum;
                    }
                }
                else
                {
                    // In the group case the single-item link carries SocialGroupID where the
                    // profile case carries UserId.
                    titleForURL = "LanraVexGallery$" + SocialGroupID + "$pc$" + hfMainSelectedGallery.Value + "$" + moduleIdToPost + "$";
                }
            }
            // The non-empty parts become the extra path parameters of the friendly URL that
            // NavigateURL builds for tabIdToPost.
            string[] titleParts = titleForURL.Split("$".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // Summary starts as null and is built with +=, which in C# concatenates as if it were
            // empty. The first anchor has no link text; the second one shows GalleryRecordTitle.
            ji.Summary += ("<div style=\"height:5px;\"></div>") + GalleryID + ("<br/>") + lblSelectedGalleryName.Text + ("<b><a href=\"") + Globals.NavigateURL(tabIdToPost, "", titleParts) + ("\"></a></b>");
            ji.Summary += ("<a href=\"") + Globals.NavigateURL(tabIdToPost, "", titleParts) + ("\">") + GalleryRecordTitle + ("</a>");
            ji.Body += ("<div style=\"height:1px;\"></div>");
            // Every item posted here uses journal type 16.
            ji.JournalTypeId = 16;
            // Each sharing row adds the first token its Settings contains, checked in the order
            // Public, Members, Friends, Private.
            DataSet wsdt = DataAcess.SelectGallerySharing(Int32.Parse(hfMainSelectedGallery.Value));
            string securityLevel = "";
            if (wsdt.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in wsdt.Tables[0].Rows)
                {
                    if (dr["Settings"].ToString().Contains((".Public")))
                    {
                        securityLevel += ".Public";
                    }
                    else if (dr["Settings"].ToString().Contains((".Members")))
                    {
                        securityLevel += ".Members";
                    }
                    else if (dr["Settings"].ToString().Contains((".Friends")))
                    {
                        securityLevel += ".Friends";
                    }
                    else if (dr["Settings"].ToString().Contains((".Private")))
                    {
                        securityLevel += ".Private";
                    }
                }
                // The collected tokens collapse to the widest one. Rows ".Friends" and ".Members"
                // give ".Friends.Members", which becomes ".Members". No rows, or no recognised
                // token, gives ".Public".
                if (securityLevel.Contains((".Public")))
                {
                    securityLevel = (".Public");
                }
                else if (securityLevel.Contains((".Members")))
                {
                    securityLevel = (".Members");
                }
                else if (securityLevel.Contains((".Friends")))
                {
                    securityLevel = (".Friends");
                }
                else if (securityLevel.Contains((".Private")))
                {
                    securityLevel = (".Private");
                }
                else
                {
                    securityLevel = (".Public");
                }
            }
            else
            {
                securityLevel = (".Public");
            }
            // The DataSet is disposed once its rows have been read.
            wsdt.Dispose();
            ji.SecuritySet = securityLevel;
            // The item is saved against the current TabId, while the links inside it point to
            // tabIdToPost.
            DotNetNuke.Framework.ServiceLocator<DotNetNuke.Services.Journal.IJournalController, DotNetNuke.Services.Journal.JournalController>.Instance.SaveJournalItem(ji, TabId);
        }

        /// <summary>
        /// Handles the URL-based video upload. Failures show a localized error in
        /// lblAmazonUploadMessage and are never rethrown.
        /// </summary>
        protected void btnAmazonVideoUpload_Click(object sender, EventArgs e)
        {
            // These radio and checkbox choices set the inline display of the thumbnail and title
            // sections in the rendered response.
            if (rblVideoThumbnailSelect.SelectedValue == ("U"))
            {
                divVUStandardImage.Style[("display")] = ("block");
                divVUUploadThumb.Style[("display")] = ("none");
            }
            else if (rblVideoThumbnailSelect.SelectedValue == ("S"))
            {
                divVUStandardImage.Style[("display")] = ("none");
                divVUUploadThumb.Style[("display")] = ("block");
            }
            if (cbVideoUploadFilenameAsTitle.Checked)
            {
                divVideoTitle.Style[("display")] = ("block");
                divVUFilenameAsTitle.Style[("display")] = ("none");
            }
            else
            {
                divVideoTitle.Style[("display")] = ("none");
                divVUFilenameAsTitle.Style[("display")] = ("block");
            }
            // Each of the values U, F and A shows exactly one of the three source panels; any
            // other value leaves all three as they were.
            if (rblVideoUploadSelctSource.SelectedValue == ("U"))
            {
                pnlUVUpload.Visible = true;
                pnlVideoUploadFromServer.Visible = false;
                pnlAVF.Visible = false;
            }
            if (rblVideoUploadSelctSource.SelectedValue == ("F"))
            {
                pnlUVUpload.Visible = false;
                pnlVideoUploadFromServer.Visible = true;
                pnlAVF.Visible = false;
            }
            if (rblVideoUploadSelctSource.SelectedValue == ("A"))
            {
                pnlUVUpload.Visible = false;
                pnlVideoUploadFromServer.Visible = false;
                pnlAVF.Visible = true;
            }
            String thumbImageToUse = "";
            string videoProvider = ("AmazonVideo");
            // The thumbnail URL type stays ".png" unless the extension check below switches it.
            string thumbImageToUseURL = (".png");
            string embedCode = ("");
            string videoExtension = "";
            // Anything thrown in this block falls to the catch below and shows the general error.
            // That includes a bad hidden-field number, a directory failure, the
            // unsupported-thumbnail exception and a failed insert.
            try
            {
                int selectedCategoryID = Int32.Parse(hfMainSelectedCategory.Value);
                int selectedGalleryID = Int32.Parse(hfMainSelectedGallery.Value);
                // The physical folder is HomeDirectoryMapPath plus
                // LanraVexGallery/{category}/{gallery}; it is created on first use.
                string galleryFolder = PortalSettings.HomeDirectoryMapPath.ToString() + ("LanraVexGallery/") + selectedCategoryID + ("/") + selectedGalleryID;
                if (!(System.IO.Directory.Exists(galleryFolder)))
                {
                    System.IO.Directory.CreateDirectory(galleryFolder);
                }
                string fName = System.IO.Path.GetFileName(tbAmazonVideoURL.Text.Substring(tbAmazonVideoURL.Text.LastIndexOf('/') + 1));
                // Only .mp4, .wmv, .webm, .avi and .mov are accepted, in any letter case, so
                // "clip.MOV" passes. Any other extension shows the unsupported message and nothing
                // is stored.
                string fileExt = System.IO.Path.GetExtension(tbAmazonVideoURL.Text);
                if (fileExt.ToLower() == (".mp4") || fileExt.ToLower() == (".wmv") || fileExt.ToLower() == (".webm") || fileExt.ToLower() == (".avi") || fileExt.ToLower() == (".mov"))
                {
                    videoExtension = fileExt;
                    string urlExtension = System.IO.Path.GetExtension(tbAmazonVideoURL.Text);
                    // An .avi or .mp4 source gets ".mp4" as its thumbnail URL type; the other
                    // accepted types keep ".png".
                    if (urlExtension.ToLower() == (".avi") || fileExt.ToLower() == (".mp4"))
                    {
                        thumbImageToUseURL = (".mp4");
                    }
                    // An empty width or height defaults to 320 and is written back into the text
                    // box, so the stored size strings always have both values.
                    if (tbAmazonVideoWidth.Text == "")
                    {
                        tbAmazonVideoWidth.Text = ("320");
                    }
                    if (tbAmazonVideoHeight.Text == "")
                    {
                        tbAmazonVideoHeight.Text = ("320");
                    }
                    // Later assignments win: the generic background image can be replaced by a
                    // dropdown image with option S, then by an uploaded or selected image under
                    // ".Standard".
                    thumbImageToUse = base.ControlPath + ("Images/videobackimage.png");
                    embedCode = tbAmazonVideoURL.Text;
                    if (rblVideoThumbnailSelect.SelectedValue == ("S"))
                    {
                        thumbImageToUse = base.ControlPath + ("Images/HiddenVideoUploadImages/") + ddlAmazobVideoThumbSelect.SelectedItem.Text;
                    }
                    if (rblAmazonVideoThumbnailSelect.SelectedValue == (".Standard"))
                    {
                        if (fuAmazonThumbnail.HasFile)
                        {
                            // GetAvailableFilename is given the target folder, and the name is
                            // checked as an image before SaveAs, so a rejected file is never
                            // written.
                            string thumbName = Common.FileManagment.GetAvailableFilename(System.IO.Path.GetFileName(fuAmazonThumbnail.FileName), galleryFolder + ("/"));
                            if (!IsImageFileName(thumbName))
                            {
                                throw new ArgumentException(("Unsupported image file type."));
                            }
                            fuAmazonThumbnail.SaveAs(galleryFolder + ("/") + thumbName);
                            // The stored thumbnail is the web path under HomeDirectory, not the
                            // physical folder used for saving.
                            thumbImageToUse = PortalSettings.HomeDirectory.ToString() + ("LanraVexGallery/") + selectedCategoryID + ("/") + selectedGalleryID + ("/") + thumbName;
                        }
                        else
                        {
                            thumbImageToUse = base.ControlPath + ("Images/HiddenVideoUploadImages/") + ddlAmazobVideoThumbSelect.SelectedItem.Text;
                        }
                    }
                    // For a URL ending "my_first-clip.mp4", removing the extension and replacing
                    // underscores and minus signs gives "my first clip"; ".FirstLetter" then makes
                    // it "My First Clip".
                    if (cbAmazonUploadFilenameAsTitle.Checked)
                    {
                        tbAmazonVideoTitle.Text = tbAmazonVideoURL.Text.Substring(tbAmazonVideoURL.Text.LastIndexOf('/') + 1);
                        if (cbAmazonVideoUploadTitleRemoveExtenzion.Checked && tbAmazonVideoTitle.Text.Contains(("."))) { tbAmazonVideoTitle.Text = tbAmazonVideoTitle.Text.Substring(0, tbAmazonVideoTitle.Text.LastIndexOf('.')); }
                        if (cbAmazonVideoUploadTitleReplaceUnderscore.Checked) { tbAmazonVideoTitle.Text = tbAmazonVideoTitle.Text.Replace(("_"), (" ")); }
                        if (cbAmazonVideoUploadTitleReplaceMinus.Checked) { tbAmazonVideoTitle.Text = tbAmazonVideoTitle.Text.Replace(("-"), (" ")); }
                        if (rblAmazonVideoUploadTitleOptions.SelectedValue == (".AllUpper"))
                        {
                            tbAmazonVideoTitle.Text = tbAmazonVideoTitle.Text.ToUpper();
                        }
                        else if (rblAmazonVideoUploadTitleOptions.SelectedValue == (".AllLower"))
                        {
                            tbAmazonVideoTitle.Text = tbAmazonVideoTitle.Text.ToLower();
                        }
                        else if (rblAmazonVideoUploadTitleOptions.SelectedValue == (".FirstLetter"))
                        {
                            TextInfo myTI = new CultureInfo(("en-US"), false).TextInfo;
                            tbAmazonVideoTitle.Text = myTI.ToTitleCase(tbAmazonVideoTitle.Text);
                        }
                        else if (rblAmazonVideoUploadTitleOptions.SelectedValue == (".FirstUpper"))
                        {
                            // This indexes the first character, so an empty title throws here and
                            // ends in the general error.
                            tbAmazonVideoTitle.Text = tbAmazonVideoTitle.Text[0].ToString().ToUpper() + tbAmazonVideoTitle.Text.Substring(1);
                        }
                    }
                    string Width, Height;
                    string fLoc = "";
                    // fLoc keeps only the file name after the last '/' of the thumbnail path.
                    fLoc = thumbImageToUse;
                    if (fLoc.Contains(("/"))) { fLoc = fLoc.Substring(fLoc.LastIndexOf('/') + 1); }
                    // The embed string joins the URL directly to the size, so "clip.mp4" at 320 by
                    // 320 is stored as "clip.mp4width=320&height=320". The returned id feeds the
                    // notification, thumbnail and tag calls.
                    int lastInsertedMediaID = DataAcess.InsertVideoAudioMediaDataIntoGallery(
                        base.PortalId,
                        base.ModuleId,
                        base.UserId,
                        Int32.Parse(hfMainSelectedGallery.Value),
                        Int32.Parse(hfMainSelectedCategory.Value),
                        tbAmazonVideoTitle.Text,
                        tbAmazonVideoDescription.Text,
                        embedCode + ("width=") + tbAmazonVideoWidth.Text + ("&height=") + tbAmazonVideoHeight.Text,
                        thumbImageToUse,
                        videoProvider,
                        ("width=") + tbAmazonVideoWidth.Text + ("&height=") + tbAmazonVideoHeight.Text,
                        fLoc,
                        thumbImageToUseURL,
                        videoExtension,
                        EnableApprove.ToString(),
                        "",
                        0,
                        tbAmazonVideoUploadSubstitle.Text);
                    // A notification is sent only in community mode or for a user media manager,
                    // and then only when SendApproveNotification is on.
                    if (ModuleSettings.EnableCommunityMode || userMediaManager)
                    {
                        if (gravityGallerySettings.SendApproveNotification)
                        {
                            LanraVex.Modules.LanraVexGallery.Notifications.edsNotifications.SendNewMediaNotification(base.PortalId, base.UserInfo, base.ModuleId, lastInsertedMediaID, ("edn_New"), thumbImageToUse);
                        }
                    }
                    // The out parameter overwrites thumbImageToUse with the path the thumbnail
                    // generation returns.
                    ImageCreation.GenerateAllThumbsForImage(base.PortalId, base.ControlPath, Int32.Parse(hfMainSelectedGallery.Value), lastInsertedMediaID, thumbImageToUse, out Width, out thumbImageToUse, out Height);
                    // The gallery's last-modified time is stored in UTC.
                    DataAcess.UpdateGalleryLastModified(Int32.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);
                    AddTagsToMedia(lastInsertedMediaID, tbxAmazonVideoTags);
                    RefreshRotatorIntegrations();
                    lblAmazonUploadMessage.Text = Localization.GetString(("AmazonUpload_OK.Text"), LocalResourceFile);
                    lblAmazonUploadMessage.CssClass = ("PartialSuccess");
                    lblUploadMediaStatus.Text = Localization.GetString(("UploadSessionFinished.Text"), LocalResourceFile);
                    // The grid is rebound to show the new item, and the inputs are cleared only on
                    // success; on an error they keep the user's values.
                    gvGalleryImages.DataBind();
                    tbAmazonVideoDescription.Text = "";
                    tbAmazonVideoURL.Text = "";
                    tbAmazonVideoTitle.Text = "";
                    tbAmazonVideoHeight.Text = "";
                    tbAmazonVideoWidth.Text = "";
                    tbxAmazonVideoTags.Text = string.Empty;
                }
                else
                {
                    lblAmazonUploadMessage.Text = Localization.GetString(("AmazonUpload_ErrorUnsupported.Text"), LocalResourceFile);
                    lblAmazonUploadMessage.CssClass = ("Error");
                }
            }
            catch
            {
                lblAmazonUploadMessage.Text = Localization.GetString(("AmazonUpload_ErrorGeneral.Text"), LocalResourceFile);
                lblAmazonUploadMessage.CssClass = ("Error");
            }
            // The cache is cleared after success and after failure alike.
            CacheController.ClearGalleryCache();
        }
        /// <summary>
        /// Sets the edit preview back to the fallback image and disables the button until something
        /// enables it again.
        /// </summary>
        protected void btnVideoEditRemoveStartupImage_Click(object sender, EventArgs e)
        {
            imgVideoEditStartupImage.ImageUrl = base.ControlPath + ("images/fallback.gif");
            btnVideoEditRemoveStartupImage.Enabled = false;
        }
    }
}
