/*
 * Describes the direction of a linear gradient as one Mode value, which may be a constant
 * direction or a reference. Shared instances exist for the four directions, and horizontal is the
 * default used by the parameterless constructor, by reset and by serialization. Outside
 * deserialization an instance is not changed: replacing references builds a new object. Convert
 * switches to the radial kind by returning RadialGradient.Default. GetBrushAttrs turns a resolved
 * direction into the brush angle used by ThemeGradientBackground.GetBrush.
 */
using C1.Framework;
using System;
using System.Collections.Generic;
using C1.Win.C1Themes.Serialization;
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LinearGradient : GradientModeBase
	{
		public static readonly ThemeEnumValue<LinearGradientMode> HorizontalMode = new ThemeEnumValue<LinearGradientMode>(LinearGradientMode.Horizontal);
		/// <summary>
		/// Static initializers run in textual order, so this must follow HorizontalMode; placed
		/// earlier it would capture null, and the Mode property initializer would start out null.
		/// </summary>
		private static readonly ThemeEnumValue<LinearGradientMode> mc = HorizontalMode;
		public static readonly ThemeEnumValue<LinearGradientMode> VerticalMode = new ThemeEnumValue<LinearGradientMode>(LinearGradientMode.Vertical);
		public static readonly ThemeEnumValue<LinearGradientMode> DiagonalDownMode = new ThemeEnumValue<LinearGradientMode>(LinearGradientMode.DiagonalDown);
		public static readonly ThemeEnumValue<LinearGradientMode> DiagonalUpMode = new ThemeEnumValue<LinearGradientMode>(LinearGradientMode.DiagonalUp);

		public static readonly LinearGradient Horizontal = new LinearGradient(HorizontalMode);
		public static readonly LinearGradient Vertical = new LinearGradient(VerticalMode);
		public static readonly LinearGradient DiagonalDown = new LinearGradient(DiagonalDownMode);
		public static readonly LinearGradient DiagonalUp = new LinearGradient(DiagonalUpMode);

		public LinearGradient()
		{ 
		}

		public LinearGradient(LinearGradientMode mode)
			: this(new ThemeEnumValue<LinearGradientMode>(mode))
		{
		}

		public LinearGradient(ThemeEnumValue<LinearGradientMode> mode)
		{
			// A null mode is rejected, so Mode is never null after construction.
			this.Mode = mode ?? throw new System.ArgumentException();
		}

		private const string c_propMode = "Mode";

		protected override void SerializeReset()
		{
			// Returns to the horizontal default, matching the omission rule in SerializeWrite.
			this.Mode = mc;
		}

		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case c_propMode:
					this.Mode = (ThemeEnumValue<LinearGradientMode>)serializer.ReadObject(typeof(ThemeEnumValue<LinearGradientMode>));
					break;
			}
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			// The horizontal default is not written; a reader that resets first gets it back.
			if (!this.Mode.Equals(mc))
				serializer.WriteObjectProp(c_propMode, this.Mode, false);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool GetBrushAttrs(out float angle)
		{
			// Angle stays 0 and the result is false when the mode cannot be resolved, e.g. a
			// reference without a value; GetBrush then returns no brush.
			angle = 0;
			LinearGradientMode v;
			if (!this.Mode.TryGetValue(out v))
				return false;
			angle = Utils.Utils.GradientModeToAngle((GradientMode)v);
			return true;
		}

		public override bool Equals(object obj)
		{
			var x = obj as LinearGradient;
			if (x == null)
				return false;
			return Mode.Equals(x.Mode);
		}

		public override int GetHashCode()
		{
			return Mode.GetHashCode();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override GradientModeBase Convert(ThemeBackgroundType newType)
		{
			// If the requested types include the linear kind, this gradient is kept as it is.
			if ((newType & GradientType) != 0)
				return this;
			// Otherwise only the gradient-mode bits decide; a radial request yields the shared
			// default center, and the direction is lost.
			switch (newType & ThemeBackgroundType.GradientMode)
			{
				case ThemeBackgroundType.RadialGradient:
					return RadialGradient.Default;
				case ThemeBackgroundType.LinearGradient:
					return this;
				default:
					throw new EShouldNeverBeHere();
			}
		}

		public override bool Valid
		{
			get
			{
				return this.Mode.HasValue;
			}
		}

		public override ThemeBackgroundType GradientType
		{
			get { return ThemeBackgroundType.LinearGradient; }
		}

		public ThemeEnumValue<LinearGradientMode> Mode { get; private set; } = mc;

		public override bool IsStateEqual(object obj)
		{
			LinearGradient x = obj as LinearGradient;
			if (x == null)
				return false;
			return Mode.IsStateEqual(x.Mode);
		}

		public override bool ContainsReference(ThemeItem r)
		{
			return Mode.ContainsReference(r);
		}

		public override void GetReferences(List<ThemeItem> references)
		{
			Mode.GetReferences(references);
		}

		public override object ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
		{
			if (!ContainsReference(oldRef))
				return this;
			// A new instance is built instead of changing this one, so shared static instances
			// such as Horizontal are never altered.
			return new LinearGradient((ThemeEnumValue<LinearGradientMode>)Mode.ReplaceReference(oldRef, newRef));
		}
	}
}
