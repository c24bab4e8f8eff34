/*
 * Gallery upload grid helpers that turn data-bound row values into display strings, thumbnail URLs
 * and image sizes, and that cache whether the current user is a host or portal administrator. The
 * thumbnail URL, width and height helpers test the same info value against one string-table entry,
 * so each row's link and size always agree. Approval enablement persists across postbacks in view
 * state.
 */
namespace LanraVex.Modules.LanraVexGallery
{
    using System;
    using System.Web;
    using System.Data;
    using System.Text;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using Newtonsoft.Json;
    
    
    public partial class Upload : DotNetNuke.Entities.Modules.PortalModuleBase, DotNetNuke.Entities.Modules.IActionable {
        
        /// <summary>
        /// Computed on first read and stored in isAdminCache, so later reads on the same control
        /// instance skip the role lookup.
        /// </summary>
        protected bool IsAdmin {
            get {
                if ((this.isAdminCache == null)) {
                    this.isAdminCache = base.UserInfo.IsSuperUser || base.UserInfo.IsInRole(base.PortalSettings.AdministratorRoleName);
                }
                return this.isAdminCache.Value;
            }
        }
        
        public bool EnableApprove {
            get {
                bool enabled = true;
                // With nothing stored yet the property reads true, so approval stays enabled until
                // a caller sets it to false.
                if((this.ViewState[Resources.StringTable.GetString(0)] != null)) {
                    enabled = ((bool)(this.ViewState[Resources.StringTable.GetString(0)]));
                }
                return enabled;
            }
            set {
                this.ViewState[Resources.StringTable.GetString(0)] = value;
            }
        }
        
        public string GetRoleID(object oRoleID) {
            // Database nulls map to a fixed string-table value instead of the text of DBNull.
            if((oRoleID == System.DBNull.Value)) {
                return Resources.StringTable.GetString(30);
            }
            else {
                return oRoleID.ToString();
            }
        }
        
        public string GetApproved(object objApproved) {
            if((objApproved.ToString() == Resources.StringTable.GetString(38))) {
                return Resources.StringTable.GetString(38);
            }
            else {
                return Resources.StringTable.GetString(52);
            }
        }
        
        public string GetThumbnailURL(object objURL, object objInfo, object objFileName) {
            if((objInfo.ToString() != Resources.StringTable.GetString(64))) {
                // The hidden field's tick value is appended to whichever source is chosen.
                return (objURL.ToString() + (Resources.StringTable.GetString(82) + this.hfTimeTicks.Value));
            }
            else {
                return (objFileName.ToString() + (Resources.StringTable.GetString(82) + this.hfTimeTicks.Value));
            }
        }
        
        public System.Web.UI.WebControls.Unit GetWidth(object objInfo) {
            if((objInfo.ToString() != Resources.StringTable.GetString(64))) {
                return System.Web.UI.WebControls.Unit.Empty;
            }
            else {
                // Matching rows get a fixed 150 by 150 pixel box from this method and GetHeight,
                // while other rows keep the image's natural size.
                return System.Web.UI.WebControls.Unit.Pixel(150);
            }
        }
        
        public System.Web.UI.WebControls.Unit GetHeight(object objInfo) {
            if((objInfo.ToString() != Resources.StringTable.GetString(64))) {
                return System.Web.UI.WebControls.Unit.Empty;
            }
            else {
                return System.Web.UI.WebControls.Unit.Pixel(150);
            }
        }
        
        protected void Page_Init() {
            try {
                // Any exception from registration is swallowed, so page initialization continues
                // without jQuery UI.
                DotNetNuke.Framework.jQuery.RegisterJQueryUI(this.Page);
            }
            catch {
            }
        }
    }
}
