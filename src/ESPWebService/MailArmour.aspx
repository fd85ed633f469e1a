<%@ Page Language="C#" CodeFile="MailArmour.aspx.cs" Inherits="MailArmour" %>
<html>
<head runat="server">
    <title>Secure mail</title>
    <script type="text/javascript">
        function reloadDownloadFrame() { document.getElementById('downloadFrame').src = '../Download.aspx'; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="QuickLinkError" runat="server" />
        <asp:Label ID="EmailSubject" runat="server" />
        <asp:Panel ID="RTFSection" runat="server">The message is in rich text format: download it to read it.</asp:Panel>
        <iframe id="emailMessage" runat="server"></iframe>
        <asp:Button ID="DownloadButton" runat="server" Text="Download" OnClick="DownloadButton_Click" />
        <iframe id="downloadFrame" style="display:none"></iframe>
    </form>
</body>
</html>
