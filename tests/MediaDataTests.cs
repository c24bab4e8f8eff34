using System;
using System.Linq;
using LanraVex.Modules.LanraVexGallery.Models;
using Xunit;

namespace LanraVex.Modules.LanraVexGallery.Tests
{
    /// <summary>
    /// The media's data rules, on a new database made from the shipped schema.
    /// </summary>
    public class MediaDataTests : TempDatabase
    {
        [Fact]
        public void ATagIsStoredOncePerPortalAndGoesWhenNoMediaHasIt()
        {
            int sea = TagController.InsertTag(new Tag { Name = "sea", PortalId = 0 });
            Assert.Equal(sea, TagController.InsertTag(new Tag { Name = "sea", PortalId = 0 }));
            Assert.NotEqual(sea, TagController.InsertTag(new Tag { Name = "sea", PortalId = 1 }));
            Assert.Equal(0, TagController.InsertTag(new Tag { Name = "", PortalId = 0 }));

            TagController.AddTagToMedia(sea, 7);
            TagController.AddTagToMedia(sea, 7);
            TagController.DeleteUnsuedTags();
            Assert.Equal(sea, TagController.InsertTag(new Tag { Name = "sea", PortalId = 0 }));
            TagController.DeleteAllMediaTags(7);
            TagController.DeleteUnsuedTags();
            Assert.NotEqual(sea, TagController.InsertTag(new Tag { Name = "sea", PortalId = 0 }));
        }
    }
}
