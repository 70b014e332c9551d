/*
 * Holds one filter in an editable form for the designer. Its operand values are spread over
 * separate properties, so property editors can bind to each one. The Filter-taking constructor
 * spreads a model filter's values by operator. ToFilter packs them back the same way. ToString
 * builds the label shown in the filters list. The operator decides which storage is used: Between
 * uses the two between values, In uses the value collection, and every other operator uses the
 * single value.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Text;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    public class DesignFilter
    {
        private FilterOperator _filterOperator;

        /// <summary>
        /// Each value starts as an empty expression, so an editor bound to an unused operand always
        /// has a non-null value.
        /// </summary>
        private ExpressionInfo _singleValue = ExpressionInfo.FromString(string.Empty);

        private ExpressionInfo _betweenValue1 = ExpressionInfo.FromString(string.Empty);

        private ExpressionInfo _betweenValue2 = ExpressionInfo.FromString(string.Empty);

        private readonly ExpressionInfoCollection _inValues = new ExpressionInfoCollection();

        public DesignFilter()
        {
            // Need to clear the filter values to avoid add of element when cell with propertyname "FilterValues" is activated
            _inValues = null;
        }

        /// <summary>
        /// Copies values according to the operator; when too few values are present, the empty
        /// defaults remain. For example, Between with a single value leaves both between values
        /// empty, and In keeps its values in the field-initialized collection.
        /// </summary>
        public DesignFilter(Filter filter)
        {
            this.FilterExpression = filter.FilterExpression;
            this._filterOperator = filter.Operator;
            if (!this._filterOperator.Equals(FilterOperator.Between) && !this._filterOperator.Equals(FilterOperator.In)
                && filter.FilterValues != null && filter.FilterValues.Count >= 1)
            {
                this._singleValue = filter.FilterValues[0];
            }
            else if (this._filterOperator.Equals(FilterOperator.Between) && filter.FilterValues != null && filter.FilterValues.Count >= 2)
            {
                this._betweenValue1 = filter.FilterValues[0];
                this._betweenValue2 = filter.FilterValues[1];
            }
            else if (this._filterOperator.Equals(FilterOperator.In) && filter.FilterValues != null && filter.FilterValues.Count > 0)
            {
                foreach (ExpressionInfo expressionInfo in filter.FilterValues)
                {
                    this._inValues.Add(expressionInfo);
                }
            }
        }

        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public virtual ExpressionInfo FilterExpression { get; set; }

        public FilterOperator FilterOperator
        {
            get { return this._filterOperator; }
            set { this._filterOperator = value; }
        }

        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ParentFieldsListStringExpressionInfoConverter))]
        public ExpressionInfo SingleValue
        {
            get { return this._singleValue; }
            set { this._singleValue = value; }
        }

        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ParentFieldsListStringExpressionInfoConverter))]
        public ExpressionInfo BetweenValue1
        {
            get { return this._betweenValue1; }
            set { this._betweenValue1 = value; }
        }

        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ParentFieldsListStringExpressionInfoConverter))]
        public ExpressionInfo BetweenValue2
        {
            get { return this._betweenValue2; }
            set { this._betweenValue2 = value; }
        }

        /// <summary>
        /// Read-only, because editing happens on the collection itself. It is null for filters made
        /// with the parameterless constructor.
        /// </summary>
        public ExpressionInfoCollection InValues
        {
            get { return this._inValues; }
        }

        /// <summary>
        /// Builds a fresh Filter with one value for ordinary operators (SingleValue, even when
        /// empty), two for Between, and one per entry for In. For example, In over values A, B and
        /// C yields three FilterValues in that order. A null InValues yields none.
        /// </summary>
        public static Filter ToFilter(DesignFilter designFilter)
        {
            var filter = new Filter()
            {
                FilterExpression = designFilter.FilterExpression,
                Operator = designFilter.FilterOperator
            };
            if (!filter.Operator.Equals(FilterOperator.In) && !filter.Operator.Equals(FilterOperator.Between))
            {
                filter.FilterValues.Add(designFilter.SingleValue);
            }
            else if (filter.Operator.Equals(FilterOperator.Between))
            {
                filter.FilterValues.Add(designFilter.BetweenValue1);
                filter.FilterValues.Add(designFilter.BetweenValue2);
            }
            else if (filter.Operator.Equals(FilterOperator.In))
            {
                foreach (ExpressionInfo expressionInfo in designFilter.InValues ?? new ExpressionInfoCollection())
                {
                    filter.FilterValues.Add(expressionInfo);
                }
            }

            return filter;
        }

        /// <summary>
        /// Between uses a resource format with expression, operator text and both values. In lists
        /// its values in parentheses after the operator. Other operators give "expression operator
        /// value", with the expression and value shortened for display.
        /// </summary>
        public override string ToString()
        {
            if (this._filterOperator.Equals(FilterOperator.Between))
            {
                return string.Format(CommonSmartPanel.FilterFromat,
                    Utils.ShortenDisplayText(this.FilterExpression),
                    Resources.Ddr.Resources.GetString(DataSetPagesConstants.OperatorsMap[FilterOperator.Between]), this._betweenValue1,
                    this._betweenValue2);
            }
            else if (this._filterOperator.Equals(FilterOperator.In))
            {
                var strValue = string.Empty;
                // Values are joined with " ," between them. For example, values 1, 2 and 3 become
                // "1 ,2 ,3". A null collection gives an empty list.
                foreach (ExpressionInfo expressionInfo in _inValues ?? new ExpressionInfoCollection())
                {
                    if (string.IsNullOrEmpty(strValue))
                    {
                        strValue += (string)expressionInfo;
                    }
                    else
                    {
                        strValue += " ," + (string)expressionInfo;
                    }
                }
                return string.Format("{0} {1} ({2})",
                    Utils.ShortenDisplayText(this.FilterExpression),
                    Resources.Ddr.Resources.GetString(DataSetPagesConstants.OperatorsMap[FilterOperator.In]), strValue);
            }
            else
            {
                return string.Format("{0} {1} {2}",
                    Utils.ShortenDisplayText(this.FilterExpression),
                    Resources.Ddr.Resources.GetString(DataSetPagesConstants.OperatorsMap[this._filterOperator]),
                    Utils.ShortenDisplayText(this._singleValue));
            }
        }
    }
}
