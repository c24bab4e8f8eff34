// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here:
// the helpers of DotNetNuke.Common.Globals.
using System.Web;

namespace DotNetNuke.Common
{
    public class Globals
    {
        /// <summary>
        /// The address with "http://" in front when it names no scheme.
        /// </summary>
        public static string AddHTTP(string strURL)
        {
            if (strURL.Contains("://"))
            {
                return strURL;
            }
            return "http://" + strURL;
        }

        /// <summary>
        /// The address of a page of the site: Default.aspx?tabid=..., then ctl=controlKey when given,
        /// then each additional parameter.
        /// </summary>
        public static string NavigateURL(int tabID, string controlKey, params string[] additionalParameters)
        {
            string url = VirtualPathUtility.ToAbsolute("~/Default.aspx") + "?tabid=" + tabID;
            if (!string.IsNullOrEmpty(controlKey))
            {
                url += "&ctl=" + controlKey;
            }
            foreach (string parameter in additionalParameters)
            {
                url += "&" + parameter;
            }
            return url;
        }
    }
}
