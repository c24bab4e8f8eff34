/*
 * Event handlers for the Upload module's permission screens. They let an editor set view and edit
 * rights on a category or a gallery, per role and per user, and set a gallery's publish and expire
 * dates and its active and approved flags. Role rights are read from the "||id||" lists in hidden
 * fields. User rights come from grid rows, which the add and delete handlers rebuild in memory
 * only. Nothing reaches storage until a save button is clicked; saving then deletes all stored
 * user rights for the item and re-inserts one row per grid row. Every handler that changes data
 * clears the gallery cache afterwards, so readers see the new rights.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Portals;
using System.Data.SqlClient;
using System.Web.UI.HtmlControls;
using DotNetNuke.Services.Localization;
using DotNetNuke.Framework;
using System.Web.Security;
using DotNetNuke.Entities.Host;


namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {
        #region Event Handlers


        #region Menu Actions

        /// <summary>
        /// Makes the category grid, the category-count selector, the add-category panel and the
        /// last-modified panel visible together. The permission handlers below hide gvCategories
        /// again while a permission panel is in use.
        /// </summary>
        private void EnableCategories()
        {
            gvCategories.Visible = true;
            lblNumberofCatlSelect.Visible = true;
            ddlNumOfCatSelect.Visible = true;
            pnlAddCategoryBox.Visible = true;
            pnlLastModGals.Visible = true;
        }

        #endregion

        #region Global Category Permissions Event Handlers

        /// <summary>
        /// Runs for each row as the category role grid binds. It locks the portal's administrator
        /// role to checked and disabled for both view and edit, so that row cannot be changed in
        /// the UI.
        /// </summary>
        protected void gvRolePermisionSettings_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows have no role controls, so only data rows are
            // inspected.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                HiddenField hf = (HiddenField)e.Row.FindControl("hfRoleName");
                if (hf != null)
                {
                    // The match is on the role name held in hfRoleName, compared with
                    // PortalSettings.AdministratorRoleName; the role ID is not used here.
                    if (hf.Value == this.PortalSettings.AdministratorRoleName)
                    {
                        CheckBox chkView = (CheckBox)e.Row.FindControl("cbViewRole");
                        if (chkView != null)
                        {
                            chkView.Checked = true;
                            chkView.Enabled = false;
                        }
                        CheckBox chkEdit = (CheckBox)e.Row.FindControl("cbEditRole");
                        if (chkEdit != null)
                        {
                            chkEdit.Checked = true;
                            chkEdit.Enabled = false;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Saves the role and user rights of the category whose ID is in hfPermissionsCategoryID.
        /// Role rows are written one by one, user rights are wiped and re-inserted from the grid,
        /// and then the category is reloaded so the panel shows what was stored.
        /// </summary>
        protected void btnSaveCategoryPermissions_Click(object sender, System.EventArgs e)
        {
            gvCategories.Visible = false;

            // Convert.ToInt32 throws if the hidden field holds text that is not an integer, so the
            // category must have been loaded into the panel before this button is used.
            int categoryID = Convert.ToInt32(hfPermissionsCategoryID.Value);

            // These two flags start false and are set only by the row whose role ID is -2. They
            // are then OR'd into every role row saved after it, so rows that follow the -2 row in
            // the grid inherit its view or edit rights.
            bool bAnonUsersCanView = false;
            bool bAnonUsersCanEdit = false;

            foreach (GridViewRow gvr in gvRolePermisionSettings.Rows)
            {
                HiddenField hfRoleID = (HiddenField)gvr.FindControl("hfRoleID");
                if (hfRoleID != null)
                {
                    int iRoleID = 0;
                    // Rows whose hidden role ID does not parse as an integer are skipped entirely
                    // and nothing is saved for them.
                    if (Int32.TryParse(hfRoleID.Value, out iRoleID))
                    {
                        CheckBox cbEdit = (CheckBox)gvr.FindControl("cbEditRole");
                        CheckBox cbView = (CheckBox)gvr.FindControl("cbViewRole");

                        // The checkbox states are overwritten from the hidden list instead of
                        // being read as posted. A role counts as checked only if its ID appears
                        // wrapped in "||" on both sides. For example, role 5 matches a list
                        // containing "||5||", but a list holding only "||15||" does not match,
                        // because the character before 5 is 1, not a bar.
                        if (hfCategoryRolesAndPermisionsView.Value.Contains("||" + iRoleID.ToString() + "||"))
                        {
                            cbView.Checked = true;
                        }
                        else
                        {
                            cbView.Checked = false;
                        }

                        if (hfCategoryRolesAndPermisionsEdit.Value.Contains("||" + iRoleID.ToString() + "||"))
                        {
                            cbEdit.Checked = true;
                        }
                        else
                        {
                            cbEdit.Checked = false;
                        }

                        // The -2 row is not saved as a role permission. Its rights go to
                        // DataAcess.UpdateCategoryPermissions as the category's own view/edit
                        // pair, and edit there implies view.
                        if (iRoleID == -2)
                        {
                            if (cbEdit.Checked)
                            {
                                bAnonUsersCanEdit = true;
                                bAnonUsersCanView = true;
                            }
                            else if (cbView.Checked)
                            {
                                bAnonUsersCanView = true;
                            }

                            DataAcess.UpdateCategoryPermissions(categoryID, bAnonUsersCanView, bAnonUsersCanEdit);
                        }
                        else
                        {
                            // For ordinary roles edit implies view. A role with only edit checked
                            // is therefore stored with view true as well.
                            if (cbEdit.Checked)
                            {
                                cbView.Checked = true;
                            }

                            // Worked example: if the -2 row came earlier with only view checked, a
                            // later role with nothing checked is still stored as view true and
                            // edit false.
                            CategoryPermissionsDataDB.InsertUpdateRolesPermisionSettings(iRoleID, categoryID, bAnonUsersCanView || (cbView.Checked || cbEdit.Checked), bAnonUsersCanEdit || cbEdit.Checked);
                        }

                    }
                }
            }

            ////delete all user permissions to start fresh
            CategoryPermissionsDataDB.RemoveAllUserPermisisonsByCategoryID(categoryID);

            ////get all user items in the checkbox list
            foreach (GridViewRow gvr in gvUserPermisionSettings.Rows)
            {
                HiddenField hfUserID = (HiddenField)gvr.FindControl("hfUserID");
                if (hfUserID != null)
                {
                    int iUserID = 0;
                    if (Int32.TryParse(hfUserID.Value, out iUserID))
                    {
                        // Each grid row with an integer user ID is inserted with its own
                        // checkboxes. Since all stored user rights were removed just above, users
                        // taken off the grid by the delete command are dropped from storage here.
                        CategoryPermissionsDataDB.InsertUpdateCategoryUserPermissions(iUserID, categoryID, ((CheckBox)gvr.FindControl("cbUserViewEnabled")).Checked, ((CheckBox)gvr.FindControl("cbUserEditEnabled")).Checked);
                    }
                }
            }

            // The category is read back and rebound so the role and user grids show the stored
            // state, not the posted one.
            CategoryInfo ci = DataAcess.LoadCategoryInfo(categoryID, "");
            LoadCategoryData(categoryID, ci);

            lblSaveGalleryPermissionsMessage.Text = Localization.GetString("SavedMessage.Text", LocalResourceFile);
            lblSaveGalleryPermissionsMessage.CssClass = "lanravexSuccess";

            // Clears the whole gallery cache, not only this portal's, after the save.
            CacheController.ClearGalleryCache();

        }

        /// <summary>
        /// Adds a user to the category user grid by exact username lookup in this portal. The row
        /// exists only in the rebound grid with view and edit false, and is stored only when the
        /// permissions are saved.
        /// </summary>
        protected void lbUsernameAddPermissions_Click(object sender, EventArgs e)
        {
            gvCategories.Visible = false;
            DataSet ds = new DataSet();
            string Username = tbUserNameToAdd.Text.Trim();
            UserController uc = new UserController();
            UserInfo ui = new UserInfo();
            // GetUserByName returns null when no user of that name exists in the portal, which
            // leads to the "not found" message below.
            ui = UserController.GetUserByName(PortalId, tbUserNameToAdd.Text);
            if (ui == null)
            {
                //Show Unable to find user message
                lblAdduserMessage.Text = Localization.GetString("FindUser.Text", LocalResourceFile);
                lblAdduserMessage.CssClass = "lanravexError";
            }
            else
            {
                //check to see if username is already there and if it is then show error message
                //otherwise add username to bottom of users list
                if (ds.Tables.Count == 0)
                {
                    // A GridView keeps no data source across postbacks, so the current rows are
                    // copied into a new table before the new user is appended and the grid is
                    // rebound. A fresh DataSet has no tables, so this block always runs.
                    ds.Tables.Add("tblPermissions");
                    ds.Tables[0].Columns.Add("UserID", typeof(int));
                    ds.Tables[0].Columns.Add("Username", typeof(string));
                    ds.Tables[0].Columns.Add("CanView", typeof(bool));
                    ds.Tables[0].Columns.Add("CanEdit", typeof(bool));
                    DataRow dr;
                    foreach (GridViewRow gvr in gvUserPermisionSettings.Rows)
                    {
                        dr = ds.Tables[0].NewRow();
                        // Every row's hidden user ID must be an integer here, because
                        // Convert.ToInt32 throws on any other text.
                        dr["UserID"] = Convert.ToInt32(((HiddenField)gvr.FindControl("hfUserID")).Value);
                        dr["Username"] = ((HiddenField)gvr.FindControl("hfUserName")).Value;
                        dr["CanView"] = ((CheckBox)gvr.FindControl("cbUserViewEnabled")).Checked;
                        dr["CanEdit"] = ((CheckBox)gvr.FindControl("cbUserEditEnabled")).Checked;
                        ds.Tables[0].Rows.Add(dr);
                        ds.Tables[0].AcceptChanges();
                    }
                }
                bool UserExists = false;
                int UserID = 0;
                // The duplicate check compares user IDs, not names, so a name typed in different
                // letter case that resolves to a user already listed is still reported as
                // existing.
                foreach (GridViewRow gvr in gvUserPermisionSettings.Rows)
                {
                    HiddenField hfUserID = (HiddenField)gvr.FindControl("hfUserID");
                    if (Int32.TryParse(hfUserID.Value, out UserID))
                    {
                        if (ui.UserID == UserID)
                        {
                            UserExists = true;
                        }
                    }
                }
                //if the username exists then show error message
                if (UserExists)
                {
                    //Show User already exists message
                    lblAdduserMessage.Text = Localization.GetString("UserExits.Text", LocalResourceFile);
                    lblAdduserMessage.CssClass = "lanravexError";
                }
                else
                {
                    //if user doesn't exist then add the user to the list - but don't save it
                    DataRow dr;
                    // New users are appended at the bottom with both rights false; the editor
                    // ticks the boxes and then saves.
                    dr = ds.Tables[0].NewRow();
                    dr["UserID"] = ui.UserID;
                    dr["Username"] = ui.Username;
                    dr["CanView"] = false;
                    dr["CanEdit"] = false;
                    ds.Tables[0].Rows.Add(dr);
                    ds.Tables[0].AcceptChanges();
                    gvUserPermisionSettings.DataSource = ds;
                    gvUserPermisionSettings.DataBind();
                    gvUserPermisionSettings.Dispose();
                    tbUserNameToAdd.Text = string.Empty;
                }
                ds.Dispose();
                // The cache is cleared for this portal even though nothing has been stored yet.
                CacheController.ClearGalleryCacheByPortal(PortalId);
            }
        }

        /// <summary>
        /// Handles the grid's DeleteUser command. It rebinds the category user grid with every row
        /// except the one whose user ID equals the command argument. As with adding, storage
        /// changes only when the permissions are saved.
        /// </summary>
        protected void gvUserPermisionSettings_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeleteUser")
            {
                //get all of the users besides the one to be deleted and put it in the gridview
                gvCategories.Visible = false;
                DataSet ds = new DataSet();
                int UserID = 0;
                // If the command argument is not an integer, the grid is left as it was, and only
                // the portal cache is cleared.
                if (Int32.TryParse(e.CommandArgument.ToString(), out UserID))
                {
                    if (ds.Tables.Count == 0)
                    {
                        ds.Tables.Add("tblPermissions");
                        ds.Tables[0].Columns.Add("UserID", typeof(int));
                        ds.Tables[0].Columns.Add("Username", typeof(string));
                        ds.Tables[0].Columns.Add("CanView", typeof(bool));
                        ds.Tables[0].Columns.Add("CanEdit", typeof(bool));
                        int user_id = 0;
                        DataRow dr;
                        foreach (GridViewRow gvr in gvUserPermisionSettings.Rows)
                        {
                            HiddenField hfUserID = (HiddenField)gvr.FindControl("hfUserID");
                            if (Int32.TryParse(hfUserID.Value, out user_id))
                            {
                                // Rows whose hidden user ID does not parse are also left out of
                                // the rebuilt table, as are rows matching the removed ID. The
                                // posted checkbox states of the kept rows are carried over.
                                if (UserID != user_id)
                                {
                                    dr = ds.Tables[0].NewRow();
                                    dr["UserID"] = user_id;
                                    dr["Username"] = ((HiddenField)gvr.FindControl("hfUserName")).Value;
                                    dr["CanView"] = ((CheckBox)gvr.FindControl("cbUserViewEnabled")).Checked;
                                    dr["CanEdit"] = ((CheckBox)gvr.FindControl("cbUserEditEnabled")).Checked;
                                    ds.Tables[0].Rows.Add(dr);
                                    ds.AcceptChanges();
                                }
                            }
                        }

                        // Binding the reduced table redraws the grid without the removed user; the
                        // other users keep their unsaved checkbox values.
                        gvUserPermisionSettings.DataSource = ds;
                        gvUserPermisionSettings.DataBind();
                        ds.Dispose();
                    }
                    ds.Dispose();
                }
                CacheController.ClearGalleryCacheByPortal(PortalId);
            }
        }
        #endregion



        /// <summary>
        /// Saves a gallery's dates, active and approved flags, then its role and user rights, in
        /// that order. A publish date is required. A bad publish or expire date shows its error
        /// label and stops the save, and an expire date earlier than the publish date shows a
        /// message instead of saving.
        /// </summary>
        protected void btnSaveGalleryPermissions_Click(object sender, EventArgs e)
        {
            bool bOkToContinue = true;

            // Default values: publish is the current time in the portal's time zone with an
            // unspecified kind, and expire is that time plus 1000 years. The expire default is
            // kept when the expire box holds text that is not a valid date, but in that case the
            // save does not proceed.
            DateTime publish_date = DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, PortalSettings.TimeZone), DateTimeKind.Unspecified);
            DateTime expire_date = publish_date.AddYears(1000);
            if (!string.IsNullOrEmpty(tbPublishDate.Text))
            {
                // The date must parse and lie within SQL Server's datetime range, so a year such
                // as 1700 is rejected. On a failed parse TryParse sets publish_date to
                // DateTime.MinValue, and the error branch runs.
                if (DateTime.TryParse(tbPublishDate.Text, out publish_date) && publish_date <= SqlDateTime.MaxValue.Value && publish_date >= SqlDateTime.MinValue.Value)
                {
                    // Time defaults to 00:01 when the time box is empty, lacks a colon, has more
                    // than one colon, holds non-numbers or an hour or minute out of range; for
                    // example "14:30" gives 14:30 and "abc" or "25:00" gives 00:01.
                    int hour = 0;
                    int minutes = 1;
                    if (tbPublishTime.Text.Contains(":"))
                    {
                        string[] time_entry = tbPublishTime.Text.Split(':');
                        if (time_entry.Length == 2)
                        {
                            if (!Int32.TryParse(time_entry[0], out hour) || !Int32.TryParse(time_entry[1], out minutes) || hour < 0 || hour > 23 || minutes < 0 || minutes > 59)
                            {
                                hour = 0;
                                minutes = 1;
                            }
                        }
                    }
                    // Only the date part of the parsed value is kept. The hour and minute come
                    // from the time box, and the result is converted from portal time to UTC.
                    publish_date = DateTimeHelpers.ConvertDateTimeToUTC(new DateTime(publish_date.Year, publish_date.Month, publish_date.Day, hour, minutes, 0), PortalSettings);
                }
                else
                {
                    bOkToContinue = false;
                    lblPubDateError.Visible = true;
                    lblPubDateError.CssClass = "lanravexError";
                }
            }
            else
            {
                //we need to have a main date for sorting purposes and to make sure gallery gets populated
                lblMainDateMessage.Text = Localization.GetString("NoMainDate.Text", LocalResourceFile);
                lblMainDateMessage.CssClass = "lanravexError";
                // Returning here skips every later step, so neither dates nor permissions are
                // saved without a publish date.
                return;
            }

            if (!string.IsNullOrEmpty(tbExpireDate.Text))
            {
                // Same range rule and same 00:01 time default as for the publish date. For
                // example, an expire time of "9:5" gives 09:05, and "12:30:00" splits into three
                // parts and gives 00:01.
                if (DateTime.TryParse(tbExpireDate.Text, out expire_date) && expire_date <= SqlDateTime.MaxValue.Value && expire_date >= SqlDateTime.MinValue.Value)
                {
                    int hour2 = 0;
                    int minutes2 = 1;
                    if (tbExpireTime.Text.Contains(":"))
                    {
                        string[] time_entry2 = tbExpireTime.Text.Split(':');
                        if (time_entry2.Length == 2)
                        {
                            if (!Int32.TryParse(time_entry2[0], out hour2) || !Int32.TryParse(time_entry2[1], out minutes2) || hour2 < 0 || hour2 > 23 || minutes2 < 0 || minutes2 > 59)
                            {
                                hour2 = 0;
                                minutes2 = 1;
                            }
                        }
                    }
                    expire_date = DateTimeHelpers.ConvertDateTimeToUTC(new DateTime(expire_date.Year, expire_date.Month, expire_date.Day, hour2, minutes2, 0), PortalSettings);
                }
                else
                {
                    // Unlike the publish error, this label's CSS class is not set here; it keeps
                    // whatever class it already had.
                    bOkToContinue = false;
                    lblExpireDateError.Visible = true;
                }
            }
            else
            {
                // With both expire boxes empty, the gallery is saved with DateTime.MinValue as its
                // expire date. The ordering check below skips MinValue.
                if (string.IsNullOrEmpty(tbExpireTime.Text))
                {
                    expire_date = DateTime.MinValue;
                }
                else
                {
                    // A time typed without a date sets this message, but bOkToContinue stays true,
                    // so the save goes ahead with the default expire date of now plus 1000 years.
                    lblMainDateMessage.Text = Localization.GetString("NoMainDate.Text", LocalResourceFile);
                    lblMainDateMessage.CssClass = "lanravexError";
                }
            }

            if (bOkToContinue)
            {
                // Worked example: a publish date of March 10 and an expire date of March 1 shows
                // ExpireGTMain and saves nothing. With the expire date empty, the value is
                // MinValue and the save proceeds.
                if (publish_date != DateTime.MinValue && expire_date != DateTime.MinValue && publish_date > expire_date)
                {
                    lblMainDateMessage.Visible = true;
                    lblMainDateMessage.Text = Localization.GetString("ExpireGTMain.Text", LocalResourceFile);
                    lblMainDateMessage.CssClass = "lanravexError";
                }
                else
                {
                    // Like the category save, this needs hfPermissionsGalleryID to hold an
                    // integer, or Convert.ToInt32 throws.
                    int galleryID = Convert.ToInt32(hfPermissionsGalleryID.Value);

                    //Update datesandstuff
                    DataAcess.UpdateGalleryPublishExpireDateActive(galleryID, publish_date, expire_date, Convert.ToBoolean(rblGalleryActiveMode.SelectedValue), cbGalleryApproved.Checked);

                    ////update roles permissions
                    bool bAnonUsersCanView = false;
                    bool bAnonUsersCanEdit = false;

                    // Gallery role rows follow the same rules as the category save. Checkbox
                    // states come from the "||id||" lists in the gallery hidden fields, the -2 row
                    // is written via DataAcess.UpdateGalleryPermissions, and its flags are OR'd
                    // into every role row saved after it.
                    foreach (GridViewRow gvr in gvGalleryRolePermisionSettings.Rows)
                    {
                        HiddenField hfRoleID = (HiddenField)gvr.FindControl("hfRoleID");
                        if (hfRoleID != null)
                        {
                            int iRoleID = 0;
                            if (Int32.TryParse(hfRoleID.Value, out iRoleID))
                            {
                                CheckBox cbEdit = (CheckBox)gvr.FindControl("cbGalleryEditRole");
                                CheckBox cbView = (CheckBox)gvr.FindControl("cbGalleryViewRole");

                                // The gallery view and edit lists are separate hidden fields from
                                // the category ones, so each panel keeps its own selections.
                                if (hfGalleryRolesAndPermisionsView.Value.Contains("||" + iRoleID.ToString() + "||"))
                                {
                                    cbView.Checked = true;
                                }
                                else
                                {
                                    cbView.Checked = false;
                                }

                                if (hfGalleryRolesAndPermisionsEdit.Value.Contains("||" + iRoleID.ToString() + "||"))
                                {
                                    cbEdit.Checked = true;
                                }
                                else
                                {
                                    cbEdit.Checked = false;
                                }

                                if (iRoleID == -2)
                                {
                                    if (cbEdit.Checked)
                                    {
                                        bAnonUsersCanEdit = true;
                                        bAnonUsersCanView = true;
                                    }
                                    else if (cbView.Checked)
                                    {
                                        bAnonUsersCanView = true;
                                    }

                                    DataAcess.UpdateGalleryPermissions(galleryID, bAnonUsersCanView, bAnonUsersCanEdit);
                                }
                                else
                                {
                                    //if edit is checked make sure view is checked as well.
                                    if (cbEdit.Checked)
                                    {
                                        cbView.Checked = true;
                                    }

                                    GalleryPermissionsDataDB.InsertUpdateRolesPermisionSettings(iRoleID, galleryID, bAnonUsersCanView || (cbView.Checked || cbEdit.Checked), bAnonUsersCanEdit || cbEdit.Checked);
                                }                         
                            }
                        }
                    }

                    ////delete all user permissions to start fresh
                    GalleryPermissionsDataDB.RemoveAllUserPermisisonsByGalleryID(galleryID);

                    ////get all user items in the checkbox list
                    int iiUserID = 0;
                    // Stored user rights for the gallery were removed just above. Each grid row
                    // with an integer user ID is inserted again with its current checkboxes, so
                    // the grid fully replaces the stored list.
                    foreach (GridViewRow gvr in gvGalleryUserPermisionSettings.Rows)
                    {
                        HiddenField hfUserID = (HiddenField)gvr.FindControl("hfUserID");
                        if (hfUserID != null && Int32.TryParse(hfUserID.Value, out iiUserID))
                        {
                            GalleryPermissionsDataDB.InsertUpdateGalleryUserPermissions(iiUserID, galleryID, ((CheckBox)gvr.FindControl("cbGalleryUserViewEnabled")).Checked, ((CheckBox)gvr.FindControl("cbGalleryUserEditEnabled")).Checked);
                        }
                    }

                    // The gallery is reloaded from storage and BindGalleryPermissions redraws the
                    // panel with the saved state.
                    GalleryInfo gi = DataAcess.LoadGalleryInfoByGalleryID(galleryID, "");

                    BindGalleryPermissions(galleryID, gi);

                    lblGalleryDatesPermissionsSaveMessage.Text = Localization.GetString("SavedMessage.Text", LocalResourceFile);
                    lblGalleryDatesPermissionsSaveMessage.CssClass = "lanravexSuccess";

                    // The full gallery cache is cleared after a successful save; no cache is
                    // cleared when a date check fails.
                    CacheController.ClearGalleryCache();
                }
            }
        }

        /// <summary>
        /// Leaves the gallery permission panel by switching to the galleries-add section and
        /// clearing the gallery grid's selection. Nothing unsaved on the panel is stored.
        /// </summary>
        protected void btnGalleryPermissionsClose_Click(object sender, EventArgs e)
        {
            ChangeManagmentSection("hfCurrentManagment_Galleries_Add");
            gvGalleries.SelectedIndex = -1;
        }

        #region Gallery Permissions Event Handlers



        /// <summary>
        /// Gallery version of the category add-user handler. It copies the gallery user grid into a
        /// new table, rejects a user ID already listed, appends the new user with both rights
        /// false, and rebinds. Unlike the category handler, it leaves gvCategories visibility
        /// unchanged.
        /// </summary>
        protected void lbGalleryUsernameAddPermissions_Click(object sender, EventArgs e)
        {
            DataSet ds = new DataSet();
            string Username = tbGalleryUserNameToAdd.Text.Trim();
            UserInfo ui = new UserInfo();
            ui = UserController.GetUserByName(PortalId, tbGalleryUserNameToAdd.Text);
            if (ui == null)
            {
                //Show Unable to find user message
                lblGalleryAdduserMessage.Text = Localization.GetString("FindUser.Text", LocalResourceFile);
                lblGalleryAdduserMessage.CssClass = "lanravexError";
            }
            else
            {
                //check to see if username is already there and if it is then show error message
                //otherwise add username to bottom of users list
                if (ds.Tables.Count == 0)
                {
                    // As in the category handler, a new DataSet has no tables, so the current rows
                    // are always copied. Each hidden user ID must be an integer or Convert.ToInt32
                    // throws.
                    ds.Tables.Add("tblPermissions");
                    ds.Tables[0].Columns.Add("UserID", typeof(int));
                    ds.Tables[0].Columns.Add("Username", typeof(string));
                    ds.Tables[0].Columns.Add("CanView", typeof(bool));
                    ds.Tables[0].Columns.Add("CanEdit", typeof(bool));
                    DataRow dr;
                    foreach (GridViewRow gvr in gvGalleryUserPermisionSettings.Rows)
                    {
                        dr = ds.Tables[0].NewRow();
                        dr["UserID"] = Convert.ToInt32(((HiddenField)gvr.FindControl("hfUserID")).Value);
                        dr["Username"] = ((HiddenField)gvr.FindControl("hfUserName")).Value;
                        dr["CanView"] = ((CheckBox)gvr.FindControl("cbGalleryUserViewEnabled")).Checked;
                        dr["CanEdit"] = ((CheckBox)gvr.FindControl("cbGalleryUserEditEnabled")).Checked;
                        ds.Tables[0].Rows.Add(dr);
                        ds.Tables[0].AcceptChanges();
                    }
                }
                bool UserExists = false;
                int UserID = 0;
                // Duplicate detection is by user ID. Rows whose hidden ID does not parse are
                // ignored by this check.
                foreach (GridViewRow gvr in gvGalleryUserPermisionSettings.Rows)
                {
                    HiddenField hfUserID = (HiddenField)gvr.FindControl("hfUserID");
                    if (Int32.TryParse(hfUserID.Value, out UserID))
                    {
                        if (ui.UserID == UserID)
                        {
                            UserExists = true;
                        }
                    }
                }
                //if the username exists then show error message
                if (UserExists)
                {
                    //Show User already exists message
                    lblGalleryAdduserMessage.Text = Localization.GetString("UserExits.Text", LocalResourceFile);
                    lblGalleryAdduserMessage.CssClass = "lanravexError";
                }
                else
                {
                    //if user doesn't exist then add the user to the list - but don't save it
                    DataRow dr;
                    // The appended row is only shown in the grid; it reaches storage when
                    // btnSaveGalleryPermissions_Click re-inserts all grid users.
                    dr = ds.Tables[0].NewRow();
                    dr["UserID"] = ui.UserID;
                    dr["Username"] = ui.Username;
                    dr["CanView"] = false;
                    dr["CanEdit"] = false;
                    ds.Tables[0].Rows.Add(dr);
                    ds.Tables[0].AcceptChanges();
                    gvGalleryUserPermisionSettings.DataSource = ds;
                    gvGalleryUserPermisionSettings.DataBind();
                    gvGalleryUserPermisionSettings.Dispose();
                    tbGalleryUserNameToAdd.Text = string.Empty;
                }
                ds.Dispose();
                // This portal's gallery cache is cleared whenever a user was found, whether or not
                // the user was added.
                CacheController.ClearGalleryCacheByPortal(PortalId);
            }
        }

        #endregion
        #endregion


    }
}
