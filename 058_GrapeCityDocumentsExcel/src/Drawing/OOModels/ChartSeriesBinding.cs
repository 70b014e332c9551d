/*
 * Binds a chart series to a data binding, a formula reference and a name. DeepClone clones the
 * binding and the reference through their DeepClone methods in this document; both of those are
 * member-wise copies, so the binding's Value and Source objects are still shared with the source.
 */
using GrapeCity.Documents.Excel.Drawing;
namespace GrapeCity.Documents.Excel.Drawing.OOModels{

internal class ChartSeriesBinding 
{
	private ChartDataBinding binding;

	private ChartFormulaRef reference;

	private string name;

	public ChartSeriesBinding DeepClone()
	{
		ChartSeriesBinding clone = (ChartSeriesBinding)MemberwiseClone();
		if (binding != null)
		{
			clone.binding = binding.DeepClone();
		}
		if (reference != null)
		{
			clone.reference = reference.DeepClone();
		}
		return clone;
	}

	public ChartDataBinding Binding
	{
		get
		{
			return binding;
		}
		set
		{
			binding = value;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public ChartFormulaRef Reference
	{
		get
		{
			return reference;
		}
		set
		{
			reference = value;
		}
	}
}
}
