/*
 * Tests the adapter functions of SYDJS against adapters.json, which each test restores from
 * adapters.orig.json. It reads the adapter list as JSON and checks addresses, gateways, metrics,
 * DNS and DHCP after each setting call.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace fenterel.Tests
{
    [Collection("程序")]
    public class 网卡Tests
    {
        /// <summary>
        /// The wired adapter is addressed by its SettingID, the wireless one by its description.
        /// </summary>
        private const string 有线 = "{5D2E8C41-7A3B-4F19-9E62-1B0C4A7D3F85}";
        private const string 无线 = "Intel(R) Wi-Fi 6 AX201 160MHz";
        private readonly SYDJS js = new SYDJS();

        public 网卡Tests()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // xunit builds a new instance for each test, so every test starts from the same
            // adapter data, whatever earlier tests changed.
            File.Copy(dir + "adapters.orig.json", dir + "adapters.json", true);
        }

        private JArray 网卡()
        {
            return JArray.Parse(js.获取网卡(true));
        }

        private JToken 有线网卡()
        {
            return 网卡().Single(a => (string)a["SettingID"] == 有线);
        }

        private static string[] IPs(JToken list)
        {
            return list.Select(a => (string)a["IP"]).ToArray();
        }

        [Fact]
        public void 获取网卡列出有线和未连接的wifi_不列蓝牙()
        {
            JArray list = 网卡();
            // Only these two adapters are listed, so the Bluetooth adapter is left out.
            Assert.Equal(new[] { "Realtek PCIe GbE Family Controller", 无线 }, list.Select(a => (string)a["Description"]));
            JToken wired = list[0];
            Assert.Equal("false", (string)wired["EnableDHCP"]);
            Assert.Equal(new[] { "192.168.1.100" }, IPs(wired["IPAddress"]));
            Assert.Equal(new[] { "255.255.255.0" }, IPs(wired["IPSubnet"]));
            Assert.Equal(new[] { "192.168.1.1" }, IPs(wired["DefaultIPGateway"]));
            Assert.Equal(new[] { 10 }, wired["GatewayCostMetric"].Values<int>());
            Assert.Equal(25, (int)wired["IPConnectionMetric"]);
            // An unconnected wireless adapter reports this text in place of a DHCP flag, with
            // NetConnectionStatus 7.
            Assert.Equal("未连接wifi", (string)list[1]["EnableDHCP"]);
            Assert.Equal(7, (int)list[1]["NetConnectionStatus"]);
        }

        [Fact]
        public void 网卡变化检查中获取网卡仍列出全部()
        {
            Cls_网络检测.检查网卡();
            // While fifty change checks run on another task, every listing taken meanwhile must
            // still hold both adapters.
            Task checks = Task.Run(() => { for (int i = 0; i < 50; i++) Cls_网络检测.检查网卡(); });
            while (!checks.IsCompleted)
            {
                Assert.Equal(2, JArray.Parse(js.获取网卡()).Count);
            }
            checks.Wait();
        }

        [Fact]
        public void ip地址设置加上123网段_已在123网段只设一个()
        {
            js.ip地址设置("192.168.5.20", "255.255.255.0", "192.168.5.1", 有线);
            JToken wired = 有线网卡();
            Assert.Equal(new[] { "192.168.5.20", "192.168.123.10" }, IPs(wired["IPAddress"]));
            Assert.Equal(new[] { "255.255.255.0", "255.255.255.0" }, IPs(wired["IPSubnet"]));
            Assert.Equal(new[] { "192.168.5.1" }, IPs(wired["DefaultIPGateway"]));
            Assert.Equal(new[] { 30 }, wired["GatewayCostMetric"].Values<int>());
            Assert.Equal(new[] { "223.5.5.5", "223.6.6.6" }, IPs(wired["Dns"]));

            // An address already in the 123 segment is set as the only one.
            js.ip地址设置("192.168.123.20", "255.255.255.0", "192.168.123.1", 有线);
            Assert.Equal(new[] { "192.168.123.20" }, IPs(有线网卡()["IPAddress"]));
        }

        [Fact]
        public void 自动获取_dns设置_启用网卡()
        {
            js.IP地址自动获取(有线);
            // Switching to DHCP also empties the DNS list, which dns设置 then fills with the two
            // servers.
            Assert.Equal("true", (string)有线网卡()["EnableDHCP"]);
            Assert.Empty(有线网卡()["Dns"]);

            js.dns设置(有线);
            Assert.Equal(new[] { "223.5.5.5", "223.6.6.6" }, IPs(有线网卡()["Dns"]));

            js.启用网卡(无线);
            // Enabling the wireless adapter sets it to DHCP.
            Assert.Equal("true", (string)网卡().Single(a => (string)a["Description"] == 无线)["EnableDHCP"]);
        }

        [Fact]
        public void 网关设置检查优先级()
        {
            // A priority below 1 or above 999 throws before anything changes, so the gateway stays
            // 192.168.1.1.
            Assert.Equal("优先级错误,不能小于1!", Assert.Throws<Exception>(() => js.网关设置(有线, "192.168.1.254", "0")).Message);
            Assert.Equal("优先级错误,不能大于999!", Assert.Throws<Exception>(() => js.网关设置(有线, "192.168.1.254", "1000")).Message);
            Assert.Equal(new[] { "192.168.1.1" }, IPs(有线网卡()["DefaultIPGateway"]));

            js.网关设置(有线, "192.168.1.254", "20");
            JToken wired = 有线网卡();
            Assert.Equal(new[] { "192.168.1.254" }, IPs(wired["DefaultIPGateway"]));
            // An accepted priority becomes the gateway's cost metric.
            Assert.Equal(new[] { 20 }, wired["GatewayCostMetric"].Values<int>());
        }
    }
}
