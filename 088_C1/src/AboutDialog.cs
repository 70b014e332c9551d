using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// The About box: an optional image beside the product title and two lines of text, over OK. Without arguments it shows
/// the product and version of this assembly.
/// </summary>
internal class AboutDialog : Form
{
    public AboutDialog()
        : this(null, ProductTitle(), string.Empty, string.Empty)
    {
    }

    public AboutDialog(Image image, string title, string text, string text2)
    {
        Text = Name = "AboutDialog";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        var lines = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
        lines.Controls.Add(new Label { Text = title, AutoSize = true, Font = new Font(Font, FontStyle.Bold) });
        foreach (string line in new[] { text, text2 })
        {
            if (!string.IsNullOrEmpty(line))
                lines.Controls.Add(new Label { Text = line, AutoSize = true });
        }
        var ok = new Button { Name = "OK", Text = "OK", DialogResult = DialogResult.OK };
        var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Bottom, Padding = new Padding(8) };
        buttons.Controls.Add(ok);
        Controls.Add(lines);
        if (image != null)
            Controls.Add(new PictureBox { Image = image, SizeMode = PictureBoxSizeMode.AutoSize, Dock = DockStyle.Left, Padding = new Padding(8) });
        Controls.Add(buttons);
        AcceptButton = CancelButton = ok;
    }

    private static string ProductTitle()
    {
        Assembly assembly = typeof(AboutDialog).Assembly;
        string product = assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? assembly.GetName().Name;
        return product + " " + assembly.GetName().Version;
    }
}
