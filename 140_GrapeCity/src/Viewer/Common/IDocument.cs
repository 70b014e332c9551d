using System;
using System.Collections.Generic;
using GrapeCity.Viewer.Common.Model.Interactivity;

namespace GrapeCity.Viewer.Common
{
	/// <summary>
	/// Loading state of a long running asynchronous operation.
	/// </summary>
	public enum LoadState
	{
		/// <summary>
		/// The operation has not yet been started.
		/// </summary>
		NotStarted,

		/// <summary>
		/// The operation is in progress.
		/// </summary>
		InProgress,

		/// <summary>
		/// The operation has completed successfully.
		/// </summary>
		Completed,

		/// <summary>
		/// Currently cancelling the outstanding operation.
		/// </summary>
		Cancelling,

		/// <summary>
		/// The operation has been cancelled.
		/// </summary>
		Cancelled,

		/// <summary>
		/// The operation has failed because of a failure.
		/// </summary>
		Error
	}
}

namespace GrapeCity.Viewer.Common.Model
{
	/// <summary>
	/// Service that handles errors that occured in a lengthy asynchronous operation.
	/// </summary>
	public interface IErrorHandler
	{
		/// <summary>
		/// Handles an error given as an exception.
		/// </summary>
		void HandleError(Exception exception);
		/// <summary>
		/// Handles an error given as error information.
		/// </summary>
		void HandleError(ErrorInfo error);
	}

	/// <summary>
	/// Consumer of report documents.
	/// </summary>
	public interface IDocumentConsumer : IErrorHandler
	{
		/// <summary>
		/// Gets or sets the document being consumed.
		/// </summary>
		DocumentModel Document { get; set; }

		/// <summary>
		/// Gets or sets the value indicating whether waiting message must be shown.
		/// </summary>
		bool ShowWaitMessage { get; set; }
	}

	/// <summary>
	/// Interface for documents used in the viewer.
	/// </summary>
	public interface IPageDocument
	{
		/// <summary>
		/// Gets amount of pages in a document or null if unknown.
		/// </summary>
		int? PageCount { get; }

		/// <summary>
		/// Gets the page at the given zero-based index; when PageCount is null the upper bound is
		/// not yet known.
		/// </summary>
		DocumentModel.IPage GetPage(int pageIndex);
	}

	/// <summary>
	/// Defines document that supports find functionality.
	/// </summary>
	public interface ISearchableDocument
	{
		/// <summary>
		/// Gets or sets the result of search that will be highlighted.
		/// </summary>
		SearchResult HighlightSearchResult { get; set; }

		/// <summary>
		/// Gets or sets the result of search that will be notified about.
		/// </summary>
		SearchResult NotifySearchResult { get; set; }

		/// <summary>
		/// Gets results of search with specified options matching (but not including) given start item.
		/// </summary>
		/// <param name="options">The options.</param>
		/// <param name="startFrom">The start item or null to search from beginning.</param>
		/// <returns>The search results.</returns>
		IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom);

		/// <summary>
		/// Gets the text of search result item.
		/// </summary>
		/// <param name="result">The search result.</param>
		/// <returns>System.String.</returns>
		string GetItemText(SearchResult result);
	}

	/// <summary>
	/// Defines document that supports selection functionality.
	/// </summary>
	public interface ISelectableDocument
	{
		/// <summary>
		/// Selects the items by coordinates.
		/// </summary>
		/// <param name="pageIndex">Index of the page.</param>
		/// <param name="frame">The frame.</param>
		/// <param name="append">if set to <c>true</c> appends to the selections.</param>
		void SelectItems(int pageIndex, Rect frame, bool append);

		/// <summary>
		/// Clears selected items.
		/// </summary>
		void ClearSelection();

		/// <summary>
		/// Gets current selection.
		/// </summary>
		DocumentSelection CurrentSelection { get; }
	}

	/// <summary>
	/// Flag used to define how to process mouse events on the viewer
	/// </summary>
	public enum MouseMode
	{
		/// <summary>
		/// Pan using the left mouse button
		/// </summary>
		[Obsolete("Use Pan instead", true)]
		Default,

		/// <summary>
		/// Pan using the left mouse button
		/// </summary>
		Pan,
		/// <summary>
		/// Snapshot using the left mouse button, highlights document features (currently links, bookmarks and tocs)
		/// and shows tooltips for them.
		/// </summary>
		Snapshot,

		/// <summary>
		/// Copy select using the left mouse button, highlights document features (currently plain text)
		/// and selects them.
		/// </summary>
		CopySelect
	}

	/// <summary>
	/// Flag used to define which sidebar tabs should be visible
	/// </summary>
	[Flags]
	public enum SidebarTabs
	{
		/// <summary>
		/// Table of contents.
		/// </summary>
		Toc = 0x01,
		/// <summary>
		/// Thumbnails.
		/// </summary>
		Thumbs = 0x02,
		/// <summary>
		/// Search results. 
		/// </summary>
		Search = 0x04,
		/// <summary>
		/// Parameters.
		/// </summary>
		Parameters = 0x08,
	}

	/// <summary>
	/// Flag used to define scrolling mode
	/// </summary>
	public enum ScrollingMode
	{
		/// <summary>
		/// Continuous scrolling.
		/// </summary>
		Continuous,
		/// <summary>
		/// Facilitates navigating between pages.
		/// </summary>
		Paged
	}

	/// <summary>
	/// Defines how pages are arranged in the view.
	/// </summary>
	public enum ViewType
	{
		/// <summary>
		/// One page at a time.
		/// </summary>
		SinglePage,
		/// <summary>
		/// Several pages at once.
		/// </summary>
		MultiPage,
		/// <summary>
		/// Pages one after another in a continuous strip.
		/// </summary>
		Continuous
	}
	/// <summary>
	/// Flag used to define touch state
	/// </summary>
	public enum TouchMode
	{
		/// <summary>
		/// Touch mode is on; this is the zero value, so an unset field means touch mode is on.
		/// </summary>
		True = 0,
		/// <summary>
		/// Touch mode is off.
		/// </summary>
		False,
		/// <summary>
		/// Touch mode is chosen automatically.
		/// </summary>
		Auto
	}

	/// <summary>
	/// Flag used to define touch mode button visibility state
	/// </summary>
	public enum TouchModeButtonVisibility
	{
		/// <summary>
		/// Always hidden.
		/// </summary>
		Hidden,
		/// <summary>
		/// Visible in touch mode only.
		/// </summary>
		Auto
	}

	/// <summary>
	/// Defines UI theme.
	/// </summary>
	public enum UITheme
	{
		/// <summary>
		/// Classic look.
		/// </summary>
		Classic,
		/// <summary>
		/// Modern look.
		/// </summary>
		Modern
	}
}
