/*
 * Checks three data rules against a fresh database: tag storage per portal with cleanup of unused
 * tags, swapping media positions within one gallery, and rewriting media addresses when a gallery
 * moves. Each test calls the static TagController or DataAcess methods directly and reads the
 * results back.
 */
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
            // A second insert of the same name in the same portal must return the existing id,
            // while portal 1 gets its own row.
            int sea = TagController.InsertTag(new Tag { Name = "sea", PortalId = 0 });
            Assert.Equal(sea, TagController.InsertTag(new Tag { Name = "sea", PortalId = 0 }));
            Assert.NotEqual(sea, TagController.InsertTag(new Tag { Name = "sea", PortalId = 1 }));
            // An empty name yields 0 rather than a new id.
            Assert.Equal(0, TagController.InsertTag(new Tag { Name = "", PortalId = 0 }));

            TagController.AddTagToMedia(sea, 7);
            // Linking the same tag to media 7 twice must not fail.
            TagController.AddTagToMedia(sea, 7);
            // The tag is still linked to media 7, so cleanup keeps it and the next insert finds
            // the same id.
            TagController.DeleteUnsuedTags();
            Assert.Equal(sea, TagController.InsertTag(new Tag { Name = "sea", PortalId = 0 }));
            TagController.DeleteAllMediaTags(7);
            TagController.DeleteUnsuedTags();
            // Once media 7 has no tags, cleanup removes the row, so inserting "sea" again gives a
            // new id.
            Assert.NotEqual(sea, TagController.InsertTag(new Tag { Name = "sea", PortalId = 0 }));
        }

        [Fact]
        public void MediaPositionsExchangeWithinTheirGalleryButNotPastTheEnds()
        {
            // This inserts three images into galleries 1, 2 and 1, titled M0, M1 and M2. Gallery 1
            // therefore holds M0 and M2, with M1 between them in another gallery.
            int[] ids = new[] { 1, 2, 1 }.Select((gallery, i) => DataAcess.InsertImage(0, 1, 1, gallery, 1, "M" + i, "", "", "", "", "", "", "", ".jpg", "", "True", "", "", null, 0, "", 0, 0, "")).ToArray();
            // This joins the titles of gallery 1 in the order SelectGalleryImages returns them.
            Func<string> order = () => string.Concat(DataAcess.SelectGalleryImages(1).Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => r["Title"]));

            DataAcess.ExchangeGalleryPicturePositions(ids[0], 1);
            DataAcess.ExchangeGalleryPicturePositions(ids[2], 0);
            // Direction 1 on the first item and direction 0 on the last item both leave M0M2
            // unchanged.
            Assert.Equal("M0M2", order());
            DataAcess.ExchangeGalleryPicturePositions(ids[0], 0);
            // Direction 0 on M0 swaps it with M2, the next item in gallery 1, and skips M1 of
            // gallery 2.
            Assert.Equal("M2M0", order());
        }

        [Fact]
        public void MovingAGalleryRepointsOnlyItsOwnMediaAddresses()
        {
            int moved = DataAcess.InsertImage(0, 1, 1, 5, 1, "Moved", "", "/Portals/0/LanraVexGallery/1/5/a.jpg", "/Portals/0/LanraVexGallery/1/5/thumb_a.jpg", "", "", "", "", ".jpg", "", "True", "", "", null, 0, "", 0, 0, "");
            int stays = DataAcess.InsertImage(0, 1, 1, 6, 1, "Stays", "", "/Portals/0/LanraVexGallery/1/6/a.jpg", "", "", "", "", "", ".jpg", "", "True", "", "", null, 0, "", 0, 0, "");

            DataAcess.MoveGalley(5, 2);
            // The test expects the /1/5/ segment to become /2/5/ in both FileName and ThumbUrl.
            // Gallery 6's /1/6/ address must stay unchanged, even though it lies under the same
            // old folder 1.
            DataAcess.UpdateMovedGalleyMediaPaths(5, 2, 1);

            var media = DataAcess.LoadSingleMediaWithInfo(moved, "");
            Assert.Equal("/Portals/0/LanraVexGallery/2/5/a.jpg", media.FileName);
            Assert.Equal("/Portals/0/LanraVexGallery/2/5/thumb_a.jpg", media.ThumbUrl);
            Assert.Equal("/Portals/0/LanraVexGallery/1/6/a.jpg", DataAcess.SelectFileName(stays));
        }
    }
}
