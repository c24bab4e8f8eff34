/*
 * Stores and reads the view and edit permissions of categories, per role and per user, by passing
 * each call's arguments unchanged to one shared PermissionsData. That object is built once for the
 * class with four category-specific names, so every method here works through the same
 * configuration.
 */
using System.Data;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Stored view/edit permissions of categories, per role and per user.
    /// </summary>
    public static class CategoryPermissionsDataDB
    {
        /// <summary>
        /// These four names are the only category-specific input; every role and user method below
        /// goes through this instance.
        /// </summary>
        private static readonly PermissionsData Data = new PermissionsData("LanraVexGallery_Category", "CategoryID", "LanraVexGallery_Categories", "Category_ID");

        public static void InsertUpdateRolesPermisionSettings(int roleId, int categoryId, bool viewPermission, bool editPermission)
        {
            Data.InsertUpdateRolePermissions(roleId, categoryId, viewPermission, editPermission);
        }

        public static void RemoveAllUserPermisisonsByCategoryID(int categoryId)
        {
            Data.RemoveAllUserPermissions(categoryId);
        }

        public static void InsertUpdateCategoryUserPermissions(int userId, int categoryId, bool canView, bool canEdit)
        {
            Data.InsertUpdateUserPermissions(userId, categoryId, canView, canEdit);
        }

        /// <summary>
        /// Columns: RoleID, RoleName, ViewPermission, EditPermission.
        /// </summary>
        public static DataSet GetRolePermissionsSettingsByCategoryID(int portalId, int categoryId)
        {
            // Only the role lookup takes a portal id; the user lookup and all writes take the
            // category id alone.
            return Data.GetRolePermissions(portalId, categoryId);
        }

        /// <summary>
        /// Columns: UserID, Username, CanView, CanEdit.
        /// </summary>
        public static DataSet GetUserPermissionsByCategoryID(int categoryId)
        {
            return Data.GetUserPermissions(categoryId);
        }
    }
}
