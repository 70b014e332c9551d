/*
 * Reads and writes cell borders for one target: a worksheet range, a multi-range, a differential
 * format, or a named style. Reads call UpdateStyles, which refills _cachedBorderData through
 * UpdateLocalData, and then pick one side or combine the four outer sides. Writes go through
 * ApplyChanged (one line) or ApplyBorder (a whole Border). Both load the pending edit into the
 * instance's BorderModifier, call its Apply for the right cells, then mark the style dirty and
 * notify the UI. BorderModifier.Modify merges the edit into a cell's current Border, re-interns it
 * and updates the border applyment flag.
 */
using System;

namespace GrapeCity.Spreadsheet.API
{
	/// <summary>
	/// Each instance is tied to one BordersIndex. The indexer returns a new instance for another
	/// side instead of switching this one, so _borderIndex stays fixed for the object's lifetime.
	/// </summary>
	internal class BordersImpl : CacheableRangeStyleImpl, IBorder, IBorders
	{
		/// <summary>
		/// The modifier works on the worksheet style storage supplied by the range-based base
		/// constructor.
		/// </summary>
		public BordersImpl(Range worksheetRange, BordersIndex borderIndex)
			: base(worksheetRange)
		{
			_borderIndex = borderIndex;
			_borderModifier = new BorderModifier(_worksheetStyleStorage, borderIndex);
		}
		/// <summary>
		/// With no index given, a multi-range addresses all four outer sides.
		/// </summary>
		public BordersImpl(MultiRange multiRange)
			: base(multiRange)
		{
			_borderIndex = BordersIndex.All;
			_borderModifier = new BorderModifier(_worksheetStyleStorage, BordersIndex.All);
		}
		public BordersImpl(MultiRange multiRange, BordersIndex borderIndex)
			: base(multiRange)
		{
			_borderIndex = borderIndex;
			_borderModifier = new BorderModifier(_worksheetStyleStorage, borderIndex);
		}
		/// <summary>
		/// Workbook-level target with no differential format; the modifier is built with
		/// isExtendDxfStorage set to false.
		/// </summary>
		public BordersImpl(WorkbookStyleStorage workbookStyleStorage, BordersIndex borderIndex)
			: base(workbookStyleStorage)
		{
			_borderIndex = borderIndex;
			_borderModifier = new BorderModifier(workbookStyleStorage, borderIndex, false);
		}
		public BordersImpl(WorkbookStyleStorage workbookStyleStorage, BordersIndex borderIndex, IDxf differentialFormat, bool immutable, bool isExtendDxfStorage)
			: base(workbookStyleStorage, differentialFormat, immutable, isExtendDxfStorage)
		{
			_borderIndex = borderIndex;
			_borderModifier = new BorderModifier(workbookStyleStorage, borderIndex, isExtendDxfStorage);
		}
		/// <summary>
		/// Wraps an existing Border value for reading. No BorderModifier is created here, so
		/// _borderModifier stays null.
		/// </summary>
		public BordersImpl(ref Border border, BordersIndex borderIndex)
			: base(true)
		{
			_borderIndex = borderIndex;
			_cachedBorderData = border;
			_namedStyleDataId = int.MinValue; // Don't need update local data.
		}

		/// <summary>
		/// Snapshot read by the Color and LineStyle getters; refreshed by UpdateLocalData or set
		/// directly by the ref-Border constructor.
		/// </summary>
		internal Border _cachedBorderData;
		private BordersIndex _borderIndex;
		private BorderModifier _borderModifier;

		/// <summary>
		/// A border id of int.MinValue means the style has no border of its own, so the normal
		/// style's border is shown instead. A named-style id of int.MinValue yields Border.Empty.
		/// </summary>
		protected override void UpdateLocalData()
		{
			if (_namedStyleDataId != int.MinValue)
			{
				if (_styleData._borderID != int.MinValue)
				{
					_cachedBorderData = _workbookStyleStorage._borders.Get(_styleData._borderID);
				}
				else
				{
					_cachedBorderData = _workbookStyleStorage._normalStyleFormat.Border;
				}
			}
			else
				_cachedBorderData = Border.Empty;
		}

		IBorder IBorders.this[BordersIndex index]
		{
			get { return this[index]; }
		}

		/// <summary>
		/// For a single range, the outer sides narrow the range to its edge line. For example, rows
		/// 2..5 with Bottom give a one-row range at row 5 over the same columns. A negative bound
		/// falls back to the last row/column (Bottom, Right) or to 0 (Top, Left). When the edge
		/// already equals the opposite bound, the range is one line thick and is reused as is. Any
		/// other index keeps the whole range.
		/// </summary>
		public BordersImpl this[BordersIndex bordersIndex]
		{
			get
			{
				if (_differentialFormat != null)
				{
					return new BordersImpl(_workbookStyleStorage, bordersIndex, _differentialFormat, _immutable, _isExtendDxfStorage);
				}
				else if (_worksheetRange != null)
				{
					Range range = _worksheetRange;
					int newBound;

					switch (bordersIndex)
					{
						case BordersIndex.Bottom:
							newBound = range._row2;
							if (newBound < 0)
								newBound = range.RowCount - 1;
							else if (newBound == range._row)
								return new BordersImpl(range, bordersIndex);
							return new BordersImpl(new Range(range._worksheet, newBound, range._column, newBound, range._column2), bordersIndex);
						case BordersIndex.Right:
							newBound = range._column2;
							if (newBound < 0)
								newBound = range.ColumnCount - 1;
							else if (newBound == range._column)
								return new BordersImpl(range, bordersIndex);
							return new BordersImpl(new Range(range._worksheet, range._row, newBound, range._row2, newBound), bordersIndex);
						case BordersIndex.Left:
							newBound = range._column;
							if (newBound < 0)
								newBound = 0;
							else if (newBound == range._column2)
								return new BordersImpl(range, bordersIndex);
							return new BordersImpl(new Range(range._worksheet, range._row, newBound, range._row2, newBound), bordersIndex);
						case BordersIndex.Top:
							newBound = range._row;
							if (newBound < 0)
								newBound = 0;
							else if (newBound == range._row2)
								return new BordersImpl(range, bordersIndex);
							return new BordersImpl(new Range(range._worksheet, newBound, range._column, newBound, range._column2), bordersIndex);
						default:
							return new BordersImpl(range, bordersIndex);
					}
				}
				else if (_multiRange != null)
				{
					return new BordersImpl(_multiRange, bordersIndex);
				}
				else
				{
					// No range, multi-range or differential format remains, so the target is the
					// named style identified by _namedStyleDataId.
					return new NamedStyleImpl.NamedStyleBordersImpl(_workbookStyleStorage, _namedStyleDataId, bordersIndex);
				}
			}
		}

		internal void ForceUpdateStyles()
		{
			UpdateStyles();
		}

		#region IBorder

		Color IBorder.Color
		{
			get
			{
				// Refreshes _cachedBorderData before it is read; the getter never reads stale data
				// from an earlier edit.
				UpdateStyles();

				switch (_borderIndex)
				{
					case BordersIndex.DiagonalDown:
					case BordersIndex.DiagonalUp:
						return _cachedBorderData.Diagonal.Color;
					case BordersIndex.Bottom:
						return _cachedBorderData.Bottom.Color;
					case BordersIndex.Left:
						return _cachedBorderData.Left.Color;
					case BordersIndex.Right:
						return _cachedBorderData.Right.Color;
					case BordersIndex.Top:
						return _cachedBorderData.Top.Color;
					case BordersIndex.InsideHorizontal:
						return _cachedBorderData.Horizontal.Color;
					case BordersIndex.InsideVertical:
						return _cachedBorderData.Vertical.Color;
					// All reports a color only when top, left, right and bottom agree. A shared
					// color of type None, or any mismatch, yields AutoInternal.
					case BordersIndex.All:
						if (_cachedBorderData._top._color.Equals(_cachedBorderData._left._color) &&
							_cachedBorderData._top._color.Equals(_cachedBorderData._right._color) &&
							_cachedBorderData._top._color.Equals(_cachedBorderData._bottom._color))
						{
							return (_cachedBorderData._top._color._colorType != ColorType.None) ? _cachedBorderData._top._color : Color.AutoInternal;
						}
						break;
				}

				return Color.AutoInternal;
			}
			set
			{
				// Only the color is set; the style comes from BorderLine.Empty. When that style is
				// Unset, ModifyBorderLine takes the color-only path, which gives a line without a
				// style the Thin style.
				BorderLine lineData = BorderLine.Empty;
				lineData._color = value;
				ApplyChanged(ref lineData);
			}
		}

		BorderLineStyle IBorder.LineStyle
		{
			get
			{
				UpdateStyles();

				BorderLineStyle lineStyle;
				// Both diagonals share one Diagonal line, so each direction reports a style only
				// when its own direction flag is on.
				switch (_borderIndex)
				{
					case BordersIndex.DiagonalDown:
						if (_cachedBorderData.DiagonalDown)
						{
							lineStyle = _cachedBorderData.Diagonal.Style;
							break;
						}

						return BorderLineStyle.None;
					case BordersIndex.DiagonalUp:
						if (_cachedBorderData.DiagonalUp)
						{
							lineStyle = _cachedBorderData.Diagonal.Style;
							break;
						}

						return BorderLineStyle.None;
					case BordersIndex.Bottom:
						lineStyle = _cachedBorderData.Bottom.Style;
						break;
					case BordersIndex.Left:
						lineStyle = _cachedBorderData.Left.Style;
						break;
					case BordersIndex.Right:
						lineStyle = _cachedBorderData.Right.Style;
						break;
					case BordersIndex.Top:
						lineStyle = _cachedBorderData.Top.Style;
						break;
					case BordersIndex.InsideHorizontal:
						lineStyle = _cachedBorderData.Horizontal.Style;
						break;
					case BordersIndex.InsideVertical:
						lineStyle = _cachedBorderData.Vertical.Style;
						break;
					// All reports a style only when the four outer sides share it; otherwise None.
					case BordersIndex.All:
						lineStyle = _cachedBorderData._top._style;
						if (lineStyle != _cachedBorderData._left._style ||
							lineStyle != _cachedBorderData._right._style ||
							lineStyle != _cachedBorderData._bottom._style)
						{
							return BorderLineStyle.None;
						}
						break;
					default:
						return BorderLineStyle.None;
				}

				// Unset never leaks out; callers see None instead.
				return lineStyle != BorderLineStyle.Unset ? lineStyle : BorderLineStyle.None;
			}
			set
			{
				// Unset is ignored on write. The empty color tells ModifyBorderLine to keep the
				// line's existing color, or to use Auto when there is none.
				if (value != BorderLineStyle.Unset)
				{
					BorderLine lineData = new BorderLine(value, Color.EmptyInternal);
					ApplyChanged(ref lineData);
				}
			}
		}

		#endregion

		/// <summary>
		/// Writes one line without touching the facing edge of neighboring cells.
		/// </summary>
		internal void SetDirectBorderLine(BorderLine borderData)
		{
			ApplyChanged(ref borderData, false);
		}

		/// <summary>
		/// The modifier is shared by the instance, so its _lineData and _bordersIndex are loaded
		/// here and any temporary index change is restored before returning. For outer sides with
		/// applyNeighbor, the adjacent cells' facing edge is also checked. If that edge has a style
		/// and differs from the new line, it is edited too. In non-legacy mode it is set to NoLine,
		/// removing the duplicate. In legacy mode it gets the same line.
		/// </summary>
		internal void ApplyChanged(ref BorderLine modifiedLineBorder, bool applyNeighbor = true)
		{
			if (!_immutable)
			{
				BorderModifier borderModifier = _borderModifier;
				borderModifier._lineData = modifiedLineBorder;
				var actionCategory = GrapeCity.Spreadsheet.UI.ActionCategory.Border;
				if (_differentialFormat != null)
				{
					borderModifier.Apply(_differentialFormat);
				}
				else if (_worksheetRange != null)
				{
					// Row, Column, Row2 and Column2 are copied so RefineAccessibleRangeReference
					// can adjust them without changing the instance's range.
					int row = Row, column = Column, row2 = Row2, column2 = Column2;
					Worksheet worksheet = _worksheetRange._worksheet;

					worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);

					bool isExcelBorder = !worksheet._workbook.IsLegacyBorder();

					switch (_borderIndex)
					{
						case BordersIndex.Bottom:
							borderModifier.Apply(row2, column, row2, column2);
							// The row below exists only when row2 + 1 is still inside the sheet's
							// row count.
							if (applyNeighbor && (row2 >= 0 && row2 + 1 < worksheet._rowCount))
							{
								// The last argument's meaning is defined in Styles; the returned
								// common style tells whether the cells below share a top edge
								// worth updating.
								var borderData = Styles.GetCommonStyle(worksheet, row2 + 1, column, row2 + 1, column2, out _, true)._border;
								if (borderData._top._style != 0 && !borderData._top.Equals(ref modifiedLineBorder))
								{
									// borderData is a local copy, so its _top temporarily stores
									// the new line while the modifier is set to NoLine for the
									// neighbor pass.
									if (isExcelBorder)
									{
										borderData._top = borderModifier._lineData;
										borderModifier._lineData = BorderLine.NoLine;
									}

									// The facing edge of the cells below is their Top, so the
									// index is switched for this one Apply and then put back.
									var savedBorderIndex = borderModifier._bordersIndex;
									borderModifier._bordersIndex = BordersIndex.Top;
									borderModifier.Apply(row2 + 1, column, row2 + 1, column2);
									borderModifier._bordersIndex = savedBorderIndex;

									if (isExcelBorder)
									{
										// Restores the line that was saved in borderData._top, so
										// later Apply calls on this modifier use the caller's line
										// again.
										borderModifier._lineData = borderData._top;
									}
								}
							}
							break;
						case BordersIndex.Left:
							borderModifier.Apply(row, column, row2, column);
							// Column 0 has no neighbor to its left.
							if (applyNeighbor && column > 0)
							{
								var borderData = Styles.GetCommonStyle(worksheet, row, column - 1, row2, column - 1, out _, true)._border;
								if (borderData._right._style != 0 && !borderData._right.Equals(ref modifiedLineBorder))
								{
									if (isExcelBorder)
									{
										borderData._right = borderModifier._lineData;
										borderModifier._lineData = BorderLine.NoLine;
									}

									var savedBorderIndex = borderModifier._bordersIndex;
									borderModifier._bordersIndex = BordersIndex.Right;
									borderModifier.Apply(row, column - 1, row2, column - 1);
									borderModifier._bordersIndex = savedBorderIndex;

									if (isExcelBorder)
									{
										borderModifier._lineData = borderData._right;
									}
								}
							}
							break;
						case BordersIndex.Right:
							borderModifier.Apply(row, column2, row2, column2);
							// The column to the right exists only when column2 + 1 is inside the
							// sheet's column count.
							if (applyNeighbor && (column2 >= 0 && column2 + 1 < worksheet._columnCount))
							{
								var borderData = Styles.GetCommonStyle(worksheet, row, column2 + 1, row2, column2 + 1, out _, true)._border;
								if (borderData._left._style != 0 && !borderData._left.Equals(ref modifiedLineBorder))
								{
									if (isExcelBorder)
									{
										borderData._left = borderModifier._lineData;
										borderModifier._lineData = BorderLine.NoLine;
									}

									var savedBorderIndex = borderModifier._bordersIndex;
									borderModifier._bordersIndex = BordersIndex.Left;
									borderModifier.Apply(row, column2 + 1, row2, column2 + 1);
									borderModifier._bordersIndex = savedBorderIndex;

									if (isExcelBorder)
									{
										borderModifier._lineData = borderData._left;
									}
								}
							}
							break;
						case BordersIndex.Top:
							borderModifier.Apply(row, column, row, column2);
							// Row 0 has no neighbor above.
							if (applyNeighbor && (row > 0))
							{
								var borderData = Styles.GetCommonStyle(worksheet, row - 1, column, row - 1, column2, out _, true)._border;
								if (borderData._bottom._style != 0 && !borderData._bottom.Equals(ref modifiedLineBorder))
								{
									if (isExcelBorder)
									{
										borderData._bottom = borderModifier._lineData;
										borderModifier._lineData = BorderLine.NoLine;
									}

									var savedBorderIndex = borderModifier._bordersIndex;
									borderModifier._bordersIndex = BordersIndex.Bottom;
									borderModifier.Apply(row - 1, column, row - 1, column2);
									borderModifier._bordersIndex = savedBorderIndex;

									if (isExcelBorder)
									{
										borderModifier._lineData = borderData._bottom;
									}
								}
							}
							break;
						// Inside lines are stored as cell edges. For rows 1..4, row 1 gets a
						// bottom edge and row 4 a top edge. Rows 2..3 get both edges through
						// IntervalHorizontal. A single-row range has no inside line, so nothing is
						// written.
						case BordersIndex.InsideHorizontal:
							if (row != row2)
							{
								borderModifier._bordersIndex = BordersIndex.Bottom;
								borderModifier.Apply(row, column, row, column2);
								borderModifier._bordersIndex = BordersIndex.Top;
								borderModifier.Apply(row2, column, row2, column2);
								if (row + 1 < row2)
								{
									borderModifier._bordersIndex = BordersIndex.IntervalHorizontal;
									borderModifier.Apply(row + 1, column, row2 - 1, column2);
								}
								// Puts the modifier back to this instance's own index after the
								// temporary edge indexes.
								borderModifier._bordersIndex = _borderIndex;
							}
							break;
						// Same split as the horizontal case, using right, left and
						// IntervalVertical edges across columns.
						case BordersIndex.InsideVertical:
							if (column != column2)
							{
								borderModifier._bordersIndex = BordersIndex.Right;
								borderModifier.Apply(row, column, row2, column);
								borderModifier._bordersIndex = BordersIndex.Left;
								borderModifier.Apply(row, column2, row2, column2);
								if (column + 1 < column2)
								{
									borderModifier._bordersIndex = BordersIndex.IntervalVertical;
									borderModifier.Apply(row, column + 1, row2, column2 - 1);
								}
								borderModifier._bordersIndex = _borderIndex;
							}
							break;
						case BordersIndex.All:
						case BordersIndex.DiagonalDown:
						case BordersIndex.DiagonalUp:
						case BordersIndex.Diagonal:
							// These indexes cover the whole range in one pass; Modify decides
							// which lines of each cell change.
							borderModifier.Apply(row, column, row2, column2);
							break;
					}
				}
				else if (_worksheetRanges != null)
				{
					// Each sub-range gets its own instance, so neighbor handling and coordinate
					// refinement run per range.
					foreach (var worksheetRange in _worksheetRanges)
					{
						new BordersImpl(worksheetRange, _borderIndex).ApplyChanged(ref modifiedLineBorder);
					}
				}
				else if (_namedStyleDataId != int.MinValue)
				{
					// Apply on a named style returns extra UI categories, which are OR-ed into the
					// notification.
					actionCategory = actionCategory | borderModifier.Apply(_namedStyleDataId);
				}
				else
					return;

				// Reached only when one of the targets above was edited; a target-less instance
				// returns early without notifying.
				Dirty();

				NotifyStyleUIChanged(actionCategory);
			}
		}

		/// <summary>
		/// Applies a whole Border value. An empty Border clears only a differential format's
		/// border; every other target returns without any change or notification.
		/// </summary>
		public void ApplyBorder(Border border)
		{
			if (!_immutable)
			{
				var actionCategory = GrapeCity.Spreadsheet.UI.ActionCategory.Border;
				if (border.IsEmpty())
				{
					if (_differentialFormat != null)
					{
						((DifferentialFormat)_differentialFormat).Border = Border.Empty;
					}
					else
						return;
				}
				else
				{
					BorderModifier borderModifier = _borderModifier;
					if (_differentialFormat != null)
					{
						borderModifier._bordersIndex = BordersIndex.Full;
						borderModifier._borderData = border;
						borderModifier.Apply(_differentialFormat);
						Dirty();
					}
					else if (_worksheetRange != null)
					{
						int row = Row, row2 = Row2;
						int column = Column, column2 = Column2;

						// Outline writes the four outer edges of the range from the Border's
						// sides. With one row and equal top and bottom lines, IntervalHorizontal
						// writes both edges in a single pass.
						if (border.Outline)
						{
							borderModifier._lineData = border._top;
							if (row == row2 && border._top.Equals(ref border._bottom))
							{
								borderModifier._bordersIndex = BordersIndex.IntervalHorizontal;
								borderModifier.Apply(row, column, row, column2);
							}
							else
							{
								borderModifier._bordersIndex = BordersIndex.Top;
								borderModifier.Apply(row, column, row, column2);

								borderModifier._bordersIndex = BordersIndex.Bottom;
								borderModifier._lineData = border._bottom;
								borderModifier.Apply(row2, column, row2, column2);
							}

							borderModifier._lineData = border._left;
							// Same shortcut for a single column whose left and right lines match.
							if (column == column2 && border._left.Equals(ref border._right))
							{
								borderModifier._bordersIndex = BordersIndex.IntervalVertical;
								borderModifier.Apply(row, column, row2, column);
							}
							else
							{
								borderModifier._bordersIndex = BordersIndex.Left;
								borderModifier.Apply(row, column, row2, column);
								borderModifier._bordersIndex = BordersIndex.Right;
								borderModifier._lineData = border._right;
								borderModifier.Apply(row, column2, row2, Column2);
							}
						}
						else
						{
							// The Border is stored in _borderData for the indexes that read it,
							// Diagonal and Full; the side and inside cases still go through Modify
							// using the modifier's index.
							borderModifier._borderData = border;

							switch (_borderIndex)
							{
								case BordersIndex.Bottom:
									borderModifier.Apply(row2, column, row2, column2);
									break;
								case BordersIndex.Left:
									borderModifier.Apply(row, column, row2, column);
									break;
								case BordersIndex.Right:
									borderModifier.Apply(row, column2, row2, column2);
									break;
								case BordersIndex.Top:
									borderModifier.Apply(row, column, row, column2);
									break;
								case BordersIndex.InsideHorizontal:
									if (row != row2)
									{
										borderModifier._bordersIndex = BordersIndex.Bottom;
										borderModifier.Apply(row, column, row, column2);
										borderModifier._bordersIndex = BordersIndex.Top;
										borderModifier.Apply(row2, column, row2, column2);
										if (row + 1 < row2)
										{
											borderModifier._bordersIndex = BordersIndex.IntervalHorizontal;
											borderModifier.Apply(row + 1, column, row2 - 1, column2);
										}
									}
									break;
								case BordersIndex.InsideVertical:
									if (column != column2)
									{
										borderModifier._bordersIndex = BordersIndex.Right;
										borderModifier.Apply(row, column, row2, column);
										borderModifier._bordersIndex = BordersIndex.Left;
										borderModifier.Apply(row, column2, row2, column2);
										if (column + 1 < column2)
										{
											borderModifier._bordersIndex = BordersIndex.IntervalVertical;
											borderModifier.Apply(row, column + 1, row2, column2 - 1);
										}
									}
									break;
								case BordersIndex.All:
								case BordersIndex.DiagonalDown:
								case BordersIndex.DiagonalUp:
								case BordersIndex.Diagonal:
								case BordersIndex.Full:
									// All is promoted to Full so every outer side and the diagonal
									// are copied. Inside lines are blanked in the copy; Modify
									// reads them only for differential-format storage.
									if (_borderIndex == BordersIndex.All)
										borderModifier._bordersIndex = BordersIndex.Full;
									borderModifier._borderData._horizontal = BorderLine.Empty;
									borderModifier._borderData._vertical = BorderLine.Empty;
									borderModifier.Apply(row, column, row2, column2);
									break;
							}
						}
					}
					else if (_worksheetRanges != null)
					{
						// Each sub-range gets its own borders object with the same index,
						// repeating this logic per range.
						for (int i = 0, n = _worksheetRanges.Length; i < n; ++i)
							_worksheetRanges[i].CreateBorders(_borderIndex).ApplyBorder(border);
					}
					else if (_namedStyleDataId != int.MinValue)
					{
						// A named style has no inside lines, so they are blanked before the Full
						// copy. Border is a by-value parameter, so the caller's value is
						// unchanged.
						border.Vertical = BorderLine.Empty;
						border.Horizontal = BorderLine.Empty;
						borderModifier._bordersIndex = BordersIndex.Full;
						borderModifier._borderData = border;
						actionCategory = actionCategory | borderModifier.Apply(_namedStyleDataId);
						Dirty();
					}
					// Restores the shared modifier's index after the Full or edge indexes set
					// above.
					borderModifier._bordersIndex = _borderIndex;
				}

				NotifyStyleUIChanged(actionCategory);
			}
		}

		/// <summary>
		/// Without workbook storage there is nothing to reload, so _cachedBorderData keeps whatever
		/// it already holds.
		/// </summary>
		protected override void UpdateStyles()
		{
			if (_workbookStyleStorage != null)
				base.UpdateStyles();
		}

		/// <summary>
		/// Carries one pending border edit: _bordersIndex picks which lines change, _lineData feeds
		/// single-line indexes, and _borderData feeds Diagonal and Full.
		/// </summary>
		internal sealed class BorderModifier : StyleModifier
		{
			public BorderModifier(WorksheetStyleStorage worksheetStyleStorage, BordersIndex bordersIndex)
				: base(worksheetStyleStorage)
			{
				_bordersIndex = bordersIndex;
			}
			public BorderModifier(WorkbookStyleStorage workbookStyleStorage, BordersIndex bordersIndex, bool isExtendDxfStorage)
				: base(workbookStyleStorage, isExtendDxfStorage)
			{
				_bordersIndex = bordersIndex;
			}

			private protected override void CleanTemporaryIntern(int modifiedStyleDataId, ref StyleData cellStyleData)
			{
				// Drops the cell's border entry when it is no longer used.
				ReleaseUnusedBorder(ref cellStyleData);
			}

			/// <summary>
			/// A true result from Modify means the cell's style is now completely empty.
			/// int.MinValue stands for the default style instead of a stored entry.
			/// </summary>
			internal override int Intern(ref StyleData cellStyleData, bool updateApplyment)
			{
				if (Modify(ref cellStyleData, updateApplyment))
					return int.MinValue; // equals default style data(normal style data).

				if (_styleDataStorage != null)
				{
					// Cell style storage is used when present; otherwise the differential-format
					// storage with reference counting.
					return _styleDataStorage.Intern(ref cellStyleData, 0L);
				}
				else
				{
					return _dxfStyleDataStorage.InternWithRefCount(ref cellStyleData, 0);
				}
			}

			private bool Modify(ref StyleData cellStyleData, bool updateApplyment)
			{
				return Modify(_workbookStyleStorage, _dxfStyleDataStorage != null, _bordersIndex, ref _borderData, ref _lineData, ref cellStyleData, updateApplyment);
			}

			/// <summary>
			/// The edit starts from the cell's stored Border. When the cell has none, it starts
			/// from NoBorder in non-legacy mode and from Empty in legacy mode. The result is
			/// re-interned as a new border id. The method returns true only when the border ends up
			/// empty and the whole style data is empty.
			/// </summary>
			internal static bool Modify(WorkbookStyleStorage workbookStyleStorage, bool isDxf, BordersIndex _bordersIndex, ref Border _borderData, ref BorderLine _lineData, ref StyleData cellStyleData, bool updateApplyment)
			{
				bool isExcelBorder = !workbookStyleStorage._workbook.IsLegacyBorder();

				Border border = (cellStyleData._borderID != int.MinValue) ? workbookStyleStorage._borders.Get(cellStyleData._borderID) : (isExcelBorder ? Border.NoBorder : Border.Empty);

				switch (_bordersIndex)
				{
					case BordersIndex.DiagonalDown:
					case BordersIndex.DiagonalUp:
					{
						BorderLine borderLine = border.Diagonal;
						ModifyBorderLine(ref borderLine, ref _lineData, isExcelBorder);

						// Both directions share one line. Setting a style turns on this direction
						// only. Clearing it turns off this direction only. Suppose both are on and
						// DiagonalUp is cleared: DiagonalDown keeps the old line, which is
						// replaced only once both flags are off.
						bool isDiagonalDown = (_bordersIndex == BordersIndex.DiagonalDown);
						if (borderLine.Style != 0)
						{
							border.Diagonal = borderLine;
							if (isDiagonalDown)
							{
								border.DiagonalDown = true;
							}
							else
							{
								border.DiagonalUp = true;
							}
						}
						else
						{
							if (isDiagonalDown)
							{
								border.DiagonalDown = false;
							}
							else
							{
								border.DiagonalUp = false;
							}

							if (!border.DiagonalDown && !border.DiagonalUp)
							{
								border.Diagonal = borderLine;
							}
						}
					}
					break;
					case BordersIndex.Diagonal:
						// A direction field equal to 255 leaves that flag untouched; the diagonal
						// line is edited only when at least one direction is given.
						if ((_borderData._diagonalDown != 255 || _borderData._diagonalUp != 255))
						{
							BorderLine borderLine = border.Diagonal;
							ModifyBorderLine(ref borderLine, ref _borderData._diagonal, isExcelBorder);
							border.Diagonal = borderLine;

							if (_borderData._diagonalDown != 255)
								border.DiagonalDown = _borderData.DiagonalDown;
							if (_borderData._diagonalUp != 255)
								border.DiagonalUp = _borderData.DiagonalUp;
						}
						break;
					case BordersIndex.Bottom:
						ModifyBorderLine(ref border._bottom, ref _lineData, isExcelBorder);
						break;
					case BordersIndex.Left:
						ModifyBorderLine(ref border._left, ref _lineData, isExcelBorder);
						break;
					case BordersIndex.Right:
						ModifyBorderLine(ref border._right, ref _lineData, isExcelBorder);
						break;
					case BordersIndex.Top:
						ModifyBorderLine(ref border._top, ref _lineData, isExcelBorder);
						break;
					case BordersIndex.InsideHorizontal:
						ModifyBorderLine(ref border._horizontal, ref _lineData, isExcelBorder);
						break;
					case BordersIndex.InsideVertical:
						ModifyBorderLine(ref border._vertical, ref _lineData, isExcelBorder);
						break;
					// Interval indexes edit both opposite edges of every cell, used for rows or
					// columns inside a range.
					case BordersIndex.IntervalVertical:
						ModifyBorderLine(ref border._left, ref _lineData, isExcelBorder);
						ModifyBorderLine(ref border._right, ref _lineData, isExcelBorder);
						break;
					case BordersIndex.IntervalHorizontal:
						ModifyBorderLine(ref border._top, ref _lineData, isExcelBorder);
						ModifyBorderLine(ref border._bottom, ref _lineData, isExcelBorder);
						break;
					case BordersIndex.All:
						// When the four sides already match, one edited line is copied to all four
						// so they stay identical. Otherwise each side is edited on its own.
						if (border.IsSimilarCellBorders())
						{
							BorderLine borderLine = border._top;
							ModifyBorderLine(ref borderLine, ref _lineData, isExcelBorder);
							border._left = border._right = border._top = border._bottom = borderLine;
						}
						else
						{
							ModifyBorderLine(ref border._top, ref _lineData, isExcelBorder);
							ModifyBorderLine(ref border._right, ref _lineData, isExcelBorder);
							ModifyBorderLine(ref border._bottom, ref _lineData, isExcelBorder);
							ModifyBorderLine(ref border._left, ref _lineData, isExcelBorder);
						}
						break;
					case BordersIndex.Full:
						// Full copies the extension data and edits each outer side from the
						// matching side of _borderData.
						border._extend = _borderData._extend;
						ModifyBorderLine(ref border._top, ref _borderData._top, isExcelBorder);
						ModifyBorderLine(ref border._right, ref _borderData._right, isExcelBorder);
						ModifyBorderLine(ref border._bottom, ref _borderData._bottom, isExcelBorder);
						ModifyBorderLine(ref border._left, ref _borderData._left, isExcelBorder);
						// Inside lines are kept only in differential formats; cell borders have no
						// horizontal or vertical line of their own.
						if (isDxf)
						{
							ModifyBorderLine(ref border._horizontal, ref _borderData._horizontal, isExcelBorder);
							ModifyBorderLine(ref border._vertical, ref _borderData._vertical, isExcelBorder);
						}
						if ((_borderData._diagonalDown != 255 || _borderData._diagonalUp != 255))
						{
							BorderLine borderLine = border.Diagonal;
							ModifyBorderLine(ref borderLine, ref _borderData._diagonal, isExcelBorder);
							border.Diagonal = borderLine;

							if (_borderData._diagonalDown != 255)
								border.DiagonalDown = _borderData.DiagonalDown;
							if (_borderData._diagonalUp != 255)
								border.DiagonalUp = _borderData.DiagonalUp;
						}
						break;
				}

				// An empty result stores no border at all, using int.MinValue as the id.
				int borderId = border.IsEmpty() ? int.MinValue : workbookStyleStorage._borders.Intern(ref border, 0L);
				cellStyleData._borderID = borderId;
				if (borderId != int.MinValue)
				{
					if (updateApplyment)
					{
						// A border equal to NoBorder counts as not applied, so the Border
						// applyment bit is cleared; any other border sets it.
						if (Border.NoBorder.Equals(ref border))
						{
							cellStyleData._applyment &= StyleFormatApplyment.Mask & ~StyleFormatApplyment.Border;
						}
						else
						{
							cellStyleData._applyment |= (StyleFormatApplyment.Border);
						}
					}
					return false;
				}
				else
				{
					// If border was erased, update apply flag immediately.
					if (updateApplyment)
					{
						cellStyleData._applyment &= StyleFormatApplyment.Mask & ~StyleFormatApplyment.Border;
					}

					// With the border removed, the caller learns whether anything else remains in
					// the style.
					return cellStyleData.IsEmpty();
				}
			}

			/// <summary>
			/// If the edit empties the named style, it is reset. If only the border went away, it
			/// falls back to the normal named style's border id, with the Border applyment bit
			/// cleared.
			/// </summary>
			internal override void Modify(ref NamedStyleData namedStyleData)
			{
				if (Modify(ref namedStyleData._styleData, false))
				{
					namedStyleData.Reset(_workbookStyleStorage);
				}
				else
				{
					if (namedStyleData._styleData._borderID == int.MinValue)
					{
						namedStyleData._styleData._borderID = _workbookStyleStorage._normalNamedStyleData._borderID;
						namedStyleData._styleData._applyment &= StyleFormatApplyment.Mask & ~StyleFormatApplyment.Border;
					}
				}
			}

			internal BordersIndex _bordersIndex;
			internal BorderLine _lineData;
			internal Border _borderData;

			/// <summary>
			/// With a style in the edit, the style is copied. Style 0 forces Auto color. Other
			/// styles keep the line's color, or use Auto when it has none, unless the edit brings a
			/// color. With an Unset style, only the color is edited. An empty color clears the
			/// whole line. A color on a line without a style makes it Thin, so a color-only edit on
			/// a cell with no left line gives a thin colored line.
			/// </summary>
			private static void ModifyBorderLine(ref BorderLine borderLine, ref BorderLine _lineData, bool isExcelBorder)
			{
				if (_lineData.Style != BorderLineStyle.Unset)
				{
					// The style is assigned and tested in one step; 0 is taken as the no-line
					// style.
					if ((borderLine._style = _lineData.Style) == 0)
					{
						borderLine._color = Color.AutoInternal;
					}
					else
					{
						var preferredColor = _lineData.Color;
						if (preferredColor.IsEmpty())
						{
							if (borderLine._color.IsEmpty())
								borderLine._color = Color.AutoInternal;
						}
						else
						{
							borderLine._color = _lineData.Color;
						}
					}
					return;
				}

				var colorData = borderLine._color = _lineData.Color;

				if (colorData.IsEmpty())
				{
					borderLine = BorderLine.Empty;
				}
				else if (borderLine._style == 0 || borderLine._style == BorderLineStyle.Unset)
				{
					borderLine._style = BorderLineStyle.Thin;
				}
			}

			private protected override void BeforeApplyIntersectedTables(Worksheet worksheet, ref int row, ref int column, ref int row2, ref int column2)
			{
				//----- Update row,column and row2,column2 in before call of Apply method  

				if (_bordersIndex == BordersIndex.IntervalHorizontal)
				{
					// Interval edits grow the range by one row on each side, clamped to the sheet,
					// so bordering rows are included; other indexes pass through unchanged.
					if (row > 0)
						--row;
					if (row2 < worksheet.RowCount - 1)
						++row2;
				}
				else if (_bordersIndex == BordersIndex.IntervalVertical)
				{
					if (column > 0)
						--column;
					if (column2 < worksheet.ColumnCount - 1)
						++column2;
				}
			}
		}
	 }
}
