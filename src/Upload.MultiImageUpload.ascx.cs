/*
 * Handles per-language titles and descriptions for galleries and categories, a bulk import of
 * images that are waiting in the portal upload folder, and the tagging of imported media. The
 * localization handlers read the gallery id from hfMainSelectedGallery and the category id from
 * the selected gvCategories row, and they load or save one language at a time; "[ALL]" is never
 * stored. MultiImageUpload copies each pending file into the gallery folder and reads its EXIF
 * data. It then thumbnails, resizes and records the file, tags it, notifies, and finally posts a
 * journal entry. Every handler that saves clears the gallery cache afterwards so that readers see
 * the new text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;
using LanraVex.Modules.LanraVexGallery.Exif;
using Newtonsoft.Json;
using DNNLocalization = DotNetNuke.Services.Localization.Localization;



namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    { 
        //Localization    
        //Localization change Gallery Language    
        protected void btnGalleryLocalizationUpdate_Click(object sender, EventArgs e)
        {
            // "[ALL]" is not a language that can be stored, so with it selected nothing is saved
            // and no message is set, although the cache is still cleared below.
            if (ddlGalleryLocalizationSelectLanguage.SelectedValue != "[ALL]")
            {
                // Gallery text is either updated or inserted, depending on whether a row already
                // exists for this gallery, language and portal, so each combination keeps at most
                // one row.
                if (DataAcess.CheckForGalleryContentLocalization(Convert.ToInt32(hfMainSelectedGallery.Value), ddlGalleryLocalizationSelectLanguage.SelectedItem.Value, PortalId))
                {
                    // The description is HTML-decoded before storage, and the language's display
                    // text is saved alongside its culture code.
                    DataAcess.UpdateGalleryContentLocalization(Convert.ToInt32(hfMainSelectedGallery.Value), PortalId, ddlGalleryLocalizationSelectLanguage.SelectedItem.Value,
                        ddlGalleryLocalizationSelectLanguage.SelectedItem.Text, tbGalleryLocalizationTitle.Text, Server.HtmlDecode(txtGalleryLocalizationDescription.Text));
                }
                else
                {
                    DataAcess.InsertGalleryContentLocalization(Convert.ToInt32(hfMainSelectedGallery.Value), PortalId, ddlGalleryLocalizationSelectLanguage.SelectedItem.Value,
                        ddlGalleryLocalizationSelectLanguage.SelectedItem.Text, tbGalleryLocalizationTitle.Text, Server.HtmlDecode(txtGalleryLocalizationDescription.Text));
                }

                lblGallerLocalizationMessage.Text = DNNLocalization.GetString("UpdateMessage.Text", LocalResourceFile);
                lblGallerLocalizationMessage.CssClass = "NormalBold";
            }
            
            // Runs on every click, including the "[ALL]" case, so cached gallery output is rebuilt
            // from the database on the next request.
            CacheController.ClearGalleryCache();
        }

        /// <summary>
        /// All fields, including the rich-text editor's inner text, are cleared first, so a
        /// language that has no stored translation shows empty inputs instead of the previous
        /// language's text.
        /// </summary>
        protected void ddlGalleryLocalizationSelectLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            tbGalleryLocalizationTitle.Text = "";
            txtGalleryLocalizationDescription.Text = "";
            txtGalleryLocalizationDescription.RichText.Text = "";
            if (ddlGalleryLocalizationSelectLanguage.SelectedValue != "[ALL]")
            {
                if (DataAcess.CheckForGalleryContentLocalization(Convert.ToInt32(hfMainSelectedGallery.Value), ddlGalleryLocalizationSelectLanguage.SelectedItem.Value, PortalId))
                {
                    // Title and description are read by position, from the fifth and sixth columns
                    // of the first row; any change to the column order of the returned set would
                    // shift these values.
                    System.Data.DataSet d = DataAcess.GetGalleryContentLocalization(Convert.ToInt32(hfMainSelectedGallery.Value), ddlGalleryLocalizationSelectLanguage.SelectedItem.Value, PortalId);
                    tbGalleryLocalizationTitle.Text = d.Tables[0].Rows[0].ItemArray[4].ToString();
                    txtGalleryLocalizationDescription.Text = d.Tables[0].Rows[0].ItemArray[5].ToString();
                    // The DataSet is disposed of right after the two values are copied, because
                    // nothing else holds on to it.
                    d.Dispose();
                }
                
            }
                 
            
        }

     
        protected void btnGalleryLocalizationClose_Click(object sender, EventArgs e)
        {
            // Returns the management view to the galleries section and clears the grid selection,
            // so the next action does not act on the previously chosen gallery.
            ChangeManagmentSection("hfCurrentManagment_Galleries_Add");
            gvGalleries.SelectedIndex = -1;
        }



        protected void btnCategoryLocalizationClose_Click(object sender, EventArgs e)
        {
            // Re-enables the category controls and hides the localization panel before the row
            // selection is cleared.
            EnableCategories();
            pnlCategoryContentLocalization.Visible = false;
            gvCategories.SelectedIndex = -1;
        }

        /// <summary>
        /// Needs a selected row in gvCategories, because the category id comes from its
        /// SelectedDataKey. With no row selected there is no key to read, and the conversion below
        /// cannot run.
        /// </summary>
        protected void btnCategoryLocalizationUpdate_Click(object sender, EventArgs e)
        {

            // Unlike the gallery handler, choosing "[ALL]" here produces a red prompt asking for a
            // specific language instead of silently doing nothing.
            if (ddlCategoryLocalizationSelectLanguage.SelectedValue != "[ALL]")
            {
                // Uses the same upsert pattern as the gallery text, keyed on category, language
                // and portal.
                if (DataAcess.CheckForCategoryContentLocalization(Convert.ToInt32(gvCategories.SelectedDataKey.Value), ddlCategoryLocalizationSelectLanguage.SelectedItem.Value, PortalId))
                {
                    DataAcess.UpdateCategoryContentLocalization(Convert.ToInt32(gvCategories.SelectedDataKey.Value), PortalId, ddlCategoryLocalizationSelectLanguage.SelectedItem.Value,
                        ddlCategoryLocalizationSelectLanguage.SelectedItem.Text, tbCategoryLocalizationTitle.Text, Server.HtmlDecode(txtCategoryLocalizationDescription.Text));
                }
                else
                {
                    DataAcess.InsertCategoryContentLocalization(Convert.ToInt32(gvCategories.SelectedDataKey.Value), PortalId, ddlCategoryLocalizationSelectLanguage.SelectedItem.Value,
                        ddlCategoryLocalizationSelectLanguage.SelectedItem.Text, tbCategoryLocalizationTitle.Text, Server.HtmlDecode(txtCategoryLocalizationDescription.Text));
                }

                lblCategoryLocalizationUpdateMessage.Text = DNNLocalization.GetString("UpdateMessage.Text", LocalResourceFile);
                lblCategoryLocalizationUpdateMessage.CssClass = "NormalBold";
            }
            else
            {
                lblCategoryLocalizationUpdateMessage.Text = DNNLocalization.GetString("SelectLanguageMessage.Text", LocalResourceFile);
                lblCategoryLocalizationUpdateMessage.CssClass = "NormalRed";
            }

            CacheController.ClearGalleryCache();

        }

        /// <summary>
        /// Fills the inputs with the category's default name and description as a starting point
        /// for translation. Nothing is saved until Update is clicked.
        /// </summary>
        protected void btnCategoryLocalizationCopyDefault_Click(object sender, EventArgs e)
        {

            if (ddlCategoryLocalizationSelectLanguage.SelectedValue != "[ALL]")
            {
                tbCategoryLocalizationTitle.Text = DataAcess.SelectCatName(Convert.ToInt32(gvCategories.SelectedDataKey.Value));
                txtCategoryLocalizationDescription.Text = DataAcess.SelectCatDescription(Convert.ToInt32(gvCategories.SelectedDataKey.Value));
            }

        }

        /// <summary>
        /// Mirrors the gallery language switch: it clears the inputs, then loads any stored
        /// translation for the selected category and language.
        /// </summary>
        protected void ddlCategoryLocalizationSelectLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            tbCategoryLocalizationTitle.Text = "";
            txtCategoryLocalizationDescription.Text = "";
            txtCategoryLocalizationDescription.RichText.Text = "";
            if (ddlCategoryLocalizationSelectLanguage.SelectedValue != "[ALL]")
            {
                if (DataAcess.CheckForCategoryContentLocalization(Convert.ToInt32(gvCategories.SelectedDataKey.Value), ddlCategoryLocalizationSelectLanguage.SelectedItem.Value, PortalId))
                {
                    System.Data.DataSet d = DataAcess.GetCategoryContentLocalization(Convert.ToInt32(gvCategories.SelectedDataKey.Value), ddlCategoryLocalizationSelectLanguage.SelectedItem.Value, PortalId);
                    tbCategoryLocalizationTitle.Text = d.Tables[0].Rows[0].ItemArray[4].ToString();
                    txtCategoryLocalizationDescription.Text = d.Tables[0].Rows[0].ItemArray[5].ToString();
                    d.Dispose();
                }

            }

            
        }

        /// <summary>
        /// Imports every file that this user has staged for this module. Each accepted image is
        /// copied into the gallery folder, processed and inserted, and every staged file, accepted
        /// or not, is deleted afterwards. number counts the images inserted, and successerNumber
        /// ends up holding the id of the last one.
        /// </summary>
        protected void MultiImageUpload(object sender, EventArgs e)
        {
            string finalUri = string.Empty;
            // The round trip through Convert.ToInt32 normalizes the hidden-field text into a plain
            // integer folder name, for example "07" becomes "7", and it throws if the field is not
            // numeric.
            var categoryFolder = Convert.ToInt32(hfMainSelectedCategory.Value).ToString();
            var galleryFolder = Convert.ToInt32(hfMainSelectedGallery.Value).ToString();
            //Generate Directories if needed
            if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + @"LanraVexGallery\" + categoryFolder + @"\" + galleryFolder))
            {
                Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + @"LanraVexGallery\" + categoryFolder + @"\" + galleryFolder);
            }

            if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + @"Images\_Upload\"))
            {
                Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + @"Images\_Upload\");
            }


            finalUri = string.Empty;
            lblPathtoSave.Text = string.Empty;
            var dir = new DirectoryInfo(PortalSettings.HomeDirectoryMapPath.ToString() + @"Images\_Upload\");
            // Only files whose names start with "<ModuleId>_<UserId>_" are picked up. For example,
            // ModuleId 412 and UserId 5 match "412_5_*", so uploads from other users or module
            // instances are left alone.
            var smFiles = dir.GetFiles(ModuleId.ToString() + "_" + UserId.ToString() + "_*");
            var number = 0;
            var successerNumber = 0;
            var journalImageUrl = "";


            foreach (var fileInfo in smFiles)
            {

                // Removes the "Image_" marker and the module/user prefix (and the literal "591")
                // to get the stored name. For example, "412_5_Image_beach.jpg" becomes
                // "beach.jpg".
                var NewFileName = fileInfo.Name.Replace("Image_", "").Replace(ModuleId.ToString() + "_" + UserId.ToString() + "_", "").Replace("591", "");
                var ext = Path.GetExtension(NewFileName);
                // Because the extension is lowercased first, .jpg, .png and .gif are accepted in
                // any letter case. Any other file skips processing but is still deleted at the end
                // of the loop.
                if (ext.ToLower() == ".jpg" || ext.ToLower() == ".JPG" || ext.ToLower() == ".png" || ext.ToLower() == ".PNG" || ext.ToLower() == ".gif")
                {

                    var fileNumber = 1;
                    var fileTitle = "";
                    var baseFileName = Path.GetFileNameWithoutExtension(NewFileName);

                    // Picks a name that is not yet used, checking both the plain name and the name
                    // with the main-size suffix. For example, if beach.jpg exists, it tries
                    // beach1.jpg, then beach2.jpg, and so on. The name is always rebuilt from
                    // baseFileName, so the numbers never pile up.
                    while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + @"LanraVexGallery\" + categoryFolder + @"\" + galleryFolder + @"\" + NewFileName) || File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + @"LanraVexGallery\" + categoryFolder + @"\" + galleryFolder + @"\" + Path.GetFileNameWithoutExtension(NewFileName) + ZENVELIOConst.MainSizeFileNameExtension + ext))
                    {
                        NewFileName = baseFileName + fileNumber.ToString() + ext;
                        fileNumber++;
                    }

                        // The staged file is copied rather than moved; the staged copy is removed
                        // by the File.Delete at the end of the loop body.
                        File.Copy(PortalSettings.HomeDirectoryMapPath.ToString() + @"Images\_Upload\" + fileInfo.Name, PortalSettings.HomeDirectoryMapPath.ToString() + @"LanraVexGallery\" + categoryFolder + @"\" + galleryFolder + @"\" + NewFileName);
                        // From here on the image is addressed by its web path under the portal's
                        // HomeDirectory, and Server.MapPath turns that path back into a disk path
                        // whenever one is needed.
                        var SelectedURL = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + categoryFolder + "/" + galleryFolder + "/" + NewFileName;

                        finalUri = SelectedURL;

                        if (finalUri != "")
                        {
                            lblFileName.Text = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + categoryFolder + "/" + galleryFolder + "/" + NewFileName;

                            var metaData = string.Empty;
                            var latitude = 0f;
                            var longitude = 0f;

                            // Any failure while reading or parsing EXIF is swallowed. Latitude and
                            // longitude then stay 0, and metaData keeps whatever string was read
                            // before the failure, which may be empty.
                            try
                            {
                                metaData = ExifTagsManipulation.ReadExifData(Server.MapPath(finalUri));
                                var jsonResult = JsonConvert.DeserializeObject<ExifMetaData>(metaData);

                                if (jsonResult.GPSLatitude != null && jsonResult.GPSLongitude != null)
                                {
                                    // GPS values may use ':' or ';' as separators. Both are turned
                                    // into commas, so for example "51:30;26" splits into the three
                                    // parts degrees, minutes and seconds.
                                    jsonResult.GPSLatitude = jsonResult.GPSLatitude.Replace(':', ',').Replace(';', ',');
                                    jsonResult.GPSLongitude = jsonResult.GPSLongitude.Replace(':', ',').Replace(';', ',');

                                    string[] latitudesArray = jsonResult.GPSLatitude.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                    string[] longitudesArray = jsonResult.GPSLongitude.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                                    // Coordinates are converted only when both values have exactly
                                    // three parts; the reference fields are passed along to set
                                    // the hemisphere.
                                    if (latitudesArray.Length == 3 && longitudesArray.Length == 3)
                                    {
                                        latitude = MapsManipulation.ConvertDegreeAngleToDouble(double.Parse(latitudesArray[0]), double.Parse(latitudesArray[01]), double.Parse(latitudesArray[2]), jsonResult.GPSLatitudeRef);
                                        longitude = MapsManipulation.ConvertDegreeAngleToDouble(double.Parse(longitudesArray[0]), double.Parse(longitudesArray[01]), double.Parse(longitudesArray[2]), jsonResult.GPSLongitudeRef);
                                    }
                                }

                                var rotationValue = 0;
                                if (jsonResult != null && jsonResult.Orientation != null)
                                {
                                    if (int.TryParse(jsonResult.Orientation, out rotationValue))
                                    {
                                        // EXIF orientation 1 means the image is already upright,
                                        // so only values 2 to 8 trigger a rotation or flip of the
                                        // copied file.
                                        if (rotationValue > 1 && rotationValue < 9)
                                        {
                                            ExifTagsManipulation.FixImageOrientation(finalUri, rotationValue);
                                        }
                                    }
                                }

                            }
                            catch
                            {

                            }

                            if (cbAddWatermark.Checked)
                            {
                                // The stored transparency is treated as a percentage, so a setting
                                // of 50 is passed in as 0.5. The watermark is applied to the
                                // gallery copy at its web path, before any thumbnail or resize is
                                // made.
                                ImageCreation.AddWatermark(lblFileName.Text, ddlMiuWatermarkrSelect.SelectedValue, (Convert.ToSingle(portalSettings.WaterMarkTransparency) / 100), portalSettings.WaterMarkPosition, portalSettings.WaterMarkSize);
                            }

                            
                            // finalUri is replaced here by the path returned for a 150×150 main
                            // thumbnail. This value, and not the full image path, goes to
                            // InsertImage and to the notification.
                            finalUri = ImageCreation.GenerateMainThumb(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), NewFileName, Convert.ToInt32(hfMainSelectedCategory.Value), Int32.Parse(hfMainSelectedGallery.Value), 150, 150);
                            // The recorded file size defaults to the unresized copy; it is
                            // switched to the resized file only when the original is not kept.
                            var iFileInfo = new FileInfo(Server.MapPath(lblFileName.Text));

                            //resize original image
                            if (cbMultiUploadResize.Checked)
                            {

                                // The width and height text boxes are parsed with Int32.Parse
                                // outside the try block, so non-numeric input throws and ends the
                                // whole import at this image.
                                var resizedUrl = ImageCreation.ResizeMainImage(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), NewFileName, Convert.ToInt32(hfMainSelectedCategory.Value), Int32.Parse(hfMainSelectedGallery.Value), Int32.Parse(tbMultiImageUploadResizeWidth.Text), Int32.Parse(tbMultiImageUploadResizeHeight.Text));
                                // When a resize happens, the original is either kept and its path
                                // stored in fileTitle as the downloadable original, or it is
                                // deleted.
                                if (resizedUrl != ConstantStrings.NoResizeNecessary)
                                {
                                    if (cbMIUOriginalAsDownload.Checked)
                                    {
                                        fileTitle = lblFileName.Text; //save as title
                                    }
                                    else
                                    {
                                        File.Delete(Server.MapPath(lblFileName.Text));
                                    }

                                    // The image path now points to the resized copy, which is
                                    // named by inserting "_Resized" before the extension; for
                                    // example, beach.jpg becomes beach_Resized.jpg.
                                    lblFileName.Text = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + categoryFolder + "/" + galleryFolder + "/" + NewFileName.Insert(NewFileName.LastIndexOf('.'), "_Resized");
                                    if (!cbMIUOriginalAsDownload.Checked)
                                    {
                                        iFileInfo = new FileInfo(Server.MapPath(lblFileName.Text));
                                    }
                                }
                            }


                            number += 1;
                            // The journal uses the first imported image's final path as its
                            // picture, even when several images are posted.
                            if (string.IsNullOrEmpty(journalImageUrl))
                            {
                                journalImageUrl = lblFileName.Text;
                            }
                            // These are still empty when the image is inserted; they are filled
                            // only by GenerateAllThumbsForImage, which needs the new media id.
                            var thumb1 = ""; var thumb2 = ""; var thumb3 = "";

                            // The filename title is built in a fixed order: strip the extension,
                            // turn underscores and hyphens into spaces, then apply the case
                            // option. For example, "my_summer-trip.jpg" with option 3 becomes "My
                            // Summer Trip".
                            if (cbMultiImageUploadFilenameAsTitle.Checked)
                            {
                                tbMultiImageTitle.Text = NewFileName;
                                if (cbMultiImageUploadRemoveExtenzion.Checked)
                                {
                                    if (tbMultiImageTitle.Text.Contains("."))
                                    {
                                        tbMultiImageTitle.Text = tbMultiImageTitle.Text.Substring(0, tbMultiImageTitle.Text.LastIndexOf("."));
                                    }
                                }
                                if (cbMultiImageUploadTitleReplaceUnderscore.Checked)
                                {
                                    tbMultiImageTitle.Text = tbMultiImageTitle.Text.Replace("_", " ");
                                }
                                if (cbMultiImageUploadTitleReplaceMinus.Checked)
                                {
                                    tbMultiImageTitle.Text = tbMultiImageTitle.Text.Replace("-", " ");
                                }

                                if (rblMultiImageUploadFilenameTitleOptions.SelectedValue == "1")
                                {
                                    tbMultiImageTitle.Text = tbMultiImageTitle.Text.ToUpper();
                                }
                                else if (rblMultiImageUploadFilenameTitleOptions.SelectedValue == "2")
                                {
                                    tbMultiImageTitle.Text = tbMultiImageTitle.Text.ToLower();
                                }
                                else if (rblMultiImageUploadFilenameTitleOptions.SelectedValue == "3")
                                {
                                    // The title-case rules come from a fixed en-US culture rather
                                    // than the portal or user culture.
                                    var textInfo = new CultureInfo("en-US", false).TextInfo;
                                    tbMultiImageTitle.Text = textInfo.ToTitleCase(tbMultiImageTitle.Text);
                                }
                                else if (rblMultiImageUploadFilenameTitleOptions.SelectedValue == "4" && tbMultiImageTitle.Text.Length > 0)
                                {
                                    // Option 4 upper-cases only the first character and leaves the
                                    // rest as typed. The length check keeps an empty title from
                                    // failing on the index.
                                    tbMultiImageTitle.Text = tbMultiImageTitle.Text[0].ToString().ToUpper() + tbMultiImageTitle.Text.Substring(1);
                                }
                            }

                            // When metadata titles are on, they overwrite any filename title built
                            // above. If neither option is set, every image in the batch shares the
                            // title typed in tbMultiImageTitle.
                            if (cbMultiImageUploadTitleUseMetadata.Checked)
                            {
                                tbMultiImageTitle.Text = ExifTagsManipulation.GetSelectedExifMetaData(metaData, cblMultiImageUploadTitleUseMetadataOptions);
                            }

                            if(cbMultiImageUploadseExifMetadataDescription.Checked)
                            {
                                tbMultiImageDescription.Text = ExifTagsManipulation.GetSelectedExifMetaData(metaData, cbMultiImageUploadseExifMetadataDescriptionOptions);
                            }






                            // Returns the new media id, which the thumbnail generation, tagging,
                            // notification and journal steps all rely on.
                            successerNumber = DataAcess.InsertImage(PortalId, ModuleId, UserId, Int32.Parse(hfMainSelectedGallery.Value),
                                Int32.Parse(hfMainSelectedCategory.Value), tbMultiImageTitle.Text, tbMultiImageDescription.Text,
                                lblFileName.Text, finalUri, "",
                                thumb2, thumb3, "", ext,
                                tbMIImageUrl.Text, EnableApprove.ToString(), thumb1, fileTitle, null, iFileInfo.Length, metaData,
                                latitude, longitude, tbMultiImageSubtitle.Text);
                            // Generates the thumbnails against the final image path, which is the
                            // resized file when a resize was done.
                            ImageCreation.GenerateAllThumbsForImage(PortalId, ControlPath, Int32.Parse(hfMainSelectedGallery.Value), successerNumber, lblFileName.Text, out thumb1, out thumb2, out thumb3);

                            //tags
                            AddTagsToMedia(successerNumber, tbxMultiImagePictureTags);

                            

                            // A notification goes out only in community mode or for a user media
                            // manager, and only when approval notifications are turned on.
                            if (ModuleSettings.EnableCommunityMode || userMediaManager)
                            {
                                if (gravityGallerySettings.SendApproveNotification)
                                {
                                    Notifications.edsNotifications.SendNewMediaNotification(PortalId, UserInfo, ModuleId, successerNumber, "new image uploaded", finalUri);
                                }
                            }



                            // The image grid is rebound after each insert, so it reflects the
                            // images imported so far.
                            gvGalleryImages.DataBind();

                        }
                        else
                        {
                            lblSingleImageUploadMessage.Text = DNNLocalization.GetString("UploadFailed.Text", LocalResourceFile);
                        }

                }

                // Runs for every matched staged file, including ones rejected by extension, so the
                // staging folder holds none of this user's files for this module afterwards.
                File.Delete(PortalSettings.HomeDirectoryMapPath.ToString() + @"Images\_Upload\" + fileInfo.Name);
            }

            // The count shown is appended directly to the localized text, followed by a period.
            lblMultiImageUploadMessage.Text = DNNLocalization.GetString("UploadComplete.Text", LocalResourceFile) + number.ToString() + ".";
            lblMultiImageUploadMessage.CssClass = "NormalBold";
            // The gallery's last-modified time is set in UTC and the rotators are refreshed only
            // when at least one image was inserted.
            if (number > 0)
            {
                DataAcess.UpdateGalleryLastModified(Int32.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);

                RefreshRotatorIntegrations();
            }

            if (cbMUIPostToJournal.Checked && number > 0)
            {
                var IsProfile = false;
                // A non-zero module id in the gallery settings marks the journal post as a profile
                // post.
                if (gravityGallerySettings.ModuleID != 0)
                {
                    IsProfile = true;
                }

                Boolean DoAllPostToMe = true;
                try
                {
                    // Posts one journal entry for each selected security group. A single-image
                    // upload passes that image's id, while a batch passes 0 together with the
                    // image count.
                    foreach (ListItem li in lbGallerySocialSecurityGroups.Items)
                    {
                        if (li.Selected)
                        {
                            if (number == 1)
                            {
                                JournalControler.PostImageInfoToJournal(PortalSettings, ModuleId, TabId, UserId, ModuleSettings.ModuleToOpenDetails, ModuleSettings.ModuleToOpenGroupDetails, number, journalImageUrl, Convert.ToInt32(li.Value), successerNumber, Int32.Parse(hfMainSelectedGallery.Value), lblSelectedGalleryName.Text, IsProfile);
                            }
                            else
                            {
                                JournalControler.PostImageInfoToJournal(PortalSettings, ModuleId, TabId, UserId, ModuleSettings.ModuleToOpenDetails, ModuleSettings.ModuleToOpenGroupDetails, number, journalImageUrl, Convert.ToInt32(li.Value), 0, Int32.Parse(hfMainSelectedGallery.Value), lblSelectedGalleryName.Text, IsProfile);
                            }
                            // Once any group has been posted to, the fallback post without a group
                            // below is skipped.
                            DoAllPostToMe = false;
                        }

                    }
                }
                catch
                {

                }

                try
                {
                    // With no groups selected, a single post is made with group 0. Errors in
                    // either posting block are swallowed, so the upload result shown is not
                    // affected.
                    if (DoAllPostToMe == true)
                    {
                        if (number == 1)
                        {
                            JournalControler.PostImageInfoToJournal(PortalSettings, ModuleId, TabId, UserId, ModuleSettings.ModuleToOpenDetails, ModuleSettings.ModuleToOpenGroupDetails, number, journalImageUrl, 0, successerNumber, Int32.Parse(hfMainSelectedGallery.Value), lblSelectedGalleryName.Text, IsProfile);
                        }
                        else
                        {
                            JournalControler.PostImageInfoToJournal(PortalSettings, ModuleId, TabId, UserId, ModuleSettings.ModuleToOpenDetails, ModuleSettings.ModuleToOpenGroupDetails, number, journalImageUrl, 0, 0, Int32.Parse(hfMainSelectedGallery.Value), lblSelectedGalleryName.Text, IsProfile);
                        }
                    }
                }
                catch
                {

                }
            }



        }

       


       

      

        /// <summary>
        /// Splits the comma-separated tags, trims each one, removes invalid hex characters and
        /// drops empty or repeated entries. Matching is case-sensitive, so "sun, Sea,sun, " yields
        /// "sun" and "Sea". Each tag is inserted, and it is linked to the media only when InsertTag
        /// returns a non-zero id.
        /// </summary>
        private void AddTagsToMedia(int idMedia, TextBox tbxGallerySearch)
        {
            var tags = tbxGallerySearch.Text.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            var cleanTags = new List<string>();
            var cleanTag = string.Empty;

            foreach (var tag in tags)
            {
                cleanTag = StringHelpers.CleanInvalidHexadecimalChars(tag.Trim());
                if (cleanTag.Length > 0 && !cleanTags.Contains(cleanTag))
                {
                    cleanTags.Add(cleanTag);
                }
            }

            foreach (var tag in cleanTags)
            {
                var tagModel = new Models.Tag()
                {
                    Name = tag,
                    PortalId = PortalId
                };
                var idTag = TagController.InsertTag(tagModel);

                if (idTag != 0)
                {
                    TagController.AddTagToMedia(idTag, idMedia);
                }
            }
        }

        /// <summary>
        /// Removes every existing tag link for the media first, so the resulting set matches the
        /// text box exactly. It then re-adds the tags with the same cleaning rules as
        /// AddTagsToMedia.
        /// </summary>
        private void ReplaceMediaTags(int idMedia, TextBox tbxGallerySearch)
        {
            TagController.DeleteAllMediaTags(idMedia);

            var tags = tbxGallerySearch.Text.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            var cleanTags = new List<string>();
            var cleanTag = string.Empty;

            foreach (var tag in tags)
            {
                cleanTag = StringHelpers.CleanInvalidHexadecimalChars(tag.Trim());
                if (cleanTag.Length > 0 && !cleanTags.Contains(cleanTag))
                {
                    cleanTags.Add(cleanTag);
                }
            }

            foreach (var tag in cleanTags)
            {
                var tagModel = new Models.Tag()
                {
                    Name = tag,
                    PortalId = PortalId
                };
                var idTag = TagController.InsertTag(tagModel);

                if (idTag != 0)
                {
                    TagController.AddTagToMedia(idTag, idMedia);
                }
            }

            // Runs only after the new links exist, so a tag that stays in the new list is already
            // linked again when this cleanup is called.
            TagController.DeleteUnsuedTags();
        }

    }
}
