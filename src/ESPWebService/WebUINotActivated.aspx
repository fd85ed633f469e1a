<%@ Page Language="C#" CodeFile="WebUINotActivated.aspx.cs" Inherits="WebUINotActivated" %>
<html>
<head runat="server"><title>Web interface</title></head>
<body>
    <form id="form1" runat="server">The web interface is not activated on this server.</form>
</body>
</html>
