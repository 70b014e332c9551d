/*
 * Holds a color list and seven boolean switches, all starting false. ChartLegendOptions.DeepClone
 * in this document calls its DeepClone for the legend flags.
 */
using System.ComponentModel;
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeFlagsD 
{
	private ShapeItemList color;

	private bool bold;

	private bool italic;

	private bool underline;

	private bool strikethrough;

	private bool allCaps;

	private bool shadowed;

	private bool outlined;

	public ShapeFlagsD()
	{
		// Sets the same false values that the DefaultValue(false) attributes report. Those
		// attributes only describe the default, so this constructor is where a different starting
		// value would go.
		bold = false;
		italic = false;
		underline = false;
		strikethrough = false;
		allCaps = false;
		shadowed = false;
		outlined = false;
	}

	/// <summary>
	/// The seven switches come across in the member-wise copy. Only the color list needs a separate
	/// Clone call, and a null list stays null.
	/// </summary>
	public ShapeFlagsD DeepClone()
	{
		ShapeFlagsD clone = (ShapeFlagsD)MemberwiseClone();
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
	public bool Bold
	{
		get
		{
			return bold;
		}
		set
		{
			bold = value;
		}
	}

	[DefaultValue(false)]
	public bool Italic
	{
		get
		{
			return italic;
		}
		set
		{
			italic = value;
		}
	}

	[DefaultValue(false)]
	public bool Underline
	{
		get
		{
			return underline;
		}
		set
		{
			underline = value;
		}
	}

	[DefaultValue(false)]
	public bool Strikethrough
	{
		get
		{
			return strikethrough;
		}
		set
		{
			strikethrough = value;
		}
	}

	[DefaultValue(false)]
	public bool AllCaps
	{
		get
		{
			return allCaps;
		}
		set
		{
			allCaps = value;
		}
	}

	[DefaultValue(false)]
	public bool Shadowed
	{
		get
		{
			return shadowed;
		}
		set
		{
			shadowed = value;
		}
	}

	[DefaultValue(false)]
	public bool Outlined
	{
		get
		{
			return outlined;
		}
		set
		{
			outlined = value;
		}
	}
}
}
