/*
 * Holds the data side of a custom report item: a dataset name, filters, dataset parameters, row
 * and column groupings and data rows. Each row grouping added is given the current Owner as its
 * parent, so the owning item should be set before row groupings are added. Validate runs the
 * groupings, rows and filters against one context and merges their entries into one array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public class CustomData : IValidateable
	{
		private string _dataSetName;

		private IList<Filter> _filters;

		private IList<Parameter> _parameters;

		public CustomData()
		{
			_dataSetName = "";
			_filters = null;
			_parameters = null;
			DataRowGroupings = new DataGroupingCollection();
			// Owner is read when the event fires, not when the handler is attached, so the null
			// assigned below does not apply to later additions.
			DataRowGroupings.ItemAdded += delegate(object index, ItemEventArgs<DataGrouping> item)
			{
				DataGrouping dataGrouping = item?.Value;
				if (dataGrouping != null)
				{
					dataGrouping.SetParent(Owner);
				}
			};
			DataColumnGroupings = new DataGroupingCollection();
			DataRows = new DataRowCollection();
			Owner = null;
		}

		internal CustomReportItem Owner { get; set; }

		public string DataSetName
		{
			get
			{
				return _dataSetName;
			}
			set
			{
				// Null is stored as an empty string, so the getter never returns null.
				_dataSetName = value ?? string.Empty;
			}
		}

		public IList<Filter> Filters => _filters ?? (_filters = new List<Filter>());

		public IList<Parameter> DataSetParameters => _parameters ?? (_parameters = new List<Parameter>());

		public DataGroupingCollection DataColumnGroupings { get; private set; }

		public DataGroupingCollection DataRowGroupings { get; private set; }

		public DataRowCollection DataRows { get; private set; }

		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			// Union drops repeated references, so an object found in two of these collections is
			// validated only once.
			return Enumerable.Union(Enumerable.Union(Enumerable.Union(Enumerable.Union(Enumerable.Empty<IValidateable>(), Enumerable.Cast<IValidateable>(DataRowGroupings)), Enumerable.Cast<IValidateable>(DataColumnGroupings)), Enumerable.Cast<IValidateable>(DataRows)), Enumerable.Cast<IValidateable>(Filters)).SelectMany((IValidateable validateable) => validateable.Validate(context), (IValidateable validateable, ValidationEntry entry) => entry).ToArray();
		}
	}
}
