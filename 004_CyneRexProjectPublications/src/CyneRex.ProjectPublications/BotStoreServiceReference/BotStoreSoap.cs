using System.Runtime.Serialization;
using System.ServiceModel;

namespace CyneRex.ProjectPublications.BotStoreServiceReference
{
    // Контракт SOAP-службы магазина ботов
    [ServiceContract(Namespace = "http://cynerex.com/BotStore")]
    public interface IBotStoreSoap
    {
        [OperationContract]
        BotInfo[] GetBotList(string host, string token);

        [OperationContract]
        string CreateBot(string host, string token, string botName, string fileName, string comment);

        [OperationContract]
        string UploadBotContent(string host, string token, int botId, string botContent, string comment);
    }

    [DataContract(Namespace = "http://cynerex.com/BotStore")]
    public class BotInfo
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string Comment { get; set; }
    }
}
