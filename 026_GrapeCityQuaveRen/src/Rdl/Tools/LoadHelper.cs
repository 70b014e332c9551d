/*
 * Loads a data set from a resource reference: the locator resolves the reference, the resource
 * value is parsed as XML with no external resolver, and the data set surrogate of one shared,
 * lazily created manager builds the IDataSet. A missing resource is traced as an error and gives
 * null.
 */
using System.Diagnostics;
using System.Xml;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;


namespace GrapeCity.QuaveRen.Rdl.Tools
{
	/// <summary>
	/// Loads a &lt;see cref="IDataSet"/&gt; from the specified path.
	/// </summary>
	public class LoadHelper
	{
		#region static
		static RdlManager _manager;
		static RdlManager Manager
		{
			get
			{
				if (_manager == null)
					_manager = new RdlManager();
				return _manager;
			}
		}



		#endregion
		#region public static

		public static IDataSet LoadDataSet(ResourceLocator resourceLocator, string dataSetReference)
		{
			var resource = resourceLocator.GetResource(new ResourceInfo(dataSetReference));
			if (resource.Value == null)
			{
				Trace.TraceError("Resource not found");
				return null;
			}

			using (var reader = new ReportXmlReader(new XmlTextReader(resource.Value) { XmlResolver = null }, Manager))
			{
				var surrogate = Manager.Surrogates.GetSurrogate(typeof(DataSet));
				// Positions the reader on its first node before the surrogate reads from it.
				reader.Read();
				return (IDataSet)surrogate.Read(reader);
			}
		}
		#endregion

	}
}
