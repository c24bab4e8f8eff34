using DotNetNuke.Services.Scheduling;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The videos uploaded to a video service whose processing (and thumbnail) the gallery's scheduled
    /// task checks later, and that task's entry in DNN's scheduler.
    /// </summary>
    public static class VideoServiceSchedulerController
    {
        /// <summary>
        /// The type DNN's scheduler runs for the task; the task itself is not part of the Upload control.
        /// </summary>
        public const string SchedulerTypeName = "LanraVex.Modules.LanraVexGallery.VideoServiceScheduler, LanraVexGallery";

        /// <summary>
        /// Makes sure the scheduled task that fetches video thumbnails exists.
        /// </summary>
        public static void CheckAndAddScheduler()
        {
            if (SchedulingProvider.Instance().GetSchedule(SchedulerTypeName, string.Empty) == null)
            {
                ScheduleItem item = new ScheduleItem();
                item.TypeFullName = SchedulerTypeName;
                item.FriendlyName = "LanraVex Gallery video services";
                item.TimeLapse = 5;
                item.TimeLapseMeasurement = "m";
                item.Enabled = true;
                SchedulingProvider.Instance().AddSchedule(item);
            }
        }

        public static void SaveVideoServiceSchedulerItem(VideoServiceSchedulerItem item)
        {
            DataAcess.InsertVideoServiceSchedulerItem(item.VideoID, item.PictureID, item.VideoService.ToString());
        }
    }
}
