using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Ns.Tests
{
    /// <summary>Drives the screens as a user would: mouse events on a control, and dialogs answered as they open.</summary>
    internal static class UiHelper
    {
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>Raises a mouse event of the control (e.g. "OnMouseDoubleClick") at a client point.</summary>
        public static void Mouse(Control control, string method, int x, int y, int clicks = 1)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, clicks, x, y, 0) });
        }

        /// <summary>Runs an action; each window that opens over the host meanwhile is read (its texts) and closed.</summary>
        public static List<string> AnswerDialogs(Form host, Action action)
        {
            var seen = new List<string>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != host && f.Visible).ToList())
                {
                    seen.Add(form.Text + "|" + string.Join("|", Texts(form)));
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return seen;
        }

        private static IEnumerable<string> Texts(Control control)
        {
            foreach (Control child in control.Controls)
            {
                if (child is Label && child.Text.Length > 0)
                    yield return child.Text;
                foreach (string text in Texts(child))
                    yield return text;
            }
        }
    }
}
