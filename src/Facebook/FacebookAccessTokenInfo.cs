namespace LanraVex.Modules.LanraVexGallery.Facebook
{
    /// <summary>
    /// A connected Facebook account, kept as JSON in the accounts list.
    /// </summary>
    public class FacebookAccessTokenInfo
    {
        public string Id { get; set; }

        public string Token { get; set; }

        public string SocialMediaStreamDataSource { get; set; }
    }
}
