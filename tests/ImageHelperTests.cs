/*
 * Tests the image helpers on JPEGs written into a fresh temporary folder, which stands in for a
 * portal's physical home. Each test builds its input with a blank Bitmap or a hand-made EXIF
 * segment, calls the resize, thumbnail, EXIF or map helper, and then reopens the output to check
 * its pixel size or parsed values. The last test also seeds the database from TempDatabase with a
 * gallery and one thumb setting. It then checks that the thumb rows written for that gallery stay
 * single across repeated calls.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using LanraVex.Modules.LanraVexGallery.Exif;
using Mono.Data.Sqlite;
using Xunit;
using Image = System.Drawing.Image;

namespace LanraVex.Modules.LanraVexGallery.Tests
{
    /// <summary>
    /// The image helpers' rules, on images made in a temporary portal folder (no site: paths are physical).
    /// </summary>
    public class ImageHelperTests : TempDatabase
    {
        /// <summary>
        /// A unique folder per test instance, so parallel runs never share files; the trailing
        /// slash matters because paths are built by plain string concatenation.
        /// </summary>
        private readonly string home = Path.Combine(Path.GetTempPath(), "lvg-img-" + Guid.NewGuid().ToString("N")) + "/";
        /// <summary>
        /// The two "1" segments match the 1, 1 arguments the tests pass to the helpers, as the
        /// returned URL "/Portals/0/LanraVexGallery/1/1/..." shows.
        /// </summary>
        private string Gallery => home + "LanraVexGallery/1/1/";

        public ImageHelperTests() => Directory.CreateDirectory(Gallery);

        public override void Dispose()
        {
            base.Dispose();
            // Deleted after the base disposal and recursively, since the tests leave resized
            // images and thumb subfolders behind.
            Directory.Delete(home, true);
        }

        private string MakeJpeg(string name, int width, int height)
        {
            // A blank bitmap is enough, because only the dimensions are asserted.
            using (var image = new Bitmap(width, height)) image.Save(Gallery + name, ImageFormat.Jpeg);
            return Gallery + name;
        }

        private static Size SizeOf(string path)
        {
            // Disposing the image releases the file, which Image.FromFile keeps open while the
            // image lives.
            using (var image = Image.FromFile(path)) return image.Size;
        }

        [Fact]
        public void ResizeKeepsTheAspectRatioAndLeavesASmallImageAlone()
        {
            MakeJpeg("a.jpg", 400, 200);
            // 400x200 fitted into 100x100: the width limits, so the scale is 100/400 and the
            // height becomes 50.
            Assert.Equal("/Portals/0/LanraVexGallery/1/1/a_Resized.jpg", ImageCreation.ResizeMainImage(home, "/Portals/0/", "a.jpg", 1, 1, 100, 100));
            Assert.Equal(new Size(100, 50), SizeOf(Gallery + "a_Resized.jpg"));
            // 400x200 already fits inside 400x300, so the helper returns the marker constant
            // instead of a path.
            Assert.Equal(ConstantStrings.NoResizeNecessary, ImageCreation.ResizeMainImage(home, "/Portals/0/", "a.jpg", 1, 1, 400, 300));
        }

        [Fact]
        public void TheMainThumbnailHasTheAskedSize()
        {
            MakeJpeg("b.jpg", 300, 600);
            // 300x600 into 150x150: the height limits, so the scale is 150/600 and the width
            // becomes 75.
            Assert.Equal("/Portals/0/LanraVexGallery/1/1/thumb_b.jpg", ImageCreation.GenerateMainThumb(home, "/Portals/0/", "b.jpg", 1, 1, 150, 150));
            Assert.Equal(new Size(75, 150), SizeOf(Gallery + "thumb_b.jpg"));
        }

        /// <summary>A JPEG of the given size.</summary>
        internal static byte[] Jpeg(int width, int height)
        {
            var file = new MemoryStream();
            using (var image = new Bitmap(width, height)) image.Save(file, ImageFormat.Jpeg);
            // ToArray still works on a MemoryStream that has not been disposed, and it returns
            // only the written bytes.
            return file.ToArray();
        }

        /// <summary>
        /// The JPEG with an EXIF segment: Make "Nik", GPS 33°52'30" S, 151°12'36" E (libgdiplus saves no
        /// PropertyItems into a JPEG, so the segment is written here).
        /// </summary>
        internal static byte[] WithGps(byte[] jpeg)
        {
            // The TIFF body is little-endian ("II"), and every offset written in it counts from
            // the start of this stream. IFD0 sits at 8 and holds 2 entries, so it is 2 + 2×12 + 4
            // bytes long and the GPS IFD starts at 38. The GPS IFD holds 4 entries, so the
            // rationals start at 38 + 2 + 48 + 4 = 92, and the latitude's three rationals (24
            // bytes) put the longitude at 116.
            var tiff = new MemoryStream();
            var w = new BinaryWriter(tiff);
            w.Write(Encoding.ASCII.GetBytes("II*\0"));
            w.Write(8);
            w.Write((short)2);
            // Make is 4 ASCII bytes including its terminator, so it fits inline in the 4-byte
            // value field instead of needing an offset.
            Entry(w, 0x10F, 2, 4, BitConverter.ToInt32(Encoding.ASCII.GetBytes("Nik\0"), 0));
            Entry(w, 0x8825, 4, 1, 38);
            // A zero next-IFD offset ends the chain after IFD0.
            w.Write(0);
            w.Write((short)4);
            Entry(w, 1, 2, 2, 'S');
            Entry(w, 2, 5, 3, 92);
            Entry(w, 3, 2, 2, 'E');
            Entry(w, 4, 5, 3, 116);
            w.Write(0);
            // The rationals are 33/1, 52/1 and 3000/100 for the latitude (33°52'30") and 151/1,
            // 12/1 and 36/1 for the longitude.
            foreach (int v in new[] { 33, 1, 52, 1, 3000, 100, 151, 1, 12, 1, 36, 1 }) w.Write(v);
            var file = new MemoryStream();
            // The JPEG starts with SOI and then an APP1 marker. Its big-endian length covers
            // itself (2), "Exif\0\0" (6) and the TIFF body (140), giving 148. Only the low byte is
            // written, so this holds while that total stays under 256.
            file.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xE1, 0, (byte)(tiff.Length + 8) }, 0, 6);
            file.Write(Encoding.ASCII.GetBytes("Exif\0\0"), 0, 6);
            tiff.WriteTo(file);
            // Offset 2 skips the source JPEG's own SOI, which has already been written above.
            file.Write(jpeg, 2, jpeg.Length - 2);
            return file.ToArray();
        }

        [Fact]
        public void ExifAndTheGpsPositionAreReadFromTheImage()
        {
            File.WriteAllBytes(Gallery + "gps.jpg", WithGps(Jpeg(40, 30)));

            float latitude = 0, longitude = 0;
            // The helper fills the two ref values and returns the metadata as a JSON-like string.
            string metaData = ExifTagsManipulation.GetExifAndGPSMetada(Gallery + "gps.jpg", ref latitude, ref longitude);

            // -(33 + 52/60 + 30/3600) = -33.875, negative because the reference is 'S'.
            Assert.Equal(-33.875, latitude, 4);
            // 151 + 12/60 + 36/3600 = 151.21.
            Assert.Equal(151.21, longitude, 4);
            Assert.Contains("\"GPSLatitude\":\"33,52,30\"", metaData);
            var options = new CheckBoxList();
            options.Items.Add(new ListItem("Make", "Make") { Selected = true });
            options.Items.Add(new ListItem("Latitude", "GPSLatitudeRef"));
            // Only the selected Make item contributes, so the unselected latitude option adds
            // nothing to the result.
            Assert.Equal("Nik", ExifTagsManipulation.GetSelectedExifMetaData(metaData, options));
        }

        private static void Entry(BinaryWriter w, int tag, int type, int count, int value)
        {
            w.Write((short)tag);
            w.Write((short)type);
            w.Write(count);
            w.Write(value);
        }

        [Fact]
        public void SouthAndWestAreNegative()
        {
            // 10 + 30/60 = 10.5; "S" and "W" flip the sign, while "N" and "E" keep it.
            Assert.Equal(-10.5f, MapsManipulation.ConvertDegreeAngleToDouble(10, 30, 0, "S"));
            Assert.Equal(-10.5f, MapsManipulation.ConvertDegreeAngleToDouble(10, 30, 0, "W"));
            Assert.Equal(10.5f, MapsManipulation.ConvertDegreeAngleToDouble(10, 30, 0, "N"));
            Assert.Equal(10.5f, MapsManipulation.ConvertDegreeAngleToDouble(10, 30, 0, "E"));
        }

        [Fact]
        public void AllThumbsOfAnImageAreMadeAndRecordedForEachConfigurationOfItsGallery()
        {
            // Gallery 1 gets a single thumb setting of 80x80 with square cropping; gallery 2 has
            // none.
            using (var connection = new SqliteConnection(DataAcess.ConnectionString))
            using (var command = new SqliteCommand("INSERT INTO LanraVexGallery_Galleries (Category_ID, PortalID, Title) VALUES (1, 0, 'G');" +
                "INSERT INTO LanraVexGallery_ViewerThumbSettings (ThumbWidth, ThumbHeight, CropMediaSquare, GalleryId) VALUES (80, 80, 1, 1);", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            string image = MakeJpeg("c.jpg", 400, 200);

            ImageCreation.GenerateAllThumbsForImage(0, "", 1, 7, image, out string thumb, out string imageThumb, out string small);
            // The repeat call for the same media id is what the single-row assertion below checks
            // against.
            ImageCreation.GenerateAllThumbsForImage(0, "", 1, 7, image, out thumb, out imageThumb, out small);
            // No settings exist for gallery 2, so the thumb path comes back empty.
            ImageCreation.GenerateAllThumbsForImage(0, "", 2, 8, image, out string none, out _, out _);

            Assert.Equal(Gallery + "ViewerThumbs/1/c.jpg", thumb);
            // Square cropping makes the 400x200 source into exactly 80x80, not an aspect-kept
            // 80x40.
            Assert.Equal(new Size(80, 80), SizeOf(thumb));
            Assert.Equal(image, imageThumb);
            Assert.Equal("", none);
            // One row, despite two calls for media 7, shows that the second call did not add a
            // duplicate record.
            DataRow row = Assert.Single(DataAcess.GetThumbsDataForNestedCats(1, 1).Tables[0].Rows.Cast<DataRow>());
            Assert.Equal(7, Convert.ToInt32(row["GalMediaID"]));
            Assert.Equal(thumb, row["ThumbPath"]);
            Assert.True(Convert.ToBoolean(row["CropMediaSquare"].ToString()));
        }
    }
}
