using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Drawing;
namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Implements the abstract canvas item with a rectangular region to contain the rendering of a table of data.
	/// </summary>
	public class Table : CanvasItem
	{
		private RectangleF bounds;
		/// <summary>
		/// All cell, row and border data live in the BaseTable; this class adds only position and
		/// serialization.
		/// </summary>
		private BaseTable table = new BaseTable();

		internal Table() : base(CanvasType.Table)
		{
			// A table on a page is already laid out, so it keeps fixed widths and a fixed layout.
			table.RunTime = true;
			table.FixedWidth = true;
			table.TableLayout = TableLayoutType.FixedLayout;
		}
        
		/// <summary>
		/// Returns a copy of this instance.
		/// </summary>
		/// <returns>An identical copy of this Table.</returns>
		public override CanvasItem Clone()
		{
			// Cloning is a round trip through version 8 serialization, which deep-copies rows,
			// attributes and border lines.
			var ms = new MemoryStream();
			var writer = new BinaryWriter(ms, Encoding.Unicode);
			// Write also emits the base header, which is why the copy is read back through
			// ReadForClone and not Read.
			Write(writer, 8);
			var ret = new Table();
			ms.Position = 0L;
			var reader = new BinaryReader(ms, Encoding.Unicode);
			ret.ReadForClone(reader, 8);
			return ret;
		}

		/// <summary>
		/// Releases all resources used by this <see cref="T:System.ComponentModel.Component" />.
		/// </summary>
		public override void Dispose()
		{
			table.Dispose();
			// Later use of the table after Dispose fails on null instead of touching disposed
			// data.
			table = null;
			base.Dispose();
		}

		/// <summary>
		/// Coordinates of the upper-left corner of the control, the distance of the control from the upper-left corner of its parent container, and the height and width of the control, in inches.
		/// </summary>
		public RectangleF Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
				// The inner table's container size is kept in step with the bounds; assigning
				// bounds directly would skip this.
				table.ContainersWidth = value.Width; 
				table.ContainersHeight = value.Height;
				bounds = value;
			}
		}

		/// <summary>
		/// The array object containing border lines.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public ArrayList BorderLines
		{
			get { return table.BorderLines; }
			set { table.BorderLines = value; }
		}

		internal LayoutColumnCollection LayoutColumns
		{
			get { return table.LayoutColumns; }
		}
		internal LayoutRowCollection LayoutRows
		{
			get { return table.LayoutRows; }
		}
		internal BaseTable BaseTable { get { return table; } }

		/// <summary>
		/// Collection of the row descriptions for the table.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public RowCollection Rows
		{
			get { return table.Rows; }
		}
        
		/// <summary>
		/// Attributes of the table - margins, colors, and other properties.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public TableAttributes Attributes
		{
			get { return table.Attributes; }
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			return $"Table CanvasItem\r\n{table.ToString()}";
		}

		internal static Table CreateRead(BinaryReader reader, short fileVersion)
		{
			var ret = new Table();
			ret.Read(reader, fileVersion);
			return ret;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 3)
			{
				// The old-format byte size written by Write is skipped; the contents are parsed
				// instead.
				reader.ReadInt32();
			}

			Attributes.Load(reader, fileVersion);
			Rows.Load(reader, fileVersion);

			if (fileVersion < 3)
			{
				bounds.X = Globals.TwipsToInchesX(reader.ReadInt32());
				bounds.Y = Globals.TwipsToInchesY(reader.ReadInt32());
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
			Bounds = bounds;
			
			// Border lines are cleared first so a repeated Read does not add to old ones.
			table.BorderLines.Clear();
			{
				BorderLine borderLine;
				var nCount = (int)reader.ReadInt32();
				for (var i = 0; i < nCount; i++)
				{
					borderLine = new BorderLine();
					borderLine.Read(reader, fileVersion);
					table.BorderLines.Add(borderLine);
				}
			}
		}

		private void ReadForClone(BinaryReader reader, short fileVersion)
		{
			// The base header is read here because Clone's stream contains it, while CreateRead
			// callers have already consumed it.
			base.Read(reader, fileVersion);
			Read(reader, fileVersion);
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);

			long nOffsetWriteSize = 0L;
			var nWriteSize = 0;
			if (fileVersion < 3)
			{
				// For old versions a placeholder size is written now and patched at the end once
				// the length is known.
				nOffsetWriteSize = writer.BaseStream.Position;
				writer.Write(nWriteSize);
			}

			Attributes.Save(writer, fileVersion);
			Rows.Save(writer, fileVersion);

			if (fileVersion < 3)
			{
				writer.Write(Globals.InchesToTwipsX(bounds.X));
				writer.Write(Globals.InchesToTwipsY(bounds.Y));
				// The old format stores right and bottom edges, which Read turns back into width
				// and height.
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

			var nCount = table.BorderLines.Count;
			writer.Write(nCount);
			for (var i = 0; i < nCount; i++)
			{
				var borderLine = table.BorderLines[i] as BorderLine;
				// Every entry is taken to be a BorderLine; any other type would be null and throw
				// here.
				borderLine.Write(writer, fileVersion);
			}

			if (fileVersion < 3)
			{
				var nPos = writer.BaseStream.Position;
				// The size counts from the placeholder itself to the end of the item, e.g.
				// placeholder at 100 and end at 340 gives 240.
				nWriteSize = (int) (nPos - nOffsetWriteSize);
				writer.BaseStream.Position = nOffsetWriteSize;
				writer.Write(nWriteSize);
				// The position is restored so following items are written after this one.
				writer.BaseStream.Position = nPos;
			}
		}
	}

	/// <summary>
	/// Wraps a RenderContext so it can be passed where an IRenderContext is expected.
	/// </summary>
	internal class CellPageRenderContext : IRenderContext
	{
		internal RenderContext context;

		internal CellPageRenderContext(RenderContext context)
		{
			this.context = context;
		}

		internal RenderContext Context
		{
			get { return context; }
		}
	}
}
