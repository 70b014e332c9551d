using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	/// <summary>
	/// Represents the computed layout of a report.
	/// </summary>
	public interface ILayoutTree : IDisposable
	{
		/// <summary>
		/// Gets the master report.
		/// </summary>
		IReport MasterReport { get; }

		/// <summary>
		/// Gets the page by index.
		/// </summary>
		/// <param name="index">Page index.</param>
		ILayoutPage this[int index] { get; }

		/// <summary>
		/// Gets the pages.
		/// </summary>
		[Obsolete("Required lock with SyncRoot")]
		IEnumerable<ILayoutPage> Pages { get; }

		/// <summary>
		/// Gets the count of pages.
		/// </summary>
		int PageCount { get; }

		/// <summary>
		/// Gets the metadata of the layout.
		/// </summary>
		IMetadataDictionary MetadataDictionary { get; }

		/// <summary>
		/// Gets the object used to synchronize access to the pages.
		/// </summary>
		object SyncRoot { get; }
	}
}
