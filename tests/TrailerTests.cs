/*
 * Tests the trailer in the app info dialog. Opening it sets the description and the video URL, and
 * a loading mark shows until the stub player's prepare completes on a later frame. Once playing,
 * the play button and thumbnail hide. Pointing at the trailer shows the button only while the
 * connection check reports online and the video plays. The check is pointed at a local server by
 * setting the prefab's private checkUrl through reflection, and the old value is put back in
 * finally because later tests load the same prefab.
 */
using System.Net;
using System.Reflection;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

public class TrailerTests : SceneTest
{
    [Fact]
    public void TrailerLoadsWithTheAppsDescriptionThenPlaysFromItsButton()
    {
        Run("open AppInfoDialog Hello Music");
        Assert.Equal(Language.Get("hm-description"), Text("Description"));
        Assert.Equal("https://vendor.example/redirect/product-trailer-hello-music", Get<VideoPlayer>("Trailer").url);
        Assert.True(Shown("Loading"));
        Assert.False(Shown("Video Play Button"));

        // Any wait lets a later frame run, which completes the stub's prepare.
        Run("wait 0.1");
        Assert.False(Shown("Loading"));
        Assert.True(Shown("Video Play Button"));
        Run("click Video Play Button");
        Assert.True(Get<VideoPlayer>("Trailer").isPlaying);
        Assert.False(Shown("Video Play Button"));
        Assert.False(Shown("Thumbnail"));
    }

    [Fact]
    public void PointingShowsAndHidesTheButtonOnlyWhileOnlineAndPlaying()
    {
        // The check asks a server on this machine, which answers 404: any answer means online.
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        server.BeginAcceptTcpClient(result =>
        {
            using TcpClient client = server.EndAcceptTcpClient(result);
            client.GetStream().Write("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"u8);
        }, null);
        FieldInfo checkUrl = typeof(InternetConnectionCheck).GetField("checkUrl", BindingFlags.NonPublic | BindingFlags.Instance);
        InternetConnectionCheck prefab = Resources.Load<GameObject>("Dialogs/App Info Dialog").GetComponent<InternetConnectionCheck>();
        object url = checkUrl.GetValue(prefab);
        // Port 0 lets the system pick a free port, read back from LocalEndpoint.
        checkUrl.SetValue(prefab, "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/");
        try
        {
            Run("open AppInfoDialog Hello Music");
            InternetConnectionCheck check = Get<InternetConnectionCheck>("App Info Dialog(Clone)");
            // Up to 100 rounds: each wait advances the scene while the sleep gives the HTTP
            // request time to be answered.
            for (int i = 0; i < 100 && !check.isInternetAvailable; i++)
            {
                Run("wait 0.02");
                Thread.Sleep(50);
            }
            Assert.True(check.isInternetAvailable);
            // While paused, leaving the trailer keeps the play button visible.
            Run("leave Trailer");
            Assert.True(Shown("Video Play Button"));
            Run("click Video Play Button", "hover Trailer");
            Assert.True(Shown("Video Play Button"));
            Run("leave Trailer");
            Assert.False(Shown("Video Play Button"));

            // Going offline by hand makes hovering leave the button hidden, even though the video
            // still plays.
            check.isInternetAvailable = false;
            Run("hover Trailer");
            Assert.False(Shown("Video Play Button"));
        }
        finally
        {
            checkUrl.SetValue(prefab, url);
            server.Stop();
        }
    }

    [Fact]
    public void UnknownAppLeavesTheDescriptionAsItWas()
    {
        Run("open AppInfoDialog Other App");
        // An unknown app sets no description, so the text keeps the prefab's value, which is null
        // here.
        Assert.Null(Text("Description"));
    }
}
