using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Document.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Specifies a table drawing
	/// </summary>
	public class Table : CanvasItem
	{
		/// <summary>
		/// Position and size in inches. The setter also passes the width and height to the base
		/// table as its container size, so the table lays out to fit them.
		/// </summary>
		private RectangleF bounds;
		private BaseTable table = new BaseTable();
		internal Table() : base(CanvasType.Table)
		{
			table.RunTime = true;
			table.FixedWidth = true;
			table.TableLayout = TableLayoutType.FixedLayout;
		}
		/// <summary>
		/// Copies the item by writing it to a memory stream and reading it back. Version 8 is 3 or
		/// higher, so the inch-based layout without a length prefix is used. ReadForClone also
		/// reads the base CanvasItem data that Write emits first.
		/// </summary>
		public override CanvasItem Clone()
		{
			using (var memStr = new MemoryStream())
			{
				using (var binWrt = new BinaryWriter(memStr, System.Text.Encoding.Unicode))
				{
					Write(binWrt, 8);
					var newItem = new Table();
					memStr.Position = 0;
					using (var binRdr = new BinaryReader(memStr, System.Text.Encoding.Unicode))
					{
						newItem.ReadForClone(binRdr, 8);
						return newItem;
					}
				}
			}
		}
		/// <summary>
		/// The base table is released and set to null, so Rows, Attributes, BorderLines and the
		/// layout collections throw after this.
		/// </summary>
		public override void Dispose()
		{
			table.Dispose();
			table = null;
			base.Dispose();
		}
		/// <summary>
		/// The boundaries of a rendered table. Setting these values will make the table fit the new boundaries, and truncate the rows, or columns
		/// </summary>
		public RectangleF Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
				table.ContainersWidth = value.Width;
				table.ContainersHeight = value.Height;
				bounds = value;
			}
		}
		/// <summary>
		/// The border for the table. A different border can be set for each part of the cell.
		/// </summary>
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
		internal Internal.LayoutColumnCollection LayoutColumns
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
		/// <summary>
		/// This property provides access to the rows of the table
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RowCollection Rows
		{
			get
			{
				return table.Rows;
			}
		}
		/// <summary>
		/// This property provides the table attributes.
		/// </summary>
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
		internal static Table CreateRead(BinaryReader reader, Int16 fileVersion)
		{
			var table = new Table();
			table.Read(reader, fileVersion);
			return table;
		}
		/// <summary>
		/// Reads only this item's part of the stream. The base CanvasItem data must already have
		/// been consumed, as ReadForClone does.
		/// </summary>
		internal override void Read(BinaryReader reader, Int16 fileVersion)
		{
			// set to the fileVersion of the representation we are about to parse
			var i = fileVersion;
			// Below version 3, Write puts an Int32 length in front of the body. It is only skipped
			// here.
			if (i < 3)
			{
				// brk int
				reader.ReadInt32();
			}
			// The order must match Write: attributes, rows, bounds, then border lines.
			Attributes.Load(reader, fileVersion);
			Rows.Load(reader, fileVersion);
			// retain backwards compatibility by reading the bounds slightly differently...
			if (fileVersion < 3)
			{
				// convert to inches - just in case
				bounds.X = TwipConverter.TwipsToInchesX(reader.ReadInt32());
				bounds.Y = TwipConverter.TwipsToInchesY(reader.ReadInt32());
				bounds.Width = TwipConverter.TwipsToInchesX(reader.ReadInt32()) - bounds.X;
				bounds.Height = TwipConverter.TwipsToInchesY(reader.ReadInt32()) - bounds.Y;
			}
			else
			{
				bounds.X = reader.ReadSingle();
				bounds.Y = reader.ReadSingle();
				bounds.Width = reader.ReadSingle();
				bounds.Height = reader.ReadSingle();
			}
			Bounds = bounds;
			// Cleared first so that reading never appends to border lines that are already there.
			table.BorderLines.Clear();
			var bordersCount = reader.ReadInt32();
			for (var j = 0; j < bordersCount; j++)
			{
				var bl = new BorderLine();
				bl.Read(reader, fileVersion);
				table.BorderLines.Add(bl);
			}
		}
		private void ReadForClone(BinaryReader reader, Int16 fileVersion)
		{
			base.Read(reader, fileVersion);
			Read(reader, fileVersion);
		}
		internal override void Write(BinaryWriter writer, Int16 fileVersion)
		{
			base.Write(writer, fileVersion);
			// Recorded after the base data, so the legacy length covers only this item's body.
			var oldStreamPos = writer.BaseStream.Position;
			if (fileVersion < 3)
			{
				// this will be used later to write the correct length
				oldStreamPos = writer.BaseStream.Position;
				// write a dummy length which we will fill in later
				writer.Write(0);
			}
			Attributes.Save(writer, fileVersion);
			Rows.Save(writer, fileVersion);
			// retain backwards compatibility by bounds slightly differently...
			if (fileVersion < 3)
			{
				writer.Write(TwipConverter.InchesToTwipsX(bounds.X));
				writer.Write(TwipConverter.InchesToTwipsY(bounds.Y));
				writer.Write(TwipConverter.InchesToTwipsX(bounds.Right));
				writer.Write(TwipConverter.InchesToTwipsY(bounds.Bottom));
			}
			else
			{
				writer.Write(bounds.X);
				writer.Write(bounds.Y);
				writer.Write(bounds.Width);
				writer.Write(bounds.Height);
			}
			var count = table.BorderLines.Count;
			writer.Write(count);
			for (var i = 0; i < count; i++)
			{
				(table.BorderLines[i] as BorderLine).Write(writer, fileVersion);
			}
			if (fileVersion < 3)
			{
				var newStreamPos = writer.BaseStream.Position;
				// Counted from the start of the placeholder, so the length includes its own 4
				// bytes. For example, a 96-byte body gives 100.
				var diff = (Int32)(newStreamPos - oldStreamPos);
				writer.BaseStream.Position = oldStreamPos;
				writer.Write(diff);
				// Returns to the end so that the next item is written after this one, not over it.
				writer.BaseStream.Position = newStreamPos;
			}
		}
	}
}
