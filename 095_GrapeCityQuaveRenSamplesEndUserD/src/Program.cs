using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Samples.EndUserDesigner
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created; afterwards it throws
            // InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks until the designer window closes.
            Application.Run(new EndUserDesigner());
        }
    }
}
