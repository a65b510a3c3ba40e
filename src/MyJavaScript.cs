/*
 * Provides host-side operations for the page loaded in frm_Main.webView. SYDJS pushes JSON to the
 * page through a global callback, finds a server over UDP, keeps a small name/value store in a
 * JSON file, launches system tools and forwards network changes. Those network changes go through
 * Cls_IP地址. It walks the WMI Win32_NetworkAdapterConfiguration instances with IP enabled, picks
 * them by SettingID, and calls EnableStatic, SetGateways, SetDNSServerSearchOrder or EnableDHCP.
 * Win32_NetworkAdapter is used to enable or disable whole adapters. Cls_IP地址 also keeps a static
 * list of Cls_网卡类 snapshots. ShowNetworkAdapterInfo fills it, and the report and adapter-choosing
 * methods read it, so that method has to run before them.
 */
using CefSharp;
using CefSharp.Internals;
using CefSharp.WinForms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace fenterel
{
    /// <summary>
    /// Keeps no state of its own apart from the static cookie file paths, so constructing and
    /// disposing it do nothing.
    /// </summary>
    public class SYDJS:IDisposable
    {
        public SYDJS()
        {
        }
        public void Dispose()
        {

        }

        /// <summary>
        /// Runs on a thread-pool task, and the caller does not wait for it. The json argument is
        /// pasted verbatim into the script as an expression, so it must already be valid
        /// JavaScript, for example a JSON object literal. The guard makes the call a no-op when the
        /// page has not defined window.sydsdk.callback. Exceptions are discarded.
        /// </summary>
        public async void 本地js通知(string json)
        {
            await Task.Run(() =>
            {
                try
                {
                    string js = string.Format("if(window.sydsdk && window.sydsdk.callback) sydsdk.callback({0});", json);
                    frm_Main.webView.ExecuteScriptAsync(js);
                }
                catch (Exception)
                {


                }
            });

          
        }
        public void 打开网址(string url)
        {

            if (!url.StartsWith("http"))
            {
                url = "http://" + url;
            }
            System.Diagnostics.Process.Start(url);
        }

        /// <summary>
        /// Both log methods only write the text to the process console.
        /// </summary>
        public void jslog(string msg = "")
        {
            Console.WriteLine(msg);
        }
        public void vuelog(string msg = "")
        {
            Console.WriteLine(msg);
        }

        public string getVer()
        {

            FileVersionInfo info = FileVersionInfo.GetVersionInfo(AppDomain.CurrentDomain.BaseDirectory + @"fenterel.exe");
            return info.FileVersion.Substring(2);
        }
        public string getOS()
        {
            return "windows";
        }

        public void webview重新加载()
        {
            // BeginInvoke queues the work on the browser control's UI thread, so the reload
            // happens after this method has returned.
            frm_Main.webView.BeginInvoke(new Action(() =>
            {
                string http = "http://" + CefSharpSchemeHandlerFactory.DomainName;


                // When 数据库/base.db3 is absent but 数据库/从机.db exists, the page is loaded with
                // wsclient=1. In every other case the plain index.html is loaded.
                if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"数据库/base.db3") && File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"数据库/从机.db"))
                {
                    frm_Main.webView.Load(  http + "/index.html?wsclient=1");
                }
                else
                {
                    frm_Main.webView.Load(  http + "/index.html");
                }


            }));

        }

        public string getServerIP()
        {

            string ip = "";
            try
            {
                System.Net.Sockets.UdpClient udpc = new System.Net.Sockets.UdpClient();
                System.Net.IPEndPoint RemoteIpEndPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
                udpc.Client.ReceiveTimeout = 100; //设置接受超时  
                System.Text.ASCIIEncoding ByteConvert = new System.Text.ASCIIEncoding();
                Byte[] sendBytes = ByteConvert.GetBytes("abcd");
                udpc.Send(sendBytes, sendBytes.Length, Environment.GetEnvironmentVariable("FENTEREL_SERVER_ADDRESS") ?? "255.255.255.255", 4705);

                // Receive waits at most the 100 ms ReceiveTimeout and fills RemoteIpEndPoint with
                // the sender of the first datagram. A timeout or any socket error lands in the
                // catch, and "" is returned.
                udpc.Receive(ref RemoteIpEndPoint);

                ip = RemoteIpEndPoint.Address.ToString();
            }
            catch (Exception)
            {
            }

            return ip;

        }
        public long ping(string ip)
        {
            return Cls_网络检测.ping(ip);
        }

        /// <summary>
        /// Serialises Cls_网络检测.L_网卡list into a JSON array string. When 重新监测 is true, 检查网卡 refreshes
        /// the list first. Any failure returns "[]".
        /// </summary>
        public string 获取网卡(bool 重新监测 = false)
        {
           

            JArray json = new JArray();
            try
            {

                if (重新监测)
                {
                    Cls_网络检测.检查网卡();
                }
              
                json = JArray.FromObject(Cls_网络检测.L_网卡list);

            }
            catch (Exception) { }

            return json.ToString();

        }

        /// <summary>
        /// The adapter is chosen by its WMI SettingID, compared case-insensitively. Its DNS order
        /// is cleared and DHCP is switched on.
        /// </summary>
        public void IP地址自动获取(string SettingID)
        {
            Cls_IP地址.EnableDHCP(SettingID);

        }
        public void 启用网卡(string Description)
        {
            Cls_IP地址.启用网卡(Description);
        }
        public void ip地址设置(string ip, string submask, string getway,string SettingID)
        {
            List<string> ips = new List<string>() { ip };
            List<string> Masks = new List<string>() { submask};
            if (!ip.Contains("192.168.123"))
            {
                ips.Add("192.168.123.10");
                Masks.Add("255.255.255.0");
            }
         
            Cls_IP地址.SetIPAddress(SettingID,  ips.ToArray(), Masks.ToArray(), new string[] { getway}, new string[] { "223.5.5.5", "223.6.6.6" }, null);
        }
        public void dns设置(	 string SettingID)
        {
            Cls_IP地址.SetDNS(SettingID, new string[] { "223.5.5.5", "223.6.6.6" });
        }
        /// <summary>
        /// ushort.Parse throws for text that is not a number or lies outside 0–65535 before the
        /// range checks run. "0" parses, then fails the lower bound. "1000" fails the upper bound.
        /// </summary>
        public void 网关设置(string SettingID, string ip, string metric)
        {
            ushort i = ushort.Parse(metric);
            if (i < 1)
            {
                throw new Exception("优先级错误,不能小于1!");
            }
            if (i > 999)
            {
                throw new Exception("优先级错误,不能大于999!");
            }
            Cls_IP地址.SetGetWay(SettingID, ip,  i);

        }
        /// <summary>
        /// Starts cmd.exe with the runas verb, which asks for elevation, to run "netsh int ip
        /// reset". /K keeps the console open, so WaitForExit blocks until the user closes that
        /// window.
        /// </summary>
        public void netreset()
        {
            Process pro = new Process();
            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = "cmd.exe";
            info.Arguments = "/K netsh int ip reset";
            info.Verb = "runas";
            pro.StartInfo = info;
         
            pro.Start();
          
            pro.WaitForExit();
            pro.Close();
          
        }

        public void 打开适配器设置()
        {
            // Opens the Network Connections control panel through shell32's Control_RunDLL.
            Process.Start("rundll32.exe", "shell32.dll,Control_RunDLL ncpa.cpl");
        }
        public string 获取系统所在磁盘()
        {
            // Upper-cases the systemdrive environment variable, for example "C:".
            return Environment.GetEnvironmentVariable("systemdrive").ToUpper();

        }
        public string 获取软件所在磁盘()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory;
            // Keeps everything before the first backslash of the base directory, so "d:\app\"
            // gives "D:". A path that starts with a backslash gives "".
            return path.Substring(0,path.IndexOf(@"\")).ToUpper(); 

        }
        public void 打开屏幕键盘()
        {
            // The sysnative alias lets a 32-bit process reach the 64-bit osk.exe past WOW64 file
            // redirection. The Windows folder is hard-coded as C:\WINDOWS.
            Process.Start(@"C:\WINDOWS\sysnative\osk.exe");
        }
        public string 选择保存路径() 
        {
            string 文件位置 = "";
            // Invoke runs the dialog synchronously on the main form's thread, so 文件位置 is already
            // set when the method returns. It stays "" if the user cancels.
            Program.frmMain.Invoke(new Action(() =>
            {
                System.Windows.Forms.FolderBrowserDialog fileDialog = new System.Windows.Forms.FolderBrowserDialog();
                if (fileDialog.ShowDialog(Program.frmMain) == DialogResult.OK)
                {
                    文件位置 = fileDialog.SelectedPath;
                }

            }));
            return 文件位置;

        }
        public void 打开文件夹(string path)
        {
            System.Diagnostics.Process.Start(path);

        }

        /// <summary>
        /// The cookie store is one JSON object file, 数据库/cookie.txt under the base directory,
        /// mapping names to string values. setCookie, getCookie and delCookie all share it.
        /// </summary>
        private static string cookiePath = AppDomain.CurrentDomain.BaseDirectory + "/数据库/";
        private static string cookieFile = cookiePath + "cookie.txt";
        /// <summary>
        /// Does a read-modify-write of the whole file. Content that fails to parse is replaced by
        /// an empty object, so the next set drops every other entry. All file errors are ignored.
        /// </summary>
        public void setCookie(string name, string value)
        {
            string text = "";
        
            try
            {
                if (!Directory.Exists(cookiePath))
                {
                    Directory.CreateDirectory(cookiePath);
                }
                if (File.Exists(cookieFile))
                {
                    text = File.ReadAllText(cookieFile);
                }

                JObject json = new JObject();
                try
                {
                    json = JObject.Parse(text);
                }
                catch (Exception)
                {
                }
                json[name] = value;

                File.WriteAllText(cookieFile, json.ToString());
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Returns "" when the file does not exist or any step throws. Otherwise the token for name
        /// goes through TryToString.
        /// </summary>
        public string getCookie(string name)
        {
            try
            {
                if (File.Exists(cookieFile))
                {
                   
                    string text = File.ReadAllText(cookieFile);
                    JObject json = new JObject();
                    try
                    {
                        json = JObject.Parse(text);
                    }
                    catch (Exception)
                    {
                    }
                    return json[name].TryToString();

                }

            }
            catch (Exception)
            {


            }
            return "";
        }
        /// <summary>
        /// Removes name and rewrites the file, with the same empty-object fallback for unreadable
        /// content. It always returns "".
        /// </summary>
        public string delCookie(string name)
        {
            try
            {
                if (File.Exists(cookieFile))
                {

                    string text = File.ReadAllText(cookieFile);
                    JObject json = new JObject();
                    try
                    {
                        json = JObject.Parse(text);
                    }
                    catch (Exception)
                    {
                    }
                   
                    json.Remove(name);
                    File.WriteAllText(cookieFile, json.ToString());

                }

            }
            catch (Exception)
            {


            }
            return "";
        }

    }

}

namespace fenterel
{
   /// <summary>
   /// Static helpers over WMI for adapter addressing, plus a cached snapshot of adapter settings.
   /// </summary>
   class Cls_IP地址
    {
        // 设置ＤＮＳ
        public static void SetDNS(string SettingID,  string[] dns)
        {
            // Passing null for the address, gateway and metric arrays leaves those settings
            // untouched, so only DNS is written.
            SetIPAddress(SettingID,null, null,null, dns, null);
        }
        // 设置网关
        public static void SetGetWay(string SettingID, string getway, ushort metric)
        {
            // The single metric is wrapped in an array to pair with the single gateway.
            SetIPAddress(SettingID, null, null, new string[] { getway}, null, new ushort[] { metric });
        }
        // 设置网关
        public static void SetGetWay(string[] getway)
        {
            // Goes through the four-argument overload, which acts on every IP-enabled adapter
            // rather than one chosen by SettingID.
            SetIPAddress(null, null, getway, null);
        }


        // 设置　ＩＰ　和　掩码
        public static void SetIPAddress(string ip,string submask)
        {
            SetIPAddress(new string[] { ip }, new string[] { submask }, null, null);
        }

        // 设置　ＩＰ　和　掩码　,网关
        public static void SetIPAddress(string ip,string submask,string getway)
        {
            SetIPAddress(new string[] { ip }, new string[] { submask }, new string[] { getway}, null);
        }


        /// <summary>
        /// For each IP-enabled configuration, applies in order a static address (only when both ip
        /// and submask are non-null), then gateways, then DNS. A null array skips its step. Results
        /// from InvokeMethod are not checked.
        /// </summary>
        public static void SetIPAddress(string[] ip,string[] submask,string[] getway,string[] dns)
        {
            ManagementClass wmi = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = wmi.GetInstances();
            ManagementBaseObject inPar = null;
            foreach (ManagementObject mo in moc)
            {
                if (!(bool)mo["IPEnabled"]) continue;
                if (ip !=null && submask != null)
                {
                    inPar = mo.GetMethodParameters("EnableStatic");
                    inPar["IPAddress"] = ip;
                    inPar["SubnetMask"] = submask;
                    mo.InvokeMethod("EnableStatic", inPar, null);
                }
                if (getway !=null )
                {
                  inPar = mo.GetMethodParameters("SetGateways");
                  inPar["DefaultIPGateway"] = getway;
                  mo.InvokeMethod("SetGateways", inPar, null);
                }
                if (dns !=null)
                {
                  inPar = mo.GetMethodParameters("SetDNSServerSearchOrder");
                  inPar["DNSServerSearchOrder"] = dns;
                 mo.InvokeMethod("SetDNSServerSearchOrder", inPar, null);
                }
            }
        }

        /// <summary>
        /// Follows the same sequence, limited to configurations whose SettingID matches
        /// case-insensitively. A null or empty SettingID matches nothing.
        /// </summary>
        public static void SetIPAddress(string SettingID,string[] ip, string[] submask, string[] getway, string[] dns, ushort[] metric)
        {
            ManagementClass wmi = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = wmi.GetInstances();
            ManagementBaseObject inPar = null;
            foreach (ManagementObject mo in moc)
            {
                if (!(bool)mo["IPEnabled"]) continue;

                string SettingId = mo["SettingID"].ToString();
                if (string.IsNullOrEmpty(SettingID) || SettingId.ToLower() != SettingID.ToLower())
                    continue;

                if (ip != null && submask != null)
                {
                    inPar = mo.GetMethodParameters("EnableStatic");
                    inPar["IPAddress"] = ip;
                    inPar["SubnetMask"] = submask;
                    mo.InvokeMethod("EnableStatic", inPar, null);
                }
                if (getway != null)
                {
                    // A gateway given without metrics gets a cost of 30.
                    if (metric == null)
                    {
                        metric = new ushort[] { 30 };
                    }
                    inPar = mo.GetMethodParameters("SetGateways");
                    inPar["DefaultIPGateway"] = getway;
                    inPar["GatewayCostMetric"] = metric;
                    mo.InvokeMethod("SetGateways", inPar, null);
                }
                if (dns != null)
                {
                    inPar = mo.GetMethodParameters("SetDNSServerSearchOrder");
                    inPar["DNSServerSearchOrder"] = dns;
                    mo.InvokeMethod("SetDNSServerSearchOrder", inPar, null);
                }
            }
        }


        /// <summary>
        /// Calling SetDNSServerSearchOrder with no parameters clears the static DNS list.
        /// EnableDHCP then switches the address to DHCP as well.
        /// </summary>
        public static void EnableDHCP(string SettingID)
        {
            ManagementClass wmi = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = wmi.GetInstances();
           
            foreach (ManagementObject mo in moc)
            {
                if (!(bool)mo["IPEnabled"]) continue;
                string SettingId = mo["SettingID"].ToString();
                if (string.IsNullOrEmpty(SettingID) || SettingId.ToLower() != SettingID.ToLower())
                    continue;

                mo.InvokeMethod("SetDNSServerSearchOrder", null);
                mo.InvokeMethod("EnableDHCP", null);                 
            }
        }
        /// <summary>
        /// Matches Win32_NetworkAdapter rows by Description, case-insensitively, not by SettingID.
        /// Only rows with a NetEnabled value are queried.
        /// </summary>
        public static void 启用网卡(string Description)
        {
            ManagementObjectSearcher search = new ManagementObjectSearcher("Select * from Win32_NetworkAdapter where NetEnabled!=null ");
            foreach (ManagementObject mo in search.Get())
            {
                string description = mo["Description"].ToString();
                if (string.IsNullOrEmpty(Description) || description.ToLower() != Description.ToLower())
                    continue;
                mo.InvokeMethod("Enable", null);
            }

        }

        /// <summary>
        /// Disables every adapter that has a NetEnabled value. A failure on one adapter is ignored
        /// and the loop goes on.
        /// </summary>
        public static void 禁用所有网卡()
        {

            ManagementObjectSearcher search = new ManagementObjectSearcher("Select * from Win32_NetworkAdapter where NetEnabled!=null ");
            foreach (ManagementObject mo in search.Get())
            {

                try
                {
                    mo.InvokeMethod("Disable", null);
                }
                catch (Exception)
                {
                 
                }
            }

        }


        public static bool IsIPAddress(string ip)
        {
            string[] strArr = ip.Split(new char[] { '.' });
            if (strArr.Length != 4)
                return false;

            string strPattern = @"^\d{1,3}$";
            for (int i = 0; i < strArr.Length; i++)
            {
                string str = strArr[i];

                if (i == 0 && str == "0")
                {
                    return false;
                }

                if (!Regex.IsMatch(str, strPattern))
                {
                    return false;
                }

                if (str != "0")
                {
                    //用来检验并排除这种0段的特例IP:"000.000.000.000"
                    str = str.TrimStart(new char[] { '0' });
                    if (str == "")
                    {
                        return false;
                    }
                    int intValue = int.Parse(str);
                    if (intValue > 255)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Snapshot read by the report and adapter-choosing methods. It stays empty until
        /// ShowNetworkAdapterInfo runs.
        /// </summary>
        static List<Cls_网卡类> list_网卡 = new List<Cls_网卡类>();
        //获取网卡信息
        public static void ShowNetworkAdapterInfo()
        {
            // Clearing first makes each call replace the snapshot instead of appending duplicates.
            list_网卡.Clear();
            Console.WriteLine("****** Current Network Adapter Information ******");

            ManagementClass wmi = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = wmi.GetInstances();
            // 分别获取每个网卡的配置信息
            foreach (ManagementObject mo in moc)
            {

                if (!(bool)mo["IPEnabled"]) continue;
                
                Cls_网卡类  网卡类 = new Cls_网卡类();

                网卡类.Caption = mo["Caption"].ToString();
                网卡类.ServiceName = mo["ServiceName"].ToString();

                网卡类.MACAddress = mo["MACAddress"].ToString();

                string[] ip_addr = (string[])mo["IPAddress"];
                string[] ip_sub = (string[])mo["IPSubnet"];
                string[] ip_getway = (string[])mo["DefaultIPGateway"];

                string[] DnsServers = (string[])mo["DNSServerSearchOrder"];


                // WMI gives null for arrays that have no value. Those fields keep their empty
                // defaults, so later loops need no null checks.
                if (ip_addr!=null)
                {
                    网卡类.IPAddress = ip_addr;
                   
                }
                if (ip_sub != null)
                {
                    网卡类.IPSubnet = ip_sub;

                }
                if (ip_getway != null)
                {

                    网卡类.DefaultIPGateway = ip_getway;
                    
            

                }
                if (DnsServers != null)
                {
        

                    网卡类.DNSServerSearchOrder = DnsServers;


                }
                list_网卡.Add(网卡类);

            }
        }

        /// <summary>
        /// Builds a text report of the snapshot. Address and subnet entries with no dot, such as
        /// IPv6 addresses and prefix lengths, are left out. Gateways and DNS servers are printed as
        /// they are.
        /// </summary>
        public static string 获取所有网卡设置字符串()
        {
            string str = "";
            foreach (var item in list_网卡)
            {
                str += "=============================\r\n";
                str += "网卡:" + item.Caption + "\r\n";
        
                str += "MAC: " + item.MACAddress + "\r\n";
                str += "IP地址:  \r\n";
                foreach (string ip in item.IPAddress)
                {
                    if (ip.Contains("."))
                    {
                        str += "         " + ip + "\r\n";
                    }
                    
                }
                str += "子网掩码:\r\n";
                foreach (string ip in item.IPSubnet)
                {
                    if (ip.Contains("."))
                    {
                        str += "         " + ip + "\r\n";
                    }
                }
                str += "网关:    \r\n";
                foreach (string ip in item.DefaultIPGateway)
                {
                    str += "         " + ip + "\r\n";
                }
                str += "DNS:     \r\n";
                foreach (string ip in item.DNSServerSearchOrder)
                {
                    str += "         " + ip + "\r\n";
                }
            }
            return str;
        }

        public static string 获取正确网卡名称()
        {
            string name = "";
            foreach (var item in list_网卡)
            {
                bool isip = false;
                bool isipsub = false;
                bool isgetway = false;
                foreach (string ip in item.IPAddress)
                {
                    if (ip.Contains("192.168"))
                    {
                        isip = true;
                        break;
                    }
                }
                foreach (string ip in item.IPSubnet)
                {
                    if (ip.Contains("255.255.255.0"))
                    {
                        isipsub = true;
                        break;
                    }
                }
                foreach (string ip in item.DefaultIPGateway)
                {
                    if (ip.Contains("192.168"))
                    {
                        isgetway = true;
                        break;
                    }
                }
                if (isip && isipsub && isgetway)
                {
                    name = item.Caption;

                }
                
            }
            return name;

        }

        /// <summary>
        /// Candidates are adapters where 网关和IP一致 is true. None gives null, and one is returned
        /// directly. With several, the first whose Caption contains neither "802" nor "wireless"
        /// (case-sensitive) is preferred, falling back to the first candidate. So "Intel 802.11
        /// Wireless" and "Realtek PCIe GbE" give the Realtek one.
        /// </summary>
        public static Cls_网卡类 获取正确网卡()
        {
            List<Cls_网卡类> list = new List<Cls_网卡类>();
            foreach (var item in list_网卡)
            {
                if (item.网关和IP一致())
                {
                    list.Add(item);
                }

            }
            if (list.Count == 0)
            {
                return null;
            }
            else if (list.Count == 1)
            {
                return list[0];
            }
            else
            {
                List<Cls_网卡类> l2 = new List<Cls_网卡类>();
                foreach (var item in list)
                {
                    if (!item.Caption.Contains("802") && !item.Caption.Contains("wireless"))
                    {
                        l2.Add(item);
                    }
                }
                if (l2.Count == 0)
                {
                    return list[0];
                }

                return l2[0];

            }

        }





    }

   
}
