<%@ Page Language="C#" AutoEventWireup="true" %>
<%@ Import Namespace="DotNetNuke.Entities.Modules" %>
<%-- The example page: it does DNN's part and loads the gallery's Upload control for one module. --%>
<script runat="server">
    protected void Page_Init(object sender, EventArgs e)
    {
        PortalModuleBase module = (PortalModuleBase)LoadControl("~/DesktopModules/LanraVexGallery/upload.ascx");
        module.ID = "Upload";
        module.ModuleConfiguration = new ModuleController().GetModule(int.Parse(Request.QueryString["mid"] ?? "1"));
        phModule.Controls.Add(module);
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>LanraVex Gallery - Upload</title></head>
<body>
    <form id="Form" runat="server" enctype="multipart/form-data">
        <asp:PlaceHolder ID="phModule" runat="server" />
    </form>
</body>
</html>
