<%@ Page Language="C#" Src="Test.aspx.cs" Inherits="Test" %>
<html>
<head runat="server"><title>Test</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Localize ID="Success" runat="server" Text="Success" />
    </form>
</body>
</html>
