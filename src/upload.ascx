<%@ Control Language="C#" AutoEventWireup="true" Inherits="LanraVex.Modules.LanraVexGallery.Upload" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.UI.UserControls" Assembly="DotNetNuke" %>
<script type="text/javascript">
    // Writes "||roleId||" for each ticked View and Edit box of a role grid into the hidden fields the save reads.
    function lvgWriteRoles(grid, view, edit) {
        var rows = document.getElementById(grid).rows, v = "", e = "";
        for (var i = 1; i < rows.length; i++) {
            var f = rows[i].getElementsByTagName("input");
            if (f[2].checked) v += "||" + f[0].value + "||";
            if (f[3].checked) e += "||" + f[0].value + "||";
        }
        document.getElementById(view).value = v;
        document.getElementById(edit).value = e;
    }
    // Several files at once: when the Save button is clicked with files chosen in the input, each file is sent with
    // send(file), a promise of what to list for it; the list goes into the hidden field listId as JSON, then the Save
    // postback goes on without the files.
    function lvgSendFiles(buttonId, inputId, listId, send) {
        var button = document.getElementById(buttonId), input = document.getElementById(inputId);
        button.addEventListener("click", function (click) {
            var files = Array.prototype.slice.call(input.files), list = [];
            if (!files.length) return;
            click.preventDefault();
            files.reduce(function (sent, file) {
                return sent.then(function () { return send(file); }).then(function (item) { if (item) list.push(item); });
            }, Promise.resolve()).then(function () {
                if (listId) document.getElementById(listId).value = JSON.stringify(list);
                input.value = "";
                button.click();
            });
        });
    }
    // Posts the file in the form field "file", with the other fields given.
    function lvgPostFile(address, file, fields) {
        var form = new FormData();
        for (var name in fields) form.append(name, fields[name]);
        form.append("file", file);
        return fetch(address, { method: "POST", body: form });
    }
</script>
<asp:Panel ID="pnlMainInfo" runat="server">
    <asp:Label ID="lblPortalID" runat="server" Visible="false" />
    <asp:ObjectDataSource ID="odsCategories" runat="server" TypeName="LanraVex.Modules.LanraVexGallery.DataAcess" SelectMethod="SelectCategories" UpdateMethod="UpdateCategory" DeleteMethod="DeleteCategory">
        <SelectParameters>
            <asp:ControlParameter Name="portalId" Type="Int32" ControlID="lblPortalID" PropertyName="Text" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsMoveCategories" runat="server" TypeName="LanraVex.Modules.LanraVexGallery.DataAcess" SelectMethod="SelectMoveCategories" OnSelecting="odsMoveCategories_Selecting">
        <SelectParameters>
            <asp:ControlParameter Name="portalId" Type="Int32" ControlID="lblPortalID" PropertyName="Text" />
            <asp:Parameter Name="userId" Type="Int32" DefaultValue="-1" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsMoveGalleries" runat="server" TypeName="LanraVex.Modules.LanraVexGallery.DataAcess" SelectMethod="SelectGalleries">
        <SelectParameters>
            <asp:ControlParameter Name="categoryId" Type="Int32" ControlID="ddlMoveCategory" PropertyName="SelectedValue" />
            <asp:Parameter Name="userId" Type="Int32" DefaultValue="-1" />
            <asp:Parameter Name="byUser" Type="String" DefaultValue="" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsMoveGalleriesByUserID" runat="server" />
    <asp:ObjectDataSource ID="odsGalleries" runat="server" TypeName="LanraVex.Modules.LanraVexGallery.DataAcess" SelectMethod="SelectGalleries" UpdateMethod="UpdateGallery" DeleteMethod="DeleteGallery" OnSelecting="odsGalleries_Selecting" OnSelected="odsGalleries_Selected">
        <SelectParameters>
            <asp:Parameter Name="categoryId" Type="Int32" DefaultValue="-1" />
            <asp:Parameter Name="userId" Type="Int32" DefaultValue="-1" />
            <asp:Parameter Name="byUser" Type="String" DefaultValue="" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsTopGalleris" runat="server" TypeName="LanraVex.Modules.LanraVexGallery.DataAcess" SelectMethod="SelectLastModifiedGalleries" OnSelecting="odsTopGalleris_Selecting">
        <SelectParameters>
            <asp:ControlParameter Name="portalId" Type="Int32" ControlID="lblPortalID" PropertyName="Text" />
            <asp:ControlParameter Name="count" Type="Int32" ControlID="ddlNumLastGals" PropertyName="SelectedValue" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsCommunityCategories" runat="server" TypeName="LanraVex.Modules.LanraVexGallery.DataAcess" SelectMethod="SelectCategories" OnSelecting="odsCommunityCategories_Selecting">
        <SelectParameters>
            <asp:ControlParameter Name="portalId" Type="Int32" ControlID="lblPortalID" PropertyName="Text" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsGalleryImages" runat="server" TypeName="LanraVex.Modules.LanraVexGallery.DataAcess" SelectMethod="SelectGalleryImages" UpdateMethod="UpdateGalleryImage" DeleteMethod="DeleteImage" OnSelecting="odsGalleryImages_Selecting">
        <SelectParameters>
            <asp:ControlParameter Name="galleryId" Type="Int32" ControlID="hfMainSelectedGallery" PropertyName="Value" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:HiddenField ID="hfCategoriesByUserID" runat="server" />
    <asp:HiddenField ID="hfGalleriesByUserID" runat="server" />
    <asp:HiddenField ID="hfMainSelectedCategory" runat="server" />
    <asp:HiddenField ID="hfMainSelectedGallery" runat="server" />
    <asp:HiddenField ID="hfCurrentManagment" runat="server" />
    <asp:HiddenField ID="hfMultiMediaMoveList" runat="server" />
    <div id="mainUpload" runat="server">
        <asp:Panel ID="pnlMainTopNavigation" runat="server">
            <ul>
                <li id="liMainSectiontext" runat="server">
                    <asp:Label ID="lblManagmentSectionTitle" runat="server" />
                </li>
            </ul>
            <asp:Repeater ID="repCommunityModeCats" runat="server" Visible="false" DataSourceID="odsCommunityCategories" OnItemCommand="repCommunityModeCats_ItemCommand">
                <ItemTemplate><asp:LinkButton ID="lbTitle" runat="server" CssClass="MenuItem" CommandName="OpenCategory" CommandArgument='<%# Eval("Category_ID") %>' Text='<%# Eval("Title") %>' CausesValidation="false" /></ItemTemplate>
            </asp:Repeater>
            <asp:LinkButton ID="btnBackManagment" runat="server" OnClick="btnBackManagment_Click" CausesValidation="false" />
            <asp:HyperLink ID="hlClose" runat="server" Text="Close" />
        </asp:Panel>
        <asp:Panel ID="pnlLastModGals" runat="server">
            <asp:Label ID="lblLastModifiedGalleriesTitle" runat="server" Text="Last modified galleries" />
            <asp:Repeater ID="dlLastModified" runat="server" DataSourceID="odsTopGalleris" OnItemCommand="dlLastModified_ItemCommand">
                <ItemTemplate><asp:LinkButton ID="lbOpenGallery" runat="server" CommandName="OpenGallery" CommandArgument='<%# Eval("Gallery_ID") %>' Text='<%# Eval("Title") %>' CausesValidation="false" /></ItemTemplate>
            </asp:Repeater>
            <dnn:LabelControl ID="lblNumberOfLastModifiedGalleriesPerPage" runat="server" Text="Galleries shown" />
            <asp:DropDownList ID="ddlNumLastGals" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlNumLastGals_SelectedIndexChanged">
                <asp:ListItem Value="5">5</asp:ListItem>
                <asp:ListItem Value="10">10</asp:ListItem>
                <asp:ListItem Value="20">20</asp:ListItem>
            </asp:DropDownList>
        </asp:Panel>
        <asp:Panel ID="pnlCategoryManagment" runat="server">
            <div id="categoryHeaderWrapper" runat="server">
                <asp:Label ID="lblManageCategoriesTitle" runat="server" Text="Categories" />
                <asp:Label ID="lblNumOfCats" runat="server" Text="Number of categories:" />
                <asp:Label ID="lblCategoriesNumber" runat="server" />
                <asp:Panel ID="pnlAddCategoryBox" runat="server">
                    <asp:Label ID="lblAddNewCategory" runat="server" Text="Add a new category" />
                    <asp:RequiredFieldValidator ID="rfvNewCategoryName" runat="server" ControlToValidate="tbCatName" ValidationGroup="AddCategory" Text="*" />
                    <dnn:LabelControl ID="lblEnterNewCategoryName" runat="server" Text="Name" />
                    <asp:TextBox ID="tbCatName" runat="server" />
                    <dnn:LabelControl ID="lblEnterNewCategoryDescription" runat="server" Text="Description" />
                    <asp:TextBox ID="tbCatDesc" runat="server" TextMode="MultiLine" />
                    <asp:LinkButton ID="btnAddcat" runat="server" Text="Add category" OnClick="btnAddcat_Click" ValidationGroup="AddCategory" />
                </asp:Panel>
            </div>
            <asp:Label ID="lblCategoriesStatusMessage" runat="server" />
            <asp:Label ID="lblNoCategoryItems" runat="server" />
            <asp:GridView ID="gvCategories" runat="server" DataSourceID="odsCategories" DataKeyNames="Category_ID" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" ShowFooter="true" OnRowCommand="gvCategories_RowCommand" OnPreRender="gvCategories_PreRender" OnSelectedIndexChanged="gvCategories_SelectedIndexChanged" OnRowUpdated="gvCategories_RowUpdated" OnRowDeleting="gvCategories_RowDeleting" OnRowDeleted="gvCategories_RowDeleted">
                <Columns>
                    <asp:TemplateField HeaderText="Position">
                        <ItemTemplate>
                            <asp:HiddenField ID="hfCategoryId" runat="server" Value='<%# Eval("Category_ID") %>' />
                            <asp:TextBox ID="tbPositionIndex" runat="server" Text='<%# Eval("Position") %>' />
                            <asp:LinkButton ID="lbCategoryUp" runat="server" CommandName="MoveUp" CommandArgument='<%# Eval("Category_ID") %>' CausesValidation="false" Text="Up" />
                            <asp:LinkButton ID="lbCategoryDown" runat="server" CommandName="MoveDown" CommandArgument='<%# Eval("Category_ID") %>' CausesValidation="false" Text="Down" />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="Title" HeaderText="Title" />
                    <asp:BoundField DataField="Description" HeaderText="Description" />
                    <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" CausesValidation="false" />
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:LinkButton ID="lbCategorySelect" runat="server" CommandName="select" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Open" />
                            <asp:LinkButton ID="lbCategoryLocalize" runat="server" CommandName="LocalizeContent" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Localize" />
                            <asp:LinkButton ID="lbCategoryPermissions" runat="server" CommandName="CategoryPermissions" CommandArgument='<%# Eval("Category_ID") %>' CausesValidation="false" Text="Permissions" />
                        </ItemTemplate>
                        <FooterTemplate>
                            <asp:LinkButton ID="btnCatSavePosition" runat="server" OnClick="btnCatSavePosition_Click" CausesValidation="false" Text="Save positions" />
                            <asp:LinkButton ID="btnGalPosRearange" runat="server" OnClick="btnGalPosRearange_Click" CausesValidation="false" Text="Renumber positions" />
                        </FooterTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:Panel ID="pnlCategoryPermissionSettings" runat="server" Visible="false">
                <div id="pnlPermissions" runat="server">
                    <asp:Label ID="lblPermissionsSettingTitle" runat="server" Text="Permissions setting title" />
                    <asp:Label ID="lblPermissinsCategoryName" runat="server" Text="Permissions category name" />
                    <asp:Label ID="lblPermissionsCategoryName" runat="server" />
                    <asp:GridView ID="gvRolePermisionSettings" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvRolePermisionSettings_RowDataBound" OnDataBound="gvRolePermisionSettings_DataBound">
                        <Columns>
                            <asp:TemplateField HeaderText="Role">
                                <ItemTemplate>
                                    <asp:HiddenField ID="hfRoleID" runat="server" Value='<%# Eval("RoleID") %>' />
                                    <asp:HiddenField ID="hfRoleName" runat="server" Value='<%# Eval("RoleName") %>' />
                                    <%# Eval("RoleName") %>
                                </ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField HeaderText="View">
                                <ItemTemplate><asp:CheckBox ID="cbViewRole" runat="server" Checked='<%# Eval("ViewPermission") %>' /></ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField HeaderText="Edit">
                                <ItemTemplate><asp:CheckBox ID="cbEditRole" runat="server" Checked='<%# Eval("EditPermission") %>' /></ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                    <asp:GridView ID="gvUserPermisionSettings" runat="server" AutoGenerateColumns="false" OnRowCommand="gvUserPermisionSettings_RowCommand">
                        <Columns>
                            <asp:TemplateField HeaderText="User">
                                <ItemTemplate>
                                    <asp:HiddenField ID="hfUserID" runat="server" Value='<%# Eval("UserID") %>' />
                                    <asp:HiddenField ID="hfUserName" runat="server" Value='<%# Eval("Username") %>' />
                                    <%# Eval("Username") %>
                                </ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField HeaderText="View">
                                <ItemTemplate><asp:CheckBox ID="cbUserViewEnabled" runat="server" Checked='<%# Eval("CanView") %>' /></ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField HeaderText="Edit">
                                <ItemTemplate><asp:CheckBox ID="cbUserEditEnabled" runat="server" Checked='<%# Eval("CanEdit") %>' /></ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField>
                                <ItemTemplate><asp:LinkButton ID="lbDeleteUser" runat="server" CommandName="DeleteUser" CommandArgument='<%# Eval("UserID") %>' CausesValidation="false" Text="Remove" /></ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                </div>
                <asp:Label ID="lblAdduserMessage" runat="server" />
                <asp:Label ID="lblUsernameToAdd" runat="server" Text="Username to add" />
                <asp:TextBox ID="tbUserNameToAdd" runat="server" />
                <asp:LinkButton ID="lbUsernameAddPermissions" runat="server" Text="Username add permissions" OnClick="lbUsernameAddPermissions_Click" CausesValidation="false" />
                <asp:HiddenField ID="hfPermissionsCategoryID" runat="server" />
                <asp:HiddenField ID="hfCategoryRolesAndPermisionsView" runat="server" />
                <asp:HiddenField ID="hfCategoryRolesAndPermisionsEdit" runat="server" />
                <asp:Label ID="lblSaveGalleryPermissionsMessage" runat="server" />
                <asp:LinkButton ID="btnSaveCategoryPermissions" runat="server" Text="Save category permissions" OnClick="btnSaveCategoryPermissions_Click" CausesValidation="false" />
                <script type="text/javascript">
                    document.getElementById("<%= btnSaveCategoryPermissions.ClientID %>").onclick = function () {
                        lvgWriteRoles("<%= gvRolePermisionSettings.ClientID %>", "<%= hfCategoryRolesAndPermisionsView.ClientID %>", "<%= hfCategoryRolesAndPermisionsEdit.ClientID %>");
                    };
                </script>
                <asp:LinkButton ID="btnCategoryPermissionsClose" runat="server" Text="Category permissions close" OnClick="btnCategoryPermissionsClose_Click" CausesValidation="false" />
            </asp:Panel>
            <asp:Panel ID="pnlCategoryContentLocalization" runat="server" Visible="false">
                <asp:Label ID="lblCategoryContentLocalization" runat="server" Text="Category content localization" />
                <asp:Label ID="lblContentLocalizationCategoryTitle" runat="server" Text="Content localization category title" />
                <asp:Label ID="lblContentLocalizationCategoryTitleOriginal" runat="server" />
                <asp:Label ID="lblContentLocalizationCategoryDescription" runat="server" Text="Content localization category description" />
                <asp:Label ID="lblContentLocalizationCategoryDescriptionOriginal" runat="server" />
                <asp:Label ID="lblDefPortalLang" runat="server" Text="Default portal language" />
                <asp:Label ID="lblDefaultPortalLangugage" runat="server" />
                <asp:Label ID="lblCategoryLocalizationLocalizedLanguages" runat="server" Text="Category localization localized languages" />
                <asp:Label ID="lblCategoryLocalizationLocalizedLanguagesList" runat="server" />
                <dnn:LabelControl ID="lblCategoryLocalizationSelectLanguage" runat="server" Text="Category localization select language" />
                <asp:DropDownList ID="ddlCategoryLocalizationSelectLanguage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCategoryLocalizationSelectLanguage_SelectedIndexChanged" />
                <dnn:LabelControl ID="lblCategoryLocalizationTitle" runat="server" Text="Category localization title" />
                <asp:TextBox ID="tbCategoryLocalizationTitle" runat="server" />
                <asp:LinkButton ID="btnCategoryLocalizationCopyDefault" runat="server" Text="Category localization copy default" OnClick="btnCategoryLocalizationCopyDefault_Click" CausesValidation="false" />
                <dnn:LabelControl ID="lblCategoryLocalizationDescription" runat="server" Text="Category localization description" />
                <dnn:TextEditor ID="txtCategoryLocalizationDescription" runat="server" />
                <asp:Label ID="lblCategoryLocalizationUpdateMessage" runat="server" />
                <asp:LinkButton ID="btnCategoryLocalizationUpdate" runat="server" Text="Category localization update" OnClick="btnCategoryLocalizationUpdate_Click" CausesValidation="false" />
                <asp:LinkButton ID="btnCategoryLocalizationClose" runat="server" Text="Category localization close" OnClick="btnCategoryLocalizationClose_Click" CausesValidation="false" />
            </asp:Panel>
            <div id="categoryItemsPerPage" runat="server">
                <dnn:LabelControl ID="lblNumberofCatlSelect" runat="server" Text="Categories per page" />
                <asp:DropDownList ID="ddlNumOfCatSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlNumOfCatSelect_SelectedIndexChanged">
                    <asp:ListItem Value="10">10</asp:ListItem>
                    <asp:ListItem Value="20">20</asp:ListItem>
                    <asp:ListItem Value="50">50</asp:ListItem>
                </asp:DropDownList>
            </div>
        </asp:Panel>
        <asp:Panel ID="pnlGalleryManagment" runat="server" Visible="false">
            <asp:Label ID="lblManageGalleriesTitle" runat="server" Text="Manage galleries title" />
            <asp:Label ID="lblNumberOfGalleries" runat="server" Text="Number of galleries" />
            <asp:Label ID="lblGalleriesNumber" runat="server" />
            <asp:Panel ID="pnlAddGallery" runat="server">
                <asp:Label ID="lblAddNewGallery" runat="server" Text="Add new gallery" />
                <asp:RequiredFieldValidator ID="rfvEnterNewGalleryName" runat="server" ControlToValidate="tbAddGallery" ValidationGroup="AddGallery" Text="*" />
                <dnn:LabelControl ID="lblEnterNewGalleryName" runat="server" Text="Enter new gallery name" />
                <asp:TextBox ID="tbAddGallery" runat="server" />
                <dnn:LabelControl ID="lblEnterNewGalleryDescription" runat="server" Text="Enter new gallery description" />
                <asp:TextBox ID="tbAddGalleryDescription" runat="server" TextMode="MultiLine" />
                <div id="divUserManagerSelectCategory" runat="server">
                    <dnn:LabelControl ID="lblUserManagerSelectCategory" runat="server" Text="User manager select category" />
                    <asp:DropDownList ID="ddlUserManagerSelectCategory" runat="server" />
                </div>
                <div id="trGallerysharing" runat="server">
                    <dnn:LabelControl ID="lblJournalSharing" runat="server" Text="Journal sharing" />
                    <asp:DropDownList ID="ddlPostToJournal" runat="server">
                        <asp:ListItem Value="4" Text="Everybody" />
                        <asp:ListItem Value="3" Text="Signed-in users" />
                        <asp:ListItem Value="2" Text="Friends and groups" />
                        <asp:ListItem Value="1" Text="Only me" />
                    </asp:DropDownList>
                    <div id="pnlSocialSecuritySelect" runat="server">
                        <dnn:LabelControl ID="lblGallerySocialGroupsCreate" runat="server" Text="Gallery social groups create" />
                        <asp:ListBox ID="lbSocialSecurityGroups" runat="server" SelectionMode="Multiple" />
                    </div>
                </div>
                <asp:LinkButton ID="btnAddGallery" runat="server" Text="Add gallery" OnClick="btnAddGallery_Click" ValidationGroup="AddGallery" />
            </asp:Panel>
            <asp:Label ID="lblSelectedCatategory" runat="server" Text="Selected category" />
            <div id="tblSelCatInGalleries" runat="server">
                <asp:Label ID="lblSelCatName" runat="server" />
            </div>
            <asp:Label ID="lblGalleryStatusMessage" runat="server" />
            <asp:Label ID="lblNoGalleryItems" runat="server" />
            <asp:GridView ID="gvGalleries" runat="server" DataSourceID="odsGalleries" DataKeyNames="Gallery_ID" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" ShowFooter="true" OnRowCommand="gvGalleries_RowCommand" OnPreRender="gvGalleries_PreRender" OnSelectedIndexChanged="gvGalleries_SelectedIndexChanged" OnRowUpdated="gvGalleries_RowUpdated" OnRowDeleting="gvGalleries_RowDeleting" OnRowDeleted="gvGalleries_RowDeleted">
                <Columns>
                    <asp:TemplateField HeaderText="Position">
                        <ItemTemplate>
                            <asp:CheckBox ID="myCheckBox" runat="server" />
                            <asp:HiddenField ID="hfRowGalleryID" runat="server" Value='<%# Eval("Gallery_ID") %>' />
                            <asp:HiddenField ID="hfCategoryID" runat="server" Value='<%# Eval("Gallery_ID") %>' />
                            <asp:TextBox ID="tbRowGalleryPos" runat="server" Text='<%# Eval("Position") %>' />
                            <asp:LinkButton ID="lbPosUp" runat="server" CommandName="UP" CommandArgument='<%# Eval("Gallery_ID") %>' CausesValidation="false" Text="Up" />
                            <asp:LinkButton ID="lbPosLow" runat="server" CommandName="DOWN" CommandArgument='<%# Eval("Gallery_ID") %>' CausesValidation="false" Text="Down" />
                        </ItemTemplate>
                        <FooterTemplate>
                            <asp:LinkButton ID="btnGallerySavePositions" runat="server" OnClick="btnGallerySavePositions_Click" CausesValidation="false" Text="Save positions" />
                            <asp:LinkButton ID="btnCatPosRearange" runat="server" OnClick="btnCatPosRearange_Click" CausesValidation="false" Text="Renumber positions" />
                            <asp:LinkButton ID="lbMoveGalleries" runat="server" OnClick="lbMoveGalleries_Click" CausesValidation="false" Text="Move or copy the checked galleries" />
                            <asp:Panel ID="pnlMultiMove" runat="server" Visible="false">
                                <asp:DropDownList ID="ddlMoveCategory" runat="server" DataSourceID="odsCategories" DataTextField="Title" DataValueField="Category_ID" />
                                <asp:LinkButton ID="btnmove" runat="server" OnClick="btnmove_Click" CausesValidation="false" Text="Move" />
                                <asp:LinkButton ID="btnCopy" runat="server" OnClick="btnCopy_Click" CausesValidation="false" Text="Copy" />
                                <asp:LinkButton ID="btnCancelMultipleGalleryMove" runat="server" OnClick="btnCancelMultipleGalleryMove_Click" CausesValidation="false" Text="Cancel" />
                            </asp:Panel>
                        </FooterTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="Title" HeaderText="Title" />
                    <asp:BoundField DataField="Description" HeaderText="Description" />
                    <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" CausesValidation="false" />
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:LinkButton ID="lbGallerySelect" runat="server" CommandName="Select" CausesValidation="false" Text="Open" />
                            <asp:LinkButton ID="lbGalleryManage" runat="server" CommandName="MANAGE" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Media" />
                            <asp:LinkButton ID="lbGalleryLocalize" runat="server" CommandName="UPLOAD" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Localize" />
                            <asp:LinkButton ID="lbGalleryPermissions" runat="server" CommandName="SHOWPERMISSIONSETTINGS" CommandArgument='<%# Eval("Gallery_ID") %>' CausesValidation="false" Text="Dates and permissions" />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:Panel ID="pnlGalleryPermissionSettings" runat="server" Visible="false">
                <div id="pnlGalleryPermissions" runat="server">
                    <asp:Label ID="lblGalleryPermissionsSettingTitle" runat="server" Text="Gallery permissions setting title" />
                    <asp:Label ID="lblPermissinsGalleryNameTitle" runat="server" Text="Permissions gallery name title" />
                    <asp:Label ID="lblPermissionsGalleryName" runat="server" />
                    <asp:GridView ID="gvGalleryRolePermisionSettings" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvGalleryRolePermisionSettings_RowDataBound" OnDataBound="gvGalleryRolePermisionSettings_DataBound">
                        <Columns>
                            <asp:TemplateField HeaderText="Role">
                                <ItemTemplate>
                                    <asp:HiddenField ID="hfRoleID" runat="server" Value='<%# Eval("RoleID") %>' />
                                    <asp:HiddenField ID="hfRoleName" runat="server" Value='<%# Eval("RoleName") %>' />
                                    <%# Eval("RoleName") %>
                                </ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField HeaderText="View">
                                <ItemTemplate><asp:CheckBox ID="cbGalleryViewRole" runat="server" Checked='<%# Eval("ViewPermission") %>' /></ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField HeaderText="Edit">
                                <ItemTemplate><asp:CheckBox ID="cbGalleryEditRole" runat="server" Checked='<%# Eval("EditPermission") %>' /></ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                    <asp:GridView ID="gvGalleryUserPermisionSettings" runat="server" AutoGenerateColumns="false" OnRowCommand="gvGalleryUserPermisionSettings_RowCommand">
                        <Columns>
                            <asp:TemplateField HeaderText="User">
                                <ItemTemplate>
                                    <asp:HiddenField ID="hfUserID" runat="server" Value='<%# Eval("UserID") %>' />
                                    <asp:HiddenField ID="hfUserName" runat="server" Value='<%# Eval("Username") %>' />
                                    <%# Eval("Username") %>
                                </ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField HeaderText="View">
                                <ItemTemplate><asp:CheckBox ID="cbGalleryUserViewEnabled" runat="server" Checked='<%# Eval("CanView") %>' /></ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField HeaderText="Edit">
                                <ItemTemplate><asp:CheckBox ID="cbGalleryUserEditEnabled" runat="server" Checked='<%# Eval("CanEdit") %>' /></ItemTemplate>
                            </asp:TemplateField>
                            <asp:TemplateField>
                                <ItemTemplate><asp:LinkButton ID="lbDeleteGalleryUser" runat="server" CommandName="DeleteUserRecord" CommandArgument='<%# Eval("UserID") %>' CausesValidation="false" Text="Remove" /></ItemTemplate>
                            </asp:TemplateField>
                        </Columns>
                    </asp:GridView>
                </div>
                <asp:Label ID="lblGalleryAdduserMessage" runat="server" />
                <asp:Label ID="lblGalleryUsernameToAdd" runat="server" Text="Gallery username to add" />
                <asp:TextBox ID="tbGalleryUserNameToAdd" runat="server" />
                <asp:LinkButton ID="lbGalleryUsernameAddPermissions" runat="server" Text="Gallery username add permissions" OnClick="lbGalleryUsernameAddPermissions_Click" CausesValidation="false" />
                <asp:HiddenField ID="hfPermissionsGalleryID" runat="server" />
                <asp:HiddenField ID="hfGalleryRolesAndPermisionsView" runat="server" />
                <asp:HiddenField ID="hfGalleryRolesAndPermisionsEdit" runat="server" />
                <asp:Label ID="lblGalleryActiveTitle" runat="server" Text="Gallery active title" />
                <dnn:LabelControl ID="lblGalleryActiveMode" runat="server" Text="Gallery active mode" />
                <asp:RadioButtonList ID="rblGalleryActiveMode" runat="server">
                    <asp:ListItem Value="True" Text="Active" Selected="True" />
                    <asp:ListItem Value="False" Text="Not active" />
                </asp:RadioButtonList>
                <dnn:LabelControl ID="lblGalleryApproved" runat="server" Text="Gallery approved" />
                <asp:CheckBox ID="cbGalleryApproved" runat="server" />
                <asp:Label ID="lblGalleryDatesSettingTitle" runat="server" Text="Gallery dates setting title" />
                <dnn:LabelControl ID="lblGalleryPublishDate" runat="server" Text="Gallery publish date" />
                <asp:TextBox ID="tbPublishDate" runat="server" />
                <asp:Label ID="lblPubDateError" runat="server" />
                <asp:TextBox ID="tbPublishTime" runat="server" />
                <asp:RegularExpressionValidator ID="revPublishTIme" runat="server" ControlToValidate="tbPublishTime" ValidationExpression="\d{1,2}:\d{2}" ValidationGroup="GalleryDates" Text="*" />
                <dnn:LabelControl ID="lblGalleryExpireDate" runat="server" Text="Gallery expire date" />
                <asp:TextBox ID="tbExpireDate" runat="server" />
                <asp:Label ID="lblExpireDateError" runat="server" />
                <asp:TextBox ID="tbExpireTime" runat="server" />
                <asp:RegularExpressionValidator ID="revPublishTIme0" runat="server" ControlToValidate="tbExpireTime" ValidationExpression="\d{1,2}:\d{2}" ValidationGroup="GalleryDates" Text="*" />
                <asp:Label ID="lblGalleryDatesPermissionsSaveMessage" runat="server" />
                <asp:Label ID="lblMainDateMessage" runat="server" />
                <asp:LinkButton ID="btnSaveGalleryPermissions" runat="server" Text="Save gallery permissions" OnClick="btnSaveGalleryPermissions_Click" ValidationGroup="GalleryDates" />
                <script type="text/javascript">
                    document.getElementById("<%= btnSaveGalleryPermissions.ClientID %>").onclick = function () {
                        lvgWriteRoles("<%= gvGalleryRolePermisionSettings.ClientID %>", "<%= hfGalleryRolesAndPermisionsView.ClientID %>", "<%= hfGalleryRolesAndPermisionsEdit.ClientID %>");
                    };
                </script>
                <asp:LinkButton ID="btnGalleryPermissionsClose" runat="server" Text="Gallery permissions close" OnClick="btnGalleryPermissionsClose_Click" CausesValidation="false" />
            </asp:Panel>
            <asp:Panel ID="pnlGalleryContentLocalization" runat="server" Visible="false">
                <asp:Label ID="lblGalleryContentLocalization" runat="server" Text="Gallery content localization" />
                <asp:Label ID="lblContentLocalizationGalleryTitle" runat="server" Text="Content localization gallery title" />
                <asp:Label ID="lblContentLocalizationGalleryTitleOriginal" runat="server" />
                <asp:Label ID="lblContentLocalizationGalleryDescription" runat="server" Text="Content localization gallery description" />
                <asp:Label ID="lblContentLocalizationGalleryDescriptionOriginal" runat="server" />
                <asp:Label ID="lblDefPortalLangGal" runat="server" Text="Default portal language gallery" />
                <asp:Label ID="lblDefaultPortalLangugageGal" runat="server" />
                <asp:Label ID="lblGalleryLocalizationLocalizedLanguages" runat="server" Text="Gallery localization localized languages" />
                <asp:Label ID="lblGalleryLocalizationLocalizedLanguagesList" runat="server" />
                <dnn:LabelControl ID="lblGalleryLocalizationSelectLanguage" runat="server" Text="Gallery localization select language" />
                <asp:DropDownList ID="ddlGalleryLocalizationSelectLanguage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGalleryLocalizationSelectLanguage_SelectedIndexChanged" />
                <dnn:LabelControl ID="lblGalleryLocalizationTitle" runat="server" Text="Gallery localization title" />
                <asp:TextBox ID="tbGalleryLocalizationTitle" runat="server" />
                <asp:LinkButton ID="btnGalleryLocalizationCopyDefault" runat="server" Text="Gallery localization copy default" OnClick="btnGalleryLocalizationCopyDefault_Click" CausesValidation="false" />
                <dnn:LabelControl ID="lblGalleryLocalizationDescription" runat="server" Text="Gallery localization description" />
                <dnn:TextEditor ID="txtGalleryLocalizationDescription" runat="server" />
                <asp:Label ID="lblGallerLocalizationMessage" runat="server" />
                <asp:LinkButton ID="btnGalleryLocalizationUpdate" runat="server" Text="Gallery localization update" OnClick="btnGalleryLocalizationUpdate_Click" CausesValidation="false" />
                <asp:LinkButton ID="btnGalleryLocalizationClose" runat="server" Text="Gallery localization close" OnClick="btnGalleryLocalizationClose_Click" CausesValidation="false" />
            </asp:Panel>
            <div id="tblNumOfGalSelect" runat="server">
                <asp:Panel ID="pnlGalleryViewOptions" runat="server">
                    <dnn:LabelControl ID="lblNumberofGalleriesPerPage" runat="server" Text="Number of galleries per page" />
                    <asp:DropDownList ID="ddlNumOfGalSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlNumOfGalSelect_SelectedIndexChanged">
                        <asp:ListItem Value="10">10</asp:ListItem>
                        <asp:ListItem Value="20">20</asp:ListItem>
                        <asp:ListItem Value="50">50</asp:ListItem>
                    </asp:DropDownList>
                </asp:Panel>
            </div>
        </asp:Panel>
        <asp:Panel ID="pnlMediaManagerWrapper" runat="server" Visible="false">
            <asp:LinkButton ID="Button1" runat="server" OnClick="Button1_Click1" CausesValidation="false" Text="Close the media manager" />
            <asp:LinkButton ID="bntClose" runat="server" OnClick="bntClose_Click" CausesValidation="false" Text="Close" />
            <asp:Panel ID="pnlMediaListingWrapper" runat="server">
                <asp:Label ID="lblMediaManagerTitle" runat="server" Text="Media manager title" />
                <asp:Label ID="lblAddEditDelete" runat="server" Text="Add edit delete" />
                <asp:Label ID="lblImagesVideoAudio" runat="server" Text="Images video audio" />
                <div id="pnlUserGalleryPrivacy" runat="server">
                    <dnn:LabelControl ID="dnnUserGalleryPrivacy" runat="server" Text="User gallery privacy" />
                    <asp:DropDownList ID="ddlPostToJournalSettings" runat="server">
                        <asp:ListItem Value="NO" Text="Not shared" />
                        <asp:ListItem Value="AllFollowers" Text="All followers" />
                        <asp:ListItem Value="3rdParty" Text="My followers" />
                        <asp:ListItem Value="AllMinusAmFollowing" Text="All but those I follow" />
                    </asp:DropDownList>
                    <table>
                        <tr id="divGalleryGroups" runat="server">
                            <td>
                                <dnn:LabelControl ID="lblGallerySocialSecurityGroups" runat="server" Text="Gallery social security groups" />
                                <asp:ListBox ID="lbGallerySocialSecurityGroups" runat="server" SelectionMode="Multiple" />
                            </td>
                        </tr>
                    </table>
                    <table>
                        <tr id="trSaveGallerySharing" runat="server">
                            <td>
                                <asp:LinkButton ID="btnSaveGallerySharing" runat="server" Text="Save gallery sharing" OnClick="btnSaveGallerySharing_Click" CausesValidation="false" />
                            </td>
                        </tr>
                    </table>
                </div>
                <div id="movecopyGal" runat="server">
                    <asp:Label ID="lblMoveCopyTitle" runat="server" Text="Move copy title" />
                    <asp:DropDownList ID="ddlCategoryMove" runat="server" DataSourceID="odsMoveCategories" DataTextField="Title" DataValueField="Category_ID" />
                    <asp:LinkButton ID="btncopy0" runat="server" Text="Copy" OnClick="btncopy_Click" CausesValidation="false" />
                    <asp:LinkButton ID="btnmove0" runat="server" Text="Move" OnClick="btnMoveGallery_Click" CausesValidation="false" />
                </div>
                <div id="showCatName" runat="server">
                    <asp:Label ID="lblSelectedCatName" runat="server" Text="Selected category name" />
                    <asp:Label ID="lblSelCatNameAtMediaManager" runat="server" />
                    <asp:Label ID="lblSelectedGalleryNameTitle" runat="server" Text="Selected gallery name title" />
                    <asp:Label ID="lblSelectedGalleryName" runat="server" />
                </div>
                <asp:Label ID="lblNumberOfMediaFiles" runat="server" Text="Number of media files" />
                <asp:Label ID="lblImagesNumber" runat="server" />
                <asp:Label ID="lblMedidaManagerMessage" runat="server" />
                <asp:Label ID="lblNoMediaItems" runat="server" />
                <asp:GridView ID="gvGalleryImages" runat="server" DataSourceID="odsGalleryImages" DataKeyNames="MediaID" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" ShowFooter="true" OnRowCommand="gvGalleryImages_RowCommand" OnPreRender="gvGalleryImages_PreRender" OnRowDeleting="gvGalleryImages_RowDeleting1" OnRowDeleted="gvGalleryImages_RowDeleted" OnRowEditing="gvGalleryImages_RowEditing" OnRowCancelingEdit="gvGalleryImages_RowCancelingEdit" OnRowUpdated="gvGalleryImages_RowUpdated">
                    <Columns>
                        <asp:TemplateField HeaderText="Position">
                            <ItemTemplate>
                                <asp:CheckBox ID="cbDelete" runat="server" />
                                <asp:HiddenField ID="hfG_IImageID" runat="server" Value='<%# Eval("MediaID") %>' />
                                <asp:HiddenField ID="hfImagRef" runat="server" Value='<%# Eval("MediaID") %>' />
                                <asp:Image ID="imgMediaThumb" runat="server" ImageUrl='<%# GetThumbnailURL(Eval("ThumbUrl"), Eval("Info"), Eval("FileName")) %>' Width='<%# GetWidth(Eval("Info")) %>' Height='<%# GetHeight(Eval("Info")) %>' />
                                <asp:TextBox ID="tbPosition" runat="server" Text='<%# Eval("Position") %>' />
                                <asp:LinkButton ID="btnThumbSortUp" runat="server" CommandName="MoveUp" CommandArgument='<%# Eval("MediaID") %>' CausesValidation="false" Text="Up" />
                                <asp:LinkButton ID="btnThumbSortDown" runat="server" CommandName="MoveDown" CommandArgument='<%# Eval("MediaID") %>' CausesValidation="false" Text="Down" />
                            </ItemTemplate>
                            <FooterTemplate>
                                <asp:LinkButton ID="btnSavePositions" runat="server" OnClick="btnSavePositions_Click" CausesValidation="false" Text="Save positions" />
                                <asp:LinkButton ID="btnOrgPozicije" runat="server" OnClick="btnOrgPozicije_Click" CausesValidation="false" Text="Renumber positions" />
                                <asp:LinkButton ID="btnEraseChecked" runat="server" CommandName="Erase" CausesValidation="false" Text="Delete the checked media" />
                                <asp:LinkButton ID="btnMoveChecked" runat="server" CommandName="MoveMedia" CausesValidation="false" Text="Move or copy the checked media" />
                            </FooterTemplate>
                        </asp:TemplateField>
                        <asp:BoundField DataField="Title" HeaderText="Title" />
                        <asp:TemplateField HeaderText="Published">
                            <ItemTemplate>
                                <asp:Label ID="lblApproved" runat="server" Text='<%# GetApproved(Eval("Approved")) %>' />
                                <asp:LinkButton ID="btnPublish" runat="server" CommandName="PublishImage" CommandArgument='<%# Eval("MediaID") %>' CausesValidation="false" Text="Publish" />
                                <asp:LinkButton ID="btnUnpublish" runat="server" CommandName="UnpublishImage" CommandArgument='<%# Eval("MediaID") %>' CausesValidation="false" Text="Unpublish" />
                            </ItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField>
                            <ItemTemplate>
                                <asp:LinkButton ID="btnEditImage" runat="server" CommandName="Edit" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Edit" />
                                <asp:LinkButton ID="btnEditMedia" runat="server" CommandName="EditMedia" CommandArgument='<%# Eval("MediaID") %>' CausesValidation="false" Text="Edit media" />
                                <asp:LinkButton ID="btnLocalizeMedia" runat="server" CommandName="LocalizeMedia" CommandArgument='<%# Eval("MediaID") %>' CausesValidation="false" Text="Localize" />
                                <asp:LinkButton ID="btnMoveMediaSingle" runat="server" CommandName="MoveMediaSingle" CommandArgument='<%# Container.DisplayIndex %>' CausesValidation="false" Text="Move or copy" />
                                <asp:LinkButton ID="btnDeleteMedia" runat="server" CommandName="Delete" CausesValidation="false" Text="Delete" />
                            </ItemTemplate>
                            <EditItemTemplate>
                                <asp:LinkButton ID="btnUpdateMedia" runat="server" CommandName="Update" CausesValidation="false" Text="Update" />
                                <asp:LinkButton ID="btnCancelMedia" runat="server" CommandName="Cancel" CausesValidation="false" Text="Cancel" />
                            </EditItemTemplate>
                        </asp:TemplateField>
                    </Columns>
                </asp:GridView>
                <div id="mediaItemsPerPage" runat="server">
                    <dnn:LabelControl ID="lblNumberOfMediaPerPage" runat="server" Text="Number of media per page" />
                    <asp:DropDownList ID="ddlImagesPerPage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlImagesPerPage_SelectedIndexChanged">
                        <asp:ListItem Value="10">10</asp:ListItem>
                        <asp:ListItem Value="20">20</asp:ListItem>
                        <asp:ListItem Value="50">50</asp:ListItem>
                    </asp:DropDownList>
                </div>
                <asp:Panel ID="pnlMediaUpload" runat="server">
                    <asp:Label ID="lblUploadMediaStatus" runat="server" />
                    <asp:LinkButton ID="imgSelectImageUpload" runat="server" Text="Select image upload" OnClick="imgSelectImageUpload_Click" CausesValidation="false" />
                    <asp:LinkButton ID="imgSelectVidoeUpload" runat="server" Text="Select video upload" OnClick="imgSelectVidoeUpload_Click" CausesValidation="false" />
                    <asp:LinkButton ID="imgSelectAudioUpload" runat="server" Text="Select audio upload" OnClick="imgSelectAudioUpload_Click" CausesValidation="false" />
                    <asp:Panel ID="pnlImageUploadContainer" runat="server">
                        <asp:Label ID="lblAddImages" runat="server" Text="Add images" />
                        <asp:RadioButtonList ID="rblImageUploadType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblUpload_SelectedIndexChanged">
                            <asp:ListItem Value="IUSingle" Text="One image" Selected="True" />
                            <asp:ListItem Value="IUZip" Text="A ZIP of images" />
                            <asp:ListItem Value="IUMulti" Text="Several images" />
                            <asp:ListItem Value="IUAddFolder" Text="All images of a folder" />
                            <asp:ListItem Value="SocialMedia" Text="From Facebook or Flickr" />
                        </asp:RadioButtonList>
                        <asp:Panel ID="pnlImageSettings" runat="server">
                            <asp:Label ID="lblSingleImageTitle" runat="server" Text="Single image title" />
                            <asp:RadioButtonList ID="rblSingleImageUploadSelectSource" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblSIUSelction_SelectedIndexChanged">
                                <asp:ListItem Value="SOURCE_UPLOAD" Text="From my computer" Selected="True" />
                                <asp:ListItem Value="SOURCE_FOLDER" Text="From a folder of the site" />
                            </asp:RadioButtonList>
                            <asp:Panel ID="pnlSIUCOmp" runat="server">
                                <dnn:LabelControl ID="lblSingleImageUploadSelectFile" runat="server" Text="Single image upload select file" />
                                <asp:FileUpload ID="fuImageUpload" runat="server" />
                            </asp:Panel>
                            <asp:Panel ID="pnlSIUAddfromServer" runat="server" Visible="false">
                                <asp:Label ID="lblSingleImageUploadServerTitle" runat="server" Text="Single image upload server title" />
                                <dnn:LabelControl ID="lblSingleImageUploadServerSelectFolder" runat="server" Text="Single image upload server select folder" />
                                <asp:DropDownList ID="ddlSIUSelectfolder" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSIUSelectfolder_SelectedIndexChanged" />
                                <dnn:LabelControl ID="lblSingleImageUploadServerSelectFile" runat="server" Text="Single image upload server select file" />
                                <asp:DropDownList ID="ddlSIUSelectFile" runat="server" />
                                <dnn:LabelControl ID="lblSingleImageUploadServerShowMainGalleryFolder" runat="server" Text="Single image upload server show main gallery folder" />
                                <asp:CheckBox ID="cbSIUShowMinGalFOlder" runat="server" AutoPostBack="true" OnCheckedChanged="cbSIUShowMinGalFOlder_CheckedChanged" />
                                <dnn:LabelControl ID="lblSingleImageUploadServerDeleteOriginal" runat="server" Text="Single image upload server delete original" />
                                <asp:CheckBox ID="cbSIUDeleteOriginalFile" runat="server" />
                            </asp:Panel>
                            <div id="SIUTitleTextBox" runat="server">
                                <dnn:LabelControl ID="lblSingleImageUploadTitle" runat="server" Text="Single image upload title" />
                                <asp:TextBox ID="tbImageTitle" runat="server" />
                            </div>
                            <div id="DivUseFilenameCB" runat="server">
                                <asp:CheckBox ID="cbSingleImageUploadFilenameAsTitle" runat="server" />
                            </div>
                            <div id="SIUTitleFeomFilename" runat="server">
                                <asp:Panel ID="pnlIUFilenameasTitle" runat="server">
                                    <asp:CheckBox ID="cbSingleImageUploadRemoveExtenzion" runat="server" />
                                    <asp:CheckBox ID="cbSingleImageUploadTitleReplaceUnderscore" runat="server" />
                                    <asp:CheckBox ID="cbSinbleImageUploadTitleReplaceMinus" runat="server" />
                                    <asp:RadioButtonList ID="rblSingleImageUploadFilenameTitleOptions" runat="server">
                                        <asp:ListItem Value="0" Text="UPPER CASE" />
                                        <asp:ListItem Value="1" Text="lower case" />
                                        <asp:ListItem Value="2" Text="Title Case" />
                                        <asp:ListItem Value="3" Text="Sentence case" />
                                    </asp:RadioButtonList>
                                </asp:Panel>
                            </div>
                            <div id="DivUseExifMetada" runat="server">
                                <asp:CheckBox ID="cbSingleImageUploadTitleUseMetadata" runat="server" />
                            </div>
                            <div id="DivSIUseExifMetadata" runat="server">
                                <asp:CheckBoxList ID="cblSingleImageUploadTitleUseMetadataOptions" runat="server">
                                    <asp:ListItem Value="ImageDescription" Text="Description" />
                                    <asp:ListItem Value="Make" Text="Camera make" />
                                    <asp:ListItem Value="Model" Text="Camera model" />
                                    <asp:ListItem Value="DateTimeOriginal" Text="Date taken" />
                                    <asp:ListItem Value="Artist" Text="Artist" />
                                    <asp:ListItem Value="Copyright" Text="Copyright" />
                                </asp:CheckBoxList>
                            </div>
                            <dnn:LabelControl ID="lblSingleImageSubtitle" runat="server" Text="Single image subtitle" />
                            <asp:TextBox ID="tbSingleImageSubtitle" runat="server" />
                            <div id="DivSIDescriptionTextBox" runat="server">
                                <dnn:LabelControl ID="lblSingleImageUploadDescription" runat="server" Text="Single image upload description" />
                                <asp:TextBox ID="tbImageDescription" runat="server" TextMode="MultiLine" />
                            </div>
                            <div id="DivSIUseMetadataDescription" runat="server">
                                <asp:CheckBox ID="cbSingleImageUploadseExifMetadataDescription" runat="server" />
                            </div>
                            <div id="DivSIUseExifMetadataDescriptionOptions" runat="server">
                                <asp:CheckBoxList ID="cbSingleImageUploadseExifMetadataDescriptionOptions" runat="server">
                                    <asp:ListItem Value="ImageDescription" Text="Description" />
                                    <asp:ListItem Value="Make" Text="Camera make" />
                                    <asp:ListItem Value="Model" Text="Camera model" />
                                    <asp:ListItem Value="DateTimeOriginal" Text="Date taken" />
                                    <asp:ListItem Value="Artist" Text="Artist" />
                                    <asp:ListItem Value="Copyright" Text="Copyright" />
                                </asp:CheckBoxList>
                            </div>
                            <dnn:LabelControl ID="lblSingleUmageUploadUrl" runat="server" Text="Single image upload url" />
                            <asp:TextBox ID="tbSIImageUrl" runat="server" />
                            <dnn:LabelControl ID="lblSingleUploadPictureTags" runat="server" Text="Single upload picture tags" />
                            <asp:TextBox ID="tbxSingleUploadPictureTags" runat="server" />
                            <table>
                                <tr id="trSiUploadImageResize" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblSingleImageUploadResize" runat="server" Text="Single image upload resize" />
                                        <asp:CheckBox ID="cbImageUploadResize" runat="server" AutoPostBack="true" OnCheckedChanged="cbImageUploadResize_CheckedChanged" />
                                    </td>
                                </tr>
                            </table>
                            <div id="divSIUResize" runat="server">
                                <asp:Panel ID="pnlImageUploadResize" runat="server">
                                    <asp:Label ID="lblImageUploadResizeWidth" runat="server" Text="Image upload resize width" />
                                    <asp:TextBox ID="tbImageUploadResizeWidth" runat="server" Text="800" />
                                    <asp:CompareValidator ID="cvImagerResize" runat="server" ValidationGroup="SingleImage" ControlToValidate="tbImageUploadResizeWidth" Operator="DataTypeCheck" Type="Integer" Text="*" />
                                    <asp:RequiredFieldValidator ID="rfvImageUpload" runat="server" ValidationGroup="SingleImage" ControlToValidate="tbImageUploadResizeWidth" Text="*" />
                                    <asp:Label ID="lblImageUploadResizeHeight" runat="server" Text="Image upload resize height" />
                                    <asp:TextBox ID="tbImageUploadResizeHeight" runat="server" Text="600" />
                                    <asp:CompareValidator ID="cvImagerResizeHeight" runat="server" ValidationGroup="SingleImage" ControlToValidate="tbImageUploadResizeHeight" Operator="DataTypeCheck" Type="Integer" Text="*" />
                                    <asp:RequiredFieldValidator ID="rfvImageUploadHeight" runat="server" ValidationGroup="SingleImage" ControlToValidate="tbImageUploadResizeHeight" Text="*" />
                                    <asp:CheckBox ID="cbSIUOriginalAsDownload" runat="server" />
                                </asp:Panel>
                            </div>
                            <asp:Label ID="Label2" runat="server" Text="" />
                            <asp:Label ID="lblFileName" runat="server" />
                            <table>
                                <tr id="trSiuAddWatermark" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblSiucbAddWatermark" runat="server" Text="Add watermark" />
                                        <asp:CheckBox ID="cbSiuAddWatermark" runat="server" />
                                    </td>
                                </tr>
                            </table>
                            <dnn:LabelControl ID="lblSiuWatermarkrSelect" runat="server" Text="Siu watermark select" />
                            <asp:DropDownList ID="ddlSiuWatermarkrSelect" runat="server" />
                            <asp:Label ID="lblSingleImageUploadMessage" runat="server" />
                            <asp:LinkButton ID="btnSingleImageUpload" runat="server" Text="Single image upload" OnClick="btnSingleImageUpload_Click" ValidationGroup="SingleImage" />
                        </asp:Panel>
                        <asp:Panel ID="pnlMultiImageUpload" runat="server">
                            <asp:Label ID="lblMultiImageTitle" runat="server" Text="Multi image title" />
                            <div id="MIUTitleTextBox" runat="server">
                                <dnn:LabelControl ID="lblMultiImageUploadTitle" runat="server" Text="Multi image upload title" />
                                <asp:TextBox ID="tbMultiImageTitle" runat="server" />
                            </div>
                            <div id="MultiDivUseFilenameCB" runat="server">
                                <asp:CheckBox ID="cbMultiImageUploadFilenameAsTitle" runat="server" />
                            </div>
                            <div id="MIUTitleFeomFilename" runat="server">
                                <asp:Panel ID="pnlMIUFilenameasTitle" runat="server">
                                    <asp:CheckBox ID="cbMultiImageUploadRemoveExtenzion" runat="server" />
                                    <asp:CheckBox ID="cbMultiImageUploadTitleReplaceUnderscore" runat="server" />
                                    <asp:CheckBox ID="cbMultiImageUploadTitleReplaceMinus" runat="server" />
                                    <asp:RadioButtonList ID="rblMultiImageUploadFilenameTitleOptions" runat="server">
                                        <asp:ListItem Value="1" Text="UPPER CASE" />
                                        <asp:ListItem Value="2" Text="lower case" />
                                        <asp:ListItem Value="3" Text="Title Case" />
                                        <asp:ListItem Value="4" Text="Sentence case" />
                                    </asp:RadioButtonList>
                                </asp:Panel>
                            </div>
                            <div id="MultiDivUseExifMetada" runat="server">
                                <asp:CheckBox ID="cbMultiImageUploadTitleUseMetadata" runat="server" />
                            </div>
                            <div id="MultiDivSIUseExifMetadata" runat="server">
                                <asp:CheckBoxList ID="cblMultiImageUploadTitleUseMetadataOptions" runat="server">
                                    <asp:ListItem Value="ImageDescription" Text="Description" />
                                    <asp:ListItem Value="Make" Text="Camera make" />
                                    <asp:ListItem Value="Model" Text="Camera model" />
                                    <asp:ListItem Value="DateTimeOriginal" Text="Date taken" />
                                    <asp:ListItem Value="Artist" Text="Artist" />
                                    <asp:ListItem Value="Copyright" Text="Copyright" />
                                </asp:CheckBoxList>
                            </div>
                            <dnn:LabelControl ID="lblMultiImageSubtitle" runat="server" Text="Multi image subtitle" />
                            <asp:TextBox ID="tbMultiImageSubtitle" runat="server" />
                            <div id="DivMIDescriptionTextBox" runat="server">
                                <dnn:LabelControl ID="lblMultiImageUploadDescription" runat="server" Text="Multi image upload description" />
                                <asp:TextBox ID="tbMultiImageDescription" runat="server" TextMode="MultiLine" />
                            </div>
                            <div id="DivMIUseMetadataDescription" runat="server">
                                <asp:CheckBox ID="cbMultiImageUploadseExifMetadataDescription" runat="server" />
                            </div>
                            <div id="DivMIUseExifMetadataDescriptionOptions" runat="server">
                                <asp:CheckBoxList ID="cbMultiImageUploadseExifMetadataDescriptionOptions" runat="server">
                                    <asp:ListItem Value="ImageDescription" Text="Description" />
                                    <asp:ListItem Value="Make" Text="Camera make" />
                                    <asp:ListItem Value="Model" Text="Camera model" />
                                    <asp:ListItem Value="DateTimeOriginal" Text="Date taken" />
                                    <asp:ListItem Value="Artist" Text="Artist" />
                                    <asp:ListItem Value="Copyright" Text="Copyright" />
                                </asp:CheckBoxList>
                            </div>
                            <table>
                                <tr id="trMultiIUEnterUrl" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblMultiUmageUploadUrl" runat="server" Text="Multi image upload url" />
                                        <asp:TextBox ID="tbMIImageUrl" runat="server" />
                                    </td>
                                </tr>
                            </table>
                            <dnn:LabelControl ID="lblMultiImagePictureTags" runat="server" Text="Multi image picture tags" />
                            <asp:TextBox ID="tbxMultiImagePictureTags" runat="server" />
                            <table>
                                <tr id="trMultiImageUplaodResize" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblMultiImageUploadResize" runat="server" Text="Multi image upload resize" />
                                        <asp:CheckBox ID="cbMultiUploadResize" runat="server" />
                                    </td>
                                </tr>
                            </table>
                            <table>
                                <tr id="trMultiImageUplaodResize2" runat="server">
                                    <td>
                                        <div id="divMIUResize" runat="server">
                                            <asp:Panel ID="pnlMultiImageUploadResize" runat="server">
                                                <asp:Label ID="lblMultiImageUploadResizeWidth" runat="server" Text="Multi image upload resize width" />
                                                <asp:TextBox ID="tbMultiImageUploadResizeWidth" runat="server" Text="800" />
                                                <asp:CompareValidator ID="cvImagerResize0" runat="server" ValidationGroup="MultiImage" ControlToValidate="tbMultiImageUploadResizeWidth" Operator="DataTypeCheck" Type="Integer" Text="*" />
                                                <asp:RequiredFieldValidator ID="rfvImageUpload0" runat="server" ValidationGroup="MultiImage" ControlToValidate="tbMultiImageUploadResizeWidth" Text="*" />
                                                <asp:Label ID="lblMultiImageUploadResizeHeight" runat="server" Text="Multi image upload resize height" />
                                                <asp:TextBox ID="tbMultiImageUploadResizeHeight" runat="server" Text="600" />
                                                <asp:CompareValidator ID="cvImagerResizeHeight0" runat="server" ValidationGroup="MultiImage" ControlToValidate="tbMultiImageUploadResizeHeight" Operator="DataTypeCheck" Type="Integer" Text="*" />
                                                <asp:RequiredFieldValidator ID="rfvImageUploadHeight0" runat="server" ValidationGroup="MultiImage" ControlToValidate="tbMultiImageUploadResizeHeight" Text="*" />
                                                <asp:CheckBox ID="cbMIUOriginalAsDownload" runat="server" />
                                            </asp:Panel>
                                        </div>
                                    </td>
                                </tr>
                            </table>
                            <asp:Label ID="Label6" runat="server" Text="" />
                            <asp:Label ID="lblFileName0" runat="server" Text="File name" />
                            <asp:Label ID="lblPathtoSave" runat="server" />
                            <table>
                                <tr id="trPostToJournal" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblPostToJurnal" runat="server" Text="Post to journal" />
                                        <asp:CheckBox ID="cbMUIPostToJournal" runat="server" />
                                    </td>
                                </tr>
                            </table>
                            <table>
                                <tr id="trMiuAddWatermark" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblAddWatermark" runat="server" Text="Add watermark" />
                                        <asp:CheckBox ID="cbAddWatermark" runat="server" />
                                    </td>
                                </tr>
                            </table>
                            <dnn:LabelControl ID="lblWatermarkrSelect" runat="server" Text="Watermark select" />
                            <asp:DropDownList ID="ddlMiuWatermarkrSelect" runat="server" />
                            <asp:Label ID="lblMultiImageUploadMessage" runat="server" />
                            <asp:Panel ID="pnlImageUploadUploadify" runat="server">
                                <asp:FileUpload ID="GalfileInput" runat="server" multiple="multiple" />
                            </asp:Panel>
                            <asp:Panel ID="pnlImageUploadfineUploader" runat="server">
                                <asp:Label ID="galleryFineUploaderSelectFiles" runat="server" Text="Fine uploader select files" />
                                <asp:Label ID="galleryFineUploaderStartUpload" runat="server" Text="Fine uploader start upload" />
                                <asp:Label ID="galleryFineUploaderDragImagesHere" runat="server" Text="Fine uploader drag images here" />
                            </asp:Panel>
                            <asp:Button ID="btnSaveMultiImageUpload" runat="server" Text="Save multi image upload" OnClick="MultiImageUpload" ValidationGroup="MultiImage" />
                            <script type="text/javascript">
                                lvgSendFiles("<%= btnSaveMultiImageUpload.ClientID %>", "<%= GalfileInput.ClientID %>", "", function (file) {
                                    return lvgPostFile("<%= ControlPath %>UploadHandler.ashx?mid=<%= ModuleId %>&kind=image", file, {});
                                });
                            </script>
                        </asp:Panel>
                        <asp:Panel ID="pnlZipUpload" runat="server">
                            <asp:Label ID="lblZipUploadTitle" runat="server" Text="Zip upload title" />
                            <asp:RadioButtonList ID="rblZipUploadSource" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblTUSelect_SelectedIndexChanged">
                                <asp:ListItem Value="MyComputer" Text="From my computer" Selected="True" />
                                <asp:ListItem Value="FromServer" Text="From a folder of the site" />
                            </asp:RadioButtonList>
                            <asp:Panel ID="pnlZUpload" runat="server">
                                <dnn:LabelControl ID="lblZipUploadFileSelect" runat="server" Text="Zip upload file select" />
                                <asp:FileUpload ID="fuZipUpload" runat="server" />
                            </asp:Panel>
                            <asp:Panel ID="pnlZUAddFromServer" runat="server" Visible="false">
                                <asp:Label ID="lblZipUploadFromServerFileSelect" runat="server" Text="Zip upload from server file select" />
                                <dnn:LabelControl ID="lblZipUploadSelectFolder" runat="server" Text="Zip upload select folder" />
                                <asp:DropDownList ID="ddlZUFolders" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlZUFolders_SelectedIndexChanged" />
                                <dnn:LabelControl ID="lblZipUploadFolderSelectFile" runat="server" Text="Zip upload folder select file" />
                                <asp:DropDownList ID="ddlZUFiles" runat="server" />
                                <dnn:LabelControl ID="lblZipUploadMainGallFolder" runat="server" Text="Zip upload main gallery folder" />
                                <asp:CheckBox ID="cbZUShowMainGalFolder" runat="server" AutoPostBack="true" OnCheckedChanged="cbZUShowMainGalFolder_CheckedChanged" />
                            </asp:Panel>
                            <div id="ZIPTitleTextBox" runat="server">
                                <dnn:LabelControl ID="lblZipUploadFilenameAsTitle" runat="server" Text="Zip upload filename as title" />
                                <asp:TextBox ID="tbZIPImageTitle" runat="server" />
                            </div>
                            <div id="DivZipUseFileNameCB" runat="server">
                                <asp:CheckBox ID="cbZipUpladUseFilenameTitle" runat="server" />
                            </div>
                            <div id="divZUUseFilename" runat="server">
                                <asp:CheckBox ID="cbZipUploadTitleRemoveExtenzion" runat="server" />
                                <asp:CheckBox ID="cbZipUploadTitleReplaceUnderscore" runat="server" />
                                <asp:CheckBox ID="cbZipUploadTitleReplaceMinus" runat="server" />
                                <asp:RadioButtonList ID="rblZipUploadTitleOptions" runat="server">
                                    <asp:ListItem Value="1" Text="UPPER CASE" />
                                    <asp:ListItem Value="2" Text="lower case" />
                                    <asp:ListItem Value="3" Text="Title Case" />
                                    <asp:ListItem Value="4" Text="Sentence case" />
                                </asp:RadioButtonList>
                            </div>
                            <div id="DivZipUseMetadataCB" runat="server">
                                <asp:CheckBox ID="cbZipUploadUseExifMetadataTitle" runat="server" />
                            </div>
                            <div id="DivZipUseMetadataOptions" runat="server">
                                <asp:CheckBoxList ID="cblZipUploadMetadataOptions" runat="server">
                                    <asp:ListItem Value="ImageDescription" Text="Description" />
                                    <asp:ListItem Value="Make" Text="Camera make" />
                                    <asp:ListItem Value="Model" Text="Camera model" />
                                    <asp:ListItem Value="DateTimeOriginal" Text="Date taken" />
                                    <asp:ListItem Value="Artist" Text="Artist" />
                                    <asp:ListItem Value="Copyright" Text="Copyright" />
                                </asp:CheckBoxList>
                            </div>
                            <dnn:LabelControl ID="lblZipSubtitle" runat="server" Text="Zip subtitle" />
                            <asp:TextBox ID="tbZipSubtitle" runat="server" />
                            <div id="DivZipDescriptionTB" runat="server">
                                <dnn:LabelControl ID="lblZipUploadDescription" runat="server" Text="Zip upload description" />
                                <asp:TextBox ID="tbZipDescription" runat="server" TextMode="MultiLine" />
                            </div>
                            <div id="DivZipUseMetadataDescriptionCB" runat="server">
                                <asp:CheckBox ID="cbZipUploadUseExifMetadataDescription" runat="server" />
                            </div>
                            <div id="DivZipUseMetadataDescriptionOptions" runat="server">
                                <asp:CheckBoxList ID="cblZipUploadMetadataDescriptionOptions" runat="server">
                                    <asp:ListItem Value="ImageDescription" Text="Description" />
                                    <asp:ListItem Value="Make" Text="Camera make" />
                                    <asp:ListItem Value="Model" Text="Camera model" />
                                    <asp:ListItem Value="DateTimeOriginal" Text="Date taken" />
                                    <asp:ListItem Value="Artist" Text="Artist" />
                                    <asp:ListItem Value="Copyright" Text="Copyright" />
                                </asp:CheckBoxList>
                            </div>
                            <dnn:LabelControl ID="lblZipUploadMediaUrl" runat="server" Text="Zip upload media url" />
                            <asp:TextBox ID="tbZipImageUrl" runat="server" />
                            <dnn:LabelControl ID="lblZipImagesTags" runat="server" Text="Zip images tags" />
                            <asp:TextBox ID="tbZipImagesTags" runat="server" />
                            <table>
                                <tr id="trZipUploadImgaeResize" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblIZipUploadImageResize" runat="server" Text="I zip upload image resize" />
                                        <asp:CheckBox ID="cbZipUploadImageResize" runat="server" />
                                    </td>
                                </tr>
                            </table>
                            <table>
                                <tr id="trZipUploadImgaeResizeSettings" runat="server">
                                    <td>
                                        <div id="divZUImageResize" runat="server">
                                            <asp:Panel ID="pnlZipUploadImageResize" runat="server">
                                                <asp:Label ID="lblZipUploadResizeWidth" runat="server" Text="Zip upload resize width" />
                                                <asp:TextBox ID="tbZipUploadImageResizeWidth" runat="server" Text="800" />
                                                <asp:CompareValidator ID="cvZipUploadResizeWidth" runat="server" ValidationGroup="ZipImages" ControlToValidate="tbZipUploadImageResizeWidth" Operator="DataTypeCheck" Type="Integer" Text="*" />
                                                <asp:RequiredFieldValidator ID="rfvZipUploadResizeWidth" runat="server" ValidationGroup="ZipImages" ControlToValidate="tbZipUploadImageResizeWidth" Text="*" />
                                                <asp:Label ID="lblZipUploadResizeHeight" runat="server" Text="Zip upload resize height" />
                                                <asp:TextBox ID="tbZipUploadImageResizeHeight" runat="server" Text="600" />
                                                <asp:CompareValidator ID="cvZipUploadResizeHeight" runat="server" ValidationGroup="ZipImages" ControlToValidate="tbZipUploadImageResizeHeight" Operator="DataTypeCheck" Type="Integer" Text="*" />
                                                <asp:RequiredFieldValidator ID="rfvZipUploadResizeHeight" runat="server" ValidationGroup="ZipImages" ControlToValidate="tbZipUploadImageResizeHeight" Text="*" />
                                                <asp:CheckBox ID="cbZipOriginalAsDownload" runat="server" />
                                            </asp:Panel>
                                        </div>
                                    </td>
                                </tr>
                            </table>
                            <asp:Label ID="lblZipUploadMessage" runat="server" />
                            <asp:LinkButton ID="btnUploadZipFile" runat="server" Text="Upload zip file" OnClick="UploadZipButton_Click" ValidationGroup="ZipImages" />
                        </asp:Panel>
                        <asp:Panel ID="pnaAddFolder" runat="server">
                            <asp:Label ID="lblImageUpladoFromFolderTitle" runat="server" Text="Image upload from folder title" />
                            <dnn:LabelControl ID="lblAddImagesFromFolderSelectFolder" runat="server" Text="Add images from folder select folder" />
                            <asp:DropDownList ID="ddlAddImageFolder" runat="server" />
                            <dnn:LabelControl ID="lblAddImagesFromFolderShowMainGallery" runat="server" Text="Add images from folder show main gallery" />
                            <asp:CheckBox ID="chIUShowMainGalFolder" runat="server" AutoPostBack="true" OnCheckedChanged="chIUShowMainGalFolder_CheckedChanged" />
                            <div id="ServerFolderTitleTextBox" runat="server">
                                <dnn:LabelControl ID="lblAddImagesFromFolderTitleUse" runat="server" Text="Add images from folder title use" />
                                <asp:TextBox ID="tbServerFolderTitleName" runat="server" />
                            </div>
                            <div id="DivImageFolderUseFilenameCB" runat="server">
                                <asp:CheckBox ID="cbAddImagesFromFolderTitleFilename" runat="server" />
                            </div>
                            <div id="divIAFUseFilename" runat="server">
                                <asp:CheckBox ID="cbIUAFRemoveExtenzion" runat="server" />
                                <asp:CheckBox ID="cbAFReplaceTitle" runat="server" />
                                <asp:CheckBox ID="cbAFReplaceMinus" runat="server" />
                                <asp:RadioButtonList ID="rblImageFolderTitleOptions" runat="server">
                                    <asp:ListItem Value="Upper" Text="UPPER CASE" />
                                    <asp:ListItem Value="Lower" Text="lower case" />
                                    <asp:ListItem Value="FirstUpper" Text="Title Case" />
                                    <asp:ListItem Value="FirstLetter" Text="Sentence case" />
                                </asp:RadioButtonList>
                            </div>
                            <div id="DivImageFolderMetadataCB" runat="server">
                                <asp:CheckBox ID="cbAddImagesFromFolderTitleMetadata" runat="server" />
                            </div>
                            <div id="DivImageFolderTitleUseExifMetadataOptions" runat="server">
                                <asp:CheckBoxList ID="cblImageFolderMetadataOptions" runat="server">
                                    <asp:ListItem Value="ImageDescription" Text="Description" />
                                    <asp:ListItem Value="Make" Text="Camera make" />
                                    <asp:ListItem Value="Model" Text="Camera model" />
                                    <asp:ListItem Value="DateTimeOriginal" Text="Date taken" />
                                    <asp:ListItem Value="Artist" Text="Artist" />
                                    <asp:ListItem Value="Copyright" Text="Copyright" />
                                </asp:CheckBoxList>
                            </div>
                            <dnn:LabelControl ID="lblImagesFromFolderSubstitle" runat="server" Text="Images from folder subtitle" />
                            <asp:TextBox ID="tbImagesFromFolderSubstitle" runat="server" />
                            <div id="DivImageFolderDescriptionTB" runat="server">
                                <dnn:LabelControl ID="lblAddImagesFromFolderDescription" runat="server" Text="Add images from folder description" />
                                <asp:TextBox ID="tbIUAFImageDescription" runat="server" TextMode="MultiLine" />
                            </div>
                            <div id="DivUmageFolderUseMetadataDescriptionCB" runat="server">
                                <asp:CheckBox ID="cbAddImagesFromFolderDescriptionUseMetadata" runat="server" />
                            </div>
                            <div id="DivImageFolderuseMetadaDescriptionOptions" runat="server">
                                <asp:CheckBoxList ID="cblAddImagesFromFolderDescriptionMetadataOptions" runat="server">
                                    <asp:ListItem Value="ImageDescription" Text="Description" />
                                    <asp:ListItem Value="Make" Text="Camera make" />
                                    <asp:ListItem Value="Model" Text="Camera model" />
                                    <asp:ListItem Value="DateTimeOriginal" Text="Date taken" />
                                    <asp:ListItem Value="Artist" Text="Artist" />
                                    <asp:ListItem Value="Copyright" Text="Copyright" />
                                </asp:CheckBoxList>
                            </div>
                            <dnn:LabelControl ID="lblAddImagesFromFolderUrl" runat="server" Text="Add images from folder url" />
                            <asp:TextBox ID="tbAFImagesUrl" runat="server" />
                            <dnn:LabelControl ID="lblServerFolderPictureTags" runat="server" Text="Server folder picture tags" />
                            <asp:TextBox ID="tbxServerFolderPictureTags" runat="server" />
                            <table>
                                <tr id="trResizeImage" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblAddImagesFromFolderResize" runat="server" Text="Add images from folder resize" />
                                        <asp:CheckBox ID="cbAFImageUploadResize" runat="server" />
                                    </td>
                                </tr>
                            </table>
                            <table>
                                <tr id="trResizeImageSettings" runat="server">
                                    <td>
                                        <div id="divAIFImagResize" runat="server">
                                            <asp:Label ID="lblAddImagesFromFolderResizeWidth" runat="server" Text="Add images from folder resize width" />
                                            <asp:TextBox ID="tbAFImageUploadResizeWidth" runat="server" Text="800" />
                                            <asp:CompareValidator ID="cvAddImagesFromFolderResizeWidth" runat="server" ValidationGroup="FolderImages" ControlToValidate="tbAFImageUploadResizeWidth" Operator="DataTypeCheck" Type="Integer" Text="*" />
                                            <asp:RequiredFieldValidator ID="rfvAddImagesFromFolderResize" runat="server" ValidationGroup="FolderImages" ControlToValidate="tbAFImageUploadResizeWidth" Text="*" />
                                            <asp:Label ID="lblAddImagesFromFolderResizeHeight" runat="server" Text="Add images from folder resize height" />
                                            <asp:TextBox ID="tbAFImageUploadResizeHeight" runat="server" Text="600" />
                                            <asp:CompareValidator ID="cvAddImagesFromFolderResizeHeight" runat="server" ValidationGroup="FolderImages" ControlToValidate="tbAFImageUploadResizeHeight" Operator="DataTypeCheck" Type="Integer" Text="*" />
                                            <asp:RequiredFieldValidator ID="rfvAddImagesFromFolderHeight" runat="server" ValidationGroup="FolderImages" ControlToValidate="tbAFImageUploadResizeHeight" Text="*" />
                                            <asp:CheckBox ID="cbServerFolderOriginalAsDownload" runat="server" />
                                        </div>
                                    </td>
                                </tr>
                            </table>
                            <asp:Label ID="lblImageFromFolderMessage" runat="server" />
                            <asp:LinkButton ID="btnAddImagesFromFolder" runat="server" Text="Add images from folder" OnClick="btnAddImagesFromFolder_Click" ValidationGroup="FolderImages" />
                        </asp:Panel>
                        <asp:Panel ID="pnlSocialMediaImport" runat="server">
                            <asp:Label ID="lblSocialMediaImport" runat="server" Text="Social media import" />
                            <asp:RadioButtonList ID="rblSocialMediaImportSourceSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblSocialMediaImportSourceSelect_SelectedIndexChanged">
                                <asp:ListItem Value="1" Text="Facebook" />
                                <asp:ListItem Value="2" Text="Flickr" />
                            </asp:RadioButtonList>
                            <div id="divImportFromFacebook" runat="server">
                                <asp:Label ID="lbllImportFromFacebook" runat="server" Text="Import from facebook" />
                                <asp:HiddenField ID="hfFacebookAccessToken" runat="server" />
                                <dnn:LabelControl ID="lblConnectToFacebookAccount" runat="server" Text="Connect to facebook account" />
                                <asp:HyperLink ID="hlConnectToFacebook" runat="server" Text="Connect to facebook" />
                                <dnn:LabelControl ID="lblGetFecbookAccountInfo" runat="server" Text="Get facebook account info" />
                                <asp:Button ID="btnGetFecbookAccountInfo" runat="server" Text="Get facebook account info" />
                                <asp:Label ID="lblGetFecbookAccountInfoMessage" runat="server" />
                                <div id="divImportFromFacebookSettings" runat="server">
                                    <dnn:LabelControl ID="lblFacebookSelectPage" runat="server" Text="Facebook select page" />
                                    <asp:DropDownList ID="ddlFacebookAccounts" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFacebookAccounts_SelectedIndexChanged" DataValueField="Key" DataTextField="Value" />
                                    <dnn:LabelControl ID="lblFacebookImportAllAlbums" runat="server" Text="Facebook import all albums" />
                                    <asp:CheckBox ID="cbFacebookImportAllAlbums" runat="server" AutoPostBack="true" OnCheckedChanged="cbFacebookImportAllAlbums_CheckedChanged" />
                                    <table>
                                        <tr id="trFacbookImportalbumSelection" runat="server">
                                            <td>
                                                <dnn:LabelControl ID="lblFacebookSelectAlbums" runat="server" Text="Facebook select albums" />
                                                <asp:CheckBoxList ID="cblFacebookSelectAlbums" runat="server" DataValueField="Id" DataTextField="Name" />
                                                <asp:CustomValidator ID="cvMediaSelectValidator" runat="server" Text="*" />
                                            </td>
                                        </tr>
                                    </table>
                                    <asp:Label ID="lblFacebookImportMessage" runat="server" />
                                    <asp:LinkButton ID="lbFacebookStartImport" runat="server" Text="Facebook start import" OnClick="lbFacebookStartImport_Click" />
                                </div>
                            </div>
                            <div id="divImportFromFlickr" runat="server">
                                <asp:Label ID="lblImportFromFlickr" runat="server" Text="Import from flickr" />
                                <div id="divFlickUserIdSettings" runat="server">
                                    <dnn:LabelControl ID="lblFlickerUserName" runat="server" Text="Flickr user name" />
                                    <asp:TextBox ID="tbxFlickrUsername" runat="server" />
                                    <asp:Button ID="btnCheckFlickUsername" runat="server" Text="Check flick username" OnClick="btnCheckFlickUsername_Click" />
                                    <asp:Label ID="lblFlickUsernameError" runat="server" Text="Flickr user name not found" />
                                </div>
                                <div id="divImportFromFlickrSettings" runat="server">
                                    <dnn:LabelControl ID="lbFlickrImportAllalbums" runat="server" Text="Flickr import allalbums" />
                                    <asp:CheckBox ID="cbFlickrImportAllalbums" runat="server" AutoPostBack="true" OnCheckedChanged="cbFlickrImportAllalbums_CheckedChanged" />
                                    <table>
                                        <tr id="trFlickrImportAlbumSelection" runat="server">
                                            <td>
                                                <dnn:LabelControl ID="lblFlickrSelectAlbums" runat="server" Text="Flickr select albums" />
                                                <asp:CheckBoxList ID="cblFlickrSelectAlbums" runat="server" DataValueField="Id" DataTextField="Name" />
                                                <asp:CustomValidator ID="cvFlickrSelectAlbums" runat="server" Text="*" />
                                            </td>
                                        </tr>
                                    </table>
                                    <dnn:LabelControl ID="lblFlickrImportMaxNumberOfImages" runat="server" Text="Flickr import max number of images" />
                                    <asp:TextBox ID="tbxFlickrImportMaxNumberOfImages" runat="server" />
                                    <asp:RequiredFieldValidator ID="rfvFlickrImportMaxNumberOfImages" runat="server" ControlToValidate="tbxFlickrImportMaxNumberOfImages" Text="*" ValidationGroup="FlickrImport" />
                                    <asp:RangeValidator ID="rvFlickrImportMaxNumberOfImages" runat="server" ControlToValidate="tbxFlickrImportMaxNumberOfImages" Type="Integer" MinimumValue="0" MaximumValue="2147483647" Text="*" ValidationGroup="FlickrImport" />
                                    <dnn:LabelControl ID="lblFlickrPictureTags" runat="server" Text="Flickr picture tags" />
                                    <asp:TextBox ID="tbFlickrPictureTags" runat="server" />
                                    <asp:Label ID="lblFlickrImportMessage" runat="server" />
                                    <asp:LinkButton ID="lbFlickrStartImport" runat="server" Text="Flickr start import" OnClick="lbFlickrStartImport_Click" ValidationGroup="FlickrImport" />
                                </div>
                            </div>
                        </asp:Panel>
                    </asp:Panel>
                    <asp:Panel ID="pnlVideoUploadContainer" runat="server">
                        <asp:Label ID="lblAddVideo" runat="server" Text="Add video" />
                        <asp:RadioButtonList ID="rblVideoUploadTypeSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblVideoUpload_SelectedIndexChanged" OnPreRender="rblVideoUploadTypeSelect_PreRender">
                            <asp:ListItem Value="FlashUpload" Text="Upload video" Selected="True" />
                            <asp:ListItem Value="S3Upload" Text="Amazon S3 link" />
                            <asp:ListItem Value="FlashEmbeed" Text="Embed video" />
                            <asp:ListItem Value="WistiaVideo" Text="Wistia" />
                            <asp:ListItem Value="VimeoVideo" Text="Vimeo" />
                        </asp:RadioButtonList>
                        <asp:Panel ID="pnlFlashUploadFlash" runat="server">
                            <asp:Label ID="lblVideoUploadTitle" runat="server" Text="Video upload title" />
                            <asp:RadioButtonList ID="rblVideoUploadSelctSource" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblVUSelctSorce_SelectedIndexChanged">
                                <asp:ListItem Value="U" Text="From my computer" Selected="True" />
                                <asp:ListItem Value="F" Text="A file of a portal folder" />
                                <asp:ListItem Value="A" Text="All videos of a portal folder" />
                                <asp:ListItem Value="Multiple" Text="Several videos" />
                            </asp:RadioButtonList>
                            <asp:Panel ID="pnlSingleVideoUpload" runat="server">
                                <asp:Label ID="lblVideoUploadHeader" runat="server" Text="Video upload header" />
                                <asp:Panel ID="pnlUVUpload" runat="server">
                                    <dnn:LabelControl ID="lblVideoUploadFileSelect" runat="server" Text="Video upload file select" />
                                    <asp:FileUpload ID="fuSingleVideoUpload" runat="server" />
                                </asp:Panel>
                                <asp:Panel ID="pnlVideoUploadFromServer" runat="server" Visible="false">
                                    <asp:Label ID="lblVideoUploadAddFileFromServer" runat="server" Text="Video upload add file from server" />
                                    <dnn:LabelControl ID="lblVideoUploadFolderSelect" runat="server" Text="Video upload folder select" />
                                    <asp:DropDownList ID="ddlVideoUploadFolders" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFolders_SelectedIndexChanged" />
                                    <dnn:LabelControl ID="lblVideoUploadFiles" runat="server" Text="Video upload files" />
                                    <asp:DropDownList ID="ddlVUFiles" runat="server" />
                                    <dnn:LabelControl ID="lblVideoUploadShowMainGalleryFolder" runat="server" Text="Video upload show main gallery folder" />
                                    <asp:CheckBox ID="cbVUShowMainGalFolder" runat="server" AutoPostBack="true" OnCheckedChanged="cbVUShowMainGalFolder_CheckedChanged" />
                                    <dnn:LabelControl ID="lblVideoUploadDeleteOriginalFile" runat="server" Text="Video upload delete original file" />
                                    <asp:CheckBox ID="cbVUDeleteFile" runat="server" />
                                </asp:Panel>
                                <asp:Panel ID="pnlAVF" runat="server" Visible="false">
                                    <dnn:LabelControl ID="lblAddVideoFolderSelectFolder" runat="server" Text="Add video folder select folder" />
                                    <asp:DropDownList ID="ddlAVFFolders" runat="server" />
                                    <dnn:LabelControl ID="lblAddVideoFolderShowMainGalleryFolder" runat="server" Text="Add video folder show main gallery folder" />
                                    <asp:CheckBox ID="cbAVFShowMainGalFolder" runat="server" AutoPostBack="true" OnCheckedChanged="cbAVFShowMainGalFolder_CheckedChanged" />
                                    <dnn:LabelControl ID="lblAddVideoFolderDeleteOriginalFile" runat="server" Text="Add video folder delete original file" />
                                    <asp:CheckBox ID="cbAVFDeleteFile" runat="server" />
                                </asp:Panel>
                                <div id="divVideoTitle" runat="server">
                                    <dnn:LabelControl ID="lblVideoUploadVideoTitle" runat="server" Text="Video upload video title" />
                                    <asp:TextBox ID="tbFlashTitle" runat="server" />
                                </div>
                                <asp:CheckBox ID="cbVideoUploadFilenameAsTitle" runat="server" />
                                <div id="divVUFilenameAsTitle" runat="server">
                                    <asp:Panel ID="pnlVUFilenameasTitle" runat="server">
                                        <asp:CheckBox ID="cbVideoUploadTitleRemoveExtenzion" runat="server" />
                                        <asp:CheckBox ID="cbVideoUploadTitleReplaceUnderscore" runat="server" />
                                        <asp:CheckBox ID="cbVideoUploadTitleReplaceMinus" runat="server" />
                                        <asp:RadioButtonList ID="rblVideoUploadTitleOptions" runat="server">
                                            <asp:ListItem Value="All" Text="ALL CAPITALS" />
                                            <asp:ListItem Value="None" Text="all lower case" />
                                            <asp:ListItem Value="Titlecase" Text="Title Case" />
                                            <asp:ListItem Value="First" Text="First letter capital" />
                                        </asp:RadioButtonList>
                                    </asp:Panel>
                                </div>
                                <dnn:LabelControl ID="lblVideoUploadSubstitle" runat="server" Text="Video upload subtitle" />
                                <asp:TextBox ID="tbVideoUploadSubstitle" runat="server" />
                                <dnn:LabelControl ID="lblVideoUploadDescription" runat="server" Text="Video upload description" />
                                <asp:TextBox ID="tbFlashDescription" runat="server" TextMode="MultiLine" />
                                <dnn:LabelControl ID="lblUploadVideoTags" runat="server" Text="Upload video tags" />
                                <asp:TextBox ID="tbxUploadVideoTags" runat="server" />
                                <dnn:LabelControl ID="lblVideoUploadWidth" runat="server" Text="Video upload width" />
                                <asp:TextBox ID="tbFlashWidth" runat="server" />
                                <asp:CompareValidator ID="cvVideoUploadWidth" runat="server" ControlToValidate="tbFlashWidth" Operator="DataTypeCheck" Type="Integer" Text="*" />
                                <dnn:LabelControl ID="lblVideoUploadHeight" runat="server" Text="Video upload height" />
                                <asp:TextBox ID="tbFlashHeight" runat="server" />
                                <asp:CompareValidator ID="cvVideoUploadheight" runat="server" ControlToValidate="tbFlashHeight" Operator="DataTypeCheck" Type="Integer" Text="*" />
                                <dnn:LabelControl ID="lblVideoUploadThumbnail" runat="server" Text="Video upload thumbnail" />
                                <asp:RadioButtonList ID="rblVideoThumbnailSelect" runat="server" OnLoad="rblFlashThumbnail_Load">
                                    <asp:ListItem Value="U" Text="A standard thumbnail" Selected="True" />
                                    <asp:ListItem Value="S" Text="Upload a thumbnail" />
                                </asp:RadioButtonList>
                                <div id="divVUStandardImage" runat="server">
                                    <asp:Label ID="lblVideoUploadSelectStandardThumbnail" runat="server" Text="Video upload select standard thumbnail" />
                                    <asp:DropDownList ID="ddlVUThumbSelect" runat="server">
                                        <asp:ListItem Value="video.jpg" Text="video.jpg" />
                                    </asp:DropDownList>
                                </div>
                                <div id="divVUUploadThumb" runat="server">
                                    <asp:Label ID="lblVideoUploadSelectThumbnailToUpload" runat="server" Text="Video upload select thumbnail to upload" />
                                    <asp:FileUpload ID="fuFlashThumbnail" runat="server" />
                                </div>
                                <dnn:LabelControl ID="lblVideoUploadStartupImage" runat="server" Text="Video upload startup image" />
                                <asp:CheckBox ID="cbVideoStartUp" runat="server" />
                                <div id="DivVUStartupImagesetup" runat="server">
                                    <asp:RadioButtonList ID="rblVideoStartupImageSelect" runat="server">
                                        <asp:ListItem Value="U" Text="A standard image" Selected="True" />
                                        <asp:ListItem Value="S" Text="Upload an image" />
                                    </asp:RadioButtonList>
                                    <div id="divVUStandardStartImage" runat="server">
                                        <asp:Label ID="lblVideoUploadSelectStartImage" runat="server" Text="Video upload select start image" />
                                        <asp:DropDownList ID="ddlVUStartImageSelect" runat="server">
                                            <asp:ListItem Value="video.jpg" Text="video.jpg" />
                                        </asp:DropDownList>
                                    </div>
                                    <div id="divVideoStartupImage" runat="server">
                                        <asp:Label ID="lblVideoStartupImage" runat="server" Text="Video startup image" />
                                        <asp:FileUpload ID="fuVideoStartupImage" runat="server" />
                                    </div>
                                </div>
                                <asp:Label ID="lblSingleVideoUploadMessage" runat="server" />
                                <asp:LinkButton ID="btnVideoUpload" runat="server" Text="Video upload" OnClick="btnVideoUpload_Click" />
                            </asp:Panel>
                            <asp:Panel ID="pnlMultiVideoUpload" runat="server" Visible="false">
                                <div id="divMultiVideoTitle" runat="server">
                                    <dnn:LabelControl ID="lblMultiVideoUploadVideoTitle" runat="server" Text="Multi video upload video title" />
                                    <asp:TextBox ID="tbMultiFlashTitle" runat="server" />
                                </div>
                                <asp:CheckBox ID="cbMultiVideoUploadFilenameAsTitle" runat="server" />
                                <div id="divMultiVUFilenameAsTitle" runat="server">
                                    <asp:Panel ID="pnlMultiVUFilenameasTitle" runat="server">
                                        <asp:CheckBox ID="cbMultiVideoUploadTitleRemoveExtenzion" runat="server" />
                                        <asp:CheckBox ID="cbMultiVideoUploadTitleReplaceUnderscore" runat="server" />
                                        <asp:CheckBox ID="cbMultiVideoUploadTitleReplaceMinus" runat="server" />
                                        <asp:RadioButtonList ID="rblMulitVideoUploadTitleOptionsList" runat="server">
                                            <asp:ListItem Value="upp" Text="ALL CAPITALS" />
                                            <asp:ListItem Value="low" Text="all lower case" />
                                            <asp:ListItem Value="title" Text="Title Case" />
                                            <asp:ListItem Value="first" Text="First letter capital" />
                                        </asp:RadioButtonList>
                                    </asp:Panel>
                                </div>
                                <dnn:LabelControl ID="lblMultiVideoUploadSubtitle" runat="server" Text="Multi video upload subtitle" />
                                <asp:TextBox ID="tbMultiVideoUploadSubtitle" runat="server" />
                                <dnn:LabelControl ID="lblMultiVideoUploadDescription" runat="server" Text="Multi video upload description" />
                                <asp:TextBox ID="tbMultiFlashDescription" runat="server" TextMode="MultiLine" />
                                <dnn:LabelControl ID="lblUploadMultiVideoTags" runat="server" Text="Upload multi video tags" />
                                <asp:TextBox ID="tbxUploadMultiVideoTags" runat="server" />
                                <dnn:LabelControl ID="lblMultiVideoUploadWidth" runat="server" Text="Multi video upload width" />
                                <asp:TextBox ID="tbMultiFlashWidth" runat="server" />
                                <asp:CompareValidator ID="cvMultiVideoUploadWidth" runat="server" ControlToValidate="tbMultiFlashWidth" Operator="DataTypeCheck" Type="Integer" Text="*" />
                                <dnn:LabelControl ID="lblMultiVideoUploadHeight" runat="server" Text="Multi video upload height" />
                                <asp:TextBox ID="tbMultiFlashHeight" runat="server" />
                                <asp:CompareValidator ID="cvMultiVideoUploadheight" runat="server" ControlToValidate="tbMultiFlashHeight" Operator="DataTypeCheck" Type="Integer" Text="*" />
                                <dnn:LabelControl ID="lblMultiVideoUploadThumbnail" runat="server" Text="Multi video upload thumbnail" />
                                <asp:RadioButtonList ID="rblMultiVideoThumbnailSelect" runat="server">
                                    <asp:ListItem Value="sel" Text="A standard thumbnail" Selected="True" />
                                    <asp:ListItem Value="upload" Text="Upload a thumbnail" />
                                </asp:RadioButtonList>
                                <div id="divMultiVUStandardImage" runat="server">
                                    <asp:Label ID="lblMultiVideoUploadSelectStandardThumbnail" runat="server" Text="Multi video upload select standard thumbnail" />
                                    <asp:DropDownList ID="ddlMultiVUThumbSelect" runat="server">
                                        <asp:ListItem Value="video.jpg" Text="video.jpg" />
                                    </asp:DropDownList>
                                </div>
                                <div id="divMultiVUUploadThumb" runat="server">
                                    <asp:Label ID="lblMultiVideoUploadSelectThumbnailToUpload" runat="server" Text="Multi video upload select thumbnail to upload" />
                                    <asp:FileUpload ID="fuMultiFlashThumbnail" runat="server" />
                                </div>
                                <dnn:LabelControl ID="lblVideoMultiUploadStartupImage" runat="server" Text="Video multi upload startup image" />
                                <asp:CheckBox ID="cbMultiVideoStartUp" runat="server" />
                                <div id="DivMUltiVideoStartupSetup" runat="server">
                                    <asp:RadioButtonList ID="rblMultiVideoStartupImageSelect" runat="server">
                                        <asp:ListItem Value="sel" Text="A standard image" Selected="True" />
                                        <asp:ListItem Value="upload" Text="Upload an image" />
                                    </asp:RadioButtonList>
                                    <div id="divMultiVUStandardStartImage" runat="server">
                                        <asp:Label ID="lblMultiStartupImage" runat="server" Text="Multi startup image" />
                                        <asp:DropDownList ID="ddlMultiStartupStandard" runat="server">
                                            <asp:ListItem Value="video.jpg" Text="video.jpg" />
                                        </asp:DropDownList>
                                    </div>
                                    <div id="DivMultiStartupUpload" runat="server">
                                        <asp:Label ID="lblMultiStartupUpload" runat="server" Text="Multi startup upload" />
                                        <asp:FileUpload ID="fuMultiStartupUpload" runat="server" />
                                    </div>
                                </div>
                                <asp:Label ID="lblMultiVideoUploadMessage" runat="server" />
                                <asp:Panel ID="pnlVideoUploadUploadify" runat="server">
                                    <asp:FileUpload ID="MultiVideoFileInput" runat="server" multiple="multiple" />
                                </asp:Panel>
                                <asp:Panel ID="pnlVideoUploadfineUploader" runat="server">
                                    <asp:Label ID="galleryVideoFineUploaderSelectFiles" runat="server" Text="Video fine uploader select files" />
                                    <asp:Label ID="galleryVideoFineUploaderStartUpload" runat="server" Text="Video fine uploader start upload" />
                                    <asp:Label ID="galleryVideoFineUploaderDragImagesHere" runat="server" Text="Video fine uploader drag images here" />
                                </asp:Panel>
                                <asp:Button ID="btnSaveMultiVideoUpload" runat="server" Text="Save multi video upload" OnClick="MultiVideoUpload" />
                                <script type="text/javascript">
                                    lvgSendFiles("<%= btnSaveMultiVideoUpload.ClientID %>", "<%= MultiVideoFileInput.ClientID %>", "", function (file) {
                                        return lvgPostFile("<%= ControlPath %>UploadHandler.ashx?mid=<%= ModuleId %>&kind=video", file, {});
                                    });
                                </script>
                            </asp:Panel>
                        </asp:Panel>
                        <asp:Panel ID="pnlFlashEmbeedFlasf" runat="server">
                            <asp:Label ID="lblEmbedVideoTitle" runat="server" Text="Embed video title" />
                            <asp:RadioButtonList ID="rblEmbedVideoSourceSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblVideoSources_SelectedIndexChanged">
                                <asp:ListItem Value="y" Text="YouTube" />
                                <asp:ListItem Value="v" Text="Vimeo" />
                                <asp:ListItem Value="d" Text="Dailymotion" />
                            </asp:RadioButtonList>
                            <asp:RequiredFieldValidator ID="rfvEmbedVideoSourceSelect" runat="server" ControlToValidate="rblEmbedVideoSourceSelect" ValidationGroup="EmbedVideo" Text="*" />
                            <table>
                                <tr id="trEnterEmbedCodeRow" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblEmbedVideoCode" runat="server" Text="Embed video code" />
                                        <asp:TextBox ID="tbVideoEmbedCode" runat="server" />
                                        <asp:RequiredFieldValidator ID="rfvEmbedVideoCode" runat="server" ControlToValidate="tbVideoEmbedCode" ValidationGroup="EmbedVideo" Text="*" />
                                    </td>
                                </tr>
                            </table>
                            <dnn:LabelControl ID="lblEembedVideoUrl" runat="server" Text="Embed video url" />
                            <asp:TextBox ID="tbEmbedVideoURL" runat="server" />
                            <asp:RequiredFieldValidator ID="rfvEmbedVideoURL" runat="server" ControlToValidate="tbEmbedVideoURL" ValidationGroup="EmbedVideo" Text="*" />
                            <table>
                                <tr id="trEmbedVideoDimensions" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblEmbedVideoDimensions" runat="server" Text="Embed video dimensions" />
                                        <asp:Label ID="lblEmbedVideoWidth" runat="server" Text="Embed video width" />
                                        <asp:TextBox ID="tbEmbedVideoWidth" runat="server" />
                                        <asp:RequiredFieldValidator ID="rfvEmbedVideoWidth" runat="server" ControlToValidate="tbEmbedVideoWidth" ValidationGroup="EmbedVideo" Text="*" />
                                        <asp:CompareValidator ID="cvEmbedVideoWidth" runat="server" ControlToValidate="tbEmbedVideoWidth" Operator="DataTypeCheck" Type="Integer" ValidationGroup="EmbedVideo" Text="*" />
                                        <asp:Label ID="lblEmbedVideoHeight" runat="server" Text="Embed video height" />
                                        <asp:TextBox ID="tbEmbedVideoHeight" runat="server" />
                                        <asp:RequiredFieldValidator ID="rfvEmbedVideoCode0" runat="server" ControlToValidate="tbEmbedVideoHeight" ValidationGroup="EmbedVideo" Text="*" />
                                        <asp:CompareValidator ID="cvEmbedVideoHeight" runat="server" ControlToValidate="tbEmbedVideoHeight" Operator="DataTypeCheck" Type="Integer" ValidationGroup="EmbedVideo" Text="*" />
                                    </td>
                                </tr>
                            </table>
                            <dnn:LabelControl ID="lblEmbedVideoEnterTitle" runat="server" Text="Embed video enter title" />
                            <asp:TextBox ID="tbFlashEmbedTitle" runat="server" />
                            <dnn:LabelControl ID="lblEmbedVideoSubttle" runat="server" Text="Embed video subtitle" />
                            <asp:TextBox ID="tbEmbedVideoSubtitle" runat="server" />
                            <dnn:LabelControl ID="lblEmbedVideoDescription" runat="server" Text="Embed video description" />
                            <asp:TextBox ID="tbFlashEmbedDescription" runat="server" TextMode="MultiLine" />
                            <dnn:LabelControl ID="lblEmbedVideoTags" runat="server" Text="Embed video tags" />
                            <asp:TextBox ID="tbxEmbedVideoTags" runat="server" />
                            <asp:RadioButtonList ID="rblEmbedVideoThumbnail" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblEVThumbCreate_SelectedIndexChanged">
                                <asp:ListItem Value="0" Text="New thumbnail" />
                                <asp:ListItem Value="3" Text="Upload a thumbnail" />
                                <asp:ListItem Value="2" Text="Choose a thumbnail" />
                            </asp:RadioButtonList>
                            <div id="divEVEFileUpload" runat="server">
                                <asp:FileUpload ID="fuEmbedAddThumb" runat="server" />
                            </div>
                            <div id="divEVESelectThumb" runat="server">
                                <asp:DropDownList ID="ddlVUEVSelectThumbnail" runat="server">
                                    <asp:ListItem Value="video.jpg" Text="video.jpg" />
                                </asp:DropDownList>
                            </div>
                            <table>
                                <tr id="trMVUPostToJournal" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblMVUPostToJournal" runat="server" Text="Mvu post to journal" />
                                        <asp:CheckBox ID="cbMvUPostToJournal" runat="server" />
                                    </td>
                                </tr>
                            </table>
                            <asp:Label ID="lblEVUploadMessage" runat="server" />
                            <asp:LinkButton ID="btnAddEmbedVideo" runat="server" Text="Add embed video" OnClick="btnAddEmbedFlash_Click" ValidationGroup="EmbedVideo" />
                        </asp:Panel>
                        <asp:Panel ID="pnlAmazonS3VideoAupload" runat="server" Visible="false">
                            <asp:Label ID="lblAmazonS3Title" runat="server" Text="Amazon s3 title" />
                            <dnn:LabelControl ID="lblAmazonUploadVideoURL" runat="server" Text="Amazon upload video url" />
                            <asp:TextBox ID="tbAmazonVideoURL" runat="server" />
                            <asp:RequiredFieldValidator ID="rfvAmazonVideoURL" runat="server" ControlToValidate="tbAmazonVideoURL" ValidationGroup="AmazonVideo" Text="*" />
                            <div id="divAmazonVideoTitle" runat="server">
                                <dnn:LabelControl ID="lblAmazonUploadVideoTitle" runat="server" Text="Amazon upload video title" />
                                <asp:TextBox ID="tbAmazonVideoTitle" runat="server" />
                                <asp:CheckBox ID="cbAmazonUploadFilenameAsTitle" runat="server" />
                                <div id="divAmazonFilenameAsTitle" runat="server">
                                    <asp:CheckBox ID="cbAmazonVideoUploadTitleRemoveExtenzion" runat="server" />
                                    <asp:CheckBox ID="cbAmazonVideoUploadTitleReplaceUnderscore" runat="server" />
                                    <asp:CheckBox ID="cbAmazonVideoUploadTitleReplaceMinus" runat="server" />
                                    <asp:RadioButtonList ID="rblAmazonVideoUploadTitleOptions" runat="server">
                                        <asp:ListItem Value=".AllUpper" Text="ALL CAPITALS" />
                                        <asp:ListItem Value=".AllLower" Text="all lower case" />
                                        <asp:ListItem Value=".FirstLetter" Text="Title Case" />
                                        <asp:ListItem Value=".FirstUpper" Text="First letter capital" />
                                    </asp:RadioButtonList>
                                </div>
                            </div>
                            <dnn:LabelControl ID="lblAmazonVideoUploadSubstitle" runat="server" Text="Amazon video upload subtitle" />
                            <asp:TextBox ID="tbAmazonVideoUploadSubstitle" runat="server" />
                            <dnn:LabelControl ID="lblAmazonVideoUploadDescription" runat="server" Text="Amazon video upload description" />
                            <asp:TextBox ID="tbAmazonVideoDescription" runat="server" TextMode="MultiLine" />
                            <dnn:LabelControl ID="lblAmazonVideoTags" runat="server" Text="Amazon video tags" />
                            <asp:TextBox ID="tbxAmazonVideoTags" runat="server" />
                            <dnn:LabelControl ID="lblAmazonUploadWidth" runat="server" Text="Amazon upload width" />
                            <asp:TextBox ID="tbAmazonVideoWidth" runat="server" />
                            <asp:CompareValidator ID="cvAmazonVideoUploadWidth" runat="server" ControlToValidate="tbAmazonVideoWidth" Operator="DataTypeCheck" Type="Integer" ValidationGroup="AmazonVideo" Text="*" />
                            <dnn:LabelControl ID="lblAmazonVideoUploadHeight" runat="server" Text="Amazon video upload height" />
                            <asp:TextBox ID="tbAmazonVideoHeight" runat="server" />
                            <asp:CompareValidator ID="cvAmazonVideoUploadHeight" runat="server" ControlToValidate="tbAmazonVideoHeight" Operator="DataTypeCheck" Type="Integer" ValidationGroup="AmazonVideo" Text="*" />
                            <dnn:LabelControl ID="lblAmazonVideoUploadThumbnail" runat="server" Text="Amazon video upload thumbnail" />
                            <asp:RadioButtonList ID="rblAmazonVideoThumbnailSelect" runat="server">
                                <asp:ListItem Value=".Standard" Text="Upload a thumbnail or take a standard one" />
                            </asp:RadioButtonList>
                            <div id="divAmazonStandardImage" runat="server">
                                <asp:Label ID="lblAmazonVideoUploadSelectStandardThumbnail" runat="server" Text="Amazon video upload select standard thumbnail" />
                                <asp:DropDownList ID="ddlAmazobVideoThumbSelect" runat="server">
                                    <asp:ListItem Value="video.png" Text="video.png" />
                                </asp:DropDownList>
                            </div>
                            <div id="divAmazonUploadThumb" runat="server">
                                <asp:Label ID="lblVideoUploadSelectThumbnailToUpload0" runat="server" Text="Video upload select thumbnail to upload" />
                                <asp:FileUpload ID="fuAmazonThumbnail" runat="server" />
                            </div>
                            <asp:Label ID="lblAmazonUploadMessage" runat="server" />
                            <asp:LinkButton ID="btnAmazonVideoUpload" runat="server" Text="Amazon video upload" OnClick="btnAmazonVideoUpload_Click" ValidationGroup="AmazonVideo" />
                        </asp:Panel>
                        <asp:Panel ID="pnlWistiaVideoUpload" runat="server">
                            <asp:Label ID="lblWistiaTitle" runat="server" Text="Wistia title" />
                            <div id="divWistiaVideoTitle" runat="server">
                                <dnn:LabelControl ID="lblWistiaUploadVideoTitle" runat="server" Text="Wistia upload video title" />
                                <asp:TextBox ID="tbWistiaVideoTitle" runat="server" />
                            </div>
                            <asp:CheckBox ID="cbWistiaUploadFilenameAsTitle" runat="server" />
                            <div id="divWistiaFilenameAsTitle" runat="server">
                                <asp:CheckBox ID="cbWistiaVideoUploadTitleRemoveExtenzion" runat="server" />
                                <asp:CheckBox ID="cbWistiaVideoUploadTitleReplaceUnderscore" runat="server" />
                                <asp:CheckBox ID="cbWistiaVideoUploadTitleReplaceMinus" runat="server" />
                                <asp:RadioButtonList ID="rblWistiaVideoUploadTitleOptions" runat="server">
                                    <asp:ListItem Value="EveryWordFirstUpper" Text="Upper case" />
                                    <asp:ListItem Value="EveryWordFirstLower" Text="Lower case" />
                                    <asp:ListItem Value="SentenceFirstUpper" Text="Every word capitalised" />
                                    <asp:ListItem Value="FirstWordFirstUpper" Text="First letter capitalised" />
                                </asp:RadioButtonList>
                            </div>
                            <dnn:LabelControl ID="lblWistiaVideoUploadSubstitle" runat="server" Text="Wistia video upload subtitle" />
                            <asp:TextBox ID="tbWistiaVideoUploadSubstitle" runat="server" />
                            <dnn:LabelControl ID="lblWistiaVideoUploadDescription" runat="server" Text="Wistia video upload description" />
                            <asp:TextBox ID="tbWistiaVideoDescription" runat="server" TextMode="MultiLine" />
                            <table>
                                <tr id="trWistiaUploadWidth" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblWistiaUploadWidth" runat="server" Text="Wistia upload width" />
                                        <asp:TextBox ID="tbWistiaVideoWidth" runat="server" />
                                        <asp:CompareValidator ID="cvWistiaVideoUploadWidth" runat="server" ControlToValidate="tbWistiaVideoWidth" Operator="DataTypeCheck" Type="Integer" ValidationGroup="WistiaVideo" Text="*" />
                                    </td>
                                </tr>
                            </table>
                            <table>
                                <tr id="trWistiaUploadHeight" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblWistiaVideoUploadHeight" runat="server" Text="Wistia video upload height" />
                                        <asp:TextBox ID="tbWistiaVideoHeight" runat="server" />
                                        <asp:CompareValidator ID="cvWistiaVideoUploadHeight" runat="server" ControlToValidate="tbWistiaVideoHeight" Operator="DataTypeCheck" Type="Integer" ValidationGroup="WistiaVideo" Text="*" />
                                    </td>
                                </tr>
                            </table>
                            <asp:RadioButtonList ID="rblWistiaVideoThumbnail" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblWistiaVideoThumbnail_SelectedIndexChanged">
                                <asp:ListItem Value="DownloadThumbnail" Text="Thumbnail from Wistia" />
                                <asp:ListItem Value="UploadThumbnail" Text="Upload a thumbnail" />
                                <asp:ListItem Value="SelectAvailable" Text="Choose a thumbnail" />
                            </asp:RadioButtonList>
                            <div id="divWistiaUploadThumbnail" runat="server">
                                <asp:FileUpload ID="fuWistiaUploadThumbnail" runat="server" />
                            </div>
                            <div id="divWistiaStandardThumbnail" runat="server">
                                <asp:DropDownList ID="ddlWistiaVideoThumbSelect" runat="server">
                                    <asp:ListItem Value="video.jpg" Text="video.jpg" />
                                </asp:DropDownList>
                            </div>
                            <asp:Label ID="lblWistiaUploadMessage" runat="server" />
                            <asp:Panel ID="pnlWistiaUploadSingleVideo" runat="server">
                                <asp:Label ID="lblWistiaSingleUploadMessage" runat="server" />
                                <asp:FileUpload ID="fuWistiaVideoFileInput" runat="server" />
                                <asp:Button ID="btnWistiaSingleUpload" runat="server" Text="Wistia single upload" OnClick="btnWistiaSingleUpload_Click" ValidationGroup="WistiaVideo" />
                            </asp:Panel>
                            <asp:Panel ID="pnlWistiaUploadfineUploader" runat="server">
                                <asp:Label ID="galleryWistiaFineUploaderSelectFiles" runat="server" Text="Wistia fine uploader select files" />
                                <asp:Label ID="galleryWistiaFineUploaderStartUpload" runat="server" Text="Wistia fine uploader start upload" />
                                <asp:Label ID="galleryWistiaFineUploaderDragImagesHere" runat="server" Text="Wistia fine uploader drag images here" />
                                <input type="file" id="lvgWistiaFiles" multiple="multiple" />
                                <asp:HiddenField ID="hfWistiaUploadedVideos" runat="server" />
                            </asp:Panel>
                            <asp:Button ID="btnSaveWistiaVideoUpload" runat="server" Text="Save wistia video upload" OnClick="WistiaMultiVideoUpload" ValidationGroup="WistiaVideo" />
                            <script type="text/javascript">
                                lvgSendFiles("<%= btnSaveWistiaVideoUpload.ClientID %>", "lvgWistiaFiles", "<%= hfWistiaUploadedVideos.ClientID %>", function (file) {
                                    return lvgPostFile("<%= portalSettings.WistiaUploadUrl %>", file, { api_password: "<%= portalSettings.WistiaAPIKey %>" })
                                        .then(function (reply) { return reply.json(); });
                                });
                            </script>
                        </asp:Panel>
                        <asp:Panel ID="pnlVimeoVideoUpload" runat="server">
                            <asp:Label ID="lblVimeoTitle" runat="server" Text="Vimeo title" />
                            <div id="divVimeoVideoTitle" runat="server">
                                <dnn:LabelControl ID="lblVimeoUploadVideoTitle" runat="server" Text="Vimeo upload video title" />
                                <asp:TextBox ID="tbVimeoVideoTitle" runat="server" />
                            </div>
                            <asp:CheckBox ID="cbVimeoUploadFilenameAsTitle" runat="server" />
                            <div id="divVimeoFilenameAsTitle" runat="server">
                                <asp:CheckBox ID="cbVimeoVideoUploadTitleRemoveExtenzion" runat="server" />
                                <asp:CheckBox ID="cbVimeoVideoUploadTitleReplaceUnderscore" runat="server" />
                                <asp:CheckBox ID="cbVimeoVideoUploadTitleReplaceMinus" runat="server" />
                                <asp:RadioButtonList ID="rblVimeoVideoUploadTitleOptions" runat="server">
                                    <asp:ListItem Value="0" Text="Upper case" />
                                    <asp:ListItem Value="1" Text="Lower case" />
                                    <asp:ListItem Value="2" Text="Every word capitalised" />
                                    <asp:ListItem Value="3" Text="First letter capitalised" />
                                </asp:RadioButtonList>
                            </div>
                            <dnn:LabelControl ID="lblVimeoVideoUploadSubstitle" runat="server" Text="Vimeo video upload subtitle" />
                            <asp:TextBox ID="tbVimeoVideoUploadSubstitle" runat="server" />
                            <dnn:LabelControl ID="lblVimeoVideoUploadDescription" runat="server" Text="Vimeo video upload description" />
                            <asp:TextBox ID="tbVimeoVideoDescription" runat="server" TextMode="MultiLine" />
                            <table>
                                <tr id="trVimeoUploadWidth" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblVimeoUploadWidth" runat="server" Text="Vimeo upload width" />
                                        <asp:TextBox ID="tbVimeoVideoWidth" runat="server" />
                                        <asp:CompareValidator ID="cvVimeoVideoUploadWidth" runat="server" ControlToValidate="tbVimeoVideoWidth" Operator="DataTypeCheck" Type="Integer" ValidationGroup="VimeoVideo" Text="*" />
                                    </td>
                                </tr>
                            </table>
                            <table>
                                <tr id="trVimeoUploadHeight" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblVimeoVideoUploadHeight" runat="server" Text="Vimeo video upload height" />
                                        <asp:TextBox ID="tbVimeoVideoHeight" runat="server" />
                                        <asp:CompareValidator ID="cvVimeoVideoUploadHeight" runat="server" ControlToValidate="tbVimeoVideoHeight" Operator="DataTypeCheck" Type="Integer" ValidationGroup="VimeoVideo" Text="*" />
                                    </td>
                                </tr>
                            </table>
                            <asp:RadioButtonList ID="rblVimeoVideoThumbnail" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblVimeoVideoThumbnail_SelectedIndexChanged">
                                <asp:ListItem Value="2" Text="Thumbnail from Vimeo" />
                                <asp:ListItem Value="0" Text="Upload a thumbnail" />
                                <asp:ListItem Value="1" Text="Choose a thumbnail" />
                            </asp:RadioButtonList>
                            <div id="divVimeoUploadThumbnail" runat="server">
                                <asp:FileUpload ID="fuVimeoUploadThumbnail" runat="server" />
                            </div>
                            <div id="divVimeoStandardThumbnail" runat="server">
                                <asp:DropDownList ID="ddlVimeoVideoThumbSelect" runat="server">
                                    <asp:ListItem Value="video.jpg" Text="video.jpg" />
                                </asp:DropDownList>
                            </div>
                            <asp:Label ID="lblVimeoUploadMessage" runat="server" />
                            <asp:Panel ID="pnlVimeoUploadSingleVideo" runat="server">
                                <asp:Label ID="lblVimeoSingleUploadMessage" runat="server" />
                                <asp:FileUpload ID="fuVimeoVideoFileInput" runat="server" />
                                <asp:Button ID="btnVimeoSingleUpload" runat="server" Text="Vimeo single upload" OnClick="btnVimeoSingleUpload_Click" ValidationGroup="VimeoVideo" />
                            </asp:Panel>
                            <asp:Panel ID="pnlVimeoUploadfineUploader" runat="server">
                                <asp:Label ID="galleryVimeoFineUploaderSelectFiles" runat="server" Text="Vimeo fine uploader select files" />
                                <asp:Label ID="galleryVimeoFineUploaderStartUpload" runat="server" Text="Vimeo fine uploader start upload" />
                                <asp:Label ID="galleryVimeoFineUploaderDragImagesHere" runat="server" Text="Vimeo fine uploader drag images here" />
                                <input type="file" id="lvgVimeoFiles" multiple="multiple" />
                                <asp:HiddenField ID="hfVimeoUploadedVideos" runat="server" />
                            </asp:Panel>
                            <asp:Button ID="btnSaveVimeoVideoUpload" runat="server" Text="Save vimeo video upload" OnClick="VimeoMultiVideoUpload" ValidationGroup="VimeoVideo" />
                            <script type="text/javascript">
                                lvgSendFiles("<%= btnSaveVimeoVideoUpload.ClientID %>", "lvgVimeoFiles", "<%= hfVimeoUploadedVideos.ClientID %>", function (file) {
                                    return fetch("<%= portalSettings.VimeoApiUrl %>me/videos", { method: "POST", headers: { "Authorization": "bearer <%= portalSettings.VimeoAPIToken %>", "Content-Type": "application/octet-stream" }, body: file })
                                        .then(function (reply) { return reply.ok && reply.json(); })
                                        .then(function (video) { return video && { url: video.uri, filename: file.name }; });
                                });
                            </script>
                        </asp:Panel>
                    </asp:Panel>
                    <asp:Panel ID="pnlAudioUploadContainer" runat="server">
                        <asp:Label ID="lblAddAudio" runat="server" Text="Add audio" />
                        <asp:RadioButtonList ID="rblAudioUploadSelectType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblSelectAudioUpload_SelectedIndexChanged">
                            <asp:ListItem Value="np" Text="From my computer" Selected="True" />
                            <asp:ListItem Value="ser" Text="A file of a portal folder" />
                            <asp:ListItem Value="afs" Text="All audio files of a portal folder" />
                            <asp:ListItem Value="MultiUpload" Text="Several audio files" />
                            <asp:ListItem Value="AmazonS3" Text="Amazon S3 link" />
                        </asp:RadioButtonList>
                        <asp:Panel ID="pnlAuFile" runat="server">
                            <asp:Label ID="lblAudioUploadFile" runat="server" Text="Audio upload file" />
                            <asp:Panel ID="pnlAUUploadFile" runat="server">
                                <dnn:LabelControl ID="lblAudioUploadSelectFile" runat="server" Text="Audio upload select file" />
                                <asp:FileUpload ID="fuAudio" runat="server" />
                            </asp:Panel>
                            <asp:Panel ID="pnlAUAddFileFromServer" runat="server" Visible="false">
                                <dnn:LabelControl ID="lblAudioUploadSelectFolder" runat="server" Text="Audio upload select folder" />
                                <asp:DropDownList ID="ddlAUFolders" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlAUFolders_SelectedIndexChanged" />
                                <dnn:LabelControl ID="lblAudioUploadSelectFileFromFolder" runat="server" Text="Audio upload select file from folder" />
                                <asp:DropDownList ID="ddlAUFiles" runat="server" />
                                <dnn:LabelControl ID="lblAudioUploadShowMainGalleryFolder" runat="server" Text="Audio upload show main gallery folder" />
                                <asp:CheckBox ID="cbAUShowMinGalFolder" runat="server" AutoPostBack="true" OnCheckedChanged="cbAUShowMinGalFolder_CheckedChanged" />
                                <dnn:LabelControl ID="lblAudioUploadDeleteOriginalFile" runat="server" Text="Audio upload delete original file" />
                                <asp:CheckBox ID="cbAUDeleteOriginalFile" runat="server" />
                            </asp:Panel>
                            <asp:Panel ID="pnlAAF" runat="server" Visible="false">
                                <dnn:LabelControl ID="lblAudioUploadAddFolderSelect" runat="server" Text="Audio upload add folder select" />
                                <asp:DropDownList ID="ddlAddAudioFolder" runat="server" />
                                <dnn:LabelControl ID="lblAudioUploadAddFolderShowMainGalleryFolder" runat="server" Text="Audio upload add folder show main gallery folder" />
                                <asp:CheckBox ID="cbAAFShowMainGalFolder" runat="server" AutoPostBack="true" OnCheckedChanged="cbAAFShowMainGalFolder_CheckedChanged" />
                                <dnn:LabelControl ID="lblAudioUploadAddFolderDeleteOriginalFile" runat="server" Text="Audio upload add folder delete original file" />
                                <asp:CheckBox ID="cbAAFDeleteOriginalFile" runat="server" />
                            </asp:Panel>
                            <div id="divAUTitleTextBox" runat="server">
                                <dnn:LabelControl ID="lblAudioUploadEnterTitle" runat="server" Text="Audio upload enter title" />
                                <asp:TextBox ID="tbAudioTitle" runat="server" />
                            </div>
                            <asp:CheckBox ID="cbAudioUploadFilenameAsTitle" runat="server" />
                            <div id="divAUFilenameAsTitle" runat="server">
                                <asp:Panel ID="pnlAUFilenameasTitle" runat="server">
                                    <asp:CheckBox ID="cbAudioUploadRemoveExtenzion" runat="server" />
                                    <asp:CheckBox ID="cbAudioUploadTitleReplaceUnderscore" runat="server" />
                                    <asp:CheckBox ID="cbAudioUploadTitleReplaceMinus" runat="server" />
                                    <asp:RadioButtonList ID="rblAudioUploadTitleOptions" runat="server">
                                        <asp:ListItem Value="uc" Text="ALL CAPITALS" />
                                        <asp:ListItem Value="ld" Text="all lower case" />
                                        <asp:ListItem Value="tc" Text="Title Case" />
                                        <asp:ListItem Value="st" Text="First letter capital" />
                                    </asp:RadioButtonList>
                                </asp:Panel>
                            </div>
                            <dnn:LabelControl ID="lblAudioUploadSubtitle" runat="server" Text="Audio upload subtitle" />
                            <asp:TextBox ID="tbAudioUploadSubtitle" runat="server" />
                            <dnn:LabelControl ID="lblAudioUploadDescription" runat="server" Text="Audio upload description" />
                            <asp:TextBox ID="tbAudioDescription" runat="server" TextMode="MultiLine" />
                            <dnn:LabelControl ID="lblUploadAudioTags" runat="server" Text="Upload audio tags" />
                            <asp:TextBox ID="tbxUploadAudioTags" runat="server" />
                            <dnn:LabelControl ID="lblAudioUploadThumbnailSelect" runat="server" Text="Audio upload thumbnail select" />
                            <asp:RadioButtonList ID="rblAudioUploadSelectThumbSource" runat="server">
                                <asp:ListItem Value="ds" Text="A standard thumbnail" Selected="True" />
                                <asp:ListItem Value="np" Text="Upload a thumbnail" />
                            </asp:RadioButtonList>
                            <div id="divAUSelectStantard" runat="server">
                                <asp:DropDownList ID="ddlAUSelectSTandThumb" runat="server">
                                    <asp:ListItem Value="audio.png" Text="audio.png" />
                                </asp:DropDownList>
                            </div>
                            <div id="divAUUploadThumb" runat="server">
                                <asp:FileUpload ID="fuAudioUpload" runat="server" />
                            </div>
                            <asp:Label ID="lblAudioUploadMessage" runat="server" />
                            <asp:LinkButton ID="btnUploadAudio" runat="server" Text="Upload audio" OnClick="btnUploadAudio_Click" />
                        </asp:Panel>
                        <asp:Panel ID="pnlMultiAudioFileUpload" runat="server" Visible="false">
                            <asp:Label ID="lblMultiAudioUploadFile" runat="server" Text="Multi audio upload file" />
                            <div id="divMultiAUTitleTextBox" runat="server">
                                <dnn:LabelControl ID="lblMultiAudioUploadEnterTitle" runat="server" Text="Multi audio upload enter title" />
                                <asp:TextBox ID="tbMultiAudioTitle" runat="server" />
                            </div>
                            <asp:CheckBox ID="cbMultiAudioUploadFilenameAsTitle" runat="server" />
                            <div id="divMultiAUFilenameAsTitle" runat="server">
                                <asp:Panel ID="pnlAUFilenameasTitle0" runat="server">
                                    <asp:CheckBox ID="cbMultiAudioUploadRemoveExtenzion" runat="server" />
                                    <asp:CheckBox ID="cbMultiAudioUploadTitleReplaceUnderscore" runat="server" />
                                    <asp:CheckBox ID="cbMultiAudioUploadTitleReplaceMinus" runat="server" />
                                    <asp:RadioButtonList ID="rblMultiAudioUploadTitleOptions" runat="server">
                                        <asp:ListItem Value="1" Text="ALL CAPITALS" />
                                        <asp:ListItem Value="2" Text="all lower case" />
                                        <asp:ListItem Value="3" Text="Title Case" />
                                        <asp:ListItem Value="4" Text="First letter capital" />
                                    </asp:RadioButtonList>
                                </asp:Panel>
                            </div>
                            <dnn:LabelControl ID="lblMultiAudioUploadSubtitle" runat="server" Text="Multi audio upload subtitle" />
                            <asp:TextBox ID="tbMultiAudioUploadSubtitle" runat="server" />
                            <dnn:LabelControl ID="lblMultiAudioUploadDescription" runat="server" Text="Multi audio upload description" />
                            <asp:TextBox ID="tbMultiAudioDescription" runat="server" TextMode="MultiLine" />
                            <dnn:LabelControl ID="lblMultiAudioTags" runat="server" Text="Multi audio tags" />
                            <asp:TextBox ID="tbxMultiAudioTags" runat="server" />
                            <dnn:LabelControl ID="lblMultiAudioUploadThumbnailSelect" runat="server" Text="Multi audio upload thumbnail select" />
                            <asp:RadioButtonList ID="rblMultiAudioUploadSelectThumbSource" runat="server">
                                <asp:ListItem Value="1" Text="A standard thumbnail" Selected="True" />
                                <asp:ListItem Value="2" Text="Upload a thumbnail" />
                            </asp:RadioButtonList>
                            <div id="divMultiAUSelectStantard" runat="server">
                                <asp:DropDownList ID="ddlMultiAUSelectSTandThumb" runat="server">
                                    <asp:ListItem Value="audio.png" Text="audio.png" />
                                </asp:DropDownList>
                            </div>
                            <div id="divMultiAUUploadThumb" runat="server">
                                <asp:FileUpload ID="fuMultiAudioUploadThumbnail" runat="server" />
                            </div>
                            <asp:Label ID="lblMultiAudioUploadMessage" runat="server" />
                            <table>
                                <tr id="trMAUPostToJournal" runat="server">
                                    <td>
                                        <dnn:LabelControl ID="lblMAUPostToJournal" runat="server" Text="Mau post to journal" />
                                        <asp:CheckBox ID="cbMAUPostToJournal" runat="server" />
                                    </td>
                                </tr>
                            </table>
                            <asp:Panel ID="pnlAudioUploadUploadify" runat="server">
                                <asp:FileUpload ID="MultiAudioFileInput" runat="server" multiple="multiple" />
                            </asp:Panel>
                            <asp:Panel ID="pnlAudioUploadfineUploader" runat="server">
                                <asp:Label ID="galleryAudioFineUploaderSelectFiles" runat="server" Text="Audio fine uploader select files" />
                                <asp:Label ID="galleryAudioFineUploaderStartUpload" runat="server" Text="Audio fine uploader start upload" />
                                <asp:Label ID="galleryAudioFineUploaderDragImagesHere" runat="server" Text="Audio fine uploader drag images here" />
                            </asp:Panel>
                            <asp:Button ID="btnSaveMultiAudioUpload" runat="server" Text="Save multi audio upload" OnClick="MultiAudioUpload" />
                            <script type="text/javascript">
                                lvgSendFiles("<%= btnSaveMultiAudioUpload.ClientID %>", "<%= MultiAudioFileInput.ClientID %>", "", function (file) {
                                    return lvgPostFile("<%= ControlPath %>UploadHandler.ashx?mid=<%= ModuleId %>&kind=audio", file, {});
                                });
                            </script>
                        </asp:Panel>
                        <asp:Panel ID="pnlAmazonS3AudioUpload" runat="server" Visible="false">
                            <asp:Label ID="lblAmazonS3Title0" runat="server" Text="Amazon s3 title" />
                            <dnn:LabelControl ID="lblAmazonUploadAudioURL" runat="server" Text="Amazon upload audio url" />
                            <asp:TextBox ID="tbAmazonAudioURL" runat="server" />
                            <asp:RequiredFieldValidator ID="rfvAmazonAudioURL" runat="server" ControlToValidate="tbAmazonAudioURL" ValidationGroup="AmazonAudio" Text="*" />
                            <div id="divAmazonAudioTitle" runat="server">
                                <dnn:LabelControl ID="lblAmazonUploadAudioTitle" runat="server" Text="Amazon upload audio title" />
                                <asp:TextBox ID="tbAmazonAudioTitle" runat="server" />
                            </div>
                            <asp:CheckBox ID="cbAmazonAudioUploadFilenameAsTitle" runat="server" />
                            <div id="divAmazonAudioFilenameAsTitle" runat="server">
                                <asp:Panel ID="pnlVUFilenameasTitle1" runat="server">
                                    <asp:CheckBox ID="cbAmazonAudioUploadTitleRemoveExtenzion" runat="server" />
                                    <asp:CheckBox ID="cbAmazonAudioUploadTitleReplaceUnderscore" runat="server" />
                                    <asp:CheckBox ID="cbAmazonAudioUploadTitleReplaceMinus" runat="server" />
                                    <asp:RadioButtonList ID="rblAmazonAudioUploadTitleOptions" runat="server">
                                        <asp:ListItem Value="0" Text="ALL CAPITALS" />
                                        <asp:ListItem Value="1" Text="all lower case" />
                                        <asp:ListItem Value="2" Text="Title Case" />
                                        <asp:ListItem Value="3" Text="First letter capital" />
                                    </asp:RadioButtonList>
                                </asp:Panel>
                            </div>
                            <dnn:LabelControl ID="lblAmazonAudioUploadSubtitle" runat="server" Text="Amazon audio upload subtitle" />
                            <asp:TextBox ID="tbAmazonAudioUploadSubtitle" runat="server" />
                            <dnn:LabelControl ID="lblAmazonAudioUploadDescription" runat="server" Text="Amazon audio upload description" />
                            <asp:TextBox ID="tbAmazonAudioDescription" runat="server" TextMode="MultiLine" />
                            <dnn:LabelControl ID="lblAmazonAudioTags" runat="server" Text="Amazon audio tags" />
                            <asp:TextBox ID="tbxAmazonAudioTags" runat="server" />
                            <dnn:LabelControl ID="lblAmazonAudioUploadThumbnail" runat="server" Text="Amazon audio upload thumbnail" />
                            <asp:RadioButtonList ID="rblAmazonAudioThumbnailSelect" runat="server">
                                <asp:ListItem Value="1" Text="A standard thumbnail" Selected="True" />
                                <asp:ListItem Value="0" Text="Upload a thumbnail" />
                            </asp:RadioButtonList>
                            <div id="divAmazonAudioStandardImage" runat="server">
                                <asp:Label ID="lblAmazonAudioUploadSelectStandardThumbnail" runat="server" Text="Amazon audio upload select standard thumbnail" />
                                <asp:DropDownList ID="ddlAmazobAudioThumbSelect" runat="server">
                                    <asp:ListItem Value="audio.png" Text="audio.png" />
                                </asp:DropDownList>
                            </div>
                            <div id="divAmazonAudioUploadThumb" runat="server">
                                <asp:Label ID="lblAudioUploadSelectThumbnailToUpload" runat="server" Text="Audio upload select thumbnail to upload" />
                                <asp:FileUpload ID="fuAmazonAudioThumbnail" runat="server" />
                            </div>
                            <asp:Label ID="lblAmazonAudioUploadMessage" runat="server" />
                            <asp:LinkButton ID="btnAmazonAudioUpload" runat="server" Text="Amazon audio upload" OnClick="btnAmazonAudioUpload_Click" ValidationGroup="AmazonAudio" />
                        </asp:Panel>
                    </asp:Panel>
                </asp:Panel>
            </asp:Panel>
            <asp:Panel ID="pnlImageEdit" runat="server" Visible="false">
                <asp:Label ID="lblImageEditorTitle" runat="server" Text="Image editor title" />
                <asp:Label ID="lblImageEditorGalleryName" runat="server" Text="Image editor gallery name" />
                <asp:Label ID="lblIEGalleryName2" runat="server" />
                <table id="tblImageEdit" runat="server">
                    <tr>
                        <td>
                            <asp:Image ID="imgEditPanelthumb" runat="server" />
                            <asp:HyperLink ID="hlIEViewImage" runat="server" Text="Ie view image" />
                            <asp:HiddenField ID="hfImageEditRotateValue" runat="server" />
                            <dnn:LabelControl ID="lblRotateImage" runat="server" Text="Rotate image" />
                            <asp:LinkButton ID="lbImageRotateLeft" runat="server" Text="Image rotate left" OnClick="lbImageRotate_Click" CausesValidation="false" />
                            <asp:LinkButton ID="lbImageRotateRight" runat="server" Text="Image rotate right" OnClick="lbImageRotate_Click" CausesValidation="false" />
                            <dnn:LabelControl ID="lblImageEditorFilename" runat="server" Text="Image editor filename" />
                            <asp:Label ID="lblImageEditorFilename2" runat="server" />
                            <dnn:LabelControl ID="lblImageEditorImageTitle" runat="server" Text="Image editor image title" />
                            <asp:TextBox ID="tbEditTitlePanel" runat="server" />
                            <dnn:LabelControl ID="lblImageEditorImageSubtitle" runat="server" Text="Image editor image subtitle" />
                            <asp:TextBox ID="tbEditSubtitlePanel" runat="server" />
                            <dnn:LabelControl ID="lblImageEditorDescription" runat="server" Text="Image editor description" />
                            <dnn:TextEditor ID="txtDescHmlEdit" runat="server" />
                        </td>
                    </tr>
                    <tr id="trEdiImageURL" runat="server">
                        <td>
                            <dnn:LabelControl ID="lblImageEditorUrl" runat="server" Text="Image editor url" />
                            <asp:TextBox ID="tbEditImageUrl" runat="server" />
                        </td>
                    </tr>
                    <tr>
                        <td>
                            <dnn:LabelControl ID="lblEditImageTags" runat="server" Text="Edit image tags" />
                            <asp:TextBox ID="tbxEditImageTags" runat="server" />
                        </td>
                    </tr>
                    <tr id="trEdiReplaceImage" runat="server">
                        <td>
                            <dnn:LabelControl ID="lblImageEditorReplaceImage" runat="server" Text="Image editor replace image" />
                            <asp:FileUpload ID="fuReplaceImage" runat="server" />
                            <asp:LinkButton ID="btnImageEditorReplaceImage" runat="server" Text="Image editor replace image" OnClick="btnReplacemage_Click" ValidationGroup="ReplaceImage" />
                            <asp:CheckBox ID="cbIEResizeNewImage" runat="server" AutoPostBack="true" OnCheckedChanged="cbIEResizeNewImage_CheckedChanged" />
                            <asp:Panel ID="pnlIEResizeNewImage" runat="server" Visible="false">
                                <asp:Label ID="lblIEResizeWidth" runat="server" Text="Ie resize width" />
                                <asp:RequiredFieldValidator ID="rfvIEWidth" runat="server" ControlToValidate="tbIEResizeWidth" ValidationGroup="ReplaceImage" Text="*" />
                                <asp:TextBox ID="tbIEResizeWidth" runat="server" />
                                <asp:Label ID="lblResizeHeight" runat="server" Text="Resize height" />
                                <asp:RequiredFieldValidator ID="rfvIEHeight" runat="server" ControlToValidate="tbIEResizeHeight" ValidationGroup="ReplaceImage" Text="*" />
                                <asp:TextBox ID="tbIEResizeHeight" runat="server" />
                                <asp:CheckBox ID="cbIEUseUnresizedAsDownload" runat="server" />
                            </asp:Panel>
                        </td>
                    </tr>
                    <tr id="trEditImageHiRes" runat="server">
                        <td>
                            <dnn:LabelControl ID="lblHiResVersion" runat="server" Text="Hi res version" />
                            <asp:Image ID="imgEditPanelthumbDownload" runat="server" />
                            <asp:HyperLink ID="hlIEDownloadImage" runat="server" Text="Ie download image" />
                            <asp:FileUpload ID="fuIEHiResVersion" runat="server" />
                            <asp:LinkButton ID="btnHiRes" runat="server" Text="Hi res" OnClick="btnHiRes_Click" CausesValidation="false" />
                            <asp:LinkButton ID="btnUseViewVersionAsDownload" runat="server" Text="Use view version as download" OnClick="btnUseViewVersionAsDownload_Click" CausesValidation="false" />
                        </td>
                    </tr>
                </table>
                <asp:LinkButton ID="btnImageEditorSave" runat="server" Text="Image editor save" OnClick="btnImageEditPanelSave_Click" CausesValidation="false" />
                <asp:LinkButton ID="btnImageEditorCancel" runat="server" Text="Image editor cancel" OnClick="btnCancelEditPanel_Click" CausesValidation="false" />
            </asp:Panel>
            <asp:Panel ID="pnlEmbedVideoEdit" runat="server" Visible="false">
                <asp:Label ID="lblEmbedVideoEditorTitle" runat="server" Text="Embed video editor title" />
                <asp:Label ID="lblEVEInfo" runat="server" />
                <asp:Label ID="lblEmbedVideoEditGalleryName" runat="server" Text="Embed video edit gallery name" />
                <asp:Label ID="lblEVGalleryName" runat="server" />
                <dnn:LabelControl ID="lblEmbedVideoEditTitle" runat="server" Text="Embed video edit title" />
                <asp:TextBox ID="tbEMbedVideoEditTitle" runat="server" />
                <dnn:LabelControl ID="lblEmbedVideoEditSubTitle" runat="server" Text="Embed video edit sub title" />
                <asp:TextBox ID="tbEmbedVideoEditSubTitle" runat="server" />
                <dnn:LabelControl ID="lblEmbedVideoEditCode" runat="server" Text="Embed video edit code" />
                <asp:TextBox ID="tbEmbedVideoEditUrl" runat="server" />
                <dnn:LabelControl ID="lblEmbedVideoEditUrl" runat="server" Text="Embed video edit url" />
                <asp:TextBox ID="tbEmbedEditURL" runat="server" />
                <dnn:LabelControl ID="lblEmbedVideoEditDescription" runat="server" Text="Embed video edit description" />
                <dnn:TextEditor ID="txtEVEDescription" runat="server" />
                <dnn:LabelControl ID="lblEmbedEditTags" runat="server" Text="Embed edit tags" />
                <asp:TextBox ID="tbEmbedEditTags" runat="server" />
                <asp:Label ID="lblEmbedVideoEditThumbnail" runat="server" Text="Embed video edit thumbnail" />
                <asp:Image ID="imgEVEThumbnail" runat="server" />
                <table>
                    <tr id="trEditEmbedReplace" runat="server">
                        <td>
                            <dnn:LabelControl ID="lblEmbedVideoEditReplaceThumb" runat="server" Text="Embed video edit replace thumb" />
                            <asp:CheckBox ID="cbEVEReplaceThumbnail" runat="server" />
                            <div id="divEVEAddThumb" runat="server">
                                <asp:RadioButtonList ID="rblEmbedVideoEditChangeThumb" runat="server">
                                    <asp:ListItem Value="NEW" Text="Upload a thumbnail" Selected="True" />
                                    <asp:ListItem Value="STANDARD" Text="Choose a standard thumbnail" />
                                    <asp:ListItem Value="EXISTING" Text="The video service's thumbnail" />
                                </asp:RadioButtonList>
                                <div id="divEVEStandardThumb" runat="server">
                                    <asp:DropDownList ID="ddlEVESTandardThumbList" runat="server">
                                        <asp:ListItem Value="video.jpg" Text="video.jpg" />
                                    </asp:DropDownList>
                                </div>
                                <div id="divEVEThumbUpload" runat="server">
                                    <asp:FileUpload ID="fuEVEReplaceThumb" runat="server" />
                                </div>
                                <div id="divEVEThumbAutoCreate" runat="server">
                                </div>
                            </div>
                        </td>
                    </tr>
                </table>
                <asp:Label ID="lblEmbedVideoEditorMessage" runat="server" />
                <asp:LinkButton ID="bntEmbedVideoEditSave" runat="server" Text="Embed video edit save" OnClick="bntEmbedVideoEditSave_Click" CausesValidation="false" />
                <asp:LinkButton ID="btnEMbedVideoEditCancel" runat="server" Text="Cancel" OnClick="btnEMbedVideoEditCancel_Click" CausesValidation="false" />
            </asp:Panel>
            <asp:Panel ID="pnlVideoEdit" runat="server" Visible="false">
                <asp:Label ID="lblVideoEditTitle" runat="server" Text="Video edit title" />
                <asp:Label ID="lblVideoEditGalleryName" runat="server" Text="Video edit gallery name" />
                <asp:Label ID="lblVEGalleryName" runat="server" />
                <dnn:LabelControl ID="lblVideoEditFilename" runat="server" Text="Video edit filename" />
                <asp:Label ID="lblFEFilename2" runat="server" />
                <dnn:LabelControl ID="lblVideoEditorTitle" runat="server" Text="Video editor title" />
                <asp:TextBox ID="tbFlashEditorTitle" runat="server" />
                <dnn:LabelControl ID="lblVideoEditorSubtitle" runat="server" Text="Video editor subtitle" />
                <asp:TextBox ID="tbVideoEditorSubtitle" runat="server" />
                <dnn:LabelControl ID="lblVideoEditorWidth" runat="server" Text="Video editor width" />
                <asp:TextBox ID="tbVideoEditorWidth" runat="server" />
                <asp:RequiredFieldValidator ID="rfvVideoEditorWidth" runat="server" ValidationGroup="VideoEdit" ControlToValidate="tbVideoEditorWidth" Text="*" />
                <asp:CompareValidator ID="cvVideoEditWidth" runat="server" ValidationGroup="VideoEdit" ControlToValidate="tbVideoEditorWidth" Operator="DataTypeCheck" Type="Integer" Text="*" />
                <dnn:LabelControl ID="lblVideoEditHeight" runat="server" Text="Video edit height" />
                <asp:TextBox ID="tbVideoEditorHeight" runat="server" />
                <asp:RequiredFieldValidator ID="rfvVideoEditorHeight" runat="server" ValidationGroup="VideoEdit" ControlToValidate="tbVideoEditorHeight" Text="*" />
                <asp:CompareValidator ID="cvVideoEditHeight" runat="server" ValidationGroup="VideoEdit" ControlToValidate="tbVideoEditorHeight" Operator="DataTypeCheck" Type="Integer" Text="*" />
                <dnn:LabelControl ID="lblVideoEditDescription" runat="server" Text="Video edit description" />
                <dnn:TextEditor ID="txtVideoEditDescription" runat="server" />
                <dnn:LabelControl ID="lblEditVideoTags" runat="server" Text="Edit video tags" />
                <asp:TextBox ID="tbxEditVideoTags" runat="server" />
                <div id="VEThumb" runat="server">
                    <asp:Label ID="lblVideoEditThumbnail" runat="server" Text="Video edit thumbnail" />
                    <asp:Image ID="imgFLEThumbnail" runat="server" />
                    <dnn:LabelControl ID="lblVideoEditReplaceThumbnail" runat="server" Text="Video edit replace thumbnail" />
                    <asp:CheckBox ID="cbVideoEditAddNewThumbnail" runat="server" />
                    <asp:Panel ID="pnlVEAddNewThumbnail" runat="server">
                        <asp:RadioButtonList ID="rblVideoEditSelectNewThumb" runat="server">
                            <asp:ListItem Value="Computer" Text="From my computer" Selected="True" />
                            <asp:ListItem Value="Standard" Text="A standard thumbnail" />
                        </asp:RadioButtonList>
                        <div id="divVEStandardThumb" runat="server">
                            <asp:DropDownList ID="ddlVEStandardImage" runat="server">
                                <asp:ListItem Value="video.jpg" Text="video.jpg" />
                            </asp:DropDownList>
                        </div>
                        <div id="divVEUploadThumb" runat="server">
                            <asp:FileUpload ID="fuFLEReplaceThumbnail" runat="server" />
                        </div>
                    </asp:Panel>
                </div>
                <div id="DivReplaceStartupImage" runat="server">
                    <asp:Label ID="lblVideoEditStartupImage" runat="server" Text="Video edit startup image" />
                    <asp:Image ID="imgVideoEditStartupImage" runat="server" />
                    <asp:LinkButton ID="btnVideoEditRemoveStartupImage" runat="server" Text="Video edit remove startup image" OnClick="btnVideoEditRemoveStartupImage_Click" CausesValidation="false" />
                    <dnn:LabelControl ID="lblVideoEditReplaceStartupImage" runat="server" Text="Video edit replace startup image" />
                    <asp:CheckBox ID="cbVideoEditAddNewStartupImage" runat="server" />
                    <asp:Panel ID="Panel1" runat="server">
                        <asp:RadioButtonList ID="rblVideoEditSelectNewStartupImage" runat="server">
                            <asp:ListItem Value="Computer" Text="From my computer" Selected="True" />
                            <asp:ListItem Value="Standard" Text="A standard image" />
                        </asp:RadioButtonList>
                        <div id="DivVideoEditSelectStartupStandard" runat="server">
                            <asp:DropDownList ID="ddlVideoEditStandardStartup" runat="server">
                                <asp:ListItem Value="video.jpg" Text="video.jpg" />
                            </asp:DropDownList>
                        </div>
                        <div id="DivVideoEditSelectStartupUpload" runat="server">
                            <asp:FileUpload ID="fuVideoEditStartupImage" runat="server" />
                        </div>
                    </asp:Panel>
                </div>
                <asp:Label ID="lblFlashEditorHelper" runat="server" />
                <asp:LinkButton ID="btnVideoEditSave" runat="server" Text="Video edit save" OnClick="Button2btnFlashEditorSave_Click" ValidationGroup="VideoEdit" />
                <asp:LinkButton ID="btnVideoEditCancel" runat="server" Text="Video edit cancel" OnClick="btnFlashEditorCancel_Click" CausesValidation="false" />
            </asp:Panel>
            <asp:Panel ID="pnlAudioEdit" runat="server" Visible="false">
                <asp:Label ID="lblAudioEditorTitle" runat="server" Text="Audio editor title" />
                <asp:Label ID="lblAudeioEditGalleryName" runat="server" Text="Audio edit gallery name" />
                <asp:Label ID="lblAEGalleryName" runat="server" />
                <dnn:LabelControl ID="lblAudioEditFilename" runat="server" Text="Audio edit filename" />
                <asp:Label ID="lblAEFilename2" runat="server" />
                <dnn:LabelControl ID="lblAudioEditTile" runat="server" Text="Audio edit title" />
                <asp:TextBox ID="tbAEName" runat="server" />
                <dnn:LabelControl ID="lblAudioEditSubtitle" runat="server" Text="Audio edit subtitle" />
                <asp:TextBox ID="tbAudioEditSubtitle" runat="server" />
                <dnn:LabelControl ID="lblAudioEditDescription" runat="server" Text="Audio edit description" />
                <dnn:TextEditor ID="txtAEDescription" runat="server" />
                <dnn:LabelControl ID="lblAudioTagsEdit" runat="server" Text="Audio tags edit" />
                <asp:TextBox ID="tbxAudioTagsEdit" runat="server" />
                <asp:Label ID="lblAudioEditThumbnail" runat="server" Text="Audio edit thumbnail" />
                <asp:Image ID="imgAEThumbnail" runat="server" />
                <table>
                    <tr id="trEditAudeioReplace" runat="server">
                        <td>
                            <dnn:LabelControl ID="lblAudioEditReplaceThumbnail" runat="server" Text="Audio edit replace thumbnail" />
                            <asp:CheckBox ID="cbAEAddNewThumbnail" runat="server" />
                        </td>
                    </tr>
                </table>
                <table>
                    <tr id="trEditAudeioReplace2" runat="server">
                        <td>
                            <div id="AENewThumbnail" runat="server">
                                <asp:RadioButtonList ID="rblAESelectNewThumbnail" runat="server">
                                    <asp:ListItem Value="MyComputer" Text="From my computer" Selected="True" />
                                    <asp:ListItem Value="ServerAdded" Text="A standard thumbnail" />
                                </asp:RadioButtonList>
                                <div id="divAESelectStandardThumb" runat="server">
                                    <asp:DropDownList ID="ddlAESelectStandardThumb" runat="server">
                                        <asp:ListItem Value="audio.png" Text="audio.png" />
                                    </asp:DropDownList>
                                </div>
                                <div id="divAEUploadThumb" runat="server">
                                    <asp:FileUpload ID="fuAEReplaceThumbnail" runat="server" />
                                </div>
                            </div>
                        </td>
                    </tr>
                </table>
                <asp:LinkButton ID="btnAudioEditSave" runat="server" Text="Audio edit save" OnClick="btnAESaveSettings_Click" CausesValidation="false" />
                <asp:LinkButton ID="btnAudioEditCancel" runat="server" Text="Audio edit cancel" OnClick="btnAECancel_Click" CausesValidation="false" />
            </asp:Panel>
            <asp:Panel ID="pnlContentLocalization" runat="server" Visible="false">
                <asp:Label ID="lblContentLocalization" runat="server" Text="Content localization" />
                <asp:Label ID="lblContentLocalizationMediaTitle" runat="server" Text="Content localization media title" />
                <asp:Label ID="lblContentLocalizationMediaTitleOriginal" runat="server" />
                <asp:Label ID="lblContentLocalizationMediaDescription" runat="server" Text="Content localization media description" />
                <asp:Label ID="lblContentLocalizationMediaDescriptionOriginal" runat="server" />
                <asp:Label ID="lblPortalDefLanguage" runat="server" Text="Portal default language" />
                <asp:Label ID="lblDefaultPortalLangugageImage" runat="server" />
                <asp:Label ID="lblContentLocalizationLocalizedLanguages" runat="server" Text="Content localization localized languages" />
                <asp:Label ID="lblContentLocalizationLocalizedLanguagesList" runat="server" />
                <dnn:LabelControl ID="lblContentLocalizationSelectLanguage" runat="server" Text="Content localization select language" />
                <asp:DropDownList ID="ddlContentLocalizationSelectLanguage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlImageEditorContentLocalizationSelectLanguage_SelectedIndexChanged" />
                <dnn:LabelControl ID="lblContentLocalizationTitle" runat="server" Text="Content localization title" />
                <asp:TextBox ID="tbContentLocalizationTitle" runat="server" />
                <asp:LinkButton ID="btnContentLocalizationCopyDefault" runat="server" Text="Content localization copy default" OnClick="btnContentLocalizationCopyDefault_Click" CausesValidation="false" />
                <dnn:LabelControl ID="lblContentLocalizationSubtitle" runat="server" Text="Content localization subtitle" />
                <asp:TextBox ID="tbContentLocalizationSubTitle" runat="server" />
                <dnn:LabelControl ID="lblContentLocalizationDescription" runat="server" Text="Content localization description" />
                <dnn:TextEditor ID="txtContentLocalizationDescription" runat="server" />
                <table>
                    <tr id="trContentLocalizationMediaUrl" runat="server">
                        <td>
                            <dnn:LabelControl ID="lblContentLocalizationMediaUrl" runat="server" Text="Content localization media url" />
                            <asp:TextBox ID="tbContentLocalizationMediaUrl" runat="server" />
                        </td>
                    </tr>
                </table>
                <table>
                    <tr id="trContentLocalizationAmazonUrl" runat="server">
                        <td>
                            <dnn:LabelControl ID="lblContentLocalizationAmazonUrl" runat="server" Text="Content localization amazon url" />
                            <asp:TextBox ID="tbContentLocalizationAmazonUrl" runat="server" />
                        </td>
                    </tr>
                </table>
                <asp:Label ID="lblMediaLocalizationMessage" runat="server" />
                <asp:LinkButton ID="btnContentLocalizationUpdate" runat="server" Text="Content localization update" OnClick="btnImageEditorContentLocalizationUpdate_Click" CausesValidation="false" />
                <asp:LinkButton ID="btnContentLocalizationClose" runat="server" Text="Content localization close" OnClick="btnContentLocalizationClose_Click" CausesValidation="false" />
            </asp:Panel>
            <asp:Panel ID="pnlMoveMedia" runat="server" Visible="false">
                <asp:Label ID="lblMoveORCopyMedia" runat="server" Text="Move or copy media" />
                <dnn:LabelControl ID="lblMediaMoveID" runat="server" Text="Media move id" />
                <asp:Label ID="lblMoveMediaID2" runat="server" />
                <dnn:LabelControl ID="lblMoveMediaTitle" runat="server" Text="Move media title" />
                <asp:Label ID="lblMoveMedoaTitle2" runat="server" />
                <asp:LinkButton ID="btnRefrehsData" runat="server" Text="Refresh data" OnClick="btnRefrehsData_Click" CausesValidation="false" />
                <dnn:LabelControl ID="lblMoveMediaSelectCategory" runat="server" Text="Move media select category" />
                <asp:DropDownList ID="ddlMoveCategory" runat="server" AutoPostBack="true" DataSourceID="odsCategories" DataTextField="Title" DataValueField="Category_ID" />
                <dnn:LabelControl ID="lblMedijaMoveGallerySelect" runat="server" Text="Media move gallery select" />
                <asp:DropDownList ID="ddlMMSelectGallery" runat="server" DataSourceID="odsMoveGalleries" DataTextField="Title" DataValueField="Gallery_ID" />
                <asp:Label ID="lblMoveMediaMessage" runat="server" />
                <asp:LinkButton ID="btnMoveMediaCopy" runat="server" Text="Move media copy" OnClick="btnMMCopy_Click" CausesValidation="false" />
                <asp:LinkButton ID="btnMoveMediaMove" runat="server" Text="Move media move" OnClick="btnMMMove_Click" CausesValidation="false" />
                <asp:LinkButton ID="btnMoveMediaCancel" runat="server" Text="Move media cancel" OnClick="btnMMMoveCancel_Click" CausesValidation="false" />
            </asp:Panel>
        </asp:Panel>
    </div>
    <asp:HiddenField ID="hfEditorMediaID" runat="server" />
    <asp:HiddenField ID="hfCloseSource" runat="server" />
    <asp:HiddenField ID="hfTimeTicks" runat="server" />
</asp:Panel>
