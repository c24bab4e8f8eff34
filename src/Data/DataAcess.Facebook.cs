using System;
using System.Collections.Generic;
using System.Data;
using LanraVex.Modules.LanraVexGallery.Facebook;
using Mono.Data.Sqlite;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The photo imports' members: the connected Facebook accounts, saved by FacebookImport.aspx under the
    /// value it receives in "mid" (the module's id followed by the user's id), and the imports' name check.
    /// </summary>
    public static partial class DataAcess
    {
        /// <summary>
        /// Saves the account under accountKey; an account saved there before is replaced.
        /// </summary>
        public static void SaveFacebookAccount(string accountKey, FacebookAccessTokenInfo account)
        {
            ExecuteScalar(
                "INSERT OR REPLACE INTO LanraVexGallery_FacebookAccounts (AccountKey, FacebookUserID, Token, DataSource) " +
                "VALUES (@AccountKey, @FacebookUserID, @Token, @DataSource)",
                new SqliteParameter("@AccountKey", accountKey),
                new SqliteParameter("@FacebookUserID", account.Id),
                new SqliteParameter("@Token", account.Token),
                new SqliteParameter("@DataSource", account.SocialMediaStreamDataSource));
        }

        /// <summary>
        /// The accounts saved under accountKey, in the order they were saved.
        /// </summary>
        public static List<FacebookAccessTokenInfo> GetFacebookAccounts(string accountKey)
        {
            DataSet ds = FillDataSet(
                "SELECT FacebookUserID, Token, DataSource FROM LanraVexGallery_FacebookAccounts " +
                "WHERE AccountKey = @AccountKey ORDER BY rowid",
                new SqliteParameter("@AccountKey", accountKey));
            List<FacebookAccessTokenInfo> accounts = new List<FacebookAccessTokenInfo>();
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                accounts.Add(new FacebookAccessTokenInfo
                {
                    Id = dr["FacebookUserID"].ToString(),
                    Token = dr["Token"].ToString(),
                    SocialMediaStreamDataSource = dr["DataSource"].ToString()
                });
            }
            return accounts;
        }

        /// <summary>
        /// True when a media of the gallery has the file fileName (an address); the photo imports skip such photos.
        /// </summary>
        public static bool CheckForFileName(int galleryId, string fileName)
        {
            return Convert.ToInt32(ExecuteScalar(
                "SELECT COUNT(*) FROM LanraVexGallery_Media WHERE GalleryID = @GalleryID AND FileName = @FileName",
                new SqliteParameter("@GalleryID", galleryId),
                new SqliteParameter("@FileName", fileName))) > 0;
        }
    }
}
