using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Roles;
using LanraVex.Modules.LanraVexGallery.Models;
using Mono.Data.Sqlite;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The gallery's data access: every read and write of the gallery's tables (SQLite).
    /// </summary>
    public static partial class DataAcess
    {
        public static string ConnectionString = ConfigurationManager.ConnectionStrings["SiteSqlServer"]?.ConnectionString;

        #region Helpers

        internal static object ExecuteScalar(string sql, params SqliteParameter[] parameters)
        {
            using (SqliteConnection connection = new SqliteConnection(ConnectionString))
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        internal static DataSet FillDataSet(string sql, params SqliteParameter[] parameters)
        {
            using (SqliteConnection connection = new SqliteConnection(ConnectionString))
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
            {
                command.Parameters.AddRange(parameters);
                DataSet ds = new DataSet();
                adapter.Fill(ds);
                return ds;
            }
        }

        /// <summary>
        /// Swaps the Position of the row idColumn = id with that of its neighbour in the list of the
        /// rows that share its scopeColumn, ordered by Position then id: the one before it when
        /// direction is 1 (up), the one after it when 0 (down). The first row does not go up, the
        /// last does not go down.
        /// </summary>
        private static void ExchangePositions(string table, string idColumn, string scopeColumn, int id, int direction)
        {
            string before = direction == 1 ? "<" : ">";
            string order = direction == 1 ? "DESC" : "ASC";
            DataSet ds = FillDataSet(
                "SELECT n." + idColumn + ", n.Position, r.Position FROM " + table + " r JOIN " + table + " n ON n." + scopeColumn + " = r." + scopeColumn + " " +
                "WHERE r." + idColumn + " = @ID AND (n.Position " + before + " r.Position OR (n.Position = r.Position AND n." + idColumn + " " + before + " r." + idColumn + ")) " +
                "ORDER BY n.Position " + order + ", n." + idColumn + " " + order + " LIMIT 1",
                new SqliteParameter("@ID", id));
            if (ds.Tables[0].Rows.Count == 0)
            {
                return;
            }

            DataRow neighbour = ds.Tables[0].Rows[0];
            string update = "UPDATE " + table + " SET Position = @Position WHERE " + idColumn + " = @ID";
            ExecuteScalar(update, new SqliteParameter("@Position", neighbour[2]), new SqliteParameter("@ID", neighbour[0]));
            ExecuteScalar(update, new SqliteParameter("@Position", neighbour[1]), new SqliteParameter("@ID", id));
        }

        /// <summary>
        /// The translations of a category or gallery (kind "Category" or "Gallery") into languageCode,
        /// or all of them when languageCode is null. Columns: id, PortalID, LanguageCode, LanguageName,
        /// Title, Description.
        /// </summary>
        private static DataSet GetLocalization(string kind, int id, string languageCode, int portalId)
        {
            return FillDataSet(
                "SELECT " + kind + "ID, PortalID, LanguageCode, LanguageName, Title, Description FROM LanraVexGallery_" + kind + "Localization " +
                "WHERE " + kind + "ID = @ID AND PortalID = @PortalID AND (@LanguageCode IS NULL OR LanguageCode = @LanguageCode) ORDER BY LanguageName",
                new SqliteParameter("@ID", id),
                new SqliteParameter("@PortalID", portalId),
                new SqliteParameter("@LanguageCode", languageCode));
        }

        /// <summary>
        /// Adds or replaces the translation of a category or gallery into languageCode.
        /// </summary>
        private static void SaveLocalization(string kind, int id, int portalId, string languageCode, string languageName, string title, string description)
        {
            ExecuteScalar(
                "INSERT OR REPLACE INTO LanraVexGallery_" + kind + "Localization (" + kind + "ID, PortalID, LanguageCode, LanguageName, Title, Description) " +
                "VALUES (@ID, @PortalID, @LanguageCode, @LanguageName, @Title, @Description)",
                new SqliteParameter("@ID", id),
                new SqliteParameter("@PortalID", portalId),
                new SqliteParameter("@LanguageCode", languageCode),
                new SqliteParameter("@LanguageName", languageName),
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Description", description));
        }

        #endregion

        #region Categories

        /// <summary>
        /// The portal's categories, ordered by Position then Category_ID (select method of odsCategories).
        /// </summary>
        public static DataSet SelectCategories(int portalId)
        {
            return FillDataSet(
                "SELECT Category_ID, PortalID, Title, Description, Position, CreatedByUserID, CreatedDate, ViewAll, EditAll " +
                "FROM LanraVexGallery_Categories WHERE PortalID = @PortalID ORDER BY Position, Category_ID",
                new SqliteParameter("@PortalID", portalId));
        }

        /// <summary>
        /// Adds a category at the end of the portal's list: its Position is the portal's highest plus 10.
        /// </summary>
        public static void InsertCategory(int portalId, string title, string description, int userId)
        {
            ExecuteScalar(
                "INSERT INTO LanraVexGallery_Categories (PortalID, Title, Description, Position, CreatedByUserID, CreatedDate) " +
                "SELECT @PortalID, @Title, @Description, IFNULL(MAX(Position), 0) + 10, @UserID, @CreatedDate " +
                "FROM LanraVexGallery_Categories WHERE PortalID = @PortalID",
                new SqliteParameter("@PortalID", portalId),
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Description", description),
                new SqliteParameter("@UserID", userId),
                new SqliteParameter("@CreatedDate", DateTime.UtcNow));
        }

        /// <summary>
        /// Saves a category's title and description (update method of odsCategories; the parameter
        /// names are the grid's data key and fields).
        /// </summary>
        public static void UpdateCategory(int category_ID, string title, string description)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Categories SET Title = @Title, Description = @Description WHERE Category_ID = @CategoryID",
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Description", description),
                new SqliteParameter("@CategoryID", category_ID));
        }

        /// <summary>
        /// Deletes a category with its permissions and translations (delete method of odsCategories).
        /// </summary>
        public static void DeleteCategory(int category_ID)
        {
            ExecuteScalar(
                "DELETE FROM LanraVexGallery_CategoryRolePermissions WHERE CategoryID = @CategoryID; " +
                "DELETE FROM LanraVexGallery_CategoryUserPermissions WHERE CategoryID = @CategoryID; " +
                "DELETE FROM LanraVexGallery_CategoryLocalization WHERE CategoryID = @CategoryID; " +
                "DELETE FROM LanraVexGallery_Categories WHERE Category_ID = @CategoryID",
                new SqliteParameter("@CategoryID", category_ID));
        }

        /// <summary>
        /// Number of the portal's categories; all of them when allCategories is true, otherwise
        /// only those created by userId.
        /// </summary>
        public static int GetNumberOfCategoriesByUser(int portalId, int userId, bool allCategories)
        {
            return Convert.ToInt32(ExecuteScalar(
                "SELECT COUNT(*) FROM LanraVexGallery_Categories " +
                "WHERE PortalID = @PortalID AND (@AllCategories = 1 OR CreatedByUserID = @UserID)",
                new SqliteParameter("@PortalID", portalId),
                new SqliteParameter("@UserID", userId),
                new SqliteParameter("@AllCategories", allCategories ? 1 : 0)));
        }

        public static string SelectCatName(int categoryId)
        {
            return Convert.ToString(ExecuteScalar(
                "SELECT Title FROM LanraVexGallery_Categories WHERE Category_ID = @CategoryID",
                new SqliteParameter("@CategoryID", categoryId)));
        }

        public static string SelectCatDescription(int categoryId)
        {
            return Convert.ToString(ExecuteScalar(
                "SELECT Description FROM LanraVexGallery_Categories WHERE Category_ID = @CategoryID",
                new SqliteParameter("@CategoryID", categoryId)));
        }

        /// <summary>
        /// The category's title and its ViewAll/EditAll flags; null when there is no such category.
        /// The title is the one saved for languageCode when there is one.
        /// </summary>
        public static CategoryInfo LoadCategoryInfo(int categoryId, string languageCode)
        {
            DataSet ds = FillDataSet(
                "SELECT IFNULL(NULLIF(l.Title, ''), c.Title) AS Title, c.ViewAll, c.EditAll FROM LanraVexGallery_Categories c " +
                "LEFT JOIN LanraVexGallery_CategoryLocalization l ON l.CategoryID = c.Category_ID AND l.LanguageCode = @LanguageCode " +
                "WHERE c.Category_ID = @CategoryID",
                new SqliteParameter("@CategoryID", categoryId),
                new SqliteParameter("@LanguageCode", languageCode));
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }

            DataRow dr = ds.Tables[0].Rows[0];
            CategoryInfo ci = new CategoryInfo();
            ci.Title = dr["Title"].ToString();
            ci.ViewAll = Convert.ToBoolean(dr["ViewAll"]);
            ci.EditAll = Convert.ToBoolean(dr["EditAll"]);
            return ci;
        }

        public static void UpdateCategoryPosition(int categoryId, int position)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Categories SET Position = @Position WHERE Category_ID = @CategoryID",
                new SqliteParameter("@Position", position),
                new SqliteParameter("@CategoryID", categoryId));
        }

        /// <summary>
        /// direction: 1 = up, 0 = down.
        /// </summary>
        public static void ExchangeCategoryPositions(int categoryId, int direction)
        {
            ExchangePositions("LanraVexGallery_Categories", "Category_ID", "PortalID", categoryId, direction);
        }

        public static void UpdateCategoryPermissions(int categoryId, bool viewAll, bool editAll)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Categories SET ViewAll = @ViewAll, EditAll = @EditAll WHERE Category_ID = @CategoryID",
                new SqliteParameter("@ViewAll", viewAll),
                new SqliteParameter("@EditAll", editAll),
                new SqliteParameter("@CategoryID", categoryId));
        }

        /// <summary>
        /// The category of the portal's gallery.
        /// </summary>
        public static int SelectCategoryId(int portalId, int galleryId)
        {
            return Convert.ToInt32(ExecuteScalar(
                "SELECT Category_ID FROM LanraVexGallery_Galleries WHERE Gallery_ID = @GalleryID AND PortalID = @PortalID",
                new SqliteParameter("@GalleryID", galleryId),
                new SqliteParameter("@PortalID", portalId)));
        }

        /// <summary>
        /// The category that takes the media posted from the portal's journal; the gallery keeps no
        /// such category of its own, so there is none (0).
        /// </summary>
        public static int GetJOurnalCategoryID(int portalId)
        {
            return 0;
        }

        /// <summary>
        /// The portal's categories that the user created (select method of odsMoveCategories).
        /// </summary>
        public static DataSet SelectMoveCategories(int portalId, int userId)
        {
            return FillDataSet(
                "SELECT Category_ID, Title FROM LanraVexGallery_Categories WHERE PortalID = @PortalID AND CreatedByUserID = @UserID ORDER BY Position, Category_ID",
                new SqliteParameter("@PortalID", portalId),
                new SqliteParameter("@UserID", userId));
        }

        /// <summary>
        /// Number of the category's galleries; with userId 0 all of them, otherwise those the user created.
        /// </summary>
        public static int GetNumberOfGalleries(int categoryId, int userId)
        {
            return Convert.ToInt32(ExecuteScalar(
                "SELECT COUNT(*) FROM LanraVexGallery_Galleries WHERE Category_ID = @CategoryID AND (@UserID = 0 OR CreatedByUserID = @UserID)",
                new SqliteParameter("@CategoryID", categoryId),
                new SqliteParameter("@UserID", userId)));
        }

        public static bool CheckForCategoryContentLocalization(int categoryId, string languageCode, int portalId)
        {
            return GetCategoryContentLocalization(categoryId, languageCode, portalId).Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// The category's translation into languageCode. Columns: CategoryID, PortalID, LanguageCode,
        /// LanguageName, Title, Description.
        /// </summary>
        public static DataSet GetCategoryContentLocalization(int categoryId, string languageCode, int portalId)
        {
            return GetLocalization("Category", categoryId, languageCode, portalId);
        }

        public static void InsertCategoryContentLocalization(int categoryId, int portalId, string languageCode, string languageName, string title, string description)
        {
            SaveLocalization("Category", categoryId, portalId, languageCode, languageName, title, description);
        }

        public static void UpdateCategoryContentLocalization(int categoryId, int portalId, string languageCode, string languageName, string title, string description)
        {
            SaveLocalization("Category", categoryId, portalId, languageCode, languageName, title, description);
        }

        /// <summary>
        /// The category's translations, in the columns of GetCategoryContentLocalization.
        /// </summary>
        public static DataSet GetCategoryLocalizedLanguages(int categoryId, int portalId)
        {
            return GetLocalization("Category", categoryId, null, portalId);
        }

        #endregion

        #region Galleries

        /// <summary>
        /// Adds a gallery at the end of its category's list (Position: the category's highest plus 10)
        /// and returns its id.
        /// </summary>
        public static int InsertGallery(int portalId, int categoryId, string title, string description, int userId)
        {
            return Convert.ToInt32(ExecuteScalar(
                "INSERT INTO LanraVexGallery_Galleries (Category_ID, PortalID, Title, Description, Position, CreatedByUserID, CreatedDate, LastModified) " +
                "SELECT @CategoryID, @PortalID, @Title, @Description, IFNULL(MAX(Position), 0) + 10, @UserID, @Now, @Now " +
                "FROM LanraVexGallery_Galleries WHERE Category_ID = @CategoryID; SELECT last_insert_rowid()",
                new SqliteParameter("@CategoryID", categoryId),
                new SqliteParameter("@PortalID", portalId),
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Description", description),
                new SqliteParameter("@UserID", userId),
                new SqliteParameter("@Now", DateTime.UtcNow)));
        }

        /// <summary>
        /// The category's galleries, ordered by Position then Gallery_ID (select method of odsGalleries);
        /// Gallery_ID is the first column. With byUser "1" only those the user created.
        /// </summary>
        public static DataSet SelectGalleries(int categoryId, int userId, string byUser)
        {
            return FillDataSet(
                "SELECT Gallery_ID, Category_ID, Title, Description, Position, CreatedByUserID, LastModified, Active, Approved FROM LanraVexGallery_Galleries " +
                "WHERE Category_ID = @CategoryID AND (@ByUser <> '1' OR CreatedByUserID = @UserID) ORDER BY Position, Gallery_ID",
                new SqliteParameter("@CategoryID", categoryId),
                new SqliteParameter("@UserID", userId),
                new SqliteParameter("@ByUser", byUser ?? ""));
        }

        /// <summary>
        /// Saves a gallery's title and description (update method of odsGalleries).
        /// </summary>
        public static void UpdateGallery(int gallery_ID, string title, string description)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Galleries SET Title = @Title, Description = @Description, LastModified = @Now WHERE Gallery_ID = @GalleryID",
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Description", description),
                new SqliteParameter("@Now", DateTime.UtcNow),
                new SqliteParameter("@GalleryID", gallery_ID));
        }

        /// <summary>
        /// Deletes a gallery with its media rows, translations, permissions and sharing (delete method
        /// of odsGalleries; the media files go before, through DeleteManager).
        /// </summary>
        public static void DeleteGallery(int gallery_ID)
        {
            ExecuteScalar(
                "DELETE FROM LanraVexGallery_Media WHERE GalleryID = @GalleryID; " +
                "DELETE FROM LanraVexGallery_GalleryLocalization WHERE GalleryID = @GalleryID; " +
                "DELETE FROM LanraVexGallery_GalleryRolePermissions WHERE GalleryID = @GalleryID; " +
                "DELETE FROM LanraVexGallery_GalleryUserPermissions WHERE GalleryID = @GalleryID; " +
                "DELETE FROM LanraVexGallery_GallerySecurity WHERE GalleryID = @GalleryID; " +
                "DELETE FROM LanraVexGallery_GallerySocialGroups WHERE GalleryID = @GalleryID; " +
                "DELETE FROM LanraVexGallery_Galleries WHERE Gallery_ID = @GalleryID",
                new SqliteParameter("@GalleryID", gallery_ID));
        }

        /// <summary>
        /// The portal's galleries, the last modified first (select method of odsTopGalleris).
        /// </summary>
        public static DataSet SelectLastModifiedGalleries(int portalId, int count)
        {
            return FillDataSet(
                "SELECT Gallery_ID, Category_ID, Title, LastModified FROM LanraVexGallery_Galleries WHERE PortalID = @PortalID " +
                "ORDER BY LastModified DESC, Gallery_ID DESC LIMIT @Count",
                new SqliteParameter("@PortalID", portalId),
                new SqliteParameter("@Count", count));
        }

        /// <summary>
        /// The gallery; its title is the one saved for languageCode when there is one. Dates are UTC,
        /// DateTime.MinValue when not set. Null when there is no such gallery.
        /// </summary>
        public static GalleryInfo LoadGalleryInfoByGalleryID(int galleryId, string languageCode)
        {
            DataSet ds = FillDataSet(
                "SELECT IFNULL(NULLIF(l.Title, ''), g.Title) AS Title, IFNULL(NULLIF(l.Description, ''), g.Description) AS Description, " +
                "g.PublishDate, g.ExpireDate, g.Active, g.Approved, g.ViewAll, g.EditAll FROM LanraVexGallery_Galleries g " +
                "LEFT JOIN LanraVexGallery_GalleryLocalization l ON l.GalleryID = g.Gallery_ID AND l.LanguageCode = @LanguageCode " +
                "WHERE g.Gallery_ID = @GalleryID",
                new SqliteParameter("@GalleryID", galleryId),
                new SqliteParameter("@LanguageCode", languageCode));
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }

            DataRow dr = ds.Tables[0].Rows[0];
            GalleryInfo gi = new GalleryInfo();
            gi.Title = dr["Title"].ToString();
            gi.Description = dr["Description"].ToString();
            gi.PublishDate = dr["PublishDate"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dr["PublishDate"]);
            gi.ExpireDate = dr["ExpireDate"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dr["ExpireDate"]);
            gi.Active = Convert.ToBoolean(dr["Active"]);
            gi.Approved = Convert.ToBoolean(dr["Approved"]);
            gi.ViewAll = Convert.ToBoolean(dr["ViewAll"]);
            gi.EditAll = Convert.ToBoolean(dr["EditAll"]);
            return gi;
        }

        public static string GetGalleryName(int galleryId)
        {
            return SelectGalleryName(galleryId);
        }

        public static string SelectGalleryName(int galleryId)
        {
            return Convert.ToString(ExecuteScalar(
                "SELECT Title FROM LanraVexGallery_Galleries WHERE Gallery_ID = @GalleryID",
                new SqliteParameter("@GalleryID", galleryId)));
        }

        public static string SelectGalleryDescription(int galleryId)
        {
            return Convert.ToString(ExecuteScalar(
                "SELECT Description FROM LanraVexGallery_Galleries WHERE Gallery_ID = @GalleryID",
                new SqliteParameter("@GalleryID", galleryId)));
        }

        public static void UpdateGalleryPosition(int galleryId, int position)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Galleries SET Position = @Position WHERE Gallery_ID = @GalleryID",
                new SqliteParameter("@Position", position),
                new SqliteParameter("@GalleryID", galleryId));
        }

        /// <summary>
        /// direction: 1 = up, 0 = down.
        /// </summary>
        public static void ExchangeGalleryPositions(int galleryId, int direction)
        {
            ExchangePositions("LanraVexGallery_Galleries", "Gallery_ID", "Category_ID", galleryId, direction);
        }

        public static void UpdateGalleryLastModified(int galleryId, DateTime lastModified)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Galleries SET LastModified = @LastModified WHERE Gallery_ID = @GalleryID",
                new SqliteParameter("@LastModified", lastModified),
                new SqliteParameter("@GalleryID", galleryId));
        }

        /// <summary>
        /// Saves the gallery's publish and expire dates (UTC; DateTime.MinValue: none) and flags.
        /// </summary>
        public static void UpdateGalleryPublishExpireDateActive(int galleryId, DateTime publishDate, DateTime expireDate, bool active, bool approved)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Galleries SET PublishDate = @PublishDate, ExpireDate = @ExpireDate, Active = @Active, Approved = @Approved " +
                "WHERE Gallery_ID = @GalleryID",
                new SqliteParameter("@PublishDate", publishDate == DateTime.MinValue ? (object)DBNull.Value : publishDate),
                new SqliteParameter("@ExpireDate", expireDate == DateTime.MinValue ? (object)DBNull.Value : expireDate),
                new SqliteParameter("@Active", active),
                new SqliteParameter("@Approved", approved),
                new SqliteParameter("@GalleryID", galleryId));
        }

        public static void UpdateGalleryPermissions(int galleryId, bool viewAll, bool editAll)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Galleries SET ViewAll = @ViewAll, EditAll = @EditAll WHERE Gallery_ID = @GalleryID",
                new SqliteParameter("@ViewAll", viewAll),
                new SqliteParameter("@EditAll", editAll),
                new SqliteParameter("@GalleryID", galleryId));
        }

        public static void MoveGalley(int galleryId, int newCategoryId)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Galleries SET Category_ID = @CategoryID WHERE Gallery_ID = @GalleryID; " +
                "UPDATE LanraVexGallery_Media SET CategoryID = @CategoryID WHERE GalleryID = @GalleryID",
                new SqliteParameter("@CategoryID", newCategoryId),
                new SqliteParameter("@GalleryID", galleryId));
        }

        /// <summary>
        /// Points the stored addresses of the gallery's media from the gallery's folder in the old
        /// category (.../LanraVexGallery/old/gallery/) to the one in the new category.
        /// </summary>
        public static void UpdateMovedGalleyMediaPaths(int galleryId, int newCategoryId, int oldCategoryId)
        {
            string update = "";
            foreach (string column in MediaPathColumns)
            {
                update += (update.Length == 0 ? "" : ", ") + column + " = REPLACE(" + column + ", @Old, @New)";
            }
            ExecuteScalar(
                "UPDATE LanraVexGallery_Media SET " + update + " WHERE GalleryID = @GalleryID",
                new SqliteParameter("@Old", "/" + FoldersAndFilenames.RootFolderName + oldCategoryId + "/" + galleryId + "/"),
                new SqliteParameter("@New", "/" + FoldersAndFilenames.RootFolderName + newCategoryId + "/" + galleryId + "/"),
                new SqliteParameter("@GalleryID", galleryId));
        }

        public static void CopyGalleryLocalization(int oldGalleryId, int newGalleryId)
        {
            ExecuteScalar(
                "INSERT INTO LanraVexGallery_GalleryLocalization (GalleryID, PortalID, LanguageCode, LanguageName, Title, Description) " +
                "SELECT @NewGalleryID, PortalID, LanguageCode, LanguageName, Title, Description FROM LanraVexGallery_GalleryLocalization WHERE GalleryID = @OldGalleryID",
                new SqliteParameter("@NewGalleryID", newGalleryId),
                new SqliteParameter("@OldGalleryID", oldGalleryId));
        }

        public static bool CheckForGalleryContentLocalization(int galleryId, string languageCode, int portalId)
        {
            return GetGalleryContentLocalization(galleryId, languageCode, portalId).Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// The gallery's translation into languageCode. Columns: GalleryID, PortalID, LanguageCode,
        /// LanguageName, Title, Description.
        /// </summary>
        public static DataSet GetGalleryContentLocalization(int galleryId, string languageCode, int portalId)
        {
            return GetLocalization("Gallery", galleryId, languageCode, portalId);
        }

        public static void InsertGalleryContentLocalization(int galleryId, int portalId, string languageCode, string languageName, string title, string description)
        {
            SaveLocalization("Gallery", galleryId, portalId, languageCode, languageName, title, description);
        }

        public static void UpdateGalleryContentLocalization(int galleryId, int portalId, string languageCode, string languageName, string title, string description)
        {
            SaveLocalization("Gallery", galleryId, portalId, languageCode, languageName, title, description);
        }

        public static DataSet GetGalelryLocalizedLanguages(int galleryId, int portalId)
        {
            return GetLocalization("Gallery", galleryId, null, portalId);
        }

        /// <summary>
        /// The gallery's sharing settings, one row each (column Settings).
        /// </summary>
        public static DataSet SelectGallerySharing(int galleryId)
        {
            return FillDataSet(
                "SELECT GalleryID, Settings FROM LanraVexGallery_GallerySecurity WHERE GalleryID = @GalleryID",
                new SqliteParameter("@GalleryID", galleryId));
        }

        public static void DeleteGallerySharing(int galleryId)
        {
            ExecuteScalar("DELETE FROM LanraVexGallery_GallerySecurity WHERE GalleryID = @GalleryID", new SqliteParameter("@GalleryID", galleryId));
        }

        public static void InsertGallerySecurity(int galleryId, string securityKey)
        {
            ExecuteScalar(
                "INSERT INTO LanraVexGallery_GallerySecurity (GalleryID, Settings) VALUES (@GalleryID, @Settings)",
                new SqliteParameter("@GalleryID", galleryId),
                new SqliteParameter("@Settings", securityKey));
        }

        public static void DeleteGallerySocialGroupSecurity(int galleryId)
        {
            ExecuteScalar("DELETE FROM LanraVexGallery_GallerySocialGroups WHERE GalleryID = @GalleryID", new SqliteParameter("@GalleryID", galleryId));
        }

        public static void InsertGallerySocialGroupSecurity(int galleryId, int groupId)
        {
            ExecuteScalar(
                "INSERT OR IGNORE INTO LanraVexGallery_GallerySocialGroups (GalleryID, GroupID) VALUES (@GalleryID, @GroupID)",
                new SqliteParameter("@GalleryID", galleryId),
                new SqliteParameter("@GroupID", groupId));
        }

        /// <summary>
        /// The social groups (the portal's roles) the user belongs to, each with whether the gallery is
        /// shared with it. Columns: GroupKey, GroupName, Selected.
        /// </summary>
        public static DataSet GetnewsSocialSecurityGroupsByUserAndGalleryID(int portalId, int userId, int galleryId)
        {
            DataSet ds = new DataSet();
            DataTable table = ds.Tables.Add("Groups");
            table.Columns.Add("GroupKey", typeof(int));
            table.Columns.Add("GroupName", typeof(string));
            table.Columns.Add("Selected", typeof(bool));
            UserInfo user = UserController.GetUserById(portalId, userId);
            foreach (RoleInfo role in RoleController.GetRoles(portalId))
            {
                if (user != null && user.IsInRole(role.RoleName))
                {
                    table.Rows.Add(role.RoleID, role.RoleName, Convert.ToInt32(ExecuteScalar(
                        "SELECT COUNT(*) FROM LanraVexGallery_GallerySocialGroups WHERE GalleryID = @GalleryID AND GroupID = @GroupID",
                        new SqliteParameter("@GalleryID", galleryId),
                        new SqliteParameter("@GroupID", role.RoleID))) > 0);
                }
            }
            return ds;
        }

        /// <summary>
        /// Refreshes what the portal's rotator modules show of the gallery. The rotators keep no data
        /// in the gallery's own tables, so there is nothing to refresh here.
        /// </summary>
        public static void UpdateRotatorGalleryIntegration(int galleryId)
        {
        }

        public static int GetNumberOfImages(int galleryId)
        {
            return Convert.ToInt32(ExecuteScalar(
                "SELECT COUNT(*) FROM LanraVexGallery_Media WHERE GalleryID = @GalleryID",
                new SqliteParameter("@GalleryID", galleryId)));
        }

        /// <summary>
        /// The gallery's media. Columns: MediaID, GalleryMediaType, FileName, MediaThumbPath.
        /// </summary>
        public static DataSet GetImagesFromGallery(int galleryId)
        {
            return FillDataSet(
                "SELECT MediaID, MediaType AS GalleryMediaType, FileName, ThumbUrl AS MediaThumbPath FROM LanraVexGallery_Media " +
                "WHERE GalleryID = @GalleryID ORDER BY Position, MediaID",
                new SqliteParameter("@GalleryID", galleryId));
        }

        #endregion

        #region Media

        /// <summary>
        /// The media columns that hold addresses of the media's files.
        /// </summary>
        private static readonly string[] MediaPathColumns = { "FileName", "ThumbUrl", "DownloadUrl", "HiResVersion", "StartupImage" };

        /// <summary>
        /// Adds an image at the end of its gallery's list and returns its id. fileName, thumbUrl and
        /// downloadUrl are addresses; approved is "True" or "False". value10 to value19 carry what
        /// the callers put there (empty or the thumbnail's other outputs) and are not stored.
        /// </summary>
        public static int InsertImage(int portalId, int moduleId, int userId, int galleryId, int categoryId, string title, string description, string fileName, string thumbUrl, string value10, string value11, string value12, string value13, string fileExtension, string mediaLink, string approved, string value17, string downloadUrl, string value19, long fileSize, string exifMetadata, float latitude, float longitude, string subtitle)
        {
            return InsertMedia(portalId, moduleId, userId, galleryId, categoryId, "Image",
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Description", description),
                new SqliteParameter("@FileName", fileName),
                new SqliteParameter("@ThumbUrl", thumbUrl),
                new SqliteParameter("@FileExtension", fileExtension),
                new SqliteParameter("@MediaLink", mediaLink),
                new SqliteParameter("@Approved", approved),
                new SqliteParameter("@DownloadUrl", downloadUrl),
                new SqliteParameter("@FileSize", fileSize),
                new SqliteParameter("@ExifMetadata", exifMetadata),
                new SqliteParameter("@Latitude", latitude),
                new SqliteParameter("@Longitude", longitude),
                new SqliteParameter("@Subtitle", subtitle));
        }

        /// <summary>
        /// Adds a media row of mediaType at the end of its gallery's list, with the given column
        /// values (each parameter is named "@" + its column), and returns its id.
        /// </summary>
        private static int InsertMedia(int portalId, int moduleId, int userId, int galleryId, int categoryId, string mediaType, params SqliteParameter[] values)
        {
            string columns = "PortalID, ModuleID, UserID, GalleryID, CategoryID, MediaType, Position, CreatedDate";
            string names = "@PortalID, @ModuleID, @UserID, @GalleryID, @CategoryID, @MediaType, " +
                "(SELECT IFNULL(MAX(Position), 0) + 10 FROM LanraVexGallery_Media WHERE GalleryID = @GalleryID), @Now";
            foreach (SqliteParameter value in values)
            {
                columns += ", " + value.ParameterName.Substring(1);
                names += ", " + value.ParameterName;
            }

            SqliteParameter[] parameters = new SqliteParameter[values.Length + 7];
            values.CopyTo(parameters, 7);
            parameters[0] = new SqliteParameter("@PortalID", portalId);
            parameters[1] = new SqliteParameter("@ModuleID", moduleId);
            parameters[2] = new SqliteParameter("@UserID", userId);
            parameters[3] = new SqliteParameter("@GalleryID", galleryId);
            parameters[4] = new SqliteParameter("@CategoryID", categoryId);
            parameters[5] = new SqliteParameter("@MediaType", mediaType);
            parameters[6] = new SqliteParameter("@Now", DateTime.UtcNow);
            return Convert.ToInt32(ExecuteScalar(
                "INSERT INTO LanraVexGallery_Media (" + columns + ") VALUES (" + names + "); SELECT last_insert_rowid()", parameters));
        }

        /// <summary>
        /// The gallery's media, ordered by Position then MediaID (select method of odsGalleryImages);
        /// MediaID is the first column.
        /// </summary>
        public static DataSet SelectGalleryImages(int galleryId)
        {
            return FillDataSet(
                "SELECT MediaID, Title, Description, MediaType, FileName, ThumbUrl, Info, Approved, Position FROM LanraVexGallery_Media " +
                "WHERE GalleryID = @GalleryID ORDER BY Position, MediaID",
                new SqliteParameter("@GalleryID", galleryId));
        }

        /// <summary>
        /// Saves a media item's title (update method of odsGalleryImages).
        /// </summary>
        public static void UpdateGalleryImage(int mediaID, string title)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Media SET Title = @Title WHERE MediaID = @MediaID",
                new SqliteParameter("@Title", title),
                new SqliteParameter("@MediaID", mediaID));
        }

        /// <summary>
        /// The media item with its tags; title, subtitle, description and link are the ones saved for
        /// languageCode where there are. Null when there is no such media.
        /// </summary>
        public static GalleryMedia LoadSingleMediaWithInfo(int mediaId, string languageCode)
        {
            DataSet ds = FillDataSet(
                "SELECT m.MediaID, m.GalleryID, m.MediaType, IFNULL(NULLIF(l.Title, ''), m.Title) AS Title, IFNULL(NULLIF(l.Subtitle, ''), m.Subtitle) AS Subtitle, " +
                "IFNULL(NULLIF(l.Description, ''), m.Description) AS Description, IFNULL(NULLIF(l.MediaLink, ''), m.MediaLink) AS MediaLink, " +
                "m.FileName, m.ThumbUrl, m.HiResVersion, m.ShortEmbedUrl, m.Info, m.StartupImage FROM LanraVexGallery_Media m " +
                "LEFT JOIN LanraVexGallery_MediaLocalization l ON l.MediaID = m.MediaID AND l.LanguageCode = @LanguageCode WHERE m.MediaID = @MediaID; " +
                "SELECT t.Name, t.PortalID FROM LanraVexGallery_Tags t JOIN LanraVexGallery_MediaTags mt ON mt.TagID = t.TagID WHERE mt.MediaID = @MediaID ORDER BY t.Name",
                new SqliteParameter("@MediaID", mediaId),
                new SqliteParameter("@LanguageCode", languageCode));
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }

            DataRow dr = ds.Tables[0].Rows[0];
            GalleryMedia media = new GalleryMedia();
            media.PictureID = Convert.ToInt32(dr["MediaID"]);
            media.GalleryID = Convert.ToInt32(dr["GalleryID"]);
            media.MediaType = dr["MediaType"].ToString();
            media.Title = dr["Title"].ToString();
            media.Subtitle = dr["Subtitle"].ToString();
            media.Description = dr["Description"].ToString();
            media.MediaLink = dr["MediaLink"].ToString();
            media.FileName = dr["FileName"].ToString();
            media.ThumbUrl = dr["ThumbUrl"].ToString();
            media.HiResVersion = dr["HiResVersion"].ToString();
            media.ShortEmbedUrl = dr["ShortEmbedUrl"].ToString();
            media.Info = dr["Info"].ToString();
            media.StartupImage = dr["StartupImage"].ToString();
            media.Tags = new List<Tag>();
            foreach (DataRow tag in ds.Tables[1].Rows)
            {
                media.Tags.Add(new Tag { Name = tag["Name"].ToString(), PortalId = Convert.ToInt32(tag["PortalID"]) });
            }
            return media;
        }

        public static string SelectFileName(int mediaId)
        {
            return Convert.ToString(ExecuteScalar(
                "SELECT FileName FROM LanraVexGallery_Media WHERE MediaID = @MediaID",
                new SqliteParameter("@MediaID", mediaId)));
        }

        /// <summary>
        /// The addresses of the media item's files and of its viewer thumbnails.
        /// </summary>
        internal static List<string> SelectMediaFiles(int mediaId)
        {
            List<string> files = new List<string>();
            DataSet ds = FillDataSet(
                "SELECT " + string.Join(", ", MediaPathColumns) + " FROM LanraVexGallery_Media WHERE MediaID = @MediaID; " +
                "SELECT ThumbPath, PhoneImageURL FROM LanraVexGallery_ViewerThumbs WHERE GalMediaID = @MediaID",
                new SqliteParameter("@MediaID", mediaId));
            foreach (DataTable table in ds.Tables)
            {
                foreach (DataRow row in table.Rows)
                {
                    foreach (object value in row.ItemArray)
                    {
                        if (!string.IsNullOrEmpty(value as string))
                        {
                            files.Add((string)value);
                        }
                    }
                }
            }
            return files;
        }

        /// <summary>
        /// Adds a copy of the media item to the gallery newGalleryId of category newCategoryId, at the
        /// end of its list, with the addresses of its copied files, and returns the copy's id.
        /// </summary>
        public static int CopyMediaRow(int mediaId, int newGalleryId, int newCategoryId, string fileName, string thumbUrl)
        {
            return Convert.ToInt32(ExecuteScalar(
                "INSERT INTO LanraVexGallery_Media (PortalID, ModuleID, UserID, GalleryID, CategoryID, MediaType, Title, Subtitle, Description, FileName, ThumbUrl, " +
                "ThumbFileName, FileExtension, MediaLink, Approved, DownloadUrl, HiResVersion, FileSize, ExifMetadata, Latitude, Longitude, ShortEmbedUrl, Info, StartupImage, Position, CreatedDate) " +
                "SELECT PortalID, ModuleID, UserID, @GalleryID, @CategoryID, MediaType, Title, Subtitle, Description, @FileName, @ThumbUrl, " +
                "ThumbFileName, FileExtension, MediaLink, Approved, DownloadUrl, HiResVersion, FileSize, ExifMetadata, Latitude, Longitude, ShortEmbedUrl, Info, StartupImage, " +
                "(SELECT IFNULL(MAX(Position), 0) + 10 FROM LanraVexGallery_Media WHERE GalleryID = @GalleryID), @Now FROM LanraVexGallery_Media WHERE MediaID = @MediaID; " +
                "SELECT last_insert_rowid()",
                new SqliteParameter("@GalleryID", newGalleryId),
                new SqliteParameter("@CategoryID", newCategoryId),
                new SqliteParameter("@FileName", fileName),
                new SqliteParameter("@ThumbUrl", thumbUrl),
                new SqliteParameter("@Now", DateTime.UtcNow),
                new SqliteParameter("@MediaID", mediaId)));
        }

        public static string SelectShortEmbedUrl(int mediaId)
        {
            return Convert.ToString(ExecuteScalar(
                "SELECT ShortEmbedUrl FROM LanraVexGallery_Media WHERE MediaID = @MediaID",
                new SqliteParameter("@MediaID", mediaId)));
        }

        /// <summary>
        /// Moves the media item to the end of the list of the gallery newGalleryId (and its category).
        /// </summary>
        public static void MoveMedia(int mediaId, int newGalleryId)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Media SET GalleryID = @GalleryID, " +
                "CategoryID = (SELECT Category_ID FROM LanraVexGallery_Galleries WHERE Gallery_ID = @GalleryID), " +
                "Position = (SELECT IFNULL(MAX(Position), 0) + 10 FROM LanraVexGallery_Media WHERE GalleryID = @GalleryID) WHERE MediaID = @MediaID",
                new SqliteParameter("@GalleryID", newGalleryId),
                new SqliteParameter("@MediaID", mediaId));
        }

        public static void UpdateImageCopyData(int mediaId, string fileName, string thumbUrl)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Media SET FileName = @FileName, ThumbUrl = @ThumbUrl WHERE MediaID = @MediaID",
                new SqliteParameter("@FileName", fileName),
                new SqliteParameter("@ThumbUrl", thumbUrl),
                new SqliteParameter("@MediaID", mediaId));
        }

        public static void UpdateImagePosition(int mediaId, int position)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Media SET Position = @Position WHERE MediaID = @MediaID",
                new SqliteParameter("@Position", position),
                new SqliteParameter("@MediaID", mediaId));
        }

        /// <summary>
        /// direction: 1 = up, 0 = down.
        /// </summary>
        public static void ExchangeGalleryPicturePositions(int mediaId, int direction)
        {
            ExchangePositions("LanraVexGallery_Media", "MediaID", "GalleryID", mediaId, direction);
        }

        /// <summary>
        /// approved: "True" publishes the media, "False" unpublishes it.
        /// </summary>
        public static void UpdateApproveImage(int mediaId, string approved)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Media SET Approved = @Approved WHERE MediaID = @MediaID",
                new SqliteParameter("@Approved", approved),
                new SqliteParameter("@MediaID", mediaId));
        }

        /// <summary>
        /// Deletes the media row with its tags, translations and viewer thumbnail rows (delete method
        /// of odsGalleryImages; the files go through DeleteManager).
        /// </summary>
        public static void DeleteImage(int mediaID)
        {
            ExecuteScalar(
                "DELETE FROM LanraVexGallery_MediaTags WHERE MediaID = @MediaID; " +
                "DELETE FROM LanraVexGallery_MediaLocalization WHERE MediaID = @MediaID; " +
                "DELETE FROM LanraVexGallery_ViewerThumbs WHERE GalMediaID = @MediaID; " +
                "DELETE FROM LanraVexGallery_Media WHERE MediaID = @MediaID",
                new SqliteParameter("@MediaID", mediaID));
        }

        /// <summary>
        /// Forgets the media's viewer thumbnails, so that they are made again from its new file.
        /// </summary>
        public static void DeleteGravityThumbCreated(int mediaId)
        {
            ExecuteScalar("DELETE FROM LanraVexGallery_ViewerThumbs WHERE GalMediaID = @MediaID", new SqliteParameter("@MediaID", mediaId));
        }

        public static void UpdateThumb(int mediaId, string thumbUrl, string thumbFileName)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Media SET ThumbUrl = @ThumbUrl, ThumbFileName = @ThumbFileName WHERE MediaID = @MediaID",
                new SqliteParameter("@ThumbUrl", thumbUrl),
                new SqliteParameter("@ThumbFileName", thumbFileName),
                new SqliteParameter("@MediaID", mediaId));
        }

        /// <summary>
        /// Saves an embedded video's texts: url is its embed code (kept in FileName), shortEmbedUrl its
        /// address.
        /// </summary>
        public static void UpdateEmbedVideoEdit(int mediaId, string title, string subtitle, string url, string shortEmbedUrl, string description)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Media SET Title = @Title, Subtitle = @Subtitle, FileName = @FileName, ShortEmbedUrl = @ShortEmbedUrl, Description = @Description WHERE MediaID = @MediaID",
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Subtitle", subtitle),
                new SqliteParameter("@FileName", url),
                new SqliteParameter("@ShortEmbedUrl", shortEmbedUrl),
                new SqliteParameter("@Description", description),
                new SqliteParameter("@MediaID", mediaId));
        }

        public static void UpdateGalleryImageFromPanel(int mediaId, string title, string subtitle, string description, string mediaLink)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Media SET Title = @Title, Subtitle = @Subtitle, Description = @Description, MediaLink = @MediaLink WHERE MediaID = @MediaID",
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Subtitle", subtitle),
                new SqliteParameter("@Description", description),
                new SqliteParameter("@MediaLink", mediaLink),
                new SqliteParameter("@MediaID", mediaId));
        }

        /// <summary>
        /// Points the image at its new file, thumbnail and download version. thumbUrlRaw,
        /// watermarkImageUrlRaw and watermarkImageUrl are the viewer thumbnails' outputs, which the
        /// viewer thumbnail rows keep.
        /// </summary>
        public static void ReplaceImageNew(int mediaId, string fileName, string thumbUrl, string thumbUrlRaw, string watermarkImageUrlRaw, string downloadUrl, string watermarkImageUrl)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Media SET FileName = @FileName, ThumbUrl = @ThumbUrl, DownloadUrl = @DownloadUrl WHERE MediaID = @MediaID",
                new SqliteParameter("@FileName", fileName),
                new SqliteParameter("@ThumbUrl", thumbUrl),
                new SqliteParameter("@DownloadUrl", downloadUrl),
                new SqliteParameter("@MediaID", mediaId));
        }

        /// <summary>
        /// Sets the version of the image that is offered for download (fileSize: its size, not kept).
        /// </summary>
        public static void UpdateHiResVersion(int mediaId, string hiResVersion, long fileSize)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_Media SET HiResVersion = @HiResVersion WHERE MediaID = @MediaID",
                new SqliteParameter("@HiResVersion", hiResVersion),
                new SqliteParameter("@MediaID", mediaId));
        }

        /// <summary>
        /// Refreshes what the portal's rotator modules show of the media. The rotators keep no data
        /// in the gallery's own tables, so there is nothing to refresh here.
        /// </summary>
        public static void UpdateRotatorPictureIntegration(int mediaId)
        {
        }

        public static bool CheckForMediaContentLocalization(int mediaId, string languageCode, int portalId)
        {
            return GetMediaContentLocalization(mediaId, languageCode, portalId).Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// The media's translation into languageCode, or all of them when languageCode is null.
        /// Columns: MediaID, LanguageCode, LanguageName, LocalizedMediaTitle, LocalizedMediaSubtitle,
        /// LocalizedMediaDescription, LocalizedMediaLink, LocalizedMediaAmazonUrl.
        /// </summary>
        public static DataSet GetMediaContentLocalization(int mediaId, string languageCode, int portalId)
        {
            return FillDataSet(
                "SELECT MediaID, LanguageCode, LanguageName, Title AS LocalizedMediaTitle, Subtitle AS LocalizedMediaSubtitle, Description AS LocalizedMediaDescription, " +
                "MediaLink AS LocalizedMediaLink, AmazonUrl AS LocalizedMediaAmazonUrl FROM LanraVexGallery_MediaLocalization " +
                "WHERE MediaID = @MediaID AND PortalID = @PortalID AND (@LanguageCode IS NULL OR LanguageCode = @LanguageCode) ORDER BY LanguageName",
                new SqliteParameter("@MediaID", mediaId),
                new SqliteParameter("@PortalID", portalId),
                new SqliteParameter("@LanguageCode", languageCode));
        }

        public static void InsertUpdateMediaContentLocalization(int mediaId, string languageCode, string languageName, string title, string subtitle, string description, string mediaLink, string amazonUrl, int portalId)
        {
            ExecuteScalar(
                "INSERT OR REPLACE INTO LanraVexGallery_MediaLocalization (MediaID, PortalID, LanguageCode, LanguageName, Title, Subtitle, Description, MediaLink, AmazonUrl) " +
                "VALUES (@MediaID, @PortalID, @LanguageCode, @LanguageName, @Title, @Subtitle, @Description, @MediaLink, @AmazonUrl)",
                new SqliteParameter("@MediaID", mediaId),
                new SqliteParameter("@PortalID", portalId),
                new SqliteParameter("@LanguageCode", languageCode),
                new SqliteParameter("@LanguageName", languageName),
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Subtitle", subtitle),
                new SqliteParameter("@Description", description),
                new SqliteParameter("@MediaLink", mediaLink),
                new SqliteParameter("@AmazonUrl", amazonUrl));
        }

        /// <summary>
        /// The media's translations, in the columns of GetMediaContentLocalization.
        /// </summary>
        public static DataSet GetMediaLocalizedLanguages(int mediaId, int portalId)
        {
            return GetMediaContentLocalization(mediaId, null, portalId);
        }

        #endregion

        #region Other

        /// <summary>
        /// Clears the portal's cached gallery data, which the news and rotator views read.
        /// </summary>
        public static void ClearNewsAndRotatorCacheByPortal(int portalId)
        {
            CacheController.ClearGalleryCacheByPortal(portalId);
        }

        /// <summary>
        /// Writes the exception, with what was being done, to the gallery's error log.
        /// </summary>
        public static void LogException(Exception exception, string message, int userId, PortalSettings portalSettings)
        {
            ExecuteScalar(
                "INSERT INTO LanraVexGallery_ErrorLog (PortalID, UserID, Message, Exception, LogDate) VALUES (@PortalID, @UserID, @Message, @Exception, @Now)",
                new SqliteParameter("@PortalID", portalSettings.PortalId),
                new SqliteParameter("@UserID", userId),
                new SqliteParameter("@Message", message),
                new SqliteParameter("@Exception", exception.ToString()),
                new SqliteParameter("@Now", DateTime.UtcNow));
        }

        #endregion
    }
}
