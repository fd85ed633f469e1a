<%@ Page Language="C#" Src="Logon.aspx.cs" Inherits="Logon" %>
<html>
<head runat="server"><title>Logon</title></head>
<body>
    <form id="form1" runat="server">
        User name: <asp:TextBox ID="UserName" runat="server" />
        Password: <asp:TextBox ID="PassWord" runat="server" TextMode="Password" />
        <asp:Button ID="btnLogin" runat="server" Text="Log on" OnClick="btnLogin_Click" />
        <asp:Label ID="LogonErrorMessage" runat="server" />
    </form>
</body>
</html>
