// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here:
// the host-wide settings of DotNetNuke.Entities.Host, read from the site file.
namespace DotNetNuke.Entities.Host
{
    public class Host
    {
        /// <summary>
        /// The file extensions the host allows, comma-separated (the fileExtensions attribute of &lt;site&gt;).
        /// </summary>
        public static string FileExtensions
        {
            get { return SiteData.Site.GetAttribute("fileExtensions"); }
        }
    }
}
