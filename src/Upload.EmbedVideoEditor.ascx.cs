/*
 * Handles the edit panel for embedded videos in the gallery's upload control. The two cancel
 * handlers hide the editors and bring back the media manager, image uploader and media listing.
 * The save handler can first replace the thumbnail in one of three ways: an uploaded image, a copy
 * of a bundled standard image, or an image fetched from the video host named in lblEVEInfo. It
 * then builds the thumbnail set and stores the new path, saves the text fields and tags, stamps
 * the gallery as modified, rebinds the grid and clears the gallery cache. Each file path is built
 * from the hidden fields hfMainSelectedCategory and hfMainSelectedGallery as
 * LanraVexGallery/category/gallery/ under the portal home directory.
 */
using System;
using System.Collections.Generic;
using DotNetNuke;
using DotNetNuke.Entities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Localization;
using System.IO;
using System.Drawing.Imaging;
using System.Data;
using System.Xml.XPath;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Net;
using DotNetNuke.Entities.Users;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Web.Hosting;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {
        /// <summary>
        /// Leaves the video editor without saving. It unticks both thumbnail and startup-image
        /// checkboxes so the next edit starts clean, and sets SelectedIndex to -1 so no grid row
        /// stays selected.
        /// </summary>
        protected void btnFlashEditorCancel_Click(object sender, EventArgs e)
        {
            cbVideoEditAddNewThumbnail.Checked = false;
            pnlVideoEdit.Visible = false;
            pnlImageUploadContainer.Visible = true;
            pnlVideoUploadContainer.Visible = false;
            pnlAudioUploadContainer.Visible = false;
            pnlAudioEdit.Visible = false;
            cbVideoEditAddNewStartupImage.Checked = false;
            pnlMediaManagerWrapper.Visible = true;
            pnlImageUploadContainer.Visible = true;
            pnlMediaListingWrapper.Visible = true;
           
            gvGalleryImages.SelectedIndex = -1;

        }
        /// <summary>
        /// Leaves the embedded-video editor without saving. It unticks the replace-thumbnail box
        /// and shows the image uploader and listing again, the same layout the save handler ends
        /// with.
        /// </summary>
        protected void btnEMbedVideoEditCancel_Click(object sender, EventArgs e)
        {
            cbEVEReplaceThumbnail.Checked = false;
            pnlVideoUploadContainer.Visible = false;
            pnlAudioUploadContainer.Visible = false;
            pnlImageUploadContainer.Visible = true;
            pnlMediaListingWrapper.Visible = true;
            pnlEmbedVideoEdit.Visible = false;
            pnlMediaManagerWrapper.Visible = true;
            pnlImageUploadContainer.Visible = true;
            pnlMediaListingWrapper.Visible = true;
            gvGalleryImages.SelectedIndex = -1;
        }
        /// <summary>
        /// Saves the embedded-video editor. Thumbnail work happens only when cbEVEReplaceThumbnail
        /// is ticked, and it finishes before the record's text fields are written. Three paths
        /// return early with a red message and write nothing to the database: a missing or
        /// non-image upload, and a Wistia thumbnail that cannot be had.
        /// </summary>
        protected void bntEmbedVideoEditSave_Click(object sender, EventArgs e)
        {
            // Convert.ToInt32 throws if the hidden field holds an empty or non-numeric value, so a
            // broken postback stops here before anything changes.
            int MediaID = Convert.ToInt32(hfEditorMediaID.Value);
            string ThumbFileName = "";
            string ThumbPath = "";
            bool isValid = true;
            if (cbEVEReplaceThumbnail.Checked)
            {
                string galleryFolderMapPath = PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/";
                // The category and gallery come from hidden fields posted by the client. Any path
                // that resolves outside the LanraVexGallery root raises an exception here, before
                // the old thumbnails are deleted.
                if (!IsInsideGalleryRoot(galleryFolderMapPath))
                {
                    throw new ArgumentException("Invalid gallery folder.");
                }
                // The upload is checked before the delete on the next statement, so choosing NEW
                // with no file, or with a file that is not an image, leaves the existing thumbnail
                // alone.
                if (rblEmbedVideoEditChangeThumb.SelectedValue == "NEW" && !(fuEVEReplaceThumb.HasFile && IsImageFileName(fuEVEReplaceThumb.FileName)))
                {
                    lblEmbedVideoEditorMessage.Text = Localization.GetString("lblVideoUploadSelectImage", LocalResourceFile);
                    lblEmbedVideoEditorMessage.CssClass = "NormalRed";
                    return;
                }
                //Delete old 
                DataAcess.DeleteGravityThumbCreated(MediaID);

                if (rblEmbedVideoEditChangeThumb.SelectedValue == "NEW")
                {
                    if (fuEVEReplaceThumb.HasFile)
                    {
                        // GetFileName removes any folder part the browser sent.
                        // GetAvailableFilename is given the gallery folder so it can pick a name
                        // for the new file.
                        string uploadFileName = Common.FileManagment.GetAvailableFilename(System.IO.Path.GetFileName(fuEVEReplaceThumb.FileName), galleryFolderMapPath);
                        string uploadMapPath = PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + uploadFileName;
                        // The final name and the mapped path are checked again. If any check
                        // fails, nothing is saved and ThumbPath stays empty.
                        isValid = fuEVEReplaceThumb.HasFile && IsImageFileName(uploadFileName) && IsInsideGalleryRoot(uploadMapPath);
                        if (isValid)
                        {
                            fuEVEReplaceThumb.SaveAs(uploadMapPath);
                            ThumbPath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + uploadFileName;
                        }
                    }
                }
                else if (rblEmbedVideoEditChangeThumb.SelectedValue == "STANDARD")
                {
                    // ThumbPath first holds the app-relative URL of the bundled image so
                    // Server.MapPath can find the source. It is replaced later by the copy's URL
                    // in the gallery folder.
                    ThumbPath = ControlPath + "/Images/MediaThumbs/" + ddlEVESTandardThumbList.SelectedValue.ToString();
                    int nameAppend = 1;
                    ThumbFileName = ddlEVESTandardThumbList.SelectedValue.ToString();
                    string thumbNameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(ThumbFileName), thumbExt = System.IO.Path.GetExtension(ThumbFileName);
                    // Picks a name that is free in the gallery folder. Example: if play.png exists
                    // it tries play1.png, then play2.png. The number is added to the original base
                    // name each time, so suffixes do not pile up.
                    while (System.IO.File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + ThumbFileName))
                    {
                        ThumbFileName = thumbNameWithoutExt + nameAppend.ToString() + thumbExt;
                        nameAppend++;
                    }
                    string standardThumbToCopy = Server.MapPath(ThumbPath);
                    System.IO.File.Copy(standardThumbToCopy, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + ThumbFileName);
                    ThumbPath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + ThumbFileName;
                }
                else if (rblEmbedVideoEditChangeThumb.SelectedValue == "EXISTING")
                {
                    string url = "";
                    string urlToDownload = tbEmbedVideoEditUrl.Text;
                    // The video id is cut out of tbEmbedVideoEditUrl with plain string searches
                    // and becomes the local .jpg name. URLs with a query string and URLs without
                    // one are cut differently.
                    if (lblEVEInfo.Text == "YOUTUBE")
                    {
                        if (tbEmbedVideoEditUrl.Text.Contains("?"))
                        {
                            // Takes the text that begins five characters after where "v=" starts.
                            // It then cuts at the first "&" or, when there is none, at the first
                            // "?".
                            ThumbFileName = tbEmbedVideoEditUrl.Text.Substring(tbEmbedVideoEditUrl.Text.IndexOf("v=") + 5);
                            if (ThumbFileName.Contains("&"))
                            {
                                url = ThumbFileName.Remove(ThumbFileName.IndexOf("&"));
                            }
                            else
                            {
                                url = ThumbFileName.Split('?')[0];
                            }
                            ThumbFileName = url.Substring(url.LastIndexOf("/") + 1);
                            // Rewrites the known watch-URL prefixes into the img.youtube.com/vi/
                            // form, so adding "/default.jpg" gives the image address.
                            url = url.Replace("https://watch", "https://img.youtube.com/vi/");
                            url = url.Replace("https://www.youtube.com/watch?v=", "https://img.youtube.com/vi/");
                            url = url.Replace("wwwwatch", "https://img.youtube.com/vi/");
                            urlToDownload = url + "/default.jpg";
                            ThumbPath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + ThumbFileName + ".jpg";
                            try
                            {
                                WebClient webClient = new WebClient();
                                // Downloads straight to the file-system path of ThumbPath in the
                                // gallery folder, so the saved file and the stored URL point at
                                // the same file.
                                webClient.DownloadFile(urlToDownload, HostingEnvironment.MapPath(ThumbPath));
                                webClient.Dispose();
                            }
                            catch (Exception)
                            {
                                // Any failure of the default.jpg download triggers one retry with
                                // hqdefault.jpg to the same target. If that also fails, the
                                // exception propagates out of the handler.
                                urlToDownload = urlToDownload.Replace("/default.jpg", "/hqdefault.jpg");
                                WebClient webClient = new WebClient();
                                webClient.DownloadFile(urlToDownload, HostingEnvironment.MapPath(ThumbPath));
                                webClient.Dispose();
                            }
                        }
                        else
                        {
                            ThumbFileName = tbEmbedVideoEditUrl.Text.Substring(tbEmbedVideoEditUrl.Text.IndexOf("v=") + 5);
                            // Here the id runs up to the first "&" and then the first "#". Only
                            // hqdefault.jpg is tried.
                            url = ThumbFileName.Split('&')[0];

                            if (url.Contains("#"))
                            {
                                url = url.Remove(url.IndexOf("#"));
                            }

                            ThumbFileName = url.Substring(url.LastIndexOf("/") + 1);
                            url = url.Replace("https://watch?v=", "https://img.youtube.com/vi/");
                            url = url.Replace("https://www.youtube.com/watch?v=", "https://img.youtube.com/vi/");
                            url = url + "/hqdefault.jpg";
                            WebClient webClient = new WebClient();
                            webClient.DownloadFile(url, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + ThumbFileName + ".jpg");
                            ThumbPath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + ThumbFileName + ".jpg";
                            webClient.Dispose();
                        }

                    }
                    else if (lblEVEInfo.Text == "VIMEO")
                    {
                        // The Vimeo id is the last path segment of tbEmbedEditURL, cut at the
                        // first "&". ThumbPath is set to the gallery folder URL and passed in
                        // along with ThumbFileName by ref. The return value becomes ThumbPath, and
                        // ThumbFileName is reset below from whatever ThumbPath ends up being.
                        string vimeoId = tbEmbedEditURL.Text.Substring(tbEmbedEditURL.Text.LastIndexOf("/") + 1);
                        if (vimeoId.Contains("&"))
                        {
                            vimeoId = vimeoId.Substring(0, vimeoId.IndexOf("&"));
                        }
                        ThumbPath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/";
                        ThumbPath = LanraVex.Modules.LanraVexGallery.ApiIntegration.VimeoAPI.DownloadVideoThumbnail(ThumbPath, ref ThumbFileName, vimeoId, false, PortalSettings.PortalAlias.HTTPAlias);

                    }
                    else if (lblEVEInfo.Text == "DailyMotion")
                    {
                        // The DailyMotion id is the last path segment, cut at the first "&" and
                        // then at the first "?". It is used both in the thumbnail service URL and
                        // as the local file name.
                        ThumbFileName = tbEmbedEditURL.Text.Substring(tbEmbedEditURL.Text.LastIndexOf("/") + 1);
                        if (ThumbFileName.Contains("&"))
                        {
                            ThumbFileName = ThumbFileName.Substring(0, ThumbFileName.IndexOf("&"));
                        }
                        if (ThumbFileName.Contains("?"))
                        {
                            ThumbFileName = ThumbFileName.Remove(ThumbFileName.IndexOf("?"));
                        }
                        url = "http://www.dailymotion.com/thumbnail/video/" + ThumbFileName;
                        WebClient webClient = new WebClient();
                        webClient.DownloadFile(url, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + ThumbFileName + ".jpg");
                        ThumbPath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + ThumbFileName + ".jpg";
                        webClient.Dispose();
                    }
                    else if (lblEVEInfo.Text == "VIDYARD")
                    {
                        // Takes the text that starts eight characters after the last "/" and keeps
                        // it up to the next "/" and the next "&". That value becomes both the
                        // remote .jpg name and the local one.
                        string uuid = tbEmbedEditURL.Text.Substring(tbEmbedEditURL.Text.LastIndexOf("/") + 8);
                        uuid = uuid.Split('/')[0];
                        if (uuid.Contains("&"))
                        {
                            uuid = uuid.Remove(uuid.IndexOf("&"));
                        }
                        url = "http://play.vidyard.com/" + uuid + ".jpg";
                        WebClient webClient = new WebClient();
                        webClient.DownloadFile(url, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + uuid + ".jpg");
                        ThumbPath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + uuid + ".jpg";
                        webClient.Dispose();
                    }
                    else if (lblEVEInfo.Text.StartsWith("Wistia"))
                    {
                        // The Wistia id comes from the stored ShortEmbedUrl, not from the text
                        // boxes, so it reflects the saved record rather than unsaved edits.
                        var gm = DataAcess.LoadSingleMediaWithInfo(MediaID, "");
                        string uuid = gm.ShortEmbedUrl.Substring(gm.ShortEmbedUrl.LastIndexOf("/") + 1) ;

                        ThumbPath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/";
                        ThumbPath = LanraVex.Modules.LanraVexGallery.ApiIntegration.WistiaAPI.DownloadVideoThumbnail(ThumbPath, ref ThumbFileName, uuid, false);
                        // An empty result means no thumbnail could be obtained. The handler stops
                        // with a message before GenerateAllThumbsForImage and before any database
                        // update of the media.
                        if (String.IsNullOrEmpty(ThumbPath))
                        {
                            lblEmbedVideoEditorMessage.Text = Localization.GetString("WISTIA_THUMBNAIL_NOT_AVAILABLE", LocalResourceFile);
                            lblEmbedVideoEditorMessage.CssClass = "NormalRed";
                            return;

                        }
                    }
                }
                string ThumbUrlFromDB = ThumbPath;
                string destinationThumbPathForAddFile = "";
                string destinationThumbUrlForDB = "";
                // Builds the gallery's thumbnail sizes from ThumbPath. The three out values
                // overwrite the locals, including the ThumbUrlFromDB value set just above, and
                // none of them is used afterwards.
                ImageCreation.GenerateAllThumbsForImage(PortalId, ControlPath, int.Parse(hfMainSelectedGallery.Value), MediaID, ThumbPath, out destinationThumbUrlForDB, out ThumbUrlFromDB, out destinationThumbPathForAddFile);
                ThumbFileName = ThumbPath;
                // The stored file name is the part after the last "/". For example,
                // /Portals/0/LanraVexGallery/3/12/abc.jpg gives abc.jpg. A path with no "/" is
                // used whole.
                if (ThumbPath.Contains("/"))
                {
                    ThumbFileName = ThumbPath.Substring(ThumbPath.LastIndexOf("/") + 1);
                }
                DataAcess.UpdateThumb(MediaID, ThumbPath, ThumbFileName);
            }
            // Runs whether or not the thumbnail was replaced. The description is HTML-decoded
            // before it is stored.
            DataAcess.UpdateEmbedVideoEdit(int.Parse(hfEditorMediaID.Value), tbEMbedVideoEditTitle.Text, tbEmbedVideoEditSubTitle.Text, tbEmbedVideoEditUrl.Text, tbEmbedEditURL.Text, Server.HtmlDecode(txtEVEDescription.Text));
            // Replaces the item's tags with those in tbEmbedEditTags. The box is cleared further
            // down, after the update, so its old text does not carry over to the next edit.
            ReplaceMediaTags(int.Parse(hfEditorMediaID.Value), tbEmbedEditTags);
            DataAcess.UpdateGalleryLastModified(int.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);
            RefreshRotatorIntegrations();
            hfTimeTicks.Value = DateTime.UtcNow.Ticks.ToString();
            gvGalleryImages.DataBind();
            pnlEmbedVideoEdit.Visible = false;
            gvGalleryImages.SelectedIndex = -1;
            pnlVideoUploadContainer.Visible = false;
            pnlAudioUploadContainer.Visible = false;
            pnlMediaManagerWrapper.Visible = true;
            pnlImageUploadContainer.Visible = true;
            pnlMediaListingWrapper.Visible = true;
            tbEmbedEditTags.Text = String.Empty;
            lblMedidaManagerMessage.Text = Localization.GetString("LABEL_SUCCESSFULLY_EDITED", LocalResourceFile);
            lblMedidaManagerMessage.CssClass = "Success";
            // The cache is cleared last, after every database write, so later reads pick up the
            // new title, tags and thumbnail.
            CacheController.ClearGalleryCache();
        }
        /// <summary>
        /// Returns true only when the full path lies under PortalHome/LanraVexGallery. GetFullPath
        /// resolves ".." segments first, so a hidden-field value such as "../.." cannot escape the
        /// check.
        /// </summary>
        private bool IsInsideGalleryRoot(string path)
        {
            // The root always ends in exactly one separator. Without it, a sibling such as
            // ...\LanraVexGallery2\x would also match the prefix, because ...\LanraVexGallery is a
            // prefix of it.
            string root = System.IO.Path.GetFullPath(System.IO.Path.Combine(PortalSettings.HomeDirectoryMapPath.ToString(), "LanraVexGallery")).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            // The comparison ignores case.
            return System.IO.Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Accepts a name only when its extension matches one registered by an installed GDI+ image
        /// decoder. A name without an extension is rejected.
        /// </summary>
        private static bool IsImageFileName(string fileName)
        {
            string ext = System.IO.Path.GetExtension(fileName);
            if (String.IsNullOrEmpty(ext))
            {
                return false;
            }
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageDecoders())
            {
                // FilenameExtension holds patterns such as "*.BMP;*.DIB". Trimming spaces and the
                // leading "*" turns each pattern into ".BMP", which is compared with the file's
                // extension ignoring case, so ".bmp" matches.
                foreach (string pattern in codec.FilenameExtension.Split(';'))
                {
                    if (String.Equals(pattern.Trim().TrimStart('*'), ext, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
	}
}
