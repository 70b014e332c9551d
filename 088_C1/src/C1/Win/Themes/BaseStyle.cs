/*
 * Base for nested, name-keyed theme styles held as styled property collections. Each style
 * resolves its theme path, provider, default style and empty style from its own fields, or by
 * walking up to the owning style; for the two styles it picks the owner's sub-style with its own
 * Name. The provider and the two styles are cached until OnOwnerChanged clears them. Loading from
 * a theme fills only properties that still match the default style, and resetting copies values
 * back from that default. Copy moves values between two styles of exactly the same class and
 * recurses into sub-styles.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Themes
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    internal abstract class BaseStyle : StyledPropertyCollection
    {
        /// <summary>
        /// Provider assigned directly. ThemeProvider reads the cached providerWrapper before this
        /// field.
        /// </summary>
        private BaseThemeProvider theme;
        private string root;
        private BaseStyle emptyStyle;
        private BaseStyle defaultStyle;
        private BaseThemeProvider providerWrapper;

        protected BaseStyle(BaseThemeProvider provider, string name = null, params StyledPropertyInfo[] props) : this(name, props)
        {
            ThemeProvider = provider;
        }

        protected BaseStyle(string name, params StyledPropertyInfo[] props) : base(props)
        {
            Name = name ?? GetType().Name;
        }

        protected BaseStyle()
        {
            Name = GetType().Name;
        }

        [ExcludeFromStyledProperty]
        protected string Root
        {
            // An explicit root wins. Otherwise a nested style builds its path from its owner on
            // every read without caching it: owner Root Grid and Name Header give Grid\Header. A
            // style with neither a root nor a style owner returns null.
            get
            {
                if (root == null)
                {
                    if (Owner is BaseStyle os)
                        return os.Root + "\\" + Name;
                }
                return root;
            }
            set
            {
                root = value;
            }
        }

        [ExcludeFromStyledProperty]
        protected BaseThemeProvider ThemeProvider
        {
            // The first read caches its result in providerWrapper, including a provider taken from
            // the owner. After that, assigning the setter does not change what the getter returns
            // until OnOwnerChanged clears the cache.
            get
            {
                if (providerWrapper != null)
                    return providerWrapper;
                if (theme == null)
                {
                    if (Owner is BaseStyle os)
                        return providerWrapper = os.ThemeProvider;
                }
                return providerWrapper = theme;
            }
            set
            {
                theme = value;
            }
        }

        public void Reset()
        {
            // Copies every value from the default style, and does nothing when there is none.
            var ds = DefaultStyle;
            if (ds != null)
                Copy(ds);
        }

        /// <summary>
        /// Reset the property as Default.
        /// </summary>
        /// <param name="name">Property name.</param>
        /// <param name="defaultValue">The expected value of the property.</param>
        protected void ResetProperty(string name, object defaultValue)
        {
            // With no default style to copy from, the given value is stored explicitly instead.
            if (DefaultStyle == null)
                SetProperty(defaultValue, name);
            else
                ResetProperty(name);
        }

        [ExcludeFromStyledProperty]
        protected virtual BaseStyle DefaultStyle
        {
            // A nested style uses the entry with its own Name inside the owner's default, or null
            // if that entry is not a style. A top-level style, or one whose owner has no default,
            // uses the provider's DefaultTheme. A null result is not kept and is looked up again
            // on the next read.
            get
            {
                if (defaultStyle != null)
                    return defaultStyle;
                if (Owner is BaseStyle os)
                {
                    var temp = os.DefaultStyle;
                    if (temp != null)
                        return defaultStyle = temp.GetProperty(Name) as BaseStyle;
                }
                return defaultStyle = ThemeProvider?.DefaultTheme;
            }
        }

        [ExcludeFromStyledProperty]
        internal BaseStyle EmptyStyle
        {
            // Resolved the same way as DefaultStyle, but from the provider's EmptyTheme.
            get
            {
                if (emptyStyle != null)
                    return emptyStyle;
                if (Owner is BaseStyle os)
                {
                    var temp = os.EmptyStyle;
                    if (temp != null)
                        return emptyStyle = temp.GetProperty(Name) as BaseStyle;
                }
                return emptyStyle = ThemeProvider?.EmptyTheme;
            }
        }

        protected internal virtual void ApplyTheme(object newTheme)
        {
            // Ignored for a null theme or a disposed style.
            if (newTheme != null && !IsDisposed)
                LoadFromTheme(new ThemeReader(newTheme));
        }

        /// <summary>
        /// Fonts take the theme font when present, and otherwise the empty style's font merged with
        /// the key. Other types are read only when their key has a value, and Padding-typed
        /// properties are read with GetThickness. Properties that differ from their default, and
        /// properties of unlisted types, are left as they are.
        /// </summary>
        internal virtual void LoadFromTheme(ThemeReader theme)
        {
            if (theme != null)
            {
                var TypePadding = typeof(Padding);
                var TypeFont = typeof(Font);
                var TypeColor = typeof(Color);
                var TypeBool = typeof(bool);
                var TypeInt = typeof(int);
                var TypeDouble = typeof(double);
                var TypeImage = typeof(Image);
                var TypeAlignment = typeof(C1.Framework.Alignment);
                var TypeImageAlignment = typeof(C1.Framework.ImageAlignment);
                var TypeImageScaling = typeof(C1.Framework.ImageScaling);
                var TypeTrimming = typeof(StringTrimming);

                BeginUpdate();
                foreach (var pair in Properties)
                {
                    var prop = pair.Value;
                    if (prop.Value is BaseStyle sub)
                        sub.LoadFromTheme(theme);
                    else
                    {
                        var name = pair.Key;
                        var fullName = Root + "\\" + name;
                        var type = prop.Info.PropertyType;
                        if (type == TypeFont)
                        {
                            if (IsPropertyDefault(prop))
                            {
                                if (theme.HasValue(fullName))
                                    WriteValue(theme.GetFont(fullName), prop);
                                else if (ThemeProvider != null)
                                {
                                    var f = (Font)EmptyStyle.GetProperty(name);
                                    WriteValue(theme.GetMergedFont(fullName, f), prop);
                                }
                            }
                        }
                        else if (IsPropertyDefault(prop) && theme.HasValue(fullName))
                        {
                            if (type == TypePadding)
                                WriteValue(theme.GetThickness(fullName), prop);
                            else if (type == TypeColor)
                                WriteValue(theme.GetColor(fullName), prop);
                            else if (type == TypeInt)
                                WriteValue(theme.GetInt(fullName), prop);
                            else if (type == TypeDouble)
                                WriteValue(theme.GetDouble(fullName), prop);
                            else if (TypeImage.IsAssignableFrom(type))
                                WriteValue(theme.GetImage(fullName), prop);
                            else if (type == TypeBool)
                                WriteValue(theme.GetBool(fullName), prop);
                            else if (type.IsEnum)
                            {
                                if (type == TypeAlignment)
                                    WriteValue(theme.GetEnum(fullName, C1.Framework.Alignment.NotSet), prop);
                                else if (type == TypeImageAlignment)
                                    WriteValue(theme.GetEnum(fullName, C1.Framework.ImageAlignment.LeftTop), prop);
                                else if (type == TypeImageScaling)
                                    WriteValue(theme.GetEnum(fullName, C1.Framework.ImageScaling.Clip), prop);
                                else if (type == TypeTrimming)
                                    WriteValue(theme.GetEnum(fullName, (StringTrimming)0), prop);
                                else
                                {
                                    try
                                    {
                                        // This branch stores the parsed value under this
                                        // property's name.
                                        WriteValue(Enum.Parse(prop.Info.PropertyType, theme.GetEnumString(fullName)), prop);
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                }
                EndUpdate();
            }
        }

        public virtual void Copy(BaseStyle prototype)
        {
            // Requires exactly the same runtime type. Sub-styles are copied recursively. Value
            // types, images and fonts take the prototype's set value, and an unset prototype entry
            // resets the target entry. Other reference types, strings included, are skipped.
            if (GetType() != prototype.GetType())
                throw new ArgumentOutOfRangeException("prototype");
            var TypeImage = typeof(Image);
            var TypeFont = typeof(Font);

            BeginUpdate();
            foreach (var pair in Properties)
            {
                var prop = pair.Value;
                var name = pair.Key;

                var type = prop.Info.PropertyType;
                var sub = prop.Value as BaseStyle;
                if (sub != null)
                    sub.Copy((BaseStyle)prototype.GetProperty(name));
                else if (!type.IsClass || TypeImage.IsAssignableFrom(type) || type == TypeFont)
                {
                    if (prototype.Properties[name].IsValueSet)
                        WriteValue(prototype.GetProperty(name), prop);
                    else
                        prop.Reset();
                }
            }
            EndUpdate();
        }

        public virtual BaseStyle Clone()
        {
            // MemberwiseClone is shallow, so the clone's fields refer to the same objects as the
            // original's, including the cached default style and provider.
            return (BaseStyle)MemberwiseClone();
        }

        [ExcludeFromStyledProperty]
        [Browsable(false)]
        public virtual bool IsDefault
        {
            // True when every property matches the default style, checked through sub-styles. A
            // style with no default style is never default unless it has no properties.
            get
            {
                foreach (var pair in Properties)
                {
                    if (!IsPropertyDefault(pair.Value))
                        return false;
                }
                return true;
            }
        }

        protected virtual bool IsDefaultProperty(string name)
        {
            return IsPropertyDefault(Properties[name]);
        }

        internal bool IsPropertyDefault(PropertyEntry p)
        {
            // A set value is default when it equals the default style's value, and an unset value
            // is default only when the default's entry is unset too. Example: ForeColor set to
            // Black against a default of Black is default, while ForeColor unset against that same
            // default is not.
            var defaultStyle = DefaultStyle;
            if (defaultStyle == null)
                return false;

            var value = ReadValue(p);
            if (value is BaseStyle bs)
                return bs.IsDefault;

            var dp = defaultStyle.Properties[p.Info.Name];
            if (p.IsValueSet)
                return Equals(value, defaultStyle.ReadValue(dp));
            return !dp.IsValueSet;
        }

        public override string ToString()
        {
            return Name;
        }

        protected override void ResetProperty(string name)
        {
            // Clears the entry, copies the default's value when the default has one, and raises
            // PropertyChanged either way. Without a default style, the base reset runs instead.
            if (IsDisposed)
                return;
            var ds = DefaultStyle;
            if (ds != null)
            {
                Properties[name].Reset();
                var defProp = ds.Properties[name];
                if (defProp.IsValueSet)
                    SetProperty(ds.ReadValue(defProp), name);
                OnPropertyChanged(this, new PropertyChangedEventArgs(name));
            }
            else
                base.ResetProperty(name);
        }

        protected override object OnGetUninitializedProperty(string name)
        {
            // An uninitialized Font falls back to the provider control's current font, which is
            // null when there is no provider or control.
            if (name == "Font")
                return ThemeProvider?.Control?.Font;
            return base.OnGetUninitializedProperty(name);
        }

        protected override void OnOwnerChanged()
        {
            // Clears the cached lookups so they are resolved again through the new owner, and
            // passes the change on to sub-styles. Sub-styles are visited only when this style had
            // something cached.
            base.OnOwnerChanged();
            if (defaultStyle != null || emptyStyle != null || providerWrapper != null)
            {
                emptyStyle = null;
                defaultStyle = null;
                providerWrapper = null;
                foreach (var pair in Properties)
                {
                    if (pair.Value.Value is BaseStyle sub)
                        sub.OnOwnerChanged();
                }
            }
        }
    }
}
