/*
 * Wraps one report-model table group for the smart panel's group list, passing most properties
 * straight through to the wrapped group. The grouping is exposed through a wrapper that is created
 * on first read and then reused. Changes to Name and KeepTogether are reported back to the owning
 * DesignTableGroupCollection, which turns them into ItemChanged list events for bound controls.
 * The explicit conversion gives back the wrapped model group.
 */
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    internal class DesignTableGroup
    {
        #region Fields

        /// <summary>
        /// Name of the property that list controls show for each item; it matches the Name property
        /// below.
        /// </summary>
        public const string DisplayMemberPropertyName = "Name";

        /// <summary>
        /// May be null; change notifications are then dropped.
        /// </summary>
        private readonly DesignTableGroupCollection _owner;
        private readonly TableGroup _realTableGroup;
        /// <summary>
        /// Null until Grouping is first read, and reused after that.
        /// </summary>
        private GroupingWrapper _grouping;

        #endregion

        #region Constructors

        public DesignTableGroup(TableGroup tableGroup, DesignTableGroupCollection owner)
        {
            _realTableGroup = tableGroup;
            _owner = owner;
        }

        #endregion

        #region Public properties

        public GroupingWrapper Grouping
        {
            get
            {
                // The wrapper is built once, from the model group's grouping and its parent. The
                // parent must be a Table, or the cast throws InvalidCastException.
                if (_grouping == null)
                {
                    _grouping = new GroupingWrapper();
                    _grouping.Initialize(_realTableGroup.Grouping, (GrapeCity.QuaveRen.PageReportModel.Table)_realTableGroup.Parent);
                }
                return _grouping;
            }
        }

        public bool HasNotEmptyGroupExpression
        {
            get
            {
                // Only checks a wrapper that already exists, so this is false until Grouping has
                // been read at least once.
                if (_grouping == null || _grouping.GroupExpressions == null)
                {
                    return false;
                }

                return _grouping.GroupExpressions
                    .Cast<ExpressionInfoWrapper>()
                    .Any(groupExpression => !string.IsNullOrEmpty(groupExpression.Expression));
            }
        }

        public SortByCollection Sorting => _realTableGroup.Sorting;

        public Visibility Visibility => _realTableGroup.Visibility;

        public string Name
        {
            get { return Grouping.Name; }
            set
            {
                // Reading Name creates the grouping wrapper. The equality check means that
                // assigning the same name raises no ItemChanged event.
                if (Grouping.Name == value)
                {
                    return;
                }

                Grouping.Name = value;
                RaiseItemChanged();
            }
        }

        public Header Header => _realTableGroup.Header;

        public Footer Footer => _realTableGroup.Footer;

        public bool PreventOrphanedFooter
        {
            get { return _realTableGroup.PreventOrphanedFooter; }
            // Unlike Name and KeepTogether, this setter raises no ItemChanged notification.
            set { _realTableGroup.PreventOrphanedFooter = value; }
        }

        public bool KeepTogether
        {
            get { return _realTableGroup.KeepTogether; }
            set
            {
                // The value is written through the component model's property descriptor instead
                // of by direct assignment. If no descriptor is found, the value stays as it was,
                // but the change is still reported.
                var keepTogetherProperty = TypeDescriptor.GetProperties(typeof(TableGroup))["KeepTogether"];
                if (keepTogetherProperty != null)
                {
                    keepTogetherProperty.SetValue(_realTableGroup, value);
                }
                RaiseItemChanged();
            }
        }

        #endregion

        #region Private methods

        private void RaiseItemChanged()
        {
            _owner?.NotifyListItemChanged(this);
        }

        #endregion

        #region Operators

        /// <summary>
        /// A null argument throws NullReferenceException.
        /// </summary>
        public static explicit operator TableGroup(DesignTableGroup designTableGroup)
        {
            return designTableGroup._realTableGroup;
        }

        #endregion
    }
}
