using CefSharp;
using CefSharp.WinForms;
using System;
using System.Windows.Forms;

namespace fenterel
{
    public partial class frm_Main : Form
    {
        public static ChromiumWebBrowser webView = null;
        public static string orgion = "";
        public frm_Main()
        {
            InitializeComponent();         
        }
        private void Form1_Load(object sender, EventArgs e)
        {
            InitializeChromium();
        }
        private void InitializeChromium()
        {
            try
            {
                //并发执行   
                CefSharpSettings.ConcurrentTaskExecution = true;
                //给全局的JS添加方法(在Frame加载后)  新版默认不开启
                CefSharpSettings.LegacyJavascriptBindingEnabled = true;
                CefSettings settings = new CefSettings();
                settings.Locale = "zh_CN";

                //远程调试端口 调试界面http://127.0.0.1:8088/
                settings.RemoteDebuggingPort = 8088;
                settings.CachePath = AppDomain.CurrentDomain.BaseDirectory+ "cache";
                settings.CefCommandLineArgs.Add("disable-web-security", "1");
                 
                settings.CefCommandLineArgs.Add("disable-gpu", "1");
                settings.CefCommandLineArgs.Add("proxy-auto-detect", "0");
                settings.CefCommandLineArgs.Add("no-proxy-server", "1");
                settings.CefCommandLineArgs.Add("autoplay-policy", "no-user-gesture-required");
                settings.CefCommandLineArgs.Add("disable-pinch", "1");
                // Logs go into a folder named after the current day, created when it does not
                // exist yet.
                string logdir = AppDomain.CurrentDomain.BaseDirectory + "日志/" + DateTime.Now.ToString("yyyyMMdd") + "/";
                if (!System.IO.Directory.Exists(logdir))
                {
                    System.IO.Directory.CreateDirectory(logdir);
                }
                settings.LogFile = logdir + "debug.log";
                // The scheme has to be registered on the settings before Cef.Initialize, because
                // CEF reads the settings only at initialization.
                settings.RegisterScheme(new CefCustomScheme()
                {
                    SchemeName = CefSharpSchemeHandlerFactory.SchemeName,
                    DomainName = CefSharpSchemeHandlerFactory.DomainName,
                    IsCorsEnabled = true,
                    SchemeHandlerFactory = new CefSharpSchemeHandlerFactory(),
                    IsSecure = false,
                });
                Cef.Initialize(settings);
                orgion = "http://" + CefSharpSchemeHandlerFactory.DomainName; //全局域名
                orgion = orgion + "/index.html";
               
                webView = new ChromiumWebBrowser(orgion);
                // Registered as asynchronous, so each method of the object returns a promise in
                // the page's JavaScript.
                webView.JavascriptObjectRepository.Register("zndcb", new SYDJS(), true, BindingOptions.DefaultBinder);
                webView.Dock = System.Windows.Forms.DockStyle.Fill;
                webView.BrowserSettings.DefaultEncoding = "utf-8";
                webView.KeyboardHandler = new CEFKeyBoardHander();
                this.Controls.Add(webView);

            }
            catch (Exception ex)
            {
                MsgBox.Show("提示", ex.Message, ex, false, false);
            }

        }
    }
}
