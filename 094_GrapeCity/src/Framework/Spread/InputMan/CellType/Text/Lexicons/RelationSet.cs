/*
 * Stores directed links between arbitrary objects and answers neighbour queries over them.
 * RelationSet keeps IRelation items in an ArrayList. To walks from the given objects along each
 * link in its allowed direction, and Form walks the opposite way; both return each neighbour once,
 * in the order it was first found. Relation is a start/end/direction triple with no setters, and
 * StringPattern reports how many characters of a fixed text match at a given position.
 */
using System;
using System.Collections;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Text.Lexicons
{
	internal class RelationSet
	{
        /// <summary>
        /// Entries are kept in insertion order, and duplicates stay as separate entries; To and
        /// Form skip any entry that is not an IRelation.
        /// </summary>
        IList _relations = new ArrayList();
        protected IList Relations
        {
            get { return this._relations; }
        }

        public void Add(IRelation relation)
        {
            this.Relations.Add(relation);
        }

        public void Remove(IRelation relation)
		{
            // ArrayList.Remove removes only the first entry equal to the argument and does nothing
            // if there is none.
            Relations.Remove(relation);
		}

        /// <summary>
        /// get objects that could come from the relationship starting from specific objects
        /// </summary>
        /// <param name="starts">objects</param>
        /// <returns>target objects array</returns>
		public object[] To(object[] starts)
        {
            // Null or empty input gives a new empty array, never null.
            if (starts == null || starts.Length == 0)
            {
                return new object[] { };
            }

            ArrayList result = new ArrayList();
            for (int i = 0; i < starts.Length; i++)
            {
                for (int n = 0; n < this.Relations.Count; n++)
                {
                    IRelation relation = this.Relations[n] as IRelation;
                    if (relation != null)
                    {
                        // Normal and Bidirectional links are followed from start to end, and
                        // Reverse and Bidirectional links from end to start. Example: with A→B
                        // Normal and C→A Reverse, To({A}) yields B from the first link and C from
                        // the second.
                        if (relation.Direction == RelationDirections.Normal || relation.Direction == RelationDirections.Bidirectional)
                        {
                            // == on object compares references, so a link matches only the very
                            // same instance (two boxed equal values do not match). Contains, by
                            // contrast, uses Equals to keep duplicates out of the result.
                            if (relation.Start == starts[i] && !result.Contains(relation.End))
                            {
                                result.Add(relation.End);
                            }
                        }

                        if (relation.Direction == RelationDirections.Reverse || relation.Direction == RelationDirections.Bidirectional)
                        {
                            if (relation.End == starts[i] && !result.Contains(relation.Start))
                            {
                                result.Add(relation.Start);
                            }
                        }
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// get objects from that the relationship ends with specific objects
        /// </summary>
        /// <param name="ends">objects</param>
        /// <returns>form objects array</returns>
		public object[] Form(object[] ends)
        {
            if (ends == null || ends.Length == 0)
            {
                return new object[] { };
            }

            ArrayList result = new ArrayList();
            for (int i = 0; i < ends.Length; i++)
            {
                for (int n = 0; n < this.Relations.Count; n++)
                {
                    IRelation relation = this.Relations[n] as IRelation;
                    if (relation != null)
                    {
                        // This mirrors To: Reverse and Bidirectional links match at their start
                        // and yield their end, while Normal and Bidirectional links match at their
                        // end and yield their start. With A→B Normal, Form({B}) yields A.
                        if (relation.Direction == RelationDirections.Reverse || relation.Direction == RelationDirections.Bidirectional)
                        {
                            if (relation.Start == ends[i] && !result.Contains(relation.End))
                            {
                                result.Add(relation.End);
                            }
                        }

                        if (relation.Direction == RelationDirections.Normal || relation.Direction == RelationDirections.Bidirectional)
                        {
                            if (relation.End == ends[i] && !result.Contains(relation.Start))
                            {
                                result.Add(relation.Start);
                            }
                        }
                    }
                }
            }

            return result.ToArray();
        }
	}

	internal class Relation : IRelation
	{

		private object _start;
		private object _end;
		private RelationDirections _direction;

        /// <summary>
        /// Direction defaults to Normal when none is given.
        /// </summary>
        public Relation(Object start, Object end)
            : this(start, end, RelationDirections.Normal)
		{
		}

		public Relation(Object start, Object end, RelationDirections direction)
		{
			this._start = start;
			this._end = end;
			this._direction = direction;
		}

		public object Start
		{
			get
			{
				return this._start;
			}
		}

		public object End
		{
			get
			{
				return this._end;
			}
		}

		public RelationDirections Direction
		{
			get
			{
				return this._direction;
			}
		}
	}

	internal class StringPattern : IPattern
	{
		private string _text;

		public StringPattern(string text)
		{
			// An empty pattern is rejected, so a successful Match always returns a positive
			// length.
			if(text == null || text.Length == 0)
			{
				throw new ArgumentException();
			}

			_text = text;
		}
		/// <summary>
		/// Returns the pattern length when text holds the pattern at startIndex, else 0, so 0 means
		/// no match. Example: pattern "ab" on "xabc" returns 2 at index 1, and 0 at index 3 because
		/// 3 + 2 exceeds 4.
		/// </summary>
		public int Match(string text, int startIndex)
		{
			if(text == null)
			{
				return 0;
			}
			// Stops a comparison from running past the end of text.
			if(startIndex + _text.Length > text.Length)
			{
				return 0;
			}

			if(string.Compare(text, startIndex, _text, 0, _text.Length) != 0)
			{
				return 0;
			}

			return _text.Length;
		}
	}
}
