/*
 * Calls the Flickr, Facebook, Wistia and Vimeo API classes and checks what they read from the
 * services at the address named in the site's web.config. Most tests first make this thread's
 * HttpContext a request of the site through InSite and SiteRequest, and Dispose clears it again.
 * The Facebook sign-in test instead goes through the service's OAuth dialog and then reads the
 * saved account through DataAcess.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using LanraVex.Modules.LanraVexGallery.ApiIntegration;
using LanraVex.Modules.LanraVexGallery.SocialMediaStream;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LanraVex.Modules.LanraVexGallery.Tests
{
    /// <summary>
    /// The outside services' API classes reading the answers of the stand-in services that the example site starts.
    /// The classes run here in a request of that site, whose site file names the services' addresses.
    /// </summary>
    [Collection("site")]
    public class ServiceApiTests : IDisposable
    {
        /// <summary>
        /// These are the Flickr key the service accepts, the album owner's Facebook token, and the
        /// portal folder that downloaded thumbnails are saved in.
        /// </summary>
        private const string FlickrKey = "flickr-example-key", Carla = "facebook-token-carla", Folder = "/Portals/0/ServiceApiTests/";
        private readonly SiteFixture site;
        private readonly string services;
        private readonly HttpClient http = new HttpClient();

        public ServiceApiTests(SiteFixture site)
        {
            this.site = site;
            // This takes the first loopback address with a port found in web.config. It is empty
            // if there is none.
            services = Regex.Match(File.ReadAllText(Path.Combine(site.SiteDir, "web.config")), "http://127\\.0\\.0\\.1:\\d+").Value;
            // These AppDomain entries give System.Web the site folder as its application path and
            // "/" as its virtual path outside a real host.
            AppDomain.CurrentDomain.SetData(".appPath", site.SiteDir + "/");
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
        }

        /// <summary>
        /// HttpContext.Current is set by InSite on the test's thread. It is cleared after each test
        /// so that the request does not carry over to the next one.
        /// </summary>
        public void Dispose() => HttpContext.Current = null;

        [Fact]
        public void FlickrKnowsOnlyItsUsersAndOnlyWithTheRightKey()
        {
            InSite();
            Assert.True(FlickrApi.CheckUserName(FlickrKey, "anna"));
            Assert.False(FlickrApi.CheckUserName(FlickrKey, "nobody"));
            // A user is only recognised when both the key and the user name are right.
            Assert.False(FlickrApi.CheckUserName("wrong-key", "anna"));
        }

        [Fact]
        public void FlickrAlbumsAndPhotoStreamsAreReadUpToMaxItems()
        {
            InSite();
            var albums = FlickrApi.GetUserAlbums(FlickrKey, "anna", false);
            Assert.Equal(new[] { "Harbour", "Old town" }, albums.Select(a => a.Name));
            // An empty album id reads the whole photo stream, cut off at the limit of 3.
            Assert.Equal(3, FlickrApi.GetUserPhotoStream(FlickrKey, "anna", "", 3, false).Count);

            var harbour = FlickrApi.GetUserPhotoStream(FlickrKey, "anna", albums[0].Id, 10, false);
            // A limit of 10 on an album with two photos returns just those two.
            Assert.Equal(new[] { "Boats at dawn", "Lighthouse" }, harbour.Select(p => p.Name));
            Assert.EndsWith(".jpg", harbour[0].Picture);
            Assert.Equal(new long[] { 240, 800 }, harbour[0].Images.Select(i => i.Width).OrderBy(w => w));
            // This downloads the widest image of the first photo and checks that it is a JPEG.
            AssertJpeg(http.GetByteArrayAsync(harbour[0].Images.OrderBy(i => i.Width).Last().Source).Result);
        }

        [Fact]
        public void FacebookAlbumsAndPhotosAreReadOnlyWithTheOwnersToken()
        {
            InSite();
            var albums = FacebookApi.GetAlbumList("2001", Carla, false, "Facebook", SocialMediaStreamThumbnailSize.large);
            Assert.Equal(new[] { "Summer", "Family" }, albums.Data.Select(a => a.Name));

            var photos = FacebookApi.GetAlbumPhotos(albums.Data[1].Id, Carla, "2001");
            Assert.Equal(new[] { "Birthday", "Picnic", "Grandparents" }, photos.Data.Select(p => p.Name));
            // The image widths come back in the service's order, not sorted.
            Assert.Equal(new long[] { 800, 240 }, photos.Data[0].Images.Select(i => i.Width));

            // A token of another account, or a wrong token, makes the calls return null instead of
            // a list.
            Assert.Null(FacebookApi.GetAlbumList("2001", "facebook-token-dan", false, "Facebook", SocialMediaStreamThumbnailSize.large));
            Assert.Null(FacebookApi.GetAlbumPhotos(albums.Data[0].Id, "wrong-token", "2001"));
        }

        [Fact]
        public void FacebookSignInSavesTheSignedInAccountUnderItsModuleAndUser()
        {
            string page = site.Url.Replace("Default.aspx", "DesktopModules/LanraVexGallery/FacebookImport.aspx?mid=97&uid=5");
            // The state is Base64 of a small JSON object whose returnUrl is the import page for
            // module 97 and user 5.
            string state = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"returnUrl\":\"" + page + "\",\"someState\":\"s\"}"));
            string answer = http.GetStringAsync(services + "/facebook/dialog/oauth?client_id=100200300&response_type=code&redirect_uri="
                + Uri.EscapeDataString(page) + "&state=" + Uri.EscapeDataString(state)).Result;
            // The dialog's answer must report the account as connected.
            Assert.Contains("connected", answer);

            string previous = DataAcess.ConnectionString;
            // DataAcess.ConnectionString is static, so it is switched to the site's database only
            // for this read and restored in finally.
            DataAcess.ConnectionString = site.ConnectionString;
            try
            {
                // The account is saved under the key "97_5", which joins the module id and the
                // user id from the return address.
                var account = Assert.Single(DataAcess.GetFacebookAccounts("97_5"));
                Assert.Equal(new[] { "2001", Carla, "Facebook" }, new[] { account.Id, account.Token, account.SocialMediaStreamDataSource });
            }
            finally
            {
                DataAcess.ConnectionString = previous;
            }
        }

        [Fact]
        public void WistiaThumbnailIsSavedUnderAFreeNameAndAnUnknownVideoHasNone()
        {
            InSite();
            var form = new MultipartFormDataContent { { new StringContent("wistia-example-password"), "api_password" }, { new ByteArrayContent(new byte[] { 1, 2, 3 }), "file", "clip.mp4" } };
            // Uploading a three-byte file with the service password yields the hashed id of a new
            // video.
            string hashedId = (string)JObject.Parse(http.PostAsync(services + "/wistia/upload", form).Result.Content.ReadAsStringAsync().Result)["hashed_id"];

            string name = "";
            Assert.Equal(Folder + hashedId + ".jpg", WistiaAPI.DownloadVideoThumbnail(Folder, ref name, hashedId, false));
            // The first download takes hashedId.jpg. The second finds that name taken and adds
            // "_1", and it reports the bare file name through name.
            Assert.Equal(Folder + hashedId + "_1.jpg", WistiaAPI.DownloadVideoThumbnail(Folder, ref name, hashedId, false));
            Assert.Equal(hashedId + "_1.jpg", name);
            AssertJpeg(File.ReadAllBytes(Path.Combine(site.SiteDir, "Portals/0/ServiceApiTests", name)));
            // An unknown video id yields an empty string instead of an address.
            Assert.Equal("", WistiaAPI.DownloadVideoThumbnail(Folder, ref name, "unknown", false));
        }

        [Fact]
        public void VimeoTakesUploadsOnlyWithTheTokenAndGivesTheirThumbnail()
        {
            InSite();
            string uri = null;
            // A wrong token makes the upload fail. Only the right token succeeds and sets uri.
            Assert.False(VimeoAPI.UploadFile("wrong-token", new MemoryStream(new byte[] { 1, 2, 3 }), 3, ref uri));
            Assert.True(VimeoAPI.UploadFile("vimeo-example-token", new MemoryStream(new byte[] { 1, 2, 3 }), 3, ref uri));

            // The video id is the last segment of the returned uri.
            string id = uri.Substring(uri.LastIndexOf('/') + 1), name = "";
            Assert.Equal(Folder + id + ".jpg", VimeoAPI.DownloadVideoThumbnail(Folder, ref name, id, true, "localhost"));
            AssertJpeg(File.ReadAllBytes(Path.Combine(site.SiteDir, "Portals/0/ServiceApiTests", name)));
        }

        /// <summary>
        /// This checks that the data begins with the JPEG start marker.
        /// </summary>
        private static void AssertJpeg(byte[] file) => Assert.Equal(new byte[] { 0xFF, 0xD8 }, file.Take(2));

        /// <summary>
        /// Makes this thread's HttpContext a request of the example site.
        /// </summary>
        private void InSite() => HttpContext.Current = new HttpContext(new SiteRequest(site.SiteDir));

        /// <summary>
        /// A minimal request for the site's root application that asks for Default.aspx and throws
        /// its output away.
        /// </summary>
        private class SiteRequest : SimpleWorkerRequest
        {
            private readonly string root;

            public SiteRequest(string root) : base("/", root + "/", "Default.aspx", "", TextWriter.Null)
            {
                this.root = root;
            }

            /// <summary>
            /// This joins the root and the virtual path directly, so "/Portals/0/x.jpg" maps to the
            /// site folder plus "/Portals/0/x.jpg".
            /// </summary>
            public override string MapPath(string virtualPath) => root + virtualPath;
        }
    }
}
