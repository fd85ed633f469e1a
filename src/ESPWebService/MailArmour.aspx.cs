/*
 * Shows the email view of a quick link. Page_Load matches the quick-link id in the request against
 * the one kept in session, logs on again when they differ or no server session exists, then reads
 * the "emailoptions" stream through GetEmailOptions. The first two lines of that stream set the
 * subject and choose how the body is shown. DownloadButton_Click puts the download item and mime
 * type in session and registers a startup script that calls reloadDownloadFrame.
 */
using BRADETO.Titan;
using BRADETO.Titan.Interop;
using BRADETO.Titan.ServerAPI;
using System;
using System.Text;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.UI;
using System.Security.Cryptography;
using Telerik.Web.UI;

public partial class MailArmour : BRADETOPage
{
    # region helper functions

    /// <summary>
    /// Reads the whole "emailoptions" stream of the given server session into one string, 16 KB at
    /// a time, decoding each chunk as ASCII. It returns an empty string if the open fails or the
    /// result is not a stream. If a read throws, it returns whatever was read before the error.
    /// </summary>
    protected string GetEmailOptions(string BRADETOSession, string QuickLinkId)
    {
        string buff = "";
        try
        {
            FileSystem fs = BRADETOServer.CreateFileSystem();
            ServerAPIResult objResult = fs.OpenFileStream(BRADETOSession, "emailoptions", 0, 0);
            if (objResult.ErrorCode == 0 && objResult.Result != null)
            {
                BRADETOStream att = objResult.Result as BRADETOStream;
                if (att != null)
                {
                    byte[] inbuff = new byte[16384];
                    // Starting at 1 makes the loop run at least once. It stops when Read returns 0
                    // or less.
                    int sz = 1;
                    try
                    {
                        if (inbuff != null)
                        {
                            while (sz > 0)
                            {
                                sz = att.Read(inbuff.Length, inbuff);
                                if (sz > 0)
                                {
                                    // Only the sz bytes actually read are copied, so a short final
                                    // chunk does not decode bytes left over from the previous
                                    // read.
                                    byte[] inbuff1 = new byte[sz];
                                    if (inbuff1 != null)
                                    {
                                        Array.Copy(inbuff, inbuff1, sz);
                                        buff += Encoding.ASCII.GetString(inbuff1);
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                    // The inner catch swallows read errors, so the stream is still closed after a
                    // failed read.
                    att.Close();
                }
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
        return buff;
    }

    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            string s;
            bool valid_session = true;
            string password = Request["password"];
            if (string.IsNullOrEmpty(password))
                password = "";

			string CurrentQuickLink = (string)Session["QuickLink"];
			if (string.IsNullOrEmpty(CurrentQuickLink))
				CurrentQuickLink = "";

            string QuickLinkId = Request["qlid"];
			// With no qlid in the request, the id in session is used. A qlid that differs from a
			// non-empty session id marks the session invalid. For example, session "A" with
			// request "B" forces a new logon, and "B" becomes the session's quick link.
			if (string.IsNullOrEmpty(QuickLinkId))
				QuickLinkId = (string)Session["QuickLink"];
			else if (QuickLinkId != CurrentQuickLink && CurrentQuickLink != "")
				valid_session = false;

			if (string.IsNullOrEmpty(QuickLinkId))
				QuickLinkId = "";

			QuickLinkError.Visible = false;
			// The session value is stored before QuickLinkLogon runs, and the same password from
			// the request is passed in.
			if (!valid_session || string.IsNullOrEmpty(GetBRADETOSession()))
			{
				Session["QuickLink"] = QuickLinkId;
				QuickLinkLogon(password, true);
			}

			s = GetEmailOptions(GetBRADETOSession(), QuickLinkId);
            // The options need at least two newline-separated lines. With fewer, vals[1] throws,
            // and the outer catch only logs it, so the remaining controls keep their defaults.
            string[] vals = s.Split('\n');
            string subject = vals[0], format = vals[1];
            // Everything after the first colon is kept, so "subject:Re: hi" becomes "Re: hi".
            int ix = subject.IndexOf(':');
            if (ix >= 0 && subject.Length > 1)
                subject = subject.Substring(ix + 1);
            ix = format.IndexOf(':');
            if (ix >= 0 && format.Length > 1)
                format = format.Substring(ix + 1);
            EmailSubject.Text = subject;
            // "rtf" keeps the RTF section and hides the message frame. "txt" points the frame at
            // emailbody.txt, and any other format points it at emailbody.html.
            if (format != "rtf")
                RTFSection.Visible = false;
            if (format == "txt")
                emailMessage.Attributes["src"] = "/rest/adhoc.QuickLink/" + QuickLinkId + "?filename=\"emailbody.txt\"&BRADETOSession=" + GetBRADETOSession();
            else if (format == "rtf")
                emailMessage.Visible = false;
            else
                emailMessage.Attributes["src"] = "/rest/adhoc.QuickLink/" + QuickLinkId + "?filename=\"emailbody.html\"&BRADETOSession=" + GetBRADETOSession();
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
			string QuickLinkId = (string)Session["QuickLink"];
			if (string.IsNullOrEmpty(QuickLinkId))
				QuickLinkId = "";

            // The download uses the quick-link id kept in session rather than the request value.
            Session["DownloadMimeType"] = "application/octet-stream";
            Session["DownloadItem"] = QuickLinkId;
            ScriptManager.RegisterStartupScript(this, this.GetType(), "download", "reloadDownloadFrame();", true);
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
    /// <summary>
    /// The page opens without a logon because Page_Load does its own quick-link logon.
    /// </summary>
    protected override bool RequiresLogon()
    {
        return false;
    }
    protected void btnOpenFile_Click(object sender, EventArgs e)
    {

    }
}
