/*
 * Pushes a value into a DataGridView as its data source, ignoring null, and clears the source on
 * dispose.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Viewer.Common;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class DataGridDataSourceAdapter : ControlAdapter<object>
	{
        readonly DataGridView _grid;

        public DataGridDataSourceAdapter(DataGridView grid)
        {
            _grid = grid ?? throw new ArgumentNullException(nameof(grid));
        }

        protected override void SetValueImpl(object value)
        {
			// A null value leaves the current data source in place, so only Dispose clears it.
			if (value is null)
				return;

			_grid.DataSource = value;
        }

        public override void Dispose() => _grid.DataSource = null;
    }
}
