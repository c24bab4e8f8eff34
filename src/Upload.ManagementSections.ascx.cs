/*
 * Switches this upload control's gallery management area between views. The view is chosen by a
 * section key, which is also stored in the hfCurrentManagment hidden field. Each case toggles
 * panel visibility and sets the localized title and back-button text; some cases also create the
 * category or gallery folder on disk, rebind data sources or load one media record into an editor.
 * The views read their context from hidden fields that earlier steps must fill:
 * hfMainSelectedCategory, hfMainSelectedGallery, hfEditorMediaID and hfMultiMediaMoveList. Several
 * cases store a different key than the one they handle, so the next postback and the back button
 * treat them as that other view.
 */
#region Using Directives

using System;
using System.Data;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;


using ICSharpCode.SharpZipLib.Zip;

using Newtonsoft.Json;

using LanraVex.Modules.LanraVexGallery.Models;

#endregion

namespace LanraVex.Modules.LanraVexGallery
{
    #region Using Directives

    using System.Drawing;
    using System.Drawing.Imaging;

    using LanraVex.Modules.LanraVexGallery.Common;

    #endregion

    public partial class Upload : PortalModuleBase, IActionable
    {
        #region Protected Methods

        /// <summary>
        /// Takes a section key and rebuilds the visible state for that view. A key that matches no
        /// case leaves the page unchanged. Most cases read ids from hidden fields with int.Parse or
        /// Convert.ToInt32, which throw on empty or non-numeric text, so callers must set the
        /// selected category, gallery or media before calling.
        /// </summary>
        protected void ChangeManagmentSection(string section)
        {
            switch (section)
            {
                case "hfCurrentManagment_Galleries_Select":
                    // The category selection view exists only in plain admin mode. In community
                    // mode, or for a user media manager, this case does nothing and does not even
                    // update hfCurrentManagment.
                    if (!ModuleSettings.EnableCommunityMode && !userMediaManager)
                    {
                        lblManagmentSectionTitle.Text = Localization.GetString("hfCurrentManagment_Galleries_Select", LocalResourceFile);
                        btnBackManagment.Visible = false;
                        pnlCategoryManagment.Visible = true;
                        pnlGalleryManagment.Visible = false;
                        pnlLastModGals.Visible = true;
                        hfCurrentManagment.Value = "hfCurrentManagment_Galleries_Select";
                    }
                    break;

                case "hfCurrentManagment_Galleries_Add":

                    // Gallery list view for the selected category. It hides the media manager and
                    // localization panels, so only the gallery list and the add-gallery form
                    // remain.
                    hfCurrentManagment.Value = "hfCurrentManagment_Galleries_Add";
                    pnlLastModGals.Visible = false;
                    pnlCategoryManagment.Visible = false;
                    pnlGalleryManagment.Enabled = true;
                    pnlMediaManagerWrapper.Visible = false;
                    pnlContentLocalization.Visible = false;
                    pnlGalleryContentLocalization.Visible = false;
                    pnlGalleryPermissionSettings.Visible = false;
                    pnlAddGallery.Visible = true;

                    // When the view is reopened after a grid click, the marker is cleared and both
                    // grids lose their selection. The panel hidden here is made visible again just
                    // below, so the lasting effect is the reset selection.
                    if (this.hfCloseSource.Value == "dgvClicked")
                    {
                        this.hfCloseSource.Value = string.Empty;
                        this.gvGalleries.SelectedIndex = -1;
                        this.gvCategories.SelectedIndex = -1;
                        this.pnlGalleryManagment.Visible = false;
                    }

                    this.pnlGalleryManagment.Visible = true;
                    this.gvGalleries.Visible = true;
                    this.pnlGalleryViewOptions.Visible = true;

                    // Throws if the hidden field has no numeric category id. This folder sits
                    // directly under the portal home folder, so id 5 gives home + "/5", not the
                    // nested path used by the media manager.
                    int selectedCategoryId = int.Parse(this.hfMainSelectedCategory.Value);

                    if (!Directory.Exists(this.PortalSettings.HomeDirectoryMapPath + "/" + selectedCategoryId))
                    {
                        Directory.CreateDirectory(this.PortalSettings.HomeDirectoryMapPath + "/" + selectedCategoryId);
                    }

                    lblSelCatName.Text = DataAcess.SelectCatName(selectedCategoryId);

                    // A user media manager lists galleries by fixed parameter values instead of
                    // the selected category and hfGalleriesByUserID. The parameters are addressed
                    // by position, so the order of odsGalleries.SelectParameters must match these
                    // indexes.
                    if (this.userMediaManager)
                    {
                        this.odsGalleries.SelectParameters[0].DefaultValue = "30";
                        this.odsGalleries.SelectParameters[1].DefaultValue = this.UserId.ToString();
                        this.odsGalleries.SelectParameters[2].DefaultValue = "CommunityModeAddMediaSample";
                    }
                    else
                    {
                        this.odsGalleries.SelectParameters[0].DefaultValue = this.hfMainSelectedCategory.Value;
                        this.odsGalleries.SelectParameters[1].DefaultValue = this.UserId.ToString();
                        this.odsGalleries.SelectParameters[2].DefaultValue = this.hfGalleriesByUserID.Value;
                    }

                    // Binding after the parameters are set makes the grid query with the values
                    // just assigned.
                    this.gvGalleries.DataBind();

                    // Only plain admin mode gets a back button here. Otherwise the back button is
                    // hidden and the community category repeater is shown in its place.
                    if (!ModuleSettings.EnableCommunityMode && !userMediaManager)
                    {
                        lblManagmentSectionTitle.Text = Localization.GetString("hfCurrentManagment_Galleries_Add", LocalResourceFile);

                        btnBackManagment.Visible = true;
                        btnBackManagment.Text = Localization.GetString("btnBackManagment_Galleries_Add", LocalResourceFile);
                    }
                    else
                    {
                        btnBackManagment.Visible = false;
                        repCommunityModeCats.Visible = true;
                    }

                    break;

                case "hfCurrentManagment_Galleries_Add_Category":

                    // Narrows the gallery view by hiding the gallery grid, the add form and the
                    // gallery count selector. This case sets neither hfCurrentManagment nor the
                    // title, so both keep the values of the view that was showing before.
                    btnBackManagment.Visible = true;
                    btnBackManagment.Text = Localization.GetString("btnBackManagment_Galleries_Add_Category", LocalResourceFile);

                    tblNumOfGalSelect.Visible = false;
                    gvGalleries.Visible = false;
                    pnlAddGallery.Visible = false;
                    pnlGalleryContentLocalization.Visible = false;

                    break;

                case "hfCurrentManagment_Galleries_Edit":

                    // Editing a gallery stays inside the gallery list view. Only the back button
                    // changes, and the stored key is set to the add view, so the next navigation
                    // step treats the page as the gallery list.
                    btnBackManagment.Visible = true;
                    btnBackManagment.Text = Localization.GetString("btnBackManagment_Galleries_Add", LocalResourceFile);

                    hfCurrentManagment.Value = "hfCurrentManagment_Galleries_Add";

                    break;

                // Opens the media manager for the selected gallery. Both the category and gallery
                // hidden fields must hold numbers, otherwise Convert.ToInt32 throws. The gallery
                // folder is nested under its category folder as home/LanraVexGallery/category/gallery.
                case "hfCurrentManagment_Media_Manage":
                    {
                        hfCurrentManagment.Value = "hfCurrentManagment_Media_Manage";
                        lblManagmentSectionTitle.Text = Localization.GetString("hfCurrentManagment_Media_Manage", LocalResourceFile);

                        btnBackManagment.Visible = true;
                        btnBackManagment.Text = Localization.GetString("btnBackManagment_Galleries_Add_Category", LocalResourceFile);

                        // Both ids come from hidden fields and feed the nested folder path. The
                        // folder is created when missing, so category 3 and gallery 12 give home +
                        // GalleriesDefaultFolder + "3/12".
                        int categoryFolderId = Convert.ToInt32(this.hfMainSelectedCategory.Value);
                        int galleryFolderId = Convert.ToInt32(this.hfMainSelectedGallery.Value);

                        if (!Directory.Exists(this.PortalSettings.HomeDirectoryMapPath.ToString() + PathConsts.GalleriesDefaultFolder + categoryFolderId + "/" + galleryFolderId))
                        {
                            Directory.CreateDirectory(this.PortalSettings.HomeDirectoryMapPath.ToString() + PathConsts.GalleriesDefaultFolder + categoryFolderId + "/" + galleryFolderId);
                        }

                        // The move-to-category dropdown is bound per user, so the user id goes
                        // into its second select parameter before DataBind.
                        this.odsMoveCategories.SelectParameters[1].DefaultValue = this.UserId.ToString();
                        this.ddlCategoryMove.DataBind();

                        // Hides the gallery list and every editor panel, so the media manager
                        // always opens on the image upload form and the media listing, whatever
                        // view was open before.
                        this.pnlLastModGals.Visible = false;
                        this.pnlMediaManagerWrapper.Visible = true;
                        this.pnlMediaManagerWrapper.Enabled = true;
                        this.pnlGalleryManagment.Visible = false;
                        this.pnlContentLocalization.Visible = false;
                        this.pnlMoveMedia.Visible = false;
                        this.pnlImageEdit.Visible = false;
                        this.pnlVideoEdit.Visible = false;
                        this.pnlAudioEdit.Visible = false;
                        this.pnlEmbedVideoEdit.Visible = false;

                        // Clearing the grid selection keeps a media row selected earlier from
                        // carrying over into the gallery being opened.
                        this.gvGalleryImages.SelectedIndex = -1;
                        this.pnlImageUploadContainer.Visible = true;
                        this.pnlVideoUploadContainer.Visible = false;
                        this.pnlAudioUploadContainer.Visible = false;
                        this.pnlMediaListingWrapper.Visible = true;

                        // The header's gallery name, image count and category name are read from
                        // the database using the current hidden-field ids.
                        this.lblSelectedGalleryName.Text = DataAcess.GetGalleryName(Convert.ToInt32(this.hfMainSelectedGallery.Value)).ToString();

                        this.hfMainSelectedGallery.Value = this.hfMainSelectedGallery.Value;
                        this.lblImagesNumber.Text = DataAcess.GetNumberOfImages(int.Parse(this.hfMainSelectedGallery.Value)).ToString();
                        this.lblSelCatNameAtMediaManager.Text = DataAcess.SelectCatName(Convert.ToInt32(this.hfMainSelectedCategory.Value));

                        // Calls the image-upload and upload-type handlers directly with null
                        // sender and args. Those handlers therefore must not depend on their
                        // arguments. The radio list value is set first so the handler sees
                        // "IUSingle".
                        this.imgSelectImageUpload_Click(null, null);
                        rblImageUploadType.SelectedValue = "IUSingle";
                        this.rblUpload_SelectedIndexChanged(null, null);

                        // A user media manager only loses the move/copy option. The community mode
                        // branch below hides many upload options and fills the sharing and group
                        // settings. In plain admin mode neither branch runs.
                        if (this.userMediaManager)
                        {
                            this.movecopyGal.Visible = false;
                        }
                        else
                            if (ModuleSettings.EnableCommunityMode)
                            {
                                // In community mode the radio list is hidden, so the upload type
                                // stays at the IUSingle value set above. The privacy panel is
                                // shown in place of the hidden rows.
                                rblImageUploadType.Visible = false;
                                movecopyGal.Visible = false;
                                showCatName.Visible = false;
                                trMultiIUEnterUrl.Visible = false;
                                pnlUserGalleryPrivacy.Visible = true;
                                repCommunityModeCats.Visible = false;

                                rblEmbedVideoSourceSelect.Visible = false;
                                rfvEmbedVideoSourceSelect.Visible = false;
                                trEmbedVideoDimensions.Visible = false;

                                trMultiImageUplaodResize.Visible = false;
                                trMultiImageUplaodResize2.Visible = false;

                                trWistiaUploadWidth.Visible = false;
                                trWistiaUploadHeight.Visible = false;

                                // Collects the level found in each row while the rows are scanned,
                                // then holds the single level chosen for the journal dropdown.
                                string postToJournal = string.Empty;

                                // Each sharing row may carry one of the levels that
                                // btnSaveGallerySharing_Click writes. The first level found in each
                                // row is appended to a combined string, which is then reduced to one
                                // value by priority NO, 3rdParty, AllMinusAmFollowing, AllFollowers:
                                // the two middle levels also write an AllFollowers row. If rows exist
                                // but none holds a level, the result falls back to NO.
                                var galleryShared = DataAcess.SelectGallerySharing(int.Parse(this.hfMainSelectedGallery.Value));

                                if (galleryShared.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow row in galleryShared.Tables[0].Rows)
                                    {
                                        if (row["Settings"].ToString().Contains("NO"))
                                        {
                                            postToJournal += "NO";
                                        }
                                        else
                                            if (row["Settings"].ToString().Contains("3rdParty"))
                                            {
                                                postToJournal += "3rdParty";
                                            }
                                            else
                                                if (row["Settings"].ToString().Contains("AllMinusAmFollowing"))
                                                {
                                                    postToJournal += "AllMinusAmFollowing";
                                                }
                                                else
                                                    if (row["Settings"].ToString().Contains("AllFollowers"))
                                                    {
                                                        postToJournal += "AllFollowers";
                                                    }
                                    }

                                    if (postToJournal.Contains("NO"))
                                    {
                                        postToJournal = "NO";
                                    }
                                    else
                                        if (postToJournal.Contains("3rdParty"))
                                        {
                                            postToJournal = "3rdParty";
                                        }
                                        else
                                            if (postToJournal.Contains("AllMinusAmFollowing"))
                                            {
                                                postToJournal = "AllMinusAmFollowing";
                                            }
                                            else
                                                if (postToJournal.Contains("AllFollowers"))
                                                {
                                                    postToJournal = "AllFollowers";
                                                }
                                                else
                                                {
                                                    postToJournal = "NO";
                                                }

                                    // The dropdown is only set to a value it contains. If neither
                                    // the combined value nor NO is present, the current selection
                                    // is left unchanged.
                                    if (ddlPostToJournalSettings.Items.FindByValue(postToJournal) != null)
                                    {
                                        ddlPostToJournalSettings.SelectedValue = postToJournal;
                                    }
                                    else
                                        if (ddlPostToJournalSettings.Items.FindByValue("NO") != null)
                                        {
                                            ddlPostToJournalSettings.SelectedValue = "NO";
                                        }
                                }
                                else
                                    if (ddlPostToJournalSettings.Items.FindByValue("NO") != null)
                                    {
                                        ddlPostToJournalSettings.SelectedValue = "NO";
                                    }

                                // Loads the groups this user can post to, with a Selected flag per
                                // group for this gallery.
                                var postToGroups = DataAcess.GetnewsSocialSecurityGroupsByUserAndGalleryID(this.PortalId, this.UserId, int.Parse(this.hfMainSelectedGallery.Value));

                                if (postToGroups.Tables[0].Rows.Count > 0)
                                {
                                    // The list is cleared before the items are added, so groups do
                                    // not pile up across repeated visits to this view.
                                    this.lbGallerySocialSecurityGroups.Items.Clear();
                                    this.divGalleryGroups.Visible = true;

                                    foreach (DataRow row in postToGroups.Tables[0].Rows)
                                    {
                                        this.lbGallerySocialSecurityGroups.Items.Add(new ListItem(row["GroupName"].ToString(), row["GroupKey"].ToString()));

                                        // FindByValue returns the first item with that key. When
                                        // two rows share a GroupKey, the later row's flag is
                                        // applied to that first item.
                                        if (Convert.ToBoolean(row["Selected"]))
                                        {
                                            this.lbGallerySocialSecurityGroups.Items.FindByValue(row["GroupKey"].ToString()).Selected = true;
                                        }
                                        else
                                        {
                                            this.lbGallerySocialSecurityGroups.Items.FindByValue(row["GroupKey"].ToString()).Selected = false;
                                        }
                                    }
                                }
                                else
                                {
                                    // With no groups the list gets one placeholder item and is
                                    // disabled, so nothing can be chosen. The visibility of the
                                    // groups container is left as it was.
                                    lbGallerySocialSecurityGroups.Items.Add(new ListItem("(None)", "<none>"));
                                    lbGallerySocialSecurityGroups.Enabled = false;
                                }

                                // Both DataSets are disposed once the dropdown and the list are
                                // filled; nothing later in this case reads them.
                                postToGroups.Dispose();
                                galleryShared.Dispose();

                                // The module's auto-resize defaults prefill the multi-upload
                                // resize fields only in community mode.
                                if (this.ModuleSettings.EnableAutoResize)
                                {
                                    this.cbMultiUploadResize.Checked = true;
                                    this.tbMultiImageUploadResizeWidth.Text = this.ModuleSettings.ResizeWidth.ToString();
                                    this.tbMultiImageUploadResizeHeight.Text = this.ModuleSettings.ResizeHeight.ToString();
                                }
                            }

                        // Journal options apply in every mode. With automatic posting, the three
                        // checkboxes are checked and their rows hidden, so they stay checked
                        // without the user seeing them. Otherwise the rows are shown and the boxes
                        // keep their current state. When journal posting is disabled, the rows are
                        // left as they were.
                        if (ModuleSettings.EnablePostingToJournal)
                        {
                            if (ModuleSettings.AutoJournalPost)
                            {
                                cbMUIPostToJournal.Checked = true;
                                trPostToJournal.Visible = false;

                                cbMvUPostToJournal.Checked = true;
                                trMVUPostToJournal.Visible = false;

                                cbMAUPostToJournal.Checked = true;
                                trMAUPostToJournal.Visible = false;
                            }
                            else
                            {
                                trPostToJournal.Visible = true;
                                trMVUPostToJournal.Visible = true;
                                trMAUPostToJournal.Visible = true;
                            }
                        }

                        break;
                    }

                case "hfCurrentManagment_Media_Edit":
                    {
                        hfCurrentManagment.Value = "hfCurrentManagment_Media_Edit";
                        lblManagmentSectionTitle.Text = Localization.GetString("hfCurrentManagment_Media_Edit", LocalResourceFile);

                        btnBackManagment.Visible = true;
                        btnBackManagment.Text = Localization.GetString("btnBackManagment_Media_Edit", LocalResourceFile);

                        // The record comes from hfEditorMediaID, which must hold a numeric id.
                        // MediaType selects the editor panel; any other type changes only the
                        // title and the back button.
                        GalleryMedia media = DataAcess.LoadSingleMediaWithInfo(Convert.ToInt32(this.hfEditorMediaID.Value), ""); ;

                        if (media.MediaType == "Image")
                        {
                            pnlImageUploadContainer.Visible = false;
                            pnlMediaListingWrapper.Visible = false;
                            pnlImageEdit.Visible = true;

                            tbEditTitlePanel.Text = media.Title;
                            tbEditSubtitlePanel.Text = media.Subtitle;
                            // The description is HTML-decoded before it goes into the editor. The
                            // embed and video editors do the same, while the audio editor assigns
                            // it as stored.
                            txtDescHmlEdit.Text = Server.HtmlDecode(media.Description);
                            imgEditPanelthumb.ImageUrl = media.ThumbUrl;
                            // The file name is the part of the thumbnail URL after the last "/",
                            // so "a/b/c.jpg" gives "c.jpg". Without any "/", LastIndexOf returns
                            // -1 and Substring(0) keeps the whole URL.
                            lblImageEditorFilename2.Text = media.ThumbUrl.Substring(media.ThumbUrl.LastIndexOf("/") + 1);
                            tbEditImageUrl.Text = media.MediaLink;

                            // The image tag box is cleared before tags are joined, as are the
                            // other editors' boxes below, so no text from an earlier edit remains.
                            tbxEditImageTags.Text = string.Empty;

                            if (media.Tags != null && media.Tags.Count > 0)
                            {
                                foreach (Tag t in media.Tags)
                                {
                                    // Tags are joined with "," and the trailing separator is
                                    // trimmed. For example, tags a and b give "a,b," and then
                                    // "a,b". A single one-letter tag "x," has length 2 and is
                                    // trimmed to "x".
                                    tbxEditImageTags.Text += t.Name + ",";
                                }

                                if (tbxEditImageTags.Text.Length > 1)
                                {
                                    tbxEditImageTags.Text = tbxEditImageTags.Text.Substring(0, tbxEditImageTags.Text.Length - 1);
                                }
                            }

                            // Both calls set the page focus and the later one wins, so the title
                            // box ends up focused.
                            pnlImageEdit.Focus();
                            tbEditTitlePanel.Focus();

                            lblIEGalleryName2.Text = this.lblSelectedGalleryName.Text;

                            // The high-resolution preview, at 100 by 100, and the download link
                            // are set only when a high-resolution version exists. Otherwise these
                            // controls keep their earlier state.
                            if (!string.IsNullOrEmpty(media.HiResVersion))
                            {
                                imgEditPanelthumbDownload.Width = 100;
                                imgEditPanelthumbDownload.Height = 100;
                                imgEditPanelthumbDownload.Visible = true;
                                imgEditPanelthumbDownload.ImageUrl = media.HiResVersion;
                                hlIEDownloadImage.NavigateUrl = media.HiResVersion;
                            }
                        }
                        else if (media.MediaType == "EmbedVideo")
                        {
                            // Sets the same title and back-button values as at the start of this
                            // case.
                            hfCurrentManagment.Value = "hfCurrentManagment_Media_Edit";
                            lblManagmentSectionTitle.Text = Localization.GetString("hfCurrentManagment_Media_Edit", LocalResourceFile);

                            btnBackManagment.Visible = true;
                            btnBackManagment.Text = Localization.GetString("btnBackManagment_Media_Edit", LocalResourceFile);

                            pnlImageUploadContainer.Visible = false;
                            pnlMediaListingWrapper.Visible = false;
                            pnlEmbedVideoEdit.Visible = true;

                            tbEMbedVideoEditTitle.Text = media.Title;
                            tbEmbedVideoEditSubTitle.Text = media.Subtitle;
                            // FileName and ShortEmbedUrl are HTML-decoded before they fill the two
                            // URL boxes.
                            tbEmbedVideoEditUrl.Text = Server.HtmlDecode(media.FileName);
                            tbEmbedEditURL.Text = Server.HtmlDecode(media.ShortEmbedUrl);
                            tbEmbedEditTags.Text = string.Empty;

                            if (media.Tags != null && media.Tags.Count > 0)
                            {
                                foreach (var tag in media.Tags)
                                {
                                    tbEmbedEditTags.Text += tag.Name + ",";
                                }

                                // Tags are joined and trimmed the same way as in the image editor.
                                if (tbEmbedEditTags.Text.Length > 1)
                                {
                                    tbEmbedEditTags.Text = tbEmbedEditTags.Text.Substring(0, tbEmbedEditTags.Text.Length - 1);
                                }
                            }

                            imgEVEThumbnail.ImageUrl = media.ThumbUrl;
                            txtEVEDescription.Text = Server.HtmlDecode(media.Description);

                            pnlEmbedVideoEdit.Focus();
                            tbEMbedVideoEditTitle.Focus();

                            lblEVGalleryName.Text = this.lblSelectedGalleryName.Text;

                            // Info is shown as stored, beside the thumbnail and the description.
                            this.lblEVEInfo.Text = media.Info;
                        }
                        else if (media.MediaType == "Video" || media.MediaType == "FLV")
                        {
                            // Video and FLV media share one editor.
                            pnlImageUploadContainer.Visible = false;
                            pnlMediaListingWrapper.Visible = false;
                            pnlVideoEdit.Visible = true;

                            tbFlashEditorTitle.Text = media.Title;
                            tbVideoEditorSubtitle.Text = media.Subtitle;
                            imgFLEThumbnail.ImageUrl = media.ThumbUrl;
                            txtVideoEditDescription.Text = Server.HtmlDecode(media.Description);
                            tbxEditVideoTags.Text = string.Empty;

                            if (media.Tags != null && media.Tags.Count > 0)
                            {
                                foreach (Tag t in media.Tags)
                                {
                                    tbxEditVideoTags.Text += t.Name + ",";
                                }

                                if (tbxEditVideoTags.Text.Length > 1)
                                {
                                    tbxEditVideoTags.Text = tbxEditVideoTags.Text.Substring(0, tbxEditVideoTags.Text.Length - 1);
                                }
                            }

                            // Every step that parses FileName is inside this try block. If a
                            // Substring call fails, the error is logged and all later steps are
                            // skipped, including focus, the gallery name, the file name label and
                            // the startup image.
                            try
                            {
                                // sets default flvwidth and height values
                                if (media.FileName.Contains(";"))
                                {
                                    // The helper label shows FileName up to the first ";", or all
                                    // of it when there is none.
                                    lblFlashEditorHelper.Text = media.FileName.Substring(0, media.FileName.IndexOf(";"));
                                }
                                else
                                {
                                    lblFlashEditorHelper.Text = media.FileName;
                                }

                                // Dimensions are read only when FileName contains "w=", "h=" and
                                // ";". Otherwise both boxes fall back to 400.
                                if (media.FileName.Contains("w=") && media.FileName.Contains("h=") && media.FileName.Contains(";"))
                                {
                                    // width
                                    this.tbVideoEditorWidth.Text = media.FileName.Substring(media.FileName.IndexOf("w=") + 6);
                                    // The width is the text that starts six characters after the
                                    // first "w=" and runs up to the next ";" in that remainder.
                                    // The height below starts seven characters after the first
                                    // "h=" and runs to the end of FileName.
                                    this.tbVideoEditorWidth.Text = this.tbVideoEditorWidth.Text.Substring(0, this.tbVideoEditorWidth.Text.IndexOf(";"));

                                    // height
                                    this.tbVideoEditorHeight.Text = media.FileName.Substring(media.FileName.IndexOf("h=") + 7);
                                }
                                else
                                {
                                    this.tbVideoEditorWidth.Text = "400";
                                    this.tbVideoEditorHeight.Text = "400";
                                }

                                pnlVideoEdit.Focus();
                                tbFlashEditorTitle.Focus();

                                this.lblVEGalleryName.Text = this.lblSelectedGalleryName.Text;

                                // The shown name drops any path before the last "/" and everything
                                // from the first ";". For example, "a/b.flv;x" becomes "b.flv;x"
                                // and then "b.flv".
                                this.lblFEFilename2.Text = media.FileName;

                                if (this.lblFEFilename2.Text.Contains("/"))
                                {
                                    this.lblFEFilename2.Text = this.lblFEFilename2.Text.Substring(this.lblFEFilename2.Text.LastIndexOf("/") + 1);
                                }

                                if (this.lblFEFilename2.Text.Contains(";"))
                                {
                                    this.lblFEFilename2.Text = this.lblFEFilename2.Text.Substring(0, this.lblFEFilename2.Text.IndexOf(";"));
                                }

                                //startup image
                                if (!string.IsNullOrEmpty(media.StartupImage))
                                {
                                    // A stored startup image is shown and can be removed. Without
                                    // one, a fallback image from the control folder is shown and
                                    // the remove button's enabled state is left as it was.
                                    this.imgVideoEditStartupImage.ImageUrl = media.StartupImage;
                                    this.btnVideoEditRemoveStartupImage.Enabled = true;
                                }
                                else
                                {
                                    this.imgVideoEditStartupImage.ImageUrl = this.ControlPath + "images/fallback.gif";
                                }
                            }
                            catch (Exception ex)
                            {
                                // The error is logged with the current user and portal. The editor
                                // panel stays visible, with whatever fields were filled before the
                                // failure.
                                DataAcess.LogException(ex, "Error reading media FileName", this.UserId, this.PortalSettings);
                            }
                        }
                        else if (media.MediaType == "MP3Audio")
                        {
                            // MP3Audio uses its own editor with a name, subtitle, thumbnail,
                            // description and tags.
                            pnlImageUploadContainer.Visible = false;
                            pnlMediaListingWrapper.Visible = false;
                            pnlAudioEdit.Visible = true;

                            tbAEName.Text = media.Title;
                            tbAudioEditSubtitle.Text = media.Subtitle;
                            imgAEThumbnail.ImageUrl = media.ThumbUrl;
                            txtAEDescription.Text = media.Description;
                            tbxAudioTagsEdit.Text = string.Empty;

                            if (media.Tags != null && media.Tags.Count > 0)
                            {
                                foreach (Tag t in media.Tags)
                                {
                                    tbxAudioTagsEdit.Text += t.Name + ",";
                                }

                                if (tbxAudioTagsEdit.Text.Length > 1)
                                {
                                    tbxAudioTagsEdit.Text = tbxAudioTagsEdit.Text.Substring(0, tbxAudioTagsEdit.Text.Length - 1);
                                }
                            }

                            pnlAudioEdit.Focus();
                            tbAEName.Focus();

                            this.lblAEGalleryName.Text = this.lblSelectedGalleryName.Text;

                            // The audio file name loses only the path before the last "/". Unlike
                            // the video editor, it keeps any ";" suffix.
                            this.lblAEFilename2.Text = media.FileName;

                            if (this.lblAEFilename2.Text.Contains("/"))
                            {
                                this.lblAEFilename2.Text = this.lblAEFilename2.Text.Substring(this.lblAEFilename2.Text.LastIndexOf("/") + 1);
                            }
                        }

                        break;
                    }

                case "hfCurrentManagment_ContentLocalization":
                    {
                        // Content localization stores the media edit key, so the back button
                        // behaves as it does from the media editor.
                        hfCurrentManagment.Value = "hfCurrentManagment_Media_Edit";
                        lblManagmentSectionTitle.Text = Localization.GetString("hfCurrentManagment_Media_Edit", LocalResourceFile);

                        btnBackManagment.Visible = true;
                        btnBackManagment.Text = Localization.GetString("btnBackManagment_Media_Edit", LocalResourceFile);

                        pnlImageUploadContainer.Visible = false;
                        pnlMediaListingWrapper.Visible = false;
                        pnlContentLocalization.Visible = true;

                        // The dropdown is rebuilt on each visit. A localized placeholder with
                        // value "null" comes first, then every portal locale except the default
                        // language, which is shown in a label instead.
                        var chooseLanguage = Localization.GetString("Language.Default.Text", LocalResourceFile);

                        this.ddlContentLocalizationSelectLanguage.Items.Clear();
                        this.ddlContentLocalizationSelectLanguage.Items.Add(new ListItem(chooseLanguage, "null"));

                        var localizedPortalLanguages = new DotNetNuke.Services.Localization.LocaleController().GetLocales(this.PortalId);

                        foreach (var locale in localizedPortalLanguages.Values)
                        {
                            if (this.PortalSettings.DefaultLanguage != locale.Code)
                            {
                                ddlContentLocalizationSelectLanguage.Items.Add(new ListItem(locale.Text, locale.Code));
                            }
                            else
                            {
                                lblDefaultPortalLangugageImage.Text = locale.Text;
                            }
                        }

                        // Loads the same media as the editor, again from hfEditorMediaID, to show
                        // its original title and description next to the translation fields.
                        var media = DataAcess.LoadSingleMediaWithInfo(Convert.ToInt32(this.hfEditorMediaID.Value), string.Empty);

                        this.lblContentLocalizationMediaTitleOriginal.Text = media.Title;
                        this.lblContentLocalizationMediaDescriptionOriginal.Text = media.Description;

                        // images
                        if (media.MediaType == "Image")
                        {
                            // Only images offer the media URL row, and only videos whose Info is
                            // "You Tube" offer the other URL row. Every other type shows neither.
                            trContentLocalizationMediaUrl.Visible = true;
                            trContentLocalizationAmazonUrl.Visible = false;
                        }
                        else if (media.MediaType == "Video" && media.Info == "You Tube")
                        {
                            trContentLocalizationMediaUrl.Visible = false;
                            trContentLocalizationAmazonUrl.Visible = true;
                        }
                        else
                        {
                            trContentLocalizationMediaUrl.Visible = false;
                            trContentLocalizationAmazonUrl.Visible = false;
                        }

                        // The third column of each row is listed with ", " after each entry, so a
                        // non-empty list ends with a trailing separator. With no rows the label
                        // stays empty.
                        var localizedMedia = DataAcess.GetMediaLocalizedLanguages(Convert.ToInt32(this.hfEditorMediaID.Value), this.PortalId);
                        this.lblContentLocalizationLocalizedLanguagesList.Text = "";

                        foreach (DataRow row in localizedMedia.Tables[0].Rows)
                        {
                            this.lblContentLocalizationLocalizedLanguagesList.Text += row.ItemArray[2].ToString() + ", ";
                        }

                        // The translation fields are reset, so nothing from an earlier language or
                        // media item remains.
                        this.tbContentLocalizationMediaUrl.Text = string.Empty;
                        this.tbContentLocalizationTitle.Text = string.Empty;
                        this.txtContentLocalizationDescription.Text = ", ";
                        this.tbContentLocalizationSubTitle.Text = string.Empty;
                        this.txtContentLocalizationDescription.RichText.Text = string.Empty;
                        this.tbContentLocalizationMediaUrl.Text = string.Empty;
                        this.tbContentLocalizationAmazonUrl.Text = string.Empty;

                        // Both calls put the focus on the language dropdown.
                        this.Page.SetFocus(this.ddlContentLocalizationSelectLanguage);
                        this.ddlContentLocalizationSelectLanguage.Focus();

                        break;
                    }

                case "hfCurrentManagment_MoveMedia":
                    // Moving media also stores the media edit key. The listing and the upload form
                    // are hidden and the move panel is shown.
                    hfCurrentManagment.Value = "hfCurrentManagment_Media_Edit";
                    lblManagmentSectionTitle.Text = Localization.GetString("hfCurrentManagment_Media_Edit", LocalResourceFile);

                    btnBackManagment.Visible = true;
                    btnBackManagment.Text = Localization.GetString("btnBackManagment_Media_Edit", LocalResourceFile);

                    pnlImageUploadContainer.Visible = false;
                    pnlMediaListingWrapper.Visible = false;
                    pnlMoveMedia.Visible = true;

                    // An empty multi-move list means a single move. The media id then comes from
                    // the selected grid row, so a row must be selected; otherwise SelectedDataKey
                    // is null and this line throws.
                    if (string.IsNullOrEmpty(hfMultiMediaMoveList.Value))
                    {
                        var media = DataAcess.LoadSingleMediaWithInfo(Convert.ToInt32(gvGalleryImages.SelectedDataKey.Value), string.Empty);

                        this.lblMoveMediaID2.Text = media.PictureID.ToString();
                        this.lblMoveMedoaTitle2.Text = media.Title;
                    }
                    else
                    {
                        // For a multi move, the hidden field's list is shown as is in the id
                        // label, with a localized title in place of a media title.
                        this.lblMoveMediaID2.Text = hfMultiMediaMoveList.Value;
                        this.lblMoveMedoaTitle2.Text = Localization.GetString("Multi.Text", LocalResourceFile);
                    }

                    // Focus is requested twice, first on the dropdown and then on the panel. The
                    // later call decides where the focus ends up.
                    this.ddlMoveCategory.Focus();
                    this.Page.SetFocus(this.pnlMoveMedia);

                    break;
            }
        }

        #endregion
    }
}
