namespace Infragistics.Documents.Excel.ConditionalFormatting
{
	/// <summary>Which value of the cells a color scale criterion stands at.</summary>
	public enum ColorScaleCriterionThreshold { Minimum, Midpoint, Maximum }

	/// <summary>The number of colors of a color scale.</summary>
	public enum ColorScaleType { TwoColor, ThreeColor }

	/// <summary>Where the axis of data bars with negative values is drawn.</summary>
	public enum DataBarAxisPosition { Automatic, Midpoint, None }

	/// <summary>The direction data bars grow in.</summary>
	public enum DataBarDirection { Context, LeftToRight, RightToLeft }

	/// <summary>How data bars are filled.</summary>
	public enum DataBarFillType { Gradient, SolidFill }

	/// <summary>Where the color of negative data bars comes from.</summary>
	public enum DataBarNegativeBarColorType { Color, SameAsPositive }

	/// <summary>Which side of the average an average condition keeps.</summary>
	public enum FormatConditionAboveBelow
	{
		AboveAverage, BelowAverage, EqualAboveAverage, EqualBelowAverage, AboveStandardDeviation, BelowStandardDeviation,
	}

	/// <summary>The icons of the icon sets.</summary>
	public enum FormatConditionIcon
	{
		BlackCircle, BlackCircleWithBorder, CircleWithOneWhiteQuarter, CircleWithThreeWhiteQuarters, CircleWithTwoWhiteQuarters, FourBars, FourFilledBoxes, GoldStar, GrayCircle, GrayDownArrow, GrayDownInclineArrow, GraySideArrow, GrayUpArrow, GrayUpInclineArrow, GreenCheck, GreenCheckSymbol, GreenCircle, GreenFlag, GreenTrafficLight, GreenUpArrow, GreenUpTriangle, HalfGoldStar, NoCellIcon, OneBar, OneFilledBox, PinkCircle, RedCircle, RedCircleWithBorder, RedCross, RedCrossSymbol, RedDiamond, RedDownArrow, RedDownTriangle, RedFlag, RedTrafficLight, SilverStar, ThreeBars, ThreeFilledBoxes, TwoBars, TwoFilledBoxes, WhiteCircleAllWhiteQuarters, YellowCircle, YellowDash, YellowDownInclineArrow, YellowExclamation, YellowExclamationSymbol, YellowFlag, YellowSideArrow, YellowTrafficLight, YellowTriangle, YellowUpInclineArrow, ZeroBars, ZeroFilledBoxes
	}

	/// <summary>The icon sets of icon conditions.</summary>
	public enum FormatConditionIconSet
	{
		IconSet3Arrows, IconSet3ArrowsGray, IconSet3Flags, IconSet3Signs, IconSet3Stars, IconSet3Symbols, IconSet3Symbols2, IconSet3TrafficLights1, IconSet3TrafficLights2, IconSet3Triangles, IconSet4Arrows, IconSet4ArrowsGray, IconSet4Rating, IconSet4RedToBlack, IconSet4TrafficLights, IconSet5Arrows, IconSet5ArrowsGray, IconSet5Boxes, IconSet5Quarters, IconSet5Rating, IconSetNoIcon
	}

	/// <summary>When a condition has to be evaluated again.</summary>
	public enum FormatConditionNotificationType { NoneRquired, WhenCellInRegionChanges, WhenAnyCellChanges }

	/// <summary>How a cell value condition compares.</summary>
	public enum FormatConditionOperator { Between, NotBetween, Equal, NotEqual, Greater, Less, GreaterEqual, LessEqual }

	/// <summary>How a text condition compares.</summary>
	public enum FormatConditionTextOperator { Contains, DoesNotContain, BeginsWith, EndsWith }

	/// <summary>The periods a date condition tests.</summary>
	public enum FormatConditionTimePeriod { Yesterday, Today, Tomorrow, LastSevenDays, LastWeek, ThisWeek, NextWeek, LastMonth, ThisMonth, NextMonth }

	/// <summary>Whether a rank condition keeps the top or bottom values.</summary>
	public enum FormatConditionTopBottom { Top, Bottom }

	/// <summary>The kinds of condition.</summary>
	public enum FormatConditionType
	{
		CellValue, Expression, ColorScale, DataBar, IconSets, Rank, UniqueValues, DuplicateValues, TextString,
		Blanks, NoBlanks, Errors, NoErrors, TimePeriod, Average,
	}

	/// <summary>What the value of a criterion is.</summary>
	public enum FormatConditionValueType
	{
		Number, LowestValue, HighestValue, Percentage, Formula, Percentile, AutomaticMinimum, AutomaticMaximum,
	}

	/// <summary>Whether a value equal to an icon's threshold gets the icon.</summary>
	public enum ThresholdComparison { GreaterThan, GreaterThanOrEqualTo }
}
