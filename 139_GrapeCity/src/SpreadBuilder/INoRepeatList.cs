/*
 * Read-only view of T items offering indexing, a count and enumeration.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.SpreadBuilder
{
   internal interface INoRepeatList<T> : IEnumerable<T>
   {
      T this[int index] { get; }

      int Count { get; }
   }
}
