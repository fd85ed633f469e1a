<%@ Page Language="C#" Src="QuickLinkInvalid.aspx.cs" Inherits="QuickLinkInvalid" %>
<html>
<head runat="server"><title>Quick link</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:Image ID="Image1" runat="server" />
        <asp:Localize ID="Localize2" runat="server" Text="This quick link does not exist or has expired." />
    </form>
</body>
</html>
