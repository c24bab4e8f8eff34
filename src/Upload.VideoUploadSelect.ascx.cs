/*
 * When the video upload type radio list changes, this handler shows the one panel that matches the
 * selected value, hides the other four and clears the status label. In community mode it then
 * removes the direct upload options. It also trims the Wistia and Vimeo choices according to the
 * portal's preferred video service. Panel visibility and list trimming are handled in separate
 * steps.
 */
using System;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Host;
using System.Collections.Generic;
using DotNetNuke.Common;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : DotNetNuke.Entities.Modules.PortalModuleBase, IActionable
    {


        /// <summary>
        /// Visibility depends only on the list's SelectedValue string. A value that matches none of
        /// the five branches leaves every panel as it was, and the community-mode trimming below
        /// still runs.
        /// </summary>
        protected void rblVideoUpload_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each branch turns on exactly one of the five panels and clears lblUploadMediaStatus,
            // so a message from an earlier choice isn't left showing.
            if (this.rblVideoUploadTypeSelect.SelectedValue == "FlashUpload")
            {
                this.pnlFlashUploadFlash.Visible = true;
                this.pnlFlashEmbeedFlasf.Visible = false;
                this.pnlAmazonS3VideoAupload.Visible = false;
                this.pnlWistiaVideoUpload.Visible = false;
                this.pnlVimeoVideoUpload.Visible = false;
                this.lblUploadMediaStatus.Text = "";

            }
            else if (this.rblVideoUploadTypeSelect.SelectedValue == "S3Upload")
            {
                this.pnlFlashUploadFlash.Visible = false;
                this.pnlFlashEmbeedFlasf.Visible = false;
                this.pnlAmazonS3VideoAupload.Visible = true;
                this.pnlWistiaVideoUpload.Visible = false;
                this.pnlVimeoVideoUpload.Visible = false;
                this.lblUploadMediaStatus.Text = "";
            }
            else if (this.rblVideoUploadTypeSelect.SelectedValue == "FlashEmbeed")
            {
                this.pnlFlashUploadFlash.Visible = false;
                this.pnlFlashEmbeedFlasf.Visible = true;
                this.pnlAmazonS3VideoAupload.Visible = false;
                this.pnlWistiaVideoUpload.Visible = false;
                this.pnlVimeoVideoUpload.Visible = false;
                this.lblUploadMediaStatus.Text = "";
            }
            else if (this.rblVideoUploadTypeSelect.SelectedValue == "WistiaVideo")
            {
                this.pnlFlashUploadFlash.Visible = false;
                this.pnlFlashEmbeedFlasf.Visible = false;
                this.pnlAmazonS3VideoAupload.Visible = false;
                this.pnlWistiaVideoUpload.Visible = true;
                this.pnlVimeoVideoUpload.Visible = false;
                this.lblUploadMediaStatus.Text = "";
            }
            else if (this.rblVideoUploadTypeSelect.SelectedValue == "VimeoVideo")
            {
                this.pnlFlashUploadFlash.Visible = false;
                this.pnlFlashEmbeedFlasf.Visible = false;
                this.pnlAmazonS3VideoAupload.Visible = false;
                this.pnlWistiaVideoUpload.Visible = false;
                this.pnlVimeoVideoUpload.Visible = true;
                this.lblUploadMediaStatus.Text = "";
            }
            // This runs after the panels are chosen. It changes which options the list offers on
            // later renders, not the panel picked by this selection.
            if (ModuleSettings.EnableCommunityMode == true)
            {
                // Community mode drops the S3 and Flash upload options, leaving FlashEmbeed and
                // the hosted-service choices.
                this.rblVideoUploadTypeSelect.Items.Remove(this.rblVideoUploadTypeSelect.Items.FindByValue("S3Upload"));
                this.rblVideoUploadTypeSelect.Items.Remove(this.rblVideoUploadTypeSelect.Items.FindByValue("FlashUpload"));
                string preferredVideoService = PortalSettingsController.GetPreferredVideoService(portalSettings);

                // When a preferred service is matched, its own option and title label are hidden
                // with inline CSS rather than removed, and the other service's option is removed
                // from the list. For example, "VimeoVideo" hides the Vimeo item and lblVimeoTitle
                // and removes the Wistia item.
                if (preferredVideoService == "WistiaVideo")
                {
                    this.rblVideoUploadTypeSelect.Items.FindByValue("WistiaVideo").Attributes["style"] = "display:none;";
                    this.lblWistiaTitle.Attributes["style"] = "display:none;";
                    this.rblVideoUploadTypeSelect.Items.Remove(this.rblVideoUploadTypeSelect.Items.FindByValue("VimeoVideo"));
                }
                else if (preferredVideoService == "VimeoVideo")
                {
                    this.rblVideoUploadTypeSelect.Items.FindByValue("VimeoVideo").Attributes["style"] = "display:none;";
                    this.lblVimeoTitle.Attributes["style"] = "display:none;";
                    this.rblVideoUploadTypeSelect.Items.Remove(this.rblVideoUploadTypeSelect.Items.FindByValue("WistiaVideo"));
                }
                else
                {
                    // If neither service name matched, both hosted-service options are removed
                    // only when the portal has no Wistia API key and its PreferedVideoService is
                    // None. Otherwise both options stay in the list.
                    if (string.IsNullOrEmpty(portalSettings.WistiaAPIKey) && portalSettings.PreferedVideoService == VideoServices.None)
                    {
                        this.rblVideoUploadTypeSelect.Items.Remove(this.rblVideoUploadTypeSelect.Items.FindByValue("VimeoVideo"));
                        this.rblVideoUploadTypeSelect.Items.Remove(this.rblVideoUploadTypeSelect.Items.FindByValue("WistiaVideo"));
                    }
                }
            }
        }
    }
}
