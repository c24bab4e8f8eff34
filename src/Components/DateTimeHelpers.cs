using System;
using DotNetNuke.Entities.Portals;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Converts between UTC and the portal's time zone. DateTime.MinValue stands for "no date" and
    /// is kept as it is.
    /// </summary>
    public static class DateTimeHelpers
    {
        public static DateTime ConvertDateTimeToUTC(DateTime portalTime, PortalSettings portalSettings)
        {
            if (portalTime == DateTime.MinValue)
            {
                return portalTime;
            }
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(portalTime, DateTimeKind.Unspecified), portalSettings.TimeZone);
        }

        public static DateTime GetTimeFromUtc(DateTime utcTime, PortalSettings portalSettings)
        {
            if (utcTime == DateTime.MinValue)
            {
                return utcTime;
            }
            return DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcTime, DateTimeKind.Utc), portalSettings.TimeZone), DateTimeKind.Unspecified);
        }
    }
}
