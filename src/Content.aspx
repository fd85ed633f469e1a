<%@ Page Language="C#" Src="Content.aspx.cs" Inherits="Content" %>
<html>
<head runat="server"><title>Content</title></head>
<body>
    <form id="form1" runat="server">
        <h1><%= HttpUtility.HtmlEncode(Folder) %></h1>
        <asp:Repeater ID="Entries" runat="server">
            <ItemTemplate>
                <div>
                    <%# NameLink((FileElement)Container.DataItem) %>
                    <asp:LinkButton runat="server" Text="Download" CommandArgument='<%# Eval("Path") %>' OnCommand="Download_Command" />
                    <%# Link("PropertiesDialog.aspx?src=", "Properties", (string)Eval("Path")) %>
                    <%# Link("Rename.aspx?src=", "Rename", (string)Eval("Path")) %>
                    <%# Link("ESPWebService/MoveDialog.aspx?src=", "Move", (string)Eval("Path")) %>
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <%= Link("NewFolder.aspx?parent=", "New folder", Folder) %>
        <%= Link("UploadClient.aspx?parent=", "Upload client", Folder) %>
        <%= Link("ESPWebService/UploadDialog.aspx?session=" + BRADETOSession + "&amp;parent=", "Upload", Folder) %>
        <asp:Label ID="ErrorMessage" runat="server" />
    </form>
</body>
</html>
