using System;
using System.Xml.Linq;
using System.IO;
using System.Linq;
using Xunit;

namespace LanraVex.Modules.LanraVexGallery.Tests
{
    [Collection("site")]
    public class CategoryJobTests
    {
        private readonly SiteFixture site;

        public CategoryJobTests(SiteFixture site)
        {
            this.site = site;
            DataAcess.ConnectionString = site.ConnectionString;
        }

        private string Resx(string key)
        {
            var resx = XDocument.Load(Path.Combine(site.Root, "src", "App_LocalResources", "upload.ascx.resx"));
            return resx.Root.Elements("data").Single(d => (string)d.Attribute("name") == key).Element("value").Value;
        }

        [Fact]
        public void OpeningTheControlListsThisPortalsCategoriesOnly()
        {
            string mine = "Mine " + Guid.NewGuid().ToString("N"), others = "Others " + Guid.NewGuid().ToString("N");
            DataAcess.InsertCategory(0, mine, "in portal 0", 1);
            DataAcess.InsertCategory(1, others, "in portal 1", 3);

            var page = new Browser().Get(site.Url);

            Assert.Contains(mine, page.Html);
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

            Assert.Contains(first, page.Html);
            Assert.Equal(Resx("CreatedSuccessfully.Text"), page.Text("Upload_lblCategoriesStatusMessage"));
            int count = int.Parse(page.Text("Upload_lblCategoriesNumber"));
            Assert.Equal(DataAcess.GetNumberOfCategoriesByUser(0, 1, true), count);

            page.Fields["Upload$tbCatName"] = second;
            page.Fields["Upload$tbCatDesc"] = "the second one";
            page.PostBack("Upload$btnAddcat");

            Assert.Contains(first, page.Html);
            Assert.Contains(second, page.Html);
            Assert.Equal((count + 1).ToString(), page.Text("Upload_lblCategoriesNumber"));
        }
    }
}
