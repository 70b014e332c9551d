using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// A collection of StaticMember objects.
	/// </summary>
	[Serializable]
	public sealed class StaticMemberCollection : Collection<StaticMember>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StaticMemberCollection"/> class.
		/// </summary>
		public StaticMemberCollection()
		{
		}

		/// <summary>
		/// Adds the range.
		/// </summary>
		/// <param name="collection">The collection.</param>
		public void AddRange(IEnumerable<StaticMember> collection)
		{
			// A null batch is ignored rather than throwing, so callers can pass an optional
			// sequence directly.
			if (collection == null)
			{
				return;
			}

			foreach (var item in collection)
			{
				// Each item goes through Add, so any insert checks in Collection still apply per
				// item.
				this.Add(item);
			}
		}
	}
}
