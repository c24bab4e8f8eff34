/*
 * Gallery-specific entry point to permission storage: each public method passes its arguments
 * unchanged to one shared PermissionsData built for galleries, so all SQL, table naming and result
 * shaping live there. The column sets of the returned DataSets are fixed by PermissionsData.
 */
using System.Data;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Stored view/edit permissions of galleries, per role and per user.
    /// </summary>
    public static class GalleryPermissionsDataDB
    {
        /// <summary>
        /// The prefix yields the tables LanraVexGallery_GalleryRolePermissions and
        /// LanraVexGallery_GalleryUserPermissions, both keyed by GalleryID; the user read joins
        /// LanraVexGallery_Galleries on Gallery_ID to find each gallery's portal.
        /// </summary>
        private static readonly PermissionsData Data = new PermissionsData("LanraVexGallery_Gallery", "GalleryID", "LanraVexGallery_Galleries", "Gallery_ID");

        public static void InsertUpdateRolesPermisionSettings(int roleId, int galleryId, bool viewPermission, bool editPermission)
        {
            Data.InsertUpdateRolePermissions(roleId, galleryId, viewPermission, editPermission);
        }

        public static void RemoveAllUserPermisisonsByGalleryID(int galleryId)
        {
            Data.RemoveAllUserPermissions(galleryId);
        }

        public static void InsertUpdateGalleryUserPermissions(int userId, int galleryId, bool canView, bool canEdit)
        {
            Data.InsertUpdateUserPermissions(userId, galleryId, canView, canEdit);
        }

        /// <summary>
        /// Columns: RoleID, RoleName, ViewPermission, EditPermission.
        /// </summary>
        public static DataSet GetRolePermissionsSettingsByGalleryID(int portalId, int galleryId)
        {
            return Data.GetRolePermissions(portalId, galleryId);
        }

        /// <summary>
        /// Columns: UserID, Username, CanView, CanEdit.
        /// </summary>
        public static DataSet GetUserPermissionsByGalleryID(int galleryId)
        {
            return Data.GetUserPermissions(galleryId);
        }
    }
}
