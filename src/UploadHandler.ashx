<%@ WebHandler Language="C#" Class="LanraVex.Modules.LanraVexGallery.UploadHandler" %>
// Receives the files that the page's multiple-file uploader posts (UploadHandler.ashx?mid=<module>&kind=image|video|audio)
// and saves each in the portal folder where MultiImageUpload, MultiVideoUpload or MultiAudioUpload reads them, under
// a name that starts with the module id and the id of the signed-in user, each followed by "_" so that no other module
// and user have the same start (an audio file's name ends in ".zip", as MultiAudioUpload reads it).
using System.IO;
using System.Web;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;

namespace LanraVex.Modules.LanraVexGallery
{
    public class UploadHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            ModuleInfo module = new ModuleController().GetModule(int.Parse(context.Request.QueryString["mid"]));
            string kind = context.Request.QueryString["kind"];
            string folder = new PortalSettings(module.PortalID).HomeDirectoryMapPath + (kind == "video" ? "temp" : kind == "audio" ? "Zipp" : "Images/_Upload") + "/";
            string prefix = module.ModuleID + "_" + UserController.GetCurrentUserInfo().UserID + "_";
            Directory.CreateDirectory(folder);
            foreach (string key in context.Request.Files)
            {
                HttpPostedFile file = context.Request.Files[key];
                file.SaveAs(folder + prefix + Path.GetFileName(file.FileName) + (kind == "audio" ? ".zip" : ""));
            }
        }
    }
}
