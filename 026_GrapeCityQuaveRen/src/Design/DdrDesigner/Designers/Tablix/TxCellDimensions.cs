namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	/// <summary>
	/// Display bounds, relative to the designer, of one position of the table (tablix): the column's and
	/// row's offset and size as the view model measures them. The selection adorners draw the
	/// selection outline from these.
	/// </summary>
	internal sealed class TxCellDimensions
	{
		public TxCellDimensions(TxViewModel viewModel, int column, int row)
		{
			Left = viewModel.GetColumnIntervalWidth(0, column - 1);
			Top = viewModel.GetRowIntervalHeight(0, row - 1);
			Width = viewModel.GetColumnIntervalWidth(column, column);
			Height = viewModel.GetRowIntervalHeight(row, row);
		}

		public int Left { get; }

		public int Top { get; }

		public int Width { get; }

		public int Height { get; }
	}
}
