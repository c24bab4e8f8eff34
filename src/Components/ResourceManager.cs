using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// Adds the gallery's stylesheets to the page head and its scripts to the page.
    /// </summary>
    public class ResourceManager
    {
        private readonly Page page;

        public ResourceManager(Page page)
        {
            this.page = page;
        }

        public void RegisterStyleSheet(string url)
        {
            HtmlLink link = new HtmlLink();
            link.Href = url;
            link.Attributes["rel"] = "stylesheet";
            link.Attributes["type"] = "text/css";
            page.Header.Controls.Add(link);
        }

        /// <summary>
        /// Registers the jQuery file fileName found in folderUrl.
        /// </summary>
        public void RegisterJqueryScript(string fileName, string folderUrl)
        {
            page.ClientScript.RegisterClientScriptInclude(typeof(ResourceManager), "jquery", folderUrl + fileName);
        }

        public void RegisterScript(string url)
        {
            page.ClientScript.RegisterClientScriptInclude(typeof(ResourceManager), url, url);
        }
    }
}
