using System;
using DotNetNuke.Entities.Modules;

namespace LanraVex.Modules.LanraVexGallery.Common
{
    public static class General
    {
        /// <summary>
        /// Gives the parts of the running DotNetNuke version, taken from the version of the
        /// assembly that holds PortalModuleBase. Returns false, with every part 0, when it cannot
        /// be read.
        /// </summary>
        public static bool SafeDNNVersion(out int major, out int minor, out int maintenance, out int build)
        {
            major = 0;
            minor = 0;
            maintenance = 0;
            build = 0;
            try
            {
                Version version = typeof(PortalModuleBase).Assembly.GetName().Version;
                major = version.Major;
                minor = version.Minor;
                maintenance = version.Build;
                build = version.Revision;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
