/*
 * Formatting source for a shape's fill that combines a theme layer, group inheritance and direct
 * values. CanApplyFormat copies the style's theme fill into Fill under the Theme layer, covering
 * only the parts the shape does not set directly, and then returns to the Direct layer. Before a
 * direct write, SetUnsupportedValue either pushes the direct values to the nearest group that owns
 * its fill or merges the theme values into the direct layer. While FillLevel is ThemeDefaults.b,
 * GetAdditionalLayers and TryResolveFromBase resolve values through parent groups. CanApplyFormat,
 * HasKey and the merge methods read Fill and expect it to be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal class FillStyleFormatting : ShapeFormatBase
    {
        /// <summary>
        /// The fill being edited; null makes IsDirectOnly true and IsInheritanceEnabled false.
        /// </summary>
        private FillFormat fill;

        public FillStyleFormatting(IShapeFormat format) : base(format)
        {
        }

        public FillFormat Fill
        {
            get { return fill; }
            set { fill = value; }
        }

        /// <summary>
        /// Every key is accepted here; keys are filtered by the fill's root in HasKey and
        /// TryResolveFromBase.
        /// </summary>
        protected override bool IsPrefixMatch(string key) => true;

        /// <summary>
        /// Group inheritance holds only while FillLevel is ThemeDefaults.b; ClearCaches sets it to
        /// ThemeDefaults.a, which ends it.
        /// </summary>
        protected override bool IsInheritanceEnabled()
            => Fill != null && Fill.FillLevel == ThemeDefaults.b;

        /// <summary>
        /// With no fill, or with a fill that NormalizeFill has marked fixed, values are taken only
        /// directly, and SetUnsupportedValue skips both flush and merge.
        /// </summary>
        protected override bool IsDirectOnly() => Fill == null || Fill.IsFixed;

        protected override void ClearCaches()
        {
            if (Fill != null)
                Fill.FillLevel = ThemeDefaults.a;
        }

        /// <summary>
        /// When the fill inherits from a group, the current direct values go to that group and the
        /// local layers are cleared. Otherwise, if HasKey says the theme supplies this key, the
        /// theme values are merged into the direct layer first. ClearCaches then ends inheritance
        /// before the value is written.
        /// </summary>
        protected override void SetUnsupportedValue(string key, object value)
        {
            // Only Direct-layer writes do this; the theme copies in CanApplyFormat run under
            // FormatLayer.Theme and must not flush or merge.
            if (!IsDirectOnly() && CurrentLayer == FormatLayer.Direct)
            {
                if (IsInheritanceEnabled())
                    this.FlushToParentGroup();
                else if (HasKey(key))
                    this.MergeThemeFormats();
            }
            ClearCaches();

            ((IFormattingSource2)this).DirectFormatting[key] = value;
        }

        /// <summary>
        /// Uses &amp; rather than &amp;&amp; so the FormatScheme level is recorded even when the
        /// StyleFill call returns false; the format is excluded only when both calls return true.
        /// </summary>
        protected override bool IsExcluded(IShapeFormat format)
        {
            bool r1 = SetIntFormat("StyleFill", format.Style.Fill.NestingLevel);
            bool r2 = SetIntFormat("FormatScheme", ((ISchemeIndexed)((IFormattingSource2)this).Document.Document.Theme.FormatScheme).Level);
            return r1 & r2;
        }

        /// <summary>
        /// Returns false when the style has no theme fill or the theme fill is NoFill, and true
        /// after copying otherwise. Each branch sets CurrentLayer to Theme around the copy, so
        /// SetUnsupportedValue sees those writes as theme writes, and then restores Direct.
        /// </summary>
        protected override bool CanApplyFormat(IShapeFormat format)
        {
            if (format.Style.Fill.ThemeFill == null)
                return false;

            switch (format.Style.Fill.ThemeFill.Type)
            {
                case FillType.NoFill:
                    return false;
                case FillType.Solid:
                    // The theme solid fill is skipped entirely once the shape's solid fill has
                    // direct formatting.
                    if (!format.Fill.SolidFill.HasDirectFormatting(format.Fill.RootKey, format.Fill.SolidFill.BaseKey))
                    {
                        CurrentLayer = FormatLayer.Theme;

                        SolidFillApplier.ApplySolidFill(this.Fill, format.Style.Fill.ThemeFill, format.Style.Fill.PlaceholderColor);
                        this.CopySolidStyle(Fill, format.Style.Fill);
                        FillHelper.NormalizeFill(Fill);

                        CurrentLayer = FormatLayer.Direct;
                    }
                    break;
                case FillType.Gradient:
                    // Directly set gradient stops block the whole theme gradient.
                    if (!format.Fill.GradientFill.HasDirectStops)
                    {
                        CurrentLayer = FormatLayer.Theme;

                        GradientFillApplier.ApplyGradientFill(this.Fill, format.Style.Fill.ThemeFill, format.Style.Fill.PlaceholderColor);
                        this.CopyGradientStyle(Fill, format.Style.Fill);
                        FillHelper.NormalizeFill(Fill);
                        CurrentLayer = FormatLayer.Direct;
                    }
                    break;
                case FillType.Pattern:
                    bool keepForeColor = format.Fill.PatternFill.HasDirectForeColor;
                    bool keepBackColor = format.Fill.PatternFill.HasDirectBackColor;
                    // The copy is skipped only when the type and both colors are direct. With a
                    // direct fore color but no direct type, keepForeColor is true and the theme
                    // pattern is applied around the kept fore color.
                    if (!(format.Fill.PatternFill.HasDirectType && keepForeColor && keepBackColor))
                    {
                        CurrentLayer = FormatLayer.Theme;

                        PatternFillApplier.ApplyPatternFill(this.Fill, format.Style.Fill.ThemeFill, format.Style.Fill.PlaceholderColor, keepForeColor, keepBackColor);

                        this.CopyPatternStyle(Fill, format.Style.Fill);
                        FillHelper.NormalizeFill(Fill);
                        CurrentLayer = FormatLayer.Direct;
                    }
                    break;
                case FillType.Image:
                    // Image fills are copied every time; the direct stretch, crop and tile flags
                    // are passed to CopyFillFormat.
                    bool imageFlag1 = format.Fill.ImageFill.HasDirectStretch;
                    bool imageFlag2 = format.Fill.ImageFill.HasDirectCrop;
                    bool imageFlag3 = format.Fill.ImageFill.HasDirectTile;
                    CurrentLayer = FormatLayer.Theme;
                    CopyFillFormat(Fill, format.Style.Fill.ThemeFill, imageFlag1, imageFlag2, imageFlag3);
                    CurrentLayer = FormatLayer.Direct;
                    break;
                default:
                    throw new NotImplementedException();
            }

            return true;
        }

        /// <summary>
        /// Clears inherited formats and then hands the theme solid color and placeholder to
        /// CopySolidColor; a null theme fill only clears.
        /// </summary>
        protected void CopySolidStyle(FillFormat fillFormat, StyleFill styleFill)
        {
            InheritedFormats.Clear();

            if (styleFill.ThemeFill == null)
                return;

            CopySolidColor(fillFormat.SolidFill, styleFill.ThemeFill.SolidFill, styleFill.PlaceholderColor);
        }

        /// <summary>
        /// Same order as CopySolidStyle, for the gradient part of the theme fill.
        /// </summary>
        protected void CopyGradientStyle(FillFormat fillFormat, StyleFill styleFill)
        {
            InheritedFormats.Clear();

            if (styleFill.ThemeFill == null)
                return;

            CopyGradientFill(fillFormat.GradientFill, styleFill.ThemeFill.GradientFill, styleFill.PlaceholderColor);
        }

        /// <summary>
        /// Same order as CopySolidStyle, for the pattern part of the theme fill.
        /// </summary>
        protected void CopyPatternStyle(FillFormat fillFormat, StyleFill styleFill)
        {
            InheritedFormats.Clear();

            if (styleFill.ThemeFill == null)
                return;

            CopyPatternFill(fillFormat.PatternFill, styleFill.ThemeFill.PatternFill, styleFill.PlaceholderColor);
        }

        /// <summary>
        /// Tells whether the theme supplies a key and may merge it. Only keys under Fill.RootKey
        /// count, and a part set directly returns false. For Solid and Image every key except the
        /// Type key counts; for Gradient, keys under the gradient root; for Pattern, keys under the
        /// fore or back color roots.
        /// </summary>
        protected override bool HasKey(string key)
        {
            if (!key.StartsWith(Fill.RootKey))
                return false;

            switch (Fill.Type)
            {
                case FillType.NoFill:
                    return false;
                case FillType.Solid:
                    if (Fill.HasDirectFormatting(Fill.RootKey, "SolidFill"))
                        return false;

                    string l = Fill.GetFormattingKey("Type");
                    return key != l;
                case FillType.Gradient:
                    if (Fill.GradientFill.HasDirectStops)
                        return false;
                    return key.StartsWith(Fill.GradientFill.RootKey);
                case FillType.Pattern:
                    if (Fill.PatternFill.HasDirectForeColor || Fill.PatternFill.HasDirectBackColor)
                        return false;
                    return key.StartsWith(Fill.PatternFill.ForeColor.RootKey) || key.StartsWith(Fill.PatternFill.BackColor.RootKey);
                case FillType.Image:
                    var typeKey = Fill.GetFormattingKey("Type");
                    return key != typeKey;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Walks up past groups whose fill level is not ThemeDefaults.a and returns the inherited
        /// layers of the first group at that level if it is an IFormattingChain. Otherwise it
        /// returns an empty list, including when this fill does not inherit or the walk reaches a
        /// non-group.
        /// </summary>
        protected override List<Dictionary<string, object>> GetAdditionalLayers()
        {
            var shapeFormat = this.Shape;

            if (shapeFormat == null || shapeFormat.Fill.FillLevel != ThemeDefaults.b)
                return new List<Dictionary<string, object>>();

            // Shape must be a ContentObject here; only its ParentContent is used.
            ContentObject cont = (this.Shape as ContentObject).ParentContent;
            while (true)
            {
                if (cont is GroupShape gh)
                {
                    if (gh.Fill.FillLevel == ThemeDefaults.a)
                    {
                        if (cont is IFormattingChain chain)
                            return chain.GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
                        break;
                    }
                    else
                    {
                        cont = gh.ParentContent;
                        continue;
                    }
                }
                break;
            }

            return new List<Dictionary<string, object>>();
        }

        /// <summary>
        /// Same walk as GetAdditionalLayers, but for one key under the shape fill's root. On any
        /// miss, value is default, source is null and depth is int.MaxValue.
        /// </summary>
        protected override bool TryResolveFromBase<T>(string key, T defaultValue, out T value, out IFormattingSource2 source, ref int depth)
        {
            var shapeFormat = this.Shape;

            if (shapeFormat == null || shapeFormat.Fill.FillLevel != ThemeDefaults.b || !key.StartsWith(shapeFormat.Fill.RootKey))
            {
                value = default(T);
                source = null;
                depth = int.MaxValue;
                return false;
            }

            ContentObject cont = (this.Shape as ContentObject).ParentContent;

            while (true)
            {
                if (cont is GroupShape gh)
                {
                    if (gh.Fill.FillLevel == ThemeDefaults.a)
                    {
                        // The nearest group at ThemeDefaults.a decides; if it lacks the key,
                        // groups above it are not consulted.
                        if (cont is IFormattingChain chain && chain.TryGetPropertyValue(key, defaultValue, out value, out source, ref depth, true, true, TableStyleOverride.WholeTable))
                            return true;
                        break;
                    }
                    else
                    {
                        cont = gh.ParentContent;
                        continue;
                    }
                }
                break;
            }

            value = default(T);
            source = null;
            depth = int.MaxValue;
            return false;
        }

        /// <summary>
        /// Copies this fill's direct values into the direct formatting of the nearest ancestor
        /// group at ThemeDefaults.a, then clears the inherited and theme layers and calls
        /// ClearCaches, which ends inheritance.
        /// </summary>
        private void FlushToParentGroup()
        {
            {
                ContentObject cont = null;
                ContentObject c2 = (this.shape as ContentObject).ParentContent;
                while (true)
                {
                    if (c2 is GroupShape gh)
                    {
                        if (gh.Fill.FillLevel == ThemeDefaults.a)
                        {
                            cont = c2;
                            break;
                        }
                        else
                        {
                            c2 = gh.ParentContent;
                            continue;
                        }
                    }
                    break;
                }

                // With no such group nothing is copied, but the local layers are still cleared.
                if (cont != null)
                    (cont as IShapeFormatBase).Fill.CopyFormattingValues((cont as IShapeFormatBase).Fill.Store.DirectFormatting, this.DirectFormats);
            }

            this.InheritedFormats.Clear();
            this.ThemeFormats.Clear();

            this.ClearCaches();
        }

        /// <summary>
        /// Merges only when the direct layer holds nothing but the Type key. For example, direct
        /// {Type} with theme color keys passes both layers to CopyMissingEntries, then the
        /// inherited and theme layers are cleared; any other direct key leaves the theme layer as
        /// it is.
        /// </summary>
        private void MergeSolidThemeFormats()
        {
            if (this.ThemeFormats.Count() == 0)
                return;

            string key = Fill.GetFormattingKey("Type");

            var refs = this.DirectFormats.Where(x => x.Key != key).ToList();
            if (refs.Count() != 0)
                return;

            if (this.ThemeFormats.Count() != 0)
                CopyMissingEntries(this.DirectFormats, this.ThemeFormats);
            this.InheritedFormats.Clear();
            this.ThemeFormats.Clear();

            this.ClearCaches();
        }

        /// <summary>
        /// Merges only when no direct key lies under the stops' root, so directly set stops are
        /// never combined with theme entries.
        /// </summary>
        private void MergeGradientThemeFormats()
        {
            if (this.ThemeFormats.Count() == 0)
                return;

            var stopRefs = this.DirectFormats.Where(x => x.Key.StartsWith(Fill.GradientFill.Stops.RootKey)).ToList();
            if (stopRefs.Count() != 0)
                return;

            if (this.ThemeFormats.Count() != 0)
                CopyMissingEntries(this.DirectFormats, this.ThemeFormats);
        }

        /// <summary>
        /// Returns when both colors have direct keys. Otherwise it copies with the color-key
        /// predicate through CopyUnmatchedEntries and then, for each color without direct keys,
        /// through CopyMatchedEntries. For example, a direct back color alone passes the fore color
        /// predicate but not the back color one.
        /// </summary>
        private void MergePatternThemeFormats()
        {
            if (ThemeFormats.Count() == 0)
                return;

            Predicate<string> isForeColorKey = (_key) => _key.StartsWith(Fill.PatternFill.ForeColor.RootKey);
            Predicate<string> isBackColorKey = (_key) => _key.StartsWith(Fill.PatternFill.BackColor.RootKey);

            bool hasForeColor = DirectFormats.Any(x => isForeColorKey(x.Key));
            bool hasBackColor = DirectFormats.Any(x => isBackColorKey(x.Key));
            if (hasBackColor && hasForeColor)
                return;

            CopyUnmatchedEntries(DirectFormats, ThemeFormats, (_k) => isForeColorKey(_k) || isBackColorKey(_k));

            if (!hasForeColor)
                CopyMatchedEntries(DirectFormats, ThemeFormats, isForeColorKey);

            if (!hasBackColor)
                CopyMatchedEntries(DirectFormats, ThemeFormats, isBackColorKey);
        }

        private void MergeImageThemeFormats()
        {
            if (this.ThemeFormats.Count() == 0)
                return;

            Predicate<string> isStretchKey = _k0 => _k0.StartsWith(Fill.ImageFill.Stretch.RootKey);
            Predicate<string> isCropKey = _k0 => _k0.StartsWith(Fill.ImageFill.Crop.RootKey);
            Predicate<string> isTileKey = _k0 => _k0.StartsWith(Fill.ImageFill.Tile.RootKey);

            bool hasStretchKey = false;
            bool hasCropKey = false;
            bool hasTileKey = false;
            // Records which image groups are set directly. Keys in those groups are left out of
            // the copy below, and all other keys are copied.
            foreach (var kvp in this.DirectFormats)
            {
                if (!hasStretchKey && isStretchKey(kvp.Key))
                    hasStretchKey = true;

                if (!hasCropKey && isCropKey(kvp.Key))
                    hasCropKey = true;

                if (!hasTileKey && isTileKey(kvp.Key))
                    hasTileKey = true;
            }

            // Rejects keys of a directly set group; a direct crop key, for example, rejects every
            // theme key under the crop root while stretch, tile and other keys pass.
            Predicate<string> _pre = (key) =>
            {
                if (hasStretchKey && isStretchKey(key))
                    return false;

                if (hasCropKey && isCropKey(key))
                    return false;

                if (hasTileKey && isTileKey(key))
                    return false;

                return true;
            };

            CopyMatchedEntries(DirectFormats, ThemeFormats, _pre);
        }

        /// <summary>
        /// Dispatches on Fill.Type: NoFill merges nothing and unknown types throw. ClearCaches runs
        /// after each merge that returns, so group inheritance ends.
        /// </summary>
        private void MergeThemeFormats()
        {
            switch (Fill.Type)
            {
                case FillType.Solid:
                    MergeSolidThemeFormats();
                    break;
                case FillType.Pattern:
                    MergePatternThemeFormats();
                    break;
                case FillType.Gradient:
                    MergeGradientThemeFormats();
                    break;
                case FillType.Image:
                    MergeImageThemeFormats();
                    break;
                case FillType.NoFill:
                    break;
                default:
                    throw new InvalidOperationException();
            }
            ClearCaches();
        }
    }
}
