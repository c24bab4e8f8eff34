// Stand-in for the Wistia and Vimeo web services: they take a video upload (kept in the service's upload folder,
// one numbered folder per video), report an uploaded video's data and serve its thumbnail, a JPEG whose colour is
// computed from the video's id. The password and token they accept are in the data file.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace LanraVexGallery.Services
{
    /// <summary>
    /// Serves the Wistia and Vimeo calls from local state. An upload is stored as it came and
    /// reported at once. Its number is one more than the count of folders already there, so the
    /// first upload is 1. The stored bytes are never read again. Each thumbnail is a flat image
    /// drawn on request, not a frame taken from the video as Wistia and Vimeo give.
    /// </summary>
    internal class VideoServices
    {
        private readonly string wistiaPassword;
        private readonly string vimeoToken;
        private readonly string wistiaFolder;
        private readonly string vimeoFolder;

        public VideoServices(XElement data, string uploadFolder)
        {
            wistiaPassword = (string)data.Element("wistia").Attribute("apiPassword");
            vimeoToken = (string)data.Element("vimeo").Attribute("token");
            wistiaFolder = Directory.CreateDirectory(Path.Combine(uploadFolder, "wistia")).FullName;
            vimeoFolder = Directory.CreateDirectory(Path.Combine(uploadFolder, "vimeo")).FullName;
        }

        /// <summary>
        /// POST wistia/upload (multipart: api_password, file); GET wistia/v1/medias/{hashed_id}.json?api_password=;
        /// GET wistia/thumbnails/{hashed_id}.jpg.
        /// </summary>
        public bool Wistia(HttpListenerContext context, string[] path)
        {
            if (context.Request.HttpMethod == "POST" && path.Length == 2 && path[1] == "upload")
            {
                // The body is read as Latin-1, which keeps every byte as one character, so the file part's bytes survive.
                Encoding latin1 = Encoding.GetEncoding(28591);
                string body = latin1.GetString(Program.ReadBody(context));
                string boundary = "--" + Regex.Match(context.Request.ContentType, "boundary=\"?([^\";]+)").Groups[1].Value;
                string password = null, fileName = null, file = null;
                foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
                {
                    int headersEnd = part.IndexOf("\r\n\r\n");
                    if (headersEnd < 0)
                    {
                        continue;
                    }
                    string headers = Encoding.UTF8.GetString(latin1.GetBytes(part.Substring(0, headersEnd)));
                    string value = part.Substring(headersEnd + 4);
                    value = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
                    string name = Regex.Match(headers, "\\bname=\"?([^\";\r\n]*)").Groups[1].Value;
                    if (name == "api_password")
                    {
                        password = value;
                    }
                    else if (name == "file")
                    {
                        fileName = Path.GetFileName(Regex.Match(headers, "\\bfilename=\"?([^\";\r\n]*)").Groups[1].Value);
                        file = value;
                    }
                }
                if (password != wistiaPassword || file == null)
                {
                    Program.Json(context, 200, new { type = "error", message = password != wistiaPassword ? "Invalid api_password" : "No file" });
                    return true;
                }
                int id = Directory.GetDirectories(wistiaFolder).Length + 1;
                File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(wistiaFolder, id.ToString())).FullName, fileName), latin1.GetBytes(file));
                Program.Json(context, 200, new { id, hashed_id = HashedId(id), type = "Video", filename = fileName, thumbnail = WistiaThumbnail(context, HashedId(id)) });
                return true;
            }
            if (context.Request.HttpMethod == "GET" && path.Length == 4 && path[1] == "v1" && path[2] == "medias" && path[3].EndsWith(".json"))
            {
                string hashedId = path[3].Substring(0, path[3].Length - 5);
                string folder = Directory.GetDirectories(wistiaFolder).FirstOrDefault(f => HashedId(int.Parse(Path.GetFileName(f))) == hashedId);
                if (context.Request.QueryString["api_password"] != wistiaPassword)
                {
                    Program.Json(context, 401, new { error = "Invalid api_password" });
                }
                else if (folder == null)
                {
                    Program.Json(context, 404, new { error = "Media not found" });
                }
                else
                {
                    Program.Json(context, 200, new
                    {
                        id = int.Parse(Path.GetFileName(folder)),
                        hashed_id = hashedId,
                        name = Path.GetFileName(Directory.GetFiles(folder)[0]),
                        type = "Video",
                        thumbnail = WistiaThumbnail(context, hashedId)
                    });
                }
                return true;
            }
            if (context.Request.HttpMethod == "GET" && path.Length == 3 && path[1] == "thumbnails" && path[2].EndsWith(".jpg"))
            {
                Program.Jpeg(context, 320, 180, ColorOf(Path.GetFileNameWithoutExtension(path[2])));
                return true;
            }
            return false;
        }

        /// <summary>
        /// POST vimeo/me/videos (the video's bytes); GET vimeo/videos/{id}; both with "Authorization: bearer {token}".
        /// GET vimeo/thumbnails/{id}_{width}.jpg.
        /// </summary>
        public bool Vimeo(HttpListenerContext context, string[] path)
        {
            bool authorized = string.Equals(context.Request.Headers["Authorization"], "bearer " + vimeoToken, StringComparison.OrdinalIgnoreCase);
            if (context.Request.HttpMethod == "POST" && path.Length == 3 && path[1] == "me" && path[2] == "videos")
            {
                byte[] video = Program.ReadBody(context);
                if (!authorized)
                {
                    Program.Json(context, 401, new { error = "A valid user token must be passed." });
                    return true;
                }
                int id = Directory.GetDirectories(vimeoFolder).Length + 1;
                File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(vimeoFolder, id.ToString())).FullName, "video"), video);
                Program.Json(context, 201, new { uri = "/videos/" + id });
                return true;
            }
            if (context.Request.HttpMethod == "GET" && path.Length == 3 && path[1] == "videos")
            {
                if (!authorized)
                {
                    Program.Json(context, 401, new { error = "A valid user token must be passed." });
                }
                else if (!Directory.Exists(Path.Combine(vimeoFolder, path[2])))
                {
                    Program.Json(context, 404, new { error = "The requested video couldn't be found." });
                }
                else
                {
                    Program.Json(context, 200, new
                    {
                        uri = "/videos/" + path[2],
                        pictures = new
                        {
                            sizes = new[] { 100, 640 }.Select(width => new
                            {
                                width,
                                height = width * 9 / 16,
                                link = Program.BaseUrl(context) + "/vimeo/thumbnails/" + path[2] + "_" + width + ".jpg"
                            })
                        }
                    });
                }
                return true;
            }
            Match thumbnail = Regex.Match(context.Request.Url.AbsolutePath, "^/vimeo/thumbnails/([^/]+)_([0-9]+)\\.jpg$");
            if (context.Request.HttpMethod == "GET" && thumbnail.Success)
            {
                int width = int.Parse(thumbnail.Groups[2].Value);
                Program.Jpeg(context, width, width * 9 / 16, ColorOf(thumbnail.Groups[1].Value));
                return true;
            }
            return false;
        }

        private static object WistiaThumbnail(HttpListenerContext context, string hashedId)
        {
            return new { url = Program.BaseUrl(context) + "/wistia/thumbnails/" + hashedId + ".jpg", width = 320, height = 180 };
        }

        /// <summary>
        /// Wistia's ten-character id of the upload numbered id.
        /// </summary>
        private static string HashedId(int id)
        {
            ulong value = unchecked((ulong)id * 0x9E3779B97F4A7C15UL);
            StringBuilder hashed = new StringBuilder();
            for (int i = 0; i < 10; i++)
            {
                hashed.Insert(0, "0123456789abcdefghijklmnopqrstuvwxyz"[(int)(value % 36)]);
                value /= 36;
            }
            return hashed.ToString();
        }

        private static Color ColorOf(string videoId)
        {
            int hash = 17;
            foreach (char c in videoId)
            {
                hash = unchecked(hash * 31 + c);
            }
            return Color.FromArgb(hash & 0xFF, (hash >> 8) & 0xFF, (hash >> 16) & 0xFF);
        }
    }
}
