/*
 * Holds one network adapter's settings as plain fields and works out which of its gateways sits on
 * the same network as one of its own addresses. Both methods cut each gateway back to its last dot
 * and test whether any IP string contains that prefix. The array fields start empty, so the loops
 * run with no null checks.
 */
using System;
using System.Linq;

namespace fenterel
{
  internal  class Cls_网卡类
    {
       public string Caption = "";
        public string ServiceName = "";
        public string MACAddress = "";


        public string[] IPAddress=new string[0];
        public string[] IPSubnet = new string[0];
        public string[] DefaultIPGateway = new string[0];
        public string[] DNSServerSearchOrder = new string[0];


        public bool 网关和IP一致()
        {
            bool isgetway = false;
            foreach (string ip in DefaultIPGateway)
            {
                bool isip = false;
                string getway = ip.Substring(0, ip.LastIndexOf(".") + 1);


              
                foreach (string wip in IPAddress)
                {
                    if (wip.Contains(getway))
                    {

                        isip = true;
                        break;
                    }
                }
                if (isip)
                {
                    isgetway = true;
                    break;

                }

            }
            return isgetway;

        }

        /// <summary>
        /// A single gateway is returned unchecked. With several, the first one whose prefix matches
        /// an IP wins. If none match, the first gateway is used. An empty gateway list returns "".
        /// </summary>
        public string 获取正确网关()
        {
            if (DefaultIPGateway.Length==1)
            {
               return DefaultIPGateway[0];
            }
            string getway = "";
            foreach (string ip in DefaultIPGateway)
            {
                bool isip = false;
                string prefix = ip.Substring(0, ip.LastIndexOf(".") + 1);



                foreach (string wip in IPAddress)
                {
                    if (wip.Contains(prefix))
                    {

                        isip = true;
                        break;
                    }
                }
                if (isip)
                {

                    getway = ip;
                    break;

                }

            }
            if (getway == ""&& DefaultIPGateway.Length > 1)
            {
                return DefaultIPGateway[0];
            }
            return getway;

        }





    }
}
