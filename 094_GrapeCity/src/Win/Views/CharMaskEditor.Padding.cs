using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
    // Moved out of CharMaskEditor.cs: the fields and display fields clamp their margins with it too.
    internal partial class CharMaskEditor
    {
        internal static Padding ClampNegativePaddingToZero(Padding padding)
        {
            if (padding.All < 0)
            {
                padding.Left = Math.Max(0, padding.Left);
                padding.Top = Math.Max(0, padding.Top);
                padding.Right = Math.Max(0, padding.Right);
                padding.Bottom = Math.Max(0, padding.Bottom);
            }

            return padding;
        }
    }
}
