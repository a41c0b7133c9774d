using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using CyneRex.OpenMetrics.Amplitude;
using CyneRex.OpenMetrics.Autorization;
using CyneRex.OpenMetrics.Metrics;
using CyneRex.OpenMetrics.Otlp;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using OpenMetrics.Meters;
using OpenMetrics.Metrics;
using OpenTelemetry.Metrics;
using Xunit;

namespace Program.Tests
{
    [CollectionDefinition("registry", DisableParallelization = true)]
    public class RegistryCollection
    {
    }

    [Collection("registry")]
    public class OpenMetricsTests : IDisposable
    {
        private const string AuthKey = @"Software\CyneRex\zn_auth_infoasna";

        private sealed class StaticInfo : IAmplitudeStaticInfo
        {
            public string UserId => "user-1";
            public string ProductId => "p1";
            public string ProductName => "Product";
            public string ProductLocale => "ru";
            public string AppVersion => "1.0";
            public string Platform => "Windows";
            public string OsName => "Windows";
            public string OsVersion => "10";
            public string Language => "ru";
        }

        public OpenMetricsTests()
        {
            using var key = Registry.CurrentUser.CreateSubKey(AuthKey);
            key.SetValue("Login", "john@example.com");
            key.SetValue("PasswordHash", "hash-1");
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(AuthKey, false);
        }

        private static string Jwt(DateTime expires)
        {
            return new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken("idp", "metrics", new[] { new Claim("sub", "john") }, null, expires));
        }

        private static string CounterFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "zn_auth_infoasna", "metrics", "amplitude", "daily_counter.dat");

        private static void SetUploadedToday(int count)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(CounterFile));
            File.WriteAllBytes(CounterFile, BitConverter.GetBytes(count));
        }

        private static (ServiceProvider, IAmplitudeProducer, IHostedService) Amplitude(TestHttpServer server, Action<IServiceCollection> configure = null)
        {
            var services = new ServiceCollection().AddLogging().AddSingleton<IAmplitudeStaticInfo, StaticInfo>();
            services.UseAmplitudeMetricsServices();
            services.AddHttpClient("EventUploader").ConfigureHttpClient(client => client.BaseAddress = new Uri(server.Url + "2/httpapi"));
            configure?.Invoke(services);
            var provider = services.BuildServiceProvider();
            return (provider, provider.GetRequiredService<IAmplitudeProducer>(), provider.GetServices<IHostedService>().Single());
        }

        private static string[] EventTypes(TestHttpServer.Request request)
        {
            return JObject.Parse(request.Text)["events"].Select(e => (string)e["event_type"]).OrderBy(x => x).ToArray();
        }

        [Fact]
        public async Task Amplitude_events_are_posted_as_batch()
        {
            SetUploadedToday(0);
            using var server = new TestHttpServer(r => (200, "{}"));
            var (provider, producer, worker) = Amplitude(server);
            producer.SendMessage("OpenProject", new Dictionary<string, object> { { "name", "p" } });
            producer.SendMessage("OpenTool", null);
            await worker.StartAsync(CancellationToken.None);

            var request = server.Next();
            await worker.StopAsync(CancellationToken.None);
            provider.Dispose();
            Assert.Equal("/2/httpapi", request.Path);
            var batch = JObject.Parse(request.Text);
            Assert.Equal("<amplitude-api-key>", (string)batch["api_key"]);
            Assert.Equal(new[] { "OpenProject", "OpenTool" }, EventTypes(request));
            Assert.Equal("p", (string)batch["events"][0]["event_properties"]["name"]);
            Assert.Equal("user-1", (string)batch["events"][0]["user_id"]);
            Assert.Equal("Product", (string)batch["events"][0]["user_properties"]["product_name"]);
        }

        [Fact]
        public async Task Amplitude_daily_limit_keeps_only_exempt_events()
        {
            SetUploadedToday(999);
            using var server = new TestHttpServer(r => (200, "{}"));
            var (provider, producer, worker) = Amplitude(server);
            producer.SendMessage("OpenProject", null);
            producer.SendMessage("OpenTool", null);
            producer.SendMessage("KeepAlive", null);
            await worker.StartAsync(CancellationToken.None);

            var request = server.Next();
            await worker.StopAsync(CancellationToken.None);
            provider.Dispose();
            Assert.Equal(new[] { "KeepAlive", "OpenProject" }, EventTypes(request));
            Assert.Equal(1000, BitConverter.ToInt32(File.ReadAllBytes(CounterFile), 0));
        }

        [Fact]
        public async Task Amplitude_stops_after_repeated_failures()
        {
            SetUploadedToday(0);
            using var server = new TestHttpServer(r => (500, "down"));
            var (provider, producer, worker) = Amplitude(server, s => s.Configure<BackoffSettings>(o => { o.InitialDelay = 1; o.MaxDelay = 1; o.MaxFailures = 2; }));
            producer.SendMessage("OpenProject", null);
            await worker.StartAsync(CancellationToken.None);
            Assert.NotNull(server.Next());
            producer.SendMessage("OpenTool", null);
            Assert.NotNull(server.Next());
            producer.SendMessage("OpenBlock", null);
            Assert.Null(server.Next(3));
            provider.Dispose();
        }

        [Fact]
        public async Task OAuth_token_is_fetched_with_stored_login_and_cached()
        {
            var token = Jwt(DateTime.UtcNow.AddHours(1));
            using var server = new TestHttpServer(r => (200, "{\"access_token\":\"" + token + "\"}"));
            var provider = new ServiceCollection().AddLogging().AddOAuth(() => server.Url).BuildServiceProvider();
            var generator = provider.GetRequiredService<ITokenGenerator>();

            Assert.Equal(token, await generator.GetToken());
            Assert.Equal(token, await generator.GetToken());
            var request = JObject.Parse(server.Next().Text);
            Assert.Equal("johnexample.com", (string)request["login"]);
            Assert.Equal("hash-1", (string)request["password_hash"]);
            Assert.Null(server.Next(1));
        }

        [Fact]
        public async Task OAuth_gives_up_after_ten_failures()
        {
            using var server = new TestHttpServer(r => (500, "down"));
            var generator = new ServiceCollection().AddLogging().AddOAuth(() => server.Url).BuildServiceProvider().GetRequiredService<ITokenGenerator>();
            for (var i = 0; i < 13; i++)
                Assert.Null(await generator.GetToken());
            Assert.Equal(11, server.Requests.Count);
        }

        [Fact]
        public void Otlp_metrics_are_exported_with_bearer_token()
        {
            var token = Jwt(DateTime.UtcNow.AddHours(1));
            using var idp = new TestHttpServer(r => (200, "{\"access_token\":\"" + token + "\"}"));
            using var collector = new TestHttpServer(r => (200, string.Empty));
            var services = new ServiceCollection().AddLogging().AddOAuth(() => idp.Url).AddOtlpAuth()
                .AddOtlpMetrics(() => collector.Url + "v1/metrics", builder => { });
            using var provider = services.BuildServiceProvider();
            var meters = provider.GetRequiredService<MeterProvider>();

            DiagnosticsSoftwareMetrics.Tool.Add(1);
            Assert.True(meters.ForceFlush(10000));
            var request = collector.Next();
            Assert.Equal("/v1/metrics", request.Path);
            Assert.Equal("Bearer " + token, request.Authorization);
            Assert.Equal("application/x-protobuf", request.ContentType);
        }

        [Fact]
        public async Task Otlp_request_is_not_sent_without_token()
        {
            using var idp = new TestHttpServer(r => (500, "down"));
            using var collector = new TestHttpServer(r => (200, string.Empty));
            var provider = new ServiceCollection().AddLogging().AddOAuth(() => idp.Url).AddOtlpAuth().BuildServiceProvider();
            var client = provider.GetRequiredService<IHttpClientFactory>().CreateClient("OtlpMetricExporter");

            Assert.True((await client.GetAsync(collector.Url)).IsSuccessStatusCode);
            Assert.Null(collector.Next(1));
        }

        [Fact]
        public void Static_info_user_is_the_stored_login()
        {
            var info = new ServiceCollection().AddMetricsStaticInfo().BuildServiceProvider().GetRequiredService<IMetricsStaticInfo>();
            Assert.Equal("john@example.com", info.UserId);
        }

        [Fact]
        public void Embedded_resource_is_found_under_the_assembly_prefix()
        {
            using var stream = ResourceLocator.FindResourceStream(typeof(ITokenGenerator).Assembly);
            Assert.NotNull(stream);
        }
    }
}
