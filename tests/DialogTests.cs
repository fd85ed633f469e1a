/*
 * End-to-end tests drive the dialog pages through a browser that has logged on, then check both
 * the returned HTML and the files in the test user's home. Each test logs on afresh through
 * LoggedOn. A dialog counts as closed when its HTML holds the closing script, and as refreshing
 * its opener when the reload is there too. Postbacks are imitated by posting __EVENTTARGET and
 * __EVENTARGUMENT values taken from the rendered HTML with regular expressions. Several tests
 * expect a docs folder holding readme.txt in the home, which no test here writes.
 */
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

public class DialogTests
{
    /// <summary>
    /// CloseAndRefresh ends with this text, so a check that only wants a plain close must also
    /// assert that CloseAndRefresh is absent.
    /// </summary>
    const string Close = "window.close();";
    /// <summary>
    /// This is the tail of the script CloseDialog(true) emits, after its "if (window.opener)"
    /// guard.
    /// </summary>
    const string CloseAndRefresh = "window.opener.location.reload(); window.close();";

    static async Task<Browser> LoggedOn()
    {
        var browser = new Browser();
        await browser.Logon();
        return browser;
    }

    [Fact]
    public async Task PropertiesShowTheServersRecordOfTheFile()
    {
        Site.Write("home/alice/props.txt", "12345");
        var browser = await LoggedOn();
        await browser.Get("PropertiesDialog.aspx?src=/props.txt");
        Assert.Matches(@"<title>\s*props.txt Properties\s*</title>", browser.Html);
        Assert.Contains("<td>Name</td><td>props.txt</td>", browser.Html);
        Assert.Contains("<td>Attributes</td><td>Normal</td>", browser.Html);
        Assert.Contains("<td>Last modified</td>", browser.Html);
        // "12345" is five characters, so the record must report five bytes.
        Assert.Contains("<td>Size</td><td>5</td>", browser.Html);
        // Confirming the properties changes nothing, so the dialog closes without reloading the
        // opener.
        await browser.Post("Ok", "OK");
        Assert.Contains(Close, browser.Html);
        Assert.DoesNotContain(CloseAndRefresh, browser.Html);
    }

    [Fact]
    public async Task PropertiesOfAnUnknownPathShowTheServersMessage()
    {
        var browser = await LoggedOn();
        await browser.Get("PropertiesDialog.aspx?src=/unknown.txt");
        Assert.Equal("The file or folder does not exist", browser.Text("ErrorMessage"));
    }

    /// <summary>
    /// Each page opened without the item it acts on, or with session=none, must close itself at
    /// once.
    /// </summary>
    [Theory]
    [InlineData("PropertiesDialog.aspx")]
    [InlineData("NewFolder.aspx")]
    [InlineData("Rename.aspx")]
    [InlineData("ESPWebService/MoveDialog.aspx")]
    [InlineData("UploadClient.aspx")]
    [InlineData("ESPWebService/UploadDialog.aspx?session=none")]
    public async Task DialogsWithoutTheirItemClose(string page)
    {
        var browser = await LoggedOn();
        await browser.Get(page);
        Assert.Contains(Close, browser.Html);
    }

    [Fact]
    public async Task NewFolderMakesTheFolderAndRefreshesTheOpener()
    {
        var browser = await LoggedOn();
        await browser.Get("NewFolder.aspx?parent=/docs");
        // The padded " made " must produce a folder named "made", so the page trims the name.
        await browser.Post("FolderName", " made ", "Ok", "OK");
        Assert.True(Directory.Exists(Site.Home("docs/made")));
        Assert.Contains(CloseAndRefresh, browser.Html);
    }

    [Fact]
    public async Task NewFolderRefusesInvalidAndExistingNames()
    {
        Directory.CreateDirectory(Site.Home("docs/existing"));
        var browser = await LoggedOn();
        await browser.Get("NewFolder.aspx?parent=/docs");
        // An empty name and one holding a slash both get the page's own message, while an existing
        // name gets the server's message.
        foreach (string name in new[] { "", "a/b" })
        {
            await browser.Post("FolderName", name, "Ok", "OK");
            Assert.Equal("The folder name is empty or holds a character that is not allowed.", browser.Text("ErrorMessage"));
        }
        await browser.Post("FolderName", "existing", "Ok", "OK");
        Assert.Equal("A file or folder of that name already exists", browser.Text("ErrorMessage"));
        // After an error the dialog stays open, and only Cancel closes it.
        Assert.DoesNotContain(Close, browser.Html);
        await browser.Post("Cancel", "Cancel");
        Assert.Contains(Close, browser.Html);
    }

    [Fact]
    public async Task RenameRenamesInTheSameFolder()
    {
        Site.Write("home/alice/docs/old.txt", "old");
        var browser = await LoggedOn();
        await browser.Get("Rename.aspx?src=/docs/old.txt");
        Assert.Equal("old.txt", browser.Text("From"));
        await browser.Post("RenameTo", "new.txt", "Ok", "OK");
        Assert.Equal("old", File.ReadAllText(Site.Home("docs/new.txt")));
        Assert.False(File.Exists(Site.Home("docs/old.txt")));
        Assert.Contains(CloseAndRefresh, browser.Html);
    }

    [Fact]
    public async Task RenameShowsTheServersMessage()
    {
        Site.Write("home/alice/docs/first.txt", "first");
        Site.Write("home/alice/docs/second.txt", "second");
        var browser = await LoggedOn();
        await browser.Get("Rename.aspx?src=/docs/first.txt");
        await browser.Post("RenameTo", "second.txt", "Ok", "OK");
        Assert.Equal("A file or folder of that name already exists", browser.Text("ErrorMessage"));
    }

    [Fact]
    public async Task MoveListsTheFoldersAndMovesTheItemToTheSelectedOne()
    {
        Directory.CreateDirectory(Site.Home("tomove/inner"));
        Site.Write("home/alice/file.txt", "file");
        var browser = await LoggedOn();
        await browser.Get("ESPWebService/MoveDialog.aspx?src=/tomove");
        // The tree shows folder icons but neither the item being moved nor any file.
        Assert.Contains("Images/folder.gif", browser.Html);
        Assert.DoesNotContain(">tomove</a>", browser.Html);
        Assert.DoesNotContain(">file.txt</a>", browser.Html);
        // This takes the postback argument (a "sel|…" value, with &#39; as the encoded quote) of
        // the tree link whose text is "docs". Posting it selects that node as a click would,
        // before OK asks for the move.
        string select = Regex.Match(browser.Html, "&#39;(sel\\|[0-9_]+)&#39;\\)\">docs</a>").Groups[1].Value;
        await browser.Post("__EVENTTARGET", "MoveTreeView", "__EVENTARGUMENT", select);
        await browser.Post("Ok", "OK");
        // The whole folder, inner subfolder included, must arrive under docs.
        Assert.True(Directory.Exists(Site.Home("docs/tomove/inner")));
        Assert.Contains(CloseAndRefresh, browser.Html);
    }

    [Fact]
    public async Task MoveShowsTheServersMessage()
    {
        Site.Write("home/alice/twice.txt", "1");
        Site.Write("home/alice/docs/twice.txt", "2");
        var browser = await LoggedOn();
        await browser.Get("ESPWebService/MoveDialog.aspx?src=/twice.txt");
        string select = Regex.Match(browser.Html, "&#39;(sel\\|[0-9_]+)&#39;\\)\">docs</a>").Groups[1].Value;
        await browser.Post("__EVENTTARGET", "MoveTreeView", "__EVENTARGUMENT", select);
        await browser.Post("Ok", "OK");
        Assert.Equal("A file or folder of that name already exists", browser.Text("ErrorMessage"));
    }

    static async Task Download(Browser browser, string name)
    {
        await browser.Get("Content.aspx");
        // Group 2 is the postback target of the link that follows the item's name in the
        // Content.aspx listing. Folders appear as "docs/".
        string target = Regex.Match(browser.Html, ">?" + name + "(</a>)?\\s*<a href=\"javascript:__doPostBack\\(&#39;([^&]+)&#39;").Groups[2].Value;
        await browser.Post("__EVENTTARGET", target, "__EVENTARGUMENT", "");
    }

    [Fact]
    public async Task DownloadSendsTheNamedFileOnce()
    {
        Site.Write("home/alice/down.txt", "the bytes");
        var browser = await LoggedOn();
        await Download(browser, "down.txt");
        Assert.EndsWith("/Download.aspx", browser.Url);
        Assert.Equal("attachment; filename=\"down.txt\"", string.Join("", browser.Response.Content.Headers.GetValues("content-disposition")));
        Assert.Equal("the bytes", browser.Html);
        // A second plain request for Download.aspx gets an empty page, so the file is sent only
        // once per download postback.
        await browser.Get("Download.aspx");
        Assert.Equal("<html></html>", browser.Html);
    }

    [Fact]
    public async Task DownloadSendsAFolderAsOneZip()
    {
        var browser = await LoggedOn();
        await Download(browser, "docs/");
        var zip = new ZipArchive(await browser.Response.Content.ReadAsStreamAsync());
        // Entries are named relative to the zipped folder, so the file shows up as "readme.txt"
        // and not "docs/readme.txt".
        Assert.Contains(zip.Entries, entry => entry.FullName == "readme.txt");
    }

    [Fact]
    public async Task AnEndedSessionGoesToLogon()
    {
        var browser = await LoggedOn();
        await browser.Get("ESPWebService/MoveDialog.aspx?src=/docs");
        // Ending the server's sessions while the ASP.NET session lives on must make the next
        // postback redirect to Logon through the OnInit check.
        Site.EndSessions();
        await browser.Post("Ok", "OK");
        Assert.Contains("/Logon.aspx?ReturnUrl=", browser.Url);
        await browser.Logon();
        Site.EndSessions();
        // A direct request to Download.aspx after sessions end must be redirected too.
        await browser.Get("Download.aspx");
        Assert.Contains("/Logon.aspx?ReturnUrl=", browser.Url);
    }
}
