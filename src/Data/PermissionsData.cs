/*
 * Stores and reads the view and edit flags of one kind of item in SQLite, building table names
 * from constructor strings and running each statement through DataAcess with the item id as a
 * parameter. Writes are single upserts or a bulk delete of user rows. The two reads reshape stored
 * rows into new DataSets: the role read lists every portal role from DotNetNuke and fills in false
 * where nothing is stored, while the user read lists only users with stored rows and looks up each
 * name through UserController.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Roles;
using Mono.Data.Sqlite;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// The stored view/edit permissions of one kind of item (categories or galleries): per role in
    /// the table prefix + "RolePermissions", per user in prefix + "UserPermissions", both keyed by
    /// the item's column idColumn.
    /// </summary>
    internal class PermissionsData
    {
        private readonly string roleTable;
        private readonly string userTable;
        private readonly string idColumn;
        private readonly string itemTable;
        private readonly string itemIdColumn;

        /// <summary>
        /// All four strings go into SQL text verbatim, so they must be real table and column names
        /// of the schema.
        /// </summary>
        public PermissionsData(string prefix, string idColumn, string itemTable, string itemIdColumn)
        {
            roleTable = prefix + "RolePermissions";
            userTable = prefix + "UserPermissions";
            this.idColumn = idColumn;
            this.itemTable = itemTable;
            this.itemIdColumn = itemIdColumn;
        }

        /// <summary>
        /// INSERT OR REPLACE only replaces a row when a unique constraint conflicts, so repeated
        /// calls keep one row per item and role only if the table is keyed on that pair.
        /// </summary>
        public void InsertUpdateRolePermissions(int roleId, int itemId, bool view, bool edit)
        {
            DataAcess.ExecuteScalar(
                "INSERT OR REPLACE INTO " + roleTable + " (" + idColumn + ", RoleID, ViewPermission, EditPermission) VALUES (@ItemID, @RoleID, @View, @Edit)",
                new SqliteParameter("@ItemID", itemId),
                new SqliteParameter("@RoleID", roleId),
                new SqliteParameter("@View", view),
                new SqliteParameter("@Edit", edit));
        }

        public void InsertUpdateUserPermissions(int userId, int itemId, bool canView, bool canEdit)
        {
            DataAcess.ExecuteScalar(
                "INSERT OR REPLACE INTO " + userTable + " (" + idColumn + ", UserID, CanView, CanEdit) VALUES (@ItemID, @UserID, @View, @Edit)",
                new SqliteParameter("@ItemID", itemId),
                new SqliteParameter("@UserID", userId),
                new SqliteParameter("@View", canView),
                new SqliteParameter("@Edit", canEdit));
        }

        /// <summary>
        /// Deletes only user rows; the item's role rows stay. The scalar result is ignored.
        /// </summary>
        public void RemoveAllUserPermissions(int itemId)
        {
            DataAcess.ExecuteScalar("DELETE FROM " + userTable + " WHERE " + idColumn + " = @ItemID", new SqliteParameter("@ItemID", itemId));
        }

        /// <summary>
        /// Every role of the portal with its stored permissions (none stored: false). Columns: RoleID,
        /// RoleName, ViewPermission, EditPermission.
        /// </summary>
        public DataSet GetRolePermissions(int portalId, int itemId)
        {
            // Maps RoleID to its stored row; if the same role appears twice, the later row wins.
            Dictionary<int, DataRow> stored = new Dictionary<int, DataRow>();
            foreach (DataRow row in DataAcess.FillDataSet(
                "SELECT RoleID, ViewPermission, EditPermission FROM " + roleTable + " WHERE " + idColumn + " = @ItemID",
                new SqliteParameter("@ItemID", itemId)).Tables[0].Rows)
            {
                stored[Convert.ToInt32(row["RoleID"])] = row;
            }

            DataSet ds = new DataSet();
            DataTable table = ds.Tables.Add("RolePermissions");
            table.Columns.Add("RoleID", typeof(int));
            table.Columns.Add("RoleName", typeof(string));
            table.Columns.Add("ViewPermission", typeof(bool));
            table.Columns.Add("EditPermission", typeof(bool));
            // The output follows the portal's roles, so stored rows for roles not returned here
            // are left out.
            foreach (RoleInfo role in RoleController.GetRoles(portalId))
            {
                DataRow row;
                // A missing role leaves row null, which yields false for both flags: role 7 with
                // no stored row gives (7, its name, false, false).
                stored.TryGetValue(role.RoleID, out row);
                table.Rows.Add(role.RoleID, role.RoleName,
                    row != null && Convert.ToBoolean(row["ViewPermission"]),
                    row != null && Convert.ToBoolean(row["EditPermission"]));
            }
            return ds;
        }

        /// <summary>
        /// The users with stored permissions on the item. Columns: UserID, Username, CanView, CanEdit.
        /// </summary>
        public DataSet GetUserPermissions(int itemId)
        {
            // The join supplies the PortalID that GetUserById needs; stored user rows with no
            // matching item row drop out of the inner join.
            DataSet stored = DataAcess.FillDataSet(
                "SELECT p.UserID, p.CanView, p.CanEdit, i.PortalID FROM " + userTable + " p JOIN " + itemTable + " i ON i." + itemIdColumn + " = p." + idColumn + " " +
                "WHERE p." + idColumn + " = @ItemID ORDER BY p.UserID",
                new SqliteParameter("@ItemID", itemId));

            DataSet ds = new DataSet();
            DataTable table = ds.Tables.Add("UserPermissions");
            table.Columns.Add("UserID", typeof(int));
            table.Columns.Add("Username", typeof(string));
            table.Columns.Add("CanView", typeof(bool));
            table.Columns.Add("CanEdit", typeof(bool));
            foreach (DataRow row in stored.Tables[0].Rows)
            {
                // An unknown user still gets a row, with an empty Username.
                UserInfo user = UserController.GetUserById(Convert.ToInt32(row["PortalID"]), Convert.ToInt32(row["UserID"]));
                table.Rows.Add(Convert.ToInt32(row["UserID"]), user == null ? "" : user.Username,
                    Convert.ToBoolean(row["CanView"]), Convert.ToBoolean(row["CanEdit"]));
            }
            return ds;
        }
    }
}
