/*
 * The logon page is the one page here that needs no session. On a click it sends the name and
 * password to the server. If the server accepts them, it stores the returned session, sets the
 * home folder to "/", clears the quick-link mark and redirects to a local ReturnUrl, or else to
 * Default.aspx. If the server refuses, it shows the server's message for the error code.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BRADETO.Titan.Interop;

public class Logon : BRADETOPage, System.Web.SessionState.IRequiresSessionState
{
    protected TextBox UserName;
    protected TextBox PassWord;
    protected Label LogonErrorMessage;
    protected Button btnLogin;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            LogonErrorMessage.Visible = false;
            UserName.Focus();
        }
        catch (Exception exception)
        {
            this.LogException(exception);
        }
    }
    protected void btnLogin_Click(object sender, EventArgs e)
    {
        try
        {
            ServerAPIResult apiResult = BRADETOServer.Logon(UserName.Text, PassWord.Text);
            if (apiResult.ErrorCode == 0)
            {
                Session["BRADETOSession"] = apiResult.Result;
                Session["UsersHomeDir"] = "/";
                // Setting this to null makes GetSessionIsQuickLink false for an ordinary user.
                Session["QuickLink"] = null;
                string redirectUrl = "~/Default.aspx";
                // A ReturnUrl that is not a local path, such as one naming another host, is
                // ignored in favour of Default.aspx.
                if (!string.IsNullOrEmpty(Request["ReturnUrl"]) && IsLocalUrl(Request["ReturnUrl"]))
                {
                    redirectUrl = Request["ReturnUrl"];
                }
                // Redirect with false avoids the ThreadAbortException that the one-argument form
                // throws, which the catch below would otherwise log.
                Response.Redirect(redirectUrl, false);
            }
            else
            {
                LogonErrorMessage.Text = BRADETOServer.GetErrorMessage(apiResult.ErrorCode);
                LogonErrorMessage.Visible = true;
            }
        }
        catch (Exception exception)
        {
            this.LogException(exception);
        }
    }
    /// <summary>
    /// Without this override, OnInit would send this page to itself again and again.
    /// </summary>
    protected override bool RequiresLogon()
    {
        return false;
    }
}
