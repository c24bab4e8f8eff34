/*
 * Handles postback events of the gallery upload control: stepping back between management
 * sections, and importing photos from Facebook or Flickr into the gallery currently selected.
 * Choosing Facebook builds a login link and fills a dropdown of saved accounts. Each dropdown
 * value is an account serialized as JSON, and later handlers deserialize it to reach the token.
 * Selecting an account loads its albums into a checkbox list. The import button then downloads
 * each photo of every checked album into the gallery folder, reads its EXIF and GPS data, makes
 * thumbnails and inserts a database record, taking category and gallery ids from hidden fields.
 */
using System;
using DotNetNuke.Framework;
using DotNetNuke.Entities.Host;
using System.IO;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Drawing2D;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Modules;
using LanraVex.Modules.LanraVexGallery.Exif;
using System.Text;
using System.Collections.Generic;
using LanraVex.Modules.LanraVexGallery.Common;
using System.Linq;
using System.Web.UI.HtmlControls;
using LanraVex.Modules.LanraVexGallery.Facebook;
using Facebook;
using LanraVex.Modules.LanraVexGallery.ApiIntegration;
using System.Net;
using System.Runtime.Serialization.Json;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {
        #region EventsHandlers

        /// <summary>
        /// Moves one level back up the section chain, chosen by the hidden field that records the
        /// current section; both the upload panel and media management return to the gallery add
        /// section, and any unlisted value leaves the view unchanged.
        /// </summary>
        protected void btnBackManagment_Click(object sender, EventArgs e)
        {
            switch (hfCurrentManagment.Value)
            {
                case "hfCurrentManagment_Galleries_Add":
                    ChangeManagmentSection("hfCurrentManagment_Galleries_Select");
                    break;
                case "hfCurrentManagment_Media_Manage":
                    ChangeManagmentSection("hfCurrentManagment_Galleries_Add");
                    break;
                case "hfCurrentManagment_Media_Edit":
                    ChangeManagmentSection("hfCurrentManagment_Media_Manage");
                    break;
                case "pnlUpload":
                    ChangeManagmentSection("hfCurrentManagment_Galleries_Add");
                    break;
            }
        }

        /// <summary>
        /// When the first select parameter is null the select is cancelled, so the data source runs
        /// no select method and the grid binds nothing.
        /// </summary>
        protected void odsGalleryImages_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            if (e.InputParameters[0] == null)
            {
                e.Cancel = true;
            }

        }

        protected void rblVideoUploadTypeSelect_PreRender(object sender, EventArgs e)
        {
            // In community mode the option with value WistiaVideo and its title label are rendered
            // with a disabled attribute; the FindByValue check leaves a list without that option
            // untouched.
            if (ModuleSettings.EnableCommunityMode && rblVideoUploadTypeSelect.Items.FindByValue("WistiaVideo") != null)
            {
                rblVideoUploadTypeSelect.Items.FindByValue("WistiaVideo").Attributes["disabled"] = "disabled";
                lblWistiaTitle.Attributes["disabled"] = "disabled";
            }
        }
        #endregion

        #region SocialMediaImportEvents
        protected void rblSocialMediaImportSourceSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Value "1" means Facebook; every other value is handled as Flickr.
            if (rblSocialMediaImportSourceSelect.SelectedValue == "1")
            {//facebook

                divImportFromFacebook.Visible = true;
                divImportFromFlickr.Visible = false;
                divImportFromFlickrSettings.Visible = false;


                var fb = new FacebookClient();
                // The state is Base64 of UTF-8 JSON holding the return URL plus a new GUID, so
                // each generated link carries a different state value.
                var state =
                    Convert.ToBase64String(
                        Encoding.UTF8.GetBytes(
                            fb.SerializeJson(new
                                {
                                   returnUrl = DotNetNuke.Common.Globals.AddHTTP(Request.Url.Authority+"/DesktopModules/LanraVexGallery/FacebookImport.aspx?mid=" + ModuleId + "&uid=" + UserId),
                                    
                                    someState = Guid.NewGuid().ToString()
                                }
                                )));
                // Requests an authorization code that is sent back to the import page, with the
                // module id and user id in its query string.
                var uri = fb.GetLoginUrl(new
                {
                    client_id = portalSettings.FacebookAppID,
                    client_secret = portalSettings.FacebookAppSecret,
                    redirect_uri = DotNetNuke.Common.Globals.AddHTTP(Request.Url.Authority+"/DesktopModules/LanraVexGallery/FacebookImport.aspx?mid=" + ModuleId + "&uid=" + UserId),
                                
                    response_type = "code",
                    scope = "user_photos,offline_access,publish_stream,read_stream",
                    state = state
                });
                hlConnectToFacebook.NavigateUrl = uri.AbsoluteUri;
                // Accounts are looked up by the key moduleId_userId; each dictionary key is the
                // account's JSON, which ToDictionary requires to be unique and throws on if two
                // accounts serialize identically.
                ddlFacebookAccounts.DataSource = DataAcess.GetFacebookAccounts(ModuleId + "_" + UserId).ToDictionary(fb.SerializeJson, account => account.Id);
                ddlFacebookAccounts.DataBind();
                // No change event fires for the default selection, so albums for the first account
                // are loaded directly; passing nulls works because the handler never reads its
                // arguments.
                if (ddlFacebookAccounts.Items.Count > 0)
                {
                    ddlFacebookAccounts_SelectedIndexChanged(null, null);
                }

            }
            else
            {

                // The Facebook settings panel is hidden as well, so album choices from an earlier
                // Facebook selection do not stay on screen.
                divImportFromFacebook.Visible = false;
                divImportFromFlickr.Visible = true;
                divImportFromFacebookSettings.Visible = false;

            }
        }

        //FACEBOOK
        protected void ddlFacebookAccounts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedValue is the account JSON bound above; it supplies the id, token and data
            // source for the album request.
            var token = JSONHelper.Deserialize<FacebookAccessTokenInfo>(ddlFacebookAccounts.SelectedValue);

            //get user albums
            FacebookAlbumInfo albums = FacebookApi.GetAlbumList(token.Id, token.Token, false, token.SocialMediaStreamDataSource, SocialMediaStream.SocialMediaStreamThumbnailSize.large);

            // With no albums returned, the settings panel and album list are left as they were
            // rather than cleared.
            if (albums != null && albums.Data.Count > 0)
            {
                divImportFromFacebookSettings.Visible = true;

                cblFacebookSelectAlbums.DataSource = albums.Data;
                cblFacebookSelectAlbums.DataBind();
            }

        }

        protected void cbFacebookImportAllAlbums_CheckedChanged(object sender, EventArgs e)
        {
            // The per-album selection row is shown only while "import all" is unchecked.
            trFacbookImportalbumSelection.Visible = !cbFacebookImportAllAlbums.Checked;
        }

        protected void lbFacebookStartImport_Click(object sender, EventArgs e)
        {
            // Importing all albums just checks every item, so the loop below treats both modes the
            // same way.
            if (cbFacebookImportAllAlbums.Checked)
            {
                foreach (ListItem item in cblFacebookSelectAlbums.Items)
                {
                    item.Selected = true;
                }
            }

            // Counts only photos that passed the extension and file name checks and got a main
            // thumbnail.
            int importedCtr = 0;
            //for each check album
            foreach (ListItem item in cblFacebookSelectAlbums.Items)
            {
                if (item.Selected)
                {
                    
                    // The same account JSON is deserialized again for each album; the result is
                    // identical every time.
                    var token = JSONHelper.Deserialize<FacebookAccessTokenInfo>(ddlFacebookAccounts.SelectedValue);
                    var photos = FacebookApi.GetAlbumPhotos(item.Value, token.Token, token.Id);

                    if (photos != null && photos.Data != null && photos.Data.Count > 0)
                    {
                        // Convert.ToInt32 throws FormatException if the hidden fields hold
                        // non-numeric text, which aborts the import at this album.
                        int categoryId = Convert.ToInt32(hfMainSelectedCategory.Value);
                        int galleryId = Convert.ToInt32(hfMainSelectedGallery.Value);
                        // For example, category 12 and gallery 34 give GalleriesDefaultFolder +
                        // "12/34", relative to the portal home directory.
                        string galleryFolder = PathConsts.GalleriesDefaultFolder + categoryId.ToString() + "/" + galleryId.ToString();

                        // The folder is created on the first album that has photos and reused
                        // afterwards.
                        if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath + galleryFolder))
                        {
                            Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath + galleryFolder);

                        }
                        foreach (var photo in photos.Data)
                        {

                            if (photo.Images != null && photo.Images.Count > 0)
                            {
                                string fileToCheckForThumb = string.Empty;

                                // The file name comes from the Picture URL with its query string
                                // removed, so ".../abc_n.jpg?x=1" becomes "abc_n.jpg" before
                                // cleaning.
                                string fileName = photo.Picture.ToString();
                                if (fileName.Contains("?"))
                                {
                                    fileName = fileName.Substring(0, fileName.IndexOf("?"));
                                }
                                fileName = Path.GetFileName(fileName);
                                fileName = fileName.CleanFileName();

                                string extension = Path.GetExtension(fileName);
                                // Only these five extensions are imported, compared
                                // case-insensitively; other photos are skipped and not counted.
                                if (extension.ToLower() == ".jpg" || extension.ToLower() == ".png" || extension.ToLower() == ".gif" || extension.ToLower() == ".jpeg" || extension.ToLower() == ".bmp")
                                {
                                    // Continues only when CheckForFileName returns false for this
                                    // gallery and virtual path; GetAvailableFilename then picks
                                    // the name actually used in the folder.
                                    if (!DataAcess.CheckForFileName(galleryId, PortalSettings.HomeDirectory + galleryFolder + "/" + fileName))
                                    {

                                        fileName = LanraVex.Modules.LanraVexGallery.Common.FileManagment.GetAvailableFilename(fileName, PortalSettings.HomeDirectoryMapPath + galleryFolder + "/");

                                        
                                        string newFileName = PortalSettings.HomeDirectory + galleryFolder + "/" + fileName;

                                        using (System.Net.WebClient client = new System.Net.WebClient())
                                        {
                                            // Downloads the image ordered first by
                                            // GetFacebookImageWidth in descending order to the
                                            // mapped physical path; a download exception ends the
                                            // whole import and keeps photos already imported.
                                            client.DownloadFile(photo.Images.OrderByDescending(GetFacebookImageWidth).First().Source, Server.MapPath(newFileName));
                                        }


                                        string filename = PortalSettings.HomeDirectory.ToString() + galleryFolder + "/" + fileName;
                                        float latitude = 0f;
                                        float longitude = 0f;


                                        // Latitude and longitude start at zero and are filled by
                                        // reference from the file's GPS tags.
                                        string ExifTags = ExifTagsManipulation.GetExifAndGPSMetada(filename, ref latitude, ref longitude);

                                        // Builds a 150 by 150 main thumbnail; the string "error"
                                        // signals failure, and then no record is inserted and the
                                        // counter is not raised.
                                        fileToCheckForThumb = ImageCreation.GenerateMainThumb(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), fileName, Convert.ToInt32(hfMainSelectedCategory.Value), Int32.Parse(hfMainSelectedGallery.Value), 150, 150);


                                        if (fileToCheckForThumb != "error")
                                        {

                                            FileInfo fi = new FileInfo(Server.MapPath(newFileName));



                                            //Insert Image
                                            string message = "";
                                            string message2 = string.Empty;
                                            string message3 = string.Empty;

                                            // The caption comes from the photo name, with an empty
                                            // string when it is null, the date is today's short
                                            // date string, approval follows EnableApprove, and the
                                            // size is the downloaded file's length.
                                            int imageID = DataAcess.InsertImage(PortalId, ModuleId, UserId, int.Parse(hfMainSelectedGallery.Value), int.Parse(hfMainSelectedCategory.Value), photo.Name ?? "", "", newFileName, fileToCheckForThumb, DateTime.Today.ToShortDateString(), message2, message3, "", extension, "", EnableApprove.ToString(), message, "", null, fi.Length, ExifTags, latitude, longitude, "Image");

                                            // The gallery's last-modified time is stamped in UTC
                                            // after every inserted image, not once per import.
                                            DataAcess.UpdateGalleryLastModified(Int32.Parse(hfMainSelectedGallery.Value), System.DateTime.UtcNow);

                                            // Needs the new image id, so it can only run after the
                                            // insert.
                                            ImageCreation.GenerateAllThumbsForImage(this.PortalId, this.ControlPath, Int32.Parse(hfMainSelectedGallery.Value), imageID, newFileName, out message, out message2, out message3);

                                            importedCtr++;
                                        }
                                    }

                                }

                            }

                        }
                    }

                }
            }

            // Runs once after all albums so rotator integrations and the image grid reflect every
            // newly inserted image.
            RefreshRotatorIntegrations();
            gvGalleryImages.DataBind();

            // The localized format string receives the imported count as its first argument.
            lblFacebookImportMessage.Text = string.Format(Localization.GetString("ImportedSucceeded.Text", LocalResourceFile), importedCtr);
            lblFacebookImportMessage.CssClass = "Success";
        }





        //FLICKR
        protected void btnCheckFlickUsername_Click(object sender, EventArgs e)
        {
            // Album settings are shown only after the username is confirmed through the Flickr
            // API.
            if (FlickrApi.CheckUserName(portalSettings.FlickrApiKey, tbxFlickrUsername.Text))
            {
                divImportFromFlickrSettings.Visible = true;
                lblFlickUsernameError.Visible = false;

                List<Photoset> flickAlbums = FlickrApi.GetUserAlbums(portalSettings.FlickrApiKey, tbxFlickrUsername.Text, false);
                if (flickAlbums != null && flickAlbums.Count > 0)
                {
                    // Both branches default to importing all albums and call the change handler
                    // directly, because setting Checked in code raises no event; with no albums
                    // the checkbox is disabled so it cannot be unchecked.
                    cbFlickrImportAllalbums.Checked = true;
                    cbFlickrImportAllalbums.Enabled = true;
                    cbFlickrImportAllalbums_CheckedChanged(null, null);
                    cblFlickrSelectAlbums.DataSource = flickAlbums;
                    cblFlickrSelectAlbums.DataBind();
                }
                else
                {
                    cbFlickrImportAllalbums.Checked = true;
                    cbFlickrImportAllalbums.Enabled = false;
                    cbFlickrImportAllalbums_CheckedChanged(null, null);
                }


            }
            else
            {
                // An unrecognized username hides the album settings and shows the username error.
                divImportFromFlickrSettings.Visible = false;
                lblFlickUsernameError.Visible = true;
            }
        }




        #endregion
    }
}
