using System;
using DotNetNuke.Entities.Modules;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {
        /// <summary>
        /// Loads the settings of this portal and module on every request, and opens the category
        /// section on the first one.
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
            }
        }
    }
}
