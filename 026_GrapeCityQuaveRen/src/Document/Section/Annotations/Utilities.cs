using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	/// <summary>
	/// Inch to device conversions. Screen output scales by DPI, taken from Globals or from a
	/// Graphics. Printing output scales by a fixed factor.
	/// </summary>
	internal class Utilities
	{
        /// <summary>
        /// When printing, every conversion uses 100 units per inch whatever the device DPI, e.g.
        /// 1.5 in becomes 150.
        /// </summary>
        protected const float printingDeviceXAndY = 100f;

        #region Convert from inches to device coords

        /// <summary>
        /// Returns a rectangle in device units from a rectangle in inches
        /// using the current device information set.
        /// </summary>
        /// <param name="rectIn">The rectangle in inches to be converted.</param>
        /// <returns>A RectangleF in in device dot units based on the current mapping mode of the output device context.</returns>
        public static RectangleF InchesToDevice(RectangleF rectIn)
        {
            // Scales each edge rather than the size. At 96 DPI, X=1, Y=0.5, W=2, H=1 gives left
            // 96, top 48, right 288, bottom 144.
            return RectangleF.FromLTRB(
                rectIn.X * Globals.DotsPerInchX, 
                rectIn.Y * Globals.DotsPerInchY, 
                rectIn.Right * Globals.DotsPerInchX, 
                rectIn.Bottom * Globals.DotsPerInchY
                );
        }

        /// <summary>
        /// Returns a rectangle in device units from a rectangle in inches
        /// using the passed graphics object to determine Dots per inch.
        /// </summary>
        /// <param name="rectIn">The rectangle in inches to be converted.</param>
        /// <returns>A RectangleF in device dot units based on Dots per inch of the graphics object.</returns>
        public static RectangleF InchesToDevice(Graphics gRef, RectangleF rectIn)
        {
            // Unlike the single-axis helpers, a null Graphics is rejected here instead of falling
            // back to Globals.
            if (gRef == null)
            {
                throw new ArgumentNullException("gRef");
            }

            return RectangleF.FromLTRB(
                rectIn.X * gRef.DpiX, 
                rectIn.Y * gRef.DpiY, 
                rectIn.Right * gRef.DpiX, 
                rectIn.Bottom * gRef.DpiY
                );
        }

        /// <summary>
        /// Returns a rectangle in device units from a rectangle in inches
        /// using the current device information set also determines observance of printing factor.
        /// </summary>
        /// <param name="rectIn">The rectangle in inches to be converted.</param>
        /// <param name="printing">Whether to apply printing DPI factor to value in conversion process.</param>
        /// <returns>A RectangleF in device dot units.</returns>
        public static RectangleF InchesToDevice(RectangleF rectIn, bool printing)
        {
            // The printing flag overrides both axes. Screen output still honours separate X and Y
            // DPI.
            return RectangleF.FromLTRB(
                rectIn.X * (printing ? printingDeviceXAndY : Globals.DotsPerInchX), 
                rectIn.Y * (printing ? printingDeviceXAndY : Globals.DotsPerInchY), 
                rectIn.Right * (printing ? printingDeviceXAndY : Globals.DotsPerInchX), 
                rectIn.Bottom * (printing ? printingDeviceXAndY : Globals.DotsPerInchY)
                );
        }

        /// <summary>
        /// Returns a rectangle in device units from a rectangle in inches
        /// using the passed graphics object to determine Dots per inch and observance of printing factor.
        /// </summary>
        /// <param name="rectIn">The rectangle in inches to be converted.</param>
        /// <returns>A RectangleF in device dot units.</returns>
        public static RectangleF InchesToDevice(Graphics gRef, RectangleF rectIn, bool printing)
        {
            if (gRef == null)
            {
                throw new ArgumentNullException("gRef");
            }

            return RectangleF.FromLTRB(
                rectIn.X * (printing ? printingDeviceXAndY : gRef.DpiX), 
                rectIn.Y * (printing ? printingDeviceXAndY : gRef.DpiY), 
                rectIn.Right * (printing ? printingDeviceXAndY : gRef.DpiX), 
                rectIn.Bottom * (printing ? printingDeviceXAndY : gRef.DpiY)
                );
        }

        /// <summary>
        /// Returns a point in device units from a point in inches.
        /// </summary>
        /// <param name="ptIn">The point in inches to be converted.</param>
        /// <returns>A PointF in device dot units based on the device mapping mode of the output device context.</returns>
        public static PointF InchesToDevice(PointF ptIn, bool printing)
        {
            PointF ptf = PointF.Empty;

            ptf.X = ptIn.X * (printing ? printingDeviceXAndY : Globals.DotsPerInchX);
            ptf.Y = ptIn.Y * (printing ? printingDeviceXAndY : Globals.DotsPerInchY);

            return ptf;
        }

        /// <summary>
        /// Returns a point in device units from a point in inches
        /// using the passed graphics object to determine Dots per inch.
        /// </summary>
        /// <param name="ptIn">The point in inches to be converted.</param>
        /// <returns>A PointF in device dot units based on the device mapping mode of the output device context.</returns>
        public static PointF InchesToDevice(Graphics gRef, PointF ptIn, bool printing)
        {
            if (gRef == null)
            {
                throw new ArgumentNullException("gRef");
            }

            PointF ptf = PointF.Empty;

            ptf.X = ptIn.X * (printing ? printingDeviceXAndY : gRef.DpiX);
            ptf.Y = ptIn.Y * (printing ? printingDeviceXAndY : gRef.DpiY);

            return ptf;
        }

        /// <summary>
        /// Returns an Int32 in device units from a value in inches
        /// using the current device information set and determines observance of printing factor.
        /// </summary>
        /// <param name="floatVal">The value in inches to be converted.</param>
        /// <returns>A value in device dots units based on Dots per inch of the graphics device.</returns>
        public static int InchesToDevice(float floatVal, bool printing)
        {
            // Scales by the horizontal DPI only. Convert.ToInt32 rounds half to even, so 0.125 in
            // when printing gives 12.5, which becomes 12. A result beyond the Int32 range throws
            // OverflowException.
            return Convert.ToInt32(floatVal * (printing ? printingDeviceXAndY : Globals.DotsPerInchX));
        }

        /// <summary>
        /// Returns a point in device units from a point in inches
        /// using the current device information set.
        /// </summary>
        /// <param name="ptIn">The point in inches to be converted.</param>
        /// <returns>A PointF in device dot units based on the current mapping mode of the output device context.</returns>
        public static PointF InchesToDevice(PointF ptIn)
        {
            PointF ptf = PointF.Empty;
            ptf.X = ptIn.X * Globals.DotsPerInchX;
            ptf.Y = ptIn.Y * Globals.DotsPerInchY;
            return ptf;
        }

        #endregion

        #region Convert from device to inch

        /// <summary>
        /// Returns a point in inches from a point in device units
        /// using the current device information set.
        /// </summary>
        /// <param name="ptIn">The point in device units to be converted.</param>
        /// <returns>A PointF in inches based on the current mapping mode of the output device context.</returns>
        public static PointF DeviceToInches(PointF ptIn)
        {
            // Inverse of InchesToDevice(PointF), e.g. 144 at 96 DPI gives 1.5 in.
            PointF ptf = PointF.Empty;
            ptf.X = ptIn.X / Globals.DotsPerInchX;
            ptf.Y = ptIn.Y / Globals.DotsPerInchY;
            return ptf;
        }

        /// <summary>
        /// Returns a rectangle in inches from a rectangle in device units
        /// using the current device information set.
        /// </summary>
        /// <param name="rectIn">The rectangle in device units to be converted.</param>
        /// <returns>A RectangleF in inches based on the device mapping mode of the output device context.</returns>
        public static RectangleF DeviceToInches(RectangleF rectIn)
        {
            // Edges are divided separately, so a width of 192 at 96 DPI comes back as 2 in.
            return RectangleF.FromLTRB(
                rectIn.X / Globals.DotsPerInchX, 
                rectIn.Y / Globals.DotsPerInchY, 
                rectIn.Right / Globals.DotsPerInchX, 
                rectIn.Bottom / Globals.DotsPerInchY
                );
        }

        #endregion

        #region Single axis conversion
        public static float InchesToDeviceY(Graphics gRef, float floatVal, bool printing)
        {
            // A null Graphics falls back to Globals instead of throwing.
            if (gRef == null)
            {
                return floatVal * (printing ? printingDeviceXAndY : Globals.DotsPerInchY);
            }

            return floatVal * (printing ? printingDeviceXAndY : gRef.DpiY);
            
        }

        public static float InchesToDeviceX(Graphics gRef, float floatVal, bool printing)
        {
            // A null Graphics falls back to Globals instead of throwing.
            if (gRef == null)
            {
                return floatVal * (printing ? printingDeviceXAndY : Globals.DotsPerInchX);
            }

            return floatVal * (printing ? printingDeviceXAndY : gRef.DpiX);
           
        }
        #endregion
	}
}
