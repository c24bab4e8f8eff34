// Stand-in for the Flickr and Facebook web services: the users, albums and photos of the data file, the photos' image
// files (JPEGs drawn in the photo's colour, in its size and a small one), and Facebook's sign-in: its dialog sends the
// browser straight back with a code, which the token endpoint trades for the token of the data file's signInUser.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace LanraVexGallery.Services
{
    /// <summary>
    /// Answers a local program's HTTP requests the way Flickr's REST API and Facebook's dialog and
    /// Graph API would, using the flickr and facebook elements of the data passed to the
    /// constructor. Flickr and Facebook return true once they have written an answer, and false for
    /// a request they leave to the caller. Paths outside their REST or graph routes go to
    /// PhotoFile, which calls Program.Jpeg with the photo's color attribute and the size SizeOf
    /// works out. The codes dictionary carries state from the dialog to the token endpoint: the
    /// dialog stores each new code with its redirect address, and a trade needs that same
    /// redirect_uri and then removes the code, so a code can be traded only once. SizeOf keeps the
    /// photo's aspect ratio and rounds down by integer division: a 1000x750 photo is 1000x750 as
    /// "o" and 240x180 as "s".
    /// </summary>
    internal class PhotoServices
    {
        private readonly XElement flickr;
        private readonly XElement facebook;

        /// <summary>
        /// The sign-in codes the dialog handed out and that were not traded yet, with the redirect address each was
        /// given for.
        /// </summary>
        private readonly Dictionary<string, string> codes = new Dictionary<string, string>();

        public PhotoServices(XElement data)
        {
            flickr = data.Element("flickr");
            facebook = data.Element("facebook");
        }

        /// <summary>
        /// GET flickr/services/rest/?method=...&amp;api_key=... (findByUsername, photosets.getList, photosets.getPhotos,
        /// people.getPublicPhotos; a refused call answers "stat" "fail"); GET flickr/photos/{id}_{s|o}.jpg.
        /// </summary>
        public bool Flickr(HttpListenerContext context, string[] path)
        {
            NameValueCollection query = context.Request.QueryString;
            if (context.Request.HttpMethod == "GET" && string.Join("/", path) == "flickr/services/rest")
            {
                XElement user = flickr.Elements("user").FirstOrDefault(u => (string)u.Attribute("nsid") == query["user_id"]);
                int perPage = int.Parse(query["per_page"] ?? "100");
                object answer;
                if (query["api_key"] != (string)flickr.Attribute("apiKey"))
                {
                    answer = FlickrFail(100, "Invalid API Key (Key has invalid format)");
                }
                else if (query["method"] == "flickr.people.findByUsername")
                {
                    user = flickr.Elements("user").FirstOrDefault(u => string.Equals((string)u.Attribute("username"), query["username"], StringComparison.OrdinalIgnoreCase));
                    answer = user == null ? FlickrFail(1, "User not found") : new
                    {
                        user = new { id = (string)user.Attribute("nsid"), nsid = (string)user.Attribute("nsid"), username = new { _content = (string)user.Attribute("username") } },
                        stat = "ok"
                    };
                }
                else if (query["method"] == "flickr.photosets.getList")
                {
                    answer = user == null ? FlickrFail(1, "User not found") : new
                    {
                        photosets = new
                        {
                            photoset = user.Elements("album").Select(album => new
                            {
                                id = (string)album.Attribute("id"),
                                title = new { _content = (string)album.Attribute("title") },
                                photos = album.Elements("photo").Count()
                            })
                        },
                        stat = "ok"
                    };
                }
                else if (query["method"] == "flickr.photosets.getPhotos")
                {
                    XElement album = user?.Elements("album").FirstOrDefault(a => (string)a.Attribute("id") == query["photoset_id"]);
                    answer = album == null ? FlickrFail(1, "Photoset not found") : new
                    {
                        photoset = new { id = (string)album.Attribute("id"), photo = album.Elements("photo").Take(perPage).Select(photo => FlickrPhoto(context, photo)) },
                        stat = "ok"
                    };
                }
                else if (query["method"] == "flickr.people.getPublicPhotos")
                {
                    answer = user == null ? FlickrFail(1, "User not found") : new
                    {
                        photos = new { photo = user.Descendants("photo").Take(perPage).Select(photo => FlickrPhoto(context, photo)) },
                        stat = "ok"
                    };
                }
                else
                {
                    answer = FlickrFail(112, "Method \"" + query["method"] + "\" not found");
                }
                Program.Json(context, 200, answer);
                return true;
            }
            return PhotoFile(context, flickr, path);
        }

        /// <summary>
        /// GET facebook/dialog/oauth (redirects to redirect_uri with a code and the state); GET
        /// facebook/graph/oauth/access_token; GET facebook/graph/me, facebook/graph/{user id}/albums and
        /// facebook/graph/{album id}/photos with access_token (a refused request gets status 400 and an "error");
        /// GET facebook/photos/{id}_{s|o}.jpg.
        /// </summary>
        public bool Facebook(HttpListenerContext context, string[] path)
        {
            NameValueCollection query = context.Request.QueryString;
            string route = string.Join("/", path);
            if (context.Request.HttpMethod != "GET")
            {
                return false;
            }
            if (route == "facebook/dialog/oauth")
            {
                if (query["client_id"] != (string)facebook.Attribute("appId"))
                {
                    Program.Json(context, 400, GraphError(101, "Error validating application. Invalid application ID."));
                    return true;
                }
                string code = Guid.NewGuid().ToString("N");
                string redirect = query["redirect_uri"];
                codes[code] = redirect;
                context.Response.Redirect(redirect + (redirect.Contains("?") ? "&" : "?") + "code=" + code + "&state=" + Uri.EscapeDataString(query["state"] ?? ""));
                return true;
            }
            if (route == "facebook/graph/oauth/access_token")
            {
                string redirect;
                if (query["client_id"] != (string)facebook.Attribute("appId") || query["client_secret"] != (string)facebook.Attribute("appSecret"))
                {
                    Program.Json(context, 400, GraphError(1, "Error validating client secret."));
                }
                else if (!codes.TryGetValue(query["code"] ?? "", out redirect) || redirect != query["redirect_uri"])
                {
                    Program.Json(context, 400, GraphError(100, "Invalid verification code format."));
                }
                else
                {
                    codes.Remove(query["code"]);
                    XElement signedIn = facebook.Elements("user").First(u => (string)u.Attribute("id") == (string)facebook.Attribute("signInUser"));
                    Program.Json(context, 200, new { access_token = (string)signedIn.Attribute("token"), token_type = "bearer" });
                }
                return true;
            }
            bool graphRoute = route == "facebook/graph/me" || (path.Length == 4 && path[1] == "graph" && (path[3] == "albums" || path[3] == "photos"));
            if (!graphRoute)
            {
                return PhotoFile(context, facebook, path);
            }

            XElement user = facebook.Elements("user").FirstOrDefault(u => (string)u.Attribute("token") == query["access_token"]);
            XElement album = user?.Elements("album").FirstOrDefault(a => (string)a.Attribute("id") == path[2]);
            if (user == null)
            {
                Program.Json(context, 400, GraphError(190, "Invalid OAuth access token."));
            }
            else if (route == "facebook/graph/me")
            {
                Program.Json(context, 200, new { id = (string)user.Attribute("id"), name = (string)user.Attribute("name") });
            }
            else if (path[3] == "albums" && path[2] == (string)user.Attribute("id"))
            {
                Program.Json(context, 200, new
                {
                    data = user.Elements("album").Select(a => new { id = (string)a.Attribute("id"), name = (string)a.Attribute("name") })
                });
            }
            else if (path[3] == "photos" && album != null)
            {
                Program.Json(context, 200, new
                {
                    data = album.Elements("photo").Select(photo => new
                    {
                        id = (string)photo.Attribute("id"),
                        name = (string)photo.Attribute("name"),
                        picture = PhotoUrl(context, "facebook", photo, "s"),
                        images = new[] { "o", "s" }.Select(size => new { width = SizeOf(photo, size).Width, height = SizeOf(photo, size).Height, source = PhotoUrl(context, "facebook", photo, size) })
                    })
                });
            }
            else
            {
                Program.Json(context, 400, GraphError(100, "Unsupported get request. Object with ID '" + path[2] + "' does not exist or cannot be loaded with this token."));
            }
            return true;
        }

        private static object FlickrPhoto(HttpListenerContext context, XElement photo)
        {
            Size small = SizeOf(photo, "s");
            Size original = SizeOf(photo, "o");
            return new
            {
                id = (string)photo.Attribute("id"),
                title = (string)photo.Attribute("title"),
                url_s = PhotoUrl(context, "flickr", photo, "s"),
                width_s = small.Width,
                height_s = small.Height,
                url_o = PhotoUrl(context, "flickr", photo, "o"),
                width_o = original.Width,
                height_o = original.Height
            };
        }

        private static object FlickrFail(int code, string message)
        {
            return new { stat = "fail", code, message };
        }

        private static object GraphError(int code, string message)
        {
            return new { error = new { message, type = "OAuthException", code } };
        }

        /// <summary>
        /// The address of the photo's image file in size "o" (its own size) or "s" (at most 240 pixels wide).
        /// </summary>
        private static string PhotoUrl(HttpListenerContext context, string service, XElement photo, string size)
        {
            return Program.BaseUrl(context) + "/" + service + "/photos/" + (string)photo.Attribute("id") + "_" + size + ".jpg";
        }

        private static Size SizeOf(XElement photo, string size)
        {
            int width = (int)photo.Attribute("width");
            int height = (int)photo.Attribute("height");
            int shown = size == "o" ? width : Math.Min(240, width);
            return new Size(shown, height * shown / width);
        }

        /// <summary>
        /// GET {service}/photos/{id}_{s|o}.jpg: the image file of one of the service's photos.
        /// </summary>
        private static bool PhotoFile(HttpListenerContext context, XElement service, string[] path)
        {
            Match file = Regex.Match(path.Length == 3 && path[1] == "photos" ? path[2] : "", "^(.+)_([so])\\.jpg$");
            XElement photo = service.Descendants("photo").FirstOrDefault(p => (string)p.Attribute("id") == file.Groups[1].Value);
            if (context.Request.HttpMethod != "GET" || !file.Success || photo == null)
            {
                return false;
            }
            Size size = SizeOf(photo, file.Groups[2].Value);
            Program.Jpeg(context, size.Width, size.Height, ColorTranslator.FromHtml((string)photo.Attribute("color")));
            return true;
        }
    }
}
