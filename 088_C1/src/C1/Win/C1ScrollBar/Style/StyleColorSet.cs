/*
 * Maps each StyleColor value to a Color and lazily builds one cached Pen and one cached SolidBrush
 * per color for drawing. Changing a color through the indexer disposes both cached objects for
 * that slot and notifies the owning ScrollBarStyle. Reset empties all slots without notifying. An
 * Empty color yields null from GetPen and GetBrush, and slot 0 is never set or cleared.
 */
namespace C1.Win.C1ScrollBar.Style
{
using System;
using System.Drawing;

internal class StyleColorSet
{
	static private string[] colorNames;
	static private int colorArraySize;

	static StyleColorSet()
	{
		colorNames = Enum.GetNames(typeof(StyleColor));
		colorArraySize = colorNames.Length;
	}

	/// <summary>
	/// Case-insensitive match against the enum names starting at index 1; null, empty or unknown
	/// names give false with index 0.
	/// </summary>
	static private bool TryParseName(string name, out int index)
	{
		if (!String.IsNullOrEmpty(name))
			for (int i = 1; i < colorArraySize; ++i)
				if (name.Equals(colorNames[i], StringComparison.OrdinalIgnoreCase))
				{
					index = i;
					return true;
				}
		index = 0;
		return false;
	}
	
	ScrollBarStyle styleSheet;
	Color[] colorSet;
	Brush[] brushes;
	Pen[] pens;

	internal StyleColorSet(ScrollBarStyle styleSheet)
	{
		this.styleSheet = styleSheet;
		colorSet = new Color[colorArraySize];
		brushes = new Brush[colorArraySize];
		pens = new Pen[colorArraySize];
	}

	public Color this[StyleColor styleColor]
	{
		get { return colorSet[(int)styleColor]; }

		set
		{
			int index = (int)styleColor;
			// Equal colors and slot 0 are ignored, so assigning the same value again raises no
			// event.
			if (colorSet[index] != value && index > 0)
			{
				colorSet[index] = value;

				Brush brush = brushes[index];
				if (brush != null)
				{
					brushes[index] = null;
					brush.Dispose();
				}
				Pen pen = pens[index];
				if (pen != null)
				{
					pens[index] = null;
					pen.Dispose();
				}
				styleSheet.RaiseStyleChanged();
			}
		}
	}

	/// <summary>
	/// The pen is created once per color and reused. Callers get the shared instance, which the set
	/// disposes on a color change or Reset.
	/// </summary>
	public Pen GetPen(StyleColor styleColor)
	{
		int index = (int)styleColor;
		Pen pen = pens[index];
		if (pen == null)
		{
			Color color = colorSet[index];
			if (!color.IsEmpty)
			{
				pen = new Pen(color);
				pens[index] = pen;
			}
		}
		return pen;
	}

	public Brush GetBrush(StyleColor styleColor)
	{
		int index = (int)styleColor;
		Brush brush = brushes[index];
		if (brush == null)
		{
			Color color = colorSet[index];
			if (!color.IsEmpty)
			{
				brush = new SolidBrush(color);
				brushes[index] = brush;
			}
		}
		return brush;
	}

	internal void Reset()
	{
		//clear constant Color values
		for (int index = 1; index < colorArraySize; ++index)
		{
			colorSet[index] = Color.Empty;
			Brush brush = brushes[index];
			if (brush != null)
			{
				brushes[index] = null;
				brush.Dispose();
			}
			Pen pen = pens[index];
			if (pen != null)
			{
				pens[index] = null;
				pen.Dispose();
			}
		}
	}
}

} // end of namespace C1.Win.C1ScrollBar.Style
