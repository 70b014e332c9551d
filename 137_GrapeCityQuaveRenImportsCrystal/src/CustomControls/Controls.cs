using System;
using System.Globalization;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;
using GrapeCity.QuaveRen.PageReportModel;
using Style = GrapeCity.QuaveRen.PageReportModel.Style;

namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
	/// <summary>
	/// Stateless apart from the name of the item being converted, which ConvertCommonProperties
	/// records so later warnings can name it.
	/// </summary>
	internal sealed class Controls
	{
		private readonly IMessageLogger _messageLogger;
		/// <summary>
		/// Set by ConvertCommonProperties; any warning logged before that call for an item reports
		/// the previous item's name.
		/// </summary>
		private string _reportItemName;

		/// <summary>
		/// Initializes a new instance of the Controls class.
		/// </summary>
		/// <param name="messageLogger">A mechanism to log messages.</param>
		public Controls(IMessageLogger messageLogger)
		{
			_messageLogger = messageLogger;
		}

		/// <summary>
		/// Converts a Crystal field object to an QuaveRen text box.
		/// </summary>
		/// <param name="fieldObject">Crystal field object.</param>
		/// <param name="formulaFields">Crystal formula definitions needed for finding formula field references.</param>
		/// <returns>Converted QuaveRen text box.</returns>
		public TextBox CreateTextbox(FieldObject fieldObject, FormulaFieldDefinitions formulaFields)
		{
			// Runs first so the item name is recorded before any warning in the switch below.
			var txtBox = CreateCommonTextbox(fieldObject);

			switch (fieldObject.DataSource.Kind)
			{
				case FieldKind.DatabaseField:
				case FieldKind.GroupNameField:
				case FieldKind.ParameterField:
					txtBox.Value = Helper.ConvertToExpression(fieldObject.DataSource.FormulaName, _messageLogger);
					txtBox.Style.Format = ConvertFormat(fieldObject.DataSource.ValueType);
					break;
				case FieldKind.FormulaField:
					txtBox.Value = Helper.CrystalExpressionLookup(fieldObject.DataSource.FormulaName, formulaFields, _messageLogger);
					txtBox.Style.Format = ConvertFormat(fieldObject.DataSource.ValueType);
					break;
				// A running total is formatted by the type of the field it summarizes; the cast
				// falls back to the data source's own type when the definition is not a
				// RunningTotalFieldDefinition.
				case FieldKind.RunningTotalField:
					txtBox.Value = Helper.SummaryLookup(fieldObject.DataSource as RunningTotalFieldDefinition, _messageLogger);
					if (fieldObject.DataSource is RunningTotalFieldDefinition)
					{
						txtBox.Style.Format =
							ConvertRunningTotalFormat(((RunningTotalFieldDefinition)fieldObject.DataSource).SummarizedField.ValueType);
					}
					else
					{
						txtBox.Style.Format = ConvertRunningTotalFormat(fieldObject.DataSource.ValueType);
					}
					break;
				case FieldKind.SpecialVarField:
					txtBox.Value = Helper.SpecialExpressionLookup(fieldObject.DataSource.FormulaName, _messageLogger);
					txtBox.Style.Format = ConvertFormat(fieldObject.DataSource.ValueType);
					break;
				// Unknown kinds still produce a text box holding the raw formula name, so the
				// layout is kept and only a warning is logged.
				default:
					_messageLogger.LogImportMessage(MessageSeverity.Warning,
						Resources.DataSourceKindNotSupported(fieldObject.DataSource.Kind.ToString(CultureInfo.InvariantCulture),
							_reportItemName));
					//Just assign the value, we can't do more in this case.
					txtBox.Value = ExpressionInfo.FromString(fieldObject.DataSource.FormulaName);
					txtBox.Style.Format = ConvertFormat(fieldObject.DataSource.ValueType);
					break;
			}
			// Color and font are applied after the value so they hold for every field kind,
			// including unsupported ones.
			txtBox.Style.Color = ConvertColor(fieldObject.Color);
			ConvertFont(fieldObject.Font, txtBox.Style);
			return txtBox;
		}

		/// <summary>
		/// Converts a Crystal text object to an QuaveRen text box.
		/// </summary>
		/// <param name="textObject">Crystal text object.</param>
		/// <returns>Converted QuaveRen text box.</returns>
		public TextBox CreateTextbox(TextObject textObject)
		{
			var txtBox = CreateCommonTextbox(textObject);
			// The text is stored as a literal string expression, not parsed as a formula.
			txtBox.Value = ExpressionInfo.FromString(textObject.Text); //the string literal
			txtBox.Style.Color = ConvertColor(textObject.Color);
			ConvertFont(textObject.Font, txtBox.Style);
			return txtBox;
		}

		/// <summary>
		/// Converts a Crystal box object to an QuaveRen rectangle control.
		/// </summary>
		/// <param name="boxObject">Crystal box object.</param>
		/// <returns>Converted QuaveRen rectangle control.</returns>
		public Container CreateRectangle(BoxObject boxObject)
		{
			var rectangle = new Container();
			ConvertCommonProperties(boxObject, rectangle);
			ConvertBorder(boxObject.Border, rectangle.Style);
			return rectangle;
		}

		/// <summary>
		/// Converts a Crystal line object to an QuaveRen line control.
		/// </summary>
		/// <param name="lineObject">Crystal line object.</param>
		/// <returns>Converted QuaveRen line control.</returns>
		public Line CreateLine(LineObject lineObject)
		{
			var line = new Line();
			ConvertCommonProperties(lineObject, line);
			line.Style.BorderStyle.Default = ConvertBorderStyle(lineObject.LineStyle);
			line.Style.Color = ConvertColor(lineObject.LineColor);
			// Crystal thickness is in twips; 20 twips equal one point, so a thickness of 40
			// becomes "2" points, written with invariant culture so the decimal separator is
			// always a dot.
			line.Style.BorderWidth.Default = ExpressionInfo.FromString(Extensibility.Definition.Components.Length.FromTwips(lineObject.LineThickness, Extensibility.Definition.Components.Length.Unit.Point).ToString(CultureInfo.InvariantCulture));
			return line;
		}

		/// <summary>
		/// Converts a Crystal box object that can't be supported by QuaveRen to an QuaveRen empty rectangle control.
		/// </summary>
		/// <param name="reportObject">Crystal box object.</param>
		/// <returns>Converted empty QuaveRen rectangle control.</returns>
		public Container CreateUnsupportedRectangle(ReportObject reportObject)
		{
			var rectangle = new Container();
			ConvertCommonProperties(reportObject, rectangle);
			return rectangle;
		}

		/// <summary>
		/// Converts a Crystal subreport object to an QuaveRen subreport control.
		/// </summary>
		/// <param name="subreportObject">Crystal subreport object.</param>
		/// <param name="isFpl">True if converting an FPL report.</param>
		/// <returns>Converted QuaveRen subreport control.</returns>
		public ReportItem CreateSubreport(SubreportObject subreportObject, bool isFpl)
		{
			// On-demand subreports become a blue underlined link whose drillthrough opens the
			// subreport by name, instead of an embedded subreport.
			if (subreportObject.EnableOnDemand)
			{
				var txtBox = CreateCommonTextbox(subreportObject);
				txtBox.Style.Color = ExpressionInfo.FromString("Blue");
				txtBox.Style.FontFamily = ExpressionInfo.FromString("Times New Roman");
				txtBox.Style.FontSize = ExpressionInfo.FromString("12pt");
				txtBox.Style.TextDecoration = ExpressionInfo.FromString("Underline");
				var subreportName = FilterSubreportName(subreportObject.SubreportName);
				txtBox.Value = ExpressionInfo.FromString(subreportName);
				txtBox.Action.Drillthrough.ReportName = subreportName;
				return txtBox;
			}
			// FPL reports get no embedded subreport; the caller receives null and must handle it.
			if (isFpl)
				return null;

			var subreport = new Subreport();

			// Order matters: position and size are set before ReportName, otherwise the height is
			// not assigned.
			ConvertCommonProperties(subreportObject, subreport); //This has to be before the report is assigned or else height won't get assigned.

			ConvertBorder(subreportObject.Border, subreport.Style);

			subreport.ReportName = FilterSubreportName(subreportObject.SubreportName);

			return subreport;
		}

		/// <summary>
		/// Common stuff to convert Crystal objects to QuaveRen text box controls.
		/// </summary>
		/// <param name="reportObject">Crystal report object to convert.</param>
		/// <returns>Converted QuaveRen text box control.</returns>
		private TextBox CreateCommonTextbox(ReportObject reportObject)
		{
			var txtBox = new TextBox();
			ConvertCommonProperties(reportObject, txtBox);

			ConvertBorder(reportObject.Border, txtBox.Style);

			// CanGrow is only switched on, never off, so the text box default is kept when Crystal
			// does not enable it.
			if (reportObject.ObjectFormat.EnableCanGrow)
				txtBox.CanGrow = true;

			//Convert horizontal alignment.
			switch (reportObject.ObjectFormat.HorizontalAlignment)
			{
				case Alignment.DefaultAlign:
					txtBox.Style.TextAlign = ExpressionInfo.FromString("General");
					break;
				case Alignment.LeftAlign:
					txtBox.Style.TextAlign = ExpressionInfo.FromString("Left");
					break;
				case Alignment.RightAlign:
					txtBox.Style.TextAlign = ExpressionInfo.FromString("Right");
					break;
				case Alignment.HorizontalCenterAlign:
					txtBox.Style.TextAlign = ExpressionInfo.FromString("Center");
					break;
				// Any other alignment leaves TextAlign unset and logs a warning.
				default:
					_messageLogger.LogImportMessage(MessageSeverity.Warning,
						Resources.AlignmentNotSupported(reportObject.ObjectFormat.HorizontalAlignment.ToString(CultureInfo.InvariantCulture),
							_reportItemName));
					break;
			}

			return txtBox;
		}

		/// <summary>
		/// Convert properties shared by all Crystal objects.
		/// </summary>
		/// <param name="reportObject">Crystal report object to convert.</param>
		/// <param name="reportItem">QuaveRen control to convert to.</param>
		private void ConvertCommonProperties(ReportObject reportObject, ReportItem reportItem)
		{
			// Also records the name used by every warning logged for this item afterwards.
			reportItem.Name = reportObject.Name;
			_reportItemName = reportObject.Name;
			// Crystal positions and sizes are in twips; 1440 twips make one inch.
			reportItem.Top = Extensibility.Definition.Components.Length.FromTwips(reportObject.Top);
			reportItem.Height = Extensibility.Definition.Components.Length.FromTwips(reportObject.Height);
			reportItem.Left = Extensibility.Definition.Components.Length.FromTwips(reportObject.Left);
			reportItem.Width = Extensibility.Definition.Components.Length.FromTwips(reportObject.Width);
			// Suppressed objects are kept but hidden, so their space in the layout is preserved.
			if (reportObject.ObjectFormat.EnableSuppress)
				reportItem.Visibility.Hidden = ExpressionInfo.FromString("true");
		}

		/// <summary>
		/// Convert Crystal font to an QuaveRen control's style.
		/// </summary>
		/// <param name="font">Crystal font</param>
		/// <param name="style">QuaveRen control's style, to be set.</param>
		private void ConvertFont(System.Drawing.Font font, Style style)
		{
			style.FontFamily = ExpressionInfo.FromString(font.FontFamily.Name);
			// Size uses invariant culture so 10.5 is written "10.5pt" in any locale.
			style.FontSize = ExpressionInfo.FromString(Convert.ToString(font.SizeInPoints, CultureInfo.InvariantCulture) + "pt");
			if (font.Italic)
				style.FontStyle = ExpressionInfo.FromString("Italic");
			if (font.Underline)
				style.TextDecoration = ExpressionInfo.FromString("Underline");
			if (font.Strikeout)
				style.TextDecoration = ExpressionInfo.FromString("LineThrough");
			// Only one text decoration can be kept; with both set, strikeout wins and a warning
			// says the underline is lost.
			if (font.Underline && font.Strikeout)
			{
				style.TextDecoration = ExpressionInfo.FromString("LineThrough");
				_messageLogger.LogImportMessage(MessageSeverity.Warning,
					Resources.UnderlineAndStrikeout(_reportItemName));
			}
			if (font.Bold)
				style.FontWeight = ExpressionInfo.FromString("Bold");
		}

		/// <summary>
		/// Convert Crystal border to an QuaveRen control's border.
		/// </summary>
		/// <param name="border">Crystal border</param>
		/// <param name="style">QuaveRen control's style, to apply border to.</param>
		private void ConvertBorder(Border border, Style style)
		{
			style.BackgroundColor = ConvertColor(border.BackgroundColor);
			style.BorderColor.Default = ConvertColor(border.BorderColor);
			style.BorderStyle.Top = ConvertBorderStyle(border.TopLineStyle);
			style.BorderStyle.Bottom = ConvertBorderStyle(border.BottomLineStyle);
			style.BorderStyle.Left = ConvertBorderStyle(border.LeftLineStyle);
			style.BorderStyle.Right = ConvertBorderStyle(border.RightLineStyle);
		}

		/// <summary>
		/// Convert Win32 color to Html color string.
		/// </summary>
		/// <param name="color">Win32 color</param>
		/// <returns>Html color string.</returns>
		private static ExpressionInfo ConvertColor(System.Drawing.Color color)
		{
			// Named colors keep their name, others become "#RRGGBB"; the alpha channel is dropped.
			return ExpressionInfo.FromString(System.Drawing.ColorTranslator.ToHtml(color));
		}

		/// <summary>
		/// Convert Crystal border style to QuaveRen border style string.
		/// </summary>
		/// <param name="lineStyle">Crystal line style</param>
		/// <returns>QuaveRen border style.</returns>
		private ExpressionInfo ConvertBorderStyle(LineStyle lineStyle)
		{
			string retVal;
			switch (lineStyle)
			{
				// No line and blank line both map to an empty style, as does an unrecognized style
				// after its warning.
				case LineStyle.NoLine:
				case LineStyle.BlankLine:
					retVal = "";
					break;
				case LineStyle.SingleLine:
					retVal = "Solid";
					break;
				case LineStyle.DoubleLine:
					retVal = "Double";
					break;
				case LineStyle.DashLine:
					retVal = "Dashed";
					break;
				case LineStyle.DotLine:
					retVal = "Dotted";
					break;
				default:
					retVal = "";
					_messageLogger.LogImportMessage(MessageSeverity.Warning,
						Resources.BorderStyleNotRecognized(_reportItemName));
					break;
			}
			return ExpressionInfo.FromString(retVal);
		}

		/// <summary>
		/// Convert Crystal running total format to an QuaveRen control's format string.
		/// </summary>
		/// <param name="valueType">Crystal value type.</param>
		/// <returns>String containing formatting characters that would be set on an QuaveRen control.</returns>
		private static ExpressionInfo ConvertRunningTotalFormat(FieldValueType valueType)
		{
			string retVal;
			switch (valueType)
			{
				case FieldValueType.CurrencyField:
					retVal = "C";
					break;
				case FieldValueType.DateField:
					retVal = "d";
					break;
				// Unlike ConvertFormat, running totals also give integer types the "N" format,
				// since a total of integers is shown as a number.
				case FieldValueType.Int8sField:
				case FieldValueType.Int8uField:
				case FieldValueType.Int16sField:
				case FieldValueType.Int16uField:
				case FieldValueType.Int32sField:
				case FieldValueType.Int32uField:
				case FieldValueType.NumberField:
					retVal = "N";
					break;
				case FieldValueType.TimeField:
					retVal = "t";
					break;
				default:
					retVal = "";
					break;
			}

			return ExpressionInfo.FromString(retVal);
		}

		/// <summary>
		/// Convert Crystal format to an QuaveRen control's format string.
		/// </summary>
		/// <param name="valueType">Crystal value type.</param>
		/// <returns>String containing formatting characters that would be set on an QuaveRen control.</returns>
		private static ExpressionInfo ConvertFormat(FieldValueType valueType)
		{
			string retVal;
			switch (valueType)
			{
				case FieldValueType.CurrencyField:
					retVal = "C";
					break;
				case FieldValueType.DateField:
					retVal = "d";
					break;
				case FieldValueType.NumberField:
					retVal = "N";
					break;
				case FieldValueType.TimeField:
					retVal = "t";
					break;
				// Types without a mapping get an empty format, leaving the value unformatted.
				default:
					retVal = "";
					break;
			}

			return ExpressionInfo.FromString(retVal);
		}

		/// <summary>
		/// Remove unnecessary file extension from subreport name.
		/// </summary>
		/// <param name="subreportName">Crystal subreport name.</param>
		/// <returns>Subreport name to be used by the converted report.</returns>
		private static string FilterSubreportName(string subreportName)
		{
			// Cuts at the first ".rpt" found anywhere, case-sensitive, so "Sales.rpt" becomes
			// "Sales" and "a.rpt.b" becomes "a"; a null name throws.
			var rptLocation = subreportName.IndexOf(".rpt");
			if (rptLocation != -1)
			{
				return subreportName.Substring(0, rptLocation);
			}
			return subreportName;
		}
	}
}
