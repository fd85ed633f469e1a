/*
 * Entry page that sends every visitor on to Content.aspx and renders nothing of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Profile;

public class _Default : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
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

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Passing false lets the request finish normally instead of aborting the thread; the
            // empty catch means a failing redirect is silently ignored.
            Response.Redirect("~/Content.aspx", false);
        }
        catch 
        {
        }
    }
}
