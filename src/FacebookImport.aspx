<%@ Page Language="C#" AutoEventWireup="true" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="LanraVex.Modules.LanraVexGallery" %>
<%@ Import Namespace="LanraVex.Modules.LanraVexGallery.ApiIntegration" %>
<%@ Import Namespace="LanraVex.Modules.LanraVexGallery.Common" %>
<%-- Where the Facebook sign-in (built in Upload.FacebookImport.ascx.cs) sends the editor back, with the sign-in's code and state: it trades
     the code for the account's token and saves the account under the module ("mid") and user ("uid"), where the Upload
     control reads it. --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        // The state carries the redirect address that the sign-in was given; the token request must name it again.
        string state = Encoding.UTF8.GetString(Convert.FromBase64String(Request.QueryString["state"]));
        string returnUrl = JSONHelper.Deserialize<Dictionary<string, string>>(state)["returnUrl"];
        DataAcess.SaveFacebookAccount(Request.QueryString["mid"] + "_" + Request.QueryString["uid"], FacebookApi.GetAccessToken(Request.QueryString["code"], returnUrl));
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Facebook account</title></head>
<body>
    <p>The Facebook account is connected. Close this window and get the account info in the gallery.</p>
</body>
</html>
