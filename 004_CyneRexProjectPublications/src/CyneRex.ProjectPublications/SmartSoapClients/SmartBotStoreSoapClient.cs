using System.ServiceModel;
using System.Threading.Tasks;
using CyneRex.ProjectPublications.BotStoreServiceReference;

namespace CyneRex.ProjectPublications.SmartSoapClients
{
    // Клиент службы магазина ботов (SOAP 1.1 по HTTP) с асинхронными вызовами
    public class SmartBotStoreSoapClient
    {
        private readonly ChannelFactory<IBotStoreSoap> _factory;

        public SmartBotStoreSoapClient(string url)
        {
            _factory = new ChannelFactory<IBotStoreSoap>(new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, new EndpointAddress(url));
        }

        public Task<BotInfo[]> GetBotListAsync(string host, string token)
        {
            return Task.Run(() => _factory.CreateChannel().GetBotList(host, token));
        }

        public Task<string> CreateBotAsync(string host, string token, string botName, string fileName, string comment)
        {
            return Task.Run(() => _factory.CreateChannel().CreateBot(host, token, botName, fileName, comment));
        }

        public Task<string> UploadBotContentAsync(string host, string token, int botId, string botContent, string comment)
        {
            return Task.Run(() => _factory.CreateChannel().UploadBotContent(host, token, botId, botContent, comment));
        }
    }
}
