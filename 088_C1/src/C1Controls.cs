/*
 * Holds version text constants and a reflection wrapper that reads theme values from an accessor
 * object whose type is only known at run time. ThemeValueReader resolves each accessor method once
 * in its constructor, by name and exact parameter types, and caches the MethodInfo. Each public
 * call forwards the path string through Invoke and casts the boxed result. Most overloads that
 * take a default first ask HasValue and only then fetch, so a present value costs two reflective
 * calls. The accessor's static FormatVersion, or Version1_0 when it has none, is read once and
 * exposed unchanged.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

/// <summary>
/// Version labels are kept both as text and, for each release line, as a System.Version. Each
/// Combined string is the short version text, a space, then the build text, for example "1.1
/// 5.0.20141.20".
/// </summary>
internal static class ProductVersions2
{
	internal const string Version5Text = "5.0";
	internal const string Version1Text = "1.0";
	internal const string Build20133Text = "5.0.20133.12";
	internal const string CombinedBuild20133Text = "1.0 5.0.20133.12";

	/// <summary>
	/// Version("1.0") leaves Build and Revision at -1, so it compares lower than any 1.0.x that has
	/// an explicit build number.
	/// </summary>
	internal static readonly Version Version1_0 = new Version("1.0");

	internal const string Version1_1Text = "1.1";
	internal const string Build20141_20Text = "5.0.20141.20";
	internal const string CombinedBuild20141_20Text = "1.1 5.0.20141.20";

	internal static readonly Version Version1_1 = new Version("1.1");

	internal const string Version1_1_1Text = "1.1.1";
	internal const string Build20141_30Text = "5.0.20141.30";
	internal const string CombinedBuild20141_30Text = "1.1.1 5.0.20141.30";

	/// <summary>
	/// A three-part version sorts above its two-part prefix: Version1_1 has Build -1 and
	/// Version1_1_1 has Build 1, so Version1_1 &lt; Version1_1_1.
	/// </summary>
	internal static readonly Version Version1_1_1 = new Version("1.1.1");

	internal const string Version1_1_2Text = "1.1.2";
	internal const string Build20202_429Text = "5.0.20202.429";
	internal const string CombinedBuild20202_429Text = "1.1.2 5.0.20202.429";

	internal static readonly Version Version1_1_2 = new Version("1.1.2");

	internal const string Version1_1_3Text = "1.1.3";
	/// <summary>
	/// Holds the same text as Build20202_429Text, so releases 1.1.2 and 1.1.3 share one build
	/// string and differ only in their leading version text.
	/// </summary>
	internal const string Build20202_429AltText = "5.0.20202.429";
	internal const string CombinedVersion1_1_3Text = "1.1.3 5.0.20202.429";
	internal static readonly Version Version1_1_3 = new Version("1.1.3");
}

internal class ThemeValueReader
{
	/// <summary>
	/// The accessor instance that every cached MethodInfo is invoked on.
	/// </summary>
	private object m_this;
	private System.Version m_formatVersion;
	/// <summary>
	/// Parameter signature shared by every lookup that takes only a path string.
	/// </summary>
	private static readonly Type[] paramPath = new Type[] { typeof(string) };

	/// <summary>
	/// Cached accessor methods. A field is null when GetMethod finds no instance method of that
	/// name with exactly the requested parameter types.
	/// </summary>
	private System.Reflection.MethodInfo m_mi_HasValue;
	private System.Reflection.MethodInfo m_mi_GetBool;
	private System.Reflection.MethodInfo m_mi_GetInt;
	private System.Reflection.MethodInfo m_mi_GetDouble;
	private System.Reflection.MethodInfo m_mi_GetColor;
	private System.Reflection.MethodInfo m_mi_GetFont;
	private System.Reflection.MethodInfo m_mi_GetMergedFont;
	private System.Reflection.MethodInfo m_mi_GetFontWithDefault;
	private System.Reflection.MethodInfo m_mi_GetImage;
	private System.Reflection.MethodInfo m_mi_GetC1Icon;
	private System.Reflection.MethodInfo m_mi_GetEnumStr;
	private System.Reflection.MethodInfo m_mi_GetBlend;
	private System.Reflection.MethodInfo m_mi_GetString;
	private System.Reflection.MethodInfo m_mi_GetPoint;
	private System.Reflection.MethodInfo m_mi_GetColorBlend;
	private System.Reflection.MethodInfo m_mi_GetBackgroundBrushStr;
	private System.Reflection.MethodInfo m_mi_ApplyThemeToObject;
	private System.Reflection.MethodInfo m_mi_ApplyThemeToControlTree;
	private System.Reflection.MethodInfo m_mi_IsEmpty;
	private System.Reflection.MethodInfo m_mi_IsTreeEmpty;
	private System.Reflection.MethodInfo m_mi_GetThickness;
	private System.Reflection.MethodInfo m_mi_GetCorners;
	private System.Reflection.MethodInfo m_mi_IsHidden;

	/// <summary>
	/// Resolves every accessor method up front so later calls skip the name lookup. Public and
	/// non-public instance methods both match, but parameter types must match exactly, so an
	/// accessor overload with different parameter types leaves its field null.
	/// </summary>
	public ThemeValueReader(object accessor)
	{
		m_this = accessor;
		var type = m_this.GetType();

		m_mi_HasValue = type.GetMethod("HasValue", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_GetBool = type.GetMethod("GetBool", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_GetInt = type.GetMethod("GetInt", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_GetDouble = type.GetMethod("GetDouble", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_GetColor = type.GetMethod("GetColor", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_GetFont = type.GetMethod("GetFont", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_GetMergedFont = type.GetMethod("GetMergedFont", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new Type[] { typeof(string), typeof(Font) }, null);
		// This is a separate lookup from m_mi_GetFont: it targets the GetFont overload taking
		// (string, Font), the same signature requested for GetMergedFont.
		m_mi_GetFontWithDefault = type.GetMethod("GetFont", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new Type[] { typeof(string), typeof(Font) }, null);
		m_mi_GetImage = type.GetMethod("GetImage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_GetC1Icon = type.GetMethod("GetC1Icon", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_GetEnumStr = type.GetMethod("GetEnumStr", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_GetBlend = type.GetMethod("GetBlend", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_GetString = type.GetMethod("GetString", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_GetPoint = type.GetMethod("GetPoint", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_GetColorBlend = type.GetMethod("GetColorBlend", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_GetBackgroundBrushStr = type.GetMethod("GetBackgroundBrushStr", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_ApplyThemeToObject = type.GetMethod("ApplyThemeToObject", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new Type[] { typeof(object) }, null);
		// Matches only an overload that takes exactly a Control and a Predicate<Control>.
		m_mi_ApplyThemeToControlTree = type.GetMethod("ApplyThemeToControlTree", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new Type[] { typeof(Control), typeof(Predicate<Control>) }, null);
		m_mi_IsEmpty = type.GetMethod("IsEmpty", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_IsTreeEmpty = type.GetMethod("IsTreeEmpty", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_GetThickness = type.GetMethod("GetThickness", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_GetCorners = type.GetMethod("GetCorners", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);
		m_mi_IsHidden = type.GetMethod("IsHidden", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, paramPath, null);

		// FormatVersion is looked up as a public static property, so GetValue needs no target
		// object. An accessor type without it is treated as format 1.0.
		var pt = type.GetProperty("FormatVersion", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
		if (pt != null)
			m_formatVersion = (System.Version)pt.GetValue(null, null);
		else
			m_formatVersion = ProductVersions2.Version1_0;
	}

	public bool IsEmpty(string path)
	{
		// Invoke returns the result boxed, and unboxing with (bool) requires the accessor to
		// return exactly bool. An exception thrown inside the accessor surfaces wrapped in a
		// TargetInvocationException.
		return (bool)m_mi_IsEmpty.Invoke(m_this, new object[] { path });
	}

	public bool IsTreeEmpty(string path)
	{
		return (bool)m_mi_IsTreeEmpty.Invoke(m_this, new object[] { path });
	}


	public bool HasValue(string path)
	{
		return (bool)m_mi_HasValue.Invoke(m_this, new object[] { path });
	}

	public object GetCorners(string path)
	{
		return m_mi_GetCorners.Invoke(m_this, new object[] { path });
	}

	public object GetCorners(string path, object defaultValue)
	{
		// HasValue decides whether the accessor is called at all, so for an absent path the
		// caller's default is returned as is.
		if (HasValue(path))
			return m_mi_GetCorners.Invoke(m_this, new object[] { path });
		return defaultValue;
	}

	public System.Windows.Forms.Padding GetThickness(string path)
	{
		return (System.Windows.Forms.Padding)m_mi_GetThickness.Invoke(m_this, new object[] { path });
	}
	public System.Windows.Forms.Padding GetThickness(string path, System.Windows.Forms.Padding defaultValue)
	{
		if (HasValue(path))
			return (System.Windows.Forms.Padding)m_mi_GetThickness.Invoke(m_this, new object[] { path });
		return defaultValue;
	}

	public bool GetBool(string path)
	{
		return (bool)m_mi_GetBool.Invoke(m_this, new object[] { path });
	}

	/// <summary>
	/// A present value costs two reflective calls: HasValue, then the one-argument overload.
	/// </summary>
	public bool GetBool(string path, bool defaultValue)
	{
		if (HasValue(path))
			return GetBool(path);

		return defaultValue;
	}

	public int GetInt(string path)
	{
		return (int)m_mi_GetInt.Invoke(m_this, new object[] { path });
	}

	public int GetInt(string path, int defaultValue)
	{
		if (HasValue(path))
			return GetInt(path);
		return defaultValue;
	}

	public double GetDouble(string path)
	{
		return (double)m_mi_GetDouble.Invoke(m_this, new object[] { path });
	}

	public double GetDouble(string path, double defaultValue)
	{
		if (HasValue(path))
			return GetDouble(path);
		return defaultValue;
	}

	public Color GetColor(string path)
	{
		return (Color)m_mi_GetColor.Invoke(m_this, new object[] { path });
	}

	public Color GetColor(string path, Color defaultValue)
	{
		if (HasValue(path))
			return GetColor(path);
		return defaultValue;
	}

	/// <summary>
	/// Also treats a stored Transparent or Empty colour as absent. A path set to Color.Transparent
	/// yields defaultValue, while a colour built with FromArgb and alpha 0 is not equal to
	/// Color.Transparent and is returned.
	/// </summary>
	public Color GetVisibleColor(string path, Color defaultValue)
	{
		if (!HasValue(path))
			return defaultValue;

		var color = GetColor(path);
		if (color == Color.Transparent || color == Color.Empty)
			return defaultValue;
		return color;
	}

	public string GetEnumString(string path)
	{
		return (string)m_mi_GetEnumStr.Invoke(m_this, new object[] { path });
	}

	public string GetEnumString(string path, string defaultValue)
	{
		if (HasValue(path))
			return GetEnumString(path);
		return defaultValue;
	}

	/// <summary>
	/// Reads the enum as its name string and parses it with Enum.Parse, which is case-sensitive. An
	/// unknown name, a null string or any exception from the accessor falls back to defaultValue.
	/// With TEnum = ScrollBars, "Both" gives ScrollBars.Both and "Sideways" gives the default.
	/// </summary>
	public TEnum GetEnum<TEnum>(string path, TEnum defaultValue)
	{
		if (!HasValue(path))
			return defaultValue;
		try
		{
			var str = (string)m_mi_GetEnumStr.Invoke(m_this, new object[] { path });
			return (TEnum)Enum.Parse(typeof(TEnum), str);
		}
		catch
		{
			return defaultValue;
		}
	}

	public Font GetFont(string path)
	{
		return (Font)m_mi_GetFont.Invoke(m_this, new object[] { path });
	}

	/// <summary>
	/// Unlike the other overloads that take a default, this one makes no HasValue check. Both the
	/// path and the default go to the accessor's own two-argument GetFont, which decides the
	/// fallback.
	/// </summary>
	public Font GetFont(string path, Font defaultValue)
	{
		return (Font)m_mi_GetFontWithDefault.Invoke(m_this, new object[] { path, defaultValue });
	}

	/// <summary>
	/// The default font is handed to the accessor's GetMergedFont, which decides how the stored
	/// value and the default combine.
	/// </summary>
	public Font GetMergedFont(string path, Font defaultValue)
	{
		return (Font)m_mi_GetMergedFont.Invoke(m_this, new object[] { path, defaultValue });
	}

	public Image GetImage(string path)
	{
		return (Image)m_mi_GetImage.Invoke(m_this, new object[] { path });
	}

	public Image GetImage(string path, Image defaultValue)
	{
		if (HasValue(path))
			return GetImage(path);
		return defaultValue;
	}

	public object GetC1Icon(string path)
	{
		return m_mi_GetC1Icon.Invoke(m_this, new object[] { path });
	}

	public object GetC1Icon(string path, object defaultValue)
	{
		if (HasValue(path))
			return GetC1Icon(path);
		return defaultValue;
	}

	public System.Drawing.Drawing2D.Blend GetBlend(string path)
	{
		return (System.Drawing.Drawing2D.Blend)m_mi_GetBlend.Invoke(m_this, new object[] { path });
	}

	public System.Drawing.Drawing2D.Blend GetBlend(string path, System.Drawing.Drawing2D.Blend defaultValue)
	{
		if (HasValue(path))
			return (System.Drawing.Drawing2D.Blend)m_mi_GetBlend.Invoke(m_this, new object[] { path });
		return defaultValue;
	}

	public System.Drawing.Drawing2D.ColorBlend GetColorBlend(string path)
	{
		return (System.Drawing.Drawing2D.ColorBlend)m_mi_GetColorBlend.Invoke(m_this, new object[] { path });
	}

	public System.Drawing.Drawing2D.ColorBlend GetColorBlend(string path, System.Drawing.Drawing2D.ColorBlend defaultValue)
	{
		if (HasValue(path))
			return (System.Drawing.Drawing2D.ColorBlend)m_mi_GetColorBlend.Invoke(m_this, new object[] { path });
		return defaultValue;
	}

	public string GetString(string path)
	{
		return (string)m_mi_GetString.Invoke(m_this, new object[] { path });
	}

	public string GetString(string path, string defaultValue)
	{
		if (HasValue(path))
			return GetString(path);
		return defaultValue;
	}

	public Point GetPoint(string path)
	{
		return (Point)m_mi_GetPoint.Invoke(m_this, new object[] { path });
	}

	public Point GetPoint(string path, Point defaultValue)
	{
		if (HasValue(path))
			return GetPoint(path);
		return defaultValue;
	}

	/// <summary>
	/// Builds a ThemeBrush3 from the accessor's text form of the brush. It returns defaultValue
	/// when the accessor has no GetBackgroundBrushStr, when the text is null or empty, or when
	/// TryParse rejects the text, for example because of an unknown leading type name.
	/// </summary>
	public ThemeBrush3 GetBrush(
		string path, ThemeBrush3 defaultValue)
	{
		if (m_mi_GetBackgroundBrushStr == null)
			return defaultValue;

		string repr = (string)m_mi_GetBackgroundBrushStr.Invoke(m_this, new object[] { path });
		if (string.IsNullOrEmpty(repr))
			return defaultValue;

		ThemeBrush3 tb;
		if (!ThemeBrush3.TryParse(repr, out tb))
			return defaultValue;
		return tb;
	}

	public bool IsHidden(string path)
	{
		return (bool)m_mi_IsHidden.Invoke(m_this, new object[] { path });
	}

	/// <summary>
	/// Returns false without calling anything when the accessor has no matching ApplyThemeToObject;
	/// otherwise it returns the accessor's own result.
	/// </summary>
	public bool ApplyThemeToObject(object obj)
	{
		if (m_mi_ApplyThemeToObject == null)
			return false;
		return (bool)m_mi_ApplyThemeToObject.Invoke(m_this, new object[] { obj });
	}

	public void ApplyThemeToControlTree(Control root)
	{
		// The null predicate is passed straight through, and its meaning is left to the accessor.
		ApplyThemeToControlTree(root, null);
	}

	public void ApplyThemeToControlTree(Control root, Predicate<Control> applyThemeToSubTree)
	{
		// Does nothing when the accessor has no matching method.
		if (m_mi_ApplyThemeToControlTree == null)
			return;
		m_mi_ApplyThemeToControlTree.Invoke(m_this, new object[] { root, applyThemeToSubTree });
	}

	/// <summary>
	/// Fixed at construction to the accessor type's static value at that moment.
	/// </summary>
	public Version FormatVersion
	{
		get { return m_formatVersion; }
	}
}
