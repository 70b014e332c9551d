using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace C1.Util.Licensing
{
    /// <summary>
    /// The about box of a control: the product's assembly name and version and its licence
    /// status, with an OK button.
    /// </summary>
    internal class AboutForm : Form
    {
        internal AboutForm(Type type, LicenseInfo licInfo)
            : this(type, licInfo, false)
        {
        }

        internal AboutForm(Type type, LicenseInfo licInfo, bool designTime)
        {
            AssemblyName name = type.Assembly.GetName();
            LicenseStatus status = licInfo != null ? licInfo.LicenseStatus : LicenseStatus.Unlicensed;

            Text = "About " + type.Name;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 130);

            var label = new Label
            {
                AutoSize = false,
                Bounds = new Rectangle(12, 12, 336, 70),
                Text = name.Name + Environment.NewLine
                    + "Version " + name.Version + Environment.NewLine
                    + "Licence: " + status + (designTime ? " (design time)" : string.Empty),
            };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(273, 92, 75, 26) };
            Controls.Add(label);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
