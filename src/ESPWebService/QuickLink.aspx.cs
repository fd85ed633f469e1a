/*
 * Quick-link download landing page. It reconciles the quick-link id in the request with the one in
 * session and logs on again when they differ or no server session exists. It then shows file name,
 * expiry and description values taken from session.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.UI;
using BRADETO.Titan;
using BRADETO.Titan.Interop;
using BRADETO.Titan.ServerAPI;
using Telerik.Web.UI;

public partial class QuickLink : BRADETOPage
{
    #region Event Handlers

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            string QuickLinkId = Request["qlid"];
            string password = Request["password"];
			string CurrentQuickLink;

			bool valid_session = true;

			if (string.IsNullOrEmpty(password))
				password = "";

			CurrentQuickLink = (string)Session["QuickLink"];
			if (string.IsNullOrEmpty(CurrentQuickLink))
				CurrentQuickLink = "";

			// A request qlid that differs from a non-empty session quick link forces a new logon
			// with that id; an empty qlid falls back to the session id.
			if (string.IsNullOrEmpty(QuickLinkId))
				QuickLinkId = (string)Session["QuickLink"];
			else if (QuickLinkId != CurrentQuickLink && CurrentQuickLink != "")
				valid_session = false;

			if (string.IsNullOrEmpty(QuickLinkId))
				QuickLinkId = "";

			QuickLinkError.Visible = false;
            QuickLinkID.Text = QuickLinkId;
			if (!valid_session || string.IsNullOrEmpty(GetBRADETOSession()))
			{
				Session["QuickLink"] = QuickLinkId;
				QuickLinkLogon(password, true);
			}

			// These session values are read after any new logon. An empty description hides its
			// label instead of showing an empty "Description:" line.
			FileName.Text = (string)Session["DownloadOriginalFile"];
            ExpiresOn.Text = (string)Session["ExpiresOn"];
            string description = (string)Session["Description"];
            if (string.IsNullOrEmpty(description))
                Description.Visible = false;
            else
                Description.Text = "Description: " + description;
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
    protected void DownloadButton_Click(object sender, EventArgs e)
    {
        try
        {
            Session["DownloadMimeType"] = "application/octet-stream";
            // The item to download is the session's quick-link id, not the request value.
            Session["DownloadItem"] = Session["QuickLink"];
            ScriptManager.RegisterStartupScript(this, this.GetType(), "download", "reloadDownloadFrame();", true);
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
    protected override bool RequiresLogon()
    {
        return false;
    }
    protected void btnOpenFile_Click(object sender, EventArgs e)
    {

    }
    #endregion
}
