/*
 * Represents a gradient background built from three parts: a fallback solid color, a set of
 * gradient colors and a gradient mode such as LinearGradient or RadialGradient. The background
 * kind combines the kind of the colors with the kind of the mode. GetBrush uses that combined kind
 * to cast the parts and build one of four brush objects. Default values for all three parts drive
 * construction, reset and serialization, and only parts that differ from their defaults are
 * written. Conversion and reference replacement return new instances rather than changing this
 * one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using C1.Win.C1Themes.Serialization;
using System.ComponentModel;
using C1.Win.C1Themes.Utils;

namespace C1.Win.C1Themes
{
	/// <exclude/>
	public class ThemeGradientBackground : ThemeBackground
	{
		private static readonly ThemeColorValue mc = ThemeColorValue.White;
		private static readonly GradientColors md = TwoColorGradient.Default;
		private static readonly GradientModeBase me = LinearGradient.Horizontal;
		
		public ThemeGradientBackground()
		{
		}

		public ThemeGradientBackground(Color solidColor, GradientColors colors, GradientModeBase mode)
			: this(new ThemeColorValue(solidColor), colors, mode)
		{
		}

		public ThemeGradientBackground(ThemeColorValue solidColor, GradientColors colors, GradientModeBase mode)
		{
			// Any null part is rejected, so later members use the parts without null checks.
			if (solidColor == null || colors == null || mode == null)
				throw new System.ArgumentException();
			SolidColor = solidColor;
			Colors = colors;
			Mode = mode;
		}

		private const string c_propSolidColor = "SolidColor";
		private const string c_propColors = "Colors";
		private const string c_propMode = "Mode";

		protected override void SerializeReset()
		{
			SolidColor = mc;
			Colors = md;
			Mode = me;
		}

		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case c_propSolidColor:
					SolidColor = (ThemeColorValue)serializer.ReadObject(typeof(ThemeColorValue));
					break;
				case c_propColors:
					// Colors and Mode are read without a type argument and cast to their base
					// classes, which accept any subclass, such as LinearGradient or RadialGradient
					// for Mode.
					Colors = (GradientColors)serializer.ReadObject();
					break;
				case c_propMode:
					Mode = (GradientModeBase)serializer.ReadObject();
					break;
				default:
					base.SerializeReadProp(serializer, propName, type, objectName);
					break;
			}
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			// A part equal to its default is skipped; a reader resets first, so skipped parts
			// return to the defaults.
			if (!SolidColor.Equals(mc))
				serializer.WriteObjectProp(c_propSolidColor, SolidColor, false);
			if (!Colors.Equals(md))
				serializer.WriteObjectProp(c_propColors, Colors, true);
			if (!Mode.Equals(me))
				serializer.WriteObjectProp(c_propMode, Mode, true);
			base.SerializeWrite(serializer);
		}

		public override bool Equals(object obj)
		{
			ThemeGradientBackground x = obj as ThemeGradientBackground;
			if (x == null)
				return false;
			return SolidColor.Equals(x.SolidColor) && Colors.Equals(x.Colors) && Mode.Equals(x.Mode);
		}

		public override int GetHashCode()
		{
			// Combines the hashes of the parts with XOR, which stays consistent with Equals
			// comparing the same three parts.
			return SolidColor.GetHashCode() ^ Colors.GetHashCode() ^ Mode.GetHashCode();
		}

		public override Color? GetSolidColor()
		{
			// Null when the solid color cannot be resolved, e.g. a reference without a value.
			if (SolidColor.HasValue)
				return SolidColor.Value;
			return null;
		}

		public ThemeColorValue GetDefSolidColor()
		{
			return Colors.GetDefSolidColor();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override ThemeBackground Convert(ThemeBackgroundType newType)
		{
			// A solid request keeps only the solid color and drops the gradient parts.
			if (newType == ThemeBackgroundType.Solid)
				return new ThemeSolidBackground(SolidColor);
			// If every bit of the current kind is in the request, no conversion is needed.
			if ((newType & BackgroundType) == BackgroundType)
				return this;
			// Otherwise colors and mode are converted separately; e.g. a radial mode asked for the
			// linear kind becomes LinearGradient.Horizontal, while the colors follow their own
			// Convert.
			return new ThemeGradientBackground(SolidColor, Colors.Convert(newType), Mode.Convert(newType));
		}

		public override ThemeBrushBase GetBrush()
		{
			Color startColor, endColor;
			System.Drawing.Drawing2D.ColorBlend cb;
			System.Drawing.Drawing2D.Blend bd;
			System.Drawing.Point center;
			float angle;
			// Each case casts Colors and Mode to the classes that the combined kind implies; any
			// other kind throws.
			switch (this.BackgroundType)
			{
				case ThemeBackgroundType.MultiColorLinear:
					// Both parts must resolve; if either cannot, no brush is made and null is
					// returned.
					if (!((MultiColorGradient)Colors).GetBrushAttrs(out cb))
						return null;
					if (!((LinearGradient)Mode).GetBrushAttrs(out angle))
						return null;
					return new ThemeMultiColorLinearBrush { Angle = angle, InterpolationColors = cb };
				case ThemeBackgroundType.MultiColorRadial:
					if (!((MultiColorGradient)Colors).GetBrushAttrs(out cb))
						return null;
					if (!((RadialGradient)Mode).GetBrushAttrs(out center))
						return null;
					return new ThemeMultiColorRadialBrush { Center = center, InterpolationColors = cb };
				case ThemeBackgroundType.TwoColorLinear:
					if (!((TwoColorGradient)Colors).GetBrushAttrs(out startColor, out endColor, out bd))
						return null;
					if (!((LinearGradient)Mode).GetBrushAttrs(out angle))
						return null;
					return new ThemeTwoColorLinearBrush { Angle = angle, Blend = bd, EndColor = endColor, StartColor = startColor };
				case ThemeBackgroundType.TwoColorRadial:
					if (!((TwoColorGradient)Colors).GetBrushAttrs(out startColor, out endColor, out bd))
						return null;
					if (!((RadialGradient)Mode).GetBrushAttrs(out center))
						return null;
					// For radial brushes the start color becomes the center color and the end
					// color becomes the surround color.
					return new ThemeTwoColorRadialBrush { Center = center, Blend = bd, SurroundColor = endColor, CenterColor = startColor };
				default:
					throw new EShouldNeverBeHere();
			}
		}

		public override ThemeBackgroundType BackgroundType
		{
			// Example: two-color colors with a linear mode combine into the kind that GetBrush
			// handles as TwoColorLinear.
			get { return Colors.GradientType | Mode.GradientType; }
		}

		public override bool Valid
		{
			get
			{
				// Valid only when the solid color resolves and both gradient parts report
				// themselves valid.
				return SolidColor.HasValue && Colors.Valid && Mode.Valid;
			}
		}

		public ThemeColorValue SolidColor { get; private set; } = mc;

		public GradientColors Colors { get; private set; } = md;

		public GradientModeBase Mode { get; private set; } = me;

		public override bool IsStateEqual(object obj)
		{
			ThemeGradientBackground x = obj as ThemeGradientBackground;
			if (x == null)
				return false;
			return SolidColor.IsStateEqual(x.SolidColor) && Colors.IsStateEqual(x.Colors) && Mode.IsStateEqual(x.Mode);
		}

		public override bool ContainsReference(ThemeItem r)
		{
			return SolidColor.ContainsReference(r) || Colors.ContainsReference(r) || Mode.ContainsReference(r);
		}

		public override void GetReferences(List<ThemeItem> references)
		{
			SolidColor.GetReferences(references);
			Colors.GetReferences(references);
			Mode.GetReferences(references);
		}

		public override object ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
		{
			if (!ContainsReference(oldRef))
				return this;
			// Each part replaces its own references, and the result is a new background built from
			// the replaced parts.
			return new ThemeGradientBackground((ThemeColorValue)SolidColor.ReplaceReference(oldRef, newRef), (GradientColors)Colors.ReplaceReference(oldRef, newRef), (GradientModeBase)Mode.ReplaceReference(oldRef, newRef));
		}
	}
}
