/*
 * Implements a single-color theme brush that does not depend on the target rectangle. The color is
 * written only when it differs from Transparent, and it is encoded as one token. GetBrush returns
 * null for an empty or Transparent color, so callers must handle a null brush.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using C1.Win.C1Themes.Serialization;
using C1.Win.C1Themes.Utils;

#endregion

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ThemeSolidBrush : ThemeBrushBase
	{
		public ThemeSolidBrush() { }

		public ThemeSolidBrush(Color color)
		{
			this.color = color;
		}

		#region Color

		const string propColor = "Color";
		private static readonly Color defColor = Color.Transparent;
		private Color color = defColor;

		public Color Color
		{
			get { return this.color; }
			set { this.color = value; }
		}

		#endregion

		#region Serialization

		protected override void SerializeReset()
		{
			this.color = defColor;
		}

		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case propColor:
					this.color = serializer.ReadColor();
					break;
			}
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			if (this.color != defColor)
				serializer.WriteColorProp(propColor, this.color);
		}

		#endregion

		#region Encode/Decode strings

		protected override void EncodeValues(ValuesStore store)
		{
			store.Add(Utils.Utils.ColorToString(color));
		}

		protected override bool DecodeValues(ValuesStore store)
		{
			if (!store.Next() || !Utils.Utils.TryColorFromString(store.Value, out color))
				return false;
			return true;
		}

		#endregion

		public override void AssignFrom(ThemeBrushBase source)
		{
			var item = source as ThemeSolidBrush;
			if (item != null)
				color = item.color;
		}

		public override Brush GetBrush(Rectangle brushRect)
		{
			// Color equality also compares the name, so an unnamed color with Transparent's ARGB
			// value is not equal here and still yields a SolidBrush.
			if (color.IsEmpty || color == Color.Transparent)
				return null;
			// Creates a new brush on each call.
			return new SolidBrush(Color);
		}

		public override bool DependOnRect()
		{
			return false;
		}

		public override int GetHashCode()
		{
			// Hashes the same ARGB value that Equals compares, so equal brushes share a hash.
			return color.ToArgb();
		}

		public override bool Equals(object obj)
		{
			var item = obj as ThemeSolidBrush;
			// Compares ARGB values only, so a named color and an equal unnamed color count as
			// equal.
			return item != null && this.color.ToArgb() == item.color.ToArgb();
		}
	}
}
