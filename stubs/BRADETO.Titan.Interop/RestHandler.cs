// Stand-in for the file server's REST service (BRADETO.Titan.ServerAPI), the part that the
// pages call: GET /rest/adhoc.QuickLink/ID?filename="NAME"&BRADETOSession=SESSION answers the
// file NAME of quick link ID (quicklinks/ID.NAME) to a session of that link.
using System.IO;
using System.Web;
using BRADETO.Titan.Interop;

namespace BRADETO.Titan.ServerAPI
{
    public class RestHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        //*****************************************************************
        public void ProcessRequest(HttpContext context)
        {
            BRADETOServer server = new BRADETOServer();
            string session = context.Request.QueryString["BRADETOSession"];
            string fileName = (context.Request.QueryString["filename"] ?? "").Trim('"');
            ServerAPIResult apiResult = new ServerAPIResult((int)ServerAPIError.SERAPI_INVALID_SESSION, null);
            if (server.GetSessionOwner(session) == "link:" + Path.GetFileName(context.Request.Path))
                apiResult = server.CreateFileSystem().OpenFileStream(session, fileName, 0, 0);
            BRADETOStream stream = apiResult.Result as BRADETOStream;
            if (stream == null)
            {
                context.Response.StatusCode = 404;
                context.Response.Write(server.GetErrorMessage(apiResult.ErrorCode));
                return;
            }
            context.Response.ContentType = MimeMapping.GetMimeMapping(fileName);
            byte[] buffer = new byte[16384];
            int read;
            while ((read = stream.Read(buffer.Length, buffer)) > 0)
                context.Response.OutputStream.Write(buffer, 0, read);
            stream.Close();
        }
    }
}
