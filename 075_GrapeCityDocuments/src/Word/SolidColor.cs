/*
 * Represents a fill or foreground color that resolves to an RGB value, or to a theme color, plus
 * stored adjustment entries for alpha, luminance, tint and shade. A color may inherit from a
 * parent WordColor held in SourceColor: while IsInherited holds, most getters defer to that
 * parent. Setters for Transparency, Brightness and TintAndShade first copy the parent's color into
 * this object, then pin inherited values, then replace their own adjustment entries. Public
 * fractions are stored as amounts scaled by 100 and rounded to three decimals. GetFormattingSource
 * and GetFormattingLevel report which stored entry governs a property by picking the lowest level
 * the Store returns.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.Documents.Core;
// ReSharper disable SuspiciousTypeConversion.Global
// ReSharper disable UseNullPropagation

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Specifies a fill (background) color, or a foreground color for border and text.
	/// </summary>
	public class SolidColor : ColorBase
	{
		/// <summary>
		/// When true, Transparency is stored inverted as 1 - value, so the alpha entry holds an
		/// opacity; for example Transparency 0.25 is stored as an amount of 75.
		/// </summary>
		private bool _isForeColor;

		/// <summary>
		/// Builds a color with no parent, marked as foreground, with no formatting name and a white
		/// fallback.
		/// </summary>
		internal SolidColor(IFormattingSource2 source, string rootKey, bool supportEmpty) : this(source, rootKey, supportEmpty, null, true, null)
		{
		}

		/// <summary>
		/// parentColor becomes SourceColor, which enables inheritance; defaultRGB becomes the
		/// FallbackColor that the RGB getter returns when nothing resolves and empty is not
		/// supported. White is used when it is omitted.
		/// </summary>
		internal SolidColor(IFormattingSource2 source, string rootKey, bool supportEmpty, WordColor parentColor, bool isForeColor, string formattingName,
			Color? defaultRGB = null)
			: base(source, rootKey, supportEmpty, formattingName)
		{
			this.SourceColor = parentColor;
			_isForeColor = isForeColor;
			FallbackColor = defaultRGB ?? Color.White;
		}

		/// <summary>
		/// Copies the parent link, the stored formattings (into this object's Store), the
		/// foreground flag and the fallback from copyFrom.
		/// </summary>
		internal SolidColor(IFormattingSource2 source, string rootKey, SolidColor copyFrom) : base(source, rootKey, copyFrom)
		{
			this.SourceColor = copyFrom.SourceColor;
			
			copyFrom.CopyFormattingsTo(Store);
			_isForeColor = copyFrom._isForeColor;
			FallbackColor = copyFrom.FallbackColor;
		}

		internal SolidColor(IFormattingSource2 source, string rootKey, UserColor copyFrom, bool supportEmpty)
			: this(source, rootKey, copyFrom, supportEmpty, null, true, null)
		{
		}

		/// <summary>
		/// RGB is taken when the UserColor has one; otherwise its theme color is used. Each
		/// adjustment is applied only when it is nonzero, because the setters write entries even
		/// for zero, and Brightness 0 would store a luminance entry of 100.
		/// </summary>
		internal SolidColor(IFormattingSource2 source, string rootKey, UserColor copyFrom, bool supportEmpty, WordColor parentColor, bool isForeColor, 
			string formattingName, Color? defaultRGB = null) : this(source, rootKey, supportEmpty, parentColor, isForeColor, formattingName,
				defaultRGB)
		{
			if (copyFrom.Color != Color.Empty)
				RGB = copyFrom.Color;
			else
				ThemeColor = copyFrom.ThemeColor;
			if (copyFrom.Transparency != 0)
				Transparency = copyFrom.Transparency;
			if (copyFrom.Brightness != 0)
				Brightness = copyFrom.Brightness;
			if (copyFrom.TintAndShade != 0)
				TintAndShade = copyFrom.TintAndShade;
		}

		/// <summary>
		/// Gets or sets an <see cref="System.Drawing.Color"/> which specifies a RGB color for this color object.
		/// </summary>
		/// <exception cref="ArgumentException">An attempt to assign <see cref="Color.Empty"/> to RGB 
		/// when the color object does not support the <see cref="ColorBase.IsEmpty"/> property.</exception>
		/// <exception cref="ArgumentOutOfRangeException">The specified color is not RGB but the one 
		/// with non-default alpha value.</exception>
		public override Color RGB
		{
			get
			{
				// An inherited color reports the parent's RGB unchanged.
				if (IsInherited)
					return SourceColor.RGB;
				var argb = SnapshotFormatting();
				// When ResolveRgb does not return -1 for the snapshot, the result is FinalRgb with
				// alpha forced to 255, so this property never yields a translucent Color.
				if (ResolveRgb(argb) != -1)
					return Color.FromArgb(255, Color.FromArgb(base.FinalRgb));
				return SupportEmpty ? Color.Empty : FallbackColor;
			}
			set
			{
				// Color.Empty is rejected unless empty is supported; any other color must be fully
				// opaque.
				if (!SupportEmpty && value.IsEmpty)
					throw new ArgumentException(LocalizedMessages.Message164);
				if (value.A != 255 && !value.IsEmpty)
					throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message013, null, null, "RGB"));
				// Passing false keeps only the alpha entries, so assigning RGB drops brightness,
				// tint and shade but keeps Transparency.
				ReapplyFormatting(false);
				base.RGB = value;
				// Clears the theme color so that the new RGB is not overridden by an earlier theme
				// setting.
				SetFormatting(nameof(ThemeColor), ThemeColorId.None, true);
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="ThemeColorId"/> object which represents a theme-defined color.
		/// </summary>
		/// <exception cref="ArgumentException">An attempt to assign <see cref="ThemeColorId.None"/> 
		/// when the color object does not support the <see cref="ColorBase.IsEmpty"/> property.</exception>
		public ThemeColorId ThemeColor
		{
			get
			{
				if (IsInherited)
					return SourceColor.ThemeColor;
				// A theme color is reported only when ColorType is Polygon.
				if (ColorType != ColorSource.Polygon)
					return ThemeColorId.None;
				return GetPropertyFormatting<ThemeColorId>(ThemeColorId.None);
			}
			set
			{
				if (!SupportEmpty && value == ThemeColorId.None)
					throw new ArgumentException(LocalizedMessages.Message164);

				// Passing true keeps every adjustment entry, so brightness, tint and shade survive
				// a change of theme color.
				ReapplyFormatting(true);
				if (SupportEmpty || value != ThemeColorId.None)
					base.ColorType = ColorSource.Polygon;
				SetPropertyFormattingEx(value, ThemeColorId.None);
			}
		}

		/// <summary>
		/// Gets or sets a value which specifies an alpha channel value defined by a percentage.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Sets a value out of range [0, 1].</exception>
		public float Transparency
		{
			get
			{
				if (IsInherited)
					return SourceColor.Transparency;
				// Reads the first entry whose Action is the default ColorSpace value and whose
				// Mode is default or First; no such entry means zero transparency.
				var m = ColorAdjustments.FirstOrDefault(n => n.Action == default(ColorSpace)
				                                      && (n.Mode == default(ColorChannel) || n.Mode == ColorChannel.First));
				if (m == null)
					return 0;
				var x = GetModValue(m.Amount);
				// Undoes the inversion used for foreground colors: a stored 75 gives 0.75, and
				// then 0.25.
				if (_isForeColor)
					x = 1 - x;
				return RoundValue(x);
			}
			set
			{
				if (value < 0 || value > 1)
					throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 1, nameof(Transparency)));
				
				// An inherited color is first made concrete so that the adjustment is added to a
				// color this object owns.
				if (IsInherited)
					MakeCopyOfParentColor();
				FixInheritedValues();
				// Existing alpha entries are removed so that only one remains; for example 0.3 on
				// a non-foreground color stores 30.
				ColorAdjustments.RemoveAll(m => m.Action == ColorSpace.AlphaMod);
				if (_isForeColor)
					value = 1 - value;
				ColorAdjustments.AddAdjustment(ColorSpace.AlphaMod, ColorChannel.Default, GetGDIValue(value));
			}
		}

		/// <summary>
		/// Gets or sets a value which specifies how to lighten or darken the color defined by a percentage.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Sets a value out of range [-1, 1].</exception>
		public float Brightness
		{
			get
			{
				// An inherited color reports zero here rather than the parent's brightness.
				if (IsInherited)
					return 0;
				var wt = ColorAdjustments.FirstOrDefault(m =>
					m.Action == ColorSpace.LumMod && m.Mode == ColorChannel.Last);
				// A Last entry exists only for positive values, and its amount is the brightness
				// itself: 0.4 was stored as 40 and reads back as 0.4.
				if (wt != null)
					return GetModValue(wt.Amount);
				var bk = ColorAdjustments.FirstOrDefault(m =>
					m.Action == ColorSpace.LumMod && m.Mode == ColorChannel.First);
				if (bk == null)
					return 0;

				// A First entry alone encodes darkening as 1 + value: -0.4 was stored as 60, so
				// 0.6 - 1 gives -0.4.
				return RoundValue(GetModValue(bk.Amount) - 1);
			}
			set
			{
				if (value < -1 || value > 1)
					throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, -1, 1, nameof(Brightness)));
				
				if (IsInherited)
					MakeCopyOfParentColor();
				FixInheritedValues();
				// All luminance entries are cleared first; a positive value writes a First entry
				// with 1 - value and a Last entry with value, and zero or a negative value writes
				// only First. Zero therefore stores an amount of 100.
				ColorAdjustments.RemoveAll(m => m.Action == ColorSpace.LumMod);
				if (value > 0)
				{
					ColorAdjustments.AddAdjustment(ColorSpace.LumMod, ColorChannel.First, GetGDIValue(1 - value));
					ColorAdjustments.AddAdjustment(ColorSpace.LumMod, ColorChannel.Last, GetGDIValue(value));
				}
				else
					ColorAdjustments.AddAdjustment(ColorSpace.LumMod, ColorChannel.First, GetGDIValue(1 - Math.Abs(value)));
			}
		}

		/// <summary>
		/// Gets or sets a value that specifies how to convert a color to a tint or a shade of the color defined by a percentage.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Sets a value out of range [-1, 1].</exception>
		public float TintAndShade
		{
			get
			{
				if (IsInherited)
				{
					// An inherited color has a tint or shade only when the parent uses a theme
					// color; the value is derived from the parent's ThemeTint or ThemeShade.
					if (SourceColor.ThemeColor == ThemeColorId.None)
						return 0;
					return RoundValue(GetTintAndShade());
				}
				var tint = ColorAdjustments.FirstOrDefault(m =>
					m.Action == ColorSpace.Tint);
				// A tint amount encodes 1 - value, so 75 reads back as 0.25, and a shade amount of
				// 75 reads back as -0.25; tint is checked first.
				if (tint != null)
					return RoundValue(1 - GetModValue(tint.Amount));
				var shade = ColorAdjustments.FirstOrDefault(m =>
					m.Action == ColorSpace.Shade);
				if (shade != null)
					return RoundValue(GetModValue(shade.Amount) - 1);
				return 0;
			}
			set
			{
				if (value < -1 || value > 1)
					throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, -1, 1, nameof(TintAndShade)));

				if (IsInherited)
					MakeCopyOfParentColor();
				FixInheritedValues();
				ColorAdjustments.RemoveAll(m =>
					m.Action == ColorSpace.Tint || m.Action == ColorSpace.Shade);

				// Zero leaves neither a tint entry nor a shade entry.
				if (value == 0)
					return;
				if (value > 0)
					ColorAdjustments.AddAdjustment(ColorSpace.Tint, ColorChannel.Default, GetGDIValue(1 - value));
				else
					ColorAdjustments.AddAdjustment(ColorSpace.Shade, ColorChannel.Default, GetGDIValue(1 - Math.Abs(value)));
			}
		}

		/// <summary>
		/// The RGB getter returns this when nothing resolves and empty colors are not supported.
		/// </summary>
		internal Color FallbackColor { get; private set; }

		/// <summary>
		/// The parent color; null means this color never inherits.
		/// </summary>
		internal WordColor SourceColor { get; private set; }

		internal bool IsInherited
		{
			get
			{
				if (SourceColor == null)
					return false;
				// A color with no ColorType set is always inherited when a parent exists.
				if (ColorType == default(ColorSource))
					return true;
				// Inheritance holds only when the level of this color's direct values is greater
				// than both the level of the parent's ThemeColor and the level of the parent's
				// RGB.
				GetFormatting<bool>(DirectValuesKey, false, out var ownLevel, true);
				SourceColor.GetFormatting<ThemeColorId>(nameof(ThemeColor), ThemeColorId.None, out var parentLevel, false);
				if (ownLevel <= parentLevel)
					return false;
				SourceColor.GetFormatting<int>(nameof(RGB), -1, out parentLevel, false);
				return ownLevel > parentLevel;
			}
		}

		/// <summary>
		/// Adjustment entries are captured before Reset so that they can be added again afterward.
		/// With no entries the method returns before EnsureDirectValues is called. Passing false
		/// keeps only the alpha entries.
		/// </summary>
		internal void ReapplyFormatting(bool supportInheritColorInfo)
		{
			var modifiers = ColorAdjustments.GetItems();
			Reset();
			if (!modifiers.Any())
				return;
			EnsureDirectValues(true);
			if (!supportInheritColorInfo)
				modifiers = modifiers.Where(m => m.Action == ColorSpace.AlphaMod).ToList();
			foreach (var m in modifiers)
				ColorAdjustments.AddAdjustment(m.Action, m.Mode, m.Amount);
		}

		internal override object GetFormattingSource(string propertyName)
		{
			int themeColorResolveModType;
			switch (propertyName)
			{
				// RGB's own source is used only when its level is below the theme color's level;
				// otherwise control falls through to the shared comparison after the switch.
				case nameof(RGB):
					var selfResolveColorModType = Store.GetFormattingLevel(ConcateKeys(RootKey, nameof(RGB)));
					themeColorResolveModType = Store.GetFormattingLevel(ConcateKeys(RootKey, nameof(ThemeColor)));

					if (selfResolveColorModType < themeColorResolveModType)
						return base.GetFormattingSource(nameof(RGB));
					break;
				case nameof(TintAndShade):
					if (TintAndShade == 0)
						return null;
					ResolveTintAndShade_Modifier();
					if (TintAndShade > 0)
					{
						return ColorAdjustments.FirstOrDefault(m => m.Action == ColorSpace.Tint && m.Mode == ColorChannel.Default).GetFormattingSource("Value");
					}
					else
					{
						return ColorAdjustments.FirstOrDefault(m => m.Action == ColorSpace.Shade && m.Mode == ColorChannel.Default).GetFormattingSource("Value");
					}
				case nameof(Brightness):
					if (Brightness == 0)
						return null;
					var (bkResolveModType, whResolveModType) = ResolveBrightness_Modifier();
					// For positive brightness, whichever of the First and Last entries has the
					// lower level supplies the source.
					if (Brightness > 0)
					{
						if (bkResolveModType < whResolveModType)
							return ColorAdjustments.FirstOrDefault(m => m.Action == ColorSpace.LumMod && m.Mode == ColorChannel.First).GetFormattingSource("Type");
						else
							return ColorAdjustments.FirstOrDefault(m => m.Action == ColorSpace.LumMod && m.Mode == ColorChannel.Last).GetFormattingSource("Type");
					}
					else
					{
						return ColorAdjustments.FirstOrDefault(m => m.Action == ColorSpace.LumMod && m.Mode == ColorChannel.First).GetFormattingSource("Type");
					}
				case nameof(Transparency):
					// Only the "Value" source of the alpha entry is reported; with no entry the
					// result is null.
					var alphaModValue = ColorAdjustments.FirstOrDefault(m => m.Action == default(ColorSpace) && m.Mode == ColorChannel.Default);
					if (alphaModValue == null)
						return null;
					return alphaModValue.GetFormattingSource("Value");
				default:
					return base.GetFormattingSource(propertyName);
			}

			var (tintLevel, shadeLevel) = ResolveTintAndShade_Modifier();
			var (firstLevel, lastLevel) = ResolveBrightness_Modifier();
			var lighter = ColorAdjustments.FirstOrDefault(m => m.Action == ColorSpace.LumMod && m.Mode == ColorChannel.Last);
			var darker = ColorAdjustments.FirstOrDefault(m => m.Action == ColorSpace.LumMod && m.Mode == ColorChannel.First);
			var tint = ColorAdjustments.FirstOrDefault(m => m.Action == ColorSpace.Tint && m.Mode == ColorChannel.Default);
			var shade = ColorAdjustments.FirstOrDefault(m => m.Action == ColorSpace.Shade && m.Mode == ColorChannel.Default);
			// The lowest level among the theme color, the luminance entries, the tint and the
			// shade decides the source. On a tie, the checks below pick in this order: theme,
			// lighter, darker, tint, shade. An adjustment level can match only when its entry
			// exists.
			var minLevel = Math.Min(lastLevel, Math.Min(firstLevel, Math.Min(themeColorResolveModType, Math.Min(tintLevel, shadeLevel))));
			if (minLevel == themeColorResolveModType)
				return GetFormattingSource(nameof(ThemeColor));
			if (minLevel == lastLevel && lighter != null)
				return lighter.GetFormattingSource("Type");
			if (minLevel == firstLevel && darker != null)
				return darker.GetFormattingSource("Type");
			if (minLevel == tintLevel && tint != null)
				return tint.GetFormattingSource("Value");
			if (minLevel == shadeLevel && shade != null)
				return shade.GetFormattingSource("Value");
			return null;
		}

		internal override int GetFormattingLevel(string propertyName)
		{
			int themeColorResolveModType;
			switch (propertyName)
			{
				// Mirrors GetFormattingSource: RGB reports its own level when that is below the
				// theme level, and otherwise the minimum over the theme level and the adjustment
				// levels.
				case nameof(RGB):
					var selfResolveColorModType = Store.GetFormattingLevel(ConcateKeys(RootKey, nameof(RGB)));
					themeColorResolveModType = Store.GetFormattingLevel(ConcateKeys(RootKey, nameof(ThemeColor)));

					if (selfResolveColorModType < themeColorResolveModType)
						return selfResolveColorModType;
					break;
				case nameof(TintAndShade):
					var (tintResolveModType, shadeResolveModType) = ResolveTintAndShade_Modifier();
					return Math.Min(tintResolveModType, shadeResolveModType);
				case nameof(Brightness):
					var (bkResolveModType, whResolveModType) = ResolveBrightness_Modifier();
					return Math.Min(bkResolveModType, whResolveModType);
				case nameof(Transparency):
					return ResolveTransparency_Modifier();
				default:
					return base.GetFormattingLevel(propertyName);
			}

			var (tintLevel, shadeLevel) = ResolveTintAndShade_Modifier();
			var (firstLevel, lastLevel) = ResolveBrightness_Modifier();
			return Math.Min(lastLevel, Math.Min(firstLevel, Math.Min(themeColorResolveModType, Math.Min(tintLevel, shadeLevel))));
		}

		/// <summary>
		/// Converts a public fraction to a stored amount; 0.3333 gives 33.33.
		/// </summary>
		private static float GetGDIValue(float value) => RoundValue(value * 100);

		/// <summary>
		/// Converts a stored amount back to a fraction, so 75 gives 0.75.
		/// </summary>
		private static float GetModValue(float value) => RoundValue(value / 100);

		/// <summary>
		/// Rounds to three decimals so that values survive the scaling round trip.
		/// </summary>
		private static float RoundValue(float value) => (float)Math.Round(value, 3);

		/// <summary>
		/// Returns IntRgb unless the color is a Polygon theme color, in which case it returns the
		/// FinalRgb of the matching theme color taken from the document settings.
		/// </summary>
		internal int SnapshotFormatting()
		{
			if (ColorType != ColorSource.Polygon)
				return IntRgb;
			var themeColorId = ThemeColor;
			if (themeColorId == ThemeColorId.None)
				return IntRgb;
			var themeColor = Store.Document.Settings.GetThemeColor(themeColorId);
			// The RGB getter is evaluated and its value discarded before FinalRgb is read; keep
			// this order.
			_ = themeColor.RGB;
			return themeColor.FinalRgb;
		}

		protected internal override void FixInheritedValues()
		{
			base.FixInheritedValues();
			// Writes the ThemeColor currently reported as this object's own formatting. While
			// inherited, that value comes from SourceColor.
			SetFormatting(nameof(ThemeColor), ThemeColor, false);
		}

		/// <summary>
		/// Returns the levels of the First and Last luminance entries, using int.MaxValue where
		/// none applies. Negative brightness uses only First, and zero brightness gives
		/// int.MaxValue for both.
		/// </summary>
		private (int lwResultModifier, int hiResultModifier) ResolveBrightness_Modifier()
		{
			if (Brightness == 0)
				return (int.MaxValue, int.MaxValue);

			if (Brightness > 0)
			{
				var whModifier = ColorAdjustments.FirstOrDefault(m =>
					m.Action == ColorSpace.LumMod && m.Mode == ColorChannel.Last);
				var bkModifier = ColorAdjustments.FirstOrDefault(m =>
					m.Action == ColorSpace.LumMod && m.Mode == ColorChannel.First);
				var whResolveModType =
					whModifier == null ? int.MaxValue : Store.GetFormattingLevel(ConcateKeys(whModifier.RootKey, "Type"));
				return (bkModifier == null ? int.MaxValue : Store.GetFormattingLevel(ConcateKeys(bkModifier.RootKey, "Type")),
					whResolveModType);
			}
			else
			{
				var wtModifier = ColorAdjustments.FirstOrDefault(m =>
					m.Action == ColorSpace.LumMod && m.Mode == ColorChannel.First);

				return (Store.GetFormattingLevel(ConcateKeys(wtModifier.RootKey, "Type")), int.MaxValue);
			}
		}

		/// <summary>
		/// Returns the tint level first and the shade level second; the side that is not in use, or
		/// both sides when the value is zero, holds int.MaxValue.
		/// </summary>
		private (int lwResultModifier, int hiResultModifier) ResolveTintAndShade_Modifier()
		{
			if (TintAndShade == 0)
				return (int.MaxValue, int.MaxValue);

			if (TintAndShade > 0)
			{
				var tint = ColorAdjustments.First(m => m.Action == ColorSpace.Tint && m.Mode == ColorChannel.Default);
				return (Store.GetFormattingLevel(ConcateKeys(tint.RootKey, "Value")), int.MaxValue);
			}
			else
			{
				var shade = ColorAdjustments.First(m => m.Action == ColorSpace.Shade && m.Mode == ColorChannel.Default);
				var hiResSchemeColorModType = Store.GetFormattingLevel(ConcateKeys(shade.RootKey, "Value"));
				return (int.MaxValue, hiResSchemeColorModType);
			}
		}

		/// <summary>
		/// int.MaxValue when there is no transparency, so it never wins a minimum comparison.
		/// </summary>
		private int ResolveTransparency_Modifier()
		{
			if (Transparency == 0)
				return int.MaxValue;
			var alphaMod = ColorAdjustments.FirstOrDefault(m => m.Action == default(ColorSpace) && m.Mode == ColorChannel.Default);
			return Store.GetFormattingLevel(ConcateKeys(alphaMod.RootKey, "Value"));
		}

		private void MakeCopyOfParentColor()
		{
			var pcolor = SourceColor.ThemeColor;
			// A parent theme color is copied as theme plus tint or shade; otherwise the parent's
			// RGB is copied, with black used when the parent's RGB is empty.
			if (pcolor != ThemeColorId.None)
			{
				ColorType = ColorSource.Polygon;
				ThemeColor = pcolor;
				TintAndShade = GetTintAndShade();
			}
			else
			{
				ColorType = ColorSource.Arrow;
				var rgb = SourceColor.RGB;
				if (rgb != Color.Empty)
				{
					RGB = rgb;
				}
				else
				{
					RGB = Color.Black;
				}
			}
		}

		/// <summary>
		/// ThemeTint and ThemeShade use 255 for "none", and tint takes priority: a tint of 191
		/// gives 1 - 191/255 ≈ 0.251, and a shade of 191 gives about -0.251.
		/// </summary>
		private float GetTintAndShade()
		{
			var tint = SourceColor.ThemeTint;
			if (tint != 255)
				return (float)(1 - tint / 255d);
			var shade = SourceColor.ThemeShade;
			if (shade != 255)
				return (float)(shade / 255d - 1);
			return 0;
		}

		#region Equality

		/// <inheritdoc/>
		public bool Equals(SolidColor other)
		{
			// Compares the foreground flag, inheritance state and theme color, compares parents
			// only when inherited, and then defers to the base comparison.
			if (this._isForeColor != other._isForeColor)
				return false;
			var mp = IsInherited;
			if (mp != other.IsInherited)
				return false;
			if (this.ThemeColor != other.ThemeColor)
				return false;
			if (mp)
			{
				if (!SourceColor.Equals(other.SourceColor))
					return false;
			}
			return base.Equals((object)other);
		}

		/// <inheritdoc/>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			// Only objects of exactly the same runtime type can be equal.
			if (obj.GetType() != GetType())
				return false;
			return Equals((SolidColor)obj);
		}

		/// <inheritdoc/>
		public override int GetHashCode() => HashHelper.Combine<bool, bool, ThemeColorId, ColorBase>(_isForeColor, IsInherited, ThemeColor, this);

		#endregion
	}
}
