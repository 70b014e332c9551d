using System.Collections.ObjectModel;
using System.Collections;
using System.Collections.Generic;
using System;

namespace GrapeCity.QuaveRen.Export.Excel.Section.InternalC
{
	/// <summary>
	/// Provides a collection for items rendered by <see cref="PageSection"/> instances.
	/// </summary>
	internal class PageItemCollection : Collection<PageItem>
	{
		/// <summary>
		/// The dirty flag starts true so the first size query computes from the items; every Add
		/// and Remove sets it again.
		/// </summary>
		bool isTallestPageItemHeightDirty = true;
		PageItem lastPageItemAdded;
		float tallestPageItemHeight;
		float widestPageItemWidth;

		/// <summary>
		/// When the item is the last one added, it is removed and LastPageItemAdded is cleared.
		/// </summary>
		public void Remove(PageItem pi)
		{
			if (pi == this.LastPageItemAdded)
			{
				this.lastPageItemAdded = null;
				base.Items.Remove(pi);
			}
			else
			{
				base.Items.Remove(pi);
			}
			isTallestPageItemHeightDirty = true;
		}

		/// <summary>
		/// The return value is the index of the new item, which is always Count minus one after the
		/// add.
		/// </summary>
		public new int Add(PageItem value)
		{
			base.Items.Add(value);
			this.lastPageItemAdded = value;
			isTallestPageItemHeightDirty = true;
			return base.Items.Count - 1;
		}

		public new PageItem this[int index]
		{
			get { return base.Items[index]; }
		}

		public int Count
		{
			get { return this.Items.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return this.Items.GetEnumerator();
		}

		/// <summary>
		/// Provides a method to do explicit sorts on our collection of PageItem's
		/// so we can order them by location.
		/// </summary>
		/// <param name="comparer"></param>
		public void Sort(IComparer<PageItem> comparer)
		{
			((List<PageItem>)Items).Sort(comparer);
		}

		public PageItem LastPageItemAdded
		{
			get { return lastPageItemAdded; }
		}

		/// <summary>
		/// Width and height are both cached behind the single height-dirty flag, so either getter
		/// refreshes both values.
		/// </summary>
		public float WidestPageItemWidth
		{
			get
			{
				if (this.isTallestPageItemHeightDirty)
					this.CalculateSizes();

				return this.widestPageItemWidth;
			}
		}

		public float TallestPageItemHeight
		{
			get
			{
				if (isTallestPageItemHeightDirty)
					CalculateSizes();

				return tallestPageItemHeight;
			}
		}

		/// <summary>
		/// Back-colour items are skipped, so they never count toward the widest or tallest size. An
		/// empty collection yields zero for both.
		/// </summary>
		private void CalculateSizes()
		{
			float widestPageItemWidth = 0.0f;
			float tallestPageItemHeight = 0.0f;

			for (int i = 0; i < Items.Count; i++)
			{
				PageItem key = Items[i];

				// We only care about pageitems that have height or width.
				if (key.IsBackColor == false)
				{
					tallestPageItemHeight = Math.Max(tallestPageItemHeight, key.Bounds.Height);
					widestPageItemWidth = Math.Max(widestPageItemWidth, key.Bounds.Width);
				}
			}
			this.widestPageItemWidth = widestPageItemWidth;
			this.tallestPageItemHeight = tallestPageItemHeight;
			isTallestPageItemHeightDirty = false;
		}
	}
}
