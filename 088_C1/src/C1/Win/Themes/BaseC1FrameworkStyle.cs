/*
 * Extends the base theme style with a background brush provider and with conversion to a framework
 * Style. LoadFromTheme reads each property that still matches its default from a ThemeReader under
 * the style's Root path, and fills the brush provider when the theme has a Background subtree. The
 * first ApplyToStyle call builds one applier per known property and caches them. Every later call
 * replays those appliers, and each applier reads the property value at the moment it runs. The
 * Copy, ResetProperty and IsDefaultProperty overrides keep the brush provider in step with the
 * BackColor property.
 */
using C1.Framework;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FrameworkAlignment = C1.Framework.Alignment;
using FrameworkImageAlignment = C1.Framework.ImageAlignment;
using FrameworkImageScaling = C1.Framework.ImageScaling;

namespace C1.Win.Themes
{
    internal abstract class BaseC1FrameworkStyle : BaseStyle
    {
        private const string BackColorName = "BackColor";
        private const string BackgroundColorSuffix = "\\Background";

        /// <summary>
        /// Appliers built by the first ApplyToStyle call. Null means none have been built yet, and
        /// Dispose sets the field back to null.
        /// </summary>
        private ICollection<StyleApplier> background;
        /// <summary>
        /// This style's own brush provider. It may be null, in which case BackBrushProvider can
        /// borrow the parent's.
        /// </summary>
        private BackgroundBrushProvider brushProvider;

        protected BaseC1FrameworkStyle(BaseThemeProvider provider, string name = null, params StyledPropertyInfo[] props) : base(provider, name, props)
        {
        }

        protected BaseC1FrameworkStyle(string name, params StyledPropertyInfo[] props) : base(name, props)
        {
        }

        protected BaseC1FrameworkStyle()
        {
        }

        [ExcludeFromStyledProperty]
        protected BackgroundBrushProvider BackBrushProvider
        {
            // Falls back to the parent style's provider only when three things hold: this style
            // has no provider of its own, it has a BackColor property, and that property was never
            // initialized. A style without a BackColor property, or with one that was set, returns
            // its own field even when it is null.
            get
            {
                if (brushProvider == null && HasProperty(BackColorName) && !IsInitialized(BackColorName))
                    return (Parent as BaseC1FrameworkStyle)?.BackBrushProvider;
                return brushProvider;
            }
            set
            {
                brushProvider = value;
            }
        }

        public Style GetStyle()
        {
            var dst = new Style();
            // The new dst is never null, so null is returned only if an override of ApplyToStyle
            // returns false.
            if (ApplyToStyle(dst))
                return dst;
            return null;
        }

        private void WrapUpdater(Style a, StyledPropertyCollection.PropertyEntry n, Action<Style, StyledPropertyCollection.PropertyEntry> act)
        {
            // Runs the applier once on the given style, so the first ApplyToStyle call fills it at
            // once, and then keeps the applier for later replays.
            var updater = new StyleApplier(n, act);
            updater.Apply(a);
            background.Add(updater);
        }

        public virtual bool ApplyToStyle(Style dst)
        {
            // Returns false only for a null target. The applier list is built once, from the
            // properties present at that moment, and is not tied to dst, so later calls run the
            // same appliers on whatever Style they are given.
            if (dst == null)
                return false;
            if (background != null)
            {
                foreach (var updater in background)
                    updater.Apply(dst);
                return true;
            }
            background = new List<StyleApplier>();

            // Properties whose names are not listed below get no applier and are never written to
            // the Style.
            foreach (var pair in Properties)
            {
                var name = pair.Key;
                switch (name)
                {
                    case "Padding":
                        WrapUpdater(dst, Properties[name], (Style s, StyledPropertyCollection.PropertyEntry n) => s.Padding = (Thickness)ReadValue(n));
                        break;
                    case "Margins":
                        WrapUpdater(dst, Properties[name], (Style s, StyledPropertyCollection.PropertyEntry n) => s.Margins = (Thickness)ReadValue(n));
                        break;
                    case "Border":
                        WrapUpdater(dst, Properties[name], (Style s, StyledPropertyCollection.PropertyEntry n) => s.Border = (Thickness)ReadValue(n));
                        break;
                    case "BackColor":
                        WrapUpdater(dst, Properties[name], (Style s, StyledPropertyCollection.PropertyEntry n) =>
                        {
                            // Nothing is written unless the target's BackBrushProvider is a
                            // BackgroundBrushProvider. The brush settings are copied first, and a
                            // null BackBrushProvider resets them through Copy. BackColor then
                            // comes from the brush when one exists, and otherwise from the
                            // property value.
                            var FrameworkbackProvider = s.BackBrushProvider as BackgroundBrushProvider;
                            if (FrameworkbackProvider != null)
                            {
                                FrameworkbackProvider.Copy(BackBrushProvider);
                                s.BackColor = BackBrushProvider != null ? BackBrushProvider.BackColor : (Color)ReadValue(n);
                            }
                        });
                        break;
                    case "ForeColor":
                        WrapUpdater(dst, Properties[name], (Style s, StyledPropertyCollection.PropertyEntry n) => s.ForeColor = (Color)ReadValue(n));
                        break;
                    case "BorderColor":
                        WrapUpdater(dst, Properties[name], (Style s, StyledPropertyCollection.PropertyEntry n) => s.BorderColor = (Color)ReadValue(n));
                        break;
                    case "Font":
                        WrapUpdater(dst, Properties[name], (Style s, StyledPropertyCollection.PropertyEntry n) => s.Font = (Font)ReadValue(n));
                        break;
                    case "HorizontalAlignment":
                        WrapUpdater(dst, Properties[name], (Style s, StyledPropertyCollection.PropertyEntry n) => s.HorizontalAlignment = (FrameworkAlignment)ReadValue(n));
                        break;
                    case "VerticalAlignment":
                        WrapUpdater(dst, Properties[name], (Style s, StyledPropertyCollection.PropertyEntry n) => s.VerticalAlignment = (FrameworkAlignment)ReadValue(n));
                        break;
                    case "BackImage":
                        WrapUpdater(dst, Properties[name], (Style s, StyledPropertyCollection.PropertyEntry n) => s.BackImage = (Image)ReadValue(n));
                        break;
                    case "BackImageAlignment":
                        WrapUpdater(dst, Properties[name], (Style s, StyledPropertyCollection.PropertyEntry n) => s.BackImageAlignment = (FrameworkImageAlignment)ReadValue(n));
                        break;
                    case "BackImageScaling":
                        WrapUpdater(dst, Properties[name], (Style s, StyledPropertyCollection.PropertyEntry n) => s.BackImageScaling = (FrameworkImageScaling)ReadValue(n));
                        break;
                    case "Trimming":
                        WrapUpdater(dst, Properties[name], (Style s, StyledPropertyCollection.PropertyEntry n) => s.Trimming = (StringTrimming)ReadValue(n));
                        break;
                    case "WordWrap":
                        WrapUpdater(dst, Properties[name], (Style s, StyledPropertyCollection.PropertyEntry n) => s.WordWrap = (bool)ReadValue(n));
                        break;
                    case "Corners":
                        // Corners may be declared as int or as Corners, and the declared property
                        // type chooses which cast is used.
                        WrapUpdater(dst, Properties[name], (s, n) => s.Corners =
                        n.Info.PropertyType == typeof(int) ?
                           (Corners)(int)ReadValue(n) :
                           (Corners)ReadValue(n)
                        );
                        break;
                }
            }
            return true;
        }

        protected override bool IsDefaultProperty(string name)
        {
            // BackColor is judged on the brush providers, and only when DefaultStyle is a
            // BaseC1FrameworkStyle. If both providers are null, the base check decides; if exactly
            // one is null, the property is not default. Two providers match when BackColor and
            // GradientMode agree, and their other brush fields are ignored. Example: both
            // providers White but with different gradient modes makes the property non-default.
            if (name == BackColorName && DefaultStyle is BaseC1FrameworkStyle s)
            {
                if (brushProvider == null || s.brushProvider == null)
                    return brushProvider == s.brushProvider && base.IsDefaultProperty(name);
                return brushProvider.BackColor == s.brushProvider.BackColor &&
                    brushProvider.GradientMode == s.brushProvider.GradientMode;
            }
            return base.IsDefaultProperty(name);
        }

        protected override void ResetProperty(string name)
        {
            // Resetting BackColor also resets the brush. If the default has a provider, it is
            // copied into the existing provider or cloned when there is none; otherwise the
            // provider becomes null. The base call then resets the property value itself.
            if (name == BackColorName && !IsDisposed)
            {
                if (DefaultStyle is BaseC1FrameworkStyle ds && ds.brushProvider != null)
                {
                    if (brushProvider == null)
                        brushProvider = ds.BackBrushProvider.Clone();
                    else
                        brushProvider.Copy(ds.brushProvider);
                }
                else
                    brushProvider = null;
            }
            base.ResetProperty(name);
        }

        public override void Copy(BaseStyle prototype)
        {
            // Takes a clone of the prototype's provider, or null when it has none. The cast runs
            // before the base type check, so a prototype that is not a BaseC1FrameworkStyle throws
            // InvalidCastException here.
            brushProvider = ((BaseC1FrameworkStyle)prototype).brushProvider?.Clone();
            base.Copy(prototype);
        }

        internal override void LoadFromTheme(ThemeReader theme)
        {
            if (theme != null)
            {
                var TypeThickness = typeof(Thickness);
                var TypeFont = typeof(Font);
                var TypeColor = typeof(Color);
                var TypeBool = typeof(bool);
                var TypeInt = typeof(int);
                var TypeDouble = typeof(double);
                var TypeImage = typeof(Image);
                var TypeAlignment = typeof(FrameworkAlignment);
                var TypeImageAlignment = typeof(FrameworkImageAlignment);
                var TypeImageScaling = typeof(FrameworkImageScaling);
                var TypeTrimming = typeof(StringTrimming);
                var TypeCorners = typeof(Corners);

                BeginUpdate();
                foreach (var pair in Properties)
                {
                    var prop = pair.Value;
                    // Nested styles load themselves and build their keys from this style's Root.
                    if (prop.Value is BaseStyle sub)
                        sub.LoadFromTheme(theme);
                    else
                    {
                        var name = pair.Key;
                        // Theme keys are backslash paths: Root Grid and property ForeColor give
                        // the key Grid\ForeColor.
                        var fullName = Root + "\\" + name;
                        var type = prop.Info.PropertyType;
                        if (type == TypeFont)
                        {
                            // A font is loaded only while the property still holds its default and
                            // the control has no font set on itself. A theme font is used when the
                            // key has a value. Otherwise GetMergedFont combines the key with the
                            // empty style's font of the same name.
                            if (IsPropertyDefault(prop) && !HasCustomFont(ThemeProvider?.Control))
                            {
                                if (theme.HasValue(fullName))
                                    WriteValue(theme.GetFont(fullName), prop);
                                else if (ThemeProvider != null)
                                {
                                    var f = (Font)EmptyStyle.GetProperty(name);
                                    WriteValue(theme.GetMergedFont(fullName, f), prop);
                                }
                            }
                            continue;
                        }

                        // Any non-font property that differs from its default keeps its current
                        // value.
                        if (!IsPropertyDefault(prop))
                            continue;

                        if (type == TypeColor)
                        {
                            // BackColor prefers a Background subtree, such as Grid\Background for
                            // Root Grid. That subtree fills the brush provider, creating one if
                            // needed, and the brush's BackColor becomes the property value.
                            // Without the subtree, the plain color key is used.
                            if (name == BackColorName && theme.HasValue(Root + BackgroundColorSuffix))
                            {
                                if (brushProvider == null)
                                    brushProvider = new BackgroundBrushProvider();
                                theme.ApplyBackgroundBrush(brushProvider, Root + BackgroundColorSuffix);
                                WriteValue(brushProvider.BackColor, prop);
                            }
                            else if (theme.HasValue(fullName))
                                WriteValue(theme.GetColor(fullName), prop);
                            continue;
                        }

                        // Corners may be stored as a subtree rather than as one value, so a
                        // non-empty tree under the key still loads them. Any other type with no
                        // value at its key is left unchanged.
                        if (!theme.HasValue(fullName))
                        {
                            if (type == TypeCorners && !theme.IsTreeEmpty(fullName))
                                WriteValue(theme.ReadCorners(fullName), prop);
                            continue;
                        }

                        if (type == TypeThickness)
                            WriteValue(theme.ReadThickness(fullName), prop);
                        else if (type == TypeInt)
                            WriteValue(theme.GetInt(fullName), prop);
                        else if (type == TypeDouble)
                            WriteValue(theme.GetDouble(fullName), prop);
                        else if (TypeImage.IsAssignableFrom(type))
                            WriteValue(theme.GetImage(fullName), prop);
                        else if (type == TypeBool)
                            WriteValue(theme.GetBool(fullName), prop);
                        else if (type == TypeCorners)
                            WriteValue(theme.ReadCorners(fullName), prop);
                        else if (type.IsEnum)
                        {
                            // The four known enums get a fallback value passed to GetEnum. Any
                            // other enum is parsed from the theme's string, and a failed parse
                            // leaves the property unchanged.
                            if (type == TypeAlignment)
                                WriteValue(theme.GetEnum(fullName, FrameworkAlignment.NotSet), prop);
                            else if (type == TypeImageAlignment)
                                WriteValue(theme.GetEnum(fullName, FrameworkImageAlignment.LeftTop), prop);
                            else if (type == TypeImageScaling)
                                WriteValue(theme.GetEnum(fullName, FrameworkImageScaling.Clip), prop);
                            else if (type == TypeTrimming)
                                WriteValue(theme.GetEnum(fullName, (StringTrimming)0), prop);
                            else
                            {
                                try
                                {
                                    WriteValue(Enum.Parse(prop.Info.PropertyType, theme.GetEnumString(fullName)), prop);
                                }
                                catch { }
                            }
                        }
                    }
                }
                EndUpdate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Drops the cached appliers, so a later ApplyToStyle call would rebuild them.
            if (disposing && background != null)
            {
                background.Clear();
                background = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reflection handle for Control.ShouldSerializeFont, looked up on first use and then
        /// reused.
        /// </summary>
        private static MethodInfo _fontMethod;

        private static bool HasCustomFont(Control control)
        {
            // True when WinForms reports the control's Font as set on the control itself. No
            // control, or a method that cannot be found, counts as no custom font.
            if (control == null)
                return false;
            if (_fontMethod == null)
                _fontMethod = typeof(Control).GetMethod("ShouldSerializeFont", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return _fontMethod != null && (bool)_fontMethod.Invoke(control, null);
        }

        /// <summary>
        /// Pairs one property entry with the setter that writes it to a Style, so each replay reads
        /// the entry's current value.
        /// </summary>
        private class StyleApplier
        {
            private StyledPropertyCollection.PropertyEntry prop;
            private Action<Style, StyledPropertyCollection.PropertyEntry> func;

            public StyleApplier(StyledPropertyCollection.PropertyEntry p, Action<Style, StyledPropertyCollection.PropertyEntry> func)
            {
                this.prop = p;
                this.func = func;
            }

            public void Apply(Style s)
            {
                this.func(s, this.prop);
            }
        }
    }
}
