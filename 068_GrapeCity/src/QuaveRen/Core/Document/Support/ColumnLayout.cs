using System;
using System.Collections;
using System.Drawing;

using Column = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.Column;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	/// <summary>
	/// Contains data for a column which is about to be laid out on a page.
	/// </summary>
	/// <remarks>
	/// Note that this class is used internally by QuaveRen, and is not intended to be used
	/// by application code.
	/// </remarks>
	internal class ColumnLayout :
		System.Collections.ArrayList
	{
		#region Constructors

		/// <summary>
		/// Constructs a new empty ColumnLayout.
		/// </summary>
		public ColumnLayout()
		{
		}
		#endregion

		#region Methods

		/// <summary>
		/// Restores the column to default values.
		/// </summary>
		public void Reset()
		{
			// Sets every value back to what a new instance has, so a pooled instance can be used
			// again.
			_IsMarked = false;
			_IsHidden = false;
			_IsDirty = false;

			// Both weights start at 0.1 instead of zero, the same as the field initializers.
			_WeightX = 0.1f;
			_WeightY = 0.1f;
			_Spacing = 0;

			_Bounds = RectangleF.Empty;
			_Column = null;


			// Also removes every entry added through AddItem.
			this.Clear();
		}

		/// <summary>
		/// Creates a clone of this instance.
		/// </summary>
		/// <returns>A clone of this instance.</returns>
		public override object Clone()
		{
			// The clone does not copy the entries added through AddItem, so it always starts
			// empty.
			ColumnLayout clone = new ColumnLayout();

			clone._IsMarked = this._IsMarked;
			clone._IsHidden = this._IsHidden;
			clone._IsDirty = this._IsDirty;

			clone._WeightX = this._WeightX;
			clone._WeightY = this._WeightY;
			clone._Spacing = this._Spacing;

			clone._Bounds = this._Bounds;

			// The column is cloned separately, so changes to the clone's column do not reach the
			// original.
			if (this._Column != null)
				clone._Column = (GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.Column)this._Column.Clone();

			return clone;
		}

		/// <summary>
		/// Gets a string representation of this instance.
		/// </summary>
		/// <returns>A string representation of this instance.</returns>
		public override string ToString()
		{
			// Spacing is printed with the label "Height".
			return System.String.Format(null, "Widths = ({0}, {1}), Height = {2}", _WeightX, _WeightY, _Spacing);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the bounds of the column.
		/// </summary>
		public RectangleF Bounds { get { return _Bounds; } }

		/// <summary>
		/// Gets the object model information about the column.
		/// </summary>
		public Column Column { get { return _Column; } }

		// Internal properties

		/// <summary>
		/// Sets the bounds of the column.
		/// </summary>
		internal RectangleF AssignedBounds { set { _Bounds = value; } }

		/// <summary>
		/// Gets or sets the width of the header when the header is measured,
		/// or the asked width when the header is laid out.
		/// </summary>
		internal float WeightX
		{
			get { return _WeightX; }
			// Any assignment marks the layout dirty, even if the value does not change.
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
		/// Gets or sets the spacing of the column item.
		/// </summary>
		internal float Spacing
		{
			get { return _Spacing; }
			// Spacing does not mark the layout dirty, unlike the two weights.
			set { _Spacing = value; }
		}

		/// <summary>
		/// Sets the object model information about the column.
		/// </summary>
		public Column AssignedColumn { set { _Column = value; } }

		#endregion
		
		#region Entries

		/// <summary>
		/// Adds an item to the collection.
		/// </summary>
		internal void AddItem(object itemInfo)
		{
			this.Add(itemInfo);
		}

		#endregion
		
		#region Indexers

		/// <summary>
		/// Gets the item with the specified index.
		/// </summary>
		internal new object this[int index] { get { return base[index]; } }

		#endregion
		
		#region Flags

		/// <summary>
		/// Gets a value indicating whether the ask size has been changed since the last measure.
		/// </summary>
		internal bool IsDirty { get { return _IsDirty; } }

		/// <summary>
		/// Gets or sets a value indicating whether the header is being used at the moment.
		/// </summary>
		internal bool IsHidden
		{
			get { return _IsHidden; }
			set { _IsHidden = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether layout has been done to this column.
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
		private float _WeightX = 0.1f;
		private float _WeightY = 0.1f;
		private float _Spacing = 0f;

		private RectangleF _Bounds = RectangleF.Empty;
		private Column _Column;

		#endregion		
	}
}
