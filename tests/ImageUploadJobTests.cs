/*
 * Drives the gallery upload control end to end through a running site, posting forms with the
 * Browser helper as a user would. Each test opens a new gallery through Jobs, sets form fields and
 * files, and posts back in the order the page needs, because a dropdown postback fills the control
 * the next step reads. It then reads the stored media and tag rows with SQL and downloads each
 * stored file over HTTP to check its real width. The tests share one SiteFixture through the
 * "site" collection, and the constructor points the static DataAcess.ConnectionString at that
 * site's database.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace LanraVex.Modules.LanraVexGallery.Tests
{
    /// <summary>
    /// Joining the xUnit collection shares the fixture and keeps these tests from running at the
    /// same time as others in it.
    /// </summary>
    [Collection("site")]
    public class ImageUploadJobTests
    {
        private readonly SiteFixture site;

        public ImageUploadJobTests(SiteFixture site)
        {
            this.site = site;
            // The connection string is static, so it is set again for each test from the shared
            // fixture.
            DataAcess.ConnectionString = site.ConnectionString;
        }

        private List<Dictionary<string, object>> Media(int gallery)
        {
            // Ordering by MediaID gives insertion order, which the tests use as upload order; each
            // row becomes a column-name dictionary.
            return site.Rows("SELECT * FROM LanraVexGallery_Media WHERE GalleryID = @p0 ORDER BY MediaID", gallery).Rows.Cast<System.Data.DataRow>()
                .Select(row => row.Table.Columns.Cast<System.Data.DataColumn>().ToDictionary(c => c.ColumnName, c => row[c])).ToList();
        }

        /// <summary>
        /// Sorted by name, so the tag assertions do not depend on insertion order.
        /// </summary>
        private string[] Tags(object mediaId) => site.Rows(
            "SELECT t.Name FROM LanraVexGallery_Tags t JOIN LanraVexGallery_MediaTags m ON m.TagID = t.TagID WHERE m.MediaID = @p0 ORDER BY t.Name",
            mediaId).Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]).ToArray();

        /// <summary>The site serves the file at the address and it is an image of the given width.</summary>
        private int ServedWidth(object address)
        {
            // The stored address is relative and is resolved against the site URL. Decoding the
            // download as an image proves the site actually serves an image file there, not just a
            // path in the database.
            using (var http = new HttpClient())
            using (var image = Image.FromStream(new MemoryStream(http.GetByteArrayAsync(new Uri(new Uri(site.Url), (string)address)).Result)))
                return image.Width;
        }

        private string PortalFolder(string name)
        {
            string folder = Path.Combine(site.SiteDir, "Portals", "0", name);
            // The folder is created under the site's Portals/0 so the upload panel's folder lists
            // can pick it by name.
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void OpeningAGalleryShowsTheSingleUploadAndEachKindShowsItsPanel()
        {
            var page = new Browser().Get(site.Url);
            Jobs.OpenNewGallery(site, page);
            // Without any postback the single-image panel is the one shown.
            Assert.Contains("Upload$fuImageUpload", page.Html);

            page.Fields["Upload$rblImageUploadType"] = "IUZip";
            // Changing the upload type only takes effect after its own postback, which swaps the
            // panel's fields.
            page.PostBack("Upload$rblImageUploadType");
            Assert.Contains("Upload$fuZipUpload", page.Html);
            // The zip panel replaces the single-image field rather than adding to it.
            Assert.DoesNotContain("Upload$fuImageUpload", page.Html);
            page.Fields["Upload$rblImageUploadType"] = "IUAddFolder";
            page.PostBack("Upload$rblImageUploadType");
            Assert.Contains("Upload$btnAddImagesFromFolder", page.Html);
        }

        [Fact]
        public void OneImageFromTheComputerWithTitleFromItsNameTagsAndResize()
        {
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page);
            page.Files["Upload$fuImageUpload"] = new KeyValuePair<string, byte[]>("notes.txt", new byte[] { 1, 2 });
            page.PostBack("Upload$btnSingleImageUpload");
            // A non-image file is rejected with the resource message, and no media row is stored.
            Assert.Equal(Jobs.Resx(site, "SINGLEIMAGEUPLOAD_ERROR_INVALIDFILE"), page.Text("Upload_lblSingleImageUploadMessage"));
            Assert.Empty(Media(gallery));

            // Title from the file name, with the extension removed and underscores replaced, turns
            // "blue_sky.jpg" into "blue sky".
            page.Fields["Upload$cbSingleImageUploadFilenameAsTitle"] = "on";
            page.Fields["Upload$cbSingleImageUploadRemoveExtenzion"] = "on";
            page.Fields["Upload$cbSingleImageUploadTitleReplaceUnderscore"] = "on";
            // The tags are split on commas, trimmed and deduplicated, so "sea, sky,sea" ends up as
            // sea and sky.
            page.Fields["Upload$tbxSingleUploadPictureTags"] = "sea, sky,sea";
            page.Fields["Upload$cbImageUploadResize"] = "on";
            page.Fields["Upload$tbImageUploadResizeWidth"] = "200";
            page.Fields["Upload$tbImageUploadResizeHeight"] = "200";
            page.Files["Upload$fuImageUpload"] = new KeyValuePair<string, byte[]>("blue_sky.jpg", ImageHelperTests.Jpeg(400, 300));
            page.PostBack("Upload$btnSingleImageUpload");

            var media = Media(gallery).Single();
            Assert.Equal("blue sky", media["Title"]);
            Assert.Equal(new[] { "sea", "sky" }, Tags(media["MediaID"]));
            Assert.Equal(200, ServedWidth(media["FileName"]));
            // 400x300 fitted into 200x200 stores a 200x150 image; the thumbnail is served at a
            // width of 150.
            Assert.Equal(150, ServedWidth(media["ThumbUrl"]));
            // The upload touches the gallery's LastModified, so this gallery is now the most
            // recently modified.
            Assert.Equal(gallery, Convert.ToInt32(site.Scalar("SELECT Gallery_ID FROM LanraVexGallery_Galleries ORDER BY LastModified DESC LIMIT 1")));
        }

        [Fact]
        public void ImagesOfOneNameResizedInOneGalleryKeepTheirOwnFiles()
        {
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page);
            // The same file name is used with different shapes: 400x300 becomes 200x150 and
            // 300x400 becomes 150x200. If the second upload overwrote the first file, both would
            // be served at the same width.
            foreach (byte[] jpeg in new[] { ImageHelperTests.Jpeg(400, 300), ImageHelperTests.Jpeg(300, 400) })
            {
                page.Fields["Upload$cbImageUploadResize"] = "on";
                page.Fields["Upload$tbImageUploadResizeWidth"] = "200";
                page.Fields["Upload$tbImageUploadResizeHeight"] = "200";
                page.Files["Upload$fuImageUpload"] = new KeyValuePair<string, byte[]>("photo.jpg", jpeg);
                page.PostBack("Upload$btnSingleImageUpload");
            }

            page.Fields["Upload$rblImageUploadType"] = "IUMulti";
            page.PostBack("Upload$rblImageUploadType");
            // The multi panel first sends the file to an upload handler whose address is read from
            // the page, and only then saves it with a postback.
            page.PostFile(page.UploadAddress("Upload_btnSaveMultiImageUpload", "Upload_GalfileInput"), "photo.jpg", ImageHelperTests.Jpeg(300, 600));
            page.Fields["Upload$cbMultiUploadResize"] = "on";
            page.Fields["Upload$tbMultiImageUploadResizeWidth"] = "200";
            page.Fields["Upload$tbMultiImageUploadResizeHeight"] = "200";
            page.PostBack("Upload$btnSaveMultiImageUpload");

            // 300x600 into 200x200 gives 100x200. Three different widths prove three separate
            // files under one name.
            Assert.Equal(new[] { 200, 150, 100 }, Media(gallery).Select(m => ServedWidth(m["FileName"])));
        }

        [Fact]
        public void OneImageFromAPortalFolder()
        {
            string folder = "pics" + Guid.NewGuid().ToString("N");
            File.WriteAllBytes(Path.Combine(PortalFolder(folder), "in_folder.jpg"), ImageHelperTests.Jpeg(120, 90));
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page);

            page.Fields["Upload$rblSingleImageUploadSelectSource"] = "SOURCE_FOLDER";
            // Each postback in this chain fills the next control: the source choice shows the
            // folders, and the folder choice lists its files. Setting the file before the folder
            // postback would have no list to match.
            page.PostBack("Upload$rblSingleImageUploadSelectSource");
            page.Fields["Upload$ddlSIUSelectfolder"] = folder;
            page.PostBack("Upload$ddlSIUSelectfolder");
            page.Fields["Upload$ddlSIUSelectFile"] = "in_folder.jpg";
            page.Fields["Upload$tbImageTitle"] = "From a folder";
            page.PostBack("Upload$btnSingleImageUpload");

            var media = Media(gallery).Single();
            Assert.Equal("From a folder", media["Title"]);
            // 120x90 with no resize asked stays at width 120.
            Assert.Equal(120, ServedWidth(media["FileName"]));
        }

        [Fact]
        public void AnImageOfAPortalFolderWhoseNameIsInTheGalleryGetsAFileOfItsOwn()
        {
            string source = Path.Combine(PortalFolder("pics" + Guid.NewGuid().ToString("N")), "same.jpg");
            File.WriteAllBytes(source, ImageHelperTests.Jpeg(120, 90));
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page);
            page.Fields["Upload$rblSingleImageUploadSelectSource"] = "SOURCE_FOLDER";
            page.PostBack("Upload$rblSingleImageUploadSelectSource");
            page.Fields["Upload$ddlSIUSelectfolder"] = Path.GetFileName(Path.GetDirectoryName(source));
            page.PostBack("Upload$ddlSIUSelectfolder");
            page.Fields["Upload$ddlSIUSelectFile"] = "same.jpg";
            page.PostBack("Upload$btnSingleImageUpload");

            // The source is rewritten at 60x40, so a shared target file would show up as two equal
            // widths.
            File.WriteAllBytes(source, ImageHelperTests.Jpeg(60, 40));
            page.Fields["Upload$ddlSIUSelectFile"] = "same.jpg";
            page.Fields["Upload$cbSIUDeleteOriginalFile"] = "on";
            page.PostBack("Upload$btnSingleImageUpload");

            // Widths of 120 and 60 show that the second import got its own file; the delete option
            // then removed the source.
            Assert.Equal(new[] { 120, 60 }, Media(gallery).Select(m => ServedWidth(m["FileName"])));
            Assert.False(File.Exists(source));
        }

        private static byte[] Zip(params string[] names)
        {
            var file = new MemoryStream();
            // The archive must be disposed before ToArray, because ZipArchive writes its central
            // directory on dispose.
            using (var zip = new ZipArchive(file, ZipArchiveMode.Create))
                foreach (string name in names)
                    using (var entry = zip.CreateEntry(name).Open())
                        if (!name.EndsWith("/")) entry.Write(ImageHelperTests.Jpeg(60, 40), 0, ImageHelperTests.Jpeg(60, 40).Length);
            return file.ToArray();
        }

        [Fact]
        public void AZipFromTheComputerAndOneFromAPortalFolderGiveEveryImageTagsAndDescription()
        {
            string folder = "zips" + Guid.NewGuid().ToString("N");
            File.WriteAllBytes(Path.Combine(PortalFolder(folder), "server.zip"), Zip("on_server_1.jpg", "on_server_2.jpg"));
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page);
            page.Fields["Upload$rblImageUploadType"] = "IUZip";
            page.PostBack("Upload$rblImageUploadType");

            page.Fields["Upload$tbZipImagesTags"] = "zipped";
            page.Fields["Upload$tbZipDescription"] = "from my computer";
            // Tags and description are read at the time of each zip upload, so each batch keeps
            // its own values.
            page.Files["Upload$fuZipUpload"] = new KeyValuePair<string, byte[]>("two.zip", Zip("first.jpg", "second.jpg"));
            page.PostBack("Upload$btnUploadZipFile");

            page.Fields["Upload$rblZipUploadSource"] = "FromServer";
            // Switching to the server source and picking the folder each need a postback before
            // the file list can be set.
            page.PostBack("Upload$rblZipUploadSource");
            page.Fields["Upload$ddlZUFolders"] = folder;
            page.PostBack("Upload$ddlZUFolders");
            page.Fields["Upload$ddlZUFiles"] = "server.zip";
            page.Fields["Upload$tbZipImagesTags"] = "served";
            page.Fields["Upload$tbZipDescription"] = "from the site";
            page.PostBack("Upload$btnUploadZipFile");

            var media = Media(gallery);
            // MediaID order puts the computer zip's images before the server zip's, in entry
            // order.
            Assert.Equal(new[] { "first.jpg", "second.jpg", "on_server_1.jpg", "on_server_2.jpg" }, media.Select(m => Path.GetFileName((string)m["FileName"])));
            Assert.Equal(new[] { "from my computer", "from my computer", "from the site", "from the site" }, media.Select(m => m["Description"]));
            Assert.Equal(new[] { "zipped", "zipped", "served", "served" }, media.Select(m => Tags(m["MediaID"]).Single()));
            // 60x40 with no resize asked is served at its original width.
            Assert.Equal(60, ServedWidth(media[3]["FileName"]));
        }

        [Fact]
        public void ZipsOfAFolderSentTwiceKeepEveryImage()
        {
            string folder = "zips" + Guid.NewGuid().ToString("N");
            // The archive holds a folder entry and one image inside that folder.
            File.WriteAllBytes(Path.Combine(PortalFolder(folder), "trip.zip"), Zip("trip/", "trip/a.jpg"));
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page);
            page.Fields["Upload$rblImageUploadType"] = "IUZip";
            page.PostBack("Upload$rblImageUploadType");
            for (int i = 0; i < 2; i++)
            {
                page.Files["Upload$fuZipUpload"] = new KeyValuePair<string, byte[]>("trip.zip", Zip("trip/", "trip/a.jpg"));
                page.PostBack("Upload$btnUploadZipFile");
            }

            page.Fields["Upload$rblZipUploadSource"] = "FromServer";
            page.PostBack("Upload$rblZipUploadSource");
            page.Fields["Upload$ddlZUFolders"] = folder;
            page.PostBack("Upload$ddlZUFolders");
            for (int i = 0; i < 2; i++)
            {
                page.Fields["Upload$ddlZUFiles"] = "trip.zip";
                page.PostBack("Upload$btnUploadZipFile");
            }

            // Both zip uploads from the computer give "trip" + "a.jpg" names, and both server
            // imports give plain "a.jpg". In each pair the second file gets a "1" suffix, so no
            // image is lost.
            Assert.Equal(new[] { "tripa.jpg", "tripa1.jpg", "a.jpg", "a1.jpg" }, Media(gallery).Select(m => Path.GetFileName((string)m["FileName"])));
        }

        [Fact]
        public void SeveralImagesPostedToTheUploadHandlerArePostedToTheJournal()
        {
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page);
            page.Fields["Upload$rblImageUploadType"] = "IUMulti";
            page.PostBack("Upload$rblImageUploadType");
            // Both files go to the handler before the single save postback that stores them
            // together.
            string handler = page.UploadAddress("Upload_btnSaveMultiImageUpload", "Upload_GalfileInput");
            page.PostFile(handler, "multi_a.jpg", ImageHelperTests.Jpeg(80, 60));
            page.PostFile(handler, "multi_b.jpg", ImageHelperTests.Jpeg(400, 300));
            string journal = Path.Combine(site.SiteDir, "App_Data", "Journal");
            // The journal folder may not exist before the first post, so the count starts at zero
            // then.
            int posts = Directory.Exists(journal) ? Directory.GetFiles(journal).Length : 0;

            page.Fields["Upload$tbMultiImageTitle"] = "Several";
            page.Fields["Upload$tbxMultiImagePictureTags"] = "many";
            page.Fields["Upload$cbMUIPostToJournal"] = "on";
            page.Fields["Upload$cbMultiUploadResize"] = "on";
            page.Fields["Upload$tbMultiImageUploadResizeWidth"] = "200";
            page.Fields["Upload$tbMultiImageUploadResizeHeight"] = "200";
            page.PostBack("Upload$btnSaveMultiImageUpload");

            var media = Media(gallery).OrderBy(m => (string)m["FileName"]).ToList();
            // Sorted by file name: 80x60 already fits inside 200x200 and keeps its name, while
            // 400x300 becomes 200x150 with the "_Resized" suffix.
            Assert.Equal(new[] { "multi_a.jpg", "multi_b_Resized.jpg" }, media.Select(m => Path.GetFileName((string)m["FileName"])));
            Assert.All(media, m => Assert.Equal("many", Tags(m["MediaID"]).Single()));
            Assert.Equal(new[] { 80, 200 }, media.Select(m => ServedWidth(m["FileName"])));
            // After the save, none of the files staged in the upload folder for these images
            // remain.
            Assert.Empty(Directory.GetFiles(Path.Combine(site.SiteDir, "Portals", "0", "Images", "_Upload"), "1_1_multi*"));
            // One journal post covers both saved images, not one post per image.
            Assert.Equal(posts + 1, Directory.GetFiles(journal).Length);
            // The newest journal file, taken by sorting names, names the gallery.
            Assert.Contains("galleryid=" + gallery, File.ReadAllText(Directory.GetFiles(journal).OrderBy(f => f).Last()));
        }

        [Fact]
        public void AllImagesOfAPortalFolder()
        {
            string folder = "all" + Guid.NewGuid().ToString("N");
            File.WriteAllBytes(Path.Combine(PortalFolder(folder), "one.jpg"), ImageHelperTests.Jpeg(50, 50));
            File.WriteAllBytes(Path.Combine(PortalFolder(folder), "two.jpg"), ImageHelperTests.Jpeg(90, 90));
            // The text file shares the folder but must not become media, so only two rows are
            // expected.
            File.WriteAllText(Path.Combine(PortalFolder(folder), "readme.txt"), "not an image");
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page);
            page.Fields["Upload$rblImageUploadType"] = "IUAddFolder";
            page.PostBack("Upload$rblImageUploadType");

            page.Fields["Upload$ddlAddImageFolder"] = folder;
            page.Fields["Upload$tbServerFolderTitleName"] = "Folder image";
            page.Fields["Upload$tbxServerFolderPictureTags"] = "folder";
            page.Fields["Upload$cbAFImageUploadResize"] = "on";
            page.Fields["Upload$tbAFImageUploadResizeWidth"] = "60";
            page.Fields["Upload$tbAFImageUploadResizeHeight"] = "60";
            page.PostBack("Upload$btnAddImagesFromFolder");

            var media = Media(gallery).OrderBy(m => (string)m["FileName"]).ToList();
            // Folder imports add digits before the extension. Only 90x90 exceeds the 60x60 limit
            // and gains "_Resized"; 50x50 keeps its size.
            Assert.Matches("^one\\d+\\.jpg\\|two\\d+_Resized\\.jpg$", string.Join("|", media.Select(m => Path.GetFileName((string)m["FileName"]))));
            Assert.Equal(new[] { 50, 60 }, media.Select(m => ServedWidth(m["FileName"])));
            Assert.All(media, m => Assert.Equal("folder", Tags(m["MediaID"]).Single()));
        }

        [Fact]
        public void AFolderImportedTwiceInOneSecondWithTitleCaseGivesEachImageItsOwnFile()
        {
            string folder = "again" + Guid.NewGuid().ToString("N");
            File.WriteAllBytes(Path.Combine(PortalFolder(folder), "blue_sky.jpg"), ImageHelperTests.Jpeg(50, 50));
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page);
            page.Fields["Upload$rblImageUploadType"] = "IUAddFolder";
            page.PostBack("Upload$rblImageUploadType");

            // both imports start in the same second of the clock
            while (DateTime.Now.Millisecond > 100) System.Threading.Thread.Sleep(10);
            // Both imports start within the same second. Two distinct file names below show that
            // names taken from the clock alone would not have collided here.
            for (int i = 0; i < 2; i++)
            {
                page.Fields["Upload$ddlAddImageFolder"] = folder;
                page.Fields["Upload$cbAddImagesFromFolderTitleFilename"] = "on";
                page.Fields["Upload$cbIUAFRemoveExtenzion"] = "on";
                page.Fields["Upload$cbAFReplaceTitle"] = "on";
                // With underscores replaced and "FirstUpper", "blue_sky.jpg" becomes "Blue Sky".
                page.Fields["Upload$rblImageFolderTitleOptions"] = "FirstUpper";
                page.PostBack("Upload$btnAddImagesFromFolder");
            }

            var media = Media(gallery);
            Assert.Equal(new[] { "Blue Sky", "Blue Sky" }, media.Select(m => m["Title"]));
            Assert.Equal(2, media.Select(m => m["FileName"]).Distinct().Count());
        }

        [Fact]
        public void InCommunityModeTheExifTitleAndPositionAreKeptAndTheApproversAreTold()
        {
            var setup = new Browser().Get(site.Url);
            // A separate browser sets up the category and gallery before the community page is
            // opened.
            Jobs.OpenNewCategory(site, setup);
            int gallery = Jobs.AddGallery(site, setup, Jobs.NewName("Community"));
            var page = Jobs.OpenCommunityCategory(site, gallery);
            // The gallery is picked by its row in the galleries grid, found by the hidden gallery
            // id.
            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", gallery) + "$lbGallerySelect");
            string mail = Path.Combine(site.SiteDir, "App_Data", "Mail");
            // The mail folder may not exist yet, so the count of sent messages starts at zero
            // then.
            int sent = Directory.Exists(mail) ? Directory.GetFiles(mail).Length : 0;

            page.Fields["Upload$cbSingleImageUploadTitleUseMetadata"] = "on";
            // Item 1 of the metadata options is set to Make, so the EXIF Make "Nik" becomes the
            // title.
            page.Fields["Upload$cblSingleImageUploadTitleUseMetadataOptions$1"] = "Make";
            page.Files["Upload$fuImageUpload"] = new KeyValuePair<string, byte[]>("gps.jpg", ImageHelperTests.WithGps(ImageHelperTests.Jpeg(40, 30)));
            page.PostBack("Upload$btnSingleImageUpload");

            var media = Media(gallery).Single();
            Assert.Equal("Nik", media["Title"]);
            // The same EXIF segment as in the helper tests gives -33.875 and 151.21, stored here
            // on the media row.
            Assert.Equal(-33.875, Convert.ToDouble(media["Latitude"]), 3);
            Assert.Equal(151.21, Convert.ToDouble(media["Longitude"]), 3);
            Assert.Equal(sent + 1, Directory.GetFiles(mail).Length);
            // Exactly one new mail is written for the approvers, and the newest one names the new
            // media id.
            Assert.Contains("Media: " + media["MediaID"], File.ReadAllText(Directory.GetFiles(mail).OrderBy(f => f).Last()));
        }
    }
}
