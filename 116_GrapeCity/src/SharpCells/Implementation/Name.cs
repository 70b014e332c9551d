/*
 * A defined name with its formula and visibility flag. It holds the shared name dictionary so it
 * can find its own position.
 */
using System;
using System.Collections;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.SharpCells.Implementation
{
	internal class Name
	{
		#region Private Fields

		private string theName;

		private IDictionary names;

		private Formula formula;

		private bool visible = true;

		#endregion

		#region Constructors

		public Name(IDictionary names)
		{
			this.names = names;
		}

		#endregion

		#region Public Properties

		public string TheName
		{
			get { return theName; }
			set { theName = value; }
		}

		public int Index
		{
			get
			{
				// Counts keys in the dictionary's enumeration order until one equals TheName,
				// returning -1 if none does.
				int num = 0;
				foreach (string name in this.names.Keys)
				{
					if (name == this.TheName)
						return num;
					++num;
				}
				return -1;
			}
		}

		public Formula Formula
		{
			get { return formula; }
			set { formula = value; }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }

		}
		#endregion
	}
}
