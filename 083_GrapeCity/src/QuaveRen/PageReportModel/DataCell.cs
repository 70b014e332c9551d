namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.ComponentModel;
	using System.Collections;

	/// <summary>
	/// DataCell report item.
	/// </summary>
	[ToolboxItem( false )]
	public sealed class DataCell : ReportComponentContainer, IValidateable
	{
		/// <summary>
		/// Created once in the constructor and exposed read-only, so DataValues is never null and
		/// callers edit it in place.
		/// </summary>
		private DataValueCollection _dataValues = default;

		/// <summary>
		/// Creates a new DataCell.
		/// </summary>
		public DataCell() => _dataValues = new DataValueCollection();

		#region properties

		/// <summary>
		/// Gets <see cref="DataValueCollection"/> instance related to cell instance.
		/// </summary>
		public DataValueCollection DataValues
		{
			get { return _dataValues; }
		}

		#endregion //properties

		#region IValidateble implementation

		/// <summary>
		/// Validates a report item.
		/// </summary>
		/// <param name="context">Validation context with report definition object model and report path.</param>
		/// <returns>Array containing all bad items within report item.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			// Collects entries from every data value in collection order, one value's entries
			// after another.
			ArrayList arrayList = new ArrayList();

			foreach (DataValue dataValue in DataValues)
				arrayList.AddRange(dataValue.Validate(context));

			// An empty DataValues collection returns an empty array, never null.
			return (ValidationEntry[]) arrayList.ToArray(typeof(ValidationEntry));
		}

		#endregion // IValidateble implementation
	}
}
