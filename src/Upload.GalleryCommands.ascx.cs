/*
 * Handles the gallery and media management commands of the upload control: saving the gallery
 * order, the per-row gallery commands, copying or moving media into another gallery, and display
 * adjustments to the media grid. Gallery commands write through DataAcess, then rebind gvGalleries
 * and report the result in lblGalleryStatusMessage. The reorder commands and the media copy
 * handlers also clear the gallery cache. hfMainSelectedGallery carries the chosen gallery ID from
 * the row commands to later handlers such as gvGalleryImages_PreRender. Panel switching goes
 * through ChangeManagmentSection.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Collections.Generic;
using DotNetNuke;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Modules;
using DotNetNuke.UI.UserControls;
using ICSharpCode.SharpZipLib.Zip;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {
        /// <summary>
        /// Walks every grid row and reads its position textbox and hidden gallery ID. Each position
        /// that parses as an integer is written at once, and the loop keeps going past bad entries,
        /// so one bad entry does not block the others. For example, rows holding "3", "x" and "1"
        /// save the first and third positions, set the flag, and end with the red error message.
        /// </summary>
        protected void btnGallerySavePositions_Click(object sender, EventArgs e)
        {
            // Set by any single failed row and never reset, so the error message appears if at
            // least one position was rejected.
            bool errorSavingPosition = false;
            foreach (GridViewRow row in gvGalleries.Rows)
            {
                    TextBox tbRowGalleryPos = (TextBox)row.FindControl("tbRowGalleryPos");
                    HiddenField hfRowGalleryID = (HiddenField)row.FindControl("hfRowGalleryID");

                    // Rows that lack either control are skipped silently and do not set the error
                    // flag.
                    if (hfRowGalleryID != null && tbRowGalleryPos != null)
                    {
                        if (int.TryParse(tbRowGalleryPos.Text, out parsedPosition))

                        {
                            // Only the position is checked with TryParse. The hidden ID goes
                            // straight to Convert.ToInt32, so a non-numeric ID throws instead of
                            // setting the flag.
                            DataAcess.UpdateGalleryPosition(Convert.ToInt32(hfRowGalleryID.Value), parsedPosition);
                        }
                        else
                        {
                            errorSavingPosition = true;
                        }
                        tbRowGalleryPos.Dispose();
                        hfRowGalleryID.Dispose();
                    }

            } 

            // Rebinding after all updates makes the grid show the stored order, including the rows
            // that were saved before a bad entry.
            gvGalleries.DataBind();

            if (errorSavingPosition == true)
            {
                lblGalleryStatusMessage.Text = Localization.GetString("LanraVexGallery_Message_PositionIntegerSaveError", LocalResourceFile);
                lblGalleryStatusMessage.CssClass = "NormalRedBold";
            }
            else
            {
                lblGalleryStatusMessage.Text = Localization.GetString("LanraVexGallery_Message_PositionsUpdated", LocalResourceFile);
                lblGalleryStatusMessage.CssClass = "Normal";
            }
        }

     


        /// <summary>
        /// Dispatches on CommandName. UPLOAD and MANAGE treat the argument as a row index and read
        /// the gallery ID from SelectedDataKey. SHOWPERMISSIONSETTINGS treats the argument as the
        /// gallery ID itself. UP and DOWN pass the argument unchanged to ExchangeGalleryPositions,
        /// with direction 1 for up and 0 for down.
        /// </summary>
        protected void gvGalleries_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "UPLOAD")
            {

                // SelectedIndex must be set first, because the next line reads SelectedDataKey,
                // which depends on the selected row.
                gvGalleries.SelectedIndex = Convert.ToInt32(e.CommandArgument);
                hfMainSelectedGallery.Value = gvGalleries.SelectedDataKey.Value.ToString();
                ChangeManagmentSection("hfCurrentManagment_Galleries_Add_Category");
                // Assigned after ChangeManagmentSection, so this value is the one left in the
                // field whatever that call stored.
                hfCurrentManagment.Value = "pnlUpload";

                pnlGalleryContentLocalization.Visible = true;
                string language = Localization.GetString("LanraVexGallery_LabelSelectLanguages", LocalResourceFile);
                // Clearing first stops repeated UPLOAD commands from piling up duplicate entries.
                // The first item, valued "[ALL]", is the prompt entry.
                ddlGalleryLocalizationSelectLanguage.Items.Clear();
                ddlGalleryLocalizationSelectLanguage.Items.Add(new ListItem(language, "[ALL]"));

                LocaleController lc = new LocaleController();
                Dictionary<string, Locale> portalLocales = lc.GetLocales(PortalId);
                foreach (Locale loc in portalLocales.Values)
                {
                    // The portal default language is left out of the choices. Its display name
                    // goes to lblDefaultPortalLangugageGal instead, next to the original title and
                    // description.
                    if (PortalSettings.DefaultLanguage != loc.Code)
                        ddlGalleryLocalizationSelectLanguage.Items.Add(new ListItem(loc.Text, loc.Code));
                    else
                        lblDefaultPortalLangugageGal.Text = loc.Text;
                }

                lblContentLocalizationGalleryTitleOriginal.Text = DataAcess.SelectGalleryName(Convert.ToInt32(hfMainSelectedGallery.Value));
                lblContentLocalizationGalleryDescriptionOriginal.Text = DataAcess.SelectGalleryDescription(Convert.ToInt32(hfMainSelectedGallery.Value));

                DataSet ds = DataAcess.GetGalelryLocalizedLanguages(Convert.ToInt32(hfMainSelectedGallery.Value), PortalId);
                lblGalleryLocalizationLocalizedLanguagesList.Text = "";
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // Appends column 3 of each localized row followed by ", ". For example, rows
                    // German and French give "German, French, ", and no rows leave the label
                    // empty.
                    lblGalleryLocalizationLocalizedLanguagesList.Text = lblGalleryLocalizationLocalizedLanguagesList.Text + dr.ItemArray[3].ToString() + ", ";
                }
                // Clears the localization inputs, including the rich text body, so text from an
                // earlier gallery does not carry over.
                tbGalleryLocalizationTitle.Text = "";
                txtGalleryLocalizationDescription.Text = "";
                txtGalleryLocalizationDescription.RichText.Text = "";
                
                this.Page.SetFocus(ddlGalleryLocalizationSelectLanguage);
                ddlGalleryLocalizationSelectLanguage.Focus();

            }
            else if (e.CommandName == "UP")
            {
                // move item up
                DataAcess.ExchangeGalleryPositions(Convert.ToInt32(e.CommandArgument), 1);
                // Rebinds so the swapped order shows, then clears the cache so other views stop
                // serving the old order.
                gvGalleries.DataBind();

                lblGalleryStatusMessage.Text = Localization.GetString("LanraVexGallery_GalleryPositionUpdated", LocalResourceFile);
                lblGalleryStatusMessage.CssClass = "Normal";
                CacheController.ClearGalleryCache();
            }

            else if (e.CommandName == "DOWN")
            {
                // move item down
                DataAcess.ExchangeGalleryPositions(Convert.ToInt32(e.CommandArgument), 0);
                gvGalleries.DataBind();

                lblGalleryStatusMessage.Text = Localization.GetString("LanraVexGallery_GalleryPositionUpdated", LocalResourceFile);
                lblGalleryStatusMessage.CssClass = "Normal";
                CacheController.ClearGalleryCache();
            }
            else if (e.CommandName == "MANAGE")
            {
                // Show gallery standard management section
                gvGalleries.SelectedIndex = int.Parse(e.CommandArgument.ToString());
                hfMainSelectedGallery.Value = gvGalleries.SelectedDataKey.Value.ToString();
                ChangeManagmentSection("hfCurrentManagment_Media_Manage");
            }
            else if (e.CommandName == "SHOWPERMISSIONSETTINGS")
            {
                hfPermissionsGalleryID.Value = e.CommandArgument.ToString();
                int galleryID = Convert.ToInt32(e.CommandArgument.ToString());
          
                // Dates are converted from UTC to portal time before display. A DateTime.MinValue
                // expire date means no expiry, so it is left unconverted and the expire fields are
                // not filled.
                GalleryInfo gi = DataAcess.LoadGalleryInfoByGalleryID(galleryID, "");
                gi.PublishDate = DateTimeHelpers.GetTimeFromUtc(gi.PublishDate, PortalSettings);
                if (gi.ExpireDate != DateTime.MinValue)
                {
                    gi.ExpireDate = DateTimeHelpers.GetTimeFromUtc(gi.ExpireDate, PortalSettings);
                }

                if (gi.PublishDate != DateTime.MinValue)
                {
                    tbPublishDate.Text = gi.PublishDate.Date.ToShortDateString();
                    // Builds H:MM by hand. 9:05 first renders as "9:5", the single-digit minute
                    // check then rewrites it as "9:05", and the hour is never padded.
                    tbPublishTime.Text = gi.PublishDate.Hour.ToString() + ":" + gi.PublishDate.Minute.ToString();
                    if (gi.PublishDate.Minute.ToString().Length == 1)
                    {
                        tbPublishTime.Text = gi.PublishDate.Hour.ToString() + ":0" + gi.PublishDate.Minute.ToString();
                    }
                }

               

                if (gi.ExpireDate != DateTime.MinValue)
                {
                    tbExpireDate.Text = gi.ExpireDate.Date.ToShortDateString();
                    tbExpireTime.Text = gi.ExpireDate.Hour.ToString() + ":" + gi.ExpireDate.Minute.ToString();
                    if (gi.ExpireDate.Minute.ToString().Length == 1)
                    {
                        tbExpireTime.Text = gi.ExpireDate.Hour.ToString() + ":0" + gi.ExpireDate.Minute.ToString();
                    }
                }
               

                // bool.ToString yields "True" or "False", so the radio list items must use exactly
                // those values or this assignment throws.
                rblGalleryActiveMode.SelectedValue = gi.Active.ToString();
                cbGalleryApproved.Checked = gi.Approved;
                lblPermissionsGalleryName.Text = gi.Title;

                ChangeManagmentSection("hfCurrentManagment_Galleries_Add_Category");
                hfCurrentManagment.Value = "pnlUpload";

                pnlGalleryPermissionSettings.Visible = true;

                // Receives the already loaded and time-converted GalleryInfo, so the gallery is
                // not read a second time.
                BindGalleryPermissions(galleryID, gi);
            }

        }

     



        /// <summary>
        /// Makes sure the folder &lt;home&gt;/Galleries/&lt;category&gt;/&lt;gallery&gt; exists,
        /// then copies either the single media item or every item in the multi-select list into the
        /// chosen gallery and category.
        /// </summary>
        protected void btnMMCopy_Click(object sender, EventArgs e)
        {
            if (!System.IO.Directory.Exists(PortalSettings.HomeDirectoryMapPath + "/Galleries/" + ddlMoveCategory.SelectedValue + "/" + ddlMMSelectGallery.SelectedValue))
                System.IO.Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + "/Galleries/" + ddlMoveCategory.SelectedValue + "/" + ddlMMSelectGallery.SelectedValue);
            
            {
                // With no gallery selected nothing is copied and no message is shown.
                if (!String.IsNullOrEmpty(ddlMMSelectGallery.SelectedValue))
                {
                    int newGalleryID = int.Parse(ddlMMSelectGallery.SelectedValue);
                    int newCategoryID = int.Parse(ddlMoveCategory.SelectedValue);

                    // An empty hidden list means a single item, whose ID comes from
                    // lblMoveMediaID2. Otherwise the list holds semicolon-separated IDs, and
                    // RemoveEmptyEntries lets a trailing semicolon pass, so "4;7;" copies 4 and 7.
                    if (string.IsNullOrEmpty(hfMultiMediaMoveList.Value))
                    {
                        MediaController.CopyMedia(PortalSettings, ModuleId, UserId, ControlPath, int.Parse(lblMoveMediaID2.Text), newGalleryID, newCategoryID);
                    }
                    else
                    {
                        string[] idList = hfMultiMediaMoveList.Value.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        foreach (string id in idList)
                        {
                            MediaController.CopyMedia(PortalSettings, ModuleId, UserId, ControlPath, int.Parse(id), newGalleryID, newCategoryID);
                        }
                    }

                    gvGalleryImages.DataBind();
                    // Clearing the selection after rebinding keeps no stale row highlighted once
                    // the copied items appear.
                    gvGalleryImages.SelectedIndex = -1;

                    lblMedidaManagerMessage.Text = Localization.GetString("LanraVexGallery_MessageMediaCopied", LocalResourceFile);
                    lblMedidaManagerMessage.CssClass = "Normal";
                    CacheController.ClearGalleryCache();
                    ChangeManagmentSection("hfCurrentManagment_Media_Manage");

                }
            }
        }

        #region File Management

        #region Move Media (COPY MEDIA REALLY HERE!)

        /// <summary>
        /// Moves the media record to the gallery chosen in ddlMMSelectGallery, copies its files
        /// into that gallery's folder, and stores the new paths. It then regenerates the thumbnails
        /// from the copied file and returns to the media management section. Choosing the media's
        /// current gallery only shows a refusal message and changes nothing.
        /// </summary>
        private void MoveSelectedMedia(int mediaId)
        {
            int mediaGalleryID = int.Parse(ddlMMSelectGallery.SelectedValue);
            GalleryMedia oldInfo = DataAcess.LoadSingleMediaWithInfo(mediaId, "");
            if (mediaGalleryID != oldInfo.GalleryID)
            {
                int newCategoryID = int.Parse(ddlMoveCategory.SelectedValue);
                
                // The database record is moved before any file is copied, so a failing File.Copy
                // below leaves the record in the new gallery with its old paths.
                DataAcess.MoveMedia(mediaId, mediaGalleryID);

                // copy the media physically
                string projectedUniqueFileName = "";
                // Holds the path that thumbnails are regenerated from: the copied main file for
                // images, and the copied thumbnail in every other case.
                string verifiedUniqueFileName = "";

                // Only Image, PRESENTATION and OTHER files whose name does not contain "Copy"
                // get their main file copied. All other media copy just the thumbnail and keep the
                // old FileName in the database.
                if (!oldInfo.FileName.Contains("Copy") && (oldInfo.MediaType == "Image" || oldInfo.MediaType == "PRESENTATION" || oldInfo.MediaType == "OTHER"))
                {

                  
                        #region copy the actual file

                        // the directory is like:
                        // <portalhomedirectory>/Galleries/<OLD CAT>/<OLD GAL>/<originalthumb filename>

                        string fileToCopy = oldInfo.FileName;
                        if (fileToCopy.Contains("?"))
                        {
                            // Drops any query string so MapPath gets a plain file path, for
                            // example "pic.jpg?v=2" becomes "pic.jpg".
                            fileToCopy = fileToCopy.Substring(0, fileToCopy.IndexOf("?"));
                        }


                        string origFilename = Path.GetFileName(fileToCopy);
                    
                    

                        // The target is <home><GALLERIES_FOLDER><category>/<gallery>/<original
                        // file name>.
                        projectedUniqueFileName =
                            PortalSettings.HomeDirectory.ToString() + AppConfig.GALLERIES_FOLDER +
                                        newCategoryID.ToString() + "/" +
                                        mediaGalleryID.ToString() + "/" + Path.GetFileName(origFilename);

                        // Only when source and target are the same path, ignoring case, does the
                        // loop pick a free name. It appends a counter to the original base name,
                        // so "pic.jpg" becomes "pic1.jpg", then "pic2.jpg", until no file exists.
                        // Otherwise File.Copy with overwrite set replaces any file already at the
                        // target.
                        if (fileToCopy.ToLowerInvariant() == projectedUniqueFileName.ToLowerInvariant())
                        {

                            int count = 1;

                            string fileNameOnly = Path.GetFileNameWithoutExtension(origFilename);
                            string extension = Path.GetExtension(origFilename);

                            while (File.Exists(Server.MapPath(PortalSettings.HomeDirectory.ToString() + AppConfig.GALLERIES_FOLDER +
                                        newCategoryID.ToString() + "/" +
                                        mediaGalleryID.ToString() + "/" + origFilename)))
                            {
                                origFilename = fileNameOnly + count.ToString() + extension;
                                count++;
                            }

                            projectedUniqueFileName =
                                PortalSettings.HomeDirectory.ToString() + AppConfig.GALLERIES_FOLDER +
                                            newCategoryID.ToString() + "/" +
                                            mediaGalleryID.ToString() + "/" + Path.GetFileName(origFilename);
                            }
                        

                        // copy the file to the new location
                        File.Copy(Server.MapPath(fileToCopy), Server.MapPath(projectedUniqueFileName), true);
                        FileInfo existingFile = new FileInfo(Server.MapPath(fileToCopy));

                        #endregion

                    #region copy thumbnail

                        // The thumbnail goes through the same query stripping, target naming and
                        // free-name search as the main file.
                        string thumbToCopy = oldInfo.ThumbUrl;
                        // the directory is like:
                        // <portalhomedirectory>/Galleries/<OLD CAT>/<OLD GAL>/<originalthumb filename>

                        if (thumbToCopy.Contains("?"))
                        {
                            thumbToCopy = thumbToCopy.Substring(0, thumbToCopy.IndexOf("?"));
                        }

                        string origFilename1 = Path.GetFileName(thumbToCopy);
                    
                    string projectedUniqueFileName1 =
                        PortalSettings.HomeDirectory.ToString() + AppConfig.GALLERIES_FOLDER +
                                    newCategoryID.ToString() + "/" +
                                    mediaGalleryID.ToString() + "/" + Path.GetFileName(origFilename1);

                        if (thumbToCopy.ToLowerInvariant() == projectedUniqueFileName1.ToLowerInvariant())
                        {

                            int count = 1;

                            string fileNameOnly = Path.GetFileNameWithoutExtension(origFilename1);
                            string extension = Path.GetExtension(origFilename1);

                            while (File.Exists(Server.MapPath(PortalSettings.HomeDirectory.ToString() + AppConfig.GALLERIES_FOLDER +
                                        newCategoryID.ToString() + "/" +
                                        mediaGalleryID.ToString() + "/" + origFilename1)))
                            {
                                origFilename1 = fileNameOnly + count.ToString() + extension;
                                count++;
                            }

                            projectedUniqueFileName1 =
                                PortalSettings.HomeDirectory.ToString() + AppConfig.GALLERIES_FOLDER +
                                            newCategoryID.ToString() + "/" +
                                            mediaGalleryID.ToString() + "/" + Path.GetFileName(origFilename1);
                        }

                        // copy the file to the new location
                        File.Copy(Server.MapPath(thumbToCopy), Server.MapPath(projectedUniqueFileName1), true);

                        // save the new paths on the database
                        DataAcess.UpdateImageCopyData(mediaId, projectedUniqueFileName, projectedUniqueFileName1);

                        #endregion


                        // Images regenerate their thumbnails from the copied main file.
                        // PRESENTATION and OTHER items use the copied thumbnail instead.
                        if (oldInfo.MediaType == "Image")
                        {
                            verifiedUniqueFileName = projectedUniqueFileName;
                        }
                        else
                        {
                            verifiedUniqueFileName = projectedUniqueFileName1;
                        }

                
                }
                else
                {
                    #region copy thumbnail

                    // Covers every media type other than Image, PRESENTATION and OTHER, and any
                    // file name containing "Copy". Only the thumbnail is copied, and the database
                    // keeps the old FileName.
                    string thumbToCopy = oldInfo.ThumbUrl;
                    // the directory is like:
                    // <portalhomedirectory>/Galleries/<OLD CAT>/<OLD GAL>/<originalthumb filename>

                    if (thumbToCopy.Contains("?"))
                    {
                        thumbToCopy = thumbToCopy.Substring(0, thumbToCopy.IndexOf("?"));
                    }

                    string origFilename1 = Path.GetFileName(thumbToCopy);

                    string projectedUniqueFileName1 =
                        PortalSettings.HomeDirectory.ToString() + AppConfig.GALLERIES_FOLDER +
                                    newCategoryID.ToString() + "/" +
                                    mediaGalleryID.ToString() + "/" + Path.GetFileName(origFilename1);

                    if (thumbToCopy.ToLowerInvariant() == projectedUniqueFileName1.ToLowerInvariant())
                    {

                        int count = 1;

                        string fileNameOnly = Path.GetFileNameWithoutExtension(origFilename1);
                        string extension = Path.GetExtension(origFilename1);

                        while (File.Exists(Server.MapPath(PortalSettings.HomeDirectory.ToString() + AppConfig.GALLERIES_FOLDER +
                                    newCategoryID.ToString() + "/" +
                                    mediaGalleryID.ToString() + "/" + origFilename1)))
                        {
                            origFilename1 = fileNameOnly + count.ToString() + extension;
                            count++;
                        }

                        projectedUniqueFileName1 =
                            PortalSettings.HomeDirectory.ToString() + AppConfig.GALLERIES_FOLDER +
                                        newCategoryID.ToString() + "/" +
                                        mediaGalleryID.ToString() + "/" + Path.GetFileName(origFilename1);
                    }

                    // copy the file to the new location
                    File.Copy(Server.MapPath(thumbToCopy), Server.MapPath(projectedUniqueFileName1), true);

                    // save the new paths on the database
                    DataAcess.UpdateImageCopyData(mediaId, oldInfo.FileName, projectedUniqueFileName1);

                    #endregion


                    verifiedUniqueFileName = projectedUniqueFileName1;
                }

                string thumbUrl = "";
                string imageThumbUrl = "";
                string smallThumbUrl = "";

                // Rebuilds the thumbnail set for the media in its new gallery from
                // verifiedUniqueFileName.
                ImageCreation.GenerateAllThumbsForImage
                    (PortalId, ControlPath, mediaGalleryID, mediaId, verifiedUniqueFileName,
                     out thumbUrl, out imageThumbUrl, out smallThumbUrl);

                gvGalleryImages.DataBind();
                gvGalleryImages.SelectedIndex = -1;
                CacheController.ClearGalleryCache();

                lblMedidaManagerMessage.Text =
                    Localization.GetString("LanraVexGallery_MessageMediaMoved", LocalResourceFile);
                lblMedidaManagerMessage.CssClass = "Normal";

                ChangeManagmentSection("hfCurrentManagment_Media_Manage");

            }
            else
            {
                lblMoveMediaMessage.Text = Localization.GetString("LanraVexGallery_MessageMediaCopyNotAllowed", LocalResourceFile);
                lblMoveMediaMessage.CssClass = "NormalRed";
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Runs before the media grid renders. It keeps focus on the move panel while that panel is
        /// open, refreshes the image count, shows either the grid controls or the empty message,
        /// and hides the sort arrows that cannot act.
        /// </summary>
        protected void gvGalleryImages_PreRender(object sender, EventArgs e)
        {
            if (pnlMoveMedia.Visible)
            {
                this.Page.SetFocus(pnlMoveMedia);
                this.Page.SetFocus(ddlMoveCategory);
                pnlMoveMedia.Focus();
            }

            // hfMainSelectedGallery must hold an integer by this point, or int.Parse throws during
            // rendering.
            lblImagesNumber.Text = DataAcess.GetNumberOfImages(int.Parse(hfMainSelectedGallery.Value)).ToString();

            pnlLastModGals.Visible = false;
            if (gvGalleryImages.Rows.Count > 0)
            {
                lblNoMediaItems.Visible = false;
                mediaItemsPerPage.Visible = true;

                // modify row coloumn count, cause of jeditable rows
                if (gvGalleryImages.FooterRow != null)
                {
                    // Collapses the footer into one cell spanning all columns. With 5 cells, the
                    // loop removes cells 4 down to 1, keeps cell 0 because it stops at i > 0, and
                    // gives that cell a ColumnSpan of 5.
                    int count = gvGalleryImages.FooterRow.Cells.Count;
                    for (int i = count - 1; i > 0; i--)

                       {

                        gvGalleryImages.FooterRow.Cells.RemoveAt(i);

                    }

                    gvGalleryImages.FooterRow.Cells[0].ColumnSpan = count;
                }

                // The first row cannot move up and the last row cannot move down, so those arrows
                // are hidden. With a single row, both arrows are hidden on that same row.
                LinkButton linkbtnUpFirst = (LinkButton)gvGalleryImages.Rows[0].FindControl("btnThumbSortUp");
                if (linkbtnUpFirst != null)
                {
                    linkbtnUpFirst.Visible = false;
                    linkbtnUpFirst.Dispose();
                }

                LinkButton linkbtnSortLast = (LinkButton)gvGalleryImages.Rows[gvGalleryImages.Rows.Count - 1].FindControl("btnThumbSortDown");
                if (linkbtnSortLast != null)
                {
                    linkbtnSortLast.Visible = false;
                    linkbtnSortLast.Dispose();
                }
            }
            else
            {
                lblNoMediaItems.Visible = true;
                lblNoMediaItems.Text = Localization.GetString("LanraVexGallery_User_ManageImages_NoMediaItems", LocalResourceFile);
                mediaItemsPerPage.Visible = false;
            }
        }

        protected void cbImageUploadResize_CheckedChanged(object sender, EventArgs e)
        {
            // The resize options are editable only while the resize checkbox is ticked.
            pnlImageUploadResize.Enabled = cbImageUploadResize.Checked;
        }
    }
}
