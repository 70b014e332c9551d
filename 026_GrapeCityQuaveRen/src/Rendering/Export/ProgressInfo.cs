using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Rendering.Export
{
	/// <summary>
	/// Progress of an export, reported as each page is taken by the exporter: the page's number and
	/// whether it is the document's last. Written from the exports' calls.
	/// </summary>
	public sealed class ProgressInfo
	{
		public ProgressInfo(int pageNumber, bool isLastPage)
		{
			PageNumber = pageNumber;
			IsLastPage = isLastPage;
		}

		public int PageNumber { get; }

		public bool IsLastPage { get; }
	}

	public static class ProgressExtensions
	{
		/// <summary>
		/// Reports each item's progress to <paramref name="progress"/> when the item is pulled.
		/// </summary>
		public static IEnumerable<T> WithProgress<T>(this IEnumerable<T> items, IProgress<ProgressInfo> progress, Func<T, ProgressInfo> info)
		{
			foreach (var item in items)
			{
				progress.Report(info(item));
				yield return item;
			}
		}
	}
}
