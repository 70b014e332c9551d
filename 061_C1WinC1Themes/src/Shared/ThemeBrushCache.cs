/*
 * Caches one theme brush description together with the GDI+ Brush it produces. The brush is
 * rebuilt only when the description changes or, for brushes that depend on the rectangle, when the
 * rectangle changes. A brush supplied from outside through ForeignBrush is handed out but never
 * disposed by the cache. The static loaders build a ThemeBrushBase from values read under a key
 * path, picking the per-key layout of older formats or a single encoded string in newer ones.
 */
namespace C1.Win.C1Themes.Shared
{
    using System;
    using C1.Framework;
    using System.Diagnostics.Contracts;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms.Design;
    using C1.Win.C1Themes.Utils;

    internal class ThemeBrushCache : IDisposable
    {
        /// <summary>
        /// Key suffixes appended to a path ending in a backslash in the older theme format.
        /// </summary>
        private const string BackgroundStyle = "BackColor";
        private const string GradientModeStyle = "GradientMode";
        private const string BackgroundStyle2 = "BackColor2";
        private const string BlendStyle = "Blend";
        private const string InterpolationColorsStyle = "InterpolationColors";
        private const string GradientCenterStyle = "GradientCenter";
        private const string GammaCorrectionStyle = "GammaCorrection";
        private const string BackImageStyle = "BackImage";
        private const string BackImageAlignmentStyle = "BackImageAlignment";
        private const string BackImageScalingStyle = "BackImageScaling";

        private ThemeBrushBase _themeBrush;

        private Rectangle _rect;
        private Brush _brush;
        /// <summary>
        /// _isResolved means _brush matches the current description. _brushIsResManaged marks a
        /// brush supplied by the caller, which the cache must not dispose.
        /// </summary>
        private bool _isResolved, _brushIsResManaged;

        ~ThemeBrushCache()
        {
            ReleaseResources();
        }

        /// <summary>
        /// Owned brushes are disposed. A foreign brush is only dropped and its flag cleared,
        /// because its owner still uses it.
        /// </summary>
        private void ReleaseResources()
        {
            if (_brush != null)
            {
                if (!_brushIsResManaged)
                    _brush.Dispose();
                else
                    _brushIsResManaged = false;
                _brush = null;
            }
        }

        public void Dispose()
        {
            ReleaseResources();
        }

        /// <summary>
        /// The cached brush is reused when there is no description, when the description ignores
        /// the rectangle, or when the rectangle is unchanged. For example, a gradient brush asked
        /// for at a new size is released and rebuilt, while a solid brush is returned as is.
        /// </summary>
        public Brush GetBrush(Rectangle rect)
        {
            // Always update the brush if not not yet loaded
            if (_isResolved)
            {
                // Don't update the brush if not brush depends on a rectangle
                if (_themeBrush == null || !_themeBrush.DependOnRect() || _rect == rect)
                {
                    return _brush;
                }
            }

            // The old brush is released before the new one is created, so each rebuild frees the
            // previous GDI+ object.
            ReleaseResources();
            if (_themeBrush == null)
            {
                _brush = null;
            }
            else
            {
                _brush = _themeBrush.GetBrush(rect);
            }

            _rect = rect;
            // Once resolved, a null description keeps returning null without further work.
            _isResolved = true;

            return _brush;
        }

        public Brush GetBrushAt(int x, int y, int width, int height)
        {
            return GetBrush(new Rectangle(x, y, width, height));
        }

        public ThemeBrushBase Theme
        {
            get { return _themeBrush; }
            set
            {
                // Setting an equal description keeps the already built brush.
                if (ThemeBrushBase.IsBrushesEqual(_themeBrush, value))
                    return;
                ReleaseResources();
                _themeBrush = value;
                // A null description counts as resolved at once; a non-null one is built lazily by
                // the next GetBrush call.
                _isResolved = _themeBrush == null;
                _brushIsResManaged = false;
            }
        }

        public Brush ForeignBrush
        {
            get
            {
                // Only a brush installed through the setter is reported; a brush built from the
                // description yields null.
                if (_brushIsResManaged)
                    return _brush;
                return null;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Foreign brush cannot be null");
                // Clearing Theme releases any brush the cache built itself before the foreign
                // brush takes its place.
                Theme = null;
                _brush = value;
                _brushIsResManaged = true;
                _isResolved = true;
            }
        }

        #region ======== static

        /// <summary>
        /// Solid-colour fallback: BackColor first, otherwise the first colour of
        /// InterpolationColors, otherwise null when neither gives a colour.
        /// </summary>
        static ThemeBrushBase _LoadPresPresBackRepeatEdge(ThemeValueReader resMan, string path)
        {
            if (resMan.HasValue(path + BackgroundStyle))
            {
                return new ThemeSolidBrush() {Color = resMan.GetColor(path + BackgroundStyle)};
            }

            if (resMan.HasValue(path + InterpolationColorsStyle))
            {
                var blend = resMan.GetColorBlend(path + InterpolationColorsStyle);
                if (blend != null && blend.Colors.Length != 0)
                {
                    return new ThemeSolidBrush() {Color = blend.Colors[0]};
                }
                else
                    return null;
            }

            return null;
        }

        /// <summary>
        /// The older format reads one key per property. A hidden GradientMode or a mode of None
        /// falls back to a solid brush.
        /// </summary>
        private static ThemeBrushBase _LoadBackgroundBrushBase(ThemeValueReader resMan, string path)
        {
            if (!path.EndsWith("\\"))
                path += "\\";
            if (resMan.IsHidden(path + GradientModeStyle))
                return _LoadPresPresBackRepeatEdge(resMan, path);
            var mode = resMan.GetEnumOr<GradientMode>(path + GradientModeStyle, GradientMode.None);
            if (mode == GradientMode.None)
                return _LoadPresPresBackRepeatEdge(resMan, path);
            Blend blend;
            Color c1, c2;
            var colors = resMan.GetColorBlendOr(path + InterpolationColorsStyle, null);
            bool gc;
            float angle;

            if (mode == GradientMode.Radial)
            {
                // radial
                Point center;
                // For radial gradients, visible interpolation colours take precedence over two
                // colours. The centre defaults to (50, 50).
                if (colors != null && !resMan.IsHidden(path + InterpolationColorsStyle))
                {
                    center = resMan.GetPointOr(path + GradientCenterStyle, new Point(50, 50));
                    return new ThemeMultiColorRadialBrush() {InterpolationColors = colors, Center = center};
                }
                // Two colours come from BackColor and BackColor2 when both exist. Otherwise they
                // are the first and last interpolation colours, and with no colours at all there
                // is no brush.
                if (resMan.HasValue(path + BackgroundStyle) && resMan.HasValue(path + BackgroundStyle2))
                {
                    c1 = resMan.GetColor(path + BackgroundStyle);
                    c2 = resMan.GetColor(path + BackgroundStyle2);
                }
                else
                {
                    if (colors == null)
                        return null;
                    c1 = colors.Colors[0];
                    c2 = colors.Colors[colors.Colors.Length - 1];
                }
                blend = resMan.GetBlendOr(path + BlendStyle, null);
                center = resMan.GetPointOr(path + GradientCenterStyle, new Point(50, 50));
                return new ThemeTwoColorRadialBrush() {CenterColor = c1, SurroundColor = c2, Center = center, Blend = blend};
            }

            // Linear gradients follow the same precedence as radial ones, with the angle taken
            // from the gradient mode.
            if (colors != null && !resMan.IsHidden(path + InterpolationColorsStyle))
            {
                angle = Utils.GradientModeToAngle(mode);
                gc = resMan.GetBoolOr(path + GammaCorrectionStyle, true);
                return new ThemeMultiColorLinearBrush() {Angle = angle, GammaCorrection = gc, InterpolationColors = colors};
            }
            if (resMan.HasValue(path + BackgroundStyle) && resMan.HasValue(path + BackgroundStyle2))
            {
                c1 = resMan.GetColor(path + BackgroundStyle);
                c2 = resMan.GetColor(path + BackgroundStyle2);
            }
            else
            {
                if (colors == null)
                    return null;
                c1 = colors.Colors[0];
                c2 = colors.Colors[colors.Colors.Length - 1];
            }
            blend = resMan.GetBlendOr(path + BlendStyle, null);
            angle = Utils.GradientModeToAngle(mode);
            gc = resMan.GetBoolOr(path + GammaCorrectionStyle, true);
            return new ThemeTwoColorLinearBrush() {Angle = angle, Blend = blend, StartColor = c1, EndColor = c2, GammaCorrection = gc};
        }
        private static ThemeBrushBase _LoadBackgroundBrushStr(ThemeValueReader resMan, string path)
        {
            // The newer format stores the whole brush under the path itself, so the trailing
            // separator is removed.
            if (path.EndsWith("\\"))
                path = path.Substring(0, path.Length-1);
            return resMan.GetBackgroundBrushOr(path, null);
        }

        public static ThemeBrushBase LoadBrush(ThemeValueReader resMan, string path)
        {
            // Themes below format 1.1 use the per-key layout; all others use the encoded string.
            if (resMan.FormatVersion < VersionInfo.ParsedVersion11)
                return _LoadBackgroundBrushBase(resMan, path);
            return _LoadBackgroundBrushStr(resMan, path);
        }

        public static ThemeBrushBase LoadBrushOr(ThemeValueReader resMan, string path, ThemeBrushBase defaultValue)
        {
            var res = LoadBrush(resMan, path);
            return res != null ? res : defaultValue;
        }

        /// <summary>
        /// A solid brush that is transparent or empty counts as missing and yields the default.
        /// Gradients and other brushes are returned unchanged.
        /// </summary>
        public static ThemeBrushBase LoadOpaqueBrushOr(ThemeValueReader resMan, string path, ThemeBrushBase defaultValue)
        {
            var res = LoadBrush(resMan, path);
            if (res == null)
                return defaultValue;
            if (res is ThemeSolidBrush sb)
            {
                if (sb.Color != Color.Transparent && !sb.Color.IsEmpty)
                    return res;
                return defaultValue;
            }
            return res;
        }
        #endregion
    }
}
