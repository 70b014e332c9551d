using System.Windows.Forms;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>The More Colors dialog: the system colour dialog opened on the given colour; Color is the one chosen.</summary>
    public class MoreColors : CommonDialog
    {
        private readonly ColorDialog dialog = new ColorDialog { FullOpen = true, AnyColor = true };

        public MoreColors(System.Drawing.Color color)
        {
            dialog.Color = color;
        }

        public System.Drawing.Color Color => dialog.Color;

        public override void Reset() => dialog.Reset();

        protected override bool RunDialog(System.IntPtr hwndOwner) => dialog.ShowDialog(new Owner(hwndOwner)) == DialogResult.OK;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                dialog.Dispose();
            base.Dispose(disposing);
        }

        private sealed class Owner : IWin32Window
        {
            public Owner(System.IntPtr handle) { Handle = handle; }
            public System.IntPtr Handle { get; }
        }
    }

    public static partial class BuiltInDialogs
    {
        /// <summary>The More Colors dialog on a colour (the workbook's theme colours aren't offered by the system dialog).</summary>
        public static FarPoint.Win.Spread.Dialogs.MoreColors MoreColors(System.Drawing.Color color, IWorkbook workbook)
        {
            return new FarPoint.Win.Spread.Dialogs.MoreColors(color);
        }
    }
}
