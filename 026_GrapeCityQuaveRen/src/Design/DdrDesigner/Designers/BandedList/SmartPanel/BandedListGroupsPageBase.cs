/*
 * Shared base for the banded-list group pages, created under the "Groups_Panel" panel name, that
 * exposes the selected group and a SelectedBandedListGroupChanged event. Every query goes through
 * GetBandedListGroupListControl, which yields the instance itself only when it is a
 * BandedListGroupsListPage. Other derived pages therefore report no selection, accept any name as
 * unique and ignore name refreshes.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
    internal class BandedListGroupsPageBase : BandedListPageBase
    {
        #region ctor

        public BandedListGroupsPageBase(BandedListDesigner bandedListDesigner)
            : base(bandedListDesigner, "Groups_Panel")
        {
        }

        #endregion

        #region public events

        public event EventHandler SelectedBandedListGroupChanged;

        #endregion

        #region callback actions

        /// <summary>
        /// Exposes the protected ComponentsToDispose container to callers outside the class
        /// hierarchy.
        /// </summary>
        public Container GetComponentsToDispose()
        {
            return ComponentsToDispose;
        }

        #endregion

        public bool IsUniqueName(string name)
        {
            // Any name counts as unique on pages that are not the list page.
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
            SelectedBandedListGroupChanged?.Invoke(this, EventArgs.Empty);
        }

        public DesignBandedListGroup SelectedBandedListGroup
        {
            get
            {
                if (GetBandedListGroupListControl() != null)
                {
                    return GetBandedListGroupListControl().BandedListGroup;
                }

                return null;
            }
        }

        public int SelectedBandedListGroupIndex
        {
            get
            {
                if (GetBandedListGroupListControl() != null)
                {
                    return GetBandedListGroupListControl().GroupIndex;
                }

                // Pages that are not the list page have no group selected.
                return -1;
            }
        }

        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            // Activation raises the selection event again so subscribers reload the current
            // group's data.
            if (IsActive)
            {
                OnSelectedBandedListGroupChanged();
            }
        }

        public BandedListGroupsListPage GetBandedListGroupListControl()
        {
            BandedListGroupsListPage retVal = null;
            // A type check on this rather than a stored reference, so the result never changes
            // during the instance's lifetime.
            if (this is BandedListGroupsListPage)
            {
                retVal = (BandedListGroupsListPage)this;
            }

            return retVal;
        }
    }
}
