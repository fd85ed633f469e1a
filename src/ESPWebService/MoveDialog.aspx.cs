/*
 * Dialog for moving an item. The first load stores the "src" path in session and builds a folder
 * tree rooted at the user's home directory. Ok_Click rebuilds the chosen folder's path from the
 * tree and renames the item into that folder. Without "src", the dialog closes unchanged.
 */
using BRADETO.Titan;
using BRADETO.Titan.Interop;
using System;
using System.Web.Profile;
using System.Web.SessionState;
using Telerik.Web.UI;

public partial class MoveDialog : BRADETOPage
{
    #region Event Handlers
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!Page.IsPostBack)
            {
                string source = Request["src"];
                if (string.IsNullOrEmpty(source))
                    CloseDialog( false);
                else
                {
                    // Ok_Click and BindTreeToDirectory both read this session value, so it must be
                    // set before the tree is built.
                    Session["MoveItem"] = source.Trim();
                    string homedir = (string)Session["UsersHomeDir"];
                    if (!string.IsNullOrEmpty(homedir))
                    {
                        RadTreeNode node = new RadTreeNode(homedir);
                        if (node != null)
                        {
                            node.ImageUrl = "~/App_Themes/" + Page.Theme + "/Images/folder.gif";
                            node.Expanded = true;
                            this.MoveTreeView.Nodes.Add(node);
                            BindTreeToDirectory(homedir, node);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }

    /// <summary>
    /// Marks this page as a dialog for the base page.
    /// </summary>
    protected override bool IsDialog()
    {
        return true;
    }
    /// <summary>
    /// Adds one node for each subfolder of dirPath and recurses into it, so the whole folder
    /// hierarchy is loaded on the first request. A folder whose path equals the moved item,
    /// ignoring case, is skipped along with its subtree, so an item cannot be moved into itself.
    /// </summary>
    private void BindTreeToDirectory(string dirPath, RadTreeNode parentNode)
    {
        try
        {
            string MoveItem = (string)Session["MoveItem"];
            if (!string.IsNullOrEmpty(MoveItem))
            {
                ServerAPIResult tmpResult = null;
				var fileList = RemoteContentProvider.SelectDirectoryContent(this, ListFilter.Folders, dirPath, out tmpResult);

                if (tmpResult.ErrorCode == 0)
                {
                    foreach (FileElement folder in fileList)
                    {
                        if (MoveItem.ToLower() != folder.Path.ToLower())
                        {
                            RadTreeNode node = new RadTreeNode(folder.Name);
                            node.ImageUrl = "~/App_Themes/" + Page.Theme + "/Images/folder.gif";
                            parentNode.Nodes.Add(node);
                            BindTreeToDirectory(folder.Path, node);
                        }
                    }
                }
                else
                {
                    // A listing error is shown and stops only this branch; the tree built so far
                    // stays.
                    ErrorMessage.Text = BRADETOServer.GetErrorMessage(tmpResult.ErrorCode);
                }
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
    protected void Ok_Click(object sender, EventArgs e)
    {
        try
        {
            RadTreeNode node = MoveTreeView.SelectedNode;
            if (node != null)
            {
                // Walks from the selected node up to the root, prepending each node's text. The
                // root "/" is joined without an extra slash. For example, root "/home" with "docs"
                // selected gives "/home/docs", and the trailing slash is added next.
                string nodeText = null;
                while (node != null)
                {
                    if (nodeText == null)
                        nodeText = node.Text;
                    else if (node.Text == "/")
                        nodeText = node.Text + nodeText;
                    else
                        nodeText = node.Text + "/" + nodeText;
                    node = node.Parent as RadTreeNode;
                }
                if (!nodeText.EndsWith("/"))
                    nodeText += "/";

                string MoveItem = (string)Session["MoveItem"];
                if (!string.IsNullOrEmpty(MoveItem))
                {
                    int ix = MoveItem.LastIndexOf("/");
                    if (ix >= 0)
                    {
                        // Only the last path segment of the item is kept. Moving
                        // "/home/a/file.txt" into "/home/docs/" renames it to
                        // "/home/docs/file.txt".
                        nodeText += MoveItem.Substring(ix + 1);
                        ServerAPIResult tmpResult = BRADETOFileSystem.RenameFile(BRADETOSession, MoveItem, nodeText);
                        if (tmpResult.ErrorCode == 0)
                            CloseDialog(true);
                        else
                        {
                            ErrorMessage.Text = BRADETOServer.GetErrorMessage(tmpResult.ErrorCode);
                            if (tmpResult.ErrorCode == (int)ServerAPIError.SERAPI_INVALID_SESSION)
                            {
                                CleanupSession();
                                // Redirect is called with false so the response is not ended by an
                                // exception, and the return stops any further work.
                                Response.Redirect("~/Logon.aspx", false);
                                return;
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
    protected void Cancel_Click(object sender, EventArgs e)
    {
        try
        {
            CloseDialog(false);
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
    #endregion
}
