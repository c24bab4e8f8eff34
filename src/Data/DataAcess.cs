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

        private static object ExecuteScalar(string sql, params SqliteParameter[] parameters)
        {
            using (SqliteConnection connection = new SqliteConnection(ConnectionString))
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        private static DataSet FillDataSet(string sql, params SqliteParameter[] parameters)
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
        /// languageCode is not used yet (no content localization table).
        /// </summary>
        public static CategoryInfo LoadCategoryInfo(int categoryId, string languageCode)
        {
            DataSet ds = FillDataSet(
                "SELECT Title, ViewAll, EditAll FROM LanraVexGallery_Categories WHERE Category_ID = @CategoryID",
                new SqliteParameter("@CategoryID", categoryId));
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
            throw new NotImplementedException();
        }

        /// <summary>
        /// direction: 1 = up, 0 = down.
        /// </summary>
        public static void ExchangeCategoryPositions(int categoryId, int direction)
        {
            throw new NotImplementedException();
        }

        public static void UpdateCategoryPermissions(int categoryId, bool viewAll, bool editAll)
        {
            throw new NotImplementedException();
        }

        public static int SelectCategoryId(int portalId, int galleryId)
        {
            throw new NotImplementedException();
        }

        public static int GetJOurnalCategoryID(int portalId)
        {
            throw new NotImplementedException();
        }

        public static int GetNumberOfGalleries(int categoryId, int userId)
        {
            throw new NotImplementedException();
        }

        public static bool CheckForCategoryContentLocalization(int categoryId, string languageCode, int portalId)
        {
            throw new NotImplementedException();
        }

        public static DataSet GetCategoryContentLocalization(int categoryId, string languageCode, int portalId)
        {
            throw new NotImplementedException();
        }

        public static void InsertCategoryContentLocalization(int categoryId, int portalId, string languageCode, string languageName, string title, string description)
        {
            throw new NotImplementedException();
        }

        public static void UpdateCategoryContentLocalization(int categoryId, int portalId, string languageCode, string languageName, string title, string description)
        {
            throw new NotImplementedException();
        }

        public static DataSet GetCategoryLocalizedLanguages(int categoryId, int portalId)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Galleries

        public static int InsertGallery(int portalId, int categoryId, string title, string description, int userId)
        {
            throw new NotImplementedException();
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
