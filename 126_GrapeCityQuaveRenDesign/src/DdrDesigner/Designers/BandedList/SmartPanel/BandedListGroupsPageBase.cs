/*
 * Base for the group pages of a banded list smart panel: group queries only work when the page is
 * itself a BandedListGroupsListPage, and any other page falls back to defaults. Activating the
 * page raises SelectedBandedListGroupChanged so listeners re-read the selected group.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
    internal class BandedListGroupsPageBase : BandedListPageBase
    {
		#region Events
	    public event EventHandler SelectedBandedListGroupChanged;

		#endregion
		public BandedListGroupsPageBase(BandedListDesigner bandedListDesigner) : base(bandedListDesigner, "Groups_Panel")
        {
        }

		/// <summary>
		/// The new modifier hides the base member and exposes the base ComponentsToDispose
		/// container.
		/// </summary>
		public new Container GetComponentsToDispose()
        {
            return base.ComponentsToDispose;
        }

		public bool IsUniqueName(string name)
        {
            // With no list control, every name counts as unique.
            return GetBandedListGroupListControl() == null || GetBandedListGroupListControl().CheckForUniqueGroupName(name);
        }

		public void UpdateGroupName()
        {
            if (GetBandedListGroupListControl() != null)
            {
                GetBandedListGroupListControl().RefreshGroupName();
            }
        }
		
		protected virtual void OnSelectedBandedListGroupChanged()
		{
			// The null-conditional call does nothing when there are no subscribers.
			SelectedBandedListGroupChanged?.Invoke(this, EventArgs.Empty);
		}

		#region Properties
		public DesignBandedListGroup SelectedBandedListGroup
		{
			get
			{
				if (GetBandedListGroupListControl() != null)
					return GetBandedListGroupListControl().BandedListGroup;
				return null;
			}
		}
		
		public int SelectedBandedListGroupIndex
		{
			get
			{
				if (GetBandedListGroupListControl() != null)
					return GetBandedListGroupListControl().GroupIndex;
				// With no list control no group is selected.
				return -1;
			}
		}
		#endregion

		#region Overridden methods
		protected override void OnIsActiveChanged()
		{
			base.OnIsActiveChanged();
			// Raised only on activation, not on deactivation.
			if (IsActive)
			{
			    OnSelectedBandedListGroupChanged();
			}
		}
		#endregion

		#region Helper methods
		public BandedListGroupsListPage GetBandedListGroupListControl()
		{
			BandedListGroupsListPage result = null;
			// Checks this instance's own type, so any other derived page gets null.
			if (this is BandedListGroupsListPage)
				result = (BandedListGroupsListPage) this;
			return result;
		}
		#endregion
	}
}
