/*
 * Lays out the copies of one area template end to end in the template's direction, starting at Row
 * and Column. Build makes a single copy when there is no data source, or otherwise one per row
 * from the cursor. The master-row overload makes copies only for the detail rows that match a
 * master record, advancing the cursor as it goes. Width and Height accumulate with each copy, and
 * the next copy's position is derived from them, so copies must be created in order.
 */
using System;
using System.Collections;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	/// <summary>
	/// Summary description for SliceArea.
	/// </summary>
	internal class SliceArea
	{
		public ResultArea ParentResultArea;
		private ArrayList resultAreas;
		/// <summary>
		/// Set once the parent ResultArea has inserted this slice; until then, shifting moves only
		/// the slice position, not its copies.
		/// </summary>
		public bool Processed;
		/// <summary>
		/// Both start at 0 and grow as copies are added.
		/// </summary>
		public int Height, Width;
		public int Column;
		public int Row;
		public AreaTemplate TemplateArea;

		public SliceArea( AreaTemplate templateArea, int row, int column, ResultArea parentResultArea )
		{
			this.TemplateArea = templateArea;
			this.Row = row;
			this.Column = column;
			this.ParentResultArea = parentResultArea;
		}

		/// <summary>
		/// Adice las subareas para realizar el slice
		/// </summary>
		public ArrayList ResultAreas
		{
			get
			{
				if ( resultAreas == null )
					resultAreas = new ArrayList();
				return resultAreas;
			}
			set { resultAreas = value; }
		}

		public int Level
		{
			get { return TemplateArea.Level; }
		}

		public DataSource DataSource
		{
			get { return TemplateArea.DataSource; }
		}

		public GrapeCity.SharpCells.Implementation.Biff.Templates.Direction Direction
		{
			get { return TemplateArea.Direction; }
		}

		public void ShiftDown(int rowCount)
		{
			Row += rowCount;
			if (Processed)
			{
				foreach (ResultArea resultArea in resultAreas)
					resultArea.ShiftDown(rowCount);
			}
		}

		public void ShiftRight(int colCount)
		{
			Column += colCount;
			if (Processed)
			{
				foreach (ResultArea resultArea in resultAreas)
					resultArea.ShiftRight(colCount);
			}
		}

		/// <summary>
		/// Llama al build de cada template y luego realiza el slicing
		/// </summary>
		public void Build()
		{
			if (DataSource == null)
			{
				AddResultArea();
				return;
			}
			// Adds copies while the cursor is before RowCount; this method does not move the
			// cursor itself.
			while (DataSource.CurrentRow < DataSource.RowCount)
			{
				AddResultArea();
			}
		}

		private void AddResultArea()
		{
            ResultArea result = CreateResultArea();
            result.Build();

            // Horizontal slices grow in width and keep the tallest copy's height; vertical ones do
            // the opposite.
            if (Direction == GrapeCity.SharpCells.Implementation.Biff.Templates.Direction.Horizontal)
            {
                Width += result.Width;
                if (Height < result.Height)
                    Height = result.Height;
            }
            else
            {
                Height += result.Height;
                if (Width < result.Width)
                    Width = result.Width;
            }
            ResultAreas.Add(result);
		}

		public void Build( DataTable masterSource, object masterRow )
		{
			// When the detail source differs from the master's, the cursor is positioned with
			// Lookup on the master's values for the related columns, taken in the details' sort
			// order.
			if ( masterSource.Index != this.DataSource.Index )
			{
				RelatedDataSource detailsAdapter = (RelatedDataSource) DataSource;
				int faCount = detailsAdapter.RelatedColumns.Count;
				Int32[] faIdxs = new Int32[faCount];

				for( int k = 0; k < faCount; k ++ )
					faIdxs[k] = RelatedIndex(detailsAdapter.RelatedColumns, (int)detailsAdapter.SortedBy[k]);
				
				Object[] keys = new Object[faCount];
		
				for ( int k = 0; k < faCount; k ++)
					keys[k] = masterSource.GetValue(masterRow, faIdxs[k]);

				int faId = detailsAdapter.Lookup( keys );
				detailsAdapter.CurrentRow = faId;
			}
			
			// Consumes consecutive rows while they match the master record, so the detail source
			// must be ordered by its related columns.
			while ( DataSource.CurrentRow < DataSource.RowCount &&
					ConditionsAreOk( masterSource, masterRow, DataSource, DataSource.CurrentRow ) )
			{
                ResultArea result = CreateResultArea();
                result.Build();
                ResultAreas.Add(result);

                if (Direction == GrapeCity.SharpCells.Implementation.Biff.Templates.Direction.Horizontal)
                    Width += result.Width;
                else
                    Height += result.Height;
                // Advancing the shared cursor leaves the next master record starting where this
                // one stopped.
                DataSource.CurrentRow++;
			}

			if ( ResultAreas.Count > 0 )
			{
				// The first and last copies get their own format masks.
				if (TemplateArea.IsFirstLast)
				{
					((ResultArea)ResultAreas[0]).ApplyMask( TemplateArea.FirstXfs );
					((ResultArea)ResultAreas[ResultAreas.Count - 1]).ApplyMask( TemplateArea.LastXfs );
				}

				// The cross-axis size was never accumulated in this overload, so it is taken as
				// the largest copy's size.
				if (Direction == GrapeCity.SharpCells.Implementation.Biff.Templates.Direction.Horizontal)
					Height += GetMaximumHeight();
				else
					Width += GetMaximumWidth();
			}
		}

		public void Build( Object masterRow )
		{
			Build( (DataTable)DataSource, masterRow );
		}

		private ResultArea CreateResultArea()
		{
			Int32 col, row;
			GetCoordinates( out row, out col );
			return new ResultArea( TemplateArea, this, row, col );
		}

		private void GetCoordinates( out Int32 i, out Int32 j )
		{
			// The next copy starts right after the accumulated size. For example, a horizontal
			// slice at column 3 with Width 4 places its next copy at column 7.
			if (this.Direction == GrapeCity.SharpCells.Implementation.Biff.Templates.Direction.Horizontal)
			{
				j = this.Column + this.Width;
				i = this.Row;
			}
			else
			{
				i = this.Height + this.Row;
				j = this.Column;
			}
		}
		private Int32 GetMaximumHeight()
		{
			Int32 maxHeight = 0;
			foreach (ResultArea result in resultAreas)
			{
				if (result.Height > maxHeight)
					maxHeight = result.Height;
			}
			return maxHeight;
		}

		private Int32 GetMaximumWidth()
		{
			Int32 maxWidth = 0;

			foreach (ResultArea result in resultAreas)
			{
				if (result.Width > maxWidth)
					maxWidth = result.Width;
			}

			return maxWidth;
		}

		public Boolean ConditionsAreOk( DataTable masterSource, Object masterRow, DataSource childSource, Int32 slaveRowIndex )
		{
			// Rows past the end never match. A null master accepts every row, and an empty
			// RelatedColumns table also returns true.
			if (slaveRowIndex >= childSource.RowCount)
				return false;
			if ( masterRow == null )
				return true;
			Boolean result = true;

			foreach (DictionaryEntry de in TemplateArea.RelatedColumns)
			{
				Int32 masterIdx = (Int32)de.Key;
				Int32 slaveIdx = (Int32)de.Value;

				// Values are compared with Equals on the master value, so equal values of
				// different boxed types do not match.
				result = masterSource.GetValue( masterRow, masterIdx ).Equals( DataSource.GetValue( childSource[slaveRowIndex], slaveIdx ) );

				if (!result)
					break;
			}
			return result;
		}

		private Int32 RelatedIndex( Hashtable related, Int32 index )
		{
			// Reverse lookup that returns the key whose value equals index, or throws
			// ApplicationException when no key does.
			foreach (DictionaryEntry sortData in related)
			{
				if (sortData.Value.Equals( index ))
					return (Int32)sortData.Key;
			}
			throw new ApplicationException();
		}
	}
}
