/*
 * Presents one report Group to a design-time list, reading most settings straight from it and
 * reporting edits back to the owning collection so that collection can announce the change. Name
 * goes through a lazily built GroupWrapper, while the three boolean flags are written through the
 * Group type's property descriptors.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
	internal class DesignBandedListGroup
	{
		private readonly DesignBandedListGroupCollection _owner;
		private Group _realGroup;

		public const string DisplayMemberPropertyName = "Name";

		public DesignBandedListGroup(Group Group, DesignBandedListGroupCollection owner)
		{
			_realGroup = Group;
			_owner = owner;
		}

		/// <summary>
		/// Created on first use of Group and then reused, so Name reads and writes always reach the
		/// same wrapper.
		/// </summary>
		private GroupWrapper _group;
		public GroupWrapper Group
		{
			get
			{
				if (_group == null)
				{
					_group = new GroupWrapper(_realGroup.BandedListComponent);
					_group.Initialize(_realGroup, _realGroup.BandedListComponent.CustomReportItem);
				}

				return _group;
			}
		}

		public SortByCollection Sorting
		{
			get { return _realGroup.Sorting; }
		}

		public Visibility Visibility
		{
			get { return _realGroup.Visibility; }
		}

		public string Name
		{
			get { return Group.Name; }
			set
			{
				// Assigning the current name does nothing and raises no notification.
				if (Group.Name != value)
				{
					Group.Name = value;
					RaiseItemChanged();
				}
			}
		}

		public HeaderFooterBand Header
		{
			get { return _realGroup.Header; }
		}

		public HeaderFooterBand Footer
		{
			get { return _realGroup.Footer; }
		}

		public bool KeepTogether
		{
			get { return _realGroup.KeepTogether; }
			set
			{
				// The write goes through the TypeDescriptor component model rather than the
				// property itself, and the change notice is sent even when the descriptor is not
				// found or the value did not change.
				PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(Group))["KeepTogether"];
				if (pd != null)
				{
					pd.SetValue(_realGroup, value);
				}
				RaiseItemChanged();
			}
		}

		public bool PreventOrphanedHeader
		{
			get { return _realGroup.PreventOrphanedHeader; }
			set
			{
				PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(Group))["PreventOrphanedHeader"];
				if (pd != null)
				{
					pd.SetValue(_realGroup, value);
				}
				RaiseItemChanged();
			}
		}

		public bool PreventOrphanedFooter
		{
			get { return _realGroup.PreventOrphanedFooter; }
			set
			{
				PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(Group))["PreventOrphanedFooter"];
				if (pd != null)
				{
					pd.SetValue(_realGroup, value);
				}
				RaiseItemChanged();
			}
		}

		private void RaiseItemChanged()
		{
			// Without an owner, edits still apply but nothing is notified.
			if (_owner != null)
				_owner.NotifyListItemChanged(this);
		}

		public static explicit operator Group(DesignBandedListGroup designBandedListGroup)
		{
			// Unwraps to the Group given at construction; a null operand throws
			// NullReferenceException.
			return designBandedListGroup._realGroup;
		}
	}
}
