/*
 * Drives the gallery management screens through a scripted Browser against the shared site
 * fixture. It covers listing, editing, deleting, ordering, dates and permissions, localisation,
 * the last-modified list, community mode, and moving or copying galleries between categories. Most
 * tests create their own category and gallery first, so their assertions only see their own rows.
 * Results are checked three ways: in page text, through DataAcess calls, and with direct SQL
 * through the fixture. The constructor points DataAcess at the fixture's database before any test
 * runs, and Resx supplies the expected messages from the module's resources rather than fixed
 * strings.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace LanraVex.Modules.LanraVexGallery.Tests
{
    [Collection("site")]
    public class GalleryJobTests
    {
        private readonly SiteFixture site;

        public GalleryJobTests(SiteFixture site)
        {
            this.site = site;
            // Every DataAcess call in these tests reads this static connection string, so it must
            // be set before any of them runs.
            DataAcess.ConnectionString = site.ConnectionString;
        }

        private string Resx(string key) => Jobs.Resx(site, key);

        /// <summary>
        /// Turns a grid row's control name into its zero-based row index. The last two digits are
        /// the row's ctl number, and data rows start at ctl02, so "...$ctl03" gives 1.
        /// </summary>
        private static int Index(string row) => int.Parse(row.Substring(row.Length - 2)) - 2;

        /// <summary>
        /// Lists the gallery IDs in the hidden fields of the galleries grid, in rendered order. An
        /// empty array means no gallery rows are shown.
        /// </summary>
        private static string[] GalleryIds(Browser page) =>
            Regex.Matches(page.Html, "\\$hfRowGalleryID\" value=\"(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

        /// <summary>Checks the gallery in the grid and moves or copies it (button btnmove or btnCopy) into the category.</summary>
        private static void MoveOrCopy(Browser page, int gallery, int category, string button)
        {
            // Posting the move link first makes the grid render its checkboxes, category list and
            // move and copy buttons, whose names the following lines look up.
            page.PostBack(Regex.Match(page.Html, "Upload\\$gvGalleries\\$ctl\\d+\\$lbMoveGalleries").Value);
            page.Fields[page.Row("gvGalleries", "hfRowGalleryID", gallery) + "$myCheckBox"] = "on";
            // The category list and the buttons sit in one grid row whose ctl number is not fixed,
            // so their names are read from the HTML.
            page.Fields[Regex.Match(page.Html, "Upload\\$gvGalleries\\$ctl\\d+\\$ddlMoveCategory").Value] = category.ToString();
            page.PostBack(Regex.Match(page.Html, "Upload\\$gvGalleries\\$ctl\\d+\\$" + button).Value);
        }

        [Fact]
        public void OpeningACategoryListsItsOwnGalleriesAndBackReturnsToTheCategories()
        {
            var page = new Browser().Get(site.Url);
            Jobs.OpenNewCategory(site, page);
            // A gallery in a different category, which the grid of the second category must not
            // show.
            int elsewhere = Jobs.AddGallery(site, page, Jobs.NewName("Elsewhere"));
            page.PostBack("Upload$btnBackManagment");
            Jobs.OpenNewCategory(site, page);
            // The description is sent as markup and is expected back unchanged from the database.
            page.Fields["Upload$tbAddGalleryDescription"] = "<p>Mine</p>";
            int mine = Jobs.AddGallery(site, page, Jobs.NewName("Mine"));

            Assert.Equal(new[] { mine.ToString() }, GalleryIds(page));
            Assert.Equal("<p>Mine</p>", site.Scalar("SELECT Description FROM LanraVexGallery_Galleries WHERE Gallery_ID = @p0", mine));
            Assert.Equal(Resx("CreatedSuccessfully"), page.Text("Upload_lblGalleryStatusMessage"));
            Assert.Equal("1", page.Text("Upload_lblGalleriesNumber"));
            // Changing the page size posts back and must still list only this category's gallery.
            page.Fields["Upload$ddlNumOfGalSelect"] = "20";
            page.PostBack("Upload$ddlNumOfGalSelect");
            Assert.Equal(new[] { mine.ToString() }, GalleryIds(page));

            page.PostBack("Upload$btnBackManagment");
            Assert.Equal(Resx("hfCurrentManagment_Galleries_Select"), page.Text("Upload_lblManagmentSectionTitle"));
            // Back shows the categories grid again and no gallery rows.
            Assert.NotNull(page.Text("Upload_gvCategories"));
            Assert.Empty(GalleryIds(page));
        }

        [Fact]
        public void EditingAndDeletingAGallery()
        {
            var page = new Browser().Get(site.Url);
            int category = Jobs.OpenNewCategory(site, page);
            int id = Jobs.AddGallery(site, page, Jobs.NewName("Edit"));
            // The row index drives the grid's Edit, Update and Delete commands, which are posted
            // as event arguments.
            int index = Index(page.Row("gvGalleries", "hfRowGalleryID", id));

            page.PostBack("Upload$gvGalleries", "Edit$" + index);
            // In edit mode the name box is the first unnamed control of the row, whose ctl number
            // is the index plus 2.
            page.Fields["Upload$gvGalleries$ctl" + (index + 2).ToString("00") + "$ctl00"] = "Edited gallery";
            page.PostBack("Upload$gvGalleries", "Update$" + index);
            Assert.Equal(Resx("GalleryUpdateMessage"), page.Text("Upload_lblGalleryStatusMessage"));
            Assert.Equal("Edited gallery", DataAcess.SelectGalleryName(id));

            page.PostBack("Upload$gvGalleries", "Delete$" + index);
            Assert.Equal(Resx("GalleryDeleteMessage"), page.Text("Upload_lblGalleryStatusMessage"));
            Assert.Empty(GalleryIds(page));
            // Portal 0 is passed here and in the other DataAcess calls, as the site's galleries
            // belong to that portal.
            Assert.Equal(0, DataAcess.GetNumberOfGalleries(category, 0));
        }

        [Fact]
        public void ReorderingGalleriesMovesTypesAndRenumbers()
        {
            var page = new Browser().Get(site.Url);
            Jobs.OpenNewCategory(site, page);
            int first = Jobs.AddGallery(site, page, Jobs.NewName("First"));
            int second = Jobs.AddGallery(site, page, Jobs.NewName("Second"));

            // Moving the first gallery down swaps the two in the grid.
            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", first) + "$lbPosLow");
            Assert.Equal(new[] { second.ToString(), first.ToString() }, GalleryIds(page));

            page.Fields[page.Row("gvGalleries", "hfRowGalleryID", first) + "$tbRowGalleryPos"] = "5";
            // A non-integer position makes the save report the integer error, and the grid then
            // lists first before second.
            page.Fields[page.Row("gvGalleries", "hfRowGalleryID", second) + "$tbRowGalleryPos"] = "five";
            page.PostBack(Regex.Match(page.Html, "Upload\\$gvGalleries\\$ctl\\d+\\$btnGallerySavePositions").Value);
            Assert.Equal(Resx("LanraVexGallery_Message_PositionIntegerSaveError"), page.Text("Upload_lblGalleryStatusMessage"));
            Assert.Equal(new[] { first.ToString(), second.ToString() }, GalleryIds(page));

            // Rearranging renumbers positions in steps of ten in grid order, giving 10 and 20.
            page.PostBack(Regex.Match(page.Html, "Upload\\$gvGalleries\\$ctl\\d+\\$btnCatPosRearange").Value);
            Assert.Equal(new[] { 10L, 20L }, new[] { first, second }.Select(id => (long)site.Scalar("SELECT Position FROM LanraVexGallery_Galleries WHERE Gallery_ID = @p0", id)));
        }

        [Fact]
        public void DatesAndPermissionsAreSavedInUtcAndShownInPortalTime()
        {
            var page = new Browser().Get(site.Url);
            Jobs.OpenNewCategory(site, page);
            int id = Jobs.AddGallery(site, page, Jobs.NewName("Dated"));
            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", id) + "$lbGalleryPermissions");
            // A function and not a string, because the role row's control name must be read again
            // from the page after each postback.
            Func<string> roleEdit = () => page.Row("gvGalleryRolePermisionSettings", "hfRoleID", 2) + "$cbGalleryEditRole";

            // An empty publish date is refused with the no-date message before anything is saved.
            page.Fields["Upload$tbPublishDate"] = "";
            page.PostBack("Upload$btnSaveGalleryPermissions");
            Assert.Equal(Resx("NoMainDate"), page.Text("Upload_lblMainDateMessage"));
            page.Fields["Upload$tbPublishDate"] = "2026-12-24";
            page.Fields["Upload$tbPublishTime"] = "18:30";
            // An expiry date before the publish date is refused with its own message.
            page.Fields["Upload$tbExpireDate"] = "2026-12-01";
            page.PostBack("Upload$btnSaveGalleryPermissions");
            Assert.Equal(Resx("ExpireGTMain"), page.Text("Upload_lblMainDateMessage"));
            page.Fields["Upload$tbExpireDate"] = "";
            // Adds user "editor" to the grid; the row with hidden user ID 2 is then given edit
            // rights.
            page.Fields["Upload$tbGalleryUserNameToAdd"] = "editor";
            page.PostBack("Upload$lbGalleryUsernameAddPermissions");
            page.Fields[page.Row("gvGalleryUserPermisionSettings", "hfUserID", 2) + "$cbGalleryUserEditEnabled"] = "on";
            page.Fields[roleEdit()] = "on";
            Jobs.WriteRoles(page, "gvGalleryRolePermisionSettings", "hfGalleryRolesAndPermisions");
            page.PostBack("Upload$btnSaveGalleryPermissions");

            Assert.Equal(Resx("SavedMessage"), page.Text("Upload_lblGalleryDatesPermissionsSaveMessage"));
            GalleryInfo gallery = DataAcess.LoadGalleryInfoByGalleryID(id, "");
            // The entered 18:30 is stored one hour earlier, at 17:30, the UTC value for the
            // portal's time zone.
            Assert.Equal(new DateTime(2026, 12, 24, 17, 30, 0), gallery.PublishDate);
            // The cleared expiry date is stored as DateTime.MinValue, which stands for no expiry.
            Assert.Equal(DateTime.MinValue, gallery.ExpireDate);
            Assert.True(gallery.ViewAll && !gallery.EditAll);
            // View counts 1 and edit counts 2, so a sum of 3 means role 2 was saved with both view
            // and edit.
            Assert.Equal(3L, site.Scalar("SELECT ViewPermission + 2 * EditPermission FROM LanraVexGallery_GalleryRolePermissions WHERE GalleryID = @p0 AND RoleID = 2", id));
            Assert.Equal(1L, site.Scalar("SELECT CanEdit FROM LanraVexGallery_GalleryUserPermissions WHERE GalleryID = @p0 AND UserID = 2", id));

            // After the only added user is deleted, the user grid is no longer rendered.
            page.PostBack(page.Row("gvGalleryUserPermisionSettings", "hfUserID", 2) + "$lbDeleteGalleryUser");
            Assert.Null(page.Text("Upload_gvGalleryUserPermisionSettings"));
            page.PostBack("Upload$btnGalleryPermissionsClose");
            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", id) + "$lbGalleryPermissions");
            // Reopening shows the stored UTC time converted back to portal time, 18:30 again.
            Assert.Equal("18:30", page.Fields["Upload$tbPublishTime"]);
            Assert.True(page.Fields.ContainsKey(roleEdit()));
        }

        [Fact]
        public void AnHourOrMinuteOutOfRangeSavesThePublishAndExpiryDaysAtOneMinutePastMidnight()
        {
            var page = new Browser().Get(site.Url);
            Jobs.OpenNewCategory(site, page);
            int id = Jobs.AddGallery(site, page, Jobs.NewName("Timed"));
            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", id) + "$lbGalleryPermissions");
            page.Fields["Upload$tbPublishDate"] = "2026-12-24";
            // Hour 24 and minute 75 are both out of range.
            page.Fields["Upload$tbPublishTime"] = "24:30";
            page.Fields["Upload$tbExpireDate"] = "2026-12-31";
            page.Fields["Upload$tbExpireTime"] = "18:75";
            page.PostBack("Upload$btnSaveGalleryPermissions");

            Assert.Equal(Resx("SavedMessage"), page.Text("Upload_lblGalleryDatesPermissionsSaveMessage"));
            GalleryInfo gallery = DataAcess.LoadGalleryInfoByGalleryID(id, "");
            // Each day is saved at 00:01 portal time, which in UTC is 23:01 on the day before.
            Assert.Equal(new[] { new DateTime(2026, 12, 23, 23, 1, 0), new DateTime(2026, 12, 30, 23, 1, 0) }, new[] { gallery.PublishDate, gallery.ExpireDate });
        }

        [Fact]
        public void LocalizingAGallerySavesItsTranslatedTitle()
        {
            var page = new Browser().Get(site.Url);
            Jobs.OpenNewCategory(site, page);
            string title = Jobs.NewName("Original");
            int id = Jobs.AddGallery(site, page, title);
            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", id) + "$lbGalleryLocalize");
            Assert.Equal(title, page.Text("Upload_lblContentLocalizationGalleryTitleOriginal"));

            page.Fields["Upload$ddlGalleryLocalizationSelectLanguage"] = "de-DE";
            page.PostBack("Upload$ddlGalleryLocalizationSelectLanguage");
            // Copying the default fills the translation box with the original title.
            page.PostBack("Upload$btnGalleryLocalizationCopyDefault");
            Assert.Equal(title, page.Fields["Upload$tbGalleryLocalizationTitle"]);
            page.Fields["Upload$tbGalleryLocalizationTitle"] = "Galerie";
            page.PostBack("Upload$btnGalleryLocalizationUpdate");

            Assert.Equal(Resx("UpdateMessage"), page.Text("Upload_lblGallerLocalizationMessage"));
            // The translated title is returned only for de-DE; loading with an empty language
            // still gives the original.
            Assert.Equal("Galerie", DataAcess.LoadGalleryInfoByGalleryID(id, "de-DE").Title);
            Assert.Equal(title, DataAcess.LoadGalleryInfoByGalleryID(id, "").Title);
            page.PostBack("Upload$btnBackManagment");
            Assert.Contains(id.ToString(), GalleryIds(page));
        }

        [Fact]
        public void TheLastModifiedListOpensAGalleryInTheMediaManager()
        {
            var page = new Browser().Get(site.Url);
            Jobs.OpenNewCategory(site, page);
            string title = Jobs.NewName("Recent");
            int id = Jobs.AddGallery(site, page, title);

            // A new Browser opens the start page in a fresh session, where the last-modified list
            // is shown.
            page = new Browser().Get(site.Url);
            page.Fields["Upload$ddlNumLastGals"] = "20";
            page.PostBack("Upload$ddlNumLastGals");
            // The list shows at most the chosen 20 entries, or fewer when portal 0 has fewer
            // galleries.
            Assert.Equal(Math.Min(20L, (long)site.Scalar("SELECT COUNT(*) FROM LanraVexGallery_Galleries WHERE PortalID = 0")),
                Regex.Matches(page.Html, "\\$lbOpenGallery").Count);
            // Finds the open link whose text starts with this gallery's title, allowing the
            // control name to end with or without a closing quote.
            page.PostBack(Regex.Match(page.Html, "(Upload\\$dlLastModified\\$ctl\\d+\\$lbOpenGallery)\"?[^>]*>" + title).Groups[1].Value);

            // Opening from the list switches to the media manager with the gallery selected.
            Assert.Equal(Resx("hfCurrentManagment_Media_Manage"), page.Text("Upload_lblManagmentSectionTitle"));
            Assert.Equal(title, page.Text("Upload_lblSelectedGalleryName"));
            page.PostBack("Upload$btnBackManagment");
            Assert.Contains(id.ToString(), GalleryIds(page));
        }

        [Fact]
        public void CommunityModeListsCategoriesAsAMenuAndSharesGalleriesWithGroups()
        {
            var page = new Browser().Get(site.Url);
            Jobs.OpenNewCategory(site, page);
            int first = Jobs.AddGallery(site, page, Jobs.NewName("Shared"));
            int second = Jobs.AddGallery(site, page, Jobs.NewName("Unshared"));

            // The community view shows no categories grid, only the galleries of the opened
            // category.
            page = Jobs.OpenCommunityCategory(site, first);
            Assert.Null(page.Text("Upload_gvCategories"));
            Assert.Equal(new[] { first.ToString(), second.ToString() }, GalleryIds(page));

            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", first) + "$lbGallerySelect");
            page.Fields["Upload$ddlPostToJournalSettings"] = "AllFollowers";
            page.Fields["Upload$lbGallerySocialSecurityGroups"] = "1";
            page.PostBack("Upload$btnSaveGallerySharing");
            // Saving the journal setting AllFollowers writes two security rows for the gallery,
            // both starting with that value.
            Assert.Equal(2L, site.Scalar("SELECT COUNT(*) FROM LanraVexGallery_GallerySecurity WHERE GalleryID = @p0 AND Settings LIKE 'AllFollowers%'", first));
            Assert.Equal(1L, site.Scalar("SELECT GroupID FROM LanraVexGallery_GallerySocialGroups WHERE GalleryID = @p0", first));

            // Button1 returns from the gallery's settings to the gallery list.
            page.PostBack("Upload$Button1");
            Assert.Null(page.Text("Upload_gvCategories"));
            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", second) + "$lbGallerySelect");
            // The second gallery starts with no groups selected and the journal setting "NO", so
            // the first gallery's sharing did not spread to it.
            Assert.DoesNotContain("selected", Regex.Match(page.Html, "<select[^>]*lbGallerySocialSecurityGroups.*?</select>", RegexOptions.Singleline).Value);

            Assert.Equal("NO", page.Fields["Upload$ddlPostToJournalSettings"]);
            page.Fields["Upload$ddlPostToJournalSettings"] = "3rdParty";
            page.PostBack("Upload$btnSaveGallerySharing");
            page.PostBack("Upload$Button1");
            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", first) + "$lbGallerySelect");
            // Reopening each gallery shows its own journal setting, so saving one did not
            // overwrite the other.
            Assert.Equal("AllFollowers", page.Fields["Upload$ddlPostToJournalSettings"]);
            page.PostBack("Upload$Button1");
            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", second) + "$lbGallerySelect");
            Assert.Equal("3rdParty", page.Fields["Upload$ddlPostToJournalSettings"]);
        }

        [Fact]
        public void CommunityModeAddsAGalleryWithGroupsAndCloseShowsItsList()
        {
            var page = new Browser().Get(site.Url);
            Jobs.OpenNewCategory(site, page);
            // A gallery is needed only to open this category in the community view.
            page = Jobs.OpenCommunityCategory(site, Jobs.AddGallery(site, page, Jobs.NewName("Neighbour")));

            // The group is chosen before adding, so the new gallery is saved with it.
            page.Fields["Upload$lbSocialSecurityGroups"] = "1";
            int id = Jobs.AddGallery(site, page, Jobs.NewName("Grouped"));
            Assert.Equal(1L, site.Scalar("SELECT GroupID FROM LanraVexGallery_GallerySocialGroups WHERE GalleryID = @p0", id));

            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", id) + "$lbGallerySelect");
            // Closing the gallery's settings returns to the list, which includes the new gallery.
            page.PostBack("Upload$bntClose");
            Assert.Contains(id.ToString(), GalleryIds(page));
        }

        [Fact]
        public void DeletingAGalleryOfACategoryOpenedFromTheCommunityMenuRemovesItsMediaFolder()
        {
            var page = new Browser().Get(site.Url);
            int category = Jobs.OpenNewCategory(site, page);
            int id = Jobs.AddGallery(site, page, Jobs.NewName("Community"));
            // The folder that an Amazon audio upload with its own thumbnail fills.
            string folder = Path.Combine(site.SiteDir, "Portals", "0", "LanraVexGalleryMedia", category.ToString(), id.ToString());
            // The folder and file are made by hand so that the delete has media on disk to remove.
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "song.mp3"), new byte[] { 1 });

            page = Jobs.OpenCommunityCategory(site, id);
            // The gallery's grid row index in the community view gives the Delete command
            // argument.
            page.PostBack("Upload$gvGalleries", "Delete$" + Index(page.Row("gvGalleries", "hfRowGalleryID", id)));
            Assert.Empty(GalleryIds(page));
            Assert.False(Directory.Exists(folder));
        }

        [Fact]
        public void MovingAGalleryKeepsItsViewerThumbnailsAndBuildsTheSmallOnesOfItsSquareAndListViews()
        {
            var page = new Browser().Get(site.Url);
            int other = Jobs.OpenNewCategory(site, page);
            page.PostBack("Upload$btnBackManagment");
            Jobs.OpenNewCategory(site, page);
            int gallery = Jobs.AddGallery(site, page, Jobs.NewName("Thumbed"));
            // Two view settings are added: a square-cropped front view and an uncropped list view,
            // each with small 10 by 10 thumbnails.
            site.Scalar("INSERT INTO LanraVexGallery_ViewerThumbSettings (ThumbType, ThumbWidth, ThumbHeight, SSTNWidth, SSTNHeight, CropMediaSquare, GalleryId) VALUES ('front', 30, 20, 10, 10, 1, @p0), ('list', 30, 20, 10, 10, 0, @p0)", gallery);
            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", gallery) + "$lbGallerySelect");
            page.Fields["Upload$tbImageTitle"] = "Upright";
            // A unique file name keeps this image apart from files that other tests leave in the
            // shared site folders.
            page.Files["Upload$fuImageUpload"] = new System.Collections.Generic.KeyValuePair<string, byte[]>(Guid.NewGuid().ToString("N") + ".jpg", ImageHelperTests.Jpeg(40, 60));
            page.PostBack("Upload$btnSingleImageUpload");
            page.PostBack("Upload$btnBackManagment");

            MoveOrCopy(page, gallery, other, "btnmove");
            // The viewer thumbnails move with the gallery; the small ones are made anew from the image.
            Assert.True(File.Exists(site.SiteDir + site.Scalar("SELECT ThumbPath FROM LanraVexGallery_ViewerThumbs WHERE GalleryID = @p0", gallery)));
            string image = Path.GetFileName((string)site.Scalar("SELECT FileName FROM LanraVexGallery_Media WHERE GalleryID = @p0", gallery));
            // Each view setting must have a small thumbnail, with the SSTN_ prefix, built from the
            // moved image in its own folder.
            foreach (System.Data.DataRow row in site.Rows("SELECT ViewerThumbID FROM LanraVexGallery_ViewerThumbSettings WHERE GalleryId = @p0", gallery).Rows)
                Assert.True(File.Exists(Path.Combine(site.SiteDir, "Portals", "0", "ViewerThumbs", row[0].ToString(), "SSTN_" + image)), "no small thumbnail of view " + row[0]);
        }

        [Fact]
        public void MovingTheLastGalleryOutOfACategoryShowsTheEmptyCategory()
        {
            var page = new Browser().Get(site.Url);
            int other = Jobs.OpenNewCategory(site, page);
            page.PostBack("Upload$btnBackManagment");
            Jobs.OpenNewCategory(site, page);
            int gallery = Jobs.AddGallery(site, page, Jobs.NewName("Last"));

            MoveOrCopy(page, gallery, other, "btnmove");
            // The move message ends with the number of galleries moved, here 1.
            Assert.Equal(Resx("lblMoveGalleryMessage") + "1", page.Text("Upload_lblGalleryStatusMessage"));
            // The source category has no galleries left, and its empty grid is shown.
            Assert.Empty(GalleryIds(page));
            Assert.Equal(other, DataAcess.SelectCategoryId(0, gallery));
        }

        [Fact]
        public void ACopiedGalleryCanBeMoved()
        {
            var page = new Browser().Get(site.Url);
            int other = Jobs.OpenNewCategory(site, page);
            page.PostBack("Upload$btnBackManagment");
            int home = Jobs.OpenNewCategory(site, page);
            int gallery = Jobs.AddGallery(site, page, Jobs.NewName("Original"));
            MoveOrCopy(page, gallery, home, "btnCopy");
            // The copy lands in the same category and gets the highest gallery ID there, which
            // this query relies on.
            int copy = Convert.ToInt32(site.Scalar("SELECT MAX(Gallery_ID) FROM LanraVexGallery_Galleries WHERE Category_ID = @p0", home));

            MoveOrCopy(page, copy, other, "btnmove");
            Assert.Equal(other, DataAcess.SelectCategoryId(0, copy));
            // Only the original is left in the home category after the copy has moved out.
            Assert.Equal(new[] { gallery.ToString() }, GalleryIds(page));
        }

        [Fact]
        public void AddingAndCopyingGalleriesTakeTheCategorysViewerThumbnails()
        {
            var page = new Browser().Get(site.Url);
            int gallery = Jobs.OpenNewGallery(site, page);
            int category = DataAcess.SelectCategoryId(0, gallery);
            // A viewer thumbnail setting is attached to the gallery before an image is uploaded to
            // it.
            site.Scalar("INSERT INTO LanraVexGallery_ViewerThumbSettings (ThumbWidth, ThumbHeight, GalleryId) VALUES (40, 30, @p0)", gallery);
            long image = Jobs.UploadImage(site, page, "Thumbed image");
            page.PostBack("Upload$btnBackManagment");

            int added = Jobs.AddGallery(site, page, Jobs.NewName("Added"));
            // The newly added gallery gets a viewer thumbnail that points at the image uploaded to
            // the category's existing gallery.
            Assert.Equal(image, site.Scalar("SELECT GalMediaID FROM LanraVexGallery_ViewerThumbs WHERE GalleryID = @p0", added));

            MoveOrCopy(page, gallery, category, "btnCopy");
            int copy = Convert.ToInt32(site.Scalar("SELECT MAX(Gallery_ID) FROM LanraVexGallery_Galleries WHERE Category_ID = @p0", category));
            // The copy carries the one uploaded image as its own media row.
            Assert.Equal(1L, site.Scalar("SELECT COUNT(*) FROM LanraVexGallery_Media WHERE GalleryID = @p0", copy));
        }

        [Fact]
        public void MovingAndCopyingGalleriesTakesTheirMediaFilesAlong()
        {
            var page = new Browser().Get(site.Url);
            int other = Jobs.OpenNewCategory(site, page);
            page.PostBack("Upload$btnBackManagment");
            int home = Jobs.OpenNewCategory(site, page);
            int gallery = Jobs.AddGallery(site, page, Jobs.NewName("Travelling"));
            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", gallery) + "$lbGallerySelect");
            int image = Jobs.UploadImage(site, page, "Travelling image");
            // Media file names are site-relative URLs, so the leading slash is trimmed to join
            // them with the site folder.
            Func<object, bool> served = address => File.Exists(Path.Combine(site.SiteDir, ((string)address).TrimStart('/')));

            page.Fields["Upload$ddlCategoryMove"] = other.ToString();
            // The copy button in the media manager copies the selected gallery into the chosen
            // category, and its media file lands under that category's folder.
            page.PostBack("Upload$btncopy0");
            object copy = site.Scalar("SELECT FileName FROM LanraVexGallery_Media m JOIN LanraVexGallery_Galleries g ON g.Gallery_ID = m.GalleryID WHERE g.Category_ID = @p0", other);
            Assert.StartsWith("/Portals/0/LanraVexGallery/" + other + "/", (string)copy);
            Assert.True(served(copy));

            page.Fields["Upload$ddlCategoryMove"] = other.ToString();
            // Moving rewrites the media's stored URL to the target category and gallery folder,
            // and the file is there.
            page.PostBack("Upload$btnmove0");
            string moved = (string)site.Scalar("SELECT FileName FROM LanraVexGallery_Media WHERE MediaID = @p0", image);
            Assert.Equal(other, DataAcess.SelectCategoryId(0, gallery));
            Assert.StartsWith("/Portals/0/LanraVexGallery/" + other + "/" + gallery + "/", moved);
            Assert.True(served(moved));

            // The move back starts from the other category's gallery grid, using the grid's move
            // controls instead of the media manager's.
            page.PostBack(page.Row("gvCategories", "hfCategoryId", other) + "$lbCategorySelect");
            MoveOrCopy(page, gallery, home, "btnmove");
            Assert.Equal(home, DataAcess.SelectCategoryId(0, gallery));
            Assert.True(served(site.Scalar("SELECT FileName FROM LanraVexGallery_Media WHERE MediaID = @p0", image)));
        }
    }
}
