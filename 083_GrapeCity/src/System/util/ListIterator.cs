/*
 * Walks an ArrayList by position, keeping cursor as the next index and lastRet as the last
 * returned one, or -1 when Remove is not allowed.
 */
using System.Collections;
using System;

namespace System.util
{
	/// <summary>
	/// An iterator over an array.
	/// </summary>
	internal class ListIterator
	{
		private ArrayList col;
		private int cursor = 0, lastRet=-1;
		public ListIterator(ArrayList col)
		{
			this.col=col;
		}
		public bool HasNext()
		{
			return cursor!=col.Count;
		}
		public object Next()
		{
			object res=col[cursor];
			lastRet=cursor++;
			return res;
		}
		public object Previous()
		{
			int i = cursor-1;
			object o=col[i];
			cursor=lastRet=i;
			return o;
		}
		public void Remove()
		{
			if (lastRet==-1)
				throw new InvalidOperationException();
			col.RemoveAt(lastRet);
			// After Next, lastRet is cursor-1, so the removal shifts cursor back; after Previous
			// they are equal and cursor stays.
			if (lastRet<cursor)
				cursor--;
			lastRet=-1;
		}
	}
}
