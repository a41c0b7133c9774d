using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using App.MessageBoxes;
using BotStoreStub;
using CyneRex.ProjectPublications;
using CyneRex.ProjectPublications.SmartSoapClients;
using Licensing;
using Licensing2;
using Xunit;

namespace Program.Tests
{
    public class PublicationsTests
    {
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void Hardware_id_is_five_hex_groups_and_stable()
        {
            var id = LicenseManager2.GetHardwareId();
            Assert.Matches(new Regex("^[0-9A-F]{4}(-[0-9A-F]{4}){4}$"), id);
            Assert.Equal(id, LicenseManager2.GetHardwareId());
            Assert.Matches(new Regex("^([0-9A-F]{4}-){4}[0-9A-F]{4}$"), LicenseManager2.BuildStatusCode(true, false, true, false));
        }

        [Fact]
        public void Foreign_key_is_rejected_and_keys_compare_without_dashes()
        {
            Assert.False(LicenseManager2.IsValidKey("ABCD-EF01-2345-6789-ABCD"));
            Assert.False(LicenseManager2.IsValidKey(LicenseManager2.GetHardwareId()));
            Assert.False(LicenseManager2.IsValidKey("short"));
            Assert.False(LicenseManager2.IsValidKey(null));
            Assert.True(LicenseManager2.MatchesKey("abcd-ef01-2345", "ABCDEF012345"));
            Assert.False(LicenseManager2.MatchesKey("abcd-ef01-2345", "ABCDEF012346"));
        }

        [Fact]
        public void Tampered_license_file_is_refused_with_error_event()
        {
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes("[License]\r\nIsValid=True\r\nLicenseMode=Full\r\n"));
            var errors = 0;
            LicenseManager2.ErrorHandler onError = (sender, e) => errors++;
            LicenseManager2.AddErrorHandler(onError);
            LicenseManager2.SetVerified(true);
            try
            {
                LicenseManager2.LoadLicenseFile(path);
            }
            finally
            {
                LicenseManager2.RemoveErrorHandler(onError);
            }
            Assert.False(LicenseManager2.GetVerified());
            Assert.Equal(1, errors);
            Assert.Equal(File.ReadAllBytes(path), LicenseManager2.GetLicenseData());
        }

        [Fact]
        public void Report_document_is_saved_and_read_back()
        {
            var report = new CollectionTypes.ReportDocument();
            var section = new CollectionTypes.ConfigSection("License", null);
            section.SetEntry("Edition", "Pro", "edition");
            section.SetEntry("MaxDevices", "3", null);
            report.CurrentSection().Add(section);
            var path = Path.GetTempFileName();
            report.SaveToFile(path);

            using var stream = File.OpenRead(path);
            var read = new CollectionTypes.ReportDocument(stream).CurrentSection().GetSectionByName("License");
            Assert.Equal("Pro", read.GetValue("Edition"));
            Assert.Equal("3", read.GetValue("MaxDevices"));
            Assert.Equal("edition", read.GetField(0).GetLabel());

            var saved = Path.GetTempFileName();
            CollectionTypes.SaveDataToFile(saved);
            Assert.True(File.Exists(saved));
        }

        [Fact]
        public void Rsa_signature_is_verified_and_tampering_detected()
        {
            using var rsa = new RSACryptoServiceProvider(1024);
            var data = Encoding.UTF8.GetBytes("licence data");
            var signature = rsa.SignData(data, new MD5CryptoServiceProvider());
            var keys = new CollectionTypes.ByteSource();
            keys.ParseKeyText(Convert.ToBase64String(new byte[32]) + "|" + rsa.ToXmlString(false));

            Assert.True(CollectionTypes.ByteSource.VerifySignature(keys.RsaProvider, data, signature));
            data[0] ^= 1;
            Assert.False(CollectionTypes.ByteSource.VerifySignature(keys.RsaProvider, data, signature));
        }

        [Fact]
        public void Message_box_shows_text_and_closes_on_button()
        {
            using var form = new MessageBoxForm { MessageBoxCaption = "Licence", MessageBoxText = "Trial has expired" };
            form.Show();
            Assert.Equal("Licence", form.Snag_Caption);
            Assert.Equal("Trial has expired", form.Snag_Text);
            form.Controls[0].Controls.OfType<Button>().Single().PerformClick();
            Assert.True(form.IsDisposed || !form.Visible);
        }

        [Fact]
        public async Task Bot_loader_creates_uploads_and_lists_bots_on_store()
        {
            var url = "http://localhost:" + FreePort() + "/BotStore";
            using var store = new BotStoreServer(url, "token-1");
            Environment.SetEnvironmentVariable("BOTSTORE_URL", url);
            Environment.SetEnvironmentVariable("BOTSTORE_HOST", "host-1");
            Environment.SetEnvironmentVariable("BOTSTORE_TOKEN", "token-1");

            var id = (await BotLoader.Instance.CreateBotAsync("Parser", "parser.xmlz", "first"));
            Assert.Equal("OK", (await BotLoader.Instance.UploadBotContentAsync(int.Parse(id), "<bot/>", "v1")));
            var bot = (await BotLoader.Instance.GetBotsAsync()).Single();
            Assert.Equal(("Parser", "parser.xmlz"), (bot.Name, bot.FileName));
            Assert.Equal("<bot/>", store.Contents[bot.Id]);

            var stranger = new SmartBotStoreSoapClient(url);
            await Assert.ThrowsAsync<FaultException>(() => stranger.GetBotListAsync("host-1", "wrong"));
        }
    }
}
