/*
 * Represents a chart series or category member as a group item. It wraps the data builder member
 * definition, the tablix data member used to evaluate its expressions, and its parent. Children
 * are produced in the constructor by a callback that receives the new member, so they can refer
 * back to it as their parent. The label and the data element name come from evaluating the
 * definition's label in the data member's scope, with fallbacks. Document map and custom property
 * members return fixed values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Data;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    internal sealed class ChartMember : Group, IChartMember
    {
        #region Constructors

        public ChartMember(Chart owner, ReportsCore.DataBuilder.ChartMember definition, TablixDataMember dataMember,
            IChartMember parent, Func<IChartMember, IEnumerable<IChartMember>> makeChildren)
            : base(definition.GroupName)
        {
            Chart = owner;
            Definition = definition;
            DataMember = dataMember;
            Parent = parent;
            // The callback runs before the constructor finishes, but after the chart, definition,
            // data member and parent are set, so it can read them.
            Children = makeChildren(this).ToItemCollection();
        }

        #endregion

        #region Properties

        public Chart Chart { get; private set; }
        public ReportsCore.DataBuilder.ChartMember Definition { get; private set; }
        public TablixDataMember DataMember { get; private set; }

        #endregion


        #region Implementation of IChartMember

        private Chart Owner
        {
            get
            {
                return Chart;
            }
        }

        private string DefaultDataElementName 
        {
            get
            {
                if (Definition.IsCategory)
                {
                    // These names are used by DataElementName only when there is no grouping and
                    // the label evaluates to an empty string.
                    return "Category0";
                }
                return "Series0";
            }
        }

        public override object LabelValue
        {
            get
            {
                // The label is evaluated on every read and not cached, so Label, MemberLabel and
                // DataElementName each evaluate it again.
                return DataMember.Evaluate(Definition.Label);
            }
        }
        public IItemCollection<IChartMember> Children { get; private set; }

        public bool IsInnerMostMember
        {
            get
            {
                // A member with no children is a leaf of the series or category tree.
                return Children.Count == 0;
            }
        }

        public bool IsStatic
        {
            get
            {
                return Definition.IsStatic;
            }
        }

        Grouping Grouping { get { return Definition.Grouping; } }

        public override DataElementOutput DataElementOutput
        {
            get
            {
                // A member without grouping always reports Output.
                if (Grouping == null)
                    return DataElementOutput.Output;

                // The group's own setting is converted in the context of the owning chart's
                // definition.
                return RenderTools.ConvertRdlDataElementOutput(Grouping.DataElementOutput, Owner.Definition);
            }
        }

        public override string DataElementName
        {
            get
            {
                // Fallback order: the grouping's DataElementName, then the grouping's Name;
                // without a grouping, the label as an invariant-culture string, then the default
                // name. For an ungrouped category whose label evaluates to 5 the name is "5"; if
                // it evaluates to null it is "Category0".
                if (Grouping != null)
                {
                    if (!string.IsNullOrEmpty(Grouping.DataElementName))
                        return Grouping.DataElementName;
                    return Grouping.Name;
                }

                string label = Convert.ToString(LabelValue, CultureInfo.InvariantCulture);
                return string.IsNullOrEmpty(label) ? DefaultDataElementName : label;
            }
        }

        public int MemberDataPointIndex
        {
            get
            {
                return Definition.StaticIndex;
            }
        }

        public IChartMember Parent { get; private set; }

        #endregion Implementation of IChartMember


        #region Implementation of ITextBox

        public override string Label
        {
            get
            {
                // Label is formatted through the chart's text layout service, while MemberLabel
                // returns the raw evaluated value.
                return ChartExtension.FormatString(Owner, LabelValue);
            }
        }
        public object MemberLabel
        {
            get
            {
                return LabelValue;
            }
        }
        #endregion

        #region Implementation of ISortableItem

        public SortOrder SortOrder
        {
            get
            {
                // Only dynamic members with at least one sort expression report an order, and only
                // the first sort expression's direction counts.
                if (!IsStatic &&
                    Definition.Sorting != null &&
                    Definition.Sorting.Count > 0)
                {
                    return Definition.Sorting[0].Direction == SortByDirection.Asc ? SortOrder.Ascending : SortOrder.Descending;
                }
                
                return SortOrder.None;
            }
        }

        #endregion

        #region Implementation of IReportItem

        public override CustomPropertyCollection CustomProperties
        {
            get
            {
                return null;
            }
        }

        #endregion


        #region Implementation of IDocumentMapItem

        public bool Hidden
        {
            get
            {
                return false;
            }
        }

        public bool IsToggleChild
        {
            get
            {
                return false;
            }
        }

        public ITextBox ToggleParent
        {
            get
            {
                return null;
            }
        }

        #endregion
    }
}
