<%@ Page Language="C#" CodeFile="MoveDialog.aspx.cs" Inherits="MoveDialog" %>
<html>
<head runat="server"><title>Move</title></head>
<body>
    <form id="form1" runat="server">
        <telerik:RadTreeView ID="MoveTreeView" runat="server" />
        <asp:Button ID="Ok" runat="server" Text="OK" OnClick="Ok_Click" />
        <asp:Button ID="Cancel" runat="server" Text="Cancel" OnClick="Cancel_Click" />
        <asp:Label ID="ErrorMessage" runat="server" />
    </form>
</body>
</html>
