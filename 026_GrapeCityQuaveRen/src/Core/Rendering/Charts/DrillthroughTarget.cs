using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Drill-through target built by ActionProgram.Create; holds the target report name and the
	/// evaluated parameters for one rendered action.
	/// </summary>
	internal sealed class DrillthroughTarget : IDrillthrough
	{
		private DrillthroughParameter[] _parameters;

		private string _reportName;

		public DrillthroughParameter[] Parameters
		{
			get
			{
				return _parameters;
			}
			private set
			{
				_parameters = value;
			}
		}

		public int NumberOfParameters
		{
			get
			{
				DrillthroughParameter[] parameters = Parameters;
				// A null parameter array reads as zero parameters, so callers can loop on the
				// count without a null check.
				if (parameters == null)
				{
					return 0;
				}
				return parameters.Length;
			}
		}

		public string ReportName
		{
			get
			{
				return _reportName;
			}
			private set
			{
				_reportName = value;
			}
		}

		internal DrillthroughTarget(string reportName, DrillthroughParameter[] parameters)
		{
			ReportName = reportName;
			Parameters = parameters;
		}

		/// <summary>
		/// As 124's Drillthrough: the target holds only the report name and parameters (068's interface,
		/// which this class was written against, has no such member), so it builds no page document; null
		/// tells the viewer to load the named report itself.
		/// </summary>
		public System.IDisposable CreatePageDocument() => null;
	}
}
