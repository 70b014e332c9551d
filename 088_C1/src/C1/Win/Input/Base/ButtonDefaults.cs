namespace C1.Win.Input.Base
{
    using System.Drawing;

    /// <summary>
    /// Default sizes of the input library's buttons: a new button is as large as a standard Windows Forms button.
    /// </summary>
    internal static class ButtonDefaults
    {
        internal static readonly Size ButtonSize = new Size(75, 23);
    }
}
