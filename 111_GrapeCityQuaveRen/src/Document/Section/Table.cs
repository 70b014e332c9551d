/*
 * A table item on a canvas page that wraps a BaseTable built for a device and forwards rows,
 * attributes, layout and border lines to it. Setting Bounds also pushes width and height into the
 * BaseTable's container size, and Read assigns through Bounds so loaded sizes reach it too.
 * Serialization writes attributes, rows, bounds and border lines in that order. Before version 3
 * it uses twips, right and bottom edges and a back-patched size; later it uses floats with width
 * and height. Clone reuses this format through a memory stream instead of copying fields.
 */
using System.IO;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;
using GrapeCity.QuaveRen.Core.Document.JaldaFen;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Core.Document.Utility;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class Table: CanvasItem
	{
		/// <summary>
		/// Kept so that Clone can build a new table that loads rows with the same service.
		/// </summary>
		private readonly IImageConverterService _imageConverterService;
		private readonly DeviceInfo _deviceInfo; 
		private RectangleF bounds; 
		BaseTable table;

		internal Table(IImageConverterService imageConverterService, DeviceInfo deviceInfo) : base(CanvasType.Table)
		{
			 _imageConverterService = imageConverterService;
			 _deviceInfo = deviceInfo;
			 // Every table is set up as a run-time, fixed-width, fixed-layout table.
			 table = new BaseTable(deviceInfo);
			 table.RunTime = true;
			 table.FixedWidth = true;
			 table.TableLayout = TableLayoutType.FixedLayout;
		}
		public override CanvasItem Clone()
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(ms, System.Text.Encoding.Unicode);
			// Version 8 is at least 3, so the float layout is used; Write also emits the base
			// header first.
			Write(writer, 8); // no extra information required

			Table clone = new Table(_imageConverterService, _deviceInfo);
			ms.Position = 0;
			System.IO.BinaryReader reader = new BinaryReader(ms, System.Text.Encoding.Unicode);
			// ReadForClone consumes that base header before the table data, unlike CreateRead.
			clone.ReadForClone(reader, 8); // no extra information required
			return clone;
		}
		public override void Dispose()
		{
			// The table field is null after this, so the members that forward to it must not be
			// used after Dispose.
			table.Dispose();
			table = null;
			base.Dispose();
		}
		public RectangleF Bounds
		{
			get
			{
				return this.bounds; 
			}
			set
			{
				// The container size follows the bounds; the position is kept only in this item.
				this.table.ContainersWidth = value.Width;
				this.table.ContainersHeight = value.Height;

				this.bounds = value; 
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ArrayList BorderLines
		{
			get
			{
				return table.BorderLines;
			}
			set
			{
				table.BorderLines = value;
			}
		}
		internal LayoutColumnCollection LayoutColumns
		{
			get
			{
				return table.LayoutColumns;
			}
		}
		internal LayoutRowCollection LayoutRows
		{
			get
			{
				return table.LayoutRows;
			}
		}

		internal BaseTable BaseTable
		{
			get
			{
				return table;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RowCollection Rows
		{
			get
			{
				return table.Rows;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public TableAttributes Attributes
		{
			get
			{
				return table.Attributes; 
			}
		}

		public override string ToString()
		{
			return string.Format("Table CanvasItem\r\n{0}", table.ToString()); 
		}

		internal static Table CreateRead(BinaryReader reader, short fileVersion, IImageConverterService imageConverterService)
		{
			// Items loaded from a file use DeviceInfo.Default, while clones keep the original
			// device.
			Table result = new Table(imageConverterService, DeviceInfo.Default); 
			result.Read(reader, fileVersion); 
			return result; 
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 3)
				reader.ReadInt32(); // skip the size
			// Attributes and rows come before bounds, in the order Write saves them.
			Attributes.Load(reader, fileVersion);
			Rows.Load(reader, fileVersion, _imageConverterService);
			if (fileVersion < 3)
			{
				bounds.X = Globals.TwipsToInchesX(reader.ReadInt32());
				bounds.Y = Globals.TwipsToInchesY(reader.ReadInt32());
				// The old layout stores right and bottom edges, so X and Y are subtracted; X at 1
				// inch and right at 3 inches give a width of 2.
				bounds.Width = Globals.TwipsToInchesX(reader.ReadInt32()) - bounds.X;
				bounds.Height = Globals.TwipsToInchesY(reader.ReadInt32()) - bounds.Y;
			}
			else
			{
				bounds.X = reader.ReadSingle();
				bounds.Y = reader.ReadSingle();
				bounds.Width = reader.ReadSingle();
				bounds.Height = reader.ReadSingle();
			}
			// Reassigning through the property updates the BaseTable's container size.
			Bounds = bounds;
			// Existing border lines are cleared so the loaded list replaces them.
			table.BorderLines.Clear();
			int count = reader.ReadInt32();
			for(int i = 0; i < count; i++)
			{
				BorderLine bl = new BorderLine();
				bl.Read(reader, fileVersion);
				table.BorderLines.Add(bl);
			}
		}

		private void ReadForClone(BinaryReader reader, short fileVersion)
		{
			base.Read(reader, fileVersion);
			this.Read(reader, fileVersion);
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			long pos = 0;
			int nSize = 0;
			base.Write(writer, fileVersion);
			if (fileVersion < 3)
			{
				// We'll write the new size later since we don't know how big
				// this will be
				pos = writer.BaseStream.Position;
				// Placeholder for the size, overwritten once everything else is written.
				writer.Write(nSize);
			}

			Attributes.Save(writer, fileVersion);
			Rows.Save(writer, fileVersion);

			if (fileVersion < 3)
			{
				writer.Write(Globals.InchesToTwipsX(bounds.X));
				writer.Write(Globals.InchesToTwipsY(bounds.Y));
				// Right and Bottom are stored instead of width and height, matching the
				// subtraction in Read.
				writer.Write(Globals.InchesToTwipsX(bounds.Right));
				writer.Write(Globals.InchesToTwipsY(bounds.Bottom));
			}
			else
			{
				writer.Write(bounds.X);
				writer.Write(bounds.Y);
				writer.Write(bounds.Width);
				writer.Write(bounds.Height);
			}
			int cnt = table.BorderLines.Count;
			writer.Write(cnt);
			for(int i = 0; i < cnt; i++)
			{
				((BorderLine)(table.BorderLines[i])).Write(writer, fileVersion);
			}
			if(fileVersion < 3)
			{
				//calculate the size of what we've written
				long nCurrentPos = writer.BaseStream.Position;

				// write the size in the beginning
				nSize = (int)(nCurrentPos - pos);
				// The size counts from the placeholder's start, so it includes its own four bytes;
				// the stream then returns to the end so later items follow.
				writer.BaseStream.Position = pos;
				writer.Write(nSize);
				writer.BaseStream.Position = nCurrentPos;
			}
		}
	} // end of GrapeCity.QuaveRen.Document.Section.Table class.
} // end of GrapeCity.QuaveRen.Document.Section namespace.
