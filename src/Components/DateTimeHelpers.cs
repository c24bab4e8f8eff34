using System;
using DotNetNuke.Entities.Portals;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Converts between UTC and the portal's time zone.
    /// </summary>
    public static class DateTimeHelpers
    {
        public static DateTime ConvertDateTimeToUTC(DateTime portalTime, PortalSettings portalSettings)
        {
            throw new NotImplementedException();
        }

        public static DateTime GetTimeFromUtc(DateTime utcTime, PortalSettings portalSettings)
        {
            throw new NotImplementedException();
        }
    }
}
