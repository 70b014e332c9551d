/*
 * Defines cloneable effect settings: a three-dimensional edge style with light and shadow colors
 * and a thickness, a blend mode with an intensity, and a gray filter with a color. Every way of
 * cloning leads to DeepwiseClone: the explicit ICloneable.Clone, Effect.Clone and each derived
 * class's typed Clone. DeepwiseClone defaults to MemberwiseClone. The Color and double fields are
 * copied by value, so a copy's colors and numbers change independently of the original's.
 */
using System;
using System.Drawing;

#pragma warning disable CS1591

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
	#region Class Effect

	/// <summary>
	/// Derived effects hide Clone with typed versions that cast the result of DeepwiseClone, so
	/// overriding DeepwiseClone changes how copies are made for all of them.
	/// </summary>
	internal abstract class Effect : ICloneable
	{
		#region Protected Methods

		/// <summary>
		/// Creates a copy of this effect; derived classes may override it
		/// to copy their own fields.
		/// </summary>
		protected virtual Object DeepwiseClone()
		{
			// MemberwiseClone makes a shallow copy; a derived class that holds reference-type
			// fields must override DeepwiseClone to copy them.
			return MemberwiseClone();
		}

		#endregion

		#region Protected Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Effect"/> class.
		/// </summary>
		protected Effect()
		{
		}

		#endregion

		#region public API
		/// <summary>
		/// The explicit implementation lets the public Clone return Effect instead of object while
		/// both share one copy path.
		/// </summary>
		object ICloneable.Clone()
		{
			return DeepwiseClone();
		}
		public Effect Clone()
		{
			return (Effect)DeepwiseClone();
		}
		#endregion
	}

	#endregion

	#region Class ThreeDEffect

	/// <summary>
	/// Represents that the three-dimensional effect.
	/// </summary>
	internal sealed class ThreeDEffect : Effect
	{
		private ThreeDEffectStyle _style;
		private Color _lightColor;
		private Color _shadowColor;
		private double _thickness;

		/// <summary>
		/// Every shorter overload chains into the four-argument constructor, filling in the system
		/// button-highlight color, the dark control color and a thickness of 1.0.
		/// </summary>
		public ThreeDEffect(ThreeDEffectStyle style)
			: this(style, SystemColors.ButtonHighlight, SystemColors.ControlDark, 1.0)
		{
		}

		public ThreeDEffect(ThreeDEffectStyle style, double thickness)
			: this(style, SystemColors.ButtonHighlight, SystemColors.ControlDark, thickness)
		{
		}

		public ThreeDEffect(ThreeDEffectStyle style, Color lightColor, Color shadowColor)
			: this(style, lightColor, shadowColor, 1.0)
		{
		}

		public ThreeDEffect(ThreeDEffectStyle style, Color lightColor, Color shadowColor, double thickness)
		{
			_style = style;
			_lightColor = lightColor;
			_shadowColor = shadowColor;
			_thickness = thickness;
		}

		public ThreeDEffectStyle Style
		{
			get { return _style; }
			set { _style = value; }
		}
		public Color LightColor
		{
			get { return _lightColor; }
			set { _lightColor = value; }
		}
		public Color ShadowColor
		{
			get { return _shadowColor; }
			set { _shadowColor = value; }
		}
		public double Thickness
		{
			get { return _thickness; }
			set { _thickness = value; }
		}

		/// <summary>
		/// The new keyword hides Effect.Clone; a call through an Effect reference runs Effect.Clone
		/// and gets the same copy typed as Effect.
		/// </summary>
		public new ThreeDEffect Clone()
		{
			return (ThreeDEffect)DeepwiseClone();
		}
	}

	#endregion

	#region Class Blend

	internal sealed class Blend : Effect
	{
		private BlendMode _blendMode;
		private double _intensity = 1;     // Default: Full Intensity

		/// <summary>
		/// Intensity keeps its field default of 1 unless it is set later.
		/// </summary>
		public Blend(BlendMode blendMode)
		{
			_blendMode = blendMode;
		}

		public BlendMode BlendMode
		{
			get { return _blendMode; }
			set { _blendMode = value; }
		}
		public double Intensity
		{
			get { return _intensity; }
			set { _intensity = value; }
		}

		public new Blend Clone()
		{
			return (Blend)DeepwiseClone();
		}
	}
	#endregion

	#region Class GrayFilter

	internal sealed class GrayFilter : Effect
	{
		private Color _color;

		/// <summary>
		/// The color defaults to Color.Empty, which callers can detect with Color.IsEmpty.
		/// </summary>
		public GrayFilter()
			: this(Color.Empty)
		{

		}

		public GrayFilter(Color color)
		{
			_color = color;
		}

		public Color Color
		{
			get { return _color; }
			set { _color = value; }
		}

		public new GrayFilter Clone()
		{
			return (GrayFilter)DeepwiseClone();
		}
	}

	#endregion
}
