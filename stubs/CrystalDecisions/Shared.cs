// Stand-in for the Crystal report runtime's shared types (CrystalDecisions.Shared) that the .rpt
// importers (066, 137) name: kinds, styles, paper settings and connection settings; written from
// those callers.
using System;
using System.Collections.Generic;

namespace CrystalDecisions.Shared
{
	public enum AreaSectionKind { ReportHeader, PageHeader, GroupHeader, Detail, GroupFooter, PageFooter, ReportFooter }

	public enum ReportObjectKind { TextObject, FieldObject, FieldHeadingObject, LineObject, BoxObject, SubreportObject, PictureObject, ChartObject, CrossTabObject, OleObject }

	public enum FieldKind { DatabaseField, FormulaField, SummaryField, SpecialVarField, GroupNameField, RunningTotalField, ParameterField, SQLExpressionField }

	public enum FieldValueType
	{
		Int8sField, Int8uField, Int16sField, Int16uField, Int32sField, Int32uField, NumberField, CurrencyField, BooleanField,
		DateField, TimeField, StringField, DateTimeField, UnknownField
	}

	public enum LineStyle { NoLine, SingleLine, DoubleLine, DashLine, DotLine, BlankLine, LeaveAlone }

	public enum Alignment { DefaultAlign, LeftAlign, HorizontalCenterAlign, RightAlign, Justified, Decimal }

	public enum SummaryOperation
	{
		Sum, Average, SampleVariance, SampleStandardDeviation, Maximum, Minimum, Count, PopulationVariance, PopulationStandardDeviation,
		DistinctCount
	}

	public enum SortDirection { AscendingOrder, DescendingOrder }

	public enum SortFieldType { RecordSortField, GroupSortField }

	public enum PaperOrientation { DefaultPaperOrientation, Portrait, Landscape }

	public enum PaperSize
	{
		DefaultPaperSize, PaperLetter, PaperLetterSmall, PaperTabloid, PaperLedger, PaperLegal, PaperStatement, PaperExecutive,
		PaperA3, PaperA4, PaperA4Small, PaperA5, PaperB4, PaperB5, PaperFolio, PaperQuarto, Paper10x14, Paper11x17, PaperNote,
		PaperEnvelope9, PaperEnvelope10, PaperEnvelope11, PaperEnvelope12, PaperEnvelope14, PaperCsheet, PaperDsheet, PaperEsheet,
		PaperEnvelopeDL, PaperEnvelopeC5, PaperEnvelopeC3, PaperEnvelopeC4, PaperEnvelopeC6, PaperEnvelopeC65, PaperEnvelopeB4,
		PaperEnvelopeB5, PaperEnvelopeB6, PaperEnvelopeItaly, PaperEnvelopeMonarch, PaperEnvelopePersonal, PaperFanfoldUS,
		PaperFanfoldStdGerman, PaperFanfoldLegalGerman
	}

	/// <summary>Name/value settings of a connection (QE_DatabaseType, QE_LogonProperties, ...).</summary>
	[Serializable]
	public class NameValuePairs2 : List<NameValuePair2>
	{
		public object Lookup(string name)
		{
			var pair = Find(p => p.Name == name);
			return pair?.Value;
		}
	}

	[Serializable]
	public class NameValuePair2
	{
		public NameValuePair2(object name, object value)
		{
			Name = name as string;
			Value = value;
		}

		public string Name { get; set; }
		public object Value { get; set; }
	}

	[Serializable]
	public class DbConnectionAttributes
	{
		public NameValuePairs2 Collection { get; } = new NameValuePairs2();
	}

	[Serializable]
	public class ConnectionInfo
	{
		public string DatabaseName { get; set; } = string.Empty;
		public string UserID { get; set; } = string.Empty;
		public string Password { get; set; } = string.Empty;
		public DbConnectionAttributes Attributes { get; set; } = new DbConnectionAttributes();
	}

	[Serializable]
	public class TableLogOnInfo
	{
		public string TableName { get; set; } = string.Empty;
		public ConnectionInfo ConnectionInfo { get; set; } = new ConnectionInfo();
	}
}
