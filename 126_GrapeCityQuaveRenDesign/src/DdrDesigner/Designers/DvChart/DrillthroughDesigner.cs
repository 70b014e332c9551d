/*
 * Exposes a drillthrough's target report name, using a report-name converter, and its parameter
 * collection as editable properties, passing the parent report item down to each parameter
 * designer.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	/// <exclude />
	internal sealed class DrillthroughDesigner : ItemDesignerBase<Drillthrough>, IReportItemChild
	{
		public DrillthroughDesigner(Drillthrough drillthrough, ReportItem parent) : base(drillthrough)
		{
			Parent = parent;
			ComponentProperty(m => m.ReportName,
				Categories.Appearance,
				new TypeConverterAttribute(typeof(ReportNameTypeConverter)));
			// The parameter designer edits this drillthrough's own Parameters collection.
			Parameters = new ParameterCollectionDesigner(drillthrough.Parameters, parent);
			AddProperty(this, x => x.Parameters, Categories.Common);
		}

		public ReportItem Parent { get; }

		public ParameterCollectionDesigner Parameters { get; }
	}
}
