// Stand-in for the bot store SOAP server that BotLoader talks to (the real one is the
// vendor's service). It keeps bots in memory and answers the three operations over
// BasicHttpBinding at the address it is started with.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using CyneRex.ProjectPublications.BotStoreServiceReference;

namespace BotStoreStub
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public sealed class BotStoreServer : IBotStoreSoap, IDisposable
    {
        private readonly List<BotInfo> _bots = new List<BotInfo>();
        private readonly Dictionary<int, string> _contents = new Dictionary<int, string>();
        private readonly string _token;
        private readonly ServiceHost _host;

        public BotStoreServer(string url, string token)
        {
            _token = token;
            _host = new ServiceHost(this, new Uri(url));
            _host.AddServiceEndpoint(typeof(IBotStoreSoap), new BasicHttpBinding(), string.Empty);
            _host.Open();
        }

        public IReadOnlyDictionary<int, string> Contents => _contents;

        private void Authorize(string token)
        {
            if (token != _token)
                throw new FaultException("Access denied");
        }

        public BotInfo[] GetBotList(string host, string token)
        {
            Authorize(token);
            lock (_bots)
                return _bots.ToArray();
        }

        public string CreateBot(string host, string token, string botName, string fileName, string comment)
        {
            Authorize(token);
            lock (_bots)
            {
                var bot = new BotInfo { Id = _bots.Count + 1, Name = botName, FileName = fileName, Comment = comment };
                _bots.Add(bot);
                return bot.Id.ToString();
            }
        }

        public string UploadBotContent(string host, string token, int botId, string botContent, string comment)
        {
            Authorize(token);
            lock (_bots)
            {
                if (_bots.All(bot => bot.Id != botId))
                    return "Bot not found";
                _contents[botId] = botContent;
                return "OK";
            }
        }

        public void Dispose()
        {
            _host.Close();
        }
    }
}
