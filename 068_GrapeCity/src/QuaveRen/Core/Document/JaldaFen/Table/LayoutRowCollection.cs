using System.Collections;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	/// <summary>
	/// A <see cref="LayoutRowCollection"/> holds a collection of <see cref="LayoutRow"/> instances.
	/// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LayoutRowCollection :
		System.Collections.ArrayList
    {
        #region Constructors

        /// <summary>
        /// Constructs an <see cref="LayoutRowCollection"/>.
        /// </summary>
        /// <param name="capacity">The initial amount of entries in the collection.</param>
		public LayoutRowCollection(int capacity) :
			base(capacity)
        {
        }

        #endregion

        #region Indexers

        /// <summary>
        /// Gets or sets an entry in the collection.
        /// </summary>
        public new LayoutRow this[int index]
        {
			// The cast throws if an entry is not a LayoutRow.
			get { return (LayoutRow)base[index]; }
			set { base[index] = value; }
        }

		#endregion

		#region Overloads

        /// <summary>
        /// Gets a clone of this instance.
        /// </summary>
        public override object Clone()
        {
			// Keeps the same capacity and clones each row, so the two collections share no
			// LayoutRow.
			LayoutRowCollection clone = new LayoutRowCollection(this.Capacity);

			foreach (LayoutRow rowLayout in this)
				clone.Add(rowLayout.Clone());

			return clone;
        }

        #endregion
    }
}
