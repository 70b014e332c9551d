/*
 * Keeps one fill per StyleBrush value and turns it into a Brush on demand; the fill is described
 * by a solid color, a ThemeBrush2 source or a brush given directly. Three arrays indexed by the
 * enum value hold the color, the source and the cached brush. Setting one form clears the others,
 * disposes the old cached brush and reports the change to the owning ScrollBarStyle. Slot 0 is
 * skipped by SetColor, SetBrush, name parsing and Reset.
 */
namespace C1.Win.C1ScrollBar.Style
{
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal class StyleBrushSet
{
	static private string[] brushNames;
	static private int brushArraySize;

	static StyleBrushSet()
	{
		brushNames = Enum.GetNames(typeof(StyleBrush));
		brushArraySize = brushNames.Length;
	}

	/// <summary>
	/// Matches names case-insensitively against the enum names from index 1 on; null, empty or
	/// unknown names give false with index 0.
	/// </summary>
	static private bool TryParseName(string name, out int index)
	{
		if (!String.IsNullOrEmpty(name))
			for (int i = 1; i < brushArraySize; ++i)
				if (name.Equals(brushNames[i], StringComparison.OrdinalIgnoreCase))
				{
					index = i;
					return true;
				}
		index = 0;
		return false;
	}

	ScrollBarStyle styleSheet;
	Color[] brushColors;
	ThemeBrush2[] brushSources;
	/// <summary>
	/// Brushes cached here are disposed by this set when they are replaced or reset.
	/// </summary>
	Brush[] resultBrushes;

	internal StyleBrushSet(ScrollBarStyle styleSheet)
	{
		this.styleSheet = styleSheet;
		brushColors = new Color[brushArraySize];
		brushSources = new ThemeBrush2[brushArraySize];
		resultBrushes = new Brush[brushArraySize];
	}

	public Color GetColor(StyleBrush styleBrush)
	{
		return brushColors[(int)styleBrush];
	}

	public void SetColor(StyleBrush styleBrush, Color color)
	{
		int index = (int)styleBrush;
		if (brushColors[index] != color && index > 0)
		{
			brushColors[index] = color;
			brushSources[index] = null;
			Brush brush = resultBrushes[index];
			if (brush != null)
			{
				resultBrushes[index] = null;
				brush.Dispose();
			}
			styleSheet.RaiseStyleChanged();
		}
	}

	/// <summary>
	/// The set takes over the given brush and disposes it when it is replaced or on Reset. A
	/// SolidBrush also records its color; any other brush, or null, leaves the color Empty.
	/// </summary>
	public void SetBrush(StyleBrush styleBrush, Brush brush)
	{
		int index = (int)styleBrush;
		if (resultBrushes[index] != brush && index > 0)
		{
			brushColors[index] = (brush as SolidBrush) != null ? ((SolidBrush)brush).Color : Color.Empty;
			brushSources[index] = null;
			Brush prevBrush = resultBrushes[index];
			resultBrushes[index] = brush;
			if (prevBrush != null)
				prevBrush.Dispose();
			styleSheet.RaiseStyleChanged();
		}
	}

	internal void SetBrushSource(StyleBrush styleBrush, ThemeBrush2 brushSource)
	{
		int index = (int)styleBrush;
		if (!ThemeBrush2.AreEqual(brushSources[index], brushSource))
		{
			brushColors[index] = Color.Empty;
			Brush brush = resultBrushes[index];
			if (brush != null)
			{
				resultBrushes[index] = null;
				brush.Dispose();
			}
			brushSources[index] = brushSource;
			styleSheet.RaiseStyleChanged();
		}
	}

	/// <summary>
	/// Tries, in order, the cached brush, then a SolidBrush built from the color and cached, then
	/// the source. Returns null when neither a color nor a source is set.
	/// </summary>
	public Brush GetBrush(StyleBrush styleBrush, Rectangle brushRect)
	{
		int index = (int)styleBrush;
		Brush brush = resultBrushes[index];

		if (brush != null)
			return brush;

		Color brushColor = brushColors[index];
		if (!brushColor.IsEmpty) //we generate SolidBrush and keep
		{
			brush = new SolidBrush(brushColor);
			resultBrushes[index] = brush;
			return brush;
		}

		ThemeBrush2 brushSource = brushSources[index];
		// A non-gradient source brush is built once with an empty rectangle and cached. A gradient
		// one depends on the rectangle, so a new brush is made on every call and not kept by this
		// set.
		if (brushSource != null)
			if (!brushSource.IsGradient())
			{
				brush = brushSource.CreateBrush(Rectangle.Empty);
				resultBrushes[index] = brush;
				return brush;
			}
			else
			{
				// Grows the rectangle by one pixel on every side; for example, (10,10,16,16)
				// becomes (9,9,18,18).
				brushRect.Inflate(1, 1);
				return brushSource.CreateBrush(brushRect);
			}

		return null;
	}

	internal void Reset()
	{
		for (int index = 1; index < brushArraySize; ++index)
		{
			brushColors[index] = Color.Empty;
			brushSources[index] = null;
			Brush brush = resultBrushes[index];
			if (brush != null)
			{
				resultBrushes[index] = null;
				brush.Dispose();
			}
		}
	}
}

} // end of namespace C1.Win.C1ScrollBar.Style
