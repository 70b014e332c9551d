/*
 * Three implementations of IFiltersPropertyProvider hand a designer a filter list, its owning
 * component and property descriptor, and an update hook. The first is fully settable and forwards
 * Update to a caller-supplied action. The second reads a report item's "Filters" property through
 * TypeDescriptor, and the third returns a custom report item's CustomData filters with no
 * descriptor.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	sealed internal class FiltersPropertyProvider: IFiltersPropertyProvider
	{
		/// <summary>
		/// When left null, Update does nothing.
		/// </summary>
		public System.Action UpdateAction;
		public IComponent Owner
		{
			get;
			set;
		}
		public PropertyDescriptor PropertyDescriptor
		{
			get;
			set;
		}
		public IList<Filter> Filters
		{
			get;
			set;
		}
		public void Update()
		{
			UpdateAction?.Invoke();
		}
	}

	sealed internal class DefaultFiltersPropertyProvider : IFiltersPropertyProvider
	{
		private readonly ReportItem _reportItem;
		public DefaultFiltersPropertyProvider(ReportItem reportItem) { _reportItem = reportItem; }
		public void Update() { }
		public IComponent Owner => _reportItem;
		/// <summary>
		/// Looked up from the item's type on every access; the indexer yields null if no property
		/// named "Filters" exists.
		/// </summary>
		public PropertyDescriptor PropertyDescriptor => TypeDescriptor.GetProperties(_reportItem.GetType())["Filters"];
		public IList<Filter> Filters => (IList<Filter>)PropertyDescriptor.GetValue(_reportItem);
	}

	public sealed class CustomDataFiltersPropertyProvider : IFiltersPropertyProvider
	{
		private const string FiltersName = "Filters";
		private readonly CustomReportItem _reportItem;
		public CustomDataFiltersPropertyProvider(CustomReportItem reportItem) { _reportItem = reportItem; }
		public IComponent Owner => _reportItem;
		/// <summary>
		/// Callers receive null here, since these filters are reached through CustomData rather
		/// than a component property.
		/// </summary>
		public PropertyDescriptor PropertyDescriptor => null;
		public IList<Filter> Filters => _reportItem.CustomData.Filters;
		public void Update() { }
	}
}
