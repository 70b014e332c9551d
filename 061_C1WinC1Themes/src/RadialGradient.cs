/*
 * Describes the center of a radial gradient as a center value, which may be constant or a
 * reference. ThemeGradientCenterValue.Default sets the starting center for construction, reset and
 * serialization, and the shared Default instance is built from it. When references are replaced, a
 * new object is built rather than changing this one. Convert maps a linear request to
 * LinearGradient.Horizontal. GetBrushAttrs supplies the resolved center to
 * ThemeGradientBackground.GetBrush.
 */
using System;
using System.Collections.Generic;
using C1.Win.C1Themes.Serialization;
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class RadialGradient : GradientModeBase
	{
		private static readonly ThemeGradientCenterValue mc = ThemeGradientCenterValue.Default;
		public static readonly RadialGradient Default = new RadialGradient(mc);

		public RadialGradient()
		{
		}

		public RadialGradient(System.Drawing.Point center)
			: this(new ThemeGradientCenterValue(center))
		{
		}

		public RadialGradient(ThemeGradientCenterValue center)
		{
			// A null center is rejected, so Center is never null after construction.
			Center = center ?? throw new System.ArgumentException();
		}
		
		private const string c_propCenter = "Center";

		protected override void SerializeReset()
		{
			Center = mc;
		}

		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case c_propCenter:
					Center = (ThemeGradientCenterValue)serializer.ReadObject(typeof(ThemeGradientCenterValue));
					break;
			}
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			// The default center is not written; resetting before reading restores it.
			if (!Center.Equals(mc))
				serializer.WriteObjectProp(c_propCenter, Center, false);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool GetBrushAttrs(out System.Drawing.Point center)
		{
			// Returns false when the center cannot be resolved; GetBrush then makes no brush.
			if (!Center.TryGetValue(out center))
				return false;
			return true;
		}

		public override bool Equals(object obj)
		{
			var x = obj as RadialGradient;
			if (x == null)
				return false;
			return Center.Equals(x.Center);
		}

		public override int GetHashCode()
		{
			return Center.GetHashCode();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override GradientModeBase Convert(ThemeBackgroundType newType)
		{
			// A request that includes the radial kind keeps this instance.
			if ((newType & GradientType) != 0)
				return this;
			switch (newType & ThemeBackgroundType.GradientMode)
			{
				case ThemeBackgroundType.RadialGradient:
					return this;
				case ThemeBackgroundType.LinearGradient:
					// Switching to linear drops the center and uses the shared horizontal
					// direction.
					return LinearGradient.Horizontal;
				default:
					throw new EShouldNeverBeHere();
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ThemeGradientCenterValue Center { get; private set; } = mc;

		public override ThemeBackgroundType GradientType
		{
			get { return ThemeBackgroundType.RadialGradient; }
		}

		public override bool Valid
		{
			get
			{
				return this.Center.HasValue;
			}
		}

		public override bool IsStateEqual(object obj)
		{
			var x = obj as RadialGradient;
			if (x == null)
				return false;
			return Center.IsStateEqual(x.Center);
		}

		public override bool ContainsReference(ThemeItem r)
		{
			return Center.ContainsReference(r);
		}

		public override void GetReferences(List<ThemeItem> references)
		{
			Center.GetReferences(references);
		}

		public override object ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
		{
			if (!ContainsReference(oldRef))
				return this;
			// A new instance is built, so the shared Default is never modified.
			return new RadialGradient((ThemeGradientCenterValue)Center.ReplaceReference(oldRef, newRef));
		}
	}
}
