/*
 * Dialog that creates a folder under a parent path. The first request stores the "parent" query
 * value in session, or closes the dialog when it is missing. Ok_Click later joins that parent with
 * the typed name and asks the server's file system to create the folder, closing the dialog on
 * success and otherwise showing the server's error text.
 */
using System;
using System.Web.UI;
using BRADETO.Titan.Interop;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.IO;
using System.Web;
using System.Web.Profile;

public class NewFolderDialog : BRADETOPage, System.Web.SessionState.IRequiresSessionState
{
    protected Localize InvalidName;
    protected Label InjectScript;
    protected Localize FolderNameLabel;
    protected TextBox FolderName;
    protected Button Ok;
    protected Button Cancel;
    protected Label ErrorMessage;
    protected HtmlForm form1;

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
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Only the first request reads the query; the button handlers run on postbacks and
            // take the parent from session.
            if (!Page.IsPostBack)
            {
                String parent = Request.QueryString["parent"];
                if (string.IsNullOrEmpty(parent))
                {
                    CloseDialog(false);
                }
                else
                {
                    Session["NewFolderParent"] = parent;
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
            String folderName = FolderName.Text.Trim();
            // The trimmed name must be non-empty and contain no character from
            // Path.GetInvalidFileNameChars, which includes the slash, so only a single new level
            // can be created; otherwise the localized InvalidName text is shown.
            if (!string.IsNullOrEmpty(folderName) && (folderName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0))
            {
                String newFolder = (String)Session["NewFolderParent"];
                if (string.IsNullOrEmpty(newFolder))
                {
                    newFolder = "";
                }
                // Exactly one slash separates parent and name: "docs" and "docs/" both give
                // "docs/reports" for the name "reports", and an empty parent gives "/reports".
                if (!newFolder.EndsWith("/"))
                {
                    newFolder += '/';
                }
                newFolder += folderName;

                BRADETO.Titan.Interop.FileSystem fileSystem = BRADETOServer.CreateFileSystem();

                ServerAPIResult apiResult = fileSystem.CreateFolder(BRADETOSession, newFolder);
                if (apiResult.ErrorCode == 0)
                {
                    // Success closes with true; Cancel and a missing parent close with false.
                    CloseDialog(true);
                }
                else
                {
                    ErrorMessage.Text = BRADETOServer.GetErrorMessage(apiResult.ErrorCode);
                }
            }
            else
            {
                ErrorMessage.Text = InvalidName.Text;
            }
        }
        catch (Exception exception)
        {
            LogException(exception);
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
}
