using System;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// What a row and a column of a worksheet have in common: the index, the sheet and whether
	/// the item is hidden.
	/// </summary>
	public abstract class RowColumnBase
	{
		private Worksheet _worksheet;
		private int _index;
		private bool _wasRemoved;

		internal RowColumnBase(Worksheet worksheet, int index)
		{
			_worksheet = worksheet;
			_index = index;
		}

		/// <summary>The 0-based index of the item.</summary>
		public int Index { get { return _index; } }

		/// <summary>The worksheet; null once the item is removed from its sheet.</summary>
		public Worksheet Worksheet { get { return _worksheet; } }

		/// <summary>Whether the item is hidden.</summary>
		public abstract bool Hidden { get; set; }

		/// <summary>The level of the outline (grouping) the row or column is in; 0 for none, at most 7.</summary>
		public int OutlineLevel
		{
			get { return this.OutlineLevelInternal; }
			set
			{
				if (value < 0 || value > 7)
					throw Utilities.CreateArgumentOutOfRangeException("value", value, Utilities.GetString("LE_ArgumentOutOfRangeException_OutlineLevel"));
				this.OutlineLevelInternal = value;
			}
		}

		private int outlineLevel;

		/// <summary>Where the outline level is kept: on the row itself; a column keeps it in its column block.</summary>
		internal virtual int OutlineLevelInternal
		{
			get { return this.outlineLevel; }
			set { this.outlineLevel = value; }
		}

		internal bool WasRemoved { get { return _wasRemoved; } }

		/// <summary>Moves the item to the index it now has after an insert or removal.</summary>
		internal virtual void InitializeIndex(int index, bool applyingChangesToTree)
		{
			_index = index;
		}

		/// <summary>The item left its collection: it belongs to no sheet from now on.</summary>
		internal virtual void OnRemovedFromCollection()
		{
			_wasRemoved = true;
		}

		/// <summary>An undo put the item back in its collection.</summary>
		internal virtual void OnReAddedToCollection(Worksheet worksheet)
		{
			_worksheet = worksheet;
			_wasRemoved = false;
		}
	}
}
