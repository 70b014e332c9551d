/*
 * Measures a single line of text through a render engine, and one static instance is available for
 * shared use. Null text gives a 0x0 size. Empty text gives the size of "1" with its extent along
 * the writing direction set to zero, height for VerticalRL and width otherwise, so it keeps its
 * line thickness.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _MeasureSingleLineStringRenderApi : IMeasureSingleLineStringRenderApi, IRenderApi
	{
		public _MeasureSingleLineStringRenderApi()
		{
			this.api = "dual-engine";
		}

		public static readonly _MeasureSingleLineStringRenderApi _measureSingleLineStringRenderApi = new _MeasureSingleLineStringRenderApi();

		public ISize measureSingleLineString(IRenderEngine renderEngine, string s)
		{
			if (s == null)
			{
				return new _Size(0, 0);
			}

			if (s.Length <= 0)
			{
				var unitSize = renderEngine.measureString("1");
				var vertical = renderEngine.textWritingMode == TextWritingMode.VerticalRL;
				if (vertical)
				{
					unitSize.height = 0;
				}
				else
				{
					unitSize.width = 0;
				}

				return unitSize;
			}

			return renderEngine.measureString(s);
		}

		private string _api;

		public string api
		{
			get { return this._api; }
			private set { this._api = value; }
		}
	}
}
