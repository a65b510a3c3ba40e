/*
 * Builds a shared snapshot of the machine's network adapters from WMI queries, and rescans
 * whenever a NetworkChange event fires. 检查网卡 clears 网卡list and refills it in two passes. The first
 * pass reads IP-enabled Win32_NetworkAdapterConfiguration rows and keeps their IPv4 addresses,
 * masks, gateways with metrics, and DNS servers. The second pass adds Win32_NetworkAdapter rows
 * whose NetEnabled is false, each with a connection-status label and empty address lists. Readers
 * get a copy through L_网卡list under the same lock that the scan holds. Other helpers ping a host,
 * read a MAC address and enable adapters through WMI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;

namespace fenterel
{
    public class Cls_网络检测
    {
        /// <summary>
        /// Only 检查网卡 rewrites this list, and only while it holds obj网卡list, so outside code should
        /// read it through L_网卡list.
        /// </summary>
        private static List<网卡> 网卡list = new List<网卡>();

        /// <summary>
        /// Guards both the scan and the copy made by L_网卡list, so a reader never sees a half-filled
        /// list.
        /// </summary>
        private static object obj网卡list = new object();

        /// <summary>
        /// Set for the length of a scan, so a second trigger returns at once instead of waiting for
        /// the scan to finish.
        /// </summary>
        private static bool 检查网卡工作中 = false;

        public static List<网卡> L_网卡list
        {
            get
            {
                lock (obj网卡list)
                {
                    // ToList hands back a new list, so callers can enumerate it while a later scan
                    // clears and refills the original; the 网卡 objects themselves are shared.
                    return 网卡list.ToList();
                }
            }
        }

        /// <summary>
        /// Exceptions from the rescan are swallowed here, so they never leave the NetworkChange
        /// callback.
        /// </summary>
        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            try
            {
                检查网卡();
            }
            catch (Exception)
            {
                
            }
        }

        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            Console.WriteLine("IsAvailable  :  " + e.IsAvailable);
            检查网卡();
        }

        public static bool NetState()
        {
            try
            {
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Never blocks. If a scan is running, or a reader holds the lock, Monitor.TryEnter fails
        /// immediately and this call returns without rescanning.
        /// </summary>
        public static void 检查网卡()
        {
            if (检查网卡工作中 || !Monitor.TryEnter(obj网卡list)) return;
            检查网卡工作中 = true;
            try
            {

                try
                {
                    //IP是否启用
                    ManagementObjectCollection managementObjectCollection = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled=1").Get();
                    // The clear runs only after Get succeeds, so a failing query leaves the
                    // previous entries in place.
                    网卡list.Clear();
                    foreach (ManagementObject managementObject in managementObjectCollection)
                    {
                        // The WHERE clause already filters on IPEnabled. This test also skips rows
                        // with no Description, whose ToString would throw.
                        if (Convert.ToBoolean(managementObject["IPEnabled"]) && managementObject["Description"] != null)
                        {
                            网卡 wk = new 网卡();
                            wk.Description = managementObject["Description"].ToString(); //获取网络连接的描述信息

                            wk.SettingID = managementObject["SettingID"].ToString();
                            //智能过滤
                            if (!wk.Description.Contains("Bluetooth") && !wk.Description.Contains("Virtual"))
                            {
                                // The Bluetooth and Virtual filter above is case-sensitive.
                                // DHCPEnabled is stored as lowercase text, "true" or "false".
                                wk.EnableDHCP = managementObject["DHCPEnabled"].ToString().ToLower(); //获取网卡是否启用DHCP服务 ,没启用为false，启用了返回的为true
                                wk.IPAddress = managementObject["IPAddress"] == null ? new List<IP地址>() : (managementObject["IPAddress"] as string[]).Where(a => !a.Contains(":")).Select(a => new IP地址 { IP = a }).ToList();  //如果没启用那返回的是null,启用了返回ip数组
                                // Only masks containing a dot are kept, which drops IPv6 prefix
                                // entries such as "64".
                                wk.IPSubnet = managementObject["IPSubnet"] == null ? new List<IP地址>() : (managementObject["IPSubnet"] as string[]).Where(a => a.Contains(".")).Select(a => new IP地址 { IP = a }).ToList(); //如果没启用那返回的是null  ,启用了返回子网掩码数组      
                                // A missing metric becomes 0.
                                wk.IPConnectionMetric = (managementObject["IPConnectionMetric"] as uint?).GetValueOrDefault();
                                wk.DefaultIPGateway = new List<IP地址>();
                                wk.GatewayCostMetric = new List<ushort>();
                                if (managementObject["DefaultIPGateway"] != null)
                                {
                                    var gateways = managementObject["DefaultIPGateway"] as string[];
                                    var metrics = managementObject["GatewayCostMetric"] as ushort[];
                                    for (int i = 0; i < gateways.Length; i++)
                                    {
                                        var ip = gateways[i];
                                        if (ip.Contains(":")) continue;
                                        wk.DefaultIPGateway.Add(new IP地址 { IP = ip });
                                        if (metrics != null && metrics.Length > i)
                                            wk.GatewayCostMetric.Add(metrics[i]);
                                    }
                                }
                                // Unlike the address lists, DNS entries are not filtered, so IPv6
                                // servers are kept.
                                wk.Dns = managementObject["DNSServerSearchOrder"] == null ? new List<IP地址>() : (managementObject["DNSServerSearchOrder"] as string[]).Select(a => new IP地址 { IP = a }).ToList(); //获取DNS服务器地址，没启用为null，启用了返回的DNS数组
                                网卡list.Add(wk);
                            }
                        }
                    }
                }
                catch (Exception es)
                {
                    Console.WriteLine(es.Message);
                }

                try
                {
                    // The second pass covers adapters that are not enabled. Entries added above
                    // stay in the list.
                    ManagementObjectCollection managementObjectCollection = new ManagementObjectSearcher("SELECT * From Win32_NetworkAdapter Where NetEnabled = false").Get();
                    foreach (ManagementObject managementObject in managementObjectCollection)
                    {
                        网卡 Element = new 网卡();
                        Element.Description = managementObject["Name"].ToString();
                        // An entry is skipped if its Name matches Bluetooth or Virtual, or equals
                        // the Description of an entry already listed. This prevents the same
                        // adapter from appearing twice.
                        if (!(Element.Description.Contains("Bluetooth") || Element.Description.Contains("Virtual") || 网卡list.Any(a => a.Description == Element.Description)))
                        {
                            // If NetConnectionStatus is null, ToString throws. The catch below
                            // then ends this pass, and any remaining rows are skipped.
                            var wkStatus = managementObject["NetConnectionStatus"].ToString();
                            //网卡状态
                            if (wkStatus == "0")
                            {
                                // For these entries EnableDHCP holds a status label instead of
                                // "true" or "false". NetConnectionStatus is set only in this pass,
                                // which lets consumers tell the two kinds apart.
                                Element.EnableDHCP = "网卡被禁用";
                            }
                            else if (wkStatus == "1")
                            {
                                Element.EnableDHCP = "正在连接网络";
                            }
                            else if (wkStatus == "2")
                            {
                                Element.EnableDHCP = "网络连接正常";
                            }
                            else if (wkStatus == "3")
                            {
                                Element.EnableDHCP = "正在断开连接";
                            }
                            else if (wkStatus == "4")
                            {
                                Element.EnableDHCP = "网卡硬件不存在";
                            }
                            else if (wkStatus == "5")
                            {
                                Element.EnableDHCP = "网卡硬件不可用";
                            }
                            else if (wkStatus == "6")
                            {
                                Element.EnableDHCP = "网卡硬件故障";
                            }
                            else if (wkStatus == "7")
                            {
                                Element.EnableDHCP = "网线未插好";
                                // For status 7, the label is replaced when the lower-cased name
                                // contains wifi, wireless, wi-fi, 802.11n or remote.
                                if (Element.Description.ToLower().Contains("wifi") || Element.Description.ToLower().Contains("wireless") ||
                                   Element.Description.ToLower().Contains("wi-fi") || Element.Description.ToLower().Contains("802.11n") || Element.Description.ToLower().Contains("remote"))
                                {
                                    Element.EnableDHCP = "未连接wifi";
                                }
                            }
                            else if (wkStatus == "8")
                            {
                                Element.EnableDHCP = "网络连接正在认证";
                            }
                            else if (wkStatus == "9")
                            {
                                Element.EnableDHCP = "网络连接认证成功";
                            }
                            else if (wkStatus == "10")
                            {
                                Element.EnableDHCP = "网络连接认证失败";
                            }
                            else if (wkStatus == "11")
                            {
                                Element.EnableDHCP = "地址错误";
                            }
                            else if (wkStatus == "12")
                            {
                                Element.EnableDHCP = "需要凭据";
                            }
                            else
                                Element.EnableDHCP = "未知状态";
                            // Codes outside 0–12 get the fallback label, but the number is still
                            // stored.
                            Element.NetConnectionStatus = int.Parse(wkStatus);
                            // Address lists are set to empty for these entries, while Dns and
                            // GatewayCostMetric are not assigned here.
                            Element.IPAddress = new List<IP地址>();
                            Element.IPSubnet = new List<IP地址>();
                            Element.DefaultIPGateway = new List<IP地址>();
                            网卡list.Add(Element);
                        }
                    }
                }
                catch (Exception es)
                {
                    Console.WriteLine(es.Message);
                }
            }
            catch (Exception e)
            {
                
            }
            finally
            {
                // Cleared in finally, so a failure cannot block later scans. This point is reached
                // only after TryEnter succeeded, so Exit always releases a lock this thread holds.
                检查网卡工作中 = false;
                Monitor.Exit(obj网卡list);
            }
        }

        /// <summary>
        /// 启用网卡
        /// </summary>
        public static void 启用网卡()
        {
            // Calls Enable on each adapter the query returns. Exceptions from the query or the
            // method call reach the caller.
            ManagementObjectSearcher query = new ManagementObjectSearcher("Select * from Win32_NetworkAdapter where NetEnabled!=null ");
            foreach (ManagementObject obj in query.Get())
            {
                obj.InvokeMethod("Enable", null);
            }
        }

        /// <summary>
        /// Sends at most two echo requests, each with a 5000 ms timeout, so the call can block for
        /// about ten seconds. The first success returns its round-trip time in milliseconds; two
        /// failures or any exception return -1.
        /// </summary>
        public static long ping(string ip)
        {
            try
            {
                Ping ping = new Ping();
                PingReply pr = ping.Send(ip, 5000);
                if (pr.Status == IPStatus.Success)
                    return pr.RoundtripTime;
                pr = ping.Send(ip, 5000);
                if (pr.Status == IPStatus.Success)
                    return pr.RoundtripTime;
                return -1;
            }
            catch (Exception ex)
            {
                return -1;
            }

        }

        public static string GetMacAddress()
        {
            try
            {
                string macaddress = string.Empty;
                var wmi = new ManagementClass("Win32_NetworkAdapterConfiguration");
                foreach (var mo in wmi.GetInstances())
                {
                    // Each IP-enabled adapter overwrites the previous value, so the last one
                    // enumerated wins. The result is an empty string if no adapter qualifies, and
                    // "unknown" if anything throws.
                    if ((bool)mo["IPEnabled"])
                    {
                        macaddress = mo["MacAddress"].ToString();
                    }
                }

                return macaddress;
            }
            catch
            {
                return "unknown";
            }
        }


        /// <summary>
        /// The first scan runs before the handlers are attached, so events only trigger later
        /// rescans. The static events hold references to this instance through its handlers.
        /// </summary>
        public Cls_网络检测()
        {
            检查网卡();
            NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
            NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;
        }
    }
}
