using System;

namespace LanraVex.Modules.LanraVexGallery
{
    public static class VideoServiceSchedulerController
    {
        /// <summary>
        /// Makes sure the scheduled task that fetches video thumbnails exists.
        /// </summary>
        public static void CheckAndAddScheduler()
        {
            throw new NotImplementedException();
        }

        public static void SaveVideoServiceSchedulerItem(VideoServiceSchedulerItem item)
        {
            throw new NotImplementedException();
        }
    }
}
