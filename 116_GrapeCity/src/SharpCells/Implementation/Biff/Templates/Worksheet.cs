/*
 * Holds one worksheet of a template workbook while it is expanded and written. The unprefixed
 * collections (Contents, MergedAreas, ConditionalFormats, Shapes) describe the template, and the
 * Result-prefixed ones hold what is written. BuildAreas must run before BuildContents, because
 * BuildAreas turns parameters into cells, groups template strings into one TemplateArea per root
 * data source and sets the sheet's TemplateArea, which BuildContents processes. BuildContents
 * copies the produced ResultArea data into the Result side with row and column offsets, or, when
 * the sheet name is itself a template, into one cloned sheet per result area. Formulas3d keeps
 * this sheet's references to other sheets so those sheets can redirect or shift them.
 */
using System;
using System.Collections;
using System.IO;
using GrapeCity.SharpCells.Templates;
using GrapeCity.SharpCells.Implementation.ExternalData;
using GrapeCity.SharpCells.Implementation.Biff.Templates.Drawing;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	internal class Worksheet : Sheet
	{

		/// <summary>
		/// Column formatting keyed by int column index; as a SortedList it is enumerated, and
		/// therefore written, in ascending column order.
		/// </summary>
		private SortedList columnInfos;

		/// <summary>
		/// Set by CreateSheetTemplateArea during BuildAreas and processed by BuildContents; it
		/// stays null until then, and also after that call if no area matches a template sheet
		/// name.
		/// </summary>
		public TemplateArea TemplateArea;

		/// <summary>
		/// Output cells, enumerated as Row values; filled by PutToContents and read by Write and
		/// ProcessAutofit.
		/// </summary>
		public Contents Result = new Contents();
		/// <summary>
		/// Template cells, enumerated as Row values; BuildAreas spreads them over the template
		/// areas, and InsertParameters adds the parameter cells here.
		/// </summary>
		public Contents Contents = new Contents();
		/// <summary>
		/// Keyed by the top-left CellAddress with the AreaAddress as value; ResultMergedAreas has
		/// the same layout after offsets are applied.
		/// </summary>
		public Hashtable MergedAreas = new Hashtable();
		public Hashtable ResultMergedAreas = new Hashtable();
		public Hashtable ConditionalFormats = new Hashtable();
		/// <summary>
		/// Keyed by each shifted format's AreaAddress, so two formats landing on the same area make
		/// Hashtable.Add throw.
		/// </summary>
		public Hashtable ResultConditionalFormats = new Hashtable();

		/// <summary>
		/// InsertParameters removes the parameter strings from this list before areas are built.
		/// </summary>
		public ArrayList TemplateStrings = new ArrayList();

		/// <summary>
		/// Filled by CreateFormulas3d with 3D formulas of Contents that point at other sheets.
		/// </summary>
		public Formulas3dList Formulas3d = new Formulas3dList();

		/// <summary>
		/// Boxed int row indices here and column indices in VPageBreaks, written by
		/// WritePageBreaks.
		/// </summary>
		public ArrayList HPageBreaks = new ArrayList();
		public ArrayList VPageBreaks = new ArrayList();

		public Worksheet(TemplateProcessingContext context) : base(context)
		{
		}

        /// <summary>
        /// Copies the template side of anotherWorksheet: contents, records, merges, conditional
        /// formats, column infos and shapes are cloned, while TemplateStrings is a shallow
        /// ArrayList copy that shares its entries. Result, ResultMergedAreas,
        /// ResultConditionalFormats, Formulas3d and the page break lists start empty, so a clone
        /// made in BuildContents receives only the results put into it.
        /// </summary>
        internal Worksheet(Worksheet anotherWorksheet)
            : base(anotherWorksheet.context)
        {
            SheetType = anotherWorksheet.SheetType;
            Visibility = anotherWorksheet.Visibility;
            Name = anotherWorksheet.Name;
            Contents = (Contents)anotherWorksheet.Contents.Clone();
            PreContentsRecords = (BiffRecords)anotherWorksheet.PreContentsRecords.Clone();
            PostContentsRecords = (BiffRecords)anotherWorksheet.PostContentsRecords.Clone();
            Index = anotherWorksheet.Index;
            BofData = anotherWorksheet.BofData;
            TemplateStrings = (ArrayList)anotherWorksheet.TemplateStrings.Clone();
            ReadingPreConntents = anotherWorksheet.ReadingPreConntents;

            foreach (DictionaryEntry de in anotherWorksheet.MergedAreas)
            {
                // Key and value are both cloned, so shifting entries of this copy leaves the
                // source's merges unchanged.
                MergedAreas.Add(((ICloneable)de.Key).Clone(), ((ICloneable)de.Value).Clone());
            }

            foreach (DictionaryEntry de in anotherWorksheet.ConditionalFormats)
            {
                ConditionalFormats.Add(((ICloneable)de.Key).Clone(), ((ICloneable)de.Value).Clone());
            }

            foreach (DictionaryEntry de in anotherWorksheet.ColumnInfos)
            {
                // The boxed int key is shared; only the ColInfo value is cloned.
                ColumnInfos.Add(de.Key, ((ColInfo)de.Value).Clone());
            }
            foreach (Shape shape in anotherWorksheet.Shapes)
            {
                this.Shapes.Add(shape.Clone());
            }
        }

		public SortedList ColumnInfos
		{
			get
			{
				if(columnInfos == null)
				{
					columnInfos = new SortedList();
				}

				return columnInfos;
			}
		}

		/// <summary>
		/// Emits the sheet in a fixed order: bound-sheet position update, BOF, records before the
		/// cells, the cells, records after them, merges, conditional formats and EOF.
		/// </summary>
		public override void Write(TemplateProcessingContext context)
		{
			UpdateBoundSheetPosition(context);
			WriteBof(context);
			PreContentsRecords.Write(context.Output);
			WriteContents(context);
			PostContentsRecords.Write(context.Output);
			// An empty merge list writes no record at all rather than a record with a zero count.
			if(ResultMergedAreas.Count > 0)
			{
				WriteMergedAreas(context);
			}
			WriteConditionalFormats(context);
			WriteEof(context);
		}

		private void WriteConditionalFormats(TemplateProcessingContext context)
		{
			foreach(DictionaryEntry de in ResultConditionalFormats)
			{
				((ConditionalFormat) de.Value).Write(context);
			}
		}

		/// <summary>
		/// Writes one record: id, a two-byte length placeholder, the area count as ushort, then
		/// each AreaAddress. offset holds the placeholder's stream position and is written only
		/// after the body, so it sees the final position.
		/// </summary>
		private void WriteMergedAreas(TemplateProcessingContext context)
		{
			BinaryWriter writer = context.Output;

			writer.Write((short)0xE5);
			Label offset = new Label(writer.BaseStream.Position);
			writer.Write((short)0);
			writer.Write((ushort)ResultMergedAreas.Count);

			foreach(DictionaryEntry de in ResultMergedAreas)
			{
				((AreaAddress)de.Value).Write(writer);
			}

			offset.WriteInt16(writer);
		}

		// Note: Hard to make soft API. Don't use direct write to context.Output.

		public override void WriteContents(TemplateProcessingContext context)
		{
			// Order within the sheet body: page breaks, outline sizes, every column info, every
			// row record, then, in a separate pass over Result, each row's cells, and last one
			// drawing per result shape.
			WritePageBreaks();
			WriteGuts(context.Output);

			foreach(DictionaryEntry de in ColumnInfos)
			{
				((ColInfo)de.Value).Write(context.Output);
			}

			foreach(DictionaryEntry de in Result)
			{
				((Row)de.Value).Write(context.Output);
			}

			foreach(DictionaryEntry rde in Result)
			{
				// Writing blank and unknown cells also
				foreach(DictionaryEntry ceDe in (Row)rde.Value)
				{
					((CellRecord)ceDe.Value).Write(context);
				}
			}

			for( int i= 0; i < ResultShapes.Count; i++)
			{
				// The shape's index, not the shape, is passed, together with this sheet.
				MsoDrawing.Write(context.Output, this, i, context);
			}
		}


		/// <summary>
		/// Writes a record with id 0x80 and length 8: four ushorts, two zeros and then the row and
		/// column outline sizes, 4 × 2 bytes matching the declared length.
		/// </summary>
		private void WriteGuts(BinaryWriter bw)
		{
			int maxColOutlineLevel = MaxColumnOutlineLevel();
			int maxRowOutlineLevel = MaxRowOutlineLevel();
			bw.Write((ushort)0x80);
			bw.Write((ushort)0x8);
			bw.Write((ushort) 0x0);
			bw.Write((ushort) 0x0);
			bw.Write((ushort) maxRowOutlineLevel);
			bw.Write((ushort) maxColOutlineLevel);
		}

		/// <summary>
		/// Returns one more than the highest column outline level, e.g. levels 0, 2 and 1 give 3;
		/// with no column infos it returns 0, while infos all at level 0 give 1.
		/// </summary>
		private int MaxColumnOutlineLevel()
		{
			int maxOutlineLevel = 0;
			if(ColumnInfos.Count == 0)
			{
				return 0;
			}
			foreach(DictionaryEntry de in ColumnInfos)
			{
				ColInfo colInfo = (ColInfo)de.Value;
				if(colInfo.OutlineLevel > maxOutlineLevel)
				{
					maxOutlineLevel = colInfo.OutlineLevel;
				}
			}

			return maxOutlineLevel + 1;
		}

		/// <summary>
		/// Unlike the column version this has no empty case: an empty Result, or rows all at level
		/// 0, give 1.
		/// </summary>
		private int MaxRowOutlineLevel()
		{
			int maxOutlineLevel = 0;
			foreach(DictionaryEntry de in Result)
			{
				Row.RowInfo rowInfo = ((Row)de.Value).Info;
				if(rowInfo.OutlineLevel > maxOutlineLevel)
				{
					maxOutlineLevel = rowInfo.OutlineLevel;
				}
			}

			return maxOutlineLevel + 1;
		}

		/// <summary>
		/// Writes up to two records, rows first and then columns, each only when its list is
		/// non-empty. Each has the id, a length placeholder tracked by a Label, the count, and six
		/// bytes per break: the index, 0 and 0xff. Three breaks make a body of 2 + 3 × 6 = 20 bytes
		/// after the length.
		/// </summary>
		private void WritePageBreaks()
		{
			BinaryWriter bw = this.context.Output;

			if(HPageBreaks.Count > 0)
			{
				bw.Write((ushort)0x1b);
				Label s = new Label(bw.BaseStream.Position);
				bw.Write((ushort)0);
				bw.Write((ushort)HPageBreaks.Count);
				for(int row = 0; row < HPageBreaks.Count; row++)
				{
					// The boxed int is narrowed to ushort, which wraps values above 65535.
					bw.Write((ushort)((int)(HPageBreaks[row])));
					bw.Write((ushort)0);
					bw.Write((ushort)(0xff));
				}

				s.WriteInt16(this.context.Output);
			}

			if(VPageBreaks.Count > 0)
			{
				bw.Write((ushort)0x1A);
				Label s = new Label(bw.BaseStream.Position);
				bw.Write((ushort)0);
				bw.Write((ushort)VPageBreaks.Count);
				for(int col = 0; col < VPageBreaks.Count; col++)
				{
					bw.Write((ushort)((int)(VPageBreaks[col])));
					bw.Write((ushort)0);
					bw.Write((ushort)(0xff));
				}

				s.WriteInt16(this.context.Output);
			}
		}

		/// <summary>
		/// A sheet whose name is not a template receives all results at offset zero. Otherwise each
		/// result area becomes its own sheet, named from the field in the name's column, and the
		/// template sheet is removed from context.Sheets by name at the end.
		/// </summary>
		public override void BuildContents(TemplateProcessingContext context)
		{
			context.Sst.SetRemoved();
			ResultContainer results = TemplateArea.ProcessTemplate(this);

			if(!TemplateString.IsTemplate(Name))
			{
				PutToContents(results);
				return;
			}

			// The sheet name is parsed as a template string only to learn which data column
			// supplies the generated sheet names.
			int nameColumnIndex = new TemplateString(new LabelSstRecord(0, 0, 0, 0,  Name), context).ColumnNameIndex;

			// Each area is shifted back by the total width or height of the areas before it: with
			// horizontal areas 3 columns wide, the first gets dcol 0, the second -3, the third -6.
			int row = 0, col = 0;
			foreach(ResultArea area in results.ResultAreas)
			{
				Worksheet sheet = new Worksheet(this);
				// Name must be set before UpdateExternalData and Update3dReferences, because
				// ExternalSheet is looked up by Name.
				sheet.Name = GetSheetName(area, nameColumnIndex);
				// Added before Update3dReferences runs, so that loop also reaches this sheet and
				// the ones created earlier.
				context.Sheets.Add(sheet);
				sheet.UpdateExternalData(this);
				sheet.PutToContents(area, row, col);
				sheet.Update3dReferences(this);
				if(results.Direction == Direction.Horizontal)
				{
					col -= area.Width;
				}
				else
				{
					row -= area.Height;
				}
			}

			context.Sheets.Remove(Name);
		}

		/// <summary>
		/// Does nothing without external data. Otherwise redirects 3D references from oldSheet's
		/// external sheet to this sheet's in three places: the Formulas3d of every other worksheet
		/// in context.Sheets, formula cells in this sheet's Result, and the series formulas of its
		/// chart shapes.
		/// </summary>
		private void Update3dReferences(Worksheet oldSheet)
		{
			if( context.ExternalData != null)
			{
				foreach(Sheet sheet in context.Sheets)
				{
					if(sheet is Worksheet && sheet != oldSheet)
					{ 
						((Worksheet)sheet).ChangeSheet3dFormulas(oldSheet, this);
					}
				}

				foreach(DictionaryEntry de in Result)
				{
					foreach(DictionaryEntry ce in (Row)de.Value)
					{
						if(ce.Value is FormulaRecord)
						{
							((FormulaRecord)ce.Value).Formula.ChangeSheet3d(oldSheet.ExternalSheet, ExternalSheet);
						}
					}
				}

				foreach(Shape sh in ResultShapes)
				{
					if(sh is ChartShape)
					{
						foreach(Series s in ((ChartShape)sh).Chart.SeriesCollection)
						{
							foreach(AiRecord r in s.AiRecords)
							{
								if(r.Formula != null)
								{
									r.Formula.ChangeSheet3d(oldSheet.ExternalSheet, ExternalSheet);
								}
							}
						}
					}
				}
			}
		}

		private void UpdateExternalData(Worksheet oldSheet)
		{
			// An external sheet entry is created under the new Name only when the template sheet
			// has one.
			if(context.ExternalData != null && context.ExternalData.GetExternalSheet(oldSheet.Name) != null)
			{
				context.ExternalData.CreateExternalSheet(this.Name);
			}
		}

		/// <summary>
		/// For each autofit column, measures the Result cells of that column with
		/// TemplateUtility.GetColumnWidth and keeps the old width when it returns 0. Every result
		/// row is then marked for autofit, whether or not any column is.
		/// </summary>
		public void ProcessAutofit()
		{
			foreach(DictionaryEntry de in ColumnInfos)
			{
				if(((ColInfo)de.Value).AutoFit)
				{
					ushort width = TemplateUtility.GetColumnWidth(GetAllRecordsFromColumn((int)de.Key), context);
					if(width > 0)
					{
						((ColInfo)de.Value).ColumnWidth = width;
					}
				}
			}

			foreach(DictionaryEntry de in Result)
			{
				((Row)de.Value).Info.Autofit = true;
			}
		}

		/// <summary>
		/// Collects the cell at the given column from each Result row that has one.
		/// </summary>
		private ArrayList GetAllRecordsFromColumn(int column)
		{
			ArrayList result = new ArrayList();
			foreach(DictionaryEntry de in Result)
			{
				Row r = (Row)de.Value;
				if(r.Contains((ushort)column))
				{
					result.Add(r[(ushort)column]);

				}
			}

			return result;
		}

		/// <summary>
		/// Returns the value text of the first field whose ColumnIndex matches, or an empty string
		/// when none does.
		/// </summary>
		private string GetSheetName(ResultArea area, int sheetNameColumn)
		{
			foreach(ResultArea.Field field in area.Fields)
			{
				if(field.ColumnIndex == sheetNameColumn)
				{
					return field.Value.ToString();
				}
			}

			return String.Empty;
		}

        /// <summary>
        /// Moves an area's output onto the Result side by drow rows and dcol columns, then recurses
        /// into its sub-containers with the same offsets. Cells, shapes and column infos are
        /// changed in place and stored by reference, while conditional formats are cloned first.
        /// Formula references get the negated offset: drow = -4 moves a cell from row 10 to row 6
        /// and shifts its references Up by 4.
        /// </summary>
        public void PutToContents(ResultArea area, int drow, int dcol)
        {
            foreach (FormulaImplementation formula in area.AiFormulas)
            {
                // With both offsets zero the formulas are left unchanged.
                if (drow != 0 || dcol != 0)
                {
                    formula.ShiftReferences3d(-drow, ShiftDirection.Up, area.Worksheet.ExternalSheet);
                    formula.ShiftReferences3d(-dcol, ShiftDirection.Left, area.Worksheet.ExternalSheet);
                }
            }

            foreach (CellRecord cell in area.Contents)
            {
                // The ushort cast wraps if a cell would land before row or column 0.
                cell.Row = (ushort)(cell.Row + drow);
                cell.Column = (ushort)(cell.Column + dcol);
                if (cell is FormulaRecord)
                {
                    if (drow != 0 || dcol != 0)
                    {
                        FormulaImplementation fm = ((FormulaRecord)cell).Formula;
                        fm.ShiftReferences(-drow, ShiftDirection.Up);
                        fm.ShiftReferences(-dcol, ShiftDirection.Left);
                        if (fm.ContainsSheet3d(area.Worksheet.ExternalSheet)) // Dealing only with sheetld == sheetName
                        {
                            fm.ShiftReferences3d(-drow, ShiftDirection.Up, area.Worksheet.ExternalSheet);
                            fm.ShiftReferences3d(-dcol, ShiftDirection.Left, area.Worksheet.ExternalSheet);
                        }
                    }
                }
                Result.Add(cell);
                // Label cells register their shared string in the context's string table as they
                // enter the result.
                if (cell is LabelSstRecord)
                {
                    context.Sst.Add(((LabelSstRecord)cell).s);
                }
            }

            foreach (DictionaryEntry de in area.ConditionalFormats)
            {
                // Cloned so that shifting it leaves the area's own format unchanged.
                ConditionalFormat newCondFormat = (ConditionalFormat)(((ICloneable)de.Value).Clone());
                newCondFormat.Shift(-drow, ShiftDirection.Up, this);
                newCondFormat.Shift(-dcol, ShiftDirection.Left, this);
                ResultConditionalFormats.Add(newCondFormat.AreaAddress, newCondFormat);
            }

            foreach (DictionaryEntry de in area.RowInfos)
            {
                // Row infos are keyed by template row; the target row is looked up in Result after
                // the cells were added.
                Result[(int)de.Key + drow].Info = (Row.RowInfo)de.Value;
            }

            foreach (DictionaryEntry de in area.ColInfos)
            {
                ColInfo colInfo = (ColInfo)de.Value;
                // The ColInfo object itself is re-targeted and stored, replacing any info already
                // kept for that column.
                colInfo.Column = (int)de.Key + dcol;
                if (ColumnInfos.Contains(colInfo.Column))
                {
                    ColumnInfos[colInfo.Column] = colInfo;
                }
                else
                {
                    ColumnInfos.Add(colInfo.Column, colInfo);
                }
            }

            foreach (DictionaryEntry de in area.MergedAreas)
            {
                CellAddress ca = (CellAddress)de.Key;
                // Both the key cell and the area are rebuilt with the offsets; a key already
                // present in ResultMergedAreas makes Hashtable.Add throw.
                CellAddress newAddress = new CellAddress((ushort)(ca.Row + drow), (ushort)(ca.Column + dcol));
                AreaAddress aa = (AreaAddress)de.Value;
                AreaAddress newArea = new AreaAddress(aa.FirstRow + drow, aa.LastRow + drow,
                    (ushort)(aa.FirstColumn + dcol), (ushort)(aa.LastColumn + dcol));

                ResultMergedAreas.Add(newAddress, newArea);
            }

            foreach (Shape s in area.Shapes)
            {
                // Shapes are moved in place, so the area's shape objects keep the offset
                // afterwards.
                s.FirstColumn += dcol;
                s.LastColumn += dcol;
                s.FirstRow += drow;
                s.LastRow += drow;
                ResultShapes.Add(s);
            }

            foreach (int col in area.VPageBreaks)
            {
                if (!this.VPageBreaks.Contains(col))
                {
                    this.VPageBreaks.Add(col + dcol);
                }
            }

            foreach (int row in area.HPageBreaks)
            {
                if (!this.HPageBreaks.Contains(row))
                {
                    this.HPageBreaks.Add(row + drow);
                }
            }

            // Nested containers get the same absolute offsets, not offsets relative to this area.
            foreach (ResultContainer sub in area.SubAreas)
            {
                PutToContents(sub, drow, dcol);
            }
        }

        public void PutToContents(ResultContainer result)
        {
            PutToContents(result, 0, 0);
        }

        public void PutToContents(ResultContainer resultContainer, int drow, int dcol)
        {
            foreach (ResultArea area in resultContainer.ResultAreas)
            {
                PutToContents(area, drow, dcol);
            }
        }

        /// <summary>
        /// Prepares the template side in dependency order: parameters become cells, template
        /// strings are grouped into one area per root data source and sized, then non-template
        /// cells, shapes, merges, row and column infos, conditional formats and outlines are passed
        /// to the areas, and finally the sheet-level TemplateArea and the 3D formula list are
        /// built. Areas live in a SortedList keyed by data source index, so every per-area step
        /// runs in ascending index order.
        /// </summary>
        public void BuildAreas(TemplateProcessingContext context)
        {
            InsertParameters();
            SortedList templateAreas = new SortedList();

            foreach (TemplateString ts in TemplateStrings)
            {
                // A template string takes its row's level when that is higher, unless it is a
                // master child.
                if (Contents[ts.Row].Level > ts.Level && !ts.IsMasterChild)
                {
                    ts.Level = Contents[ts.Row].Level;
                }
            }

            // When the sheet name is a template and no other string already binds that data
            // column, every non-master-child level is raised by one before the sheet-name string
            // itself is added.
            if (TemplateString.IsTemplate(Name) && NoSuchStringOnArea(TemplateString.GetSheetTemplateString(this)))
            {
                foreach (TemplateString ts in TemplateStrings)
                {
                    if (!ts.IsMasterChild)
                    {
                        ts.Level++;
                    }
                }
                TemplateStrings.Add(TemplateString.GetSheetTemplateString(this));
            }



            foreach (TemplateString ts in TemplateStrings)
            {

                DataSource dataSource = ts.DataSource;
                // Walks ParentIndex up to -1, so strings of child data sources join the area of
                // their top-level data source.
                while (dataSource.ParentIndex != -1)
                {
                    DataSource parDataSource = context.DataSource[dataSource.ParentIndex];
                    dataSource = parDataSource;
                }

                if (!templateAreas.Contains(dataSource.Index))
                {
                    templateAreas.Add(dataSource.Index, new TemplateArea(dataSource, context, this));
                }
                ((TemplateArea)templateAreas[dataSource.Index]).Add(ts);
                if (ts.IsSorted)
                {
                    ((TemplateArea)templateAreas[dataSource.Index]).IsSorted = true;
                }

                // An autofit string makes sure its column has a ColInfo flagged for autofit,
                // creating one with zero fields when absent; ProcessAutofit later acts on that
                // flag.
                if (ts.AutoFit)
                {
                    if (!ColumnInfos.Contains((int)ts.Column))
                    {
                        ColumnInfos.Add((int)ts.Column, new ColInfo((int)ts.Column, 0, 0, 0, true));
                    }
                    else
                    {
                        ((ColInfo)ColumnInfos[(int)ts.Column]).AutoFit = true;
                    }
                }
            }

            // ProcessNoRepeat, DefineSubAreas and DefineSize run for every area before any other
            // content is passed to the areas.
            foreach (DictionaryEntry de in templateAreas)
            {
                TemplateArea ta = (TemplateArea)de.Value;
                ta.ProcessNoRepeat();
                ta.DefineSubAreas();
                ta.DefineSize();
            }
            AddNotTemplateContent(templateAreas);
            AddShapes(templateAreas);
            foreach (DictionaryEntry de in templateAreas)
            {
                foreach (DictionaryEntry ma in MergedAreas)
                {
                    ((TemplateArea)de.Value).AddMerging(ma);
                }
            }

            foreach (DictionaryEntry de in templateAreas)
            {
                ((TemplateArea)de.Value).CorrectSize();
                ((TemplateArea)de.Value).CheckFirstLast();
            }

            AddRowInfo(templateAreas);
            AddColumnInfo(templateAreas);
            AddConditionalFormats(templateAreas);
            ProcessOutlining(templateAreas);
            // Runs after the areas have their sizes and contents, because AddSheetContentsTo tests
            // sheet content against their positions and sizes.
            CreateSheetTemplateArea(context, templateAreas);
            CreateFormulas3d();
        }

        private void ProcessOutlining(SortedList templateAreas)
        {
            foreach (DictionaryEntry de in templateAreas)
            {
                TemplateArea ta = (TemplateArea)de.Value;
                ta.ProcessOutline();
            }
        }

        /// <summary>
        /// Replaces each parameter string with content built from its value: null or DBNull gives a
        /// blank cell, string a shared-string label, DateTime its OLE Automation date number,
        /// double and int a number, and a byte array an image shape instead of a cell. Values of
        /// other types add nothing. All parameter strings are dropped from TemplateStrings either
        /// way, in a second loop, since removing from an ArrayList while enumerating it throws.
        /// </summary>
        private void InsertParameters()
        {
            ArrayList newTemplateStrings = new ArrayList();

            foreach (TemplateString ts in TemplateStrings)
            {
                if (ts.IsParameter)
                {
                    ResultArea.Field field = new ResultArea.Field(ts);
                    CellRecord record = null;
                    if (field.Value == null || field.Value == DBNull.Value)
                    {
                        record = new BlankRecord(field);
                    }
                    else if (field.Type == typeof(string))
                    {
                        record = new LabelSstRecord(field, (string)field.Value);
                    }
                    else if (field.Type == typeof(DateTime))
                    {
                        record = new NumberRecord(field, ((DateTime)field.Value).ToOADate());
                    }
                    else if (field.Type == typeof(double))
                    {
                        record = new NumberRecord(field, (double)field.Value);
                    }
                    else if (field.Type == typeof(int))
                    {
                        record = new NumberRecord(field, (double)(int)(field.Value));
                    }
                    else if (field.Type == typeof(byte[]))
                    {
                        // If we have image parameter it should cause index an image in context or
                        // push now array into UniqueImages if we get here
                        ImageShape shape = new ImageShape((byte[])field.Value, context.UniqueImages, true);
                        int height = 1;
                        int width = 1;
                        shape.FirstRow = field.Row;
                        shape.FirstColumn = field.Column;
                        // An image anchored on the top-left cell of a merge spans the whole merge;
                        // otherwise it covers one cell.
                        foreach (DictionaryEntry de in MergedAreas)
                        {
                            CellAddress ca = (CellAddress)de.Key;
                            if (ca.Row == shape.FirstRow && ca.Column == shape.FirstColumn)
                            {
                                AreaAddress aa = (AreaAddress)de.Value;
                                height = aa.LastRow - aa.FirstRow + 1;
                                width = aa.LastColumn - aa.FirstColumn + 1;
                            }
                        }
                        // Last row and column are first plus span: a merge of rows 4 to 5 and
                        // columns 1 to 3 gives height 2 and width 3, so LastRow 6 and LastColumn
                        // 4.
                        shape.LastRow = shape.FirstRow + height;
                        shape.LastColumn = shape.FirstColumn + width;
                        Shapes.Add(shape);
                    }

                    if(record != null)
                    {
                        Contents.Add(record);
                    }
                    newTemplateStrings.Add(ts);
                }
            }

            foreach (TemplateString ts in newTemplateStrings)
            {
                TemplateStrings.Remove(ts);
            }
        }

        /// <summary>
        /// Offers each sheet shape to every area; shapes any area accepts are removed from Shapes
        /// afterwards, leaving only those for the sheet-level area. A shape accepted by several
        /// areas is given to each of them.
        /// </summary>
        private void AddShapes(SortedList templateAreas)
        {
            ArrayList addedShapes = new ArrayList();
            foreach (Shape shape in Shapes)
            {
                foreach (DictionaryEntry de in templateAreas)
                {
                    if(((TemplateArea)de.Value).AddShape(shape))
                    {
                        addedShapes.Add(shape);                        
                    }
                }
            }
            foreach (Shape shape in addedShapes)
            {
                Shapes.Remove(shape);
            }
        }

        /// <summary>
        /// Collects formulas of Contents that are 3D and don't refer to this sheet's own external
        /// sheet; Insert3dFormulas, Shift3dFormulas and ChangeSheet3dFormulas act only on this
        /// list.
        /// </summary>
        private void CreateFormulas3d()
        {
            foreach (DictionaryEntry de in Contents)
            {
                foreach (DictionaryEntry ce in (Row)de.Value)
                {
                    if (ce.Value is FormulaRecord)
                    {
                        FormulaImplementation formula = ((FormulaRecord)ce.Value).Formula;
                        if (formula.Is3d && !formula.ContainsSheet3d(ExternalSheet))
                        {
                            Formulas3d.Add(formula);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// It means that this cell doesn't belong to any template. Therefore we should add it to all of them.
        /// </summary>
        /// <param name="templateAreas"></param>
        private void AddNotTemplateContent(SortedList templateAreas)
        {
            foreach (DictionaryEntry de in Contents)
            {
                foreach (DictionaryEntry ce in (Row)de.Value)
                {
                    if (!(ce.Value is TemplateString))
                    {
                        foreach (DictionaryEntry ta in templateAreas)
                        {
                            ((TemplateArea)ta.Value).AddNotTemplateString((CellRecord)ce.Value);
                        }
                    }
                }
            }
        }

        private void AddRowInfo(SortedList templateAreas)
        {
            foreach (DictionaryEntry de in Contents)
            {
                foreach (DictionaryEntry ta in templateAreas)
                {
                    ((TemplateArea)ta.Value).AddRowInfo((Row)de.Value);
                }
            }
        }

        private void AddColumnInfo(SortedList templateAreas)
        {
            // Coll infos of Worksheet (not its ResultArea)
            foreach (DictionaryEntry ce in ColumnInfos)
            {
                foreach (DictionaryEntry ta in templateAreas)
                {
                    ((TemplateArea)ta.Value).AddColInfo((ColInfo)ce.Value);
                }
            }
        }

        private void AddConditionalFormats(SortedList templateAreas)
        {
            foreach (DictionaryEntry ta in templateAreas)
            {
                foreach (DictionaryEntry cf in ConditionalFormats)
                {
                    ((TemplateArea)ta.Value).AddCondFormating((ConditionalFormat)cf.Value);
                }
            }
        }

        /// <summary>
        /// For a plain sheet, builds a root TemplateArea without a data source that holds every
        /// area as a sub-area plus the sheet content outside them, and widens it to cover that
        /// content. For a template-named sheet, the area whose data source equals the name's
        /// becomes TemplateArea instead.
        /// </summary>
        private void CreateSheetTemplateArea(TemplateProcessingContext context, SortedList templateAreas)
        {
            if (!TemplateString.IsTemplate(Name))
            {
                TemplateArea = new TemplateArea(null, context, this);
                foreach (DictionaryEntry de in templateAreas)
                {
                    TemplateArea subArea = (TemplateArea)de.Value;
                    subArea.ParentArea = TemplateArea;
                    TemplateArea.SubAreas.Add(subArea);
                }

                // TemplateArea must already hold its sub-areas here, because AddSheetContentsTo
                // tests against TemplateArea.SubAreas.
                AddSheetContentsTo(TemplateArea);

                // Size only grows, up to the last used cell plus one: cells at (0, 0) and (9, 4)
                // give Height 10 and Width 5.
                foreach (CellRecord cell in TemplateArea.Contents)
                {
                    if (TemplateArea.Height < cell.Row + 1)
                    {
                        TemplateArea.Height = (ushort)(cell.Row + 1);
                    }

                    if (TemplateArea.Width < cell.Column + 1)
                    {
                        TemplateArea.Width = (ushort)(cell.Column + 1);
                    }
                }
            }
            else
            {
                TemplateString ts = new TemplateString(new LabelSstRecord(0, 0, 0, 0, Name), this.context);
                DataSource ds = ts.DataSource;
                foreach (DictionaryEntry de in templateAreas)
                {
                    TemplateArea subArea = (TemplateArea)de.Value;
                    if (subArea.DataSource == ds)
                    {
                        TemplateArea = subArea;
                        AddSheetContentsTo(TemplateArea);
                    }
                }

            }
        }

        /// <summary>
        /// Returns false when a string that is neither an empty nor a user tag already binds the
        /// same data source index and column as the given sheet-name string, so BuildAreas adds
        /// that string only once.
        /// </summary>
        private bool NoSuchStringOnArea(TemplateString templateString)
        {
            foreach (TemplateString ts in TemplateStrings)
            {
                if (ts.DataSource.Index == templateString.DataSource.Index &&
                    !ts.EmptyTag && !ts.UserTag && ts.ColumnNameIndex == templateString.ColumnNameIndex)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies into area everything that lies outside all sub-areas of TemplateArea: cells, row
        /// infos not already present, merges whose top-left cell is outside, and shapes not wholly
        /// inside one sub-area.
        /// </summary>
        private void AddSheetContentsTo(TemplateArea area)
        {
            // This part is for cells and row info:
            foreach (DictionaryEntry de in Contents)
            {
                Row row = (Row)de.Value;
                foreach (DictionaryEntry ce in row)
                {
                    if (!IsUnderTemplateAreas((CellRecord)ce.Value))
                    {
                        area.Contents.Add((CellRecord)ce.Value);
                    }
                }

                if (!IsUnderTemplateAreas(row))
                {
                    if (!area.RowInfos.Contains((int)row.RowNumber))
                    {
                        area.RowInfos.Add((int)row.RowNumber, row.Info);
                    }
                }
            }

            // This part is for merged cells:
            foreach (DictionaryEntry ma in MergedAreas)
            {
                CellAddress ca = (CellAddress)ma.Key;
                // A BlankRecord is built only to reuse the cell test on the merge's top-left
                // address.
                if (!area.MergedAreas.Contains(ma.Key) && !IsUnderTemplateAreas(new BlankRecord(ca.Row, ca.Column, 0)))
                {
                    area.MergedAreas.Add(ma.Key, ma.Value);
                }
            }

            // This part if for shapes:
            foreach (Shape shape in Shapes)
            {
                if (!IsUnderTemplateAreas(shape))
                {
                    area.Shapes.Add(shape);
                }
            }
        }

        /// <summary>
        /// Rows from area.Row through area.Row + Height inclusive count as covered: Row 5 and
        /// Height 3 match rows 5 to 8.
        /// </summary>
        private bool IsUnderTemplateAreas(Row row)
        {
            foreach (TemplateArea area in TemplateArea.SubAreas)
            {
                if (row.RowNumber >= area.Row && row.RowNumber <= area.Row + area.Height)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Half-open on both axes: Row 5 and Height 3 cover rows 5 to 7.
        /// </summary>
        private bool IsUnderTemplateAreas(CellRecord cell)
        {
            foreach (TemplateArea area in TemplateArea.SubAreas)
            {
                if (cell.Row >= area.Row && cell.Column >= area.Column &&
                    cell.Row < area.Row + area.Height && cell.Column < area.Column + area.Width)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when the shape lies wholly inside one sub-area; a shape crossing an edge stays
        /// with the sheet.
        /// </summary>
        private bool IsUnderTemplateAreas(Shape shape)
        {
            foreach (TemplateArea area in TemplateArea.SubAreas)
            {
                if (shape.FirstRow >= area.Row && shape.LastRow < area.Row + area.Height &&
                    shape.FirstColumn >= area.Column &&
                    shape.LastColumn < area.Column + area.Width)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies an insertion on the updated sheet to each formula in Formulas3d, passing that
        /// sheet's external sheet.
        /// </summary>
        public void Insert3dFormulas(CellReference reference, ShiftDirection shift, bool grow, Worksheet updated)
        {
            foreach (FormulaImplementation implementation in Formulas3d)
            {
                implementation.Insert3d(reference, shift, grow, updated.ExternalSheet);
            }
        }

        public void Shift3dFormulas(int count, ShiftDirection shift, Worksheet updated)
        {
            foreach (FormulaImplementation implementation in Formulas3d)
            {
                implementation.ShiftReferences3d(count, shift, updated.ExternalSheet);
            }
        }

        public void ChangeSheet3dFormulas(Worksheet oldSheet, Worksheet newSheet)
        {
            foreach (FormulaImplementation fm in Formulas3d)
            {
                fm.ChangeSheet3d(oldSheet.ExternalSheet, newSheet.ExternalSheet);
            }
        }

        /// <summary>
        /// Looked up by the current Name on each access, so renaming the sheet changes the result;
        /// null without external data.
        /// </summary>
        public ExternalSheet ExternalSheet
        {
            get
            {
                if (context.ExternalData != null)
                {
                    return context.ExternalData.GetExternalSheet(Name);
                }
                return null;
            }
        }

		/// <summary>
		/// Uses the copy constructor, so only the template side is copied.
		/// </summary>
		public override object Clone()
        {
            return new Worksheet(this);
        }

	}
}
