/*
 * Keeps formula objects without duplicates, in insertion order. The backing list is created only
 * on the first add or enumeration, so Count reports zero for an untouched list.
 */
using System;
using System.Collections;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// Represents a list of distinct formulas with 3D references.
	/// </summary>
	internal class Formulas3dList: ICloneable, IEnumerable
	{
		private ArrayList formulas;

		public Formulas3dList()
		{

		}

		public void Add(object formula)
		{
			if (formulas == null) { formulas= new ArrayList(); }
			// Contains compares with Equals, so the formula type's equality decides what counts as
			// a duplicate; a repeated add is ignored.
			if (!formulas.Contains(formula)) { formulas.Add(formula); }
		}

		public int Count
		{
			get
			{
				if (formulas == null) { return 0; }
				return formulas.Count;
			}
		}

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		public Formulas3dList Clone()
		{
			Formulas3dList list= new Formulas3dList();
			// The copy is shallow: both lists share the formula objects, but later adds to one do
			// not reach the other.
			if (formulas != null) list.formulas= (System.Collections.ArrayList)formulas.Clone();
			return list;
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public IEnumerator GetEnumerator()
		{
			if (formulas == null) { formulas= new ArrayList(); }
			return formulas.GetEnumerator();
		}
	}
}
