using System.Collections;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	/// <summary>
	/// A <see cref="ColumnLayoutCollection"/> holds a collection of <see cref="ColumnLayout"/> instances.
	/// </summary>
	internal class ColumnLayoutCollection :
		System.Collections.ArrayList
    {
        #region Constructors

        /// <summary>
        /// Constructs an <see cref="ColumnLayoutCollection"/>.
        /// </summary>
        /// <param name="capacity">The initial amount of entries in the collection.</param>
		public ColumnLayoutCollection( int capacity ) :
			base(capacity)
        {
		}

        #endregion

		#region Indexers

		/// <summary>
		/// Gets or sets an entry in the collection.
		/// </summary>
		public new ColumnLayout this[int index]
		{
			// The cast throws if an entry is not a ColumnLayout.
			get { return (ColumnLayout)base[index]; }
			set { base[index] = value; }
		}

		#endregion

		#region Overloads

		/// <summary>
		/// Gets a clone of this instance.
		/// </summary>
		public override object Clone()
        {
            // Keeps the same capacity and clones each entry, so the two collections share no
            // ColumnLayout.
            ColumnLayoutCollection hqCollectionClone = new ColumnLayoutCollection(this.Capacity);

			foreach (ColumnLayout hqValue in this)
            {
				hqCollectionClone.Add((ColumnLayout)hqValue.Clone());
			}

			return hqCollectionClone;
		}

		#endregion
    }
}
