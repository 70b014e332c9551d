using System;

namespace C1.Util.Licensing
{
	#region LicenseStatus
	// LicenseStatus is built from 102's C1/Util/Licensing/LicenseStatus.cs, the same enum.
	#endregion
}

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// None is the zero value, so a field of this type that was never set reads as None.
	/// </summary>
	internal enum ActionType
	{
		None,
		Translate,
		Zoom,
		Scale,
		Rotate3D,
		Pinch
	}

	/// <summary>
	/// None is the zero value and is the default for fields of this type.
	/// </summary>
	internal enum AxisView
	{
		None,
		Cartseian,
		Cartseian3D
	}

	/// <summary>
	/// None is the zero value and is the default for fields of this type.
	/// </summary>
	internal enum AxisStyle
	{
		None,
		Cartesian,
		Radar
	}

	/// <summary>
	/// Specifies how values are aggregated.
	/// </summary>
	public enum Aggregate
	{
		/// <summary>
		/// no aggregation. Value is set to None for first pass and has no impact when rebuilding
		/// </summary>
		None = 0,
		/// <summary>
		/// Value is the sum of all subitems
		/// </summary>
		Sum,
		/// <summary>
		/// Value is the number of children
		/// </summary>
		Count,
		/// <summary>
		/// Value is the average of all children
		/// </summary>
		Average,
		/// <summary>
		/// Value is the smallest of all children
		/// </summary>
		Minimum,
		/// <summary>
		/// Value is the largest of all children
		/// </summary>
		Maximum,
		/// <summary>
		/// Value is the variance of all children
		/// </summary>
		Variance,
		/// <summary>
		/// Value is the population variance of all children
		/// </summary>
		VariancePop,
		/// <summary>
		/// Value is the standard deviation of all children
		/// </summary>
		StandardDeviation,
		/// <summary>
		/// Value is the population standard deviation of all children
		/// </summary>
		StandardDeviationPop
	}

	/// <summary>
	/// Represents the method that handles the creation of an annotation.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The event data.</param>
	public delegate void AnnoCreatedEventHandler(object sender, AnnoCreatedEventArgs e);

	/// <summary>
	/// Specifies how to place annotations with large sizes in relation to datapoints.
	/// </summary>
	public enum AnnoPosition
	{
		/// <summary>
		/// Adaptive position: on InnerSide when datapoints are far from plot edges,
		/// and on OuterSide (facing plot area) when they are near (1/3 of plot size)
		/// </summary>
		Auto,
		/// <summary>
		/// Near position: on InnerSide (farther from plot area) of datapoints
		/// </summary>
		Near,
		/// <summary>
		/// Far position: on OuterSide (towards plot area) of datapoints
		/// </summary>
		Far,
		/// <summary>
		/// Disable displaying
		/// </summary>
		None
	}

	/// <summary>
	/// Specifies whether annotations can be overlapped or not.
	/// </summary>
	public enum AnnoVisibility
	{
		/// <summary>
		/// Hide overlapped
		/// </summary>
		HideOverlapped,
		/// <summary>
		/// Show all
		/// </summary>
		ShowAll
	}

	/// <summary>
	/// Represents the method that converts an axis value.
	/// </summary>
	/// <param name="val">The value to convert.</param>
	/// <returns>The converted value.</returns>
	public delegate double AxisConverter(double val);

	/// <summary>
	/// Specifies the Axis position
	/// </summary>
	[Flags]
	public enum AxisPosition
	{
		/// <summary>
		/// Near is the position of left axis in horizontal chart and bottom axis in vertical chart.
		/// </summary>
		Near = 0,
		/// <summary>
		/// Indicates the position is far.
		/// </summary>
		Far = 0x1,
		/// <summary>
		/// The position over the plotted data.
		/// </summary>
		OverData = 0x2,
		/// <summary>
		/// Disables shifting of last label if it is out of axis bounds.
		/// </summary>
		DisableLastLabelOverflow = 0x4,
		/// <summary>
		/// Places labels inside the plot area.
		/// </summary>
		Inner = 0x8
	}

	/// <summary>
	/// Represents the method that handles a change of the axis range.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The event data.</param>
	public delegate void AxisRangeChangedEventHandler(object sender, AxisRangeChangedEventArgs e);
	
	/// <summary>
	/// Specifies the position of scroll bars.
	/// </summary>
	public enum AxisScrollBarPosition
	{
		/// <summary>
		/// Scroll bars are located inside the axis.
		/// </summary>
		Auto = 0,
		/// <summary>
		/// Scroll bars are not located close to axes.
		/// </summary>
		None = 1
	}

	/// <summary>
	/// Specifies the axis type.
	/// </summary>
	public enum AxisType
	{
		/// <summary>
		/// X Axis
		/// </summary>
		X,
		/// <summary>
		/// Y Axis
		/// </summary>
		Y,
		/// <summary>
		/// Z Axis
		/// </summary>
		Z,
	}

    /// <summary>
    /// Without an access modifier this enum is internal. Bar is the zero value.
    /// </summary>
    enum BarAppearance
    {
        Bar,
        Box,
        Cylinder,
        Cone,
        Prism,
        Pyramid
    }
   
	/// <summary>
	/// Specifies the actions in chart's panel.
	/// </summary>
	public enum ChartPanelAction
	{
		/// <summary>
		/// None action.
		/// </summary>
		None,
		/// <summary>
		/// Move mouse action.
		/// </summary>
		MouseMove,
		/// <summary>
		/// Left button drag mouse action.
		/// </summary>
		LeftMouseButtonDrag,
		/// <summary>
		/// Right button drag mouse action.
		/// </summary>
		RightMouseButtonDrag
	}

	/// <summary>
	/// Specifies the chart panel attach mode.
	/// </summary>
	public enum ChartPanelAttach
	{
		/// <summary>
		/// Pan disabled
		/// </summary>
		None = 0,

		/// <summary>
		/// Pan enabled in x direction
		/// </summary>
		DataX = 1,

		/// <summary>
		/// Pan enabled in y direction
		/// </summary>
		DataY = 2,

		/// <summary>
		/// Pan enabled in x and y directions
		/// </summary>
		DataXY = 3
	}

	/// <summary>
	/// Specifies the mode for how the bubble size is determined by its value.
	/// </summary>
	public enum BubbleScale : byte
	{
		/// <summary>
		/// Specifies that size of bubbles is determined by its diameter
		/// </summary>
		Diameter = 0,
		/// <summary>
		/// Specifies that area of bubbles is determined by its value
		/// </summary>
		Area
	}
}
