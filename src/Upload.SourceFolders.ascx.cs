/*
 * Server-side postback handlers for the gallery upload control. Each handler first re-applies the
 * show/hide state of the sections tied to the current radio-list and checkbox values, then
 * rebuilds a folder or file dropdown. Folder lists come from initDdlHomePortalFolders, whose
 * argument is the matching "show main gallery folder" checkbox and whose result is bound directly
 * as the data source. A "Portal Root" entry with value "/" usually heads the folder list, and the
 * file handlers turn that value back into the portal home directory. File lists come from one
 * directory level, filtered by extension.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Framework;
using DotNetNuke.Services.Localization;
using System.Data.SqlClient;
using System.Web.UI.WebControls.Expressions;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using Newtonsoft.Json;
using DotNetNuke.Entities.Portals;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;
using LanraVex.Modules;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {
        #region Videoupload
        #region Change event videoupload dropdown
        /// <summary>
        /// Handles any change on the video upload form, not only the source list. It restores the
        /// thumbnail, multi-upload thumbnail and title sections from their current values, then
        /// switches panels by source: "U" for upload, "F" for a file already on the server, "A" for
        /// the AVF panel and "Multiple" for multi-upload. Any other value leaves the panels as they
        /// are.
        /// </summary>
        protected void rblVUSelctSorce_SelectedIndexChanged(object sender, EventArgs e)
        {
            // "U" shows the standard image section and "S" shows the thumbnail upload section. Any
            // other value, including no selection, leaves both unchanged.
            if (rblVideoThumbnailSelect.SelectedValue == "U")
            {
                divVUStandardImage.Style["display"] = "block";
                divVUUploadThumb.Style["display"] = "none";
            }
            else if (rblVideoThumbnailSelect.SelectedValue == "S")
            {
                divVUStandardImage.Style["display"] = "none";
                divVUUploadThumb.Style["display"] = "block";
            }
            // This list uses the values "sel" and "upload" rather than "U" and "S". An unmatched
            // value leaves both multi-upload divs as they were.
            if (rblMultiVideoThumbnailSelect.SelectedValue == "sel")
            {
                divMultiVUStandardImage.Style["display"] = "block";
                divMultiVUUploadThumb.Style["display"] = "none";
            }
            else if (rblMultiVideoThumbnailSelect.SelectedValue == "upload")
            {
                divMultiVUStandardImage.Style["display"] = "none";
                divMultiVUUploadThumb.Style["display"] = "block";
            }
            // When the box is checked the title section is shown and the filename-as-title section
            // is hidden; unchecked reverses both.
            if (cbVideoUploadFilenameAsTitle.Checked)
            {
                divVideoTitle.Style["display"] = "block";
                divVUFilenameAsTitle.Style["display"] = "none";
            }
            else
            {
                divVideoTitle.Style["display"] = "none";
                divVUFilenameAsTitle.Style["display"] = "block";
            }
            // In "U", "F" and "A" exactly one of the three single-upload source panels is visible,
            // and the multi-upload panel is hidden.
            if (rblVideoUploadSelctSource.SelectedValue == "U")
            {
                pnlMultiVideoUpload.Visible = false;
                pnlSingleVideoUpload.Visible = true;
                pnlUVUpload.Visible = true;
                pnlVideoUploadFromServer.Visible = false;
                pnlAVF.Visible = false;
            }
            else if (rblVideoUploadSelctSource.SelectedValue == "F")
            {
                pnlMultiVideoUpload.Visible = false;
                pnlSingleVideoUpload.Visible = true;
                pnlUVUpload.Visible = false;
                pnlVideoUploadFromServer.Visible = true;
                pnlAVF.Visible = false;
                // Clearing, binding and then inserting "Portal Root" leaves a single root entry at
                // index 0 whatever the list held before.
                ddlVideoUploadFolders.Items.Clear();
                ddlVideoUploadFolders.DataSource = initDdlHomePortalFolders(cbVUShowMainGalFolder.Checked);
                ddlVideoUploadFolders.DataBind();
                ddlVideoUploadFolders.Items.Insert(0, new ListItem("Portal Root", "/"));
                // The file list starts from the home directory itself, which matches the "Portal
                // Root" entry at the top of the rebuilt folder list.
                DirectoryInfo dirVideoUpload = new DirectoryInfo(PortalSettings.HomeDirectoryMapPath);
                // Only files directly in the directory are listed; subfolders are not searched.
                FileInfo[] filevideoupload = dirVideoUpload.GetFiles();
                ddlVUFiles.Items.Clear();
                for (int i = 0; i < filevideoupload.Length; i++)
                {
                    // The extension is lower-cased before comparing, so "Clip.MP4" matches ".mp4",
                    // while a file with no extension or ".avi" is skipped. Each file's name is
                    // used as both text and value.
                    if (filevideoupload[i].Extension.ToLower() == ".mp4" || filevideoupload[i].Extension.ToLower() == ".m4v" || filevideoupload[i].Extension.ToLower() == ".webm" || filevideoupload[i].Extension.ToLower() == ".mov" || filevideoupload[i].Extension.ToLower() == ".wmv")
                        ddlVUFiles.Items.Add(new ListItem(filevideoupload[i].Name, filevideoupload[i].Name));
                }
            }
            else if (rblVideoUploadSelctSource.SelectedValue == "A")
            {
                pnlMultiVideoUpload.Visible = false;
                pnlSingleVideoUpload.Visible = true;
                pnlUVUpload.Visible = false;
                pnlVideoUploadFromServer.Visible = false;
                pnlAVF.Visible = true;
                ddlAVFFolders.Items.Clear();
                // No "Portal Root" entry is inserted here, so this list holds only the bound
                // folders.
                ddlAVFFolders.DataSource = initDdlHomePortalFolders(cbAVFShowMainGalFolder.Checked);
                ddlAVFFolders.DataBind();
            }
            else if (rblVideoUploadSelctSource.SelectedValue == "Multiple")
            {
                // Only these two panels change; the single-upload source panels keep their last
                // visibility while hidden inside the single-upload panel.
                pnlMultiVideoUpload.Visible = true;
                pnlSingleVideoUpload.Visible = false;
            }
        }
        #endregion
        #region Change event videoupload folder dropdown
        /// <summary>
        /// The section states are restored on every folder change, then the server file list is
        /// rebuilt from the newly selected folder.
        /// </summary>
        protected void ddlFolders_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblVideoThumbnailSelect.SelectedValue == "U")
            {
                divVUStandardImage.Style["display"] = "block";
                divVUUploadThumb.Style["display"] = "none";
            }
            else if (rblVideoThumbnailSelect.SelectedValue == "S")
            {
                divVUStandardImage.Style["display"] = "none";
                divVUUploadThumb.Style["display"] = "block";
            }
            if (cbVideoUploadFilenameAsTitle.Checked)
            {
                divVideoTitle.Style["display"] = "block";
                divVUFilenameAsTitle.Style["display"] = "none";
            }
            else
            {
                divVideoTitle.Style["display"] = "none";
                divVUFilenameAsTitle.Style["display"] = "block";
            }
            // The folder value is appended to the home directory path. For "/", plain appending
            // would give the home path plus a slash, so that value is replaced with the home path
            // alone.
            string path = PortalSettings.HomeDirectoryMapPath.ToString() + ddlVideoUploadFolders.SelectedValue;
            if (ddlVideoUploadFolders.SelectedValue == "/")
            {
                path = PortalSettings.HomeDirectoryMapPath.ToString();
            }
            // If the selected folder no longer exists on disk, GetFiles throws
            // DirectoryNotFoundException and the list is not rebuilt.
            DirectoryInfo dirVideoUpload = new DirectoryInfo(path);
            FileInfo[] filevideoupload = dirVideoUpload.GetFiles();
            ddlVUFiles.Items.Clear();
            for (int i = 0; i < filevideoupload.Length; i++)
            {
                if (filevideoupload[i].Extension.ToLower() == ".mp4" || filevideoupload[i].Extension.ToLower() == ".m4v" || filevideoupload[i].Extension.ToLower() == ".webm" || filevideoupload[i].Extension.ToLower() == ".mov" || filevideoupload[i].Extension.ToLower() == ".wmv")
                    ddlVUFiles.Items.Add(new ListItem(filevideoupload[i].Name, filevideoupload[i].Name));
            }
        }
        #endregion
        #endregion
        #region AudioUpload
        #region Change event Audioupload folder dropdown
        /// <summary>
        /// This mirrors the video folder handler for audio. It restores the title and thumbnail
        /// sections, then lists the selected folder's mp3 files.
        /// </summary>
        protected void ddlAUFolders_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The meaning is the reverse of the video form. Here checked hides the
            // filename-as-title section and shows the title text box.
            if (cbAudioUploadFilenameAsTitle.Checked)
            {
                divAUFilenameAsTitle.Style["display"] = "none";
                divAUTitleTextBox.Style["display"] = "block";
            }
            else
            {
                divAUFilenameAsTitle.Style["display"] = "block";
                divAUTitleTextBox.Style["display"] = "none";
            }
            // The "ds" thumbnail option shows the standard image section, and "np" shows
            // the thumbnail upload field. Any other value leaves both as they were.
            if (rblAudioUploadSelectThumbSource.SelectedValue == "ds")
            {
                divAUSelectStantard.Style["display"] = "block";
                divAUUploadThumb.Style["display"] = "none";
            }
            else if (rblAudioUploadSelectThumbSource.SelectedValue == "np")
            {
                divAUSelectStantard.Style["display"] = "none";
                divAUUploadThumb.Style["display"] = "block";
            }
            string path = PortalSettings.HomeDirectoryMapPath.ToString() + ddlAUFolders.SelectedValue;
            if (ddlAUFolders.SelectedValue == "/")
            {
                path = PortalSettings.HomeDirectoryMapPath.ToString();
            }
            DirectoryInfo dirAudioFiles = new DirectoryInfo(path);
            // The "*.mp3" pattern narrows the search, and the loop below keeps only names whose
            // lower-cased extension is exactly ".mp3". With a three-letter extension, the Windows
            // pattern match can also return longer extensions such as ".mp3x".
            FileInfo[] aufile = dirAudioFiles.GetFiles("*.mp3");
            ddlAUFiles.Items.Clear();
            for (int i = 0; i < aufile.Length; i++)
            {
                if (aufile[i].Extension.ToLower() == ".mp3")
                {
                    ddlAUFiles.Items.Add(new ListItem(aufile[i].Name, aufile[i].Name));
                }
            }
        }
        #endregion
        #endregion
        #region Upload Single Image
        #region Change event SingleImageupload folder dropdown
        /// <summary>
        /// Checking the resize box hides divSIUResize and unchecking shows it. The single-image
        /// folder list is then rebuilt with "Portal Root" at index 0.
        /// </summary>
        protected void cbSIUShowMinGalFOlder_CheckedChanged(object sender, EventArgs e)
        {
            if (cbImageUploadResize.Checked)
                divSIUResize.Style["display"] = "none";
            else
                divSIUResize.Style["display"] = "block";
            // The previous selection is lost when the list is rebuilt. After this postback the
            // first entry, "Portal Root", is the effective choice.
            ddlSIUSelectfolder.Items.Clear();
            ddlSIUSelectfolder.DataSource = initDdlHomePortalFolders(cbSIUShowMinGalFOlder.Checked);
            ddlSIUSelectfolder.DataBind();
            ddlSIUSelectfolder.Items.Insert(0, new ListItem("Portal Root", "/"));
        }
        #endregion
        #endregion
        #region Uplaod Zip
        #region Change event Zipupload folder dropdown
        /// <summary>
        /// This restores the filename-title and resize sections of the zip form from their
        /// checkboxes (checked hides each one). It then rebuilds the zip target folder list with
        /// "Portal Root" first.
        /// </summary>
        protected void cbZUShowMainGalFolder_CheckedChanged(object sender, EventArgs e)
        {
            if (cbZipUpladUseFilenameTitle.Checked)
                divZUUseFilename.Style["display"] = "none";
            else
                divZUUseFilename.Style["display"] = "block";
            if (cbZipUploadImageResize.Checked)
                divZUImageResize.Style["display"] = "none";
            else
                divZUImageResize.Style["display"] = "block";
            if (cbZipUpladUseFilenameTitle.Checked)
                divZUUseFilename.Style["display"] = "none";
            else
                divZUUseFilename.Style["display"] = "block";
            if (cbZipUploadImageResize.Checked)
                divZUImageResize.Style["display"] = "none";
            else
                divZUImageResize.Style["display"] = "block";
            // The checkbox value decides whether initDdlHomePortalFolders is asked to include the
            // main gallery folder.
            ddlZUFolders.Items.Clear();
            ddlZUFolders.DataSource = initDdlHomePortalFolders(cbZUShowMainGalFolder.Checked);
            ddlZUFolders.DataBind();
            ddlZUFolders.Items.Insert(0, new ListItem("Portal Root", "/"));
        }
        #endregion
        #endregion
        #region VideoUpload
        #region Change event videoupload folder dropdown
        /// <summary>
        /// This restores the video thumbnail and title sections and rebuilds only the folder list.
        /// The server file list keeps its old entries until ddlFolders_SelectedIndexChanged runs
        /// again.
        /// </summary>
        protected void cbVUShowMainGalFolder_CheckedChanged(object sender, EventArgs e)
        {
            if (rblVideoThumbnailSelect.SelectedValue == "U")
            {
                divVUStandardImage.Style["display"] = "block";
                divVUUploadThumb.Style["display"] = "none";
            }
            else if (rblVideoThumbnailSelect.SelectedValue == "S")
            {
                divVUStandardImage.Style["display"] = "none";
                divVUUploadThumb.Style["display"] = "block";
            }
            if (cbVideoUploadFilenameAsTitle.Checked)
            {
                divVideoTitle.Style["display"] = "block";
                divVUFilenameAsTitle.Style["display"] = "none";
            }
            else
            {
                divVideoTitle.Style["display"] = "none";
                divVUFilenameAsTitle.Style["display"] = "block";
            }
            // As in the source-change handler, clearing first and inserting afterwards keeps
            // exactly one "Portal Root" at index 0.
            ddlVideoUploadFolders.Items.Clear();
            ddlVideoUploadFolders.DataSource = initDdlHomePortalFolders(cbVUShowMainGalFolder.Checked);
            ddlVideoUploadFolders.DataBind();
            ddlVideoUploadFolders.Items.Insert(0, new ListItem("Portal Root", "/"));
        }
        #endregion
        #endregion
        #region AudioUpload
        #region Change event AudioUpload folder dropdown
        /// <summary>
        /// This restores the audio title and thumbnail sections, using the same rules as
        /// ddlAUFolders_SelectedIndexChanged, then rebuilds the audio folder list. The audio file
        /// list is left unchanged.
        /// </summary>
        protected void cbAUShowMinGalFolder_CheckedChanged(object sender, EventArgs e)
        {
            if (cbAudioUploadFilenameAsTitle.Checked)
            {
                divAUFilenameAsTitle.Style["display"] = "none";
                divAUTitleTextBox.Style["display"] = "block";
            }
            else
            {
                divAUFilenameAsTitle.Style["display"] = "block";
                divAUTitleTextBox.Style["display"] = "none";
            }
            if (rblAudioUploadSelectThumbSource.SelectedValue == "ds")
            {
                divAUSelectStantard.Style["display"] = "block";
                divAUUploadThumb.Style["display"] = "none";
            }
            else if (rblAudioUploadSelectThumbSource.SelectedValue == "np")
            {
                divAUSelectStantard.Style["display"] = "none";
                divAUUploadThumb.Style["display"] = "block";
            }
            // After this rebuild "Portal Root" sits at index 0. Its "/" value is what
            // ddlAUFolders_SelectedIndexChanged maps back to the home directory.
            ddlAUFolders.Items.Clear();
            ddlAUFolders.DataSource = initDdlHomePortalFolders(cbAUShowMinGalFolder.Checked);
            ddlAUFolders.DataBind();
            ddlAUFolders.Items.Insert(0, new ListItem("Portal Root", "/"));
        }
        #endregion
        #endregion
        #region Add Images From Folder
        #region Change event AddImages From FOlder folder dropdown
        /// <summary>
        /// Checking either box hides its section: the filename-as-title box controls
        /// divIAFUseFilename and the resize box controls divAIFImagResize.
        /// </summary>
        protected void chIUShowMainGalFolder_CheckedChanged(object sender, EventArgs e)
        {
            if (cbAddImagesFromFolderTitleFilename.Checked)
                divIAFUseFilename.Style["display"] = "none";
            else
                divIAFUseFilename.Style["display"] = "block";
            if (cbAFImageUploadResize.Checked)
                divAIFImagResize.Style["display"] = "none";
            else
                divAIFImagResize.Style["display"] = "block";
            // Unlike the other folder lists, no "Portal Root" entry is inserted, so only folders
            // returned by initDdlHomePortalFolders can be chosen.
            ddlAddImageFolder.Items.Clear();
            ddlAddImageFolder.DataSource = initDdlHomePortalFolders(chIUShowMainGalFolder.Checked);
            ddlAddImageFolder.DataBind();
        }
        #endregion
        #endregion
}
}
