/*
 * Plain data shapes for an adapter, with each address wrapped in an IP地址 object. They hold no
 * behaviour, and the reference fields start as null.
 */
using System.Collections.Generic;

namespace fenterel
{
    public class IP地址
    {
        public string IP;


    }
    public class 网卡
    {
        public string Description;
        public string SettingID;
        public string EnableDHCP;




        public List<IP地址> IPAddress;
        public List<IP地址> IPSubnet;
        public List<IP地址> DefaultIPGateway;
        public List<ushort> GatewayCostMetric;
        public uint IPConnectionMetric;
        public List<IP地址> Dns;

      public   int NetConnectionStatus;

    }
}
