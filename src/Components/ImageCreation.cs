using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Makes the gallery's thumbnails, resized copies and watermarks. Path arguments named
    /// homeDirectoryMapPath / homeDirectory are a physical folder and its virtual path, both ending with
    /// the separator: the portal's home folder, where a gallery's media are in
    /// LanraVexGallery/&lt;categoryId&gt;/&lt;galleryId&gt;/. Viewer thumbnails are written to
    /// ViewerThumbs/&lt;configuration id&gt;/ under that folder; the members return virtual paths.
    /// </summary>
    public static class ImageCreation
    {
        private const string MainThumbPrefix = "thumb_";
        private const string ViewerThumbFolder = "ViewerThumbs/";
        private const string SSTNPrefix = "SSTN_";
        private const int DefaultQuality = 95;
        private static readonly Random random = new Random();

        // How a viewer thumbnail takes its part of the image.
        private enum Crop
        {
            Fit,
            Vertical,
            Centre,
            Random
        }

        /// <summary>
        /// Makes the viewer thumbnails of one image for every thumbnail configuration of its gallery (kept
        /// beside the image) and records each, replacing the media's earlier records. thumbUrl and
        /// smallThumbUrl are the first configuration's thumbnail and small (SSTN) thumbnail, "" when none is
        /// made; imageThumbUrl gives back imageUrl.
        /// </summary>
        public static void GenerateAllThumbsForImage(int portalId, string controlPath, int galleryId, int mediaId, string imageUrl, out string thumbUrl, out string imageThumbUrl, out string smallThumbUrl)
        {
            thumbUrl = "";
            imageThumbUrl = imageUrl;
            smallThumbUrl = "";
            DataAcess.DeleteThumbsData(mediaId, galleryId);
            foreach (DataRow row in DataAcess.GetThumbs(galleryId).Tables[0].Rows)
            {
                string source = Normalise(MapPath(imageUrl));
                string folderMapPath = Path.GetDirectoryName(source) + Path.DirectorySeparatorChar;
                string folder = imageUrl.Substring(0, imageUrl.LastIndexOf('/') + 1);
                int id = Convert.ToInt32(row[0]);
                int height = Convert.ToInt32(row[4]);
                int smallWidth = Convert.ToInt32(row[5]);
                int smallHeight = Convert.ToInt32(row[6]);
                bool cropVertical = (bool)row[8];
                bool cropSquare = (bool)row[9];
                bool grayScale = row[13].ToString() == "1";
                int cornerRadius = Convert.ToInt32(row["SSTNCornerRadius"]);
                bool transparent = (bool)row["TransparentBackground"];

                string thumb = ViewerThumb(folderMapPath, folder, source, id, "", Convert.ToInt32(row[3]), height, cropSquare ? Crop.Centre : cropVertical ? Crop.Vertical : Crop.Fit, grayScale, 0, transparent, DefaultQuality);
                string small = row[7].ToString() == "" ? "" : ViewerThumb(folderMapPath, folder, source, id, SSTNPrefix, smallWidth, smallHeight, Crop.Centre, grayScale, cornerRadius, transparent, DefaultQuality);
                DataAcess.InsertViewerThumbData(mediaId, galleryId, thumb, 0, height, smallWidth, smallHeight, small, cropVertical, cropSquare, cornerRadius);
                if (thumbUrl == "")
                {
                    thumbUrl = thumb;
                    smallThumbUrl = small;
                }
            }
        }

        /// <summary>
        /// Makes the gallery's thumbnail of the file fileName of the gallery, fitted in width x height with
        /// its aspect kept, in the gallery's folder under the image's name with "thumb_" in front.
        /// </summary>
        public static string GenerateMainThumb(string homeDirectoryMapPath, string homeDirectory, string fileName, int categoryId, int galleryId, int width, int height)
        {
            string folder = GalleryFolder(categoryId, galleryId);
            using (Image source = Open(homeDirectoryMapPath + folder + fileName))
            {
                Size size = Fit(source, width, height);
                Bitmap thumb = Draw(source, new Rectangle(Point.Empty, source.Size), size.Width, size.Height, false, 0, true);
                return Save(thumb, source.RawFormat, DefaultQuality, homeDirectoryMapPath, homeDirectory, folder + MainThumbPrefix + fileName);
            }
        }

        /// <summary>
        /// Writes a copy of the gallery's file fileName fitted in width x height with its aspect kept, named
        /// with ZENVELIOConst.MainSizeFileNameExtension before the extension. Returns
        /// ConstantStrings.NoResizeNecessary when the image already fits.
        /// </summary>
        public static string ResizeMainImage(string homeDirectoryMapPath, string homeDirectory, string fileName, int categoryId, int galleryId, int width, int height)
        {
            string folder = GalleryFolder(categoryId, galleryId);
            using (Image source = Open(homeDirectoryMapPath + folder + fileName))
            {
                if (source.Width <= width && source.Height <= height)
                {
                    return ConstantStrings.NoResizeNecessary;
                }
                Size size = Fit(source, width, height);
                Bitmap resized = Draw(source, new Rectangle(Point.Empty, source.Size), size.Width, size.Height, false, 0, true);
                return Save(resized, source.RawFormat, DefaultQuality, homeDirectoryMapPath, homeDirectory, folder + fileName.Insert(fileName.LastIndexOf('.'), ZENVELIOConst.MainSizeFileNameExtension));
            }
        }

        /// <summary>
        /// Draws the watermark image (its virtual path) on the image at imageUrl, in place: size is the
        /// watermark's width in percent of the image's, transparency 0 (opaque) to 1, and position names
        /// the side(s) it keeps to ("Top"/"Bottom", "Left"/"Right"; centred otherwise).
        /// </summary>
        public static void AddWatermark(string imageUrl, string watermark, float transparency, string position, int size)
        {
            string path = MapPath(imageUrl);
            using (Image image = Open(path))
            using (Image mark = Open(MapPath(watermark)))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                Bitmap result = new Bitmap(image);
                int width = image.Width * size / 100;
                int height = mark.Height * width / mark.Width;
                int x = position.Contains("Left") ? 0 : position.Contains("Right") ? image.Width - width : (image.Width - width) / 2;
                int y = position.Contains("Top") ? 0 : position.Contains("Bottom") ? image.Height - height : (image.Height - height) / 2;
                attributes.SetColorMatrix(new ColorMatrix { Matrix33 = 1 - transparency });
                using (Graphics graphics = Graphics.FromImage(result))
                {
                    graphics.DrawImage(mark, new Rectangle(x, y, width, height), 0, 0, mark.Width, mark.Height, GraphicsUnit.Pixel, attributes);
                }
                SaveAs(result, image.RawFormat, DefaultQuality, path);
            }
        }

        /// <summary>
        /// The viewer thumbnail: the image fitted in width x height with its aspect kept.
        /// </summary>
        public static string GenerateViewerThumb(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int id, string thumbType, int width, int height, string prefix, int thumbMethod, bool transparent, int quality)
        {
            return ViewerThumb(homeDirectoryMapPath, homeDirectory, sourceMapPath, id, prefix, width, height, Crop.Fit, false, 0, transparent, quality);
        }

        /// <summary>
        /// The viewer thumbnail of a vertical image cut to width x height from its top; other images are fitted.
        /// </summary>
        public static string CropVerticalImage(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int id, string thumbType, int width, int height, string prefix, int thumbMethod, bool transparent, int quality)
        {
            return ViewerThumb(homeDirectoryMapPath, homeDirectory, sourceMapPath, id, prefix, width, height, Crop.Vertical, false, 0, transparent, quality);
        }

        /// <summary>
        /// The viewer thumbnail filled to exactly width x height, cut from the middle of the image.
        /// </summary>
        public static string SmartResizeAndCrop(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int id, string thumbType, int width, int height, string prefix, int thumbMethod, bool transparent, int quality)
        {
            return ViewerThumb(homeDirectoryMapPath, homeDirectory, sourceMapPath, id, prefix, width, height, Crop.Centre, false, 0, transparent, quality);
        }

        public static void SmartResizeAndCrop2(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int id, string thumbType, int width, int height, string prefix, bool transparent, int quality)
        {
            ViewerThumb(homeDirectoryMapPath, homeDirectory, sourceMapPath, id, prefix, width, height, Crop.Centre, false, 0, transparent, quality);
        }

        public static void SmartResizeAndCrop2GrayScale(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int id, string thumbType, int width, int height, string prefix, bool transparent, int quality)
        {
            ViewerThumb(homeDirectoryMapPath, homeDirectory, sourceMapPath, id, prefix, width, height, Crop.Centre, true, 0, transparent, quality);
        }

        public static string SmartResizeAndCropGrayScale(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int id, string thumbType, int width, int height, string prefix)
        {
            return ViewerThumb(homeDirectoryMapPath, homeDirectory, sourceMapPath, id, prefix, width, height, Crop.Centre, true, 0, false, DefaultQuality);
        }

        /// <summary>
        /// A width x height piece of the image from a random place, with rounded corners.
        /// </summary>
        public static string SmartResizeAndCropRandom(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int moduleId, string thumbType, int width, int height, string prefix, string randomSetting, int cornerRadius)
        {
            return ViewerThumb(homeDirectoryMapPath, homeDirectory, sourceMapPath, moduleId, prefix, width, height, Crop.Random, false, cornerRadius, false, DefaultQuality);
        }

        /// <summary>
        /// The small (SSTN_) viewer thumbnail, filled to exactly width x height.
        /// </summary>
        public static string GenerateViewerThumbSSTN(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int id, string thumbType, int width, int height, bool grayScale, int thumbMethod, bool transparent, int quality)
        {
            return ViewerThumb(homeDirectoryMapPath, homeDirectory, sourceMapPath, id, SSTNPrefix, width, height, Crop.Centre, grayScale, 0, transparent, quality);
        }

        public static string GenerateViewerThumbSSTNRandom(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int moduleId, string thumbType, int width, int height, string randomSetting, int cornerRadius)
        {
            return SmartResizeAndCropRandom(homeDirectoryMapPath, homeDirectory, sourceMapPath, moduleId, thumbType, width, height, SSTNPrefix, randomSetting, cornerRadius);
        }

        /// <summary>
        /// "True" when the image is taller than wide, otherwise "False".
        /// </summary>
        public static string CheckForVertical(string sourceMapPath)
        {
            using (Image image = Open(sourceMapPath))
            {
                return (image.Height > image.Width).ToString();
            }
        }

        /// <summary>
        /// The physical path of a path of the site, through the current request; outside a request (no
        /// site) the path is a physical one already.
        /// </summary>
        internal static string MapPath(string path)
        {
            return HttpContext.Current == null ? path : HttpContext.Current.Server.MapPath(path);
        }

        /// <summary>
        /// Reads an image without keeping its file open. System.Drawing does not get MONO_IOMAP's
        /// mapping, so the separators are made the system's.
        /// </summary>
        internal static Image Open(string path)
        {
            return Image.FromStream(new MemoryStream(File.ReadAllBytes(Normalise(path))));
        }

        /// <summary>
        /// Saves the image at path in format; JPEG with the given quality.
        /// </summary>
        internal static void SaveAs(Image image, ImageFormat format, int quality, string path)
        {
            path = Normalise(path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (format.Equals(ImageFormat.Jpeg))
            {
                EncoderParameters parameters = new EncoderParameters(1);
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                image.Save(path, ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid), parameters);
            }
            else
            {
                image.Save(path, format);
            }
        }

        /// <summary>
        /// The path with the system's separators.
        /// </summary>
        internal static string Normalise(string path)
        {
            return path.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar);
        }

        private static string GalleryFolder(int categoryId, int galleryId)
        {
            return PathConsts.GalleriesDefaultFolder + categoryId + "/" + galleryId + "/";
        }

        // Saves the image under the home folder and returns its virtual path.
        private static string Save(Bitmap image, ImageFormat format, int quality, string homeDirectoryMapPath, string homeDirectory, string relativePath)
        {
            using (image)
            {
                SaveAs(image, format, quality, homeDirectoryMapPath + relativePath);
            }
            return homeDirectory + relativePath;
        }

        private static Size Fit(Image image, int width, int height)
        {
            double scale = Math.Min((double)width / image.Width, (double)height / image.Height);
            return new Size(Math.Max(1, (int)Math.Round(image.Width * scale)), Math.Max(1, (int)Math.Round(image.Height * scale)));
        }

        // Writes ViewerThumbs/<id>/<prefix><file name> (a PNG when transparent) under the home folder.
        private static string ViewerThumb(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int id, string prefix, int width, int height, Crop crop, bool grayScale, int cornerRadius, bool transparent, int quality)
        {
            using (Image source = Open(sourceMapPath))
            {
                Rectangle part = new Rectangle(Point.Empty, source.Size);
                if (crop == Crop.Fit || (crop == Crop.Vertical && source.Height <= source.Width))
                {
                    Size size = Fit(source, width, height);
                    width = size.Width;
                    height = size.Height;
                }
                else
                {
                    double scale = Math.Min((double)source.Width / width, (double)source.Height / height);
                    part.Width = (int)(width * scale);
                    part.Height = (int)(height * scale);
                    int freeX = source.Width - part.Width;
                    int freeY = source.Height - part.Height;
                    part.X = crop == Crop.Random ? random.Next(freeX + 1) : freeX / 2;
                    part.Y = crop == Crop.Random ? random.Next(freeY + 1) : crop == Crop.Vertical ? 0 : freeY / 2;
                }
                string name = prefix + Path.GetFileName(sourceMapPath);
                Bitmap thumb = Draw(source, part, width, height, grayScale, cornerRadius, transparent);
                return Save(thumb, transparent ? ImageFormat.Png : source.RawFormat, quality, homeDirectoryMapPath, homeDirectory, ViewerThumbFolder + id + "/" + (transparent ? Path.ChangeExtension(name, ".png") : name));
            }
        }

        // Draws part of the source into a width x height bitmap on a white or transparent background.
        private static Bitmap Draw(Image source, Rectangle part, int width, int height, bool grayScale, int cornerRadius, bool transparent)
        {
            Bitmap result = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(result))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                graphics.Clear(transparent ? Color.Transparent : Color.White);
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                if (grayScale)
                {
                    float[] r = { 0.299f, 0.299f, 0.299f, 0, 0 };
                    float[] g = { 0.587f, 0.587f, 0.587f, 0, 0 };
                    float[] b = { 0.114f, 0.114f, 0.114f, 0, 0 };
                    attributes.SetColorMatrix(new ColorMatrix(new[] { r, g, b, new float[] { 0, 0, 0, 1, 0 }, new float[] { 0, 0, 0, 0, 1 } }));
                }
                if (cornerRadius > 0)
                {
                    int d = Math.Min(2 * cornerRadius, Math.Min(width, height));
                    using (GraphicsPath corners = new GraphicsPath())
                    {
                        corners.AddArc(0, 0, d, d, 180, 90);
                        corners.AddArc(width - d, 0, d, d, 270, 90);
                        corners.AddArc(width - d, height - d, d, d, 0, 90);
                        corners.AddArc(0, height - d, d, d, 90, 90);
                        graphics.SetClip(corners);
                    }
                }
                graphics.DrawImage(source, new Rectangle(0, 0, width, height), part.X, part.Y, part.Width, part.Height, GraphicsUnit.Pixel, attributes);
            }
            return result;
        }
    }
}
