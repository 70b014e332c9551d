using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
	/// <summary>
	/// Wraps a zero-based worksheet collection; single-sheet lookups and Add return one-based
	/// worksheet wrappers.
	/// </summary>
	internal sealed class WorksheetCollectionBase1 : IWorksheets, IEnumerable<IWorksheet>, IEnumerable
    {
        private IWorksheets _worksheets;

        public WorksheetCollectionBase1(IWorksheets worksheets)
        {
            _worksheets = worksheets;
        }

        /// <summary>
		/// Gets a worksheet from the collection by worksheet index.
		/// 1 - based
		/// </summary>
		/// <param name="index">1-based index of the worksheet.</param>
		/// <returns>The worksheet object at the specified index.</returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">Thrown when the index is greater than the number of worksheets.</exception>
		public IWorksheet this[int index]
		{
			get
			{
                // The cast assumes the inner collection holds concrete Worksheet objects; the
                // result is wrapped so row and column indexes on the sheet stay one-based.
                return new WorksheetBase1((Worksheet)_worksheets[index - 1]);
			}
		}

		/// <summary>
		/// Gets a worksheet from the collection by worksheet name.
		/// </summary>
		/// <param name="name">The name of the worksheet.</param>
		/// <returns>The first worksheet object with the specified name.</returns>
        /// <exception cref="T:System.ArgumentNullException">Thrown when the name is null or an empty string</exception>
        /// <exception cref="T:System.Collections.Generic.KeyNotFoundException">Thrown when there is no worksheet in the collection with a matching name.</exception>
        public IWorksheet this[string name]
		{
			get
			{
                // Only the single-sheet result is wrapped; the lookup by name needs no index
                // shift.
                return new WorksheetBase1((Worksheet)_worksheets[name]);
            }
		}

	    ///<summary>
        ///Gets a collection of worksheets from the workbook by worksheet names.
        ///</summary>
        ///<param name="names">The names of the worksheets.</param>
        ///<returns>The collection of worksheet objects with the specified name. </returns>
        ///<exception cref="T:System.ArgumentNullException">Thrown when the elements of the <paramref name="names">names</paramref> are null or empty.</exception> 
        ///<exception cref="T:System.ArgumentNullException">Thrown when the <paramref name="names">names</paramref> is null.</exception>
        ///<exception cref="T:System.Collections.Generic.KeyNotFoundException">Thrown when there is no worksheet in the collection with the matching name.</exception>
        public IWorksheets this[params string[] names]
	    {
            get
            {
                // The multi-name lookup returns the inner collection as it is, without a one-based
                // wrapper.
                return _worksheets[names];
            }
        }

        /// <summary>
		/// Gets a collection of worksheets from the workbook by worksheet indexes.
		/// </summary>
		/// <param name="indexes">The 1-based indexes of the worksheets.</param>
		/// <returns>The collection of worksheet objects with the specified indexes.</returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">Thrown when any element of the <paramref name="indexes">indexes</paramref> is greater than the number of worksheets.</exception> 
        /// <exception cref="T:System.ArgumentOutOfRangeException">Thrown when any element of the <paramref name="indexes">indexes</paramref> is less than one.</exception>
        /// <exception cref="T:System.ArgumentNullException"> Thrown when the <paramref name="indexes">indexes</paramref> is null.</exception>
        public IWorksheets this[params int[] indexes]
        {
            get
            {
                // Relies on the inner collection being a NamedObjectCollection of Worksheet so
                // that sheets can be read by zero-based position.
                var worksheets = (NamedObjectCollection<Worksheet, Workbook>)_worksheets;
                // A null array throws here when Length is read; an empty array yields an empty
                // collection.
                int count = indexes.Length;
                var sheets = new Worksheet[count];

                for (int i = 0; i < count; i++)
                {
                    // Each index is shifted on its own, so indexes {1, 3} read positions 0 and 2,
                    // and duplicates produce repeated entries.
                    sheets[i] = worksheets[indexes[i] - 1];
                }

                // Builds a new collection from the selected sheets rather than a view over the
                // workbook.
                return new Worksheets(sheets);
            }
        }

        /// <summary>
		/// Gets the number of worksheets.
		/// </summary>
		public int Count
		{
			get
			{
				return _worksheets.Count;
			}
		}

        public IWorkbookSet WorkbookSet
		{
			get
			{
				// Wrapped so that callers reaching the workbook set stay in one-based indexing.
				return new WorkbookSetBase1(_worksheets.WorkbookSet);
			}
		}

        /// <summary>
		/// <para>Adds a worksheet to this workbook. </para>
		/// <para>New worksheet becomes the active sheet.</para>
		/// </summary>
		/// <param name="worksheetName">The name of the new worksheet. </param>
		/// <param name="insertAt">Position where the worksheets will be inserted.
		/// 0 for inserting worksheet before the first, 
		/// 1 for inserting worksheet as second, 
		/// Count + 1 for insert worksheet as last. 
		/// 0 is the default value. If worksheetName is not specified, then the name will be the default "Sheet" + count. 
		/// <para>The worksheet name should not contain any of the following characters: / \ * [ ] ? :
		/// The first letter of the name should not be an apostrophe (').
		/// Worksheet names not exceed 31 characters long.
		/// New worksheet name should not be same as existing name. If worksheetName is an empty string, the name will be the default "Sheet" + count.
		/// </para>
		/// </param>
		/// <returns>The new worksheet</returns>
		/// <exception cref="T:System.ArgumentNullException">Thrown when the parameter is invalid.</exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException">Thrown when the insertAt is outside of [0, Count + 1].</exception>
        public IWorksheet Add(string worksheetName = null, int insertAt = 0)
		{
            // insertAt is shifted down by one before the call, so the default 0 reaches the inner
            // Add as -1 and 1 reaches it as 0.
            return new WorksheetBase1((Worksheet)_worksheets.Add(worksheetName, insertAt - 1));
		}

        ///<summary>
        ///Selects all the specified worksheet in the active workbook.
        ///</summary>
        ///<param name="replace">Determines whether to select new sheets or add new sheets to the existing one. (in selection)</param>
		public void Select(bool replace)
		{
		  _worksheets.Select(replace);
		}

        /// <summary>
        /// Enumeration yields the inner worksheets directly, not the one-based wrappers returned by
        /// the indexers.
        /// </summary>
        public IEnumerator<IWorksheet> GetEnumerator()
        {
            return _worksheets.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _worksheets.GetEnumerator();
        }

        /// <summary>
        /// Deletes the worksheets of the collection.
        /// </summary>
        public bool Delete()
        {
            return _worksheets.Delete();
        }

		/// <summary>
        /// <para>Moves the collection of the specified worksheets to a new location in the same Workbook by using the specified position.</para>
		/// </summary>
        /// <param name="position">Refers to the location where the worksheets 
        /// are moved to and this must be in the range of [1, worksheets.Count+1].</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">Thrown when the position is out of range.</exception>
        public void Move(int position)
		{
            // position is forwarded without a shift, so the range documented above is passed to
            // the inner collection as it stands.
            _worksheets.Move(position);
		}

        ///<summary>
        ///Copies the collection of the specified worksheets, and places them in a different location within the same workbook by using specified position.
        ///</summary>
	    ///<param name="position">Refers to the location where the worksheets are copied to and this must be in the range of [1,worksheets.Count+1].</param>
	    public void Copy(int position)
		{
            // position is forwarded without a shift, as in Move.
            _worksheets.Copy(position);
		}
    }
}
