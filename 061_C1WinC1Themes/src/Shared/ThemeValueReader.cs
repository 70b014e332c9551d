/*
 * Reads theme values from an object whose type is known only at run time by calling its methods
 * through reflection. The constructor looks up each method by name and signature once, as public
 * or non-public instance methods. Each typed accessor then invokes the stored method and casts the
 * result. Most "Or" variants check HasValue first and return the caller's default when the key is
 * missing. FormatVersion comes from a static property of the wrapped type and decides which brush
 * layout ThemeBrushCache reads.
 */
namespace C1.Win.C1Themes.Shared
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Reflection;

    using C1.Win.C1Themes.Utils;
    using System.Windows.Forms;

    internal class ThemeValueReader
    {
        private readonly object _obj;
        /// <summary>
        /// The single-string parameter list shared by most lookups, since most target methods take
        /// only a key.
        /// </summary>
        private static readonly Type[] types = new Type[]{typeof(string)};

        /// <summary>
        /// A field stays null when the wrapped type has no method matching the name and signature.
        /// Only the background-brush and apply-theme wrappers check for null; the other accessors
        /// expect their method to exist.
        /// </summary>
        private readonly MethodInfo _HasValue;
        private readonly MethodInfo _GetBool;
        private readonly MethodInfo _GetInt;
        private readonly MethodInfo _GetDouble;
        private readonly MethodInfo _GetColor;
        private readonly MethodInfo _GetFont;
        private readonly MethodInfo _GetMergedFontFontF;
        private readonly MethodInfo _GetFontFontF;
        private readonly MethodInfo _GetImage;
        private readonly MethodInfo _GetEnumStr;
        private readonly MethodInfo _GetBlend;
        private readonly MethodInfo _GetString;

        private readonly MethodInfo _GetPoint;
        private readonly MethodInfo _GetColorBlend;

        private readonly MethodInfo _GetBackgroundBrush;

        private readonly MethodInfo _ApplyThemeToObject;
        private readonly MethodInfo _ApplyThemeToControlTree;

        private readonly MethodInfo _IsEmpty;
        private readonly MethodInfo _IsTreeEmpty;
        private readonly MethodInfo _GetThickness;
        private readonly MethodInfo _IsHidden;

        public ThemeValueReader(object obj)
        {
            _obj = obj;
            Type mt = _obj.GetType();
            _HasValue = mt.GetMethod("HasValue",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            _GetBool = mt.GetMethod("GetBool",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            _GetInt = mt.GetMethod("GetInt",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            _GetDouble = mt.GetMethod("GetDouble",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            _GetColor = mt.GetMethod("GetColor",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            _GetFont = mt.GetMethod("GetFont",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            // The merged-font and font-with-default methods are looked up by their two-parameter
            // overloads, (string, Font).
            _GetMergedFontFontF = mt.GetMethod("GetMergedFont",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[]{typeof(string), typeof(Font)}, null);
            _GetFontFontF = mt.GetMethod("GetFont",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[]{typeof(string), typeof(Font)}, null);
            _GetImage = mt.GetMethod("GetImage",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            _GetEnumStr = mt.GetMethod("GetEnumStr",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            _GetBlend = mt.GetMethod("GetBlend",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            _GetString = mt.GetMethod("GetString",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            _GetPoint = mt.GetMethod("GetPoint",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            _GetColorBlend = mt.GetMethod("GetColorBlend",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            // The brush reader binds to GetBackgroundBrushStr, which returns the encoded brush
            // string.
            _GetBackgroundBrush = mt.GetMethod("GetBackgroundBrushStr",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            _ApplyThemeToObject = mt.GetMethod("ApplyThemeToObject",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] {typeof(object)}, null);
            _ApplyThemeToControlTree = mt.GetMethod("ApplyThemeToControlTree",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] {typeof(Control), typeof(Predicate<Control>)}, null);
            _IsEmpty = mt.GetMethod("IsEmpty",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            _IsTreeEmpty = mt.GetMethod("IsTreeEmpty",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            _GetThickness = mt.GetMethod("GetThickness",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);
            _IsHidden = mt.GetMethod("IsHidden",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, types, null);

            // When the wrapped type has no public static FormatVersion, the reader assumes format
            // 1.0, which sends brush loading down the older per-key path.
            var p = mt.GetProperty("FormatVersion", BindingFlags.Static | BindingFlags.Public);
            if (p != null)
            {
                FormatVersion = (Version)p.GetValue(null, null);
            }
            else
            {
                FormatVersion = VersionInfo.ParsedVersion10;
            }
        }

        public bool HasValue(string key)
        {
            // Invoke wraps any exception thrown by the target method in a
            // TargetInvocationException.
            return (bool)_HasValue.Invoke(_obj, new object[] {key});
        }

        public bool IsEmpty(string key)
        {
            return (bool)_IsEmpty.Invoke(_obj, new object[] {key});
        }

        public bool IsTreeEmpty(string key)
        {
            return (bool)_IsTreeEmpty.Invoke(_obj, new object[] {key});
        }

        public System.Windows.Forms.Padding GetThickness(string key)
        {
            return (Padding)_GetThickness.Invoke(_obj, new object[]{key});
        }

        public Padding GetThicknessOr(string key, Padding defaultValue)
        {
            if (HasValue(key))
            {
                return (Padding)_GetThickness.Invoke(_obj, new object[]{key});
            }
            return defaultValue;
        }

        public bool GetBool(string key)
        {
            return (bool)_GetBool.Invoke(_obj, new object[]{key});
        }

        public bool GetBoolOr(string key, bool defaultValue)
        {
            if (HasValue(key))
            {
                return GetBool(key);
            }
            return defaultValue;
        }

        public int GetInt(string key)
        {
            return (int)_GetInt.Invoke(_obj, new object[]{key});
        }

        public int GetIntOr(string key, int defaultValue)
        {
            if (HasValue(key))
            {
                return GetInt(key);
            }
            return defaultValue;
        }

        public double GetDouble(string key)
        {
            return (double)_GetDouble.Invoke(_obj, new object[]{key});
        }

        public double GetDoubleOr(string key, double defaultValue)
        {
            if (HasValue(key))
            {
                return GetDouble(key);
            }
            return defaultValue;
        }

        public Color GetColor(string key)
        {
            return (Color)_GetColor.Invoke(_obj, new object[]{key});
        }

        public Color GetColorOr(string key, Color defaultValue)
        {
            if (HasValue(key))
            {
                return GetColor(key);
            }
            return defaultValue;
        }

        /// <summary>
        /// A transparent or empty colour is treated like a missing key and gives the default.
        /// </summary>
        public Color GetColorNonTransparent(string key, Color defaultValue)
        {
            if (!HasValue(key))
                return defaultValue;
            Color c = GetColor(key);
            if (c == Color.Transparent || c == Color.Empty)
                return defaultValue;
            return c;
        }

        public string GetEnumString(string key)
        {
            return (string)_GetEnumStr.Invoke(_obj, new object[]{key});
        }

        public string GetEnumStringOr(string key, string defaultValue)
        {
            if (HasValue(key))
            {
                return GetEnumString(key);
            }
            return defaultValue;
        }

        /// <summary>
        /// The target returns an enum name that Enum.Parse maps to T. Any failure gives the default
        /// instead of throwing, including a null or unknown name or a T that is not an enum.
        /// </summary>
        public T GetEnumOr<T>(string key, T defaultValue)
        {
            if (!HasValue(key))
            {
                return defaultValue;
            }
            try
            {
                string v = (string)_GetEnumStr.Invoke(_obj, new object[]{key});
                T res = (T)System.Enum.Parse(typeof(T), v);
                return res;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public Image GetImage(string key)
        {
            return (Image)_GetImage.Invoke(_obj, new object[]{key});
        }
        public Font GetFont(string key)
        {
            return (Font)_GetFont.Invoke(_obj, new object[]{key});
        }
        public Font GetFontOr(string key, Font defaultValue)
        {
            // Unlike the other "Or" methods, this one skips HasValue and passes the default to the
            // target's own two-argument GetFont.
            return (Font)_GetFontFontF.Invoke(_obj, new object[]{key, defaultValue});
        }
        public Font GetMergedFont(string key, Font baseFont)
        {
            // The base font is passed to the target, which builds the merged result.
            return (Font)_GetMergedFontFontF.Invoke(_obj, new object[]{key, baseFont});
        }

        public Image GetImageOr(string key, Image defaultValue)
        {
            if (HasValue(key))
                return GetImage(key);
            return defaultValue;
        }

        public Blend GetBlend(string key)
        {
            return (Blend)_GetBlend.Invoke(_obj, new object[]{key});
        }

        public Blend GetBlendOr(string key, Blend defaultValue)
        {
            if (HasValue(key))
            {
                return (Blend)_GetBlend.Invoke(_obj, new object[]{key});
            }
            return defaultValue;
        }

        public ColorBlend GetColorBlend(string key)
        {
            return (ColorBlend)_GetColorBlend.Invoke(_obj, new object[]{key});
        }

        public ColorBlend GetColorBlendOr(string key, ColorBlend defaultValue)
        {
            if (HasValue(key))
            {
                return (ColorBlend)_GetColorBlend.Invoke(_obj, new object[]{key});
            }
            return defaultValue;
        }

        public string GetString(string key)
        {
            return (string)_GetString.Invoke(_obj, new object[]{key});
        }

        public string GetStringOr(string key, string defaultValue)
        {
            if (HasValue(key))
            {
                return GetString(key);
            }
            return defaultValue;
        }

        public Point GetPoint(string key)
        {
            return (Point)_GetPoint.Invoke(_obj, new object[]{key});
        }

        public Point GetPointOr(string key, Point defaultValue)
        {
            if (HasValue(key))
            {
                return GetPoint(key);
            }
            return defaultValue;
        }

        /// <summary>
        /// The default is returned when the target has no brush-string method, when the string is
        /// null or empty, or when the string cannot be decoded.
        /// </summary>
        public ThemeBrushBase GetBackgroundBrushOr(string key, ThemeBrushBase defaultValue)
        {
            if (_GetBackgroundBrush == null)
                return defaultValue;
            string s = (string)_GetBackgroundBrush.Invoke(_obj, new object[]{key});
            if (string.IsNullOrEmpty(s))
                return defaultValue;
            ThemeBrushBase res;
            if (!ThemeBrushBase.TryDecodeFromString(s, out res))
                return defaultValue;
            return res;
        }

        public bool IsHidden(string key)
        {
            return (bool)_IsHidden.Invoke(_obj, new object[]{key});
        }

        public bool ApplyThemeToObject(object target)
        {
            // Returns false when the wrapped type has no ApplyThemeToObject; otherwise the
            // target's own result is passed back.
            if (_ApplyThemeToObject == null)
                return false;
            return (bool)_ApplyThemeToObject.Invoke(_obj, new object[] {target});
        }

        public void ApplyThemeToControlTree(Control control)
        {
            ApplyThemeToControlTreeFiltered(control, null);
        }

        /// <summary>
        /// A null predicate is passed to the target unchanged; ApplyThemeToControlTree always
        /// passes null. Nothing happens when the method is missing.
        /// </summary>
        public void ApplyThemeToControlTreeFiltered(Control control, Predicate<Control> predicate)
        {
            if (_ApplyThemeToControlTree == null)
                return;
            _ApplyThemeToControlTree.Invoke(_obj, new object[] {control, predicate});
        }

        /// <summary>
        /// Set once in the constructor and compared by ThemeBrushCache.LoadBrush against format
        /// 1.1.
        /// </summary>
        public Version FormatVersion { get; }
    }
}
