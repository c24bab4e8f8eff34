/*
 * End-to-end tests of importing photos from Flickr and Facebook into a gallery of the shared
 * running site. Each test uses OpenImport to create a gallery through a Browser and switch its
 * upload type to the social media import. Choose then picks the source, and the test drives the
 * page's postbacks (name check, album lists, account list, import). Results are checked in the
 * page text and in database rows read through the SiteFixture. Images also checks that each
 * imported image's files exist under the site's folder. The constructor points DataAcess at the
 * site's database, so that test code can add data the running site reads.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using LanraVex.Modules.LanraVexGallery.Facebook;
using Xunit;

namespace LanraVex.Modules.LanraVexGallery.Tests
{
    /// <summary>
    /// Importing photos from Flickr and Facebook (the stand-in services' data in stubs/Services/services.xml).
    /// </summary>
    [Collection("site")]
    public class SocialImportJobTests
    {
        private readonly SiteFixture site;

        public SocialImportJobTests(SiteFixture site)
        {
            this.site = site;
            // The Facebook test calls DataAcess.SaveFacebookAccount directly, and that account
            // must land in the same database file the running site reads.
            DataAcess.ConnectionString = site.ConnectionString;
        }

        /// <summary>
        /// Opens a new gallery, which a viewer shows (one viewer thumbnail configuration), and chooses the social media
        /// import; Facebook is chosen first.
        /// </summary>
        private Browser OpenImport(out int gallery)
        {
            var page = new Browser().Get(site.Url);
            gallery = Jobs.OpenNewGallery(site, page);
            // Images fails for a media row without a viewer thumbnail, so every test needs this
            // viewer configuration row (100 by 80) before importing.
            site.Scalar("INSERT INTO LanraVexGallery_ViewerThumbSettings (ThumbWidth, ThumbHeight, GalleryId) VALUES (100, 80, @p0)", gallery);
            page.Fields["Upload$rblImageUploadType"] = "SocialMedia";
            // The target is the fifth radio item's control name, which is what an auto-postback
            // radio list sends when that item is picked.
            page.PostBack("Upload$rblImageUploadType$4");
            return page;
        }

        private static void Choose(Browser page, string source)
        {
            page.Fields["Upload$rblSocialMediaImportSourceSelect"] = source;
            // Source "1" is posted as the first radio item ($0), and any other value as the second
            // ($1). In these tests "1" is Facebook and "2" is Flickr.
            page.PostBack("Upload$rblSocialMediaImportSourceSelect$" + (source == "1" ? 0 : 1));
        }

        /// <summary>
        /// The labels of a checkbox list's items, in page order, matched by their
        /// for="Upload_{list}_N" attribute. The text is not HTML-decoded.
        /// </summary>
        private static string[] Items(Browser page, string list) =>
            Regex.Matches(page.Html, "<label for=\"Upload_" + list + "_\\d+\">([^<]*)</label>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// The titles of the gallery's images, checking that each image, its thumbnail and its viewer thumbnail are
        /// files in the gallery's folder.
        /// </summary>
        private string[] Images(int gallery)
        {
            // The images must sit in the category's and gallery's folder. For example, category 7
            // and gallery 12 give "/Portals/0/LanraVexGallery/7/12/".
            string folder = "/Portals/0/LanraVexGallery/" + site.Scalar("SELECT Category_ID FROM LanraVexGallery_Galleries WHERE Gallery_ID = @p0", gallery) + "/" + gallery + "/";
            // This produces one "Title|FileName|ThumbUrl|ViewerThumb" entry per media row in
            // MediaID order, with entries joined by ';'. A missing viewer thumbnail becomes an
            // empty string, which then fails the folder check. With no rows, group_concat gives
            // NULL, and that turns into an empty array.
            string rows = site.Scalar("SELECT group_concat(Title || '|' || FileName || '|' || ThumbUrl || '|' || IFNULL((SELECT ThumbPath FROM LanraVexGallery_ViewerThumbs v " +
                "WHERE v.GalMediaID = m.MediaID), ''), ';') FROM (SELECT * FROM LanraVexGallery_Media WHERE GalleryID = @p0 ORDER BY MediaID) m", gallery) as string ?? "";
            return rows.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(row =>
            {
                string[] values = row.Split('|');
                // Skipping the title leaves three site-relative paths. Each path must be in the
                // gallery's folder and must exist once it is appended to SiteDir.
                foreach (string file in values.Skip(1))
                {
                    Assert.True(file.StartsWith(folder) && File.Exists(site.SiteDir + file), row);
                }
                return values[0];
            }).ToArray();
        }

        [Fact]
        public void FlickrChecksTheNameAndImportsTheWholeStreamUpToTheMaximumWithTags()
        {
            var page = OpenImport(out int gallery);
            Choose(page, "2");
            page.Fields["Upload$tbxFlickrUsername"] = "nobody";
            // An unknown user name must show the error label and must not show the import
            // settings.
            page.PostBack("Upload$btnCheckFlickUsername");
            Assert.NotNull(page.Text("Upload_lblFlickUsernameError"));
            Assert.Null(page.Text("Upload_divImportFromFlickrSettings"));

            page.Fields["Upload$tbxFlickrUsername"] = "anna";
            page.PostBack("Upload$btnCheckFlickUsername");
            Assert.Null(page.Text("Upload_lblFlickUsernameError"));
            // After a valid name, "all albums" starts ticked, so the album selection row is not
            // rendered.
            Assert.Equal("on", page.Fields["Upload$cbFlickrImportAllalbums"]);
            Assert.Null(page.Text("Upload_trFlickrImportAlbumSelection"));

            page.Fields["Upload$tbxFlickrImportMaxNumberOfImages"] = "3";
            page.Fields["Upload$tbFlickrPictureTags"] = "sea, town";
            page.PostBack("Upload$lbFlickrStartImport");
            Assert.Equal("Imported items: 3.", page.Text("Upload_lblFlickrImportMessage"));
            Assert.Equal(new[] { "Boats at dawn", "Lighthouse", "Market square" }, Images(gallery));
            // Three images with the two tags "sea" and "town" give 3 × 2 = 6 tag rows.
            Assert.Equal(6L, site.Scalar("SELECT COUNT(*) FROM LanraVexGallery_MediaTags t JOIN LanraVexGallery_Media m ON m.MediaID = t.MediaID WHERE m.GalleryID = @p0", gallery));

            // The back button leaves the media manager, and the galleries grid shows again.
            page.PostBack("Upload$btnBackManagment");
            Assert.NotNull(page.Text("Upload_gvGalleries"));
        }

        [Fact]
        public void FlickrListsTheAlbumsTakesTheMaximumFromEachChosenOneAndSkipsPhotosTheGalleryHas()
        {
            var page = OpenImport(out int gallery);
            Choose(page, "2");
            page.Fields["Upload$tbxFlickrUsername"] = "anna";
            page.PostBack("Upload$btnCheckFlickUsername");
            // A browser leaves out an unticked checkbox, so removing the field and posting back
            // with the checkbox as target unticks "all albums" and lists the albums.
            page.Fields.Remove("Upload$cbFlickrImportAllalbums");
            page.PostBack("Upload$cbFlickrImportAllalbums");
            Assert.Equal(new[] { "Harbour", "Old town" }, Items(page, "cblFlickrSelectAlbums"));

            // The values these checkbox items carry in the page. Setting both ticks both albums.
            page.Fields["Upload$cblFlickrSelectAlbums$0"] = "72157001";
            page.Fields["Upload$cblFlickrSelectAlbums$1"] = "72157002";
            page.Fields["Upload$tbxFlickrImportMaxNumberOfImages"] = "2";
            page.PostBack("Upload$lbFlickrStartImport");
            // With a maximum of 2 taken from each of the two albums, four images arrive, in
            // MediaID order.
            Assert.Equal(new[] { "Boats at dawn", "Lighthouse", "Market square", "Clock tower" }, Images(gallery));

            page.Fields["Upload$tbxFlickrImportMaxNumberOfImages"] = "3";
            // Raising the maximum to 3 adds only one image, because photos the gallery already has
            // are skipped.
            page.PostBack("Upload$lbFlickrStartImport");
            Assert.Equal("Imported items: 1.", page.Text("Upload_lblFlickrImportMessage"));
            Assert.Equal("Bridge", Images(gallery).Last());
        }

        [Fact]
        public void FacebookConnectsThroughTheSignInAndImportsTheChosenAccountsAlbums()
        {
            var page = OpenImport(out int gallery);
            // The link's href is HTML-encoded in the page. It is decoded and fetched with a
            // separate Browser, and "connected" in the response shows the sign-in went through.
            string signIn = HttpUtility.HtmlDecode(Regex.Match(page.Html, "id=\"Upload_hlConnectToFacebook\" href=\"([^\"]+)\"").Groups[1].Value);
            Assert.Contains("connected", new Browser().Get(signIn).Html);
            // A second account of this module (1) and user (1), to choose between; then Facebook is chosen again.
            DataAcess.SaveFacebookAccount("1_1", new FacebookAccessTokenInfo { Id = "2002", Token = "facebook-token-dan", SocialMediaStreamDataSource = "Facebook" });

            // Switching to Flickr and back to Facebook reloads the Facebook section, so the
            // account list now includes the account just saved.
            Choose(page, "2");
            Choose(page, "1");
            Assert.Equal(new[] { "Summer", "Family" }, Items(page, "cblFacebookSelectAlbums"));
            // The account selected at first is kept so it can be selected again before the import.
            string carla = page.Fields["Upload$ddlFacebookAccounts"];
            // Picks the one option whose decoded value contains the second account's id. Single
            // fails if no option or several options match.
            page.Fields["Upload$ddlFacebookAccounts"] = Regex.Matches(page.Html, "<option[^>]*value=\"([^\"]*)\"").Cast<Match>().Select(m => HttpUtility.HtmlDecode(m.Groups[1].Value)).Single(v => v.Contains("2002"));
            page.PostBack("Upload$ddlFacebookAccounts");
            Assert.Equal(new[] { "Trips" }, Items(page, "cblFacebookSelectAlbums"));
            page.Fields["Upload$ddlFacebookAccounts"] = carla;
            page.PostBack("Upload$ddlFacebookAccounts");

            page.Fields["Upload$cbFacebookImportAllAlbums"] = "on";
            page.PostBack("Upload$cbFacebookImportAllAlbums");
            // With "all albums" ticked, the album selection row is not rendered.
            Assert.Null(page.Text("Upload_trFacbookImportalbumSelection"));
            page.Fields.Remove("Upload$cbFacebookImportAllAlbums");
            page.PostBack("Upload$cbFacebookImportAllAlbums");
            // Only the second album of the first account is ticked, and its three photos are
            // expected, in the order they are imported.
            page.Fields["Upload$cblFacebookSelectAlbums$1"] = "3002";
            page.PostBack("Upload$lbFacebookStartImport");
            Assert.Equal("Imported items: 3.", page.Text("Upload_lblFacebookImportMessage"));
            Assert.Equal(new[] { "Birthday", "Picnic", "Grandparents" }, Images(gallery));
        }
    }
}
