/*
 * Wraps a page header or footer definition as a render component that the rendering context can
 * walk. The constructor stores the context, the definition and the data scope. The print flags and
 * the height are read straight from the definition. Child items and the style are both built
 * through the context, but only the style is cached.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

#endregion

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Represents PageSection render component.
	/// </summary>
	/// <exclude/>
	internal sealed class PageSection2 : RenderComponentBase, IPageSection
	{
		readonly PageHeaderFooter _rdlDefinition;
		readonly IReportRenderingContext _parentReport;
		readonly IDataScopeInternal _dataScope;
		IStyle _style;

		/// <summary>
		/// Null is rejected for all three arguments, so the members below dereference the stored
		/// fields without checks.
		/// </summary>
		internal PageSection2(IReportRenderingContext context, PageHeaderFooter rdlDefinition, IDataScopeInternal dataScope)
		{
			if (context == null)
				throw new ArgumentNullException("parentReport");
			if (rdlDefinition == null)
				throw new ArgumentNullException("rdlDefinition");
			if (dataScope == null)
				throw new ArgumentNullException("dataScope");

			_parentReport = context;
			_dataScope = dataScope;
			_rdlDefinition = rdlDefinition;
		}

		#region IPageSection Members

		public bool PrintOnFirstPage
		{
			get { return _rdlDefinition.PrintOnFirstPage; }
		}

		public Length Height
		{
			get { return _rdlDefinition.Height; }
		}

		public bool PrintOnLastPage
		{
			get { return _rdlDefinition.PrintOnLastPage; }
		}

		public override IEnumerable<IRenderComponent> RenderComponents => ReportItems;

		/// <summary>
		/// Every read asks the context to build the items again in the stored data scope, so each
		/// enumeration of RenderComponents yields freshly created components.
		/// </summary>
		public IEnumerable<IReportItem> ReportItems => _parentReport.CreateReportItems(_rdlDefinition.ReportItems, _dataScope);

		/// <summary>
		/// The style is created on first access with this section as its owner, then reused on
		/// later reads.
		/// </summary>
		public IStyle Style => _style ?? (_style = _parentReport.CreateStyle(_rdlDefinition.Style, this));

		#endregion
	}
}
