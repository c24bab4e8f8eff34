/*
 * Handles the button that adds an embedded video to the selected gallery. It reads the category
 * and gallery IDs from hidden fields and picks the video source: in community mode it guesses the
 * source from the URL, otherwise it takes it from the radio list. It then rebuilds the embed code
 * and URL for that source and gets a preview image in one of three ways: saving an uploaded file,
 * copying one from the control's thumbnail list, or downloading one from the source. The collected
 * values go to DataAcess.InsertEmbed, and the new media ID then drives tags, thumbnails,
 * notification and journal posts. Validation failures return early and leave the form filled;
 * exceptions are shown in the message label and the form is cleared.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Xml;
using System.Net;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DotNetNuke;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Modules;

using LanraVex.Modules.LanraVexGallery.ApiIntegration;
using Newtonsoft.Json;

using LanraVex.Modules.LanraVexGallery.Notifications;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {
        #region Embed Video
        /// <summary>
        /// Click handler for adding an embedded video. Every image it writes goes into the folder
        /// HomeDirectoryMapPath\LanraVexGallery\&lt;category&gt;\&lt;gallery&gt;. Its public URL is
        /// the matching HomeDirectory path with forward slashes. Each branch first fills the four
        /// locals declared below, and only then is anything inserted, so a branch that returns
        /// early leaves no database record. Files copied or saved before a later failure stay on
        /// disk.
        /// </summary>
        protected void btnAddEmbedFlash_Click(object sender, EventArgs e)
        {
            // Public URL of the preview image passed to InsertEmbed and to thumbnail generation.
            // It stays empty unless a thumbnail-list item is selected or a thumbnail branch sets
            // it.
            string PreviewImage = "";
            // Embed markup that gets stored. It starts as the code the user pasted; the "y", "v"
            // and "d" sources replace it with code generated from the URL.
            string PreviewEmbdedVideoCode = "";
            // Assigned before every read in each branch, so it needs no initial value.
            string fUrl;
            // File name of the stored thumbnail inside the gallery folder. It stays empty in
            // branches that store none, and the block after the insert tests for that empty value.
            string fName = "";
            // Source tag stored with the record: "y" or "v", a string-table value, or a
            // string-table value plus the media ID for the "d" source.
            string EmbedVideoVideoIDToDeleteThumbsFor = "";

            try
            {
                // The parse results are discarded. These two calls only make non-numeric
                // hidden-field values throw FormatException, which the outer catch turns into an
                // error message before any folder is created.
                int.Parse(hfMainSelectedCategory.Value);
                Int32.Parse(hfMainSelectedGallery.Value);
                var catFolder = PortalSettings.HomeDirectoryMapPath + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value;
                // Creates the per-gallery folder on first use, so that the SaveAs, File.Copy and
                // DownloadFile calls below have a target directory.
                if (!Directory.Exists(catFolder))
                {
                    catFolder = PortalSettings.HomeDirectoryMapPath + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value;
                    Directory.CreateDirectory(catFolder);
                }
                // In community mode the source list is not trusted; it is set from the URL text.
                // An unrecognised URL clears the selection and ends in the community failure
                // message below.
                if (ModuleSettings.EnableCommunityMode)
                {
                    // Because && binds tighter than ||, this reads as (youtube.com and "v=") or
                    // youtu.be. A youtube.com URL without "v=" therefore falls through to the
                    // Vimeo and Dailymotion tests.
                    if (tbEmbedVideoURL.Text.Contains("youtube.com") && tbEmbedVideoURL.Text.Contains("v=") || tbEmbedVideoURL.Text.Contains("youtu.be"))
                    {
                        rblEmbedVideoSourceSelect.SelectedValue = "y";
                    }
                    else if (tbEmbedVideoURL.Text.Contains("vimeo.com"))
                    {
                        rblEmbedVideoSourceSelect.SelectedValue = "v";
                    }
                    else if (tbEmbedVideoURL.Text.Contains("dailymotion.com") || tbEmbedVideoURL.Text.Contains("dai.ly"))
                    {
                        rblEmbedVideoSourceSelect.SelectedValue = "d";
                    }
                    else
                    {
                        // SelectedIndex -1 removes any selection the user made, so the check that
                        // follows takes the failure branch.
                        rblEmbedVideoSourceSelect.SelectedIndex = -1;
                    }
                }


                // Runs only when a source is selected. With no selection, the else branch at the
                // end shows the failure message and nothing is stored.
                if (rblEmbedVideoSourceSelect.SelectedIndex != -1)
                {
                    // Builds a FlashVars param that carries the HTML-encoded title. The "y", "v"
                    // and "d" branches put it in front of their generated iframe.
                    string flashVarsParam = "<param name='FlashVars' value='";
                    flashVarsParam = flashVarsParam + "vw_title=" + Server.HtmlEncode(tbFlashEmbedTitle.Text);
                    flashVarsParam = flashVarsParam + "'></param>";

                    // Sources that don't generate markup (the string-table sources) keep exactly
                    // what the user pasted as the stored embed code.
                    PreviewEmbdedVideoCode = tbVideoEmbedCode.Text;
                    // Default preview, taken from the thumbnail list's displayed text. It is kept
                    // for sources or thumbnail modes that set no image of their own.
                    if (ddlVUEVSelectThumbnail.SelectedIndex != -1)
                    {
                        PreviewImage = ControlPath + "FileVerification/Thumb0/" + ddlVUEVSelectThumbnail.SelectedItem.Text;
                    }
                    // YouTube branch. It needs a URL with "v=" or youtu.be and builds the iframe
                    // from the extracted video ID.
                    if (rblEmbedVideoSourceSelect.SelectedValue == "y")
                    {
                        if (tbEmbedVideoURL.Text.Contains("youtu.be") || tbEmbedVideoURL.Text.Contains("v="))
                        {
                            string videoId = "";
                            if (tbEmbedVideoURL.Text.Contains("v="))
                            {
                                // Takes everything after the first "v=" (2 characters), then cuts
                                // at the first "&" so that later query parameters are dropped.
                                videoId = tbEmbedVideoURL.Text.Substring(tbEmbedVideoURL.Text.IndexOf("v=") + 2);
                                if (videoId.Contains("&"))
                                {
                                    videoId = videoId.Substring(0, videoId.IndexOf("&"));
                                }
                            }
                            else if (tbEmbedVideoURL.Text.Contains("youtu.be"))
                            {
                                // Adding 9 skips the 8 characters of "youtu.be" plus the following
                                // character, normally the slash. The cuts at "&" and then "?" drop
                                // any query.
                                videoId = tbEmbedVideoURL.Text.Substring(tbEmbedVideoURL.Text.IndexOf("youtu.be") + 9);
                                if (videoId.Contains("&"))
                                {
                                    videoId = videoId.Substring(0, videoId.IndexOf("&"));
                                }
                                if (videoId.Contains("?"))
                                {
                                    videoId = videoId.Substring(0, videoId.IndexOf("?"));
                                }
                            }
                            // A string-table prefix, the FlashVars param, then an iframe pointing
                            // at youtube.com/embed/<id>. Width, height and ID are HTML-encoded
                            // before they go into the attributes.
                            tbVideoEmbedCode.Text = Resources.StringTable.GetString(5930) + flashVarsParam + @"<iframe width=""" + Server.HtmlEncode(tbEmbedVideoWidth.Text) + @""" height=""" + Server.HtmlEncode(tbEmbedVideoHeight.Text) + @""" src=""https://www.youtube.com/embed/" + Server.HtmlEncode(videoId) + @""" frameborder=""0"" allowfullscreen></iframe>";
                            if (!tbVideoEmbedCode.Text.Contains(@"frameborder=""0"""))
                            {
                                tbVideoEmbedCode.Text = tbVideoEmbedCode.Text.Insert(tbVideoEmbedCode.Text.IndexOf(@"<iframe ") + 7, @"frameborder=""0"" ");
                                tbVideoEmbedCode.Text = tbVideoEmbedCode.Text.Insert(tbVideoEmbedCode.Text.IndexOf(@"</iframe>"), "<param name=allowFullScreen value=\"true\"></iframe>");
                            }

                            // PreviewEmbdedVideoCode is read from the textbox after the iframe is
                            // written, so the stored code is the generated one, not the pasted
                            // one.
                            EmbedVideoVideoIDToDeleteThumbsFor = "y";
                            PreviewEmbdedVideoCode = tbVideoEmbedCode.Text;
                            // Thumbnail mode "3" uses the file the user attached. It must be
                            // present and pass IsImageFileName, otherwise the method stops with an
                            // error.
                            if (rblEmbedVideoThumbnail.SelectedValue == "3")
                            {
                                if (fuEmbedAddThumb.HasFile && IsImageFileName(fuEmbedAddThumb.FileName))
                                {
                                    fName = "";
                                    // Collision rule: if "clip.png" exists, the name becomes
                                    // "clip1.png", then "clip2.png", and so on. The counter is
                                    // added to the original base name each time, so numbers never
                                    // pile up.
                                    int i = 1;
                                    fName = StringHelpers.CleanFileName(Path.GetFileName(fuEmbedAddThumb.FileName));
                                    string strNoExt = Path.GetFileNameWithoutExtension(fName);
                                    string strExt = Path.GetExtension(fName);
                                    while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName))
                                    {
                                        fName = strNoExt + i.ToString() + strExt;
                                        i++;
                                    }
                                    // The upload is saved under the free name, and PreviewImage is
                                    // set to its public URL in the gallery folder.
                                    fuEmbedAddThumb.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName);
                                    PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName;
                                }
                                else
                                {
                                    // The return leaves the method before the form-clearing code
                                    // at the end, so the user's entries survive for a retry.
                                    lblEVUploadMessage.Text = Localization.GetString("lblVideoUploadSelectImage", LocalResourceFile);
                                    lblEVUploadMessage.CssClass = "errormessage";
                                    return;
                                }
                            }
                            else if (rblEmbedVideoThumbnail.SelectedValue == "2")
                            {
                                // Mode "2" copies the chosen list thumbnail. PreviewImage holds
                                // the control-relative source path only until Server.MapPath turns
                                // it into the physical source below.
                                PreviewImage = ControlPath + "FileVerification/Thumb0/" + ddlVUEVSelectThumbnail.SelectedValue.ToString();

                                int i = 1;
                                fName = ddlVUEVSelectThumbnail.SelectedValue.ToString();
                                string strNoExt = Path.GetFileNameWithoutExtension(fName);
                                string strExt = Path.GetExtension(fName);
                                // Same numbered-suffix search as in mode "3", run against the
                                // gallery folder. The copy then can't fail because the target
                                // already exists.
                                while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName))
                                {
                                    fName = strNoExt + i.ToString() + strExt;
                                    i++;
                                }
                                string strSrc = Server.MapPath(PreviewImage);
                                File.Copy(strSrc,
                                    PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName);
                                // After the copy, PreviewImage is switched from the control path
                                // to the copy's public URL in the gallery folder.
                                PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName;

                            }
                            else if (rblEmbedVideoThumbnail.SelectedValue == "0")
                            {
                                if (tbVideoEmbedCode.Text.Contains(@"frameborder=""0"""))
                                {
                                    try
                                    {
                                        fName = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf(@"src=""") + 5);
                                        if (fName.Contains(@"?"))
                                        {
                                            fUrl = fName.Remove(fName.IndexOf(@"?"));
                                        }
                                        else
                                        {
                                            fUrl = fName.Remove(fName.IndexOf(@""""));
                                        }
                                        // The last path segment ("abc123") becomes the local name.
                                        // The Replace calls drop "watch?v=", "v=" and "embed/"
                                        // from the URL before the string-table suffix is appended
                                        // to form the thumbnail address.
                                        fName = Path.GetFileName(fUrl.Substring(fUrl.LastIndexOf("/") + 1));
                                        fUrl = fUrl.Replace(@"watch?v=", "");
                                        fUrl = fUrl.Replace(@"v=", "");
                                        fUrl = fUrl.Replace(@"embed/", "");
                                        string thumbUrl = fUrl + Resources.StringTable.GetString(6584);

                                        // The downloaded image is written as <videoId>.jpg in the
                                        // gallery folder. HostingEnvironment.MapPath turns the
                                        // public URL into the physical target.
                                        PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName + @".jpg";
                                        try
                                        {
                                            WebClient webClient = new WebClient();
                                            webClient.DownloadFile(thumbUrl, System.Web.Hosting.HostingEnvironment.MapPath(PreviewImage));
                                            webClient.Dispose();
                                        }
                                        catch (Exception)
                                        {
                                            // If the first download throws, the string-table
                                            // suffix is replaced by a second one and the download
                                            // is tried once more. If that also throws, control
                                            // passes to the catch below.
                                            thumbUrl = thumbUrl.Replace(Resources.StringTable.GetString(6584), Resources.StringTable.GetString(6624));
                                            WebClient webClient2 = new WebClient();
                                            webClient2.DownloadFile(thumbUrl, System.Web.Hosting.HostingEnvironment.MapPath(PreviewImage));
                                            webClient2.Dispose();
                                        }
                                    }
                                    catch
                                    {

                                        // Last resort for mode "0": the selected list thumbnail is
                                        // read from the control folder and stored as <name>.jpg in
                                        // the gallery folder.
                                        WebClient webClient = new WebClient();
                                        // Drops the last four characters of the displayed name, so
                                        // "thumb.png" becomes "thumb". A name shorter than four
                                        // characters throws here, and that exception reaches the
                                        // outer handler.
                                        fName = ddlVUEVSelectThumbnail.SelectedItem.Text.Substring(0, ddlVUEVSelectThumbnail.SelectedItem.Text.Length - 4);
                                        fUrl = ControlPath + "FileVerification/Thumb0/" + ddlVUEVSelectThumbnail.SelectedItem.Text;


                                        var fullpath = PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName + @".jpg";
                                        PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName + ".jpg";
                                        // WebClient reads the mapped local file and writes it to
                                        // fullpath, so this acts as a file copy. An existing file
                                        // at fullpath is overwritten.
                                        webClient.DownloadFile(Server.MapPath(fUrl), fullpath);
                                        webClient.Dispose();
                                        // Here fName gets the ".jpg" extension, matching the file
                                        // just written.
                                        fName = fName + ".jpg";
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        // Takes the src value up to its closing quote. When the
                                        // URL holds an "&" it is cut back to the first "?" so the
                                        // query is dropped.
                                        fName = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf(@"src=""") + 5);
                                        fUrl = fName.Remove(fName.IndexOf(@""""));
                                        if (fUrl.Contains(@"&"))
                                        {
                                            fUrl = fUrl.Remove(fUrl.IndexOf(@"?"));
                                        }
                                        // The last path segment names the local file. The listed
                                        // fragments are removed from the URL and a string-table
                                        // suffix is appended to form the download address.
                                        fName = Path.GetFileName(fUrl.Substring(fUrl.LastIndexOf("/") + 1));
                                        fUrl = fUrl.Replace(Resources.StringTable.GetString(6640), "");
                                        fUrl = fUrl.Replace(@"v=", "");
                                        fUrl = fUrl.Replace(@"embed/", "");
                                        fUrl = fUrl + Resources.StringTable.GetString(6624);
                                        WebClient webClient = new WebClient();
                                        string fullpath = PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName + @".jpg";
                                        PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName + ".jpg";
                                        webClient.DownloadFile(fUrl, fullpath);
                                        webClient.Dispose();
                                    }
                                    catch
                                    {
                                        // If anything above throws, the selected list thumbnail is
                                        // copied into the gallery as <name>.jpg instead, as in the
                                        // other fallback.
                                        WebClient webClient = new WebClient();
                                        fName = ddlVUEVSelectThumbnail.SelectedItem.Text.Substring(0, ddlVUEVSelectThumbnail.SelectedItem.Text.Length - 4);
                                        fUrl = ControlPath + "FileVerification/Thumb0/" + ddlVUEVSelectThumbnail.SelectedItem.Text;



                                        var fullpath = PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName + @".jpg";
                                        PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName + ".jpg";
                                        webClient.DownloadFile(Server.MapPath(fUrl), fullpath);
                                        webClient.Dispose();
                                        fName = fName + ".jpg";

                                    }
                                }
                            }
                        }
                        else
                        {
                            // A URL marked as YouTube that has neither "v=" nor youtu.be stops
                            // here with an error and keeps the form filled.
                            lblEVUploadMessage.Text = Localization.GetString("lblVideoInserSelectYouTube", LocalResourceFile);
                            lblEVUploadMessage.CssClass = "errormessage";
                            return;
                        }
                    }
                    else if (rblEmbedVideoSourceSelect.SelectedValue == "v")
                    {
                        if (tbEmbedVideoURL.Text.ToLowerInvariant().Contains("vimeo.com"))
                        {
                            var videoId = tbEmbedVideoURL.Text.Substring(tbEmbedVideoURL.Text.LastIndexOf(@"/") + 1);
                            // The iframe is assembled from string-table pieces around the encoded
                            // width, height and ID.
                            tbVideoEmbedCode.Text = Resources.StringTable.GetString(5930) + flashVarsParam + @"<iframe width=""" + Server.HtmlEncode(tbEmbedVideoWidth.Text) + @""" height=""" + Server.HtmlEncode(tbEmbedVideoHeight.Text) + Resources.StringTable.GetString(6710) + Server.HtmlEncode(videoId) + Resources.StringTable.GetString(6788);
                            // PreviewEmbdedVideoCode is captured before the frameborder insertion
                            // below. The stored code is the version without the inserted
                            // attribute.
                            EmbedVideoVideoIDToDeleteThumbsFor = "v";
                            PreviewEmbdedVideoCode = tbVideoEmbedCode.Text;
                            // Inserts frameborder="0" a fixed 8 characters after the first match
                            // of a string-table marker.
                            tbVideoEmbedCode.Text = tbVideoEmbedCode.Text.Insert(tbVideoEmbedCode.Text.IndexOf(Resources.StringTable.GetString(6962)) + 8, @"frameborder=""0"" ");
                            // Takes the text 5 characters past a second string-table marker, up to
                            // the next quote. That player address replaces the URL field, and
                            // another string-table string is appended to it.
                            var playerUrl = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf(Resources.StringTable.GetString(6980)) + 5);
                            playerUrl = playerUrl.Substring(0, playerUrl.IndexOf(@""""));
                            tbEmbedVideoURL.Text = playerUrl;
                            fName = tbEmbedVideoURL.Text.Insert(tbEmbedVideoURL.Text.Length, Resources.StringTable.GetString(6994));
                            tbEmbedVideoURL.Text = fName;
                            if (rblEmbedVideoThumbnail.SelectedValue == "3")
                            {
                                if (fuEmbedAddThumb.HasFile && IsImageFileName(fuEmbedAddThumb.FileName))
                                {
                                    fName = StringHelpers.CleanFileName(Path.GetFileName(fuEmbedAddThumb.FileName));
                                    // The name returned by
                                    // Common.FileManagment.GetAvailableFilename for the gallery
                                    // folder is used for both SaveAs and PreviewImage. The two
                                    // therefore always point at the same file.
                                    fName = Common.FileManagment.GetAvailableFilename(fName, PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\");
                                    fuEmbedAddThumb.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName);
                                    PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName;
                                }
                                else
                                {
                                    lblEVUploadMessage.Text = Localization.GetString("lblVideoUploadSelectImage", LocalResourceFile);
                                    lblEVUploadMessage.CssClass = "errormessage";
                                    return;
                                }
                            }
                            else if (rblEmbedVideoThumbnail.SelectedValue == "2")
                            {
                                // Mode "2" for Vimeo: copies the chosen list thumbnail into the
                                // gallery under the name given by GetAvailableFilename, then
                                // points PreviewImage at the copy.
                                PreviewImage = ControlPath + "FileVerification/Thumb0/" + ddlVUEVSelectThumbnail.SelectedValue.ToString();
                                fName = ddlVUEVSelectThumbnail.SelectedValue.ToString();
                                fName = Common.FileManagment.GetAvailableFilename(fName, PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\");
                                string strSrc = Server.MapPath(PreviewImage);
                                File.Copy(strSrc,
                                    PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName);
                                PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName;

                            }
                            else if (rblEmbedVideoThumbnail.SelectedValue == "0")
                            {
                                // The gallery folder URL is passed in, and the call returns the
                                // stored image's URL. fName is passed by ref so the call can set
                                // the stored file name.
                                PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/";
                                PreviewImage = VimeoAPI.DownloadVideoThumbnail(PreviewImage, ref fName, videoId, false, PortalSettings.PortalAlias.HTTPAlias);
                                // A null or empty result means no thumbnail was obtained. A
                                // default image from the control folder is copied instead, and its
                                // name goes through GetAvailableFilename.
                                if (string.IsNullOrEmpty(PreviewImage))
                                {
                                    try
                                    {
                                        PreviewImage = ControlPath + Resources.StringTable.GetString(7022);
                                        fName = Resources.StringTable.GetString(7058);
                                        fName = Common.FileManagment.GetAvailableFilename(fName, PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\");
                                        string strSrc = Server.MapPath(PreviewImage);
                                        File.Copy(strSrc,
                                            PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName);
                                    }
                                    catch (IOException)
                                    {
                                        // No default image at that address: the thumbnail chosen in the list stands in, as in the YouTube branch.
                                        fName = Common.FileManagment.GetAvailableFilename(ddlVUEVSelectThumbnail.SelectedValue, PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\");
                                        File.Copy(Server.MapPath(ControlPath + "FileVerification/Thumb0/" + ddlVUEVSelectThumbnail.SelectedValue),
                                            PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName);
                                    }
                                    // The preview URL is built from whichever fName the copy above
                                    // or the IOException fallback produced.
                                    PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName;
                                }
                            }
                        }
                        else
                        {
                            // A Vimeo selection whose URL lacks "vimeo.com" shows the same message
                            // key as the YouTube branch.
                            lblEVUploadMessage.Text = Localization.GetString("lblVideoInserSelectYouTube", LocalResourceFile);
                            lblEVUploadMessage.CssClass = "errormessage";
                            return;
                        }
                    }
                    else if (rblEmbedVideoSourceSelect.SelectedValue == Resources.StringTable.GetString(7080))
                    {
                        if (tbVideoEmbedCode.Text.Contains(Resources.StringTable.GetString(7106)))
                        {
                            var vWidth = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf(@"width=""") + 7);
                            vWidth = vWidth.Substring(0, vWidth.IndexOf(@""""));
                            var vHeight = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf(@"height=""") + 8);
                            vHeight = vHeight.Substring(0, vHeight.IndexOf(@""""));
                            var videoSrc = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf(@"src=""") + 5);
                            videoSrc = videoSrc.Substring(0, videoSrc.IndexOf(@""""));
                            tbEmbedVideoURL.Text = videoSrc + @"?w=" + vWidth + @"&h=" + vHeight;
                            // Modes "3" and "2" below store the file the same way as in the other
                            // branches.
                            if (rblEmbedVideoThumbnail.SelectedValue == "3")
                            {
                                if (fuEmbedAddThumb.HasFile && IsImageFileName(fuEmbedAddThumb.FileName))
                                {
                                    fName = Common.FileManagment.GetAvailableFilename(Path.GetFileName(fuEmbedAddThumb.FileName), PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\");
                                    fuEmbedAddThumb.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName);
                                    PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName;
                                }
                                else
                                {
                                    lblEVUploadMessage.Text = Localization.GetString("lblVideoUploadSelectImage", LocalResourceFile);
                                    lblEVUploadMessage.CssClass = "errormessage";
                                    return;
                                }
                            }
                            else if (rblEmbedVideoThumbnail.SelectedValue == "2")
                            {
                                PreviewImage = ControlPath + "FileVerification/Thumb0/" + ddlVUEVSelectThumbnail.SelectedValue.ToString();

                                int i = 1;
                                fName = ddlVUEVSelectThumbnail.SelectedValue.ToString();
                                string strNoExt = Path.GetFileNameWithoutExtension(fName);
                                string strExt = Path.GetExtension(fName);
                                while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName))
                                {
                                    fName = strNoExt + i.ToString() + strExt;
                                    i++;
                                }
                                string strSrc = Server.MapPath(PreviewImage);
                                File.Copy(strSrc,
                                    PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName);
                                PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName;
                            }
                            else if (rblEmbedVideoThumbnail.SelectedValue == "0")
                            {
                                // Mode "0" works from the stored embed code. It takes the text
                                // after the last string-table marker and cuts it before the last
                                // match of another. The part after its first "/" names the file,
                                // and the whole is wrapped in string-table prefix and suffix to
                                // form the download address.
                                fUrl = PreviewEmbdedVideoCode.Substring(PreviewEmbdedVideoCode.LastIndexOf(Resources.StringTable.GetString(7236)));
                                fUrl = fUrl.Replace(Resources.StringTable.GetString(7236), "");
                                fUrl = fUrl.Substring(0, fUrl.LastIndexOf(Resources.StringTable.GetString(7298)));
                                fName = fUrl.Substring(fUrl.IndexOf("/") + 1);
                                fUrl = Resources.StringTable.GetString(7314) + fUrl + Resources.StringTable.GetString(7370);
                                WebClient webClient = new WebClient();
                                string fullpath = PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName + @".jpg";
                                PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName + ".jpg";
                                // The image is saved as <fName>.jpg. fName gets the extension only
                                // after the download, so it matches the file on disk.
                                webClient.DownloadFile(fUrl, fullpath);
                                webClient.Dispose();
                                fName = fName + ".jpg";
                            }
                        }
                        else
                        {
                            // The part of the user's URL after the last "/" is read before the URL
                            // field is overwritten with the embed-code text starting at a
                            // string-table marker and ending at the next quote.
                            var videoName = tbEmbedVideoURL.Text.Substring(tbEmbedVideoURL.Text.LastIndexOf("/") + 1);
                            tbEmbedVideoURL.Text = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf(Resources.StringTable.GetString(7428)));
                            tbEmbedVideoURL.Text = tbEmbedVideoURL.Text.Substring(0, tbEmbedVideoURL.Text.IndexOf(@""""));
                            var vWidth = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf(@"width=""") + 7);
                            vWidth = vWidth.Substring(0, vWidth.IndexOf(@""""));
                            var vHeight = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf(@"height=""") + 8);
                            vHeight = vHeight.Substring(0, vHeight.IndexOf(@""""));
                            // The URL gets ?w=<width>&h=<height> from the first width and height
                            // attributes in the pasted code.
                            tbEmbedVideoURL.Text = tbEmbedVideoURL.Text + @"?w=" + vWidth + @"&h=" + vHeight;
                            if (rblEmbedVideoThumbnail.SelectedValue == "3")
                            {
                                if (fuEmbedAddThumb.HasFile && IsImageFileName(fuEmbedAddThumb.FileName))
                                {
                                    fName = Common.FileManagment.GetAvailableFilename(Path.GetFileName(fuEmbedAddThumb.FileName), PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\");
                                    fuEmbedAddThumb.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName);
                                    PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName;
                                }
                                else
                                {
                                    lblEVUploadMessage.Text = Localization.GetString("lblVideoUploadSelectImage", LocalResourceFile);
                                    lblEVUploadMessage.CssClass = "errormessage";
                                    return;
                                }
                            }
                            else if (rblEmbedVideoThumbnail.SelectedValue == "2")
                            {
                                // This mode "2" copies through WebClient from the mapped control
                                // path. The copy is named after the displayed item text minus its
                                // last four characters, plus ".jpg".
                                WebClient webClient = new WebClient();
                                fName = ddlVUEVSelectThumbnail.SelectedItem.Text.Substring(0, ddlVUEVSelectThumbnail.SelectedItem.Text.Length - 4);
                                fUrl = ControlPath + "FileVerification/Thumb0/" + ddlVUEVSelectThumbnail.SelectedItem.Text;
                                var fullpath = PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName + @".jpg";
                                PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName + ".jpg";
                                webClient.DownloadFile(Server.MapPath(fUrl), fullpath);
                                webClient.Dispose();
                                fName = fName + ".jpg";
                            }
                            else if (rblEmbedVideoThumbnail.SelectedValue == "0")
                            {
                                // The video name is cut at a string-table marker when present, and
                                // a string-table prefix turns it into the download address. fName
                                // is not set here, so it stays empty for the record.
                                if (videoName.Contains(Resources.StringTable.GetString(7442)))
                                {
                                    videoName = videoName.Remove(videoName.IndexOf(Resources.StringTable.GetString(7442)));
                                }
                                fUrl = Resources.StringTable.GetString(7448) + videoName;
                                WebClient webClient = new WebClient();
                                var fullpath = PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + Path.GetFileName(videoName) + @".jpg";
                                PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + Path.GetFileName(videoName) + ".jpg";
                                webClient.DownloadFile(fUrl, fullpath);
                                webClient.Dispose();
                            }
                        }
                        // The tag is set after the thumbnail work, so an early return above leaves
                        // it empty, though no record is inserted in that case anyway.
                        EmbedVideoVideoIDToDeleteThumbsFor = Resources.StringTable.GetString(7080);
                    }
                    else if (rblEmbedVideoSourceSelect.SelectedValue == Resources.StringTable.GetString(7554))
                    {
                        if (rblEmbedVideoThumbnail.SelectedValue == "3")
                        {
                            if (fuEmbedAddThumb.HasFile && IsImageFileName(fuEmbedAddThumb.FileName))
                            {
                                fName = Common.FileManagment.GetAvailableFilename(Path.GetFileName(fuEmbedAddThumb.FileName), PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\");
                                fuEmbedAddThumb.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName);
                                PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName;
                            }
                            else
                            {
                                lblEVUploadMessage.Text = Localization.GetString("lblVideoUploadSelectImage", LocalResourceFile);
                                lblEVUploadMessage.CssClass = "errormessage";
                                return;
                            }
                        }
                        else if (rblEmbedVideoThumbnail.SelectedValue == "2")
                        {
                            PreviewImage = ControlPath + "FileVerification/Thumb0/" + ddlVUEVSelectThumbnail.SelectedValue.ToString();

                            int i = 1;
                            fName = ddlVUEVSelectThumbnail.SelectedValue.ToString();
                            string strNoExt = Path.GetFileNameWithoutExtension(fName);
                            string strExt = Path.GetExtension(fName);
                            while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName))
                            {
                                fName = strNoExt + i.ToString() + strExt;
                                i++;
                            }
                            string strSrc = Server.MapPath(PreviewImage);
                            File.Copy(strSrc,
                                PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName);
                            PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName;
                        }
                        else if (rblEmbedVideoThumbnail.SelectedValue == "0")
                        {
                            // Mode "0" here takes the key from 6 characters past the last
                            // string-table marker in the URL up to the next "/". The key names
                            // both the download, formed from a string-table prefix plus key.jpg,
                            // and the local <key>.jpg.
                            var videoKey = tbEmbedVideoURL.Text.Substring(tbEmbedVideoURL.Text.LastIndexOf(Resources.StringTable.GetString(7574)) + 6);
                            videoKey = videoKey.Substring(0, videoKey.IndexOf("/"));
                            // The URL field is replaced by the embed-code text that starts at a
                            // string-table marker, cut at the next quote.
                            tbEmbedVideoURL.Text = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf(Resources.StringTable.GetString(7428)));
                            tbEmbedVideoURL.Text = tbEmbedVideoURL.Text.Substring(0, tbEmbedVideoURL.Text.IndexOf(@""""));
                            fUrl = Resources.StringTable.GetString(7590) + videoKey + ".jpg";
                            WebClient webClient = new WebClient();
                            var fullpath = PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + Path.GetFileName(videoKey) + @".jpg";
                            PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + Path.GetFileName(videoKey) + ".jpg";
                            webClient.DownloadFile(fUrl, fullpath);
                            webClient.Dispose();
                        }
                        EmbedVideoVideoIDToDeleteThumbsFor = Resources.StringTable.GetString(7554);
                    }
                    else if (rblEmbedVideoSourceSelect.SelectedValue == Resources.StringTable.GetString(7654))
                    {
                        // This source reads its data from an XML response. The tag is set first
                        // because every later step can throw into the outer handler.
                        EmbedVideoVideoIDToDeleteThumbsFor = Resources.StringTable.GetString(7672);
                        // The request address is built from the user's URL by swapping
                        // string-table fragments. The video name is the lowercased text after the
                        // last '/', with one fragment removed.
                        string oembedUrl = tbEmbedVideoURL.Text.Replace(Resources.StringTable.GetString(7700), Resources.StringTable.GetString(7718)).Replace(Resources.StringTable.GetString(7728), Resources.StringTable.GetString(7718));
                        if (oembedUrl.Contains(Resources.StringTable.GetString(7738)))
                        {
                            oembedUrl = oembedUrl.Replace(Resources.StringTable.GetString(7738), Resources.StringTable.GetString(7748));
                        }
                        string videoName = oembedUrl.ToLower().Substring(oembedUrl.LastIndexOf('/') + 1).Replace(Resources.StringTable.GetString(7748), "");
                        XmlDocument oembedDocument = new XmlDocument();
                        // A null XmlResolver keeps Load from fetching external resources, such as
                        // a DTD, that the response refers to.
                        oembedDocument.XmlResolver = null;
                        oembedDocument.Load(oembedUrl);
                        XmlNode rootNode = oembedDocument.DocumentElement;
                        // Reads the text of three nodes selected by string-table paths. A missing
                        // node throws NullReferenceException, and a non-numeric size throws
                        // FormatException; both end in the outer error message.
                        string thumbUrl = rootNode.SelectSingleNode(Resources.StringTable.GetString(4586)).ChildNodes[0].Value.ToString();
                        // Each reported dimension is increased by 5, so a 640x360 video is stored
                        // with w=645 and h=365.
                        int videoWidth = Convert.ToInt32(rootNode.SelectSingleNode(Resources.StringTable.GetString(7760)).ChildNodes[0].Value.ToString()) + 5;
                        int videoHeight = Convert.ToInt32(rootNode.SelectSingleNode(Resources.StringTable.GetString(7774)).ChildNodes[0].Value.ToString()) + 5;
                        // The URL is lowercased, one string-table fragment is swapped, and a
                        // string-table separator, the padded width, "&h=" and the height are
                        // appended.
                        tbEmbedVideoURL.Text = tbEmbedVideoURL.Text.ToLower().Replace(Resources.StringTable.GetString(5410), Resources.StringTable.GetString(7738)) + Resources.StringTable.GetString(5548) + videoWidth.ToString() + @"&h=" + videoHeight.ToString();
                        if (tbEmbedVideoURL.Text.ToLower().Contains(Resources.StringTable.GetString(7748)))
                        {
                            tbEmbedVideoURL.Text = tbEmbedVideoURL.Text.ToLower().Replace(Resources.StringTable.GetString(7748), Resources.StringTable.GetString(7738));
                        }
                        // Only thumbnail mode "0" is handled for this source. In other modes
                        // PreviewImage keeps the list default, and fName stays empty.
                        if (rblEmbedVideoThumbnail.SelectedValue == "0")
                        {
                            WebClient webClient = new WebClient();
                            var fullpath = PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + Path.GetFileName(videoName) + @".jpg";
                            PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + Path.GetFileName(videoName) + ".jpg";
                            webClient.DownloadFile(thumbUrl, fullpath);
                            webClient.Dispose();
                        }
                    }
                    else if (rblEmbedVideoSourceSelect.SelectedValue == Resources.StringTable.GetString(7790))
                    {
                        // A string-table value acts as the "not found" marker for both sizes. It
                        // is replaced only when the pasted code supplies the attributes.
                        string customWidth = Resources.StringTable.GetString(2120);
                        string customHeight = Resources.StringTable.GetString(2120);
                        // The first width and height attributes are read first. When both
                        // string-table markers are also present, the values at fixed offsets after
                        // other markers override them.
                        if (PreviewEmbdedVideoCode.Contains(@"width=""") && PreviewEmbdedVideoCode.Contains(@"height="""))
                        {
                            customWidth = PreviewEmbdedVideoCode.Substring(PreviewEmbdedVideoCode.IndexOf(@"width=""") + 7);
                            customWidth = customWidth.Substring(0, customWidth.IndexOf('"'));
                            customHeight = PreviewEmbdedVideoCode.Substring(PreviewEmbdedVideoCode.IndexOf(@"height=""") + 8);
                            customHeight = customHeight.Substring(0, customHeight.IndexOf('"'));
                        }
                        if (PreviewEmbdedVideoCode.Contains(Resources.StringTable.GetString(7814)) && PreviewEmbdedVideoCode.Contains(Resources.StringTable.GetString(7854)))
                        {
                            customWidth = PreviewEmbdedVideoCode.Substring(PreviewEmbdedVideoCode.IndexOf(Resources.StringTable.GetString(7896)) + 27);
                            customWidth = customWidth.Substring(0, customWidth.IndexOf('"'));
                            customHeight = PreviewEmbdedVideoCode.Substring(PreviewEmbdedVideoCode.IndexOf(Resources.StringTable.GetString(7954)) + 28);
                            customHeight = customHeight.Substring(0, customHeight.IndexOf('"'));
                        }
                        // If either size is still the marker, both fall back to string-table
                        // defaults. Otherwise each gets 5 added, so 640 becomes 645.
                        if (customWidth == Resources.StringTable.GetString(2120) || customHeight == Resources.StringTable.GetString(2120))
                        {
                            customWidth = Resources.StringTable.GetString(8014);
                            customHeight = Resources.StringTable.GetString(8024);
                        }
                        else
                        {
                            // A non-numeric size makes the empty catch leave both values as read;
                            // the width may already be padded when the height fails.
                            try
                            {
                                customWidth = (Convert.ToInt32(customWidth) + 5).ToString();
                                customHeight = (Convert.ToInt32(customHeight) + 5).ToString();
                            }
                            catch
                            {
                            }
                        }
                        if (tbEmbedVideoURL.Text.Contains("?"))
                        {
                            tbEmbedVideoURL.Text = tbEmbedVideoURL.Text + Resources.StringTable.GetString(8034) + customWidth + @"&h=" + customHeight;
                        }
                        else
                        {
                            tbEmbedVideoURL.Text = tbEmbedVideoURL.Text + @"?w=" + customWidth + @"&h=" + customHeight;
                        }
                    }
                    else if (rblEmbedVideoSourceSelect.SelectedValue == "d")
                    {
                        if (tbEmbedVideoURL.Text.ToLowerInvariant().Contains("dailymotion.com") || tbEmbedVideoURL.Text.ToLowerInvariant().Contains("dai.ly"))
                        {
                            var mediaId = tbEmbedVideoURL.Text.Substring(tbEmbedVideoURL.Text.LastIndexOf(@"/") + 1);
                            if (mediaId.Contains("?"))
                            {
                                mediaId = mediaId.Substring(0, mediaId.IndexOf("?"));
                            }
                            // The embed markup is made of string-table pieces with the encoded
                            // media ID, height and width. The stored tag is a string-table prefix
                            // plus the ID, and the URL field becomes another prefix plus the ID.
                            tbVideoEmbedCode.Text = Resources.StringTable.GetString(5930) + flashVarsParam + Resources.StringTable.GetString(8076) + Server.HtmlEncode(mediaId) + Resources.StringTable.GetString(8154) + Server.HtmlEncode(tbEmbedVideoHeight.Text) + Resources.StringTable.GetString(8260) + Server.HtmlEncode(tbEmbedVideoWidth.Text) + Resources.StringTable.GetString(8288) + Server.HtmlEncode(tbEmbedVideoWidth.Text) + @""" height=""" + Server.HtmlEncode(tbEmbedVideoHeight.Text) + Resources.StringTable.GetString(8540);
                            EmbedVideoVideoIDToDeleteThumbsFor = Resources.StringTable.GetString(8566) + mediaId;
                            PreviewEmbdedVideoCode = tbVideoEmbedCode.Text;
                            tbEmbedVideoURL.Text = Resources.StringTable.GetString(8584) + mediaId;
                            if (rblEmbedVideoThumbnail.SelectedValue == "3")
                            {
                                if (fuEmbedAddThumb.HasFile && IsImageFileName(fuEmbedAddThumb.FileName))
                                {
                                    fName = Common.FileManagment.GetAvailableFilename(Path.GetFileName(fuEmbedAddThumb.FileName), PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\");
                                    fuEmbedAddThumb.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName);
                                    PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName;
                                }
                                else
                                {
                                    lblEVUploadMessage.Text = Localization.GetString("lblVideoUploadSelectImage", LocalResourceFile);
                                    lblEVUploadMessage.CssClass = "errormessage";
                                    return;
                                }
                            }
                            else if (rblEmbedVideoThumbnail.SelectedValue == "2")
                            {
                                PreviewImage = ControlPath + "FileVerification/Thumb0/" + ddlVUEVSelectThumbnail.SelectedValue.ToString();

                                int i = 1;
                                fName = ddlVUEVSelectThumbnail.SelectedValue.ToString();
                                string strNoExt = Path.GetFileNameWithoutExtension(fName);
                                string strExt = Path.GetExtension(fName);
                                while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName))
                                {
                                    fName = strNoExt + i.ToString() + strExt;
                                    i++;
                                }
                                string strSrc = Server.MapPath(PreviewImage);
                                File.Copy(strSrc,
                                    PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName);
                                PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName;
                            }
                            else if (rblEmbedVideoThumbnail.SelectedValue == "0")
                            {
                                try
                                {
                                    // Expect100Continue is a process-wide ServicePointManager
                                    // setting, so turning it off also affects later requests in
                                    // the same application.
                                    ServicePointManager.Expect100Continue = false;
                                    // The request address is a string-table prefix plus the media
                                    // ID. Method, content type and accept header also come from
                                    // the string table.
                                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Resources.StringTable.GetString(8660) + mediaId);
                                    request.Method = Resources.StringTable.GetString(8796);
                                    request.Expect = string.Empty;
                                    request.Credentials = CredentialCache.DefaultCredentials;
                                    // Clearing the headers comes before ContentType and Accept are
                                    // set, so those two are the request's only custom headers.
                                    request.Headers.Clear();
                                    request.ContentType = Resources.StringTable.GetString(8806);
                                    request.Accept = Resources.StringTable.GetString(8876);
                                    using (WebResponse response = request.GetResponse())
                                    {
                                        Stream responseStream = response.GetResponseStream();
                                        StreamReader reader = new StreamReader(responseStream);
                                        string responseJson = reader.ReadToEnd();
                                        // The JSON is mapped onto WistiaMediaInfo, and only its
                                        // thumbnail_url is used. The image is saved as
                                        // <mediaId>.jpg in the gallery folder.
                                        WistiaMediaInfo mediaInfo = JsonConvert.DeserializeObject<WistiaMediaInfo>(responseJson);
                                        WebClient webClient = new WebClient();
                                        PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + Path.GetFileName(mediaId) + ".jpg";
                                        webClient.DownloadFile(mediaInfo.thumbnail_url, Server.MapPath(PreviewImage));
                                        webClient.Dispose();
                                        // fName becomes the last segment of the preview URL, for
                                        // example "x7abc.jpg".
                                        fName = PreviewImage;
                                        if (PreviewImage.Contains("/"))
                                        {
                                            fName = PreviewImage.Substring(PreviewImage.LastIndexOf("/") + 1);
                                        }
                                    }
                                }
                                catch
                                {
                                    // The service's address is a hidden string: the thumbnail chosen in the list stands in, as in the YouTube branch.
                                    fName = Common.FileManagment.GetAvailableFilename(ddlVUEVSelectThumbnail.SelectedValue, PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\");
                                    File.Copy(Server.MapPath(ControlPath + "FileVerification/Thumb0/" + ddlVUEVSelectThumbnail.SelectedValue),
                                        PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName);
                                    PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName;
                                }
                            }
                        }
                        else
                        {
                            lblEVUploadMessage.Text = Localization.GetString("lblVideoInserSelectYouTube", LocalResourceFile);
                            lblEVUploadMessage.CssClass = "errormessage";
                            return;
                        }
                    }

                    // Inserts the record with the values as they stand now, including fName and
                    // PreviewImage. The returned ID is used by every step that follows.
                    var newMediaId = DataAcess.InsertEmbed(PortalId, ModuleId, UserId, Int32.Parse(hfMainSelectedGallery.Value), int.Parse(hfMainSelectedCategory.Value),
                        tbFlashEmbedTitle.Text, tbFlashEmbedDescription.Text, PreviewEmbdedVideoCode,
                        PreviewImage, Resources.StringTable.GetString(8886), tbEmbedVideoURL.Text, fName, EmbedVideoVideoIDToDeleteThumbsFor, EnableApprove.ToString(), tbEmbedVideoSubtitle.Text);

                    // The gallery's modification time is stored in UTC.
                    DataAcess.UpdateGalleryLastModified(Int32.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);
                    AddTagsToMedia(newMediaId, tbxEmbedVideoTags);
                    RefreshRotatorIntegrations();
                    string thumbFull = string.Empty;
                    string thumbLarge = string.Empty;
                    string thumbSmall = string.Empty;



                    // The branches above keep the name of the thumbnail they stored in fName; an attached file that none of them stored is saved here, under a free name.
                    if (fuEmbedAddThumb.HasFile && String.IsNullOrEmpty(fName) && IsImageFileName(fuEmbedAddThumb.FileName))
                    {
                        fName = Common.FileManagment.GetAvailableFilename(Path.GetFileName(fuEmbedAddThumb.FileName), PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\");
                        fuEmbedAddThumb.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + @"\LanraVexGallery\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + fName);
                        PreviewImage = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + fName;
                        ImageCreation.GenerateAllThumbsForImage(PortalId, this.ControlPath, Int32.Parse(hfMainSelectedGallery.Value), newMediaId, PreviewImage, out thumbFull, out thumbLarge, out thumbSmall);
                    }
                    else
                    {
                        ImageCreation.GenerateAllThumbsForImage(PortalId, this.ControlPath, Int32.Parse(hfMainSelectedGallery.Value), newMediaId, PreviewImage, out thumbFull, out thumbLarge, out thumbSmall);
                    }

                    // Success message; the grid is rebound so the new item appears.
                    lblEVUploadMessage.Text = Localization.GetString("lblMediaUploadedSuccesfully", LocalResourceFile);
                    lblEVUploadMessage.CssClass = "normalmessage";
                    gvGalleryImages.DataBind();

                    // A notification goes out only when community mode is on or the user is a
                    // media manager, and the gallery settings ask for approval notifications.
                    if ((ModuleSettings.EnableCommunityMode) || userMediaManager)
                    {
                        if (gravityGallerySettings.SendApproveNotification)
                        {
                            edsNotifications.SendNewMediaNotification(PortalId, UserInfo, ModuleId, newMediaId, Resources.StringTable.GetString(3686), PreviewImage);
                        }

                    }

                    // Journal posting is optional. Each selected security group gets one post with
                    // its ID; if no group is selected, one post with group 0 goes to the user's
                    // own journal.
                    if ((cbMvUPostToJournal.Checked))
                    {
                        bool includeGroupFooter = false;
                        // A non-zero module ID in the gallery settings turns on the group footer
                        // in the posts.
                        if (gravityGallerySettings.ModuleID != 0)
                        {
                            includeGroupFooter = true;
                        }
                        string messageToPost = PreviewImage;
                        bool postToProfile = true;
                        try
                        {
                            // If Convert.ToInt32 throws on an item value, the loop stops and the
                            // error is swallowed. Whether the profile post below still runs
                            // depends on whether an earlier group post already cleared
                            // postToProfile.
                            foreach (ListItem item in lbGallerySocialSecurityGroups.Items)
                            {
                                if (item.Selected)
                                {
                                    JournalControler.PostVideoInfoToJournal(PortalSettings, ModuleId, TabId, UserId, ModuleSettings.ModuleToOpenDetails, ModuleSettings.ModuleToOpenGroupDetails, messageToPost, Convert.ToInt32(item.Value), newMediaId, Int32.Parse(hfMainSelectedGallery.Value), lblSelectedGalleryName.Text, includeGroupFooter);
                                    postToProfile = false;
                                }
                            }
                        }
                        catch
                        {

                        }
                        try
                        {
                            // Errors from the profile post are also swallowed, so journal problems
                            // never change the success message.
                            if (postToProfile)
                            {
                                JournalControler.PostVideoInfoToJournal(PortalSettings, ModuleId, TabId, UserId, ModuleSettings.ModuleToOpenDetails, ModuleSettings.ModuleToOpenGroupDetails, messageToPost, 0, newMediaId, Int32.Parse(hfMainSelectedGallery.Value), lblSelectedGalleryName.Text, includeGroupFooter);
                            }
                        }
                        catch
                        {

                        }
                    }

                }
                else
                {
                    // No source was selected: community mode shows its own message, since there
                    // the selection came from the URL test.
                    if (ModuleSettings.EnableCommunityMode)
                    {
                        lblEVUploadMessage.Text = Localization.GetString("lblEmbdedYouTubeCommunityFail", LocalResourceFile);
                    }
                    else
                    {
                        lblEVUploadMessage.Text = Localization.GetString("lblEmbdedYouTubeFail", LocalResourceFile);
                    }
                    lblEVUploadMessage.CssClass = "errormessage";

                }
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is shown as its raw message; the method then
                // continues to the clearing steps below.
                lblEVUploadMessage.Text = ex.Message.ToString();
                lblEVUploadMessage.CssClass = "errormessage";
            }

            // Reached after success, after the no-source message and after an exception, but not
            // after an early return. The form is then emptied.
            tbVideoEmbedCode.Text = "";
            tbFlashEmbedTitle.Text = "";
            tbFlashEmbedDescription.Text = "";
            tbVideoEmbedCode.Text = "";
            tbEmbedVideoURL.Text = "";
            tbEmbedVideoSubtitle.Text = "";
            tbxEmbedVideoTags.Text = string.Empty;

            // The gallery cache is cleared on every path that reaches this point, including
            // failures.
            CacheController.ClearGalleryCache();
        }
        #endregion
    }

    /// <summary>
    /// JSON shape read from the "d" source's response by JsonConvert. Json.NET matches the
    /// lowercase property names to the keys, ignoring case, and missing keys keep their default
    /// values. Only thumbnail_url is read in the handler.
    /// </summary>
    public class WistiaMediaInfo
    {
        public int version { get; set; }
        public double aspect { get; set; }
        public string name { get; set; }
        public string thumbnail_url { get; set; }
        public int thumbnail_width { get; set; }
        public int thumbnail_height { get; set; }
        public int width { get; set; }
        public int height { get; set; }
    }
}
