/*
 * Takes a zip archive either from the page's file-upload control or from a file picked in the
 * folder and file dropdowns, and places it under the media path of the selected category and
 * gallery. It then reads the archive entry by entry and writes each file entry to a unique name.
 * For each file it reads EXIF and GPS data, builds a 150×150 main thumbnail and may resize the
 * image. It derives a title and description, inserts an image record, and then generates the other
 * thumbnails, adds tags and may send a notification. After the loop the zip is deleted, the
 * gallery's last-modified time is updated if any entry was stored, and a count is reported.
 * GetPathInsideFolder checks that each extracted file's full path stays under the gallery media
 * folder. Any exception ends processing with a generic error message, and the gallery cache is
 * cleared in every case.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using LanraVex.Modules.LanraVexGallery;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Services.Localization;
using LanraVex.Modules.LanraVexGallery.Exif;
using System.Globalization;
using LanraVex.Modules.LanraVexGallery.Notifications;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : DotNetNuke.Entities.Modules.PortalModuleBase, IActionable
    {
      

    
        /// <summary>
        /// Both source branches run the same per-entry pipeline. The order matters: write the file,
        /// read EXIF, build the main thumb, resize, build the title, insert the record, then
        /// generate the remaining thumbs. The thumb generation needs the image ID that only the
        /// insert returns.
        /// </summary>
        protected void UploadZipButton_Click(object sender, System.EventArgs e)
        {
            // Any exception ends the whole upload at the catch below. This includes parse errors,
            // I/O errors and the path check in GetPathInsideFolder. Files extracted and records
            // inserted before the failure are kept, and no count is reported.
            try
            {
                // Taken once before the loop. In the upload-folder branch this same text goes to
                // every entry unless the EXIF description option replaces it per entry.
                string mi_Description = tbZipDescription.Text;

                // Category and gallery identifiers are numeric
                Int32.Parse(hfMainSelectedCategory.Value);
                // The parsed values are discarded. A non-numeric hidden-field value throws here
                // and jumps to the catch before any path is built from it.
                Int32.Parse(hfMainSelectedGallery.Value);

                // Physical path built as home directory + root folder + category value + media
                // folder + gallery value. Every later path in this method repeats this same
                // concatenation.
                if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value))
                {
                    // CreateDirectory also creates any missing parent folders, so a new category
                    // and gallery can be set up in one call.
                    DirectoryInfo directoryNY = Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value);
                }

                // Both are reused and overwritten for each zip entry. They are declared here so
                // the media-manager branch can assign them too.
                string mi_ThumbPath = String.Empty;
                string mi_FileName = String.Empty;
                

                // Only two source values are handled. Any other selection does nothing in the try
                // block, but the cache is still cleared at the end.
                if (rblZipUploadSource.SelectedValue == SourceFolders.UploadFolder)
                {
                    // With no file posted, the lblUploadERROR message is shown and nothing is
                    // written.
                    if (fuZipUpload.HasFile)
                    {
                        // GetExtension keeps the leading dot, and the lower-casing makes the check
                        // case-insensitive. For example, "Trip.ZIP" passes, while "trip.rar" gets
                        // the lblZipUploadERROR2 message.
                        string ext = Path.GetExtension(fuZipUpload.FileName);
                        if (ext.ToLower() == ".zip")
                        {
                            fuZipUpload.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + fuZipUpload.FileName);
                            lblFileName.Text = PortalSettings.HomeDirectory.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + fuZipUpload.FileName;
                            // This success text is provisional. It is overwritten for each entry
                            // at 85 and replaced by the count message at 302.
                            lblZipUploadMessage.Text = Resources.Resource.UploadZipSuccesfully;
                            lblZipUploadMessage.CssClass = ConstantStrings.cssSuccessMessage;

                            // ZipInputStream reads entries in sequence over the opened file. The
                            // using block disposes it, and with it the file handle, even when an
                            // exception leaves the loop.
                            using (ICSharpCode.SharpZipLib.Zip.ZipInputStream s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(System.IO.File.OpenRead(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + fuZipUpload.FileName)))
                            {
                                ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                                // Incremented only after an entry has gone through the whole loop
                                // body. If an entry throws partway, the count is lost, because the
                                // catch overwrites the message.
                                int successfullyUploadedFiles = 0;                                                             

                                // GetNextEntry returns null after the last entry. Each call moves
                                // the stream so that Read returns only that entry's uncompressed
                                // bytes.
                                while ((theEntry = s.GetNextEntry()) != null)
                                {
                                    // Folder entries carry no data and are skipped. Files inside
                                    // folders are still processed, because their entry name
                                    // includes the folder part.
                                    if (theEntry.IsDirectory)
                                    {
                                        continue;
                                    }
                                    // The cleaned name comes from the full entry name, so any
                                    // folder part it still contains is passed on to
                                    // GetPathInsideFolder.
                                    mi_FileName = StringHelpers.CleanFileName(theEntry.Name);
                                    // The loop counter starts at 1. The suffix is always added to
                                    // the original base name, never to the previous attempt.
                                    int i = 1;
                                    string tempFileName = Path.GetFileNameWithoutExtension(mi_FileName);
                                    // Both parts are taken once from the cleaned name, so each
                                    // retry rebuilds the name from the same base and extension.
                                    string tempExtension = Path.GetExtension(mi_FileName);
                                    // A name is rejected if either the plain file or its main-size
                                    // variant (base + MainSizeFileNameExtension + extension)
                                    // exists. The variant is what a resize renames to at 141. For
                                    // example, if "beach.jpg" is taken, then "beach1.jpg",
                                    // "beach2.jpg" and so on are tried.
                                    while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + mi_FileName) || File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + Path.GetFileNameWithoutExtension(mi_FileName) + ZENVELIOConst.MainSizeFileNameExtension + tempExtension))
                                    {
                                        // File already exists
                                        mi_FileName = tempFileName + i.ToString() + tempExtension;
                                        // Each retry gets a higher number. The loop stops at the
                                        // first number for which neither file exists.
                                        i++;
                                    }

                                    string directoryName = Path.GetDirectoryName(mi_FileName);
                                    string fileName = Path.GetFileName(mi_FileName);

                                    //results
                                    lblZipUploadMessage.Text = PortalSettings.HomeDirectory.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + mi_FileName;

                                    //full filepath and filename
                                    mi_ThumbPath = PortalSettings.HomeDirectory.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + mi_FileName;
                                    // lblFileName carries the virtual path to the EXIF reader at
                                    // 119 and to GenerateAllThumbsForImage later. mi_ThumbPath is
                                    // replaced by the thumbnail path right after.
                                    lblFileName.Text = mi_ThumbPath;


                                    //create the output stream.
                                    using (FileStream streamWriter = File.Create(GetPathInsideFolder(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder, mi_FileName)))
                                    {

                                        //buffer pro file.
                                        int size = 2048;
                                        // A fixed 2048-byte buffer is used, so large entries are
                                        // copied in chunks without loading the whole file into
                                        // memory.
                                        byte[] data = new byte[2048];

                                        while (true)
                                        {
                                            // Read returns only bytes of the current entry and
                                            // returns 0 at the end of that entry. That is what
                                            // ends this loop for each file.
                                            size = s.Read(data, 0, data.Length);
                                            if (size > 0)
                                            {
                                                // Only the bytes actually read are written. The last
                                                // chunk is usually shorter than the buffer.
                                                streamWriter.Write(data, 0, size);
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }

                                        // The file is closed right away so its contents are
                                        // complete on disk before the EXIF reader and thumbnail
                                        // code open it.
                                        streamWriter.Close();
                                    }

                                    // The coordinates start at 0 and are passed by reference, so
                                    // they are stored as 0 unless the reader sets them.
                                    float ExifAndGPSLatitude = 0, ExifAndGPSLongitude = 0;
                                    string ExifAndGPSMetadataPack;

                                    // The returned metadata string is stored with the record. It
                                    // is also the source that the title and description options
                                    // pick values from.
                                    ExifAndGPSMetadataPack = ExifTagsManipulation.GetExifAndGPSMetada(lblFileName.Text, ref ExifAndGPSLatitude, ref ExifAndGPSLongitude);

                                    //Thumbnail creation
                                    mi_ThumbPath = ImageCreation.GenerateMainThumb(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, mi_FileName, Convert.ToInt32(hfMainSelectedCategory.Value), Int32.Parse(hfMainSelectedGallery.Value), 150, 150);                                                                      

                                    // The size stored in the record comes from this FileInfo. By
                                    // default it points at the extracted original file.
                                    FileInfo mii_ImageFileInfo = new System.IO.FileInfo(Server.MapPath(PortalSettings.HomeDirectory.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + mi_FileName));

                                    //Resizig
                                    if ((cbZipUploadImageResize.Checked))
                                    {
                                        

                                        // Width and height are parsed from the text boxes. Empty
                                        // or non-numeric text throws, after this entry's file and
                                        // thumbnail already exist but before its record is
                                        // inserted.
                                        string resizeResult = ImageCreation.ResizeMainImage(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), mi_FileName, Convert.ToInt32(hfMainSelectedCategory.Value), Int32.Parse(hfMainSelectedGallery.Value), Int32.Parse(tbZipUploadImageResizeWidth.Text), Int32.Parse(tbZipUploadImageResizeHeight.Text));

                                        // When no resize was needed, the original file and name
                                        // stay as they are, and the record points at the original.
                                        if (resizeResult != ConstantStrings.NoResizeNecessary)
                                        {
                                            //Hiding original file
                                            if (!cbZipOriginalAsDownload.Checked)
                                            {
                                                File.Delete(Server.MapPath(lblZipUploadMessage.Text));
                                            }

                                            // The main-size suffix goes before the last dot, so
                                            // "beach.jpg" becomes "beach" + suffix + ".jpg". A
                                            // name with no dot gives -1 here, and Insert then
                                            // throws.
                                            mi_FileName = mi_FileName.Insert(mi_FileName.LastIndexOf('.'), ZENVELIOConst.MainSizeFileNameExtension);

                                            if (!cbZipOriginalAsDownload.Checked)
                                            {
                                                // The size is re-read from the resized file only
                                                // when the original was deleted. If the original is
                                                // kept, the recorded size stays the original's.
                                                mii_ImageFileInfo = new System.IO.FileInfo(Server.MapPath(PortalSettings.HomeDirectory.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + mi_FileName));
                                            }
                                        }
                                    }

                                    //Title generation                                
                               
                                    //Title update part                                
                                    //Removing Extensions
                                    string mi_titleTemp = theEntry.Name;
                                    // The title starts from the raw entry name, not the cleaned
                                    // one, so it can include a folder part. The cut is at the last
                                    // occurrence of PHOTOEXTENSIONSEEK, so only the final segment
                                    // after it is dropped.
                                    if ((cbZipUploadTitleRemoveExtenzion.Checked) && (mi_titleTemp.Contains(ZENVELIOConst.PHOTOEXTENSIONSEEK)))
                                    {
                                        mi_titleTemp = mi_titleTemp.Substring(0, mi_titleTemp.LastIndexOf(ZENVELIOConst.PHOTOEXTENSIONSEEK));
                                    }
                                    //Replacing underscors
                                    if (cbZipUploadTitleReplaceUnderscore.Checked)
                                    {
                                        // Every underscore constant becomes the space constant.
                                        // For example, "my_trip" becomes "my" + SPACE + "trip".
                                        mi_titleTemp = mi_titleTemp.Replace(ZENVELIOConst.UNDERSCOR, ZENVELIOConst.SPACE);
                                    }
                                    //Replacing mimuses
                                    if (cbZipUploadTitleReplaceMinus.Checked)
                                    {
                                        // Runs after the underscore step. With both options on,
                                        // both separators end up as spaces.
                                        mi_titleTemp = mi_titleTemp.Replace(ZENVELIOConst.MINUS, ZENVELIOConst.SPACE);
                                    }
                                    //Capital letters arrangments
                                    if (rblZipUploadTitleOptions.SelectedValue == ZENVELIOConst.OPTION1)
                                    {
                                        // Each option value applies one casing rule. If the
                                        // selection matches none of the four, the title keeps its
                                        // case.
                                        mi_titleTemp = mi_titleTemp.ToUpper();
                                    }
                                    else
                                    {
                                        if (rblZipUploadTitleOptions.SelectedValue == ZENVELIOConst.OPTION2)
                                        {
                                            mi_titleTemp = mi_titleTemp.ToLower();
                                        }
                                        else
                                        {
                                            if (rblZipUploadTitleOptions.SelectedValue == ZENVELIOConst.OPTION3)
                                            {
                                                // A fixed culture with useUserOverride false keeps
                                                // title-casing independent of the server's regional
                                                // settings.
                                                TextInfo textInfo = new CultureInfo(ZENVELIOConst.DEFAULTCULTURE, false).TextInfo;
                                                // ToTitleCase capitalises the first letter of each
                                                // word but leaves words that are all uppercase
                                                // unchanged.
                                                mi_titleTemp = textInfo.ToTitleCase(mi_titleTemp);
                                            }
                                            else
                                            {
                                                // The length check avoids indexing an empty title.
                                                // Only the first character changes and the rest
                                                // keeps its case.
                                                if (rblZipUploadTitleOptions.SelectedValue == ZENVELIOConst.OPTION4 && mi_titleTemp.Length > 0)
                                                {
                                                    mi_titleTemp = mi_titleTemp[0].ToString().ToUpper() + mi_titleTemp.Substring(1);
                                                }
                                            }
                                        }
                                    }

                                    //EXIF
                                    if (cbZipUploadUseExifMetadataTitle.Checked)
                                    {
                                        // When EXIF is chosen for the title, it replaces the
                                        // result of every filename transformation above.
                                        mi_titleTemp = ExifTagsManipulation.GetSelectedExifMetaData(ExifAndGPSMetadataPack, cblZipUploadMetadataOptions);
                                    }

                                    if (cbZipUploadUseExifMetadataDescription.Checked)
                                    {
                                        // The text box is cleared, and from here on the
                                        // description comes from EXIF for each entry.
                                        tbZipDescription.Text = "";


                                        // The values are picked from the metadata string according
                                        // to the items checked in the description options list.
                                        mi_Description = ExifTagsManipulation.GetSelectedExifMetaData(ExifAndGPSMetadataPack, cblZipUploadMetadataDescriptionOptions);
                                    }

                                    //Thumb creation process - generating alternative thumbnail and adding new record to the image table


                                    string mi_ThumbFileName = "";
                                    // These start empty and are sent empty to InsertImage.
                                    // GenerateAllThumbsForImage fills them as out values after the
                                    // record exists.
                                    string mi_SmallThumbFileName = String.Empty;
                                    string mi_TinyThumbFileName = String.Empty;



                                    // Taken after any main-size rename. The suffix goes before the
                                    // dot, so the extension stays the same.
                                    string mi_FileExtension = Path.GetExtension(mi_FileName);


                                    // If neither filename nor EXIF is chosen for the title, every
                                    // entry in the archive gets the same typed title.
                                    if (!cbZipUpladUseFilenameTitle.Checked && !cbZipUploadUseExifMetadataTitle.Checked)
                                    {
                                        mi_titleTemp = tbZIPImageTitle.Text;
                                    }

                                    // The returned ID connects the record to the later thumbnail
                                    // generation, tags and notification. The stored path uses
                                    // mi_FileName, so after a resize it points at the main-size
                                    // file.
                                    int mi_ImageID = DataAcess.InsertImage(
                                        base.PortalId,
                                        base.ModuleId,
                                        base.UserId,
                                        Int32.Parse(hfMainSelectedGallery.Value),
                                        Int32.Parse(hfMainSelectedCategory.Value),
                                        mi_titleTemp,
                                        mi_Description,
                                        PortalSettings.HomeDirectory.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + mi_FileName,
                                        mi_ThumbPath,
                                        "",
                                        mi_SmallThumbFileName,
                                        mi_TinyThumbFileName,
                                        "",
                                        mi_FileExtension,
                                        tbZipImageUrl.Text,
                                        EnableApprove.ToString(),
                                        mi_ThumbFileName,
                                        "",
                                        null,
                                        mii_ImageFileInfo.Length,
                                        ExifAndGPSMetadataPack,
                                        ExifAndGPSLatitude,
                                        ExifAndGPSLongitude,
                     tbZipSubtitle.Text);


                                    //alternative thumbnail and resized smaller (for the mobile upload) image
                                    ImageCreation.GenerateAllThumbsForImage(base.PortalId, base.ControlPath, Int32.Parse(hfMainSelectedGallery.Value), mi_ImageID, lblFileName.Text, out mi_ThumbFileName, out mi_SmallThumbFileName, out mi_TinyThumbFileName);

                                    // The same tag text is applied to every entry in the archive.
                                    // It is cleared only after the loop.
                                    AddTagsToMedia(mi_ImageID, tbZipImagesTags);


                                    //Notification
                                    if (ModuleSettings.EnableCommunityMode || userMediaManager)
                                    {
                                        // A notification is sent only when community mode or the
                                        // user-media-manager flag is on, and the
                                        // approve-notification setting is also on.
                                        if (gravityGallerySettings.SendApproveNotification)
                                        {
                                            edsNotifications.SendNewMediaNotification(base.PortalId, base.UserInfo, base.ModuleId, mi_ImageID, "", mi_ThumbPath);
                                        }
                                    }

                                    //final
                                    successfullyUploadedFiles++;

                                    // The same status text is set on every pass, so it shows only
                                    // once at least one entry has finished.
                                    lblUploadMediaStatus.Text = Localization.GetString("lblUploadMediaStatusGallery.Text", this.LocalResourceFile);

                                }

                                // Closing here releases the archive's file handle before the
                                // delete at 290. Otherwise the open stream could block the
                                // deletion.
                                s.Close();
                                // The inputs are cleared only after all entries, because every
                                // entry reads the description and tag boxes.
                                tbZipDescription.Text = "";
                                tbZipImagesTags.Text = string.Empty;

                                // The gallery grid is re-bound so the newly inserted images appear
                                // on this postback.
                                gvGalleryImages.DataBind();



                                //Delete ZIP file
                                FileInfo filePath = new FileInfo(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + fuZipUpload.FileName);

                                // The temporary archive is removed only on this success path. An
                                // exception earlier leaves it on disk.
                                if (filePath.Exists)
                                {
                                    File.Delete(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + fuZipUpload.FileName);
                                }

                                // With zero stored files, for example an archive containing only
                                // folders, the gallery's date and rotator integrations are left as
                                // they were.
                                if (successfullyUploadedFiles > 0)
                                {
                                    //Update of Gallery table
                                    DataAcess.UpdateGalleryLastModified(Int32.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);

                                    RefreshRotatorIntegrations();
                                }


                                // Reports the localized text, then the number of stored entries,
                                // then the PHOTOEXTENSIONSEEK constant.
                                lblZipUploadMessage.Text = Localization.GetString("lblZipUploadSuccesessMessage.Text", this.LocalResourceFile) + successfullyUploadedFiles + ZENVELIOConst.PHOTOEXTENSIONSEEK;
                                lblZipUploadMessage.CssClass = ConstantStrings.cssSuccessMessage;

                            }
                        }
                        else
                        {
                            lblZipUploadMessage.Text = Localization.GetString("lblZipUploadERROR2.Text", this.LocalResourceFile);
                            lblZipUploadMessage.CssClass = ConstantStrings.cssErrorMessage;
                        }
                    }
                    else
                    {
                        lblZipUploadMessage.Text = Localization.GetString("lblUploadERROR.Text", this.LocalResourceFile);
                        lblZipUploadMessage.CssClass = ConstantStrings.cssErrorMessage;
                    }
                }
                else
                {
                    // The second source takes an archive that already exists in a portal folder
                    // chosen from the dropdowns.
                    if (rblZipUploadSource.SelectedValue == SourceFolders.ZIPMediaManagerFolder)
                    {
                        // SelectedIndex is -1 when nothing is selected. In that case the
                        // lblUploadERROR message is shown.
                        if (ddlZUFiles.SelectedIndex != -1)
                        {
                            ddlZUFiles.SelectedItem.Text.Remove(0, ddlZUFiles.SelectedItem.Text.Length - 4);
                            // File.Copy with two arguments throws if the target exists, so any
                            // earlier copy of the same name in the gallery path is deleted first.
                            if (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + ddlZUFiles.SelectedItem.Text))
                            {
                                File.Delete(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + ddlZUFiles.SelectedItem.Text);
                            }

                            // The source path is the home directory + the selected folder value +
                            // the media folder + the file's display text.
                            string filepath = PortalSettings.HomeDirectoryMapPath.ToString() + ddlZUFolders.SelectedValue + FoldersAndFilenames.MediaFolder + ddlZUFiles.SelectedItem.Text;
                            // The copy is processed and deleted at the end, and the source file in
                            // the chosen folder stays where it is.
                            File.Copy(filepath, PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + ddlZUFiles.SelectedItem.Text);
                            lblFileName.Text = PortalSettings.HomeDirectory.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + ddlZUFiles.SelectedItem.Text;
                            lblZipUploadMessage.Text = Localization.GetString("lblUploadSuccesfully.Text", this.LocalResourceFile);
                            // This provisional success message is replaced for each entry and then
                            // by the count message.
                            lblZipUploadMessage.CssClass = ConstantStrings.cssSuccessMessage;
                            
                            //Processing of Files
                            using (ICSharpCode.SharpZipLib.Zip.ZipInputStream s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(System.IO.File.OpenRead(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + ddlZUFiles.SelectedItem.Text)))
                            {
                                // From here on, the steps mirror the upload branch. The
                                // differences are in name cleaning, title options and the values
                                // sent to the insert.
                                ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                                int successfullyUploadedFiles = 0;

                                // Stops at null, after the last entry in the archive.
                                while ((theEntry = s.GetNextEntry()) != null)
                                {
                                    // Folder entries are skipped. The name handling below keeps
                                    // only the file part of each remaining entry.
                                    if (theEntry.IsDirectory)
                                    {
                                        continue;
                                    }

                                    string directoryName = Path.GetDirectoryName(theEntry.Name);

                                    // Any folder part of the entry name is dropped, so files from
                                    // different folders in the archive land side by side.
                                    string fileNameTemp = Path.GetFileName(theEntry.Name);
                                    // Every occurrence of the two extension constants is removed
                                    // from the name, not only a trailing one.
                                    string fileName = fileNameTemp.Replace(ZENVELIOConst.PNGEXTENSION, "").Replace(ZENVELIOConst.GIFEXTENSION, "");
                                    // Each listed character becomes the MINUS constant. For
                                    // example, "a(1).jpg" becomes "a" + MINUS + "1" + MINUS +
                                    // ".jpg".
                                    fileName = System.Text.RegularExpressions.Regex.Replace(fileName, @"[~!@#$%^&+,;*(){}\[\]¤]", ZENVELIOConst.MINUS);
                                    int i = 1;
                                    // Both parts are taken once from the sanitized name, so
                                    // retries rebuild it from the same base.
                                    string tempFileName = Path.GetFileNameWithoutExtension(fileName);
                                    string tempExtension = Path.GetExtension(fileName);
                                    // The same two-way existence check as the upload branch, which
                                    // also rejects names whose main-size variant already exists.
                                    while (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + fileName) || File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + Path.GetFileNameWithoutExtension(fileName) + ZENVELIOConst.MainSizeFileNameExtension + tempExtension))
                                    {
                                        // File already exists
                                        fileName = tempFileName + i.ToString() + tempExtension;
                                        // Each retry tries the next number after the same base
                                        // name, as in 1, 2, 3 and so on.
                                        i++;
                                    }

                                    // The label keeps the entry's virtual path so that 417 can
                                    // delete the original after a resize.
                                    lblZipUploadMessage.Text = PortalSettings.HomeDirectory.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + fileName;
                                    mi_ThumbPath = PortalSettings.HomeDirectory.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + fileName;
                                    // lblFileName is the path given to the EXIF reader and to
                                    // GenerateAllThumbsForImage.
                                    lblFileName.Text = mi_ThumbPath;

                                    //create the output stream.
                                    using (FileStream streamWriter = File.Create(GetPathInsideFolder(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder, fileName)))
                                    {

                                        //buffer pro file.
                                        int size = 2048;
                                        // The same 2048-byte chunked copy as in the upload branch.
                                        byte[] data = new byte[2048];

                                        while (true)
                                        {
                                            // Returns 0 at the end of the current entry, which
                                            // ends the copy for this file.
                                            size = s.Read(data, 0, data.Length);
                                            if (size > 0)
                                            {
                                                // Only the bytes actually read are written.
                                                streamWriter.Write(data, 0, size);
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }

                                        // Closed before EXIF reading and thumbnail generation open
                                        // the file.
                                        streamWriter.Close();
                                    }

                                    // The coordinates stay 0 unless the EXIF reader sets them
                                    // through the ref parameters.
                                    float ExifAndGPSLatitude = 0, ExifAndGPSLongitude = 0;
                                    string ExifAndGPSMetadataPack;

                                    // The metadata string feeds both the stored record and the
                                    // EXIF title and description options.
                                    ExifAndGPSMetadataPack = ExifTagsManipulation.GetExifAndGPSMetada(lblFileName.Text, ref ExifAndGPSLatitude, ref ExifAndGPSLongitude);

                                    // mi_FileName gets the unique name so the main-size suffix and
                                    // the stored path below work from it, while the resize call
                                    // still receives the unsuffixed fileName.
                                    mi_FileName = fileName;

                                    //Thumbnail creation                                
                                    mi_ThumbPath = ImageCreation.GenerateMainThumb(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, fileName, Convert.ToInt32(hfMainSelectedCategory.Value), Int32.Parse(hfMainSelectedGallery.Value), 150, 150);                                                                      

                                    // The stored size defaults to the extracted original's length.
                                    FileInfo mii_ImageFileInfo = new System.IO.FileInfo(Server.MapPath(PortalSettings.HomeDirectory.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + mi_FileName));

                                    //Resizig
                                    if ((cbZipUploadImageResize.Checked))
                                    {
                                        

                                        // Non-numeric width or height throws here, and no record
                                        // is created for this entry.
                                        string resizeResult = ImageCreation.ResizeMainImage(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), fileName, Convert.ToInt32(hfMainSelectedCategory.Value), Int32.Parse(hfMainSelectedGallery.Value), Int32.Parse(tbZipUploadImageResizeWidth.Text), Int32.Parse(tbZipUploadImageResizeHeight.Text));

                                        // When no resize was needed, the record keeps pointing at
                                        // the original file.
                                        if (resizeResult != ConstantStrings.NoResizeNecessary)
                                        {
                                            //Hiding original file
                                            if (!cbZipOriginalAsDownload.Checked)
                                            {
                                                // Deletes the original via the virtual path kept in
                                                // the label since 365.
                                                File.Delete(Server.MapPath(lblZipUploadMessage.Text));
                                            }

                                            // Inserts the main-size suffix before the last dot. A
                                            // name without a dot gives -1, and Insert then throws.
                                            mi_FileName = mi_FileName.Insert(mi_FileName.LastIndexOf('.'), ZENVELIOConst.MainSizeFileNameExtension);

                                            if (!cbZipOriginalAsDownload.Checked)
                                            {
                                                // Only when the original is gone is the size re-read
                                                // from the main-size file.
                                                mii_ImageFileInfo = new System.IO.FileInfo(Server.MapPath(PortalSettings.HomeDirectory.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + mi_FileName));
                                            }
                                        }
                                    }

                                    //Title generation                                
                               
                                    //Title update part                                
                                    //Removing Extensions
                                    string mi_titleTemp = fileName;
                                    // The title starts from the sanitized, de-duplicated name,
                                    // unlike the upload branch, which uses the raw entry name.
                                    if ((cbZipUploadTitleRemoveExtenzion.Checked) && (mi_titleTemp.Contains(ZENVELIOConst.PHOTOEXTENSIONSEEK)))
                                    {
                                        // Cuts at the last occurrence of PHOTOEXTENSIONSEEK.
                                        mi_titleTemp = mi_titleTemp.Substring(0, mi_titleTemp.LastIndexOf(ZENVELIOConst.PHOTOEXTENSIONSEEK));
                                    }
                                    //Replacing underscors
                                    if (cbZipUploadTitleReplaceUnderscore.Checked)
                                    {
                                        // Underscore constants become the space constant.
                                        mi_titleTemp = mi_titleTemp.Replace(ZENVELIOConst.UNDERSCOR, ZENVELIOConst.SPACE);
                                    }
                                    //Replacing mimuses
                                    if (cbZipUploadTitleReplaceMinus.Checked)
                                    {
                                        // Minus constants, including those added by the regex at
                                        // 354, become the space constant.
                                        mi_titleTemp = mi_titleTemp.Replace(ZENVELIOConst.MINUS, ZENVELIOConst.SPACE);
                                    }

                                    //EXIF
                                    if (cbZipUploadUseExifMetadataTitle.Checked)
                                    {
                                        // The EXIF title replaces the filename-based title. This
                                        // branch has no casing options and no typed-title
                                        // fallback.
                                        mi_titleTemp = ExifTagsManipulation.GetSelectedExifMetaData(ExifAndGPSMetadataPack, cblZipUploadMetadataOptions);
                                    }

                                    if (cbZipUploadUseExifMetadataDescription.Checked)
                                    {
                                        // The EXIF description is written into the text box and
                                        // read back on the next line. Until the reset at 517, the
                                        // box shows the last entry's value.
                                        tbZipDescription.Text = ExifTagsManipulation.GetSelectedExifMetaData(ExifAndGPSMetadataPack, cblZipUploadMetadataDescriptionOptions);
                                    }

                                    // Without the EXIF option, every entry gets the typed
                                    // description.
                                    mi_Description = tbZipDescription.Text;

                                    //Thumb creation process - generating alternative thumbnail and adding new record to the image table


                                    string mi_ThumbFileName = "";
                                    // Sent empty to the insert, and filled only by the thumbnail
                                    // generation after it.
                                    string mi_SmallThumbFileName = String.Empty;
                                    string mi_TinyThumbFileName = String.Empty;


                                    // In this branch the extension and subtitle are sent empty.
                                    // The stored path follows mi_FileName, including any main-size
                                    // suffix.
                                    int mi_ImageID = DataAcess.InsertImage(
                                        base.PortalId,
                                        base.ModuleId,
                                        base.UserId,
                                        Int32.Parse(hfMainSelectedGallery.Value),
                                        Int32.Parse(hfMainSelectedCategory.Value),
                                        mi_titleTemp,
                                        mi_Description,
                                        PortalSettings.HomeDirectory.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + mi_FileName,
                                        mi_ThumbPath,
                                        "",
                                        mi_SmallThumbFileName,
                                        mi_TinyThumbFileName,
                                        "",
                                        "",
                                        tbZipImageUrl.Text,
                                        EnableApprove.ToString(),
                                        mi_ThumbFileName,
                                        "",
                                        null,
                                        mii_ImageFileInfo.Length,
                                        ExifAndGPSMetadataPack,
                                        ExifAndGPSLatitude,
                                        ExifAndGPSLongitude,
                                        "");

                                    //alternative thumbnail and resized smaller (for the mobile upload) image
                                    ImageCreation.GenerateAllThumbsForImage(base.PortalId, base.ControlPath, Int32.Parse(hfMainSelectedGallery.Value), mi_ImageID, lblFileName.Text, out mi_ThumbFileName, out mi_SmallThumbFileName, out mi_TinyThumbFileName);

                                    // The same tag text is applied to each entry.
                                    AddTagsToMedia(mi_ImageID, tbZipImagesTags);

                                    //final
                                    successfullyUploadedFiles++;

                                    // Set once per finished entry.
                                    lblUploadMediaStatus.Text = Localization.GetString("lblUploadMediaStatusGallery.Text", this.LocalResourceFile);

                                    //Notification
                                    if (ModuleSettings.EnableCommunityMode || userMediaManager)
                                    {
                                        // Requires community mode or the user-media-manager flag,
                                        // plus the approve-notification setting.
                                        if (gravityGallerySettings.SendApproveNotification)
                                        {
                                            edsNotifications.SendNewMediaNotification(base.PortalId, base.UserInfo, base.ModuleId, mi_ImageID, "", mi_ThumbPath);
                                        }
                                    }
                                }

                                // Releases the copied archive before it is deleted at 530.
                                s.Close();
                                // The fields are reset after the last entry, including any EXIF
                                // text written into the description box.
                                tbZipDescription.Text = "";
                                tbZipImagesTags.Text = string.Empty;

                                // Re-binds the grid to show the inserted images.
                                gvGalleryImages.DataBind();



                                //Delete ZIP file
                                FileInfo fi = new FileInfo(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + ddlZUFiles.SelectedItem.Text);


                                // Deletes only the gallery-path copy of the archive.
                                if (fi.Exists)
                                {
                                    File.Delete(PortalSettings.HomeDirectoryMapPath.ToString() + FoldersAndFilenames.RootFolderName + hfMainSelectedCategory.Value + FoldersAndFilenames.MediaFolder + hfMainSelectedGallery.Value + FoldersAndFilenames.MediaFolder + ddlZUFiles.SelectedItem.Text);
                                }

                                // The gallery date and rotators are refreshed only when at least
                                // one entry was stored.
                                if (successfullyUploadedFiles > 0)
                                {
                                    //Update of Gallery table
                                    DataAcess.UpdateGalleryLastModified(Int32.Parse(hfMainSelectedGallery.Value), DateTime.UtcNow);

                                    RefreshRotatorIntegrations();
                                }


                                // The message is the localized text, the stored count and the
                                // PHOTOEXTENSIONSEEK constant.
                                lblZipUploadMessage.Text = Localization.GetString("lblZipUploadSuccesessMessage.Text", this.LocalResourceFile) + successfullyUploadedFiles + ZENVELIOConst.PHOTOEXTENSIONSEEK;
                                lblZipUploadMessage.CssClass = ConstantStrings.cssSuccessMessage;
                            }

                        }
                        else
                        {
                            // Shown when no file is selected in the files dropdown.
                            lblZipUploadMessage.Text = Localization.GetString("lblUploadERROR.Text", this.LocalResourceFile);
                            lblZipUploadMessage.CssClass = ConstantStrings.cssErrorMessage;
                        }
                    }
                }


            }
            catch
            {
                // A catch-all with no exception variable, so every failure shows the same
                // localized error and the details are discarded.
                lblZipUploadMessage.Text = Localization.GetString("lblUploadERROR2.Text", this.LocalResourceFile);
                lblZipUploadMessage.CssClass = ConstantStrings.cssErrorMessage;
            }

            // Runs after both success and failure, so records inserted before a failure still
            // appear in later reads.
            CacheController.ClearGalleryCache();


        }

        /// <summary>
        /// Combines a folder and a relative name and returns the full path only if it stays inside
        /// that folder. Otherwise it throws, and the caller's catch stops the remaining entries.
        /// </summary>
        private static string GetPathInsideFolder(string folder, string fileName)
        {
            // GetFullPath resolves "." and ".." segments, so the prefix comparison below works on
            // real locations.
            string baseFull = Path.GetFullPath(folder);
            // The trailing separator makes the prefix check require a real child path. Without it,
            // a base ending in "gallery7" would also match "gallery70".
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            // If fileName is rooted, Combine returns it unchanged, and the prefix check then
            // rejects it.
            string full = Path.GetFullPath(Path.Combine(baseFull, fileName));
            // OrdinalIgnoreCase compares the resolved paths without regard to letter case.
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                // Thrown before File.Create runs, so no file is written outside the folder.
                throw new InvalidOperationException();
            }
            // The normalized full path, which the caller passes to File.Create.
            return full;
        }
    }
}
