
namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// Represents a tag bound to a column of a data source.
	/// </summary>
	internal class FieldTag: CustomTag
	{
		private GrapeCity.SharpCells.Templates.RandomAccessDataSource ds;
		private int columnIndex;

		public FieldTag(TemplateProcessingContext context, GrapeCity.SharpCells.Templates.RandomAccessDataSource ds, int columnIndex) : base(context, (string)ds.ColumnNames[columnIndex])
		{
			// Field tags take no arguments, so Parameters is null; the base Value getter would
			// throw if it were used.
			this.Parameters= null;
			this.columnIndex= columnIndex;
			this.ds= ds;
		}

		public override object Value
		{
			get
			{
				// Reads the column from the data source's current row, so the value depends on
				// where the cursor is.
				return ds.GetValue(ds[ds.CurrentRow], columnIndex);
			}
		}
	}
}
