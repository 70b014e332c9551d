/*
 * Holds a differential format as an id into a reference-counted DifferentialFormatStorage, plus a
 * local StyleData copy whose font, number format, fill and border are ids into the workbook style
 * storage. Here int.MinValue means no stored id. Each setter updates the local StyleData, interns
 * it to get a new dxf id and then releases the old id; clearing the last component releases the id
 * and leaves the format unstored. Clone shares an id within one storage and imports it into
 * another, while equality and hashing rest on the dxf id alone.
 */
using GrapeCity.Spreadsheet.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// Specifies additional style/format elements that apply to the differential master format record.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DifferentialFormat : IEquatable<DifferentialFormat>, IDxf
	{
		internal DifferentialFormatStorage _storage;
		internal StyleData _styleData;
		/// <summary>
		/// Equals int.MinValue when the format has no stored entry.
		/// </summary>
		internal int _dxfId;

		/// <summary>
		/// Reads the data of an existing id without adding a reference; Clone raises the count
		/// itself before calling this.
		/// </summary>
		internal DifferentialFormat(DifferentialFormatStorage storage, int dxfId = int.MinValue)
		{
			_storage = storage;
			if ((_dxfId = dxfId) != int.MinValue)
				_styleData = storage.Get(dxfId);
			else
				_styleData = StyleData.Empty;
		}

		/// <summary>
		/// Creates a stored entry that holds only a name and keeps its id.
		/// </summary>
		internal DifferentialFormat(DifferentialFormatStorage storage, string name)
		{
			_storage = storage;
			_styleData = StyleData.Empty;
			_styleData._name = name;
			_dxfId = storage.Intern(_styleData);
		}

		/// <summary>
		/// Unlike the constructor, this adds a reference to the loaded id.
		/// </summary>
		internal void LoadStyleData(int dxfId)
		{
			_styleData = _storage.Get(_dxfId = dxfId);
			_storage.IncreaseRefCount(dxfId);
		}

		internal DifferentialFormat Clone(DifferentialFormatStorage storage)
		{
			int dxfId = _dxfId;
			DifferentialFormatStorage s = _storage;
			// With a null or identical storage, the id is shared and its count raised; with a
			// different storage, the entry is copied in with Import and the new id is counted
			// there.
			if (storage == null || s == storage)
			{
				if (dxfId != int.MinValue)
					s.IncreaseRefCount(dxfId);
				return new DifferentialFormat(s, dxfId);
			}
			else
			{
				if (dxfId != int.MinValue)
				{
					dxfId = storage.Import(s, dxfId);
					storage.IncreaseRefCount(dxfId);
				}

				return new DifferentialFormat(storage, dxfId);
			}
		}

		/// <summary>
		/// Releases the stored entry and resets to empty; a format with no id is left unchanged.
		/// </summary>
		public void Clear()
		{
			if (_dxfId != int.MinValue)
			{
				_storage.Remove(_dxfId);
				_dxfId = int.MinValue;
				_styleData = StyleData.Empty;
			}
		}

		internal int DxfId
		{
			get { return _dxfId; }
			set
			{
				// Releases the current id before adopting value and reading its data; int.MinValue
				// clears instead.
				if (value == int.MinValue)
				{
					Clear();
					return;
				}
				DifferentialFormatStorage storage = _storage;
				int dxfId = _dxfId;
				if (dxfId != int.MinValue)
					storage.Remove(dxfId);
				_styleData = storage.Get(_dxfId = value);
			}
		}

		int IDxf.DxfId { get { return _dxfId; } set { DxfId = value; } }
		/// <summary>
		/// This format is not bound to any worksheet.
		/// </summary>
		Worksheet IDxf.Worksheet { get { return null; } }

		/// <summary> Gets or sets a value of Font </summary>
		public Font Font
		{
			get
			{
				if (_styleData._fontID != int.MinValue)
					return _storage._workbookStyleStorage._fonts.Get(_styleData._fontID);
				return Font.EmptyInternal;
			}
			set
			{
				// For an empty value there is nothing to do if no font was set; if removing the
				// font empties the data, the id is released and no new entry is interned.
				int oldId = _styleData._fontID;
				if (value.IsEmpty())
				{
					if (oldId == int.MinValue)
						return;
					_styleData._fontID = int.MinValue;
					if (_styleData.IsEmpty())
					{
						_storage.Remove(_dxfId);
						_dxfId = int.MinValue;
						return;
					}
				}
				else
				{
					// A font that interns to the current font id makes no change.
					int newId = _storage.InternFont(ref value);
					if (oldId == newId)
						return;
					_styleData._fontID = newId;
				}
				// The new entry is interned before the old id is released, so _dxfId ends on the
				// entry that matches _styleData.
				int dxfId = _storage.Intern(ref _styleData);
				if (_dxfId != int.MinValue)
					_storage.Remove(_dxfId);
				_dxfId = dxfId;
			}
		}

		/// <summary> Gets or sets a value of NumberFormat as a string </summary>
		public string NumberFormat
		{
			// Null or empty strings clear the number format.
			get { return NumberFormatRaw._formatString; }
			set
			{
				if (string.IsNullOrEmpty(value))
					NumberFormatRaw = GrapeCity.Spreadsheet.NumberFormat.Empty;
				else
					NumberFormatRaw = new NumberFormat(value);
			}
		}

		/// <summary> Gets or sets a value of NumberFormat </summary>
		internal NumberFormat NumberFormatRaw
		{
			get
			{
				if (_styleData._numberFormatID != int.MinValue)
					return _storage._workbookStyleStorage._numberFormats.Get(_styleData._numberFormatID);
				return GrapeCity.Spreadsheet.NumberFormat.Empty;
			}
			set
			{
				int oldId = _styleData._numberFormatID;
				if (value.IsEmpty())
				{
					if (oldId == int.MinValue)
						return;
					_styleData._numberFormatID = int.MinValue;
					if (_styleData.IsEmpty())
					{
						_storage.Remove(_dxfId);
						_dxfId = int.MinValue;
						return;
					}
				}
				else
				{
					int newId = _storage.InternNumberFormat(ref value);
					if (oldId == newId)
						return;
					_styleData._numberFormatID = newId;
				}
				int dxfId = _storage.Intern(ref _styleData);
				if (_dxfId != int.MinValue)
					_storage.Remove(_dxfId);
				_dxfId = dxfId;
			}
		}

		/// <summary> Gets or sets a value of Fill </summary>
		public Fill Fill
		{
			get
			{
				if (_styleData._fillID != int.MinValue)
					return _storage._workbookStyleStorage._fills.Get(_styleData._fillID);
				return Fill.EmptyInternal;
			}
			set
			{
				int oldId = _styleData._fillID;
				if (value.IsEmpty())
				{
					if (oldId == int.MinValue)
						return;
					_styleData._fillID = int.MinValue;
					if (_styleData.IsEmpty())
					{
						_storage.Remove(_dxfId);
						_dxfId = int.MinValue;
						return;
					}
				}
				else
				{
					int newId = _storage.InternFill(ref value);
					if (oldId == newId)
						return;
					_styleData._fillID = newId;
				}
				int dxfId = _storage.Intern(ref _styleData);
				if (_dxfId != int.MinValue)
					_storage.Remove(_dxfId);
				_dxfId = dxfId;
			}
		}

		/// <summary>
		/// Reports which border sides have a line style. Diagonal is added only when the diagonal
		/// style is set and the down or up flag equals 1, so a set diagonal style with both flags
		/// at 0 adds nothing.
		/// </summary>
		internal BorderSides GetBorderSides()
		{
			if (_styleData._borderID != int.MinValue)
			{
				BorderSides sides = BorderSides.None;
				Border border = _storage._workbookStyleStorage._borders.Get(_styleData._borderID);
				if (border._top._style != BorderLineStyle.Unset)
					sides |= BorderSides.Top;
				if (border._left._style != BorderLineStyle.Unset)
					sides |= BorderSides.Left;
				if (border._bottom._style != BorderLineStyle.Unset)
					sides |= BorderSides.Bottom;
				if (border._right._style != BorderLineStyle.Unset)
					sides |= BorderSides.Right;
				if (border._diagonal._style != BorderLineStyle.Unset)
				{
					if (border._diagonalDown == 1 || border._diagonalUp == 1)
						sides |= BorderSides.Diagonal;
				}
				return sides;
			}
			return BorderSides.None;
		}

		/// <summary> Gets or sets a value of Border </summary>
		public Border Border
		{
			get
			{
				if (_styleData._borderID != int.MinValue)
					return _storage._workbookStyleStorage._borders.Get(_styleData._borderID);
				return Border.Empty;
			}
			set
			{
				int oldId = _styleData._borderID;
				if (value.IsEmpty())
				{
					if (oldId == int.MinValue)
						return;
					_styleData._borderID = int.MinValue;
					if (_styleData.IsEmpty())
					{
						_storage.Remove(_dxfId);
						_dxfId = int.MinValue;
						return;
					}
				}
				else
				{
					int newId = _storage.InternBorder(ref value);
					if (oldId == newId)
						return;
					_styleData._borderID = newId;
				}
				int dxfId = _storage.Intern(ref _styleData);
				if (_dxfId != int.MinValue)
					_storage.Remove(_dxfId);
				_dxfId = dxfId;
			}
		}
		
		public Alignment Alignment
		{
			get { return _styleData._alignment; }
			set
			{
				// Alignment and protection are stored inline in StyleData, so only a change of
				// value leads to re-interning.
				if (!_styleData._alignment.Equals(ref value))
				{
					_styleData._alignment = value;
					int dxfId = _storage.Intern(ref _styleData);
					if (_dxfId != int.MinValue)
						_storage.Remove(_dxfId);
					_dxfId = dxfId;
				}
			}
		}

		public CellProtection Protection
		{
			get { return _styleData._protection; }
			set
			{
				if (!_styleData._protection.Equals(value))
				{
					_styleData._protection = value;
					int dxfId = _storage.Intern(ref _styleData);
					if (_dxfId != int.MinValue)
						_storage.Remove(_dxfId);
					_dxfId = dxfId;
				}
			}
		}

		internal ICompositeExtendData Extended
		{
			get { return _styleData._extended; }
			set
			{
				// A change is detected as a switch between null and non-null, or as Equals failing
				// on the current value.
				if (_styleData._extended == null && value != null
					|| _styleData._extended != null && value == null
					|| _styleData._extended != null && !_styleData._extended.Equals(value))
				{
					_styleData._extended = value;
					int dxfId = _storage.Intern(ref _styleData);
					if (_dxfId != int.MinValue)
						_storage.Remove(_dxfId);
					_dxfId = dxfId;
				}
			}
		}

		/// <summary>
		/// Releases the id but keeps _styleData, so Intern can store the same data again later.
		/// </summary>
		internal void Delete()
		{
			if (_dxfId != int.MinValue)
			{
				_storage.Remove(_dxfId);
				_dxfId = int.MinValue;
			}
		}

		/// <summary>
		/// Copies styleData locally, stores it and adopts the returned id.
		/// </summary>
		internal void LoadStyleData(ref StyleData styleData)
		{
			_styleData = styleData;
			_dxfId = _storage.Intern(ref styleData);
		}

		/// <summary>
		/// Stores the local data when there is no id yet; otherwise adds one reference to the
		/// existing id.
		/// </summary>
		internal void Intern()
		{
			if (_dxfId == int.MinValue)
				_dxfId = _storage.Intern(ref _styleData);
			else
				_storage.IncreaseRefCount(_dxfId);
		}

		internal bool TryGetBorder(ref Border border)
		{
			if (_styleData._borderID != int.MinValue)
			{
				// Reads the border lookup table directly by id; border is left untouched when no
				// border is set.
				border = _storage._workbookStyleStorage._borders._valueLookup[_styleData._borderID];
				return true;
			}
			return false;
		}

		public bool Equals(DifferentialFormat other)
		{
			// Two formats are equal when they share a dxf id, so two unstored formats, both at
			// int.MinValue, are equal whatever their local data.
			return other != null && _dxfId == other._dxfId;
		}

		public sealed override bool Equals(object obj)
		{
			if (obj is DifferentialFormat df)
				return Equals(df);
			return false;
		}

		public sealed override int GetHashCode()
		{
			return _dxfId;
		}
	}
}
