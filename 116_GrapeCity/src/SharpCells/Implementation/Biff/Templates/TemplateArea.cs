/*
 * Turns a worksheet template into a tree of areas. Each area is bound to a data source and owns
 * the template strings, plain cells, shapes, merges, row and column info and conditional formats
 * inside its rectangle. Template strings come in through Add. ProcessNoRepeat and BuildSubAreaInfo
 * then sort them by level and by nested data source, and DefineSubAreas splits them recursively
 * into master-detail and level sub-areas. DefineSize then works out each rectangle bottom-up, and
 * the Add* methods rely on those bounds to give every other item to the innermost area that
 * contains it. ProcessOutline and CheckFirstLast adjust rows, columns and bounds. ProcessTemplate
 * sorts the data and builds the result.
 */
using System;
using GrapeCity.SharpCells.Templates;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	class TemplateArea
	{
		/// <summary>
		/// Set to true by CheckFirstLast when any template string is marked IsFirst or IsLast;
		/// nothing here resets it.
		/// </summary>
		public bool IsFirstLast;

		/// <summary>
		/// A three-level lookup: nesting depth, then data source index, then template level, then a
		/// list of strings. Both indexers create missing entries on read, so reading a key also
		/// adds empty tables. Enumerating yields DictionaryEntry items whose key is the nesting
		/// depth.
		/// </summary>
		private class SubAreaInfo : System.Collections.IEnumerable
		{
			private System.Collections.Hashtable info;
			public SubAreaInfo()
			{
				this.info = new System.Collections.Hashtable();
			}

			public System.Collections.ArrayList this[int nestedLevel, int dataSourceIndex, int level]
			{
				get
				{
					if(!this.info.Contains(nestedLevel))
					{
						this.info.Add(nestedLevel, new System.Collections.Hashtable());
					}
					System.Collections.Hashtable info1 = (System.Collections.Hashtable)this.info[nestedLevel];
					if(!info1.Contains(dataSourceIndex))
					{
						info1.Add(dataSourceIndex, new System.Collections.Hashtable());
					}
					System.Collections.Hashtable info2 = (System.Collections.Hashtable)info1[dataSourceIndex];
					if(!info2.Contains(level))
					{
						info2.Add(level, new System.Collections.ArrayList());
					}
					return info2[level] as System.Collections.ArrayList;
				}
			}

			/// <summary>
			/// Never returns null; for an unknown depth it stores and returns an empty table, so a
			/// loop over it just does nothing.
			/// </summary>
			public System.Collections.Hashtable this[int nestedLevel]
			{
				get
				{
					if(!this.info.Contains(nestedLevel))
					{
						this.info.Add(nestedLevel, new System.Collections.Hashtable());
					}
					return info[nestedLevel] as System.Collections.Hashtable;
				}
			}

			public System.Collections.IEnumerator GetEnumerator()
			{
				return this.info.GetEnumerator();
			}
		}

		/// <summary>
		/// Width and Height start at 1. A non-null source that is not a RandomAccessDataSource
		/// makes the cast throw. Each ColumnLevels entry starts at -1, meaning no level has been
		/// assigned yet; with a null source ColumnLevels stays null.
		/// </summary>
		public TemplateArea(DataSource dataSource, TemplateProcessingContext context, Worksheet worksheet)
		{
			this.Worksheet = worksheet;
			this.Height = 1;
			this.Width = 1;
			this.DataSource = (RandomAccessDataSource)dataSource;
			this.context = context;
			this.Level = 0;
			if(DataSource != null)
			{
				this.ColumnLevels = new Int32[dataSource.ColumnNames.Count];
				for (int i = 0; i < this.ColumnLevels.Length; i++)
				{
					this.ColumnLevels[i] = -1;
				}
			}
		}

		/// <summary>
		/// templateStringsByLevels is sorted ascending, so a column used at several levels ends up
		/// with the highest one. Every string then gets the finished array. The recursion skips
		/// sub-areas with the same data source index, because a level sub-area shares this
		/// ColumnLevels array.
		/// </summary>
		public void DefineColumnLevels()
		{
			foreach(System.Collections.DictionaryEntry de in this.templateStringsByLevels)
			{
				int levelIndex = (int)de.Key;
				System.Collections.ArrayList levelInfo = (System.Collections.ArrayList)de.Value;
				foreach(TemplateString ts in levelInfo)
				{
					if(!ts.UserTag && !ts.EmptyTag)
					{
						this.ColumnLevels[ts.ColumnNameIndex] = levelIndex;
					}
				}
			}

			foreach(System.Collections.DictionaryEntry de in this.templateStringsByLevels)
			{
				foreach(TemplateString ts in (System.Collections.ArrayList)de.Value)
				{
					ts.DefineRelatedColumns(ColumnLevels);
				}
			}

			foreach(TemplateArea ta in this.SubAreas)
			{
				if(ta.DataSource.Index != this.DataSource.Index)
				{
					ta.DefineColumnLevels();
				}
			}
		}

		/// <summary>
		/// NoRepeat strings drop one level, and then all strings shift so the lowest level is 0.
		/// Example: levels {0 NoRepeat, 1} become {-1, 1}; min is -1, so they end as {0, 2}.
		/// </summary>
		public void ProcessNoRepeat()
		{
			foreach (TemplateString item in this.TemplateStrings)
			{
				if (item.NoRepeat)
				{
					item.Level--;
				}
			}
			int min = 0;
			foreach (TemplateString item in this.TemplateStrings)
			{
				if (item.Level < min)
				{
					min = item.Level;
				}
			}
			if(min < 0)
			{
				foreach (TemplateString item in this.TemplateStrings)
				{
					item.Level -= (Int16)min;
				}
			}

            this.BuildSubAreaInfo();
		}

		/// <summary>
		/// The order matters. ColumnLevels must be filled before DefineReferenceLevel reads it.
		/// DefineRelatedColumnsAndDirection puts the lowest-level strings back into
		/// TemplateStrings, which BuildSubAreaInfo had emptied. Each new sub-area is then split the
		/// same way in turn.
		/// </summary>
		public void DefineSubAreas()
		{
			this.DefineColumnLevels();
			this.DefineRelatedColumnsAndDirection();
            TemplateArea levelSubArea = this.CreateLevelSubArea();
            this.AddTemplateStringsToLevelSubArea(levelSubArea);
			// Depth 1 holds the data sources whose parent is this area's source. A reference level
			// of 0 gives the source its own master-detail area; otherwise its strings join the
			// level sub-area.
			foreach(System.Collections.DictionaryEntry de in this.subAreaInfo[1])
			{
				int dsIndex = (int)de.Key;
				System.Collections.Hashtable levelInfo = (System.Collections.Hashtable)de.Value;
                DataSource ds = this.context.DataSource[dsIndex];
                if(this.DefineReferenceLevel(ds) == 0)
                {
                    this.SubAreas.Add(this.BuildMasterDetailSubArea(ds,levelInfo));
                }
                else
                {
                    this.AddMasterDetailInfoToLevelSubArea(levelInfo, levelSubArea);
                }
			}

            // The level sub-area is added after all master-detail sub-areas, so those come first
            // in SubAreas.
            if (levelSubArea != null)
            {
                this.SubAreas.Add(levelSubArea);
                this.HasLevelSubArea = true;
            }
            foreach (TemplateArea ta in this.SubAreas)
			{
				ta.BuildSubAreaInfo();
				ta.DefineSubAreas();
			}
		}

        /// <summary>
        /// Besides its direct strings, this adds strings nested two or more levels deep whose
        /// ancestor, reached by walking up ParentIndex, has the data source name of those direct strings.
        /// </summary>
        private void AddMasterDetailInfoToLevelSubArea(System.Collections.Hashtable levelInfo, TemplateArea levelSubArea)
        {
            // All strings under one data source index share that source, so the last name seen is
            // the name of every one of them.
            string childSourceName = null;
            foreach (System.Collections.DictionaryEntry de in levelInfo)
            {
                foreach (TemplateString ts in (System.Collections.ArrayList)de.Value)
                {
                    childSourceName = ts.DataSource.Name;
                    levelSubArea.Add(ts);
                }
            }
            foreach (System.Collections.DictionaryEntry barDe in subAreaInfo)
            {
                int barNestedLevel = (int)barDe.Key;
                System.Collections.Hashtable barLevelInfo = (System.Collections.Hashtable)barDe.Value;
                if (barNestedLevel > 1)
                {
                    foreach (System.Collections.DictionaryEntry barBarDe in barLevelInfo)
                    {
                        int barDsIndex = (int)barBarDe.Key;
                        DataSource barDs = this.context.DataSource[barDsIndex];
                        System.Collections.Hashtable barBarLevelInfo = (System.Collections.Hashtable)barBarDe.Value;
                        // This walks up barNestedLevel - 1 parents to reach the ancestor that sits
                        // directly under this area's source. Example: depth 3 takes two steps up.
                        for (int i = 1; i < barNestedLevel; i++)
                        {
                            barDs = this.context.DataSource[barDs.ParentIndex];
                        }
                        if (barDs.Name == childSourceName)
                        {
                            foreach (System.Collections.DictionaryEntry barBarLevelInfoDe in barBarLevelInfo)
                            {
                                foreach (TemplateString ts in (System.Collections.ArrayList)barBarLevelInfoDe.Value)
                                {
                                    levelSubArea.Add(ts);
                                }
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Builds an area one level deeper, bound to ds. It gets the strings of ds itself plus the
		/// deeper nested strings whose depth-1 ancestor has the same name as ds.
		/// </summary>
		private TemplateArea BuildMasterDetailSubArea(DataSource ds, System.Collections.Hashtable levelInfo)
		{
			TemplateArea ta = new TemplateArea(ds, this.context, this.Worksheet);
			ta.Level = this.Level + 1;
			ta.ParentArea = this;
			foreach(System.Collections.DictionaryEntry de in levelInfo)
			{
				foreach(TemplateString ts in (System.Collections.ArrayList)de.Value)
				{
					ta.Add(ts);
				}
			}

			foreach(System.Collections.DictionaryEntry barDe in this.subAreaInfo)
			{
				int barNestedLevel = (int)barDe.Key;
				System.Collections.Hashtable barLevelInfo = (System.Collections.Hashtable)barDe.Value;
				if(barNestedLevel > 1)
				{
					foreach(System.Collections.DictionaryEntry barBarDe in barLevelInfo)
					{
						int barDsIndex = (int)barBarDe.Key;
						DataSource barDs = this.context.DataSource[barDsIndex];
						System.Collections.Hashtable barBarLevelInfo = (System.Collections.Hashtable)barBarDe.Value;
						for(int i = 1; i < barNestedLevel; i++)
						{
							barDs = this.context.DataSource[barDs.ParentIndex];
						}

						if(barDs.Name == ta.DataSource.Name)
						{
							foreach(System.Collections.DictionaryEntry barBarLevelInfoDe in barBarLevelInfo)
							{
								foreach(TemplateString ts in (System.Collections.ArrayList)barBarLevelInfoDe.Value)
								{
									ta.Add(ts);
								}
							}
						}
					}
				}
			}
			return ta;
		}

		/// <summary>
		/// Levels above 1 move into the level sub-area one level lower, so level 2 becomes level 1
		/// relative to that sub-area.
		/// </summary>
		private void AddTemplateStringsToLevelSubArea(TemplateArea levelSubArea)
		{
			foreach(System.Collections.DictionaryEntry de in this.templateStringsByLevels)
			{
				if((int)de.Key>1)
				{
					System.Collections.ArrayList levelInfo = (System.Collections.ArrayList)de.Value;
					foreach(TemplateString ts in levelInfo)
					{
						ts.Level--;
						levelSubArea.Add(ts);
					}
				}
			}
		}

		/// <summary>
		/// Only built when the strings use more than one level. GetByIndex(1) is the
		/// second-smallest level key. ColumnLevels is shared by reference, so level writes in
		/// either area are seen by both.
		/// </summary>
		private TemplateArea CreateLevelSubArea()
		{
			TemplateArea levelSubArea = null;
			if(this.templateStringsByLevels.Count > 1)
			{
				levelSubArea = new TemplateArea(this.DataSource, this.context, this.Worksheet);
				levelSubArea.Level = this.Level + 1;
				levelSubArea.ParentArea = this;
				levelSubArea.ColumnLevels = this.ColumnLevels;
				foreach(TemplateString ts in (System.Collections.ArrayList)this.templateStringsByLevels.GetByIndex(1))
				{
					if(levelSubArea == null)
					{
						levelSubArea = new TemplateArea(ts.DataSource, this.context, this.Worksheet);
					}
					ts.Level--;
					levelSubArea.Add(ts);
				}
				// The sub-area inherits the direction found by DefineRelatedColumnsAndDirection,
				// which must have run first.
				levelSubArea.Direction = this.Direction;
			}
			return levelSubArea;
		}

		/// <summary>
		/// Sub-areas are sized first, and then this area becomes the bounding box of those
		/// sub-areas and its own strings. Example: strings at (2,1) and (4,3) with no sub-areas
		/// give Row 2, Column 1, Width 3, Height 3.
		/// </summary>
		public void DefineSize()
		{
			foreach(TemplateArea ta in this.SubAreas)
			{
				ta.DefineSize();
			}

			int mtop = Int32.MaxValue;
			int mbottom = Int32.MinValue;
			int mleft = Int32.MaxValue;
			int mright = Int32.MinValue;

			foreach(TemplateArea ta in this.SubAreas)
			{
				if(ta.Row < mtop)
				{
					mtop = ta.Row;
				}
				if(ta.Row + ta.Height - 1 > mbottom)
				{
					mbottom = ta.Row + ta.Height - 1;
				}
				if(ta.Column < mleft)
				{
					mleft = ta.Column ;
				}
				if(ta.Column + ta.Width - 1 > mright)
				{
					mright = ta.Column + ta.Width - 1;
				}
			}
			foreach(TemplateString ts in this.TemplateStrings)
			{
				if(ts.Row > mbottom)
				{
					mbottom = ts.Row;
				}
				if(ts.Row < mtop)
				{
					mtop = ts.Row;
				}
				if(ts.Column > mright)
				{
					mright = ts.Column;
				}
				if(ts.Column < mleft)
				{
					mleft = ts.Column;
				}

			}
			this.Row = (ushort)mtop;
			this.Column = (ushort)mleft;
			this.Width = (ushort)(mright - mleft + 1);
			this.Height = (ushort)(mbottom - mtop + 1);
		}

		/// <summary>
		/// Starts from the current bounds, so it can only grow the rectangle. It grows it to cover
		/// sub-areas, merged ranges and shapes that reach beyond the template strings.
		/// </summary>
		public void CorrectSize()
		{
			foreach(TemplateArea ta in this.SubAreas)
			{
				ta.CorrectSize();
			}

			int mtop = this.Row;
			int mbottom = this.Row + this.Height - 1;
			int mleft = this.Column;
			int mright = this.Column + this.Width - 1;

			foreach(TemplateArea ta in this.SubAreas)
			{
				if(ta.Row < mtop)
				{
					mtop = ta.Row;
				}
				if(ta.Row + ta.Height - 1 > mbottom)
				{
					mbottom = ta.Row + ta.Height - 1;
				}
				if(ta.Column < mleft)
				{
					mleft = ta.Column ;
				}
				if(ta.Column + ta.Width - 1 > mright)
				{
					mright = ta.Column + ta.Width - 1;
				}
			}

			foreach(System.Collections.DictionaryEntry de in this.MergedAreas)
			{
				CellAddress ca = (CellAddress)de.Key;
				AreaAddress aa = (AreaAddress)de.Value;
				if(aa.FirstRow < mtop)
				{
					mtop = aa.FirstRow;
				}
				if(aa.LastRow > mbottom)
				{
					mbottom = aa.LastRow;
				}
				if(aa.FirstColumn < mleft)
				{
					mleft = aa.FirstColumn;
				}
				if(aa.LastColumn > mright)
				{
					mright = aa.LastColumn;
				}
			}

			foreach(Shape shape in this.Shapes)
			{
				if(shape.FirstRow < mtop)
				{
					mtop = shape.FirstRow;
				}
				if(shape.LastRow > mbottom)
				{
					mbottom = shape.LastRow;
				}
				if(shape.FirstColumn < mleft)
				{
					mleft = shape.FirstColumn;
				}
				if(shape.LastColumn > mright)
				{
					mright = shape.LastColumn;
				}
			}

			this.Row = (ushort)mtop;
			this.Column = (ushort)mleft;
			this.Width = (ushort)(mright - mleft + 1);
			this.Height = (ushort)(mbottom - mtop + 1);

		}

		/// <summary>
		/// Sub-areas are tried in order, and the first one that contains the cell keeps it.
		/// Returning false lets the caller offer the cell to a sibling area.
		/// </summary>
		public bool AddNotTemplateString(CellRecord cell)
		{
			if(cell.Row >= this.Row && cell.Row < this.Row + this.Height && cell.Column >= this.Column && cell.Column < this.Column + this.Width)
			{
				foreach(TemplateArea ta in this.SubAreas)
				{
					if(ta.AddNotTemplateString(cell))
					{
						return true;
					}
				}
				this.Contents.Add(cell);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Only the shape's top-left cell decides where it goes; CorrectSize later grows the area
		/// to cover the rest of the shape.
		/// </summary>
		public bool AddShape(Shape shape)
		{
			if(shape.FirstRow >= this.Row && shape.FirstRow < this.Row + this.Height && shape.FirstColumn >= this.Column && shape.FirstColumn < this.Column + this.Width)
			{
				foreach(TemplateArea ta in this.SubAreas)
				{
					if(ta.AddShape(shape))
					{
						return true;
					}
				}
				this.Shapes.Add(shape);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// The entry's key is the CellAddress of the merge anchor and its value the AreaAddress, as
		/// CorrectSize reads them back. Placement goes by the anchor only, and a duplicate key
		/// makes Hashtable.Add throw.
		/// </summary>
		public bool AddMerging(System.Collections.DictionaryEntry entry)
		{
			CellAddress ca = (CellAddress)entry.Key;
			if(ca.Row >= this.Row && ca.Row < this.Row + this.Height && ca.Column >= this.Column && ca.Column < this.Column + this.Width)
			{
				foreach(TemplateArea ta in this.SubAreas)
				{
					if(ta.AddMerging(entry))
					{
						return true;
					}
				}
				this.MergedAreas.Add(entry.Key, entry.Value);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Only the row number is tested, so row info goes to the innermost area spanning that row,
		/// whatever its columns. Adding the same row number twice throws.
		/// </summary>
		public bool AddRowInfo(Row row)
		{
			if(row.RowNumber >= this.Row && row.RowNumber < this.Row + this.Height)
			{
				foreach(TemplateArea ta in this.SubAreas)
				{
					if(ta.AddRowInfo(row))
					{
						return true;
					}
				}
				this.RowInfos.Add((int)row.RowNumber, row.Info);
				return true;
			}
			else
			{
				return false;
			}
		}

		public bool AddColInfo(ColInfo colInfo)
		{
			if(colInfo.Column >= this.Column && colInfo.Column < this.Column + this.Width)
			{
				foreach(TemplateArea ta in this.SubAreas)
				{
					if(ta.AddColInfo(colInfo))
					{
						return true;
					}
				}
				this.ColInfos.Add(colInfo.Column, colInfo);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Unlike the other Add* methods, the whole range must lie inside the area, not just its
		/// first cell.
		/// </summary>
		public bool AddCondFormating(ConditionalFormat cond)
		{
			if(cond.AreaAddress.FirstRow >= this.Row && cond.AreaAddress.LastRow < this.Row + this.Height 
				&& cond.AreaAddress.FirstColumn >= this.Column && cond.AreaAddress.LastColumn < this.Column + this.Width)
			{
				foreach(TemplateArea ta in this.SubAreas)
				{
					if(ta.AddCondFormating(cond))
					{
						return true;
					}
				}
				this.ConditionalFormats.Add(cond.AreaAddress, cond);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Top-left cell and size in cells, set by DefineSize, CorrectSize and ProcessOutline.
		/// </summary>
		public ushort Row;
		public ushort Column;
		public ushort Width;
		public ushort Height;

		public Worksheet Worksheet;
		public TemplateProcessingContext context;


		public System.Collections.ArrayList SubAreas = new System.Collections.ArrayList();

		public System.Collections.SortedList RowInfos = new System.Collections.SortedList();
		public System.Collections.SortedList ColInfos = new System.Collections.SortedList();
		public System.Collections.Hashtable MergedAreas = new System.Collections.Hashtable();
		public System.Collections.Hashtable ConditionalFormats = new System.Collections.Hashtable();

		public System.Collections.ArrayList TemplateStrings = new System.Collections.ArrayList();
		public System.Collections.ArrayList Contents = new System.Collections.ArrayList();
		/// <summary>
		/// Strings whose data source name matches this area's source, keyed by level in ascending
		/// order.
		/// </summary>
		private System.Collections.SortedList templateStringsByLevels = new System.Collections.SortedList();
		/// <summary>
		/// Strings from data sources nested under this area's source, filled by BuildSubAreaInfo.
		/// </summary>
		private SubAreaInfo subAreaInfo = new SubAreaInfo();
		/// <summary>
		/// Every string this area saw, whatever its source, keyed by data source index; Sort and
		/// SortDataSources read it.
		/// </summary>
		private System.Collections.Hashtable templateStringsByDataSources = new System.Collections.Hashtable();

		public RandomAccessDataSource DataSource;
		public int Level;

		public TemplateArea ParentArea;

		public Direction Direction = GrapeCity.SharpCells.Implementation.Biff.Templates.Direction.Unspecified;

		public System.Collections.ArrayList Shapes = new System.Collections.ArrayList();

		/// <summary>
		/// A sparse map from row and column to an Xf index. Missing cells read as 0, and a read
		/// also adds an empty row list.
		/// </summary>
		internal class XfMap
		{
			private System.Collections.SortedList content = new System.Collections.SortedList();

			public int this[int row, int column]
			{
				get
				{
					if (!this.content.Contains(row))
					{
						this.content.Add(row, new System.Collections.SortedList());
					}
					System.Collections.SortedList rowContent = (System.Collections.SortedList)this.content[row];
					if (rowContent.Contains(column))
					{
						return (int)rowContent[column];
					}
					else
					{
						return 0;
					}
				}
				set
				{
					if (!this.content.Contains(row))
					{
						this.content.Add(row, new System.Collections.SortedList());
					}
					System.Collections.SortedList rowContent = (System.Collections.SortedList)this.content[row];
					if (rowContent.Contains(column))
					{
						rowContent[column] = value;
					}
					else
					{
						rowContent.Add(column, value);
					}
				}
			}
		}

		/// <summary>
		/// Filled by the first/last splitting with positions relative to the area's top-left cell.
		/// </summary>
		public XfMap FirstXfs = new XfMap();
		public XfMap LastXfs = new XfMap();

		public System.Collections.Hashtable RelatedColumns;

		public int[] ColumnLevels;

		public bool HasLevelSubArea;

		public bool IsSorted;

		/// <summary>
		/// Current rows are reset before sorting, so that every data source, including dependent
		/// ones, starts from row 0. The result container is anchored at this area's top-left cell.
		/// </summary>
		public ResultContainer ProcessTemplate(Worksheet worksheet)
		{
			if(this.DataSource != null)
			{
				this.ResetDataSources(this.DataSource);
			}

			this.Sort();
			ResultContainer rc = new ResultContainer(this, this.Row, this.Column, null);
			rc.Build();

			return rc;
		}

		/// <summary>
		/// Sorts data sources themselfes if propritary sorting is not possible.
		/// Working with structure is incorrect since Level subareas does not exist here.
		/// </summary>
		private void SortDataSources()
		{
			if(this.DataSource == null)
			{
				foreach(TemplateArea ta in this.SubAreas)
				{
					ta.SortDataSources();
				}
			}
			else
			{
				this.DataSource = new SortingProxy((RandomAccessDataSource)this.DataSource, this.ColumnLevels, (System.Collections.ArrayList)this.templateStringsByDataSources[this.DataSource.Index]);
				foreach(TemplateArea subArea in this.SubAreas)
				{
					if(subArea.DataSource.Index != this.DataSource.Index && subArea.IsSorted)
					{
						subArea.DataSource = new SortingProxy((RandomAccessDataSource)subArea.DataSource, subArea.ColumnLevels, (System.Collections.ArrayList)this.templateStringsByDataSources[subArea.DataSource.Index]);
					}
					this.SortDataSources(subArea);
				}
			}
		}

		/// <summary>
		/// Uses this root area's templateStringsByDataSources for every descendant, not the
		/// descendant's own table.
		/// </summary>
		private void SortDataSources(TemplateArea parentArea)
		{
			foreach(TemplateArea subArea in parentArea.SubAreas)
			{
				if(subArea.DataSource.Index != parentArea.DataSource.Index && subArea.IsSorted)
				{
					DataSource ds = subArea.DataSource;
					subArea.DataSource = new SortingProxy((RandomAccessDataSource)subArea.DataSource, subArea.ColumnLevels, (System.Collections.ArrayList)this.templateStringsByDataSources[ds.Index]);
				}
				this.SortDataSources(subArea);
			}
		}
		
		/// <summary>
		/// A sub-area with the same source index as its parent takes over the parent's
		/// already-sorted source, so a level sub-area keeps the parent's order. That is why parents
		/// are sorted before the recursion reaches their children.
		/// </summary>
		private void Sort()
		{
			if((this.IsSorted && this.DataSource != null) || (this.DataSource != null && this.DataSource.SortInfo.Count > 0))
			{
				if(this.DataSource != null && this.ParentArea != null && this.ParentArea.DataSource != null && this.DataSource.Index == this.ParentArea.DataSource.Index)
				{
					this.DataSource = this.ParentArea.DataSource;
				}
				else
				{
					System.Collections.SortedList templateStingsLevels = new System.Collections.SortedList();
					System.Collections.ArrayList dependentTemplateStringsInfo = (System.Collections.ArrayList)this.templateStringsByDataSources[this.DataSource.Index];
					foreach(TemplateString ts in dependentTemplateStringsInfo)
					{
						if(!ts.EmptyTag && ts.IsSorted)
						{
						
							if(!templateStingsLevels.Contains(ts.Level))
							{
								templateStingsLevels.Add(ts.Level, new System.Collections.SortedList());
							}
							System.Collections.SortedList sl = (System.Collections.SortedList)templateStingsLevels[ts.Level];
							// When two strings at one level share a SortLevel, the later one moves
							// to the next free slot. Example: two strings at sort level 0 take
							// slots 0 and 1 in the order they are visited.
							int cnt = ts.SortLevel;
							while(sl.Contains(cnt))
							{
								cnt++;
							}
							// The sign holds the direction: ascending on column 3 gives 3, and
							// descending on column 5 gives -5.
							sl.Add(cnt, (ts.SortAscending?1:-1) * ts.ColumnNameIndex);
						}
					}

					foreach(System.Collections.DictionaryEntry de in templateStingsLevels)
					{
						foreach(System.Collections.DictionaryEntry deTs in (System.Collections.SortedList)de.Value)
						{
							// Values already in SortInfo are skipped, so keys set elsewhere keep
							// their place and are not repeated.
							if(!this.DataSource.SortInfo.Contains(deTs.Value))
							{
								this.DataSource.SortInfo.Add(deTs.Value);
							}
						}
					}
					if(this.DataSource.SortInfo.Count > 0)
					{
						SortProxy sortingProxy = new SortProxy(this.DataSource);
						sortingProxy.Sort(this.DataSource.SortInfo);
						this.DataSource = sortingProxy;
					}

				}
			}

			foreach(TemplateArea subArea in this.SubAreas)
			{
				subArea.Sort();
			}
		}

		/// <summary>
		/// Depth-first: the dependent sources are reset before ds itself.
		/// </summary>
		private void ResetDataSources(GrapeCity.SharpCells.Templates.DataSource ds)
		{
			foreach(int i in ds.DependentSources)
			{
				this.ResetDataSources(this.context.DataSource[i]);
			}
			ds.CurrentRow = 0;
		}

		/// <summary>
		/// Takes the lowest level. RelatedColumns ends up as the last string's value, and the last
		/// direction that is not Unspecified wins. An empty level table makes GetByIndex throw.
		/// </summary>
		private void DefineRelatedColumnsAndDirection()
		{
			foreach(TemplateString ts in (System.Collections.ArrayList)this.templateStringsByLevels.GetByIndex(0))
			{
				this.TemplateStrings.Add(ts);
				this.RelatedColumns = ts.relatedColumns;
				if(ts.Direction != Direction.Unspecified)
				{
					this.Direction = ts.Direction;
				}
			}
		}
		
		/// <summary>
		/// Returns the highest level among the source's related columns. Entries of -1 can never
		/// lift the result above 0. Example: related columns 2 and 4 with levels 0 and 1 give 1, so
		/// the strings go to the level sub-area.
		/// </summary>
		private int DefineReferenceLevel(GrapeCity.SharpCells.Templates.DataSource dataSource)
		{
			//find RelatedColumn 
			int level = 0;

			foreach(int columnIndex in dataSource.RelatedColumns.Keys)
			{
				int t = this.ColumnLevels[columnIndex];
				if(t > level)
				{
					level = t;
				}
			}
			return level;
		}

		public void Add(TemplateString ts)
		{
			this.TemplateStrings.Add(ts);
		}

		/// <summary>
		/// Strings of this area's own source, matched by name, go into the level table, and other
		/// strings into subAreaInfo by nesting depth. All of them are also indexed by source.
		/// TemplateStrings is then cleared until DefineRelatedColumnsAndDirection refills it.
		/// </summary>
		private void BuildSubAreaInfo()
		{
			foreach(TemplateString ts in this.TemplateStrings)
			{
				if(ts.DataSource.Name == this.DataSource.Name)
				{
					if(!this.templateStringsByLevels.Contains((int)ts.Level))
					{
						this.templateStringsByLevels.Add((int)ts.Level, new System.Collections.ArrayList());
					}
					((System.Collections.ArrayList)this.templateStringsByLevels[(int)ts.Level]).Add(ts);
				}
				else
				{
					int nestedLevel = this.DefineNestingLevel(ts.DataSource, this.DataSource);
					subAreaInfo[nestedLevel, ts.DataSource.Index, (int)ts.Level].Add(ts);
				}
				if(!this.templateStringsByDataSources.Contains(ts.DataSource.Index))
				{
					this.templateStringsByDataSources.Add(ts.DataSource.Index, new System.Collections.ArrayList());
				}
				((System.Collections.ArrayList)this.templateStringsByDataSources[ts.DataSource.Index]).Add(ts);
			}
			this.TemplateStrings.Clear();
		}


		/// <summary>
		/// Counts the parent hops from nestedSource up to parentSource, which must be one of its
		/// ancestors. Example: a grandchild source gives 2.
		/// </summary>
		private int  DefineNestingLevel(DataSource nestedSource, DataSource parentSource)
		{
			int level = 1;
			while(nestedSource.ParentIndex != parentSource.Index)
			{
				nestedSource = this.context.DataSource[nestedSource.ParentIndex];
				level++;
			}
			return level;
		}

		/// <summary>
		/// For an outlined string in a horizontal area, its column gets this area's Level and the
		/// area spans all rows. Otherwise its row gets the level and the area spans all columns.
		/// CorrectSize then takes in the child areas that grew.
		/// </summary>
		public void ProcessOutline()
		{
			//First of all - get RowInfo and ColInfo from subareas 
			foreach(TemplateArea ta in this.SubAreas)
			{
				ta.ProcessOutline();
			}

			foreach (TemplateString ts in this.TemplateStrings)
			{
				if(ts.IsOutlined)
				{
					if (this.Direction == Direction.Horizontal)
					{
						if (!this.ColInfos.Contains((int)ts.Column))
						{
							this.ColInfos.Add((int)ts.Column, new ColInfo((int)ts.Column));
						}
						((ColInfo)this.ColInfos[(int)ts.Column]).OutlineLevel = this.Level;
						this.Row = 0;
						this.Height = 65535;
					}
					else
					{
						if (!this.RowInfos.Contains((int)ts.Row))
						{
							this.RowInfos.Add((int)ts.Row, new Row.RowInfo());
						}
						((Row.RowInfo)this.RowInfos[(int)ts.Row]).OutlineLevel = this.Level;
						this.Column = 0;
						this.Width = 255;
					}
				}
			}
			this.CorrectSize();
		}


		public void CheckFirstLast()
		{
			foreach(TemplateString ts in this.TemplateStrings)
			{
				if(ts.IsFirst || ts.IsLast)
				{
					this.IsFirstLast = true;
				}
			}


			if(this.IsFirstLast)
			{
				if (this.Direction == Direction.Horizontal)
				{
					this.DefineHorizontalFirstLast();
				}
				else
				{
					this.DefineVerticalFirstLast();
				}
			}

			foreach(TemplateArea ta in this.SubAreas)
			{
				ta.CheckFirstLast();
			}
		}

		/// <summary>
		/// The width is split into three equal bands. Example: Column 0 and Width 9 give firstBound
		/// 3 and secondBound 5, so columns 0–2 are first, 3–5 middle and 6–8 last. Last-band cells
		/// move left by 6 before their Xf is recorded, so both maps use offsets 0–2. Both outer
		/// bands are then deleted.
		/// </summary>
		private void DefineHorizontalFirstLast()
		{
			System.Collections.ArrayList deleteTs = new System.Collections.ArrayList();
			System.Collections.ArrayList deleteContents = new System.Collections.ArrayList();
			int firstBound = this.Column + this.Width / 3;
			int secondBound = this.Column + this.Width * 2 / 3 - 1;

			foreach (CellRecord cr in this.Contents)
			{
				if (cr.Column < firstBound)
				{
					deleteContents.Add(cr);
					this.FirstXfs[cr.Row - this.Row, cr.Column - this.Column] = cr.Xf;
				}
				else if (cr.Column > secondBound)
				{
					cr.Column -= (UInt16)(this.Width * 2 / 3);
					this.LastXfs[cr.Row - this.Row, cr.Column - this.Column] = cr.Xf;
					deleteContents.Add(cr);
				}
			}

			foreach (TemplateString ts in this.TemplateStrings)
			{
				if (ts.Column < firstBound)
				{
					deleteTs.Add(ts);
					this.FirstXfs[ts.Row - this.Row, ts.Column - this.Column] = ts.Xf;

				}
				else if (ts.Column > secondBound)
				{
					ts.Column -= (UInt16)(this.Width * 2 / 3);
					this.LastXfs[ts.Row - this.Row, ts.Column - this.Column] = ts.Xf;
					deleteTs.Add(ts);				
				}
			}

			// Removal happens after the loops because changing an ArrayList during foreach throws.
			foreach(object ts in deleteTs)
			{
				this.TemplateStrings.Remove(ts);
			}

			foreach(object cr in deleteContents)
			{
				this.Contents.Remove(cr);
			}

			this.DeleteColumnsRange(this.GetColumnsToDelete());
		}
	
		/// <summary>
		/// Same scheme as the horizontal case, applied to rows; the first and last thirds of the
		/// height are taken out.
		/// </summary>
		private void DefineVerticalFirstLast()
		{
			System.Collections.ArrayList deleteTs = new System.Collections.ArrayList();
			System.Collections.ArrayList deleteContents = new System.Collections.ArrayList();
			int firstBound = this.Row + this.Height / 3;
			int secondBound = this.Row + this.Height * 2 / 3 - 1;

			foreach (CellRecord cr in this.Contents)
			{
				if (cr.Row < firstBound)
				{
					deleteContents.Add(cr);
					this.FirstXfs[cr.Row - this.Row, cr.Column - this.Column] = cr.Xf;
				}
				else if (cr.Row > secondBound)
				{
					cr.Row -= (UInt16)(this.Height * 2 / 3);
					this.LastXfs[cr.Row - this.Row, cr.Column - this.Column] = cr.Xf;
					deleteContents.Add(cr);
				}
			}

			foreach (TemplateString ts in this.TemplateStrings)
			{
				if (ts.Row < firstBound)
				{
					deleteTs.Add(ts);
					this.FirstXfs[ts.Row - this.Row, ts.Column - this.Column] = ts.Xf;
				}
				else if (ts.Row > secondBound)
				{
					ts.Row -= (UInt16)(this.Height * 2 / 3);
					this.LastXfs[ts.Row - this.Row, ts.Column - this.Column] = ts.Xf;
					deleteTs.Add(ts);				
				}
			}

			foreach(object ts in deleteTs)
			{
				this.TemplateStrings.Remove(ts);
			}

			foreach(object cr in deleteContents)
			{
				this.Contents.Remove(cr);
			}

			this.DeleteRowsRange(this.GetRowsToDelete());
		}
		
		/// <summary>
		/// Example: Row 10 and Height 6 give {10: 2, 14: 2}, which are the first and last thirds of
		/// the rows.
		/// </summary>
		private System.Collections.SortedList GetRowsToDelete()
		{
			System.Collections.SortedList result = new System.Collections.SortedList();

			result.Add(this.Row, (UInt16)(this.Height / 3));
			result.Add((UInt16)(this.Row + this.Height * 2 / 3), (UInt16)(this.Height / 3));
			return result;
		}
		
		private System.Collections.SortedList GetColumnsToDelete()
		{
			System.Collections.SortedList result = new System.Collections.SortedList();
			result.Add(this.Column, (UInt16)(this.Width / 3));
			result.Add((UInt16)(this.Column + this.Width * 2 / 3), (UInt16)(this.Width / 3));
			return result;
		}
		
		/// <summary>
		/// The ranges are taken in ascending order, and offset shifts each later position by the
		/// rows already removed. Example: for {10:2, 14:2}, the first pass drops rows 10–11 and
		/// moves later rows up by 2. The second pass then drops rows 12–13, which were 14–15. The
		/// same ranges are then passed to every ancestor, so each one shrinks too.
		/// </summary>
		private void DeleteRowsRange(System.Collections.SortedList rowToDelete)
		{

			UInt16 offset = 0;
			foreach(System.Collections.DictionaryEntry de in rowToDelete)
			{

				System.Collections.ArrayList deleteObjects = new System.Collections.ArrayList();
				UInt16 detlePositionRow = (UInt16)de.Key;
				UInt16 deleteCount		= (UInt16)de.Value;
				this.Height -= deleteCount;
				
				foreach (CellRecord cr in this.Contents)
				{
					if (cr.Row >= detlePositionRow - offset)
					{
						if (cr.Row > detlePositionRow - offset + deleteCount - 1)
						{
							cr.Row -= deleteCount;
						}
						else
						{
							deleteObjects.Add(cr);
						}
					}
				}
				
				foreach (CellRecord cr in this.TemplateStrings)
				{
					if (cr.Row >= detlePositionRow - offset)
					{
						if (cr.Row > detlePositionRow - offset + deleteCount - 1)
						{
							cr.Row -= deleteCount;
						}
						else
						{
							deleteObjects.Add(cr);
						}
					}
				}
				
				foreach(CellRecord cr in deleteObjects)
				{
					this.Contents.Remove(cr);
				}
				
				offset += deleteCount;
			}

			if(this.ParentArea != null)
			{
				this.ParentArea.DeleteRowsRange(rowToDelete);
			}
		}
		
		/// <summary>
		/// Column version of DeleteRowsRange: it takes the same ranges, offset adjustment and
		/// upward propagation to the parent, but acts on columns.
		/// </summary>
		private void DeleteColumnsRange(System.Collections.SortedList ColumnToDelete)
		{

			UInt16 offset = 0;
			foreach(System.Collections.DictionaryEntry de in ColumnToDelete)
			{

				System.Collections.ArrayList deleteObjects = new System.Collections.ArrayList();
				UInt16 detlePositionColumn = (UInt16)de.Key;
				UInt16 deleteCount		= (UInt16)de.Value;
				this.Width -= deleteCount;
				
				foreach (CellRecord cr in this.Contents)
				{
					if (cr.Column >= detlePositionColumn - offset)
					{
						if (cr.Column > detlePositionColumn - offset + deleteCount - 1)
						{
							cr.Column -= deleteCount;
						}
						else
						{
							deleteObjects.Add(cr);
						}
					}
				}
				
				foreach (CellRecord cr in this.TemplateStrings)
				{
					if (cr.Column >= detlePositionColumn - offset)
					{
						if (cr.Column > detlePositionColumn - offset + deleteCount - 1)
						{
							cr.Column -= deleteCount;
						}
						else
						{
							deleteObjects.Add(cr);
						}
					}
				}
				
				foreach(CellRecord cr in deleteObjects)
				{
					this.Contents.Remove(cr);
				}
				
				offset += deleteCount;
			}

			if(this.ParentArea != null)
			{
				this.ParentArea.DeleteColumnsRange(ColumnToDelete);
			}
		}
	}
}
