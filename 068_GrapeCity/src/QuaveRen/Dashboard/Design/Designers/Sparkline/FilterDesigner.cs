/*
 * Lets a property grid edit a custom report item's filters through wrappers. Each FilterDesigner
 * forwards its properties directly to one PageReportModel.Filter. FilterCollectionEditor adds the
 * underlying filter to, or removes it from, the item's CustomData.Filters as soon as the
 * collection editor creates or destroys an entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.VisualStudio;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Engine.Functions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Dashboard.Design.Designers.Sparkline
{
	internal sealed class FilterDesigner
	{
		/// <summary>
		/// The wrapped filter; every property reads and writes it directly, so grid edits land on
		/// the model at once.
		/// </summary>
		public readonly PageReportModel.Filter Filter;

		public FilterDesigner(PageReportModel.Filter filter)
		{
			Filter = filter;
		}

		public PageReportModel.FilterOperator Operator { 
			get { return Filter.Operator;  }
			set { Filter.Operator = value;  }
		}

		[Editor(typeof(FilterValueCollectionDesigner), typeof(UITypeEditor))]
		public ExpressionInfoCollection FilterValues { 
			get { return Filter.FilterValues;  }
		}

		/// <summary>
		/// The string form depends on the explicit casts between ExpressionInfo and string in both
		/// directions.
		/// </summary>
		public string FilterExpression { 
			get { return (string)Filter.FilterExpression; }
			set { Filter.FilterExpression = (ExpressionInfo)value; }
		}
	}

	/// <summary>
	/// Wraps each filter in enumeration order; the list holds wrappers, so adding to or removing
	/// from it does not change the model.
	/// </summary>
	internal sealed class FilterCollection : List<FilterDesigner>
	{
		public FilterCollection(IEnumerable<PageReportModel.Filter> filters)
		{
			AddRange(filters.Select(item => new FilterDesigner(item) ));
		}
	}

	internal sealed class FilterCollectionEditor : CollectionEditor
	{
	  public FilterCollectionEditor(Type type) : base(type)
		{
		}

		/// <summary>
		/// Context.Instance must be a CustomReportItem or the cast throws; the new filter joins the
		/// model before the editor's list is committed.
		/// </summary>
		protected override object CreateInstance(Type itemType)
		{
			var newFilter = new PageReportModel.Filter();
			((PageReportModel.CustomReportItem)Context.Instance).CustomData.Filters.Add(newFilter);
			return new FilterDesigner(newFilter);
		}

		protected override void DestroyInstance(object instance)
		{
			// Removal is by the wrapped Filter reference, so only that exact filter object leaves
			// the model.
			var newFilter = (FilterDesigner)instance;
			((PageReportModel.CustomReportItem)Context.Instance).CustomData.Filters.Remove(newFilter.Filter);
			base.DestroyInstance(instance);
		}
	}
}
