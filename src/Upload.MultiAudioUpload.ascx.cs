/*
 * Imports a batch of audio files that were staged as zip files in the portal's Zipp folder for the
 * current module and user, and files each one into the chosen category and gallery folder. The
 * file name is freed of clashes, and a thumbnail is attached: either a stock image from the
 * control's images folder or an image the user uploaded. The title can be built from the file
 * name, and each item then gets a media row, tags, generated thumbnails, a gallery timestamp and
 * possibly a notification. After the loop, an optional journal post is made and the form is reset.
 * Every folder path comes from the hidden category and gallery fields, and EnsurePathWithinFolder
 * checks the paths built from them before files are written.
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
using System.Drawing.Imaging;
using DotNetNuke.Entities.Users;
using System.Drawing.Drawing2D;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Services.Localization;

using System.Data.SqlClient;
using DotNetNuke.Entities.Host;
using ICSharpCode.SharpZipLib.Zip;
using System.Globalization;



namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : DotNetNuke.Entities.Modules.PortalModuleBase, DotNetNuke.Entities.Modules.IActionable
    {

        /// <summary>
        /// Resolves both paths to full form and adds a trailing separator to each, so the base
        /// folder itself counts as inside while a sibling does not. For example, a path ending
        /// "Gallery_Content2" fails against the base "Gallery_Content\". The comparison ignores
        /// case, and any path outside the base throws ArgumentException.
        /// </summary>
        private static void EnsurePathWithinFolder(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            if (!(fullPath + Path.DirectorySeparatorChar).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Path is outside of its base folder.");
            }
        }

        protected void MultiAudioUpload(Object sender, EventArgs e)
        {
            // The gallery folder is built from the two hidden-field values and checked against
            // Gallery_Content before it is created. Directory.CreateDirectory also creates a
            // missing category folder.
            string galleryFolder = PortalSettings.HomeDirectoryMapPath.ToString() + @"\Gallery_Content\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value;
            EnsurePathWithinFolder(PortalSettings.HomeDirectoryMapPath.ToString() + @"\Gallery_Content\", galleryFolder);
            if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + @"\Gallery_Content\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value))
            {
                Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + @"\Gallery_Content\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value);
            }




            // These values live across loop iterations. socialMessage keeps the first thumbnail
            // path, newMediaId keeps the last inserted id, and thumbPath carries over into the
            // next file.
            string socialMessage = "";

            string sImageToInsert = "";
            string sImageIdForSharing = "";
            int iNumberOfItemsApproved = 0;
            int newMediaId = 0;
            string thumbPath = "";
            // Only zip files staged for this module and user are picked up. With ModuleId 12 and
            // UserId 5, the pattern is "12_5_*.zip".
            DirectoryInfo zippFiles = new DirectoryInfo(PortalSettings.HomeDirectoryMapPath.ToString() + @"\Zipp\");
            FileInfo[] files = zippFiles.GetFiles(base.ModuleId.ToString() + "_" + base.UserId.ToString() + "_*.zip");


            foreach (System.IO.FileInfo file in files)
            {
                // Strips the module/user prefix and the ".zip" suffix to recover the audio file
                // name. For example, "12_5_song.mp3.zip" becomes "_song.mp3".
                string filename = file.Name.Replace("Files_", "").Replace(base.ModuleId.ToString() + "_" + base.UserId.ToString(), "").Replace(".zip", "");

                string extension = System.IO.Path.GetExtension(file.Name);


                // Only an exact .zip extension, in any case, is processed. Any other matched file
                // skips this block but is still deleted after it.
                if (extension.ToLower() == ".zip")
                {



                    // If the user chose to upload a thumbnail but sent no file, the choice falls
                    // back to the stock thumbnail option and the matching panel is shown.
                    if (rblMultiAudioUploadSelectThumbSource.SelectedValue == "2" && !fuMultiAudioUploadThumbnail.HasFile)
                    {
                        rblMultiAudioUploadSelectThumbSource.SelectedValue = "1";
                        divMultiAUSelectStantard.Style["display"] = "block";
                        divMultiAUUploadThumb.Style["display"] = "none";
                    }
                    if (rblMultiAudioUploadSelectThumbSource.SelectedValue == "1")
                    {
                        thumbPath = base.ControlPath + "\\images\\" + ddlMultiAUSelectSTandThumb.SelectedValue.ToString();

                        int i = 1;
                        var filenam = ddlMultiAUSelectSTandThumb.SelectedValue.ToString();
                        var fileNameWithout = System.IO.Path.GetFileNameWithoutExtension(filenam);
                        extension = System.IO.Path.GetExtension(filenam);
                        // Appends a counter to the stock image's base name until no file with that
                        // name exists. If "audio.png" is taken, the names tried are "audio1.png",
                        // then "audio2.png", and so on.
                        while (System.IO.File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + @"\Gallery_Content\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + filenam))
                        {
                            filenam = fileNameWithout + i.ToString() + extension;

                            i++;
                        }
                        // The source is the stock image under its original dropdown name, which
                        // must lie inside the control's images folder. The renamed copy must stay
                        // inside the gallery folder.
                        string sourceFile = Server.MapPath(thumbPath);
                        EnsurePathWithinFolder(Server.MapPath(base.ControlPath + "images"), sourceFile);
                        EnsurePathWithinFolder(galleryFolder, galleryFolder + @"\" + filenam);
                        System.IO.File.Copy(sourceFile, PortalSettings.HomeDirectoryMapPath.ToString() + @"\Gallery_Content\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + filenam);

                        // thumbPath changes from a control-relative path to the site URL of the
                        // copy in the gallery folder.
                        thumbPath = PortalSettings.HomeDirectory.ToString() + @"/Gallery_Content" + @"/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + filenam;
                    }
                    else if (rblMultiAudioUploadSelectThumbSource.SelectedValue == "2")
                    {
                        var thumbnamee = "";
                        int ix = 1;
                        thumbnamee=StringHelpers.CleanFileName(fuMultiAudioUploadThumbnail.FileName);
                        // An unacceptable thumbnail name stops the whole method here. Items
                        // inserted in earlier iterations stay, while this zip file and any later
                        // ones remain in the Zipp folder.
                        if (!IsImageFileName(thumbnamee))
                        {
                            lblMultiAudioUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("FileTypeIncorect", this.LocalResourceFile);
                            lblMultiAudioUploadMessage.CssClass = "NormalRed";
                            return;
                        }
                        var fileNameWithout = System.IO.Path.GetFileNameWithoutExtension(thumbnamee);
                        extension = System.IO.Path.GetExtension(thumbnamee);
                        // Renames the uploaded thumbnail the same way as the stock image, with a
                        // counter appended to the base name.
                        while (System.IO.File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + @"\Gallery_Content\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + thumbnamee))
                        {
                            thumbnamee = fileNameWithout + ix.ToString() + extension;

                            ix++;
                        }
                        fuMultiAudioUploadThumbnail.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + @"\Gallery_Content\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + thumbnamee);


                        thumbPath = PortalSettings.HomeDirectory.ToString() + @"/Gallery_Content" + @"/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + thumbnamee;
                    }
                    int imageNumber = 1;


                    // Clash renaming for the audio file keeps its own extension. If "_song.mp3"
                    // already exists, it becomes "_song1.mp3", then "_song2.mp3".
                    var extensionZipp = Path.GetExtension(filename);
                    var fileNameWithoutZipp = Path.GetFileNameWithoutExtension(filename);
                    while (System.IO.File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + @"\Gallery_Content\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + filename))
                    {
                        filename = fileNameWithoutZipp + imageNumber.ToString() + extensionZipp;

                        imageNumber++;
                    }
                    // The staged zip file is copied under the audio name, and sImageToInsert
                    // becomes its site URL.
                    System.IO.File.Copy(PortalSettings.HomeDirectoryMapPath.ToString() + @"\Zipp\" + file.Name, PortalSettings.HomeDirectoryMapPath.ToString() + @"\Gallery_Content\" + hfMainSelectedCategory.Value + @"\" + hfMainSelectedGallery.Value + @"\" + filename);

                    sImageToInsert = PortalSettings.HomeDirectory.ToString() + @"/Gallery_Content" + @"/" + hfMainSelectedCategory.Value + @"/" + hfMainSelectedGallery.Value + @"/" + filename;
                   
                    iNumberOfItemsApproved++;

                    // Only the first item's thumbnail path is used for the journal post.
                    if (string.IsNullOrEmpty(socialMessage))
                    {
                        socialMessage = thumbPath;
                    }



                    // The title is rebuilt from the final, possibly renamed, file name for every
                    // item, overwriting the title box. Any typed title is therefore replaced when
                    // this option is on.
                    if (cbMultiAudioUploadFilenameAsTitle.Checked)
                    {
                        tbMultiAudioTitle.Text = filename;
                        if (cbMultiAudioUploadRemoveExtenzion.Checked && tbMultiAudioTitle.Text.Contains("."))
                        {
                            tbMultiAudioTitle.Text = tbMultiAudioTitle.Text.Substring(0, tbMultiAudioTitle.Text.LastIndexOf('.'));
                        }
                        if (cbMultiAudioUploadTitleReplaceUnderscore.Checked)
                        {
                            tbMultiAudioTitle.Text = tbMultiAudioTitle.Text.Replace("_", " ");
                        }
                        if (cbMultiAudioUploadTitleReplaceMinus.Checked)
                        {
                            tbMultiAudioTitle.Text = tbMultiAudioTitle.Text.Replace("-", " ");
                        }
                        if (rblMultiAudioUploadTitleOptions.SelectedValue == "1")
                        {
                            tbMultiAudioTitle.Text = tbMultiAudioTitle.Text.ToUpper();
                        }
                        else if (rblMultiAudioUploadTitleOptions.SelectedValue == "2")
                        {
                            tbMultiAudioTitle.Text = tbMultiAudioTitle.Text.ToLower();
                        }
                        else if (rblMultiAudioUploadTitleOptions.SelectedValue == "3")
                        {
                            // With option 3 and title casing under en-US, "my_song" with
                            // underscore replacement turns into "My Song". Words already in all
                            // capitals are left unchanged.
                            System.Globalization.TextInfo textInfo = new System.Globalization.CultureInfo("en-US", false).TextInfo;
                            tbMultiAudioTitle.Text = textInfo.ToTitleCase(tbMultiAudioTitle.Text);
                        }
                        else if (rblMultiAudioUploadTitleOptions.SelectedValue == "4")
                        {
                            tbMultiAudioTitle.Text = tbMultiAudioTitle.Text[0].ToString().ToUpper() + tbMultiAudioTitle.Text.Substring(1);
                        }
                    }
                    // Maps the stored URL back to disk to read the file size for the media record.
                    FileInfo audioFile = new FileInfo(Server.MapPath(sImageToInsert));
                    // The returned media id drives the tags, the thumbnail generation, the
                    // notification and a single-item journal post.
                    newMediaId = DataAcess.InsertVideoAudioMediaDataIntoGallery(base.PortalId,
                                                                    base.ModuleId,
                                                                    base.UserId, int.Parse(hfMainSelectedGallery.Value),
                                                                    int.Parse(hfMainSelectedCategory.Value),
                                                                    tbMultiAudioTitle.Text,
                                                                    tbMultiAudioDescription.Text,
                                                                    sImageToInsert,
                                                                    thumbPath,
                                                                    "false",
                                                                    sImageToInsert,
                                                                    sImageIdForSharing,
                                                                    "false",
                                                                    "1", EnableApprove.ToString(), "", audioFile.Length, tbMultiAudioUploadSubtitle.Text);

                    AddTagsToMedia(newMediaId, tbxMultiAudioTags);
                    string err1 = "";
                    string err2 = "";

                    // thumbPath is passed in and replaced through the out parameter by the value
                    // the thumbnail generator returns. That value is what the notification
                    // receives. err1 and err2 are not inspected.
                    ImageCreation.GenerateAllThumbsForImage(base.PortalId, this.ControlPath,
                                                                     int.Parse(hfMainSelectedGallery.Value),
                                                                    newMediaId,
                                                                    thumbPath, out err1,
                                                                    out thumbPath, out err2);


                    DataAcess.UpdateGalleryLastModified(int.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);

                    gvGalleryImages.DataBind();

                    // A notification is sent only in community mode or for a user media manager,
                    // and only when approval notifications are enabled in the settings.
                    if (ModuleSettings.EnableCommunityMode || userMediaManager)
                    {
                        if (gravityGallerySettings.SendApproveNotification)
                        {
                            LanraVex.Modules.LanraVexGallery.Notifications.edsNotifications.SendNewMediaNotification(base.PortalId, base.UserInfo, base.ModuleId, newMediaId, "", thumbPath);
                        }
                    }




                }

                // Removes the staged file from Zipp once it has been handled, so a later run does
                // not import it again.
                System.IO.File.Delete(PortalSettings.HomeDirectoryMapPath.ToString() + @"\Zipp\" + file.Name);
            }





            // A journal post happens only if the box is checked and at least one item was
            // imported. One item is posted by its media id, several by the gallery id.
            if (cbMAUPostToJournal.Checked && iNumberOfItemsApproved > 0)
            {

                bool isShort = false;
                if (gravityGallerySettings.ModuleID != 0)
                {
                    isShort = true;
                }

                bool noGroupChecked = true;
                try
                {

                    // Posts once for each selected security group. If a post throws, the exception
                    // is swallowed and the remaining groups are skipped. noGroupChecked stays true
                    // if that happened before the first success, which also triggers the
                    // group-less post below.
                    foreach (ListItem li in lbGallerySocialSecurityGroups.Items)
                    {
                        if (li.Selected)
                        {
                            if (iNumberOfItemsApproved == 1)
                            {
                                PostGalleryJournal(iNumberOfItemsApproved, socialMessage, Convert.ToInt32(li.Value), newMediaId, 0, isShort);
                            }
                            else
                            {
                                PostGalleryJournal(iNumberOfItemsApproved, socialMessage, Convert.ToInt32(li.Value), 0, int.Parse(hfMainSelectedGallery.Value), isShort);
                            }

                            noGroupChecked = false;

                        }
                    }
                }
                catch { }
                try
                {


                    // Without any group post, a single entry is posted with group id 0.
                    if (noGroupChecked)
                    {
                        if (iNumberOfItemsApproved == 1)
                        {
                            PostGalleryJournal(iNumberOfItemsApproved, socialMessage, 0, newMediaId, 0, isShort);
                        }
                        else
                        {
                            PostGalleryJournal(iNumberOfItemsApproved, socialMessage, 0, 0, int.Parse(hfMainSelectedGallery.Value), isShort);
                        }
                    }
                }
                catch { }
            }

            // Clears the entry fields so the next batch starts empty.
            tbMultiAudioTitle.Text = "";
            tbMultiAudioUploadSubtitle.Text = "";
            tbMultiAudioDescription.Text = "";
            tbxMultiAudioTags.Text = string.Empty;

            // The success text is followed by the count of imported items, for example "…3.".
            lblMultiAudioUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("UploadSuccess", this.LocalResourceFile) + iNumberOfItemsApproved + ".";
            lblMultiAudioUploadMessage.CssClass = "NormalBold";
        }
    }
}
