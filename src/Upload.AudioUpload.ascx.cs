/*
 * Handles the audio upload button of a gallery module's upload control. It places MP3 files in a
 * per-category, per-gallery folder under the portal home directory, attaches a thumbnail image and
 * records each file as a media item. A radio list picks one of three modes that share one flow: a
 * file posted through fuAudio ("np"), one file picked from a server folder ("ser"), or every MP3
 * in a chosen folder ("afs"). For each item the handler finds a free file name, stores the audio
 * and thumbnail, builds viewer and thumbnail URLs and derives a title; it then inserts the
 * database row and uses the returned media id for the notification, tags and thumbnails.
 * IsImageDecoderExtension screens posted thumbnail images by checking their extension against the
 * installed GDI+ image decoders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke;
using System.Data;
using System.IO;
using DotNetNuke.Services.Localization;
using System.Web.UI.WebControls.WebParts;

using DotNetNuke.Entities.Users;
using System.Text.RegularExpressions;
using System.Globalization;


using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using Newtonsoft.Json;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : DotNetNuke.Entities.Modules.PortalModuleBase, DotNetNuke.Entities.Modules.IActionable
    {
        /// <summary>
        /// Click handler for the audio upload button. The value of rblAudioUploadSelectType selects
        /// a branch, and any other value skips all three so only the cache is cleared. Each branch
        /// keeps the same order: store the audio and thumbnail files, build URLs, derive the title,
        /// insert the media row, then use the returned media id for the notification, tags and
        /// thumbnails.
        /// </summary>
        protected void btnUploadAudio_Click(object sender, System.EventArgs e)
        {
            // thumb, viewer and viewerThumb are shared by all branches. thumb stays empty if
            // rblAudioUploadSelectThumbSource matches neither "ds" nor "np". viewerThumb stays
            // empty in the "np" branch, which makes its thumbnails through
            // GenerateAllThumbsForImage instead.
            string thumb = "";
            string viewer;
            string viewerThumb = "";
            try
            {
                // category and gallery are numeric ids
                int.Parse(hfMainSelectedCategory.Value);
                // Both parses discard their result. They throw FormatException or
                // OverflowException on a non-numeric or oversized id, which sends control to the
                // catch before any folder is built from these values. Later steps still use the
                // raw strings in paths and parse them again for the database calls.
                int.Parse(hfMainSelectedGallery.Value);

                // The target folder is HomeDirectoryMapPath plus galleries\category\gallery, for
                // example ...\galleries\3\17 for category 3 and gallery 17. It is created on first
                // use, and CreateDirectory also creates a missing galleries parent.
                if (!System.IO.Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value))
                {
                    System.IO.Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value);
                }



                // "np" branch: a single MP3 posted through fuAudio. Every file written below goes
                // into the gallery folder prepared above.
                if (rblAudioUploadSelectType.SelectedValue == "np")
                {

                    // Without a posted file this branch only shows audioUploadFailure and writes
                    // nothing.
                    if (fuAudio.HasFile)
                    {

                        // The stored name is cleaned in two passes. First spaces and ampersands
                        // are removed, then any character other than a letter, digit, dot,
                        // underscore, slash, backslash, colon or hyphen becomes a hyphen. Example:
                        // "My Song (live).mp3" becomes "MySong(live).mp3" and then
                        // "MySong-live-.mp3".
                        string fileName = fuAudio.FileName.Replace(" ", "").Replace("&", "");
                        fileName = System.Text.RegularExpressions.Regex.Replace(fileName, @"[^\.0-9a-zA-Z_/\\/:/-]", "-");
                        // The extension comes from the uncleaned posted name and is compared
                        // lower-cased, so "Track.MP3" passes. "track.wav" gets the
                        // FileTypeIncorect message and nothing is stored.
                        string extension = System.IO.Path.GetExtension(fuAudio.FileName);
                        if (extension.ToLower() == ".mp3")
                        {




                            // "ds" thumbnail source: an image from this control's thumbs folder,
                            // chosen in ddlAUSelectSTandThumb, is copied into the gallery folder.
                            // thumb first holds the control-relative source path, which is mapped
                            // to disk for the copy, and is then replaced by the URL of the copy.
                            if (rblAudioUploadSelectThumbSource.SelectedValue == "ds")
                            {
                                thumb = ControlPath + "thumbs\\" + ddlAUSelectSTandThumb.SelectedValue.ToString();
                                int inc = 1;
                                string file = ddlAUSelectSTandThumb.SelectedValue.ToString();
                                string name = Path.GetFileNameWithoutExtension(file);
                                extension = Path.GetExtension(file);



                                // A counter is added before the extension until the name is free
                                // in the gallery folder, because File.Copy without overwrite
                                // throws on an existing target. Example: with audio.png and
                                // audio1.png present, the loop tries audio1.png and then
                                // audio2.png, and stops there.
                                while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + file))
                                {
                                    file = name + (inc).ToString() + extension;
                                    ++inc;
                                }


                                string sourcePath = Server.MapPath(thumb);
                                string targetPath = PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + file;


                                System.IO.File.Copy(sourcePath, targetPath);


                                // The database receives this URL form rooted at the portal
                                // HomeDirectory. In the other two branches, Server.MapPath(thumb)
                                // turns it back into a physical path for thumbnail generation.
                                thumb = PortalSettings.HomeDirectory.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + file;

                            }
                            else if (rblAudioUploadSelectThumbSource.SelectedValue == "np")
                            {


                                // "np" thumbnail source: an image posted through fuAudioUpload
                                // together with the audio.
                                string fileIN = "";
                                int inc = 1;
                                // Path.GetFileName keeps only the last name segment of the cleaned
                                // posted name before the extension check.
                                fileIN = Path.GetFileName(StringHelpers.CleanFileName(fuAudioUpload.FileName));
                                // The image type is judged from the extension alone. An
                                // unsupported one throws ArgumentException, which the catch turns
                                // into the uploadError message. At that point the gallery folder
                                // may exist, but no audio has been saved yet.
                                if (!IsImageDecoderExtension(fileIN))
                                {
                                    throw new ArgumentException("Unsupported image file type.");
                                }
                                string file = Path.GetFileNameWithoutExtension(fileIN);
                                extension = Path.GetExtension(fileIN);



                                // This is the same free-name loop, with the counter placed between
                                // the base name and the extension: cover.jpg, then cover1.jpg,
                                // then cover2.jpg. The chosen fileIN names both the saved file and
                                // the URL, so the two match.
                                while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + fileIN))
                                {
                                    fileIN = file + (inc).ToString() + extension;
                                    ++inc;
                                }
                                fuAudioUpload.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + fileIN);
                                thumb = PortalSettings.HomeDirectory.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + fileIN;

                            }






                            //check file name if exists then modify
                            int inc2 = 1;
                            // The audio counter loop keeps the extension of the original posted
                            // name but uses the base name of the cleaned one. Example: if the
                            // cleaned MySong-live-.mp3 already exists, the loop gives
                            // MySong-live-1.mp3, then MySong-live-2.mp3.
                            string extension2 = Path.GetExtension(fuAudio.FileName);
                            string name2 = Path.GetFileNameWithoutExtension(fileName);



                            while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + fileName))
                            {
                                fileName = name2 + (inc2).ToString() + extension2;
                                ++inc2;
                            }




                            // The audio is written after the thumbnail, so a rejected thumbnail
                            // leaves no audio file behind. The FileInfo below needs this file on
                            // disk to read its length.
                            fuAudio.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + fileName);


                            // viewer is the URL of the stored audio. It is passed twice to the
                            // insert and mapped back with Server.MapPath to measure the file.
                            viewer = PortalSettings.HomeDirectory.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + fileName;


                            // A file-name title starts from the posted name with only spaces and
                            // ampersands removed, not from the regex-cleaned stored name.
                            // Characters such as parentheses therefore remain in the title.
                            if (cbAudioUploadFilenameAsTitle.Checked)
                            {
                                tbAudioTitle.Text = fuAudio.FileName.Replace(" ", "").Replace("&", "");
                                if (cbAudioUploadRemoveExtenzion.Checked)
                                {
                                    // The Contains check is needed because LastIndexOf returns -1
                                    // when there is no dot, and Substring(0, -1) would throw. Only
                                    // the last extension is cut, so song.live.mp3 becomes
                                    // song.live.
                                    if (tbAudioTitle.Text.Contains("."))
                                    {
                                        tbAudioTitle.Text = tbAudioTitle.Text.Substring(0, tbAudioTitle.Text.LastIndexOf("."));
                                    }
                                }
                                // Order matters here: underscores become hyphens first, then
                                // hyphens become spaces. With both boxes ticked, my_track-one
                                // becomes my-track-one and then my track one.
                                if (cbAudioUploadTitleReplaceUnderscore.Checked) { tbAudioTitle.Text = tbAudioTitle.Text.Replace("_", "-"); }
                                if (cbAudioUploadTitleReplaceMinus.Checked) { tbAudioTitle.Text = tbAudioTitle.Text.Replace("-", " "); }
                                // The case option is applied last. "tc" uses en-US ToTitleCase,
                                // which leaves all-capital words unchanged, so my track one
                                // becomes My Track One while MIX stays MIX. "st" upper-cases only
                                // the first character by indexing it directly, so an empty title
                                // throws and ends in the catch.
                                if (rblAudioUploadTitleOptions.SelectedValue == "uc") { tbAudioTitle.Text = tbAudioTitle.Text.ToUpper(); }
                                else if (rblAudioUploadTitleOptions.SelectedValue == "ld") { tbAudioTitle.Text = tbAudioTitle.Text.ToLower(); }
                                else if (rblAudioUploadTitleOptions.SelectedValue == "tc")
                                {
                                    // Passing false makes the culture ignore user overrides on the
                                    // machine, so title casing does not depend on the server's
                                    // regional settings.
                                    TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                                    tbAudioTitle.Text = textInfo.ToTitleCase(tbAudioTitle.Text);
                                }
                                else if (rblAudioUploadTitleOptions.SelectedValue == "st") { tbAudioTitle.Text = tbAudioTitle.Text[0].ToString().ToUpper() + tbAudioTitle.Text.Substring(1); }


                            }


                            // FileInfo.Length reads the stored audio's size for the media row. It
                            // throws FileNotFoundException if no file exists at the mapped path,
                            // which ends in the catch.
                            FileInfo fi33 = new FileInfo(Server.MapPath(viewer));
                            // The insert returns the new media id that every later step uses. Only
                            // this branch stores tbAudioUploadSubtitle; the other two pass an
                            // empty subtitle. Here viewerThumb is still the empty string.
                            int mediaId = DataAcess.InsertVideoAudioMediaDataIntoGallery(this.PortalId, this.ModuleId, this.UserId, int.Parse(hfMainSelectedGallery.Value), int.Parse(hfMainSelectedCategory.Value), tbAudioTitle.Text, tbAudioDescription.Text, viewer, thumb, "", viewer, viewerThumb, "", ".mp3", EnableApprove.ToString(), "", fi33.Length, tbAudioUploadSubtitle.Text);

                            // A new-media notification is sent only when community mode is on or
                            // userMediaManager is set, and SendApproveNotification is also true.
                            // It carries the media id and the thumbnail URL.
                            if (ModuleSettings.EnableCommunityMode || userMediaManager)
                            {
                                if (gravityGallerySettings.SendApproveNotification)
                                {
                                    LanraVex.Modules.LanraVexGallery.Notifications.edsNotifications.SendNewMediaNotification(PortalId, UserInfo, ModuleId,
                                        mediaId, "New media received", thumb);
                                }
                            }

                            // The gallery's last-modified time is written in UTC after the insert.
                            DataAcess.UpdateGalleryLastModified(int.Parse(hfMainSelectedGallery.Value), System.DateTime.UtcNow);

                            // Tags from tbxUploadAudioTags are attached by media id, so this call
                            // must follow the insert.
                            AddTagsToMedia(mediaId, tbxUploadAudioTags);

                            string thumbUrl = "";
                            string smallThumbUrl = "";
                            string AssociatedImage = thumb;

                            if (AssociatedImage.Contains("/"))
                            {
                                AssociatedImage = AssociatedImage.Substring(AssociatedImage.LastIndexOf("/") + 1);
                            }



                            // Thumbnails for this branch are made from the stored image after the
                            // insert, because the call takes the new media id. It assigns thumb
                            // through an out parameter.
                            ImageCreation.GenerateAllThumbsForImage(this.PortalId, ControlPath, int.Parse(hfMainSelectedGallery.Value), mediaId, thumb, out thumbUrl, out thumb, out smallThumbUrl);





                            // The rotator refresh and the grid rebind run only after a complete
                            // upload, so the rebound grid can include the new item.
                            RefreshRotatorIntegrations();

                            lblAudioUploadMessage.Text = Localization.GetString("audioUploadSuccess.text", LocalResourceFile);
                            lblAudioUploadMessage.CssClass = "NormalBold";
                            lblUploadMediaStatus.Text = Localization.GetString("mediaUploaded.text", LocalResourceFile);
                            gvGalleryImages.DataBind();

                            // Fields are cleared only after a successful insert. Failure paths
                            // leave them as they are.
                            tbAudioTitle.Text = "";
                            tbAudioDescription.Text = "";
                            tbxUploadAudioTags.Text = string.Empty;

                        }
                        else
                        {
                            // Wrong extension: apart from the gallery folder, nothing has been
                            // written.
                            lblAudioUploadMessage.Text = Localization.GetString("FileTypeIncorect", LocalResourceFile);
                            lblAudioUploadMessage.CssClass = "NormalRed";

                        }
                    }
                    else
                    {
                        lblAudioUploadMessage.Text = Localization.GetString("audioUploadFailure", LocalResourceFile);
                        lblAudioUploadMessage.CssClass = "NormalRed";
                    }

                }
                else if (rblAudioUploadSelectType.SelectedValue == "ser")
                {

                    // "ser" branch: one existing file picked in ddlAUFiles from the folder chosen
                    // in ddlAUFolders. A SelectedIndex of -1 means nothing is selected, and the
                    // branch only shows audioUploadFailure.
                    if (ddlAUFiles.SelectedIndex != -1)
                    {
                        // Unlike the posted-file branch, no new name is chosen. A file of the same
                        // name already in the gallery is reused as is, and the copy is skipped
                        // because File.Copy would throw on the existing target.
                        if (!File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + ddlAUFiles.SelectedItem.Text))
                        {
                            // The source path is relative to the portal home directory:
                            // ddlAUFolders.SelectedValue plus the selected file's display text.
                            string sourcePath = PortalSettings.HomeDirectoryMapPath.ToString() + ddlAUFolders.SelectedValue + "\\" + ddlAUFiles.SelectedItem.Text;
                            string targetPath = PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + ddlAUFiles.SelectedItem.Text;


                            System.IO.File.Copy(sourcePath, targetPath);

                        }
                        // Thumbnail handling repeats the posted-file branch: "ds" copies a
                        // standard image under a free counter name, and "np" saves the posted
                        // image.
                        if (rblAudioUploadSelectThumbSource.SelectedValue == "ds")
                        {
                            thumb = ControlPath + "thumbs\\" + ddlAUSelectSTandThumb.SelectedValue.ToString();
                            int inc = 1;
                            string file = ddlAUSelectSTandThumb.SelectedValue.ToString();
                            string name = Path.GetFileNameWithoutExtension(file);
                            string extension = Path.GetExtension(file);



                            while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + file))
                            {
                                file = name + (inc).ToString() + extension;
                                ++inc;
                            }


                            string sourcePath = Server.MapPath(thumb);
                            string targetPath = PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + file;


                            System.IO.File.Copy(sourcePath, targetPath);


                            thumb = PortalSettings.HomeDirectory.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + file;

                        }
                        else if (rblAudioUploadSelectThumbSource.SelectedValue == "np")
                        {
                            // Here the posted image name is not passed through
                            // StringHelpers.CleanFileName. After the decoder check,
                            // GetAvailableFilename receives the name and the gallery folder, and
                            // its result names both the saved file and the URL.
                            string thumbFileName = Path.GetFileName(fuAudioUpload.FileName);
                            if (!IsImageDecoderExtension(thumbFileName))
                            {
                                throw new ArgumentException("Unsupported image file type.");
                            }
                            thumbFileName = Common.FileManagment.GetAvailableFilename(thumbFileName, PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\");
                            fuAudioUpload.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + thumbFileName);
                            thumb = PortalSettings.HomeDirectory.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + thumbFileName;

                        }
                        viewer = PortalSettings.HomeDirectory.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + ddlAUFiles.SelectedItem.Text;

                        // One viewer thumbnail is generated per row that DataAcess.GetThumbs
                        // returns for the gallery. viewerThumb is overwritten on every row and by
                        // each later matching call within a row, so the stored value comes from
                        // the last row. With no rows it stays empty.
                        int iW = 150;
                        int iH = 150;
                        DataSet ds3 = new DataSet();
                        ds3 = DataAcess.GetThumbs(int.Parse(hfMainSelectedGallery.Value));
                        foreach (DataRow r in ds3.Tables[0].Rows)
                        {
                            // Column 0 becomes the numeric id mid, column 2 is passed as a string,
                            // and columns 3 and 4 become iW and iH. TransparentBackground is read
                            // by name through Convert.ToInt32. int.Parse throws on a non-numeric
                            // cell, which ends in the catch.
                            int mid = int.Parse(r.ItemArray[0].ToString());
                            iW = int.Parse(r.ItemArray[3].ToString());
                            iH = int.Parse(r.ItemArray[4].ToString());
                            // Server.MapPath(thumb) turns the thumbnail URL built above back into
                            // a physical path, so thumb must already point at a stored image.
                            viewerThumb = ImageCreation.GenerateViewerThumb(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(thumb), int.Parse(r.ItemArray[0].ToString()), r.ItemArray[2].ToString(), iW, iH, "", Convert.ToInt32(r["TransparentBackground"]), false, 95);
                            // Columns 8 and 9 are cast straight to bool, so a cell of another
                            // type, DBNull included, throws InvalidCastException. When true, they
                            // replace the plain result with CropVerticalImage or a
                            // SmartResizeAndCrop variant.
                            if ((bool)r.ItemArray[8] == true)
                            {
                                viewerThumb = ImageCreation.CropVerticalImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(thumb), mid, r.ItemArray[2].ToString(), iW, iH, "", Convert.ToInt32(r["TransparentBackground"]), false, 95);
                            }
                            if ((bool)r.ItemArray[9] == true)
                            {
                                // Column 13 equal to "bw" selects the grayscale variant, which
                                // takes fewer arguments and no TransparentBackground value.
                                if (r.ItemArray[13].ToString() != "" && r.ItemArray[13].ToString() == "bw")
                                {
                                    viewerThumb = ImageCreation.SmartResizeAndCropGrayScale(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(thumb), mid, r.ItemArray[2].ToString(), iW, iH, "");
                                }
                                else
                                {
                                    viewerThumb = ImageCreation.SmartResizeAndCrop(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(thumb), mid, r.ItemArray[2].ToString(), iW, iH, "", Convert.ToInt32(r["TransparentBackground"]), false, 95);
                                }
                            }
                            // GenerateViewerThumbSSTN is sized from columns 5 and 6 rather than iW
                            // and iH. When its condition holds, it replaces whatever the earlier
                            // calls produced for this row.
                            if (r.ItemArray[2].ToString() == "t" && r.ItemArray[9].ToString() == "tr" && r.ItemArray[8].ToString() == "tr")
                            {
                                viewerThumb = ImageCreation.GenerateViewerThumbSSTN(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(thumb), int.Parse(r.ItemArray[0].ToString()), r.ItemArray[2].ToString(), int.Parse(r.ItemArray[5].ToString()), int.Parse(r.ItemArray[6].ToString()), false, Convert.ToInt32(r["TransparentBackground"]), false, 95);
                            }
                            // CheckForVertical runs only when the first two conditions hold,
                            // because && stops at the first false operand.
                            if (r.ItemArray[2].ToString() == "t" && r.ItemArray[8].ToString() == "bw" && ImageCreation.CheckForVertical(Server.MapPath(thumb)) == "lds")
                            {
                                viewerThumb = ImageCreation.GenerateViewerThumbSSTN(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(thumb), int.Parse(r.ItemArray[0].ToString()), r.ItemArray[2].ToString(), int.Parse(r.ItemArray[5].ToString()), int.Parse(r.ItemArray[6].ToString()), false, Convert.ToInt32(r["TransparentBackground"]), false, 95);
                            }
                        }

                        // Title rules match the posted-file branch, but start from the selected
                        // item's text without any cleaning.
                        if (cbAudioUploadFilenameAsTitle.Checked)
                        {
                            tbAudioTitle.Text = ddlAUFiles.SelectedItem.Text;
                            if (cbAudioUploadRemoveExtenzion.Checked)
                            {
                                if (tbAudioTitle.Text.Contains("."))
                                {
                                    tbAudioTitle.Text = tbAudioTitle.Text.Substring(0, tbAudioTitle.Text.LastIndexOf("."));
                                }
                            }
                            if (cbAudioUploadTitleReplaceUnderscore.Checked) { tbAudioTitle.Text = tbAudioTitle.Text.Replace("_", "-"); }
                            if (cbAudioUploadTitleReplaceMinus.Checked) { tbAudioTitle.Text = tbAudioTitle.Text.Replace("-", " "); }
                            if (rblAudioUploadTitleOptions.SelectedValue == "uc") { tbAudioTitle.Text = tbAudioTitle.Text.ToUpper(); }
                            else if (rblAudioUploadTitleOptions.SelectedValue == "ld") { tbAudioTitle.Text = tbAudioTitle.Text.ToLower(); }
                            else if (rblAudioUploadTitleOptions.SelectedValue == "tc")
                            {
                                TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                                tbAudioTitle.Text = textInfo.ToTitleCase(tbAudioTitle.Text);
                            }
                            else if (rblAudioUploadTitleOptions.SelectedValue == "st") { tbAudioTitle.Text = tbAudioTitle.Text[0].ToString().ToUpper() + tbAudioTitle.Text.Substring(1); }


                        }

                        FileInfo fi33 = new FileInfo(Server.MapPath(viewer));
                        // This is the same insert as in the posted-file branch, with an empty
                        // subtitle and the viewerThumb left by the loop.
                        int mediaId = DataAcess.InsertVideoAudioMediaDataIntoGallery(this.PortalId, this.ModuleId, this.UserId, int.Parse(hfMainSelectedGallery.Value), int.Parse(hfMainSelectedCategory.Value), tbAudioTitle.Text, tbAudioDescription.Text, viewer, thumb, "", viewer, viewerThumb, "", ".mp3", EnableApprove.ToString(), "", fi33.Length, "");
                        if (ModuleSettings.EnableCommunityMode || userMediaManager)
                        {
                            if (gravityGallerySettings.SendApproveNotification)
                            {
                                LanraVex.Modules.LanraVexGallery.Notifications.edsNotifications.SendNewMediaNotification(PortalId, UserInfo, ModuleId,
                                    mediaId, "New media received", thumb);
                            }
                        }

                        DataAcess.UpdateGalleryLastModified(int.Parse(hfMainSelectedGallery.Value), System.DateTime.UtcNow);

                        AddTagsToMedia(mediaId, tbxUploadAudioTags);




                        RefreshRotatorIntegrations();
                        // The source file is deleted only after the record, the notification and
                        // the tags are done, so an earlier failure leaves it in place. The folder
                        // change handler then runs again with the same sender and arguments.
                        if (cbAUDeleteOriginalFile.Checked)
                        {
                            System.IO.File.Delete(PortalSettings.HomeDirectoryMapPath.ToString() + ddlAUFolders.SelectedValue + "\\" + ddlAUFiles.SelectedItem.Text);
                            ddlAUFolders_SelectedIndexChanged(sender, e);
                        }
                        lblAudioUploadMessage.Text = Localization.GetString("audioUploadSuccess.text", LocalResourceFile);
                        lblAudioUploadMessage.CssClass = "NormalBold";
                        lblUploadMediaStatus.Text = Localization.GetString("mediaUploaded.text", LocalResourceFile);
                        gvGalleryImages.DataBind();

                        tbAudioTitle.Text = "";
                        tbAudioDescription.Text = "";
                        tbxUploadAudioTags.Text = string.Empty;


                    }
                    else
                    {
                        lblAudioUploadMessage.Text = Localization.GetString("audioUploadFailure", LocalResourceFile);
                        lblAudioUploadMessage.CssClass = "NormalRed";
                    }




                }

                else if (rblAudioUploadSelectType.SelectedValue == "afs")
                {

                    // "afs" branch: every MP3 in the folder chosen in ddlAddAudioFolder, relative
                    // to the portal home directory, is added as its own media item.
                    DirectoryInfo di2 = new DirectoryInfo(PortalSettings.HomeDirectoryMapPath.ToString() + ddlAddAudioFolder.SelectedValue);
                    // On Windows, a three-character pattern like *.mp3 also matches longer
                    // extensions such as .mp3x, which is why each file's extension is checked
                    // again below.
                    FileInfo[] rgFiles = di2.GetFiles("*.mp3");

                    // This message is set before the loop and remains if the folder holds no
                    // matching file. Each successful file overwrites it with audioUploadSuccess.
                    lblAudioUploadMessage.Text = Localization.GetString("audioAdded.text", LocalResourceFile);
                    lblAudioUploadMessage.CssClass = "NormalRed";

                    foreach (FileInfo fi in rgFiles)
                    {


                        // The comparison is lower-cased, so Track.MP3 is included.
                        if (fi.Extension.ToLower() == ".mp3")
                        {
                            string extension = fi.Name.Remove(0, fi.Name.Length - 4);


                            // The thumbnail is resolved separately for each audio file, so each
                            // gets its own copy. Example with "ds" and audio.png chosen in an
                            // empty gallery: three MP3s produce audio.png, audio1.png and
                            // audio2.png.
                            if (rblAudioUploadSelectThumbSource.SelectedValue == "ds")
                            {
                                thumb = ControlPath + "thumbs\\" + ddlAUSelectSTandThumb.SelectedValue.ToString();
                                int inc = 1;
                                string file = ddlAUSelectSTandThumb.SelectedValue.ToString();
                                string name = Path.GetFileNameWithoutExtension(file);
                                extension = Path.GetExtension(file);
                                while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + file))
                                {
                                    file = name + (inc).ToString() + extension;
                                    ++inc;
                                }



                                string sourcePath = Server.MapPath(thumb);

                                string targetPath = PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + file;


                                System.IO.File.Copy(sourcePath, targetPath);


                                thumb = PortalSettings.HomeDirectory.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + file;

                            }
                            // This is a separate if rather than an else-if, but both test the same
                            // value, so at most one runs. With "np", the one posted image is saved
                            // again for every audio file, under the name GetAvailableFilename
                            // returns.
                            if (rblAudioUploadSelectThumbSource.SelectedValue == "np")
                            {
                                string thumbFileName = Path.GetFileName(fuAudioUpload.FileName);
                                if (!IsImageDecoderExtension(thumbFileName))
                                {
                                    throw new ArgumentException("Unsupported image file type.");
                                }
                                thumbFileName = Common.FileManagment.GetAvailableFilename(thumbFileName, PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\");
                                fuAudioUpload.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + thumbFileName);
                                thumb = PortalSettings.HomeDirectory.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + thumbFileName;

                            }



                            // An audio file whose name is already in the gallery is not copied
                            // again. The existing copy is reused and still gets a new media row.
                            if (!File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + fi.Name))
                            {
                                string sourcePath = PortalSettings.HomeDirectoryMapPath.ToString() + ddlAddAudioFolder.SelectedValue + "\\" + fi.Name;
                                string targetPath = PortalSettings.HomeDirectoryMapPath.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "\\" + hfMainSelectedGallery.Value + "\\" + fi.Name;


                                System.IO.File.Copy(sourcePath, targetPath);





                            }

                            viewer = PortalSettings.HomeDirectory.ToString() + "galleries\\" + hfMainSelectedCategory.Value + "/" + hfMainSelectedGallery.Value + "/" + fi.Name;

                            int iW = 150;
                            int iH = 150;
                            DataSet ds3 = new DataSet();
                            ds3 = DataAcess.GetThumbs(int.Parse(hfMainSelectedGallery.Value));
                            // The per-file viewer thumbnail loop follows the same column rules and
                            // overwrite order as the server-file branch.
                            foreach (DataRow r in ds3.Tables[0].Rows)
                            {
                                int mid = int.Parse(r.ItemArray[0].ToString());
                                iW = int.Parse(r.ItemArray[3].ToString());
                                iH = int.Parse(r.ItemArray[4].ToString());
                                viewerThumb = ImageCreation.GenerateViewerThumb(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(thumb), int.Parse(r.ItemArray[0].ToString()), r.ItemArray[2].ToString(), iW, iH, "", Convert.ToInt32(r["TransparentBackground"]), false, 95);

                                if ((bool)r.ItemArray[8] == true)
                                {
                                    viewerThumb = ImageCreation.CropVerticalImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(thumb), mid, r.ItemArray[2].ToString(), iW, iH, "", Convert.ToInt32(r["TransparentBackground"]), false, 95);
                                }
                                if ((bool)r.ItemArray[9] == true)
                                {
                                    if (r.ItemArray[13].ToString() != "" && r.ItemArray[13].ToString() == "bw")
                                    {
                                        viewerThumb = ImageCreation.SmartResizeAndCropGrayScale(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(thumb), mid, r.ItemArray[2].ToString(), iW, iH, "");
                                    }
                                    else
                                    {
                                        viewerThumb = ImageCreation.SmartResizeAndCrop(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(thumb), mid, r.ItemArray[2].ToString(), iW, iH, "", Convert.ToInt32(r["TransparentBackground"]), false, 95);
                                    }

                                }
                                if (r.ItemArray[2].ToString() == "t" && r.ItemArray[9].ToString() == "tr" && r.ItemArray[8].ToString() == "tr")
                                {
                                    viewerThumb = ImageCreation.GenerateViewerThumbSSTN(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(thumb), int.Parse(r.ItemArray[0].ToString()), r.ItemArray[2].ToString(), int.Parse(r.ItemArray[5].ToString()), int.Parse(r.ItemArray[6].ToString()), false, Convert.ToInt32(r["TransparentBackground"]), false, 95);

                                }
                                if (r.ItemArray[2].ToString() == "t" && r.ItemArray[8].ToString() == "bw" && ImageCreation.CheckForVertical(Server.MapPath(thumb)) == "lds")
                                {
                                    viewerThumb = ImageCreation.GenerateViewerThumbSSTN(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(thumb), int.Parse(r.ItemArray[0].ToString()), r.ItemArray[2].ToString(), int.Parse(r.ItemArray[5].ToString()), int.Parse(r.ItemArray[6].ToString()), false, Convert.ToInt32(r["TransparentBackground"]), false, 95);

                                }



                            }

                            // The title comes from fi.Name for each file. Because tbAudioTitle is
                            // reused, ticking this box replaces a typed title for every file;
                            // leaving it unticked gives every file the same typed title.
                            if (cbAudioUploadFilenameAsTitle.Checked)
                            {
                                tbAudioTitle.Text = fi.Name;
                                if (cbAudioUploadRemoveExtenzion.Checked)
                                {
                                    if (tbAudioTitle.Text.Contains("."))
                                    {
                                        tbAudioTitle.Text = tbAudioTitle.Text.Substring(0, tbAudioTitle.Text.LastIndexOf("."));
                                    }
                                }
                                if (cbAudioUploadTitleReplaceUnderscore.Checked) { tbAudioTitle.Text = tbAudioTitle.Text.Replace("_", "-"); }
                                if (cbAudioUploadTitleReplaceMinus.Checked) { tbAudioTitle.Text = tbAudioTitle.Text.Replace("-", " "); }
                                if (rblAudioUploadTitleOptions.SelectedValue == "uc") { tbAudioTitle.Text = tbAudioTitle.Text.ToUpper(); }
                                else if (rblAudioUploadTitleOptions.SelectedValue == "ld") { tbAudioTitle.Text = tbAudioTitle.Text.ToLower(); }
                                else if (rblAudioUploadTitleOptions.SelectedValue == "tc")
                                {
                                    TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                                    tbAudioTitle.Text = textInfo.ToTitleCase(tbAudioTitle.Text);
                                }
                                else if (rblAudioUploadTitleOptions.SelectedValue == "st") { tbAudioTitle.Text = tbAudioTitle.Text[0].ToString().ToUpper() + tbAudioTitle.Text.Substring(1); }


                            }

                            FileInfo fi33 = new FileInfo(Server.MapPath(viewer));
                            // Each row records its own file size through fi33, while all files
                            // share the description and tags typed once.
                            int mediaId = DataAcess.InsertVideoAudioMediaDataIntoGallery(this.PortalId, this.ModuleId, this.UserId, int.Parse(hfMainSelectedGallery.Value), int.Parse(hfMainSelectedCategory.Value), tbAudioTitle.Text, tbAudioDescription.Text, viewer, thumb, "", viewer, viewerThumb, "", ".mp3", EnableApprove.ToString(), "", fi33.Length, "");
                            if (ModuleSettings.EnableCommunityMode || userMediaManager)
                            {
                                if (gravityGallerySettings.SendApproveNotification)
                                {
                                    LanraVex.Modules.LanraVexGallery.Notifications.edsNotifications.SendNewMediaNotification(PortalId, UserInfo, ModuleId,
                                        mediaId, "New media received", thumb);
                                }
                            }

                            DataAcess.UpdateGalleryLastModified(int.Parse(hfMainSelectedGallery.Value), System.DateTime.UtcNow);

                            AddTagsToMedia(mediaId, tbxUploadAudioTags);


                            RefreshRotatorIntegrations();
                            lblAudioUploadMessage.Text = Localization.GetString("audioUploadSuccess.text", LocalResourceFile);
                            lblAudioUploadMessage.CssClass = "NormalBold";
                            lblUploadMediaStatus.Text = Localization.GetString("mediaUploaded.text", LocalResourceFile);
                            gvGalleryImages.DataBind();


                            // The source is deleted per file, right after that file's record. An
                            // exception on a later file therefore leaves earlier files imported
                            // and, with this box ticked, already removed from the source folder;
                            // the catch then stops the rest of the loop.
                            if (cbAAFDeleteOriginalFile.Checked)
                            {
                                System.IO.File.Delete(PortalSettings.HomeDirectoryMapPath.ToString() + ddlAddAudioFolder.SelectedValue + "\\" + fi.Name);
                            }
                        }
                    }
                    // Fields are cleared once after the loop, including when no file matched.
                    tbAudioTitle.Text = "";
                    tbAudioDescription.Text = "";
                    tbxUploadAudioTags.Text = string.Empty;

                }
            }
            catch
            {
                // Catch-all: any exception from the branches lands here and shows uploadError.
                // Work done before the failure, such as copied files or inserted rows, is not
                // undone.
                lblAudioUploadMessage.Text = Localization.GetString("uploadError.text", LocalResourceFile);
                lblAudioUploadMessage.CssClass = "NormalRed";

            }
            // This call sits outside the try, so the gallery cache is cleared after a success, a
            // caught failure or an unmatched mode alike.
            CacheController.ClearGalleryCache();
        }

        /// <summary>
        /// Returns true when the name's extension appears in the extension list of an installed
        /// GDI+ image decoder. Only the name is examined, not the file contents.
        /// </summary>
        private static bool IsImageDecoderExtension(string fileName)
        {
            string extension = Path.GetExtension(fileName);
            // A name with no extension, or an empty name, returns false.
            if (string.IsNullOrEmpty(extension))
            {
                return false;
            }
            // Decoders list extensions as semicolon-separated wildcard patterns such as
            // *.JPG;*.JPEG;*.JPE;*.JFIF, so the extension gets an asterisk prefix to match one
            // entry exactly. cover.jpeg gives *.JPEG and returns true; track.mp3 gives *.MP3 and
            // returns false.
            string pattern = "*" + extension.ToUpperInvariant();
            // Both sides use ToUpperInvariant, so the match ignores case regardless of culture.
            // Codecs with a null extension list are skipped.
            return ImageCodecInfo.GetImageDecoders().Any(codec => codec.FilenameExtension != null && codec.FilenameExtension.ToUpperInvariant().Split(';').Contains(pattern));
        }
    }
}
