/*
 * End-to-end tests of a gallery media manager's video and audio uploads on the shared running
 * site. Each test opens a new gallery through Open and then works the page as an editor would.
 * Pick changes a list, Attach queues a file for the next postback, and Post sets fields and clicks
 * a control. Results are checked against the message texts in upload.ascx.resx, against columns of
 * the gallery's media rows read by Media, and against files under the site's folder. Folder puts
 * source files into the portal home so the page's folder lists can offer them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace LanraVex.Modules.LanraVexGallery.Tests
{
    /// <summary>
    /// The video and audio uploads of a gallery's media manager, run as an editor runs them.
    /// </summary>
    [Collection("site")]
    public class VideoAudioJobTests
    {
        private readonly SiteFixture site;
        /// <summary>
        /// The same content-free bytes stand for every video and audio file. The site only sees
        /// their names and size, and one test compares FileSize with this length.
        /// </summary>
        private static readonly byte[] Clip = Encoding.ASCII.GetBytes("not a real video");

        public VideoAudioJobTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// A real PNG from the repository, for the thumbnail and startup image uploads.
        /// </summary>
        private byte[] Png => File.ReadAllBytes(Path.Combine(site.Root, "src", "thumbs", "audio.png"));

        /// <summary>
        /// Maps a portal-relative path to the running site's folder, under SiteDir/Portals/0. The
        /// default empty path gives the portal home itself.
        /// </summary>
        private string Home(string path = "") => Path.Combine(site.SiteDir, "Portals", "0", path);

        /// <summary>
        /// Unlike Jobs.Resx, the key is used exactly as given, case included, and no ".Text" is
        /// added. Single throws if the key is missing or appears twice.
        /// </summary>
        private string Resx(string key)
        {
            var resx = XDocument.Load(Path.Combine(site.Root, "src", "App_LocalResources", "upload.ascx.resx"));
            return resx.Root.Elements("data").Single(d => (string)d.Attribute("name") == key).Element("value").Value;
        }

        /// <summary>The column of the gallery's media rows, in the order they were added.</summary>
        private string[] Media(int gallery, string column) =>
            site.Scalar("SELECT GROUP_CONCAT(" + column + ", '|') FROM (SELECT " + column + " FROM LanraVexGallery_Media WHERE GalleryID = @p0 ORDER BY MediaID)", gallery)
                is string s ? s.Split('|') : new string[0];

        /// <summary>Opens a new gallery's media manager and picks video or audio upload.</summary>
        private Browser Open(string kind, out int gallery, out int category)
        {
            var page = new Browser().Get(site.Url);
            gallery = Jobs.OpenNewGallery(site, page);
            // The category id is read back so tests can build the expected folder paths.
            category = Convert.ToInt32(site.Scalar("SELECT Category_ID FROM LanraVexGallery_Galleries WHERE Gallery_ID = @p0", gallery));
            // kind is pasted into the image button's name as given, so "Vidoe" gives
            // Upload$imgSelectVidoeUpload.
            page.PostBack("Upload$imgSelect" + kind + "Upload");
            return page;
        }

        /// <summary>A new folder in the portal's home with the given files; returns its name.</summary>
        private string Folder(params string[] files)
        {
            // A unique name so that tests sharing the one site never see each other's folders.
            string name = "src" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Home(name));
            foreach (string file in files) File.WriteAllBytes(Home(Path.Combine(name, file)), Clip);
            return name;
        }

        /// <summary>Sets the fields ("name=value", names without "Upload$") and posts back as target.</summary>
        private static void Post(Browser page, string target, params string[] fields)
        {
            // Splits at the first '=' only, so a value may itself contain '='. For example,
            // "tbFlashWidth=640" sets Fields["Upload$tbFlashWidth"] to "640".
            foreach (string f in fields) page.Fields["Upload$" + f.Substring(0, f.IndexOf('='))] = f.Substring(f.IndexOf('=') + 1);
            page.PostBack("Upload$" + target);
        }

        /// <summary>
        /// Setting the list's value and posting with the list as target is how an auto-postback
        /// list change looks, and the next lists fill from it.
        /// </summary>
        private static void Pick(Browser page, string list, string value) => Post(page, list, list + "=" + value);

        /// <summary>
        /// Browser.PostBack sends queued files once and then clears them, so each post attaches its
        /// own files again.
        /// </summary>
        private static void Attach(Browser page, string input, string name, byte[] data) =>
            page.Files["Upload$" + input] = new KeyValuePair<string, byte[]>(name, data);

        /// <summary>
        /// True unless the element's tag has display: none after its id. An element missing from
        /// the page also counts as shown.
        /// </summary>
        private static bool Shown(Browser page, string id) => !Regex.IsMatch(page.Html, "id=\"Upload_" + id + "\"[^>]*display:\\s*none");

        [Fact]
        public void VideoFromTheComputerWithItsThumbnailStartupImageTitleAndTags()
        {
            var page = Open("Vidoe", out int gallery, out int category);
            // A viewer configuration (40 by 30) for the gallery, which leads to the one viewer
            // thumbnail row checked at the end.
            site.Scalar("INSERT INTO LanraVexGallery_ViewerThumbSettings (ThumbWidth, ThumbHeight, GalleryId) VALUES (40, 30, @p0)", gallery);
            Attach(page, "fuFlashThumbnail", "cover.png", Png);
            Attach(page, "fuSingleVideoUpload", "my_holiday clip.mp4", Clip);
            // The title options turn "my_holiday clip.mp4" into "my_holiday clip" (extension
            // removed), then "my holiday clip" (underscore replaced), then "My Holiday Clip"
            // (title case). "S" picks the uploaded thumbnail.
            Post(page, "btnVideoUpload", "rblVideoThumbnailSelect=S", "cbVideoUploadFilenameAsTitle=on", "cbVideoUploadTitleRemoveExtenzion=on",
                "cbVideoUploadTitleReplaceUnderscore=on", "rblVideoUploadTitleOptions=Titlecase", "tbFlashWidth=640", "tbFlashHeight=360", "tbxUploadVideoTags=sea,sun");

            Assert.Equal(Resx("ImageInserted.Text"), page.Text("Upload_lblSingleVideoUploadMessage"));
            Assert.True(Shown(page, "divVUUploadThumb") && !Shown(page, "divVUStandardImage"));
            string folder = "/Portals/0/LanraVexGallery/" + category + "/" + gallery + "/";
            Assert.Equal(new[] { "Video" }, Media(gallery, "MediaType"));
            Assert.Equal("My Holiday Clip", Media(gallery, "Title")[0]);
            // In the stored name the space becomes '-' but the underscore stays. The width 640 and
            // height 360 fields are appended as a suffix.
            Assert.Equal(folder + "my_holiday-clip.mp4;w=flw_640;h=¬fhi_360", Media(gallery, "FileName")[0]);
            Assert.Equal(folder + "cover.png", Media(gallery, "ThumbUrl")[0]);
            // No startup image was chosen, so the module's standard video startup image is stored.
            Assert.Equal("/DesktopModules/LanraVexGallery/Uploads/video.jpg", Media(gallery, "StartupImage")[0]);
            Assert.Equal(new[] { ".mp4", Clip.Length.ToString() }, new[] { Media(gallery, "FileExtension")[0], Media(gallery, "FileSize")[0] });
            Assert.True(File.Exists(Home("LanraVexGallery/" + category + "/" + gallery + "/my_holiday-clip.mp4")));
            // The tags "sea,sun" give two tag rows.
            Assert.Equal(2L, site.Scalar("SELECT COUNT(*) FROM LanraVexGallery_MediaTags t JOIN LanraVexGallery_Media m ON m.MediaID = t.MediaID WHERE m.GalleryID = @p0", gallery));
            Assert.Equal(1L, site.Scalar("SELECT COUNT(*) FROM LanraVexGallery_ViewerThumbs WHERE GalleryID = @p0", gallery));
        }

        [Fact]
        public void AVideoOrThumbnailOfATypeThatIsNotAllowedAddsNothing()
        {
            var page = Open("Vidoe", out int gallery, out _);
            Attach(page, "fuSingleVideoUpload", "clip.exe", Clip);
            Post(page, "btnVideoUpload");
            // A video with a refused extension gets its own message.
            Assert.Equal(Resx("FileTypeIncorect.Text"), page.Text("Upload_lblSingleVideoUploadMessage"));

            // An allowed video with a refused thumbnail gets a different message, and neither
            // attempt may add a media row.
            Attach(page, "fuSingleVideoUpload", "clip.webm", Clip);
            Attach(page, "fuFlashThumbnail", "cover.exe", Clip);
            Post(page, "btnVideoUpload", "rblVideoThumbnailSelect=S");
            Assert.Equal(Resx("ErrorFileTypeIncorect.Text"), page.Text("Upload_lblSingleVideoUploadMessage"));
            Assert.Empty(Media(gallery, "MediaID"));
        }

        [Fact]
        public void VideoFromAFileOfAPortalFolderAndAllVideosOfAFolder()
        {
            var page = Open("Vidoe", out int gallery, out _);
            // The second folder holds two videos and a text file, so the bulk import has something
            // to skip.
            string one = Folder("clip.webm"), all = Folder("a.mp4", "b.avi", "notes.txt");
            // "F" is a single file from a folder. Each pick posts back in turn, because the folder
            // list appears only after "show main gallery folder" and the file list only after a
            // folder is chosen.
            Pick(page, "rblVideoUploadSelctSource", "F");
            Pick(page, "cbVUShowMainGalFolder", "on");
            Pick(page, "ddlVideoUploadFolders", one);
            Post(page, "btnVideoUpload", "ddlVUFiles=clip.webm", "cbVUDeleteFile=on", "cbVideoStartUp=on");

            Assert.Equal(Resx("ImageInserted.Text"), page.Text("Upload_lblSingleVideoUploadMessage"));
            // With the startup option ticked, the video gets an empty StartupImage.
            Assert.Equal(new[] { ".webm", "" }, new[] { Media(gallery, "FileExtension")[0], Media(gallery, "StartupImage")[0] });
            // Deleting the original removes the file from its source folder.
            Assert.False(File.Exists(Home(one + "/clip.webm")));

            Pick(page, "rblVideoUploadSelctSource", "A");
            Pick(page, "cbAVFShowMainGalFolder", "on");
            // For all videos of a folder, the single title box is hidden and only "file name as
            // title" is offered.
            Assert.True(!Shown(page, "divVideoTitle") && Shown(page, "divVUFilenameAsTitle"));
            Post(page, "btnVideoUpload", "ddlAVFFolders=" + all, "cbAVFDeleteFile=on");

            // The regex keeps the text between the last '/' and the first ';'. For example,
            // ".../7/12/a.mp4;w=flw_320;h=..." gives "a.mp4". notes.txt is not imported.
            Assert.Equal(new[] { "a.mp4", "b.avi", "clip.webm" }, Media(gallery, "FileName").Select(f => Regex.Match(f, "[^/;]*(?=;)").Value).OrderBy(f => f));
            // Each of the three videos gets its own copy of the standard thumbnail, numbered when
            // the name is already taken.
            Assert.Equal(new[] { "video.jpg", "video1.jpg", "video2.jpg" }, Media(gallery, "ThumbUrl").Select(Path.GetFileName).OrderBy(f => f));
            // The videos are deleted from the folder, but the text file is left.
            Assert.Equal(new[] { "notes.txt" }, Directory.GetFiles(Home(all)).Select(Path.GetFileName));
        }

        [Fact]
        public void SeveralVideosAtOnceFromTheUploadHandler()
        {
            var page = Open("Vidoe", out int gallery, out int category);
            Pick(page, "rblVideoUploadSelctSource", "Multiple");
            // UploadAddress also asserts that the page's script posts files chosen in the
            // multiple-file input to this address.
            string handler = page.UploadAddress("Upload_btnSaveMultiVideoUpload", "Upload_MultiVideoFileInput");
            page.PostFile(handler, "trip.flv", Clip);
            // The handler accepts this post, but the count of 1 below shows the text file is not
            // imported.
            page.PostFile(handler, "notes.txt", Clip);
            Attach(page, "fuMultiStartupUpload", "start.png", Png);
            Post(page, "btnSaveMultiVideoUpload", "cbMultiVideoUploadFilenameAsTitle=on", "rblMultiVideoStartupImageSelect=upload");

            Assert.Equal(Resx("UploadedVideoCount.Text") + "1.", page.Text("Upload_lblMultiVideoUploadMessage"));
            // The stored name carries a prefix ahead of the original name and the 320 by 320 size
            // suffix.
            Assert.Equal("/Portals/0/Gallery/" + category + "/" + gallery + "/1_1_trip.flv;w=flw_320;h=¬fhi_320", Media(gallery, "FileName").Single());
            // Even with "file name as title", the title is the stored name with its prefix.
            Assert.Equal(new[] { "FLV", "1_1_trip.flv" }, new[] { Media(gallery, "MediaType")[0], Media(gallery, "Title")[0] });
            Assert.Equal("/Portals/0/Gallery/" + category + "/" + gallery + "/StartUpImages/start.png", Media(gallery, "StartupImage")[0]);
            // The handler's temporary files are gone after the save.
            Assert.Empty(Directory.GetFiles(Home("temp")));
        }

        [Fact]
        public void VideoAndAudioByTheirAmazonLinks()
        {
            var page = Open("Vidoe", out int gallery, out _);
            Pick(page, "rblVideoUploadTypeSelect", "S3Upload");
            Post(page, "btnAmazonVideoUpload");
            // Posting without a link makes the required-field validator show, that is, its tag is
            // not hidden.
            Assert.Matches("id=\"Upload_rfvAmazonVideoURL\"(?![^>]*hidden)", page.Html);
            // The title keeps the link's file name exactly, extension and underscore included.
            Post(page, "btnAmazonVideoUpload", "tbAmazonVideoURL=https://bucket.s3.amazonaws.com/films/big_trip.mp4", "cbAmazonUploadFilenameAsTitle=on");
            Assert.Equal(Resx("AmazonUpload_OK.Text"), page.Text("Upload_lblAmazonUploadMessage"));

            // Switching to audio keeps the same gallery, so both rows appear in Media below.
            Post(page, "imgSelectAudioUpload");
            Pick(page, "rblAudioUploadSelectType", "AmazonS3");
            Post(page, "btnAmazonAudioUpload");
            Assert.Matches("id=\"Upload_rfvAmazonAudioURL\"(?![^>]*hidden)", page.Html);
            Post(page, "btnAmazonAudioUpload", "tbAmazonAudioURL=https://bucket.s3.amazonaws.com/songs/song.mp3");
            Assert.Equal(Resx("lblAmazonAudioUploadSuccess.Text"), page.Text("Upload_lblAmazonAudioUploadMessage"));

            Assert.Equal(new[] { "Video", "MP3Audio" }, Media(gallery, "MediaType"));
            Assert.Equal(new[] { "https://bucket.s3.amazonaws.com/films/big_trip.mp4;w=flw_320;h=¬fhi_320", "https://bucket.s3.amazonaws.com/songs/song.mp3" }, Media(gallery, "FileName"));
            // The audio link has no title option set, so its title is empty.
            Assert.Equal(new[] { "big_trip.mp4", "" }, Media(gallery, "Title"));
            Assert.Equal(new[] { "/DesktopModules/LanraVexGallery/Images/videobackimage.png", "/DesktopModules/LanraVexGallery/audio-thumbs/audio.png" }, Media(gallery, "ThumbUrl"));
        }

        [Fact]
        public void AmazonLinksKeepTheirUploadedThumbnailsUnderTheThumbnailsNames()
        {
            var page = Open("Vidoe", out int gallery, out int category);
            Pick(page, "rblVideoUploadTypeSelect", "S3Upload");
            Attach(page, "fuAmazonThumbnail", "cover.png", Png);
            // ".Standard" is posted as the thumbnail choice together with the uploaded cover.
            Post(page, "btnAmazonVideoUpload", "tbAmazonVideoURL=https://bucket.s3.amazonaws.com/films/trip.mp4", "rblAmazonVideoThumbnailSelect=.Standard");
            Post(page, "imgSelectAudioUpload");
            Pick(page, "rblAudioUploadSelectType", "AmazonS3");
            foreach (string bucket in new[] { "a", "b" })
            {
                Attach(page, "fuAmazonAudioThumbnail", "cover.png", Png);
                Post(page, "btnAmazonAudioUpload", "tbAmazonAudioURL=https://" + bucket + ".s3.amazonaws.com/song.mp3", "rblAmazonAudioThumbnailSelect=0");
            }

            string media = "/Portals/0/LanraVexGalleryMedia/" + category + "/" + gallery + "/";
            // The video's thumbnail goes to the LanraVexGallery folder, while the audio thumbnails
            // go to the LanraVexGalleryMedia folder. There the second "cover.png" becomes
            // "cover_1.png".
            Assert.Equal(new[] { "/Portals/0/LanraVexGallery/" + category + "/" + gallery + "/cover.png", media + "cover.png", media + "cover_1.png" }, Media(gallery, "ThumbUrl"));
        }

        [Fact]
        public void AThumbnailNamedLikeOneInTheGalleryIsSavedBesideIt()
        {
            var page = Open("Vidoe", out int gallery, out _);
            string videos = Folder("a.mp4", "b.mp4"), songs = Folder("a.mp3", "b.mp3");
            Pick(page, "rblVideoUploadSelctSource", "F");
            Pick(page, "cbVUShowMainGalFolder", "on");
            Pick(page, "ddlVideoUploadFolders", videos);
            foreach (string video in new[] { "a.mp4", "b.mp4" })
            {
                Attach(page, "fuFlashThumbnail", "cover.png", Png);
                Post(page, "btnVideoUpload", "ddlVUFiles=" + video, "rblVideoThumbnailSelect=S");
            }
            Post(page, "imgSelectAudioUpload");
            // "ser" is a single audio file from a folder, and "np" below picks the uploaded
            // thumbnail.
            Pick(page, "rblAudioUploadSelectType", "ser");
            Pick(page, "cbAUShowMinGalFolder", "on");
            Pick(page, "ddlAUFolders", songs);
            foreach (string song in new[] { "a.mp3", "b.mp3" })
            {
                Attach(page, "fuAudioUpload", "cover.png", Png);
                Post(page, "btnUploadAudio", "ddlAUFiles=" + song, "rblAudioUploadSelectThumbSource=np");
            }

            // In each media type, the second "cover.png" is renamed "cover_1.png", so the pattern
            // repeats for video and audio.
            Assert.Equal(new[] { "cover.png", "cover_1.png", "cover.png", "cover_1.png" }, Media(gallery, "ThumbUrl").Select(Path.GetFileName));
        }

        [Fact]
        public void AudioFromTheComputerWithAnUploadedThumbnail()
        {
            var page = Open("Audio", out int gallery, out int category);
            Attach(page, "fuAudio", "my_old-song.mp3", Clip);
            Attach(page, "fuAudioUpload", "cover.png", Png);
            // The options turn "my_old-song.mp3" into "my_old-song" (extension removed) and then
            // "my_old song" (minus replaced). The underscore stays.
            Post(page, "btnUploadAudio", "rblAudioUploadSelectThumbSource=np", "cbAudioUploadFilenameAsTitle=on", "cbAudioUploadRemoveExtenzion=on",
                "cbAudioUploadTitleReplaceMinus=on");

            Assert.Equal(Resx("audioUploadSuccess.text"), page.Text("Upload_lblAudioUploadMessage"));
            // The expected folder string is written exactly as it is stored, backslash included.
            string folder = "/Portals/0/galleries\\" + category + "/" + gallery + "/";
            Assert.Equal(new[] { "MP3Audio", "my_old song", folder + "my_old-song.mp3", folder + "cover.png" },
                new[] { "MediaType", "Title", "FileName", "ThumbUrl" }.Select(c => Media(gallery, c)[0]));
            Assert.True(File.Exists(Home("galleries/" + category + "/" + gallery + "/my_old-song.mp3")));
        }

        [Fact]
        public void AudioFromAFileOfAPortalFolderAndAllAudioOfAFolder()
        {
            var page = Open("Audio", out int gallery, out _);
            string one = Folder("song.mp3"), all = Folder("a.mp3", "b.mp3", "c.wav");
            Pick(page, "rblAudioUploadSelectType", "ser");
            Pick(page, "cbAUShowMinGalFolder", "on");
            Pick(page, "ddlAUFolders", one);
            // The original song is deleted from its folder after the import.
            Post(page, "btnUploadAudio", "cbAUDeleteOriginalFile=on");
            Assert.Equal(Resx("audioUploadSuccess.text"), page.Text("Upload_lblAudioUploadMessage"));
            Assert.False(File.Exists(Home(one + "/song.mp3")));

            // "afs" imports all audio of a folder. Only the two MP3 files are expected below, so
            // the WAV file is not imported.
            Pick(page, "rblAudioUploadSelectType", "afs");
            Pick(page, "cbAAFShowMainGalFolder", "on");
            Post(page, "btnUploadAudio", "ddlAddAudioFolder=" + all);

            Assert.Equal(new[] { "a.mp3", "b.mp3", "song.mp3" }, Media(gallery, "FileName").Select(Path.GetFileName).OrderBy(f => f));
            Assert.Equal(new[] { "MP3Audio" }, Media(gallery, "MediaType").Distinct());
            // Each audio row gets its own numbered copy of the standard audio thumbnail.
            Assert.Equal(new[] { "audio.png", "audio1.png", "audio2.png" }, Media(gallery, "ThumbUrl").Select(Path.GetFileName).OrderBy(f => f));
        }

        [Fact]
        public void SeveralAudioFilesAtOnceArePostedToTheJournal()
        {
            var page = Open("Audio", out int gallery, out int category);
            Pick(page, "rblAudioUploadSelectType", "MultiUpload");
            string handler = page.UploadAddress("Upload_btnSaveMultiAudioUpload", "Upload_MultiAudioFileInput");
            page.PostFile(handler, "tune.mp3", Clip);
            page.PostFile(handler, "song.mp3", Clip);
            string journal = Path.Combine(site.SiteDir, "App_Data", "Journal");
            // The journal posts are counted before the save, because the folder may already hold
            // posts from other tests, or not exist yet.
            int posts = Directory.Exists(journal) ? Directory.GetFiles(journal).Length : 0;
            Post(page, "btnSaveMultiAudioUpload", "cbMAUPostToJournal=on");

            Assert.Equal(Resx("UploadSuccess.Text") + "2.", page.Text("Upload_lblMultiAudioUploadMessage"));
            Assert.Equal(new[] { "MP3Audio", "MP3Audio" }, Media(gallery, "MediaType"));
            // The text before "/Gallery_Content/" is cut off. Each stored name is the original
            // name with a leading '_'.
            Assert.Equal(new[] { "/Gallery_Content/" + category + "/" + gallery + "/_song.mp3", "/Gallery_Content/" + category + "/" + gallery + "/_tune.mp3" },
                Media(gallery, "FileName").Select(f => f.Substring(f.IndexOf("/Gallery_Content/"))).OrderBy(f => f));
            // Two uploaded files lead to exactly one new journal post.
            Assert.Equal(posts + 1, Directory.GetFiles(journal).Length);
            // The folder the upload went through is left empty.
            Assert.Empty(Directory.GetFiles(Home("Zipp")));
        }

        [Fact]
        public void InCommunityModeANewVideoSendsTheApprovalNotification()
        {
            var page = new Browser().Get(site.Url);
            Jobs.OpenNewCategory(site, page);
            // The category and gallery are created on the normal page. A new Browser then opens
            // them through module 3's community category menu.
            int gallery = Jobs.AddGallery(site, page, Jobs.NewName("Gallery"));
            page = Jobs.OpenCommunityCategory(site, gallery);
            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", gallery) + "$lbGallerySelect");
            Post(page, "imgSelectVidoeUpload");
            // In community mode, one of the video upload choices is rendered disabled.
            Assert.Matches("value=\"WistiaVideo\"[^>]*disabled", page.Html);
            Attach(page, "fuSingleVideoUpload", "clip.mp4", Clip);
            Post(page, "btnVideoUpload");

            Assert.Equal(Resx("ImageInserted.Text"), page.Text("Upload_lblSingleVideoUploadMessage"));
            string media = Media(gallery, "MediaID").Single();
            // The mail must name the media exactly. The "\r\n" after the id keeps, for example,
            // media 12 from matching a mail about media 123.
            Assert.Contains(Directory.GetFiles(Path.Combine(site.SiteDir, "App_Data", "Mail")).Select(File.ReadAllText),
                mail => mail.Contains("Subject: Waiting Approval") && mail.Contains("Media: " + media + "\r\n"));
        }
    }
}
