using System;
using System.Data;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Stored view/edit permissions of categories, per role and per user.
    /// </summary>
    public static class CategoryPermissionsDataDB
    {
        public static void InsertUpdateRolesPermisionSettings(int roleId, int categoryId, bool viewPermission, bool editPermission)
        {
            throw new NotImplementedException();
        }

        public static void RemoveAllUserPermisisonsByCategoryID(int categoryId)
        {
            throw new NotImplementedException();
        }

        public static void InsertUpdateCategoryUserPermissions(int userId, int categoryId, bool canView, bool canEdit)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Columns: RoleID, RoleName, ViewPermission, EditPermission.
        /// </summary>
        public static DataSet GetRolePermissionsSettingsByCategoryID(int portalId, int categoryId)
        {
            throw new NotImplementedException();
        }

        public static DataSet GetUserPermissionsByCategoryID(int categoryId)
        {
            throw new NotImplementedException();
        }
    }
}
