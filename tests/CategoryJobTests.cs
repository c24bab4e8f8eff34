/*
 * Drives the gallery's category control through postbacks on one site shared by every class in the
 * "site" collection, checking labels and grids against resource texts and the database. The
 * database is not reset between tests. So each test makes its own categories with a Guid in the
 * title, finds grid rows by category id and compares counts with what the database holds rather
 * than with fixed numbers. A typical test loads the page, adds a category, locates its row by the
 * hidden id and posts back that row's or the footer's buttons.
 */
using System;
using System.Xml.Linq;
using System.IO;
using System.Linq;
using Xunit;

namespace LanraVex.Modules.LanraVexGallery.Tests
{
    /// <summary>
    /// Joining the collection makes xUnit pass the collection's single SiteFixture to the
    /// constructor, so the site and its data persist from test to test.
    /// </summary>
    [Collection("site")]
    public class CategoryJobTests
    {
        private readonly SiteFixture site;

        public CategoryJobTests(SiteFixture site)
        {
            this.site = site;
            // DataAcess keeps its connection string statically. Pointing it at the site's database
            // makes the direct DataAcess calls below use the same data the page shows.
            DataAcess.ConnectionString = site.ConnectionString;
        }

        /// <summary>
        /// Expected messages come from the control's resources, so the asserts follow the resource
        /// wording.
        /// </summary>
        private string Resx(string key) => Jobs.Resx(site, key);

        [Fact]
        public void OpeningTheControlListsThisPortalsCategoriesOnly()
        {
            string mine = "Mine " + Guid.NewGuid().ToString("N"), others = "Others " + Guid.NewGuid().ToString("N");
            DataAcess.InsertCategory(0, mine, "in portal 0", 1);
            DataAcess.InsertCategory(1, others, "in portal 1", 3);

            var page = new Browser().Get(site.Url);
            // MAX(Category_ID) takes the newest row with that title. The Guid suffixes keep titles
            // apart between tests and runs.
            page.Row("gvCategories", "hfCategoryId", site.Scalar("SELECT MAX(Category_ID) FROM LanraVexGallery_Categories WHERE Title = @p0", mine));

            Assert.Contains(mine, page.Html);
            // A category of portal 1 must not appear, because the page lists only portal 0.
            Assert.DoesNotContain(others, page.Html);
        }

        [Fact]
        public void AddingCategoriesListsCountsAndReportsEach()
        {
            string first = "First " + Guid.NewGuid().ToString("N"), second = "Second " + Guid.NewGuid().ToString("N");
            var page = new Browser().Get(site.Url);

            page.Fields["Upload$tbCatName"] = first;
            page.Fields["Upload$tbCatDesc"] = "the first one";
            page.PostBack("Upload$btnAddcat");

            Assert.Equal(Resx("CreatedSuccessfully.Text"), page.Text("Upload_lblCategoriesStatusMessage"));
            int count = int.Parse(page.Text("Upload_lblCategoriesNumber"));
            // The counter must equal the count over all of portal 0, taken with the all flag. That
            // count includes whatever earlier tests left plus this one.
            Assert.Equal(DataAcess.GetNumberOfCategoriesByUser(0, 1, true), count);

            page.Fields["Upload$tbCatName"] = second;
            page.Fields["Upload$tbCatDesc"] = "the second one";
            page.PostBack("Upload$btnAddcat");
            // New categories go last by position. With 50 rows per page, both show on the first
            // page even when earlier tests left more than ten.
            page.Fields["Upload$ddlNumOfCatSelect"] = "50";
            page.PostBack("Upload$ddlNumOfCatSelect");

            page.Row("gvCategories", "hfCategoryId", site.Scalar("SELECT MAX(Category_ID) FROM LanraVexGallery_Categories WHERE Title = @p0", second));
            Assert.Contains(first, page.Html);
            Assert.Contains(second, page.Html);
            // The counter rises by exactly one for the second category.
            Assert.Equal((count + 1).ToString(), page.Text("Upload_lblCategoriesNumber"));
        }

        private int AddCategory(Browser page, string title) => Jobs.AddCategory(site, page, title);

        /// <summary>
        /// Row names end in a two-digit number two above the grid's row index, the same scheme the
        /// edit test builds: "...$ctl05" gives 3. That index is what the grid's Edit$, Update$ and
        /// Delete$ arguments take. Only the last two characters are read.
        /// </summary>
        private int GridIndex(Browser page, string row) => int.Parse(row.Substring(row.Length - 2)) - 2;

        [Fact]
        public void EditingACategorySavesTitleAndDescription()
        {
            var page = new Browser().Get(site.Url);
            int id = AddCategory(page, "Edit " + Guid.NewGuid().ToString("N"));
            int index = GridIndex(page, page.Row("gvCategories", "hfCategoryId", id));

            // Edit$ puts the row into edit mode. Its two text boxes are then named ctl00 (title)
            // and ctl01 (description) under the row's name.
            page.PostBack("Upload$gvCategories", "Edit$" + index);
            string row = "Upload$gvCategories$ctl" + (index + 2).ToString("00");
            page.Fields[row + "$ctl00"] = "Edited title";
            page.Fields[row + "$ctl01"] = "Edited description";
            page.PostBack("Upload$gvCategories", "Update$" + index);

            Assert.Equal(Resx("CategoryUpdateMessage.Text"), page.Text("Upload_lblCategoriesStatusMessage"));
            Assert.Equal("Edited title", DataAcess.SelectCatName(id));
            Assert.Equal("Edited description", DataAcess.SelectCatDescription(id));
        }

        [Fact]
        public void DeletingIsRefusedWhileTheCategoryHoldsGalleries()
        {
            var page = new Browser().Get(site.Url);
            int id = AddCategory(page, "Delete " + Guid.NewGuid().ToString("N"));
            // A gallery in the category must block the delete.
            DataAcess.InsertGallery(0, id, "Inside", "", 1);

            page.PostBack("Upload$gvCategories", "Delete$" + GridIndex(page, page.Row("gvCategories", "hfCategoryId", id)));
            Assert.Equal(Resx("GalleryDelete.Text"), page.Text("Upload_lblCategoriesStatusMessage"));
            // The row count, not only the message, proves nothing was deleted.
            Assert.Equal(1L, site.Scalar("SELECT COUNT(*) FROM LanraVexGallery_Categories WHERE Category_ID = @p0", id));

            // The gallery is removed straight in the database so that the second delete can go
            // through. Its row index is found afresh from the current page.
            site.Scalar("DELETE FROM LanraVexGallery_Galleries WHERE Category_ID = @p0", id);
            page.PostBack("Upload$gvCategories", "Delete$" + GridIndex(page, page.Row("gvCategories", "hfCategoryId", id)));
            Assert.Equal(Resx("CategoryDeleteMessage.Text"), page.Text("Upload_lblCategoriesStatusMessage"));
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM LanraVexGallery_Categories WHERE Category_ID = @p0", id));
        }

        [Fact]
        public void ReorderingMovesTypesAndRenumbersPositions()
        {
            var page = new Browser().Get(site.Url);
            // The page size is set to 50 first, so both new categories are on the page when their
            // buttons are posted.
            page.Fields["Upload$ddlNumOfCatSelect"] = "50";
            page.PostBack("Upload$ddlNumOfCatSelect");
            int first = AddCategory(page, "Order " + Guid.NewGuid().ToString("N"));
            int second = AddCategory(page, "Order " + Guid.NewGuid().ToString("N"));
            Func<int, long> position = id => (long)site.Scalar("SELECT Position FROM LanraVexGallery_Categories WHERE Category_ID = @p0", id);
            // The category added first has the lower position, since new categories go last.
            long low = position(first), high = position(second);

            page.PostBack(page.Row("gvCategories", "hfCategoryId", first) + "$lbCategoryDown");
            Assert.Equal(Resx("PositionOrderChanged.Text"), page.Text("Upload_lblCategoriesStatusMessage"));
            // Moving the first category down exchanges the two stored positions rather than
            // renumbering them.
            Assert.Equal(new[] { high, low }, new[] { position(first), position(second) });

            // One box is invalid and one valid. The save reports the broken value, leaves the
            // first category at its old position and still stores 100000 for the second.
            page.Fields[page.Row("gvCategories", "hfCategoryId", first) + "$tbPositionIndex"] = "not a number";
            page.Fields[page.Row("gvCategories", "hfCategoryId", second) + "$tbPositionIndex"] = "100000";
            page.PostBack(FooterButton(page, "btnCatSavePosition"));
            Assert.Equal(Resx("CategoryPositionValueBroken.Text"), page.Text("Upload_lblCategoriesStatusMessage"));
            Assert.Equal(new[] { high, 100000L }, new[] { position(first), position(second) });

            // Rearranging renumbers the portal's categories in steps of ten by order. The second
            // category, at 100000, is last, so with 30 categories it gets 300.
            page.PostBack(FooterButton(page, "btnGalPosRearange"));
            Assert.Equal(Resx("PositionOrderReload.Text"), page.Text("Upload_lblCategoriesStatusMessage"));
            long count = (long)site.Scalar("SELECT COUNT(*) FROM LanraVexGallery_Categories WHERE PortalID = 0");
            Assert.Equal(count * 10, position(second));
        }

        [Fact]
        public void PageSizeAndPagingShowEveryCategory()
        {
            var page = new Browser().Get(site.Url);
            // Eleven new categories guarantee a second page at the default size of ten.
            for (int i = 0; i < 11; i++) AddCategory(page, "Paged " + i + " " + Guid.NewGuid().ToString("N"));
            // Collects, in page order, the category ids rendered in the grid's hidden fields.
            Func<string[]> ids = () => System.Text.RegularExpressions.Regex.Matches(page.Html, "\\$hfCategoryId\" value=\"(\\d+)\"")
                .Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToArray();
            string[] first = ids();
            Assert.Equal(10, first.Length);

            page.PostBack("Upload$gvCategories", "Page$2");
            Assert.NotEmpty(ids());
            // Page 2 must share no id with page 1.
            Assert.Empty(ids().Intersect(first));
            page.PostBack("Upload$gvCategories", "Page$1");
            page.Fields["Upload$ddlNumOfCatSelect"] = "50";
            page.PostBack("Upload$ddlNumOfCatSelect");
            long count = (long)site.Scalar("SELECT COUNT(*) FROM LanraVexGallery_Categories WHERE PortalID = 0");
            // At 50 per page, the first page shows every category of the portal, up to 50.
            Assert.Equal(Math.Min(count, 50), ids().Length);
        }

        [Fact]
        public void PermissionsAddSaveAndRemoveUsersAndRoles()
        {
            var page = new Browser().Get(site.Url);
            int id = AddCategory(page, "Rights " + Guid.NewGuid().ToString("N"));
            page.PostBack(page.Row("gvCategories", "hfCategoryId", id) + "$lbCategoryPermissions");
            Assert.Contains("Photographers", page.Text("Upload_gvRolePermisionSettings"));

            // An unknown user name gives the FindUser message. Adding an existing user a second
            // time gives UserExits.
            page.Fields["Upload$tbUserNameToAdd"] = "nobody";
            page.PostBack("Upload$lbUsernameAddPermissions");
            Assert.Equal(Resx("FindUser.Text"), page.Text("Upload_lblAdduserMessage"));
            page.Fields["Upload$tbUserNameToAdd"] = "editor";
            page.PostBack("Upload$lbUsernameAddPermissions");
            page.Fields["Upload$tbUserNameToAdd"] = "editor";
            page.PostBack("Upload$lbUsernameAddPermissions");
            Assert.Equal(Resx("UserExits.Text"), page.Text("Upload_lblAdduserMessage"));
            // A checked box posts "on". Removing the field is how an unchecked box is posted,
            // since browsers omit unchecked check boxes.
            page.Fields[page.Row("gvUserPermisionSettings", "hfUserID", 2) + "$cbUserViewEnabled"] = "on";
            Func<int, string> role = roleId => page.Row("gvRolePermisionSettings", "hfRoleID", roleId);
            page.Fields.Remove(role(-2) + "$cbViewRole");
            page.Fields[role(2) + "$cbEditRole"] = "on";
            Jobs.WriteRoles(page, "gvRolePermisionSettings", "hfCategoryRolesAndPermisions");
            page.PostBack("Upload$btnSaveCategoryPermissions");

            Assert.Equal(Resx("SavedMessage.Text"), page.Text("Upload_lblSaveGalleryPermissionsMessage"));
            // Expected: the category's ViewAll and EditAll are both 0, role 0 has view and edit,
            // role 1 has view only and role 2 has view and edit. Role -2, whose view box was
            // cleared, has no row.
            Assert.Equal("00 0:11 1:10 2:11", site.Scalar("SELECT (SELECT ViewAll || EditAll FROM LanraVexGallery_Categories WHERE Category_ID = @p0) || ' ' || " +
                "group_concat(RoleID || ':' || ViewPermission || EditPermission, ' ') FROM (SELECT * FROM LanraVexGallery_CategoryRolePermissions WHERE CategoryID = @p0 ORDER BY RoleID)", id));
            // CanView + 2 * CanEdit packs the user's two flags into one number. 1 means view only,
            // matching the single box checked above.
            Assert.Equal(1L, site.Scalar("SELECT CanView + 2 * CanEdit FROM LanraVexGallery_CategoryUserPermissions WHERE CategoryID = @p0 AND UserID = 2", id));
            page.PostBack("Upload$btnCategoryPermissionsClose");
            page.PostBack(page.Row("gvCategories", "hfCategoryId", id) + "$lbCategoryPermissions");
            Jobs.WriteRoles(page, "gvRolePermisionSettings", "hfCategoryRolesAndPermisions");
            // After closing and reopening, the hidden fields list roles 0, 1 and 2 for view and 0
            // and 2 for edit, each id between || marks. This matches what was saved.
            Assert.Equal("||0||||1||||2|| ||0||||2||", page.Fields["Upload$hfCategoryRolesAndPermisionsView"] + " " + page.Fields["Upload$hfCategoryRolesAndPermisionsEdit"]);

            // Removing the user's row and saving deletes the user's permission row.
            page.PostBack(page.Row("gvUserPermisionSettings", "hfUserID", 2) + "$lbDeleteUser");
            page.PostBack("Upload$btnSaveCategoryPermissions");
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM LanraVexGallery_CategoryUserPermissions WHERE CategoryID = @p0", id));

            page.PostBack("Upload$btnCategoryPermissionsClose");
            // Closing hides the role grid, whose text is then null, and brings back the category
            // grid.
            Assert.Null(page.Text("Upload_gvRolePermisionSettings"));
            Assert.NotNull(page.Text("Upload_gvCategories"));
        }

        [Fact]
        public void LocalizingSavesCopiesAndLoadsTheTranslatedTitle()
        {
            var page = new Browser().Get(site.Url);
            string title = "Local " + Guid.NewGuid().ToString("N");
            int id = AddCategory(page, title);
            page.PostBack(page.Row("gvCategories", "hfCategoryId", id) + "$lbCategoryLocalize");
            // The localize panel shows the category's original title.
            Assert.Equal(title, page.Text("Upload_lblContentLocalizationCategoryTitleOriginal"));

            // Updating with no language chosen is refused with the SelectLanguageMessage.
            page.PostBack("Upload$btnCategoryLocalizationUpdate");
            Assert.Equal(Resx("SelectLanguageMessage.Text"), page.Text("Upload_lblCategoryLocalizationUpdateMessage"));

            page.Fields["Upload$ddlCategoryLocalizationSelectLanguage"] = "de-DE";
            page.PostBack("Upload$ddlCategoryLocalizationSelectLanguage");
            // Copy default fills the title box with the category's own title.
            page.PostBack("Upload$btnCategoryLocalizationCopyDefault");
            Assert.Equal(title, page.Fields["Upload$tbCategoryLocalizationTitle"]);
            page.Fields["Upload$tbCategoryLocalizationTitle"] = "Übersetzt";
            page.PostBack("Upload$btnCategoryLocalizationUpdate");

            Assert.Equal(Resx("UpdateMessage.Text"), page.Text("Upload_lblCategoryLocalizationUpdateMessage"));
            Assert.Equal("Übersetzt", DataAcess.LoadCategoryInfo(id, "de-DE").Title);
            page.PostBack("Upload$btnCategoryLocalizationClose");
            page.PostBack(page.Row("gvCategories", "hfCategoryId", id) + "$lbCategoryLocalize");
            // After reopening, the list of localized languages begins with Deutsch, the language
            // just saved.
            Assert.StartsWith("Deutsch", page.Text("Upload_lblCategoryLocalizationLocalizedLanguagesList"));
        }

        /// <summary>
        /// The footer row's control number depends on how many rows the page shows, so the button's
        /// full name is read from the HTML. A button that is not found gives an empty string.
        /// </summary>
        private static string FooterButton(Browser page, string id) =>
            System.Text.RegularExpressions.Regex.Match(page.Html, "(Upload\\$gvCategories\\$ctl\\d+\\$" + id + ")").Groups[1].Value;
    }
}
