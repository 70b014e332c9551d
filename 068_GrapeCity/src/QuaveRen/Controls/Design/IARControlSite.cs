/*
 * Converts sizes and rectangles to device units, giving either float or integer Rectangle results.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Controls.Design {
    public interface IARControlSite {
        SizeF ToDeviceF(SizeF size);
        Rectangle ToDevice(RectangleF r);
        RectangleF ToDeviceF(RectangleF r);
    }
}
