/*
 * Runs the game's Http helper against a real HttpListener on a free loopback port, so posts, gets
 * and image downloads go over the network and come back through the game loop. The nested Server
 * records each request and answers by path, while each test waits game time for callbacks and then
 * checks the callback lists, the recorded requests and the captured log. Cookie handling, error
 * reporting and the image download's give-up time are checked from both ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class HttpTests : GameTest
{
    /// <summary>A real 37 x 21 PNG.</summary>
    static readonly byte[] Png = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAACUAAAAVCAYAAADB5CeuAAAAJklEQVR42u3OIQEAAAwEoetfeqvxAoGn6gZJSUlJSUlJSUlJSQ15jDAGJecnCmMAAAAASUVORK5CYII=");

    /// <summary>
    /// Sent as a form body these come out as user=tom&amp;score=12, in this order.
    /// </summary>
    static readonly KeyValuePair<string, string>[] Fields = { new("user", "tom"), new("score", "12") };

    /// <summary>
    /// A server on 127.0.0.1 noting each request's path, Cookie and body. Every reply says
    /// "body of PATH" and sets the cookie sid=N (N counting requests); /missing is a 404,
    /// /broken a 500, /img.png the PNG, and /hang the PNG once Hold is set.
    /// </summary>
    sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string Url;
        public readonly List<(string path, string cookie, string body)> Seen = new();
        public readonly TaskCompletionSource Hold = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public Server()
        {
            // Port 0 makes the system pick a free port; the probe is stopped again so that
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            // The accept loop runs on the thread pool and does not await each answer, so a held
            // /hang request does not block those after it.
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var c = await listener.GetContextAsync();
                    _ = Answer(c);
                }
            });
        }

        /// <summary>Awaits rather than blocks, so that the thread pool stays free for the game's requests.</summary>
        async Task Answer(HttpListenerContext c)
        {
            var path = c.Request.Url.AbsolutePath;
            var body = await new StreamReader(c.Request.InputStream).ReadToEndAsync();
            // The count is read under the same lock as the add, so each request gets its own sid,
            // numbered from 1 in arrival order.
            int n;
            lock (Seen)
            {
                Seen.Add((path, c.Request.Headers["Cookie"], body));
                n = Seen.Count;
            }
            var reply = Encoding.UTF8.GetBytes("body of " + path);
            // The header is set before any body is written, since response headers can no longer
            // change once the body has started.
            c.Response.AppendHeader("Set-Cookie", "sid=" + n);
            if (path == "/missing") c.Response.StatusCode = 404;
            if (path == "/broken") c.Response.StatusCode = 500;
            if (path == "/img.png") reply = Png;
            // A /hang answer waits for Hold or at most 90 s, then replies with the PNG only if
            // Hold came first.
            if (path == "/hang" && await Task.WhenAny(Hold.Task, Task.Delay(90000)) == Hold.Task) reply = Png;
            await c.Response.OutputStream.WriteAsync(reply);
            c.Response.Close();
        }

        public void Dispose()
        {
            // Releasing Hold lets pending /hang answers finish before the listener closes.
            Hold.TrySetResult();
            listener.Close();
        }
    }

    [Fact]
    public void PostSendsTheFieldsCallsBackWithTheBodyAndSendsBackTheFirstReplysCookie()
    {
        StartGame();
        using var server = new Server();
        var bodies = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            // Each post is waited out, so the three arrive in order and the first reply's cookie
            // is there for the second.
            Http.inst.HttpPost(server.Url + "ok", bodies.Add, Fields);
            Wait(3);
        }
        Assert.Equal(new[] { "body of /ok", "body of /ok", "body of /ok" }, bodies);
        // The second reply's sid=2 is not kept: that post already carried a cookie.
        Assert.Equal(new[] { ("/ok", (string)null, "user=tom&score=12"), ("/ok", "sid=1", "user=tom&score=12"), ("/ok", "sid=1", "user=tom&score=12") },
            server.Seen);
    }

    [Fact]
    public void PostWithAnotherStatusOnlyPrintsTheCodeAndKeepsNoCookie()
    {
        StartGame();
        using var server = new Server();
        var bodies = new List<string>();
        Http.inst.HttpPost(server.Url + "broken", bodies.Add, Fields);
        Wait(3);
        Assert.Contains("http error:500", Log);
        Assert.Empty(bodies);

        Http.inst.HttpPost(server.Url + "ok", bodies.Add, Fields);
        Wait(3);
        // A 500 reply's cookie is not kept, so the next post carries none.
        Assert.Null(server.Seen[1].cookie);
        Assert.Equal(new[] { "body of /ok" }, bodies);
    }

    [Fact]
    public void GetCallsSuccessOrFailWithTheBodyAndPrintsAFailureWithoutFail()
    {
        StartGame();
        using var server = new Server();
        var got = new List<string>();
        var failed = new List<string>();
        Http.inst.HttpGet(server.Url + "ok", got.Add, failed.Add);
        Http.inst.HttpGet(server.Url + "missing", got.Add, failed.Add);
        // With no fail callback the failing body is printed to the console, which the test's log
        // captures.
        Http.inst.HttpGet(server.Url + "broken", got.Add);
        Wait(3);
        Assert.Equal(new[] { "body of /ok" }, got);
        Assert.Equal(new[] { "body of /missing" }, failed);
        Assert.Contains("body of /broken" + Environment.NewLine, Log);
    }

    [Fact]
    public void DownloadImgGivesASpriteAsLargeAsThePngOrLogsAnErrorWithoutCallingBack()
    {
        StartGame();
        using var server = new Server();
        var sprites = new List<Sprite>();
        Http.inst.DownloadImg(server.Url + "img.png", sprites.Add);
        Http.inst.DownloadImg(server.Url + "missing", sprites.Add);
        Wait(3);
        var sprite = Assert.Single(sprites);
        Assert.Equal(new Rect(0, 0, 37, 21), sprite.rect);
        // The sprite spans the whole 37 x 21 texture, with its pivot at the bottom-left corner.
        Assert.Equal(Vector2.zero, sprite.pivot);
        Assert.Contains("Download img error:404", Log);
    }

    [Fact]
    public void DownloadImgGivesNullAfterGiveUpTimeWhileANegativeOneWaitsLonger()
    {
        StartGame();
        using var server = new Server();
        var quick = new List<Sprite>();
        var patient = new List<Sprite>();
        // A give-up time of 1 ends that download after about 1 s with a null sprite, while -1
        // keeps waiting for the reply.
        Http.inst.DownloadImg(server.Url + "hang", quick.Add, 1);
        Http.inst.DownloadImg(server.Url + "hang", patient.Add, -1);
        Wait(0.9f);
        Assert.Empty(quick);
        Wait(0.2f);
        Assert.Equal(new Sprite[] { null }, quick);
        Assert.Contains("Download img error:OverTime", Log);

        Wait(2);
        Assert.Empty(patient);
        // Releasing the hold answers both hung requests; the download that gave up must not call
        // back a second time.
        server.Hold.SetResult();
        Wait(3);
        Assert.NotNull(Assert.Single(patient));
        Assert.Single(quick);
    }
}
