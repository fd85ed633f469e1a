<%@ Page Language="C#" Src="NewFolder.aspx.cs" Inherits="NewFolderDialog" %>
<html>
<head runat="server"><title>New folder</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Localize ID="InvalidName" runat="server" Text="The folder name is empty or holds a character that is not allowed." Visible="false" />
        <asp:Label ID="InjectScript" runat="server" />
        <asp:Localize ID="FolderNameLabel" runat="server" Text="Folder name:" />
        <asp:TextBox ID="FolderName" runat="server" />
        <asp:Button ID="Ok" runat="server" Text="OK" OnClick="Ok_Click" />
        <asp:Button ID="Cancel" runat="server" Text="Cancel" OnClick="Cancel_Click" />
        <asp:Label ID="ErrorMessage" runat="server" />
    </form>
</body>
</html>
