using CefSharp;
using System;
using WinForms = System.Windows.Forms;

namespace fenterel
{
    /// <summary>
    /// Observes keys without consuming them: both methods return false, so every key still reaches
    /// the page.
    /// </summary>
    public class CEFKeyBoardHander : IKeyboardHandler
    {
        /// <summary>
        /// 按键事件触发后要做的事
        /// F5 刷新页面
        /// F12 开启调试
        /// </summary>
        /// <param name="browserControl"></param>
        /// <param name="browser"></param>
        /// <param name="type"></param>
        /// <param name="windowsKeyCode"></param>
        /// <param name="nativeKeyCode"></param>
        /// <param name="modifiers"></param>
        /// <param name="isSystemKey"></param>
        /// <returns></returns>
        public bool OnKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
        {
            try
            {
                // Acting on KeyUp only means a held key fires once, not on every repeat. IsDefined
                // keeps codes with no Keys member out of the cast.
                if (type == KeyType.KeyUp && Enum.IsDefined(typeof(WinForms.Keys), windowsKeyCode))
                {
                    var key = (WinForms.Keys)windowsKeyCode;
                    //点击F5刷新页面
                    if (key == WinForms.Keys.F5)
                    {
                        // true reloads ignoring the cache.
                        browser.Reload(true);
                    }
                    //点击F12打开调试页面
                    if (key == WinForms.Keys.F12)
                    {
                        browser.ShowDevTools();
                    }
                }
            }
            catch (Exception)
            {
            }
           
            // false even for F5/F12, so the page's own key handlers still receive them.
            return false;
        }
        /// <summary>
        /// 按键事件触发前要做的事
        /// </summary>
        /// <param name="browserControl"></param>
        /// <param name="browser"></param>
        /// <param name="type"></param>
        /// <param name="windowsKeyCode"></param>
        /// <param name="nativeKeyCode"></param>
        /// <param name="modifiers"></param>
        /// <param name="isSystemKey"></param>
        /// <param name="isKeyboardShortcut"></param>
        /// <returns></returns>
        public bool OnPreKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
        {
            // Nothing is intercepted before the page sees it.
            return false;
        }
    }
}
