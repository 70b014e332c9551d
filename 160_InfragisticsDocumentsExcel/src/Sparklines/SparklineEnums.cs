namespace Infragistics.Documents.Excel.Sparklines
{
	/// <summary>How the vertical axis of a sparkline group finds its minimum or maximum.</summary>
	public enum SparklineAxisMinMax { Individual, Group, Custom }

	/// <summary>How empty cells are shown in sparklines.</summary>
	public enum SparklineDisplayBlanksAs { Gap, Zero, Span }

	/// <summary>The kinds of sparkline.</summary>
	public enum SparklineType { Line, Column, Stacked }
}
