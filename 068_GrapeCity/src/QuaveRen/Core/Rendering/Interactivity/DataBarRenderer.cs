/*
 * Draws a horizontal data bar for a value inside a rectangle on a drawing canvas. DrawDataBar
 * reads an argument array holding value, minimum, maximum, baseline and color, plus an optional
 * negative color and explicit bar size. DefinePoints turns these into start and end offsets along
 * the bar width, and one solid rectangle is filled between them.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal static class DataBarRenderer
	{
		internal static void DrawDataBar(RectangleF area, IDrawingCanvas canvas, object[] args)
		{
			if (args == null)
				return;

			// Only arrays of five to eight arguments draw anything; other lengths are ignored.
			switch (args.Length)
			{
				case 5:
				case 6:
				case 7:
				case 8:
					float val = ValueAsFloat(args[0]);
					float min = ValueAsFloat(args[1]);
					float max = ValueAsFloat(args[2]);
					float bounds = ValueAsFloat(args[3]);
					// A range of zero or less draws nothing, which also keeps DefinePoints from
					// dividing by zero.
					if (max <= min)
						return;

					bounds = Math.Min(bounds, max);
					bounds = Math.Max(bounds, min);
					Color color = Color.Green;
					if (CheckColor(args[4]))
                        color = args[4].ToString().ToColor();
					SizeF imageSize = CalculateSize(area.Width, area.Height, args);
					if (imageSize.IsEmpty)
						return;

					// Values below the clamped baseline use the negative color when one is given
					// and parses; otherwise the positive or default green color stays.
					if (val < bounds)
					{
						var c = GetColor(args);
						if (!c.IsEmpty)
							color = c;
					}

					int w = (int)imageSize.Width;
					int h = (int)imageSize.Height;
					float startPoint, endPoint;
					DefinePoints(val, min, max, bounds, w, out startPoint, out endPoint);

					using (BrushEx brush = canvas.CreateSolidBrush(color))
					{
						// Offsets and height are multiplied by 15 before drawing; the bar starts
						// at the smaller offset and keeps the area's top.
						canvas.FillRectangle(
							brush,
							new RectangleF(area.Left + Math.Min(startPoint, endPoint) * 15, area.Top, Math.Abs(startPoint - endPoint) * 15, (float)h * 15)
						);
					}

					break;
			}
		}

        private static Color GetColor(object[] arguments)
        {
            switch (arguments.Length)
            {
                case 6: // val, min, max, zero, color, negativecolor
                    return CheckColor(arguments[5]) ? arguments[5].ToString().ToColor() : Color.Empty;
                case 8: // val, min, max, zero, color, imageWidth, imageHeight, negativecolor
                    return CheckColor(arguments[7]) ? arguments[7].ToString().ToColor() : Color.Empty;
            }

            return Color.Empty;
        }

        /// <summary>
        /// With more than six arguments the size comes from the length strings at positions 5 and
        /// 6, and a null or invalid one gives an empty size, so nothing is drawn. Otherwise the
        /// area dimensions are divided by 20 and read as points: a width of 1440 is 72 points, one
        /// inch, giving 96.
        /// </summary>
        private static SizeF CalculateSize(float imageWidth, float imageHeight, object[] arguments)
        {
            if (arguments.Length > 6)
            {
                if (arguments[5] == null || arguments[6] == null)
                    return SizeF.Empty;
                Length w = new Length(arguments[5].ToString());
                Length h = new Length(arguments[6].ToString());
                if (w.IsValid && h.IsValid)
                    return new SizeF(w.ToInches() * 96f, h.ToInches() * 96f);
                return SizeF.Empty;
            }

            if (imageWidth <= 0 || imageHeight <= 0)
                return SizeF.Empty;

            var size = new Length(imageHeight / 20f, Length.Unit.Points);
            var widthSize = new Length(imageWidth / 20f, Length.Unit.Points);

            return new SizeF(
                widthSize.ToInches() * 96f,
                size.ToInches() * 96f);
        }

        /// <summary>
        /// The value is capped at max, and anything at or below min gives offset 0; the baseline is
        /// not clamped here. Example: min 0, max 100, zero 50, width 200 and value 30 give start
        /// 100 and end 60, a bar left of the baseline.
        /// </summary>
        public static void DefinePoints(float value, float min, float max, float zero, float width, out float startPoint, out float endPoint)
		{
			float range = max - min;
			float a = Math.Min(value, max) - min;
			float c;
			switch (Math.Sign(a))
			{
				case 1:
					c = a;
					break;
				default:
					c = 0;
					break;
			}
			float p = c / range;
			float q = (zero - min) / range;

			startPoint = q * width;
			endPoint = p * width;
		}

		/// <summary>
		/// Null, and values that Convert.ToSingle rejects with a format or cast error, read as 0.
		/// </summary>
		private static float ValueAsFloat(object value)
		{
			if (value == null)
				return 0;
			try
			{
				return Convert.ToSingle(value);
			}
			catch (FormatException)
			{
				return 0;
			}
			catch (InvalidCastException)
			{
				return 0;
			}
		}

        /// <summary>
        /// True only when the text parses to a non-empty color; an ArgumentException from parsing
        /// counts as false.
        /// </summary>
        private static bool CheckColor(object color)
        {
            if (color == null)
                return false;

            string c = color.ToString();
            if (string.IsNullOrEmpty(c))
                return false;

            try
            {
                return c.ToColor() != Color.Empty;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
	}
}
