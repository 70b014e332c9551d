/*
 * Exposes a chart's simple field to the designer, presenting its value expressions as a Values
 * collection edited through a collection editor.
 */
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	internal class SimpleFieldDesigner : ItemDesignerBase<SimpleField>, IReportItemChild
	{
		public ReportItem Parent { get; }

		public SimpleFieldDesigner(
			SimpleField component,
			ReportItem parent) : base(component)
		{
			Parent = parent;
			// Parent must be assigned first, because it is passed here when building Values from
			// the component's Value.
			Values = new DesignExpressionCollection(component.Value, Parent, null);
			AddProperty(this, x => x.Values, new EditorAttribute(typeof(EditableCollectionEditor), typeof(UITypeEditor)));
		}

		public DesignExpressionCollection Values { get; }
	}
}
