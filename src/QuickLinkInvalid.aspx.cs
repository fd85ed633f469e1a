/*
 * Static page for an invalid quick link: it derives straight from Page rather than BRADETOPage,
 * has an empty Page_Load and offers only typed access to the application and profile objects.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web;

public class QuickLinkInvalid : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected ScriptManager ScriptManager;
    protected Image Image1;
    protected Localize Localize2;
    protected HtmlForm form1;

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

    }
}
