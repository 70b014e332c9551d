/*
 * Exposes a read-only sequence by index and count; no member modifies it.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.SpreadBuilder
{
	internal interface INoRepeatList<T>:IEnumerable<T>
	{
		T this[int index] {get;}
		int Count{get;}
	}
}
