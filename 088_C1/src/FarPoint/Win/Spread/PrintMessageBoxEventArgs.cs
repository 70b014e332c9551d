using System;

namespace FarPoint.Win.Spread
{
    public delegate void PrintMessageBoxEventHandler(object sender, PrintMessageBoxEventArgs e);

    /// <summary>Raised by RalraNo.PrintSheet before a print job (BeginPrinting true) and after it (false).</summary>
    public class PrintMessageBoxEventArgs : EventArgs
    {
        public PrintMessageBoxEventArgs(bool beginPrinting)
        {
            BeginPrinting = beginPrinting;
        }

        public bool BeginPrinting { get; }
    }
}
