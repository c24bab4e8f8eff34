/*
 * Event handlers for a DotNetNuke gallery module's management page. They switch the upload panels
 * to match the chosen upload type, create categories and galleries, record each new gallery's view
 * permissions, save image order and move galleries between categories. The selected category and
 * gallery are carried across postbacks in the hidden fields hfMainSelectedCategory and
 * hfMainSelectedGallery: the grid selection handlers set them and the later button handlers read
 * them. Most handlers that change gallery data clear the gallery cache afterwards so that viewers
 * reload it.
 */
using System;
using System.IO;
using System.Data;
using System.Web.UI.WebControls;
using DotNetNuke;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Localization;
using System.Web.UI.HtmlControls;
using DotNetNuke.Common;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {
        #region Event Handlers

        /// <summary>
        /// Shows exactly one of the five upload panels for the selected upload type; a value
        /// matching none of the five leaves the panels as they were.
        /// </summary>
        protected void rblUpload_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The height of the filename-option block follows its checkbox and is set on every
            // change, whichever upload type is chosen.
            if (cbAddImagesFromFolderTitleFilename.Checked)
            {
                divIAFUseFilename.Style["height"] = "30";
            }
            else
            {
               divIAFUseFilename.Style["height"] = "18";
            }
            if (rblImageUploadType.SelectedValue == "IUSingle")
            {
                pnaAddFolder.Visible = false;
                pnlZipUpload.Visible = false;
                pnlImageSettings.Visible = true;
                pnlMultiImageUpload.Visible = false;
                pnlSocialMediaImport.Visible = false;
                lblUploadMediaStatus.Text = "";
            }
            else if (rblImageUploadType.SelectedValue == "IUZip")
            {
                pnaAddFolder.Visible = false;
                pnlZipUpload.Visible = true;
                pnlImageSettings.Visible = false;
                pnlMultiImageUpload.Visible = false;
                pnlSocialMediaImport.Visible = false;
                lblUploadMediaStatus.Text = "";
            }
            else if (rblImageUploadType.SelectedValue == "IUMulti")
            {
                pnaAddFolder.Visible = false;
                pnlZipUpload.Visible = false;
                pnlImageSettings.Visible = false;
                pnlMultiImageUpload.Visible = true;
                pnlSocialMediaImport.Visible = false;
                lblUploadMediaStatus.Text = "";
            }
            else if (rblImageUploadType.SelectedValue == "IUAddFolder")
            {
                pnaAddFolder.Visible = true;
                pnlZipUpload.Visible = false;
                pnlMultiImageUpload.Visible = false;
                pnlImageSettings.Visible = false;
                pnlSocialMediaImport.Visible = false;
                // The folder list is cleared and rebound on each switch to this mode, so it
                // reflects the current state of the "show minimum gallery folder" checkbox.
                ddlAddImageFolder.Items.Clear();
                ddlAddImageFolder.DataSource = initDdlHomePortalFolders(cbSIUShowMinGalFOlder.Checked);
                ddlAddImageFolder.DataBind();
            }
            else if (rblImageUploadType.SelectedValue == "SocialMedia")
            {
                pnaAddFolder.Visible = false;
                pnlZipUpload.Visible = false;
                pnlImageSettings.Visible = false;
                pnlMultiImageUpload.Visible = false;
                pnlSocialMediaImport.Visible = true;
                lblUploadMediaStatus.Text = "";
                // Facebook takes priority: when both a Facebook app id and a Flickr key are
                // configured, item 0 (Facebook) is selected and the Flickr branch is skipped.
                if (!string.IsNullOrEmpty(portalSettings.FacebookAppID)) //Facebook
                {
                    rblSocialMediaImportSourceSelect.Items[0].Enabled = true;
                    rblSocialMediaImportSourceSelect.Items[1].Selected = false;
                    rblSocialMediaImportSourceSelect.Items[0].Selected = true;
                    // Calls the source-selection handler directly, with null sender and arguments,
                    // because setting Selected in code does not raise its SelectedIndexChanged
                    // event.
                    rblSocialMediaImportSourceSelect_SelectedIndexChanged(null, null);
                }
                else if (!string.IsNullOrEmpty(portalSettings.FlickrApiKey)) //Flickr
                {
                    rblSocialMediaImportSourceSelect.Items[1].Enabled = true;
                    rblSocialMediaImportSourceSelect.Items[0].Selected = false;
                    rblSocialMediaImportSourceSelect.Items[1].Selected = true;
                    rblSocialMediaImportSourceSelect_SelectedIndexChanged(null, null);
                }
            }

        }

        /// <summary>
        /// Creates a gallery in the selected category, gives it a folder on disk, copies the
        /// category's viewer thumbnail settings to it and stores its view permissions.
        /// </summary>
        protected void btnAddGallery_Click(object sender, EventArgs e)
        {
            // In user media manager mode the category comes from this user's dropdown rather than
            // from a grid selection. Copying it into the hidden field lets the rest of the method
            // read one source.
            if (userMediaManager)
            {
                hfMainSelectedCategory.Value = ddlUserManagerSelectCategory.SelectedValue;
            }
            string title = tbAddGallery.Text;
            string descr = tbAddGalleryDescription.Text;
            // int.Parse throws if no category has been selected and the hidden field is empty.
            int newGalId = DataAcess.InsertGallery(PortalId, int.Parse(hfMainSelectedCategory.Value), title, descr,UserId);

            // The folder path is built as <portal home>/LanraVexGallery/<categoryId>/<galleryId>.
            // For example, category 5 and new gallery 12 give "LanraVexGallery/5/12".
            if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + newGalId.ToString()))
            {
                Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + newGalId.ToString());
            }
         
            // Each thumbnail row returned for the category is copied onto the new gallery field by
            // field, so the gallery opens with the same viewer layout.
            DataSet gds = DataAcess.GetThumbsDataForNestedCats(int.Parse(hfMainSelectedCategory.Value),1); 
            foreach (DataRow dr in gds.Tables[0].Rows)
            {                
                DataAcess.InsertViewerThumbData( 
                    int.Parse(dr["ContentId"].ToString()), 
                    newGalId, 
                    dr["ContentType"].ToString(), 
                    int.Parse(dr["ContentW"].ToString()), 
                    int.Parse(dr["ContentH"].ToString()), 
                    int.Parse(dr["ContentXPos"].ToString()), 
                    int.Parse(dr["ContentYPos"].ToString()), 
                    dr["ContentTitle"].ToString(), 
                    Convert.ToBoolean(dr["ContentIsOriginalPicSize"].ToString()), 
                    Convert.ToBoolean(dr["ContentShowWaterMark"].ToString()),
                    Convert.ToInt32(dr["ShowMapLocIcon"]));                
            }
            gvGalleries.DataBind();
            tbAddGallery.Text = "";
            tbAddGalleryDescription.Text = "";
            lblGalleryStatusMessage.Text = Localization.GetString("CreatedSuccessfully", this.LocalResourceFile);
            lblGalleryStatusMessage.CssClass = "NormalGreen";
            // The visibility choice is stored as one or more security keys. A numeric literal
            // joined with UserId gives a string; for user 42, 3 + "42" becomes "342". The
            // non-community path always stores "4".
            if (ModuleSettings.EnableCommunityMode)
            {
                if (ddlPostToJournal.SelectedValue == "4")//Site View
                {
                    DataAcess.InsertGallerySecurity(newGalId, "4");
                }
                else if (ddlPostToJournal.SelectedValue == "3")//Signed in users view
                {
                    DataAcess.InsertGallerySecurity(newGalId, "3");
                    DataAcess.InsertGallerySecurity(newGalId, 3 + UserId.ToString());

                }
                else if (ddlPostToJournal.SelectedValue == "2")//Friends and Group view
                {
                    DataAcess.InsertGallerySecurity(newGalId, 3 + UserId.ToString());
                    DataAcess.InsertGallerySecurity(newGalId, "F" + UserId.ToString());
                    DataAcess.InsertGallerySecurity(newGalId, 2 + UserId.ToString());
                }
                else if (ddlPostToJournal.SelectedValue == "1")//Only Me view
                {
                    DataAcess.InsertGallerySecurity(newGalId, 3 + UserId.ToString());
                    DataAcess.InsertGallerySecurity(newGalId, "1");
                }
                // Social groups are added only in community mode. The "-1" item is skipped even
                // when it is selected.
                foreach (ListItem li in lbSocialSecurityGroups.Items)
                {
                    if ((li.Value != "-1") && (li.Selected))
                    {
                        DataAcess.InsertGallerySocialGroupSecurity(newGalId, Convert.ToInt32(li.Value));
                    }
                }
            }
            else
            {
                DataAcess.InsertGallerySecurity(newGalId, "4");
            }
            CacheController.ClearGalleryCache();
        }

        /// <summary>
        /// Returns from the media manager to gallery management and clears the gallery selection,
        /// so selecting the same row again raises SelectedIndexChanged.
        /// </summary>
        protected void bntClose_Click(object sender, EventArgs e)
        {
            pnlGalleryManagment.Enabled = true;
            pnlGalleryManagment.Visible = true;
            pnlMediaManagerWrapper.Visible = false;
            pnlCategoryManagment.Enabled = true;
            gvGalleries.SelectedIndex = -1;
        }

        /// <summary>
        /// Stores the selected gallery's key before switching sections, so the media manager and
        /// the move handler can read it later.
        /// </summary>
        protected void gvGalleries_SelectedIndexChanged(object sender, EventArgs e)
        {
            hfMainSelectedGallery.Value = gvGalleries.SelectedDataKey.Value.ToString();
            ChangeManagmentSection("hfCurrentManagment_Media_Manage");

        }

        /// <summary>
        /// Saves the position typed in each image row. Rows with non-integer input are skipped and
        /// flagged, while the valid rows are still saved.
        /// </summary>
        protected void btnSavePositions_Click(object sender, EventArgs e)
        {
            bool inputError = false;
            TextBox tb;
            HiddenField hf;
            foreach (GridViewRow gr in gvGalleryImages.Rows)
            {
                tb = (TextBox)gr.FindControl("tbPosition");
                hf = (HiddenField)gr.FindControl("hfImagRef");
                // Rows without both controls, such as rows in edit mode with a different template,
                // are ignored.
                if ((hf != null) && (tb != null))
                {
                    if (int.TryParse(tb.Text, out parsedPosition))
                    {
                        DataAcess.UpdateImagePosition(Convert.ToInt32(hf.Value), int.Parse(tb.Text));
                    }
                    else
                    {
                        inputError = true;
                    }
                    tb.Dispose();
                    hf.Dispose();
                }
            }

            // Rebinding after the updates shows the images in their new order.
            gvGalleryImages.DataBind();
            if (inputError)
            {
                lblMedidaManagerMessage.Text = Localization.GetString("InputError", this.LocalResourceFile);
                lblMedidaManagerMessage.CssClass = "NormalRed";
            }
            else
            {
                lblMedidaManagerMessage.Text = Localization.GetString("SaveSuccessful", this.LocalResourceFile);
                lblMedidaManagerMessage.CssClass = "NormalGreen";
            }
          
        }
        
        protected void gvGalleryImages_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
          
        }

        /// <summary>
        /// The footer is hidden while a row is being edited; the cancel and updated handlers bring
        /// it back.
        /// </summary>
        protected void gvGalleryImages_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvGalleryImages.ShowFooter = false;
            
        }

        protected void gvGalleryImages_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvGalleryImages.ShowFooter = true;
            
        }

        protected void gvGalleryImages_RowUpdated(object sender, GridViewUpdatedEventArgs e)
        {
            gvGalleryImages.ShowFooter = true;
            // After a row update, the gallery's last-modified time is set in UTC, which keeps the
            // recently modified list current.
            DataAcess.UpdateGalleryLastModified(int.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);
            lblMedidaManagerMessage.Text = Localization.GetString("UpdateSuccessful", this.LocalResourceFile);
            lblMedidaManagerMessage.CssClass = "NormalGreen";
            CacheController.ClearGalleryCache();
            
        }

        /// <summary>
        /// Adds a category for the portal and clears the cache for this portal only, then refreshes
        /// the grid and this user's category count.
        /// </summary>
        protected void btnAddcat_Click(object sender, EventArgs e)
        {
               
            string title = tbCatName.Text;
            string descr = tbCatDesc.Text;

            DataAcess.InsertCategory(PortalId, title, descr, UserId);
            CacheController.ClearGalleryCacheByPortal(PortalId);
            gvCategories.DataBind();
            tbCatName.Text = "";
            tbCatDesc.Text = "";
            lblCategoriesNumber.Text =  DataAcess.GetNumberOfCategoriesByUser(PortalId, UserId, true).ToString();
            lblCategoriesStatusMessage.Text = Localization.GetString("CreatedSuccessfully", this.LocalResourceFile);
            lblCategoriesStatusMessage.CssClass = "NormalGreen";
        }

        /// <summary>
        /// Selecting a category opens the add-gallery section, which reads hfMainSelectedCategory.
        /// </summary>
        protected void gvCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            hfMainSelectedCategory.Value = gvCategories.SelectedDataKey.Value.ToString();
            ChangeManagmentSection("hfCurrentManagment_Galleries_Add");
        }

        /// <summary>
        /// Moves the selected gallery to the category picked in the dropdown. Choosing the
        /// gallery's current category only shows an error message.
        /// </summary>
        protected void btnMoveGallery_Click(object sender, EventArgs e)
        {
            int rowRef = int.Parse(hfMainSelectedGallery.Value);
            int newCatRef = int.Parse(ddlCategoryMove.SelectedValue);
            // The gallery's current category is read from the data store, not from the hidden
            // field, so the comparison holds even if the UI selection has gone stale.
            int prevCatRef = DataAcess.SelectCategoryId(PortalId, rowRef);

            if (newCatRef != prevCatRef)
            {
                MoveGalleryAndRebuildThumbs(rowRef, newCatRef, prevCatRef);
                pnlGalleryManagment.Enabled = true;
                pnlCategoryManagment.Enabled = true;
                // The hidden field is emptied before gvCategories rebinds and is then set to the
                // destination category. The page then shows the category view of the category the
                // gallery moved to, with selections reset.
                hfMainSelectedCategory.Value = "";
                gvCategories.DataBind();
                gvCategories.SelectedIndex = -1;
                gvGalleries.SelectedIndex = -1;
                hfMainSelectedCategory.Value = ddlCategoryMove.SelectedValue.ToString();
                lblSelCatName.Text = DataAcess.SelectCatName(int.Parse(hfMainSelectedCategory.Value));
                lblSelCatNameAtMediaManager.Text = lblSelCatName.Text;
                pnlCategoryManagment.Visible = true;
                pnlGalleryManagment.Visible = false;
                pnlGalleryManagment.Enabled = true;
                pnlMediaManagerWrapper.Visible = false;
                pnlCategoryManagment.Enabled = true;
                pnlLastModGals.Visible = true;
                 dlLastModified.DataBind();
                lblMedidaManagerMessage.Text = Localization.GetString("UpdateSuccessful", this.LocalResourceFile);
                lblMedidaManagerMessage.CssClass = "NormalGreen";
                CacheController.ClearGalleryCache();
            }
            else
            {
                lblMedidaManagerMessage.Text = Localization.GetString("SameCatMove", this.LocalResourceFile);
                lblMedidaManagerMessage.CssClass = "NormalRed";
            }
        }
        #endregion

    }
}
