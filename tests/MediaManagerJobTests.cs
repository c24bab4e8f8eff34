/*
 * Drives the gallery manager's upload page through a Browser on the shared site. Each test opens a
 * new gallery, uploads or inserts media, and posts back control names to act on it. Media ids are
 * read from the grid's hidden fields and row control prefixes. Outcomes are checked in three
 * places: media table columns read through site.Scalar, files under the site folder, and DataAcess
 * reads. The constructor points the static DataAcess at the site database, so direct DataAcess
 * calls see the same data as the page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace LanraVex.Modules.LanraVexGallery.Tests
{
    /// <summary>
    /// xUnit never runs two tests of one collection at the same time, so tests sharing this site
    /// and the static connection string do not overlap.
    /// </summary>
    [Collection("site")]
    public class MediaManagerJobTests
    {
        private readonly SiteFixture site;

        public MediaManagerJobTests(SiteFixture site)
        {
            this.site = site;
            // ConnectionString is static, so this setting applies to every DataAcess call made
            // after it, including calls from other classes.
            DataAcess.ConnectionString = site.ConnectionString;
        }

        /// <summary>
        /// This returns the ids of the listed media as strings, in page order, taken from hidden
        /// inputs whose names end in $hfG_IImageID.
        /// </summary>
        private static string[] Listed(Browser page) =>
            Regex.Matches(page.Html, "\\$hfG_IImageID\" value=\"(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// This asks the page for the gvGalleryImages row whose hidden hfG_IImageID holds the media
        /// id. The tests append "$" plus a control id to the result to address that row's buttons
        /// and fields.
        /// </summary>
        private string Row(Browser page, int media) => page.Row("gvGalleryImages", "hfG_IImageID", media);

        /// <summary>
        /// This returns the first matching full control name, such as
        /// Upload$gvGalleryImages$ctl12$btnSavePositions, or an empty string when the button is not
        /// rendered.
        /// </summary>
        private string Footer(Browser page, string button) => Regex.Match(page.Html, "Upload\\$gvGalleryImages\\$ctl\\d+\\$" + button).Value;

        private object Column(int media, string column) => site.Scalar("SELECT " + column + " FROM LanraVexGallery_Media WHERE MediaID = @p0", media);

        /// <summary>
        /// An address may hold several paths separated by ';', and only the first is checked. The
        /// leading '/' is trimmed so that Path.Combine keeps the site folder instead of treating
        /// the address as rooted.
        /// </summary>
        private bool Served(object address) => File.Exists(Path.Combine(site.SiteDir, ((string)address).Split(';')[0].TrimStart('/')));

        /// <summary>
        /// This treats the highest MediaID in the gallery as the item just uploaded, so it relies
        /// on new rows getting larger ids.
        /// </summary>
        private int Newest(int gallery) => Convert.ToInt32(site.Scalar("SELECT MAX(MediaID) FROM LanraVexGallery_Media WHERE GalleryID = @p0", gallery));

        private static KeyValuePair<string, byte[]> Upload(string name, byte[] data) => new KeyValuePair<string, byte[]>(name, data);

        /// <summary>Uploads a 640 x 360 video "Clip" into the open gallery and returns its media id.</summary>
        private int UploadVideo(Browser page, int gallery)
        {
            // The first postback switches the panel to video upload, so that the title, size and
            // file fields exist before they are filled.
            page.PostBack("Upload$imgSelectVidoeUpload");
            page.Fields["Upload$tbFlashTitle"] = "Clip";
            page.Fields["Upload$tbFlashWidth"] = "640";
            page.Fields["Upload$tbFlashHeight"] = "360";
            page.Files["Upload$fuSingleVideoUpload"] = Upload("clip.mp4", new byte[] { 1, 2, 3 });
            page.PostBack("Upload$btnVideoUpload");
            // The new item is read from the database because the upload postback does not hand
            // back its id.
            return Newest(gallery);
        }

        /// <summary>Uploads an audio item "Song" into the open gallery and returns its media id.</summary>
        private int UploadAudio(Browser page, int gallery)
        {
            page.PostBack("Upload$imgSelectAudioUpload");
            page.Fields["Upload$tbAudioTitle"] = "Song";
            page.Files["Upload$fuAudio"] = Upload("song.mp3", new byte[] { 4, 5 });
            page.PostBack("Upload$btnUploadAudio");
            return Newest(gallery);
        }

        /// <summary>
        /// This inserts an embedded video straight into the database under the gallery's own
        /// category, without going through the page, so the grid only shows it after a later
        /// postback lists the gallery again.
        /// </summary>
        private static int InsertEmbed(int gallery) =>
            DataAcess.InsertEmbed(0, 1, 1, gallery, DataAcess.SelectCategoryId(0, gallery), "Embedded", "", "<iframe src=\"https://www.youtube.com/embed/x1\"></iframe>", "", "", "https://youtu.be/x1", "", "", "True", "");

        /// <summary>
        /// This builds the folder the tests expect media files in:
        /// /Portals/0/LanraVexGallery/{category}/{gallery}/.
        /// </summary>
        private string Folder(int gallery) => "/Portals/0/LanraVexGallery/" + DataAcess.SelectCategoryId(0, gallery) + "/" + gallery + "/";

        [Fact]
        public void OpeningAGalleryListsItsMediaAPageAtATime()
        {
            var page = new Browser().Get(site.Url);
            Jobs.OpenNewGallery(site, page);
            // Eleven uploads are one more than the ten rows the grid shows by default, so the last
            // item spills onto page 2.
            int[] media = Enumerable.Range(0, 11).Select(i => Jobs.UploadImage(site, page, "Listed " + i)).ToArray();

            Assert.Equal("11", page.Text("Upload_lblImagesNumber"));
            Assert.Equal(media.Take(10).Select(m => m.ToString()), Listed(page));
            // "Page$2" is the GridView paging argument, and it brings up only the eleventh item.
            page.PostBack("Upload$gvGalleryImages", "Page$2");
            Assert.Equal(new[] { media[10].ToString() }, Listed(page));
            page.Fields["Upload$ddlImagesPerPage"] = "20";
            page.PostBack("Upload$ddlImagesPerPage");
            // Twenty per page fits all eleven items on one page.
            Assert.Equal(11, Listed(page).Length);
        }

        [Fact]
        public void ReorderingPublishingAndDeletingMedia()
        {
            var page = new Browser().Get(site.Url);
            Jobs.OpenNewGallery(site, page);
            int a = Jobs.UploadImage(site, page, "A"), b = Jobs.UploadImage(site, page, "B"), c = Jobs.UploadImage(site, page, "C");

            // Sorting A down swaps it with its neighbour, so A B C becomes B A C.
            page.PostBack(Row(page, a) + "$btnThumbSortDown");
            Assert.Equal(new[] { b, a, c }.Select(m => m.ToString()), Listed(page));
            page.Fields[Row(page, c) + "$tbPosition"] = "1";
            // A non-numeric position for A must not stop the save. With C given 1, the saved order
            // becomes C, B, A.
            page.Fields[Row(page, a) + "$tbPosition"] = "one";
            page.PostBack(Footer(page, "btnSavePositions"));
            Assert.Equal(new[] { c, b, a }.Select(m => m.ToString()), Listed(page));
            page.PostBack(Footer(page, "btnOrgPozicije"));
            // Reorganizing renumbers positions in steps of ten in the current order. The cast to
            // long unboxes the value as the database returns it.
            Assert.Equal(new[] { 10L, 20L, 30L }, new[] { c, b, a }.Select(m => (long)Column(m, "Position")));

            page.PostBack(Row(page, b) + "$btnUnpublish");
            // Approved is stored as the text "True" or "False".
            Assert.Equal("False", Column(b, "Approved"));
            page.PostBack(Row(page, b) + "$btnPublish");
            Assert.Equal("True", Column(b, "Approved"));

            // The file addresses are read before the delete, because afterwards the row no longer
            // exists to read them from.
            string file = (string)Column(a, "FileName"), thumb = (string)Column(a, "ThumbUrl");
            page.PostBack(Row(page, a) + "$btnDeleteMedia");
            Assert.Equal(new[] { c, b }.Select(m => m.ToString()), Listed(page));
            // Deleting a single item must also remove both its main file and its thumbnail from
            // disk.
            Assert.False(Served(file) || Served(thumb));
            // A checked box posts the value "on". This marks B for the batch erase in the footer.
            page.Fields[Row(page, b) + "$cbDelete"] = "on";
            page.PostBack(Footer(page, "btnEraseChecked"));
            Assert.Equal(new[] { c.ToString() }, Listed(page));
        }

        [Fact]
        public void MovingOneAndCopyingCheckedMediaToAnotherGallery()
        {
            var page = new Browser().Get(site.Url);
            // The target gallery is opened first. The two back postbacks then leave it, so that a
            // second, source gallery can be opened.
            int target = Jobs.OpenNewGallery(site, page);
            int targetCategory = DataAcess.SelectCategoryId(0, target);
            page.PostBack("Upload$btnBackManagment");
            page.PostBack("Upload$btnBackManagment");
            int source = Jobs.OpenNewGallery(site, page);
            int moved = Jobs.UploadImage(site, page, "Moved"), copied = Jobs.UploadImage(site, page, "Copied", "kept");
            // This has no /Portals/0 prefix, so the FileName checks below use Contains.
            string folder = "/LanraVexGallery/" + targetCategory + "/" + target + "/";

            page.PostBack(Row(page, moved) + "$btnMoveMediaSingle");
            page.Fields["Upload$ddlMoveCategory"] = DataAcess.SelectCategoryId(0, source).ToString();
            // Picking a category posts back before a gallery is chosen from ddlMMSelectGallery.
            page.PostBack("Upload$ddlMoveCategory");
            page.Fields["Upload$ddlMMSelectGallery"] = source.ToString();
            page.PostBack("Upload$btnMoveMediaMove");
            // Moving into the gallery the item already sits in is refused with this resource
            // message.
            Assert.Equal(Jobs.Resx(site, "LanraVexGallery_MessageMediaCopyNotAllowed"), page.Text("Upload_lblMoveMediaMessage"));
            page.Fields["Upload$ddlMoveCategory"] = targetCategory.ToString();
            page.PostBack("Upload$ddlMoveCategory");
            page.Fields["Upload$ddlMMSelectGallery"] = target.ToString();
            page.PostBack("Upload$btnMoveMediaMove");
            Assert.Equal(new[] { copied.ToString() }, Listed(page));
            // After the move, the row points to the target gallery and its file lives under the
            // target's folder. The moved item also leaves the source grid.
            Assert.Equal(target, Convert.ToInt32(Column(moved, "GalleryID")));
            Assert.Contains(folder, (string)Column(moved, "FileName"));
            Assert.True(Served(Column(moved, "FileName")));

            page.Fields[Row(page, copied) + "$cbDelete"] = "on";
            // The footer's move opens the same move panel for the checked rows. Here the copy
            // button is used instead of move.
            page.PostBack(Footer(page, "btnMoveChecked"));
            page.Fields["Upload$ddlMoveCategory"] = targetCategory.ToString();
            page.PostBack("Upload$ddlMoveCategory");
            page.Fields["Upload$ddlMMSelectGallery"] = target.ToString();
            page.PostBack("Upload$btnMoveMediaCopy");
            // The copy is found by its title in the target gallery, because the copy action does
            // not report its id.
            int copy = Convert.ToInt32(site.Scalar("SELECT MediaID FROM LanraVexGallery_Media WHERE GalleryID = @p0 AND Title = 'Copied'", target));
            Assert.Contains(folder, (string)Column(copy, "FileName"));
            // The copy's file and thumbnail must exist, and the source item's file must still be
            // in place.
            Assert.True(Served(Column(copy, "FileName")) && Served(Column(copy, "ThumbUrl")) && Served(Column(copied, "FileName")));
            // The copy carries over the source item's single tag.
            Assert.Equal("kept", DataAcess.LoadSingleMediaWithInfo(copy, "").Tags.Single().Name);
        }

        [Fact]
        public void EditingAnImageSavesItsTextsTagsAndRotationThenTheGridEditsItsTitle()
        {
            var page = new Browser().Get(site.Url);
            Jobs.OpenNewGallery(site, page);
            int image = Jobs.UploadImage(site, page, "Before", "red, blue");

            page.PostBack(Row(page, image) + "$btnEditImage");
            page.PostBack("Upload$lbImageRotateLeft");
            // One turn left shows 270. Turning right twice after that leaves a net quarter turn to
            // the right.
            Assert.Equal("270", page.Fields["Upload$hfImageEditRotateValue"]);
            page.PostBack("Upload$lbImageRotateRight");
            page.PostBack("Upload$lbImageRotateRight");
            Assert.Equal("Before", page.Fields["Upload$tbEditTitlePanel"]);
            // The editor lists the tags entered as "red, blue" sorted and without spaces.
            Assert.Equal("blue,red", page.Fields["Upload$tbxEditImageTags"]);
            page.Fields["Upload$tbEditTitlePanel"] = "After";
            page.Fields["Upload$tbxEditImageTags"] += ",green";
            page.PostBack("Upload$btnImageEditorSave");

            var media = DataAcess.LoadSingleMediaWithInfo(image, "");
            Assert.Equal("After", media.Title);
            // Appending ",green" to "blue,red" stores three tags, which come back as blue, green,
            // red.
            Assert.Equal(new[] { "blue", "green", "red" }, media.Tags.Select(t => t.Name));
            // The test expects the saved, rotated file to be 40 pixels wide.
            using (var rotated = System.Drawing.Image.FromFile(Path.Combine(site.SiteDir, media.FileName.TrimStart('/')))) Assert.Equal(40, rotated.Width);

            // The row's inline title box has no id of its own, so it is addressed by its generated
            // name ctl00.
            page.Fields[Row(page, image) + "$ctl00"] = "Inline";
            page.PostBack(Row(page, image) + "$btnUpdateMedia");
            Assert.Equal("Inline", Column(image, "Title"));
            // The footer buttons must still be rendered after an inline update.
            Assert.NotEmpty(Footer(page, "btnOrgPozicije"));
        }

        [Fact]
        public void ReplacingAnImageWithAResizedOneAndSettingItsDownloadVersion()
        {
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page);
            int image = Jobs.UploadImage(site, page, "Replaced");
            // A viewer thumbnail size of 30 x 20 for this gallery makes the replacement also
            // produce a viewer thumbnail.
            site.Scalar("INSERT INTO LanraVexGallery_ViewerThumbSettings (ThumbWidth, ThumbHeight, GalleryId) VALUES (30, 20, @p0)", gallery);
            page.PostBack(Row(page, image) + "$btnEditImage");

            page.Fields["Upload$cbIEResizeNewImage"] = "on";
            // Ticking resize posts back, so the width and height fields appear before they are
            // filled.
            page.PostBack("Upload$cbIEResizeNewImage");
            page.Fields["Upload$tbIEResizeWidth"] = "100";
            page.Fields["Upload$tbIEResizeHeight"] = "100";
            page.Files["Upload$fuReplaceImage"] = new System.Collections.Generic.KeyValuePair<string, byte[]>("new.jpg", ImageHelperTests.Jpeg(400, 200));
            page.PostBack("Upload$btnImageEditorReplaceImage");
            string file = (string)Column(image, "FileName");
            // A 400 x 200 upload resized into a 100 x 100 box is saved under the uploaded name
            // with "_Resized" added, and it is 100 pixels wide.
            Assert.EndsWith("new_Resized.jpg", file);
            using (var resized = System.Drawing.Image.FromFile(Path.Combine(site.SiteDir, file.TrimStart('/')))) Assert.Equal(100, resized.Width);
            // The viewer thumbnail created for the replaced image must exist on disk.
            Assert.True(Served(site.Scalar("SELECT ThumbPath FROM LanraVexGallery_ViewerThumbs WHERE GalMediaID = @p0", image)));

            page.Files["Upload$fuIEHiResVersion"] = new System.Collections.Generic.KeyValuePair<string, byte[]>("big.jpg", ImageHelperTests.Jpeg(800, 400));
            page.PostBack("Upload$btnHiRes");
            Assert.True(Served(Column(image, "HiResVersion")));
            page.PostBack("Upload$btnUseViewVersionAsDownload");
            // Using the view version as the download makes HiResVersion the same address as
            // FileName.
            Assert.Equal(file, Column(image, "HiResVersion"));
            page.PostBack("Upload$btnImageEditorCancel");
            Assert.Contains(image.ToString(), Listed(page));
        }

        [Fact]
        public void HiResVersionsOfTheSameNameUploadedWithinOneSecondAreKeptApart()
        {
            var page = new Browser().Get(site.Url);
            Jobs.OpenNewGallery(site, page);
            int[] images = { Jobs.UploadImage(site, page, "First"), Jobs.UploadImage(site, page, "Second") };
            var editors = images.Select(image =>
            {
                page.PostBack(Row(page, image) + "$btnEditImage");
                // The fields are copied because the next postback replaces page.Fields. The copy
                // keeps each image editor's state, so it can be replayed later.
                var fields = new Dictionary<string, string>(page.Fields);
                page.PostBack("Upload$btnImageEditorCancel");
                return fields;
            }).ToArray();
            // Both editors send big.jpg, again until the two uploads fall within one second of the clock.
            for (int attempt = 0; attempt < 10; attempt++)
            {
                DateTime start = DateTime.Now;
                foreach (var fields in editors)
                {
                    // Clearing and then restoring the saved fields makes each postback look as if
                    // it came from that image's own open editor.
                    page.Fields.Clear();
                    foreach (var field in fields) page.Fields[field.Key] = field.Value;
                    page.Files["Upload$fuIEHiResVersion"] = Upload("big.jpg", ImageHelperTests.Jpeg(80, 40));
                    page.PostBack("Upload$btnHiRes");
                }
                // The loop stops once both uploads fell in the same clock second. When that
                // happens, both editors uploaded big.jpg at the same moment.
                if (DateTime.Now.Second == start.Second && DateTime.Now - start < TimeSpan.FromSeconds(1)) break;
            }
            // Two uploads of the same name within one second must still end up at different
            // addresses, and both files must exist.
            Assert.NotEqual(Column(images[0], "HiResVersion"), Column(images[1], "HiResVersion"));
            Assert.True(Served(Column(images[0], "HiResVersion")) && Served(Column(images[1], "HiResVersion")));
        }

        [Fact]
        public void LocalizingAMediaItem()
        {
            var page = new Browser().Get(site.Url);
            Jobs.OpenNewGallery(site, page);
            int image = Jobs.UploadImage(site, page, "Sunset");

            page.PostBack(Row(page, image) + "$btnLocalizeMedia");
            // The localization panel shows the item's default title as the original.
            Assert.Equal("Sunset", page.Text("Upload_lblContentLocalizationMediaTitleOriginal"));
            page.Fields["Upload$ddlContentLocalizationSelectLanguage"] = "de-DE";
            page.PostBack("Upload$ddlContentLocalizationSelectLanguage");
            // Choosing a language posts back, and copy-default then fills the fields with the
            // default texts.
            page.PostBack("Upload$btnContentLocalizationCopyDefault");
            Assert.Equal("Sunset", page.Fields["Upload$tbContentLocalizationTitle"]);
            page.Fields["Upload$tbContentLocalizationTitle"] = "Sonnenuntergang";
            page.PostBack("Upload$btnContentLocalizationUpdate");

            Assert.Equal("Sonnenuntergang", DataAcess.LoadSingleMediaWithInfo(image, "de-DE").Title);
            // The de-DE title is stored apart from the default one, and the default, read with an
            // empty language, stays "Sunset".
            Assert.Equal("Sunset", DataAcess.LoadSingleMediaWithInfo(image, "").Title);
            page.PostBack("Upload$btnContentLocalizationClose");
            Assert.Contains(image.ToString(), Listed(page));
        }

        [Fact]
        public void EditingAVideoAnEmbeddedVideoAndAnAudioItem()
        {
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page);
            int video = UploadVideo(page, gallery);

            page.PostBack(Row(page, video) + "$btnEditMedia");
            // The video editor opens with the title and size given at upload.
            Assert.Equal(new[] { "Clip", "640", "360" }, new[] { "tbFlashEditorTitle", "tbVideoEditorWidth", "tbVideoEditorHeight" }.Select(f => page.Fields["Upload$" + f]));
            page.Fields["Upload$tbFlashEditorTitle"] = "Clip edited";
            page.Fields["Upload$tbVideoEditorWidth"] = "800";
            page.Fields["Upload$tbVideoEditorHeight"] = "450";
            page.PostBack("Upload$btnVideoEditRemoveStartupImage");
            page.PostBack("Upload$btnVideoEditSave");
            page.PostBack(Row(page, video) + "$btnEditMedia");
            Assert.Equal(new[] { "Clip edited", "800", "450" }, new[] { "tbFlashEditorTitle", "tbVideoEditorWidth", "tbVideoEditorHeight" }.Select(f => page.Fields["Upload$" + f]));
            // Removing the startup image leaves an empty string in the column, not a missing
            // value.
            Assert.Equal("", Column(video, "StartupImage"));
            page.PostBack("Upload$btnVideoEditCancel");

            int embed = InsertEmbed(gallery);
            page.Fields["Upload$ddlImagesPerPage"] = "20";
            // Changing the page size posts back and lists the gallery again, so the row of the
            // embed inserted straight into the database can be found.
            page.PostBack("Upload$ddlImagesPerPage");
            page.PostBack(Row(page, embed) + "$btnEditMedia");
            // The embed editor shows the URL given when the embed was inserted.
            Assert.Equal("https://youtu.be/x1", page.Fields["Upload$tbEmbedEditURL"]);
            page.Fields["Upload$tbEMbedVideoEditTitle"] = "Embedded edited";
            page.Fields["Upload$tbEmbedEditTags"] = "film";
            page.PostBack("Upload$bntEmbedVideoEditSave");
            Assert.Equal("Embedded edited", Column(embed, "Title"));
            Assert.Equal("film", DataAcess.LoadSingleMediaWithInfo(embed, "").Tags.Single().Name);

            int audio = UploadAudio(page, gallery);
            page.PostBack(Row(page, audio) + "$btnEditMedia");
            Assert.Equal("Song", page.Fields["Upload$tbAEName"]);
            page.Fields["Upload$tbAEName"] = "Song edited";
            page.PostBack("Upload$btnAudioEditSave");
            Assert.Equal("Song edited", Column(audio, "Title"));
            page.PostBack(Row(page, audio) + "$btnEditMedia");
            page.PostBack("Upload$btnAudioEditCancel");
            // The grid lists the video, the embed and the audio item.
            Assert.Equal(3, Listed(page).Length);
        }

        [Fact]
        public void DeletingMediaRemovesTheirFilesAndAllTheirViewerThumbnails()
        {
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page);
            // These settings ask for both a 30 x 20 viewer thumbnail and a 10 x 10 square
            // thumbnail for each new item.
            site.Scalar("INSERT INTO LanraVexGallery_ViewerThumbSettings (ThumbWidth, ThumbHeight, SSTNWidth, SSTNHeight, SSTNType, GalleryId) VALUES (30, 20, 10, 10, 'SquareThumb', @p0)", gallery);
            int image = Jobs.UploadImage(site, page, "Thumbed"), video = UploadVideo(page, gallery);
            // This gathers every media and viewer-thumbnail address of the gallery. OfType<string>
            // drops null columns, and the prefix keeps only addresses under the portal folder.
            string[] files = site.Rows("SELECT FileName, ThumbUrl FROM LanraVexGallery_Media WHERE GalleryID = @p0 UNION ALL SELECT ThumbPath, PhoneImageURL FROM LanraVexGallery_ViewerThumbs WHERE GalleryID = @p0", gallery)
                .Rows.Cast<System.Data.DataRow>().SelectMany(r => r.ItemArray).OfType<string>().Where(f => f.StartsWith("/Portals/")).ToArray();
            // The test expects eight of these files to exist before the delete.
            Assert.Equal(8, files.Count(Served));

            page.Fields[Row(page, image) + "$cbDelete"] = "on";
            page.Fields[Row(page, video) + "$cbDelete"] = "on";
            page.PostBack(Footer(page, "btnEraseChecked"));
            // Erasing the two checked items must remove every one of those files.
            Assert.DoesNotContain(files, Served);
        }

        [Fact]
        public void TheVideoEditorTakesAThumbnailAndStartupImageFromTheComputerOrItsStandardLists()
        {
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page), video = UploadVideo(page, gallery);
            page.PostBack(Row(page, video) + "$btnEditMedia");
            // Both "add new" boxes are ticked in one chained assignment. Each choice then needs a
            // file from the computer.
            page.Fields["Upload$cbVideoEditAddNewThumbnail"] = page.Fields["Upload$cbVideoEditAddNewStartupImage"] = "on";
            page.Files["Upload$fuFLEReplaceThumbnail"] = Upload("cover.jpg", ImageHelperTests.Jpeg(60, 40));
            page.Files["Upload$fuVideoEditStartupImage"] = Upload("start.jpg", ImageHelperTests.Jpeg(60, 40));
            page.PostBack("Upload$btnVideoEditSave");
            // Uploaded covers keep their file names and are stored in the gallery's folder.
            Assert.Equal(new[] { Folder(gallery) + "cover.jpg", Folder(gallery) + "start.jpg" }, new[] { Column(video, "ThumbUrl"), Column(video, "StartupImage") });
            Assert.True(Served(Column(video, "ThumbUrl")) && Served(Column(video, "StartupImage")));

            page.PostBack(Row(page, video) + "$btnEditMedia");
            page.Fields["Upload$cbVideoEditAddNewThumbnail"] = page.Fields["Upload$cbVideoEditAddNewStartupImage"] = "on";
            // "Standard" switches both choices to the editor's standard lists instead of uploaded
            // files.
            page.Fields["Upload$rblVideoEditSelectNewThumb"] = page.Fields["Upload$rblVideoEditSelectNewStartupImage"] = "Standard";
            page.PostBack("Upload$btnVideoEditSave");
            Assert.Equal(Folder(gallery) + "video1.jpg", Column(video, "ThumbUrl"));
            // The standard thumbnail is saved into the gallery folder as video1.jpg. The startup
            // image instead points to an images/video.jpg file outside that folder, and both must
            // exist.
            Assert.True(Served(Column(video, "ThumbUrl")) && ((string)Column(video, "StartupImage")).EndsWith("/images/video.jpg") && Served(Column(video, "StartupImage")));
        }

        [Fact]
        public void TheAudioEditorTakesAThumbnailFromTheComputerOrItsStandardListAndTheEmbedEditorOneOfItsStandardOnes()
        {
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page);
            int embed = InsertEmbed(gallery);
            int audio = UploadAudio(page, gallery);
            page.PostBack(Row(page, audio) + "$btnEditMedia");
            page.Fields["Upload$cbAEAddNewThumbnail"] = "on";
            page.Files["Upload$fuAEReplaceThumbnail"] = Upload("cover.jpg", ImageHelperTests.Jpeg(60, 40));
            page.PostBack("Upload$btnAudioEditSave");
            Assert.Equal(Folder(gallery) + "cover.jpg", Column(audio, "ThumbUrl"));
            Assert.True(Served(Column(audio, "ThumbUrl")));

            page.PostBack(Row(page, audio) + "$btnEditMedia");
            page.Fields["Upload$cbAEAddNewThumbnail"] = "on";
            // "ServerAdded" picks the standard audio thumbnail, which is saved into the gallery
            // folder as audio.png.
            page.Fields["Upload$rblAESelectNewThumbnail"] = "ServerAdded";
            page.PostBack("Upload$btnAudioEditSave");
            Assert.Equal(Folder(gallery) + "audio.png", Column(audio, "ThumbUrl"));
            Assert.True(Served(Column(audio, "ThumbUrl")));

            page.PostBack(Row(page, embed) + "$btnEditMedia");
            // The embed editor preselects video.jpg in its standard thumbnail list.
            Assert.Equal("video.jpg", page.Fields["Upload$ddlEVESTandardThumbList"]);
            page.Fields["Upload$cbEVEReplaceThumbnail"] = "on";
            page.Fields["Upload$rblEmbedVideoEditChangeThumb"] = "STANDARD";
            page.PostBack("Upload$bntEmbedVideoEditSave");
            // The chosen standard thumbnail is saved into the gallery folder.
            Assert.Equal(Folder(gallery) + "video.jpg", Column(embed, "ThumbUrl"));
            Assert.True(Served(Column(embed, "ThumbUrl")));
        }

        [Fact]
        public void ReopenedMediaEditorsShowTheItemsTagsOnceAndItsSubtitle()
        {
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page), video = UploadVideo(page, gallery), audio = UploadAudio(page, gallery), embed = InsertEmbed(gallery);
            // The subtitle is set straight in the database for all three items, so the editors
            // have to load it from there.
            site.Scalar("UPDATE LanraVexGallery_Media SET Subtitle = 'Live' WHERE GalleryID = @p0", gallery);
            // Each entry names a media id and its editor's tag field, subtitle field, save button
            // and cancel button, which differ for each media kind.
            var editors = new[]
            {
                (video, "tbxEditVideoTags", "tbVideoEditorSubtitle", "btnVideoEditSave", "btnVideoEditCancel"),
                (embed, "tbEmbedEditTags", "tbEmbedVideoEditSubTitle", "bntEmbedVideoEditSave", "btnEMbedVideoEditCancel"),
                (audio, "tbxAudioTagsEdit", "tbAudioEditSubtitle", "btnAudioEditSave", "btnAudioEditCancel"),
            };
            foreach (var (media, tags, subtitle, save, cancel) in editors)
            {
                page.PostBack(Row(page, media) + "$btnEditMedia");
                page.Fields["Upload$" + tags] = "p,q";
                page.PostBack("Upload$" + save);
                page.PostBack(Row(page, media) + "$btnEditMedia");
                page.PostBack("Upload$" + cancel);
                page.PostBack(Row(page, media) + "$btnEditMedia");
                // After a save, a cancelled reopen and another reopen, the tags must appear once
                // as "p,q" and the subtitle must still show "Live".
                Assert.Equal(new[] { "p,q", "Live" }, new[] { page.Fields["Upload$" + tags], page.Fields["Upload$" + subtitle] });
                page.PostBack("Upload$" + save);
                // Saving again must neither duplicate the tags nor clear the subtitle.
                Assert.Equal(new[] { "p", "q", "Live" }, DataAcess.LoadSingleMediaWithInfo(media, "").Tags.Select(t => t.Name).Concat(new[] { (string)Column(media, "Subtitle") }));
            }
        }
    }
}
