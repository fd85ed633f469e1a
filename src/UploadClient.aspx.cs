/*
 * Prepares an upload target for the folder named by the "parent" query value. Page_Load builds an
 * absolute URL to UploadFiles.aspx carrying the encoded path and the current server session, and
 * writes it into the value attribute of whichever of the controls uploadId, uploadId1, uploadId2
 * and uploadId3 it finds; with no parent the dialog closes. Cancel_Click emits a client-side
 * uploadComplete() call before closing.
 */
using System;
using System.Web.UI;

using BRADETO.Titan.Interop;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Web.Profile;

public class UploadClient : BRADETOPage, System.Web.SessionState.IRequiresSessionState
{
    protected Label InjectScript;
    protected HtmlGenericControl uploadId1;
    protected HtmlGenericControl uploadId2;
    protected Button Close;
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
            String uploadUrl = GetUploadUrl(Request.QueryString["parent"]);
            if (uploadUrl != null)
            {
                // Each lookup is checked on its own, so any of the four ids may be absent from the
                // markup.
                HtmlControl html = (HtmlControl)FindControl("uploadId");
                if (html != null)
                {
                    html.Attributes["value"] = uploadUrl;
                }

                html = (HtmlControl)FindControl("uploadId1");
                if (html != null)
                {
                    html.Attributes["value"] = uploadUrl;
                }

                html = (HtmlControl)FindControl("uploadId2");
                if (html != null)
                {
                    html.Attributes["value"] = uploadUrl;
                }

                html = (HtmlControl)FindControl("uploadId3");
                if (html != null)
                {
                    html.Attributes["value"] = uploadUrl;
                }
            }
            else
            {
                CloseDialog(false);
            }

        }
        catch (Exception exception)
        {
            this.LogException(exception);
        }
    }
    //*****************************************************************
    protected override bool RequiresLogon()
    {
        return false;
    }

    //*****************************************************************
    protected string GetUploadUrl(String directory)
    {
        // On an exception this null is what gets returned, so Page_Load closes the dialog just as
        // for a missing parent.
        string uploadUrl = null;
        try
        {
            if (string.IsNullOrEmpty(directory))
            {
                return null;
            }

            // Slashes are restored after encoding so the path stays readable: "/docs/my files"
            // encodes to "%2fdocs%2fmy+files" and becomes "/docs/my+files". The replace matches
            // the lowercase hex that HttpUtility.UrlEncode produces.
            string param = "path=" + HttpUtility.UrlEncode(directory).Replace("%2f", "/") + "&session=" + BRADETOSession;

            uploadUrl = Request.Url.AbsoluteUri;
            // Removing the path and query from the absolute URL leaves the scheme, host and port
            // followed by "/", so the upload URL points at the site root.
            uploadUrl = uploadUrl.Replace(Request.Url.PathAndQuery, "/");
            uploadUrl = uploadUrl + "UploadFiles.aspx?" + param;

        }
        catch (Exception exception)
        {
            this.LogException(exception);
        }
        return uploadUrl;
    }

    //*****************************************************************
    protected void Cancel_Click(object sender, EventArgs e)
    {
        try
        {
            // Registering the script block before CloseDialog puts the uploadComplete() call into
            // the rendered page.
            Page.ClientScript.RegisterClientScriptBlock(typeof(UploadClient), "forceupdate", "<script>uploadComplete();</script>");
            CloseDialog(false);
        }
        catch (Exception exception)
        {
            this.LogException(exception);
        }
    }
}
