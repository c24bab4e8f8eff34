using System;
using DotNetNuke.Entities.Modules;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {
        /// <summary>
        /// Loads the settings of this portal and module on every request, and opens the category
        /// section on the first one; in community mode the community categories take the place of
        /// the category section.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            portalSettings = PortalSettingsController.LoadPortalSettings(PortalId);
            ModuleSettings = new GravityGalleryController().LoadModuleSettings(ModuleId);
            gravityGallerySettings = new GravityGalleryController().LoadSettings(ModuleId);
            CommunityMode = ModuleSettings.EnableCommunityMode;
            lblPortalID.Text = PortalId.ToString();

            if (!IsPostBack)
            {
                ChangeManagmentSection("hfCurrentManagment_Galleries_Select");
                if (CommunityMode)
                {
                    repCommunityModeCats.Visible = true;
                    pnlCategoryManagment.Visible = false;
                    pnlLastModGals.Visible = false;
                }
            }
        }
    }
}
