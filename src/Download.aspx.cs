/*
 * Streams a file or folder to the browser as an attachment. Page_Load takes the path queued in
 * session under "DownloadItem", clears that key and calls StreamContent; if nothing was queued or
 * streaming did not happen, an empty HTML page is written instead. StreamContent picks which
 * server stream to open, sets the content type and file name from other session values, then
 * copies the stream to the response in chunks while the client stays connected. An invalid server
 * session sends the user to the logon page.
 */
using System;
using BRADETO.Titan.Interop;

using System.Web;
using System.Web.UI;
using System.Web.Profile;

public class Download : BRADETOPage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Typed accessors hiding the base members, casting the context's profile and application
    /// objects to the site's generated types.
    /// </summary>
    protected new DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)Context.Profile;
        }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }

    //*****************************************************************
    protected bool StreamContent(string path)
    {
        bool isStreamed = false;
        try
        {
            if (!string.IsNullOrEmpty(path))
            {
                BRADETO.Titan.Interop.FileSystem fileSystem = BRADETOServer.CreateFileSystem();


                ServerAPIResult apiResult = null;

                // A quick-link session always opens the path as a file; otherwise the item's
                // behavior flags decide, and an item flagged as a container is opened with
                // OpenFolderStream.
                if (GetSessionIsQuickLink())
                {
                    apiResult = fileSystem.OpenFileStream(BRADETOSession, path, 0, 0);
                }
                else
                {
                    FileElement file = RemoteContentProvider.GetFileElement(this, path);
                    if (file != null)
                        if ((file.Behavior & (int)FileBehavior.CONTAINER) == (int)FileBehavior.CONTAINER)
                        {
                            apiResult = fileSystem.OpenFolderStream(BRADETOSession, path);
                        }
                        else
                        {
                            apiResult = fileSystem.OpenFileStream(BRADETOSession, path, 0, 0);
                        }
                }


                // An invalid server session is cleaned up and the user redirected to log on;
                // returning false also makes Page_Load write the fallback page.
                if (apiResult.ErrorCode == (int)ServerAPIError.SERAPI_INVALID_SESSION)
                {

                    this.CleanupSession();
                    Response.Redirect("~/Logon.aspx", false);
                    return false;
                }



                if ((apiResult.ErrorCode == 0) && (apiResult.Result != null))
                {
                    BRADETOStream stream = apiResult.Result as BRADETOStream;
                    if (stream != null)
                    {
                        string fileName = stream.Name;

                        // In a quick-link session the header uses this session name instead of the
                        // stream's own name; a missing value becomes an empty string.
                        string originalFileName = (string)Session["DownloadOriginalFile"];
                        if (string.IsNullOrEmpty(originalFileName))
                        {
                            originalFileName = "";
                        }

                        if (GetSessionIsQuickLink())
                        {
                            fileName = originalFileName;
                        }

                        Response.ContentType = (string)Session["DownloadMimeType"];
                        if (string.IsNullOrEmpty(Response.ContentType))
                        {
                            Response.ContentType = "";
                        }

                        // The name is URL path-encoded before it goes into the quoted filename
                        // parameter, so a space appears as %20.
                        fileName = HttpUtility.UrlPathEncode(fileName);

                        if (string.IsNullOrEmpty(fileName))
                        {
                            fileName = "";
                        }

                        string contentDisposition = "attachment; filename=\"" + fileName + "\"";
                        Response.AppendHeader("content-disposition", contentDisposition);

                        try
                        {
                            // This first flush sends the headers before any body bytes; a failure
                            // here is only logged and copying still goes ahead.
                            Response.Flush();
                        }
                        catch
                        {
                            BRADETOServer.LogException("Response.Flush exception #1 in StreamContent");
                        }

                        // Each pass reads up to 16384 bytes and writes a copy trimmed to the count
                        // read, since BinaryWrite sends the whole array. A 40000-byte file goes
                        // out as 16384, 16384 and 7232 bytes, and the next read of 0 ends the
                        // loop; a disconnected client or a failing flush stops it early.
                        byte[] buffer = new byte[16384];

                        int read = 1;
                        try
                        {
                            if (buffer != null)
                            {
                                while (read > 0 && Response.IsClientConnected)
                                {
                                    read = stream.Read(buffer.Length, buffer);
                                    if (read > 0)
                                    {
                                        byte[] nbuffer = new byte[read];
                                        if (nbuffer != null)
                                        {
                                            Array.Copy(buffer, nbuffer, read);
                                            Response.BinaryWrite(nbuffer);
                                        }
                                        try
                                        {
                                            Response.Flush();
                                        }
                                        catch
                                        {
                                            BRADETOServer.LogException("Response.Flush exception #2 in StreamContent, Likely download aborted");
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }

                        // The stream is closed and the result counted as streamed even when the
                        // copy loop stopped early.
                        stream.Close();

                        isStreamed = true;
                    }
                }
            }
        }
        catch (Exception exception)
        {
            LogException(exception);
        }
        return isStreamed;
    }

    //*****************************************************************
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Reading and then nulling the key makes each queued download serve once; a repeated
            // request finds nothing and gets the empty page.
            String fullPath = (String)Session["DownloadItem"];
            Session["DownloadItem"] = null;

            // Output is buffered and cleared so either the fallback page or the file's headers
            // start from an empty response.
            Response.BufferOutput = true;

            Response.Clear();
            if (string.IsNullOrEmpty(fullPath) || !StreamContent(fullPath))
            {
                Response.ContentType = "text/html";
                Response.Write("<html></html>");
            }

            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }
        catch (Exception exception)
        {
            LogException(exception);
        }
    }


}
