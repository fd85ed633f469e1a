/*
 * Shows a file's properties in a dialog. On the first request Page_Load takes the path from the
 * "src" query value, sets the page title from its last segment and keeps the path in session under
 * "PropertySource". PropertyGrid_NeedDataSource later reads that session value, asks the server's
 * file system for the item's properties and binds a Name/Value table to the grid. A nonzero server
 * error code is shown as text in ErrorMessage, and each handler logs exceptions instead of letting
 * them escape.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using BRADETO.Titan.Interop;
using Telerik.Web.UI;
using System.Data;
public class PropertiesDialog : BRADETOPage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Localized captions that become the left-hand column of the grid's rows.
    /// </summary>
    protected Localize NameField;
    protected Localize AttributeField;
    protected Localize LastModifiedField;
    protected Localize FileSizeField;
    protected ScriptManager ScriptManager;
    protected Localize PropertyMessage;
    protected Label InjectScript;
    protected RadGrid PropertyGrid;
    protected Table PropertyTable;
    protected Label ErrorMessage;
    protected Button Ok;
    protected HtmlForm form1;

    //*****************************************************************

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Only the first request parses the query; postbacks rely on the path already kept in
            // session.
            if (!Page.IsPostBack)
            {
                string displayFileName = "";
                string fullPath = Request.QueryString["src"];
                if (!string.IsNullOrEmpty(fullPath))
                {
                    // Backslashes become forward slashes so either separator finds the last
                    // segment: "a\\b\\c.txt" becomes "a/b/c.txt", i is 3 and the name is "c.txt".
                    // With no slash i is -1 and the name stays empty; a lone "/" gives i 0 with
                    // length 1, so the second branch shows "/".
                    fullPath = fullPath.Replace('\\', '/').Trim();
                    int i = fullPath.LastIndexOf('/');
                    if (i >= 0 && fullPath.Length > 1)
                        displayFileName = fullPath.Substring(i + 1);
                    else if (i == 0)
                        displayFileName = fullPath;
                }
                else
                {
                    CloseDialog(false);
                }
                Page.Title = displayFileName + " " + PropertyMessage.Text;
                // The grid's data handler reads this key rather than the query string, so the path
                // is still known on postbacks; when "src" was absent the stored value is null,
                // which that handler turns into an empty path.
                Session["PropertySource"] = fullPath;
            }
        }
        catch (Exception exception)
        {
            this.LogException(exception);
        }
    }


    //*****************************************************************
    private void AddRow(string field1, string field2)
    {
        // Builds one label/value row for PropertyTable, appending a colon to the label ("Size"
        // becomes "Size:") and tagging the two cells with the propertiesName and propertiesValue
        // CSS classes.
        try
        {
            TableRow row = new TableRow();

            TableCell cell1 = new TableCell();
            cell1.CssClass = "propertiesName";
            cell1.Text = field1 + ":";

            TableCell cell2 = new TableCell();
            cell2.CssClass = "propertiesValue";
            cell2.Text = field2;

            row.Cells.Add(cell1);
            row.Cells.Add(cell2);
            PropertyTable.Rows.Add(row);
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
    protected void Ok_Click(object sender, EventArgs e)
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

    /// <summary>
    /// Called when the grid needs rows; the table is rebuilt from the server on every call rather
    /// than cached.
    /// </summary>
    protected void PropertyGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        try
        {

            BRADETO.Titan.Interop.FileSystem fileSystem = BRADETOServer.CreateFileSystem();


            // Without a file system object the grid gets no data source and no message is shown.
            if (fileSystem != null)
            {

                string fullPath = (String)Session["PropertySource"];
                if (string.IsNullOrEmpty(fullPath))
                {
                    fullPath = "";
                }

                ServerAPIResult apiResult = fileSystem.GetProperties(BRADETOSession, fullPath, "");

                // Zero means success; any other code is turned into text for ErrorMessage. A
                // success whose result is not a DataRecord leaves the grid without data.
                if (apiResult.ErrorCode == 0)
                {
                    DataRecord record = apiResult.Result as DataRecord;

                    if (record != null)
                    {

                        // Two untyped columns; each row pairs a localized caption with a
                        // FileElement value, in the fixed order name, type, last modified, size.
                        DataTable table = new DataTable();

                        // Define the table structure
                        table.Columns.Add("Name");
                        table.Columns.Add("Value");

                        // Create a new FileElement and populate the attributes
                        FileElement thisFile = new FileElement(record);


                        // Now format the field names and type
                        // First the filename
                        Object[] fields;
                        fields = new Object[] { NameField.Text, thisFile.Name };
                        table.Rows.Add(fields);

                        // The Attribute Field
                        fields = new Object[] { AttributeField.Text, thisFile.Type };
                        table.Rows.Add(fields);

                        // The Last Modified Field
                        fields = new Object[] { LastModifiedField.Text, thisFile.Modified };
                        table.Rows.Add(fields);

                        // The Size Field
                        fields = new Object[] { FileSizeField.Text, thisFile.Size };
                        table.Rows.Add(fields);

                        PropertyGrid.DataSource = table;

                    }
                }
                else
                {
                    ErrorMessage.Text = BRADETOServer.GetErrorMessage(apiResult.ErrorCode);
                }
            }
        }
        catch (Exception exception)
        {
            this.LogException(exception);
        }
    }

    /// <summary>
    /// Typed accessors that hide the base members with new and cast the context's application and
    /// profile objects to the site's generated types.
    /// </summary>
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
