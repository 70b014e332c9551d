/*
 * A typed list of LineBox objects built on CollectionBase: the typed members pass straight to the
 * inner List, and OnValidate rejects any other kind of item.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
	internal class LineBoxCollection : CollectionBase
	{
		public LineBox this[int index]
		{
			get
			{
				return (LineBox) List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(LineBox value)
		{
			return List.Add(value);
		}

		public int IndexOf(LineBox value)
		{
			return List.IndexOf(value);
		}

		public void Insert(int index,LineBox value)
		{
			List.Insert(index,value);
		}

		public void Remove(LineBox value)
		{
			List.Remove(value);
		}

		public bool Contains(LineBox value)
		{
			return(List.Contains(value));
		}

		/// <summary>
		/// CollectionBase runs this check before adds, inserts, sets and removes made through List.
		/// A null value also fails the `is` test, so it throws as well.
		/// </summary>
		protected override void OnValidate(Object value)
		{
			if (!(value is LineBox))
				throw new ArgumentException("value must be of type LineBox.", nameof(value));
		}
	}
}
