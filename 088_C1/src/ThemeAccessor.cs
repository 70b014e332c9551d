/*
 * Reads theme values from an object of unknown type through reflection. The constructor looks up a
 * set of instance methods once, by name and parameter types, public or not, and keeps their
 * MethodInfo. Each wrapper then invokes the stored method on the same object and casts the result.
 * Most overloads taking a default call HasValue first and return the default when the path is
 * absent. Only GetBackgroundBrush, ApplyThemeToObject and ApplyThemeToControlTree check whether
 * their method was found.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using C1.Win.Themes.Shared;

internal class ThemeAccessor
{
	public ThemeAccessor(object themeDataInstance)
	{
		this.themeData = themeDataInstance;
		Type type = this.themeData.GetType();
		// GetMethod matches the exact parameter list, here a single string. It returns null rather
		// than throwing when the theme object has no such method, and the field then stays null.
		this.hasValueMethod = type.GetMethod("HasValue", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.getBoolMethod = type.GetMethod("GetBool", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.getIntMethod = type.GetMethod("GetInt", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.getDoubleMethod = type.GetMethod("GetDouble", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.getColorMethod = type.GetMethod("GetColor", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.getFontMethod = type.GetMethod("GetFont", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		// Looked up with a (string, Font) signature, so it resolves independently of the
		// single-string lookups.
		this.getMergedFontMethod = type.GetMethod("GetMergedFont", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[]
		{
			typeof(string),
			typeof(Font)
		}, null);
		// Has the same name as getFontMethod but is the (string, Font) overload. It is kept in its
		// own field so GetFont(path, default) can hand the default to the theme object.
		this.getFontWithDefaultMethod = type.GetMethod("GetFont", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[]
		{
			typeof(string),
			typeof(Font)
		}, null);
		this.getImageMethod = type.GetMethod("GetImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.getIconMethod = type.GetMethod("GetC1Icon", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.getEnumStrMethod = type.GetMethod("GetEnumStr", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.getBlendMethod = type.GetMethod("GetBlend", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.getStringMethod = type.GetMethod("GetString", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.getPointMethod = type.GetMethod("GetPoint", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.getColorBlendMethod = type.GetMethod("GetColorBlend", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.getBackgroundBrushStrMethod = type.GetMethod("GetBackgroundBrushStr", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.applyThemeToObjectMethod = type.GetMethod("ApplyThemeToObject", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[]
		{
			typeof(object)
		}, null);
		this.applyThemeToControlTreeMethod = type.GetMethod("ApplyThemeToControlTree", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[]
		{
			typeof(Control),
			typeof(Predicate<Control>)
		}, null);
		this.isEmptyMethod = type.GetMethod("IsEmpty", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.isTreeEmptyMethod = type.GetMethod("IsTreeEmpty", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.getThicknessMethod = type.GetMethod("GetThickness", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.getCornersMethod = type.GetMethod("GetCorners", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		this.isHiddenMethod = type.GetMethod("IsHidden", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ThemeAccessor.StringParameterTypes, null);
		// FormatVersion must be a public static property of the theme object's type, and it is
		// read with a null target. Without it, the format is taken as ThemeVersions2.Version10.
		PropertyInfo property = type.GetProperty("FormatVersion", BindingFlags.Static | BindingFlags.Public);
		if (property != null)
		{
			this.formatVersion = (Version)property.GetValue(null, null);
			return;
		}
		this.formatVersion = ThemeVersions2.Version10;
	}

	public bool IsEmpty(string path)
	{
		return (bool)this.isEmptyMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public bool IsTreeEmpty(string path)
	{
		return (bool)this.isTreeEmptyMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	/// <summary>
	/// This is the gate used by the defaulting overloads. When the path is present they make a
	/// second reflective call for the value, so each such read costs two invocations.
	/// </summary>
	public bool HasValue(string path)
	{
		return (bool)this.hasValueMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public object GetCorners(string path)
	{
		return this.getCornersMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	/// <summary>
	/// Returns object, so callers cast the corner value themselves.
	/// </summary>
	public object GetCornersOrDefault(string path, object defaultValue)
	{
		if (this.HasValue(path))
		{
			return this.getCornersMethod.Invoke(this.themeData, new object[]
			{
				path
			});
		}
		return defaultValue;
	}

	public Padding GetThickness(string path)
	{
		// Unboxing to Padding throws InvalidCastException if the theme method returns any other
		// type. The same holds for the other value-type casts.
		return (Padding)this.getThicknessMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public Padding GetThickness(string path, Padding defaultValue)
	{
		if (this.HasValue(path))
		{
			return (Padding)this.getThicknessMethod.Invoke(this.themeData, new object[]
			{
				path
			});
		}
		return defaultValue;
	}

	public bool GetBool(string path)
	{
		return (bool)this.getBoolMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public bool GetBool(string path, bool defaultValue)
	{
		if (this.HasValue(path))
		{
			return this.GetBool(path);
		}
		return defaultValue;
	}

	public int GetInt(string path)
	{
		return (int)this.getIntMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public int GetInt(string path, int defaultValue)
	{
		if (this.HasValue(path))
		{
			return this.GetInt(path);
		}
		return defaultValue;
	}

	public double GetDouble(string path)
	{
		return (double)this.getDoubleMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public double GetDouble(string path, double defaultValue)
	{
		if (this.HasValue(path))
		{
			return this.GetDouble(path);
		}
		return defaultValue;
	}

	public Color GetColor(string path)
	{
		return (Color)this.getColorMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public Color GetColor(string path, Color defaultValue)
	{
		if (this.HasValue(path))
		{
			return this.GetColor(path);
		}
		return defaultValue;
	}

	/// <summary>
	/// Falls back to the default both when the path is absent and when the stored color is
	/// Transparent or Empty. Example: a theme color of Color.Transparent yields defaultValue, while
	/// Color.Red is returned as is.
	/// </summary>
	public Color GetVisibleColor(string path, Color defaultValue)
	{
		if (!this.HasValue(path))
		{
			return defaultValue;
		}
		Color color = this.GetColor(path);
		// Color equality also compares name and known-color state. A color built with FromArgb and
		// zero alpha is therefore not equal to Color.Transparent and is returned.
		if (color == Color.Transparent || color == Color.Empty)
		{
			return defaultValue;
		}
		return color;
	}

	public string GetEnumString(string path)
	{
		return (string)this.getEnumStrMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public string GetEnumStringOrDefault(string path, string defaultValue)
	{
		if (this.HasValue(path))
		{
			return this.GetEnumString(path);
		}
		return defaultValue;
	}

	/// <summary>
	/// Converts the stored enum text with Enum.Parse, which matches member names case-sensitively
	/// and also accepts numeric strings. Any exception yields defaultValue, whether it comes from
	/// the invoke, a null string, an unknown name or T not being an enum. Example: the text "Bold"
	/// with T = FontStyle gives FontStyle.Bold.
	/// </summary>
	public T GetEnum<T>(string path, T defaultValue)
	{
		if (!this.HasValue(path))
		{
			return defaultValue;
		}
		T result;
		try
		{
			string value = (string)this.getEnumStrMethod.Invoke(this.themeData, new object[]
			{
				path
			});
			result = (T)((object)Enum.Parse(typeof(T), value));
		}
		catch
		{
			result = defaultValue;
		}
		return result;
	}

	public Font GetFont(string path)
	{
		return (Font)this.getFontMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	/// <summary>
	/// Skips HasValue and passes the default to the theme object's own two-argument GetFont, so the
	/// fallback is decided there.
	/// </summary>
	public Font GetFont(string path, Font defaultValue)
	{
		return (Font)this.getFontWithDefaultMethod.Invoke(this.themeData, new object[]
		{
			path,
			defaultValue
		});
	}

	/// <summary>
	/// Also passes defaultValue straight through, so the result comes entirely from the theme
	/// object's GetMergedFont.
	/// </summary>
	public Font GetMergedFont(string path, Font defaultValue)
	{
		return (Font)this.getMergedFontMethod.Invoke(this.themeData, new object[]
		{
			path,
			defaultValue
		});
	}

	public Image GetImage(string path)
	{
		return (Image)this.getImageMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public Image GetImage(string path, Image defaultValue)
	{
		if (this.HasValue(path))
		{
			return this.GetImage(path);
		}
		return defaultValue;
	}

	/// <summary>
	/// Returns object, so callers cast the icon themselves.
	/// </summary>
	public object GetC1Icon(string path)
	{
		return this.getIconMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public object GetC1Icon(string path, object defaultValue)
	{
		if (this.HasValue(path))
		{
			return this.GetC1Icon(path);
		}
		return defaultValue;
	}

	public Blend GetBlend(string path)
	{
		return (Blend)this.getBlendMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	/// <summary>
	/// Invokes the method directly instead of calling GetBlend(path). The effect is the same as in
	/// the other defaulting overloads.
	/// </summary>
	public Blend GetBlend(string path, Blend defaultValue)
	{
		if (!this.HasValue(path))
		{
			return defaultValue;
		}
		return (Blend)this.getBlendMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public ColorBlend GetColorBlend(string path)
	{
		return (ColorBlend)this.getColorBlendMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public ColorBlend GetColorBlend(string path, ColorBlend defaultValue)
	{
		if (!this.HasValue(path))
		{
			return defaultValue;
		}
		return (ColorBlend)this.getColorBlendMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public string GetString(string path)
	{
		return (string)this.getStringMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public string GetString(string path, string defaultValue)
	{
		if (this.HasValue(path))
		{
			return this.GetString(path);
		}
		return defaultValue;
	}

	public Point GetPoint(string path)
	{
		return (Point)this.getPointMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public Point GetPoint(string path, Point defaultValue)
	{
		if (this.HasValue(path))
		{
			return this.GetPoint(path);
		}
		return defaultValue;
	}

	/// <summary>
	/// Reads the brush as text and rebuilds it with ThemeBrush.TryParse, with no HasValue check.
	/// The default is returned in three cases: the theme object lacks GetBackgroundBrushStr, the
	/// text is null or empty, or parsing fails. Parsing fails, for example, on an unregistered
	/// brush name in the first line.
	/// </summary>
	public ThemeBrush GetBackgroundBrush(string path, ThemeBrush defaultValue)
	{
		if (this.getBackgroundBrushStrMethod == null)
		{
			return defaultValue;
		}
		string text = (string)this.getBackgroundBrushStrMethod.Invoke(this.themeData, new object[]
		{
			path
		});
		if (string.IsNullOrEmpty(text))
		{
			return defaultValue;
		}
		ThemeBrush result;
		if (!ThemeBrush.TryParse(text, out result))
		{
			return defaultValue;
		}
		return result;
	}

	public bool IsHidden(string path)
	{
		return (bool)this.isHiddenMethod.Invoke(this.themeData, new object[]
		{
			path
		});
	}

	public bool ApplyThemeToObject(object obj)
	{
		// Returns false when the theme object has no ApplyThemeToObject; otherwise it returns
		// whatever that method reports.
		return !(this.applyThemeToObjectMethod == null) && (bool)this.applyThemeToObjectMethod.Invoke(this.themeData, new object[]
		{
			obj
		});
	}

	public void ApplyThemeToControlTree(Control root)
	{
		// A null predicate is passed through unchanged to the theme object.
		this.ApplyThemeToControlTree(root, null);
	}

	public void ApplyThemeToControlTree(Control root, Predicate<Control> applyThemeToSubTree)
	{
		// Does nothing, without error, when the theme object lacks ApplyThemeToControlTree.
		if (this.applyThemeToControlTreeMethod == null)
		{
			return;
		}
		this.applyThemeToControlTreeMethod.Invoke(this.themeData, new object[]
		{
			root,
			applyThemeToSubTree
		});
	}

	/// <summary>
	/// Set once in the constructor and not changed afterwards.
	/// </summary>
	public Version FormatVersion
	{
		get
		{
			return this.formatVersion;
		}
	}

	/// <summary>
	/// One shared parameter-type array used for every single-string method lookup in the
	/// constructor.
	/// </summary>
	private static Type[] StringParameterTypes = new Type[]
	{
		typeof(string)
	};

	/// <summary>
	/// The wrapped theme object, fixed at construction. Every invoke runs against it.
	/// </summary>
	private object themeData;

	private Version formatVersion;

	private MethodInfo hasValueMethod;

	private MethodInfo getBoolMethod;

	private MethodInfo getIntMethod;

	private MethodInfo getDoubleMethod;

	private MethodInfo getColorMethod;

	private MethodInfo getFontMethod;

	private MethodInfo getMergedFontMethod;

	private MethodInfo getFontWithDefaultMethod;

	private MethodInfo getImageMethod;

	private MethodInfo getIconMethod;

	private MethodInfo getEnumStrMethod;

	private MethodInfo getBlendMethod;

	private MethodInfo getColorBlendMethod;

	private MethodInfo getStringMethod;

	private MethodInfo getPointMethod;

	private MethodInfo getThicknessMethod;

	private MethodInfo getCornersMethod;

	private MethodInfo getBackgroundBrushStrMethod;

	private MethodInfo applyThemeToObjectMethod;

	private MethodInfo applyThemeToControlTreeMethod;

	private MethodInfo isEmptyMethod;

	private MethodInfo isTreeEmptyMethod;

	private MethodInfo isHiddenMethod;
}
