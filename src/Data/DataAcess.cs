using System;
using System.Configuration;
using System.Data;
using DotNetNuke.Entities.Portals;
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

        public static int SelectCategoryId(int portalId, int galleryId)
        {
            throw new NotImplementedException();
        }

        public static int GetJOurnalCategoryID(int portalId)
        {
            throw new NotImplementedException();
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
            return FillDataSet(
                "SELECT CategoryID, PortalID, LanguageCode, LanguageName, Title, Description FROM LanraVexGallery_CategoryLocalization " +
                "WHERE CategoryID = @CategoryID AND LanguageCode = @LanguageCode AND PortalID = @PortalID",
                new SqliteParameter("@CategoryID", categoryId),
                new SqliteParameter("@LanguageCode", languageCode),
                new SqliteParameter("@PortalID", portalId));
        }

        public static void InsertCategoryContentLocalization(int categoryId, int portalId, string languageCode, string languageName, string title, string description)
        {
            ExecuteScalar(
                "INSERT INTO LanraVexGallery_CategoryLocalization (CategoryID, PortalID, LanguageCode, LanguageName, Title, Description) " +
                "VALUES (@CategoryID, @PortalID, @LanguageCode, @LanguageName, @Title, @Description)",
                new SqliteParameter("@CategoryID", categoryId),
                new SqliteParameter("@PortalID", portalId),
                new SqliteParameter("@LanguageCode", languageCode),
                new SqliteParameter("@LanguageName", languageName),
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Description", description));
        }

        public static void UpdateCategoryContentLocalization(int categoryId, int portalId, string languageCode, string languageName, string title, string description)
        {
            ExecuteScalar(
                "UPDATE LanraVexGallery_CategoryLocalization SET LanguageName = @LanguageName, Title = @Title, Description = @Description " +
                "WHERE CategoryID = @CategoryID AND PortalID = @PortalID AND LanguageCode = @LanguageCode",
                new SqliteParameter("@CategoryID", categoryId),
                new SqliteParameter("@PortalID", portalId),
                new SqliteParameter("@LanguageCode", languageCode),
                new SqliteParameter("@LanguageName", languageName),
                new SqliteParameter("@Title", title),
                new SqliteParameter("@Description", description));
        }

        /// <summary>
        /// The category's translations, in the columns of GetCategoryContentLocalization.
        /// </summary>
        public static DataSet GetCategoryLocalizedLanguages(int categoryId, int portalId)
        {
            return FillDataSet(
                "SELECT CategoryID, PortalID, LanguageCode, LanguageName, Title, Description FROM LanraVexGallery_CategoryLocalization " +
                "WHERE CategoryID = @CategoryID AND PortalID = @PortalID ORDER BY LanguageName",
                new SqliteParameter("@CategoryID", categoryId),
                new SqliteParameter("@PortalID", portalId));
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

        public static GalleryInfo LoadGalleryInfoByGalleryID(int galleryId, string languageCode)
        {
            throw new NotImplementedException();
        }

        public static string GetGalleryName(int galleryId)
        {
            throw new NotImplementedException();
        }

        public static string SelectGalleryName(int galleryId)
        {
            throw new NotImplementedException();
        }

        public static string SelectGalleryDescription(int galleryId)
        {
            throw new NotImplementedException();
        }

        public static void UpdateGalleryPosition(int galleryId, int position)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// direction: 1 = up, 0 = down.
        /// </summary>
        public static void ExchangeGalleryPositions(int galleryId, int direction)
        {
            throw new NotImplementedException();
        }

        public static void UpdateGalleryLastModified(int galleryId, DateTime lastModified)
        {
            throw new NotImplementedException();
        }

        public static void UpdateGalleryPublishExpireDateActive(int galleryId, DateTime publishDate, DateTime expireDate, bool active, bool approved)
        {
            throw new NotImplementedException();
        }

        public static void UpdateGalleryPermissions(int galleryId, bool viewAll, bool editAll)
        {
            throw new NotImplementedException();
        }

        public static void MoveGalley(int galleryId, int newCategoryId)
        {
            throw new NotImplementedException();
        }

        public static void UpdateMovedGalleyMediaPaths(int galleryId, int newCategoryId, int oldCategoryId)
        {
            throw new NotImplementedException();
        }

        public static void CopyGalleryLocalization(int oldGalleryId, int newGalleryId)
        {
            throw new NotImplementedException();
        }

        public static bool CheckForGalleryContentLocalization(int galleryId, string languageCode, int portalId)
        {
            throw new NotImplementedException();
        }

        public static DataSet GetGalleryContentLocalization(int galleryId, string languageCode, int portalId)
        {
            throw new NotImplementedException();
        }

        public static void InsertGalleryContentLocalization(int galleryId, int portalId, string languageCode, string languageName, string title, string description)
        {
            throw new NotImplementedException();
        }

        public static void UpdateGalleryContentLocalization(int galleryId, int portalId, string languageCode, string languageName, string title, string description)
        {
            throw new NotImplementedException();
        }

        public static DataSet GetGalelryLocalizedLanguages(int galleryId, int portalId)
        {
            throw new NotImplementedException();
        }

        public static DataSet SelectGallerySharing(int galleryId)
        {
            throw new NotImplementedException();
        }

        public static void DeleteGallerySharing(int galleryId)
        {
            throw new NotImplementedException();
        }

        public static void InsertGallerySecurity(int galleryId, string securityKey)
        {
            throw new NotImplementedException();
        }

        public static void DeleteGallerySocialGroupSecurity(int galleryId)
        {
            throw new NotImplementedException();
        }

        public static void InsertGallerySocialGroupSecurity(int galleryId, int groupId)
        {
            throw new NotImplementedException();
        }

        public static DataSet GetnewsSocialSecurityGroupsByUserAndGalleryID(int portalId, int userId, int galleryId)
        {
            throw new NotImplementedException();
        }

        public static void UpdateRotatorGalleryIntegration(int galleryId)
        {
            throw new NotImplementedException();
        }

        public static int GetNumberOfImages(int galleryId)
        {
            throw new NotImplementedException();
        }

        public static DataSet GetImagesFromGallery(int galleryId)
        {
            throw new NotImplementedException();
        }

        public static bool CheckForFileName(int galleryId, string fileName)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Media

        public static int InsertImage(int portalId, int moduleId, int userId, int galleryId, int categoryId, string title, string description, string fileName, string thumbUrl, string value10, string value11, string value12, string value13, string fileExtension, string mediaLink, string approved, string value17, string downloadUrl, string value19, long fileSize, string exifMetadata, float latitude, float longitude, string subtitle)
        {
            throw new NotImplementedException();
        }

        public static int InsertVideoAudioMediaDataIntoGallery(int portalId, int moduleId, int userId, int galleryId, int categoryId, string title, string description, string fileName, string thumbUrl, string value10, string value11, string thumbFileName, string value13, string fileType, string approved, string startupImage, long fileSize, string subtitle)
        {
            throw new NotImplementedException();
        }

        public static int InsertEmbed(int portalId, int moduleId, int userId, int galleryId, int categoryId, string title, string description, string embedCode, string thumbUrl, string value10, string url, string thumbFileName, string value13, string approved, string subtitle)
        {
            throw new NotImplementedException();
        }

        public static GalleryMedia LoadSingleMediaWithInfo(int mediaId, string languageCode)
        {
            throw new NotImplementedException();
        }

        public static string SelectFileName(int mediaId)
        {
            throw new NotImplementedException();
        }

        public static string SelectShortEmbedUrl(int mediaId)
        {
            throw new NotImplementedException();
        }

        public static void MoveMedia(int mediaId, int newGalleryId)
        {
            throw new NotImplementedException();
        }

        public static void UpdateImageCopyData(int mediaId, string fileName, string thumbUrl)
        {
            throw new NotImplementedException();
        }

        public static void UpdateImagePosition(int mediaId, int position)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// direction: 1 = up, 0 = down.
        /// </summary>
        public static void ExchangeGalleryPicturePositions(int mediaId, int direction)
        {
            throw new NotImplementedException();
        }

        public static void UpdateApproveImage(int mediaId, string approved)
        {
            throw new NotImplementedException();
        }

        public static void DeleteImage(int mediaId)
        {
            throw new NotImplementedException();
        }

        public static void DeleteGravityThumbCreated(int mediaId)
        {
            throw new NotImplementedException();
        }

        public static void UpdateThumb(int mediaId, string thumbUrl, string thumbFileName)
        {
            throw new NotImplementedException();
        }

        public static void UpdateVideo(int mediaId, string title, string subtitle, string fileNameWithSize, string size, string description, string startupImage)
        {
            throw new NotImplementedException();
        }

        public static void UpdateAudio(int mediaId, string title, string subtitle, string description)
        {
            throw new NotImplementedException();
        }

        public static void UpdateEmbedVideoEdit(int mediaId, string title, string subtitle, string url, string shortEmbedUrl, string description)
        {
            throw new NotImplementedException();
        }

        public static void UpdateGalleryImageFromPanel(int mediaId, string title, string subtitle, string description, string mediaLink)
        {
            throw new NotImplementedException();
        }

        public static void ReplaceImageNew(int mediaId, string fileName, string thumbUrl, string thumbUrlRaw, string watermarkImageUrlRaw, string downloadUrl, string watermarkImageUrl)
        {
            throw new NotImplementedException();
        }

        public static void UpdateHiResVersion(int mediaId, string hiResVersion, long fileSize)
        {
            throw new NotImplementedException();
        }

        public static void UpdateRotatorPictureIntegration(int mediaId)
        {
            throw new NotImplementedException();
        }

        public static bool CheckForMediaContentLocalization(int mediaId, string languageCode, int portalId)
        {
            throw new NotImplementedException();
        }

        public static DataSet GetMediaContentLocalization(int mediaId, string languageCode, int portalId)
        {
            throw new NotImplementedException();
        }

        public static void InsertUpdateMediaContentLocalization(int mediaId, string languageCode, string languageName, string title, string subtitle, string description, string mediaLink, string amazonUrl, int portalId)
        {
            throw new NotImplementedException();
        }

        public static DataSet GetMediaLocalizedLanguages(int mediaId, int portalId)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Other

        public static void ClearNewsAndRotatorCacheByPortal(int portalId)
        {
            throw new NotImplementedException();
        }

        public static void LogException(Exception exception, string message, int userId, PortalSettings portalSettings)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
