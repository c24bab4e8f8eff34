using System;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Makes the gallery's thumbnails, resized copies and watermarks. Path arguments named
    /// homeDirectoryMapPath / homeDirectory are the portal's physical and virtual home folders.
    /// </summary>
    public static class ImageCreation
    {
        public static void GenerateAllThumbsForImage(int portalId, string controlPath, int galleryId, int mediaId, string imageUrl, out string thumbResult1, out string thumbResult2, out string thumbResult3)
        {
            throw new NotImplementedException();
        }

        public static string GenerateMainThumb(string homeDirectoryMapPath, string homeDirectory, string fileName, int categoryId, int galleryId, int width, int height)
        {
            throw new NotImplementedException();
        }

        public static string ResizeMainImage(string homeDirectoryMapPath, string homeDirectory, string fileName, int categoryId, int galleryId, int width, int height)
        {
            throw new NotImplementedException();
        }

        public static void AddWatermark(string imageUrl, string watermark, float transparency, string position, int size)
        {
            throw new NotImplementedException();
        }

        public static string GenerateViewerThumb(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int id, string thumbType, int width, int height, string prefix, int thumbMethod, bool transparent, int quality)
        {
            throw new NotImplementedException();
        }

        public static string CropVerticalImage(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int id, string thumbType, int width, int height, string prefix, int thumbMethod, bool transparent, int quality)
        {
            throw new NotImplementedException();
        }

        public static string SmartResizeAndCrop(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int id, string thumbType, int width, int height, string prefix, int thumbMethod, bool transparent, int quality)
        {
            throw new NotImplementedException();
        }

        public static void SmartResizeAndCrop2(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int id, string thumbType, int width, int height, string prefix, bool transparent, int quality)
        {
            throw new NotImplementedException();
        }

        public static void SmartResizeAndCrop2GrayScale(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int id, string thumbType, int width, int height, string prefix, bool transparent, int quality)
        {
            throw new NotImplementedException();
        }

        public static string SmartResizeAndCropGrayScale(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int id, string thumbType, int width, int height, string prefix)
        {
            throw new NotImplementedException();
        }

        public static string SmartResizeAndCropRandom(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int moduleId, string thumbType, int width, int height, string prefix, string randomSetting, int cornerRadius)
        {
            throw new NotImplementedException();
        }

        public static string GenerateViewerThumbSSTN(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int id, string thumbType, int width, int height, bool grayScale, int thumbMethod, bool transparent, int quality)
        {
            throw new NotImplementedException();
        }

        public static string GenerateViewerThumbSSTNRandom(string homeDirectoryMapPath, string homeDirectory, string sourceMapPath, int moduleId, string thumbType, int width, int height, string randomSetting, int cornerRadius)
        {
            throw new NotImplementedException();
        }

        public static string CheckForVertical(string sourceMapPath)
        {
            throw new NotImplementedException();
        }
    }
}
