/*
 * Drives the gallery's video upload panel through a scripted Browser against the shared site
 * fixture, then checks the outcome in page text, in the media tables and in the files under the
 * site folder. OpenVideoPanels creates a new category and gallery on each call and opens the
 * chosen panel. AddEmbed fills only those embed fields that the panel renders. Media reads a
 * gallery's rows in insertion order, and the thumbnail-naming assertions depend on that order. The
 * hosted-service tests also post to the local Wistia and Vimeo services directly over HTTP, as the
 * page's own script would, at the base address the constructor reads from web.config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LanraVex.Modules.LanraVexGallery.Tests
{
    /// <summary>
    /// The embedded and hosted video panels: embedded YouTube, Vimeo and Dailymotion videos, uploads to Wistia and Vimeo
    /// (through the stand-in services the example site starts), and the portal's preferred video service.
    /// </summary>
    [Collection("site")]
    public class EmbedVideoJobTests
    {
        private readonly SiteFixture site;
        private readonly string services;
        /// <summary>
        /// One client is shared by every direct post to the local services in a test instance,
        /// rather than creating one per request.
        /// </summary>
        private readonly HttpClient http = new HttpClient();

        public EmbedVideoJobTests(SiteFixture site)
        {
            this.site = site;
            // Takes the first plain-HTTP local base address with a port that appears in the site's
            // web.config. UploadToVimeo builds its default service address on this value.
            services = Regex.Match(File.ReadAllText(Path.Combine(site.SiteDir, "web.config")), "http://127\\.0\\.0\\.1:\\d+").Value;
        }

        /// <summary>
        /// Opens a new gallery's video panel of the type (a value of the video upload type list), as the administrator or,
        /// in community mode, on module 3.
        /// </summary>
        private Browser OpenVideoPanels(bool communityMode, string type, out string folder, out int gallery)
        {
            // A fresh Browser starts a new session on the site's start page, so panel state left
            // by other tests does not carry over.
            var page = new Browser().Get(site.Url);
            int category = Jobs.OpenNewCategory(site, page);
            gallery = Jobs.AddGallery(site, page, Jobs.NewName("Videos"));
            // Community mode reopens the same gallery through the community view, so the steps
            // below run against that page instead of the administrator's.
            if (communityMode)
            {
                page = Jobs.OpenCommunityCategory(site, gallery);
            }
            // The grid row is looked up by the gallery's hidden ID field, because its row position
            // depends on what else the category holds.
            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", gallery) + "$lbGallerySelect");
            page.PostBack("Upload$imgSelectVidoeUpload");
            page.Fields["Upload$rblVideoUploadTypeSelect"] = type;
            // Setting the field alone does not switch panels. This finds the radio input whose
            // value equals the type and reads the postback target from its onclick, where the
            // quote is HTML-encoded as &#39;, then posts it as a click on that list item would.
            page.PostBack(Regex.Match(page.Html, "value=\"" + type + "\"[^>]*__doPostBack\\(\\&#39;(Upload\\$rblVideoUploadTypeSelect\\$\\d+)").Groups[1].Value);
            // The gallery's media folder as a site-relative URL built from the two new IDs.
            // Assertions join it with SiteDir to reach the stored files.
            folder = "/Portals/0/LanraVexGallery/" + category + "/" + gallery + "/";
            return page;
        }

        /// <summary>A column of the gallery's media, in the order they were added.</summary>
        private string Media(int gallery, int index, string column) =>
            Convert.ToString(site.Scalar("SELECT " + column + " FROM LanraVexGallery_Media WHERE GalleryID = @p0 ORDER BY MediaID LIMIT 1 OFFSET @p1", gallery, index));

        /// <summary>
        /// The direct cast needs the provider to return the scalar as a boxed Int64, which holds
        /// for the COUNT queries used here.
        /// </summary>
        private long Count(string sql, params object[] values) => (long)site.Scalar(sql, values);

        /// <summary>
        /// Compares the first two bytes with the JPEG start-of-image marker. This checks that a
        /// real image was written and not an error page saved under a .jpg name.
        /// </summary>
        private bool IsJpeg(string url) => File.ReadAllBytes(site.SiteDir + url).Take(2).SequenceEqual(new byte[] { 0xFF, 0xD8 });

        /// <summary>
        /// Reads the display value from the inline style of the element with id Upload_&lt;id&gt;.
        /// This is how the tests see which sub-panels the server has shown or hidden.
        /// </summary>
        private static string Display(Browser page, string id) => Regex.Match(page.Html, "id=\"Upload_" + id + "\" style=\"display:(\\w*);").Groups[1].Value;

        /// <summary>Fills the embed panel's shown fields (width 500, height 280) and adds the video.</summary>
        private void AddEmbed(Browser page, string source, string url, string thumbnail, string code = "")
        {
            var values = new Dictionary<string, string> { ["rblEmbedVideoSourceSelect"] = source, ["rblEmbedVideoThumbnail"] = thumbnail, ["tbEmbedVideoURL"] = url,
                ["tbVideoEmbedCode"] = code, ["tbEmbedVideoWidth"] = "500", ["tbEmbedVideoHeight"] = "280" };
            // A field is set only when its value is non-null and the current HTML renders an input
            // of that name. Passing null for source keeps whatever the page already holds, and
            // panels that hide the source list or the embed-code box still submit cleanly.
            foreach (var value in values.Where(v => v.Value != null && page.Html.Contains("name=\"Upload$" + v.Key + "\"")))
            {
                page.Fields["Upload$" + value.Key] = value.Value;
            }
            page.PostBack("Upload$btnAddEmbedVideo");
        }

        /// <summary>
        /// Counts the mail files the site drops under App_Data/Mail, or 0 before the folder exists,
        /// so a test can compare counts before and after.
        /// </summary>
        private int Mails() => Directory.Exists(Path.Combine(site.SiteDir, "App_Data", "Mail")) ? Directory.GetFiles(Path.Combine(site.SiteDir, "App_Data", "Mail")).Length : 0;

        /// <summary>
        /// Posts synchronously by blocking on Result and parses the response body as a JSON object.
        /// </summary>
        private JObject UploadToService(string address, HttpContent content) => JObject.Parse(http.PostAsync(address, content).Result.Content.ReadAsStringAsync().Result);

        private string UploadToVimeo(string address = null, string authorization = "bearer vimeo-example-token")
        {
            // Sends three fixed bytes as the video body, either to the service's default
            // create-video endpoint or to the address the page advertises.
            var request = new HttpRequestMessage(HttpMethod.Post, address ?? services + "/vimeo/me/videos") { Content = new ByteArrayContent(new byte[] { 7, 8, 9 }) };
            request.Headers.Add("Authorization", authorization);
            // The service replies with JSON whose uri field names the new video. Callers take its
            // last path segment as the video ID.
            return (string)JObject.Parse(http.SendAsync(request).Result.Content.ReadAsStringAsync().Result)["uri"];
        }

        [Fact]
        public void AnEmbeddedYouTubeVideoIsStoredWithItsCodeSizeTagsAndChosenThumbnail()
        {
            // "FlashEmbeed" is the value of the embed option in the upload-type list and is used
            // exactly as spelled there.
            var page = OpenVideoPanels(false, "FlashEmbeed", out string folder, out int gallery);
            page.Fields["Upload$rblEmbedVideoSourceSelect"] = "y";
            page.PostBack("Upload$rblEmbedVideoSourceSelect$0");
            // Once the YouTube source is chosen, the panel stops rendering the free embed-code box
            // and shows the width and height fields instead.
            Assert.DoesNotContain("Upload_tbVideoEmbedCode", page.Html);
            Assert.Contains("Upload_tbEmbedVideoWidth", page.Html);
            page.Fields["Upload$rblEmbedVideoThumbnail"] = "2";
            page.PostBack("Upload$rblEmbedVideoThumbnail$2");
            // Thumbnail option 2 shows the block for choosing a ready-made image and hides the
            // file upload block.
            Assert.Equal(new[] { "block", "none" }, new[] { Display(page, "divEVESelectThumb"), Display(page, "divEVEFileUpload") });

            page.Fields["Upload$tbFlashEmbedTitle"] = "Harbour";
            page.Fields["Upload$tbxEmbedVideoTags"] = "sea,boats";
            // Source is null here, so the "y" chosen above stays selected while AddEmbed fills the
            // URL and the 500 by 280 size.
            AddEmbed(page, null, "https://www.youtube.com/watch?v=hb42X&t=5", "2");

            Assert.Equal("Media uploaded.", page.Text("Upload_lblEVUploadMessage"));
            // The watch URL is stored unchanged as the short URL, Info keeps the source letter,
            // and the chosen thumbnail is saved in the gallery folder as video.jpg.
            Assert.Equal("EmbedVideo|Harbour|y|https://www.youtube.com/watch?v=hb42X&t=5|" + folder + "video.jpg",
                string.Join("|", new[] { "MediaType", "Title", "Info", "ShortEmbedUrl", "ThumbUrl" }.Select(c => Media(gallery, 0, c))));
            // The stored embed markup uses the video ID alone in the embed address, so the extra t
            // parameter of the watch URL does not appear in it.
            Assert.Contains("<iframe width=\"500\" height=\"280\" src=\"https://www.youtube.com/embed/hb42X\"", Media(gallery, 0, "FileName"));
            Assert.True(IsJpeg(folder + "video.jpg"));
            // The comma-separated tag text "sea,boats" becomes two tag rows linked to the new
            // media row.
            Assert.Equal(2L, Count("SELECT COUNT(*) FROM LanraVexGallery_MediaTags t JOIN LanraVexGallery_Media m ON m.MediaID = t.MediaID WHERE m.GalleryID = @p0", gallery));
        }

        [Fact]
        public void ANewThumbnailComesFromVimeoAndTheChosenOneStandsInWhereItsAddressIsUnknownOrHidden()
        {
            // Creates a real video on the local Vimeo service first, so that the embed below
            // refers to an ID the service can answer for.
            string id = UploadToVimeo().Split('/').Last();
            var page = OpenVideoPanels(false, "FlashEmbeed", out string folder, out int gallery);
            AddEmbed(page, "v", "https://vimeo.com/" + id, "0");
            // This ID was never uploaded, so no thumbnail address can be fetched for it.
            AddEmbed(page, "v", "https://vimeo.com/990099", "0");
            AddEmbed(page, "d", "https://www.dailymotion.com/video/x7tgad0", "0");

            // The known Vimeo video gets its thumbnail saved as <id>.jpg. The unknown one falls
            // back to the chosen image as video.jpg. The Dailymotion entry also gets the chosen
            // image, renamed to video_1.jpg because video.jpg is already taken.
            Assert.Equal(new[] { folder + id + ".jpg", folder + "video.jpg", folder + "video_1.jpg" }, Enumerable.Range(0, 3).Select(i => Media(gallery, i, "ThumbUrl")));
            Assert.True(IsJpeg(folder + id + ".jpg") && IsJpeg(folder + "video_1.jpg"));
            Assert.Contains("<iframe width=\"500\" height=\"280", Media(gallery, 0, "FileName"));
            Assert.Contains("500\" height=\"280", Media(gallery, 2, "FileName"));
            // The Vimeo entry whose thumbnail could not be fetched is still stored with its source
            // letter.
            Assert.Equal("v", Media(gallery, 1, "Info"));
        }

        [Fact]
        public void OwnThumbnailsOfOneNameAreEachKeptUnderAFreeName()
        {
            var page = OpenVideoPanels(false, "FlashEmbeed", out string folder, out int gallery);
            // The three covers have different sizes, so their bytes differ and each stored file
            // can be matched to the one that was sent.
            var covers = new[] { ImageHelperTests.Jpeg(60, 40), ImageHelperTests.Jpeg(40, 60), ImageHelperTests.Jpeg(50, 50) };
            var videos = new[] { ("y", "https://www.youtube.com/watch?v=c1"), ("y", "https://www.youtube.com/watch?v=c2"), ("d", "https://www.dailymotion.com/video/x7c3") };
            for (int i = 0; i < 3; i++)
            {
                // Every upload uses the same file name, cover.jpg, to force the name collision
                // that this test examines.
                page.Files["Upload$fuEmbedAddThumb"] = new KeyValuePair<string, byte[]>("cover.jpg", covers[i]);
                AddEmbed(page, videos[i].Item1, videos[i].Item2, "3");
            }
            var thumbs = Enumerable.Range(0, 3).Select(i => Media(gallery, i, "ThumbUrl")).ToArray();
            // The first keeps cover.jpg, the second is stored as cover1.jpg and the third as
            // cover_1.jpg, so no file overwrites another.
            Assert.Equal(new[] { folder + "cover.jpg", folder + "cover1.jpg", folder + "cover_1.jpg" }, thumbs);
            // Each stored thumbnail holds exactly the uploaded bytes, so own thumbnails are kept
            // as sent and not re-encoded.
            Assert.Equal(covers, thumbs.Select(t => File.ReadAllBytes(site.SiteDir + t)));
        }

        [Fact]
        public void TheEmbedEditorKeepsTheThumbnailWhenNoNewOneIsAttachedAndStoresANewOneUnderAFreeName()
        {
            var page = OpenVideoPanels(false, "FlashEmbeed", out string folder, out int gallery);
            // Both embeds pick the same ready-made thumbnail. The first is stored as video.jpg and
            // the second as video1.jpg, which the assertion further down relies on.
            AddEmbed(page, "y", "https://www.youtube.com/watch?v=e1", "2");
            AddEmbed(page, "y", "https://www.youtube.com/watch?v=e2", "2");
            // The first video's thumbnail bytes are kept so the end of the test can show that
            // replacing the second one leaves them untouched.
            byte[] first = File.ReadAllBytes(site.SiteDir + folder + "video.jpg");
            // Opens the editor on the second media row, found in the grid by its MediaID.
            page.PostBack(page.Row("gvGalleryImages", "hfG_IImageID", Media(gallery, 1, "MediaID")) + "$btnEditMedia");
            page.Fields["Upload$cbEVEReplaceThumbnail"] = "on";
            page.PostBack("Upload$bntEmbedVideoEditSave");
            // Ticking replace without attaching a file is refused with a message, and the stored
            // thumbnail address stays video1.jpg.
            Assert.Equal("Select a thumbnail.", page.Text("Upload_lblEmbedVideoEditorMessage"));
            Assert.Equal(folder + "video1.jpg", Media(gallery, 1, "ThumbUrl"));

            page.Fields["Upload$cbEVEReplaceThumbnail"] = "on";
            // The new file is named video.jpg on purpose, which clashes with the first video's
            // thumbnail.
            page.Files["Upload$fuEVEReplaceThumb"] = new KeyValuePair<string, byte[]>("video.jpg", ImageHelperTests.Jpeg(60, 40));
            page.PostBack("Upload$bntEmbedVideoEditSave");
            // The replacement is saved under the free name video_1.jpg instead of overwriting
            // video.jpg.
            Assert.Equal(folder + "video_1.jpg", Media(gallery, 1, "ThumbUrl"));
            Assert.Equal(first, File.ReadAllBytes(site.SiteDir + folder + "video.jpg"));
        }

        [Fact]
        public void CommunityModeRecognisesTheSourceFromTheUrlAndTheValidatorFlagsAnEmptyEmbedCode()
        {
            var page = OpenVideoPanels(true, "FlashEmbeed", out string folder, out int gallery);
            // Community mode renders no source list, so the source must be worked out from the URL
            // alone.
            Assert.DoesNotContain("Upload$rblEmbedVideoSourceSelect", page.Html);
            int mails = Mails();
            // Short YouTube, Dailymotion and Vimeo channel URLs are each recognised. Each
            // successful add writes one mail, so three adds raise the count by three.
            AddEmbed(page, null, "https://youtu.be/Kx81?t=3", "2", "code");
            AddEmbed(page, null, "https://dai.ly/x5pq", "2", "code");
            AddEmbed(page, null, "https://vimeo.com/channels/staff/4411", "2", "code");
            Assert.Equal(mails + 3, Mails());
            // A host matching none of the three services is rejected with a failure message and
            // adds no row, so the count below stays at three.
            AddEmbed(page, null, "https://example.com/watch?v=1", "2", "code");
            Assert.Equal("The video could not be added.", page.Text("Upload_lblEVUploadMessage"));

            Assert.Equal(3L, Count("SELECT COUNT(*) FROM LanraVexGallery_Media WHERE GalleryID = @p0", gallery));
            Assert.Contains("src=\"https://www.youtube.com/embed/Kx81\"", Media(gallery, 0, "FileName"));
            Assert.Equal("y", Media(gallery, 0, "Info"));
            // For Dailymotion, Info carries the video ID, unlike YouTube and Vimeo, which store
            // only the source letter.
            Assert.EndsWith("x5pq", Media(gallery, 1, "Info"));
            Assert.Equal("v", Media(gallery, 2, "Info"));

            // The required-field validator for the embed code is not rendered while every add has
            // supplied code.
            Assert.DoesNotContain("id=\"Upload_rfvEmbedVideoCode\"", page.Html);
            // Without a code argument AddEmbed sends an empty embed code, and the page then
            // renders the validator.
            AddEmbed(page, null, "https://youtu.be/Kx82", "2");
            Assert.Contains("id=\"Upload_rfvEmbedVideoCode\"", page.Html);
        }

        [Fact]
        public void OneVideoIsUploadedToWistiaAndSeveralUploadedThereByThePageAreRecorded()
        {
            var page = OpenVideoPanels(false, "WistiaVideo", out string folder, out int gallery);
            // "DownloadThumbnail" hides both the upload-thumbnail block and the standard-thumbnail
            // block, as the next assertion checks.
            page.Fields["Upload$rblWistiaVideoThumbnail"] = "DownloadThumbnail";
            page.PostBack("Upload$rblWistiaVideoThumbnail$0");
            Assert.Equal(new[] { "none", "none" }, new[] { Display(page, "divWistiaUploadThumbnail"), Display(page, "divWistiaStandardThumbnail") });
            // These three options turn the file name into the title: sea_trip.mp4 loses its
            // extension and its underscore becomes a space, giving "sea trip".
            page.Fields["Upload$cbWistiaUploadFilenameAsTitle"] = "on";
            page.Fields["Upload$cbWistiaVideoUploadTitleRemoveExtenzion"] = "on";
            page.Fields["Upload$cbWistiaVideoUploadTitleReplaceUnderscore"] = "on";
            page.Fields["Upload$tbWistiaVideoWidth"] = "640";
            page.Fields["Upload$tbWistiaVideoHeight"] = "360";
            page.Files["Upload$fuWistiaVideoFileInput"] = new KeyValuePair<string, byte[]>("sea_trip.mp4", new byte[] { 1, 0, 255 });
            page.PostBack("Upload$btnWistiaSingleUpload");

            Assert.Equal("Video saved.", page.Text("Upload_lblWistiaUploadMessage"));
            // The short URL ends with the service's hashed ID, while Info holds the upload ID
            // behind the WistiaUploader_ prefix. The service keeps the file in a folder named by
            // that upload ID.
            string hashedId = Media(gallery, 0, "ShortEmbedUrl").Split('/').Last(), id = Media(gallery, 0, "Info").Replace("WistiaUploader_", "");
            Assert.Equal("sea trip|" + folder + hashedId + ".jpg", Media(gallery, 0, "Title") + "|" + Media(gallery, 0, "ThumbUrl"));
            // The media FileName holds the whole stored shortcode, which carries the entered width
            // and height of 640 by 360.
            Assert.Equal("[edss_wistia id=\"" + hashedId + "\" width=\"640\" height=\"360\" thumb=\"video:91026\" posterheight=\"360\" posterwidth=\"640\" right_container_width=\"640\"]", Media(gallery, 0, "FileName"));
            Assert.True(IsJpeg(folder + hashedId + ".jpg"));
            Assert.Equal(new byte[] { 1, 0, 255 }, File.ReadAllBytes(Path.Combine(site.SiteDir, ".run", "services", "wistia", id, "sea_trip.mp4")));
            // A single upload also queues a scheduler item naming the service, keyed by hashed
            // video ID and media ID.
            Assert.Equal("Wistia", site.Scalar("SELECT VideoService FROM LanraVexGallery_VideoServiceSchedulerItems WHERE VideoID = @p0 AND PictureID = @p1", hashedId, int.Parse(Media(gallery, 0, "MediaID"))));

            // Reads the upload endpoint and the API password that the page hands to its
            // client-side uploader, so the two posts below act like the browser script.
            string address = page.UploadAddress("Upload_btnSaveWistiaVideoUpload", "lvgWistiaFiles"), password = Regex.Match(page.Html, "api_password: \"([^\"]*)\"").Groups[1].Value;
            // Each service response is kept as a JSON object. The array of them is what the page
            // expects back in its hidden field.
            var uploads = new JArray(new[] { "a_1.mp4", "b_2.mp4" }.Select(name => UploadToService(address,
                new MultipartFormDataContent { { new StringContent(password), "api_password" }, { new ByteArrayContent(new byte[] { 5 }), "file", name } })));
            // Filling the hidden field with the service responses lets the save button record both
            // uploads without the page's own script running.
            page.Fields["Upload$hfWistiaUploadedVideos"] = uploads.ToString();
            page.Fields["Upload$rblWistiaVideoThumbnail"] = "SelectAvailable";
            page.PostBack("Upload$btnSaveWistiaVideoUpload");
            // The title options ticked earlier are still in the submitted form, so a_1.mp4 and
            // b_2.mp4 become "a 1" and "b 2".
            Assert.Equal(new[] { "a 1", "b 2" }, new[] { Media(gallery, 1, "Title"), Media(gallery, 2, "Title") });
            // With "SelectAvailable" the third row gets a ready-made image, saved under the free
            // name video_1.jpg.
            Assert.Equal(folder + "video_1.jpg", Media(gallery, 2, "ThumbUrl"));
            Assert.EndsWith((string)uploads[1]["hashed_id"], Media(gallery, 2, "ShortEmbedUrl"));

            // A later single upload still applies the same title options, since the form keeps
            // those checkboxes on.
            page.Fields["Upload$rblWistiaVideoThumbnail"] = "DownloadThumbnail";
            page.Files["Upload$fuWistiaVideoFileInput"] = new KeyValuePair<string, byte[]>("bay_view.mp4", new byte[] { 2 });
            page.PostBack("Upload$btnWistiaSingleUpload");
            Assert.Equal("bay view", Media(gallery, 3, "Title"));
        }

        [Fact]
        public void OneVideoIsUploadedToVimeoAndSeveralUploadedThereByThePageAreRecorded()
        {
            var page = OpenVideoPanels(false, "VimeoVideo", out string folder, out int gallery);
            page.Fields["Upload$rblVimeoVideoThumbnail"] = "0";
            page.PostBack("Upload$rblVimeoVideoThumbnail$1");
            // The upload-thumbnail block is shown inline and the standard-thumbnail block is
            // hidden.
            Assert.Equal(new[] { "inline", "none" }, new[] { Display(page, "divVimeoUploadThumbnail"), Display(page, "divVimeoStandardThumbnail") });
            page.Fields["Upload$rblVimeoVideoThumbnail"] = "2";
            page.Fields["Upload$tbVimeoVideoTitle"] = "Old town";
            page.Fields["Upload$tbVimeoVideoWidth"] = "640";
            page.Fields["Upload$tbVimeoVideoHeight"] = "360";
            page.Files["Upload$fuVimeoVideoFileInput"] = new KeyValuePair<string, byte[]>("town.mp4", new byte[] { 4, 0, 4 });
            page.PostBack("Upload$btnVimeoSingleUpload");

            Assert.Equal("Upload finished.", page.Text("Upload_lblVimeoUploadMessage"));
            // The Vimeo video ID is taken back out of the player address inside the stored iframe
            // markup.
            string id = Regex.Match(Media(gallery, 0, "FileName"), "player\\.vimeo\\.com/video/(\\d+)\"").Groups[1].Value;
            Assert.Contains("<iframe width=\"640\" height=\"360\"", Media(gallery, 0, "FileName"));
            // The short URL is the player address with wmode=transparent appended.
            Assert.Equal("https://player.vimeo.com/video/" + id + "?wmode=transparent", Media(gallery, 0, "ShortEmbedUrl"));
            Assert.Equal("Old town|" + folder + id + ".jpg", Media(gallery, 0, "Title") + "|" + Media(gallery, 0, "ThumbUrl"));
            Assert.True(IsJpeg(folder + id + ".jpg"));
            // The local service stores the uploaded body under the video ID as a file named video,
            // so this confirms the exact bytes were sent.
            Assert.Equal(new byte[] { 4, 0, 4 }, File.ReadAllBytes(Path.Combine(site.SiteDir, ".run", "services", "vimeo", id, "video")));
            Assert.Equal("Vimeo", site.Scalar("SELECT VideoService FROM LanraVexGallery_VideoServiceSchedulerItems WHERE VideoID = @p0 AND PictureID = @p1", id, int.Parse(Media(gallery, 0, "MediaID"))));
            // Uploading also registers the video service scheduler in the site's Schedule.xml,
            // checked through the scheduler type name.
            Assert.Contains(VideoServiceSchedulerController.SchedulerTypeName, File.ReadAllText(Path.Combine(site.SiteDir, "App_Data", "Schedule.xml")));

            // Uses the upload address and the Authorization header value that the page embeds for
            // its script, instead of the defaults.
            string uri = UploadToVimeo(page.UploadAddress("Upload_btnSaveVimeoVideoUpload", "lvgVimeoFiles"), Regex.Match(page.Html, "\"Authorization\": \"([^\"]*)\"").Groups[1].Value);
            // The hidden field takes a JSON array of objects holding the service's video uri and
            // the original file name.
            page.Fields["Upload$hfVimeoUploadedVideos"] = new JArray(new JObject { ["url"] = uri, ["filename"] = "harbour_walk.mp4" }).ToString();
            page.Fields["Upload$rblVimeoVideoThumbnail"] = "1";
            page.Fields["Upload$cbVimeoUploadFilenameAsTitle"] = "on";
            page.Fields["Upload$cbVimeoVideoUploadTitleRemoveExtenzion"] = "on";
            page.Fields["Upload$cbVimeoVideoUploadTitleReplaceUnderscore"] = "on";
            // With title option 2 the cleaned name "harbour walk" is capitalised word by word to
            // "Harbour Walk".
            page.Fields["Upload$rblVimeoVideoUploadTitleOptions"] = "2";
            page.PostBack("Upload$btnSaveVimeoVideoUpload");
            // Thumbnail option 1 gives this row the ready-made image video.jpg.
            Assert.Equal("Harbour Walk|" + folder + "video.jpg", Media(gallery, 1, "Title") + "|" + Media(gallery, 1, "ThumbUrl"));
        }

        [Fact]
        public void ThePreferredVideoServiceNamesTheHostedPanelThatCommunityModeKeeps()
        {
            // Wistia maps to "WistiaVideo", Vimeo to "VimeoVideo" and None to an empty result,
            // matching the values of the upload-type list.
            Assert.Equal(new[] { "WistiaVideo", "VimeoVideo", "" }, new[] { VideoServices.Wistia, VideoServices.Vimeo, VideoServices.None }
                .Select(s => PortalSettingsController.GetPreferredVideoService(new GalleryPortalSettings { PreferedVideoService = s })));

            // Portal 0 prefers none and has a Wistia key: community mode drops the uploads of its own but keeps both hosted services.
            var page = OpenVideoPanels(true, "WistiaVideo", out string folder, out int gallery);
            // Reads only the option values inside the type list's table, in their rendered order.
            var items = Regex.Matches(Regex.Match(page.Html, "<table id=\"Upload_rblVideoUploadTypeSelect\".*?</table>", RegexOptions.Singleline).Value, "value=\"(\\w+)\"")
                .Cast<Match>().Select(m => m.Groups[1].Value);
            // Community mode offers the embed option and both hosted services, in that order, and
            // no other upload type.
            Assert.Equal(new[] { "FlashEmbeed", "WistiaVideo", "VimeoVideo" }, items);
            // The Wistia title label is rendered without display:none, so the Wistia panel is the
            // one showing.
            Assert.DoesNotContain("display:none", Regex.Match(page.Html, "<span id=\"Upload_lblWistiaTitle\"[^>]*>").Value);
            Assert.Contains("Upload$btnWistiaSingleUpload", page.Html);
            // Only the selected hosted panel's single-upload button is rendered, so the Vimeo one
            // is absent.
            Assert.DoesNotContain("Upload$btnVimeoSingleUpload", page.Html);
        }
    }
}
