/*
 * Checks the pages reached before and right after logging on: the redirect from Default to Logon
 * and back, the Content folder listing with its dialog links, and the pages that must render
 * without any logon. Each test uses a fresh Browser, so no cookies carry over, but files written
 * into the data folder remain for later tests.
 */
using System.Threading.Tasks;
using Xunit;

public class StartTests
{
    [Fact]
    public async Task DefaultSendsToLogonAndTheRightUserBackToContent()
    {
        var browser = new Browser();
        await browser.Get("Default.aspx");
        Assert.EndsWith("/Logon.aspx?ReturnUrl=%2fContent.aspx", browser.Url);
        await browser.Post("UserName", "alice", "PassWord", "wrong", "btnLogin", "Log on");
        Assert.Equal("Invalid user name or password", browser.Text("LogonErrorMessage"));
        await browser.Post("UserName", "alice", "PassWord", "secret", "btnLogin", "Log on");
        Assert.EndsWith("/Content.aspx", browser.Url);
        // A ReturnUrl pointing at another host is ignored, and the logon falls back to
        // Content.aspx.
        await browser.Get("Logon.aspx?ReturnUrl=http%3a%2f%2f127.0.0.1%3a1%2f");
        await browser.Post("UserName", "alice", "PassWord", "secret", "btnLogin", "Log on");
        Assert.EndsWith("/Content.aspx", browser.Url);
    }

    [Fact]
    public async Task ContentListsTheFolderWithTheWaysIntoItsDialogs()
    {
        // Written in the home root, so it must appear in the root listing and not in the docs
        // listing checked below.
        Site.Write("home/alice/listed.txt", "listed");
        var browser = new Browser();
        await browser.Logon();
        // Paths in the dialog links are URL-encoded, so the root-level file appears as
        // %2flisted.txt.
        Assert.Contains("PropertiesDialog.aspx?src=%2flisted.txt", browser.Html);
        Assert.Contains("Rename.aspx?src=%2flisted.txt", browser.Html);
        Assert.Contains("ESPWebService/MoveDialog.aspx?src=%2flisted.txt", browser.Html);
        Assert.Contains("NewFolder.aspx?parent=%2f", browser.Html);
        Assert.Contains("<a href=\"Content.aspx?dir=%2fdocs\">docs/</a>", browser.Html);
        await browser.Get("Content.aspx?dir=%2fdocs");
        Assert.Contains("readme.txt", browser.Html);
        Assert.DoesNotContain("listed.txt", browser.Html);
    }

    [Fact]
    public async Task HealthPageShowsSuccessWithoutLogon()
    {
        var browser = new Browser();
        await browser.Get("Test.aspx");
        Assert.EndsWith("/Test.aspx", browser.Url);
        Assert.Contains("Success", browser.Html);
    }

    [Theory]
    [InlineData("QuickLinkInvalid.aspx", "This quick link does not exist or has expired.")]
    [InlineData("ESPWebService/QSNotActivated.aspx", "Quick Send is not activated on this server.")]
    [InlineData("ESPWebService/WebUINotActivated.aspx", "The web interface is not activated on this server.")]
    public async Task NoticePagesShowTheirMessageWithoutLogon(string page, string message)
    {
        var browser = new Browser();
        await browser.Get(page);
        // Because the final URL still ends with the requested page, no redirect to a logon page
        // took place.
        Assert.EndsWith(page, browser.Url);
        Assert.Contains(message, browser.Html);
    }
}
