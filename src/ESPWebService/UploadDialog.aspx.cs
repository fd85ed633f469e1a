/*
 * Upload dialog. The first load copies the parent folder and session id from the query string into
 * page fields, and the dialog closes at once when no parent is given.
 */
using BRADETO.Titan;
using BRADETO.Titan.Interop;
using System;
using System.Web.Profile;
using System.Web.SessionState;
using Telerik.Web.UI;

public partial class UploadDialog : BRADETOPage
{
    #region Event Handlers

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!IsPostBack)
            {
                UploadDir.Value = Request.QueryString["parent"];
                BRADETOSessionId.Value = Request.QueryString["session"];
                if (string.IsNullOrEmpty(UploadDir.Value))
                    CloseDialog(false);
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
            // Registers a client script that calls uploadComplete() before the dialog closes.
            this.ClientScript.RegisterClientScriptBlock(typeof(UploadDialog), "forceupdate", "<script>uploadComplete();</script>");
            CloseDialog(false);
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
    protected void cmdSend_Click(object sender, EventArgs e)
    {
    }
    #endregion

}
