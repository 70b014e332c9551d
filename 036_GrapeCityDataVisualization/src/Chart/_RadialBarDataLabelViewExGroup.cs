/*
 * Groups adjacent radial bar data labels so they can be laid out as one block: it totals their
 * sweeps, spreads the labels outward from the middle item, tests overlap with neighbouring groups
 * and pushes the whole group by an angle. Labels are changed in place by _updateLabelInformation,
 * so each layout attempt is wrapped in _backupLabels/_restoreLabels calls. The recursive search
 * caches failed connection points per label in cacheFailedPoints. Labels that cannot be placed get
 * skipProcess set, which removes them from later overlap checks and pushes.
 */
namespace GrapeCity.DataVisualization.Chart
{
	using System.Collections.Generic;
	using GrapeCity.DataVisualization.TypeScript;

	/// <summary>
	/// Keeps the group's items in their given order; the middle-out layout and the half splits
	/// depend on that order.
	/// </summary>
	public class _RadialBarDataLabelViewExGroup
	{
		private readonly List<_RadialBarDataLabelViewEx> _items;
		/// <summary>
		/// Sum of the sweeps of every item's point view, fixed at construction.
		/// </summary>
		private readonly double _sweep;
		/// <summary>
		/// Start angle of the first item, fixed at construction.
		/// </summary>
		private readonly double _startAngle;

		/// <summary>
		/// Throws AssertError for a null or empty list. Each item's point view must be an
		/// IBarRadialCartesianPointView for the sweep sum to work.
		/// </summary>
		public _RadialBarDataLabelViewExGroup(List<_RadialBarDataLabelViewEx> items)
		{
			if (items == null || items.Count <= 0)
			{
				throw new AssertError(ErrorCode.AssertFailed, new object[] { items });
			}
			_items = items;
			var sweep = 0.0;
			foreach (var item in items)
			{
				var view = item._dataLabelView()._getPointView() as IBarRadialCartesianPointView;
				sweep += view._getSweep();
				// Links every item back to this group.
				item.group = this;
			}
			_sweep = sweep;
			_startAngle = items[0].startAngle();
		}

		public double sweep()
		{
			return _sweep;
		}

		public double startAngle()
		{
			return _startAngle;
		}

		/// <summary>
		/// Middle angle of the group, wrapped by _Utility._PI2; for example start 0.5 and sweep 1.0
		/// give 1.0 before wrapping.
		/// </summary>
		public double angle()
		{
			return (_startAngle + _sweep / 2) % _Utility._PI2;
		}

		public List<_RadialBarDataLabelViewEx> items()
		{
			return _items;
		}

		/// <summary>
		/// Leaves out labels that _layoutGroup marked with skipProcess after it failed to place
		/// them.
		/// </summary>
		public List<_RadialBarDataLabelViewEx> getItemsNeedConsiderCheck()
		{
			return _items.filter(a => a.skipProcess == false);
		}

		/// <summary>
		/// Splits off the leading or trailing part; the leading part gets the extra item for odd
		/// counts. For 5 labels count is 3, so the first half is items 0–2 and the second is 3–4.
		/// Zero or one label returns a copy of the whole list for either half.
		/// </summary>
		private static List<_RadialBarDataLabelViewEx> _truncateLabelItems(List<_RadialBarDataLabelViewEx> labels, bool firstHalf)
		{
			if (labels.Count <= 1)
			{
				return labels.slice();
			}
			var count = (int)Math.floor((double)(labels.Count + 1) / 2);
			return firstHalf ? labels.slice(0, count) : labels.slice(count);
		}

		/// <summary>
		/// Clockwise, this group's trailing half is tested against the other group's leading half.
		/// Counter-clockwise, the roles are swapped.
		/// </summary>
		public bool _isOverlapWith(_RadialBarDataLabelViewExGroup otherGroup, bool clockwise)
		{
			var thisItems = getItemsNeedConsiderCheck().slice();
			var otherItems = otherGroup.getItemsNeedConsiderCheck().slice();
			if (clockwise == false)
			{
				var t = thisItems;
				thisItems = otherItems;
				otherItems = t;
			}

			var items = _truncateLabelItems(thisItems, false);
			// Reversed so the items nearest the boundary between the groups are tested first.
			items.reverse();
			var otherValidItems = _truncateLabelItems(otherItems, true);

			foreach (var item in items)
			{
				var item2 = item;
				var rectangle = item2._getRotatedRectangle();
				var linePoints = item2.linePoints;

				// Returns true on the first label whose rotated rectangle or connecting line meets
				// a label of the other side.
				if (otherValidItems.some(l => l._intersectsWithRotatedRectangleAndLines(rectangle, linePoints, item2.connectingLineWidth())))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Wraps around, so the last group's next is the first; returns null if this group is not
		/// in the list.
		/// </summary>
		public _RadialBarDataLabelViewExGroup getNext(List<_RadialBarDataLabelViewExGroup> sortedGroups)
		{
			var index = sortedGroups.indexOf(this);
			if (index == -1)
			{
				return null;
			}
			if (index != sortedGroups.Count - 1)
			{
				return sortedGroups[(int)index + 1];
			}
			return sortedGroups[0];
		}

		/// <summary>
		/// Wraps around, so the first group's previous is the last; returns null if this group is
		/// not in the list.
		/// </summary>
		public _RadialBarDataLabelViewExGroup getPrevious(List<_RadialBarDataLabelViewExGroup> sortedGroups)
		{
			var index = sortedGroups.indexOf(this);
			if (index == -1)
			{
				return null;
			}
			if (index != 0)
			{
				return sortedGroups[(int)index - 1];
			}
			return sortedGroups[sortedGroups.Count - 1];
		}

		public static void _backupLabels(List<_RadialBarDataLabelViewEx> labels)
		{
			if (labels != null)
			{
				foreach (var dataLabelView in labels)
				{
					dataLabelView._backupLabelInformation();
				}
			}
		}

		public static List<_LabelPositionInformation> _getLabelInformations(List<_RadialBarDataLabelViewEx> labels)
		{
			return labels != null ? labels.map(a => a._getCurrentLabelInformation()) : new List<_LabelPositionInformation>();
		}

		/// <summary>
		/// Pairs labels and informations by index and throws AssertError when either is null or
		/// their counts differ.
		/// </summary>
		public static void _setLabelInfos(List<_RadialBarDataLabelViewEx> labels, List<_LabelPositionInformation> informations)
		{
			if (labels == null || informations == null || labels.Count != informations.Count)
			{
				throw new AssertError(ErrorCode.AssertFailed, new object[] { labels });
			}

			if (labels != null)
			{
				var length = labels.Count;
				var index = 0;
				while (index < length)
				{
					labels[(int)index]._setLabelInfo(informations[(int)index]);
					index += 1;
				}
			}
		}

		public static void _restoreLabels(List<_RadialBarDataLabelViewEx> labels, bool releaseOnly)
		{
			if (labels != null)
			{
				foreach (var dataLabelView in labels)
				{
					dataLabelView._restoreLabelInfo(releaseOnly);
				}
			}
		}

		/// <summary>
		/// Pops the last label and tries to move it, treating the remaining labels as already
		/// placed. If the move fails but may be retried, it recurses on the remaining labels. The
		/// recursion adds a PushGroupItemsCondition holding the popped label, so earlier labels
		/// move around it. reverse flips only the first call's direction and makes that call
		/// forced; deeper calls use the defaults.
		/// </summary>
		private bool recursiveLayoutLabels(IRectangle viewRect, IPoint pieCenter, _LabelLayoutInfo layoutOption, bool clockwise, List<_RadialBarDataLabelViewEx> labels, List<ICondition> conditions, List<ICondition> groupConditions, bool isPush, bool reverse = false)
		{
			if (labels.Count <= 0)
			{
				return false;
			}
			labels = labels.slice();
			var label = labels.pop();
			_backupLabels(labels);
			// A label that already failed from this same connection point is not tried again.
			var key = new List<double> { label.connectionPoint.x, label.connectionPoint.y }.join(",");
			if (label.cacheFailedPoints.ContainsKey(key) && label.cacheFailedPoints[key])
			{
				return false;
			}
			var currentLabels = new List<_RadialBarDataLabelViewEx> { label };
			_backupLabels(currentLabels);
			var updateResult = tryAdjustPosition(viewRect, pieCenter, layoutOption, label, reverse ? !clockwise : clockwise, labels, conditions, groupConditions, isPush, reverse);
			if (updateResult.success)
			{
				return true;
			}
			// The last remaining label failed, so there is nothing left to push.
			if (labels.Count == 0)
			{
				return false;
			}
			if (updateResult.canRetry)
			{
				if (recursiveLayoutLabels(viewRect, pieCenter, layoutOption, clockwise, labels, conditions, groupConditions.concat(new ICondition[] { new PushGroupItemsCondition(new List<_RadialBarDataLabelViewEx> { label }) }), isPush))
				{
					return true;
				}
			}
			else
			{
				_restoreLabels(currentLabels, false);
			}
			// Records the failure at this point for this label and clears the remaining labels'
			// caches, since their positions are restored and may differ next time.
			label.cacheFailedPoints[key] = true;
			foreach (var item in labels)
			{
				item.cacheFailedPoints = new Dictionary<string, bool>();
			}
			_restoreLabels(labels, false);
			return false;
		}

		/// <summary>
		/// Bundles the candidate position with the layout context for the condition checks.
		/// </summary>
		private static _ValidateInformation getValidateInformation(_LabelPositionInformation posInfo, IRectangle viewRect, IPoint pieCenter, bool clockwise, _LabelLayoutInfo layoutOption)
		{
			return new _ValidateInformation
			{
				posInfo = posInfo,
				pieCenter = pieCenter,
				viewRect = viewRect,
				layoutOption = layoutOption,
				clockwise = clockwise,
			};
		}

		/// <summary>
		/// Walks candidate locations from _getNextLocation, starting at the label's current
		/// location, until one passes all three condition lists. With group conditions, the first
		/// valid candidate is committed, and it reports LayoutFailed if it hits placedLabels.
		/// Otherwise the candidate must also be in order and is committed only if it hits nothing,
		/// or if forced. When candidates run out, it returns LayoutFinished with a false flag.
		/// </summary>
		private _PositionLabelResult tryAdjustPosition(IRectangle viewRect, IPoint pieCenter, _LabelLayoutInfo layoutOption, _RadialBarDataLabelViewEx label, bool clockwise, List<_RadialBarDataLabelViewEx> placedLabels, List<ICondition> conditions, List<ICondition> groupConditions, bool isPush, bool forced)
		{
			var conditionsBeforeMoving = new List<ICondition>
			{
				new ConnectionPointCondition(),
				new OffsetCondition(),
				new ViewRectangleCondition()
			};
			var location = new _Location
			{
				point = label.connectionPoint,
				radius = label.offsetRadius,
				angle = label.labelAngle,
			};
			var result = label._getNextLocation(layoutOption, location, isPush, clockwise, viewRect);
			while (result != null)
			{
				var radius = result.radius;
				var angle = result.angle;
				var pli = label._getLabelPositionEx(result.point, radius, angle, pieCenter, viewRect, layoutOption);
				var info = getValidateInformation(pli, viewRect, pieCenter, clockwise, layoutOption);
				// The fixed checks run first, then the caller's conditions, then the group
				// conditions.
				if (label.validate(conditionsBeforeMoving, info) && label.validate(conditions, info) && label.validate(groupConditions, info))
				{
					if (groupConditions.Count > 0)
					{
						label._updateLabelInformation(pli.rotatedRectangle, radius, angle, pli.linePoints, pli.connectionPoint);
						return LayoutHelper.__getPositionlabelResult(label.intersectWith(pli, placedLabels) ? PositionLabelResultCode.LayoutFailed : PositionLabelResultCode.BoundForceRear, true);
					}
					if (label._isInOrder(pli, placedLabels, pieCenter, clockwise))
					{
						if (label.intersectWith(pli, placedLabels) == false)
						{
							label._updateLabelInformation(pli.rotatedRectangle, radius, angle, pli.linePoints, pli.connectionPoint);
							return LayoutHelper.__getPositionlabelResult(PositionLabelResultCode.BoundForceRear, true);
						}
						if (forced)
						{
							label._updateLabelInformation(pli.rotatedRectangle, radius, angle, pli.linePoints, pli.connectionPoint);
							return LayoutHelper.__getPositionlabelResult(PositionLabelResultCode.LayoutFailed, true);
						}
					}
				}

				result = label._getNextLocation(layoutOption, result, isPush, clockwise, viewRect);
			}
			// The label is left unchanged because nothing was committed.
			return LayoutHelper.__getPositionlabelResult(PositionLabelResultCode.LayoutFinished, false);
		}

		/// <summary>
		/// Places labels outward from the middle item. Counter-clockwise lists are reversed so the
		/// label nearest the centre comes first. A label that already clears the placed ones is
		/// kept. Otherwise it is moved. Failing that, it is placed last in itemsForAttempt, so the
		/// recursive search pops it first.
		/// </summary>
		private void _layoutGroup(IRectangle viewRect, IPoint pieCenter, _LabelLayoutInfo layoutOption, List<_RadialBarDataLabelViewEx> labels, bool clockwise, _RadialBarDataLabelViewEx centerLabel, List<ICondition> conditions)
		{
			labels = labels.slice();
			if (clockwise == false)
			{
				labels.reverse();
			}
			var succeededLabels = new List<_RadialBarDataLabelViewEx>();
			var placed = new List<_RadialBarDataLabelViewEx>();
			if (centerLabel != null)
			{
				placed.push(centerLabel);
			}
			var skippedLabels = new List<_RadialBarDataLabelViewEx>();
			foreach (var label in labels)
			{
				// With no center label, the first label always goes through adjustment.
				if (placed.Count > 0 && label.intersectWith(label._getCurrentLabelInformation(), placed) == false)
				{
					placed.push(label);
					succeededLabels.push(label);
					continue;
				}
				_backupLabels(succeededLabels);
				var itemsForAttempt = new List<_RadialBarDataLabelViewEx>();
				itemsForAttempt = itemsForAttempt.concat(succeededLabels);
				itemsForAttempt = itemsForAttempt.concat(new _RadialBarDataLabelViewEx[] { label });
				var result = tryAdjustPosition(viewRect, pieCenter, layoutOption, label, clockwise, succeededLabels, conditions, new List<ICondition>(), false, false).success;
				if (result == false)
				{
					_backupLabels(new List<_RadialBarDataLabelViewEx> { label });
					// Direction is flipped here and reverse is true, so the popped label still
					// moves clockwise-as-given with forced set. The earlier succeeded labels are
					// then moved the opposite way.
					result = recursiveLayoutLabels(viewRect, pieCenter, layoutOption, !clockwise, itemsForAttempt, conditions, new List<ICondition>(), false, true);
					_restoreLabels(new List<_RadialBarDataLabelViewEx> { label }, result);
				}
				if (result)
				{
					placed.push(label);
					succeededLabels.push(label);
				}
				else
				{
					// Excludes the label from getItemsNeedConsiderCheck and so from overlap tests
					// and pushes.
					label.skipProcess = true;
					skippedLabels.push(label);
				}
				// Passes whether the attempt succeeded as releaseOnly.
				_restoreLabels(succeededLabels, result);
			}
		}

		/// <summary>
		/// Groups with fewer than 2 labels are left as they are.
		/// </summary>
		public void _spreadLabels(IRectangle viewRect, IPoint pieCenter, _LabelLayoutInfo layoutOption)
		{
			var items = _items;
			if (items.Count < 2)
			{
				return;
			}
			_RadialBarDataLabelViewEx centerLabel = null;
			var length = items.Count;
			//简单的将中间标签定位到中心。如果不存在中间标签，还是会导致结果不够对称。
			if (length % 2 == 1)
			{
				// For 5 labels, centerIndex is 2: items 0–1 go counter-clockwise and items 3–4 go
				// clockwise around the centered item 2.
				var centerIndex = (int)((length - 1) / 2);
				centerLabel = items[(int)centerIndex];
				centerLabel._layoutMiddleItemPosition(viewRect, pieCenter, layoutOption);
				var pushWithCenterTargetCondition = new MiddleLabelCondition(centerLabel);
				var leftItems = items.slice(0, centerIndex);
				var rightItems = items.slice(centerIndex + 1);
				_layoutGroup(viewRect, pieCenter, layoutOption, leftItems, false, centerLabel, new List<ICondition> { pushWithCenterTargetCondition });
				// Right items also check the left ones, so the left side must be laid out first.
				_layoutGroup(viewRect, pieCenter, layoutOption, rightItems, true, centerLabel, new List<ICondition> {
					pushWithCenterTargetCondition,
					new PlacedGroupItemsCondition(leftItems)
				});
				return;
			}
			else
			{
				// For 4 labels, centerIndex is 2. Items 1 and 2 are both positioned at the middle,
				// and the split falls at item 2's start angle: left is 0–1 and right is 2–3.
				var centerIndex = (int)(length / 2);
				items[(int)centerIndex - 1]._layoutMiddleItemPosition(viewRect, pieCenter, layoutOption);
				items[(int)centerIndex]._layoutMiddleItemPosition(viewRect, pieCenter, layoutOption);
				var pushWithCenterTargetCondition = new MiddleCondition(items[(int)centerIndex].startAngle());
				var leftItems = items.slice(0, centerIndex);

				var rightItems = items.slice(centerIndex);

				_layoutGroup(viewRect, pieCenter, layoutOption, leftItems, false, null, new List<ICondition> { pushWithCenterTargetCondition });
				_layoutGroup(viewRect, pieCenter, layoutOption, rightItems, true, null, new List<ICondition> { pushWithCenterTargetCondition, new PlacedGroupItemsCondition(leftItems) });
				return;
			}
		}

		/// <summary>
		/// Moves the whole group by pushAngle, starting from its leading end (first item clockwise,
		/// last counter-clockwise). Needs at least one item that is not skipped, since endItem is
		/// indexed directly.
		/// </summary>
		public bool _push(IRectangle viewRect, IPoint pieCenter, _LabelLayoutInfo layoutOption, bool clockwise, double pushAngle, List<ICondition> groupConditions, _RadialBarDataLabelViewExGroup previousGroup)
		{
			var items = getItemsNeedConsiderCheck();
			var count = items.Count;

			var endItem = items[(clockwise ? 0 : count - 1)];
			var newAngle = endItem.labelAngle + (clockwise ? pushAngle : -pushAngle);
			var halfAngleRange = layoutOption.angleRange / 2;
			var itemAngle = endItem.angle();
			var lowerBound = itemAngle - halfAngleRange;
			var upperBound = itemAngle + halfAngleRange;
			// Refuses the push if the end item's label would leave angle() ± angleRange/2. For
			// example, angle 1.0 and range 0.4 give bounds 0.8 to 1.2, so a labelAngle of 1.1
			// pushed 0.2 clockwise reaches 1.3 and fails.
			if (!LayoutHelper.__isFitAngle(newAngle, lowerBound, upperBound))
			{
				return false;
			}

			var pushConditions = new List<ICondition>
			{
				new GroupBoundCondition( endItem.connectionPoint.clone(), pushAngle),
			};

			// Only counter-clockwise pushes check against the previous group.
			if (clockwise == false)
			{
				pushConditions.push(new CheckGroupCondition(previousGroup));
			}

			items = items.slice();
            // Clockwise, the end item is first, so reversing makes recursiveLayoutLabels pop it
            // first; counter-clockwise it is already last.
            if (clockwise)
            {
                items.reverse();
            }

            var conditions = new List<ICondition>();

			// The group conditions are non-empty, so each move commits the first valid location.
			return recursiveLayoutLabels(viewRect, pieCenter, layoutOption, clockwise, items, conditions, pushConditions.concat(groupConditions), true, false);
		}
	}
}
