// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here:
// the journal (activity stream) of DotNetNuke.Services.Journal. The example site keeps each saved
// item as a file in ~/App_Data/Journal/, where a run can read it.
using System;
using System.IO;
using System.Web;
using System.Xml.Serialization;
using DotNetNuke.Framework;

namespace DotNetNuke.Services.Journal
{
    public class ItemData
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string Url { get; set; }

        public string ImageUrl { get; set; }
    }

    public class JournalItem
    {
        public int PortalId { get; set; }

        public int UserId { get; set; }

        public int ProfileId { get; set; }

        public int SocialGroupId { get; set; }

        public int ContentItemId { get; set; }

        public int JournalTypeId { get; set; }

        public string Title { get; set; }

        public string Summary { get; set; }

        public string Body { get; set; }

        public DateTime DateCreated { get; set; }

        public string SecuritySet { get; set; }

        public ItemData ItemData { get; set; }
    }

    public interface IJournalController
    {
        void SaveJournalItem(JournalItem journalItem, int tabId);
    }

    public class JournalController : ServiceLocator<IJournalController, JournalController>, IJournalController
    {
        /// <summary>
        /// Keeps the item as XML in ~/App_Data/Journal/.
        /// </summary>
        public void SaveJournalItem(JournalItem journalItem, int tabId)
        {
            string folder = HttpContext.Current.Server.MapPath("~/App_Data/Journal/");
            Directory.CreateDirectory(folder);
            using (StreamWriter writer = new StreamWriter(Path.Combine(folder, DateTime.UtcNow.Ticks + "-" + Guid.NewGuid().ToString("N") + ".xml")))
            {
                new XmlSerializer(typeof(JournalItem)).Serialize(writer, journalItem);
            }
        }
    }
}
