/*
 * Starts the WinForms app with visual styles; STAThread lets MainForm use the clipboard.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Licensing;

static class Program
{
    [STAThread]
    static void Main()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new MainForm());
    }
}
