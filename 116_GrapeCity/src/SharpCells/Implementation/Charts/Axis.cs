/*
 * Holds the in-memory formatting of chart axes: an Axes collection of Axis objects, plus the
 * AxisTitle, Border and ChartArea objects they use. Axes either builds an axis through NewAxis,
 * which passes in the collection's workbook and chart, or takes a ready axis through Add. Its
 * lookups by type, group or both scan in insertion order and return the first match or null.
 * Sub-objects such as borders, fonts, interiors, titles and gridlines are created on first read
 * and bound to the shared WorkbookData. Several setters keep paired state in step: assigning a
 * scale or unit value clears its IsAuto flag, and assigning CrossesAt switches Crosses to Custom.
 */
using System;
using System.Drawing;
using GrapeCity.SharpCells.Implementation.Biff;
using System.Collections;

namespace GrapeCity.SharpCells.Implementation.Charts
{
	/// <summary>
	/// Used to store all the axes
	/// </summary>
	internal class Axes : IEnumerable
	{
		/// <summary>
		/// Kept in insertion order with no duplicate check, so two axes of the same type and group
		/// can both be stored; the indexers then return the one added first.
		/// </summary>
		ArrayList axes = new ArrayList();
		WorkbookData workbook;
		internal ChartData Chart;
		internal Axes(WorkbookData workbook, ChartData chart)
		{
			this.workbook = workbook;
			this.Chart = chart;
		}

		/// <summary>
		/// Add a custom-made axis with the given type and axis group.
		/// Used by the reader code.
		/// </summary>
		/// <param name="axis"></param>
		internal void Add(Axis axis)
		{
			// Appends as-is, so the axis keeps whatever workbook and chart it was built with, even
			// if they differ from this collection's.
			axes.Add(axis);
		}

		/// <summary>
		/// The new axis is appended at once, so the indexers and enumeration see it as soon as this
		/// returns.
		/// </summary>
		internal Axis NewAxis(AxisType type, AxisGroup axisGroup)
		{
			Axis result = new Axis(type, axisGroup, this.workbook, this.Chart);
			axes.Add(result);
			return result;
		}
    
		/// <summary>
		/// get the number of axes 
		/// </summary>
		public long Count
		{
			get{return axes.Count;}
		}

		/// <summary>
		/// Access the axes via their type and group
		/// </summary>
		public Axis this[AxisType type, AxisGroup axisGroup]
		{
			get
			{
				// Linear scan where the first match wins; null means no axis of that type exists
				// in that group.
				foreach(Axis axis in axes)
					if (axis.Type == type && axis.AxisGroup == axisGroup)
						return axis;

				return null;
			}
		}

		/// <summary>
		/// Access the axes via the type
		/// </summary>
		public Axis this[AxisType type]
		{
			get
			{
				// Ignores the group, so with axes of one type in two groups, the one added first
				// is returned.
				foreach(Axis axis in axes)
					if (axis.Type == type)
						return axis;

				return null;
			}
		}

		/// <summary>
		/// Access the axes via the group
		/// </summary>
		public Axis this[AxisGroup group]
		{
			get
			{
				foreach(Axis axis in axes)
					if (axis.AxisGroup == group)
						return axis;

				return null;
			}
		}

		/// <summary>
		/// Access the axes via the index in the collection (used by the collection iterator)
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		internal Axis this[int index]
		{
			get
			{
				// A non-Axis entry yields null through "as", while an index outside 0..Count-1
				// throws ArgumentOutOfRangeException from ArrayList.
				return axes[index] as Axis;
			}
		}

		public IEnumerator GetEnumerator()
		{
			// Adding an axis while this enumerator is in use makes the next MoveNext throw
			// InvalidOperationException.
			return axes.GetEnumerator();
		}
	}

	internal class Axis
	{
		internal ChartData Chart;
		/// <summary>
		/// Starts true but is only reported for Category axes; the getter returns false for every
		/// other type.
		/// </summary>
		bool axisBetweenCategories = true;
		AxisGroup axisGroup;
		AxisTitle axisTitle;
		bool baseUnitIsAuto = true;
		internal IBorders border;
		CategoryType categoryType;
		AxisCrosses crosses;
		/// <summary>
		/// Defaults to 1 while Crosses keeps its default value; only the CrossesAt setter switches
		/// Crosses to Custom.
		/// </summary>
		double crossesAt = 1;
		bool hasMajorGridlines;
		bool hasMinorGridlines;
		bool hasTitle;
		Gridlines majorGridlines;
		TickMark majorTickMark = TickMark.Outside;
		double majorUnit;
		bool majorUnitIsAuto = true;
		double maximumScale;
		bool maximumScaleIsAuto = true;
		double minimumScale;
		/// <summary>
		/// Like the other Auto flags this one starts true, so the minimum scale is automatic
		/// until set.
		/// </summary>
		bool minimumScaleIsAuto = true;
		Gridlines minorGridlines;
		TickMark minorTickMark;
		double minorUnit;
		bool minorUnitIsAuto = true;
		bool reversePlotOrder;
		ScaleType scaleType;
		TickLabelPosition tickLabelPosition = TickLabelPosition.NextToAxis;
		long tickLabelSpacing = 1;
		long tickMarkSpacing = 1;
		AxisType type;
		WorkbookData workbook;

		public Axis(AxisType type, AxisGroup group, WorkbookData workbook, ChartData chart)
		{
			this.axisGroup = group;
			this.type = type;
			// Type is stored before this check, so a Value axis starts with major gridlines on;
			// every other type starts with them off.
			if (type == AxisType.Value)
				this.HasMajorGridlines = true;
			this.workbook = workbook;
			this.Chart = chart;
		}

		public bool AxisBetweenCategories
		{
			get
			{
				// The field keeps its value on other axis types, so changing Type back to Category
				// makes the stored value visible again.
				return Type == AxisType.Category ? axisBetweenCategories : false;
			}
			set
			{
				// Writes on non-category axes are dropped without error.
				if (Type == AxisType.Category)
					axisBetweenCategories = value;
			}
		}

		public AxisGroup AxisGroup
		{
			get
			{
				return axisGroup;
			}
		}

		public AxisTitle AxisTitle
		{
			get
			{
				// Reading the title requires HasTitle to be true and otherwise throws
				// NotSupportedException. The title object survives HasTitle being turned off and
				// is reused when it is turned back on.
				if (hasTitle)
				{
					if (axisTitle == null)
						axisTitle = new AxisTitle(workbook);
					return axisTitle;
				}
				else
					throw new NotSupportedException(
						string.Format(
						Resources.GetString("InvalidGet"),
						"HasAxisTitle property is true"));
			}
		}

		public bool BaseUnitIsAuto
		{
			get
			{
				return baseUnitIsAuto;
			}
			set
			{
				// On a Value axis the flag is forced to true whatever is assigned; the check uses
				// the current Type, so a false stored earlier stays after Type changes to Value.
				if (this.Type != AxisType.Value)
					baseUnitIsAuto = value;
				else
					baseUnitIsAuto = true;
			}
		}

		public IBorders Border
		{
			get
			{
				// Created on first read, so a border that was never read stays null in the field.
				if (border == null)
					border = new Border(workbook);
				return border;
			}
		}

		public CategoryType CategoryType
		{
			get
			{
				return categoryType;
			}
			set
			{
				categoryType = value;
			}
		}

		public AxisCrosses Crosses
		{
			get
			{
				return crosses;
			}
			set
			{
				crosses = value;
			}
		}

		public double CrossesAt
		{
			get
			{
				return crossesAt;
			}
			set
			{
				crossesAt = value;
				// crossesAt is kept if Crosses is later changed to another value, and it becomes
				// active again only through this setter.
				Crosses = AxisCrosses.Custom;
			}
		}

		public bool HasMajorGridlines
		{
			get
			{
				return hasMajorGridlines;
			}
			set
			{
				hasMajorGridlines = value;
			}
		}

		public bool HasMinorGridlines
		{
			get
			{
				return hasMinorGridlines;
			}
			set
			{
				hasMinorGridlines = value;
			}
		}

		public bool HasTitle
		{
			get
			{
				return hasTitle;
			}
			set
			{
				hasTitle = value;
			}
		}

		public Gridlines MajorGridlines
		{
			get
			{
				// Reading this property turns major gridlines on as a side effect, even when it is
				// only read to inspect the format.
				this.HasMajorGridlines = true;
				if (majorGridlines == null)
					majorGridlines = new Gridlines(workbook);
				return majorGridlines;
			}
		}

		public TickMark MajorTickMark
		{
			get
			{
				return majorTickMark;
			}
			set
			{
				majorTickMark = value;
			}
		}

		public double MajorUnit
		{
			get
			{
				return majorUnit;
			}
			set
			{
				majorUnit = value;
				// A later MajorUnitIsAuto = true restores auto mode but keeps the stored
				// majorUnit.
				MajorUnitIsAuto = false;
			}
		}

		public bool MajorUnitIsAuto
		{
			get
			{
				return majorUnitIsAuto;
			}
			set
			{
				majorUnitIsAuto = value;
			}
		}

		public double MaximumScale
		{
			get
			{
				return maximumScale;
			}
			set
			{
				maximumScale = value;
				// Assigning a maximum turns off auto scaling; setting MaximumScaleIsAuto back to
				// true leaves the stored value unchanged.
				maximumScaleIsAuto = false;
			}
		}

		public bool MaximumScaleIsAuto
		{
			get
			{
				return maximumScaleIsAuto;
			}
			set
			{
				maximumScaleIsAuto = value;
			}
		}

		public double MinimumScale
		{
			get
			{
				return minimumScale;
			}
			set
			{
				minimumScale = value;
				// Same pairing as MaximumScale: an explicit minimum clears minimumScaleIsAuto.
				minimumScaleIsAuto = false;
			}
		}

		public bool MinimumScaleIsAuto
		{
			get
			{
				return minimumScaleIsAuto;
			}
			set
			{
				minimumScaleIsAuto = value;
			}
		}

		public Gridlines MinorGridlines
		{
			get
			{
				// Like MajorGridlines, reading this property turns minor gridlines on.
				HasMinorGridlines = true;
				if (minorGridlines == null)
					minorGridlines = new Gridlines(workbook);
				return minorGridlines;
			}
		}

		public TickMark MinorTickMark
		{
			get
			{
				return minorTickMark;
			}
			set
			{
				minorTickMark = value;
			}
		}

		public double MinorUnit
		{
			get
			{
				return minorUnit;
			}
			set
			{
				minorUnit = value;
				// Clears the auto flag directly, with the same effect as MajorUnit has on its
				// flag.
				minorUnitIsAuto = false;
			}
		}

		public bool MinorUnitIsAuto
		{
			get
			{
				return minorUnitIsAuto;
			}
			set
			{
				minorUnitIsAuto = value;
			}
		}

		public bool ReversePlotOrder
		{
			get
			{
				return reversePlotOrder;
			}
			set
			{
				reversePlotOrder = value;
			}
		}

		public ScaleType ScaleType
		{
			get
			{
				return scaleType;
			}
			set
			{
				scaleType = value;
			}
		}

		public TickLabelPosition TickLabelPosition
		{
			get
			{
				return tickLabelPosition;
			}
			set
			{
				tickLabelPosition = value;
			}
		}

		public long TickLabelSpacing
		{
			get
			{
				return tickLabelSpacing;
			}
			set
			{
				tickLabelSpacing = value;
			}
		}

		public long TickMarkSpacing
		{
			get
			{
				return tickMarkSpacing;
			}
			set
			{
				tickMarkSpacing = value;
			}
		}

		public AxisType Type
		{
			get
			{
				return type;
			}
			// Only the type changes. Rules that depend on Type, such as those of
			// AxisBetweenCategories and BaseUnitIsAuto, are checked on later reads and writes and
			// not applied again to values already stored.
			set
			{
				type = value;
			}
		}
	}

	internal class AxisTitle
	{
		internal IBorders border;
		internal Font font;
		HAlign horizontalAlignment = HAlign.Center;
		internal IInterior interior;
		int orientation;
		bool shadow;
		/// <summary>
		/// Starts empty rather than null; Caption and Text read and write this same field.
		/// </summary>
		string text = string.Empty;
		VAlign verticalAlignment = VAlign.Center;
		WorkbookData workbook;

		public AxisTitle(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		public IBorders Border
		{
			get
			{
				if (border == null)
					border = new Border(workbook);
				return border;
			}
		}

		public string Caption
		{
			get
			{
				return this.Text;
			}
			set
			{
				this.Text = value;
			}
		}

		public IFont Font
		{
			get
			{
				// The font comes from the workbook's FontTable on first read and is reused
				// afterwards.
				if (font == null)
					font = workbook.FontTable.CreateFont();
				return font;
			}
		}

		public HAlign HorizontalAlignment
		{
			get
			{
				return horizontalAlignment;
			}
			set
			{
				horizontalAlignment = value;
			}
		}

		public IInterior Interior
		{
			get
			{
				if (interior == null)
					interior = new InteriorImplementation(workbook);
				return interior;
			}
		}

		public string Name
		{
			get
			{
				// The name is fixed and does not depend on the title text.
				return "Axis Title";
			}
		}

		public int Orientation
		{
			get
			{
				return orientation;
			}
			set
			{
				orientation = value;
			}
		}

		public bool Shadow
		{
			get
			{
				return shadow;
			}
			set
			{
				shadow = value;
			}
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		public VAlign VerticalAlignment
		{
			get
			{
				return verticalAlignment;
			}
			set
			{
				verticalAlignment = value;
			}
		}
	}

	internal class Border : IBorders
	{
		/// <summary>
		/// Defaults to palette index 0, and Color resolves it through the workbook palette on every
		/// read.
		/// </summary>
		int colorIndex;
		BorderLineStyle borderStyle = BorderLineStyle.Undefined;
		BorderWeight weight = BorderWeight.Undefined;
		WorkbookData workbook;

		public Border(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		public int ColorIndex
		{
			get
			{
				return colorIndex;
			}
			set
			{
				colorIndex = value;
			}
		}

		public Color Color
		{
			get
			{
				return workbook.Colors[colorIndex];
			}
			set
			{
				// Stores the palette index the workbook returns for the color, so reading Color
				// back yields the palette entry at that index.
				colorIndex = workbook.Colors.GetColorIndex(value);
			}
		}

		public BorderLineStyle LineStyle
		{
			get
			{
				return borderStyle;
			}
			set
			{
				borderStyle = value;
			}
		}

		public BorderWeight Weight
		{
			get
			{
				return weight;
			}
			set
			{
				weight = value;
			}
		}

		/// <summary>
		/// The BordersIndex argument is ignored by this method and every other indexed accessor, so
		/// all sides share one color, style and weight.
		/// </summary>
		public Color GetColor(BordersIndex index)
		{
			return this.Color;
		}

		public void SetColor(BordersIndex index, Color color)
		{
			this.Color = color;
		}

		public int GetColorIndex(BordersIndex index)
		{
			return this.ColorIndex;
		}

		public void SetColorIndex(BordersIndex index, int colorIndex)
		{
			this.ColorIndex = colorIndex;
		}

		public BorderLineStyle GetLineStyle(BordersIndex index)
		{
			return this.LineStyle;
		}

		public void SetLineStyle(BordersIndex index, BorderLineStyle lineStyle)
		{
			this.LineStyle = lineStyle;
		}

		public BorderWeight GetWeight(BordersIndex index)
		{
			return this.Weight;
		}

		public void SetWeight(BordersIndex index, BorderWeight borderWeight)
		{
			this.Weight = borderWeight;
		}
	}

	/// <summary>
	/// Uses the same pattern of creating sub-objects on first read as AxisTitle, with a fixed name.
	/// </summary>
	internal class ChartArea
	{
		internal IBorders border;
		Font font;
		internal IInterior interior;
		bool shadow;
		WorkbookData workbook;

		internal ChartArea(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		public IBorders Border
		{
			get
			{
				if (border == null)
					border = new Border(workbook);
				return border;
			}
		}

		public IFont Font
		{
			get
			{
				if (font == null)
					font = workbook.FontTable.CreateFont();
				return font;
			}
		}

		public IInterior Interior
		{
			get
			{
				if (interior == null)
					interior = new InteriorImplementation(workbook);
				return interior;
			}
		}

		public string Name
		{
			get
			{
				return "ChartArea";
			}
		}

		public bool Shadow
		{
			get
			{
				return shadow;
			}
			set
			{
				shadow = value;
			}
		}
	}
}
