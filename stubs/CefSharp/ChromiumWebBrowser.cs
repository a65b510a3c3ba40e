// Stands in for CefSharp.WinForms' ChromiumWebBrowser: it requests pages through the registered
// scheme handlers and shows the address, the status and the body as text.
using CefSharp.Internals;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser, IBrowser
    {
        private const int BufferSize = 32 * 1024;
        private readonly TextBox view = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
        private DevToolsForm devTools;

        public string Address { get; private set; }
        public BrowserSettings BrowserSettings { get; } = new BrowserSettings();
        public JavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();
        public IKeyboardHandler KeyboardHandler { get; set; }
        /// <summary>The scripts sent to the page, in order.</summary>
        public List<string> Scripts { get; } = new List<string>();

        public ChromiumWebBrowser(string address)
        {
            Address = address;
            Controls.Add(view);
            view.KeyDown += (s, e) =>
            {
                bool isKeyboardShortcut = false;
                // Only key down and key up reach the handler, with no modifiers, whereas CefSharp
                // also sends Char events and the real modifier flags.
                KeyboardHandler?.OnPreKeyEvent(this, this, KeyType.RawKeyDown, (int)e.KeyCode, e.KeyValue, CefEventFlags.None, false, ref isKeyboardShortcut);
            };
            view.KeyUp += (s, e) => KeyboardHandler?.OnKeyEvent(this, this, KeyType.KeyUp, (int)e.KeyCode, e.KeyValue, CefEventFlags.None, false);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            BeginInvoke(new Action(() => Load(Address)));
        }

        /// <summary>
        /// Unlike CefSharp, which renders any URL in Chromium, this loads only addresses that a
        /// registered scheme serves and shows the reply as plain text.
        /// </summary>
        public void Load(string url)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => Load(url)));
                return;
            }
            Address = url;
            Response response = Fetch(url);
            if (response == null)
            {
                view.Text = url + "\r\n\r\nThis address cannot be loaded here: no registered scheme serves it.";
                return;
            }
            Encoding encoding = Encoding.GetEncoding(BrowserSettings.DefaultEncoding ?? "utf-8");
            view.Text = url + "\r\n" + response.StatusCode + " " + response.StatusText + " " + response.MimeType + "\r\n\r\n" + encoding.GetString(response.Data);
        }

        /// <summary>Requests a URL from the scheme handler registered for it, in CefSharp's order; null where no scheme serves it.</summary>
        public Response Fetch(string url, NameValueCollection headers = null)
        {
            Uri uri = new Uri(url);
            CefCustomScheme scheme = Cef.Schemes.FirstOrDefault(s => s.SchemeName == uri.Scheme && s.DomainName == uri.Host);
            if (scheme == null)
            {
                return null;
            }
            var request = new Request { Url = url, Headers = headers ?? new NameValueCollection() };
            var response = new Response();
            var callback = new RequestCallback();
            using (IResourceHandler handler = scheme.SchemeHandlerFactory.Create(this, null, uri.Scheme, request))
            {
                bool handleRequest;
                bool legacy = !handler.Open(request, out handleRequest, callback);
                if (legacy && (handleRequest || !handler.ProcessRequest(request, callback)))
                {
                    response.StatusText = "canceled";
                    return response;
                }
                long length;
                string redirectUrl;
                handler.GetResponseHeaders(response, out length, out redirectUrl);
                var buffer = new byte[BufferSize];
                var body = new MemoryStream();
                while (true)
                {
                    int bytesRead;
                    callback.Count = 0;
                    var dataOut = new MemoryStream(buffer);
                    if (legacy ? !handler.ReadResponse(dataOut, out bytesRead, callback) : !handler.Read(dataOut, out bytesRead, callback))
                    {
                        break;
                    }
                    body.Write(buffer, 0, bytesRead > 0 ? bytesRead : callback.Count);
                }
                response.Data = body.ToArray();
            }
            return response;
        }

        public void Reload(bool ignoreCache = false)
        {
            // ignoreCache is ignored; the page is fetched again through its scheme handler.
            Load(Address);
        }

        public void ShowDevTools()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(ShowDevTools));
                return;
            }
            if (devTools == null || devTools.IsDisposed)
            {
                devTools = new DevToolsForm(this);
            }
            devTools.Show();
            devTools.BringToFront();
        }

        public void ExecuteScriptAsync(string script)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => ExecuteScriptAsync(script)));
                return;
            }
            // No script runs here, unlike CefSharp: each one is only recorded, and logged to the
            // developer-tools form while one is open.
            Scripts.Add(script);
            if (devTools != null && !devTools.IsDisposed)
            {
                devTools.Log(script);
            }
        }
    }
}

namespace CefSharp.Internals
{
    public class JavascriptObjectRepository
    {
        public Dictionary<string, object> Objects { get; } = new Dictionary<string, object>();

        public void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null)
        {
            // Unlike CefSharp, which exposes the object to page script, this only stores it by
            // name and ignores isAsync and options.
            Objects[name] = objectToBind;
        }
    }
}
