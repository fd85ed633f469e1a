/*
 * Password page for quick-link sessions. Page_Load hides the error label and focuses the password
 * box. btnLogin_Click passes the password to the base page's QuickLinkLogon; a zero result
 * redirects to a local ReturnUrl or to QuickSend.aspx, any other code shows the server's message
 * for that code.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BRADETO.Titan.Interop;
using System.Web.Profile;
using System.Web;
using System.Web.UI;


public class QuickLinkLogon : BRADETOPage, System.Web.SessionState.IRequiresSessionState
{
    protected Label Label1;
    protected TextBox PassWord;
    protected Label LogonErrorMessage;
    protected Button btnLogin;
    protected Image Image1;
    protected Localize CopyrightMessage;
    protected HtmlForm form1;

    protected  new DefaultProfile Profile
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
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Because this runs before the click handler, the error label stays visible only on
            // the postback whose logon failed.
            LogonErrorMessage.Visible = false;
            PassWord.Focus();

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
            IServer aClient = BRADETOServer;

            int res = base.QuickLinkLogon(PassWord.Text, false);
            if (res == 0)
            {
                string redirectUrl = "~/QuickSend.aspx";
                // Only a ReturnUrl that IsLocalUrl accepts is followed; any other value falls back
                // to QuickSend.aspx.
                if (!string.IsNullOrEmpty(Request["ReturnUrl"]) && IsLocalUrl(Request["ReturnUrl"]))
                {
                    redirectUrl = Request["ReturnUrl"];
                }
                Response.Redirect(redirectUrl, false);
            }
            else
            {
                LogonErrorMessage.Text = aClient.GetErrorMessage(res);
                LogonErrorMessage.Enabled = true;
                LogonErrorMessage.Visible = true;
            }
        }
        catch (Exception exception)
        {
            this.LogException(exception);
        }
    }
    /// <summary>
    /// Returns false, as this page is where the quick-link logon itself takes place.
    /// </summary>
    protected override bool RequiresLogon()
    {
        return false;
    }
    protected void PassWord_TextChanged(object sender, EventArgs e)
    {

    }
}
