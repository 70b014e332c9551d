/*
 * Describes one part of a table style: which element it targets, a priority starting at 1, and its
 * cell format.
 */
namespace GrapeCity.Documents.Excel.Core.Style
{
	internal class TableStyleElement
	{
		private CellFormat3 _format;

		private TableStyleElementType _elementType;

		public TableStyleElementType ElementType
		{
			get
			{
				return this._elementType;
			}
			set
			{
				this._elementType = value;
			}
		}

		public uint Priority
		{
			get
			{
				return this._priority;
			}
			set
			{
				this._priority = value;
			}
		}

		/// <summary>
		/// The getter never returns null: it creates a format on first read, and a null assignment
		/// is replaced on the next read.
		/// </summary>
		public CellFormat3 Format
		{
			get
			{
				bool flag = this._format == null;
				if (flag)
				{
					this._format = new CellFormat3();
				}
				return this._format;
			}
			set
			{
				this._format = value;
			}
		}

		private uint _priority = 1u;
	}
}
