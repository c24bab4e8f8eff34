using System;
using System.Data;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Stored view/edit permissions of galleries, per role and per user.
    /// </summary>
    public static class GalleryPermissionsDataDB
    {
        public static void InsertUpdateRolesPermisionSettings(int roleId, int galleryId, bool viewPermission, bool editPermission)
        {
            throw new NotImplementedException();
        }

        public static void RemoveAllUserPermisisonsByGalleryID(int galleryId)
        {
            throw new NotImplementedException();
        }

        public static void InsertUpdateGalleryUserPermissions(int userId, int galleryId, bool canView, bool canEdit)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Columns: RoleID, RoleName, ViewPermission, EditPermission.
        /// </summary>
        public static DataSet GetRolePermissionsSettingsByGalleryID(int portalId, int galleryId)
        {
            throw new NotImplementedException();
        }

        public static DataSet GetUserPermissionsByGalleryID(int galleryId)
        {
            throw new NotImplementedException();
        }
    }
}
