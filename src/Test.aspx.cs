/*
 * Near-empty page that carries a localized Success text, returns false from RequiresLogon and does
 * nothing in Page_Load; beyond that it exposes only typed application and profile accessors.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BRADETO.Titan.Interop;
using System.Web.UI;
using System.Web;
using System.Web.Profile;


public class Test : BRADETOPage, System.Web.SessionState.IRequiresSessionState
{
    protected Localize Success;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
    }
    protected override bool RequiresLogon()
    {
        return false;
    }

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
}
