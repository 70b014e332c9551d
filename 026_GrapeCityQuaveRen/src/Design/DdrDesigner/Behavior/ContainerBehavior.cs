/*
 * Handles mouse, drag-and-drop and arrow-key input for a report control that holds other report
 * items. A mouse press stores the start point in TrackingInfo. While the adorner window has mouse
 * capture, each move clamps the cursor to the glyph bounds and draws a rubber band on the
 * decoration layer; release then either creates the current toolbox item over that area or selects
 * the child items it touches. Arrow keys move the selected children, or resize them with Shift,
 * inside one designer transaction. The step is grid spacing, a small per-unit step, or a shorter
 * distance found from snap lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using DataDynamics.Globalization;
using System.Diagnostics;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.Decoration;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	/// <summary>Defines the behavior of a report control that can contain other report controls.</summary>
	public class ContainerBehavior : DefaultControlBehavior
	{
		/// <summary>
		/// Passed to DecorationLayer.ClearWithTimeout after snap lines are painted for an arrow-key
		/// step, so they stay visible for that timeout before the layer clears.
		/// </summary>
		const int SnapLinesDelay = 1000;

		/// <summary>Handles the mouse down events for the current report control.</summary>
		/// <param name="glyph">The glyph associated with the current component.</param>
		/// <param name="button">One of the <see cref="T:System.Windows.Forms.MouseButtons" /> values.</param>
		/// <param name="mouseLoc">The location of the mouse.</param>
		public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
		{
			base.OnMouseDown(glyph, button, mouseLoc);
			// A fresh TrackingInfo makes mouseLoc the fixed start Point of a drag; OnMouseMove
			// updates LastLocation and OnMouseUp compares the two.
			TrackingInfo = new MouseTrackingInfo(mouseLoc);
			return true;
			
		}

		/// <summary>Handles the mouse move events for the current report controls.</summary>
		/// <param name="glyph">The glyph associated with the current component.</param>
		/// <param name="button">One of the <see cref="T:System.Windows.Forms.MouseButtons" /> values.</param>
		/// <param name="mouseLoc">The location of the mouse.</param>
		public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLoc)
		{
			// Only a plain surface drag (tracked move, no resize, no drag-drop running) draws a
			// rubber band; anything else goes to the base behavior.
			if (IsTrackingSurfaceDrag)
			{
				var behaviorService = GetBehaviorService(glyph);
				// Without mouse capture on the adorner window the move is not part of this drag,
				// so it falls through to the base handler.
				if (behaviorService != null && behaviorService.AdornerWindowControl.Capture)
				{
					bool isToolBoxItemSelected = behaviorService.CurrentToolboxItem != null;

					// The resolved type is the registered report item whose type full name and
					// assembly full name match the toolbox item; DrawRubberBand uses it to draw a
					// line instead of a rectangle for Line.
					TypeResolver typeResolver = GlobalServices.Instance.GetService(typeof(TypeResolver)) as TypeResolver;
					Type reportItemType = null;
					if (isToolBoxItemSelected)
					{
						DefaultControlBehavior.ClearShadows(glyph.Component, true);
						reportItemType = typeResolver.GetReportItem(itemInfo => itemInfo.Type.FullName == behaviorService.CurrentToolboxItem.TypeName && itemInfo.Type.Assembly.FullName == behaviorService.CurrentToolboxItem.AssemblyName.FullName);
					}
					// Clearing on every move leaves only the current rubber band visible, not a
					// trail of old ones.
					ClearDecorationLayer(glyph.Component);
					// Clamps the cursor into the glyph; for bounds (10,10)-(110,60) a cursor at
					// (150,5) becomes (110,10).
					TrackingInfo.LastLocation = GetNewLocation(glyph, mouseLoc);
					DrawRubberBand(glyph, reportItemType);

					if (isToolBoxItemSelected)
					{
						Rectangle r = Utils.Normalize(GetRubberRect());
						// The shadow previews the area the new toolbox item would occupy.
						Glyph.DrawShadow(glyph.Component, r);
					}
					return true;
				}
			}
			return base.OnMouseMove(glyph, button, mouseLoc);
		}

		/// <summary>Handles the mouse up events for the current report control.</summary>
		/// <param name="glyph">The glyph associated with the current component.</param>
		/// <param name="button">One of the <see cref="T:System.Windows.Forms.MouseButtons" /> values.</param>
		public override bool OnMouseUp(Glyph glyph, MouseButtons button)
		{
			if (IsTrackingSurfaceDrag)
			{
				// A click without movement leaves LastLocation equal to Point, so no item is
				// created and the selection is left as it is.
				if (TrackingInfo.Point != TrackingInfo.LastLocation)
				{
					var behaviorService = GetBehaviorService(glyph);
					if (behaviorService != null && behaviorService.CurrentToolboxItem != null)
					{
						DefaultControlBehavior.ClearShadows(glyph.Component, true);
					}
					ClearDecorationLayer(glyph.Component);
					UpdateSelection(glyph);
				}
			}
			return base.OnMouseUp(glyph, button);
		}

		/// <summary>
		/// do drag-drop over report controls surface
		/// </summary>
        public override void OnDragOver(Glyph glyph, DragEventArgs e)
		{
			var reportDesigner = glyph?.ComponentDesigner as IReportItemContainerDesigner;
			// Drops are only filtered during a tracked move with a container designer; otherwise
			// the base behavior decides the effect.
			if(!TrackingInfo.TrackMove || glyph == null ||
				e == null || e.Data == null || reportDesigner == null)
			{
				base.OnDragOver(glyph, e);
				return;
			}

			var dragDropInfo = new DragDropInfo(this, glyph, e, false);

			// Only dragged glyphs or a report-item navigator are checked here; any other dragged
			// data goes to the base handler untouched.
			if((dragDropInfo.Glyphs != null && dragDropInfo.Glyphs.Count > 0)
					|| (dragDropInfo.DataObjectNavigator != null 
					&& dragDropInfo.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportItem))
			{
				if(dragDropInfo.Glyphs != null)
				{
					// One glyph the container cannot accept rejects the whole drop; the effect
					// becomes None and the base handler is skipped.
					foreach(Glyph g in dragDropInfo.Glyphs)
					{
						if(g.Component == null || reportDesigner.Designers == null
							|| !reportDesigner.Designers.CanAccept(g.Component as ReportItem))
						{
							e.Effect = DragDropEffects.None;
							return;
						}
					}
				}
				else if(reportDesigner.Designers == null || !reportDesigner.Designers.CanAccept(dragDropInfo.DataObjectNavigator.ObjectType))
				{
					e.Effect = DragDropEffects.None;
					return;
				}
			}

			base.OnDragOver(glyph, e);
		}

		/// <summary>
		/// Gets the step used to move or resize an item when snapping is off.
		/// </summary>
		static Length GetNoSnapDelta(ReportComponentDesigner componentDesigner)
		{
			// The step depends on the global design units. With System units the conversion
			// service's default unit picks 0.01in for inches and 0.01cm for anything else. An
			// unlisted unit gives Length.Empty.
			switch(Globals.DesignUnits)
			{
				case MeasurementUnits.Inches:
					return new Length("0.01in");

				case MeasurementUnits.Metric:
					return new Length("0.01cm");

				case MeasurementUnits.Point:
					return new Length("1pt");

				case MeasurementUnits.System:
				{
					Length.Unit lu = componentDesigner.ConversionService.DefaultLengthUnit;
					switch(lu)
					{
						case Length.Unit.Inches:
							return new Length("0.01in");

						default:
							return new Length("0.01cm");
					}
				}

				default:
					return Length.Empty;
			}
		}

		/// <summary>Handles the key down events for the current report control.</summary>
		/// <param name="glyph">The Glyph associated with the current item.</param>
		/// <param name="e">The <see cref="T:System.Windows.Forms.KeyEventArgs" /> associated with the event.</param>
		public override void OnKeyDown(Glyph glyph, KeyEventArgs e)
		{
			// Each guard below hands the key to the base behavior when the site, designer, host or
			// composite designer is unavailable.
			if(glyph == null || glyph.Component == null || glyph.Component.Site == null)
			{
				base.OnKeyDown(glyph, e);
				return;
			}

			ReportComponentDesigner currentDesigner = glyph.ComponentDesigner as ReportComponentDesigner;
			if(currentDesigner == null)
			{
				base.OnKeyDown(glyph, e);
				return;
			}

			IDesignerHost host = glyph.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if(host == null)
			{
				base.OnKeyDown(glyph, e);
				return;
			}

			IReportItemCompositeDesigner compositeDesigner = glyph.ComponentDesigner as IReportItemCompositeDesigner;
			if(compositeDesigner == null)
			{
				base.OnKeyDown(glyph, e);
				return;
			}

			Keys keyCode = e.KeyCode;
			// With nothing selected, every key goes to the base behavior.
			if(currentDesigner.SelectionService.SelectionCount != 0)
			{
				switch(keyCode)
				{
					case Keys.Left:
					case Keys.Right:
					case Keys.Up:
					case Keys.Down:
						break;
					default:
						base.OnKeyDown(glyph, e);
						return;
				}

				bool isShiftPressed = (e.Modifiers & Keys.Shift) == Keys.Shift;
				// Holding Control turns off both kinds of snapping. snapToGrid is also true when
				// only snap-to-lines is on, so grid spacing becomes the starting step that snap
				// lines may shorten. For example, grid on with Control held gives snapToGrid false
				// and increment from GetNoSnapDelta.
				bool snapToLines = Utils.GetSnapToLines(glyph.Component) && !((e.Modifiers & Keys.Control) == Keys.Control);
				bool snapToGrid = (Utils.GetSnapToGrid(glyph.Component) || Utils.GetSnapToLines(glyph.Component)) && !((e.Modifiers & Keys.Control) == Keys.Control);
				Length increment = snapToGrid ? currentDesigner.ReportDesigner.GridSpacing : GetNoSnapDelta(currentDesigner);

				// All moves and resizes share one transaction, and EndTransaction in finally
				// closes it even if one of them throws.
				currentDesigner.StartTransaction();
				try
				{
					// Keeps only the selected items whose designers this composite designer
					// contains; the query is lazy and is evaluated again by Any and by the loop
					// below.
					IEnumerable<ReportItem> reportItems = currentDesigner.SelectionService.GetSelectedComponents().OfType<ReportItem>().Where(reportItem => compositeDesigner.Contains(host.GetDesigner(reportItem) as ReportItemDesigner));
					if(reportItems.Any())
					{
						if(snapToLines)
						{
							DecorationLayer decorationLayer = glyph.Component.Site.GetService(typeof(DecorationLayer)) as DecorationLayer;
							// DoSnapToLines may replace the step with a shorter snap-line
							// distance, and through ref it resets snapToGrid to whether the grid
							// step still applies.
							increment = DoSnapToLines(glyph, reportItems, increment, keyCode, isShiftPressed, host, decorationLayer, currentDesigner.ConversionService, Utils.GetSnapToGrid(glyph.Component), ref snapToGrid);
						}
						if(increment.ToTwips() > 0)
						{
							foreach(ReportItem reportItem in reportItems)
							{
								// Items on a locked layer are skipped with a trace warning, while
								// the others still move.
								if(Behavior.GetDesignerLock(reportItem))
								{
									Trace.TraceWarning($"Try to move item {reportItem.Name} from locked layer");
									continue;
								}
								ReportItemDesigner designer = host.GetDesigner(reportItem) as ReportItemDesigner;
								// Under snap-to-lines a line is moved and then its end point is
								// reset as well, even without Shift.
								bool isLine = snapToLines && designer is LineDesigner;
								if(!isShiftPressed)
								{
									DesignPoint point = DoMove(keyCode, increment, reportItem, currentDesigner.ConversionService, snapToGrid);
									point = Utils.RestrictAtMaxLocation(point, designer.MaximalLocation);
									SetLocation(reportItem, designer, point, glyph);
								}
								if(isShiftPressed || isLine)
								{
									DesignSize size = DoResize(keyCode, increment, reportItem, currentDesigner.ConversionService, snapToGrid);
									size = Utils.RestrictAtMaxSize(designer as ReportComponentDesigner, size, designer.MaximalSize);
									SetSize(reportItem, designer, size, glyph);
								}
							}
						}
						// Marked handled whenever there were contained selected items, even if the
						// step was not positive and nothing changed.
						e.Handled = true;
					}
				}
				finally
				{
					currentDesigner.EndTransaction();
				}
			}
			else
			{
				base.OnKeyDown(glyph, e);
			}
		}
	
		static Length DoSnapToLines(Glyph glyphContainer, IEnumerable<ReportItem> items,Length originalDelta, Keys keyCode, bool resize, IDesignerHost host, DecorationLayer decorationLayer, ConversionService conversionService, bool snapToGrid, ref bool shouldApplySnapToGrid)
		{
			SnapConversionContext context = new SnapConversionContext();
			context.glyphContainer = glyphContainer;
			context.conversionService = conversionService;

			// Filtering with an empty delta drops items that are already at zero width or height
			// for a shrinking key; if none remain, the original step is used unchanged.
			if(resize)
				items = ExcludeNegativeResize(items, keyCode, SizeF.Empty);
			if(!items.Any())
			{
				return originalDelta;
			}

			if(decorationLayer != null)
				decorationLayer.Clear();

			// A unit vector in the key direction; the surface returns the snapped offset for that
			// step.
			SizeF delta = SizeF.Empty;
			switch(keyCode & Keys.KeyCode)
			{
				case Keys.Right:
					delta = new SizeF(1, 0);
					break;
				case Keys.Left:
					delta = new SizeF(-1, 0);
					break;
				case Keys.Down:
					delta = new SizeF(0, 1);
					break;
				case Keys.Up:
					delta = new SizeF(0, -1);
					break;
			}

			const float epsilon = .001f;

			// A move drags whole items, while a resize drags only the right or bottom edge,
			// matching the key's axis.
			HitTestPoints hitTestPoints = HitTestPoints.HitMove;
			if(resize)
			{
				switch(keyCode & Keys.KeyCode)
				{
					case Keys.Left:
					case Keys.Right:
						hitTestPoints = HitTestPoints.HitRight;
						break;
					case Keys.Up:
					case Keys.Down:
						hitTestPoints = HitTestPoints.HitBottom;
						break;
				}
			}

			// Edge snap lines of the container are offered only when some item already touches the
			// edge in the key direction.
			SnapLineType containerBoundSnapLineRestriction = GetRestrictions(context.glyphContainer, items, keyCode, resize, epsilon);
			var isGridSnapping = false;
			IDesignSurface snapLineSurface = new SnapLineSurface(context.glyphContainer);
			snapLineSurface.BeginMove(Utils.GetItemGlyphs(host, items).Cast<ISnapPointProvider>().ToList(), hitTestPoints);
			SizeF offset = snapLineSurface.MoveByStep(delta, MoveControlsOptions.None,
				containerBoundSnapLineRestriction);
			int itemCount = items.Count();
			if(resize)
			{
				int itemCount0 = itemCount;
				// Filtering again with the real offset removes items that this step would shrink
				// to a non-positive size, and the surface restarts with the remaining items.
				items = ExcludeNegativeResize(items, keyCode, offset);
				itemCount = items.Count();
				if(itemCount0 != itemCount && itemCount > 0)
				{
					//we have reduced number of items because of restrictions on minimal size
					snapLineSurface.EndMove();
					snapLineSurface.BeginMove(Utils.GetItemGlyphs(host, items).Cast<ISnapPointProvider>().ToList(), hitTestPoints);
				}
			}

			Length deltaLength;
			switch(keyCode & Keys.KeyCode)
			{
				case Keys.Right:
				case Keys.Left:
					// Only the magnitude is kept; DoMove and DoResize apply the direction from the
					// key again.
					deltaLength = Length.FromTwips(Math.Abs(offset.Width),originalDelta.OriginalUnit);
					break;
				case Keys.Down:
				case Keys.Up:
					deltaLength = Length.FromTwips(Math.Abs(offset.Height), originalDelta.OriginalUnit);
					break;
				default:
					deltaLength = new Length();
					break;
			}

			// Example with originalDelta 144 twips: an offset of 72 twips is kept; an offset of 0
			// or 200 twips falls back to 144 when grid snapping is on, which then flags grid
			// snapping.
			bool keepSnapLineDelta = (deltaLength.ToTwips() > 0f && deltaLength < originalDelta) || !snapToGrid;
			deltaLength = keepSnapLineDelta ? deltaLength : originalDelta;
			isGridSnapping = deltaLength == originalDelta;
			shouldApplySnapToGrid = isGridSnapping;
			if (shouldApplySnapToGrid)
			{
				return deltaLength;
			}
			if(itemCount > 0)
			{
				// Snap lines are painted only when the snap-line step was chosen and the offset is
				// non-zero, then cleared after SnapLinesDelay.
				if(decorationLayer != null && !offset.IsEmpty)
				{
					snapLineSurface.PaintDecoration(offset, MoveControlsOptions.None);
					decorationLayer.ClearWithTimeout(SnapLinesDelay);
				}
			}
			snapLineSurface.EndMove();

			return deltaLength;
		}


		/// <summary>
		/// Only Left (shrink width) and Up (shrink height) filter; other keys return every item. An
		/// item stays if its dimension is undefined or its size in twips plus the delta exceeds
		/// 0.001. For example, width 144 with delta -150 is dropped.
		/// </summary>
		static System.Collections.Generic.IEnumerable<ReportItem> ExcludeNegativeResize(System.Collections.Generic.IEnumerable<ReportItem> items, Keys keyCode, SizeF deltaFloat)
		{
			const float epsilon = 0.001f;
			switch(keyCode & Keys.KeyCode)
			{
				case Keys.Left://decrease width
					items = items.Where(item => item.Width.IsUndefined || item.Width.ToTwips() + deltaFloat.Width > epsilon);
					break;
				case Keys.Up://decrease height
					items = items.Where(item => item.Height.IsUndefined || item.Height.ToTwips() + deltaFloat.Height > epsilon);
					break;
			}
			return items;
		}

		/// <summary>
		/// Left and Up restrict only moves, and apply when some item's Left or Top is below epsilon
		/// twips. Right and Down apply to moves and resizes, when some item's far edge is within
		/// epsilon of the container's width or height or its size is undefined. Otherwise the
		/// result is None.
		/// </summary>
		static SnapLineType GetRestrictions(Glyph glyphContainer, IEnumerable<ReportItem> items,Keys keyCode, bool resize, float epsilon)
		{
			Func<ReportItem, bool> predicate = null;
			SnapLineType snapLineType = SnapLineType.None;
			switch(keyCode & Keys.KeyCode)
			{
				case Keys.Left:
					if(!resize)
					{
						predicate = item => item.Left.ToTwips() < epsilon;
						snapLineType = SnapLineType.BoundLeft;
					}
					break;
				case Keys.Up:
					if(!resize)
					{
						predicate = item => item.Top.ToTwips() < epsilon;
						snapLineType = SnapLineType.BoundTop;
					}
					break;
				case Keys.Right:
					float containerWidth = glyphContainer.GetComponentBoundsAsTwips().Width;
					predicate = item => item.Width.IsUndefined || Math.Abs(containerWidth - (item.Left.ToTwips() + item.Width.ToTwips())) < epsilon;
					snapLineType = SnapLineType.BoundRight;
					break;
				case Keys.Down:
					float containerHeight = glyphContainer.GetComponentBoundsAsTwips().Height;
					predicate = item => item.Height.IsUndefined || Math.Abs(containerHeight - (item.Top.ToTwips() + item.Height.ToTwips())) < epsilon;
					snapLineType = SnapLineType.BoundBottom;
					break;
			}

			if(predicate == null || !items.Any(predicate))
			{
				return SnapLineType.None;
			}

			return snapLineType;
		}

		static DesignPoint ToNearestGridPoint(DesignPoint point, Keys keyCode, Length gridSpacing)
		{
			Length top = point.Top;
			Length left = point.Left;

			// Integer grid index below the point; the 0.001 bias counts a ratio like 1.9999 as
			// index 2.
			int nearestLeftIntGrid = (int)(point.Left.ToTwips()/ gridSpacing.ToTwips() + 0.001f);
			int nearestTopIntGrid = (int)(point.Top.ToTwips()/ gridSpacing.ToTwips()  + 0.001f);

			bool leftOnGrid = point.Left.ToTwips()/ gridSpacing.ToTwips() - nearestLeftIntGrid < 0.001f;
			bool topOnGrid = point.Top.ToTwips()/ gridSpacing.ToTwips() - nearestTopIntGrid < 0.001f;

			// Example with grid 144 twips: left 200 (ratio 1.39, off grid) goes to 144 for Left or
			// 288 for Right; left 288 (on grid) goes to 144 or 432. Keys other than arrows leave
			// the point as it is.
			switch(keyCode)
			{
				case Keys.Left:
					left = leftOnGrid ? Length.Subtract(point.Left, gridSpacing) : Length.Multiply(gridSpacing, nearestLeftIntGrid);
					break;
				case Keys.Right:
					left = leftOnGrid? point.Left + gridSpacing : Length.Multiply(gridSpacing, nearestLeftIntGrid + 1);
					break;
				case Keys.Up:
					top = topOnGrid ? Length.Subtract(point.Top, gridSpacing) : Length.Multiply(gridSpacing, nearestTopIntGrid);
					break;
				case Keys.Down:
					top = topOnGrid ? point.Top + gridSpacing : Length.Multiply(gridSpacing, nearestTopIntGrid + 1);
					break;
			}

			return new DesignPoint(left, top);
		}

		/// <summary>
		/// With grid snapping the item jumps to the next grid line in the key direction; otherwise
		/// it shifts by increment. Any key other than Left, Right or Up is treated as Down.
		/// </summary>
		static DesignPoint DoMove(Keys keyCode, Length increment, ReportItem reportItem, ConversionService conversionService, bool shouldApplySnapToGrid)
		{
			DesignPoint currentLocation;
			if (shouldApplySnapToGrid)
			{
				currentLocation = ToNearestGridPoint(new DesignPoint(reportItem.Left, reportItem.Top), keyCode, increment);
			}
			else
			{
				switch(keyCode)
				{
					case Keys.Left:
						currentLocation = new DesignPoint(Length.Subtract(reportItem.Left, increment), reportItem.Top);
						break;
					case Keys.Right:
						currentLocation = new DesignPoint(reportItem.Left + increment, reportItem.Top);
						break;
					case Keys.Up:
						currentLocation = new DesignPoint(reportItem.Left, Length.Subtract(reportItem.Top, increment));
						break;
					default:
						currentLocation = new DesignPoint(reportItem.Left, reportItem.Top + increment);
						break;
				}
			}
			return currentLocation;
		}

		static void SetLocation(ReportItem reportItem, ReportItemDesigner designer, DesignPoint location, Glyph glyph)
		{
			// The designer validates the location first; then, unless the designer accommodates
			// children, the location is capped so the item's right and bottom stay inside the
			// container glyph's bounds. Example: bounds 2in wide and item 0.5in wide turn a left
			// of 1.8in into 1.5in.
			location = designer.ValidateComponentLocation(location);

			if(!Utils.ShouldAccommodateChildren(designer))
			{
				var boundsSize = designer.ConversionService.DisplaySizeToDesignSizeWithGridSpacing(glyph.Bounds.Size,  location.Left.OriginalUnit);

				location = new DesignPoint(Length.FromTwips(Math.Min(boundsSize.Width.ToTwips() - reportItem.Width.ToTwips(), location.Left.ToTwips()), location.Left.OriginalUnit),
											Length.FromTwips(Math.Min(boundsSize.Height.ToTwips() - reportItem.Height.ToTwips(), location.Top.ToTwips()), location.Top.OriginalUnit));
			}

			// Written as a shadow property, not directly to the report item.
			designer.SetShadowProperty("ComponentLocation", location);
		}

		/// <summary>
		/// With grid snapping the bottom-right corner is moved to the next grid line and the size
		/// is that corner minus Left and Top; otherwise Width or Height changes by increment. Any
		/// key other than Left, Right or Up is treated as Down.
		/// </summary>
		static DesignSize DoResize(Keys keyCode, Length increment, ReportItem reportItem, ConversionService conversionService, bool shouldApplySnapToGrid)
		{
			DesignSize size;
			if(shouldApplySnapToGrid)
			{
				var bottomRight = ToNearestGridPoint(new DesignPoint(
					reportItem.Left + reportItem.Width,
					reportItem.Top + reportItem.Height), keyCode, increment);
				size = new DesignSize(bottomRight.Left - reportItem.Left, bottomRight.Top - reportItem.Top);
			}
			else
			{
				switch(keyCode)
				{
					case Keys.Left:
						size = new DesignSize(Length.Subtract(reportItem.Width, increment), reportItem.Height);
						break;
					case Keys.Right:
						size = new DesignSize(reportItem.Width + increment, reportItem.Height);
						break;
					case Keys.Up:
						size = new DesignSize(reportItem.Width, Length.Subtract(reportItem.Height, increment));
						break;
					default:
						size = new DesignSize(reportItem.Width, reportItem.Height + increment);
						break;
				}
			}
			return size;
		}

		static void SetSize(ReportItem reportItem, ReportItemDesigner designer, DesignSize size, Glyph glyph)
		{
			// For lines, the size sets the end point as Left+Width and Top+Height, and a negative
			// coordinate is replaced by Length.Empty.
			if(designer is LineDesigner)
			{
				Length end_x = designer.ReportItem.Left + size.Width;
				Length end_y = designer.ReportItem.Top + size.Height;

				if(end_x.ToTwips() < 0)
					end_x = Length.Empty;

				if(end_y.ToTwips() < 0)
					end_y = Length.Empty;

				DesignEndPoint newSize = new DesignEndPoint(end_x, end_y);

				designer.SetShadowProperty("EndPoint", newSize);

			}
			else
			{
				// Other items are first clamped to non-negative size, then, unless they
				// accommodate children, capped so Left+Width and Top+Height fit inside the
				// container glyph's bounds.
				size = new DesignSize(Length.FromTwips(Math.Max(0f, size.Width.ToTwips()), size.Width.OriginalUnit),
										Length.FromTwips(Math.Max(0f, size.Height.ToTwips()), size.Height.OriginalUnit));

				if(!Utils.ShouldAccommodateChildren(designer))
				{
					var boundsSize = designer.ConversionService.DisplaySizeToDesignSizeWithGridSpacing(glyph.Bounds.Size, size.Width.OriginalUnit);
					size = new DesignSize(Length.FromTwips(Math.Min(boundsSize.Width.ToTwips() - reportItem.Left.ToTwips(), size.Width.ToTwips()), size.Width.OriginalUnit),
										Length.FromTwips(Math.Min(boundsSize.Height.ToTwips() - reportItem.Top.ToTwips(), size.Height.ToTwips()), size.Height.OriginalUnit));
				}

				designer.SetShadowProperty("ComponentSize", size);
			}
		}

		/// <summary>
		/// Returns the BehaviorService for the current report control.
		/// </summary>
		/// <param name="glyph">The glyph associated with the current report control.</param>
		protected BehaviorService GetBehaviorService(Glyph glyph)
		{
			// Returns null when the glyph has no sited component, and callers treat null as no
			// service.
			if(glyph == null || glyph.Component == null || glyph.Component.Site == null)
				return null;

			return glyph.Component.Site.GetService(typeof(BehaviorService)) as BehaviorService;
		}

		/// <summary>
		/// Gets a value indicating whether dragging occurred over the surface of the container.
		/// </summary>
		protected virtual bool IsTrackingSurfaceDrag
		{
			get
			{
				// True only for a tracked move that is not a resize while no drag-drop operation
				// is running.
				if(TrackingInfo.TrackMove)
				{
					if(!TrackingInfo.TrackSize)
					{
						if(!DragDrop.Dragging)
							return true;
						else
							return false;
					}
					else
						return false;
				}
				else
					return false;
			}
		}

		/// <summary>
		/// Clamps each coordinate of the point into the glyph's bounds; a null glyph returns the
		/// point unchanged.
		/// </summary>
		private static Point GetNewLocation(Glyph glyph, Point point)
		{
			if(glyph == null)
				return point;

			int left = Math.Max(glyph.Bounds.Left, point.X);
			int top = Math.Max(glyph.Bounds.Top, point.Y);
			left = Math.Min(glyph.Bounds.Right, left);
			top = Math.Min(glyph.Bounds.Bottom, top);
			return new Point(left, top);
		}

		private void DrawRubberBand(Glyph glyph, Type reportItemType)
		{
			DecorationLayer decorationLayer = GetDecorationLayer(glyph);
			if(decorationLayer == null)
				return;

			// For a Line toolbox item a straight line is drawn from the start to the current
			// point, which keeps the drag direction; everything else gets a normalized rectangle.
			if(reportItemType != null && reportItemType.Equals(typeof(Line)))
			{
				decorationLayer.Add(new LineLayer(TrackingInfo.Point, TrackingInfo.LastLocation));
			}
			else
			{
				Rectangle rectangle = GetRubberRect();
				decorationLayer.Add(new BoundsRectangle(rectangle, true));
			}
		}

		/// <summary>
		/// Delegates to DrawRubberBand so tests can reach the private method.
		/// </summary>
		internal void DrawRubberBand_FOR_TEST_ONLY(Glyph glyph, Type reportItemType)
		{
			DrawRubberBand(glyph, reportItemType);
		}

		/// <summary>
		/// Gets the rubber band rectangle.
		/// </summary>
		private Rectangle GetRubberRect()
		{
			// The logic here is to convert starting & current mouse position
			// into a rectangle, accounting for dragging the mouse in any direction.
			return Utils.Normalize(new Rectangle(TrackingInfo.Point, new Size(TrackingInfo.LastLocation.X - TrackingInfo.Point.X, TrackingInfo.LastLocation.Y - TrackingInfo.Point.Y)));
		}

		/// <summary>
		/// Updates the design surface selection.
		/// </summary>
		private void UpdateSelection(Glyph glyph)
		{
			var behaviorService = GetBehaviorService(glyph);
			if(behaviorService != null)
			{
				// The behavior service first gets the chance to create the pending toolbox item
				// from the start point and the signed drag size; if it does, no selection is made.
				bool res = behaviorService.CreateToolboxItem(glyph, TrackingInfo.Point, new Size(TrackingInfo.LastLocation.X - TrackingInfo.Point.X, TrackingInfo.LastLocation.Y - TrackingInfo.Point.Y));
				if(res)
					return;
			}

			IReportItemCompositeDesigner containerDesigner = glyph?.ComponentDesigner as IReportItemCompositeDesigner;
			if(containerDesigner == null)
				return;

			Rectangle rc = new Rectangle(TrackingInfo.Point, new Size(TrackingInfo.LastLocation.X - TrackingInfo.Point.X, TrackingInfo.LastLocation.Y - TrackingInfo.Point.Y));
			if(rc.IsEmpty)
				return;

			rc = Utils.Normalize(rc);
			List<IComponent> sel = new List<IComponent>();
			ICollection controls = null;
			// Children come from the container designer's collection, or from Control.Controls
			// when the designer is a control.
			if(containerDesigner is IReportItemContainerDesigner itemContainerDesigner)
			{
				controls = itemContainerDesigner.Designers;
			}
			else if(containerDesigner is Control)
			{
				controls = ((Control)containerDesigner).Controls;
			}
			if(controls == null)
				return;
			foreach(Control ctrl in controls)
			{
				ReportItemDesigner designer = ctrl as ReportItemDesigner;
				if(designer != null && designer.ControlGlyph != null)
				{
					// Only active items whose glyph intersects the normalized rubber band are
					// collected.
					if(designer.ControlGlyph.Bounds.IntersectsWith(rc) && Utils.IsActiveItem(designer.ControlGlyph))
						sel.Add(designer.Component);
				}
			}

			ReportComponentDesigner componentDesigner = containerDesigner as ReportComponentDesigner;
			if(componentDesigner == null)
				return;

			if(sel.Count > 0 && componentDesigner.SelectionService != null)
			{
				// Holding Control or Shift passes Primary instead of Replace to the selection
				// service.
				componentDesigner.SelectionService.SetSelectedComponents(sel, (BehaviorService.IsControlPressed || BehaviorService.IsShiftPressed)
					? SelectionTypes.Primary : SelectionTypes.Replace);
			}
		}

		/// <summary>
		/// Holds the container glyph and conversion service, and ConvertToSnapPoint forwards them
		/// to DefaultControlBehavior.ConvertSnapCoordinates.
		/// </summary>
		private sealed class SnapConversionContext
		{
			public Glyph glyphContainer;
			public ConversionService conversionService;

			internal Point ConvertToSnapPoint(PointF point, int index)
			{
				return DefaultControlBehavior.ConvertSnapCoordinates(point, index, glyphContainer, conversionService);
			}
		}
	}
}
