using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
    /// <summary>
    /// Wraps a Group so that each property edit that changes a value notifies the designer through
    /// the owner's component change service.
    /// </summary>
    internal class GroupWrapper : Component
    {
        private Group _realGroup;
        private ReportItem _owner;
        private ExpressionInfoCollectionBindingList _groupExpressions;

        /// <summary>
        /// Creates a new group for the banded list with both a header and a footer. No owner is set
        /// here, so edits made through this wrapper raise no change notification until Initialize
        /// is called.
        /// </summary>
        public GroupWrapper(BandedListComponent bandedList)
        {
            _realGroup = new Group(bandedList);
            _realGroup.CreateHeader();
            _realGroup.CreateFooter();
        }

        public GroupWrapper(Group group, ReportItem owner)
        {
            Initialize(group, owner);
        }

        /// <summary>
        /// Assigns real group and owner.
        /// </summary>
        /// <param name="realGroup">Real (not wrapped) group.</param>
        /// <param name="owner">The owner component, Banded List or Matrix.</param>
        public void Initialize(Group realGroup, ReportItem owner)
        {
            _realGroup = realGroup;
            _owner = owner;
        }

        /// <summary>
        /// Each guard returns silently when the owner, its site or the change service is missing,
        /// so edits still apply but the designer is not told of them.
        /// </summary>
        private void RaiseComponentChanged()
        {
            if (_owner == null)
                return;
            Component ownerComponent = _owner;
            if (ownerComponent.Site == null)
                return;
            var changeService = ownerComponent.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (changeService == null)
                return;
            // Only the owner is reported as changed, with no member or old and new values, so the
            // designer treats the whole report item as modified.
            changeService.OnComponentChanged(_owner, null, null, null);
        }

        /// <summary>
        /// Gets or sets the name of a <see cref="DataCollection"/> on which is placed a current
        /// <see cref="BandedListGroup"/>.
        /// </summary>
        public String DataCollectionName
        {
            get { return _realGroup.DataCollectionName; }
            set
            {
                // Equal values return early, so writing back the same value never marks the report
                // as changed.
                if (_realGroup.DataCollectionName == value)
                {
                    return;
                }
                _realGroup.DataCollectionName = value;
                RaiseComponentChanged();
            }
        }

        /// <summary>
        /// Gets or sets the name of the element in a <see cref="BandedListGroup"/> that contains data
        /// shared by all of the group instances.
        /// </summary>
        public String DataElementName
        {
            get { return _realGroup.DataElementName; }
            set
            {
                if (_realGroup.DataElementName == value)
                {
                    return;
                }
                _realGroup.DataElementName = value;
                RaiseComponentChanged();
            }
        }

        public DataElementOutput DataElementOutput
        {
            get { return _realGroup.DataElementOutput; }
            set
            {
                if (_realGroup.DataElementOutput == value)
                {
                    return;
                }
                _realGroup.DataElementOutput = value;
                RaiseComponentChanged();
            }
        }

        /// <summary>
        /// Gets or sets a flag that indicates whether grouping starts a new list section.
        /// </summary>
        public Boolean NewSection
        {
            get { return _realGroup.NewSection; }
            set
            {
                if (_realGroup.NewSection == value)
                {
                    return;
                }
                _realGroup.NewSection = value;
                RaiseComponentChanged();
            }
        }

        /// <summary>
        /// Gets collections of filter expressions for the group.
        /// </summary>
        public System.Collections.Generic.IList<Filter> Filters
        {
            // This returns the group's own list, so adding or removing filters through it raises
            // no change notification.
            get { return _realGroup.Filters; }
        }

        public ExpressionInfoCollectionBindingList GroupExpressions
        {
            // Created on first use and cached. If Initialize later swaps the group or owner, the
            // cached list still refers to the earlier group's expressions and owner.
            get { return _groupExpressions ?? (_groupExpressions = new ExpressionInfoCollectionBindingList(_realGroup.GroupExpressions, _owner)); }
        }

        /// <summary>
        /// Gets or sets an arbitrary string expression that identifies the group.
        /// </summary>
        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public ExpressionInfo Label
        {
            get { return _realGroup.Label; }
            set
            {
                // Compared with ==, so a different ExpressionInfo instance with the same text
                // still counts as a change unless ExpressionInfo defines equality.
                if (_realGroup.Label == value)
                {
                    return;
                }
                _realGroup.Label = value;
                RaiseComponentChanged();
            }
        }

        /// <summary>
        /// Gets or sets the name for the group item within a <see cref="BandedListComponent"/>.
        /// </summary>
        public String Name
        {
            get { return _realGroup.Name; }
            set
            {
                if (_realGroup.Name == value)
                {
                    return;
                }
                _realGroup.Name = value;
                RaiseComponentChanged();
            }
        }

        /// <summary>
        /// Gets or sets a setting that determines whether to insert a page break before or after each 
        /// grouping element.
        /// </summary>
        public BreakLocation PageBreakLocation
        {
            get { return _realGroup.PageBreak; }
            set
            {
                if (_realGroup.PageBreak == value)
                {
                    return;
                }
                _realGroup.PageBreak = value;
                RaiseComponentChanged();
            }
        }

        public StartNewPage NewPage
        {
            get { return _realGroup.NewPage; }
            set
            {
                if (_realGroup.NewPage == value)
                {
                    return;
                }
                _realGroup.NewPage = value;
                RaiseComponentChanged();
            }
        }

        /// <summary>
        /// Gets or sets an expression that identifies the parent group for a recursive hierarchy.
        /// </summary>
        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public ExpressionInfo Parent
        {
            get { return _realGroup.Parent; }
            set
            {
                if (_realGroup.Parent == value)
                {
                    return;
                }
                _realGroup.Parent = value;
                RaiseComponentChanged();
            }
        }

        /// <summary>
        /// Unwraps to the underlying group. Collections rely on this cast to keep the real group
        /// list in step with the wrappers.
        /// </summary>
        public static explicit operator Group(GroupWrapper group)
        {
            return group._realGroup;
        }

        /// <summary>
        /// These hide the Component members: Site always reads null and ignores writes, and Dispose
        /// does nothing, so the designer cannot site or dispose the wrapper as a component.
        /// </summary>
        public new event EventHandler Disposed;

        public new ISite Site
        {
            get { return null; }
            set { }
        }

        public new void Dispose()
        {
        }
    }
}
