/*
 * Drives the upload flow. UploadUrl logs on and reads the upload address that UploadClient.aspx
 * hands its client, and Upload posts a multipart form to that address, with any extra form fields
 * placed before a single part named file. The tests then look directly into the data folder, or
 * into server.log, to check where the bytes landed or that nothing was written. Each UploadUrl
 * call logs on again, so a test can switch users partway through.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

public class UploadTests
{
    static async Task<string> UploadUrl(Browser browser, string user = "alice", string parent = "/docs")
    {
        await browser.Logon(user);
        await browser.Get("UploadClient.aspx?parent=" + WebUtility.UrlEncode(parent));
        // The address comes from the hidden uploadId1 field and is HTML-decoded; it is absolute,
        // so the request ignores the client's base address.
        return WebUtility.HtmlDecode(Regex.Match(browser.Html, "name=\"uploadId1\" value=\"([^\"]*)\"").Groups[1].Value);
    }

    static Task Upload(Browser browser, string url, string fileName, string content, params string[] fields)
    {
        var form = new MultipartFormDataContent();
        // Extra fields are name/value pairs, as in Browser.Post.
        for (int i = 0; i < fields.Length; i += 2)
            form.Add(new StringContent(fields[i + 1]), fields[i]);
        // The content is encoded as ASCII, so test contents must stay within that range to arrive
        // byte for byte.
        form.Add(new ByteArrayContent(Encoding.ASCII.GetBytes(content)), "file", fileName);
        return browser.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = form });
    }

    [Fact]
    public async Task UploadClientHandsItsClientTheUploadUrl()
    {
        var browser = new Browser();
        string url = await UploadUrl(browser);
        // The session is exactly 32 lowercase hex digits, and the path appears in the URL
        // unencoded.
        Assert.Matches("^" + Site.Url + "UploadFiles.aspx\\?path=/docs&session=[0-9a-f]{32}$", url);
        Assert.Contains("name=\"uploadId2\" value=\"" + WebUtility.HtmlEncode(url) + "\"", browser.Html);
        await browser.Post("Close", "Close");
        Assert.Contains("<script>uploadComplete();</script>", browser.Html);
        Assert.Contains("window.close();", browser.Html);
    }

    [Fact]
    public async Task UploadFilesWritesTheFileBelowPath()
    {
        var browser = new Browser();
        await Upload(browser, await UploadUrl(browser), "sent.txt", "sent");
        Assert.Equal("sent", File.ReadAllText(Site.Home("docs/sent.txt")));
        // A parent containing an ampersand, a space and a hash is URL-encoded on its way into
        // UploadClient, yet it must come back as the literal folder name on disk.
        await Upload(browser, await UploadUrl(browser, "alice", "/R&D #1"), "sent.txt", "sent");
        Assert.Equal("sent", File.ReadAllText(Site.Home("R&D #1/sent.txt")));
    }

    [Fact]
    public async Task UploadFilesAppendsThePartsOfOneFileInOrder()
    {
        var browser = new Browser();
        string url = await UploadUrl(browser);
        // Three parts with indexes 0, 1 and 2 and a count of 3 are joined in the order sent,
        // giving one file.
        await Upload(browser, url, "parts.txt", "one,", "partitionIndex", "0", "partitionCount", "3");
        await Upload(browser, url, "parts.txt", "two,", "partitionIndex", "1", "partitionCount", "3");
        await Upload(browser, url, "parts.txt", "three", "partitionIndex", "2", "partitionCount", "3");
        Assert.Equal("one,two,three", File.ReadAllText(Site.Home("docs/parts.txt")));
    }

    [Fact]
    public async Task UploadFilesPlacesTheFileAtItsRelativePath()
    {
        var browser = new Browser();
        // Backslashes in relativePath become nested folders below the upload path.
        await Upload(browser, await UploadUrl(browser), "placed.txt", "placed", "relativePath", "deep\\er\\placed.txt");
        Assert.Equal("placed", File.ReadAllText(Site.Home("docs/deep/er/placed.txt")));
    }

    [Fact]
    public async Task ARefusedWriteLeavesNoPartialFile()
    {
        var browser = new Browser();
        // This uses the second user; the 20000-byte upload is refused, and the file must not exist
        // at all, not even partly written.
        await Upload(browser, await UploadUrl(browser, "bob"), "big.txt", new string('x', 20000));
        Assert.False(File.Exists(Path.Combine(Site.Data, "home/bob/docs/big.txt")));
        Assert.Contains("Error 1010: Quota exceeded", File.ReadAllText(Path.Combine(Site.Data, "server.log")));
    }

    [Fact]
    public async Task UploadFilesWithoutSessionOrWithARelativePathWritesNothing()
    {
        var browser = new Browser();
        string url = await UploadUrl(browser);
        // Three malformed requests follow: one with the session parameter cut off, one with a path
        // lacking its leading slash, and one with a partitionIndex that is not a number.
        await Upload(browser, Regex.Replace(url, "&session=.*", ""), "nosession.txt", "x");
        await Upload(browser, url.Replace("path=/docs", "path=docs"), "relative.txt", "x");
        await Upload(browser, url, "badindex.txt", "x", "partitionIndex", "x");
        Assert.False(File.Exists(Site.Home("docs/nosession.txt")));
        Assert.False(File.Exists(Site.Home("docs/relative.txt")));
        Assert.False(File.Exists(Site.Home("docs/badindex.txt")));
        Assert.Contains("Error 1001: ", File.ReadAllText(Path.Combine(Site.Data, "server.log")));
    }

    [Fact]
    public async Task UploadDialogSendsItsFilesToTheUploadPage()
    {
        var browser = new Browser();
        string session = Regex.Match(await UploadUrl(browser), "session=(.*)").Groups[1].Value;
        await browser.Get("ESPWebService/UploadDialog.aspx?parent=/docs&session=" + session);
        Assert.Contains("id=\"UploadDir\" name=\"UploadDir\" value=\"/docs\"", browser.Html);
        Assert.Contains("id=\"BRADETOSessionId\" name=\"BRADETOSessionId\" value=\"" + session + "\"", browser.Html);
        // The dialog's script builds the upload URL relative to its ESPWebService folder, hence
        // the ../ prefix, and it encodes the folder value.
        Assert.Contains("'../UploadFiles.aspx?path=' + encodeURIComponent(document.getElementById('UploadDir').value)", browser.Html);
        Assert.Contains("data.append('file' + i, files[i], encodeURIComponent(files[i].name));", browser.Html);
        // The encoded %2F form of the path must be accepted the same way as the plain slash the
        // client page uses.
        await Upload(browser, Site.Url + "UploadFiles.aspx?path=%2Fdocs&session=" + session, "dialog.txt", "dialog");
        Assert.Equal("dialog", File.ReadAllText(Site.Home("docs/dialog.txt")));
        await browser.Get("ESPWebService/UploadDialog.aspx?parent=/docs&session=" + session);
        await browser.Post("Cancel", "Cancel");
        Assert.Contains("<script>uploadComplete();</script>", browser.Html);
    }
}
