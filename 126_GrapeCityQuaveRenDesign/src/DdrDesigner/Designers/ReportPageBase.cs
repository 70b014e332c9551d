/*
 * Supplies shared state and helpers for the report's designer action pages. The constructor takes
 * the designer, casts its component to Report, builds a property provider for that report,
 * optionally adds a vertical stack layout, and looks up the master content service. Subclasses
 * then reach these through protected or public properties. Two setters write designer-level values
 * through the designer's shadow property descriptors: one by a single name, and one by walking a
 * path of nested child properties.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Utility;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal class ReportPageBase : DesignerActionPage
	{
		private readonly ReportDesigner _reportDesigner;
		private readonly Report _report;
		private readonly PropertyItemProvider _properties;
		private readonly IMasterContentService _masterContentService;

		/// <summary>
		/// The base receives the report component's site. Pass useStackLayoutManager as false when
		/// a subclass arranges its own controls.
		/// </summary>
		protected ReportPageBase(ReportDesigner reportDesigner, bool useStackLayoutManager = true)
			: base(reportDesigner.Component.Site, "")
		{
			_reportDesigner = reportDesigner;
			_report = (Report)reportDesigner.Component;
			_properties = PropertyItemProvider.Create(_report);

			if (useStackLayoutManager)
			{
				var layoutManager = new StackLayoutManager(this, ServiceProvider);
				layoutManager.Direction = StackLayoutDirection.Vertical;
				// The layout manager is registered in ComponentsToDispose so that it is disposed
				// along with the page's other owned components.
				ComponentsToDispose.Add(layoutManager);
			}

			// This is null when the page has no service provider or the provider does not offer
			// IMasterContentService, so callers must check for null.
			_masterContentService = ServiceProvider?.GetService(typeof(IMasterContentService)) as IMasterContentService;
		}

		public Report Report
		{
			get { return _report; }
		}

		protected ReportDesigner ReportDesigner
		{
			get { return _reportDesigner; }
		}

		protected PropertyItemProvider Properties
		{
			get { return _properties; }
		}

		public ControlRendering ControlRendering
		{
			get
			{
				// Each read builds a new ControlRendering with no second argument. Callers that
				// reuse it should keep their own reference.
				return new ControlRendering(ServiceProvider, null);
			}
		}

		/// <summary>
		/// Sets property of report designer via its shadow property name.
		/// </summary>
		/// <param name="shadowPropertyName">Shadow (designer) property name.</param>
		/// <param name="newValue">Property new value.</param>
		public void SetShadowProperty(string shadowPropertyName, object newValue)
		{
			// Unknown names are ignored silently: a missing descriptor leaves the report
			// unchanged.
			var pd = ReportDesigner.ShadowProperties[shadowPropertyName];
			if (pd == null)
				return;

			pd.SetValue(ReportDesigner.Component, newValue);
		}

		/// <summary>
		/// The first name is looked up in the designer's shadow properties, and each later name is
		/// looked up among the previous descriptor's child properties. For ["A","B","C"], the code
		/// reads A from the report, then reads B from A's value, and finally sets C on B's value. A
		/// single name sets that shadow property directly on the report. An empty path, an unknown
		/// name or a null intermediate value returns without changes.
		/// </summary>
		public void SetNestedShadowProperty(string[] shadowPropertyNames, object newValue)
		{
			if (shadowPropertyNames == null || shadowPropertyNames.Length == 0)
				return;

			var pd = ReportDesigner.ShadowProperties[shadowPropertyNames[0]];
			if (pd == null)
				return;

			// With one name there is nothing to descend into, so the target is the report itself.
			var nestedObject = shadowPropertyNames.Length > 1 ? pd.GetValue(Report) : Report;
			if (nestedObject == null)
				return;

			int i = 1;
			while (i < shadowPropertyNames.Length)
			{
				var collection = pd.GetChildProperties();
				if (collection == null)
					return;

				pd = collection[shadowPropertyNames[i]];
				if (pd == null)
					return;

				// The value of the last descriptor is not read, because that descriptor is the one
				// being set. The target stays the object that owns it.
				if (i < shadowPropertyNames.Length - 1)
					nestedObject = pd.GetValue(nestedObject);

				if (nestedObject == null)
					return;

				i++;
			}

			pd.SetValue(nestedObject, newValue);
		}

		public IMasterContentService MasterContentService
		{
			get { return _masterContentService; }
		}
	}
}
