using System.Drawing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;
using System;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using ChangeResult = GrapeCity.Viewer.Common.Model.Interactivity.ChangeResult;
using ChangeType = GrapeCity.Viewer.Common.Model.Interactivity.ChangeType;
using RenderingChangeResult = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ChangeResult;
using RenderingChangeType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ChangeType;
using ActionType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ActionType;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx.Base
{
	/// <summary>
	/// Implements a base class for document models holding RDLX document that support interactivity features: hitting and mouse event processing.
	/// </summary>
	internal abstract class InteractiveDocumentModel : BaseDocumentModelImpl, IInteractiveDocument
	{
		private const string BookmarksMap = ".Bookmarks";
		/// <summary>
		/// Returns a Layout Document.
		/// </summary>
		public abstract ILayoutTree LayoutTree { get; }

		/// <summary>
		///  Returns a HitTestInfo structure with data on an area and page hit by a pointer on a document.Args: X and Y in inches.
		/// </summary>
		public HitTestInfoBase HitTest(int pageIndex, float x, float y)
		{
			if(LayoutTree == null)
			{
				return HitTestInfoBase.Empty;
			}
			// The index is checked against the layout tree, not against this model's own page
			// count.
			if(pageIndex < 0 || pageIndex >= LayoutTree.PageCount)
			{
				throw new ArgumentException();
			}
			// Converts inches to twips, 1440 per inch, the unit the layout page hit test uses; x =
			// 0.5 becomes 720.
			PointF point = new PointF(x*1440, y * 1440);
			return new HitTestInfo(LayoutTree[pageIndex].HitTest(point), point);
		}

		/// <summary>
		/// Process action depends on HitTestInfo structure. Returns ChangeResult with changes and/or actions to be applied to a document model.
		/// Potentially can throw any exception depends on what action caused by OnClick processing.
		/// Note: Must call HitTest once before you may call several times this method. Do not pass new HitTestInfoBase obj. each time 
		/// </summary>
		public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
		{
			if(errorHandler == null)
			{
				throw new ArgumentNullException(nameof(errorHandler));
			}
			// Only hits produced by HitTest carry layout data; any other HitTestInfoBase,
			// including Empty, gives an empty result.
			HitTestInfo info = hitTest as HitTestInfo;
			if(info != null)
			{
				var ddrHiTestInfo = info.DdrHitTestInfo;
				// The stored point is already in twips and is truncated to whole twips for the
				// click. The click is always reported as a left button press.
				var changeResult = ddrHiTestInfo.ReportItem.OnClick(
					ddrHiTestInfo.ReportItem, (int) info.Point.X, (int) info.Point.Y,
					ddrHiTestInfo.InteractiveAreaId, GrapeCity.QuaveRen.Extensibility.Rendering.Components.MouseButton.Left);
				return ConvertChangeResult(changeResult, errorHandler);

					}
			return ChangeResult.Empty;
		}
		/// <summary>
		/// Determinies whether hit area contain tooltip and return a Tooltip text or null.
		/// </summary>
		/// <param name="hitTest">Hit test result, containing area info</param>
		/// <returns>A tooltip text or null if show tooltip flag is not set or hit area contain no tooltip text.</returns>
		public string GetTooltipText(HitTestInfoBase hitTest)
		{
			// Returns the layout data whether or not ShowTooltip is set, so callers should check
			// that flag themselves.
			return (hitTest as HitTestInfo)?.DdrHitTestInfo.Data;
		}

		private ChangeResult ConvertChangeResult(RenderingChangeResult changeResult, IErrorHandler errorHandler )
		{

			// Zero stands for no change; any rendering change type not listed below keeps it.
			ChangeType mappedChangeType = 0;

			switch (changeResult.ChangeType)
			{
				case RenderingChangeType.Relayout:
					mappedChangeType = ChangeType.Relayout;
					break;
				case RenderingChangeType.Repaint:
					mappedChangeType = ChangeType.Repaint;
					break;
				case RenderingChangeType.Action:
					mappedChangeType = ChangeType.Action;
					break;
				case RenderingChangeType.None:
				default:
					break;
			}

			if (mappedChangeType == ChangeType.Action)
			{
				IAction action = null;
				switch (changeResult.Action.ActionType)
				{
					case ActionType.BookmarkLink:
						action = CreateBookmarkAction(changeResult.Action.BookmarkLink, errorHandler);
						break;
					case ActionType.HyperLink:
						action = new HyperlinkAction(changeResult.Action.HyperLink);
						break;
					case ActionType.DrillThrough:
						action = CreateDrillthroughAction(changeResult.Action.Drillthrough, errorHandler);
						break;
					case ActionType.None:
					default:
						break;
				}
				// An action that could not be built, such as a missing bookmark or an unsupported
				// drill-through, is turned into an empty result instead of an Action change with
				// no action.
				if (action == null)
					return ChangeResult.Empty;
				return new ChangeResult(mappedChangeType, action);
			}
			return new ChangeResult(mappedChangeType, null);
		}

		private BookmarkAction CreateBookmarkAction(string bookmarkLink, IErrorHandler errorHandler)
		{
			if (LayoutTree is null)
			{
				return null;
			}
			if (LayoutTree.MetadataDictionary == null)
			{
				return null;
			}
			// Bookmarks sit in a nested dictionary under a fixed key; a missing or differently
			// typed entry is treated as not found.
			var bookmarks = LayoutTree.MetadataDictionary[BookmarksMap] as IMetadataDictionary;
			var entry = bookmarks?[bookmarkLink];
			// A missing bookmark is reported as a warning, not thrown, so the click is simply
			// ignored.
			if(entry?.LayoutArea == null)
			{
				var err = string.Format(Properties.Resources.Error_BookmarkNotFound, bookmarkLink);
				errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, err));
				return null;
			}

			// Layout page numbers start at 1, while the action uses a page index starting at 0.
			var pageIndex = entry.LayoutArea.Page.PageNumber - 1;
			var rect = new Rect(entry.LayoutArea.Left, entry.LayoutArea.Top, entry.LayoutArea.Width, entry.LayoutArea.Height);
			// Converts the bookmark area from twips back to inches, matching the units HitTest
			// takes; 1440 becomes 1.
			return new BookmarkAction(pageIndex, rect.Scale(1 / 1440d));
		}

		/// <summary>
		/// Drill-through is not supported at this level; derived models override this to provide
		/// it.
		/// </summary>
		protected virtual DrillthroughAction CreateDrillthroughAction(IDrillthrough drillthrough, IErrorHandler errorHandler)
		{
			return null;
		}

		internal class HitTestInfo : HitTestInfoBase
		{
			public HitTestInfo(GrapeCity.QuaveRen.Extensibility.Layout.HitTestInfo hitTestInfo, PointF point)
			{
				DdrHitTestInfo = hitTestInfo;
				AcceptsEvents = hitTestInfo.AcceptsEvents;
				Point = point;
				// Both plain tooltip areas and interactive tooltip areas show a tooltip.
				ShowTooltip = hitTestInfo.HitTestResult == HitTestResult.TooltipArea || hitTestInfo.HitTestResult == HitTestResult.TooltipInteractiveArea;
			}

			public GrapeCity.QuaveRen.Extensibility.Layout.HitTestInfo DdrHitTestInfo { get;private set; }

			public PointF Point { get; private set; }
		}
	}
}
