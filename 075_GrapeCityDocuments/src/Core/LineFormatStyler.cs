/*
 * Applies the theme line from a shape's style to the styler's Line. CanApplyFormat first copies
 * the non-fill line settings and then the theme fill, both under the Theme layer, and restores
 * Direct afterwards. Only Solid and Gradient fills are themed; NoFill is ignored and Pattern or
 * Image fills throw. When a fill value is set directly, SetUnsupportedValue may first fold theme
 * entries into direct formatting. Nothing is taken from a base or group: prefix matching,
 * inheritance, base resolution and extra layers are all disabled.
 */
using GrapeCity.Documents.Word;
using System.Collections.Generic;
using System;
using System.Linq;



namespace GrapeCity.Documents.Core
{
	internal class LineFormatStyler : ShapeFormatBase
	{
		#region composition

		LineFormat _line;

		public LineFormatStyler(IShapeFormat shapeFormat) : base(shapeFormat)
		{
		}
		public LineFormat Line
		{
			get { return _line; }
			set
			{
				_line = value;
			}
		}

		/// <summary>
		/// Derived from Line and null when Line is null; the setter always throws, so the fill can
		/// only be reached through Line.
		/// </summary>
		public FillFormat Fill
		{
			get { return Line?.Fill; }
			set
			{
				throw new System.InvalidOperationException();
			}
		}
		protected override bool IsPrefixMatch(string key) => false;
		protected override bool IsInheritanceEnabled() => false;
		/// <summary>
		/// Dereferences Fill, so it needs a non-null Line.
		/// </summary>
		protected override void ClearCaches()
		{
			Fill.FillLevel = ThemeDefaults.Default;
		}
		/// <summary>
		/// No fill, or a fixed fill, means values are only written directly and no theme folding
		/// happens.
		/// </summary>
		protected override bool IsDirectOnly()
		{
			return Fill == null ? true : Fill.IsFixed;
		}
		/// <summary>
		/// Theme entries are folded only for Direct-layer writes whose key HasKey marks as touching
		/// the themed fill.
		/// </summary>
		protected override void SetUnsupportedValue(string key, object value)
		{
			if (!IsDirectOnly() && CurrentLayer == FormatLayer.Direct && HasKey(key))
				UpdateFillKeys();
			((IFormattingSource2)this).DirectFormatting[key] = value;
		}
		/// <summary>
		/// Folds theme entries into the direct layer only while the fill Type key is the only
		/// direct entry, if there is one. Once other direct values exist, the theme layer is left
		/// as it is.
		/// </summary>
		void UpdateSolidFillKeys()
		{
			if (!ThemeFormats.Any())
				return;

			var typeKey = Fill.GetFormattingKey("Type");
			if (DirectFormats.Any(kv => kv.Key != typeKey))
				return;

			if (ThemeFormats.Any())
				CopyMissingEntries(DirectFormats, ThemeFormats);

			InheritedFormats.Clear();
			ThemeFormats.Clear();

			ClearCaches();
		}

		/// <summary>
		/// Merges theme entries when there are no direct gradient stop entries; unlike the solid
		/// path, it keeps ThemeFormats and InheritedFormats.
		/// </summary>
		void UpdateGradientFillKeys()
		{
			if (!ThemeFormats.Any())
				return;

			if (DirectFormats.Any(matchFn))
				return;

			if (ThemeFormats.Any())
				CopyMissingEntries(DirectFormats, ThemeFormats);

		}
		/// <summary>
		/// NoFill needs no folding; Pattern, Image or any other type throws
		/// InvalidOperationException.
		/// </summary>
		void UpdateFillKeys()
		{
			switch (Fill.Type)
			{
				case FillType.Solid:
					UpdateSolidFillKeys();
					break;
				case FillType.Gradient:
					UpdateGradientFillKeys();
					break;
				default:
					throw new InvalidOperationException();
				case FillType.NoFill:
					break;
			}
		}
		/// <summary>
		/// Both SetIntFormat calls always run because &amp; does not short-circuit.
		/// </summary>
		protected override bool IsExcluded(IShapeFormat format)
		{
			var styleFill = SetIntFormat("StyleFill", format.Style.Line.NestingLevel);
			var schemeFill = SetIntFormat("FormatScheme", ((ISchemeIndexed)((IFormattingSource2)this).Document.Document.Theme.FormatScheme).Level);
			return styleFill & schemeFill;
		}
		protected override bool CanApplyFormat(IShapeFormat format)
		{
			if (format.Style.Line.ThemeLine == null)
				return false;
			CurrentLayer = FormatLayer.Theme;
			CopyThemeLine(format.Line, format.Style.Line.ThemeLine);
			CurrentLayer = FormatLayer.Direct;

			ApplyThemeFill(format);
			return false;
		}

		protected void ApplySolidFill(FillFormat sourceFill, StyleLine currentLine)
		{
			InheritedFormats.Clear();

			if (currentLine.ThemeLine == null)
				return;

			CopySolidColor(sourceFill.SolidFill, currentLine.ThemeLine.Fill.SolidFill, currentLine.PlaceholderColor);
		}
		protected void ApplyGradientFill(FillFormat sourceFill, StyleLine currentLine)
		{
			InheritedFormats.Clear();

			if (currentLine.ThemeLine == null)
				return;

			CopyGradientFill(sourceFill.GradientFill, currentLine.ThemeLine.Fill.GradientFill, currentLine.PlaceholderColor);
		}

		/// <summary>
		/// Solid: any key except the fill Type key counts, unless the solid fill is already direct.
		/// Gradient: only keys under the gradient root count, unless stops are direct. Example:
		/// setting the Type key on a themed solid fill returns false, so no folding happens.
		/// </summary>
		protected override bool HasKey(string changedValueKey)
		{
			switch (Fill.Type)
			{
				case FillType.NoFill: return false;
				case FillType.Solid:
					if (Fill.HasDirectFormatting(Fill.RootKey, "SolidFill"))
						return false;
					var fillTypeKey = Fill.GetFormattingKey("Type");
					return changedValueKey != fillTypeKey;
				case FillType.Gradient:
					if (Fill.GradientFill.HasDirectStops)
						return false;
					return changedValueKey.StartsWith(Fill.GradientFill.RootKey);
				case FillType.Pattern:
				case FillType.Image:
					throw new System.Exception("Line fill cannot be of type Image or Pattern");
				default: throw new NotSupportedException();
			}
		}

		protected override bool TryResolveFromBase<T>(string key, T value, out T themeValue, out IFormattingSource2 source, ref int overrideOrder)
		{
			themeValue = default(T);
			source = null;
			overrideOrder = int.MaxValue;
			return false;
		}
		protected override List<Dictionary<string, object>> GetAdditionalLayers()
		{
			List<Dictionary<string, object>> ret = new List<Dictionary<string, object>>();
			return ret;
		}

		/// <summary>
		/// Fill types outside the listed cases fall through and do nothing.
		/// </summary>
		private void ApplyThemeFill(IShapeFormat format)
		{
			var themeFill = format.Style.Line.ThemeLine.Fill;
			switch (themeFill.Type)
			{
				case FillType.NoFill:
					break;
				case FillType.Solid:
					{
						var fillFormat = format.Line.Fill;
						if (fillFormat.HasDirectFormatting(fillFormat.RootKey, fillFormat.SolidFill.BaseKey) == false)
						{
							CurrentLayer = FormatLayer.Theme;
							SolidFillApplier.ApplySolidFill(Line.Fill, format.Style.Line.ThemeLine.Fill, format.Style.Line.PlaceholderColor);
							ApplySolidFill(Line.Fill, format.Style.Line);
							FillHelper.NormalizeFill(Line.Fill);
							CurrentLayer = FormatLayer.Direct;
						}
						break;
					}
				case FillType.Gradient:
					{
						var fillFormat = format.Line.Fill;
						if (fillFormat.GradientFill.HasDirectStops == false)
						{
							CurrentLayer = FormatLayer.Theme;
							GradientFillApplier.ApplyGradientFill(Line.Fill, format.Style.Line.ThemeLine.Fill, format.Style.Line.PlaceholderColor, false);
							ApplyGradientFill(Line.Fill, format.Style.Line);
							FillHelper.NormalizeFill(Line.Fill);
							CurrentLayer = FormatLayer.Direct;
						}
						break;
					}
				case FillType.Pattern:
				case FillType.Image:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// The predicate matches keys under the theme fill root, which ApplyThemeFill handles
		/// separately; the copied keys are then re-rooted from the theme ParentKey to the source's.
		/// </summary>
		private void CopyThemeLine(LineFormat sourceLine, LineFormat themeLine)
		{
			CopyUnmatchedEntries(sourceLine.Store.DirectFormatting, themeLine.Store.DirectFormatting, key => key.StartsWith(themeLine.Fill.RootKey));
			FillHelper.RenameKeyPrefix(sourceLine.Store.DirectFormatting, themeLine.ParentKey, sourceLine.ParentKey);
		}

		protected void ApplyPatternFill(FillFormat sourceFill, StyleLine currentLine)
		{
			InheritedFormats.Clear();

			if (currentLine.ThemeLine == null)
				return;

			CopyPatternFill(sourceFill.PatternFill, currentLine.ThemeLine.Fill.PatternFill, currentLine.PlaceholderColor);
		}
		bool matchFn(KeyValuePair<string, object> kv) => kv.Key.StartsWith(Fill.GradientFill.Stops.RootKey);
		#endregion composition
	}
}
