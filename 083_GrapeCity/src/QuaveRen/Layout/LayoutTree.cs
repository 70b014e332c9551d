/*
 * Collects laid-out pages and exposes them by zero-based index, with a lock shared by adding and
 * indexed reading. SetPages adds each page as it arrives from the sequence and, after each add,
 * sends the callback a LayoutState for that page. The file also has a helper that swaps a service
 * registration in a container, and a plain list type for the pages.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Layout
{
	internal sealed class LayoutTree : ILayoutTree
	{
		private readonly ItemCollection<ILayoutPage> _pages = new ItemCollection<ILayoutPage>();

		public LayoutTree(ReportLayoutState reportState)
		{
			State = reportState;
			MasterReport = reportState.Report;
			MetadataDictionary = reportState.Metadata;
			SyncRoot = new object();
		}

		public void SetPages(ITargetDevice targetDevice, IEnumerable<ILayoutPage> pages, LayoutNotificationCallback callback)
		{
			foreach (ILayoutPage page in pages)
			{
				lock (SyncRoot)
				{
					_pages.Add(page);
				}

				if (callback != null)
				{
					// Page numbers are taken as one-based, so page 3 is reported as index 2; the
					// callback runs outside the lock.
					callback(new LayoutState(this, targetDevice, page.PageNumber - 1));
				}
			}
		}

		/// <summary>
		/// Disposing the tree also disposes the report state given to the constructor.
		/// </summary>
		public void Dispose() => State.Dispose();
		public ReportLayoutState State { get; private set; }

		public IReport MasterReport { get; private set; }

		public ILayoutPage this[int index]
		{
			get
			{
				// An out-of-range index logs a warning and returns null instead of throwing.
				if (index < 0 || index >= PageCount)
				{
					DiagContext.Layout.TraceWarning("Invalid page index for this report");
					return null;
				}

				lock (SyncRoot)
				{
					return _pages[index];
				}
			}
		}

		public IEnumerable<ILayoutPage> Pages => _pages;

		public int PageCount => _pages.Count;

		public IMetadataDictionary MetadataDictionary { get; private set; }

		private object SyncRoot { get; set; }
	}

	internal static class ServiceContainerExt
	{
		public static void ReplaceService<T>(this Servicing.IServiceContainer container, T service)
		{
			// Any existing registration for T is removed first, so the container ends with the
			// given service under T.
			if (container.GetService(typeof(T)) != null)
			{
				DiagContext.Layout.TraceVerbose($"Replacing {typeof(T).Name} service");
				container.RemoveService(typeof(T));
			}
			container.AddService(typeof(T), service);
		}
	}

	internal sealed class ItemCollection<T> : List<T>, IItemCollection<T>
	{
	}
}
