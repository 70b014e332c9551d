/*
 * Wraps a list of areas that may hold either Range or MSApi.Range objects, converting the latter
 * to Range when read by index or by enumeration.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using MSApi = GrapeCity.SharpCells.MSApi;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells
{
	internal sealed class Areas : IEnumerable
	{
		#region Private Fields
		private IList areas;
		#endregion

		#region Internal Constructors
		internal Areas(IList areas)
		{
			this.areas = areas;
		}

		internal Areas(Range area)
		{
			areas = new object[] { area };
		}
		#endregion

		#region Public Properties
		public int Count
		{
			get
			{
				return areas.Count;
			}
		}

		/// <summary>
		/// Indexing is one-based, so this[1] returns the first stored area.
		/// </summary>
		public Range this[int index]
		{
			get
			{
				if (areas[index - 1] is Range)
					return (Range)areas[index - 1];
				MSApi.Range mnativeRange = (MSApi.Range)areas[index - 1];
				return new Range(mnativeRange);
			}
		}
		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new Enumerator(null, areas.GetEnumerator());
		}
		#endregion

		#region Enumerator
        /// <summary>
        /// Passes MoveNext and Reset to the inner enumerator and wraps each MSApi.Range item in a
        /// new Range. Repeated reads of Current for such an item therefore give different objects.
        /// </summary>
        private class Enumerator : IEnumerator
		{
			#region Private Fields
			private WorksheetData ws;
			private IEnumerator enumerator;
			#endregion

			#region Internal constructor
			public Enumerator(WorksheetData ws, IEnumerator enumerator)
			{
				this.ws = ws;
				this.enumerator = enumerator;
			}
			#endregion

			#region IEnumerator Members

			object IEnumerator.Current
			{
				get
				{
					if (enumerator.Current is Range)
						return enumerator.Current;
					return new Range((MSApi.Range)enumerator.Current);
				}
			}

			bool IEnumerator.MoveNext()
			{
				return enumerator.MoveNext();
			}

			void IEnumerator.Reset()
			{
				enumerator.Reset();
			}
			#endregion
		}
		#endregion
	}
}
