using System.Xml.Linq;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>A serializer that may read an element as another report item than the one it builds (old charts as new ones).</summary>
	internal interface IItemConverter
	{
		GrapeCity.QuaveRen.PageReportModel.ReportItem ConvertedItem { get; set; }
	}

	/// <summary>A paragraph of a text box with its text runs.</summary>
	internal sealed class ParagraphRuns<TParagraph, TRuns>
	{
		public readonly TParagraph paragraph;
		public readonly TRuns runs;

		public ParagraphRuns(TParagraph paragraph, TRuns runs)
		{
			this.paragraph = paragraph;
			this.runs = runs;
		}
	}

	/// <summary>A paragraph with the values of its runs.</summary>
	internal sealed class ParagraphValues<TParagraph, TValues>
	{
		public readonly TParagraph paragraph;
		public readonly TValues values;

		public ParagraphValues(TParagraph paragraph, TValues values)
		{
			this.paragraph = paragraph;
			this.values = values;
		}
	}

	/// <summary>A text run with its value element.</summary>
	internal sealed class RunValue<TRun, TValue>
	{
		public readonly TRun run;
		public readonly TValue value;

		public RunValue(TRun run, TValue value)
		{
			this.run = run;
			this.value = value;
		}
	}
}
