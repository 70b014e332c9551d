/*
 * Holds a color list and eleven boolean switches, every one starting false. In this document it is
 * used by ChartAxisOptions, whose DeepClone calls the DeepClone here. Its Visible switch starts
 * false and is a separate field from ChartAxisOptions.IsVisible, which starts true, so setting one
 * does not change the other.
 */
using System.ComponentModel;
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ShapeFlagsC 
{
	private ShapeItemList color;

	private bool enabled;

	private bool visible;

	private bool editable;

	private bool focusable;

	private bool selectable;

	private bool draggable;

	private bool resizable;

	private bool snappable;

	private bool groupable;

	private bool linked;

	private bool embedded;

	public ShapeFlagsC()
	{
		// Spells out the false that a bool field already has, keeping construction in step with
		// the DefaultValue(false) attribute on each property. A switch meant to start true would
		// need its value changed here and in its attribute.
		enabled = false;
		visible = false;
		editable = false;
		focusable = false;
		selectable = false;
		draggable = false;
		resizable = false;
		snappable = false;
		groupable = false;
		linked = false;
		embedded = false;
	}

	/// <summary>
	/// One member-wise copy covers the eleven switches. The color list, the only reference field,
	/// is then swapped for its clone, and it stays null when the source has none.
	/// </summary>
	public ShapeFlagsC DeepClone()
	{
		ShapeFlagsC clone = (ShapeFlagsC)MemberwiseClone();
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
	public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	[DefaultValue(false)]
	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	[DefaultValue(false)]
	public bool Editable
	{
		get
		{
			return editable;
		}
		set
		{
			editable = value;
		}
	}

	[DefaultValue(false)]
	public bool Focusable
	{
		get
		{
			return focusable;
		}
		set
		{
			focusable = value;
		}
	}

	[DefaultValue(false)]
	public bool Selectable
	{
		get
		{
			return selectable;
		}
		set
		{
			selectable = value;
		}
	}

	[DefaultValue(false)]
	public bool Draggable
	{
		get
		{
			return draggable;
		}
		set
		{
			draggable = value;
		}
	}

	[DefaultValue(false)]
	public bool Resizable
	{
		get
		{
			return resizable;
		}
		set
		{
			resizable = value;
		}
	}

	[DefaultValue(false)]
	public bool Snappable
	{
		get
		{
			return snappable;
		}
		set
		{
			snappable = value;
		}
	}

	[DefaultValue(false)]
	public bool Groupable
	{
		get
		{
			return groupable;
		}
		set
		{
			groupable = value;
		}
	}

	[DefaultValue(false)]
	public bool Linked
	{
		get
		{
			return linked;
		}
		set
		{
			linked = value;
		}
	}

	[DefaultValue(false)]
	public bool Embedded
	{
		get
		{
			return embedded;
		}
		set
		{
			embedded = value;
		}
	}
}
}
