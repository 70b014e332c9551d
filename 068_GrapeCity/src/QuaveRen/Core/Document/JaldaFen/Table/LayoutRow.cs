using System.Collections;
using System.ComponentModel;
using System.Drawing;

using Column = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.Column;
using Row = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.Row;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	/// <summary>
	/// Contains data for a row which is about to be laid out on a page.
	/// </summary>
	/// <remarks>
	/// Note that this class is used internally by QuaveRen, and is not intended to be used
	/// by application code.
	/// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LayoutRow :
		System.Collections.ArrayList
	{
		#region Constructors

		/// <summary>
		/// Constructs a new empty LayoutRow.
		/// </summary>
		public LayoutRow()
        {
        }
        #endregion

		#region Methods

		/// <summary>
		/// Restores the row to default values.
		/// </summary>
		public void Reset()
		{
			// Sets every value back to what a new instance has, so a pooled row can be used again.
			_IsMarked = false;
			_IsHidden = false;
			_IsDirty = false;

			// Both weights start at 0.1 instead of zero, the same as the field initializers.
			_WeightX = 0.1f;
			_WeightY = 0.1f;
			_HeightActual = 0f;

			_ActualBounds = RectangleF.Empty;
			_RowInfo = null;

			
			// Also removes every item added through AddItem.
			this.Clear();
		}

		/// <summary>
		/// Creates a clone of this instance.
		/// </summary>
		/// <returns>A clone of this instance.</returns>
		public override object Clone()
		{
			// The clone does not copy the items added through AddItem, so it always starts empty.
			LayoutRow clone = new LayoutRow();

			clone._IsMarked = this._IsMarked;
			clone._IsHidden = this._IsHidden;
			clone._IsDirty = this._IsDirty;

			clone._WeightX = this._WeightX;
			clone._WeightY = this._WeightY;
			clone._HeightActual = this._HeightActual;

			clone._ActualBounds = this._ActualBounds;

			// The row info is cloned through Row.Clone, so the clone gets its own copy of cells
			// and attributes.
			if (this._RowInfo != null)
				clone._RowInfo = (Row)this._RowInfo.Clone();

			return clone;
		}

		/// <summary>
		/// Gets a string representation of this instance.
		/// </summary>
		/// <returns>A string representation of this instance.</returns>
		public override string ToString()
		{
			// Prints both weights and the actual height.
			return string.Format(null, "Widths = ({0}, {1}), Height = {2}",
				_WeightX, _WeightY, _HeightActual);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the bounds of the row.
		/// </summary>
		public RectangleF Bounds { get { return _ActualBounds; } }

        /// <summary>
        /// Gets the object model information about the row.
        /// </summary>
        public Row RowInfo { get { return _RowInfo; } }

		#endregion

		#region Internal Properties

		/// <summary>
		/// Sets the bounds of the row.
		/// </summary>
		internal RectangleF AssignedBounds { set { _ActualBounds = value; } }

		/// <summary>
		/// Gets a value indicating whether the ask size has been changed since the last measure.
		/// </summary>
		internal bool IsDirty { get { return _IsDirty; } }

		/// <summary>
		/// Gets or sets the width of the header when the header is measured,
		/// or the asked width when the header is laid out.
		/// </summary>
		internal float WeightX
		{
			get { return _WeightX; }
			// Any assignment marks the row dirty, even if the value does not change; only Reset
			// clears the flag.
			set { _WeightX = value; _IsDirty = true; }
		}

		/// <summary>
		/// Gets or sets the height of the header when the header is measured,
		/// or the asked height when the header is laid out.
		/// </summary>
		internal float WeightY
		{
			get { return _WeightY; }
			set { _WeightY = value; _IsDirty = true; }
		}

        /// <summary>
        /// Gets or sets the height of the row item.
        /// </summary>
        public float ActualHeight
        {
            get { return _HeightActual; }
            // Setting the actual height does not mark the row dirty.
            set { _HeightActual = value; }
        }

        /// <summary>
        /// Sets the object model information about the row.
        /// </summary>
        public Row InternalRowInfo { set { _RowInfo = value; } }

		#endregion

		#region Entries

		/// <summary>
		/// Adds a row the collection.
		/// </summary>
		internal void AddItem(object itemInfo)
		{
			base.Add(itemInfo);
		}

		#endregion

		#region Indexers

		/// <summary>
		/// Gets the row with the specified index.
		/// </summary>
		internal new object this[int index] { get { return base[index]; } }

		#endregion

		#region Flags

		/// <summary>
		/// Gets or sets a value indicating whether the header is being used at the moment.
		/// </summary>
		internal bool IsHidden
		{
			get { return _IsHidden; }
			set { _IsHidden = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether layout has been done to this row.
		/// </summary>
		internal bool IsMarked
		{
			get { return _IsMarked; }
			set { _IsMarked = value; }
		}

		#endregion

		#region Member Variables

		private bool _IsMarked;
		private bool _IsHidden;
		private bool _IsDirty;

		/// <summary>
		/// Defaults must match those in Reset.
		/// </summary>
		private float _WeightX		= 0.1f;
        private float _WeightY = 0.1f;
		private float _HeightActual = 0f;

		private RectangleF	_ActualBounds	= RectangleF.Empty;
        private Row _RowInfo;

		#endregion		
	}
}
