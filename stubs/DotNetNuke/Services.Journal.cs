// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here:
// the journal (activity stream) of DotNetNuke.Services.Journal. The example site has no journal.
using System;
using DotNetNuke.Framework;

namespace DotNetNuke.Services.Journal
{
    public class ItemData
    {
        public string Title { get; set; }

        public string Description { get; set; }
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

        public string SecuritySet { get; set; }

        public ItemData ItemData { get; set; }

        public DateTime DateCreated { get; set; }
    }

    public interface IJournalController
    {
        void SaveJournalItem(JournalItem journalItem, int tabId);
    }

    public class JournalController : ServiceLocator<IJournalController, JournalController>, IJournalController
    {
        /// <summary>
        /// The example site keeps no journal: the item is dropped.
        /// </summary>
        public void SaveJournalItem(JournalItem journalItem, int tabId)
        {
        }
    }
}
