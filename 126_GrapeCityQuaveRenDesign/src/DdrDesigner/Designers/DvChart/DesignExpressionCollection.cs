/*
 * Edits a list of chart field items at design time, with one ExpressionDesigner per item. Every
 * designer shares the same backing list, parent report item and name-edit flag. A new item's
 * expression is the next free name, built from the collection prefix and the values already used
 * in one chart plot's encodings. AddItem wraps an item in a designer, adds it with change
 * notification, then registers it with the host container.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.Enterprise.Data.Expressions;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	internal sealed class DesignExpressionCollection : DesignCollection<PageReportModel.DV.FieldItem, ExpressionDesigner>
	{
		private readonly Collection<PageReportModel.DV.FieldItem> _expressions;
		private readonly PageReportModel.ReportItem _parent;
		private readonly bool _allowNameEdit;

		internal DesignExpressionCollection(Collection<PageReportModel.DV.FieldItem> expressions, PageReportModel.ReportItem parent, string prefix = null, bool allowNameEdit = false)
			: base(prefix)
		{
			// A null list is rejected here, but the parent may be null.
			_expressions = expressions ?? throw new System.ArgumentNullException(nameof(expressions));
			_parent = parent;
			_allowNameEdit = allowNameEdit;
			Initialize(expressions);
		}

		protected override PageReportModel.DV.FieldItem CreateItem(System.Type type)
		{
			// Passing the current encoding values lets the name helper skip names that are already
			// in use in that plot.
			return new PageReportModel.DV.FieldItem(ExpressionInfo.FromString(DvUtils.GetNextItemName(((IDesignCollectionInternal)this).Prefix, GetItems().Select(x => x.Value))));
		}

		public override ExpressionDesigner CreateDesigner(PageReportModel.DV.FieldItem item)
		{
			return new ExpressionDesigner(_expressions, item, _parent, _allowNameEdit);
		}

		public void AddItem(PageReportModel.DV.FieldItem item, System.ComponentModel.Design.IDesignerHost designerHost)
		{
			var designer = CreateDesigner(item);
			AddWithNotify(designer);
			// Site-dependent code in the designer, such as its list index, works only once the
			// container has sited it here.
			designerHost.Container.Add(designer);
		}

		public override string ToString() => _expressions.DisplayName();

		private System.Collections.Generic.IEnumerable<PageReportModel.DV.FieldItem> GetItems()
		{
			const string prefix = "Plots";
			// This needs a site whose name contains "Plots" followed by a number. For example,
			// "Chart.Plots2.Values" becomes "Plots2.Values", then "Plots2", then 2.
			var index = int.Parse(Site.Name.Substring(Site.Name.IndexOf(prefix)).Split('.')[0].Substring(prefix.Length));
			// The parent must be a Chart that has a plot at that index.
			return (_parent as PageReportModel.DV.Chart).Plots[index].Encodings.GetFieldItems();
		}
	}
}
