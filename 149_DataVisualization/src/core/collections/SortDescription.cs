using DataVisualization.options;

namespace DataVisualization.core.collections
{
    /// <summary>
    /// Sorts by the value of one bound property, in ascending or descending order. ascending
    /// applies only to values that compare unequal.
    /// </summary>
    internal class SortDescription
	{
		private SortDescription(string property, bool ascending)
		{
			_bnd = new _Binding(property);
			_asc = ascending;
		}

		public _Binding _bnd;
		private bool _asc = true;
		/// Gets the name of the property on which to sort.

		public string property
		{
			get
			{
				return this._bnd._path(null);
			}
		}

		public bool ascending
		{
			get
			{
				return this._asc;
			}
		}
	}
}
