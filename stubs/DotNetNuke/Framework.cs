// Stands in for DotNetNuke (DNN), the host program of the module, which can't be had here:
// DotNetNuke.Framework (script registration and the service locator).
using System.Web.UI;

namespace DotNetNuke.Framework
{
    public class jQuery
    {
        /// <summary>
        /// DNN adds jQuery UI to the page; in the example the host page carries the scripts it has.
        /// </summary>
        public static void RegisterJQueryUI(Page page)
        {
        }
    }

    public abstract class ServiceLocator<TContract, TSelf> where TSelf : ServiceLocator<TContract, TSelf>, TContract, new()
    {
        private static TContract instance;

        public static TContract Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TSelf();
                }
                return instance;
            }
        }
    }
}
