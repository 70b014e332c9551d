/*
 * Implements linear gradient theme brushes. ThemeGradientBrush reports that gradients depend on
 * the target rectangle. ThemeLinearBrush holds the angle and gamma-correction flag shared by the
 * two-color and multi-color variants. Each subclass calls its base first when writing, encoding,
 * decoding or assigning, so the base values lead every stream. Properties equal to their defaults
 * are left out when writing, and SerializeReset sets fields back to those defaults. GetBrush
 * creates a new LinearGradientBrush on each call from the stored values.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.ComponentModel;
using C1.Win.C1Themes.Utils;
using C1.Win.C1Themes.Serialization;

#endregion

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class ThemeGradientBrush : ThemeBrushBase
	{
		public override bool DependOnRect()
		{
			return true;
		}

	    protected ThemeGradientBrush() {}
	}

    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ThemeLinearBrush : ThemeGradientBrush
    {
        #region GammaCorrection

        const string propGammaCorrection = "GammaCorrection";
        private const bool defGammaCorrection = true;
        /// <summary>
        /// Defaults to true, so only a false value is written by SerializeWrite.
        /// </summary>
        private bool gammaCorrection = defGammaCorrection;

        public bool GammaCorrection
        {
            get { return this.gammaCorrection; }
            set { this.gammaCorrection = value; }
        }

        #endregion

        #region Angle

        const string propAngle = "Angle";
        private const float defAngle = 0f;
        /// <summary>
        /// Passed to LinearGradientBrush as degrees measured clockwise from the x-axis.
        /// </summary>
        private float angle = defAngle;

        public float Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        #endregion

        #region Serialization

        protected override void SerializeReset()
        {
            this.gammaCorrection = defGammaCorrection;
            this.angle = defAngle;
        }

        protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
        {
            // Names not matched here are ignored; subclasses check their own names first and fall
            // through to this switch.
            switch (propName)
            {
                case propGammaCorrection:
                    this.gammaCorrection = serializer.ReadBool();
                    break;
                case propAngle:
                    this.angle = serializer.ReadFloat();
                    break;
            }
        }

        protected override void SerializeWrite(Serializer serializer)
        {
            // Only non-default values are written, so a stream missing either property leaves the
            // default in place.
            if (this.gammaCorrection != defGammaCorrection)
                serializer.WriteBoolProp(propGammaCorrection, this.gammaCorrection);

            if (this.angle != defAngle)
                serializer.WriteFloatProp(propAngle, this.angle);
        }

        #endregion

        #region Encode/Decode strings

        protected override void EncodeValues(ValuesStore store)
        {
            // Tokens go in as gamma flag, then angle; DecodeValues must read them in the same
            // order.
            store.Add(Utils.Utils.BoolToString(gammaCorrection));
            // Invariant culture keeps the separator fixed, e.g. 45.5 is written as "45.5" whatever
            // the current locale.
            store.Add(angle.ToString(CultureInfo.InvariantCulture));
        }

        protected override bool DecodeValues(ValuesStore store)
        {
            // The out arguments write straight into the fields, so a failed parse returns false
            // with the brush only partly decoded; float.TryParse sets angle to 0 on failure.
            if (!store.Next() || !Utils.Utils.TryBoolFromString(store.Value, out gammaCorrection))
                return false;
            if (!store.Next() || !float.TryParse(store.Value, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out angle))
                return false;
            return true;
        }

        #endregion

        public override void AssignFrom(ThemeBrushBase source)
        {
            // A source outside this branch, such as a radial or solid brush, leaves these values
            // unchanged.
            var item = source as ThemeLinearBrush;
            if (item != null)
            {
                gammaCorrection = item.gammaCorrection;
                angle = item.angle;
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
	public class ThemeTwoColorLinearBrush : ThemeLinearBrush
	{
		#region StartColor

		const string propStartColor = "StartColor";
		private static readonly Color defStartColor = Color.Transparent;
		private Color startColor = defStartColor;

		public Color StartColor
		{
			get { return this.startColor; }
			set { this.startColor = value; }
		}

		#endregion

		#region EndColor

		const string propEndColor = "EndColor";
		private static readonly Color defEndColor = Color.Transparent;
		private Color endColor = defEndColor;

		public Color EndColor
		{
			get { return this.endColor; }
			set { this.endColor = value; }
		}

		#endregion

		#region Blend

		const string propBlend = "Blend";
		/// <summary>
		/// Null means no custom blend: nothing is written and the result brush keeps its own blend.
		/// </summary>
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
			this.startColor = defStartColor;
			this.endColor = defEndColor;
			this.blend = null;
		}

		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case propStartColor:
				    startColor = serializer.ReadColor();
					break;
				case propEndColor:
					endColor = serializer.ReadColor();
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
			if (this.startColor != defStartColor)
				serializer.WriteColorProp(propStartColor, this.startColor);
			if (this.endColor != defEndColor)
				serializer.WriteColorProp(propEndColor, this.endColor);

			if (this.blend != null)
				serializer.WriteBlendProp(propBlend, this.blend);
		}

		#endregion

		#region Encode/Decode strings

		protected override void EncodeValues(ValuesStore store)
		{
			base.EncodeValues(store);
			store.Add(Utils.Utils.ColorToString(startColor));
			store.Add(Utils.Utils.ColorToString(endColor));
			// Added after the base tokens and the two colors; DecodeValues reads it last.
			store.Add(Utils.Utils.BlendToString(blend));
		}

		protected override bool DecodeValues(ValuesStore store)
		{
			if (!base.DecodeValues(store))
				return false;
			if (!store.Next() || !Utils.Utils.TryColorFromString(store.Value, out startColor))
				return false;
			if (!store.Next() || !Utils.Utils.TryColorFromString(store.Value, out endColor))
				return false;
			if (!store.Next() || !Utils.Utils.TryBlendFromString(store.Value, out blend))
				return false;

			return true;
		}

		#endregion

		public override void AssignFrom(ThemeBrushBase source)
		{
			base.AssignFrom(source);
			var item = source as ThemeTwoColorLinearBrush;
			if (item != null)
			{
				startColor = item.startColor;
				endColor = item.endColor;
				// Blend is a reference type, so the source and this brush share the same Blend
				// object.
				blend = item.blend;
			}
		}

		public override Brush GetBrush(Rectangle brushRect)
		{
			// An empty rectangle returns null instead of a brush, and callers must handle null;
			// LinearGradientBrush does not accept a zero-size rectangle.
			if (brushRect.Width == 0 || brushRect.Height == 0)
				return null;

			// For example, an Angle of 90 runs the gradient from startColor at the top of
			// brushRect to endColor at the bottom.
			LinearGradientBrush result = new LinearGradientBrush(brushRect, startColor, endColor, Angle);
			result.GammaCorrection = GammaCorrection;
			if (blend != null)
				result.Blend = blend;

			return result;
		}

		public override int GetHashCode()
		{
			// Angle is truncated and blend is left out, so 45.2 and 45.7 give the same hash;
			// Equals still tells them apart.
			return (int)Angle ^ (GammaCorrection ? 1 : 0) ^ startColor.ToArgb() ^ endColor.ToArgb();
		}

		public override bool Equals(object obj)
		{
			var item = obj as ThemeTwoColorLinearBrush;
			// Colors compare by ARGB, so a named color equals an unnamed color with the same
			// value.
			return item != null && GammaCorrection == item.GammaCorrection && Angle == item.Angle &&
				this.startColor.ToArgb() == item.startColor.ToArgb() && this.endColor.ToArgb() == item.endColor.ToArgb() && Utils.Utils.IsBlendEqual(this.blend, item.blend);
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ThemeMultiColorLinearBrush : ThemeLinearBrush
	{
		#region InterpolationColors

		const string propInterpolationColors = "InterpolationColors";
		/// <summary>
		/// Null leaves the result brush with the two colors given to its constructor.
		/// </summary>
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
			var item = source as ThemeMultiColorLinearBrush;
			if (item != null)
				interpolationColors = item.interpolationColors;
		}

		public override Brush GetBrush(Rectangle brushRect)
		{
            if (brushRect.Width == 0 || brushRect.Height == 0)
                return null;

		    // With interpolationColors null this draws a white-to-black gradient; otherwise
		    // InterpolationColors replaces these two colors.
		    var result = new LinearGradientBrush(brushRect, Color.White, Color.Black, Angle);
            result.GammaCorrection = GammaCorrection;
			if (interpolationColors != null)
				result.InterpolationColors = interpolationColors;
			return result;
		}

		public override int GetHashCode()
		{
			// Interpolation colors are not hashed; brushes that differ only in colors share a
			// hash, and Equals separates them.
			return (GammaCorrection ? 1 : 0) ^ (int)Angle;
		}

		public override bool Equals(object obj)
		{
			var item = obj as ThemeMultiColorLinearBrush;
			return item != null && GammaCorrection == item.GammaCorrection && Angle == item.Angle &&
				Utils.Utils.IsColorBlendEqual(this.interpolationColors, item.interpolationColors);
		}
	}
}
