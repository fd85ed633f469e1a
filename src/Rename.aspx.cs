/*
 * Dialog that renames a file or folder within its own directory. The first request shows the last
 * segment of the "src" query value and keeps the full path in session under "RenameOrigin".
 * Ok_Click puts the typed name after that path's directory part and asks the server to rename,
 * closing the dialog on success or showing the server's error text.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using BRADETO.Titan.Interop;
using System.Web.UI;
using System.Web;
using System.Web.Profile;


public class RenameDialog : BRADETOPage, System.Web.SessionState.IRequiresSessionState
{
    protected Label InjectScript;
    protected Label FromLabel;
    protected Label From;
    protected Label ToLabel;
    protected TextBox RenameTo;
    protected Button Ok;
    protected Button Cancel;
    protected Label ErrorMessage;
    protected HtmlForm form1;

    //*****************************************************************
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!Page.IsPostBack)
            {
                string fullPath = Request.QueryString["src"];
                if (string.IsNullOrEmpty(fullPath))
                {
                    CloseDialog(false);
                }
                else
                {
                    // With no slash LastIndexOf gives -1, so Substring(0) shows the whole path.
                    int i = fullPath.LastIndexOf('/');
                    From.Text = fullPath.Substring(i + 1);
                    Session["RenameOrigin"] = fullPath;
                }
            }
        }
        catch (Exception exception)
        {
            this.LogException(exception);
        }
    }

    //*****************************************************************
    protected override bool IsDialog()
    {
        return true;
    }

    //*****************************************************************
    protected void Ok_Click(object sender, EventArgs e)
    {
        try
        {
            string fromPath = (string)Session["RenameOrigin"];
            if (fromPath != null)
            {
                // An empty RenameTo does nothing and leaves the dialog open; the text is trimmed
                // only after this check.
                if (!string.IsNullOrEmpty(RenameTo.Text))
                {
                    string toPath = RenameTo.Text.Trim();
                    //Construct a full path from the original path so that the file resides
                    //in the same directory
                    int i = fromPath.LastIndexOf('/');
                    // The directory part runs up to and including the last slash: "docs/a.txt"
                    // renamed to "b.txt" gives "docs/b.txt", and a path with no slash gives just
                    // "b.txt".
                    toPath = fromPath.Substring(0, i + 1) + toPath;

                    BRADETO.Titan.Interop.FileSystem fileSystem = this.BRADETOServer.CreateFileSystem();


                    ServerAPIResult apiResult = fileSystem.RenameFile(this.BRADETOSession, fromPath, toPath);


                    if (apiResult.ErrorCode == 0)
                    {
                        CloseDialog(true);
                    }
                    else
                    {
                        ErrorMessage.Text = this.BRADETOServer.GetErrorMessage(apiResult.ErrorCode);
                    }
                }
            }
        }
        catch (Exception exception)
        {
            this.LogException(exception);
        }
    }

    //*****************************************************************
    protected void Cancel_Click(object sender, EventArgs e)
    {
        try
        {
            CloseDialog(false);
        }
        catch (Exception exception)
        {
            this.LogException(exception);
        }
    }
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }

    protected new DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)Context.Profile;
        }
    }

}
/// <summary>
/// Nullable flags, so each one can be left unset as well as true or false.
/// </summary>
internal class Behaviors
{
    internal bool? download;
    internal bool? move;
    internal bool? rename;
    internal bool? addFile;
    internal bool? delete;
    internal bool? properties;
    internal bool? addFolder;
}
