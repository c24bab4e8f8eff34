/*
 * Registers the stylesheets and scripts the upload control needs before it renders, and sets the
 * jQuery variable name the page scripts use. Some assets are picked by the useHtmlUpload flag and
 * community mode. The no-conflict choice comes from a per-portal XML file, or from the DNN major
 * version when that file cannot be read. That choice then sets this.jQuery.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Xsl;
using DotNetNuke;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;

using LanraVex.Modules.LanraVexGallery.Common;



namespace LanraVex.Modules.LanraVexGallery
{
    public partial class Upload : PortalModuleBase, IActionable
    {

        /// <summary>
        /// All registrations go through one ResourceManager bound to this page.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // register our js/css
            ResourceManager rm = new ResourceManager(this.Page);

            rm.RegisterStyleSheet(this.ControlPath + "jquery/css/ui-lightness/jquery-ui-1.7.2.custom.css");
            rm.RegisterStyleSheet(this.ControlPath + "fb-js-photo-upload/fb-uploader.css");
            rm.RegisterStyleSheet(this.ControlPath + "Jplayer/skin/jQuery.jPlayer.blue.monday/jplayer.blue.monday.css");
            rm.RegisterStyleSheet(this.ControlPath + "helper-function-css/LanraVexhelpers.css");
            rm.RegisterStyleSheet(this.ControlPath + "fb-js-photo-upload/facebox.css");

            // useHtmlUpload picks between two asset sets, the file-upload styles and scripts or
            // the tooltip ones, in both places it is checked.
            if (useHtmlUpload)
            {
                rm.RegisterStyleSheet(this.ControlPath + "jquery-file-upload/css/jquery.fileupload-ui.css");
            }
            else
            {
                rm.RegisterStyleSheet(this.ControlPath + "jquerytooltips/tooltip.css");
            }

            GalleryGeneralSettins ggs = new GalleryGeneralSettins();


            XmlDocument doc = new XmlDocument();
            try
            {
                // The file name is prefixed with the portal id. For example, portal 0 loads
                // "0jqueryupdate.xml" from the control folder, so each portal can carry its own
                // settings.
                doc.Load(Server.MapPath(this.ControlPath + this.PortalId + "jqueryupdate.xml"));
                XmlNode root;
                root = doc.DocumentElement;
                // A missing file, a missing node or an empty node all throw here. The bare catch
                // then handles them, and it overwrites jQuery with "true" even if this line had
                // already succeeded.
                ggs.jQuery = root.SelectSingleNode("jQuery").ChildNodes[0].Value.ToString();
                ggs.jQueryNoConflict = root.SelectSingleNode("Noconflict").ChildNodes[0].Value.ToString();
            }
            catch
            {
                // no jquery update... check dnn version
                ggs.jQuery = "true";
                int Major, Minor, Maintenance, Build;
                // If the version cannot be read, jQueryNoConflict keeps whatever value
                // GalleryGeneralSettins gave it.
                if (LanraVex.Modules.LanraVexGallery.Common.General.SafeDNNVersion(out Major, out Minor, out Maintenance, out Build))
                {
                    // For example, DNN 4 sets jQueryNoConflict to "false", which later picks the
                    // global "jQuery" name. Versions 5, 6 and any other version give "true".
                    switch (Major)
                    {
                        case 4:
                            ggs.jQuery = "false";
                            ggs.jQueryNoConflict = "false";
                            break;
                        case 5:
                            ggs.jQuery = "true";
                            ggs.jQueryNoConflict = "true";
                            break;
                        case 6:
                            ggs.jQuery = "true";
                            ggs.jQueryNoConflict = "true";
                            break;
                        default:
                            ggs.jQuery = "true";
                            ggs.jQueryNoConflict = "true";
                            break;
                    }
                }
            }

            // jQuery core is registered before the jQuery UI and plugin scripts below.
            rm.RegisterJqueryScript("jquery-1.10.2.min.js", this.ControlPath + "jquery/");

            rm.RegisterScript(this.ControlPath + "scripts/jqueryui/jquery-ui-1.10.3.custom.min.js");
            rm.RegisterScript(this.ControlPath + "scripts/jquery.json.js");


            rm.RegisterScript(this.ControlPath + "Jplayer/jquery.jplayer.min.js");
            rm.RegisterScript(this.ControlPath + "fb-js-photo-upload/facebox.js");

            rm.RegisterScript(this.ControlPath + "helper-function-js/LanraVexhelpers.js");

            if (useHtmlUpload)
            {
                rm.RegisterScript(this.ControlPath + "jquery-file-upload/js/vendor/jquery.ui.widget.js");
                rm.RegisterScript(this.ControlPath + "jquery-file-upload/js/jquery.fileupload.js");
            }
            else
            {
                rm.RegisterScript(this.ControlPath + "jquerytooltips/jquery.tools.min.js");
            }

            // The rating plugin is only added when community mode is on.
            if (ModuleSettings.EnableCommunityMode)
            {
                rm.RegisterScript(this.ControlPath + "scripts/jqueryrating/jquery.rating.min.js");
            }

            // Only the exact string "false" selects the global "jQuery" name. Any other value,
            // including null, selects "jQuery_LanraVex".
            if (ggs.jQueryNoConflict == "false")
            {
                this.jQuery = "jQuery";
            }
            else
            {
                this.jQuery = "jQuery_LanraVex";
            }
        }

    }
}
