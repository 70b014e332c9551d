/*
 * Carries a column count and the spacing between columns as a Length, both fixed at construction
 * since only getters are exposed; values are stored as given, zero or negative counts included.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	public sealed class ColumnInfo
	{
		#region Fields
		private int columns;
		private Length columnSpacing;
		#endregion

		#region Constructors

		public ColumnInfo(int columns, Length columnSpacing)
		{
			this.columns = columns;
			this.columnSpacing = columnSpacing;
		}
		#endregion
		public int Columns
		{
			get
			{
				return columns;
			}
		}

		public Length ColumnSpacing
		{
			get
			{
				return columnSpacing;
			}
		}
	}
}
