using C1.Framework;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.Ribbon
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISupportDpi
    {
        /// <summary>
        /// Converts a device unit to logical unit.
        /// </summary>
        /// <param name="value">An integer value in device unit</param>
        /// <returns>An integer calculated by the following formula: int result = (int)(value * 96 / DpiX); Where the value is located in a device context with DpiX dpi.
        /// According to the previous formula, for the screen dc or dc for the printer, the value of result always is value pixel. </returns>
        int LogicalToDeviceUnits(int value);
        Size LogicalToDeviceUnits(Size value);
        Thickness LogicalToDeviceUnits(int left, int top, int right, int bottom);
        Thickness LogicalToDeviceThickness(Thickness value);
        /// <summary>
        /// The bitmap is passed by ref, so the method can put a different Bitmap into the caller's
        /// variable. Use the variable after the call, not a copy taken before it.
        /// </summary>
        void ScaleBitmapLogicalToDevice(ref Bitmap bitmap);
    }
}
