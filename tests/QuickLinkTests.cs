/*
 * Exercises the quick link pages through Browser. The static constructor writes link records,
 * linked files and mail options into the shared data folder. Each test then opens a link by its
 * qlid, with or without the password in the query, and checks the rendered element texts, the
 * redirects and the downloaded content. Site's own setup runs first, because calling Site.Write
 * here is the first access to Site. Logons and downloads share state only through the cookies of
 * one Browser, so each test starts a fresh one.
 */
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

public class QuickLinkTests
{
    /// <summary>
    /// Runs once before the first test of the class. The records are plain key/value lines, and
    /// File names a path below the home folder, so ql1 and ql2 point at the two files written just
    /// above. The expired record differs from the ql1 record only in having a past Expires value.
    /// </summary>
    static QuickLinkTests()
    {
        Site.Write("home/alice/shared.txt", "shared");
        Site.Write("home/alice/other.txt", "other");
        Site.Write("quicklinks/ql1", "Password: pw\nFile: alice/shared.txt\nExpires: 2099-12-31\nDescription: Quarterly\n");
        Site.Write("quicklinks/ql2", "Password: pw\nFile: alice/other.txt\nExpires: 2099-12-31\n");
        Site.Write("quicklinks/expired", "Password: pw\nFile: alice/shared.txt\nExpires: 2020-01-01\n");
        // Each mail format gets a link plus two sibling files named after its qlid: one holds the
        // subject and format, and the other holds the body that the page later serves.
        foreach (string format in new[] { "html", "txt", "rtf" })
        {
            Site.Write("quicklinks/mail" + format, "Password: pw\nFile: alice/shared.txt\nExpires: 2099-12-31\n");
            Site.Write("quicklinks/mail" + format + ".emailoptions", "Subject:Mail in " + format + "\nFormat:" + format);
            Site.Write("quicklinks/mail" + format + ".emailbody." + format, "Body in " + format);
        }
    }

    [Fact]
    public async Task QuickLinkShowsTheLinkAndDownloadsItsFileUnderItsName()
    {
        var browser = new Browser();
        await browser.Get("ESPWebService/QuickLink.aspx?qlid=ql1&password=pw");
        Assert.Equal("ql1", browser.Text("QuickLinkID"));
        Assert.Equal("shared.txt", browser.Text("FileName"));
        Assert.Equal("2099-12-31", browser.Text("ExpiresOn"));
        // The expected text includes the label, because Text returns everything between the
        // element's opening tag and the next tag.
        Assert.Equal("Description: Quarterly", browser.Text("Description"));
        await browser.Post("DownloadButton", "Download");
        Assert.Contains("reloadDownloadFrame();", browser.Html);
        // Get resolves against the site root rather than the current page, so this reaches the
        // root Download.aspx, which serves the file chosen by the postback above within the same
        // cookie session.
        await browser.Get("Download.aspx");
        Assert.Equal("attachment; filename=\"shared.txt\"", string.Join("", browser.Response.Content.Headers.GetValues("content-disposition")));
        Assert.Equal("shared", browser.Html);
    }

    [Fact]
    public async Task ASecondLinkInTheSameSessionLogsOnToThatLink()
    {
        var browser = new Browser();
        await browser.Get("ESPWebService/QuickLink.aspx?qlid=ql1&password=pw");
        // ql2 has no Description line, so its page must not render that element at all.
        await browser.Get("ESPWebService/QuickLink.aspx?qlid=ql2&password=pw");
        Assert.Equal("other.txt", browser.Text("FileName"));
        Assert.DoesNotContain("id=\"Description\"", browser.Html);
    }

    [Fact]
    public async Task QuickLinkLogonTakesTheRightPasswordBackToTheLink()
    {
        var browser = new Browser();
        await browser.Get("ESPWebService/QuickLink.aspx?qlid=ql1");
        Assert.Contains("/QuickLinkLogon.aspx?ReturnUrl=", browser.Url);
        await browser.Post("PassWord", "wrong", "btnLogin", "Log on");
        Assert.Equal("Invalid quick link password", browser.Text("LogonErrorMessage"));
        await browser.Post("PassWord", "pw", "btnLogin", "Log on");
        Assert.EndsWith("/ESPWebService/QuickLink.aspx?qlid=ql1", browser.Url);
        Assert.Equal("shared.txt", browser.Text("FileName"));
        // A ReturnUrl naming another host must not be followed: after a correct password the
        // browser still ends up on the site.
        await browser.Get("QuickLinkLogon.aspx?ReturnUrl=http%3a%2f%2f127.0.0.1%3a1%2f");
        await browser.Post("PassWord", "pw", "btnLogin", "Log on");
        Assert.StartsWith(Site.Url, browser.Url);
    }

    [Fact]
    public async Task AnExpiredLinkIsInvalid()
    {
        var browser = new Browser();
        await browser.Get("ESPWebService/QuickLink.aspx?qlid=expired&password=pw");
        Assert.EndsWith("/QuickLinkInvalid.aspx", browser.Url);
    }

    [Theory]
    [InlineData("html")]
    [InlineData("txt")]
    public async Task SecureMailShowsTheSubjectAndTheServersBody(string format)
    {
        var browser = new Browser();
        await browser.Get("ESPWebService/MailArmour.aspx?qlid=mail" + format + "&password=pw");
        Assert.Equal("Mail in " + format, browser.Text("EmailSubject"));
        Assert.DoesNotContain("id=\"RTFSection\"", browser.Html);
        // The iframe src is HTML-encoded in the markup, so it is decoded before it is compared and
        // fetched; it starts with a slash, so Get resolves it against the site root.
        string body = WebUtility.HtmlDecode(Regex.Match(browser.Html, "<iframe id=\"emailMessage\" src=\"([^\"]*)\"").Groups[1].Value);
        Assert.StartsWith("/rest/adhoc.QuickLink/mail" + format + "?filename=\"emailbody." + format + "\"&BRADETOSession=", body);
        await browser.Get(body);
        Assert.Equal("Body in " + format, browser.Html);
    }

    [Fact]
    public async Task SecureMailInRtfShowsTheRtfSectionAndDownloadsTheAttachment()
    {
        var browser = new Browser();
        await browser.Get("ESPWebService/MailArmour.aspx?qlid=mailrtf&password=pw");
        // RTF is kept out of the theory above because its page has no body iframe and offers the
        // linked file as a download instead.
        Assert.Contains("id=\"RTFSection\"", browser.Html);
        Assert.DoesNotContain("id=\"emailMessage\"", browser.Html);
        await browser.Post("DownloadButton", "Download");
        await browser.Get("Download.aspx");
        Assert.Equal("shared", browser.Html);
    }
}
