/*
 * Holds one report filter in editable form: an expression, an operator, and values kept in three
 * separate slots, which are a single value, two Between bounds, or an In list. The constructor
 * fills only the slot that matches the source filter's operator. ToFilter writes back only the
 * slot that matches the current operator. ToString builds the display text from the same slots.
 * Changing the operator does not move or clear values, so entries in the other slots survive until
 * they are written out under their own operator.
 */
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.Enterprise.Data.Expressions;
using Fl = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using Sr = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	public class DesignFilter
	{
		#region Fields

		private PageReportModel.FilterOperator _filterOperator;
		/// <summary>
		/// Unused slots start as non-null expressions, so ToFilter and ToString can read any slot
		/// without a null check.
		/// </summary>
		private ExpressionInfo _singleValue = ExpressionInfo.FromString(string.Empty);
		private ExpressionInfo _betweenValue1 = ExpressionInfo.FromString(string.Empty);
		private ExpressionInfo _betweenValue2 = ExpressionInfo.FromString(string.Empty);
		private readonly ExpressionInfoCollection _inValues = new ExpressionInfoCollection();
		#endregion //Fields

		public DesignFilter()
		{
			_inValues = new ExpressionInfoCollection();
		}

		public DesignFilter(PageReportModel.Filter filter)
		{
			FilterExpression = filter.FilterExpression;
			_filterOperator = filter.Operator;
			// Every operator other than Between and In counts as single-valued and keeps only the
			// first value; for example, Equal with values [A, B] keeps A.
			if (_filterOperator != PageReportModel.FilterOperator.Between && _filterOperator != PageReportModel.FilterOperator.In)
			{
				if (filter.FilterValues != null && filter.FilterValues.Count >= 1)
				{
					_singleValue = filter.FilterValues[0];
				}
			}
			else if (_filterOperator == PageReportModel.FilterOperator.Between)
			{
				// Between needs at least two values; if there are fewer, both bounds keep their
				// defaults, and any values past the second are ignored.
				if (filter.FilterValues != null && filter.FilterValues.Count >= 2)
				{
					_betweenValue1 = filter.FilterValues[0];
					_betweenValue2 = filter.FilterValues[1];
				}
			}
			else if (_filterOperator == PageReportModel.FilterOperator.In)
			{
				// In copies every value, in order, into the list slot.
				if (filter.FilterValues != null && filter.FilterValues.Count > 0)
				{
					foreach (ExpressionInfo value in filter.FilterValues)
					{
						_inValues.Add(value);
					}
				}
			}
		}

		/// <summary>
		/// Converts DesignFilter to Filter
		/// </summary>
		/// <param name="designFilter"></param>
		/// <returns></returns>
		public static PageReportModel.Filter ToFilter(DesignFilter designFilter)
		{
			PageReportModel.Filter filter = new PageReportModel.Filter();
			filter.FilterExpression = designFilter.FilterExpression;
			filter.Operator = designFilter.FilterOperator;
			// Only the slot for the current operator is written, so a SingleValue entered before
			// switching to Between is dropped from the result.
			switch (filter.Operator)
			{
				case PageReportModel.FilterOperator.Between:
					filter.FilterValues.Add(designFilter.BetweenValue1);
					filter.FilterValues.Add(designFilter.BetweenValue2);
					break;
				case PageReportModel.FilterOperator.In:
					foreach (ExpressionInfo value in designFilter.InValues)
					{
						filter.FilterValues.Add(value);
					}
					break;
				default:
					filter.FilterValues.Add(designFilter.SingleValue);
					break;
			}
			return filter;
		}

		public override string ToString()
		{
			// The Between text fills the resource format with the shortened expression, the
			// localized operator name and both bounds, and the bounds are not shortened.
			if (_filterOperator == PageReportModel.FilterOperator.Between)
				return string.Format(Sr.FilterFromat,
					((string)FilterExpression).ShortenDisplayText(),
					Fl.ResourceManager.GetString(DataSetPagesConstants.OperatorsMap[PageReportModel.FilterOperator.Between]),
					_betweenValue1,
					_betweenValue2);
			if (_filterOperator == PageReportModel.FilterOperator.In)
			{
				string values = string.Empty;
				// Values are joined with " ,", so A, B, C display as "A ,B ,C" inside the
				// parentheses.
				foreach (ExpressionInfo expression in _inValues)
				{
					if (string.IsNullOrEmpty(values))
						values += (string)expression;
					else
						values = values + " ," + (string)expression;
				}
				return $"{((string)FilterExpression).ShortenDisplayText()} {Fl.ResourceManager.GetString(DataSetPagesConstants.OperatorsMap[PageReportModel.FilterOperator.In])} ({values})";
			}
			else
				return $"{((string)FilterExpression).ShortenDisplayText()} {Fl.ResourceManager.GetString(DataSetPagesConstants.OperatorsMap[_filterOperator])} {((string)_singleValue).ShortenDisplayText()}";
		}

		#region Properties
		/// <summary>
		/// The converter and editor attributes set how the property grid shows and edits this
		/// expression.
		/// </summary>
		[TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public virtual ExpressionInfo FilterExpression { get; set; }
		/// <summary>
		/// Setting the operator only changes which slot ToFilter and ToString read; it does not
		/// move existing values.
		/// </summary>
		public PageReportModel.FilterOperator FilterOperator
		{
			get => _filterOperator;
			set => _filterOperator = value;
		}

		[TypeConverter(typeof(ParentFieldsListStringExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo SingleValue
		{
			get => _singleValue;
			set => _singleValue = value;
		}

		[TypeConverter(typeof(ParentFieldsListStringExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo BetweenValue1
		{
			get => _betweenValue1;
			set => _betweenValue1 = value;
		}

		[TypeConverter(typeof(ParentFieldsListStringExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo BetweenValue2
		{
			get => _betweenValue2;
			set => _betweenValue2 = value;
		}

		/// <summary>
		/// The live collection is exposed, so callers edit the In list by adding to or removing
		/// from it directly.
		/// </summary>
		public ExpressionInfoCollection InValues => _inValues;

		#endregion //Properties
	}
}
