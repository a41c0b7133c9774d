using System.Runtime.Serialization;

namespace Global.Browser
{
    // Задание на загрузку страницы
    [DataContract]
    public class ParseData
    {
        [DataMember]
        public string TargetAddress { get; set; }

        // Таймаут запроса, мс
        [DataMember]
        public int Timeout { get; set; }

        [DataMember]
        public bool NeedReturnResultBytes { get; set; }

        // Что вернуть клиенту
        [DataMember]
        public ZLBrowserPage.ResultType Responce { get; set; }

        [DataMember]
        public int Index { get; set; }
    }

    public class ZLBrowserPage
    {
        public enum ResultType
        {
            // Статус (если ответ не 2xx) и полностью загруженная страница
            Result,
            // То, что успело загрузиться, даже если загрузка оборвалась
            ResultBroken,
            // Статус и то, что успело загрузиться
            Mixed,
        }
    }
}
