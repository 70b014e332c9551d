using Infragistics.Documents.Excel.Filtering;
using Infragistics.Documents.Excel.Sorting;
using Infragistics.Documents.OfficeOpenXml.Excel;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX
{
	/// <summary>The conversions between the object model's settings and the worksheet part's simple types.</summary>
	internal static partial class XlsxUtilities
	{
		internal static DataValidationErrorStyle ToDataValidationErrorStyle(ST_DataValidationErrorStyle value)
		{
			return value == ST_DataValidationErrorStyle.warning ? DataValidationErrorStyle.Warning
				: value == ST_DataValidationErrorStyle.information ? DataValidationErrorStyle.Information : DataValidationErrorStyle.Stop;
		}

		internal static ST_DataValidationErrorStyle ToST_DataValidationErrorStyle(DataValidationErrorStyle value)
		{
			return value == DataValidationErrorStyle.Warning ? ST_DataValidationErrorStyle.warning
				: value == DataValidationErrorStyle.Information ? ST_DataValidationErrorStyle.information : ST_DataValidationErrorStyle.stop;
		}

		internal static DataValidationOperatorType ToDataValidationOperatorType(ST_DataValidationOperator value)
		{
			switch (value)
			{
				case ST_DataValidationOperator.NotBetween: return DataValidationOperatorType.NotBetween;
				case ST_DataValidationOperator.EqualTo: return DataValidationOperatorType.Equal;
				case ST_DataValidationOperator.NotEqualTo: return DataValidationOperatorType.NotEqual;
				case ST_DataValidationOperator.GreaterThan: return DataValidationOperatorType.GreaterThan;
				case ST_DataValidationOperator.LessThan: return DataValidationOperatorType.LessThan;
				case ST_DataValidationOperator.GreaterThanOrEqualTo: return DataValidationOperatorType.GreaterThanOrEqual;
				case ST_DataValidationOperator.LessThanOrEqualTo: return DataValidationOperatorType.LessThanOrEqual;
				default: return DataValidationOperatorType.Between;
			}
		}

		internal static ST_DataValidationOperator ToST_DataValidationOperator(DataValidationOperatorType value)
		{
			switch (value)
			{
				case DataValidationOperatorType.NotBetween: return ST_DataValidationOperator.NotBetween;
				case DataValidationOperatorType.Equal: return ST_DataValidationOperator.EqualTo;
				case DataValidationOperatorType.NotEqual: return ST_DataValidationOperator.NotEqualTo;
				case DataValidationOperatorType.GreaterThan: return ST_DataValidationOperator.GreaterThan;
				case DataValidationOperatorType.LessThan: return ST_DataValidationOperator.LessThan;
				case DataValidationOperatorType.GreaterThanOrEqual: return ST_DataValidationOperator.GreaterThanOrEqualTo;
				case DataValidationOperatorType.LessThanOrEqual: return ST_DataValidationOperator.LessThanOrEqualTo;
				default: return ST_DataValidationOperator.Between;
			}
		}

		internal static DataValidationImeMode ToDataValidationImeMode(ST_DataValidationImeMode value)
		{
			return (DataValidationImeMode)System.Enum.Parse(typeof(DataValidationImeMode), value.ToString(), true);
		}

		internal static ST_DataValidationImeMode ToST_DataValidationImeMode(DataValidationImeMode value)
		{
			return (ST_DataValidationImeMode)System.Enum.Parse(typeof(ST_DataValidationImeMode), value.ToString(), true);
		}

		internal static DataValidationType ToDataValidationType(ST_DataValidationType value)
		{
			switch (value)
			{
				case ST_DataValidationType.Integer: return DataValidationType.WholeNumber;
				case ST_DataValidationType.Decimal: return DataValidationType.Decimal;
				case ST_DataValidationType.List: return DataValidationType.List;
				case ST_DataValidationType.DateTime: return DataValidationType.Date;
				case ST_DataValidationType.Time: return DataValidationType.Time;
				case ST_DataValidationType.TextLength: return DataValidationType.TextLength;
				case ST_DataValidationType.Custom: return DataValidationType.Formula;
				default: return DataValidationType.AnyValue;
			}
		}

		internal static ST_DataValidationType ToST_DataValidationType(DataValidationType value)
		{
			switch (value)
			{
				case DataValidationType.WholeNumber: return ST_DataValidationType.Integer;
				case DataValidationType.Decimal: return ST_DataValidationType.Decimal;
				case DataValidationType.List: return ST_DataValidationType.List;
				case DataValidationType.Date: return ST_DataValidationType.DateTime;
				case DataValidationType.Time: return ST_DataValidationType.Time;
				case DataValidationType.TextLength: return ST_DataValidationType.TextLength;
				case DataValidationType.Formula: return ST_DataValidationType.Custom;
				default: return ST_DataValidationType.Any;
			}
		}

		internal static Orientation ToOrientation(ST_Orientation value)
		{
			return value == ST_Orientation.portrait ? Orientation.Portrait : value == ST_Orientation.landscape ? Orientation.Landscape : Orientation.Default;
		}

		internal static ST_Orientation ToST_Orientation(this Orientation value)
		{
			return value == Orientation.Portrait ? ST_Orientation.portrait : value == Orientation.Landscape ? ST_Orientation.landscape : ST_Orientation.@default;
		}

		internal static PrintErrors ToPrintErrors(ST_PrintError value)
		{
			switch (value)
			{
				case ST_PrintError.blank: return PrintErrors.DontPrint;
				case ST_PrintError.dash: return PrintErrors.PrintAsDashes;
				case ST_PrintError.NA: return PrintErrors.PrintAsNA;
				default: return PrintErrors.PrintAsDisplayed;
			}
		}

		internal static ST_PrintError ToST_PrintError(this PrintErrors value)
		{
			switch (value)
			{
				case PrintErrors.DontPrint: return ST_PrintError.blank;
				case PrintErrors.PrintAsDashes: return ST_PrintError.dash;
				case PrintErrors.PrintAsNA: return ST_PrintError.NA;
				default: return ST_PrintError.displayed;
			}
		}

		internal static PrintNotes ToPrintNotes(ST_CellComments value)
		{
			return value == ST_CellComments.asDisplayed ? PrintNotes.PrintAsDisplayed : value == ST_CellComments.atEnd ? PrintNotes.PrintAtEndOfSheet : PrintNotes.DontPrint;
		}

		internal static ST_CellComments ToST_CellComments(this PrintNotes value)
		{
			return value == PrintNotes.PrintAsDisplayed ? ST_CellComments.asDisplayed : value == PrintNotes.PrintAtEndOfSheet ? ST_CellComments.atEnd : ST_CellComments.none;
		}

		internal static PaneLocation ToPaneLocation(ST_Pane value)
		{
			return (PaneLocation)(int)value;
		}

		internal static WorksheetView ToWorksheetView(ST_SheetViewType value)
		{
			return value == ST_SheetViewType.pageBreakPreview ? WorksheetView.PageBreakPreview : value == ST_SheetViewType.pageLayout ? WorksheetView.PageLayout : WorksheetView.Normal;
		}

		internal static ST_SheetViewType ToST_SheetViewType(this WorksheetView value)
		{
			return value == WorksheetView.PageBreakPreview ? ST_SheetViewType.pageBreakPreview : value == WorksheetView.PageLayout ? ST_SheetViewType.pageLayout : ST_SheetViewType.normal;
		}

		/// <summary>Hidden and very hidden sheets are both hidden in the object model.</summary>
		internal static WorksheetVisibility ToWorksheetVisibility(ST_SheetState value)
		{
			return value == ST_SheetState.visible ? WorksheetVisibility.Visible : WorksheetVisibility.Hidden;
		}

		internal static ST_SheetState ToST_SheetState(WorksheetVisibility value)
		{
			return value == WorksheetVisibility.Hidden ? ST_SheetState.hidden : ST_SheetState.visible;
		}

		// The calendars of the filters and of the schema, pairwise (the schema has no Saka calendar).
		private static readonly CalendarType[] CalendarTypes = { CalendarType.None, CalendarType.Gregorian, CalendarType.GregorianUS, CalendarType.Japan, CalendarType.Taiwan, CalendarType.Korea, CalendarType.Hijri, CalendarType.Thai, CalendarType.Hebrew, CalendarType.GregorianMiddleEastFrench, CalendarType.GregorianArabic, CalendarType.GregorianTransliteratedEnglish, CalendarType.GregorianTransliteratedFrench };

		internal static CalendarType ToCalendarType(this ST_CalendarType value)
		{
			return CalendarTypes[(int)value];
		}

		internal static ST_CalendarType ToST_CalendarType(this CalendarType value)
		{
			int index = System.Array.IndexOf(CalendarTypes, value);
			return index < 0 ? ST_CalendarType.none : (ST_CalendarType)index;
		}

		internal static PageOrder ToPageOrder(ST_PageOrder value)
		{
			return value == ST_PageOrder.overThenDown ? PageOrder.OverThenDown : PageOrder.DownThenOver;
		}

		internal static ST_PageOrder ToST_PageOrder(this PageOrder value)
		{
			return value == PageOrder.OverThenDown ? ST_PageOrder.overThenDown : ST_PageOrder.downThenOver;
		}

		internal static ST_Pane ToST_Pane(this PaneLocation value)
		{
			return (ST_Pane)(int)value;
		}

		internal static SortMethod ToSortMethod(this ST_SortMethod value)
		{
			return value == ST_SortMethod.stroke ? SortMethod.Stroke : value == ST_SortMethod.pinYin ? SortMethod.PinYin : SortMethod.Default;
		}

		internal static ST_SortMethod ToST_SortMethod(this SortMethod value)
		{
			return value == SortMethod.Stroke ? ST_SortMethod.stroke : value == SortMethod.PinYin ? ST_SortMethod.pinYin : ST_SortMethod.none;
		}
	}
}
