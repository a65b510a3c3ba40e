/*
 * Checks the start-up state of the main window: the index page served from the exe, with zndcb
 * bound to a SYDJS object. It also checks how the resource handler answers missing files and Range
 * requests, and that the prompt dialog returns true for its OK button.
 */
using CefSharp;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace fenterel.Tests
{
    [Collection("程序")]
    public class StartTests
    {
        [Fact]
        public void 主窗口显示exe中的index页面并绑定zndcb()
        {
            主窗口.WaitFor(() => frm_Main.webView != null && frm_Main.webView.Controls[0].Text.Contains("划菜系统"));
            string page = 主窗口.Ui(() => frm_Main.webView.Controls[0].Text);
            // The first control's text gives the URL, then the status line and MIME type of the
            // loaded page.
            Assert.StartsWith("http://galdevel.com/index.html\r\n200 OK text/html\r\n", page);
            Assert.IsType<SYDJS>(frm_Main.webView.JavascriptObjectRepository.Objects["zndcb"]);
        }

        [Fact]
        public void 资源处理_未嵌入的文件为404_Range从第N字节起为206()
        {
            主窗口.WaitFor(() => frm_Main.webView != null);
            Assert.Equal(404, 主窗口.Ui(() => frm_Main.webView.Fetch("http://galdevel.com/none.js")).StatusCode);

            byte[] whole = 主窗口.Ui(() => frm_Main.webView.Fetch("http://galdevel.com/index.html")).Data;
            // Both an open-ended and a bounded range are expected to return everything from byte
            // 10 to the end, so with a 1000-byte page the header reads "bytes 10-999/1000".
            foreach (string range in new[] { "bytes=10-", "bytes=10-19" })
            {
                Response part = 主窗口.Ui(() => frm_Main.webView.Fetch("http://galdevel.com/index.html", new NameValueCollection { { "Range", range } }));
                Assert.Equal(206, part.StatusCode);
                Assert.Equal("bytes 10-" + (whole.Length - 1) + "/" + whole.Length, part.Headers["Content-Range"]);
                Assert.Equal(whole.Skip(10), part.Data);
            }
        }

        [Fact]
        public async Task 提示框按确定返回true()
        {
            // MsgBox.Show blocks its UI call until the dialog closes, so it runs on another task
            // while the test goes on polling and clicking.
            Task<bool> shown = Task.Run(() => 主窗口.Ui(() => MsgBox.Show("标题", "内容")));
            主窗口.WaitFor(() => Application.OpenForms.OfType<Frm_提示>().Any());
            // The AcceptButton is the OK button, whose DialogResult is OK, so Show should return
            // true.
            主窗口.Ui(() => { Application.OpenForms.OfType<Frm_提示>().First().AcceptButton.PerformClick(); return 0; });
            Assert.True(await shown);
        }
    }
}
