/*
 * Handles the interactive side of a laid-out report: it maps a page point to a layout-tree hit,
 * turns a click on that hit into a viewer change result, and reads tooltip text. HitTest converts
 * viewer coordinates from inches to twips and wraps the layout result in the nested HitTestInfo,
 * which ProcessOnClick and GetTooltipText later unwrap. Any other HitTestInfoBase gets an empty
 * result or null. Click results are translated from the rendering ChangeType and action into the
 * viewer's own types. Bookmarks are resolved through the layout tree's metadata, and drillthrough
 * is left to subclasses.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Viewer.Wpf;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;
using ChangeResult = GrapeCity.Viewer.Common.Model.Interactivity.ChangeResult;
using ChangeType = GrapeCity.Viewer.Common.Model.Interactivity.ChangeType;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx.Base
{
	internal abstract class InteractiveDocumentModel : BaseDocumentModelImpl, IInteractiveDocument
	{
		/// <summary>
		/// Key of the metadata entry that maps bookmark names to their layout targets.
		/// </summary>
		private const string BookmarksMap = ".Bookmarks";

		#region Protected things we need with specific implementation

		/// <summary>
		/// Null while the layout is still loading; HitTest and CreateBookmarkAction treat that as
		/// nothing to hit or jump to.
		/// </summary>
		public abstract ILayoutTree LayoutTree { get; }
		#endregion

		#region Methods
		#region Hit test

		public HitTestInfoBase HitTest(int pageIndex, float x, float y)
		{
			// We should return empty result when DDR is not yet loaded(requesting  DDR asynchronously)
			if (LayoutTree == null)
			{
				return HitTestInfoBase.Empty;
			}

			// Checked only after the null test, so an out-of-range page throws only once a layout
			// is present.
			if (pageIndex < 0 || pageIndex >= LayoutTree.PageCount)
			{
				throw new ArgumentException();
			}

			// At 1440 twips per inch, x = 0.5 and y = 2 become (720, 2880), the unit the layout
			// tree hit-tests in.
			var p = new PointFEx(x * 1440, y * 1440);
			var ht = LayoutTree[pageIndex].HitTest(p);

			return new HitTestInfo( ht, p );
		}

		#endregion

		#region Actions

		public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
		{
			if (errorHandler == null)
			{
				throw new ArgumentNullException("errorHandler");
			}

			if (hitTest is HitTestInfo)
			{
				var info = (HitTestInfo)hitTest;
				var hit = info.DdrHitTestInfo;
				var reportItem = hit.ReportItem;
				// The twip point is truncated to whole twips, so 720.6 becomes 720, and passed to
				// the item's click handler together with the hit's interactive area.
				var ddrResult = reportItem.OnClick(reportItem, (int)info.Point.X, (int)info.Point.Y, info.DdrHitTestInfo.InteractiveAreaId, MouseButton.Primary);
				var r = ConvertChangeResult(ddrResult, errorHandler);
				return r;
			}

			return ChangeResult.Empty; ;
		}

		/// <summary>
		/// Returns the hit's Data string whether or not ShowTooltip is set; the caller decides from
		/// ShowTooltip whether to display it.
		/// </summary>
		public string GetTooltipText(HitTestInfoBase hitTest)
		{
			if (hitTest is HitTestInfo)
			{
				var info = (HitTestInfo)hitTest;
				return info.DdrHitTestInfo.Data;
			}
			return null;
		}


		#endregion

		#region Private helpers

		private ChangeResult ConvertChangeResult(GrapeCity.QuaveRen.Extensibility.Rendering.Components.ChangeResult changeResult, IErrorHandler errorHandler)
		{
			// Change types not listed below fall back to None and give a result without an action.
			var result = ChangeType.None;
			switch (changeResult.ChangeType)
			{
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.ChangeType.Relayout: result = ChangeType.Relayout; break;
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.ChangeType.Repaint: result = ChangeType.Repaint; break;
				case GrapeCity.QuaveRen.Extensibility.Rendering.Components.ChangeType.Action: result = ChangeType.Action; break;
				default: break;
			}

			if (result == ChangeType.Action)
			{
				IAction action = null;
				switch (changeResult.Action.ActionType)
				{
					case GrapeCity.QuaveRen.Extensibility.Rendering.Components.ActionType.BookmarkLink: action = CreateBookmarkAction(changeResult.Action.BookmarkLink, errorHandler); break;
					case GrapeCity.QuaveRen.Extensibility.Rendering.Components.ActionType.JumpToUrl: action = new HyperlinkAction(changeResult.Action.HyperLink); break;
					case GrapeCity.QuaveRen.Extensibility.Rendering.Components.ActionType.Drillthrough: action = CreateDrillthroughAction(changeResult.Action.Drillthrough, errorHandler); break;
					default: break;
				}

				// An action that could not be built, such as an unresolved bookmark or the base
				// class's null drillthrough, collapses the whole result to Empty rather than an
				// Action without a payload.
				if (action == null)
				{
					return ChangeResult.Empty;
				}

				return new ChangeResult(result, action);
			}
			else
			{
				return new ChangeResult(result, null);
			}
		}

		private BookmarkAction CreateBookmarkAction(string bookmarkLink, IErrorHandler errorHandler)
		{
			if (LayoutTree == null)
				return null;
			if (LayoutTree.MetadataDictionary == null)
				return null;

			var map = LayoutTree.MetadataDictionary[BookmarksMap] as GrapeCity.QuaveRen.Extensibility.Rendering.Components.IMetadataDictionary;
			if (map != null)
			{
				var value = map[bookmarkLink];
				if (value != null && value.LayoutArea != null)
				{
					// PageNumber is 1-based, so a target on page 3 gives page index 2.
					var pageIndex = value.LayoutArea.Page.PageNumber - 1;
					var bounds = new Rect(value.LayoutArea.Left, value.LayoutArea.Top, value.LayoutArea.Width, value.LayoutArea.Height);
					return new BookmarkAction(pageIndex, bounds.Scale(1 / 1440.0)); // The values are in twips
				}
			}

			// Only a name missing from the map is reported, as a warning; a missing tree or
			// metadata returns null without a message.
			var s = String.Format(WpfResources.Error_BookmarkNotFound, bookmarkLink);
			errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, s));
			return null;
		}

		/// <summary>
		/// Returns null here, so drillthrough clicks end as ChangeResult.Empty unless a derived
		/// model overrides this.
		/// </summary>
		protected virtual DrillthroughAction CreateDrillthroughAction(IDrillthrough drillthrough, IErrorHandler errorHandler)
		{
			return null;
		}

		#region Helpers

		internal class HitTestInfo : HitTestInfoBase
		{
			public HitTestInfo(GrapeCity.QuaveRen.Extensibility.Layout.HitTestInfo hitTestInfo, PointFEx point)
			{
				DdrHitTestInfo = hitTestInfo;
				AcceptsEvents = hitTestInfo.AcceptsEvents;
				Point = point;
				// Tooltips are offered both for pure tooltip hits and for content that also
				// carries a tooltip.
				this.ShowTooltip = hitTestInfo.HitTestResult == Extensibility.Layout.HitTestResult.Tooltip || hitTestInfo.HitTestResult == Extensibility.Layout.HitTestResult.ContentWithTooltip;
			}

			public GrapeCity.QuaveRen.Extensibility.Layout.HitTestInfo DdrHitTestInfo { get; private set; }

			public PointFEx Point { get; private set; }
		}

		#endregion
		#endregion
		#endregion
	}
}
