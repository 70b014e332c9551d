using System;
using System.Drawing;
using GrapeCity.Win.Drawing.Win32;

namespace GrapeCity.Win.Drawing
{
    // The rest of Region32 (partial): its rectangle overloads of CombineRegion, which Complement, Intersect, Exclude,
    // Union and Xor call with a Rectangle; written from those callers as the handle overload beside them works.
    internal sealed partial class Region32
    {
        private void CombineRegion(Rectangle rect, RGN_COMBINE mode)
        {
            IntPtr region = NativeMethods.CreateRectRgn(rect.Left, rect.Top, rect.Right, rect.Bottom);
            try
            {
                CombineRegion(region, mode);
            }
            finally
            {
                NativeMethods.DeleteObject(region);
            }
        }
    }
}
