/*
 * Builds a module's typed settings: each method looks the module up by id and lets SettingsReader
 * fill a new object from its ModuleSettings, matching setting names to property names.
 */
using DotNetNuke.Entities.Modules;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Reads the settings of a gallery module.
    /// </summary>
    public class GravityGalleryController
    {
        public GravityGallerySettings LoadSettings(int moduleId)
        {
            // The module must exist, since GetModule returns null for an unknown id.
            return SettingsReader.Read<GravityGallerySettings>(new ModuleController().GetModule(moduleId).ModuleSettings);
        }

        public GalleryModuleSettings LoadModuleSettings(int moduleId)
        {
            return SettingsReader.Read<GalleryModuleSettings>(new ModuleController().GetModule(moduleId).ModuleSettings);
        }
    }
}
