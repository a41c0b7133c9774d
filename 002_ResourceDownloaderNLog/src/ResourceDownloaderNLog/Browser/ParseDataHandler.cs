using System;
using System.IO;
using System.Net;
using System.Text;
using Global.Browser;

namespace ResourceDownloader.Browser
{
    // Выполняет HTTP GET по ParseData и хранит ответ
    public class ParseDataHandler
    {
        public ParseData data;

        private bool _netErr;
        private string _statusText = string.Empty;
        private string _result = string.Empty;
        private string _resultBroken = string.Empty;
        private byte[] _bytes;
        private int _respCode;

        public ParseData Settings() => data;
        public bool NetErrExists() => _netErr;
        public string GetStatusText() => _statusText;
        public string GetResult() => _result;
        public string GetResultBroken() => _resultBroken;
        public byte[] GetResultInBytes() => _bytes;
        public int GetRespCode() => _respCode;

        public void Run()
        {
            HttpWebResponse response;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(data.TargetAddress);
                request.Timeout = request.ReadWriteTimeout = data.Timeout;
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                response = (HttpWebResponse)e.Response;
            }
            catch (Exception)
            {
                _netErr = true;
                return;
            }

            using (response)
            {
                _respCode = (int)response.StatusCode;
                if (_respCode < 200 || _respCode > 299)
                    _statusText = string.Format("{0} {1}", _respCode, response.StatusDescription);
                var encoding = Encoding.UTF8;
                try
                {
                    if ((response.ContentType ?? string.Empty).IndexOf("charset=", StringComparison.OrdinalIgnoreCase) >= 0)
                        encoding = Encoding.GetEncoding(response.CharacterSet);
                }
                catch (ArgumentException)
                {
                }

                var body = new MemoryStream();
                var completed = false;
                try
                {
                    response.GetResponseStream().CopyTo(body);
                    completed = true;
                }
                catch (Exception)
                {
                }
                _bytes = body.ToArray();
                _resultBroken = encoding.GetString(_bytes);
                if (completed)
                    _result = _resultBroken;
            }
        }
    }
}
