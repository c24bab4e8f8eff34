using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace LanraVex.Modules.LanraVexGallery.Tests
{
    /// <summary>
    /// One example site per test run, started with host/start.sh on a free port in a folder of its own.
    /// </summary>
    public sealed class SiteFixture : IDisposable
    {
        public string Root { get; }
        public string SiteDir { get; }
        public string Url { get; }
        public string ConnectionString { get; }

        public SiteFixture()
        {
            Root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(Root, "LanraVexGallery.slnx"))) Root = Path.GetDirectoryName(Root);
            SiteDir = Path.Combine(Path.GetTempPath(), "lvg-site-" + Guid.NewGuid().ToString("N"));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string log = SiteDir + ".log";
            Shell($"SITE_DIR='{SiteDir}' NO_BUILD=1 '{Root}/host/start.sh' {port} > '{log}' 2>&1");
            string[] lines = File.ReadAllLines(log);
            Url = lines[lines.Length - 1].Trim();
            Assert.StartsWith("http://127.0.0.1:", Url);
            ConnectionString = "Data Source=" + Path.Combine(SiteDir, "App_Data", "LanraVexGallery.db");
        }

        /// <summary>The first value of a query on the site's database.</summary>
        public object Scalar(string sql, params object[] values)
        {
            using (var connection = new Mono.Data.Sqlite.SqliteConnection(ConnectionString))
            using (var command = new Mono.Data.Sqlite.SqliteCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        /// <summary>The rows of a query on the site's database.</summary>
        public System.Data.DataTable Rows(string sql, params object[] values)
        {
            using (var connection = new Mono.Data.Sqlite.SqliteConnection(ConnectionString))
            using (var command = new Mono.Data.Sqlite.SqliteCommand(sql, connection))
            using (var adapter = new Mono.Data.Sqlite.SqliteDataAdapter(command))
            {
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                var table = new System.Data.DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        public void Dispose() => Shell($"'{Root}/host/stop.sh' '{SiteDir}'; rm -rf '{SiteDir}' '{SiteDir}.log'");

        private static void Shell(string command)
        {
            var psi = new ProcessStartInfo("bash", "-c \"" + command.Replace("\"", "\\\"") + "\"") { UseShellExecute = false };
            using (var p = Process.Start(psi)) p.WaitForExit();
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture> { }

    /// <summary>
    /// Drives the site the way a browser does: reads the form's fields and posts them back.
    /// </summary>
    public sealed class Browser
    {
        private readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        private string url;
        public string Html { get; private set; }
        public Dictionary<string, string> Fields { get; } = new Dictionary<string, string>();

        /// <summary>The files to post with the next postback, by input name: the file's name and bytes.</summary>
        public Dictionary<string, KeyValuePair<string, byte[]>> Files { get; } = new Dictionary<string, KeyValuePair<string, byte[]>>();

        public Browser Get(string address)
        {
            url = address;
            return Load(http.GetAsync(address).Result);
        }

        /// <summary>Posts the form back as if the control named eventTarget raised its event.</summary>
        public Browser PostBack(string eventTarget, string eventArgument = "")
        {
            Fields["__EVENTTARGET"] = eventTarget;
            Fields["__EVENTARGUMENT"] = eventArgument;
            var form = new MultipartFormDataContent();
            foreach (var f in Fields) form.Add(new StringContent(f.Value), f.Key);
            foreach (var f in Files) form.Add(new ByteArrayContent(f.Value.Value), f.Key, f.Value.Key);
            Files.Clear();
            return Load(http.PostAsync(url, form).Result);
        }

        /// <summary>Posts one file to another address of the site (an upload handler), as a client-side uploader does.</summary>
        public void PostFile(string address, string fileName, byte[] data)
        {
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(data), "file", fileName);
            var response = http.PostAsync(address, form).Result;
            Assert.True(response.IsSuccessStatusCode, response.Content.ReadAsStringAsync().Result);
        }

        private Browser Load(HttpResponseMessage response)
        {
            Html = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.IsSuccessStatusCode, Regex.Replace(Html, "<style.*?</style>|<[^>]+>", "", RegexOptions.Singleline).Trim());
            Fields.Clear();
            foreach (Match m in Regex.Matches(Html, @"<input\b[^>]*>"))
            {
                string type = Attr(m.Value, "type") ?? "text", name = Attr(m.Value, "name");
                if (name == null || type == "submit" || type == "image" || type == "button" || type == "file") continue;
                if ((type == "checkbox" || type == "radio") && !m.Value.Contains("checked")) continue;
                Fields[name] = Attr(m.Value, "value") ?? (type == "checkbox" ? "on" : "");
            }
            foreach (Match m in Regex.Matches(Html, @"<select\b([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                string chosen = null;
                foreach (Match o in Regex.Matches(m.Groups[2].Value, @"<option\b[^>]*>"))
                    if (chosen == null || o.Value.Contains("selected=")) chosen = Attr(o.Value, "value");
                if (chosen != null) Fields[Attr(m.Groups[1].Value, "name")] = chosen;
            }
            foreach (Match m in Regex.Matches(Html, @"<textarea\b([^>]*)>(.*?)</textarea>", RegexOptions.Singleline))
                Fields[Attr(m.Groups[1].Value, "name")] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            return this;
        }

        /// <summary>
        /// The name prefix of the grid row (e.g. "Upload$gvCategories$ctl03") whose field named field holds value.
        /// </summary>
        public string Row(string grid, string field, object value)
        {
            string pattern = "name=\"(Upload\\$" + grid + "\\$ctl\\d+)\\$" + field + "\" value=\"" + value + "\"";
            var pages = Regex.Matches(Html, "__doPostBack\\(&#39;Upload\\$" + grid + "&#39;,&#39;(Page\\$\\d+)&#39;\\)");
            for (int i = 0; !Regex.IsMatch(Html, pattern) && i < pages.Count; i++) PostBack("Upload$" + grid, pages[i].Groups[1].Value);
            Match m = Regex.Match(Html, pattern);
            Assert.True(m.Success, grid + " has no row with " + field + " = " + value);
            return m.Groups[1].Value;
        }

        /// <summary>
        /// The address that the page's script sends each file chosen in the input to when the button is clicked, before
        /// the button's postback; the input takes several files.
        /// </summary>
        public string UploadAddress(string button, string input)
        {
            Assert.Matches("<input (?=[^>]*\\bid=\"" + input + "\")(?=[^>]*\\bmultiple=)", Html);
            Assert.Contains("function lvgSendFiles(", Html);
            Match call = Regex.Match(Html, "lvgSendFiles\\(\"" + button + "\", \"" + input + "\", \"[^\"]*\", function \\(file\\) \\{\\s*return \\w+\\(\"([^\"]+)\"");
            Assert.True(call.Success, button + " sends no files chosen in " + input);
            return new Uri(new Uri(url), call.Groups[1].Value).ToString();
        }

        /// <summary>The inner text of the element with the given id.</summary>
        public string Text(string id)
        {
            Match m = Regex.Match(Html, "<(\\w+)[^>]*\\bid=\"" + Regex.Escape(id) + "\"[^>]*>(.*?)</\\1>", RegexOptions.Singleline);
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[2].Value) : null;
        }

        private static string Attr(string tag, string name)
        {
            Match m = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"");
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
        }
    }

    /// <summary>
    /// The steps that most jobs start with, done through the page as an editor does them.
    /// </summary>
    public static class Jobs
    {
        public static string NewName(string prefix) => prefix + " " + Guid.NewGuid().ToString("N");

        /// <summary>The control's text for the key (".Text" is added to a key without a dot).</summary>
        public static string Resx(SiteFixture site, string key)
        {
            var resx = System.Xml.Linq.XDocument.Load(Path.Combine(site.Root, "src", "App_LocalResources", "upload.ascx.resx"));
            key = key.Contains(".") ? key : key + ".Text";
            foreach (var data in resx.Root.Elements("data"))
                if ((string)data.Attribute("name") == key) return data.Element("value").Value;
            return null;
        }

        /// <summary>
        /// Writes "||roleId||" for each ticked View and Edit box of the role grid into the hidden fields named
        /// hiddenFields + "View" / "Edit", as the page's script does when a permissions save button is clicked.
        /// </summary>
        public static void WriteRoles(Browser page, string grid, string hiddenFields)
        {
            Assert.Contains("function lvgWriteRoles(", page.Html);
            Assert.Contains("lvgWriteRoles(\"Upload_" + grid + "\", \"Upload_" + hiddenFields + "View\", \"Upload_" + hiddenFields + "Edit\")", page.Html);
            string view = "", edit = "";
            foreach (Match row in Regex.Matches(page.Html, "name=\"(Upload\\$" + grid + "\\$ctl\\d+)\\$hfRoleID\" value=\"(-?\\d+)\""))
                foreach (string field in page.Fields.Keys)
                    if (field.StartsWith(row.Groups[1].Value + "$"))
                    {
                        if (field.EndsWith("ViewRole")) view += "||" + row.Groups[2].Value + "||";
                        if (field.EndsWith("EditRole")) edit += "||" + row.Groups[2].Value + "||";
                    }
            page.Fields["Upload$" + hiddenFields + "View"] = view;
            page.Fields["Upload$" + hiddenFields + "Edit"] = edit;
        }

        /// <summary>Adds a category and returns its id.</summary>
        public static int AddCategory(SiteFixture site, Browser page, string title)
        {
            page.Fields["Upload$tbCatName"] = title;
            page.PostBack("Upload$btnAddcat");
            return Convert.ToInt32(site.Scalar("SELECT MAX(Category_ID) FROM LanraVexGallery_Categories WHERE Title = @p0", title));
        }

        /// <summary>Adds a category and opens it: the page shows its galleries.</summary>
        public static int OpenNewCategory(SiteFixture site, Browser page)
        {
            int id = AddCategory(site, page, NewName("Category"));
            page.PostBack(page.Row("gvCategories", "hfCategoryId", id) + "$lbCategorySelect");
            return id;
        }

        /// <summary>Adds a gallery to the open category and returns its id.</summary>
        public static int AddGallery(SiteFixture site, Browser page, string title)
        {
            page.Fields["Upload$tbAddGallery"] = title;
            page.PostBack("Upload$btnAddGallery");
            return Convert.ToInt32(site.Scalar("SELECT MAX(Gallery_ID) FROM LanraVexGallery_Galleries WHERE Title = @p0", title));
        }

        /// <summary>Adds a category and a gallery and opens the gallery's media manager.</summary>
        public static int OpenNewGallery(SiteFixture site, Browser page)
        {
            OpenNewCategory(site, page);
            int id = AddGallery(site, page, NewName("Gallery"));
            page.PostBack(page.Row("gvGalleries", "hfRowGalleryID", id) + "$lbGallerySelect");
            return id;
        }

        /// <summary>Opens module 3 (community mode) and the category of the gallery from its menu.</summary>
        public static Browser OpenCommunityCategory(SiteFixture site, int gallery)
        {
            var page = new Browser().Get(site.Url + "?mid=3");
            string category = (string)site.Scalar("SELECT c.Title FROM LanraVexGallery_Categories c JOIN LanraVexGallery_Galleries g ON g.Category_ID = c.Category_ID WHERE g.Gallery_ID = @p0", gallery);
            return page.PostBack(Regex.Match(page.Html, "(Upload\\$repCommunityModeCats\\$ctl\\d+\\$lbTitle)[^>]*>" + category).Groups[1].Value);
        }

        /// <summary>Uploads one image from the computer into the open gallery and returns its media id.</summary>
        public static int UploadImage(SiteFixture site, Browser page, string title, string tags = "")
        {
            page.Fields["Upload$tbImageTitle"] = title;
            page.Fields["Upload$tbxSingleUploadPictureTags"] = tags;
            page.Files["Upload$fuImageUpload"] = new KeyValuePair<string, byte[]>(Guid.NewGuid().ToString("N") + ".jpg", ImageHelperTests.Jpeg(60, 40));
            page.PostBack("Upload$btnSingleImageUpload");
            return Convert.ToInt32(site.Scalar("SELECT MAX(MediaID) FROM LanraVexGallery_Media WHERE Title = @p0", title));
        }
    }

    /// <summary>
    /// A new database made from the shipped schema, which DataAcess uses while the test runs.
    /// </summary>
    public abstract class TempDatabase : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "lvg-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly string previous = DataAcess.ConnectionString;

        protected TempDatabase()
        {
            DataAcess.ConnectionString = "Data Source=" + file;
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "LanraVexGallery.slnx"))) root = Path.GetDirectoryName(root);
            using (var connection = new Mono.Data.Sqlite.SqliteConnection(DataAcess.ConnectionString))
            using (var command = new Mono.Data.Sqlite.SqliteCommand(File.ReadAllText(Path.Combine(root, "src", "Schema", "LanraVexGallery.sql")), connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        public virtual void Dispose()
        {
            DataAcess.ConnectionString = previous;
            File.Delete(file);
        }
    }
}
