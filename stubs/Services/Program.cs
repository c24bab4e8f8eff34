// Stand-in for the outside web services that the gallery talks to and that can't be reached here: Wistia and Vimeo
// (video uploads, a video's data, thumbnails; VideoServices.cs) and Flickr and Facebook (users, albums, photos and
// Facebook's sign-in; PhotoServices.cs). One small HTTP service on 127.0.0.1 serves all four, each under its own first
// path segment. It answers only the requests the gallery makes, computed from the request, the data file
// (services.xml) and the uploads it keeps in its folder.
// Usage: mono Services.exe PORT DATA_FILE UPLOAD_FOLDER
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace LanraVexGallery.Services
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            XElement data = XDocument.Load(args[1]).Root;
            VideoServices videos = new VideoServices(data, args[2]);
            PhotoServices photos = new PhotoServices(data);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/');
                // The site's page sends its uploads here from another port: the browser lets it read only answers
                // that allow its origin.
                context.Response.AddHeader("Access-Control-Allow-Origin", "*");
                try
                {
                    bool answered = context.Request.HttpMethod == "OPTIONS" ? Preflight(context)
                        : path[0] == "wistia" ? videos.Wistia(context, path)
                        : path[0] == "vimeo" ? videos.Vimeo(context, path)
                        : path[0] == "flickr" ? photos.Flickr(context, path)
                        : path[0] == "facebook" && photos.Facebook(context, path);
                    if (!answered)
                    {
                        Json(context, 404, new { error = "No such endpoint" });
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        /// <summary>
        /// Answers a browser's question before a request with other headers (Vimeo's upload with its token).
        /// </summary>
        private static bool Preflight(HttpListenerContext context)
        {
            context.Response.AddHeader("Access-Control-Allow-Methods", "GET, POST");
            context.Response.AddHeader("Access-Control-Allow-Headers", "Authorization, Content-Type");
            context.Response.StatusCode = 204;
            return true;
        }

        public static void Json(HttpListenerContext context, int status, object value)
        {
            Send(context, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)));
        }

        /// <summary>
        /// Answers with a JPEG of the given size in one colour.
        /// </summary>
        public static void Jpeg(HttpListenerContext context, int width, int height, Color color)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (MemoryStream jpeg = new MemoryStream())
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(color);
                }
                bitmap.Save(jpeg, ImageFormat.Jpeg);
                Send(context, 200, "image/jpeg", jpeg.ToArray());
            }
        }

        /// <summary>
        /// This service's own address, as the request named it, e.g. "http://127.0.0.1:8082".
        /// </summary>
        public static string BaseUrl(HttpListenerContext context)
        {
            return context.Request.Url.GetLeftPart(UriPartial.Authority);
        }

        public static byte[] ReadBody(HttpListenerContext context)
        {
            using (MemoryStream body = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(body);
                return body.ToArray();
            }
        }

        private static void Send(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
