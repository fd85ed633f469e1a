/*
 * A base class for the site's pages. On init it sends a visitor to Logon.aspx, with the current
 * URL as ReturnUrl, when the server no longer accepts the session string stored under
 * "BRADETOSession"; a subclass skips this check by returning false from RequiresLogon. Logon and
 * QuickLinkLogon fill the session values, and CleanupSession clears them all. Every page instance
 * shares one server object. BRADETOFileSystem asks that server for a file system on each read.
 * Dialog pages shut their window through the script that CloseDialog registers.
 */
using System;
using System.Web;
using System.Web.UI;
using BRADETO.Titan;
using BRADETO.Titan.Interop;

public class BRADETOPage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Static, so one instance serves every request and page in the application domain.
    /// </summary>
    static readonly BRADETOServer server = new BRADETOServer();

    //*****************************************************************
    protected override void OnInit(EventArgs e)
    {
        // RequiresLogon is tested first, so Logon, which returns false, never reaches the session
        // check. With nothing stored, the session is null.
        if (RequiresLogon() && !BRADETOServer.IsValidSession(GetBRADETOSession()))
        {
            // All session values go, including quick-link data, so none of them outlive the
            // rejected session.
            CleanupSession();
            // Redirect with a single argument ends the response, so base.OnInit is not reached.
            // RawUrl keeps the path and query, and encoding it keeps them inside the one ReturnUrl
            // parameter.
            Response.Redirect("~/Logon.aspx?ReturnUrl=" + HttpUtility.UrlEncode(Request.RawUrl));
        }
        base.OnInit(e);
    }

    //*****************************************************************
    public BRADETOServer GetServer()
    {
        return server;
    }

    protected BRADETOServer BRADETOServer
    {
        get { return GetServer(); }
    }

    //*****************************************************************
    public string GetBRADETOSession()
    {
        // This gives null when no session has been stored yet.
        return (string)Session["BRADETOSession"];
    }

    protected string BRADETOSession
    {
        get { return GetBRADETOSession(); }
    }

    /// <summary>
    /// Each read calls CreateFileSystem again, so a caller using it several times should keep it in
    /// a local.
    /// </summary>
    protected FileSystem BRADETOFileSystem
    {
        get { return BRADETOServer.CreateFileSystem(); }
    }

    //*****************************************************************
    protected virtual bool RequiresLogon()
    {
        // By default every page demands a valid server session.
        return true;
    }

    protected virtual bool IsDialog()
    {
        return false;
    }

    //*****************************************************************
    protected void CloseDialog(bool refresh)
    {
        // The fixed key "CloseDialog" means a second call in the same request adds no second
        // script. With refresh set, the opener, if any, reloads before this window closes.
        ClientScript.RegisterStartupScript(typeof(BRADETOPage), "CloseDialog",
            (refresh ? "if (window.opener) window.opener.location.reload(); " : "") + "window.close();", true);
    }

    //*****************************************************************
    public void LogException(Exception exception)
    {
        // ToString carries the type, the message, the stack trace and any inner exceptions.
        BRADETOServer.LogException(exception.ToString());
    }

    //*****************************************************************
    // A path on this site: "/..." but not "//host" or "/\host"
    protected static bool IsLocalUrl(string url)
    {
        return url.StartsWith("/") && !url.StartsWith("//") && !url.StartsWith("/\\");
    }

    //*****************************************************************
    protected void CleanupSession()
    {
        // Clear drops every key but keeps the ASP.NET session itself.
        Session.Clear();
    }

    //*****************************************************************
    protected bool GetSessionIsQuickLink()
    {
        return !string.IsNullOrEmpty((string)Session["QuickLink"]);
    }

    //*****************************************************************
    protected int QuickLinkLogon(string password, bool redirect)
    {
        // This code is returned unchanged when the server call throws, since the catch only logs.
        int errorCode = (int)ServerAPIError.SERAPI_FAILED;
        try
        {
            ServerAPIResult apiResult = BRADETOServer.QuickLinkLogon((string)Session["QuickLink"], password);
            errorCode = apiResult.ErrorCode;
            // Only on success are the four link fields copied in. The stored session then
            // satisfies the OnInit check on later requests.
            if (errorCode == 0)
            {
                DataRecord link = (DataRecord)apiResult.Result;
                Session["BRADETOSession"] = link["Session"];
                Session["DownloadOriginalFile"] = link["FileName"];
                Session["ExpiresOn"] = link["Expires"];
                Session["Description"] = link["Description"];
            }
            else if (redirect && errorCode == (int)ServerAPIError.SERAPI_INVALID_QUICKLINK)
            {
                // Passing false lets the request continue, so the error code is still returned and
                // the caller must stop its own work.
                Response.Redirect("~/QuickLinkInvalid.aspx", false);
            }
            else if (redirect)
            {
                // Any other failure, such as a wrong password, goes back to the password page and
                // keeps the ReturnUrl.
                Response.Redirect("~/QuickLinkLogon.aspx?ReturnUrl=" + HttpUtility.UrlEncode(Request.RawUrl), false);
            }
        }
        catch (Exception exception)
        {
            LogException(exception);
        }
        return errorCode;
    }
}
