/*
 * Exposes a text font's settings as properties that read and write a shared formatting store under
 * this font's root key, rather than keeping the values in fields. Fill, line and effects objects
 * are created on first access, cached in fields, and built over the same store and root key. The
 * fill and line keep their own entries under the root key with a "#" suffix. ApplyEffectsPreset
 * clears those three objects, then writes one of fifteen fixed mixes of colour, bold, outline,
 * spacing, shadow, glow, reflection, gradient and 3-D settings. GetColor links the font's colour
 * object back to the fill through a callback, and internal members report values set directly on
 * this font.
 */
using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a set of font characteristics applied to a text.
	/// </summary>
	public class Font : FontBase
	{
		/// <summary>
		/// Initializes the <see cref="Font"/>.
		/// </summary>
		internal Font(IFormattingSource2 store, string rootKey)
			: base(store, rootKey)
		{
		}

		/// <summary>
		/// Gets or sets a value indicating whether ligatures use alternate, more contextually appropriate glyph forms where applicable.
		/// </summary>
		public bool ContextualAlternates
		{
			// Both accessors go through the shared store, keyed by the property's own name, and
			// false is passed to the lookup as the value to use when none is stored. Each property
			// below follows the same pattern with its own default.
			get => GetPropertyFormatting(false, nameof(ContextualAlternates));
			set => SetPropertyFormatting(value, nameof(ContextualAlternates));
		}

		/// <summary>
		/// Gets or sets the color of highlighting applied to text.
		/// </summary>
		[Navigation]
		public HighlightColor HighlightColor
		{
			// HighlightColor.None is the default passed to the lookup, so text with no stored
			// highlight reads as None.
			get => GetPropertyFormatting(HighlightColor.None, nameof(HighlightColor));
			set => SetPropertyFormatting(value, nameof(HighlightColor));
		}

		/// <summary>
		/// Gets or sets the ligatures that are enabled in text.
		/// </summary>
		public Ligatures Ligatures
		{
			get => GetPropertyFormatting(Ligatures.None, nameof(Ligatures));
			set => SetPropertyFormatting(value, nameof(Ligatures));
		}

		/// <summary>
		/// Gets or sets the number form to use in text.
		/// </summary>
		public NumberForm NumberForm
		{
			get => GetPropertyFormatting(NumberForm.Default, nameof(NumberForm));
			set => SetPropertyFormatting(value, nameof(NumberForm));
		}

		/// <summary>
		/// Gets or sets the number spacing to use in text.
		/// </summary>
		public NumberSpacing NumberSpacing
		{
			get => GetPropertyFormatting(NumberSpacing.Default, nameof(NumberSpacing));
			set => SetPropertyFormatting(value, nameof(NumberSpacing));
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text is to be displayed from right to left.
		/// </summary>
		[Navigation]
		public bool RightToLeft
		{
			get => GetPropertyFormatting(false, nameof(RightToLeft));
			set => SetPropertyFormatting(value, nameof(RightToLeft));
		}

		/// <summary>
		/// Gets or sets stylistic sets to apply to text.
		/// </summary>
		public StylisticSets StylisticSets
		{
			// Like the other enum properties, the default handed to the lookup is the enum's
			// Default member.
			get => GetPropertyFormatting(StylisticSets.Default, nameof(StylisticSets));
			set => SetPropertyFormatting(value, nameof(StylisticSets));
		}

		/// <summary>
		/// Gets the fill formatting of the text.
		/// </summary>
		[Navigation]
		public FillFormat Fill
		{
			// The fill object is built only once, on the first read, and the same instance is
			// returned afterwards. It wraps the font's store and root key, so edits made through
			// it land in the same store as the other font settings.
			get
			{
				if (fillFormat == null)
				{
					// Starts as a solid fill with black as its colour argument, and receives the
					// font's current Color object as well.
					fillFormat = new FillFormat(Store,
						RootKey, FillType.Solid,
						ThemeColor2.f, ThemeDefaults.a, ThemeDefaults.a,
						System.Drawing.Color.Black, false,
						true, Color, false,
						null);
					// The "#" suffix gives the fill its own formatting key next to the font's. For
					// example, root key "run1" yields "run1#".
					fillFormat.FormattingKey = fillFormat.RootKey + "#";
				}
				return fillFormat;
			}
		}
		/// <summary>
		/// Cached by the Fill getter; ClearFormatting leaves this instance in place.
		/// </summary>
		private FillFormat fillFormat;

		/// <summary>
		/// Gets the line formatting of the text.
		/// </summary>
		[Navigation]
		public LineFormatBase Line
		{
			get
			{
				if (lineFormat == null)
				{
					// Like Fill, this object is created lazily over the same store and root key,
					// and cached.
					lineFormat = new LineFormatBase(Store,
						RootKey, false,
						true, false);
					// Shares the same "#"-suffixed key scheme as the fill, so with root key "run1"
					// both use "run1#".
					lineFormat.FormattingKey = lineFormat.RootKey + "#";
				}
				return lineFormat;
			}
		}
		/// <summary>
		/// Cached by the Line getter and reused by every preset in ApplyEffectsPreset.
		/// </summary>
		private LineFormatBase lineFormat;

		/// <summary>
		/// Gets the advanced effect formatting of the text.
		/// </summary>
		[Navigation]
		public TextEffects Effects
		{
			get
			{
				if (textEffects == null)
				{
					// Unlike the fill and line, no FormattingKey is assigned here, so the effects
					// use whatever key the constructor derives from RootKey.
					textEffects = new TextEffects(Store, RootKey, false, false);
				}
				return textEffects;
			}
		}
		/// <summary>
		/// Cached by the Effects getter and reused on later reads.
		/// </summary>
		TextEffects textEffects;

		/// <summary>
		/// Applies one of 15 text effect presets to the font.
		/// </summary>
		public void ApplyEffectsPreset(FontEffectsPreset preset)
		{
			// Clearing fill, line and effects first means no shadow, gradient or glow from an
			// earlier preset survives. Bold, Outline, Spacing and the font colour are not cleared,
			// so presets that skip them keep the values the font already had.
			Fill.ClearFormatting();
			Line.Clean();
			Effects.Clean();

			// The switch has no default branch, so a value outside Preset1 to Preset15 leaves the
			// font with fill, line and effects cleared and nothing else changed.
			switch (preset)
			{
				case FontEffectsPreset.Preset1:
					// A zero line width combined with FillType.NoFill means this preset draws no
					// text outline; only the colour and the shadow are written.
					Color.ThemeColor = ThemeColorId.Text1;
					Line.Alignment = PenAlignment.Center;
					Line.CapType = LineCapType.Flat;
					Line.CompoundType = CompoundLineType.Single;
					Line.DashType = LineDashType.Solid;
					Line.JoinType = LineJoinType.Round;
					Line.Width = 0f;
					Line.Fill.Type = FillType.NoFill;
					Effects.Shadow.Alignment = RectangleAlignment.TopLeft;
					Effects.Shadow.Angle = 45;
					Effects.Shadow.Blur = 3;
					Effects.Shadow.Distance = 1.5f;
					Effects.Shadow.ScaleX = 100;
					Effects.Shadow.ScaleY = 100;
					Effects.Shadow.SkewX = 0;
					Effects.Shadow.SkewY = 0;
					Effects.Shadow.Color.ThemeColor = ThemeColorId.Dark1;
					Effects.Shadow.Color.Transparency = 0.6f;
					break;

				case FontEffectsPreset.Preset2:
					Color.ThemeColor = ThemeColorId.Accent1;
					Line.Alignment = PenAlignment.Center;
					Line.CapType = LineCapType.Flat;
					Line.CompoundType = CompoundLineType.Single;
					Line.DashType = LineDashType.Solid;
					Line.JoinType = LineJoinType.Round;
					Line.Width = 0;
					Line.Fill.Type = FillType.NoFill;
					Effects.Shadow.Alignment = RectangleAlignment.Center;
					Effects.Shadow.Angle = 90;
					Effects.Shadow.Blur = 3;
					Effects.Shadow.Distance = 2;
					Effects.Shadow.ScaleX = 100;
					Effects.Shadow.ScaleY = 100;
					Effects.Shadow.SkewX = 0;
					Effects.Shadow.SkewY = 0;
					// Here the shadow colour is set from a fixed RGB value rather than a theme
					// colour, so it will not follow a change of theme.
					Effects.Shadow.Color.RGB = System.Drawing.Color.FromArgb(255, 110, 116, 122);
					Effects.Shadow.Color.Transparency = 0.57f;
					break;

				case FontEffectsPreset.Preset3:
					// Bold is written through the base font's property, not through the effects
					// objects, so the clearing at the top of the method does not undo it on a
					// later call.
					Bold = true;
					Color.ThemeColor = ThemeColorId.Accent2;
					Color.ThemeTint = 102;
					Line.Alignment = PenAlignment.Center;
					Line.CapType = LineCapType.Flat;
					Line.CompoundType = CompoundLineType.Single;
					Line.DashType = LineDashType.Solid;
					Line.JoinType = LineJoinType.Round;
					Line.Width = 0.875f;
					Line.Fill.Type = FillType.Solid;
					Line.Fill.SolidFill.ThemeColor = ThemeColorId.Accent2;
					break;

				case FontEffectsPreset.Preset4:
					Bold = true;
					Outline = true;
					Color.ThemeColor = ThemeColorId.Accent5;
					// The font colour and the fill are separate stored settings; this preset
					// writes both, giving the fill solid white while Color points at Accent5.
					Fill.Type = FillType.Solid;
					Fill.SolidFill.RGB = System.Drawing.Color.FromArgb(255, 255, 255, 255);

					Line.Alignment = PenAlignment.Center;
					Line.CapType = LineCapType.Flat;
					Line.CompoundType = CompoundLineType.Single;
					Line.DashType = LineDashType.Solid;
					Line.JoinType = LineJoinType.Round;
					Line.Width = 0.8f;
					Line.Fill.Type = FillType.Solid;
					Line.Fill.SolidFill.ThemeColor = ThemeColorId.Accent5;

					Effects.Shadow.Alignment = RectangleAlignment.TopLeft;
					Effects.Shadow.Angle = 90;
					Effects.Shadow.Blur = 3;
					Effects.Shadow.Distance = 1.8f;
					Effects.Shadow.ScaleX = 100;
					Effects.Shadow.ScaleY = 100;
					Effects.Shadow.SkewX = 0;
					Effects.Shadow.SkewY = 0;
					Effects.Shadow.Color.RGB = System.Drawing.Color.FromArgb(255, 0, 0, 0);
					Effects.Shadow.Color.Transparency = 0.7f;
					break;

				case FontEffectsPreset.Preset5:
					Bold = true;
					Color.ThemeColor = ThemeColorId.Accent4;

					Line.Alignment = PenAlignment.Center;
					Line.CapType = LineCapType.Flat;
					Line.CompoundType = CompoundLineType.Single;
					Line.DashType = LineDashType.Solid;
					Line.JoinType = LineJoinType.Round;
					Line.Width = 0;
					Line.Fill.Type = FillType.NoFill;

					// This preset leaves the shadow alone and instead writes 3-D material, depth,
					// contour width and top bevel on the effects object.
					Effects.ThreeDFormat.Material = MaterialType.SoftEdge;
					Effects.ThreeDFormat.Depth.Width = 4.5f;
					Effects.ThreeDFormat.Contour.Width = 0;
					Effects.ThreeDFormat.TopBevel.Type = BevelType.Circle;
					Effects.ThreeDFormat.TopBevel.Width = 2;
					Effects.ThreeDFormat.TopBevel.Height = 3;
					break;

				case FontEffectsPreset.Preset6:
					Fill.Type = FillType.Gradient;
					Fill.GradientFill.Type = GradientType.Linear;
					Fill.GradientFill.Angle = 90;
					Fill.GradientFill.AngleScaled = false;
					// New stops are appended after any stops the gradient already holds.
					Fill.GradientFill.Stops.Add(System.Drawing.Color.FromArgb(255, 83, 87, 92), 21f);
					Fill.GradientFill.Stops.Add(System.Drawing.Color.FromArgb(255, 197, 199, 202), 88f);
					// The two Remove(0) calls drop the first two entries in the list. If the list
					// held exactly two stops before the adds, only the two added here remain.
					Fill.GradientFill.Stops.Remove(0);
					Fill.GradientFill.Stops.Remove(0);

					Line.Alignment = PenAlignment.Center;
					Line.CapType = LineCapType.Flat;
					Line.CompoundType = CompoundLineType.Single;
					Line.DashType = LineDashType.Solid;
					Line.JoinType = LineJoinType.Round;
					Line.Width = 0;
					Line.Fill.Type = FillType.NoFill;
					break;

				case FontEffectsPreset.Preset7:
					Fill.Type = FillType.Gradient;
					Fill.GradientFill.Type = GradientType.Linear;
					Fill.GradientFill.Angle = 90;
					Fill.GradientFill.AngleScaled = false;
					// Add returns the new stop, so the chained Brightness assignment changes only
					// that stop's colour. The middle stop at 50 keeps the plain Accent5.
					Fill.GradientFill.Stops.Add(ThemeColorId.Accent5, 0)
						.Color.Brightness = -.5f;
					Fill.GradientFill.Stops.Add(ThemeColorId.Accent5, 50);
					Fill.GradientFill.Stops.Add(ThemeColorId.Accent5, 100)
						.Color.Brightness = 0.4f;
					Fill.GradientFill.Stops.Remove(0);
					Fill.GradientFill.Stops.Remove(0);

					Line.Alignment = PenAlignment.Center;
					Line.CapType = LineCapType.Flat;
					Line.CompoundType = CompoundLineType.Single;
					Line.DashType = LineDashType.Solid;
					Line.JoinType = LineJoinType.Round;
					Line.Width = 0;
					Line.Fill.Type = FillType.NoFill;

					Effects.Reflection.Distance = 0;
					Effects.Reflection.Angle = 90;
					Effects.Reflection.Blur = 0.5f;
					Effects.Reflection.Alignment = RectangleAlignment.BottomLeft;
					Effects.Reflection.ScaleX = 100;
					Effects.Reflection.ScaleY = -90;
					Effects.Reflection.SkewX = 0;
					Effects.Reflection.SkewY = 0;
					Effects.Reflection.StartOpacity = 53;
					Effects.Reflection.EndOpacity = 0.3f;
					Effects.Reflection.StartOpacityPosition = 0;
					Effects.Reflection.EndOpacityPosition = 35.5f;
					Effects.Reflection.OpacityAngle = 90;
					break;

				case FontEffectsPreset.Preset8:
					Bold = true;
					Fill.Type = FillType.Gradient;
					Fill.GradientFill.Type = GradientType.Linear;
					Fill.GradientFill.Angle = 90;
					Fill.GradientFill.AngleScaled = false;
					Fill.GradientFill.Stops.Add(ThemeColorId.Accent4, 0);
					// Three Accent4 stops are added here, at 0, 4 and 87; the two later ones are
					// lightened through the chained Brightness. The two Remove(0) calls then drop
					// the first two entries in the list.
					Fill.GradientFill.Stops.Add(ThemeColorId.Accent4, 4)
						.Color.Brightness = 0.4f;
					Fill.GradientFill.Stops.Add(ThemeColorId.Accent4, 87)
						.Color.Brightness = 0.8f;
					Fill.GradientFill.Stops.Remove(0);
					Fill.GradientFill.Stops.Remove(0);

					Line.Alignment = PenAlignment.Center;
					Line.CapType = LineCapType.Flat;
					Line.CompoundType = CompoundLineType.Single;
					Line.DashType = LineDashType.Solid;
					Line.JoinType = LineJoinType.Round;
					Line.Width = 1;
					Line.Fill.Type = FillType.Solid;
					Line.Fill.SolidFill.ThemeColor = ThemeColorId.Accent4;
					break;

				case FontEffectsPreset.Preset9:
					Bold = true;
					Spacing = 0.5f;
					Color.RGB = System.Drawing.Color.FromArgb(255, 112, 173, 71);
					Fill.Type = FillType.Solid;
					Fill.SolidFill.RGB = System.Drawing.Color.FromArgb(255, 112, 173, 71);
					// Both the font colour and the solid fill get the same RGB value; TintAndShade
					// is then applied to the fill's colour only.
					Fill.SolidFill.TintAndShade = 0.99f;

					Line.Alignment = PenAlignment.Center;
					Line.CapType = LineCapType.Flat;
					Line.CompoundType = CompoundLineType.Single;
					Line.DashType = LineDashType.Solid;
					Line.JoinType = LineJoinType.Round;
					Line.Width = 0.75f;
					Line.Fill.Type = FillType.Solid;
					Line.Fill.SolidFill.ThemeColor = ThemeColorId.Accent1;

					// This preset uses a glow instead of a shadow; its radius, theme colour and
					// transparency are the only effect settings it writes.
					Effects.Glow.Radius = 3;
					Effects.Glow.Color.ThemeColor = ThemeColorId.Accent1;
					Effects.Glow.Color.Transparency = 0.6f;
					break;

				case FontEffectsPreset.Preset10:
					Bold = true;
					Color.ThemeColor = ThemeColorId.Accent3;

					Line.Alignment = PenAlignment.Center;
					Line.CapType = LineCapType.Flat;
					Line.CompoundType = CompoundLineType.Single;
					Line.DashType = LineDashType.Solid;
					Line.JoinType = LineJoinType.Round;
					Line.Width = 0;
					Line.Fill.Type = FillType.NoFill;

					Effects.ThreeDFormat.Material = MaterialType.Matte;
					Effects.ThreeDFormat.Depth.Width = 4.5f;
					Effects.ThreeDFormat.TopBevel.Type = BevelType.Angle;
					Effects.ThreeDFormat.TopBevel.Width = 5;
					Effects.ThreeDFormat.TopBevel.Height = 1;
					Effects.ThreeDFormat.Contour.Width = 0;
					// Contour width is zero, yet its colour is still set to a darkened
					// Background1, so the colour is stored even though the contour has no width.
					Effects.ThreeDFormat.Contour.Color.ThemeColor = ThemeColorId.Background1;
					Effects.ThreeDFormat.Contour.Color.Brightness = -0.35f;
					break;

				case FontEffectsPreset.Preset11:
					Bold = true;
					Color.ThemeColor = ThemeColorId.Text1;
					Line.Alignment = PenAlignment.Center;
					Line.CapType = LineCapType.Flat;
					Line.CompoundType = CompoundLineType.Single;
					Line.DashType = LineDashType.Solid;
					Line.JoinType = LineJoinType.Round;
					Line.Width = 0.75f;
					Line.Fill.Type = FillType.Solid;
					Line.Fill.SolidFill.ThemeColor = ThemeColorId.Background1;

					Effects.Shadow.Alignment = RectangleAlignment.TopLeft;
					Effects.Shadow.Angle = 45;
					Effects.Shadow.Blur = 1;
					Effects.Shadow.Distance = 3;
					Effects.Shadow.ScaleX = 100;
					Effects.Shadow.ScaleY = 100;
					Effects.Shadow.SkewX = 0;
					Effects.Shadow.SkewY = 0;
					Effects.Shadow.Color.ThemeColor = ThemeColorId.Background1;
					Effects.Shadow.Color.Brightness = -0.5f;
					break;

				case FontEffectsPreset.Preset12:
					Bold = true;
					Color.ThemeColor = ThemeColorId.Text1;
					Color.ThemeTint = 217;

					Line.Alignment = PenAlignment.Center;
					Line.CapType = LineCapType.Flat;
					Line.CompoundType = CompoundLineType.Single;
					Line.DashType = LineDashType.Solid;
					Line.JoinType = LineJoinType.Round;
					Line.Width = 0.53f;
					Line.Fill.Type = FillType.Solid;
					Line.Fill.SolidFill.ThemeColor = ThemeColorId.Background1;

					Effects.Shadow.Alignment = RectangleAlignment.BottomLeft;
					Effects.Shadow.Angle = 45;
					Effects.Shadow.Blur = 0;
					Effects.Shadow.Distance = 3;
					Effects.Shadow.ScaleX = 100;
					Effects.Shadow.ScaleY = 100;
					Effects.Shadow.SkewX = 0;
					Effects.Shadow.SkewY = 0;
					Effects.Shadow.Color.ThemeColor = ThemeColorId.Accent5;
					break;

				case FontEffectsPreset.Preset13:
					Bold = true;
					Color.ThemeColor = ThemeColorId.Accent5;

					Line.Alignment = PenAlignment.Center;
					Line.CapType = LineCapType.Flat;
					Line.CompoundType = CompoundLineType.Single;
					Line.DashType = LineDashType.Solid;
					Line.JoinType = LineJoinType.Round;
					Line.Width = 0.75f;
					Line.Fill.Type = FillType.Solid;
					Line.Fill.SolidFill.ThemeColor = ThemeColorId.Background1;

					Effects.Shadow.Alignment = RectangleAlignment.TopLeft;
					Effects.Shadow.Angle = 45;
					Effects.Shadow.Blur = 1;
					Effects.Shadow.Distance = 3;
					Effects.Shadow.ScaleX = 100;
					Effects.Shadow.ScaleY = 100;
					Effects.Shadow.SkewX = 0;
					Effects.Shadow.SkewY = 0;
					Effects.Shadow.Color.ThemeColor = ThemeColorId.Accent5;
					Effects.Shadow.Color.Brightness = 0.4f;
					break;

				case FontEffectsPreset.Preset14:
					Bold = true;
					Outline = true;
					Color.ThemeColor = ThemeColorId.Accent2;
					Fill.Type = FillType.Solid;
					Fill.SolidFill.RGB = System.Drawing.Color.FromArgb(255, 255, 255, 255);

					Line.Alignment = PenAlignment.Center;
					Line.CapType = LineCapType.Flat;
					Line.CompoundType = CompoundLineType.Single;
					Line.DashType = LineDashType.Solid;
					Line.JoinType = LineJoinType.Round;
					Line.Width = 0.52f;
					Line.Fill.Type = FillType.Solid;
					Line.Fill.SolidFill.ThemeColor = ThemeColorId.Accent2;

					Effects.Shadow.Alignment = RectangleAlignment.TopLeft;
					Effects.Shadow.Angle = 45;
					Effects.Shadow.Blur = 0;
					Effects.Shadow.Distance = 3;
					Effects.Shadow.ScaleX = 100;
					Effects.Shadow.ScaleY = 100;
					Effects.Shadow.SkewX = 0;
					Effects.Shadow.SkewY = 0;
					Effects.Shadow.Color.ThemeColor = ThemeColorId.Accent2;
					break;

				case FontEffectsPreset.Preset15:
					Bold = true;
					Spacing = 0.5f;
					Color.ThemeColor = ThemeColorId.Background2;

					Line.Alignment = PenAlignment.Center;
					Line.CapType = LineCapType.Flat;
					Line.CompoundType = CompoundLineType.Single;
					Line.DashType = LineDashType.Solid;
					Line.JoinType = LineJoinType.Round;
					Line.Width = 0;
					Line.Fill.Type = FillType.NoFill;

					// Shadow.Alignment accepts null, and this preset assigns null where the other
					// shadow presets assign a RectangleAlignment value. ScaleX and ScaleY are also
					// set to 0 rather than 100.
					Effects.Shadow.Alignment = null;
					Effects.Shadow.Angle = 225;
					Effects.Shadow.Blur = 5;
					Effects.Shadow.Distance = 4;
					Effects.Shadow.ScaleX = 0;
					Effects.Shadow.ScaleY = 0;
					Effects.Shadow.SkewX = 0;
					Effects.Shadow.SkewY = 0;
					Effects.Shadow.Color.RGB = System.Drawing.Color.FromArgb(255, 0, 0, 0);
					Effects.Shadow.Color.Transparency = 0.5f;
					break;
			}
		}

		/// <summary>
		/// Only delegates to the base. The cached fill, line and effects objects are kept and still
		/// read from the store afterwards.
		/// </summary>
		public override void ClearFormatting()
		{
			base.ClearFormatting();
		}

		/// <summary>
		/// The clone is a new font over the target store and root key. CopyFormattingsTo then
		/// writes this font's formatting into that store, so the returned object reads the copied
		/// values through the store.
		/// </summary>
		internal override FontBase CreateFontFor(IFormattingSource2 store, string rootKey)
		{
			var clone = new Font(store, rootKey);
			CopyFormattingsTo(store);
			return clone;
		}

		/// <summary>
		/// This and the next members ask the store whether a value is set directly on this font, as
		/// opposed to coming from the default fallback.
		/// </summary>
		internal bool HasDirectContextualAlternates => HasDirectPropertyFormatting("HasDirectContextualAlternates");

		internal bool HasDirectHighlightColor => HasDirectPropertyFormatting("HasDirectHighlightColor");

		internal bool HasDirectLigatures => HasDirectPropertyFormatting("HasDirectLigatures");

		internal bool HasDirectNumberForm => HasDirectPropertyFormatting("HasDirectNumberForm");

		internal bool HasDirectNumberSpacing => HasDirectPropertyFormatting("HasDirectNumberSpacing");

		internal bool HasDirectRightToLeft => HasDirectPropertyFormatting("HasDirectRightToLeft");

		internal bool HasDirectBoldBi => HasDirectPropertyFormatting("HasDirectStylisticSets");

		internal bool HasDirectDisableCharacterSpaceGrid => HasDirectFormatting(RootKey, "FillFormat")
									   && Fill.UsesDirectValues;

		internal bool HasDirectDoubleStrikeThrough => HasDirectFormatting(RootKey, "LineFormat")
									   && Line.UsesDirectValues;

		internal bool HasDirectEmboss => HasDirectFormatting(RootKey, "TextEffects");

		internal bool HasDirectEmphasisMark => GetDirectPropertyFormatting(false, "DirectContextualAlternates");

		internal HighlightColor HasDirectEngrave => GetDirectPropertyFormatting(HighlightColor.None, "DirectHighlightColor");

		/// <summary>
		/// Unlike the Ligatures property, this reads only a directly set value, with Ligatures.None
		/// passed as the default when none is set.
		/// </summary>
		internal Ligatures DirectLigatures => GetDirectPropertyFormatting(Ligatures.None, "DirectLigatures");

		internal NumberForm HasDirectFitTextWidth => GetDirectPropertyFormatting(NumberForm.Default, "DirectNumberForm");

		internal NumberSpacing HasDirectHidden => GetDirectPropertyFormatting(NumberSpacing.Default, "DirectNumberSpacing");

		internal bool HasDirectHintType => GetDirectPropertyFormatting(false, "DirectRightToLeft");

		internal StylisticSets HasDirectItalic => GetDirectPropertyFormatting(StylisticSets.Default, "DirectStylisticSets");

		/// <summary>
		/// Takes the colour proxy from the base and attaches a callback to it before returning it.
		/// </summary>
		private protected override WordColor GetColor()
		{
			var proxy = base.GetColor();
			// The proxy receives a method rather than the Fill value. The fill is not created
			// here; it is built only when the colour object calls back for it.
			proxy.ColorSource = this._GetFillFormat;
			return proxy;
		}

		/// <summary>
		/// Returning Fill through its getter means the first callback creates and caches the fill,
		/// and later calls get the same instance.
		/// </summary>
		private FillFormat _GetFillFormat()
		{
			return Fill;
		}
	}
}
