using System;
using System.ServiceModel;

namespace Global.WcfHelpers
{
    public class HostInfo
    {
        public Uri[] HostAdresses { get; set; }
        public Type HostType { get; set; }
        public string[] EndPointAdresses { get; set; }
        public Type EndPointType { get; set; }
        public TimeSpan CloseTimeout { get; set; }
        public TimeSpan ReceiveTimeout { get; set; }
        public TimeSpan SendTimeout { get; set; }
        public int MaxConnections { get; set; }
    }

    public static class WcfHelper
    {
        // Открывает хост службы на именованных каналах; Mono поддерживает их только в режиме Streamed
        public static bool CreateHost(ref ServiceHost host, ref NetNamedPipeBinding binding, HostInfo info)
        {
            binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None)
            {
                TransferMode = TransferMode.Streamed,
                CloseTimeout = info.CloseTimeout,
                ReceiveTimeout = info.ReceiveTimeout,
                SendTimeout = info.SendTimeout,
                MaxConnections = info.MaxConnections,
                MaxReceivedMessageSize = int.MaxValue,
            };
            host = new ServiceHost(info.HostType, info.HostAdresses);
            foreach (var address in info.EndPointAdresses)
                host.AddServiceEndpoint(info.EndPointType, binding, address);
            host.Open();
            return host.State == CommunicationState.Opened;
        }
    }
}
