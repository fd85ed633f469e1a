<%@ Page Language="C#" Inherits="PropertiesDialog" %>
<html>
<head runat="server"><title></title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager" runat="server" />
        <asp:Localize ID="PropertyMessage" runat="server" Text="Properties" Visible="false" />
        <asp:Localize ID="NameField" runat="server" Text="Name" Visible="false" />
        <asp:Localize ID="AttributeField" runat="server" Text="Attributes" Visible="false" />
        <asp:Localize ID="LastModifiedField" runat="server" Text="Last modified" Visible="false" />
        <asp:Localize ID="FileSizeField" runat="server" Text="Size" Visible="false" />
        <asp:Label ID="InjectScript" runat="server" />
        <telerik:RadGrid ID="PropertyGrid" runat="server" OnNeedDataSource="PropertyGrid_NeedDataSource" />
        <asp:Table ID="PropertyTable" runat="server" />
        <asp:Label ID="ErrorMessage" runat="server" />
        <asp:Button ID="Ok" runat="server" Text="OK" OnClick="Ok_Click" />
    </form>
</body>
</html>
