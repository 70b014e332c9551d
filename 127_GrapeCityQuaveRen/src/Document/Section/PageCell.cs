/*
 * A table cell whose content is a Page, which is created on first access and measured, drawn and
 * serialized through the cell. The table's layout drives the cell through the IInternalTableCell
 * members: it sets the site, asks for widths and height, then stores starting row and column,
 * actual sizes and bounds back into the cell. Attribute changes are relayed to the cell's own
 * PropertyChanged subscribers. The split and delete methods use site.Table and the last layout's
 * starting row and column, so a site and a completed layout must come first, and each of them ends
 * by calling PerformLayout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using GrapeCity.QuaveRen.Document.Internal;
using IInternalCellSite = GrapeCity.QuaveRen.Document.Section.CellSite;
using IInternalRenderContext = GrapeCity.QuaveRen.Document.Section.CellPageRenderContext;

namespace GrapeCity.QuaveRen.Document.Section
{
	#region PageCell
	//--------------------------------------------------------------------
	/// <summary>
	/// This class represents an individual cell in the table header, footer or detail sections.
	/// </summary>
	/// <seealso cref="ITableCell">Summary description for PageCell.</seealso>
	//--------------------------------------------------------------------
	public class PageCell : ITableCell, IDisposable, IInternalTableCell, IComparable
	{
		private short fileVersion;
		private TableCellAttributes attributes = new TableCellAttributes();
		private string tagName = "TD";
		private Page page;
		private float actualWidth;
		private float actualHeight;
		private float minWidth = 1;
		private float maxWidth = 1;
		private float height = 1;
		/// <summary>
		/// -1 means the layout has not placed the cell yet; ResetLayoutData sets it back to -1, and
		/// CompareTo orders cells by this value.
		/// </summary>
		private int startingColumn = -1;
		private int startingRow = -1;
		private SizeF cellSpacing;
		private SizeF cellPadding;
		private SizeF cellRule;
		private RectangleF bounds;
		private bool visible = true;
		private Color backColor = Color.White;
		private Color foreColor = Color.Black;
		private IInternalCellSite site;

		/// <summary>
		/// Creates a new instance of the <see cref="PageCell">PageCell</see> class.
		/// </summary>
		public PageCell()
		{
			// The subscription lets attribute changes reach PropertyChanged. Dispose and the
			// Attributes setter remove it with a new delegate, which works because delegates
			// compare equal by target and method.
			attributes.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedHandler);
		}

		//--------------------------------------------------------------------
		/// <summary>
		/// Sets the resources to the the currentpage </summary>
		public void SetResource(Page existPage)
		{
			// Reading Page creates this cell's page if it does not exist yet, and then assigns
			// existPage's Resources to it.
			Page.Resources = existPage.Resources;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">Is the component being disposed?</param>
		protected virtual void Dispose(bool disposing)
		{
			// The disposed flag makes a second Dispose call do nothing, and a call with false does
			// no work at all.
			if (disposing && !this.disposed)
			{
				if (attributes != null)
				{
					attributes.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedHandler);
					attributes.Dispose();
				}
				this.disposed = true;
			}
		}

		/// <summary>
		/// Releases the resources used by the cell.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Gets the page that holds the content of the cell.
		/// </summary>
		[Category("Data")]
		public Page Page
		{
			get
			{
				// Render and ToString read the field instead of this property, so neither of them
				// creates a page.
				if (page == null)
				{
					page = new Page(); //It is possible that this is caled during serialization (precreation).
				}
				return page;
			}
		}

		internal short FileVersion
		{
			get { return fileVersion; }
			set { fileVersion = value; }
		}

		/// <summary>
		/// Gets or sets the bounding rectangle of the table cell.
		/// </summary>
		[Category("Location")]
		public RectangleF Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		/// <summary>
		/// Gets or sets the alignment for the cell.  If CellAlignment.NotSet, 
		/// the cell will use the alignment set at the table, row and column level.
		/// </summary>
		[Category("Appearance")]
		public CellAlignmentTypes Align
		{
			get { return attributes.Align; }
			set { attributes.Align = value; }
		}

		/// <summary>
		/// Gets or sets the vertical alignment for the cell.  If CellAlignment.NotSet, 
		/// the cell will use the alignment set at the table, row and column level.
		/// </summary>
		[Category("Appearance")]
		public CellAlignmentTypes VAlign
		{
			get { return attributes.VAlign; }
			set { attributes.VAlign = value; }
		}

		/// <summary>
		/// Gets or sets the colspan for this Cell.
		/// </summary>
		[Category("Appearance")]
		public int ColSpan
		{
			get { return attributes.ColSpan; }
			set { attributes.ColSpan = value; }
		}

		/// <summary>
		/// Gets or sets the rowspan for this cell.
		/// </summary>
		[Category("Appearance")]
		public int RowSpan
		{
			get { return attributes.RowSpan; }
			set { attributes.RowSpan = value; }
		}

		/// <summary>
		/// Gets or sets the padding for this cell.
		/// </summary>
		[Category("Appearance")]
		public float Padding
		{
			get { return attributes.Padding.Value; }
			set
			{
				// -1 switches the type to Auto and still stores -1 as the value. Any other value
				// only replaces Value and leaves the current Type unchanged, so Padding = 2 keeps
				// whatever Type was set before.
				if (value == -1)
				{
					attributes.Padding.Type = UnitType.Auto;
				}
				else
				{
					attributes.Padding.Value = value;
					return;
				}

				attributes.Padding.Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the cell.
		/// </summary>
		[Category("Appearance"), DefaultValue(-1)]
		public float Width
		{
			get { return attributes.Width.Value; }
			set
			{
				// Value is stored first, then Type follows it: -1 means Auto, and anything else,
				// such as 1.5, means Inches.
				attributes.Width.Value = value;
				if (value == -1)
				{
					attributes.Width.Type = UnitType.Auto;
				}
				else
				{
					attributes.Width.Type = UnitType.Inches;
				}
			}
		}

		/// <summary>
		/// Gets or sets the height of the cell.
		/// </summary>
		[Category("Appearance"), DefaultValue(-1)]
		public float Height
		{
			get { return attributes.Height.Value; }
			set
			{
				// Same rule as Width: -1 makes the height Auto, and any other value is taken in
				// inches.
				attributes.Height.Value = value;
				if (value == -1)
				{
					attributes.Height.Type = UnitType.Auto;
				}
				else
				{
					attributes.Height.Type = UnitType.Inches;
				}
			}
		}

		/// <summary>
		/// Gets or sets the table cell attributes.
		/// </summary>
		[Category("Appearance")]
		public TableCellAttributes Attributes
		{
			get { return attributes; }
			set
			{
				// The reference check stops a second subscription to the same instance, which
				// would double every notification, and it raises no event when nothing changed. A
				// null value is accepted and leaves no subscription.
				if (!ReferenceEquals(attributes, value))
				{
					if (attributes != null)
						attributes.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedHandler);
					attributes = value;
					if (attributes != null)
						attributes.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedHandler);
					// This raises through ih directly with "attributes" as the name and this cell
					// as the sender.
					if (ih != null)
						ih(this, new PropertyChangedEventArgs("attributes"));
				}
			}
		}

		/// <summary>
		/// Gets the tag name of the Cell.
		/// </summary>
		[Category("Data")]
		public string TagName
		{
			get { return tagName; }
		}
		#region ITableCell Members

		/// <summary>
		/// Only the attributes are copied. The new cell gets its own empty page when first
		/// accessed, with no layout state or bounds.
		/// </summary>
		public ITableCell Clone()
		{
			var cell = new PageCell();
			if (attributes != null)
				cell.Attributes = attributes.Clone();
			return cell;
		}
		#endregion 
		#region IInternalTableCell Members
		ICellSite IInternalTableCell.Site
		{
			get
			{
				return site;
			}
			set
			{
				// The 'as' cast turns a site of any other ICellSite type into null, and the
				// attributes get the same site.
				site = value as IInternalCellSite;
				attributes.Site = site;
			}
		}
		bool ITableCell.Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}
		int IInternalTableCell.StartingColumn
		{
			get
			{
				return startingColumn;
			}
			set
			{
				startingColumn = value;
			}
		}
		int IInternalTableCell.StartingRow
		{
			get
			{
				return startingRow;
			}
			set
			{
				startingRow = value;
			}
		}
		SizeF IInternalTableCell.CellSpacing
		{
			get
			{
				return cellSpacing;
			}
			set
			{
				cellSpacing = value;
			}
		}
		float IInternalTableCell.ActualWidth
		{
			get
			{
				return actualWidth;
			}
			set
			{
				actualWidth = value;
			}
		}
		float IInternalTableCell.ActualHeight
		{
			get
			{
				return actualHeight;
			}
			set
			{
				actualHeight = value;
			}
		}
		float IInternalTableCell.MinWidth
		{
			get
			{
				return minWidth;
			}
			set
			{
				minWidth = value;
			}
		}
		float IInternalTableCell.MaxWidth
		{
			get
			{
				return maxWidth;
			}
			set
			{
				maxWidth = value;
			}
		}
		float IInternalTableCell.Height
		{
			get
			{
				return height;
			}
		}
		RectangleF IInternalTableCell.Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
				bounds = value;
			}
		}
		/// <summary>
		/// Only layout outputs go back to the unplaced state; minWidth, maxWidth, height and
		/// visibility are kept.
		/// </summary>
		void IInternalTableCell.ResetLayoutData()
		{
			bounds = RectangleF.Empty;
			startingColumn = -1;
			startingRow = -1;
			cellPadding = SizeF.Empty;
			cellSpacing = SizeF.Empty;
			cellRule = SizeF.Empty;
			actualWidth = 0;
			actualHeight = 0;
		}
		int IComparable.CompareTo(object obj)
		{
			// Subtraction gives the order: starting columns 2 and 5 give -3, so the first cell
			// sorts first. A non-IInternalTableCell argument throws InvalidCastException.
			return startingColumn - ((IInternalTableCell)obj).StartingColumn;
		}
		/// <summary>
		/// The width is the page content width minus the horizontal padding, which is the table's
		/// own when SameAsWholeTable is set, minus the border thickness. For example, width 3 with
		/// table padding 0.1 + 0.1 and a border of 0.05 gives 2.75. The table path needs a site.
		/// </summary>
		float IInternalTableCell.CalculateMinWidth(Graphics graphics, bool noWrap)
		{
			minWidth = 0;
			minWidth = Page.CalculateBounds().Width;
			if (Attributes.Padding.SameAsWholeTable)
				minWidth -= (site.Table.CellPaddingLeft + site.Table.CellPaddingRight);
			else
				minWidth -= (attributes.Padding.CalculatedLeft + attributes.Padding.CalculatedRight);
			minWidth -= attributes.borderWidthThickness;
			return minWidth;
		}
		/// <summary>
		/// The computation is the same as for the minimum width, so this cell's minimum and maximum
		/// widths come out equal.
		/// </summary>
		float IInternalTableCell.CalculateMaxWidth(Graphics graphics, bool noWrap)
		{
			maxWidth = 0;
			maxWidth = Page.CalculateBounds().Width;
			if (Attributes.Padding.SameAsWholeTable)
				maxWidth -= (site.Table.CellPaddingLeft + site.Table.CellPaddingRight);
			else
				maxWidth -= (attributes.Padding.CalculatedLeft + attributes.Padding.CalculatedRight);
			maxWidth -= attributes.borderWidthThickness;
			return maxWidth;
		}
		/// <summary>
		/// The height is worked out like the widths, but with top and bottom padding and
		/// borderHeightThickness.
		/// </summary>
		float IInternalTableCell.CalculateHeight(Graphics graphics, float width)
		{
			height = 0;
			height = Page.CalculateBounds().Height;
			if (Attributes.Padding.SameAsWholeTable)
				height -= (site.Table.CellPaddingTop + site.Table.CellPaddingBottom);
			else
				height -= (attributes.Padding.CalculatedTop + attributes.Padding.CalculatedBottom);
			height -= attributes.borderHeightThickness;
			return height;
		}
		/// <summary>
		/// The write order is attributes, the four bounds floats, the item count, the fonts, then
		/// the item bytes; version &lt; 3 also writes the byte length before the bytes. Load reads
		/// in exactly this order, so both must change together.
		/// </summary>
		void IInternalTableCell.Save(BinaryWriter writer, short fileVersion)
		{
			#region Save: Version 2 Implementation
			TableCellAttributes cellAttributes = ((ITableCell)this).Attributes;
			cellAttributes.Save(writer, fileVersion);
			writer.Write(bounds.X);
			writer.Write(bounds.Y);
			writer.Write(bounds.Width);
			writer.Write(bounds.Height);
			//Save Page Info.
			var infos = new System.Collections.Generic.Dictionary<int, int>();
			// The stream is built before the count is written, because building it fills infos,
			// and from version 3 on those entries are added to the count.
			MemoryStream stream = Page.CreateCanvasItemStream(fileVersion, infos);
			int count = Page.CanvasItemsInternal.Count;
			if (fileVersion < 3)
			{
				writer.Write(count);
			}
			else
			{
				writer.Write(count + infos.Count);
			}
			Page.Canvas.Fonts.Save(writer, fileVersion);
			// GetBuffer returns the stream's whole internal buffer, which can be longer than the
			// data, so only Length bytes are written.
			int length = (int)stream.Length;
			if (fileVersion < 3)
			{
				writer.Write(length);
			}
			writer.Write(stream.GetBuffer(), 0, length);
			#endregion
		}
		/// <summary>
		/// This mirrors Save. From version 3 on, count items are read one by one; older files hold
		/// a single block whose length comes before it.
		/// </summary>
		void IInternalTableCell.Load(BinaryReader reader, short fileVersion)
		{
			#region Load: Version 2 Implementation
			TableCellAttributes cellAttributes = ((ITableCell)this).Attributes;
			cellAttributes.Load(reader, fileVersion);
			bounds.X = reader.ReadSingle();
			bounds.Y = reader.ReadSingle();
			bounds.Width = reader.ReadSingle();
			bounds.Height = reader.ReadSingle();
			// Clearing first makes a load replace the page's items instead of appending to them.
			Page.CanvasItemsInternal.Clear();
			int count = reader.ReadInt32();
			// The fonts sit between the count and the items in the stream, so they must be read
			// here; this call takes no version.
			Page.Canvas.Fonts.Load(reader);
			if (fileVersion >= 3)
			{
				for (int i = 0; i < count; i++)
				{
					CanvasItem.ReadAndCreateCanvasItem(reader, fileVersion, (CanvasItemCollection)Page.CanvasItemsInternal, Page.IsEval, Page);
				}
			}
			else
			{
				int length = reader.ReadInt32();
				Page.ReadCanvasStream(reader, length);
			}
			#endregion
		}
		/// <summary>
		/// Only the attributes are read; the page content is not part of the XML, and the result is
		/// always false.
		/// </summary>
		bool IInternalTableCell.ReadXml(XmlNode cellNode)
		{
			bool bandReading = false;
			Attributes.ReadXml(cellNode);
			return bandReading;
		}
		bool IInternalTableCell.WriteXml(XmlElement cellNode)
		{
			Attributes.WriteXml(cellNode);
			return true;
		}
		/// <summary>
		/// The table's TableRender gets the first chance, and a true result skips the default
		/// drawing. The default draws only for a CellPageRenderContext and only if the page already
		/// exists.
		/// </summary>
		void IInternalTableCell.Render(IRenderContext context)
		{
			if (site != null && site.Table != null)
			{
				if (site.Table.TableRender != null && site.Table.TableRender.CellRender(this, context))
					return;
			}
			if (context is IInternalRenderContext && page != null)
			{

				// Page rendering happen here

				IInternalRenderContext renderContext = context as IInternalRenderContext;
				page.Draw(renderContext.Context);
			}
		}
		IInternalTableCell IInternalTableCell.ShallowClone()
		{
			// The object initializer sets the field directly and skips the setter, so the copy
			// shares the same attributes instance without subscribing; changes to it notify only
			// the original cell.
			return new PageCell { attributes = attributes };
		}
		#endregion
		#region Helper Functions
		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		/// <seealso cref="PropertyChanged">PropertyChanged Event Handler</seealso>
		public event PropertyChangedEventHandler PropertyChanged
		{
			// This is a lock-free add: if another thread changed ih between the read and the swap,
			// CompareExchange returns a different delegate and the loop tries again.
			add
			{
				PropertyChangedEventHandler oldHandler, currentHandler;
				do
				{
					oldHandler = ih;
					PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref ih, newHandler, oldHandler);
				} while (currentHandler != oldHandler);
			}
			remove
			{
				PropertyChangedEventHandler oldHandler, currentHandler;
				do
				{
					oldHandler = ih;
					PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref ih, newHandler, oldHandler);
				} while (currentHandler != oldHandler);
			}
		}
		/// <summary>
		/// This is the backing delegate for PropertyChanged; both the relay and the Attributes
		/// setter invoke it.
		/// </summary>
		private PropertyChangedEventHandler ih;
		/// <summary>
		/// Returns a <see cref="String">String</see> describing this object.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("Table Cell\r\n\t\t\tAttributes:\r\n{0}\t\t\tBounds: {1}\r\n\t\t\tMinWidth: {2}\r\n\t\t\tMaxWidth: {3}\r\n\t\t\tHeight: {4}\r\n\t\t\tActual Width: {5}\r\n\t\t\tActual Height: {6}\r\n",
				Attributes.ToString(), bounds.ToString(), minWidth.ToString(), maxWidth.ToString(), height.ToString(), actualWidth.ToString(), actualHeight.ToString());

			if (page != null)
			{
				sb.AppendFormat("\t\t\t{0}\r\n", page.ToString());
			}

			return sb.ToString();
		}

		private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			// The original sender is passed on, so subscribers see the attributes object rather
			// than this cell.
			if (ih != null) ih(sender, e);
		}
		/// <summary>
		/// Splits the cell horizontally
		/// </summary>		
		public void SplitHorizontally(int splitColumnIntoColumns)
		{
			// This is ceiling division: ColSpan 5 split into 2 gives 2, and the remainder raises
			// it to 3, so excess = 3*2 - 5 = 1. This cell and one new cell each get 3, one column
			// more than before. A split count of zero throws DivideByZeroException.
			int existingDivision = Attributes.ColSpan / splitColumnIntoColumns;

			int excessDivision = 0;
			if (Attributes.ColSpan % splitColumnIntoColumns != 0)
				existingDivision++;

			excessDivision = (existingDivision * splitColumnIntoColumns) - Attributes.ColSpan;

			int TakeOutColumnIndex = splitColumnIntoColumns - 1;
			Attributes.ColSpan = existingDivision;
			PageCell cell;
			// splitColumnIntoColumns - 1 new cells are inserted right after this cell in its row,
			// or appended at the end of the row.
			Row row = site.Table.FindCellRow(this);
			int thisIndex = row.Cells.IndexOf(this);
			for (int j = thisIndex + 1; j < TakeOutColumnIndex + thisIndex + 1; j++)
			{
				cell = new PageCell();
				if (j < row.Cells.Count)
					row.Cells.Insert(j, cell);
				else
					row.Cells.Add(cell);
				cell.Attributes.ColSpan = existingDivision;
			}
			//Update the existing Excess
			if (excessDivision != 0)
			{
				ArrayList processedCellList = new ArrayList();
				// Candidates are cells that start from this cell's column up to
				// thisColumnUpperLimit. The break assumes that each layout row lists its cells in
				// column order.
				int thisColumnUpperLimit = startingColumn + Attributes.ColSpan;
				LayoutRowCollection rows = site.Table.LayoutRows;
				// In the rows above this cell, the first matching cell found gets the excess
				// columns.
				if (startingRow > 0)
				{
					for (int k = 0; k < startingRow; k++)
					{
						LayoutRow layoutRow = site.Table.LayoutRows[k];
						int count = layoutRow.Count;
						for (int j = 0; j < count; j++)
						{
							IInternalTableCell tableCell = layoutRow[j] as IInternalTableCell;
							if (tableCell.StartingColumn >= startingColumn)
							{
								if (tableCell.StartingColumn > thisColumnUpperLimit) break;
								if (!processedCellList.Contains(tableCell))
									processedCellList.Add(tableCell);
							}
						}
					}

					if (processedCellList.Count > 0)
						((ITableCell)processedCellList[0]).Attributes.ColSpan += excessDivision;

					processedCellList.Clear();
				}

				// In the rows below this cell's row span, the first matching cell likewise gets
				// the excess.
				if (startingRow + Attributes.RowSpan < rows.Count)
				{
					for (int j = startingRow + Attributes.RowSpan, rowsCount = rows.Count; j < rowsCount; j++)
					{
						LayoutRow layoutRow = site.Table.LayoutRows[j];
						for (int k = 0, count = layoutRow.Count; k < count; k++)
						{
							IInternalTableCell tableCell = layoutRow[k] as IInternalTableCell;
							if (tableCell.StartingColumn >= startingColumn)
							{
								if (tableCell.StartingColumn > thisColumnUpperLimit) break;
								if (!processedCellList.Contains(tableCell))
									processedCellList.Add(tableCell);
							}
						}
					}
				}

				if (processedCellList.Count > 0)
					((ITableCell)processedCellList[0]).Attributes.ColSpan += excessDivision;

				processedCellList.Clear();
			}
			// PerformLayout recomputes starting rows and columns for the changed spans.
			site.Table.PerformLayout();
		}

		/// <summary>
		/// Split the cell vertically at the given row
		/// </summary>
		public void SplitVertically(int splitRowIntoRows)
		{
			// This is the same ceiling division: RowSpan 1 split into 3 gives 0, and the remainder
			// raises it to 1, so excess = 1*3 - 1 = 2. Two new rows are inserted, each holding one
			// cell with RowSpan 1.
			int existingDivision = Attributes.RowSpan / splitRowIntoRows;
			int excessDivision = 0;
			if (Attributes.RowSpan % splitRowIntoRows != 0)
				existingDivision++;

			excessDivision = (existingDivision * splitRowIntoRows) - Attributes.RowSpan;
			Attributes.RowSpan = existingDivision;

			int TakeOutColumnIndex = splitRowIntoRows - 1;

			Row row;
			PageCell cell;
			int thisIndex = site.Table.FindCellRowIndex(this);
			for (int j = thisIndex + 1; j < TakeOutColumnIndex + thisIndex + 1; j++)
			{
				row = new Row();
				if (j < site.Table.Rows.Count)
					site.Table.Rows.Insert(j, row);
				else
					site.Table.Rows.Add(row);

				cell = new PageCell();
				cell.Attributes.RowSpan = existingDivision;
				row.Cells.Add(cell);
			}
			//Update the existing Excess
			if (excessDivision != 0)
			{
				// Every other cell in this cell's layout row grows by the excess, so it spans the
				// inserted rows; example: +2. This relies on startingRow from the last layout.
				LayoutRow layoutRow = site.Table.LayoutRows[startingRow];
				int count = layoutRow.Count;
				for (int j = 0; j < count; j++)
				{
					IInternalTableCell tableCell = layoutRow[j] as IInternalTableCell;
					if (this == tableCell) continue;
					((ITableCell)tableCell).Attributes.RowSpan += excessDivision;
				}
			}
			site.Table.PerformLayout();
		}


		/// <summary>
		/// Removes this cell from the containing table
		/// </summary>
		public void Delete()
		{
			// If no row holds this cell, nothing is removed and no layout is run.
			Row row = site.Table.FindCellRow(this);
			if (row != null)
			{
				row.Cells.Remove(this);
				site.Table.PerformLayout();
			}
		}

		private bool disposed;

		#endregion
	}
	#endregion

}
