/*
 * Implements an autofilter criterion that keeps rows by cell fill or by font color. The wanted
 * fill or color is held in _fillData. Once attached by Initialize or an import, the filter also
 * holds one reference to a differential format (dxf) in the workbook storage; the Fill and
 * FontColor setters swap that reference and Dispose releases it. Apply first writes a decision for
 * the whole row range from the column's composite style. It then walks the column's cell-style
 * intervals, or row-style intervals, to flip individual runs, and finally passes the shared chunk
 * data to worksheet plugins. Export and import map the colorFilter element's cellColor and dxfId
 * attributes.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.Biff12;
using System.Xml;

namespace GrapeCity.Spreadsheet
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ColorFilter : Filter, IDxf
	{
		/// <summary>
		/// Gradient description kept outside any storage until InitDxf interns it; it is only
		/// consulted when the fill carries a gradient effect id.
		/// </summary>
		internal GradientFillEffect _gradientFillEffect;
		/// <summary>
		/// The fill to match in fill mode; in font mode the wanted color is read from this fill's
		/// pattern color by FontColor and ApplyInternal.
		/// </summary>
		internal GrapeCity.Spreadsheet.Fill _fillData;
		/// <summary>
		/// Storage owning the dxf in _dxfId; set by Initialize, ImportExcel and ImportBiff12, and
		/// required by the DxfId setter and Dispose whenever an id is held.
		/// </summary>
		internal DifferentialFormatStorage _differentialFormats;
		internal bool _cellFillColor;
		/// <summary>
		/// Index of the dxf this filter holds one reference to, with Int32.MinValue meaning none is
		/// held.
		/// </summary>
		internal int _dxfId;
		/// <summary>
		/// When true, the walkers resolve cells whose own style leaves fill or font undefined
		/// through CompositeFill or CompositeFontColor.
		/// </summary>
		bool _customizableComposing;

		/// <summary>
		/// Leaves every field at its default value; ImportExcel or ImportBiff12 then supply the
		/// mode, fill and dxf id.
		/// </summary>
		internal ColorFilter()
		{
		}

		/// <summary>
		/// Copies the mode and fill but resets _dxfId and does not copy the storage, so the clone
		/// holds no dxf until Initialize runs. The gradient comes from the source's storage when
		/// the source is attached, otherwise from its detached copy.
		/// </summary>
		private ColorFilter(ColorFilter source)
		{
			this._dxfId = Int32.MinValue;
			this._cellFillColor = source._cellFillColor;
			this._fillData = source._fillData;
			if (this._fillData.HasGradientEffect)
			{
				this._gradientFillEffect = source._differentialFormats != null
					? source._differentialFormats._workbookStyleStorage._gradientFillEffects.Get(this._fillData._gradientEffectId)
					: source._gradientFillEffect;
			}
		}

		public ColorFilter(Color color, bool isFillColor)
		{
			this.SetColor(color, isFillColor);
		}

		internal void SetColor(Color color, bool isFillColor)
		{
			// Resets the id without touching any storage, so a new dxf is only allocated by a
			// later Initialize.
			this._dxfId = Int32.MinValue;
			this._cellFillColor = isFillColor;
			// An undefined color becomes the no-fill fill; any other color is wrapped in a new
			// Fill.
			this._fillData = color.IsNoDefinedColor()
				? GrapeCity.Spreadsheet.Fill.NoFillInternal
				: new GrapeCity.Spreadsheet.Fill(color);
		}

		internal void ImportBiff12(ImportContext context, Biff12RecordVisitor record)
		{
			var styles = context.Workbook._styles;
			var differentialFormats = styles._workbookStyleStorage._differentialFormats;
			// The file's dxf index is mapped to the workbook index; the two ReadInt32 calls must
			// stay in record order, dxf first, then the mode flag where 1 means fill mode.
			var dxfId = context.DifferentialFormatIDMapper[record.ReadInt32()];
			this._cellFillColor = record.ReadInt32() == 1;
			// Takes the one reference this filter later releases in Dispose or in the setters.
			differentialFormats.IncreaseRefCount(dxfId);
			this._dxfId = dxfId;
			this._fillData = differentialFormats._workbookStyleStorage._fills.Get(differentialFormats._valueLookup[dxfId]._fillID);
			this._differentialFormats = differentialFormats;
		}

		public ColorFilter(IWorkbook workbook, Fill fill)
		{
			this.SetFill(workbook, fill);
		}

		internal void SetFill(IWorkbook workbook, Fill fill)
		{
			this._dxfId = Int32.MinValue;
			int gradientID;
			this._fillData = fill;
			// A gradient fill needs a workbook to resolve its effect; without one the filter falls
			// back to no fill rather than keep an id it cannot resolve.
			if ((gradientID = fill._gradientEffectId) != Int32.MinValue)
			{
				if (workbook != null)
				{
					this._gradientFillEffect = ((Workbook)workbook)._styles._workbookStyleStorage._gradientFillEffects.Get(gradientID);
				}
				else
				{
					this._fillData = Fill.NoFillInternal;
				}
			}

			// A Fill always implies fill mode, whatever mode was set before.
			this._cellFillColor = true;
		}

		#region IDxf
		int IDxf.DxfId
		{
			get { return this._dxfId; }
			// Refreshes _fillData from the dxf at the new id: its fill in fill mode, or a new Fill
			// built from its font color in font mode; Int32.MinValue gives the empty fill.
			// Reference counts are not changed here.
			set
			{
				this._dxfId = value;
				if (this._cellFillColor)
				{
					if (value != Int32.MinValue)
					{
						this._fillData = this._differentialFormats._workbookStyleStorage._fills.Get(this._differentialFormats.Get(value)._fillID);
					}
					else
					{
						this._fillData = GrapeCity.Spreadsheet.Fill.EmptyInternal;
					}
				}
				else
				{
					if (value != Int32.MinValue)
					{
						var fData = new Fill(this._differentialFormats._workbookStyleStorage._fonts.Get(this._differentialFormats.Get(value)._fontID)._color);
						this._fillData = fData;
					}
					else
					{
						this._fillData = GrapeCity.Spreadsheet.Fill.EmptyInternal;
					}
				}
			}
		}

		Worksheet IDxf.Worksheet
		{
			// Always null.
			get { return null; }
		}
		#endregion

		internal bool CustomizableComposing
		{
			get { return this._customizableComposing; }
			set { this._customizableComposing = value; }
		}

		public bool ByFillColor
		{
			get
			{
				return this._cellFillColor;
			}
			// Only flips the mode; _fillData and the dxf stay as they are, so Fill and FontColor
			// then read the same stored fill differently.
			set
			{
				this._cellFillColor = value;
			}
		}

		public Fill Fill
		{
			get
			{
				// In font mode no fill is reported.
				return this._cellFillColor
					? this._fillData
					: GrapeCity.Spreadsheet.Fill.NoFillInternal;
			}
			set
			{
				// Ignored in font mode. When attached, the old dxf reference is released and a
				// fresh dxf holding the new fill is allocated, rather than editing the shared one.
				if (this._cellFillColor)
				{
					this._fillData = value;
					if (this._differentialFormats != null)
					{
						if (this._dxfId != Int32.MinValue)
						{
							this._differentialFormats.Remove(this._dxfId, 1);
						}
						this.InitDxf(this._differentialFormats);
					}
				}
			}
		}

		public Color FontColor
		{
			get
			{
				// Fill mode reports automatic color.
				return this._cellFillColor
					? Color.AutoInternal
					: this._fillData._patternColor;
			}
			set
			{
				// Ignored in fill mode.
				if (!this._cellFillColor)
				{
					// Setting the font color releases the old dxf and allocates a new one with
					// the new color.
					this._fillData._patternColor = value;
					if (this._differentialFormats != null)
					{
						if (this._dxfId != Int32.MinValue)
						{
							this._differentialFormats.Remove(this._dxfId, 1);
						}
						this.InitDxf(this._differentialFormats);
					}
				}
			}
		}

		/// <summary>Applies filter to given worksheet.</summary>
		/// <param name="row">Row which need to filter.</param>
		/// <param name="column">Column which need to filter.</param>
		/// <param name="worksheet">The worksheet which autofilter is applied to.</param>
		internal virtual void ApplyInternal(Worksheet worksheet, int column, int row, int row2, GrapeCity.Spreadsheet.IndexBitmap filterOutList)
		{
			// Marks rows row..row2 of column in filterOutList, where a set bit hides the row. A
			// column-wide decision is written first, and the per-run checks then only write runs
			// that differ from it. When ApplyFilteringAboveRow reports customization, every run is
			// written either way.
			Workbook workbook = worksheet._workbook;
			Styles styles = workbook._styles;
			WorkbookStyleStorage wStorage = styles._workbookStyleStorage;
			WorksheetStyleStorage styleStorage = worksheet._styleStorage;
			StyleDataStorage styleDataStorage = wStorage._styleDatas;

			FontStorage fonts = wStorage._fonts;
			// Passed by reference through the recursive walkers and the plugins; the fields set
			// below steer IsInFilteredProperties.
			ColorFilterChunkData data = new ColorFilterChunkData()
			{
				styleDataStorage = styleDataStorage,
				fillStorage = wStorage._fills,
				GradientFillEffectStorage = wStorage._gradientFillEffects,
				fontStorage = fonts,
				worksheet = worksheet,
				Workbook = workbook,
				ColorManager = workbook._workbookSet._colorManager,
				filterOutList = filterOutList,
			};

			if (this._cellFillColor)
			{
				// Fill mode reads the wanted fill back from the referenced dxf rather than from
				// _fillData.
				int filteredfillID = wStorage._differentialFormats.Get(this._dxfId)._fillID;
				Fill filteredFill = (filteredfillID == Int32.MinValue)
					? GrapeCity.Spreadsheet.Fill.EmptyInternal
					: wStorage._fills.Get(filteredfillID);

				// A solid fill without a pattern color gets a fixed indexed color before ARGB
				// conversion, so it compares as a concrete color.
				if (filteredFill._patternType == PatternType.Solid
					&& filteredFill._patternColor.IsEmpty())
				{
					filteredFill._patternColor = Color.FromIndexedColorInternal(65, 0);
				}
				filteredFill.ConvertToArgb(workbook);
				// True when the filtered fill has no gradient effect; only such a fill can count
				// as no fill.
				bool gradientFills = filteredFill._gradientEffectId == Int32.MinValue;
				// Example: a pattern of None or lower, or a solid fill with an undefined color,
				// sets IsFilteredNoFillOrAutoColor. Cells with no fill, or an equivalent empty
				// fill, then match.
				bool filteredNoFillColorAndNoFillPresets = gradientFills
					? data.IsFilteredNoFillOrAutoColor =
						(filteredFill._patternType <= PatternType.None
						|| filteredFill._patternType == PatternType.Solid
						&& filteredFill._patternColor.IsNoDefinedColor())
					: false;
				// The raw id lets identical ids match without comparing contents. Int32.MinValue
				// becomes 0x80000000 here and casts back unchanged in IsInFilteredProperties.
				data.filteredFillIdOrColorArgb = (uint)filteredfillID;

				if (filteredNoFillColorAndNoFillPresets)
				{
					data.FilteredFill = GrapeCity.Spreadsheet.Fill.NoFillInternal;
				}
				else
				{
					data.FilteredFill = filteredFill;

					if (filteredFill._gradientEffectId != Int32.MinValue)
					{
						// Stop colors are converted to ARGB once, on a cloned stop collection, so
						// the comparisons only need to convert the candidate's stops.
						data.GradientFillEffect = data.GradientFillEffectStorage.Get(filteredFill._gradientEffectId);
						data.GradientFillEffect._stops = data.GradientFillEffect._stops.Clone();

						GradientStop[] stops = data.GradientFillEffect._stops._innerArray;
						for (int i = 0; i < stops.Length; i++)
						{
							ref GradientStop stop = ref stops[i];
							stop._color = data.ColorManager.ToArgbColor(workbook, stop._color);
						}
					}
					else
					{
						data.FilteredFill.ConvertToArgb(workbook);
					}
				}

				StyleData normalStyleData = StyleData.Empty;
				// The column's composite style gives the fill of cells with no own style; an
				// undefined fill falls back to the workbook normal style's fill.
				styleStorage.GetCompositeInfo(styles._compositors, -1, column, ref normalStyleData, false);

				int fillID = normalStyleData._fillID;
				if (fillID == Int32.MinValue)
				{
					fillID = wStorage._normalStyleData._fillID;
				}

				bool isColumnFilteredIn = this.IsInFilteredProperties(fillID, ref data, wStorage);

				// The whole range starts with the column decision; the walkers below only flip the
				// rows whose own style decides otherwise.
				if (isColumnFilteredIn)
				{
					filterOutList.Clear(row, row2);
				}
				else
				{
					filterOutList.Fill(row, row2);
				}

				// The base hook returns false. A true result makes the walkers write every run's
				// result, not only runs that differ from the column decision.
				data._columnFilteringCustomized = this.ApplyFilteringAboveRow(worksheet, column, row, row2,
					this._cellFillColor, isColumnFilteredIn, filterOutList);

				IntervalArray<int> cellStyles = styleStorage._cellStyles[column];
				data.isColumnFilteredIn = isColumnFilteredIn;

				// Cell-style intervals take priority, and gaps between them are walked through row
				// styles. Without cell styles, the row styles alone are walked.
				if (cellStyles != null && cellStyles.DataLength > 0)
				{
					data.cells = cellStyles;
					data.rows = styleStorage._rowStyles.DataLength > 0 ? styleStorage._rowStyles : null;
					this.WorkWithCellsIntervalFillAndGrad(column, row, row2, ref data);
				}
				else if (styleStorage._rowStyles.DataLength > 0)
				{
					data.cells = styleStorage._rowStyles;
					this.WorkWithCellsIntervalFillAndGrad(column, row, row2, ref data);
				}

				// Plugins see the bitmap after the built-in pass; true marks fill mode.
				worksheet.ApplyColorFilterPlugins(column, row, row2, true, ref data, filterOutList);
			}
			else
			{
				var colorManager = worksheet._workbookSet._colorManager;
				// An undefined wanted color means automatic and is encoded as 0, with
				// IsFilteredNoFillOrAutoColor set so 0 is never compared as a color.
				bool isFilteredAuto = this._fillData._patternColor.IsNoDefinedColor();
				uint filteredColor = isFilteredAuto ? 0 : (
					this._fillData._patternColor.IsArgbComparable() ?
						this._fillData._patternColor._valueUInt :
						colorManager.ToArgbColor(workbook, this._fillData._patternColor)._valueUInt
				);

				StyleData estimatedStyleData = StyleData.Empty;
				styleStorage.GetCompositeInfo(styles._compositors, -1, column, ref estimatedStyleData, true);

				int estimatedFontID = estimatedStyleData._fontID;
				Color estimatedFontColor = estimatedFontID == Int32.MinValue
					? Color.AutoInternal
					: fonts.Get(estimatedFontID)._color;
				if (!estimatedFontColor.IsArgbComparable())
				{
					estimatedFontColor = colorManager.ToArgbColor(workbook, estimatedFontColor);
				}

				// Automatic matches an undefined column font color or, with flattened styles, a
				// color equal to the normal named font's ARGB; a specific color needs an exact
				// ARGB match.
				bool isColumnFilteredIn = isFilteredAuto
					? estimatedFontColor.IsNoDefinedColor()
					  || (styles.IsFlattenStyles && colorManager.ToArgbColor(workbook, wStorage._normalNamedFont._color)._value == estimatedFontColor._value)
					: (!estimatedFontColor.IsNoDefinedColor()
					  && filteredColor == estimatedFontColor._valueUInt);

				if (isColumnFilteredIn)
				{
					filterOutList.Clear(row, row2);
				}
				else
				{
					filterOutList.Fill(row, row2);
				}

				IntervalArray<int> cellStyles = styleStorage._cellStyles[column];
				data.isColumnFilteredIn = isColumnFilteredIn;
				data.filteredFillIdOrColorArgb = filteredColor;
				data.IsFilteredNoFillOrAutoColor = isFilteredAuto;

				if (cellStyles != null && cellStyles.DataLength > 0)
				{
					data.cells = cellStyles;
					data.rows = styleStorage._rowStyles.DataLength > 0 ? styleStorage._rowStyles : null;
					this.WorkWithCellsIntervalFontAndColorInternal(column, row, row2, ref data);
				}
				else if (styleStorage._rowStyles.DataLength > 0)
				{
					data.cells = styleStorage._rowStyles;
					this.WorkWithCellsIntervalFontAndColorInternal(column, row, row2, ref data);
				}

				worksheet.ApplyColorFilterPlugins(column, row, row2, false, ref data, filterOutList);
			}
		}
		#region ApplyMethods

		/// <summary>
		/// Apply is sealed, so subclasses adjust behavior through ApplyInternal and the virtual
		/// hooks.
		/// </summary>
		protected internal sealed override void Apply(Worksheet worksheet, int column, int row, int row2, GrapeCity.Spreadsheet.IndexBitmap filterOutList)
		{
			this.ApplyInternal(worksheet, column, row, row2, filterOutList);
		}

		internal virtual bool ApplyFilteringAboveRow(Worksheet worksheet, int column, int row, int row2, bool cellFillColor, bool isColumnFilteredIn, GrapeCity.Spreadsheet.IndexBitmap filterOutList) => false;

		#endregion

		#region ApplyHelpers

		/// <summary>
		/// Walks the intervals in data.cells that overlap row..row2 and updates filterOutList one
		/// run at a time. Gaps are walked by recursing with data.rows moved into data.cells and
		/// rows set to null, so the nested call sees row styles only and cannot recurse further.
		/// The fields are restored afterwards because data is shared by reference.
		/// </summary>
		private void WorkWithCellsIntervalFillAndGrad(int column, int row, int row2, ref ColorFilterChunkData data)
		{
			bool hasRows = data.rows != null;
			bool isFilteredFillGrad = data.IsFilteredNoFillOrAutoColor;
			bool isColumnFilteredIn = data.isColumnFilteredIn;
			bool columnfilteringCustomized = data._columnFilteringCustomized;
			GrapeCity.Spreadsheet.IndexBitmap filterOutList = data.filterOutList;
			WorksheetStyleStorage storage = data.worksheet._styleStorage;
			WorkbookStyleStorage wStorage = storage._workbookStyleStorage;
			IntervalArray<int> cellsInterval = data.cells;

			int endInterval = cellsInterval._elementCount;
			int[] startInts = cellsInterval._startIndexes;
			int[] endInts = cellsInterval._endIndexes;
			int[] values = cellsInterval._values;

			// A negative result is the complement of the first interval starting after row.
			// Example: intervals [5..9] and [20..30] with row 12 give ~1, so rows 12..19 are
			// walked from row styles and the walk resumes at 20.
			int index = cellsInterval.BinarySearch(row);

			if (index < 0)
			{
				index = ~index;
				if (index < cellsInterval._elementCount)
				{
					if (hasRows)
					{
						data.cells = data.rows;
						data.rows = null;
						WorkWithCellsIntervalFillAndGrad(column, row, (row = startInts[index]) - 1, ref data);
						data.rows = data.cells;
						data.cells = cellsInterval;
					}
					row = startInts[index];
				}
				else
				{
					if (hasRows)
					{
						data.cells = data.rows;
						data.rows = null;
						WorkWithCellsIntervalFillAndGrad(column, row, row2, ref data);
						data.rows = data.cells;
						data.cells = cellsInterval;
					}
					// Row lies past every cell interval, so only row styles can decide.
					return;
				}
			}

			StyleDataStorage styleDatas = data.styleDataStorage;

			bool isDoApplyFilterAboveColumn = this.CustomizableComposing;
			bool isFlattenStyles = wStorage._styles.IsFlattenStyles;

			while (row <= row2)
			{
				var styleData = styleDatas.Get(values[index]);

				// Unless styles are flattened, a style with a name or extended data goes through
				// LookupNamedStyle before its fill id is read.
				if (!isFlattenStyles)
				{
					if (styleData._name != null || styleData._extended != null)
						storage.LookupNamedStyle(ref styleData);
				}

				int fillID = styleData._fillID;

				// Splits one interval into chunks. A defined fill decides the whole interval. An
				// undefined fill, with CustomizableComposing, is resolved for a single row through
				// CompositeFill, or is skipped to the end of the covering row-style run when that
				// also yields nothing.
				while (true)
				{
					int endOfCurrentChunk;
					bool isChunkEvaluated = true;

					if (fillID == Int32.MinValue)
					{
						// Without CustomizableComposing, a style lacking a fill keeps the column
						// decision already written.
						if (!isDoApplyFilterAboveColumn)
						{
							break;
						}

						fillID = this.CompositeFill(data.worksheet, row, column);

						if (fillID == Int32.MinValue)
						{
							if (!hasRows)
							{
								break;
							}

							int rowIndex = data.rows.BinarySearch(row);

							if (rowIndex < 0)
							{
								rowIndex = ~rowIndex;
								endOfCurrentChunk = rowIndex < data.rows._elementCount
									? data.rows._startIndexes[rowIndex] - 1
									: Int32.MaxValue;
							}
							else
							{
								endOfCurrentChunk = data.rows._endIndexes[rowIndex];
							}

							// The rest of this interval lies inside that row-style run, so nothing
							// here can change.
							if (endInts[index] <= endOfCurrentChunk)
							{
								break;
							}

							isChunkEvaluated = false;
						}
						else
						{
							endOfCurrentChunk = row;
						}
					}
					else
					{
						endOfCurrentChunk = endInts[index];
					}

					if (isChunkEvaluated)
					{
						if (this.IsInFilteredProperties(fillID, ref data, wStorage))
						{
							// Math.Min keeps the write inside row2 even when the chunk runs past
							// it.
							if (!isColumnFilteredIn || columnfilteringCustomized) filterOutList.Clear(row, Math.Min(row2, endOfCurrentChunk));
						}
						else
						{
							if (isColumnFilteredIn || columnfilteringCustomized) filterOutList.Fill(row, Math.Min(row2, endOfCurrentChunk));
						}
					}

					// Stops at row2 or at the interval end; otherwise the next row is resolved
					// afresh, since fillID is reset to undefined.
					if (endOfCurrentChunk >= row2 || endOfCurrentChunk >= endInts[index])
					{
						break;
					}

					fillID = Int32.MinValue;
					row = endOfCurrentChunk + 1;
				}

				if (++index < endInterval)
				{
					// Example: intervals [5..9] and [20..30] with row2 25 give end 20, so the gap
					// 10..19 is walked from row styles before continuing at 20.
					int end = Math.Min(startInts[index], row2 + 1);

					if (hasRows | isFilteredFillGrad)
					{
						if (end - 1 > (row = endInts[index - 1]))
						{
							if (hasRows)
							{
								data.cells = data.rows;
								data.rows = null;
								WorkWithCellsIntervalFillAndGrad(column, row + 1, end - 1, ref data);
								data.rows = data.cells;
								data.cells = cellsInterval;
							}
						}
					}
					row = end;
				}
				else
				{
					// After the last interval, the rows up to row2 are walked from row styles only
					// when row styles exist and such rows remain.
					if (!(hasRows | isFilteredFillGrad) || endInts[index - 1] + 1 > row2 || !hasRows)
					{
						break;
					}

					data.cells = data.rows;
					data.rows = null;
					WorkWithCellsIntervalFillAndGrad(column, endInts[index - 1] + 1, row2, ref data);
					data.rows = data.cells;
					data.cells = cellsInterval;

					return;
				}
			}
		}

		/// <summary>
		/// An identical id always matches. In no-fill mode, an undefined id, a pattern of None or
		/// lower, or a solid fill with an undefined color also matches. Otherwise the pattern type
		/// and ARGB colors are compared, and gradients are compared by type, degree, edges and
		/// stops.
		/// </summary>
		private bool IsInFilteredProperties(int fillID, ref ColorFilterChunkData data, WorkbookStyleStorage wStorage)
		{
			if (fillID == (int)data.filteredFillIdOrColorArgb)
			{
				return true;
			}

			if (data.IsFilteredNoFillOrAutoColor)
			{
				// fill do not define
				if (fillID == Int32.MinValue)
				{
					return true;
				}

				Fill fillCurrent = wStorage._fills.Get(fillID);
				if ((fillCurrent._patternType <= PatternType.None
					|| fillCurrent._patternType == PatternType.Solid
					&& fillCurrent._patternColor.IsNoDefinedColor()))
				{
					return true;
				}

				return false;
			}

			Fill fillEstimated = (fillID == Int32.MinValue)
				? GrapeCity.Spreadsheet.Fill.EmptyInternal
				: wStorage._fills.Get(fillID);
			// Patterned fills between Solid and the gradient types get fixed indexed colors for an
			// undefined foreground or background before comparison.
			if (fillEstimated.PatternType > PatternType.Solid
				&& fillEstimated.PatternType < PatternType.LinearGradient)
			{
				if (fillEstimated._patternColor.IsNoDefinedColor())
				{
					fillEstimated._patternColor = Color.FromIndexedColorInternal(64, 0);
				}
				if (fillEstimated._backgroundColor.IsNoDefinedColor())
				{
					fillEstimated._backgroundColor = Color.FromIndexedColorInternal(65, 0);
				}
			}

			if (!fillEstimated.IsEmpty())
			{
				if (data.FilteredFill._gradientEffectId == Int32.MinValue && fillEstimated._gradientEffectId == Int32.MinValue)
				{
					if (data.FilteredFill._patternType == fillEstimated._patternType)
					{
						// Only the candidate is converted here; the filtered fill was converted to
						// ARGB in ApplyInternal.
						Color fillestClr = data.ColorManager.ToArgbColor(data.Workbook, fillEstimated._patternColor);
						if (data.FilteredFill._patternColor.Equals(ref fillestClr))
						{
							// Non-solid patterns must also match on background color.
							if (fillEstimated._patternType != PatternType.Solid)
							{
								fillestClr = data.ColorManager.ToArgbColor(data.Workbook, fillEstimated._backgroundColor);
								return data.FilteredFill._backgroundColor.Equals(ref fillestClr);
							}

							return true;
						}
					}
					else return false;
				}
				else if (data.FilteredFill._gradientEffectId != Int32.MinValue && fillEstimated._gradientEffectId != Int32.MinValue)
				{
					// The same interned effect id matches without comparing contents.
					if (data.FilteredFill._gradientEffectId == fillEstimated._gradientEffectId) return true;

					GradientFillEffect estimatedGrad = wStorage._gradientFillEffects.Get(fillEstimated._gradientEffectId);
					if (data.GradientFillEffect._gradientType == estimatedGrad._gradientType &&
						data.GradientFillEffect.Degree == estimatedGrad.Degree &&
						data.GradientFillEffect.Top == estimatedGrad.Top &&
						data.GradientFillEffect.Bottom == estimatedGrad.Bottom &&
						data.GradientFillEffect.Left == estimatedGrad.Left &&
						data.GradientFillEffect.Right == estimatedGrad.Right
					)
					{
						GradientStop[] gradStops = data.GradientFillEffect._stops._innerArray;
						GradientStop[] estimagedGrStops = estimatedGrad._stops._innerArray;

						int cont;
						if ((cont = gradStops.Length) == estimagedGrStops.Length)
						{
							// Stops are compared pairwise by index. A pair with differing
							// positions is passed over, and only a color mismatch at equal
							// positions returns false.
							for (int i = 0, count = cont; i < count; i++)
							{
								if (gradStops[i]._position == estimagedGrStops[i]._position)
								{
									if (!(data.ColorManager.ToArgbColor(data.Workbook, estimagedGrStops[i]._color).Equals(ref gradStops[i]._color)))
									{
										return false;
									}
								}
							}
							return true;
						}
					}

				}
			}
			// Differing colors, a mix of gradient and non-gradient fills, and an empty candidate
			// fill all end here as no match.
			return false;
		}

		/// <summary>
		/// Same interval walk as WorkWithCellsIntervalFillAndGrad, but each run's font color is
		/// compared in ARGB against the wanted color in data.filteredFillIdOrColorArgb.
		/// </summary>
		private void WorkWithCellsIntervalFontAndColorInternal(int column, int row, int row2, ref ColorFilterChunkData data)
		{
			bool hasRows = data.rows != null;
			bool isFilteredFillGrad = data.IsFilteredNoFillOrAutoColor;
			bool isColumnFilteredIn = data.isColumnFilteredIn;
			bool columnfilteringCustomized = data._columnFilteringCustomized;
			GrapeCity.Spreadsheet.IndexBitmap filterOutList = data.filterOutList;
			IntervalArray<int> cellsInterval = data.cells;
			int endInterval = cellsInterval._elementCount;
			int[] startInts = cellsInterval._startIndexes;
			int[] endInts = cellsInterval._endIndexes;
			int[] values = cellsInterval._values;
			int index = cellsInterval.BinarySearch(row);

			if (index < 0)
			{
				index = ~index;
				if (index < cellsInterval._elementCount)
				{
					if (hasRows)
					{
						data.cells = data.rows;
						data.rows = null;
						WorkWithCellsIntervalFontAndColorInternal(column, row, (row = startInts[index]) - 1, ref data);
						data.rows = data.cells;
						data.cells = cellsInterval;
					}
					row = startInts[index];
				}
				else
				{
					if (hasRows)
					{
						data.cells = data.rows;
						data.rows = null;
						WorkWithCellsIntervalFontAndColorInternal(column, row, row2, ref data);
						data.rows = data.cells;
						data.cells = cellsInterval;
					}

					return;
				}
			}

			StyleDataStorage styleDatas = data.styleDataStorage;
			GenericStorage<Font> fonts = data.fontStorage;
			ColorManager colorManager = data.worksheet._workbookSet._colorManager;
			Workbook workbook = data.worksheet._workbook;

			uint filteredColor = data.filteredFillIdOrColorArgb;
			// The normal style's font color, in ARGB, lets automatic filtering also accept cells
			// whose font equals it, unless CustomizableComposing is set.
			Color normalColor = workbook.Styles.NormalStyle._font._color;
			if (!normalColor.IsArgbComparable())
			{
				normalColor = colorManager.ToArgbColor(workbook, normalColor);
			}

			bool isDoApplyFilterAboveColumn = this.CustomizableComposing;

			while (row <= row2)
			{
				int endOfCurrentChunk;
				var estimatedFontID = styleDatas.Get(values[index])._fontID;

				while (true)
				{
					Color currentColor;
					bool isChunkEvaluated = true;

					if (estimatedFontID == Int32.MinValue)
					{
						if (!isDoApplyFilterAboveColumn)
						{
							// The end is recorded because the tail handling after the last
							// interval starts from endOfCurrentChunk.
							endOfCurrentChunk = endInts[index];
							break;
						}

						currentColor = this.CompositeFontColor(data.worksheet, row, column);

						if (currentColor._colorType == ColorType.None)
						{
							if (!hasRows)
							{
								endOfCurrentChunk = endInts[index];
								break;
							}

							int rowIndex = data.rows.BinarySearch(row);
							if (rowIndex < 0)
							{
								rowIndex = ~rowIndex;
								endOfCurrentChunk = rowIndex < data.rows._elementCount
									? data.rows._startIndexes[rowIndex] - 1
									: Int32.MaxValue;
							}
							else
							{
								endOfCurrentChunk = data.rows._endIndexes[rowIndex];
							}

							if (endInts[index] <= endOfCurrentChunk)
							{
								break;
							}

							isChunkEvaluated = false;
						}
						else
						{
							endOfCurrentChunk = row;
						}
					}
					else
					{
						currentColor = fonts.Get(estimatedFontID)._color;
						endOfCurrentChunk = endInts[index];
					}

					if (isChunkEvaluated)
					{
						if (!currentColor.IsArgbComparable())
						{
							currentColor = colorManager.ToArgbColor(workbook, currentColor);
						}

						bool currentAuto = currentColor.IsNoDefinedColor();
						// Automatic accepts an undefined color or the normal color; a specific
						// wanted color clears the run only on an exact _valueUInt match.
						if (isFilteredFillGrad && (currentAuto || !this.CustomizableComposing && currentColor.Equals(ref normalColor))
							|| !isFilteredFillGrad && filteredColor == currentColor._valueUInt)
						{
							if (!isColumnFilteredIn || columnfilteringCustomized) filterOutList.Clear(row, Math.Min(row2, endOfCurrentChunk));
						}
						else
						{
							if (isColumnFilteredIn || columnfilteringCustomized) filterOutList.Fill(row, Math.Min(row2, endOfCurrentChunk));
						}
					}

					if (endOfCurrentChunk >= row2 || endOfCurrentChunk >= endInts[index])
					{
						break;
					}

					estimatedFontID = Int32.MinValue;
					row = endOfCurrentChunk + 1;
				}

				if (++index < endInterval)
				{
					int end = Math.Min(startInts[index], row2 + 1);

					if (hasRows | isFilteredFillGrad)
					{
						if (end - 1 > (row = endInts[index - 1]))
						{
							if (hasRows)
							{
								data.cells = data.rows;
								data.rows = null;
								WorkWithCellsIntervalFontAndColorInternal(column, row + 1, end - 1, ref data);
								data.rows = data.cells;
								data.cells = cellsInterval;
							}
						}
					}

					row = end;
				}
				else
				{
					// The tail starts after endOfCurrentChunk, which can lie past the interval end
					// when a row-style run was skipped. It is only walked when row styles exist
					// and rows remain before row2.
					if (!((hasRows | isFilteredFillGrad) && endOfCurrentChunk < row2 && hasRows))
					{
						break;
					}

					data.cells = data.rows;
					data.rows = null;
					WorkWithCellsIntervalFontAndColorInternal(column, endOfCurrentChunk + 1, row2, ref data);
					data.rows = data.cells;
					data.cells = cellsInterval;

					return;
				}
			}
		}

		/// <summary>
		/// The base hooks report nothing, an empty color and Int32.MinValue, so with
		/// CustomizableComposing the walkers fall back to row-style runs.
		/// </summary>
		internal virtual Color CompositeFontColor(Worksheet worksheet, int row, int column) => Color.EmptyInternal;

		internal virtual int CompositeFill(Worksheet worksheet, int row, int column) => Int32.MinValue;

		#endregion

		#region IExportExcel
		internal override bool CanExportToExcel(AutoFilter autoFilter) => true;

		internal sealed override void ExportExcel(XmlWriter writer, ExportContext context)
		{
			const string elementName = "colorFilter";
			writer.WriteStartElement(elementName);

			// cellColor is only written for font mode, because ImportExcel assumes fill mode when
			// the attribute is absent.
			if (!this._cellFillColor)
			{
				writer.WriteAttributeString("cellColor", "0");
			}
			writer.WriteAttributeString("dxfId", this._dxfId.ToString(SpreadsheetHelper.InvariantCultureInfo));

			writer.WriteEndElement();
		}

		/// <summary>
		/// Attributes are dispatched on their first letter: 'c' sets the mode and 'd' maps the
		/// file's dxf index to the workbook index, copies its fill and takes one reference, as
		/// ImportBiff12 does.
		/// </summary>
		internal void ImportExcel(XmlReader reader, ImportContext context)
		{
			this._cellFillColor = true;

			if (reader.MoveToFirstAttribute())
			{
				do
				{
					switch (reader.LocalName[0])
					{
						case 'c':
							this._cellFillColor = OpenXmlHelper.ReadAttributeAsBoolean(reader);
							break;
						case 'd':
							DifferentialFormatStorage differentialFormats = context.DifferentialFormats;
							this._differentialFormats = differentialFormats;
							int fillId = differentialFormats._valueLookup[this._dxfId = context.DifferentialFormatIDMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]]._fillID;
							this._fillData = differentialFormats._workbookStyleStorage._fills.Get(fillId);
							differentialFormats.IncreaseRefCount(this._dxfId);
							break;
						default:
							break;
					}
				} while (reader.MoveToNextAttribute());
			}
		}
		#endregion

		protected internal override void Initialize(IAutoFilterOwner container)
		{
			// A dxf is allocated only when none is held, so imported filters keep their id.
			// Attaching also records the storage that the setters and Dispose rely on.
			if (container != null && this._dxfId == Int32.MinValue)
			{
				this.InitDxf(this._differentialFormats = container.Worksheet._workbook._styles._workbookStyleStorage._differentialFormats);
			}
		}

		private void InitDxf(DifferentialFormatStorage dif)
		{
			// A gradient fill is rebuilt around its effect interned into the target storage, with
			// a LinearGradient or RectangularGradient pattern by gradient type. The new id is read
			// only after the fill has been assigned to the dxf.
			var newDxfData = new DifferentialFormat(dif, Int32.MinValue);
			if (this._fillData.HasGradientEffect)
			{
				this._fillData = new GrapeCity.Spreadsheet.Fill(
					dif._workbookStyleStorage._gradientFillEffects.Intern(ref this._gradientFillEffect, 0L),
					this._gradientFillEffect._gradientType == GradientType.Linear
						? PatternType.LinearGradient
						: PatternType.RectangularGradient);
			}

			newDxfData.Fill = this._fillData;
			this._dxfId = newDxfData._dxfId;
		}

		internal override void Dispose()
		{
			// Releases the single reference this filter holds, if any.
			int dxfId = this._dxfId;
			if (dxfId != Int32.MinValue)
			{
				this._differentialFormats.Remove(dxfId, 1);
			}
		}

		/// <summary>
		/// The clone is detached and needs Initialize before it holds a dxf.
		/// </summary>
		public override Filter Clone() => new ColorFilter(this);
		/// <summary>
		/// Per-apply state passed by reference, so the cells and rows swaps made during recursion
		/// are seen by the callee and restored for the caller.
		/// </summary>
		internal struct ColorFilterChunkData
		{
			public Worksheet worksheet;
			public Workbook Workbook;
			public ColorManager ColorManager;

			public bool isColumnFilteredIn;
			public bool _columnFilteringCustomized;

			public GrapeCity.Spreadsheet.IndexBitmap filterOutList;
			/// <summary>
			/// A fill id in fill mode, an ARGB color in font mode.
			/// </summary>
			public uint filteredFillIdOrColorArgb;
			public Fill FilteredFill;
			public GradientFillEffect GradientFillEffect;
			/// <summary>
			/// Fill mode: the filtered fill counts as no fill. Font mode: the wanted color is
			/// automatic.
			/// </summary>
			public bool IsFilteredNoFillOrAutoColor;

			public FillStorage fillStorage;
			public GenericStorage<GradientFillEffect> GradientFillEffectStorage;
			public StyleDataStorage styleDataStorage;
			/// <summary>
			/// The interval set being walked; rows holds the row-style set used for gaps, or null
			/// inside a nested row-style walk.
			/// </summary>
			public IntervalArray<int> cells;
			public IntervalArray<int> rows;

			internal GenericStorage<Font> fontStorage;
		}
	}
}
