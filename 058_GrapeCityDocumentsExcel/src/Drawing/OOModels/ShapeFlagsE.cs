/*
 * Holds a color list and six boolean switches that all start false. ChartTitleOptions.DeepClone in
 * this document calls the DeepClone here.
 */
using System.ComponentModel;
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeFlagsE 
{
	private ShapeItemList color;

	private bool subscript;

	private bool superscript;

	private bool kerning;

	private bool spacing;

	private bool ligatures;

	private bool numbered;

	public ShapeFlagsE()
	{
		// Matches the DefaultValue(false) attributes, which do not set fields on their own. The
		// setters below check nothing, so any mix of switches can be stored, including Subscript
		// and Superscript both true.
		subscript = false;
		superscript = false;
		kerning = false;
		spacing = false;
		ligatures = false;
		numbered = false;
	}

	/// <summary>
	/// Copies the six switches member-wise, then clones the color list if there is one.
	/// </summary>
	public ShapeFlagsE DeepClone()
	{
		ShapeFlagsE clone = (ShapeFlagsE)MemberwiseClone();
		if (color != null)
		{
			clone.color = color.Clone();
		}
		return clone;
	}

	public ShapeItemList Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
		}
	}

	[DefaultValue(false)]
	public bool Subscript
	{
		get
		{
			return subscript;
		}
		set
		{
			subscript = value;
		}
	}

	[DefaultValue(false)]
	public bool Superscript
	{
		get
		{
			return superscript;
		}
		set
		{
			superscript = value;
		}
	}

	[DefaultValue(false)]
	public bool Kerning
	{
		get
		{
			return kerning;
		}
		set
		{
			kerning = value;
		}
	}

	[DefaultValue(false)]
	public bool Spacing
	{
		get
		{
			return spacing;
		}
		set
		{
			spacing = value;
		}
	}

	[DefaultValue(false)]
	public bool Ligatures
	{
		get
		{
			return ligatures;
		}
		set
		{
			ligatures = value;
		}
	}

	[DefaultValue(false)]
	public bool Numbered
	{
		get
		{
			return numbered;
		}
		set
		{
			numbered = value;
		}
	}
}
}
