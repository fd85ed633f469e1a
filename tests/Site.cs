/*
 * Holds the site address and the data folder that every test class writes its fixtures into. It
 * also provides Browser, which keeps one cookie-carrying HttpClient and the last response, so
 * calls chain: a Get or Post fills Response and Html, and Url, Text and the next Post read them.
 * Test parallelization is switched off for the assembly because all tests share that one folder
 * and the files in it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The started site, and the stand-in server's data folder (BRADETO_DATA) that the tests fill.
public static class Site
{
    /// <summary>
    /// SITE overrides the default address. The trailing slash matters, because relative paths are
    /// resolved against this value as BaseAddress and a last segment without a slash would be
    /// dropped.
    /// </summary>
    public static readonly string Url = Environment.GetEnvironmentVariable("SITE") ?? "http://127.0.0.1:8091/";
    /// <summary>
    /// There is no fallback: if BRADETO_DATA is unset, Path.Combine receives null, the static
    /// constructor throws, and every test that touches Site fails.
    /// </summary>
    public static readonly string Data = Environment.GetEnvironmentVariable("BRADETO_DATA");

    /// <summary>
    /// Runs on the first access to Site, so these user records and folders exist before any test
    /// class writes its own files.
    /// </summary>
    static Site()
    {
        Write("users/alice", "secret\n");
        Write("users/bob", "secret\n10000\n");
        Directory.CreateDirectory(Path.Combine(Data, "home/bob/docs"));
        Write("home/alice/docs/readme.txt", "docs");
    }

    public static string Home(string path)
    {
        // The leading slash is trimmed because Path.Combine would otherwise treat the path as
        // rooted and discard Data and the home prefix.
        return Path.Combine(Data, "home/alice", path.TrimStart('/'));
    }

    public static void Write(string path, string text)
    {
        string fullPath = Path.Combine(Data, path);
        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
        File.WriteAllText(fullPath, text);
    }

    public static void EndSessions()
    {
        // Directory.GetFiles throws if the sessions folder has not been created yet.
        foreach (string session in Directory.GetFiles(Path.Combine(Data, "sessions")))
            File.Delete(session);
    }
}

// A browser's round trips: cookies, redirects, and WebForms postbacks with the page's hidden fields.
public class Browser
{
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Site.Url) };
    public HttpResponseMessage Response;
    public string Html;

    public string Url
    {
        // The handler follows redirects and the response keeps the last request, so this is the
        // final address after any redirects.
        get { return Response.RequestMessage.RequestUri.ToString(); }
    }

    public Task<string> Get(string url)
    {
        return Send(new HttpRequestMessage(HttpMethod.Get, url));
    }

    public Task<string> Post(params string[] fields)
    {
        // Only hidden inputs whose attributes appear in the order type, name, value are picked up;
        // a name that appears twice makes ToDictionary throw. Html must already be filled by an
        // earlier request.
        var data = Regex.Matches(Html, "<input type=\"hidden\"[^>]* name=\"([^\"]+)\"[^>]* value=\"([^\"]*)\"")
            .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
        // Fields come as name/value pairs and override hidden fields of the same name; an odd
        // count throws on the missing value.
        for (int i = 0; i < fields.Length; i += 2)
            data[fields[i]] = fields[i + 1];
        string action = WebUtility.HtmlDecode(Regex.Match(Html, "<form [^>]*action=\"([^\"]*)\"").Groups[1].Value);
        // The action is resolved against the current page, unlike Get, which resolves against the
        // site root.
        return Send(new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(Url), action)) { Content = new FormUrlEncodedContent(data) });
    }

    public async Task<string> Send(HttpRequestMessage request)
    {
        Response = await client.SendAsync(request);
        Html = await Response.Content.ReadAsStringAsync();
        return Html;
    }

    public async Task<string> Logon(string user = "alice")
    {
        await Get("Logon.aspx");
        return await Post("UserName", user, "PassWord", "secret", "btnLogin", "Log on");
    }

    // The text of the element with this id
    public string Text(string id)
    {
        // Captures text only up to the next tag, and returns an empty string when no element has
        // this id. The id is inserted into the pattern unescaped.
        return WebUtility.HtmlDecode(Regex.Match(Html, "id=\"" + id + "\"[^>]*>([^<]*)<").Groups[1].Value);
    }
}
