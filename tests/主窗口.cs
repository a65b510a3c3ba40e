using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace fenterel.Tests
{
    [CollectionDefinition("程序")]
    public class 程序 : ICollectionFixture<程序>
    {
        public 程序()
        {
            // xunit's AppDomain names the base directory without the trailing separator that fenterel.exe's own has,
            // and the program appends file names to it: give it the separator, as the program sees it.
            var setup = (AppDomainSetup)typeof(AppDomain).GetMethod("getSetup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(AppDomain.CurrentDomain, null);
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
        }
    }

    /// <summary>The main window, started once as Program starts it, on a UI thread of its own.</summary>
    static class 主窗口
    {
        /// <summary>
        /// Created on first use and shared by every test in the process.
        /// </summary>
        private static readonly Lazy<frm_Main> form = new Lazy<frm_Main>(() =>
        {
            var shown = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                Program.frmMain = new frm_Main();
                Program.frmMain.Shown += (s, e) => shown.Set();
                Application.Run(Program.frmMain);
            });
            // WinForms needs an STA thread.
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread, so the message loop doesn't keep the test process alive after
            // the tests end.
            thread.IsBackground = true;
            thread.Start();
            // Wait for Shown so the form has a handle before anything calls Invoke on it.
            shown.Wait();
            return Program.frmMain;
        });

        public static T Ui<T>(Func<T> action)
        {
            return (T)form.Value.Invoke(action);
        }

        public static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!Ui(condition))
            {
                // Gives up after 10 seconds, polling the UI thread every 20 ms.
                Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
                Thread.Sleep(20);
            }
        }
    }
}
