/*
 * Hides every grid row whose first-cell text does not start with the given string, ignoring case,
 * and shows the rest.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class AssemblyRowFilterAdapter : ControlAdapter<string>
	{
		private readonly DataGridView _grid;
		public AssemblyRowFilterAdapter(DataGridView grid)
		{
			_grid = grid ?? throw new ArgumentNullException(nameof(grid));
		}

		public override void Dispose()
		{
		}

		protected override void SetValueImpl(string value)
		{
			// A null value leaves row visibility as it was, while an empty string matches every
			// row and shows them all.
			if (value == null)
				return;
			for (int i = 0; i < _grid.Rows.Count; i++)
			{
				if (_grid.Rows[i].Cells[0].Value.ToString().StartsWith(value, StringComparison.OrdinalIgnoreCase))
					_grid.Rows[i].Visible = true;
				else
					_grid.Rows[i].Visible = false;
			}
		}
	}
}
