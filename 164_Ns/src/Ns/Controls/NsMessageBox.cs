using Ns.Common.Enums;

namespace Ns.Controls
{
    /// <summary>
    /// The product's message box: a message with a mark, a row of buttons and an optional detail
    /// text. The result is the index of the button pressed (the first is 0); closing the box
    /// without a button gives the cancel index (the last button).
    /// </summary>
    public static class NsMessageBox
    {
        /// <summary>The program's main window, owner of boxes that have no other.</summary>
        public static Form MainForm { get; set; }

        public static int ShowCustomDialog(Form owner, string message, string caption, NsMessageBoxIcon icon, NsMessageButtons buttons = NsMessageButtons.OK, string detail = null)
        {
            return Show(owner, message, caption, icon, Buttons(buttons), 0, detail);
        }

        /// <summary>
        /// A message of the message master by its id (e.g. "SYSCOMMON_Q000002"), asked with Yes
        /// (NsDialogResult.Yes, 0), No (1) and Cancel (2). The master's texts are not in these
        /// sources: the box shows the id and its arguments.
        /// </summary>
        public static int ShowCustomDialog(Form owner, string messageId, Dictionary<string, string> args = null, string addMessage = null)
        {
            string text = messageId;
            if (args != null)
                text += Environment.NewLine + string.Join(Environment.NewLine, args.Select(a => a.Key + ": " + a.Value));
            if (!string.IsNullOrEmpty(addMessage))
                text += Environment.NewLine + addMessage;
            return Show(owner, text, messageId, NsMessageBoxIcon.Question, Buttons(NsMessageButtons.YesNoCancel), 0, null);
        }

        public static int ShowCustomDialog(Form owner, string message, string caption, NsMessageBoxIcon icon, List<ucButton> buttons, int defaultIndex = 0, string detail = null)
        {
            return Show(owner, message, caption, icon, buttons, defaultIndex, detail);
        }

        public static int ShowDialog(string message, string caption, NsMessageBoxIcon icon, NsMessageButtons buttons, Form owner)
        {
            return Show(owner, message, caption, icon, Buttons(buttons), 0, null);
        }

        private static List<ucButton> Buttons(NsMessageButtons buttons)
        {
            string[] titles = buttons == NsMessageButtons.OKCancel ? new[] { "OK", "キャンセル" }
                : buttons == NsMessageButtons.YesNo ? new[] { "はい", "いいえ" }
                : buttons == NsMessageButtons.YesNoCancel ? new[] { "はい", "いいえ", "キャンセル" }
                : new[] { "OK" };
            return titles.Select(t => new ucButton { Title = t }).ToList();
        }

        private static int Show(Form owner, string message, string caption, NsMessageBoxIcon icon, List<ucButton> buttons, int defaultIndex, string detail)
        {
            int result = buttons.Count - 1;
            using (var form = new Form { Text = caption ?? string.Empty, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, BackColor = Color.White, Padding = new Padding(12) })
            {
                form.StartPosition = owner != null || MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
                var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
                var text = new Label { AutoSize = true, MaximumSize = new Size(480, 0), Text = message ?? string.Empty, Margin = new Padding(0, 0, 0, 12) };
                Icon mark = icon == NsMessageBoxIcon.Information ? SystemIcons.Information : icon == NsMessageBoxIcon.Question ? SystemIcons.Question : icon == NsMessageBoxIcon.Warning ? SystemIcons.Warning : icon == NsMessageBoxIcon.Error ? SystemIcons.Error : null;
                if (mark != null)
                    layout.Controls.Add(new PictureBox { Image = mark.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize });
                layout.Controls.Add(text);
                if (!string.IsNullOrEmpty(detail))
                    layout.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Size = new Size(480, 120), Text = detail });
                var row = new FlowLayoutPanel { FlowDirection = FlowDirection.LeftToRight, AutoSize = true };
                for (int i = 0; i < buttons.Count; i++)
                {
                    int index = i;
                    buttons[i].Click += (s, e) => { result = index; form.Close(); };
                    row.Controls.Add(buttons[i]);
                }
                layout.Controls.Add(row);
                form.Controls.Add(layout);
                if (defaultIndex >= 0 && defaultIndex < buttons.Count)
                    form.Shown += (s, e) => buttons[defaultIndex].Focus();
                form.ShowDialog(owner ?? MainForm);
            }
            return result;
        }
    }
}
