/// <summary>
/// Reads theme values through reflection and turns them into drawing settings. ThemeReader wraps a
/// theme object whose type is only known at run time. Its constructor looks up that type's accessor
/// methods by name and signature once, and each getter then invokes the cached method with a string
/// path; most defaulted overloads check HasValue first and otherwise return the caller's default.
/// ThemeReaderExtensions builds fonts, thicknesses, corners and background brushes on top of those
/// getters, and ThemeImagePainter draws an image into a rectangle under a scaling and alignment
/// mode. ThemeBrush2 and its subclasses form a small brush model that is written to and parsed from
/// a tokenised state string; GetBrush parses it, and ApplyBackgroundBrush copies the result into a
/// provider.
/// </summary>
internal class ThemeReader {
    /// <summary>
    /// Shared parameter signature for the lookups of methods that take a single string path, reused
    /// by most GetMethod calls in the constructor.
    /// </summary>
    private static System.Type[] StringParameter = new System.Type[] { typeof(System.String) };

    /// <summary>
    /// Theme instance that every cached method is invoked on; set once in the constructor.
    /// </summary>
    private System.Object theme;

    /// <summary>
    /// Taken from the theme type's static FormatVersion property, or a fallback value when that
    /// property is absent.
    /// </summary>
    private System.Version formatVersion;

    /// <summary>
    /// Cached HasValue(string) method, called by the defaulted getters before reading. Each cached
    /// method field stays null when the theme type has no method with the matching name and
    /// parameter types.
    /// </summary>
    private System.Reflection.MethodInfo hasValueMethod;

    private System.Reflection.MethodInfo getBoolMethod;

    private System.Reflection.MethodInfo getIntMethod;

    private System.Reflection.MethodInfo getDoubleMethod;

    private System.Reflection.MethodInfo getColorMethod;

    private System.Reflection.MethodInfo getFontMethod;

    private System.Reflection.MethodInfo getMergedFontMethod;

    private System.Reflection.MethodInfo getFontWithDefaultMethod;

    private System.Reflection.MethodInfo getImageMethod;

    private System.Reflection.MethodInfo getIconMethod;

    private System.Reflection.MethodInfo getEnumStrMethod;

    private System.Reflection.MethodInfo getBlendMethod;

    private System.Reflection.MethodInfo getColorBlendMethod;

    private System.Reflection.MethodInfo getStringMethod;

    private System.Reflection.MethodInfo getPointMethod;

    private System.Reflection.MethodInfo getThicknessMethod;

    private System.Reflection.MethodInfo getCornersMethod;

    private System.Reflection.MethodInfo getBackgroundBrushStrMethod;

    private System.Reflection.MethodInfo applyThemeToObjectMethod;

    private System.Reflection.MethodInfo applyThemeToControlTreeMethod;

    private System.Reflection.MethodInfo isEmptyMethod;

    private System.Reflection.MethodInfo isTreeEmptyMethod;

    private System.Reflection.MethodInfo isHiddenMethod;

    /// <summary>
    /// Requires a non-null theme, because GetType is called on it at once. Lookups include
    /// non-public instance methods and match parameter types exactly, so an overload with another
    /// signature is never picked. Only GetBrush, ApplyThemeToObject and ApplyThemeToControlTree
    /// check for a null method; the other wrappers invoke directly.
    /// </summary>
    public ThemeReader(System.Object theme) {
        this.theme = theme;
        System.Type themeType = this.theme.GetType();
        this.hasValueMethod = themeType.GetMethod("HasValue", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.getBoolMethod = themeType.GetMethod("GetBool", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.getIntMethod = themeType.GetMethod("GetInt", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.getDoubleMethod = themeType.GetMethod("GetDouble", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.getColorMethod = themeType.GetMethod("GetColor", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.getFontMethod = themeType.GetMethod("GetFont", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        // Two lookups take (string, Font): GetMergedFont here, and on the next line the GetFont
        // overload that backs the defaulted GetFont wrapper.
        this.getMergedFontMethod = themeType.GetMethod("GetMergedFont", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new System.Type[] { typeof(System.String), typeof(System.Drawing.Font) }, null);
        this.getFontWithDefaultMethod = themeType.GetMethod("GetFont", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new System.Type[] { typeof(System.String), typeof(System.Drawing.Font) }, null);
        this.getImageMethod = themeType.GetMethod("GetImage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.getIconMethod = themeType.GetMethod("GetC1Icon", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.getEnumStrMethod = themeType.GetMethod("GetEnumStr", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.getBlendMethod = themeType.GetMethod("GetBlend", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.getStringMethod = themeType.GetMethod("GetString", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.getPointMethod = themeType.GetMethod("GetPoint", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.getColorBlendMethod = themeType.GetMethod("GetColorBlend", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.getBackgroundBrushStrMethod = themeType.GetMethod("GetBackgroundBrushStr", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.applyThemeToObjectMethod = themeType.GetMethod("ApplyThemeToObject", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new System.Type[] { typeof(System.Object) }, null);
        this.applyThemeToControlTreeMethod = themeType.GetMethod("ApplyThemeToControlTree", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new System.Type[] { typeof(System.Windows.Forms.Control), typeof(System.Predicate<System.Windows.Forms.Control>) }, null);
        this.isEmptyMethod = themeType.GetMethod("IsEmpty", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.isTreeEmptyMethod = themeType.GetMethod("IsTreeEmpty", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.getThicknessMethod = themeType.GetMethod("GetThickness", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.getCornersMethod = themeType.GetMethod("GetCorners", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        this.isHiddenMethod = themeType.GetMethod("IsHidden", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, ThemeReader.StringParameter, null);
        // FormatVersion is a public static property, so it is read with a null target object.
        System.Reflection.PropertyInfo versionProperty = themeType.GetProperty("FormatVersion", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
        if (versionProperty != null) {
            this.formatVersion = (System.Version)versionProperty.GetValue(null, null);
            return;
        }
        // Themes whose type declares no FormatVersion property get this fallback version.
        this.formatVersion = GradientVersions.Version10Object;
    }

    /// <summary>
    /// Each wrapper puts the path into a one-element argument array, invokes the cached method on
    /// the theme and casts the result. Exceptions thrown inside the theme method reach the caller
    /// wrapped in TargetInvocationException.
    /// </summary>
    public bool IsEmpty(System.String path) {
        return (bool)this.isEmptyMethod.Invoke(this.theme, new System.Object[] { path });
    }

    public bool IsTreeEmpty(System.String path) {
        return (bool)this.isTreeEmptyMethod.Invoke(this.theme, new System.Object[] { path });
    }

    public bool HasValue(System.String path) {
        return (bool)this.hasValueMethod.Invoke(this.theme, new System.Object[] { path });
    }

    public System.Object GetCorners(System.String path) {
        return this.getCornersMethod.Invoke(this.theme, new System.Object[] { path });
    }

    /// <summary>
    /// Defaulted overloads ask HasValue first and only then invoke the getter. A present value
    /// therefore costs two reflective calls, and an absent one returns defaultValue without calling
    /// the getter at all.
    /// </summary>
    public System.Object GetCorners(System.String path, System.Object defaultValue) {
        return this.HasValue(path) ? this.getCornersMethod.Invoke(this.theme, new System.Object[] { path }) : defaultValue;
    }

    public System.Windows.Forms.Padding GetThickness(System.String path) {
        return (System.Windows.Forms.Padding)this.getThicknessMethod.Invoke(this.theme, new System.Object[] { path });
    }

    /// <summary>
    /// Same check-then-read pattern, with the boxed result unboxed to Padding.
    /// </summary>
    public System.Windows.Forms.Padding GetThickness(System.String path, System.Windows.Forms.Padding defaultValue) {
        return this.HasValue(path) ? (System.Windows.Forms.Padding)this.getThicknessMethod.Invoke(this.theme, new System.Object[] { path }) : defaultValue;
    }

    public bool GetBool(System.String path) {
        return (bool)this.getBoolMethod.Invoke(this.theme, new System.Object[] { path });
    }

    public bool GetBool(System.String path, bool defaultValue) {
        return this.HasValue(path) ? this.GetBool(path) : defaultValue;
    }

    public int GetInt(System.String path) {
        return (int)this.getIntMethod.Invoke(this.theme, new System.Object[] { path });
    }

    public int GetInt(System.String path, int defaultValue) {
        return this.HasValue(path) ? this.GetInt(path) : defaultValue;
    }

    public double GetDouble(System.String path) {
        return (double)this.getDoubleMethod.Invoke(this.theme, new System.Object[] { path });
    }

    public double GetDouble(System.String path, double defaultValue) {
        return this.HasValue(path) ? this.GetDouble(path) : defaultValue;
    }

    public System.Drawing.Color GetColor(System.String path) {
        return (System.Drawing.Color)this.getColorMethod.Invoke(this.theme, new System.Object[] { path });
    }

    public System.Drawing.Color GetColor(System.String path, System.Drawing.Color defaultValue) {
        return this.HasValue(path) ? this.GetColor(path) : defaultValue;
    }

    /// <summary>
    /// Treats a stored Transparent or Empty colour as unset. For example, a path holding
    /// Transparent with defaultValue Black returns Black, while a path holding Red returns Red.
    /// </summary>
    public System.Drawing.Color GetColorOrDefault(System.String path, System.Drawing.Color defaultValue) {
        if (!this.HasValue(path)) {
            return defaultValue;
        }
        System.Drawing.Color color = this.GetColor(path);
        return color != System.Drawing.Color.Transparent && color != System.Drawing.Color.Empty ? color : defaultValue;
    }

    public System.String GetEnumString(System.String path) {
        return (System.String)this.getEnumStrMethod.Invoke(this.theme, new System.Object[] { path });
    }

    public System.String GetEnumStringOrDefault(System.String path, System.String defaultValue) {
        return !this.HasValue(path) ? defaultValue : this.GetEnumString(path);
    }

    /// <summary>
    /// Reads the enum's text from the theme and parses it into T by name with Enum.Parse. A missing
    /// path returns defaultValue. So does any exception in the try block, such as an unknown name,
    /// a null string, or T not being an enum type.
    /// </summary>
    public T GetEnum<T>(System.String path, T defaultValue) {
        if (this.HasValue(path)) {
            try {
                System.String text = (System.String)this.getEnumStrMethod.Invoke(this.theme, new System.Object[] { path });
                return (T)System.Enum.Parse(typeof(T), text);
            }
            catch {
                return defaultValue;
            }
        }
        return defaultValue;
    }

    public System.Drawing.Font GetFont(System.String path) {
        return (System.Drawing.Font)this.getFontMethod.Invoke(this.theme, new System.Object[] { path });
    }

    /// <summary>
    /// Unlike the other defaulted overloads, this one makes no HasValue check. The theme's own
    /// GetFont(string, Font) overload decides when defaultValue is used.
    /// </summary>
    public System.Drawing.Font GetFont(System.String path, System.Drawing.Font defaultValue) {
        return (System.Drawing.Font)this.getFontWithDefaultMethod.Invoke(this.theme, new System.Object[] { path, defaultValue });
    }

    /// <summary>
    /// Delegates entirely to the theme's GetMergedFont, which decides how the stored font and
    /// defaultValue are combined.
    /// </summary>
    public System.Drawing.Font GetMergedFont(System.String path, System.Drawing.Font defaultValue) {
        return (System.Drawing.Font)this.getMergedFontMethod.Invoke(this.theme, new System.Object[] { path, defaultValue });
    }

    public System.Drawing.Image GetImage(System.String path) {
        return (System.Drawing.Image)this.getImageMethod.Invoke(this.theme, new System.Object[] { path });
    }

    public System.Drawing.Image GetImage(System.String path, System.Drawing.Image defaultValue) {
        return this.HasValue(path) ? this.GetImage(path) : defaultValue;
    }

    /// <summary>
    /// Invokes the theme method named GetC1Icon and returns its result as an uncast object.
    /// </summary>
    public System.Object GetC1Icon(System.String path) {
        return this.getIconMethod.Invoke(this.theme, new System.Object[] { path });
    }

    public System.Object GetC1Icon(System.String path, System.Object defaultValue) {
        return this.HasValue(path) ? this.GetC1Icon(path) : defaultValue;
    }

    public System.Drawing.Drawing2D.Blend GetBlend(System.String path) {
        return (System.Drawing.Drawing2D.Blend)this.getBlendMethod.Invoke(this.theme, new System.Object[] { path });
    }

    public System.Drawing.Drawing2D.Blend GetBlend(System.String path, System.Drawing.Drawing2D.Blend defaultValue) {
        return this.HasValue(path) ? (System.Drawing.Drawing2D.Blend)this.getBlendMethod.Invoke(this.theme, new System.Object[] { path }) : defaultValue;
    }

    public System.Drawing.Drawing2D.ColorBlend GetColorBlend(System.String path) {
        return (System.Drawing.Drawing2D.ColorBlend)this.getColorBlendMethod.Invoke(this.theme, new System.Object[] { path });
    }

    public System.Drawing.Drawing2D.ColorBlend GetColorBlend(System.String path, System.Drawing.Drawing2D.ColorBlend defaultValue) {
        return this.HasValue(path) ? (System.Drawing.Drawing2D.ColorBlend)this.getColorBlendMethod.Invoke(this.theme, new System.Object[] { path }) : defaultValue;
    }

    public System.String GetString(System.String path) {
        return (System.String)this.getStringMethod.Invoke(this.theme, new System.Object[] { path });
    }

    public System.String GetString(System.String path, System.String defaultValue) {
        return this.HasValue(path) ? this.GetString(path) : defaultValue;
    }

    public System.Drawing.Point GetPoint(System.String path) {
        return (System.Drawing.Point)this.getPointMethod.Invoke(this.theme, new System.Object[] { path });
    }

    public System.Drawing.Point GetPoint(System.String path, System.Drawing.Point defaultValue) {
        return this.HasValue(path) ? this.GetPoint(path) : defaultValue;
    }

    /// <summary>
    /// Returns defaultValue when the theme type has no GetBackgroundBrushStr method, when that
    /// method yields a null or empty string, or when the string fails ThemeBrush2.TryParse. There
    /// is no HasValue check; the path goes straight to the theme method.
    /// </summary>
    public ThemeBrush2 GetBrush(System.String path, ThemeBrush2 defaultValue) {
        if (this.getBackgroundBrushStrMethod == null) {
            return defaultValue;
        }
        System.String text = (System.String)this.getBackgroundBrushStrMethod.Invoke(this.theme, new System.Object[] { path });
        if (System.String.IsNullOrEmpty(text)) {
            return defaultValue;
        }
        // TryParse picks the brush class from the first token of the text and lets that class read
        // the remaining tokens.
        if (!ThemeBrush2.TryParse(text, out var brush)) {
            return defaultValue;
        }
        return brush;
    }

    public bool IsHidden(System.String path) {
        return (bool)this.isHiddenMethod.Invoke(this.theme, new System.Object[] { path });
    }

    /// <summary>
    /// Returns false without calling anything when the theme type has no ApplyThemeToObject(object)
    /// method; otherwise returns the theme's own result.
    /// </summary>
    public bool ApplyThemeToObject(System.Object obj) {
        return this.applyThemeToObjectMethod == null ? false : (bool)this.applyThemeToObjectMethod.Invoke(this.theme, new System.Object[] { obj });
    }

    public void ApplyThemeToControlTree(System.Windows.Forms.Control root) {
        // Passes a null predicate; how null is treated is decided by the theme's method.
        this.ApplyThemeToControlTree(root, null);
    }

    /// <summary>
    /// Does nothing when the theme type lacks an ApplyThemeToControlTree(Control,
    /// Predicate&lt;Control&gt;) method.
    /// </summary>
    public void ApplyThemeToControlTree(System.Windows.Forms.Control root, System.Predicate<System.Windows.Forms.Control> applyThemeToSubTree) {
        if (this.applyThemeToControlTreeMethod != null) {
            this.applyThemeToControlTreeMethod.Invoke(this.theme, new System.Object[] { root, applyThemeToSubTree });
        }
    }

    public System.Version FormatVersion {
        get {
            return this.formatVersion;
        }
    }
}
/// <summary>
/// Helpers that assemble framework values out of ThemeReader lookups.
/// </summary>
internal static class ThemeReaderExtensions {
    /// <summary>
    /// If the path itself has a value, the theme's font lookup is used, with defaultFont as its
    /// fallback. Otherwise a null defaultFont gives null, and a non-null one yields a new Font
    /// built from the sub-paths Size, Name, Bold, Italic, Underline and Strikeout, each falling
    /// back to the matching property of defaultFont. For example, with a 9 pt regular default and
    /// only path\Bold set to true, the result is the default family at 9 pt, bold.
    /// </summary>
    internal static System.Drawing.Font ReadFont(this ThemeReader reader, System.String path, System.Drawing.Font defaultFont) {
        if (reader.HasValue(path)) {
            return reader.GetFont(path, defaultFont);
        }
        if (defaultFont == null) {
            return null;
        }
        // Size is read as a double and narrowed to float when the font is created.
        double size = reader.GetDouble(path + "\\Size", (double)defaultFont.Size);
        System.String name = reader.GetString(path + "\\Name", defaultFont.Name);
        // Style starts as Regular and gains one flag for each sub-value that reads true, so the
        // flags combine rather than replace each other.
        System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
        if (reader.GetBool(path + "\\Bold", defaultFont.Bold)) {
            style |= System.Drawing.FontStyle.Bold;
        }
        if (reader.GetBool(path + "\\Italic", defaultFont.Italic)) {
            style |= System.Drawing.FontStyle.Italic;
        }
        if (reader.GetBool(path + "\\Underline", defaultFont.Underline)) {
            style |= System.Drawing.FontStyle.Underline;
        }
        if (reader.GetBool(path + "\\Strikeout", defaultFont.Strikeout)) {
            style |= System.Drawing.FontStyle.Strikeout;
        }
        // This branch always returns a new Font instance, even when every value equals
        // defaultFont's.
        return new System.Drawing.Font(new System.Drawing.FontFamily(name), (float)size, style);
    }

    /// <summary>
    /// Converts the theme's Padding into a Thickness in left, top, right, bottom order. There is no
    /// default, so the path must resolve in the theme.
    /// </summary>
    internal static C1.Framework.Thickness ReadThickness(this ThemeReader reader, System.String path) {
        System.Windows.Forms.Padding padding = reader.GetThickness(path);
        return new C1.Framework.Thickness(padding.Left, padding.Top, padding.Right, padding.Bottom);
    }

    /// <summary>
    /// Packs the default into a Padding for the lookup and unpacks the result, so a missing path
    /// returns a Thickness with the default's four values.
    /// </summary>
    internal static C1.Framework.Thickness ReadThicknessOrDefault(this ThemeReader reader, System.String path, C1.Framework.Thickness defaultValue) {
        System.Windows.Forms.Padding padding = reader.GetThickness(path, new System.Windows.Forms.Padding(defaultValue.Left, defaultValue.Top, defaultValue.Right, defaultValue.Bottom));
        return new C1.Framework.Thickness(padding.Left, padding.Top, padding.Right, padding.Bottom);
    }

    /// <summary>
    /// Casts whatever the theme's GetCorners returns to Corners; a value of another type makes the
    /// cast throw.
    /// </summary>
    internal static C1.Framework.Corners ReadCorners(this ThemeReader reader, System.String path) {
        return (C1.Framework.Corners)reader.GetCorners(path);
    }

    /// <summary>
    /// Reads the corners through the thickness lookup, not through GetCorners. The default is
    /// packed as Padding(LeftBottom, LeftTop, RightTop, RightBottom) and the result is unpacked as
    /// Corners(Left, Top, Right, Bottom), so on a missing path each default value passes through
    /// the slot it was packed into.
    /// </summary>
    internal static C1.Framework.Corners ReadCornersOrDefault(this ThemeReader reader, System.String path, C1.Framework.Corners defaultValue) {
        System.Windows.Forms.Padding padding = reader.GetThickness(path, new System.Windows.Forms.Padding(defaultValue.LeftBottom, defaultValue.LeftTop, defaultValue.RightTop, defaultValue.RightBottom));
        return new C1.Framework.Corners(padding.Left, padding.Top, padding.Right, padding.Bottom);
    }

    /// <summary>
    /// Writes a background description into provider. The brush comes from BackgroundBrushCache
    /// with a null default. The provider is reset first and then filled by the first brush class
    /// that matches; a null or unmatched brush leaves a plain white background.
    /// </summary>
    internal static void ApplyBackgroundBrush(this ThemeReader reader, C1.Framework.BackgroundBrushProvider provider, System.String path) {
        ThemeBrush2 brush = BackgroundBrushCache.ReadSettingsOrDefault(reader, path, null);
        // Resets every provider property that any branch below sets, so values from an earlier
        // brush never remain when the new brush leaves them unset.
        provider.BackColor = System.Drawing.Color.Transparent;
        provider.GradientColor = System.Drawing.Color.Transparent;
        provider.GradientMode = C1.Framework.GradientMode.None;
        provider.InterpolationColors = null;
        provider.Blend = null;
        provider.Center = new System.Drawing.Point(50, 50);
        provider.GammaCorrection = true;
        // A solid brush sets only BackColor, so the gradient mode stays None.
        ThemeSolidBrush3 solid = brush as ThemeSolidBrush3;
        if (solid != null) {
            provider.BackColor = solid.Color;
            return;
        }
        LinearGradientSettings linear = brush as LinearGradientSettings;
        if (linear != null) {
            // The mode from GradientConverter is converted to the framework enum through its
            // numeric value, so both enums must share the same numbering.
            provider.GradientMode = (C1.Framework.GradientMode)(byte)(int)GradientConverter.GetGradientMode(((ThemeGradientBase)linear).Factor);
            provider.GammaCorrection = ((ThemeGradientBase)linear).GammaCorrection;
            provider.BackColor = linear.GammaCorrection;
            provider.GradientColor = linear.Factor;
            provider.Blend = linear.BlendFactors;
            return;
        }
        PathGradientSettings radial = brush as PathGradientSettings;
        // Both path-gradient branches force Radial mode and take the centre from the brush.
        if (radial != null) {
            provider.Center = ((PathGradientBase)radial).CenterPoint;
            provider.GradientMode = C1.Framework.GradientMode.Radial;
            provider.BackColor = radial.CenterPoint;
            provider.GradientColor = radial.SurroundColor;
            provider.Blend = radial.Blend;
            return;
        }
        LinearInterpolatedGradient linearMulti = brush as LinearInterpolatedGradient;
        // Multi-colour gradients fill InterpolationColors instead of the two-colour properties and
        // the blend.
        if (linearMulti != null) {
            provider.GradientMode = (C1.Framework.GradientMode)(byte)(int)GradientConverter.GetGradientMode(linearMulti.Factor);
            provider.GammaCorrection = ((ThemeGradientBase)linearMulti).GammaCorrection;
            provider.InterpolationColors = linearMulti.GammaCorrection;
            return;
        }
        PathInterpolatedGradient radialMulti = brush as PathInterpolatedGradient;
        if (radialMulti != null) {
            provider.Center = ((PathGradientBase)radialMulti).CenterPoint;
            provider.GradientMode = C1.Framework.GradientMode.Radial;
            provider.InterpolationColors = radialMulti.CenterPoint;
            return;
        }
        // Reached for a null brush or for a brush class not handled above.
        provider.BackColor = System.Drawing.Color.White;
    }
}
/// <summary>
/// Draws an image into a rectangle according to an ImageScaling mode and places it with an
/// ImageAlignment.
/// </summary>
internal static class ThemeImagePainter {
    /// <summary>
    /// Moves imageBounds, which DrawImage starts at the top-left of bounds, by the free space for
    /// the requested alignment. For bounds 100x40 and an image 20x10, dx is 80 and dy is 30, so
    /// CenterCenter offsets by (40, 15) and RightBottom by (80, 30). Integer division truncates odd
    /// differences. An image larger than bounds gives negative offsets, so centring lets it
    /// overflow on both sides. LeftTop and any unlisted value leave the rectangle where it is.
    /// </summary>
    private static System.Drawing.Rectangle AlignRectangle(System.Drawing.Rectangle bounds, System.Drawing.Rectangle imageBounds, C1.Framework.ImageAlignment alignment) {
        int dx = bounds.Width - imageBounds.Width;
        int dy = bounds.Height - imageBounds.Height;
        switch (alignment) {
            case C1.Framework.ImageAlignment.RightTop: {
                imageBounds.Offset(dx, 0);
                break;
            }
            case C1.Framework.ImageAlignment.CenterTop: {
                imageBounds.Offset(dx / 2, 0);
                break;
            }
            case C1.Framework.ImageAlignment.LeftCenter: {
                imageBounds.Offset(0, dy / 2);
                break;
            }
            case C1.Framework.ImageAlignment.RightCenter: {
                imageBounds.Offset(dx, dy / 2);
                break;
            }
            case C1.Framework.ImageAlignment.CenterCenter: {
                imageBounds.Offset(dx / 2, dy / 2);
                break;
            }
            case C1.Framework.ImageAlignment.LeftBottom: {
                imageBounds.Offset(0, dy);
                break;
            }
            case C1.Framework.ImageAlignment.RightBottom: {
                imageBounds.Offset(dx, dy);
                break;
            }
            case C1.Framework.ImageAlignment.CenterBottom: {
                imageBounds.Offset(dx / 2, dy);
                break;
            }
            case C1.Framework.ImageAlignment.LeftTop: {
                break;
            }
        }
        return imageBounds;
    }

    /// <summary>
    /// Nine-slice drawing: the image is split into corners, edge strips and a centre. Corners are
    /// copied at their own size, while the strips and the centre are stretched to fill bounds. In
    /// each direction the edge size is a third of the smaller of the image and bounds, but at least
    /// 1. For a 30x30 image in 120x60 bounds the edge is 10x10, giving four 10x10 corners, top and
    /// bottom strips stretched from 10 to 100 wide, side strips stretched from 10 to 40 high, and a
    /// centre stretched from 10x10 to 100x40.
    /// </summary>
    private static void DrawTileStretched(System.Drawing.Graphics graphics, System.Drawing.Image image, System.Drawing.Rectangle bounds, C1.Framework.ImageScaling scaling) {
        System.Drawing.Size edge = new System.Drawing.Size(System.Math.Max(1, System.Math.Min(image.Width / 3, bounds.Width / 3)), System.Math.Max(1, System.Math.Min(image.Height / 3, bounds.Height / 3)));
        // Horizontal mode zeroes the edge height, so no corners or top and bottom strips are
        // drawn, and the side strips and centre span the full height. Vertical mode zeroes the
        // width in the same way.
        switch (scaling) {
            case C1.Framework.ImageScaling.TileStretchHorizontal: {
                edge.Height = 0;
                break;
            }
            case C1.Framework.ImageScaling.TileStretchVertical: {
                edge.Width = 0;
                break;
            }
        }
        System.Drawing.Rectangle destination;
        System.Drawing.Rectangle source;
        // Corners are drawn only when both edge sizes are non-zero, in the order top-left,
        // top-right, bottom-left, bottom-right. The destination and source rectangles are reused
        // by shifting their X or replacing them.
        if (edge.Height > 0 && edge.Width > 0) {
            destination = new System.Drawing.Rectangle(bounds.Location, edge);
            source = new System.Drawing.Rectangle(System.Drawing.Point.Empty, edge);
            graphics.DrawImage(image, destination, source, System.Drawing.GraphicsUnit.Pixel);
            destination.X = bounds.Right - edge.Width;
            source.X = image.Width - edge.Width;
            graphics.DrawImage(image, destination, source, System.Drawing.GraphicsUnit.Pixel);
            destination = new System.Drawing.Rectangle(new System.Drawing.Point(bounds.X, bounds.Bottom - edge.Height), edge);
            source = new System.Drawing.Rectangle(new System.Drawing.Point(0, image.Height - edge.Height), edge);
            graphics.DrawImage(image, destination, source, System.Drawing.GraphicsUnit.Pixel);
            destination.X = bounds.Right - edge.Width;
            source.X = image.Width - edge.Width;
            graphics.DrawImage(image, destination, source, System.Drawing.GraphicsUnit.Pixel);
        }
        if (edge.Height > 0) {
            destination = new System.Drawing.Rectangle(bounds.X + edge.Width, bounds.Y, bounds.Width - 2 * edge.Width, edge.Height);
            source = new System.Drawing.Rectangle(edge.Width, 0, image.Width - 2 * edge.Width, edge.Height);
            graphics.DrawImage(image, destination, source, System.Drawing.GraphicsUnit.Pixel);
            destination.Y = bounds.Bottom - edge.Height;
            source.Y = image.Height - edge.Height;
            graphics.DrawImage(image, destination, source, System.Drawing.GraphicsUnit.Pixel);
        }
        if (edge.Width > 0) {
            destination = new System.Drawing.Rectangle(bounds.X, bounds.Y + edge.Height, edge.Width, bounds.Height - 2 * edge.Height);
            source = new System.Drawing.Rectangle(0, edge.Height, edge.Width, image.Height - 2 * edge.Height);
            graphics.DrawImage(image, destination, source, System.Drawing.GraphicsUnit.Pixel);
            destination.X = bounds.Right - edge.Width;
            source.X = image.Width - edge.Width;
            graphics.DrawImage(image, destination, source, System.Drawing.GraphicsUnit.Pixel);
        }
        // The centre is always drawn. Along a direction whose edge size is zero, it spans the
        // whole image and the whole of bounds.
        destination = new System.Drawing.Rectangle(bounds.X + edge.Width, bounds.Y + edge.Height, bounds.Width - 2 * edge.Width, bounds.Height - 2 * edge.Height);
        source = new System.Drawing.Rectangle(edge.Width, edge.Height, image.Width - 2 * edge.Width, image.Height - 2 * edge.Height);
        graphics.DrawImage(image, destination, source, System.Drawing.GraphicsUnit.Pixel);
    }

    /// <summary>
    /// Stretch and the tile-stretch modes draw and return at once, and Tile fills bounds with a
    /// texture. Scale and Clip fall through to compute a sized, aligned rectangle, and any other
    /// scaling value draws nothing.
    /// </summary>
    internal static void DrawImage(System.Drawing.Graphics graphics, System.Drawing.Image image, System.Drawing.Rectangle bounds, C1.Framework.ImageScaling scaling, C1.Framework.ImageAlignment alignment) {
        System.Single scaleX = 1f;
        System.Single scaleY = 1f;
        switch (scaling) {
            case C1.Framework.ImageScaling.Stretch: {
                graphics.DrawImage(image, bounds);
                return;
            }
            case C1.Framework.ImageScaling.TileStretch:
            case C1.Framework.ImageScaling.TileStretchHorizontal:
            case C1.Framework.ImageScaling.TileStretchVertical: {
                ThemeImagePainter.DrawTileStretched(graphics, image, bounds, scaling);
                return;
            }
            case C1.Framework.ImageScaling.Tile: {
                using (System.Drawing.TextureBrush brush = new System.Drawing.TextureBrush(image, System.Drawing.Drawing2D.WrapMode.Tile)) {
                    // Shifts the texture so that tiling starts at the top-left of bounds rather
                    // than at the graphics origin.
                    brush.TranslateTransform((float)bounds.X, (float)bounds.Y);
                    graphics.FillRectangle(brush, bounds);
                }
                return;
            }
            case C1.Framework.ImageScaling.Scale: {
                System.Drawing.Size size = image.Size;
                if (size.Width > 0 && size.Height > 0) {
                    // Uniform fit: both factors take the smaller ratio. A 200x100 image in 100x100
                    // bounds gets 0.5, which gives 100x50. An image with a zero dimension keeps
                    // the factor 1.
                    scaleX = scaleY = System.Math.Min((float)bounds.Width / (float)size.Width, (float)bounds.Height / (float)size.Height);
                }
                break;
            }
            // Clip keeps the image at its own size, so only alignment and clipping apply.
            case C1.Framework.ImageScaling.Clip: {
                break;
            }
            default: {
                return;
            }
        }
        // Starts from bounds so its location is the top-left of bounds. It then takes the scaled
        // size, rounded to the nearest pixel by adding 0.5 before truncation.
        System.Drawing.Rectangle imageBounds = bounds;
        imageBounds.Width = (int)(image.Width * scaleX + 0.5f);
        imageBounds.Height = (int)(image.Height * scaleY + 0.5f);
        imageBounds = ThemeImagePainter.AlignRectangle(bounds, imageBounds, alignment);
        // An image that still fits inside bounds after alignment is drawn directly, without
        // touching the clip.
        if (bounds.Contains(imageBounds)) {
            graphics.DrawImage(image, imageBounds);
            return;
        }
        System.Drawing.Bitmap converted = null;
        // A metafile is copied into a temporary Bitmap before the clipped draw. The using block
        // below disposes that bitmap and does nothing when converted is null.
        if (image is System.Drawing.Imaging.Metafile) {
            image = converted = new System.Drawing.Bitmap(image);
        }
        using (converted)
        using (System.Drawing.Region clip = graphics.Clip) {
            graphics.IntersectClip(bounds);
            graphics.DrawImage(image, imageBounds);
            graphics.Clip = clip;
        }
    }
}
/// <summary>
/// Base of a brush description that can be copied, compared and round-tripped through a state
/// string. The static registry ties each concrete class to the name written as the first token of
/// its state string and to a factory that recreates it. Subclasses write and read their own tokens
/// after that name.
/// </summary>
internal abstract class ThemeBrush2 : System.ICloneable {
    /// <summary>
    /// Maps each registered brush class to its state-string name. ToStateString throws
    /// KeyNotFoundException for a class that is not registered here.
    /// </summary>
    private static System.Collections.Generic.Dictionary<System.Type, System.String> typeNames;

    /// <summary>
    /// Maps state-string names back to factories for TryParse; the default comparer matches names
    /// case-sensitively.
    /// </summary>
    private static System.Collections.Generic.Dictionary<System.String, ThemeBrush2.BrushFactory> factories;

    protected abstract void WriteState(ValueTokenizer tokenizer);

    protected abstract bool ReadState(ValueTokenizer tokenizer);

    public abstract void CopyFrom(ThemeBrush2 source);

    public abstract System.Drawing.Brush CreateBrush(System.Drawing.Rectangle bounds);

    public abstract bool IsGradient();

    private delegate ThemeBrush2 BrushFactory();

    /// <summary>
    /// Registers the five built-in brush classes once, before any member of the type is used.
    /// </summary>
    static ThemeBrush2() {
        ThemeBrush2.typeNames = new System.Collections.Generic.Dictionary<System.Type, System.String>();
        ThemeBrush2.factories = new System.Collections.Generic.Dictionary<System.String, ThemeBrush2.BrushFactory>();
        ThemeBrush2.Register(typeof(ThemeSolidBrush3), "ThemeSolidBrush", () => new ThemeSolidBrush3());
        ThemeBrush2.Register(typeof(LinearGradientSettings), "ThemeTwoColorLinearBrush", () => new LinearGradientSettings());
        ThemeBrush2.Register(typeof(LinearInterpolatedGradient), "ThemeMultiColorLinearBrush", () => new LinearInterpolatedGradient());
        ThemeBrush2.Register(typeof(PathGradientSettings), "ThemeTwoColorRadialBrush", () => new PathGradientSettings());
        ThemeBrush2.Register(typeof(PathInterpolatedGradient), "ThemeMultiColorRadialBrush", () => new PathInterpolatedGradient());
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated type or name, so each class and each name can be
    /// registered only once.
    /// </summary>
    private static void Register(System.Type type, System.String name, ThemeBrush2.BrushFactory factory) {
        ThemeBrush2.typeNames.Add(type, name);
        ThemeBrush2.factories.Add(name, factory);
    }

    /// <summary>
    /// Creates an instance of the same runtime type through its parameterless constructor, then
    /// lets CopyFrom fill in the state.
    /// </summary>
    public ThemeBrush2 CreateCopy() {
        ThemeBrush2 copy = (ThemeBrush2)System.Activator.CreateInstance(this.GetType());
        copy.CopyFrom(this);
        return copy;
    }

    /// <summary>
    /// Produces the registered name followed by the subclass's tokens; TryParse reverses this.
    /// </summary>
    public System.String ToStateString() {
        ValueTokenizer tokenizer = new ValueTokenizer();
        tokenizer.AppendValue(ThemeBrush2.typeNames[this.GetType()]);
        this.WriteState(tokenizer);
        return tokenizer.GetText();
    }

    /// <summary>
    /// Two nulls are equal and a single null is unequal; otherwise the result comes from the first
    /// brush's Equals override.
    /// </summary>
    public static bool AreEqual(ThemeBrush2 first, ThemeBrush2 second) {
        if (first == null && second == null) {
            return true;
        }
        if (first == null && second != null) {
            return false;
        }
        if (first != null && second == null) {
            return false;
        }
        return first.Equals(second);
    }

    /// <summary>
    /// Returns false, with brush left null, when the text has no first token, when the name is not
    /// registered, or when the chosen class fails to read its state. Only a brush whose state was
    /// read in full is assigned to brush.
    /// </summary>
    public static bool TryParse(System.String text, out ThemeBrush2 brush) {
        brush = null;
        ValueTokenizer tokenizer = new ValueTokenizer(text);
        if (!tokenizer.MoveNext()) {
            return false;
        }
        if (!ThemeBrush2.factories.TryGetValue(tokenizer.Current, out var factory)) {
            return false;
        }
        ThemeBrush2 created = factory();
        if (!created.ReadState(tokenizer)) {
            return false;
        }
        brush = created;
        return true;
    }

    /// <summary>
    /// Explicit ICloneable implementation that returns the same result as CreateCopy.
    /// </summary>
    System.Object System.ICloneable.Clone() {
        return this.CreateCopy();
    }
}
/// <summary>
/// Single-colour brush whose state string holds one colour token after the name.
/// </summary>
internal class ThemeSolidBrush3 : ThemeBrush2 {
    private static readonly System.Drawing.Color DefaultColor = System.Drawing.Color.Transparent;

    /// <summary>
    /// Defaults to Transparent, which CreateBrush treats as no fill.
    /// </summary>
    private System.Drawing.Color color = DefaultColor;

    public ThemeSolidBrush3() {
    }

    public ThemeSolidBrush3(System.Drawing.Color color) {
        this.color = color;
    }

    protected override void WriteState(ValueTokenizer tokenizer) {
        tokenizer.AppendValue(GradientConverter.ColorToString(this.color));
    }

    /// <summary>
    /// Consumes exactly one token and succeeds only if GradientConverter can parse it as a colour.
    /// </summary>
    protected override bool ReadState(ValueTokenizer tokenizer) {
        if (!tokenizer.MoveNext()) {
            return false;
        }
        return GradientConverter.TryParseColor(tokenizer.Current, out this.color) ? true : false;
    }

    /// <summary>
    /// Copies only from another solid brush; any other source leaves this colour unchanged.
    /// </summary>
    public override void CopyFrom(ThemeBrush2 source) {
        ThemeSolidBrush3 solid = source as ThemeSolidBrush3;
        if (solid != null) {
            this.color = solid.color;
        }
    }

    /// <summary>
    /// Returns null for an empty or Transparent colour, so callers must handle a null brush. The
    /// bounds argument is not used for a solid fill.
    /// </summary>
    public override System.Drawing.Brush CreateBrush(System.Drawing.Rectangle bounds) {
        if (this.color.IsEmpty || this.color == System.Drawing.Color.Transparent) {
            return null;
        }
        return new System.Drawing.SolidBrush(this.Color);
    }

    public override bool IsGradient() {
        return false;
    }

    /// <summary>
    /// The hash uses the same ARGB value as Equals, so equal brushes hash alike.
    /// </summary>
    public override int GetHashCode() {
        return this.color.ToArgb();
    }

    public override bool Equals(System.Object obj) {
        ThemeSolidBrush3 other = obj as ThemeSolidBrush3;
        // Equality compares ARGB values, so a named colour and an unnamed colour with the same
        // components are equal.
        return other == null ? false : this.color.ToArgb() == other.color.ToArgb();
    }

    public System.Drawing.Color Color {
        get {
            return this.color;
        }
        set {
            this.color = value;
        }
    }
}
/// <summary>
/// Marks every subclass as a gradient for IsGradient.
/// </summary>
internal abstract class ThemeGradientBrushBase : ThemeBrush2 {
    public override bool IsGradient() {
        return true;
    }
}
/// <summary>
/// Shared gradient state: a gamma-correction flag and a float factor, written and read as two
/// tokens in that order.
/// </summary>
internal abstract class ThemeGradientBase : ThemeGradientBrushBase {
    private const bool DefaultGammaCorrection = true;

    private const float DefaultFactor = 0.0f;

    private bool gammaCorrection = DefaultGammaCorrection;

    private float factor = DefaultFactor;

    /// <summary>
    /// The factor is written with the invariant culture, so the text reads back the same under any
    /// current culture.
    /// </summary>
    protected override void WriteState(ValueTokenizer tokenizer) {
        tokenizer.AppendValue(GradientConverter.BoolToString(this.gammaCorrection));
        tokenizer.AppendValue(this.factor.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Reads the gamma token and then the factor token, and fails if either one is missing or does
    /// not parse.
    /// </summary>
    protected override bool ReadState(ValueTokenizer tokenizer) {
        if (!tokenizer.MoveNext()) {
            return false;
        }
        if (!GradientConverter.TryParseBool(tokenizer.Current, out this.gammaCorrection)) {
            return false;
        }
        if (!tokenizer.MoveNext()) {
            return false;
        }
        // NumberStyles.Any with the invariant culture accepts forms such as signs, exponents and
        // thousands separators, and always uses '.' as the decimal point.
        if (!float.TryParse(tokenizer.Current, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out this.factor)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Copies both fields only from another ThemeGradientBase; any other source is ignored.
    /// </summary>
    public override void CopyFrom(ThemeBrush2 source) {
        ThemeGradientBase gradient = source as ThemeGradientBase;
        if (gradient != null) {
            this.gammaCorrection = gradient.gammaCorrection;
            this.factor = gradient.factor;
        }
    }

    public bool GammaCorrection {
        get {
            return this.gammaCorrection;
        }
        set {
            this.gammaCorrection = value;
        }
    }

    public float Factor {
        get {
            return this.factor;
        }
        set {
            this.factor = value;
        }
    }
}
