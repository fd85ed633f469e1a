/*
 * Lists a folder's entries in a repeater, taking the folder from the dir query value or from
 * session. NameLink turns folders into links back to this page, so browsing reloads it with a new
 * dir. Download_Command hands the chosen item to Download.aspx through session state.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BRADETO.Titan.Interop;

public class Content : BRADETOPage, System.Web.SessionState.IRequiresSessionState
{
    protected Repeater Entries;
    protected Label ErrorMessage;
    protected HtmlForm form1;
    protected string Folder;

    //*****************************************************************
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            Folder = Request.QueryString["dir"];
            // A missing or empty dir falls back to the home directory stored in session.
            if (string.IsNullOrEmpty(Folder))
            {
                Folder = (string)Session["UsersHomeDir"];
            }
            ServerAPIResult apiResult;
            // Binding comes before the error check, so a failed listing shows an empty list plus
            // the message.
            Entries.DataSource = RemoteContentProvider.SelectDirectoryContent(this, ListFilter.All, Folder, out apiResult);
            Entries.DataBind();
            if (apiResult.ErrorCode != 0)
            {
                ErrorMessage.Text = BRADETOServer.GetErrorMessage(apiResult.ErrorCode);
            }
        }
        catch (Exception exception)
        {
            this.LogException(exception);
        }
    }

    //*****************************************************************
    protected string NameLink(FileElement file)
    {
        if ((file.Behavior & (int)FileBehavior.CONTAINER) == (int)FileBehavior.CONTAINER)
        {
            // The path is URL-encoded for the query and the name HTML-encoded; a trailing slash
            // marks folders.
            return "<a href=\"Content.aspx?dir=" + HttpUtility.UrlEncode(file.Path) + "\">" + HttpUtility.HtmlEncode(file.Name) + "/</a>";
        }
        return HttpUtility.HtmlEncode(file.Name);
    }

    //*****************************************************************
    protected string Link(string page, string name, string path)
    {
        // The URL-encoded path is appended straight to page; onclick opens it in a 500x400 window
        // and returns false to cancel normal navigation.
        return "<a href=\"" + page + HttpUtility.UrlEncode(path) + "\" onclick=\"window.open(this.href, '', 'width=500,height=400'); return false;\">" + name + "</a>";
    }

    //*****************************************************************
    protected void Download_Command(object sender, CommandEventArgs e)
    {
        try
        {
            Session["DownloadMimeType"] = "application/octet-stream";
            Session["DownloadItem"] = (string)e.CommandArgument;
            // Passing false leaves the current response unended.
            Response.Redirect("~/Download.aspx", false);
        }
        catch (Exception exception)
        {
            this.LogException(exception);
        }
    }
}
