using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Threading;
using CommonTypes;
using Global.Browser;
using Xunit;

namespace Program.Tests
{
    public class DownloaderTests
    {
        private static readonly DirectoryInfo TestDir = new DirectoryInfo(Path.GetDirectoryName(new Uri(typeof(DownloaderTests).Assembly.CodeBase).LocalPath));

        private static readonly string Root = TestDir.Parent.Parent.Parent.Parent.FullName;

        private static readonly string ExePath = Path.Combine(Root, "002_ResourceDownloaderNLog", "bin", TestDir.Parent.Name, "net48", "ResourceDownloader.exe");

        private static Process Start(string args)
        {
            return Process.Start(new ProcessStartInfo("xvfb-run", "-a -s -noreset mono \"" + ExePath + "\" " + args) { UseShellExecute = false, RedirectStandardOutput = true });
        }

        private static IResourceDownloadController Connect(int version)
        {
            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None) { TransferMode = TransferMode.Streamed, MaxReceivedMessageSize = int.MaxValue, OpenTimeout = TimeSpan.FromSeconds(2) };
            var factory = new ChannelFactory<IResourceDownloadController>(binding, "net.pipe://localhost/downloader." + version);
            for (var i = 0; ; i++)
            {
                var client = factory.CreateChannel();
                try
                {
                    client.IsAlive();
                    Thread.Sleep(100);
                    return client;
                }
                catch (Exception) when (i < 30)
                {
                    Thread.Sleep(500);
                }
            }
        }

        // Mono's streamed named pipes need the previous reply to be finished before the next call.
        private static T Pause<T>(T reply)
        {
            Thread.Sleep(100);
            return reply;
        }

        private static (string, byte[], int, bool) Wait(IResourceDownloadController client, int index)
        {
            string text = null; byte[] bytes = null; int code = 0; bool timeout = false;
            while (!Pause(client.GetResult(index, ref text, ref bytes, ref code, ref timeout)))
            {
            }
            return (text, bytes, code, timeout);
        }

        [Fact]
        public void Downloader_serves_pages_over_named_pipe_and_ends_with_its_parent()
        {
            using var server = new TestHttpServer(r => r.Path == "/missing" ? (404, "no page") : (200, "page " + r.Path));
            using var plain = new TestHttpServer(r => (200, "Привет мир")) { ReplyContentType = "text/plain" };
            var parent = Process.Start("sleep", "600");
            var trash = Path.Combine(Path.GetTempPath(), "rd-trash-" + Guid.NewGuid());
            var version = new Random().Next(1000, 9999);
            var downloader = Start("--customSettingsRoot \"" + Path.Combine(Root, "002_ResourceDownloaderNLog", "Settings") + "\" " + version + " " + parent.Id + " " + trash);
            try
            {
                var client = Connect(version);
                Assert.True(Directory.Exists(trash + "\\"));

                var first = Pause(client.Download(new ParseData { TargetAddress = server.Url + "one", Timeout = 10000, NeedReturnResultBytes = true }));
                var second = Pause(client.Download(new ParseData { TargetAddress = server.Url + "two", Timeout = 10000 }));
                var missing = Pause(client.Download(new ParseData { TargetAddress = server.Url + "missing", Timeout = 10000 }));
                var unreachable = Pause(client.Download(new ParseData { TargetAddress = "http://localhost:1/", Timeout = 10000 }));
                var utf8 = Pause(client.Download(new ParseData { TargetAddress = plain.Url, Timeout = 10000 }));

                var one = Wait(client, first);
                Assert.Equal("page /one", one.Item1);
                Assert.Equal("page /one", System.Text.Encoding.UTF8.GetString(one.Item2));
                Assert.Equal(200, one.Item3);
                Assert.False(one.Item4);
                var two = Wait(client, second);
                Assert.Equal(("page /two", (byte[])null, 200), (two.Item1, two.Item2, two.Item3));
                Assert.Equal("404 Not Found\nno page", Wait(client, missing).Item1);
                var none = Wait(client, unreachable);
                Assert.Equal((string.Empty, (byte[])null, 0), (none.Item1, none.Item2, none.Item3));
                Assert.Equal("Привет мир", Wait(client, utf8).Item1);
            }
            finally
            {
                parent.Kill();
            }
            Assert.True(downloader.WaitForExit(20000));
        }

        [Fact]
        public void Downloader_without_settings_root_exits()
        {
            var downloader = Start("7");
            Assert.True(downloader.WaitForExit(20000));
            Assert.Contains("AppSettings arguments not passed", downloader.StandardOutput.ReadToEnd());
        }
    }
}
