<%@ Page Language="C#" CodeFile="QSNotActivated.aspx.cs" Inherits="QSNotActivated" %>
<html>
<head runat="server"><title>Quick Send</title></head>
<body>
    <form id="form1" runat="server">Quick Send is not activated on this server.</form>
</body>
</html>
