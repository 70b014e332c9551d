/*
 * Implements radial theme brushes built on PathGradientBrush. ThemeRadialBrush stores the center
 * as percentages of the target rectangle and, in CreateBrush, builds an elliptical path around
 * that rectangle. The two-color variant sets a center color, one surround color and an optional
 * Blend. The multi-color variant applies a ColorBlend. As with the linear brushes, subclasses
 * write, encode, decode and assign the base center first, then their own values in a fixed order,
 * leaving defaults out when writing.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Win.C1Themes.Serialization;
using C1.Win.C1Themes.Utils;

#endregion

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class ThemeRadialBrush : ThemeBrushBase
	{
		#region Center

		const string propCenter = "Center";
		/// <summary>
		/// Percentages of the inflated rectangle's width and height; (50, 50) is its middle.
		/// </summary>
		private static readonly Point defCenter = new Point(50, 50);
		private Point center = defCenter;

		public Point Center
		{
			get { return this.center; }
			set { this.center = value; }
		}

		#endregion

		#region Serialization

		protected override void SerializeReset()
		{
			this.center = defCenter;
		}

		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			// Unknown names are ignored here; subclasses handle their own names and fall through
			// to this switch.
			switch (propName)
			{
				case propCenter:
					this.center = serializer.ReadPoint();
					break;
			}
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			// Only a center other than (50, 50) is written, so a stream without it keeps the reset
			// default.
			if (this.center != defCenter)
				serializer.WritePointProp(propCenter, this.center);
		}

		#endregion

		protected PathGradientBrush CreateBrush(Rectangle brushRect)
		{
			PathGradientBrush result = null;
			using (var path = new GraphicsPath())
			{
				// Grows each side by a quarter, e.g. 100x40 at (0,0) becomes 150x60 at (-25,-10).
				// The inscribed ellipse then reaches past the corners of the original rectangle,
				// so the corners are still filled.
				brushRect.Inflate(brushRect.Width / 4, brushRect.Height / 4);
				path.AddEllipse(brushRect);
				result = new PathGradientBrush(path);
			}

			// Uses the inflated rectangle, e.g. Center (50,50) on 150x60 at (-25,-10) gives -25+75
			// and -10+30, i.e. (50,20), the middle of the original 100x40.
			result.CenterPoint = new Point(brushRect.Left + ((int)(this.center.X * brushRect.Width / 100f)), brushRect.Top + ((int)(this.center.Y * brushRect.Height / 100f)));
			return result;
		}

		#region Encode/Decode strings

		protected override void EncodeValues(ValuesStore store)
		{
			store.Add(Utils.Utils.PointToString(center));
		}

		protected override bool DecodeValues(ValuesStore store)
		{
			// Writes directly into center; on failure it returns false and TryDecodeFromString
			// drops the brush.
			if (!store.Next() || !Utils.Utils.TryPointFromString(store.Value, out center))
				return false;
			return true;
		}

		#endregion

		public override void AssignFrom(ThemeBrushBase source)
		{
			// A source of another branch leaves center unchanged.
			var item = source as ThemeRadialBrush;
			if (item != null)
				center = item.center;
		}

		public override bool DependOnRect()
		{
			return true;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ThemeTwoColorRadialBrush : ThemeRadialBrush
	{
		#region CenterColor

		const string propCenterColor = "CenterColor";
		private static readonly Color defCenterColor = Color.Transparent;
		private Color centerColor = defCenterColor;

		public Color CenterColor
		{
			get { return this.centerColor; }
			set { this.centerColor = value; }
		}

		#endregion

		#region SurroundColor

		const string propSurroundColor = "SurroundColor";
		private static readonly Color defSurroundColor = Color.Transparent;
		private Color surroundColor = defSurroundColor;

		public Color SurroundColor
		{
			get { return this.surroundColor; }
			set { this.surroundColor = value; }
		}

		#endregion

		#region Blend

		const string propBlend = "Blend";
		private Blend blend;

		public Blend Blend
		{
			get { return blend; }
			set { blend = value; }
		}

		#endregion

		#region Serialization

		protected override void SerializeReset()
		{
			this.centerColor = defCenterColor;
			this.surroundColor = defSurroundColor;
			this.blend = null;
		}

		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case propCenterColor:
					centerColor = serializer.ReadColor();
					break;
				case propSurroundColor:
					surroundColor = serializer.ReadColor();
					break;
				case propBlend:
					blend = serializer.ReadBlend();
					break;
				default:
					base.SerializeReadProp(serializer, propName, type, objectName);
					break;
			}
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			base.SerializeWrite(serializer);
			if (this.centerColor != defCenterColor)
				serializer.WriteColorProp(propCenterColor, this.centerColor);
			if (this.surroundColor != defSurroundColor)
				serializer.WriteColorProp(propSurroundColor, this.surroundColor);

			if (this.blend != null)
				serializer.WriteBlendProp(propBlend, this.blend);
		}

		#endregion

		#region Encode/Decode strings

		protected override void EncodeValues(ValuesStore store)
		{
			base.EncodeValues(store);
			store.Add(Utils.Utils.ColorToString(centerColor));
			store.Add(Utils.Utils.ColorToString(surroundColor));
			store.Add(Utils.Utils.BlendToString(blend));
		}

		protected override bool DecodeValues(ValuesStore store)
		{
			if (!base.DecodeValues(store))
				return false;
			if (!store.Next() || !Utils.Utils.TryColorFromString(store.Value, out centerColor))
				return false;
			if (!store.Next() || !Utils.Utils.TryColorFromString(store.Value, out surroundColor))
				return false;
			if (!store.Next() || !Utils.Utils.TryBlendFromString(store.Value, out blend))
				return false;

			return true;
		}

		#endregion

		public override void AssignFrom(ThemeBrushBase source)
		{
			base.AssignFrom(source);
			var item = source as ThemeTwoColorRadialBrush;
			if (item != null)
			{
				centerColor = item.centerColor;
				surroundColor = item.surroundColor;
				// Blend is a reference type, so both brushes share one Blend object.
				blend = item.blend;
			}
		}

		public override Brush GetBrush(Rectangle brushRect)
		{
			// An empty rectangle returns null rather than a brush, so callers must handle null.
			if (brushRect.Width == 0 || brushRect.Height == 0)
				return null;

			PathGradientBrush result = CreateBrush(brushRect);
			result.CenterColor = centerColor;
			// A single surround color applies to the whole ellipse boundary.
			result.SurroundColors = new Color[] { surroundColor };
			if (blend != null)
				result.Blend = blend;

			return result;
		}

		public override bool Equals(object obj)
		{
			var item = obj as ThemeTwoColorRadialBrush;
			// Colors compare by ARGB, so a named color equals an unnamed color with the same
			// value.
			return item != null && Center == item.Center &&
				this.centerColor.ToArgb() == item.centerColor.ToArgb() && this.surroundColor.ToArgb() == item.surroundColor.ToArgb() && Utils.Utils.IsBlendEqual(this.blend, item.blend);
		}

		public override int GetHashCode()
		{
			// Blend is left out. X ^ Y is 0 for any center with equal coordinates, e.g. (50,50)
			// and (30,30), so such brushes collide more often.
			return Center.X ^ Center.Y ^ centerColor.ToArgb() ^ surroundColor.ToArgb();
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ThemeMultiColorRadialBrush : ThemeRadialBrush
	{
		#region InterpolationColors

		const string propInterpolationColors = "InterpolationColors";
		private ColorBlend interpolationColors;

		public ColorBlend InterpolationColors
		{
			get { return interpolationColors; }
			set { interpolationColors = value; }
		}

		#endregion

		#region Serialization

		protected override void SerializeReset()
		{
			this.interpolationColors = null;
		}

		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case propInterpolationColors:
					this.interpolationColors = serializer.ReadColorBlend();
					break;
				default:
					base.SerializeReadProp(serializer, propName, type, objectName);
					break;
			}
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			base.SerializeWrite(serializer);
			if (this.interpolationColors != null)
				serializer.WriteColorBlendProp(propInterpolationColors, this.interpolationColors);
		}

		#endregion

		#region Encode/Decode strings

		protected override void EncodeValues(ValuesStore store)
		{
			base.EncodeValues(store);
			store.Add(Utils.Utils.ColorBlendToString(interpolationColors));
		}

		protected override bool DecodeValues(ValuesStore store)
		{
			if (!base.DecodeValues(store))
				return false;
			if (!store.Next() || !Utils.Utils.TryColorBlendFromString(store.Value, out interpolationColors))
				return false;

			return true;
		}

		#endregion

		public override void AssignFrom(ThemeBrushBase source)
		{
			base.AssignFrom(source);
			var item = source as ThemeMultiColorRadialBrush;
			if (item != null)
				interpolationColors = item.interpolationColors;
		}

		public override Brush GetBrush(Rectangle brushRect)
		{
			if (brushRect.Width == 0 || brushRect.Height == 0)
				return null;

			PathGradientBrush result = CreateBrush(brushRect);
			// With null, no colors are assigned to the path brush; otherwise the ColorBlend sets
			// colors along the radius.
			if (interpolationColors != null)
				result.InterpolationColors = interpolationColors;
			return result;
		}

		public override bool Equals(object obj)
		{
			var item = obj as ThemeMultiColorRadialBrush;
			// Center compares as a whole point; the colors are compared by
			// Utils.Utils.IsColorBlendEqual.
			return item != null && Center == item.Center && Utils.Utils.IsColorBlendEqual(this.interpolationColors, item.interpolationColors);
		}

		public override int GetHashCode()
		{
			// Interpolation colors are not hashed; Equals tells such brushes apart.
			return Center.X ^ Center.Y;
		}
	}
}
