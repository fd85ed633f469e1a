<%@ Page Language="C#" Src="QuickLinkLogon.aspx.cs" Inherits="QuickLinkLogon" %>
<html>
<head runat="server"><title>Quick link logon</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Image ID="Image1" runat="server" />
        <asp:Label ID="Label1" runat="server" Text="Password:" />
        <asp:TextBox ID="PassWord" runat="server" TextMode="Password" OnTextChanged="PassWord_TextChanged" />
        <asp:Button ID="btnLogin" runat="server" Text="Log on" OnClick="btnLogin_Click" />
        <asp:Label ID="LogonErrorMessage" runat="server" />
        <asp:Localize ID="CopyrightMessage" runat="server" />
    </form>
</body>
</html>
