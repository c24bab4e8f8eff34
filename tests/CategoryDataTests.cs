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
    public class CategoryDataTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "lvg-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly string previous = DataAcess.ConnectionString;

        public CategoryDataTests()
        {
            DataAcess.ConnectionString = "Data Source=" + file;
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "LanraVexGallery.slnx"))) root = Path.GetDirectoryName(root);
            using (var connection = new SqliteConnection(DataAcess.ConnectionString))
            using (var command = new SqliteCommand(File.ReadAllText(Path.Combine(root, "src", "Schema", "LanraVexGallery.sql")), connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            DataAcess.ConnectionString = previous;
            File.Delete(file);
        }

        [Fact]
        public void NewCategoriesGoLastInTheirOwnPortalsList()
        {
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

            Assert.Equal(2, DataAcess.GetNumberOfCategoriesByUser(0, 1, true));
            Assert.Equal(1, DataAcess.GetNumberOfCategoriesByUser(0, 1, false));
        }
    }
}
