// Stands in for Chromium's DevTools: a log of the scripts sent to the page and a console line
// that calls the objects bound to the page, as the page calls them.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    internal class DevToolsForm : Form
    {
        private readonly ChromiumWebBrowser browser;
        private readonly TextBox log = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
        private readonly TextBox console = new TextBox { Dock = DockStyle.Bottom };

        public DevToolsForm(ChromiumWebBrowser browser)
        {
            this.browser = browser;
            Text = "DevTools - " + browser.Address;
            Size = new Size(800, 500);
            Controls.Add(log);
            Controls.Add(console);
            foreach (string script in browser.Scripts)
            {
                Log(script);
            }
            console.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    e.SuppressKeyPress = true;
                    Run(console.Text);
                    console.Clear();
                }
            };
            Shown += (s, e) => console.Focus();
        }

        public void Log(string line)
        {
            log.AppendText(line + Environment.NewLine);
        }

        private void Run(string line)
        {
            Log("> " + line);
            // Only one call on a bound object, written as name.method(arguments), is understood
            // here, with the arguments read as a JSON array; Chromium's DevTools console evaluates
            // any JavaScript.
            Match call = Regex.Match(line, @"^\s*(\w+)\.(\w+)\((.*)\)\s*;?\s*$");
            object target;
            if (!call.Success || !browser.JavascriptObjectRepository.Objects.TryGetValue(call.Groups[1].Value, out target))
            {
                Log("ReferenceError: " + line.Trim() + " is not a call on a bound object");
                return;
            }
            string name = call.Groups[2].Value;
            MethodInfo method = target.GetType().GetMethods().FirstOrDefault(m => m.Name.Length == name.Length
                && char.ToLowerInvariant(m.Name[0]) == char.ToLowerInvariant(name[0]) && m.Name.Substring(1) == name.Substring(1));
            if (method == null)
            {
                Log("TypeError: " + call.Groups[1].Value + "." + name + " is not a function");
                return;
            }
            string arguments = call.Groups[3].Value;
            Task.Run(() =>
            {
                string result;
                try
                {
                    JArray values = JArray.Parse("[" + arguments + "]");
                    object[] parameters = method.GetParameters()
                        .Select((p, i) => i < values.Count ? values[i].ToObject(p.ParameterType) : p.DefaultValue).ToArray();
                    result = JsonConvert.SerializeObject(method.Invoke(target, parameters));
                }
                catch (Exception ex)
                {
                    result = (ex.InnerException ?? ex).Message;
                }
                BeginInvoke(new Action(() => Log(result)));
            });
        }
    }
}
