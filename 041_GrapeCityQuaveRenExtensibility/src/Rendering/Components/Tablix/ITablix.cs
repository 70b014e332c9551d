/*
 * Read-only rendering view of a tablix: layout direction, band layout, the corner, row and column
 * hierarchies and body, four margins as Length values, and flags for fixed, repeated and hidden
 * headers, scrolling and borders at page breaks. Besides its own members it inherits the
 * data-region, overflow, report-item, render-component, service-provider, document-map and
 * section-region contracts.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface ITablix: IDataRegion, IOverflowItem, IReportItem, IRenderComponent, System.IServiceProvider, IDocumentMapItem, ISectionRegion
	{
		IBandLayoutOptions BandLayoutOptions
		{
			get;
		}
		TablixLayoutDirection LayoutDirection
		{
			get;
		}

		int Columns
		{
			get;
		}

		int Rows
		{
			get;
		}

		ITablixCorner Corner
		{
			get;
		}

		ITablixHierarchy ColumnHierarchy
		{
			get;
		}

		ITablixHierarchy RowHierarchy
		{
			get;
		}

		ITablixBody Body
		{
			get;
		}

		GrapeCity.QuaveRen.Extensibility.Definition.Components.Length BottomMargin
		{
			get;
		}

		GrapeCity.QuaveRen.Extensibility.Definition.Components.Length LeftMargin
		{
			get;
		}

		GrapeCity.QuaveRen.Extensibility.Definition.Components.Length RightMargin
		{
			get;
		}

		GrapeCity.QuaveRen.Extensibility.Definition.Components.Length TopMargin
		{
			get;
		}

		bool FixedColumnHeaders
		{
			get;
		}

		bool FixedRowHeaders
		{
			get;
		}

        /// <summary>
        /// Count of groups placed before the row headers; the interface sets no range on it.
        /// </summary>
        int GroupsBeforeRowHeaders
        {
            get;
        }

		bool CanScroll
		{
			get;
		}

		bool HideStaticsIfNoRows
		{
			get;
		}

		bool OmitBorderOnPageBreak
		{
			get;
		}

		bool RepeatColumnHeaders
		{
			get;
		}

		bool RepeatRowHeaders
		{
			get;
		}
	}
}
