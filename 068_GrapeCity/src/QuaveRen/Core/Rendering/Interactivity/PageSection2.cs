/*
 * Adapts a page header or footer definition for rendering. The print-on-first/last-page flags and
 * the height are read straight from the definition. The child items and the style are built
 * through the rendering context, using the data scope given at construction.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	internal sealed class PageSection2 : SectionBase, IPageSection, IReportItemContainer
	{
		private readonly PageHeaderFooter _rdlDefinition;
		private readonly IReportRenderingContext _parentContext;
		private readonly IDataScopeInternal _dataScope;
		private IStyle _style;

		internal PageSection2(IReportRenderingContext context, PageHeaderFooter rdlDefinition,
			IDataScopeInternal dataScope)
		{
			if (context == null) throw new ArgumentNullException("parentReport");
			if (rdlDefinition == null) throw new ArgumentNullException(nameof(rdlDefinition));
			if (dataScope == null) throw new ArgumentNullException(nameof(dataScope));

			_parentContext = context;
			_dataScope = dataScope;
			_rdlDefinition = rdlDefinition;
		}

		public bool PrintOnFirstPage => _rdlDefinition.PrintOnFirstPage;

		public Length Height => _rdlDefinition.Height;

		public bool PrintOnLastPage => _rdlDefinition.PrintOnLastPage;

		public override IEnumerable<IRenderComponent> RenderComponents => ReportItems;

		/// <summary>
		/// Not cached: each access asks the context to build the child items again, so every
		/// enumeration yields new item objects.
		/// </summary>
		public IEnumerable<IReportItem> ReportItems =>
			_parentContext.CreateReportItems(_rdlDefinition.ReportItems, _dataScope);

		/// <summary>
		/// Created on first access and reused afterwards; the section passes itself to the style
		/// factory as the owner.
		/// </summary>
		public IStyle Style => _style ?? (_style = _parentContext.CreateStyle(_rdlDefinition.Style, this));
	}
}
