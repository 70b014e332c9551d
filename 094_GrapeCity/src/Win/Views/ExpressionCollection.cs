/*
 * Holds, in order, the ExpressionItem records made during a calculation, in an ArrayList.
 */
using System.Collections;

namespace GrapeCity.Win.Views
{
	internal class ExpressionCollection
	{
		public virtual ExpressionItem this[int index]
		{
			get
			{
				return (ExpressionItem)this._calcItems[index];
			}
			// Assigning null here is ignored, though Add accepts any item.
			set
			{
				if (value != null)
				{
					this._calcItems[index] = value;
				}
			}
		}
		public virtual int Count
		{
			get
			{
				return this._calcItems.Count;
			}
		}
		private ArrayList _calcItems = new ArrayList();
		public ExpressionCollection()
		{
		}
		public virtual void Add(ExpressionItem item)
		{
			this._calcItems.Add(item);
		}
		public virtual void Clear()
		{
			this._calcItems.Clear();
		}
	}
}
