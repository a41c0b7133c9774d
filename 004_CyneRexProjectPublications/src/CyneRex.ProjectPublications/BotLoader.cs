using System;
using System.Threading.Tasks;
using CyneRex.ProjectPublications.BotStoreServiceReference;
using CyneRex.ProjectPublications.SmartSoapClients;

namespace CyneRex.ProjectPublications
{
    /// <summary>
    /// Класс для загрузки и создания ботов через SmartBotStoreSoapClient
    /// </summary>
    public class BotLoader
    {
        private readonly string _host;
        private readonly string _token;
        private readonly SmartBotStoreSoapClient _client;

        private static readonly Lazy<BotLoader> _instance = new Lazy<BotLoader>(() => new BotLoader());
        public static BotLoader Instance => _instance.Value;

        /// <summary>
        /// Адрес службы магазина ботов, хост и токен берутся из переменных окружения
        /// BOTSTORE_URL, BOTSTORE_HOST и BOTSTORE_TOKEN
        /// </summary>
        private BotLoader()
        {
            _host = Environment.GetEnvironmentVariable("BOTSTORE_HOST");
            _token = Environment.GetEnvironmentVariable("BOTSTORE_TOKEN");
            _client = new SmartBotStoreSoapClient(Environment.GetEnvironmentVariable("BOTSTORE_URL"));
        }

        /// <summary>
        /// Асинхронно получает список ботов
        /// </summary>
        public async Task<BotInfo[]> GetBotsAsync()
        {
            return await _client.GetBotListAsync(_host, _token);
        }

        /// <summary>
        /// Асинхронно создает бота
        /// </summary>
        /// <param name="botName">Имя бота</param>
        /// <param name="fileName">Имя файла</param>
        /// <param name="comment">Комментарий</param>
        /// <returns>Результат операции</returns>
        public async Task<string> CreateBotAsync(string botName, string fileName, string comment)
        {
            return await _client.CreateBotAsync(_host, _token, botName, fileName, comment);
        }

        /// <summary>
        /// Асинхронно загружает содержимое бота
        /// </summary>
        /// <param name="botId">ID бота</param>
        /// <param name="botContent">Содержимое бота</param>
        /// <param name="comment">Комментарий к загрузке</param>
        /// <returns>Результат операции</returns>
        public async Task<string> UploadBotContentAsync(int botId, string botContent, string comment)
        {
            return await _client.UploadBotContentAsync(_host, _token, botId, botContent, comment);
        }
    }
}
