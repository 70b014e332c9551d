/*
 * Lays out the data labels of a pie plot. Labels of visible points are wrapped and given a smart
 * position, widest sweep first. Labels that end up Inside are then ordered by start angle and
 * treated as a ring through getNext/getPrevious. Runs of touching neighbours are grouped, and
 * their rectangles are pushed along the tangent of the pie over repeated passes. Each pass first
 * snapshots every rectangle, and a rejected strict move restores that snapshot. Finally leader
 * lines are added, and every visible label's view receives its location, angle and lines and is
 * laid out.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _LibreOfficePiePlotDataLabelViewLayout<TPlotView> : _RadialCartesianPlotDataLabelViewListLayoutPolicy<TPlotView> where TPlotView : IBarCartesianPlotView
	{
		/// <summary>
		/// Captured once in the constructor. It serves as both the bounds that moved labels must
		/// stay inside and the source of the pie centre.
		/// </summary>
		private readonly IRectangle _rect;

		public _LibreOfficePiePlotDataLabelViewLayout(TPlotView plotView) : base(plotView)
		{
			_rect = plotView._rectangle();
		}

		public override void _layoutDataLabelViewList(IRender render, List<IDataLabelView> labels, IRenderContext context)
		{
			// Comparator b - a puts the largest sweep first, so wider slices claim positions
			// before narrower ones are placed against them.
			labels = ArrayExtension.sort<IDataLabelView>(labels, (a, b) =>
			{
				return ((IBarRadialCartesianPointView)(((IPointDataLabelView)b)._getPointView()))._getSweep() - ((IBarRadialCartesianPointView)(((IPointDataLabelView)a)._getPointView()))._getSweep();
			});
			List<_RadialBarDataLabelViewEx> visibleLabelViewEx = new List<_RadialBarDataLabelViewEx>();
			foreach (IDataLabelView label in labels)
			{
				_RadialBarDataLabelViewEx dataLabelView = _transform(label);
				if (dataLabelView != null)
				{
					ArrayExtension.push<_RadialBarDataLabelViewEx>(visibleLabelViewEx, dataLabelView);
					// The list already holds this label and every earlier visible one, so each
					// placement sees only labels of equal or larger sweep.
					dataLabelView._setSmartLabelPosition(render, visibleLabelViewEx);
				}
			}

			// Only Inside labels take part in overlap resolution. The others keep their smart
			// position but still reach _setLabelView through visibleLabelViewEx.
			var inslideLabelViewEx = ArrayExtension.filter<_RadialBarDataLabelViewEx>(visibleLabelViewEx, l => l._getLabelPosition() == global::GrapeCity.DataVisualization.Chart.LabelPosition.Inside);
			// Ascending start angle makes getNext follow the slices around the circle, which the
			// grouping and ring walks below depend on.
			List<_RadialBarDataLabelViewEx> sortedLabelViewEx = ArrayExtension.sort<_RadialBarDataLabelViewEx>(inslideLabelViewEx, (a, b) =>
			{
				return ((IBarRadialCartesianPointView)a._dataLabelView()._getPointView())._getStartAngle() -
				       ((IBarRadialCartesianPointView)b._dataLabelView()._getPointView())._getStartAngle();
			});
			// Returning here also skips _setLabelView, so no label is located or laid out on this
			// call. With width = height = 0 the value is 0 and the method returns; with 1 and 1 it
			// is about 1.41 and layout continues.
			if (Math.abs(Math.sqrt(Math.pow(_rect.width, 3) + Math.pow(_rect.height, 3))) <= 1)
			{
				return;
			}

			// Groups are built once from the current rectangles and reused unchanged by every pass
			// below.
			var groups = _adhesiveLabelViewExs(sortedLabelViewEx);
			// The loop body is empty; all the work happens in the condition. With fewer than 3
			// Inside labels the check returns false at once and nothing moves. Otherwise it
			// returns true, so the pass runs 26 times.
			for (double moveFront = 26; _checkDataLabelsCanPlaced(_rect, groups, sortedLabelViewEx) && moveFront > 0; moveFront--)
			{
			}

			// Leader line end starts at the label centre. If the start point lies left or right of
			// the bound, x snaps to that side; otherwise, if it lies above or below, y snaps. For
			// example, a bound spanning x 100..140 with start x 80 gives endX 100.
			foreach (var item in sortedLabelViewEx)
			{
				var _startPoint = item._startPoint;
				double endX = item._getRotatedRectangle().center.x;
				double endY = item._getRotatedRectangle().center.y;
				if (_startPoint.x <= item._getRotatedRectangle().getBoundRectangle().left)
				{
					endX = item._getRotatedRectangle().getBoundRectangle().left;
				}
				else if (_startPoint.x >= item._getRotatedRectangle().getBoundRectangle().right)
				{
					endX = item._getRotatedRectangle().getBoundRectangle().right;
				}
				else if (_startPoint.y <= item._getRotatedRectangle().getBoundRectangle().top)
				{
					endY = item._getRotatedRectangle().getBoundRectangle().top;
				}
				else if (_startPoint.y >= item._getRotatedRectangle().getBoundRectangle().bottom)
				{
					endY = item._getRotatedRectangle().getBoundRectangle().bottom;
				}
				IPoint endPoint = new _Point(endX, endY);
				// A start point inside the bound leaves the end at the centre, and then no leader
				// line is set.
				if (!item._getRotatedRectangle().center.equalsWith(endPoint))
				{
					item.linePoints = new List<IPoint> { _startPoint, endPoint };
				}
			}
			_setLabelView(render, visibleLabelViewEx, context);
		}

		private IPoint _getPiePlotCentralPoint()
		{
			return _rect.center;
		}

		/// <summary>
		/// Walks the ring, closing a group whenever an item does not intersect its next. The
		/// unclosed tail wraps around and is prepended to the first group. For example, with A∩B,
		/// B∌C, C∩D and D∩A, the result is a single group [C, D, A, B]. If nothing closes, one
		/// group holds every label.
		/// </summary>
		private List<_RadialBarDataLabelViewExGroup> _adhesiveLabelViewExs(List<_RadialBarDataLabelViewEx> sortedLabelViewList)
		{
			var groups = new List<_RadialBarDataLabelViewExGroup>();

			if (sortedLabelViewList.Count <= 1)
			{
				if (sortedLabelViewList.Count > 0)
				{
					ArrayExtension.push<_RadialBarDataLabelViewExGroup>(groups, new _RadialBarDataLabelViewExGroup(sortedLabelViewList));
				}
				return groups;
			}

			var tempGroup = new List<_RadialBarDataLabelViewEx>();
			for (int i = 0; i < sortedLabelViewList.Count; i++)
			{
				_RadialBarDataLabelViewEx item = ArrayExtension.@get<_RadialBarDataLabelViewEx>(sortedLabelViewList, i);
				ArrayExtension.push<_RadialBarDataLabelViewEx>(tempGroup, item);
				if (!_ShapeUtil._whetherIntersect(item._getRotatedRectangle(), item.getNext(sortedLabelViewList)._getRotatedRectangle()))
				{
					ArrayExtension.push<_RadialBarDataLabelViewExGroup>(groups, new _RadialBarDataLabelViewExGroup(tempGroup));
					tempGroup = new List<_RadialBarDataLabelViewEx>();
				}
			}
			if (tempGroup.Count > 0)
			{
				if (groups.Count > 0)
				{
					tempGroup = ArrayExtension.concat<_RadialBarDataLabelViewEx>(tempGroup, ArrayExtension.@get<_RadialBarDataLabelViewExGroup>(groups, 0).items());
					ArrayExtension.@set<_RadialBarDataLabelViewExGroup>(groups, 0, new _RadialBarDataLabelViewExGroup(tempGroup));
				}
				else
				{
					ArrayExtension.push<_RadialBarDataLabelViewExGroup>(groups, new _RadialBarDataLabelViewExGroup(sortedLabelViewList));
				}
			}
			return groups;
		}

		private bool _checkDataLabelsCanPlaced(IRectangle plotRectangle, List<_RadialBarDataLabelViewExGroup> groups,
			List<_RadialBarDataLabelViewEx> sortedLabelViewList)
		{
			// Returning false here ends the caller's loop.
			if (sortedLabelViewList.Count < 3)
			{
				return false;
			}
			// Snapshots every rectangle, starting at the last item and walking the ring back to
			// it. _restorePreviousRectangle returns to this state.
			_RadialBarDataLabelViewEx start = ArrayExtension.@get<_RadialBarDataLabelViewEx>(sortedLabelViewList, sortedLabelViewList.Count - 1);
			_RadialBarDataLabelViewEx current = start;
			do
			{
				current._setPreviousRotatedRectangle(current._getRotatedRectangle().clone() as _RectangleShape);
				current = current.getNext(sortedLabelViewList);
			} while (current != start);

			foreach (var group in groups)
			{
				// sweep counts the members from first to last inclusive, and deltaSweep becomes
				// the ceiling of sweep / 16. For 5 members this gives 1, and target stays first.
				// For 20 members it gives 2, and target is first's next.
				double sweep = 1;
				_RadialBarDataLabelViewEx first = ArrayExtension.@get<_RadialBarDataLabelViewEx>(group.items(), 0);
				_RadialBarDataLabelViewEx last = ArrayExtension.@get<_RadialBarDataLabelViewEx>(group.items(), group.items().Count - 1);
				_RadialBarDataLabelViewEx target = first;

				_RadialBarDataLabelViewEx front = first;
				while (front != last)
				{
					sweep += 1;
					front = front.getNext(sortedLabelViewList);
				}

				double deltaSweep = Math.floor(sweep / 16);
				bool move = sweep % 16 != 0;
				if (move)
				{
					deltaSweep += 1;
				}
				if (deltaSweep > 1)
				{
					front = first;
					while ((deltaSweep -= 1) > 0)
					{
						front = front.getNext(sortedLabelViewList);
					}
					target = front;
				}

				// A strict attempt aborts and restores on the first rejected move. Only if it
				// fails does a lenient attempt apply every move that fits, skipping the rest.
				if (!_isOverlaped(first, last, target, move, false, plotRectangle, sortedLabelViewList))
				{
					_isOverlaped(first, last, target, move, true, plotRectangle, sortedLabelViewList);
				}
			}

			// Overlaps between neighbouring groups are handled next. The pair is this group's last
			// with the next group's last, or the previous group's first with this group's first,
			// using the same strict-then-lenient pattern.
			foreach (var group in groups)
			{
				var next = group.getNext(groups);
				if (group._isOverlapWith(next, true))
				{
					var last = ArrayExtension.@get<_RadialBarDataLabelViewEx>(group.items(), group.items().Count - 1);
					var nextLast = ArrayExtension.@get<_RadialBarDataLabelViewEx>(next.items(), next.items().Count - 1);
					if (!_isOverlaped(last, nextLast, last, true, false, plotRectangle, sortedLabelViewList))
					{
						_isOverlaped(last, nextLast, last, true, true, plotRectangle, sortedLabelViewList);
					}
				}
				var previous = group.getPrevious(groups);
				if (group._isOverlapWith(previous, false))
				{
					var previousFirst = ArrayExtension.@get<_RadialBarDataLabelViewEx>(previous.items(), 0);
					var groupFirst = ArrayExtension.@get<_RadialBarDataLabelViewEx>(group.items(), 0);
					if (!_isOverlaped(previousFirst, groupFirst, groupFirst, true, false, plotRectangle, sortedLabelViewList))
					{
						_isOverlaped(previousFirst, groupFirst, groupFirst, true, true, plotRectangle, sortedLabelViewList);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Forward walk: from front's next through end, each label is moved away from the labels
		/// between front and itself. Backward walk: from back down to start. In strict mode, a
		/// failure restores all items to the pass snapshot, which also undoes moves made earlier in
		/// this pass for other groups.
		/// </summary>
		private bool _isOverlaped(_RadialBarDataLabelViewEx start, _RadialBarDataLabelViewEx end, _RadialBarDataLabelViewEx front, bool move, bool conditionalAdjust, IRectangle plotRect, List<_RadialBarDataLabelViewEx> items)
		{
			_RadialBarDataLabelViewEx back = move ? front.getPrevious(items) : front;
			_RadialBarDataLabelViewEx next = front.getNext(items);
			_RadialBarDataLabelViewEx _label = next;
			// Stops once the label's previous is end, so end itself is processed.
			for (; _label.getPrevious(items) != end; _label = _label.getNext(items))
			{
				for (var other = next.getPrevious(items); other != _label; other = other.getNext(items))
				{
					if (!_checkIsIntersect(_label, other, plotRect, move ? false : _label == next, true))
					{
						if (!conditionalAdjust)
						{
							_restorePreviousRectangle(items);
							return false;
						}
					}
				}
			}
			_label = back;
			for (; _label.getNext(items) != start; _label = _label.getPrevious(items))
			{
				for (var other = next.getNext(items); other != _label; other = other.getPrevious(items))
				{
					if (!_checkIsIntersect(_label, other, plotRect, false, false))
					{
						if (!conditionalAdjust)
						{
							_restorePreviousRectangle(items);
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true when the labels do not intersect. Otherwise the move direction is the
		/// perpendicular of the unit vector from the pie centre to startLabel's start point. For
		/// example, a start point (150,100) with centre (100,100) gives direction (1,0) and tangent
		/// (0,1). The y axis then dominates, so the length is the overlap height plus height/26,
		/// applied along +y.
		/// </summary>
		private bool _checkIsIntersect(_RadialBarDataLabelViewEx startLabel,
		                          _RadialBarDataLabelViewEx endLabel,
		                          IRectangle rect,
		                          bool upLoaded,
		                          bool direction)
		{
			double xMove = rect.width / 26;
			double yMove = rect.height / 26;
			if (!_isIntersect(startLabel, endLabel))
			{
				return true;
			}
			_RectangleShape startLabelRect = startLabel._getRotatedRectangle();

			IPoint center = startLabel._startPoint;
			IPoint ellpiseCenter = _getPiePlotCentralPoint();
			double directionX = center.x - ellpiseCenter.x;
			double directionY = center.y - ellpiseCenter.y;
			double xyDist = Math.sqrt(Math.pow(directionX, 2) + Math.pow(directionY, 2));
			directionX /= xyDist;
			directionY /= xyDist;
			double xDif = -directionY;
			double yDif = directionX;
			bool isXDirection = Math.abs(xDif) > Math.abs(yDif);

			_RectangleShape endLabelRect = endLabel._getRotatedRectangle();
			IRectangle intersectionRect = _RectangleUtility._intersectionOfRectangle(new IRectangle[] { startLabelRect.getBoundRectangle(), endLabelRect.getBoundRectangle() });
			double moveLength = isXDirection ? intersectionRect.width : intersectionRect.height;
			moveLength += isXDirection ? xMove : yMove;
			if (upLoaded)
			{
				moveLength /= 16;
			}
			if (!direction)
			{
				moveLength *= 37;
			}
			// The trial move is made on a clone, so a rejected move leaves the label where it was.
			// It returns false if the clone's bound leaves rect on any side.
			_RectangleShape tempRectA = startLabel._getRotatedRectangle();
			_RectangleShape movedRect = tempRectA.clone() as _RectangleShape;
			movedRect._translate(moveLength * xDif, moveLength * yDif);
			IRectangle movedBound = movedRect.getBoundRectangle();
			if (movedBound.top < rect.top)
			{
				return false;
			}
			else if (movedBound.right > rect.right)
			{
				return false;
			}
			else if (movedBound.bottom > rect.bottom)
			{
				return false;
			}
			else if (movedBound.left < rect.left)
			{
				return false;
			}
			tempRectA._translate(moveLength * xDif, moveLength * yDif);
			return true;
		}

		/// <summary>
		/// Resets every item, not just the ones moved, to the snapshot taken at the start of the
		/// current pass.
		/// </summary>
		private void _restorePreviousRectangle(List<_RadialBarDataLabelViewEx> items)
		{
			foreach (var item in items)
			{
				item._setRotatedRectangle(item._getPreviousRotatedRectangle());
			}
		}

		/// <summary>
		/// A null label counts as not intersecting, so _checkIsIntersect reports success without
		/// moving anything.
		/// </summary>
		private bool _isIntersect(_RadialBarDataLabelViewEx a, _RadialBarDataLabelViewEx b)
		{
			if (a != null && b != null)
			{
				return _ShapeUtil._whetherIntersect(a._getRotatedRectangle(), b._getRotatedRectangle());
			}
			return false;
		}

		/// <summary>
		/// Labels of hidden points yield null and are skipped entirely: they are never positioned,
		/// moved or laid out.
		/// </summary>
		private _RadialBarDataLabelViewEx _transform(IDataLabelView label)
		{
			if (!(label as IPointDataLabelView)._getPointView()._isVisible())
			{
				return null;
			}
			return new _RadialBarDataLabelViewEx(label as IBarRadialCartesianPointDataLabelView);
		}

		/// <summary>
		/// Pushes each label's final rotated centre, angle and any leader line into its data label
		/// view. Layout gets a rectangle of the same size, positioned from that centre.
		/// </summary>
		private void _setLabelView(IRender render, List<_RadialBarDataLabelViewEx> barLabelsEx, IRenderContext context)
		{
			foreach (var barLabel in barLabelsEx)
			{
				_RectangleShape textRectangle = barLabel._getRotatedRectangle();
				_Rectangle dataLabelViewRect = new _Rectangle(textRectangle.center.x - textRectangle.size.width / 16,
					textRectangle.center.y - textRectangle.size.height / 16,
					textRectangle.size.width,
					textRectangle.size.height);
				barLabel._dataLabelView()._setTextLocation(textRectangle.center);
				barLabel._dataLabelView().linePoints = barLabel.linePoints;
				barLabel._dataLabelView()._setTextAngle(textRectangle.angle);
				barLabel._dataLabelView()._layout(render, dataLabelViewRect, context);
			}
		}

	}
}
