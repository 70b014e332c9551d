/*
 * Lays out the repeated copies of one template area. Each pass creates a ResultArea at the next
 * free position (to the right of earlier copies for horizontal templates, below them otherwise),
 * builds it and adds its size to the container's Width or Height. The master/detail overload first
 * positions a lookup data source with a key search. It then keeps producing areas while the child
 * rows' related columns match the master row, advancing CurrentRow after each one. At the end it
 * applies first/last format masks and grows the cross dimension by the largest area. ShiftDown and
 * ShiftRight move the container, and once the parent has inserted it, its built areas too.
 */
using System;
using System.Collections;
using GrapeCity.SharpCells.Templates;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
    /// <summary>
    /// Represents processed container
    /// </summary>
    internal class ResultContainer
    {
        public ResultArea ParentResultArea;

        /// <summary>
        /// Set by ResultArea.InsertContainer once this container has been placed in its parent.
        /// </summary>
        public bool Processed;

        /// <summary>
        /// Width and Height grow as areas are added; new areas are placed from them.
        /// </summary>
        public int Row, Column, Height, Width;

        public TemplateArea TemplateArea;

        private ArrayList resultAreas;

        public ResultContainer(TemplateArea templateArea, int row, int column, ResultArea parentResultArea)
        {
            this.TemplateArea = templateArea;
            this.Row = row;
            this.Column = column;
            ParentResultArea = parentResultArea;
        }

        public ArrayList ResultAreas
        {
            get
            {
                if (resultAreas == null)
                {
                    resultAreas = new ArrayList();
                }
                return resultAreas;
            }

            set
            {
                resultAreas = value;
            }
        }

        public int Level { get { return this.TemplateArea.Level; } }

        public RandomAccessDataSource DataSource { get { return this.TemplateArea.DataSource; } }

        public Direction Direction { get { return this.TemplateArea.Direction; } }

        public void ShiftDown(int rowCount)
        {
            this.Row += rowCount;
            // Before the container is placed, only its position moves, and areas built later start
            // from the new Row or Column.
            if (Processed)
            {
                foreach (ResultArea resultArea in resultAreas)
                    resultArea.ShiftDown(rowCount);
            }
        }

        public void ShiftRight(int colCount)
        {
            this.Column += colCount;
            if (Processed)
            {
                foreach (ResultArea resultArea in resultAreas)
                    resultArea.ShiftRight(colCount);
            }
        }

        /// <summary>
        /// Without a data source, one area is built. Otherwise, areas are built while CurrentRow is
        /// below RowCount.
        /// </summary>
        public void Build()
        {
            if (DataSource == null)
            {
                BuildProcess();
                return;
            }
            // While there are rows we use parent's value for lookups
            while (DataSource.CurrentRow < DataSource.RowCount)
                BuildProcess();
        }

        private void BuildProcess()
        {
            ResultArea area = CreateNewArea();
            area.Build();

            // Example: a horizontal container with Width 6 gets a 3-wide area at Column + 6. It
            // then has Width 9, and Height equal to the tallest area so far.
            if (Direction == Direction.Horizontal)
            {
                Width += area.Width;
                if (Height < area.Height)
                    Height = area.Height;
            }
            else
            {
                Height += area.Height;
                if (Width < area.Width)
                    Width = area.Width;
            }
            ResultAreas.Add(area);
        }

		public void Build(DataSource masterSource, object masterRow)
		{
			// Areas are created only while the child row's related columns equal the master row's.
			// CurrentRow is advanced after each area.
			Lookup(masterSource, masterRow);

			// While there are rows we use parent's value for lookups
			while (DataSource.CurrentRow < DataSource.RowCount && ConditionsAreOk(masterSource, masterRow, DataSource, DataSource.CurrentRow))
			{
				ResultArea area = CreateNewArea();
				area.Build();
				ResultAreas.Add(area);

				if (Direction == Direction.Horizontal)
					Width += area.Width;
				else
					Height += area.Height;

				DataSource.CurrentRow++;
			}

			if (ResultAreas.Count > 0)
			{
				// The first and last areas take their own format masks. With a single area, the
				// last mask is applied after the first on that same area.
				if (TemplateArea.IsFirstLast)
				{
					((ResultArea)ResultAreas[0]).ApplyMask(TemplateArea.FirstXfs);
					((ResultArea)ResultAreas[ResultAreas.Count - 1]).ApplyMask(TemplateArea.LastXfs);
				}
				// The cross dimension grows by the size of the largest area.
				if (Direction == Direction.Horizontal)
					Height += GetMaxHeight();
				else
					Width += GetMaxWidth();
			}
		}

        private void Lookup(DataSource masterSource, object masterRow)
        {
            // Runs only when the master is a different source. The child's sort columns are mapped
            // back to master columns, and the master row's values for them are read. The child's
            // CurrentRow is then set to the row its Lookup returns.
            if (masterSource.Index != DataSource.Index)
            {
                // is just been lookuper
                SortProxy childDataSource = (SortProxy)DataSource;
                int columnCount = childDataSource.RelatedColumns.Count;
                int[] parentColumns = new int[columnCount];
                for (int i = 0; i < columnCount; i++)
                    parentColumns[i] = GetKey(childDataSource.RelatedColumns, (int)childDataSource.SortedBy[i]);

                object[] parentValues = new object[columnCount];
                for (int i = 0; i < columnCount; i++)
                    parentValues[i] = masterSource.GetValue(masterRow, parentColumns[i]);

                int childRow = childDataSource.Lookup(parentValues);
                childDataSource.CurrentRow = childRow;
            }
        }
        /// <summary>
        /// Returns the master column whose mapped child column equals childColumnIndex, and throws
        /// ApplicationException when none does.
        /// </summary>
        private int GetKey(Hashtable columns, int childColumnIndex)
        {
            foreach (DictionaryEntry entry in columns)
            {
                if (entry.Value.Equals(childColumnIndex))
                    return (int)entry.Key;
            }
            throw new ApplicationException();
        }

        public void Build(object masterRow)
        {
            // Uses this container's own data source as master, so Lookup is skipped and rows are
            // taken from the current position while they match masterRow.
            Build(DataSource, masterRow);
        }

        private ResultArea CreateNewArea()
        {
            DefinePositionOfNewArea(out var newRow, out var newColumn);
            return new ResultArea(this.TemplateArea, this, newRow, newColumn);
        }

        private void DefinePositionOfNewArea(out int row, out int column)
        {
            if (Direction == Direction.Horizontal)
            {
                column = Column + Width;
                row = this.Row;
            }
            else
            {
                // Example: a vertical container at row 4 with Height 7 places its next area at row
                // 11, in the same column.
                row = Height + this.Row;
                column = Column;
            }
        }

        private int GetMaxHeight()
        {
            int maxHeight = 0;
            foreach (ResultArea area in resultAreas)
            {
                if (area.Height > maxHeight)
                    maxHeight = area.Height;
            }
            return maxHeight;
        }

        private int GetMaxWidth()
        {
            int maxWidth = 0;
            foreach (ResultArea area in resultAreas)
            {
                if (area.Width > maxWidth)
                    maxWidth = area.Width;
            }
            return maxWidth;
        }

        public bool ConditionsAreOk(DataSource masterSource, object masterRow, RandomAccessDataSource childSource, int slaveRowIndex)
        {
            // Rows past the end never match, and a null master row accepts any row still in range.
            // Otherwise each related column pair is compared with Equals, and the first mismatch
            // returns false.
            if (slaveRowIndex >= childSource.RowCount)
                return false;

            if (masterRow == null)
                return true;

            bool result = true;

            foreach (DictionaryEntry entry in this.TemplateArea.RelatedColumns)
            {
                int masterColumnIndex = ((int)entry.Key);
                int childColumnIndex = ((int)entry.Value);

                if (!(masterSource.GetValue(masterRow, masterColumnIndex).Equals(DataSource.GetValue(childSource[slaveRowIndex], childColumnIndex))))
                    return false;
            }

            return result;
        }

    }
}
