<%@ Page Language="C#" CodeFile="UploadDialog.aspx.cs" Inherits="UploadDialog" %>
<html>
<head runat="server">
    <title>Upload</title>
    <script type="text/javascript">
        function uploadComplete() { if (window.opener) window.opener.location.reload(); }
        function send() {
            var data = new FormData(), files = document.getElementById('files').files;
            for (var i = 0; i < files.length; i++)
                data.append('file' + i, files[i], encodeURIComponent(files[i].name));
            var request = new XMLHttpRequest();
            request.open('POST', '../UploadFiles.aspx?path=' + encodeURIComponent(document.getElementById('UploadDir').value)
                + '&session=' + encodeURIComponent(document.getElementById('BRADETOSessionId').value));
            request.onload = function () { uploadComplete(); window.close(); };
            request.send(data);
            return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="UploadDir" runat="server" />
        <asp:HiddenField ID="BRADETOSessionId" runat="server" />
        <input type="file" id="files" multiple="multiple" />
        <asp:Button ID="cmdSend" runat="server" Text="Send" OnClientClick="return send();" OnClick="cmdSend_Click" />
        <asp:Button ID="Cancel" runat="server" Text="Cancel" OnClick="Cancel_Click" />
    </form>
</body>
</html>
