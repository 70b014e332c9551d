/*
 * Enums for picker kinds, layout direction, date parts, border line styles, check marks, button
 * appearance and caption layout, auto scale modes, text alignment and scope filtering.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel
{
    #region IXlSlider

    internal enum PickerKind
    {
		ColorPicker,
		DateTimePicker,
		TimePicker,
		MonthPicker,
		List,
		Slider,
		Calculator,
		WorkflowList,
		MultiColumn
    }

	#endregion IXlSlider

	internal enum LayoutDirection
    {
		horizontal,
		vertical
	}

	enum DatePart
    {
		/// <summary>
		/// Numbering starts at 1, so the default value 0 of a DatePart field matches no named
		/// member.
		/// </summary>
		Year = 1,
		Month = 2,
		Day = 3
	}

	internal enum BorderLineStyle2
	{
		None,
		Solid,
		Dashed,
		Beveled,
		Inset,
		Underline,
		Unknown
	}

	internal enum CheckMarkStyle
	{
		Check,
		Circle,
		Cross,
		Diamond,
		Square,
		Star
	}

	internal enum ButtonAppearance
	{
		None,
		Invert,
		Outline,
		Push
	}

	internal enum ButtonCaptionLayout
	{
		CaptionOnly,
		ImageOnly,
		CaptionBelowIcon,
		CaptionAboveIcon,
		CaptionAtRight,
		CaptionAtLeft,
		CaptionOverlaid
	}

	internal enum AutoScaleMode
	{
		Always,
		Bigger,
		Smaller,
		Never
	}

	internal enum TextAlignment2
	{
		Left,
		Center,
		Right
	}

	internal enum ScopeFilter
	{
		All,
		SpecifiedOnly,
		AllButSpecified
	}
}
