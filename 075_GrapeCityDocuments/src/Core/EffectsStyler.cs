/*
 * Resolves a shape's effects formatting in layers: theme effects from the shape's style are copied
 * into the styler's Effects under the Theme layer, and 3D scene values are inherited from the
 * nearest ancestor GroupShape that sets its own direct ThreeDScene. CanApplyFormat drives the
 * theme pass, running the overlay and colour step before the scene step. Each step switches
 * CurrentLayer to Theme while writing and back to Direct afterwards. When a value is later set
 * directly, SetUnsupportedValue either routes scene keys to the inheriting group or folds theme
 * entries into direct formatting before storing. TryResolveFromBase, GetAdditionalLayers, GetOrder
 * and GetGroupShapeEffects all use the same upward walk through ParentContent, which stops at the
 * first parent that is not a GroupShape.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using GrapeCity.Documents.Word;


namespace GrapeCity.Documents.Core
{
	internal class EffectsStyler : ShapeFormatBase
	{
		ShapeEffects _effects;
		/// <summary>
		/// Key prefix for the 3D scene subtree of Effects, returned by KeyPrefix; only the Effects
		/// setter assigns it, so it keeps its previous value when Effects is set to null.
		/// </summary>
		string _keyPrefix;

		public EffectsStyler(IShapeFormat shapeFormat) : base(shapeFormat)
		{
		}

		public ShapeEffects Effects
		{
			get { return _effects; }
			set
			{
				_effects = value;
				if (_effects != null)
					_keyPrefix = _effects.ConcateKeys(_effects.RootKey, "ThreeDScene");
			}
		}

		protected override string KeyPrefix => _keyPrefix;

		/// <summary>
		/// Inheritance applies only when some ancestor group carries a direct ThreeDScene, as found
		/// by GetGroupShapeEffects.
		/// </summary>
		protected override bool IsInheritanceEnabled() { return GetGroupShapeEffects() != null; }
		protected override void ClearCaches() { }
		protected override bool IsDirectOnly() { return false; }

		protected override bool IsExcluded(IShapeFormat format)
		{
			// The three results are combined with non-short-circuit &, so SetIntFormat runs for
			// the style stack level, the scheme level and the group order on every call, even when
			// an earlier one returns false.
			var styleEffects = SetIntFormat("StyleEffects", format.Style.Effects.StackLevel);
			var schemeEffects = SetIntFormat("FormatScheme", ((ISchemeIndexed)((IFormattingSource2)this).Document.Document.Theme.FormatScheme).Level);
			var groupEffects = SetIntFormat("GroupShape", GetOrder());
			return styleEffects & schemeEffects & groupEffects;
		}

		protected override bool HasKey(string key) => true;

		#region private
		bool matchThreeDScene(string key)
		{
			return key.StartsWith(Effects.ConcateKeys(Effects.RootKey, "ThreeDScene"));
		}
		/// <summary>
		/// Builds a sort value from group nesting: the count of group ancestors walked, shifted
		/// left 20 bits, plus the Level of the first one with a direct ThreeDScene (0 if none has
		/// one). Example: a shape in group A without a scene, inside group B with a scene at Level
		/// 3, walks 2 groups, giving (2 &lt;&lt; 20) + 3 = 2097155. A shape whose parent is not a
		/// group gets 0.
		/// </summary>
		int GetOrder()
		{
			var parentGroupShape = (Shape as ContentObject).ParentContent;
			var nthGrpShape = 0;
			var order = 0;
			do
			{
				var gs = parentGroupShape as GroupShape;
				if (gs == null)
					break;
				++nthGrpShape;
				if (((TextEffects)gs.Effects).HasDirectThreeDScene)
				{
					order = ((ISchemeIndexed)gs).Level;
					break;
				}
				parentGroupShape = parentGroupShape.ParentContent;
			} while (true);
			if (nthGrpShape > 0)
				order = (nthGrpShape << 20) + order;
			else
				return 0;
			return order;
		}
		/// <summary>
		/// Returns the nearest ancestor GroupShape with a direct ThreeDScene, or null; a scene on a
		/// group above a non-group container is never reached.
		/// </summary>
		GroupShape GetGroupShapeEffects()
		{
			var parentGroupShape = (Shape as ContentObject).ParentContent;
			do
			{
				var gs = parentGroupShape as GroupShape;
				if (gs == null)
					break;
				if (((TextEffects)gs.Effects).HasDirectThreeDScene)
					return gs;
				parentGroupShape = parentGroupShape.ParentContent;
			} while (true);
			return null;
		}
		/// <summary>
		/// In the Direct layer, a 3D scene key is written to the inheriting group instead of this
		/// shape, and nothing is stored locally. Any other key first promotes theme entries through
		/// ResetThemeFormats. Writes made while CurrentLayer is Theme go straight into this
		/// styler's direct formatting.
		/// </summary>
		protected override void SetUnsupportedValue(string key, object value)
		{
			if (!IsDirectOnly() && CurrentLayer == FormatLayer.Direct)
			{
				if (matchThreeDScene(key))
				{
					var parentGroupShape = GetGroupShapeEffects();
					if (parentGroupShape != null)
					{
						((IFormattingSource2)parentGroupShape).SetDirectFormatting(key, value);
						return;
					}
				}
				ResetThemeFormats();
			}
			((IFormattingSource2)this).DirectFormatting[key] = value;
		}
		/// <summary>
		/// Merges ThemeFormats into DirectFormats with CopyMissingEntries, then empties the
		/// inherited and theme layers so later lookups no longer see them; does nothing when there
		/// are no theme entries.
		/// </summary>
		void ResetThemeFormats()
		{
			if (!ThemeFormats.Any())
				return;

			if (ThemeFormats.Any())
				CopyMissingEntries(DirectFormats, ThemeFormats);

			InheritedFormats.Clear();
			ThemeFormats.Clear();
			ClearCaches();
		}
		/// <summary>
		/// Skips both passes when the style has no theme effects and no group provides a scene.
		/// Always returns false, so the caller never gets an applied signal from here.
		/// </summary>
		protected override bool CanApplyFormat(IShapeFormat format)
		{
			if (format.Style.Effects.ThemeEffects == null && !IsInheritanceEnabled())
				return false;
			ApplyThemeOverlay(format);
			ApplyThemeScene(format);

			return false;
		}
		/// <summary>
		/// Only keys under KeyPrefix are resolved, and only from the first ancestor group with a
		/// direct ThreeDScene, through its IFormattingChain. If that chain does not supply the
		/// value, the search stops there rather than moving to higher groups. Failure returns
		/// default, null and int.MaxValue as the override order.
		/// </summary>
		protected override bool TryResolveFromBase<T>(string key, T value, out T themeValue, out IFormattingSource2 source, ref int overrideOrder)
		{
			if (Shape == null || !IsPrefixMatch(key))
			{
				themeValue = default(T);
				source = null;
				overrideOrder = int.MaxValue;
				return false;
			}
			var parentGroupShape = (Shape as ContentObject).ParentContent;
			do
			{
				var gs = parentGroupShape as GroupShape;
				if (gs == null)
					break;
				if (((TextEffects)gs.Effects).HasDirectThreeDScene)
				{
					var chain = parentGroupShape as IFormattingChain;
					if (chain != null && chain.TryGetPropertyValue(key, value, out themeValue, out source, ref overrideOrder, true, true, TableStyleOverride.WholeTable))
						return true;
					break;
				}
				parentGroupShape = parentGroupShape.ParentContent;
			} while (true);
			themeValue = default(T);
			source = null;
			overrideOrder = int.MaxValue;
			return false;
		}
		/// <summary>
		/// Returns one layer per group walked: an empty dictionary for each group without a direct
		/// scene, then a snapshot of the first group that has one. Example: group A (no scene)
		/// inside B (scene) yields [empty, snapshot of B], matching the group count GetOrder uses.
		/// </summary>
		protected override List<Dictionary<string, object>> GetAdditionalLayers()
		{
			var shape = Shape;
			var layers = new List<Dictionary<string, object>>();
			if (shape == null)
				return layers;
			var parentGroupShape = (Shape as ContentObject).ParentContent;
			do
			{
				var gs = parentGroupShape as GroupShape;
				if (gs == null)
					break;
				if (((TextEffects)gs.Effects).HasDirectThreeDScene)
				{
					layers.Add(gs.Effects.ThreeDScene.SnapshotFormatting());
					break;
				}
				parentGroupShape = parentGroupShape.ParentContent;
				layers.Add(new Dictionary<string, object>());
			} while (true);
			return layers;
		}

		#region update helper

		/// <summary>
		/// If an ancestor group supplies the scene, the shape's own direct scene formatting is
		/// cleared so the group's scene wins, and true is returned. Otherwise theme effects are
		/// copied only for a closed format with theme effects, and not at all when both the scene
		/// and the 3D format are already direct.
		/// </summary>
		bool ApplyThemeScene(IShapeFormat format)
		{
			if (GetGroupShapeEffects() != null && ((TextEffects)format.Effects).HasDirectThreeDScene)
			{
				format.Effects.ThreeDScene.ClearFormatting();
				return true;
			}
			if (!format.IsClosed || format.Style.Effects.ThemeEffects == null)
				return false;

			var keepThreeDScene = ((TextEffects)format.Effects).HasDirectThreeDScene;
			var keepThreeDFormat = ((TextEffects)format.Effects).HasThreeDFormat;

			if (keepThreeDScene & keepThreeDFormat)
				return false;

			CurrentLayer = FormatLayer.Theme;
			CopyThemeEffects(Effects, format.Style.Effects.ThemeEffects, format.Style.Effects, keepThreeDScene, keepThreeDFormat);
			CurrentLayer = FormatLayer.Direct;

			return true;
		}
		/// <summary>
		/// Clears InheritedFormats on every call, before any check. The fill overlay goes first; a
		/// locked format stops there and returns that result, while an unlocked one also gets theme
		/// effect colours (CopyThemeColors, then UpdateThemeColors) and returns false.
		/// </summary>
		bool ApplyThemeOverlay(IShapeFormat format)
		{
			InheritedFormats.Clear();
			if (!format.IsClosed || format.Style.Effects.ThemeEffects == null)
				return false;

			var r = false;
			if (format.Style.Effects.ThemeEffects.HasDirectFillOverlay)
				r = ApplyThemeFillOverlay(format);

			if (format.IsLocked)
				return r;

			CurrentLayer = FormatLayer.Theme;
			CopyThemeColors(Effects, format.Style.Effects.ThemeEffects, format.Style.Effects.PlaceholderColor);
			UpdateThemeColors(Effects, format.Style.Effects.ThemeEffects, format.Style.Effects);
			CurrentLayer = FormatLayer.Direct;

			return false;
		}
		/// <summary>
		/// Copies the theme fill overlay into the format's own overlay fill unless the shape
		/// already sets the relevant parts directly. The blend mode is copied first, whatever the
		/// fill type. Returns true when theme values were written, false for NoFill or a skipped
		/// fill; an unknown type throws NotSupportedException.
		/// </summary>
		bool ApplyThemeFillOverlay(IShapeFormat format)
		{
			var themeFill = format.Style.Effects.ThemeEffects.FillOverlay.Fill;
			var privateFill = format.Effects.FillOverlay.Fill;

			if (format.Style.Effects.ThemeEffects.FillOverlay.HasDirectBlendMode)
			{
				var blendMode = format.Style.Effects.ThemeEffects.FillOverlay.BlendMode;
				CurrentLayer = FormatLayer.Theme;
				format.Effects.FillOverlay.BlendMode = blendMode;
				CurrentLayer = FormatLayer.Direct;
			}
			switch (themeFill.Type)
			{
				case FillType.NoFill:
					return false;
				case FillType.Solid:
					{
						if (privateFill.SolidFill.HasDirectFormatting(privateFill.RootKey, privateFill.SolidFill.BaseKey))
							return false;

						CurrentLayer = FormatLayer.Theme;
						SolidFillApplier.ApplySolidFill(privateFill, themeFill, format.Style.Effects.PlaceholderColor);
						ApplySolidOverlay(privateFill, format.Style.Effects);
						FillHelper.NormalizeFill(privateFill);
						CurrentLayer = FormatLayer.Direct;

						break;
					}
				case FillType.Gradient:
					{
						if (privateFill.GradientFill.HasDirectStops)
							return false;

						CurrentLayer = FormatLayer.Theme;
						GradientFillApplier.ApplyGradientFill(privateFill, themeFill, format.Style.Effects.PlaceholderColor, false);
						ApplyGradientOverlay(privateFill, format.Style.Effects);
						FillHelper.NormalizeFill(privateFill);
						CurrentLayer = FormatLayer.Direct;

						break;
					}
				case FillType.Pattern:
					{
						var bg = privateFill.PatternFill.HasDirectBackColor;
						var fg = privateFill.PatternFill.HasDirectForeColor;
						// Skipped only if type, background and foreground are all direct; the bg
						// and fg flags let the applier keep whichever colours are direct.
						if (privateFill.PatternFill.HasDirectType & bg & fg)
							return false;

						CurrentLayer = FormatLayer.Theme;
						PatternFillApplier.ApplyPatternFill(privateFill, themeFill, format.Style.Effects.PlaceholderColor, bg, fg);
						ApplyPatternOverlay(privateFill, format.Style.Effects);
						FillHelper.NormalizeFill(privateFill);
						CurrentLayer = FormatLayer.Direct;

						break;
					}
				case FillType.Image:
					{
						var fe = privateFill.ImageFill.HasDirectStretch;
						var t = privateFill.ImageFill.HasDirectCrop;
						var other = privateFill.ImageFill.HasDirectTile;

						CurrentLayer = FormatLayer.Theme;
						CopyFillFormat(privateFill, themeFill, fe, t, other);
						CurrentLayer = FormatLayer.Direct;

						// True unless stretch, crop and tile are all direct, in which case nothing
						// was left to take from the theme.
						return !(fe & t & other);
					}
				default: throw new NotSupportedException();
			}

			return true;
		}

		/// <summary>
		/// Called with the styler's Effects as sourceEffects and the theme effects as
		/// currentEffects. Copies the theme's 3D scene and 3D format entries, except for the kept
		/// groups, then re-roots the copied keys from the theme ParentKey to the source's. Contour
		/// and depth colours are copied only when the theme sets them directly as unthemed default
		/// solids, resolved against the placeholder colour.
		/// </summary>
		void CopyThemeEffects(ShapeEffects sourceEffects, ShapeEffects currentEffects, StyleEffects styleEffects, bool keepThreeDScene, bool keepThreeDFormat)
		{
			if (styleEffects.ThemeEffects == null)
				return;

			Predicate<string> threeDSceneFN = key => key.StartsWith(currentEffects.ThreeDScene.RootKey);
			Predicate<string> threeDFormatFN = key => key.StartsWith(currentEffects.ThreeDFormat.RootKey);
			currentEffects.CopyFormattingValuesWhere(currentEffects.Store.DirectFormatting, sourceEffects.Store.DirectFormatting, threedSceneOrFormatFN);
			FillHelper.RenameKeyPrefix(sourceEffects.Store.DirectFormatting, currentEffects.ParentKey, sourceEffects.ParentKey);

			if (keepThreeDFormat)
				return;
			if (currentEffects.ThreeDFormat.HasDirectContour && FillHelper.IsUnthemedDefaultSolid(currentEffects.ThreeDFormat.Contour.Color))
			{
				FillHelper.CopySolidColor(sourceEffects.ThreeDFormat.Contour.Color, currentEffects.ThreeDFormat.Contour.Color, styleEffects.PlaceholderColor);
				FillHelper.FlagColorChanged(sourceEffects.ThreeDFormat.Contour.Color);
			}
			if (currentEffects.ThreeDFormat.HasDirectDepth && FillHelper.IsUnthemedDefaultSolid(currentEffects.ThreeDFormat.Depth.Color))
			{
				FillHelper.CopySolidColor(sourceEffects.ThreeDFormat.Depth.Color, currentEffects.ThreeDFormat.Depth.Color, styleEffects.PlaceholderColor);
				FillHelper.FlagColorChanged(sourceEffects.ThreeDFormat.Depth.Color);
			}
			// Local function used as the predicate in the copy above; C# allows the call before
			// its declaration.
			bool threedSceneOrFormatFN(string key)
			{
				if (!keepThreeDScene && threeDSceneFN(key))
					return true;
				if (!keepThreeDFormat && threeDFormatFN(key))
					return true;
				return false;
			}
		}
		protected void ApplySolidOverlay(FillFormat sourceFill, StyleEffects styleEffects)
		{
			if (styleEffects.ThemeEffects == null)
				return;
			CopySolidColor(sourceFill.SolidFill, styleEffects.ThemeEffects.FillOverlay.Fill.SolidFill, styleEffects.PlaceholderColor);
		}
		protected void ApplyGradientOverlay(FillFormat sourceFill, StyleEffects styleEffects)
		{
			if (styleEffects.ThemeEffects == null)
				return;
			CopyGradientFill(sourceFill.GradientFill, styleEffects.ThemeEffects.FillOverlay.Fill.GradientFill, styleEffects.PlaceholderColor);
		}
		protected void ApplyPatternOverlay(FillFormat sourceFill, StyleEffects styleEffects)
		{
			if (styleEffects.ThemeEffects == null)
				return;
			CopyPatternFill(sourceFill.PatternFill, styleEffects.ThemeEffects.FillOverlay.Fill.PatternFill, styleEffects.PlaceholderColor);
		}
		/// <summary>
		/// Second colour pass after CopyThemeColors. For each effect the source has (inner shadow,
		/// outer shadow, reflection, glow), the theme colour is copied with the placeholder colour
		/// only when it is an unthemed default solid, and the source colour is flagged as changed.
		/// </summary>
		void UpdateThemeColors(ShapeEffects sourceEffects, ShapeEffects currentEffects, StyleEffects styleEffects)
		{
			if (styleEffects.ThemeEffects == null)
				return;

			var sourceFill = styleEffects.PlaceholderColor;

			if (sourceEffects.HasInnerShadow && FillHelper.IsUnthemedDefaultSolid(currentEffects.InnerShadow.Color))
			{
				CopyColor(sourceEffects.InnerShadow.Color, currentEffects.InnerShadow.Color, sourceFill);
				FillHelper.FlagColorChanged(sourceEffects.InnerShadow.Color);
			}

			if (((TextEffects)sourceEffects).HasOuterShadow && FillHelper.IsUnthemedDefaultSolid(currentEffects.Shadow.Color))
			{
				CopyColor(sourceEffects.Shadow.Color, currentEffects.Shadow.Color, sourceFill);
				FillHelper.FlagColorChanged(sourceEffects.Shadow.Color);
			}

			if (sourceEffects.HasReflection && FillHelper.IsUnthemedDefaultSolid(currentEffects.PresetShadow.Color))
			{
				CopyColor(sourceEffects.PresetShadow.Color, currentEffects.PresetShadow.Color, sourceFill);
				FillHelper.FlagColorChanged(sourceEffects.PresetShadow.Color);
			}

			if (((TextEffects)sourceEffects).HasGlow && FillHelper.IsUnthemedDefaultSolid(currentEffects.Glow.Color))
			{
				CopyColor(sourceEffects.Glow.Color, currentEffects.Glow.Color, sourceFill);
				FillHelper.FlagColorChanged(sourceEffects.Glow.Color);
			}
		}
		/// <summary>
		/// Copies every direct theme value into the source store and strips the theme ParentKey
		/// from the copied keys. For each effect present in the source, the colour adjustments are
		/// cleared before UpdateEffectsColor, so the theme's adjustments replace earlier ones
		/// instead of adding to them.
		/// </summary>
		static void CopyThemeColors(ShapeEffects sourceEffects, ShapeEffects currentEffects, SolidColor userColor)
		{
			if (currentEffects == null)
				return;

			currentEffects.CopyFormattingValues(currentEffects.Store.DirectFormatting, sourceEffects.Store.DirectFormatting);
			FillHelper.RenameKeyPrefix(sourceEffects.Store.DirectFormatting, currentEffects.ParentKey, "");
			if (sourceEffects.HasInnerShadow)
			{
				sourceEffects.InnerShadow.Color.ColorAdjustments.Clear();
				UpdateEffectsColor(sourceEffects.InnerShadow.Color, currentEffects.InnerShadow.Color, userColor);
				FillHelper.FlagColorChanged(sourceEffects.InnerShadow.Color);
			}

			if (((TextEffects)sourceEffects).HasOuterShadow)
			{
				sourceEffects.Shadow.Color.ColorAdjustments.Clear();
				UpdateEffectsColor(sourceEffects.Shadow.Color, currentEffects.Shadow.Color, userColor);
				FillHelper.FlagColorChanged(sourceEffects.Shadow.Color);
			}

			if (sourceEffects.HasReflection)
			{
				sourceEffects.PresetShadow.Color.ColorAdjustments.Clear();
				UpdateEffectsColor(sourceEffects.PresetShadow.Color, currentEffects.PresetShadow.Color, userColor);
				FillHelper.FlagColorChanged(sourceEffects.PresetShadow.Color);
			}

			if (((TextEffects)sourceEffects).HasGlow)
			{
				sourceEffects.Glow.Color.ColorAdjustments.Clear();
				UpdateEffectsColor(sourceEffects.Glow.Color, currentEffects.Glow.Color, userColor);
				FillHelper.FlagColorChanged(sourceEffects.Glow.Color);
			}
		}

		/// <summary>
		/// An unthemed alternate solid becomes plain black; an unthemed default solid is bound to
		/// the user placeholder colour; any other theme colour leaves sourceColor unchanged.
		/// </summary>
		static void UpdateEffectsColor(SolidColor sourceColor, SolidColor currentColor, SolidColor userColor)
		{
			if (FillHelper.IsUnthemedAlternateSolid(currentColor))
				sourceColor.RGB = Color.Black;
			else if (FillHelper.IsUnthemedDefaultSolid(currentColor))
				UpdateColorsWithPhClr(sourceColor, currentColor, userColor);
		}
		/// <summary>
		/// Links the placeholder colour to sourceColor, renames its keys from the placeholder root
		/// to the source root, then appends the theme colour's adjustments in order.
		/// </summary>
		static void UpdateColorsWithPhClr(SolidColor sourceColor, SolidColor currentColor, SolidColor userColor)
		{
			userColor.LinkParent(userColor, sourceColor);
			FillHelper.RenameKeyPrefix(sourceColor.Store.DirectFormatting, userColor.RootKey, sourceColor.RootKey);
			foreach (var t in currentColor.ColorAdjustments)
				sourceColor.ColorAdjustments.AddAdjustment(t.Action, t.Mode, t.Amount);
		}
		#endregion

		#endregion
	}

}
