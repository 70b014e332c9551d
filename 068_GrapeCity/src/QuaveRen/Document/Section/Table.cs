/*
 * Holds a report table as a canvas item around a BaseTable model set to fixed layout, and saves or
 * loads its attributes, rows, bounds and border lines through binary streams. Setting Bounds also
 * copies the width and height into the model's available size, so Read assigns the loaded bounds
 * through that property. Files below version 3 keep edges in twips, storing right and bottom
 * edges, and wrap the table data in an Int32 length that Write patches in after writing. Clone
 * copies a table by writing it to memory and reading it back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Collections;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Core.Document.Utility;
using GrapeCity.QuaveRen.Core.Utility;
using GrapeCity.QuaveRen.Core.Document.Support;
namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
	/// The items related to the table control are drawn based on the information stored in this class.
	/// </summary>
	public class Table : CanvasItem
	{
		private RectangleF tblBounds;
		private BaseTable _table;
		private readonly DeviceInfo _deviceInfo;
		private readonly IImagePersistenceService _imagePersist;

        /// <summary>
        /// Every table, new or read, starts with border layout, fixed width and fixed table layout
        /// before any data is loaded.
        /// </summary>
        internal Table(IImagePersistenceService imagePersist, DeviceInfo deviceInfo)
			: base(CanvasType.Table)
		{
			this._imagePersist = imagePersist;
			this._deviceInfo = deviceInfo;
			_table = new BaseTable(deviceInfo);
			_table.UseBorderLayout = true;
			_table.FixedWidth = true;
			_table.TableLayout = TableLayoutType.FixedLayout;
		}
		/// <summary>
		/// Creates an exact copy of this Table.
		/// </summary>
		/// <returns>Returns an exact copy of this Table.</returns>
		public override CanvasItem Clone()
		{
			MemoryStream mem = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(mem, System.Text.Encoding.Unicode);
			
			// Write emits the base CanvasItem fields first, so the copy must be read with
			// ReadData, which reads the base fields before this class's own; version 8 takes the
			// Single-based branches.
			Write(writer, 8);
			Table newTable = new Table(_imagePersist, _deviceInfo);

			mem.Position = 0;
			BinaryReader reader = new BinaryReader(mem, System.Text.Encoding.Unicode);
			newTable.ReadData(reader, 8);
			return newTable;
		}

		/// <summary>
		/// Releases the resources that are associated with this Table.
		/// </summary>
		public override void Dispose()
		{
			if (_table != null)
			{
				_table.Dispose();
				_table = null;
			}
			base.Dispose();
		}
		
	    /// <summary>
		/// Gets/sets two values that represent the outer dimensions of the rectangle that 
		/// appears when you place over the control's name text box.
		/// </summary>
		public System.Drawing.RectangleF Bounds
		{
			get { return tblBounds; }
			set
			{
				// The model's available size is updated from the new value before it is stored.
				_table.AvailableWidth = value.Width;
                _table.AvailableHeight = value.Height;
				tblBounds = value;
			}
		}

		/// <summary>
		/// Gets/sets the border lines list.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ArrayList BorderLines
		{
			get
			{
				return _table.BorderLines;
			}
			set
			{
				_table.BorderLines = value;
			}
		}

        internal ColumnLayoutCollection Style
        {
            get { return _table.ColumnLayouts; }
        }

		internal LayoutRowCollection LayoutRows
		{
			get { return _table.LayoutRows; }
		}

        internal BaseTable Model { get { return _table; } }


		/// <summary>
		/// Gets the collection of ReportTableRow objects assigned to this Table.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RowCollection Rows
		{
			get { return _table.Rows; }
		}

		/// <summary>
		/// Gets the TableDefinition for this Control
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public TableAttributes Attributes
		{
			get { return _table.Attributes; }
		}

        /// <summary>
        /// Returns a string containing a description of the CanvasItem.
        /// </summary>
        /// <returns>Returns a string containing a description of this CanvasItem.</returns>
        public override string ToString()
		{
            return String.Format(ResourceStrings.GetString(38854), _table.ToString());
		}

        internal static Table ReadTable(IImagePersistenceService imagePersist, System.IO.BinaryReader reader, short fileVersion)
		{
			// Unlike ReadData, only this class's fields are read here, so the stream must already
			// be past the base CanvasItem data; the device info is always DeviceInfo.Default.
			Table newTable = new Table(imagePersist, DeviceInfo.Default);
			newTable.Read(reader, fileVersion);
			return newTable;
		}

		internal override void Read(System.IO.BinaryReader reader,
            short fileVersion)
		{
            int length = 0;
            // Old formats begin with the length prefix that Write back-patches.
            if (fileVersion < 3)
		    {
		        length = reader.ReadInt32();
		    }
		    Attributes.ReadData(reader, fileVersion);
			Rows.LoadBinary(reader, fileVersion, _imagePersist);
            if (fileVersion < 3)
            {
                this.tblBounds.X = Globals.TwipsToInches(reader.ReadInt32());
                this.tblBounds.Y = Globals.RoundedTwipsToInches(reader.ReadInt32());
                // Old files store the right edge, not the width, so X is subtracted: a left of
                // 1440 twips and a right of 4320 twips give X = 1 and Width = 2 inches at 1440
                // twips per inch.
                this.tblBounds.Width = Globals.TwipsToInches(reader.ReadInt32()) - this.tblBounds.X;
                this.tblBounds.Height = Globals.RoundedTwipsToInches(reader.ReadInt32()) - this.tblBounds.Y;
            }
            else 
            {
                this.tblBounds.X = reader.ReadSingle();
                this.tblBounds.Y = reader.ReadSingle();
                this.tblBounds.Width = reader.ReadSingle();
                this.tblBounds.Height = reader.ReadSingle();
            }
            // Assigning through the property instead of the field keeps the model's AvailableWidth
            // and AvailableHeight equal to the loaded size.
            this.Bounds = this.tblBounds;
			// Existing lines are dropped so reading into a table that already has border lines
			// does not add to them.
			_table.BorderLines.Clear();
			int length1 = reader.ReadInt32();
			for(int i=0; i<length1; i++)
			{
				BorderLine line = new BorderLine();
				line.Deserialize(reader, fileVersion);
				_table.BorderLines.Add(line);
			}
		}

		private void ReadData(System.IO.BinaryReader reader, short fileVersion)
		{
			base.Read(reader, fileVersion);
            Read(reader, fileVersion);
		}

        internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
            long startPos = 0;
            long endPos = 0;
            // Reserves four bytes for the length, which is filled in after everything else is
            // written.
            if (fileVersion < 3)
            {
                startPos = writer.BaseStream.Position;
                writer.Write((int)0);
            }
            Attributes.WriteData(writer, fileVersion);
			Rows.SaveBinary(writer, fileVersion);

            if (fileVersion < 3)
            {
                writer.Write(Globals.InchesToTwips(this.tblBounds.X));
                writer.Write(Globals.RoundedInchesToTwips(this.tblBounds.Y));
                // Right and Bottom are written to match Read, which subtracts X and Y to get the
                // size back.
                writer.Write(Globals.InchesToTwips(this.tblBounds.Right));
                writer.Write(Globals.RoundedInchesToTwips(this.tblBounds.Bottom));
            }
            else 
            {
                writer.Write(this.tblBounds.X);
                writer.Write(this.tblBounds.Y);
                writer.Write(this.tblBounds.Width);
                writer.Write(this.tblBounds.Height);
            }

			int count = _table.BorderLines.Count;
			writer.Write(count);
			for(int i=0; i<count; i++)
			{
				(_table.BorderLines[i] as BorderLine).Serialize(writer, fileVersion);
			}
            // The length runs from the start of the prefix to the end, so it counts the four
            // prefix bytes: starting at 100 and ending at 400 stores 300. The position is moved
            // back to the end afterwards so later items follow this table.
            if (fileVersion < 3)
            {
                endPos = writer.BaseStream.Position;
                int length = (int)(endPos - startPos);
                writer.BaseStream.Position = startPos;
                writer.Write((int)(length));
                writer.BaseStream.Position = endPos;
            }
        }
	}
}
