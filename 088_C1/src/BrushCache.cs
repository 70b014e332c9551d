/*
 * Caches a GDI+ Brush built from a ThemeBrush3 source, or holds a brush supplied from outside, and
 * rebuilds the cached brush only when needed. A caller sets Source or ForeignBrush, then calls
 * GetBrush with the area to paint. Gradient sources are rebuilt when the area changes, while other
 * sources reuse one brush. ReleaseBrush is shared by the setters, GetBrush, Dispose and the
 * finalizer, and it disposes only brushes the cache created. The static Read helpers build a
 * ThemeBrush3 from theme properties under a key prefix: formats before Version1_1 use one key per
 * setting, and later formats store the brush as a single value.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared;

internal class BrushCache : IDisposable
{
	#region Constants

	/// <summary>
	/// Key suffixes appended to the backslash-terminated prefix in LoadBrush2; for example, prefix
	/// "Button" reads "Button\BackColor".
	/// </summary>
	private const string KeyEnabledBackColor = "BackColor";
	private const string KeyEnabledGradientMode = "GradientMode";
	private const string KeyEnabledBackColor2 = "BackColor2";
	private const string KeyEnabledBlend = "Blend";
	private const string KeyEnabledInterpolationColors = "InterpolationColors";
	private const string KeyEnabledGradientCenter = "GradientCenter";
	private const string KeyEnabledGammaCorrection = "GammaCorrection";
	private const string KeyEnabledBackImage = "BackImage";
	private const string KeyEnabledBackImageAlignment = "BackImageAlignment";
	private const string KeyEnabledBackImageScaling = "BackImageScaling";

	#endregion

	/// <summary>
	/// Theme description the cached brush is built from; it is null when there is none or when a
	/// foreign brush is in use.
	/// </summary>
	private ThemeBrush3 _brush2;
	private Rectangle _rect;
	private Brush _brush;
	/// <summary>
	/// True once _brush holds a usable result for the current source, so GetBrush may return it
	/// without rebuilding; setting Source to a non-null value clears it.
	/// </summary>
	private bool _brushDirty;
	/// <summary>
	/// True when _brush came through ForeignBrush; such a brush is handed back but is never
	/// disposed here.
	/// </summary>
	private bool _foreignBrush;

	#region ** constructor/destructor

	/// <summary>
	/// Releases a brush the cache still owns if Dispose was never called.
	/// </summary>
	~BrushCache()
	{
		ReleaseBrush();
	}

	#endregion

	#region ** implementation

	/// <summary>
	/// Disposes the cached brush only when the cache created it; a foreign brush is just dropped
	/// and the foreign flag cleared. _brushDirty is left unchanged.
	/// </summary>
	private void ReleaseBrush()
	{
		if (_brush != null)
		{
			if (!_foreignBrush)
			{
				_brush.Dispose();
			}
			else
			{
				_foreignBrush = false;
			}
			_brush = null;
		}
	}

	#endregion

	#region ** IDisposable interface implementation

	public void Dispose()
	{
		ReleaseBrush();
	}

	#endregion

	#region ** public interface

	/// <summary>
	/// Returns the cached brush while it is still valid: the source is null (the result is then
	/// null or a foreign brush), the source is not a gradient, or the rectangle matches the last
	/// one. Example: a gradient source painted twice at (0,0,100,20) builds one brush, and a third
	/// call at (0,0,200,20) disposes it and builds a new one; a solid source keeps its first brush
	/// at any size. The brush stays owned by the cache, so callers must not dispose it.
	/// </summary>
	public Brush GetBrush(Rectangle rect)
	{
		if (_brushDirty)
		{
			if (_brush2 == null || !_brush2.IsGradient() || _rect == rect)
			{
				return _brush;
			}
		}

		ReleaseBrush();
		if (_brush2 == null)
		{
			_brush = null;
		}
		else
		{
			_brush = _brush2.CreateBrush(rect);
		}
		// Remembering the rectangle lets a later gradient call tell whether the area changed.
		_rect = rect;
		_brushDirty = true;
		return _brush;
	}
	public Brush GetBrush(int x, int y, int width, int height)
	{
		return GetBrush(new Rectangle(x, y, width, height));
	}

	#endregion

	#region ** public properties

	public ThemeBrush3 Source
	{
		get
		{
			return _brush2;
		}
		set
		{
			// Assigning an equal description keeps the current brush.
			if (ThemeBrush3.AreEqual(_brush2, value))
			{
				return;
			}
			ReleaseBrush();
			_brush2 = value;
			// A null source counts as already resolved to a null brush; any other source forces
			// GetBrush to build a fresh brush.
			_brushDirty = (_brush2 == null);
			_foreignBrush = false;
		}
	}

	public Brush ForeignBrush
	{
		get
		{
			if (_foreignBrush) return _brush;
			return null;
		}
		set
		{
			if (value == null) throw new ArgumentNullException("Foreign brush cannot be null");
			// Source is cleared first, so GetBrush, seeing no source and _brushDirty set, returns
			// this brush for any rectangle.
			Source = null;
			_brush = value;
			_foreignBrush = true;
			_brushDirty = true;
		}
	}

	#endregion

	#region ** object model initialization

	/// <summary>
	/// Fallback when no gradient is set: a BackColor value gives a solid brush; failing that, the
	/// first interpolation color gives one; otherwise the result is null.
	/// </summary>
	private static ThemeBrush3 LoadOldBrush2(ThemeValueReader properties, string prefix)
	{
		if (properties.HasValue(prefix + KeyEnabledBackColor))
		{
			return new ThemeSolidBrush4()
			{
				Color = properties.GetColor(prefix + KeyEnabledBackColor)
			};
		}
		else if (properties.HasValue(prefix + KeyEnabledInterpolationColors))
		{
			ColorBlend blend = properties.GetColorBlend(prefix + KeyEnabledInterpolationColors);
			if (blend != null && blend.Colors.Length != 0)
			{
				return new ThemeSolidBrush4()
				{
					Color = blend.Colors[0]
				};
			}
			return null;
		}
		else return null;
	}

	/// <summary>
	/// Reads the layout that uses one key per setting. A hidden GradientMode, or one set to None,
	/// falls back to LoadOldBrush2. For Radial, visible interpolation colors give an
	/// InterpolatedGradientBrush. Otherwise, BackColor and BackColor2 (when both exist), or else
	/// the first and last interpolation colors, give a TwoColorGradientBrush with an optional
	/// Blend. Other modes build linear brushes the same way, with the angle taken from
	/// GradientFormatter.GetAngle. Without any colors the result is null.
	/// </summary>
	private static ThemeBrush3 LoadBrush2(ThemeValueReader properties, string prefix)
	{
		// Keys are formed as prefix, backslash and name, so a missing trailing backslash is added
		// here.
		if (!prefix.EndsWith(@"\")) prefix = prefix + @"\";

		if (properties.IsHidden(prefix + KeyEnabledGradientMode))
		{
			return LoadOldBrush2(properties, prefix);
		}
		else
		{
			C1.Framework.GradientMode gradientMode = properties.GetEnum<C1.Framework.GradientMode>(prefix + KeyEnabledGradientMode,
				C1.Framework.GradientMode.None);
			if (gradientMode == C1.Framework.GradientMode.None)
			{
				return LoadOldBrush2(properties, prefix);
			}
			else
			{
				ColorBlend colorBlend = properties.GetColorBlend(prefix + KeyEnabledInterpolationColors, null);

				if (gradientMode == C1.Framework.GradientMode.Radial)
				{
					if (colorBlend != null && !properties.IsHidden(prefix + KeyEnabledInterpolationColors))
					{
						// GradientCenter is given in percent of the painted area; (50,50) is the
						// middle.
						Point center = properties.GetPoint(prefix + KeyEnabledGradientCenter, new Point(50, 50));
						// The initializer sets the color-blend CenterPoint declared on
						// InterpolatedGradientBrush; the cast that follows reaches the base point
						// property.
						InterpolatedGradientBrush multiBrush = new InterpolatedGradientBrush()
						{
							CenterPoint = colorBlend
						};
						((GradientBrushBase)multiBrush).CenterPoint = center;
						return multiBrush;
					}

					Color first, second;
					if (properties.HasValue(prefix + KeyEnabledBackColor) && properties.HasValue(prefix + KeyEnabledBackColor2))
					{
						first = properties.GetColor(prefix + KeyEnabledBackColor);
						second = properties.GetColor(prefix + KeyEnabledBackColor2);
					}
					else if (colorBlend == null)
					{
						return null;
					}
					else
					{
						// Without both back colors, the first and last blend colors become the two
						// gradient colors.
						first = colorBlend.Colors[0];
						second = colorBlend.Colors[colorBlend.Colors.Length - 1];
					}

					Blend blend = properties.GetBlend(prefix + KeyEnabledBlend, null);
					Point centerPoint = properties.GetPoint(prefix + KeyEnabledGradientCenter, new Point(50, 50));

					TwoColorGradientBrush radialBrush = new TwoColorGradientBrush()
					{
						CenterPoint = first,
						SurroundColor = second
					};
					((GradientBrushBase)radialBrush).CenterPoint = centerPoint;
					radialBrush.BlendFactors = blend;
					return radialBrush;
				}
				else
				{
					if (colorBlend != null && !properties.IsHidden(prefix + KeyEnabledInterpolationColors))
					{
						float angle = GradientFormatter.GetAngle(gradientMode);
						bool gammaCorrection = properties.GetBool(prefix + KeyEnabledGammaCorrection, true);
						ThemeMultiColorLinearBrush3 multiBrush = new ThemeMultiColorLinearBrush3()
						{
							Angle = angle
						};
						((GradientStyleBase)multiBrush).GammaCorrection = gammaCorrection;
						multiBrush.GammaCorrection = colorBlend;
						return multiBrush;
					}

					Color first, second;
					if (properties.HasValue(prefix + KeyEnabledBackColor) && properties.HasValue(prefix + KeyEnabledBackColor2))
					{
						first = properties.GetColor(prefix + KeyEnabledBackColor);
						second = properties.GetColor(prefix + KeyEnabledBackColor2);
					}
					else if (colorBlend == null)
					{
						return null;
					}
					else
					{
						first = colorBlend.Colors[0];
						second = colorBlend.Colors[colorBlend.Colors.Length - 1];
					}

					Blend blend = properties.GetBlend(prefix + KeyEnabledBlend, null);
					float angle2 = GradientFormatter.GetAngle(gradientMode);
					bool gammaCorrection2 = properties.GetBool(prefix + KeyEnabledGammaCorrection, true);

					LinearGradientStyle linearBrush = new LinearGradientStyle();
					((GradientStyleBase)linearBrush).Angle = angle2;
					linearBrush.Blend = blend;
					linearBrush.GammaCorrection = first;
					linearBrush.Angle = second;
					((GradientStyleBase)linearBrush).GammaCorrection = gammaCorrection2;
					return linearBrush;
				}
			}
		}
	}
	/// <summary>
	/// In the newer layout the whole brush is one value under the path, so a trailing backslash is
	/// trimmed before calling GetBrush.
	/// </summary>
	private static ThemeBrush3 LoadBrush2_1(ThemeValueReader properties, string path)
	{
		if (path.EndsWith(@"\"))
		{
			// cut the backslash
			path = path.Substring(0, path.Length - 1);
		}
		return properties.GetBrush(path, null);
	}

	public static ThemeBrush3 ReadBrush(ThemeValueReader properties, string prefix)
	{
		// Formats older than Version1_1 store one key per setting; later formats store the brush
		// as one value.
		if (properties.FormatVersion < ProductVersions2.Version1_1)
		{
			return LoadBrush2(properties, prefix);
		}
		else
		{
			return LoadBrush2_1(properties, prefix);
		}
	}

	/// <summary>
	/// Returns defaultBrush only when nothing could be read.
	/// </summary>
	public static ThemeBrush3 ReadBrushOrDefault(ThemeValueReader properties, string prefix, ThemeBrush3 defaultBrush)
	{
		ThemeBrush3 value = ReadBrush(properties, prefix);
		if (value != null)
		{
			return value;
		}
		return defaultBrush;
	}
	/// <summary>
	/// Works like ReadBrushOrDefault but also treats a solid brush whose color is Transparent or
	/// Empty as missing, so an invisible solid fill falls back to defaultBrush; gradient brushes
	/// are returned as read.
	/// </summary>
	public static ThemeBrush3 ReadVisibleBrushOrDefault(ThemeValueReader properties, string prefix, ThemeBrush3 defaultBrush)
	{
		ThemeBrush3 value = ReadBrush(properties, prefix);
		if (value == null)
		{
			return defaultBrush;
		}
		ThemeSolidBrush4 solidBrush = value as ThemeSolidBrush4;
		if (solidBrush == null)
		{
			return value;
		}
		if ((solidBrush.Color != Color.Transparent) && (!solidBrush.Color.IsEmpty))
		{
			return value;
		}
		return defaultBrush;
	}

	#endregion
}
