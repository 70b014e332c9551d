using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win;

namespace ReportViewer
{
    /// <summary>Opens a form with the report viewer docked in it, showing the report (.rdlx, .rpx) or document (.rdf) file
    /// named on the command line. Run: mono ReportViewer.exe file [seconds to stay open]</summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            var form = new Form { Text = "Report viewer", ClientSize = new Size(900, 700) };
            var viewer = new Viewer { Dock = DockStyle.Fill };
            form.Controls.Add(viewer);
            if (args.Length > 0)
                form.Shown += (s, e) => viewer.LoadDocument(args[0]);

            if (args.Length > 1 && int.TryParse(args[1], out int seconds))
            {
                var timer = new Timer { Interval = seconds * 1000 };
                timer.Tick += (s, e) => form.Close();
                timer.Start();
            }
            Application.Run(form);
        }
    }
}
