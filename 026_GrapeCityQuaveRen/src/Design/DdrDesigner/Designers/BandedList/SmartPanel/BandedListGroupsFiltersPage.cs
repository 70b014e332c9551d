/*
 * Shows the filters of the group selected on the owning groups page. It starts with an empty
 * filter list. On each selection change it builds a new FiltersPropertyProvider whose list is the
 * selected group's model filter list, or a new empty list when nothing is selected, and then
 * refreshes the custom report item. The handler added in the constructor is removed on dispose.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
	internal sealed class BandedListGroupsFiltersPage : FiltersPageBase
	{
		private DesignBandedListGroup _activeGroup;
		private readonly BandedListGroupsPageBase _owner;
	    private readonly BandedListDesigner _bandedListDesigner;

		public BandedListGroupsFiltersPage(BandedListDesigner bandedListDesigner, BandedListGroupsPageBase owner)
			: base(bandedListDesigner.Component.Site, new FiltersPropertyProvider
			{
				Owner = bandedListDesigner.Component,
				Filters = new System.Collections.Generic.List<Filter>()
			})
		{
		    _bandedListDesigner = bandedListDesigner;
			_owner = owner;
			_owner.SelectedBandedListGroupChanged += OnSelectedGroupChanged;
		}

		private void OnSelectedGroupChanged(object sender, EventArgs e)
		{
			_activeGroup = _owner.SelectedBandedListGroup;
			bool hasGroup = _activeGroup != null;

		    _bandedListDesigner.BandedListComponent.Site = _bandedListDesigner.Component.Site;

		    // Edits go straight to the group's live filter list. They are described against the
		    // component's CustomData property, and UpdateAction refreshes the custom report item
		    // after each one.
		    var propertyProvider = new FiltersPropertyProvider
		    {
		        Owner = _bandedListDesigner.Component,
				Filters = hasGroup ? _activeGroup.Group.Filters : new System.Collections.Generic.List<Filter>(),
                PropertyDescriptor = System.ComponentModel.TypeDescriptor
                    .GetProperties(_bandedListDesigner.Component.GetType())["CustomData"],
                UpdateAction = () =>
                {
                    _bandedListDesigner.BandedListComponent.UpdateCustomReportItemAndNotify();
                }
            };
			SetFiltersPropertyProvider(propertyProvider);

            _bandedListDesigner.BandedListComponent.UpdateCustomReportItemAndNotify();
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_owner.SelectedBandedListGroupChanged -= OnSelectedGroupChanged;
			}
			base.Dispose(disposing);
		}

		public override Guid UserContext
		{
			get { return SmartPanelHelpConstants.BandedListGroupsSPFiltersContext; }
		}
	}
}
