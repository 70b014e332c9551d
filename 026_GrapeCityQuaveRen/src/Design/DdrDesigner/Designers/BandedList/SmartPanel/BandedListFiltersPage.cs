/*
 * Filters page for the banded list smart panel. The base page edits a DesignFiltersCollection
 * built from the custom report item's CustomData filters, while the nested provider exposes that
 * item as owner, its CustomData property descriptor and its filter list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
	internal sealed class BandedListFiltersPage : FiltersPageBase
	{
		private sealed class BlFiltersPropertyProvider : IFiltersPropertyProvider
		{
			private readonly CustomReportItem _cri;

			public BlFiltersPropertyProvider(CustomReportItem cri)
			{
				_cri = cri;
			}

			public IComponent Owner
			{
				get { return _cri; }
			}

			public PropertyDescriptor PropertyDescriptor
			{
				get
				{
					// The lookup is by name on the runtime type, so the result is null if that
					// type has no CustomData property.
					return TypeDescriptor.GetProperties(_cri.GetType())["CustomData"];
				}
			}

			public IList<Filter> Filters
			{
				get
				{
					return _cri.CustomData.Filters;
				}
			}

			public void Update()
			{
			}
		}

		/// <summary>
		/// The edited filters come from BandedListComponent.CustomReportItem, while the provider
		/// reads them from the designer's Component.
		/// </summary>
		public BandedListFiltersPage(BandedListDesigner bandedListDesigner)
			: base(bandedListDesigner.Component.Site, new DesignFiltersCollection(bandedListDesigner.BandedListComponent.CustomReportItem.CustomData.Filters), new BlFiltersPropertyProvider(bandedListDesigner.Component))
		{

		}

		public override Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.BandedListSPFiltersContext;
			}
		}
	}
}
