/*
 * Handles the category, gallery and media management commands of the gallery upload control and
 * switches which panels are shown. Grid row commands open the per-category localization or
 * permission panels, reorder categories, or select a category for gallery management. Position
 * handlers write new position numbers through DataAcess and then rebind the grid so it shows the
 * stored order. Data-changing handlers also clear the gallery cache and set a status label. Its
 * CSS class is "ed_boxOk" on success, with "ed_boxError" added on failure. The upload-type buttons
 * show one of the image, video or audio panels and mark the matching button as active.
 */
using System;
using System.Web;
using System.Text;
using System.Web.UI;
using System.Data;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Common;
using DotNetNuke.UI.UserControls;
using DotNetNuke.Entities.Modules;
using ICSharpCode.SharpZipLib.Zip;
using DotNetNuke.Framework;
using Newtonsoft.Json;


namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {

        /// <summary>
        /// Dispatches on CommandName. For "LocalizeContent" and "select" the CommandArgument is
        /// used as a grid row index. For "MoveUp", "MoveDown" and "CategoryPermissions" it is
        /// converted to an int and passed straight to DataAcess calls. Any other command name falls
        /// through and does nothing.
        /// </summary>
        protected void gvCategories_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {

            if (e.CommandName == "LocalizeContent")
            {

                // The row must be selected first because SelectedDataKey, read below, resolves
                // against SelectedIndex to get the category id.
                gvCategories.SelectedIndex = Convert.ToInt32(e.CommandArgument);

                //show popup
                HideCategoryControls();
                pnlCategoryContentLocalization.Visible = true;

                //setup language select
                string langSelect = Localization.GetString("SelectLanguage", LocalResourceFile);

                ddlCategoryLocalizationSelectLanguage.Items.Clear();
                // The first entry is a prompt with the value "[ALL]", so a real locale code is
                // only chosen when the user picks another item.
                ddlCategoryLocalizationSelectLanguage.Items.Add(new ListItem(langSelect, "[ALL]"));

                LocaleController localCon = new LocaleController();
                Dictionary<string, Locale> locales = localCon.GetLocales(PortalId);


                foreach (Locale l in locales.Values)
                {
                    // The portal's default language is left out of the dropdown and only shown in
                    // the label, since its text is the original shown beside the translation
                    // fields.
                    if (PortalSettings.DefaultLanguage != l.Code)
                    {
                        //add language in dropdown which are not system default in portal
                        ddlCategoryLocalizationSelectLanguage.Items.Add(new System.Web.UI.WebControls.ListItem(l.Text, l.Code));
                    }
                    else
                    {
                        //set default language of portal to a label
                        lblDefaultPortalLangugage.Text = l.Text;
                    }
                }

                //get original values
                lblContentLocalizationCategoryTitleOriginal.Text = DataAcess.SelectCatName(Convert.ToInt32(gvCategories.SelectedDataKey.Value));
                // Each of these calls converts SelectedDataKey.Value to an int separately; all of
                // them read the row selected above.
                lblContentLocalizationCategoryDescriptionOriginal.Text = DataAcess.SelectCatDescription(Convert.ToInt32(gvCategories.SelectedDataKey.Value));

                //languages list which already have category title 
                DataSet localizedLanguages = DataAcess.GetCategoryLocalizedLanguages(Convert.ToInt32(gvCategories.SelectedDataKey.Value), PortalId);
                
                // The label is reset before the loop appends to it; otherwise languages from an
                // earlier postback would stay in the list.
                lblCategoryLocalizationLocalizedLanguagesList.Text = "";
 
                //prepare list string
                foreach (DataRow dr in localizedLanguages.Tables[0].Rows)
                {
                    // Takes column index 3 of each row and leaves a trailing separator. For
                    // example, rows with "Deutsch" and "Français" produce "Deutsch, Français, ".
                    // With no rows the label stays empty.
                    lblCategoryLocalizationLocalizedLanguagesList.Text = lblCategoryLocalizationLocalizedLanguagesList.Text + dr.ItemArray[3].ToString() + ", ";
                }
                //clear fields
                tbCategoryLocalizationTitle.Text = "";
                txtCategoryLocalizationDescription.Text = "";
                // Both the editor's Text and its RichText.Text are cleared so that no earlier
                // entry stays in the form.
                txtCategoryLocalizationDescription.RichText.Text = "";


                //set focus
                pnlCategoryContentLocalization.Focus();
                Page.SetFocus(pnlCategoryContentLocalization);
                pnlCategoryContentLocalization.Focus();
                // The last calls target the language dropdown, so that control is the one meant to
                // end up focused.
                Page.SetFocus(ddlCategoryLocalizationSelectLanguage);
                ddlCategoryLocalizationSelectLanguage.Focus();
                

            }
            else if (e.CommandName == "MoveUp")
            {
                // Swaps this category's position with a neighbour. The second argument is 1 for
                // "MoveUp" and 0 for "MoveDown". The portal cache is cleared before rebinding so
                // the new order is read.
                DataAcess.ExchangeCategoryPositions(Convert.ToInt32(e.CommandArgument), 1);
                CacheController.ClearGalleryCacheByPortal(PortalId);
                gvCategories.DataBind();
                lblCategoriesStatusMessage.Text = Localization.GetString("PositionOrderChanged", LocalResourceFile);
                lblCategoriesStatusMessage.CssClass = "ed_boxOk";
            }
            else if (e.CommandName == "MoveDown")
            {
                DataAcess.ExchangeCategoryPositions(Convert.ToInt32(e.CommandArgument), 0);
                CacheController.ClearGalleryCacheByPortal(PortalId);
                gvCategories.DataBind();
                lblCategoriesStatusMessage.Text = Localization.GetString("PositionOrderChanged", LocalResourceFile);
                lblCategoriesStatusMessage.CssClass = "ed_boxOk";

            }
            else if (e.CommandName == "select")
            {
                gvCategories.SelectedIndex = int.Parse(e.CommandArgument.ToString());
                hfMainSelectedCategory.Value = gvCategories.SelectedDataKey.Value.ToString();
                // Stores the chosen category id in a hidden field before switching sections, so
                // the gallery section can read which category to work on.
                this.ChangeManagmentSection("hfCurrentManagment_Galleries_Add");
            }
            else if (e.CommandName == "CategoryPermissions")
            {
                hfPermissionsCategoryID.Value = e.CommandArgument.ToString();

                int cateId = Convert.ToInt32(e.CommandArgument.ToString());
                // Loads the category once; its Title fills the label and the same object is handed
                // to LoadCategoryData along with the id.
                CategoryInfo cat = DataAcess.LoadCategoryInfo(cateId, "");
                lblPermissionsCategoryName.Text = cat.Title;

                HideCategoryControls();

                pnlCategoryPermissionSettings.Visible = true;
                LoadCategoryData(cateId, cat);

            }
        }

        #region Common Methods

        /// <summary>
        /// Hides the category grid, the gallery panel, the add box, the page-size selector and its
        /// label, and the last-modified list. The caller then makes only its own panel visible.
        /// </summary>
        private void HideCategoryControls()
        {
            gvCategories.Visible = false;
            pnlGalleryManagment.Visible = false;
            pnlAddCategoryBox.Visible = false;
            lblNumberofCatlSelect.Visible = false;
            ddlNumOfCatSelect.Visible = false;
            pnlLastModGals.Visible = false;
        }
        #endregion

        /// <summary>
        /// Saves each row's typed position for the current grid page. Rows whose text is not an
        /// integer are skipped while the valid rows are still saved. For example, "20" is stored
        /// and "abc" only sets the error flag.
        /// </summary>
        protected void btnCatSavePosition_Click(object sender, EventArgs e)
        {
            bool wrongNumberParameter = false;


            foreach (GridViewRow gvr in gvCategories.Rows)
            {

                HiddenField hfCategoryId = (HiddenField)(gvr.FindControl("hfCategoryId"));
                TextBox tbPositionValue = (TextBox)(gvr.FindControl("tbPositionIndex"));

                // Rows that lack either control, such as rows with no templated cells, are
                // skipped.
                if (tbPositionValue != null && hfCategoryId != null)
                {
                    // The parsed value goes into the parsedPosition field and is read back right
                    // away for the update.
                    if (int.TryParse(tbPositionValue.Text, out this.parsedPosition) == true)
                    {
                        DataAcess.UpdateCategoryPosition(int.Parse(hfCategoryId.Value), this.parsedPosition);
                    }
                    else
                    {
                        wrongNumberParameter = true;
                    }

                    hfCategoryId.Dispose();
                    tbPositionValue.Dispose();
                }
            }

            // Rebinding after all updates makes the grid show the stored order, which may re-sort
            // the rows the user just edited.
            gvCategories.DataBind();
            if (wrongNumberParameter == true)
            {
                lblCategoriesStatusMessage.Text = Localization.GetString("CategoryPositionValueBroken", LocalResourceFile);
                lblCategoriesStatusMessage.CssClass = "ed_boxOk ed_boxError";
            }
            else
            {
                lblCategoriesStatusMessage.Text = Localization.GetString("CategoryPositionValuesReset", LocalResourceFile);
                lblCategoriesStatusMessage.CssClass = "ed_boxOk";
            }
        }


        protected void ddlNumOfCatSelect_SelectedIndexChanged(object sender, EventArgs e)
        {

            // The dropdown value becomes the page size; int.Parse throws if the selected value is
            // not an integer.
            gvCategories.PageSize = int.Parse(ddlNumOfCatSelect.SelectedValue);
            gvCategories.DataBind();
        }

        /// <summary>
        /// Renumbers all categories returned by odsCategories in that data source's current order.
        /// Positions are spaced by ten, so rows come out as 10, 20, 30 and so on. The gaps leave
        /// room to place an item between two others later by typing a value.
        /// </summary>
        protected void btnGalPosRearange_Click(object sender, EventArgs e)
        {
            DataSet myDs = new DataSet();
            int newPos = 1;

            // Select() returns an object, which is cast to DataView here. With a null or empty
            // view nothing is updated, but the grid is still rebound and the message is still
            // shown.
            DataView dv = (DataView)odsCategories.Select();
            if (dv != null && dv.Count > 0)
            {

                //add to temporary dataset
                myDs.Tables.Add(dv.ToTable());

                foreach (DataRow dr in myDs.Tables[0].Rows)
                {
                    DataAcess.UpdateCategoryPosition(Convert.ToInt32(dr["Category_ID"]), newPos * 10);
                    newPos = newPos + 1;
                }
            }

            gvCategories.DataBind();
            myDs.Dispose();

            lblCategoriesStatusMessage.Text = Localization.GetString("PositionOrderReload", LocalResourceFile);
            lblCategoriesStatusMessage.CssClass = "ed_boxOk";
        }

        /// <summary>
        /// Renumbers galleries, not categories. It binds odsGalleries into a grid that is never
        /// added to the page, only to get its rows. Each gallery gets the positions 10, 20, 30 and
        /// so on in row order.
        /// </summary>
        protected void btnCatPosRearange_Click(object sender, EventArgs e)
        {

            GridView gvAllGalleries = new GridView();
            gvAllGalleries.PageSize = 5000;
            int newPos = 1;

            gvAllGalleries.DataSource = odsGalleries;
            gvAllGalleries.DataBind();

            foreach (GridViewRow gvr in gvAllGalleries.Rows)
            {


                TextBox tbGalleryPosition = (TextBox)(gvr.FindControl("tbGalleryListGalPosition"));

                // The gallery id is read from the text of the first cell; int.Parse throws if that
                // cell holds no integer.
                DataAcess.UpdateGalleryPosition(int.Parse(gvr.Cells[0].Text), (newPos * 10));

                newPos += 1;
            }
            gvGalleries.DataBind();

            gvAllGalleries.Dispose();


            lblGalleryStatusMessage.Text = Localization.GetString("GalleryPositionValuesReset", LocalResourceFile);
            lblGalleryStatusMessage.CssClass = "ed_boxOk";
        }

        protected void gvCategories_RowDeleted(object sender, GridViewDeletedEventArgs e)
        {
            // Recounts the user's categories so the counter label matches the state after the
            // delete.
            lblCategoriesNumber.Text = DataAcess.GetNumberOfCategoriesByUser(PortalId, UserId, true).ToString();
            lblCategoriesStatusMessage.Text = Localization.GetString("CategoryDeleteMessage", LocalResourceFile);
            lblCategoriesStatusMessage.CssClass = "ed_boxOk";
            CacheController.ClearGalleryCache();
        }

        protected void gvGalleries_RowDeleted(object sender, GridViewDeletedEventArgs e)
        {

            // A failure counts only when no row was affected and an exception was raised. Setting
            // ExceptionHandled keeps the exception from reaching the page and shows an error
            // message instead.
            if (e.AffectedRows == 0 && e.Exception != null)
            {
                e.ExceptionHandled = true;
                lblGalleryStatusMessage.Text = Localization.GetString("GalleryDeleteMessageNot", LocalResourceFile);
                lblGalleryStatusMessage.CssClass = "ed_boxOk ed_boxError";
            }
            else
            {
                lblGalleryStatusMessage.Text = Localization.GetString("GalleryDeleteMessage", LocalResourceFile);
                lblGalleryStatusMessage.CssClass = "ed_boxOk";
                CacheController.ClearGalleryCache();
            }
        }

        protected void imgSelectImageUpload_Click(object sender, EventArgs e)
        {
            pnlImageUploadContainer.Visible = true;
            pnlVideoUploadContainer.Visible = false;
            pnlAudioUploadContainer.Visible = false;
            this.lblUploadMediaStatus.Text = "";
            this.imgSelectImageUpload.CssClass = "ed_buttonActive";
            this.imgSelectVidoeUpload.CssClass = "";
            this.imgSelectAudioUpload.CssClass = "";
        }
        protected void imgSelectVidoeUpload_Click(object sender, EventArgs e)
        {
            pnlImageUploadContainer.Visible = false;
            pnlVideoUploadContainer.Visible = true;
            pnlAudioUploadContainer.Visible = false;
            this.lblUploadMediaStatus.Text = "";
            this.imgSelectImageUpload.CssClass = "";
            this.imgSelectVidoeUpload.CssClass = "ed_buttonActive";
            this.imgSelectAudioUpload.CssClass = "";

            // The file upload is the starting mode.
            rblVideoUploadTypeSelect.SelectedValue = "FlashUpload";//upload

            // Calls the selection handler directly so that the panels for the preset "FlashUpload"
            // choice are set up as if the user had picked it.
            rblVideoUpload_SelectedIndexChanged(sender, e);
        }

        protected void imgSelectAudioUpload_Click(object sender, EventArgs e)
        {
            pnlImageUploadContainer.Visible = false;
            pnlVideoUploadContainer.Visible = false;
            pnlAudioUploadContainer.Visible = true;
            this.lblUploadMediaStatus.Text = "";
            this.imgSelectImageUpload.CssClass = "";
            this.imgSelectVidoeUpload.CssClass = "";
            this.imgSelectAudioUpload.CssClass = "ed_buttonActive";

            rblAudioUploadSelectType.SelectedValue = "np";//upload

            // Runs the selection handler for the preset "np" value before the community-mode
            // check, so the upload layout is applied even when the selector is then hidden.
            rblSelectAudioUpload_SelectedIndexChanged(sender, e);

            // In community mode the selector is hidden, which leaves users with the "np" option
            // set above.
            if (ModuleSettings.EnableCommunityMode == true)
            {
                //for community user shoul only be allow upload select
                rblAudioUploadSelectType.Visible = false;
            }
        }

        protected void rblVideoSources_SelectedIndexChanged(object sender, System.EventArgs e)
        {

            // Wires the thumbnail choice to a client-side script that receives the ClientIDs of
            // the two file-browser divs, so it can toggle them without a postback.
            rblEmbedVideoThumbnail.Attributes.Add("onchange", "javascript:SetFileBrowserVisibility('" + rblEmbedVideoThumbnail.ClientID + "', '" + divEVEFileUpload.ClientID + "', '" + divEVESelectThumb.ClientID + "');");

            // Sources "y", "v" and "d" take width and height; any other value needs pasted embed
            // code.
            if (rblEmbedVideoSourceSelect.SelectedValue == "y" || rblEmbedVideoSourceSelect.SelectedValue == "v" || rblEmbedVideoSourceSelect.SelectedValue == "d")
            {
                // The embed-code row and the dimensions row are mutually exclusive; exactly one of
                // them is visible after every change.
                trEnterEmbedCodeRow.Visible = false;
                trEmbedVideoDimensions.Visible = true;
            }
            else
            {
                trEmbedVideoDimensions.Visible = false;
                trEnterEmbedCodeRow.Visible = true;
            }

        }

        protected void gvCategories_RowUpdated(object sender, GridViewUpdatedEventArgs e)
        {
            lblCategoriesStatusMessage.Text = Localization.GetString("CategoryUpdateMessage", LocalResourceFile);
            lblCategoriesStatusMessage.CssClass = "ed_boxOk";
            // Clears the whole gallery cache rather than one portal's cache, as the row-move
            // handlers do.
            CacheController.ClearGalleryCache();
        }

        protected void gvGalleries_RowUpdated(object sender, GridViewUpdatedEventArgs e)
        {
            lblGalleryStatusMessage.Text = Localization.GetString("GalleryUpdateMessage", LocalResourceFile);
            lblGalleryStatusMessage.CssClass = "ed_boxOk";
            CacheController.ClearGalleryCache();
        }

        protected void gvGalleryImages_RowDeleted(object sender, GridViewDeletedEventArgs e)
        {
            lblMedidaManagerMessage.Text = Localization.GetString("MediaDeleteMessage", LocalResourceFile);
            lblMedidaManagerMessage.CssClass = "ed_boxOk";
            // Updating the gallery's last-modified time requires hfMainSelectedGallery to hold an
            // integer; int.Parse throws otherwise.
            DataAcess.UpdateGalleryLastModified(int.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);
            CacheController.ClearGalleryCache();
        }

        /// <summary>
        /// Leaves audio editing and goes back to the image upload panel and the media listing. The
        /// new-thumbnail checkbox is unchecked so it does not carry over to the next edit.
        /// </summary>
        protected void btnAECancel_Click(object sender, System.EventArgs e)
        {
            this.cbAEAddNewThumbnail.Checked = false;
            pnlVideoUploadContainer.Visible = false;
            pnlAudioUploadContainer.Visible = false;
            this.pnlAudioEdit.Visible = false;
            pnlMediaManagerWrapper.Visible = true;
            pnlImageUploadContainer.Visible = true;
            pnlMediaListingWrapper.Visible = true;

            // An index of -1 clears the selection in the media grid.
            gvGalleryImages.SelectedIndex = -1;
        }
    }
}
