// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here:
// the scheduler's list of scheduled tasks (DotNetNuke.Services.Scheduling). The example site keeps
// the list in ~/App_Data/Schedule.xml, where a run can read it; it runs no task.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Serialization;

namespace DotNetNuke.Services.Scheduling
{
    public class ScheduleItem
    {
        public int ScheduleID { get; set; }

        /// <summary>
        /// The task's type, "Namespace.Type, Assembly".
        /// </summary>
        public string TypeFullName { get; set; }

        public string FriendlyName { get; set; }

        public int TimeLapse { get; set; }

        /// <summary>
        /// The unit of TimeLapse: "s", "m", "h" or "d".
        /// </summary>
        public string TimeLapseMeasurement { get; set; }

        public bool Enabled { get; set; }
    }

    public class SchedulingProvider
    {
        public static SchedulingProvider Instance()
        {
            return new SchedulingProvider();
        }

        /// <summary>
        /// The scheduled task of the type, or null. The example site is one server, so server (the
        /// server the task runs on) matches every task.
        /// </summary>
        public ScheduleItem GetSchedule(string typeFullName, string server)
        {
            return Load().FirstOrDefault(item => item.TypeFullName == typeFullName);
        }

        /// <summary>
        /// Adds the task to the list and returns its new ScheduleID.
        /// </summary>
        public int AddSchedule(ScheduleItem scheduleItem)
        {
            List<ScheduleItem> items = Load();
            scheduleItem.ScheduleID = items.Count == 0 ? 1 : items.Max(item => item.ScheduleID) + 1;
            items.Add(scheduleItem);
            using (StreamWriter writer = new StreamWriter(FilePath))
            {
                Serializer.Serialize(writer, items);
            }
            return scheduleItem.ScheduleID;
        }

        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(List<ScheduleItem>));

        private static string FilePath
        {
            get { return HttpContext.Current.Server.MapPath("~/App_Data/Schedule.xml"); }
        }

        private static List<ScheduleItem> Load()
        {
            if (!File.Exists(FilePath))
            {
                return new List<ScheduleItem>();
            }
            using (StreamReader reader = new StreamReader(FilePath))
            {
                return (List<ScheduleItem>)Serializer.Deserialize(reader);
            }
        }
    }
}
