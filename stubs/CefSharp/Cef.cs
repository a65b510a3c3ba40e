// Stands in for CefSharp (Chromium): the settings, schemes and handler interfaces that fenterel uses.
using CefSharp.Callback;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Web;

namespace CefSharp
{
    public interface IWebBrowser { }
    public interface IFrame { }

    public interface IBrowser
    {
        void Reload(bool ignoreCache = false);
        void ShowDevTools();
    }

    public enum KeyType { RawKeyDown, KeyDown, KeyUp, Char }

    [Flags]
    public enum CefEventFlags { None = 0 }

    public interface IKeyboardHandler
    {
        bool OnPreKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);
        bool OnKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey);
    }

    public interface IRequest
    {
        string Url { get; }
        NameValueCollection Headers { get; }
    }

    public interface IResponse
    {
        string MimeType { get; set; }
        int StatusCode { get; set; }
        string StatusText { get; set; }
        NameValueCollection Headers { get; }
    }

    public interface ICallback
    {
        void Continue();
        void Cancel();
    }

    public interface IResourceHandler : IDisposable
    {
        bool Open(IRequest request, out bool handleRequest, ICallback callback);
        bool ProcessRequest(IRequest request, ICallback callback);
        void GetResponseHeaders(IResponse response, out long responseLength, out string redirectUrl);
        bool Read(Stream dataOut, out int bytesRead, IResourceReadCallback callback);
        bool ReadResponse(Stream dataOut, out int bytesRead, ICallback callback);
        bool Skip(long bytesToSkip, out long bytesSkipped, IResourceSkipCallback callback);
        void Cancel();
    }

    public interface ISchemeHandlerFactory
    {
        IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request);
    }

    public class CefCustomScheme
    {
        public string SchemeName { get; set; }
        public string DomainName { get; set; }
        public bool IsCorsEnabled { get; set; }
        public bool IsSecure { get; set; }
        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
    }

    public class CefSettings
    {
        public string Locale { get; set; }
        public int RemoteDebuggingPort { get; set; }
        public string CachePath { get; set; }
        public string LogFile { get; set; }
        public Dictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
        internal List<CefCustomScheme> Schemes { get; } = new List<CefCustomScheme>();

        public void RegisterScheme(CefCustomScheme scheme)
        {
            Schemes.Add(scheme);
        }
    }

    public static class CefSharpSettings
    {
        public static bool ConcurrentTaskExecution { get; set; }
        public static bool LegacyJavascriptBindingEnabled { get; set; }
    }

    public class BrowserSettings
    {
        public string DefaultEncoding { get; set; }
    }

    public class BindingOptions
    {
        public static BindingOptions DefaultBinder { get; } = new BindingOptions();
    }

    public static class Cef
    {
        internal static List<CefCustomScheme> Schemes { get; private set; } = new List<CefCustomScheme>();

        /// <summary>
        /// Unlike CefSharp, which starts Chromium with these settings and can fail, this stub only
        /// takes the registered schemes, ignores every other setting and always returns true.
        /// </summary>
        public static bool Initialize(CefSettings settings)
        {
            Schemes = settings.Schemes;
            return true;
        }

        public static string GetMimeType(string extension)
        {
            // An unknown extension gives application/octet-stream here, from System.Web's
            // MimeMapping, where CefSharp returns an empty string.
            return MimeMapping.GetMimeMapping("file" + extension);
        }
    }

    /// <summary>A request as the browser hands it to a scheme handler.</summary>
    public class Request : IRequest
    {
        public string Url { get; set; }
        public NameValueCollection Headers { get; set; } = new NameValueCollection();
    }

    /// <summary>What a scheme handler answered: its headers and the body read from it.</summary>
    public class Response : IResponse
    {
        public string MimeType { get; set; }
        public int StatusCode { get; set; }
        public string StatusText { get; set; }
        public NameValueCollection Headers { get; } = new NameValueCollection();
        public byte[] Data { get; set; } = new byte[0];
    }

    internal class RequestCallback : ICallback, IResourceReadCallback, IResourceSkipCallback
    {
        public int Count;
        public void Continue() { }
        public void Continue(int bytesRead) { Count = bytesRead; }
        public void Cancel() { }
        public void Dispose() { }
    }
}

namespace CefSharp.Callback
{
    public interface IResourceReadCallback : IDisposable
    {
        void Continue(int bytesRead);
    }

    public interface IResourceSkipCallback : IDisposable { }
}
