/*
 * Drives the SYDJS bridge against the running main window through 主窗口, checking the effects on its
 * web view. It covers the script a notification sends to the page, the page chosen on reload, the
 * cookie file, the version string and the F12 key handler.
 */
using CefSharp;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace fenterel.Tests
{
    [Collection("程序")]
    public class BridgeTests
    {
        /// <summary>
        /// BaseDirectory ends with a separator because the 程序 fixture adds one, so file names can
        /// be appended directly.
        /// </summary>
        private static readonly string 数据库 = AppDomain.CurrentDomain.BaseDirectory + "数据库/";

        [Fact]
        public void 本地js通知把json交给页面的sydsdk回调()
        {
            主窗口.WaitFor(() => frm_Main.webView != null);
            new SYDJS().本地js通知("{\"dish\":1}");
            // The notification is seen as the exact script the web view received, with the JSON
            // passed unchanged to sydsdk.callback.
            主窗口.WaitFor(() => frm_Main.webView.Scripts.Contains("if(window.sydsdk && window.sydsdk.callback) sydsdk.callback({\"dish\":1});"));
        }

        [Fact]
        public void webview重新加载按从机数据库选择页面()
        {
            主窗口.WaitFor(() => frm_Main.webView != null);
            // With base.db3 gone, only the presence of 从机.db changes between the two reloads: an
            // empty 从机.db is enough to select the wsclient=1 page.
            Directory.CreateDirectory(数据库);
            File.Delete(数据库 + "base.db3");
            File.WriteAllText(数据库 + "从机.db", "");
            new SYDJS().webview重新加载();
            主窗口.WaitFor(() => frm_Main.webView.Address == "http://galdevel.com/index.html?wsclient=1" && frm_Main.webView.Controls[0].Text.Contains("200 OK"));

            File.Delete(数据库 + "从机.db");
            new SYDJS().webview重新加载();
            主窗口.WaitFor(() => frm_Main.webView.Address == "http://galdevel.com/index.html");
        }

        [Fact]
        public void cookie存取删除经过cookie文件()
        {
            var js = new SYDJS();
            js.setCookie("桌号", "8");
            Assert.Contains("桌号", File.ReadAllText(数据库 + "cookie.txt"));
            Assert.Equal("8", js.getCookie("桌号"));
            js.delCookie("桌号");
            // A deleted cookie reads back as an empty string, not null.
            Assert.Equal("", js.getCookie("桌号"));
        }

        [Fact]
        public void getVer是exe的文件版本去掉前两个字符()
        {
            string version = FileVersionInfo.GetVersionInfo(typeof(SYDJS).Assembly.Location).FileVersion;
            Assert.Equal(version.Substring(2), new SYDJS().getVer());
        }

        [Fact]
        public void F12松开打开调试窗口_按下不打开()
        {
            主窗口.WaitFor(() => frm_Main.webView != null);
            var handler = new CEFKeyBoardHander();
            Func<bool> devToolsOpen = () => Application.OpenForms.Cast<Form>().Any(f => f.Text.StartsWith("DevTools"));
            主窗口.Ui(() => handler.OnKeyEvent(frm_Main.webView, frm_Main.webView, KeyType.RawKeyDown, (int)Keys.F12, 0, CefEventFlags.None, false));
            // A RawKeyDown for F12 alone opens no DevTools window; only the following KeyUp does.
            Assert.False(主窗口.Ui(devToolsOpen));
            主窗口.Ui(() => handler.OnKeyEvent(frm_Main.webView, frm_Main.webView, KeyType.KeyUp, (int)Keys.F12, 0, CefEventFlags.None, false));
            主窗口.WaitFor(devToolsOpen);
            // The window is closed so later tests start without it, and the lambda returns 0
            // because Ui needs a result.
            主窗口.Ui(() => { Application.OpenForms.Cast<Form>().First(f => f.Text.StartsWith("DevTools")).Close(); return 0; });
        }
    }
}
