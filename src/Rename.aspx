<%@ Page Language="C#" Src="Rename.aspx.cs" Inherits="RenameDialog" %>
<html>
<head runat="server"><title>Rename</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="InjectScript" runat="server" />
        <asp:Label ID="FromLabel" runat="server" Text="Rename:" />
        <asp:Label ID="From" runat="server" />
        <asp:Label ID="ToLabel" runat="server" Text="To:" />
        <asp:TextBox ID="RenameTo" runat="server" />
        <asp:Button ID="Ok" runat="server" Text="OK" OnClick="Ok_Click" />
        <asp:Button ID="Cancel" runat="server" Text="Cancel" OnClick="Cancel_Click" />
        <asp:Label ID="ErrorMessage" runat="server" />
    </form>
</body>
</html>
