/*
 * Checks the data layer's category rules directly. Positions rise in steps of ten within each
 * portal. Counts cover either the whole portal or one user. Swapping neighbours stops at the ends
 * of the list. Gallery counts are filtered by creator when a user is given. A title falls back to
 * the default where no translation exists for the culture. Parallel runs are turned off for the
 * assembly because DataAcess.ConnectionString is one static value that test classes set.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanraVex.Modules.LanraVexGallery.Tests
{
    /// <summary>
    /// The categories' data rules, on a new database made from the shipped schema.
    /// </summary>
    public class CategoryDataTests : TempDatabase
    {
        [Fact]
        public void NewCategoriesGoLastInTheirOwnPortalsList()
        {
            // Portal 1's category, inserted between A and B, is numbered separately: B still lands
            // at 20, and Elsewhere starts again at 10 in its own portal.
            DataAcess.InsertCategory(0, "A", "", 1);
            DataAcess.InsertCategory(1, "Elsewhere", "", 1);
            DataAcess.InsertCategory(0, "B", "", 2);

            var rows = DataAcess.SelectCategories(0).Tables[0].Rows.Cast<DataRow>().ToList();

            Assert.Equal(new[] { "A", "B" }, rows.Select(r => (string)r["Title"]));
            Assert.Equal(new long[] { 10, 20 }, rows.Select(r => Convert.ToInt64(r["Position"])));
            Assert.Equal(10L, Convert.ToInt64(DataAcess.SelectCategories(1).Tables[0].Rows[0]["Position"]));
        }

        [Fact]
        public void CountingCategoriesTakesAllOfThePortalOrOnlyTheUsers()
        {
            DataAcess.InsertCategory(0, "A", "", 1);
            DataAcess.InsertCategory(0, "B", "", 2);
            DataAcess.InsertCategory(1, "Elsewhere", "", 1);

            // Portal 0 holds A by user 1 and B by user 2. With true both are counted, giving 2;
            // with false only user 1's A is counted, giving 1. Portal 1's category is never
            // counted.
            Assert.Equal(2, DataAcess.GetNumberOfCategoriesByUser(0, 1, true));
            Assert.Equal(1, DataAcess.GetNumberOfCategoriesByUser(0, 1, false));
        }

        [Fact]
        public void ExchangingPositionsSwapsNeighboursButNotPastTheEnds()
        {
            DataAcess.InsertCategory(0, "A", "", 1);
            DataAcess.InsertCategory(0, "B", "", 1);
            DataAcess.InsertCategory(0, "C", "", 1);
            Func<string> order = () => string.Concat(DataAcess.SelectCategories(0).Tables[0].Rows.Cast<DataRow>().Select(r => r["Title"]));

            // As the asserts show, the second argument picks the direction: 1 moves a category up
            // and 0 moves it down. A at the top moving up and C at the bottom moving down both
            // leave ABC unchanged.
            DataAcess.ExchangeCategoryPositions(1, 1);
            DataAcess.ExchangeCategoryPositions(3, 0);
            Assert.Equal("ABC", order());

            // C (id 3) moving up gives ACB. A (id 1) moving down then swaps it with C, giving CAB.
            DataAcess.ExchangeCategoryPositions(3, 1);
            Assert.Equal("ACB", order());
            DataAcess.ExchangeCategoryPositions(1, 0);
            Assert.Equal("CAB", order());
        }

        [Fact]
        public void GalleriesAreCountedForAllOrForTheirCreator()
        {
            DataAcess.InsertCategory(0, "A", "", 1);
            DataAcess.InsertGallery(0, 1, "G1", "", 1);
            DataAcess.InsertGallery(0, 1, "G2", "", 2);

            // A user of 0 counts every gallery in category 1. User 2 counts only the gallery
            // inserted with 2. Category 2 has none.
            Assert.Equal(2, DataAcess.GetNumberOfGalleries(1, 0));
            Assert.Equal(1, DataAcess.GetNumberOfGalleries(1, 2));
            Assert.Equal(0, DataAcess.GetNumberOfGalleries(2, 0));
        }

        [Fact]
        public void TheTitleIsTheTranslationWhereOneIsSaved()
        {
            DataAcess.InsertCategory(0, "Default", "", 1);
            DataAcess.InsertCategoryContentLocalization(1, 0, "de-DE", "Deutsch", "Übersetzt", "");

            // de-DE has a saved translation. fr-FR and the empty culture both fall back to the
            // default title.
            Assert.Equal("Übersetzt", DataAcess.LoadCategoryInfo(1, "de-DE").Title);
            Assert.Equal("Default", DataAcess.LoadCategoryInfo(1, "fr-FR").Title);
            Assert.Equal("Default", DataAcess.LoadCategoryInfo(1, "").Title);
        }
    }
}
