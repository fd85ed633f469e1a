<%@ Page Language="C#" CodeFile="QuickLink.aspx.cs" Inherits="QuickLink" %>
<html>
<head runat="server">
    <title>Quick link</title>
    <script type="text/javascript">
        function reloadDownloadFrame() { document.getElementById('downloadFrame').src = '../Download.aspx'; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="QuickLinkError" runat="server" />
        <asp:Label ID="QuickLinkID" runat="server" />
        <asp:Label ID="FileName" runat="server" />
        <asp:Label ID="ExpiresOn" runat="server" />
        <asp:Label ID="Description" runat="server" />
        <asp:Button ID="DownloadButton" runat="server" Text="Download" OnClick="DownloadButton_Click" />
        <iframe id="downloadFrame" style="display:none"></iframe>
    </form>
</body>
</html>
