/*
 * Manages the gallery and category permission grids, moves or copies selected galleries into
 * another category, and uploads a video file to a remote host. LoadCategoryData and
 * BindGalleryPermissions bind each role grid with a synthetic all-users row placed first. The
 * grids' DataBound handlers then walk the rows in order, carrying that row's view and edit state
 * forward to lock the checkboxes of later role rows. The move and copy buttons read the checked
 * rows of gvGalleries and act on each gallery, then rebind the grid, hide the footer move panel
 * and call RefreshRotatorIntegrations. The video upload builds a multipart body in memory, posts
 * it, and passes the parsed JSON result to ProcessWistiaUpload.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.IO;

using System.Text;
using System.Net;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Services.Localization;
using Newtonsoft.Json;


namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {
        /// <summary>
        /// Runs once after the whole grid has bound, so it can apply rules that span rows;
        /// viewChecked and adminChecked carry the all-users row's state to the rows after it. For
        /// example, if the all-users row has view checked and edit unchecked, every later role row
        /// gets view checked and disabled, and its edit box stays as bound.
        /// </summary>
        protected void gvRolePermisionSettings_DataBound(object sender, EventArgs e)
        {
            Convert.ToInt32(hfPermissionsCategoryID.Value);

            // Both flags start false, so if no row has RoleID -2, no role row is locked by
            // inheritance; only its own edit box can lock its view box.
            bool viewChecked = false, adminChecked = false;

            foreach (GridViewRow r in gvRolePermisionSettings.Rows)
            {
                HiddenField hf = (HiddenField)r.FindControl("hfRoleID");
                int roleID = 0;
                // Rows with no hfRoleID field, or with a value that is not an integer, are skipped
                // and neither set nor read the flags.
                if (hf != null && Int32.TryParse(hf.Value, out roleID))
                {
                    CheckBox edit = (CheckBox)r.FindControl("cbEditRole");
                    CheckBox c = (CheckBox)r.FindControl("cbViewRole");

                    // Row order matters here. The all-users row (RoleID -2) is inserted at
                    // index 0 when binding, so these flags are set before any other role row is
                    // visited. Without it first, earlier rows would not inherit its state.
                    if (roleID == -2) // all users
                    {
                        // Edit on the all-users row sets both flags, because it also implies view
                        // for every role.
                        if (edit.Checked == true)
                        {
                            adminChecked = true;
                            viewChecked = true;
                        }

                        if (c.Checked == true)
                        {
                            viewChecked = true;
                        }
                    }
                    else
                    {
                        // Role rows follow two rules. A checked view box on the all-users
                        // row, or edit on this row, forces view on and locks it, because edit
                        // implies view. Edit on the all-users row also locks every role's
                        // edit box.
                        if (viewChecked == true || edit.Checked == true)
                        {
                            c.Enabled = false;
                            c.Checked = true;
                        }


                        if (adminChecked == true)
                        {
                            edit.Enabled = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the category grid's rules to the gallery grid, with the same -2 marker and
        /// flags, but reads the gallery-prefixed checkbox IDs.
        /// </summary>
        protected void gvGalleryRolePermisionSettings_DataBound(object sender, EventArgs e)
        {
            Convert.ToInt32(hfPermissionsGalleryID.Value);

            bool viewChecked = false, adminChecked = false;

            foreach (GridViewRow r in gvGalleryRolePermisionSettings.Rows)
            {
                HiddenField hf = (HiddenField)r.FindControl("hfRoleID");
                int roleID = 0;
                if (hf != null && Int32.TryParse(hf.Value, out roleID))
                {
                    CheckBox edit = (CheckBox)r.FindControl("cbGalleryEditRole");
                    CheckBox c = (CheckBox)r.FindControl("cbGalleryViewRole");

                    // This follows the same ordering and inheritance rules as the category grid.
                    // It relies on the all-users row being inserted at index 0 in
                    // BindGalleryPermissions.
                    if (roleID == -2) // all users
                    {
                        if (edit.Checked == true)
                        {
                            adminChecked = true;
                            viewChecked = true;
                        }

                        if (c.Checked == true)
                        {
                            viewChecked = true;
                        }
                    }
                    else
                    {
                        if (viewChecked == true || edit.Checked == true)
                        {
                            c.Enabled = false;
                            c.Checked = true;
                        }


                        if (adminChecked == true)
                        {
                            edit.Enabled = false;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Fires for each row while the grid binds, before the DataBound handler runs. The row
        /// whose hfRoleName equals the portal's administrator role name gets both boxes checked and
        /// disabled. DataBound therefore sees that row's edit box as checked and keeps its view box
        /// locked. Header and footer rows are skipped by the RowType check.
        /// </summary>
        protected void gvGalleryRolePermisionSettings_RowDataBound(object sender, GridViewRowEventArgs e)
        {
           
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    HiddenField hf = (HiddenField)e.Row.FindControl("hfRoleName");

                    if (hf != null)
                    {
                        
                        if (hf.Value == this.PortalSettings.AdministratorRoleName)
                        {
                            
                            CheckBox c = (CheckBox)e.Row.FindControl("cbGalleryEditRole");
                            
                            if (c != null)
                            {
                              
                                c.Checked = true;
                                c.Enabled = false;
                            }

                            // The same variable is reused for the view box; each box is changed
                            // only if it is found in the row.
                            c = (CheckBox)e.Row.FindControl("cbGalleryViewRole");
                            if (c != null)
                            {
                            
                                c.Checked = true;
                                c.Enabled = false;
                            }
                            
                        }
                    }
                }
        }

        /// <summary>
        /// Removes a user from the gallery user grid by rebuilding the grid from the rows on the
        /// page, not by reloading from the data store. This keeps unsaved checkbox changes on the
        /// rows that remain. For example, with rows for users 5, 7 and 9 and argument 7, the new
        /// table holds 5 and 9 with their current view and edit states. The gallery and category
        /// lists are hidden while this grid is shown.
        /// </summary>
        protected void gvGalleryUserPermisionSettings_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "DeleteUserRecord")
            {
                gvGalleries.Visible = false;
                gvCategories.Visible = false;

                DataSet userData = new DataSet();

                int deleteUserID = 0;

                if ((Int32.TryParse(e.CommandArgument.ToString(), out deleteUserID)))
                {
                    if (userData.Tables.Count == 0)
                    {
                        // The four columns hold the values read from each row's hidden fields and
                        // checkboxes, so the rebound grid has the same user ID, name and
                        // permission state.
                        userData.Tables.Add("UserData");
                        userData.Tables[0].Columns.Add("UserID", typeof(int));
                        userData.Tables[0].Columns.Add("Username", typeof(string));
                        userData.Tables[0].Columns.Add("CanView", typeof(bool));
                        userData.Tables[0].Columns.Add("CanEdit", typeof(bool));

                        int currentUserID = 0;

                        foreach (GridViewRow r in gvGalleryUserPermisionSettings.Rows)
                        {
                            HiddenField hf = (HiddenField)r.FindControl("hfUserID");

                            // A row whose hfUserID does not parse is left out of the rebuilt table
                            // and disappears from the grid.
                            if (Int32.TryParse(hf.Value, out currentUserID))
                            {
                                if (deleteUserID != currentUserID)
                                {
                                    DataRow dr = userData.Tables[0].NewRow();

                                    dr["UserID"] = currentUserID;
                                    dr["Username"] = ((HiddenField)r.FindControl("hfUserName")).Value;

                                    dr["CanView"] = ((CheckBox)r.FindControl("cbGalleryUserViewEnabled")).Checked;

                                    dr["CanEdit"] = ((CheckBox)r.FindControl("cbGalleryUserEditEnabled")).Checked;


                                    userData.Tables[0].Rows.Add(dr);
                                    userData.AcceptChanges();
                                }
                            }
                        }

                        gvGalleryUserPermisionSettings.DataSource = userData;
                        gvGalleryUserPermisionSettings.DataBind();

                        userData.Dispose();
                    }

                    userData.Dispose();
                }


                // The portal's gallery cache is cleared for every DeleteUserRecord command, even
                // when the argument is not a number and the grid is left unchanged.
                CacheController.ClearGalleryCacheByPortal(this.PortalId);

            }
        }

        /// <summary>
        /// Binds both permission grids for one gallery. The role rows come from the data layer,
        /// plus an all-users row built from the ViewAll and EditAll flags on g. The user rows come
        /// from a separate query on galleryID.
        /// </summary>
        void BindGalleryPermissions(int galleryID, GalleryInfo g)
        {
            DataSet ds = GalleryPermissionsDataDB.GetRolePermissionsSettingsByGalleryID(this.PortalId, galleryID);


            // This builds a synthetic all-users row from the gallery's ViewAll and EditAll
            // flags. It is inserted at index 0 because the DataBound handler needs it first. The
            // column names must match what the data source returns.
            DataRow dr = ds.Tables[0].NewRow();
            dr["RoleID"] = -2;
            dr["RoleName"] = "All Users";
            dr["ViewPermission"] = g.ViewAll;
            dr["EditPermission"] = g.EditAll;

            ds.Tables[0].Rows.InsertAt(dr, 0);

            gvGalleryRolePermisionSettings.DataSource = ds;

            gvGalleryRolePermisionSettings.DataBind();

            // DataBind has already read the rows into the grid by the time it returns, so the user
            // DataSet is disposed right afterwards.
            DataSet dsUsers = GalleryPermissionsDataDB.GetUserPermissionsByGalleryID(galleryID);

            gvGalleryUserPermisionSettings.DataSource = dsUsers;
            gvGalleryUserPermisionSettings.DataBind();



            dsUsers.Dispose();
        }

        /// <summary>
        /// Does the same for a category, binding gvRolePermisionSettings and
        /// gvUserPermisionSettings from the category queries and the ViewAll and EditAll flags on
        /// ci.
        /// </summary>
        void LoadCategoryData(int categoryID, CategoryInfo ci)
        {
            DataSet ds = CategoryPermissionsDataDB.GetRolePermissionsSettingsByCategoryID(this.PortalId, categoryID);


            // This builds a synthetic all-users row from the category's ViewAll and EditAll
            // flags. It is inserted first so gvRolePermisionSettings_DataBound processes it before
            // the real roles.
            DataRow dr = ds.Tables[0].NewRow();
            dr["RoleID"] = -2;
            dr["RoleName"] = "All Users";
            dr["ViewPermission"] = ci.ViewAll;
            dr["EditPermission"] = ci.EditAll;

            ds.Tables[0].Rows.InsertAt(dr, 0);

            gvRolePermisionSettings.DataSource = ds;

            gvRolePermisionSettings.DataBind();

            DataSet dsUsers = CategoryPermissionsDataDB.GetUserPermissionsByCategoryID(categoryID);

            gvUserPermisionSettings.DataSource = dsUsers;
            gvUserPermisionSettings.DataBind();



            dsUsers.Dispose();
        }

        /// <summary>
        /// Shows the number of galleries the data source returned, taken from the row count of the
        /// first table in the DataSet it hands back.
        /// </summary>
        protected void odsGalleries_Selected(object sender, ObjectDataSourceStatusEventArgs e)
        {
            DataSet ds = ((DataSet)e.ReturnValue);
            this.lblGalleriesNumber.Text = ds.Tables[0].Rows.Count.ToString();
        }

        /// <summary>
        /// Rebinding the move dropdown reloads its list of categories, so categories added or
        /// renamed since the page loaded appear as targets.
        /// </summary>
        protected void btnRefrehsData_Click(object sender, EventArgs e)
        {
            ddlMoveCategory.DataBind();
        }

        /// <summary>
        /// A new, empty collection is built on each get, so the module adds no entries of its own
        /// to the action menu.
        /// </summary>
        public DotNetNuke.Entities.Modules.Actions.ModuleActionCollection ModuleActions
        {
            get
            {
                DotNetNuke.Entities.Modules.Actions.ModuleActionCollection actions = new DotNetNuke.Entities.Modules.Actions.ModuleActionCollection();

                return actions;
            }
        }

        /// <summary>
        /// The move panel sits in the grid's footer row, so it can only be shown while the grid has
        /// rows and a footer.
        /// </summary>
        protected void lbMoveGalleries_Click(object sender, EventArgs e)
        {
            Panel panel = (Panel)gvGalleries.FooterRow.FindControl("pnlMultiMove");
            panel.Visible = true;
        }

        /// <summary>
        /// Runs after binding and event handling, just before render. It merges the footer into one
        /// cell spanning every column and hides the up arrow on the first row and the down arrow on
        /// the last. With no rows, it shows the localized empty message and hides the selection
        /// table instead.
        /// </summary>
        protected void gvGalleries_PreRender(object sender, EventArgs e)
        {
            if (gvGalleries.Rows.Count > 0)
            {
                this.lblNoGalleryItems.Visible = false;
                this.tblNumOfGalSelect.Visible = true;

                if (gvGalleries.FooterRow != null)
                {
                    int cellCount = gvGalleries.FooterRow.Cells.Count;

                    // Cells are removed from the end towards index 1 so the indexes still to be
                    // removed do not shift. For example, with 5 cells, cells 4 to 1 go and cell 0
                    // gets ColumnSpan 5.
                    for (int i = cellCount - 1; i > 0; i--)
                    {
                        gvGalleries.FooterRow.Cells.RemoveAt(i);
                    }

                    gvGalleries.FooterRow.Cells[0].ColumnSpan = cellCount;
                }

                // The last row cannot move lower and the first cannot move higher. With a single
                // row, both arrows are hidden on that row.
                LinkButton lb = (LinkButton)gvGalleries.Rows[gvGalleries.Rows.Count - 1].FindControl("lbPosLow"); ;

                if (lb != null)
                {
                    lb.Visible = false;
                    lb.Dispose();
                }


                LinkButton lb2 = (LinkButton)gvGalleries.Rows[0].FindControl("lbPosUp"); ;

                if (lb2 != null)
                {
                    lb2.Visible = false;
                    lb2.Dispose();
                }
            }
            else
            {
                this.lblNoGalleryItems.Visible = true;
                this.lblNoGalleryItems.Text = Localization.GetString("lblNoGalleryItems", this.LocalResourceFile);
                this.tblNumOfGalSelect.Visible = false;
            }
        }

        /// <summary>
        /// Moves every checked gallery to the category chosen in the footer dropdown. The move is
        /// refused when that category is the one currently shown in hfMainSelectedCategory. For
        /// example, with 3 shown and 3 chosen, only the lblCantSelectCurrentCategory message
        /// appears and nothing moves.
        /// </summary>
        protected void btnmove_Click(object sender, EventArgs e)
        {
            DropDownList ddl = (DropDownList)gvGalleries.FooterRow.FindControl("ddlMoveCategory");

            if (ddl != null)
            {
                int newCategoryID = int.Parse(ddl.SelectedValue);

                int mainSelectCategory = Convert.ToInt32(hfMainSelectedCategory.Value);

                if (newCategoryID != mainSelectCategory)
                {

                    int movedGalleries = 0;

                    foreach (GridViewRow r in gvGalleries.Rows)
                    {
                        CheckBox cb = (CheckBox)r.FindControl("myCheckBox");

                        if (cb != null)
                        {
                            if (cb.Checked)
                            {
                                HiddenField hf = (HiddenField)r.FindControl("hfCategoryID");

                                if (hf != null)
                                {

                                    // The hidden field named hfCategoryID is read as the gallery
                                    // ID, which is passed with both the target and source category
                                    // IDs.
                                    int galleryID = Convert.ToInt32(hf.Value);

                                    MoveGalleryAndRebuildThumbs(galleryID, newCategoryID, mainSelectCategory);


                                    movedGalleries++;
                                }

                            }
                            cb.Dispose();
                        }


                    }

                    // Rebinding reloads the current category, so moved galleries drop out of the
                    // list.
                    gvGalleries.DataBind();

                    // Once every gallery has moved out, the grid is empty and has no footer row.
                    if (gvGalleries.FooterRow != null)
                    {
                        Panel panel = (Panel)gvGalleries.FooterRow.FindControl("pnlMultiMove");
                        panel.Visible = false;
                    }

                    // The text is the localized prefix followed by the count, so moving two
                    // galleries appends "2".
                    lblGalleryStatusMessage.Text = Localization.GetString("lblMoveGalleryMessage", this.LocalResourceFile) + movedGalleries.ToString();

                    lblGalleryStatusMessage.CssClass = "NormalRed";

                    RefreshRotatorIntegrations();
                }
                else
                {
                    lblGalleryStatusMessage.Text = Localization.GetString("lblCantSelectCurrentCategory", this.LocalResourceFile);

                    lblGalleryStatusMessage.CssClass = "Normal";

                }
            }

        }

        /// <summary>
        /// Copies every checked gallery into the chosen category. Unlike the move, it does not
        /// compare the target with the current category, so copying into the same category adds a
        /// duplicate there. The originals stay, so they still appear after the rebind. The status
        /// text is not localized.
        /// </summary>
        protected void btnCopy_Click(object sender, EventArgs e)
        {
            DropDownList ddl = (DropDownList)gvGalleries.FooterRow.FindControl("ddlMoveCategory");

            if (ddl != null)
            {
                int newCategoryID = int.Parse(ddl.SelectedValue);

                int movedGalleries = 0;

                foreach (GridViewRow r in gvGalleries.Rows)
                {
                    CheckBox cb = (CheckBox)r.FindControl("myCheckBox");

                    if (cb != null)
                    {
                        if (cb.Checked)
                        {
                            HiddenField hf = (HiddenField)r.FindControl("hfCategoryID");

                            if (hf != null)
                            {

                                int galleryID = Convert.ToInt32(hf.Value);

                                CopyGallery(galleryID, newCategoryID.ToString());

                                movedGalleries++;
                            }

                        }
                        cb.Dispose();
                    }


                }

                gvGalleries.DataBind();

                if (gvGalleries.FooterRow != null)
                {
                    Panel panel = (Panel)gvGalleries.FooterRow.FindControl("pnlMultiMove");
                    panel.Visible = false;
                }

                lblGalleryStatusMessage.Text = "Copied " + movedGalleries.ToString();

                lblGalleryStatusMessage.CssClass = "NormalRed";

                RefreshRotatorIntegrations();

            }

        }

        protected void btnCancelMultipleGalleryMove_Click(object sender, EventArgs e)
        {
            if (gvGalleries.FooterRow != null)
            {
                Panel panel = (Panel)gvGalleries.FooterRow.FindControl("pnlMultiMove");
                panel.Visible = false;
            }
        }

        /// <summary>
        /// Creates a new gallery record with the source's title and description under the target
        /// category, owned by the current user, and copies its localization. It then adds viewer
        /// thumbnail rows, creates the gallery's folder and copies each media item through
        /// MediaController. The success message and the clearing of the whole gallery cache come
        /// only after every media copy has returned.
        /// </summary>
        private void CopyGallery(int OldGalleryID, string NewGalleryCatID)
        {

            GalleryInfo OldGalleryInfo = DataAcess.LoadGalleryInfoByGalleryID(OldGalleryID, "");

            DataSet dsImages = DataAcess.GetImagesFromGallery(OldGalleryID);

            int newGalleryID = DataAcess.InsertGallery(this.PortalId, Int32.Parse(NewGalleryCatID), OldGalleryInfo.Title, OldGalleryInfo.Description, this.UserId);

            DataAcess.CopyGalleryLocalization(OldGalleryID, newGalleryID);

            // Each row is read by column name and parsed from its string form. A null or
            // non-numeric value in any of these columns makes Int32.Parse or Convert.ToBoolean
            // throw before the folder or the media are copied.
            DataSet dsSubGalleryImages = DataAcess.GetThumbsDataForNestedCats(Int32.Parse(NewGalleryCatID), 1);

            foreach (DataRow dr in dsSubGalleryImages.Tables[0].Rows)
            {
                DataAcess.InsertViewerThumbData(Int32.Parse(dr["ChildGalleryID"].ToString()), newGalleryID, dr["ThumbnailUrlValue"].ToString(), Int32.Parse(dr["ImageOriginalWidth"].ToString()), Int32.Parse(dr["ImageOriginalHeight"].ToString()), Int32.Parse(dr["ImageThumbnailWidth"].ToString()), Int32.Parse(dr["ImageThumbnailHeight"].ToString()), dr["ImageFileName"].ToString(), Convert.ToBoolean(dr["VideoThumbUploaded"].ToString()), Convert.ToBoolean(dr["VideoAutoPlay"].ToString()), Convert.ToInt32(dr["SortBy"]));
            }
            dsSubGalleryImages.Dispose();

            //Directory copy has to happen after the records are generated so that the folder id matches the gallery id
            if (Directory.Exists(this.PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + NewGalleryCatID + "/" + newGalleryID.ToString()) == false)
            {
                Directory.CreateDirectory(this.PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + NewGalleryCatID + "/" + newGalleryID.ToString());
            }

            // Each source media item is copied by its MediaID into the new gallery and category.
            // An exception partway through leaves the items copied so far in place, without the
            // success message or the cache clear.
            foreach (DataRow dr in dsImages.Tables[0].Rows)
            {
                MediaController.CopyMedia(this.PortalSettings, this.ModuleId, this.UserId, this.ControlPath, Convert.ToInt32(dr["MediaID"]), newGalleryID, Int32.Parse(NewGalleryCatID));
            }

            lblMedidaManagerMessage.Text = Localization.GetString("CopyGallerySuccessMsg", this.LocalResourceFile);
            lblMedidaManagerMessage.CssClass = "NormalRed";

            dsImages.Dispose();

            CacheController.ClearGalleryCache();
        }

        /// <summary>
        /// An empty display value restores the element's default display, and "none" hides it.
        /// DownloadThumbnail hides both the standard-thumbnail and upload-thumbnail panels.
        /// </summary>
        protected void rblWistiaVideoThumbnail_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The values are those ProcessWistiaUpload reads. Any other value leaves both panels
            // unchanged.
            if (rblWistiaVideoThumbnail.SelectedValue == "SelectAvailable")
            {
                divWistiaStandardThumbnail.Style["display"] = "";
                divWistiaUploadThumbnail.Style["display"] = "none";
            }
            else if (rblWistiaVideoThumbnail.SelectedValue == "UploadThumbnail")
            {
                divWistiaStandardThumbnail.Style["display"] = "none";
                divWistiaUploadThumbnail.Style["display"] = "";
            }
            else if (rblWistiaVideoThumbnail.SelectedValue == "DownloadThumbnail")
            {
                divWistiaStandardThumbnail.Style["display"] = "none";
                divWistiaUploadThumbnail.Style["display"] = "none";
            }
        }
        /// <summary>
        /// Posts the chosen file as multipart form data with two parts: api_password, which carries
        /// the configured API key, and file, which carries the raw bytes. The whole body is
        /// buffered in memory first so ContentLength can be set exactly. When the key is empty,
        /// nothing is sent and no message is shown; only a missing file produces a message.
        /// </summary>
        protected void btnWistiaSingleUpload_Click(object sender, EventArgs e)
        {
            if (fuWistiaVideoFileInput.HasFile)
            {
                if (!string.IsNullOrEmpty(portalSettings.WistiaAPIKey))
                {
                    // The boundary is a run of dashes followed by the current tick count in hex.
                    // It must not occur inside the file bytes, or the server would split the body
                    // at that point.
                    var boundary = "---------------------------" + System.DateTime.Now.Ticks.ToString("x");

                    var builder = new StringBuilder();
                    builder.Append("--" + boundary + "\r\n");
                    builder.Append("Content-Disposition: form-data; name=\"api_password\"\r\n\r\n");
                    builder.Append(portalSettings.WistiaAPIKey);
                    builder.Append("\r\n--" + boundary + "\r\n");
                    builder.AppendFormat("Content-Disposition: form-data; name=\"file\"; filename=\"{0}\"\r\n\r\n", fuWistiaVideoFileInput.PostedFile.FileName);

                    byte[] formItemByteString = null;

                    using (var memStream = new MemoryStream())
                    {
                        var formitembytes = System.Text.Encoding.UTF8.GetBytes(builder.ToString());
                        memStream.Write(formitembytes, 0, formitembytes.Length);

                        // The upload stream is copied in 1024-byte chunks until Read returns 0,
                        // and only the bytes read in each pass are written.
                        using (var stream = fuWistiaVideoFileInput.PostedFile.InputStream)
                        {
                            var buffer = new byte[1024];
                            var bytesRead = 0;
                            while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) != 0)
                            {
                                memStream.Write(buffer, 0, bytesRead);
                            }
                        }
                        // The closing delimiter is the boundary with a trailing "--", which marks
                        // the end of the last part.
                        formitembytes = System.Text.Encoding.UTF8.GetBytes("\r\n--" + boundary + "--");
                        memStream.Write(formitembytes, 0, formitembytes.Length);

                        formItemByteString = memStream.ToArray();
                    }

                    // This is a process-wide setting. It makes this and later requests send the
                    // body without first waiting for a 100-continue reply.
                    ServicePointManager.Expect100Continue = false;

                    HttpWebRequest request = (HttpWebRequest) WebRequest.Create(portalSettings.WistiaUploadUrl);

                   request.Method = "POST";
                   request.Expect = string.Empty;
                   request.Headers.Clear();
                   request.ContentType = "multipart/form-data; boundary=" + boundary;
                   request.ContentLength = formItemByteString.Length;
                  // The request stream receives exactly the buffered bytes, matching the
                  // ContentLength set above.
                  var rs = request.GetRequestStream();

                    rs.Write(formItemByteString, 0, formItemByteString.Length);
                    rs.Flush();
                    rs.Close();
                    
                    string responseJson;
                    using (var webresponse = request.GetResponse())
                    using (var httpres = webresponse.GetResponseStream())
                    using (StreamReader readstream = new StreamReader(httpres))
                    {
                        responseJson = readstream.ReadToEnd();
                        webresponse.Close();
                    }

                    // The JSON reply is mapped onto WistiaUploadResult. Its type field is compared
                    // with "error" case-insensitively to choose between processing the result and
                    // showing the localized error message.
                    WistiaUploadResult wistiaUploadResult = JsonConvert.DeserializeObject<WistiaUploadResult>(responseJson);

                    if (wistiaUploadResult.type.ToLowerInvariant() != "error")
                    {
                        // The filename is taken from the posted file before the result is
                        // processed, and the images grid is rebound so the new item appears.
                        wistiaUploadResult.filename = fuWistiaVideoFileInput.FileName;

                        ProcessWistiaUpload(gravityGallerySettings, wistiaUploadResult);

                        gvGalleryImages.DataBind();
                    }
                    else
                    {
                        lblWistiaUploadMessage.Text = Localization.GetString("WistiaUploadMessageErrorResults", this.LocalResourceFile);
                        lblWistiaUploadMessage.CssClass = "Normal";
                    }
                }
            }
            else
            {
                lblWistiaUploadMessage.Text = Localization.GetString("WistiaUploadMessageNoFileToUpload", this.LocalResourceFile);
                lblWistiaUploadMessage.CssClass = "Normal";
            }
        }
    }
}
