<%@ Page Language="C#" Src="UploadClient.aspx.cs" Inherits="UploadClient" %>
<html>
<head runat="server">
    <title>Upload</title>
    <script type="text/javascript">
        function uploadComplete() { if (window.opener) window.opener.location.reload(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="InjectScript" runat="server" />
        <object type="application/x-java-applet">
            <param id="uploadId1" name="uploadId1" runat="server" />
            <param id="uploadId2" name="uploadId2" runat="server" />
        </object>
        <asp:Button ID="Close" runat="server" Text="Close" OnClick="Cancel_Click" />
        <asp:Label ID="ErrorMessage" runat="server" />
    </form>
</body>
</html>
