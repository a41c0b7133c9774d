using System.ServiceModel;
using Global.Browser;

namespace CommonTypes
{
    // Контракт службы загрузки страниц (net.pipe://localhost/downloader.VERSION)
    [ServiceContract]
    public interface IResourceDownloadController
    {
        [OperationContract]
        int Download(ParseData data);

        [OperationContract]
        int DownloadViaBrowser(ParseData data);

        [OperationContract]
        bool GetResult(int index, ref string result, ref byte[] bytes, ref int respCode, ref bool timeoutExpired);

        [OperationContract]
        bool SetParent(int pid);

        [OperationContract]
        bool SetFolder(string path);

        [OperationContract]
        void SetThreadCount(int count);

        [OperationContract]
        void IsAlive();
    }
}
