/*
 * A cell of a custom data row that holds data values; validation collects only the entries of its
 * data values, in order, into one array.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[ToolboxItem(false)]
	public sealed class DataCell : ReportComponentContainer, IValidateable
	{
		private DataValueCollection _dataValues;

		public DataValueCollection DataValues => _dataValues;

		public DataCell()
		{
			_dataValues = new DataValueCollection();
		}

		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			ArrayList arrayList = new ArrayList();
			foreach (DataValue dataValue in DataValues)
			{
				arrayList.AddRange(dataValue.Validate(context));
			}
			return (ValidationEntry[])arrayList.ToArray(typeof(ValidationEntry));
		}
	}
}
