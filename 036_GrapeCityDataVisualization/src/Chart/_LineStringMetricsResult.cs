/*
 * Pairs one line of text with its measured size; both are set only by the constructor, and clone
 * copies the text and size references into a new instance.
 */
namespace GrapeCity.DataVisualization.Chart
{

    public class _LineStringMetricsResult:ILineStringMetricsResult, ICloneable<ILineStringMetricsResult>
	{
		public string text { get; private set; }

		public ISize size { get; private set; }

		public _LineStringMetricsResult(string text, ISize size)
		{
			this.text = text;
			this.size = size;
		}

		public ILineStringMetricsResult clone()
		{
			return new _LineStringMetricsResult(this.text, this.size);
		}
	}
}
