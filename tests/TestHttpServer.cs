using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Program.Tests
{
    // Local HTTP server for the tests: records each request and answers with the handler's reply.
    public sealed class TestHttpServer : IDisposable
    {
        public sealed class Request
        {
            public string Path;
            public string Authorization;
            public string ContentType;
            public byte[] Body;
            public string Text => Encoding.UTF8.GetString(Body);
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<Request, (int, string)> _handler;

        public BlockingCollection<Request> Requests { get; } = new BlockingCollection<Request>();
        public string Url { get; }
        public string ReplyContentType { get; set; } = "text/html; charset=utf-8";

        public TestHttpServer(Func<Request, (int, string)> handler)
        {
            _handler = handler;
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            Url = "http://localhost:" + port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                var request = new Request
                {
                    Path = context.Request.Url.AbsolutePath,
                    Authorization = context.Request.Headers["Authorization"],
                    ContentType = context.Request.ContentType,
                    Body = body.ToArray(),
                };
                Requests.Add(request);
                var (status, text) = _handler(request);
                var bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
                context.Response.StatusCode = status;
                context.Response.ContentType = ReplyContentType;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public Request Next(int seconds = 20)
        {
            return Requests.TryTake(out var request, TimeSpan.FromSeconds(seconds)) ? request : null;
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
