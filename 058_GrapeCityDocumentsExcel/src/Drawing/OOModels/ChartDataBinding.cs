/*
 * Pairs a value and a label with a ChartNode source. DeepClone is a plain member-wise copy, so the
 * copy refers to the same Value object and Source node as the original.
 */
using GrapeCity.Documents.Excel.AutoIo.Chart;
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{
internal class ChartDataBinding 
{
	private object value;

	private string label;

	private ChartNode source;

	public ChartNode Source
	{
		get
		{
			return source;
		}
		set
		{
			source = value;
		}
	}

	public ChartDataBinding DeepClone()
	{
		return (ChartDataBinding)MemberwiseClone();
	}

	public object Value
	{
		get
		{
			return this.value;
		}
		set
		{
			this.value = value;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}
}
}
