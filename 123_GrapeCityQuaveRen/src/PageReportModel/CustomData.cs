using System;
using System.Linq;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the custom-specific data element. 
	/// </summary>
	public class CustomData : IValidateable
	{
		/// <summary>
		/// Initialize a new instance of <see cref="CustomData"/> class.
		/// </summary>
		public CustomData()
		{
			_dataSetName = string.Empty;
			_filters = null;
			_parameters = null;
			DataRowGroupings = new DataGroupingCollection();
			// New row groupings get the Owner that is current when they are added; Owner is still
			// null at this point, and later changes to Owner do not update groupings already
			// added.
			DataRowGroupings.ItemAdded += (index, item) => item?.Value?.SetParent( Owner );
			DataColumnGroupings = new DataGroupingCollection();
			DataRows = new DataRowCollection();
			Owner = null;
		}

		/// <summary>
		/// Gets or sets reference to the owner
		/// </summary>
		internal CustomReportItem Owner { get; set; }

		/// <summary>
		/// Gets or sets the name of the <see cref="DataSet"/> object that serves as a source for accessing data in the CustomReportItem.
		/// </summary>
		public string DataSetName
		{
			get { return _dataSetName; }
			set { _dataSetName = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets a set of filters for the object.
		/// </summary>
		public System.Collections.Generic.IList<Filter> Filters
		{
			// Created on first read and kept, so the getter never returns null.
			get { return _filters = _filters ?? new List<Filter>(); }
		}

		/// <summary>
		/// Gets a set of query Parameter for the object.
		/// </summary>
		public System.Collections.Generic.IList<Parameter> DataSetParameters
		{
			get { return _parameters = _parameters ?? new List<Parameter>(); }
		}

		/// <summary>
		/// The definition of the column-oriented data groups of the report.
		/// </summary>
		public DataGroupingCollection DataColumnGroupings { get; private set; }

		/// <summary>
		/// The definition of the row-oriented data groups of the report.
		/// </summary>
		public DataGroupingCollection DataRowGroupings { get; private set; }

		/// <summary>
		/// The data rows of the custom data.
		/// </summary>
		public DataRowCollection DataRows { get; private set; }

		/// <summary>
		/// Validate the CustomData component
		/// </summary>
		/// <param name="context">Validation context.</param>
		/// <returns>Array of validation entries that represents the result of validation.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new System.ArgumentNullException(nameof(context));
			}

			// Union removes duplicates by reference, so an object present in more than one
			// collection is validated once. Data set parameters are not validated.
			return
				DataRowGroupings.Cast<IValidateable>()
					.Union(DataColumnGroupings.Cast<IValidateable>())
					.Union(DataRows.Cast<IValidateable>())
					.Union(Filters.Cast<IValidateable>())
					.SelectMany(
						validateable => validateable.Validate(context), (
							validateable, entry) => entry)
					.ToArray();
		}

		private string _dataSetName;
		private System.Collections.Generic.IList<Filter> _filters;
		private System.Collections.Generic.IList<Parameter> _parameters;
	}
}
