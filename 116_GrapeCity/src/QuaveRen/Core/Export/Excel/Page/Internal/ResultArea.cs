/*
 * Builds one filled-in copy of an area template at a given row and column of the output sheet. The
 * constructor moves everything taken from the template by the same offset: tagged fields, child
 * slices, row and column infos, merged ranges, conditional formats, shapes and chart series
 * formulas. Build must then run. It turns template contents and field values into placed cell
 * contents and builds each child SliceArea. Whenever a child produced copies, InsertContainer
 * grows this area and pushes everything lying past the child's template footprint down or right.
 * ShiftDown and ShiftRight let the enclosing slice move a copy after it has been built.
 */
using System;
using System.Collections;
using System.Globalization;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation.Biff.Templates;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	/// <summary>
	/// Summary description for ResultArea.
	/// </summary>
	internal class ResultArea
	{
		/// <summary>
		/// Snapshot of one tagged template cell. It holds the position, format, merge and image
		/// size copied from the template item, plus a value and type fixed when the Field is
		/// constructed.
		/// </summary>
		internal class Field
		{
			public bool PageBreak;
			public bool Merged;
			public bool IsSheetName;
			public ushort Row;
			public ushort Column;
			public short Xf;
			public Type Type;
			public object Value;
			/// <summary>
			/// Set only by the data-source constructor; it stays 0 for parameter and user tags.
			/// </summary>
			public readonly int ColumnIndex;
			public int ImageWidth;
			public int ImageHeight;

			/// <summary>
			/// Used for parameter and user tags. Type and Value stay null unless the item is a
			/// parameter, which is why GetUserField assigns them afterwards.
			/// </summary>
			public Field( TemplateTagItem f )
			{
				Row = f.Row;
				Column = f.Column;
				Xf = f.Xf;
				Merged = f.Merged;
				ImageHeight = f.ImageHeight;
				ImageWidth = f.ImageWidth;

				if (f.IsParameter)
				{
					// GetType is called on the parameter value itself, so a null parameter value
					// raises a NullReferenceException here.
					Type = f.ParameterValue.GetType();
					Value = f.ParameterValue;
				}
			}

			public Field( TemplateTagItem f, DataSource ds )
			{
				Row = f.Row;
				Column = f.Column;
				Xf = f.Xf;
				ColumnIndex = f.ColumnNameIndex;
				PageBreak = f.PageBreak;
				Merged = f.Merged;
				ImageHeight = f.ImageHeight;
				ImageWidth = f.ImageWidth;

				// An empty tag becomes DBNull, which PrintFields turns into a BlankContent;
				// IsSheetName and Type keep their defaults.
				if (f.EmptyTag)
				{
					Value = DBNull.Value;
				}
				else
				{
					IsSheetName = f.IsSheetName;
					Type = ds.ColumnTypes[f.ColumnNameIndex];
					// Reads the data source's current row, so this must run while the source is
					// positioned on the record this copy represents.
					Value = ds.GetValue( ds[ds.CurrentRow], ColumnIndex );
				}
			}

		}

		/// <summary>
		/// Width and Height start as the template's size, and inside this class they only grow,
		/// through BuildPageBreaks and InsertContainer.
		/// </summary>
		public int Width, Height;
		public int Row, Column;
		private AreaTemplate templateArea;
		private SliceArea parentResultArea;
		public ArrayList AiFormulas = new ArrayList(); // Chart series formulas that are shifted with the area

		private System.Collections.ArrayList resultAreas;

		public ArrayList Fields = new ArrayList();
		public ArrayList Shapes = new ArrayList();
		public ArrayList ChartShapes = new ArrayList();

		public SortedList RowInfos = new SortedList();
		public SortedList ColInfos = new SortedList();
		
		public Hashtable MergedAreas = new Hashtable();
		/// <summary>
		/// Maps the output cell of each merged tagged field to its template Direction;
		/// MakeMergedAreas turns these into full-width or full-height merges at the end of Build.
		/// </summary>
		private Hashtable taggedTemplateStrings = new Hashtable();
		public Hashtable ConditionalFormats = new Hashtable();
		/// <summary>
		/// Cell contents at absolute sheet positions, filled by PrintFields and moved by the shift
		/// and insert methods.
		/// </summary>
		private ArrayList contents = new ArrayList();
		/// <summary>
		/// pageBreakVs holds column positions and pageBreakHs holds row positions; they are exposed
		/// as VPageBreaks and HPageBreaks.
		/// </summary>
		private ArrayList pageBreakVs = new ArrayList();
		private ArrayList pageBreakHs = new ArrayList();

		public ExportContext context;
		public SheetModel Worksheet;

		/// <summary>
		/// Data-bound tags read the parent slice's data source at its current row; user tags take
		/// their custom tag value instead.
		/// </summary>
		private void BuildFields(ArrayList tstrings)
		{
			foreach( TemplateTagItem templateString in tstrings )
			{
				if (!templateString.UserTag)
					Fields.Add( new Field( templateString, parentResultArea.DataSource ) );
				else
					Fields.Add( GetUserField( templateString ) );

				// Maybe the template string was part of a merged area (from designer)
				if (templateString.Merged)
				{
					// The template-relative position is mapped into this copy. For example, a copy
					// at row 10 of a template starting at row 2, with the tag at row 3, gives key
					// row 11.
					taggedTemplateStrings.Add( new global::CellAddress2((ushort)(Row - templateArea.Row + templateString.Row),
													   (ushort)(Column - templateArea.Column + templateString.Column)),
											   templateString.Direction );
				}
			}
		}

		private Field GetUserField(TemplateTagItem templateString)
		{
			// Type and Value come from the custom tag value, overriding any parameter value the
			// Field constructor set; GetType on a null value would throw.
			Object value = templateString.CustomTag.Value;
			Field f = new Field( templateString );
			f.Type = value.GetType();
			f.Value = value;
			return f;
		}

		// Constructors
		public ResultArea(	AreaTemplate area, 
					SliceArea parentContainer, 
					int row, 
					int column
				)
		{
			// Every item below is translated by the same two offsets, Row - area.Row and Column -
			// area.Column. For example, a template at row 4 copied to row 20 moves each item down
			// 16 rows.
			this.context = area.context;
			this.Worksheet = area.Worksheet;
			this.templateArea = area;
			this.parentResultArea = parentContainer;
			this.Row = row;
			this.Column = column;
			this.Width = area.Width;
			this.Height = area.Height;

			// Needs Row, Column and templateArea already assigned, because merged tag positions
			// are computed from them.
			BuildFields(area.TemplateStrings);

			foreach ( AreaTemplate subArea in area.SubAreas )
			{
				var subRow = Row - templateArea.Row + subArea.Row;
				var subCol = Column - templateArea.Column + subArea.Column;
				// Child slices are only created here; Build builds them after this copy's own
				// fields are placed.
				SubAreas.Add(new SliceArea( subArea, subRow, subCol, this));
			}

			// Row infos
			foreach ( DictionaryEntry ri in area.RowInfos )
			{
				var rowKey = (int)ri.Key;
				// Row info values are re-keyed to the copy's rows but not cloned.
				RowInfos.Add( rowKey + Row - area.Row, ri.Value );
			}

			// Col infos
			foreach ( DictionaryEntry de in area.ColInfos )
			{
				var col = (int)de.Key + Column - area.Column;
				var src = (ColumnInfo)de.Value;
				// Cloned so the copy's column number can change without altering the template's
				// ColumnInfo.
				var clone = src.Clone();
				clone.Column = col;
				ColInfos.Add( col, clone );
			}

			// Merged areas
			foreach ( DictionaryEntry de in area.MergedAreas )
			{
				global::CellAddress2 key = (global::CellAddress2)de.Key;
				CellRange value = (CellRange)de.Value;

				// New key and range objects are created, so the template's merged table is left as
				// it was.
				MergedAreas.Add(new global::CellAddress2(
				                	(ushort)(key.Row + Row - area.Row),
				                	(ushort)(key.Column + Column - area.Column)),
				                new CellRange(
				                	value.FirstRow + Row - area.Row,
				                	value.LastRow + Row - area.Row,
				                	(ushort)(value.FirstColumn + Column - area.Column),
				                	(ushort) (value.LastColumn + Column - area.Column)));
			}

			// Conditional formats
			foreach ( DictionaryEntry de in area.ConditionalFormats )
			{
				// Cloned before shifting so the template's format keeps its original address; it
				// is then re-keyed by its shifted address.
				ConditionalFormat cf = ((ConditionalFormat)de.Value).Clone();
				cf.Shift(Row - area.Row, ShiftDirection.Down, Worksheet);
				cf.Shift(Column - area.Column, ShiftDirection.Right, Worksheet);
				ConditionalFormats.Add(cf.AreaAddress, cf);
			}

			foreach (ShapeAnchor shape in area.Shapes)
			{
				ShapeAnchor newshape = ((ShapeAnchor)shape.Clone());
				newshape.FirstRow += Row - area.Row;
				newshape.LastRow += Row - area.Row;
				newshape.FirstColumn += Column - area.Column;
				newshape.LastColumn += Column - area.Column;
				Shapes.Add(newshape);

				// Series formulas of charts are collected so they move with this copy below and
				// are later expanded by ExpandDocumentFormulas.
				if (newshape is ChartShape)
				{					
					foreach (ChartSeries series in ((ChartShape)newshape).Chart.SeriesCollection)
					{
						foreach (FormulaRecord atts in series.AiRecords)
						{
							if (atts.Formula != null)
								AiFormulas.Add(atts.Formula);
						}
					}
				}
			}
			
			foreach (CellFormula f in AiFormulas)
			{
				// Only 3D references to the worksheet's external sheet are shifted, first down by
				// the row offset, then right by the column offset.
				f.ShiftReferences3d(Row - area.Row, ShiftDirection.Down, Worksheet.ExternalSheet);
				f.ShiftReferences3d(Column - area.Column, ShiftDirection.Right, Worksheet.ExternalSheet);
			}
		}

		public AreaTemplate TemplateArea
		{
			get { return templateArea; }
		}

		public ArrayList SubAreas
		{
			// Created on first access; the constructor touches it for every child slice.
			get
			{
				if (resultAreas == null)
					resultAreas = new ArrayList();
				return resultAreas;
			}
		}

		public ArrayList Contents
		{
			get { return contents; }
		}

		/// <summary>
		/// Moves the built parts of this copy by rowCount: child slices, contents, merged ranges
		/// and row infos.
		/// </summary>
		public void ShiftDown(int rowCount)
		{
			foreach (SliceArea subArea in resultAreas)
				subArea.ShiftDown(rowCount);
			foreach (object cont in contents)
				((ContentBase)cont).Row += (ushort)rowCount;
			foreach (DictionaryEntry de in MergedAreas)
			{
				((global::CellAddress2)de.Key).Row += (ushort)rowCount;
				((CellRange)de.Value).FirstRow += (ushort)rowCount;
				((CellRange)de.Value).LastRow += (ushort)rowCount;
			}

			// SortedList keys cannot be changed in place, so a new list is built with every key
			// increased by rowCount.
			SortedList newRowInfos = new SortedList();
			foreach (DictionaryEntry de in RowInfos)
			{
				var row = (int)de.Key;
				newRowInfos.Add( row + rowCount, de.Value );
			}
			RowInfos = newRowInfos;
		}

		public void ShiftRight(int colCount)
		{
			foreach (SliceArea subArea in resultAreas)
				subArea.ShiftRight(colCount);
			foreach (object cont in contents)
				((ContentBase)cont).Column += (ushort)colCount;
			foreach (DictionaryEntry de in MergedAreas)
			{
				((global::CellAddress2)de.Key).Column += (ushort)colCount;
				((CellRange)de.Value).FirstColumn += (ushort)colCount;
				((CellRange)de.Value).LastColumn += (ushort)colCount;
			}

			SortedList newColInfos = new SortedList();
			foreach (DictionaryEntry de in ColInfos)
			{
				var col = (int)de.Key;
				newColInfos.Add( col + colCount, de.Value );
			}
			ColInfos = newColInfos;
		}
		/// <summary>
		/// Order matters. Contents must exist before children are inserted, because InsertContainer
		/// shifts them. The size is recomputed after all insertions, and tag merges use that final
		/// size.
		/// </summary>
		public void Build()
		{
			// se salva lo q el 'id'(datasource) va a tener para los subareas
			object parentRowId = null;
			// Captures the parent record the child slices filter on. It stays null when the parent
			// slice has no data source, and ConditionsAreOk then accepts every child row.
			if (parentResultArea.DataSource != null)
                parentRowId = parentResultArea.DataSource[parentResultArea.DataSource.CurrentRow];

			// Print the fields, (Get the new row, set its properties, create a
			// new vareant one with the appropriate time and add it to the area)
			PrintFields(); // 'envia' la info de los campos de la plantilla a la area

			int i=0;
			foreach ( SliceArea subResArea in SubAreas )
			{
				// Children on the same data source as the parent, or any child when the parent has
				// none, read their own source from its cursor. Other children are built as details
				// of the parent's current record.
				if (parentResultArea.DataSource==null || subResArea.DataSource.Index == parentResultArea.DataSource.Index )
				{
				    subResArea.Build( parentRowId );
					i++;
				}
				else
				{
                    subResArea.Build((DataTable)parentResultArea.DataSource, parentRowId );
				}
				// A child that produced no copies is not inserted, so this area keeps its template
				// size there.
				if (subResArea.ResultAreas.Count > 0)
					InsertContainer( subResArea );
			}

			// Despite the name, this step recomputes Height and Width so the copy covers every
			// grown child and every moved content.
			BuildPageBreaks();
			MakeMergedAreas();
		}

		private void MakeMergedAreas()
		{
			// A horizontal tag merges its row across this copy's whole width; a vertical tag
			// merges its column down the whole height. For example, with Column 5 and Width 3, a
			// horizontal merge spans columns 5 to 7.
			foreach (DictionaryEntry de in taggedTemplateStrings)
			{
				Direction direction = (Direction)de.Value;
				global::CellAddress2 pos = (global::CellAddress2)de.Key;
				global::CellAddress2 key;
				CellRange value;
				if (direction == Direction.Horizontal)
				{
					key = new global::CellAddress2( pos.Row, (ushort)Column );
					value = new CellRange( pos.Row, pos.Row, (ushort)Column, (ushort)(Column + Width - 1));
				}
				else
				{
					key = new global::CellAddress2( (ushort)Row, pos.Column );
					value = new CellRange( Row, Row + Height - 1, pos.Column, pos.Column);
				}
				MergedAreas.Add( key, value );
			}

		}

		private void BuildPageBreaks()
		{
			// Finds the last row and column reached by child slices and contents, then grows the
			// area to cover them without ever shrinking it. For example, with Row 10 and Height 2,
			// a child ending at row 14 makes Height 5.
			int hpb = 0, vpb = 0;
			foreach ( SliceArea subResultArea in resultAreas )
			{
				if ( subResultArea.Row + subResultArea.Height - 1 > hpb )
					hpb = subResultArea.Row + subResultArea.Height - 1;
				if ( subResultArea.Column + subResultArea.Width - 1 > vpb )
					vpb = subResultArea.Column + subResultArea.Width - 1;
			}
			foreach ( ContentBase container in contents )
			{
				if ( container.Row > hpb )
					hpb = container.Row;
				if ( container.Column > vpb )
					vpb = container.Column;
			}
			Height = Math.Max( hpb - Row + 1, Height );
			Width = Math.Max( vpb - Column + 1, Width );
		}

		// Inserta un subarea en un area.
		// Padre e hijo tiene areas de datos.
		// Se incrementa el ancho o el alto del area que se insertó el area
		// del mismo tamaño que el padre (en el eje del padre)
		//
		public void InsertContainer( SliceArea container )
		{
			// This local holds the child's template and hides the field. Its Height and Width mark
			// the child's footprint before expansion, and anything at or beyond container.Row +
			// templateArea.Height, or container.Column + templateArea.Width, counts as after the
			// child.
			AreaTemplate templateArea = container.TemplateArea;
			ushort rowOffset;
			ushort colOffset;
			GetOffset( container, out rowOffset, out colOffset );

			// The offsets are never negative, since GetOffset clamps them at 0, so the area can
			// only grow here.
			Height += rowOffset;
			Width += colOffset;

			// Shift onlys the contents which are after the inserted container
			// The child area extends the master area at its X or Y axis depending on Horizontal/Vertical direction.
			ShiftInsertedContents( container, rowOffset, colOffset );

			// Expand child formulas range
			foreach ( ContentBase cont in contents )
			{
				if (cont is FormulaContent) 
					ExpandDownwardFormulas( container, (FormulaContent)cont, rowOffset, colOffset );
			}

			// Expand parent formulas range
			ExpandDocumentFormulas( container, rowOffset, colOffset );

			// Expand formulas range in the worksheet
			ExpandWorksheetFormulas(container, rowOffset, colOffset);

			// Expand conditional formats
			ExpandConditionalFormats(container, rowOffset, colOffset);

			// Shift merged areas
			foreach ( DictionaryEntry de in MergedAreas )
			{
				global::CellAddress2 key = (global::CellAddress2)de.Key;
				CellRange value = (CellRange)de.Value;
				// Merged ranges anchored after the child's footprint move with the rest of the
				// contents.
				if ( key.Row >= container.Row + templateArea.Height )
				{
					key.Row += rowOffset;
					value.FirstRow += rowOffset;
					value.LastRow += rowOffset;
				}
				if ( key.Column >= container.Column + templateArea.Width )
				{
					key.Column += colOffset;
					value.FirstColumn += colOffset;
					value.LastColumn += colOffset;
				}
			}

			// Page breaks after the footprint are moved by the same offsets.
			AfterInsertContainer( container, rowOffset, colOffset );

			// Shift the position of the children		
			foreach ( SliceArea childContainer in resultAreas )
			{
				// Sibling slices after the child move by how much the child grew beyond its
				// template size, which can differ from rowOffset and colOffset.
				if ( childContainer.Row >= container.Row + templateArea.Height )
					childContainer.ShiftDown( container.Height - templateArea.Height );
				if ( childContainer.Column >= container.Column + templateArea.Width )
					childContainer.ShiftRight( container.Width - templateArea.Width );
			}

			// Keys are collected first because the list cannot change while it is being
			// enumerated. Each row info at or after the footprint is then removed and re-added
			// under its row plus rowOffset.
			ArrayList keysToDelete = new ArrayList();
			SortedList newRowInfos = new SortedList();
			foreach (DictionaryEntry de in RowInfos)
			{
				int row = (int)de.Key;
				if (row >= container.Row + templateArea.Height)
				{
					keysToDelete.Add(de.Key);
					newRowInfos.Add(row + rowOffset, de.Value);
				}
			}
			foreach (Object key in keysToDelete)
			{
				RowInfos.Remove(key);
			}
			foreach (DictionaryEntry de in newRowInfos)
			{
				RowInfos.Add(de.Key, de.Value);
			}

			// Marks the child as built, so later ShiftDown or ShiftRight calls on it also move its
			// copies.
			container.Processed = true;
		}

		private void AfterInsertContainer( SliceArea container, int rowOffset, int colOffset )
		{
			AreaTemplate templateArea = container.TemplateArea;
			ArrayList newVertical = new ArrayList();
			ArrayList newHorizontal = new ArrayList();

			// Column breaks after the child's footprint move right by colOffset; the row breaks in
			// the next loop move down by rowOffset.
			foreach (int pbh in pageBreakVs)
				if (pbh >= container.Column + templateArea.Width)
					newHorizontal.Add(pbh + colOffset);
				else
					newHorizontal.Add(pbh);
			pageBreakVs = newHorizontal;

			foreach (int pbv in pageBreakHs)
				if (pbv >= container.Row + templateArea.Height)
					newVertical.Add(pbv + rowOffset);
				else
					newVertical.Add(pbv);
			pageBreakHs = newVertical;
		}

		private void ShiftInsertedContents( SliceArea container, ushort rowOffset, ushort colOffset )
		{
			// The first pass shifts contents lying after the footprint by the offsets. The second
			// pass takes content inside the child's band that now falls within the child's grown
			// extent and moves it past the child.
			AreaTemplate templateArea = container.TemplateArea;

			foreach ( ContentBase content in contents )
			{
				if ( content.Row >= container.Row + templateArea.Height )
					content.Row += rowOffset;
				if ( content.Column >= container.Column + templateArea.Width )
					content.Column += colOffset;
			}

			foreach ( ContentBase content in contents )
			{
				if ( content.Row >= container.Row + templateArea.Height &&
					content.Row < container.Row + container.Height &&
					content.Column >= container.Column &&
					content.Column < container.Column + templateArea.Width
					)
				{
					// Example: a child at row 5 with template height 2 and grown height 6. Content
					// at row 8 in its columns moves to 5 + 6 + 3 - 2 = 12.
					content.Row = (ushort)(container.Row + container.Height + (content.Row - container.Row) - templateArea.Height);
				}
				if ( content.Column >= container.Column + templateArea.Width &&
					content.Column < container.Column + container.Width &&
					content.Row >= container.Row &&
					content.Row < container.Row + templateArea.Height
					)
				{
					content.Column = (ushort)(container.Column + container.Width + (content.Column - container.Column) - templateArea.Width);
				}
			}
		}

		private void GetOffset( SliceArea container, out ushort rowOffset, out ushort colOffset )
		{
			// TemplateArea is this area's template, while templateArea is the child's. The offset
			// is the gap the template left after the child minus the gap this copy still has after
			// the grown child, clamped at 0.
			AreaTemplate templateArea = container.TemplateArea;

			Int32 plantHeight = TemplateArea.Row + TemplateArea.Height - (templateArea.Row + templateArea.Height);
			// Example: this template covers rows 0 to 9 and the child's template rows 2 to 3, so
			// the template gap is 6. A copy at row 20 with Height 10 whose child sits at row 22
			// and grew to height 8 has a gap of 0, so rowOffset is 6.
			Int32 instanceHeight = Row + Height - (container.Row + container.Height);
			if (plantHeight - instanceHeight < 0)
				rowOffset = 0;
			else
				rowOffset = (ushort)(plantHeight - instanceHeight);
			Int32 plantWidth = TemplateArea.Column + TemplateArea.Width - (templateArea.Column + templateArea.Width);
			Int32 instanceWidth = Column + Width - (container.Column + container.Width);
			if (plantWidth - instanceWidth < 0)
				colOffset = 0;
			else
				colOffset = (ushort)(plantWidth - instanceWidth);
		}

		private void ExpandDocumentFormulas( SliceArea container, int rowOffset, int colOffset )
		{
			// The range runs from the child's first cell to its grown extent, less one template
			// size in the child's direction. Chart series formulas referring into it are expanded
			// in that direction.
			AreaTemplate templateArea = container.TemplateArea;

			CellAddress2 range = new CellAddress2();
			range.Cell1 = new CellAddress2.Cell( container.Column, container.Row );
			ShiftDirection direction;
			if (templateArea.Direction == Direction.Horizontal)
			{
				range.Cell2 = new CellAddress2.Cell( container.Column + container.Width - 1 - templateArea.Width, container.Row + container.Height - 1 );
				direction = ShiftDirection.Right;
			}
			else
			{
				range.Cell2 = new CellAddress2.Cell( container.Column + container.Width - 1, container.Row + container.Height - 1 - templateArea.Height );
				direction = ShiftDirection.Down;
			}
			foreach (CellFormula f in AiFormulas)
				f.Insert3d( range, direction, true, Worksheet.ExternalSheet );
		}

		private void ExpandDownwardFormulas( SliceArea container, FormulaContent formula, int rowOffset, int colOffset )
		{
			// Nothing changes when there is no growth along the child's direction. Otherwise the
			// inserted band is offset wide, starting at the child, and spans the full other extent
			// of this copy.
			AreaTemplate templateArea = container.TemplateArea;
			CellAddress2 range = new CellAddress2();
			ShiftDirection direction;
			if (templateArea.Direction == Direction.Horizontal)
			{
				if (colOffset == 0)
					return;
				range.Cell1 = new CellAddress2.Cell( container.Column, Row );
				range.Cell2 = new CellAddress2.Cell( container.Column + colOffset - 1, Row + Height - 1 );
				// The range of the formula must be exapanded
				if ( ((FormulaContent)formula).Row >= container.Row + container.Height )
				{
					// A formula placed past the grown child first has its references shifted by
					// the child's growth, and its 3D references too when it has any.
					formula.Formula.ShiftReferences( container.Height - templateArea.Height, ShiftDirection.Right );

					if (formula.Formula.ContainsSheet3d(Worksheet.ExternalSheet)) // Sheet 3D
						formula.Formula.ShiftReferences3d( container.Height - templateArea.Height, ShiftDirection.Right, Worksheet.ExternalSheet );
				}
				direction = ShiftDirection.Right;
			} 
			else
			{
				if ( rowOffset == 0 )
					return;
				range.Cell1 = new CellAddress2.Cell( Column, container.Row );
				range.Cell2 = new CellAddress2.Cell( Column + Width - 1, container.Row + rowOffset - 1 );
				// The range of the formula must be exapanded
				if ( ((FormulaContent)formula).Column >= container.Column + container.Width )
				{
					formula.Formula.ShiftReferences( container.Width - templateArea.Width, ShiftDirection.Down );

					if (formula.Formula.ContainsSheet3d(Worksheet.ExternalSheet)) // Sheet 3D
						formula.Formula.ShiftReferences3d( container.Width - templateArea.Width, ShiftDirection.Down, Worksheet.ExternalSheet );
				}
				direction = ShiftDirection.Down;
			}
            // Each formula's references are expanded over the inserted band, and its 3D references
            // as well when it refers to the external sheet.
            formula.Formula.Insert(range, direction, true);
            
            if (formula.Formula.ContainsSheet3d(Worksheet.ExternalSheet)) // Sheet 3D
                formula.Formula.Insert3d(range, direction, true, Worksheet.ExternalSheet);
		}

		private void ExpandWorksheetFormulas( SliceArea container, int rowOffset, int colOffset )
		{
			AreaTemplate templateArea = container.TemplateArea;
			CellAddress2 range = new CellAddress2();
			// Uses the same range as ExpandDocumentFormulas, but passes it to the export context's
			// sheets so their 3D formulas referring to this worksheet are expanded.
			range.Cell1 = new CellAddress2.Cell( container.Column, container.Row );
			ShiftDirection direction;
			if (templateArea.Direction == Direction.Horizontal)
			{
				range.Cell2 = new CellAddress2.Cell( container.Column + container.Width - 1 - templateArea.Width, container.Row + container.Height - 1 );
				direction = ShiftDirection.Right;
			} 
			else
			{
				range.Cell2 = new CellAddress2.Cell( container.Column + container.Width - 1, container.Row + container.Height - 1 - templateArea.Height );
				direction = ShiftDirection.Down;
			}

			context.Sheets.Insert3dFormulas( range, direction, true, Worksheet );
		}

		private void ExpandConditionalFormats( SliceArea container, int rowOffset, int colOffset )
		{
			AreaTemplate templateArea = container.TemplateArea;
			CellAddress2 range = new CellAddress2();
			ShiftDirection direction;
			if (templateArea.Direction == Direction.Horizontal)
			{
				// Uses the same band as ExpandDownwardFormulas, and returns when the offset along
				// the child's direction is 0.
				if (colOffset == 0)
					return;
				range.Cell1 = new CellAddress2.Cell( container.Column, Row );
				range.Cell2 = new CellAddress2.Cell( container.Column + colOffset - 1, Row + Height - 1 );
				direction = ShiftDirection.Right;
			} 
			else
			{
				if ( rowOffset == 0 )
					return;
				range.Cell1 = new CellAddress2.Cell( Column, container.Row );
				range.Cell2 = new CellAddress2.Cell( Column + Width - 1, container.Row + rowOffset - 1 );
				direction = ShiftDirection.Down;
			}
			foreach (ConditionalFormat cf in ConditionalFormats.Values)
				cf.Shift(range, direction, Worksheet);
		}

		private void PrintFields()
		{
			// Template contents are cloned so the template's copies keep their positions; each
			// clone is moved to this copy's position.
			foreach (ContentBase templateString in templateArea.Contents)
			{
				ContentBase content = (ContentBase)templateString.Clone();
				content.Row = (ushort)(templateString.Row - templateArea.Row + Row);
				content.Column = (ushort)(templateString.Column - templateArea.Column + Column);

				if (content is FormulaContent)
				{
					CellFormula f = ((FormulaContent)content).Formula;

					// References are shifted by the same row and column distance the formula cell
					// itself moved.
					f.ShiftReferences( content.Row - templateString.Row, ShiftDirection.Down );
					f.ShiftReferences( content.Column - templateString.Column, ShiftDirection.Right );

					// Formulas with 3D references to the external sheet get those shifted too; all
					// other formulas are added to the worksheet's Formulas3d list.
					if (f.ContainsSheet3d(Worksheet.ExternalSheet))
					{
						f.ShiftReferences3d( content.Row - templateString.Row, ShiftDirection.Down, Worksheet.ExternalSheet ); // Sheet 3D
						f.ShiftReferences3d( content.Column - templateString.Column, ShiftDirection.Right, Worksheet.ExternalSheet );
					}
					else
					{
						Worksheet.Formulas3d.Add(f);
					}
                    
				}

				contents.Add( content );
			}

			foreach (Field registro in Fields)
			{
				// Sheet-name fields produce no cell content here.
				if (!registro.IsSheetName)
				{
					ContentBase content;
					if (registro.Value == DBNull.Value)
					{
						content = new BlankContent( registro );
					}
					else if (registro.Type == typeof( string ))
					{
						content = new TemplateRecord( registro, (string)registro.Value );
					}
					else if (registro.Type == typeof( DateTime ))
					{
						// Dates are stored as OLE Automation serial numbers, with the time of day
						// as the fraction; for example, noon adds 0.5.
						content = new NumberContent( registro, ((DateTime)registro.Value).ToOADate() );
					}
					else if (registro.Type == typeof( Double ) || registro.Type == typeof( Decimal ))
					{
						// Decimal values are converted to double, so precision beyond double can
						// be lost.
						content = new NumberContent( registro, Convert.ToDouble( registro.Value, CultureInfo.InvariantCulture ) );
					}
					else
						if (registro.Type == typeof( int ) || registro.Type == typeof( short ))
						{
							// Only int and short are accepted as integers; any other type not
							// matched above reaches the NotSupportedException.
							content = new NumberContent( registro, Convert.ToInt32( registro.Value, CultureInfo.InvariantCulture ) );
						}
						else if (registro.Type == typeof( byte[] ))
						{
							// Byte arrays become image shapes instead of cell contents. The image
							// spans the merged range anchored at its cell, otherwise one cell; a
							// 3-row by 2-column merge gives LastRow = FirstRow + 3 and LastColumn
							// = FirstColumn + 2.
							ImageShapeData image = new ImageShapeData( (byte[])registro.Value, 
								parentResultArea.TemplateArea.context.UniqueImages, true );
							int rowSpan = 1;
							int colSpan = 1;
							image.FirstRow = (ushort)(registro.Row - templateArea.Row + Row);
							image.FirstColumn = (ushort)(registro.Column - templateArea.Column + Column);
							foreach (DictionaryEntry de in MergedAreas)
							{
								global::CellAddress2 key = (global::CellAddress2)de.Key;
								if (key.Row == image.FirstRow && key.Column == image.FirstColumn)
								{
									CellRange merged = (CellRange)de.Value;
									rowSpan = merged.LastRow - merged.FirstRow + 1;
									colSpan = merged.LastColumn - merged.FirstColumn + 1;
								}
							}
							image.LastRow = image.FirstRow + rowSpan;
							image.LastColumn = image.FirstColumn + colSpan;
							Shapes.Add( image );
							// Images skip the content placement and page-break handling below.
							continue;
						}
						else
							throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString( "UnsupportedType" ), registro.Type.FullName));

					content.Row = (ushort)(registro.Row - templateArea.Row + Row);
					content.Column = (ushort)(registro.Column - templateArea.Column + Column);
					contents.Add( content );

					// The page break is recorded at the content's column for horizontal templates
					// and at its row otherwise.
					if (registro.PageBreak)
						if (TemplateArea.Direction == Direction.Horizontal)
							VPageBreaks.Add( (int)content.Column );
						else
							HPageBreaks.Add( (int)content.Row );
				}
			}
		}

		public ArrayList HPageBreaks
		{
			get { return pageBreakHs; }
		}

		public ArrayList VPageBreaks
		{
			get { return pageBreakVs; }
		}

		public void ApplyMask( AreaTemplate.ael xfs )
		{
			// The mask is indexed by position relative to this copy's top-left cell, so it must
			// cover the copy's current size.
			foreach (ContentBase content in contents)
				content.Xf = (short)xfs[content.Row - Row, content.Column - Column];
		}
	}
}
