/*
 * Serializable list of StaticMember items whose AddRange appends each item through Add and ignores
 * a null sequence.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class StaticMemberCollection : Collection<StaticMember>
	{
		public StaticMemberCollection()
		{
		}

		public void AddRange(IEnumerable<StaticMember> collection)
		{
			if (collection == null)
				return;
			foreach (var i in collection)
				Add(i);
		}
	}
}
