/*
 * Stores image settings in reference, string and value fields. DeepClone clones the crop, border
 * and color objects when they are present. Strings, Dpi and the two switches come across in the
 * member-wise copy, and the shared strings cannot be changed in place.
 */
using GrapeCity.Documents.Excel.Drawing;
using System.ComponentModel;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ImageOptions 
{
	private TextBodyProperties crop;

	private TextBodyProperties border;

	private ShapeItemList color;

	private int dpi;

	private string caption;

	private string sourceUrl;

	private string linkTarget;

	private bool isLinked;

	private bool? isVisible;

	public ImageOptions()
	{
		// SourceUrl and LinkTarget start as empty strings to match their DefaultValue attributes,
		// while Caption is left null. The attributes alone would not set these fields.
		sourceUrl = "";
		linkTarget = "";
		isLinked = false;
	}

	public ImageOptions DeepClone()
	{
		ImageOptions clone = (ImageOptions)MemberwiseClone();
		if (crop != null)
		{
			clone.crop = crop.Clone();
		}
		if (border != null)
		{
			clone.border = border.Clone();
		}
		if (color != null)
		{
			clone.color = color.Clone();
		}
		return clone;
	}

	public TextBodyProperties Crop
	{
		get
		{
			return crop;
		}
		set
		{
			crop = value;
		}
	}

	public TextBodyProperties Border
	{
		get
		{
			return border;
		}
		set
		{
			border = value;
		}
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

	public int Dpi
	{
		get
		{
			return dpi;
		}
		set
		{
			dpi = value;
		}
	}

	public string Caption
	{
		get
		{
			return caption;
		}
		set
		{
			caption = value;
		}
	}

	[DefaultValue("")]
	public string SourceUrl
	{
		get
		{
			return sourceUrl;
		}
		set
		{
			sourceUrl = value;
		}
	}

	[DefaultValue("")]
	public string LinkTarget
	{
		get
		{
			return linkTarget;
		}
		set
		{
			linkTarget = value;
		}
	}

	[DefaultValue(false)]
	public bool IsLinked
	{
		get
		{
			return isLinked;
		}
		set
		{
			isLinked = value;
		}
	}

	/// <summary>
	/// IsVisible is nullable, so it has three states, and it starts as null because the constructor
	/// does not set it.
	/// </summary>
	public bool? IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}
}
}
