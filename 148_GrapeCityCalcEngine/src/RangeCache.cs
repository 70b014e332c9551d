/*
 * Answers exact-match lookups over one rectangular range of an IReferenceSource by scanning cells
 * lazily and remembering what it has seen. FindEquals first checks a dictionary that maps cell
 * values to packed positions, then resumes the scan just past the last recorded match, adding
 * every newly seen value to that dictionary. XLOOKUP-style and ordinary lookups keep separate
 * dictionaries and separate resume positions, because their comparisons differ. A _version counter
 * lets a running scan notice that another call changed the cache in the meantime. The same object
 * also caches fitted forecast ETS data keyed by the values range and its parameters.
 */
using GrapeCity.CalcEngine.Forecast;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Provides range cache.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class RangeCache : System.IEquatable<RangeCache>
    {
        /// <summary>
        /// Clear sets every resume position to -1; the dictionaries are still null here and are
        /// created on first use in FindEquals.
        /// </summary>
        internal RangeCache()
        {
            Clear();
        }

        internal RangeCache(IReferenceSource source, int row, int column, int row2, int column2)
        {
            SetData(source, row, column, row2, column2);
            // A resume position of -1 means nothing has been scanned yet, so FindEquals will start
            // from the top-left cell.
            _lastFindingRow = _lastFindingColumn = _xlookupLastFindingRow = _xlookupLastFindingColumn = -1;
        }

        private protected int _row, _column, _row2, _column2;
        private protected int _lastFindingRow, _lastFindingColumn;
        private protected System.Collections.Generic.Dictionary<CellValue, ulong> _lookupEquals;
        private protected IReferenceSource _source;
        private protected System.Collections.Generic.Dictionary<CellValue, ulong> _xlookupEquals;
        private protected int _xlookupLastFindingRow, _xlookupLastFindingColumn;
        private protected System.Collections.Generic.Dictionary<EtsModel.Key, EtsModel.Data> _forecastEts;
        internal ulong _version;
        internal bool IsTemporary { get; set; } = false;

        //--------------------------------------------------------------------------------------------------

        /// <summary>
        /// Finds exactly matched value from range cache.
        /// </summary>
        /// <param name="find">Finding value.</param>
        /// <param name="xlookupCompatible">True if XLOOKUP compatibile behavior.</param>
        /// <param name="context">Evaluation context.</param>
        internal CellReference FindEquals(ref CellValue find, bool xlookupCompatible, EvaluationContext context)
        {
            ulong cellReferencedata;
            // The dictionary for the requested mode is created lazily on the first search; its
            // entries are either a packed row/column or ulong.MaxValue for a value already known
            // to be absent.
            var dic = xlookupCompatible ? _xlookupEquals : _lookupEquals;
            if (dic == null)
                if (xlookupCompatible)
                    _xlookupEquals = dic = new System.Collections.Generic.Dictionary<CellValue, ulong>(new CellValue.EvaluationComparer(context, true));
                else
                    _lookupEquals = dic = new System.Collections.Generic.Dictionary<CellValue, ulong>(new CellValue.EvaluationComparer(context, true));

            // The range bounds are read once into locals, so the whole call works against one set
            // of bounds.
            var cachedRow2 = _row2;
            var cachedColumn2 = _column2;

            var lastFindingRow = xlookupCompatible ? _xlookupLastFindingRow : _lastFindingRow;
            int lastFindingColumn;
            bool? isWildcardPattern = null;
            // A non-negative resume row means an earlier scan ran; a dictionary hit then answers
            // at once, including a cached "not found".
            if (lastFindingRow >= 0)
            {
                if (dic.TryGetValue(find, out cellReferencedata))
                {
                    if (cellReferencedata == ulong.MaxValue)
                        return CellReference.EmptyInternal;
                    else
                        return new CellReference((int)(cellReferencedata >> 32), (int)cellReferencedata);
                }

                lastFindingColumn = xlookupCompatible ? _xlookupLastFindingColumn : _lastFindingColumn;
                // The resume point at or beyond both far bounds means the whole range was already
                // scanned, so a missing non-wildcard value cannot be present; XLOOKUP mode also
                // passes an error search value on to the context.
                if (lastFindingRow >= cachedRow2 && lastFindingColumn >= cachedColumn2)
                {
                    if (find._valueType == ValueType.Text && Wildcard.IsWildcardPattern(find.GetText(context)))
                        isWildcardPattern = true;
                    else
                    {
                        if (xlookupCompatible && find._valueType == ValueType.Error)
                            context.Error = find.Error;
                        return CellReference.EmptyInternal;
                    }
                }
            }
            else if (IsHorizontalSearch)
            {
                lastFindingRow = _row - 1;
                lastFindingColumn = cachedColumn2;
            }
            else
            {
                // In the vertical case the start is row _row2 with column _column - 1; the column
                // branch below turns that into row _row and column _column.
                lastFindingRow = cachedRow2;
                lastFindingColumn = _column - 1;
            }

            CellReference answer;

            if (IsHorizontalSearch)
            {
                // A resume column at the right edge wraps to the next row; if the last row is also
                // done, only a wildcard text pattern lets the scan go on.
                if (lastFindingColumn >= cachedColumn2)
                {
                    if (lastFindingRow < cachedRow2)
                    {
                        lastFindingRow++;
                        lastFindingColumn = _column;
                    }
                    else
                    {
                        if (!isWildcardPattern.HasValue)
                            isWildcardPattern = find._valueType == ValueType.Text && Wildcard.IsWildcardPattern(find.GetText(context));
                        if (!isWildcardPattern.Value)
                            return CellReference.EmptyInternal;
                    }
                }
                else
                    lastFindingColumn++;

                int row = lastFindingRow;
                int column = lastFindingColumn;
                CellValue cellValue = new CellValue();
                var val = _source;
                // Incrementing _version marks this scan; if GetValue returns with a different
                // version, another call changed the cache, so the dictionary is checked again
                // before this scan adds anything.
                var version = ++_version;
                while (true)
                {
                    val.GetValue(context, row, column, ref cellValue);
                    if (_version != version)
                    {
                        // Another thread changed this cache.
                        if (dic.TryGetValue(find, out cellReferencedata))
                        {
                            if (cellReferencedata == ulong.MaxValue)
                                return CellReference.EmptyInternal;
                            else
                                return new CellReference((int)(cellReferencedata >> 32), (int)cellReferencedata);
                        }

                        version = _version;
                    }

                    // AddCache both tests the cell against the search value and records the cell's
                    // value, so cells read during a miss speed up later searches.
                    answer = AddCache(ref find, xlookupCompatible, context, row, column, dic, ref cellValue);
                    if (!answer.IsEmpty())
                        return answer;
                    // Cells are visited row by row, left to right, until the bottom-right corner.
                    column++;
                    if (column > cachedColumn2)
                    {
                        if (row >= cachedRow2)
                            break;
                        row++;
                        column = _column;
                    }
                }
            }
            else
            {
                // Mirror of the horizontal case: the resume row wraps to the top of the next
                // column when it passes _row2.
                if (lastFindingRow >= cachedRow2)
                {
                    if (lastFindingColumn < cachedColumn2)
                    {
                        lastFindingColumn++;
                        lastFindingRow = _row;
                    }
                    else
                    {
                        if (!isWildcardPattern.HasValue)
                            isWildcardPattern = find._valueType == ValueType.Text && Wildcard.IsWildcardPattern(find.GetText(context));
                        if (!isWildcardPattern.Value)
                            return CellReference.EmptyInternal;
                    }
                }
                else
                    lastFindingRow++;

                // The column-major scan is delegated to the virtual FindEqualsForRest, which
                // receives the already advanced start cell.
                answer = FindEqualsForRest(ref find, xlookupCompatible, context, ref lastFindingRow, ref lastFindingColumn);
                if (!answer.IsEmpty())
                    return answer;
            }

            // Reaching this point means the scan ended without a match, so the resume point is set
            // to the bottom-right corner to let later calls skip rescanning.
            if (xlookupCompatible)
            {
                _xlookupLastFindingRow = cachedRow2;
                _xlookupLastFindingColumn = cachedColumn2;
            }
            else
            {
                _lastFindingRow = cachedRow2;
                _lastFindingColumn = cachedColumn2;
            }

            //注意：ここはメモリ効率が悪い。キャッシュ見つからなかった値をすべて格納する。
            // ただし格納しないとExcelとExcel以外で異なる結果になる可能性がある。
            dic.Add(find, ulong.MaxValue);
            return CellReference.EmptyInternal;
        }

        /// <summary>
        /// Returns the cell position when the cell equals the search value, otherwise
        /// EmptyInternal. Only the first cell holding a given value is recorded, so a value already
        /// in the dictionary is skipped; an earlier cell with that value has the earlier position.
        /// </summary>
        private protected CellReference AddCache(ref CellValue find, bool xlookupCompatible, EvaluationContext context, int row, int column
            , System.Collections.Generic.Dictionary<CellValue, ulong> dic, ref CellValue cellValue)
        {
            if (!dic.TryGetValue(cellValue, out var cellReferencedata))
            {
                if (EqualsCellValue(context, ref find, xlookupCompatible, ref cellValue))
                {
                    // Row goes in the high 32 bits and column in the low 32 bits; row 5, column 3
                    // packs to 0x0000000500000003 and unpacks through >> 32 and an int cast.
                    var cacheData = ((ulong)row) << 32 | (((ulong)column));
                    dic.Add(find, cacheData);
                    // The search value and the cell value can be equal without being identical
                    // under the comparison with the final flag set to true; the cell's own value
                    // is then stored too, so a later search for it is a direct hit.
                    if ((xlookupCompatible ? find.CompareToXLookup(context, ref cellValue, true) : find.CompareTo(context, ref cellValue, true)) != 0)
                        dic.Add(cellValue, cacheData);
                    // Recording the match as the resume point lets the next search continue from
                    // the cell after it.
                    if (xlookupCompatible)
                    {
                        _xlookupLastFindingRow = row;
                        _xlookupLastFindingColumn = column;
                    }
                    else
                    {
                        _lastFindingRow = row;
                        _lastFindingColumn = column;
                    }

                    return new CellReference(row, column);
                }
                else if (!xlookupCompatible || cellValue._valueType != ValueType.Error)
                {
                    //一味追加入れておこう
                    dic.Add(cellValue, ((ulong)row) << 32 | (((ulong)column)));
                }
            }
            return CellReference.EmptyInternal;
        }

        /// <summary>
        /// Scans column by column, top to bottom, from the given start cell through the
        /// bottom-right corner, with the same version recheck and caching as the horizontal loop.
        /// Row and column are passed by ref and move along with the scan.
        /// </summary>
        private protected virtual CellReference FindEqualsForRest(ref CellValue find, bool xlookupCompatible, EvaluationContext context, ref int row, ref int column)
        {
            var answer = CellReference.EmptyInternal;
            var dic = xlookupCompatible ? _xlookupEquals : _lookupEquals;
            var cachedRow2 = _row2;
            var cachedColumn2 = _column2;
            CellValue cellValue = new CellValue();
            var val = _source;
            ulong cellReferencedata;
            // Unlike the horizontal path, this reads the current version without incrementing it,
            // and only watches for changes made by other calls.
            var version = _version;
            do
            {
                val.GetValue(context, row, column, ref cellValue);
                if (_version != version)
                {
                    // Another thread changed this cache.
                    if (dic.TryGetValue(find, out cellReferencedata))
                    {
                        if (cellReferencedata == ulong.MaxValue)
                            return CellReference.EmptyInternal;
                        else
                            return new CellReference((int)(cellReferencedata >> 32), (int)cellReferencedata);
                    }

                    version = _version;
                }

                answer = AddCache(ref find, xlookupCompatible, context, row, column, dic, ref cellValue);
                if (!answer.IsEmpty())
                    return answer;
                // Past the last row the scan moves to the top of the next column; after the last
                // column it stops and reports no match.
                if (++row > cachedRow2)
                {
                    if (column >= cachedColumn2)
                        break;
                    column++;
                    row = _row;
                }
            } while (true);

            return CellReference.EmptyInternal;
        }

        /// <summary>
        /// Values of different types never match, except that any two of Number, Integer and
        /// Decimal are compared numerically by the mode's CompareTo method with the final flag set
        /// to false.
        /// </summary>
        private protected bool EqualsCellValue(EvaluationContext context, ref CellValue find, bool xlookupCompatible, ref CellValue cellValue)
        {
            bool isNumberType(ValueType valueType)
                => valueType == ValueType.Number || valueType == ValueType.Integer || valueType == ValueType.Decimal;

            if (find._valueType != cellValue._valueType)
            {
                if (!isNumberType(find._valueType) || !isNumberType(cellValue._valueType))
                    return false;
            }
            return (xlookupCompatible ? find.CompareToXLookup(context, ref cellValue, false) : find.CompareTo(context, ref cellValue, false)) == 0;
        }

        /// <summary>
        /// Public entry point: wraps the primitive value in a CellValue and expects the context to
        /// actually be an EvaluationContext, since it is cast directly.
        /// </summary>
        public CellReference FindEquals(IReadonlyPrimitiveValue find, bool xlookupCompatible, IEvaluationContext context)
        {
            CellValue findValue = new CellValue();
            findValue.SetPrimitiveValue(find);
            return FindEquals(ref findValue, xlookupCompatible, (EvaluationContext)context);
        }

        //--------------------------------------------------------------------------------------------------
        /// <summary>
        /// Clears cached data.
        /// </summary>
        private protected void Clear()
        {
            // Resetting the resume positions and emptying both dictionaries makes the next search
            // rescan from the first cell; the forecast cache is left as it is.
            _lastFindingRow = _lastFindingColumn = _xlookupLastFindingRow = _xlookupLastFindingColumn = -1;
            _lookupEquals?.Clear();
            _xlookupEquals?.Clear();
            _version = 0;
        }

        /// <summary>
        /// Only the version counter is reset; cached lookups and resume positions stay.
        /// </summary>
        internal virtual void Release()
        {
            _version = 0;
        }

        /// <summary>
        /// Sets the source and bounds without clearing anything, so cached entries from earlier
        /// bounds remain unless Clear is called.
        /// </summary>
        internal void SetData(IReferenceSource source, int row, int column, int row2, int column2)
        {
            _source = source;
            _row = row;
            _column = column;
            _row2 = row2;
            _column2 = column2;
        }

        #region hash code and equality

        /// <summary>
        /// A single-row range is scanned row-major, anything else column-major.
        /// </summary>
        bool IsHorizontalSearch => _row == _row2;

        /// <summary>
        /// The hash uses only the source, which stays consistent with Equals because equal caches
        /// share the same source instance.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return _source.GetHashCode();
        }

        public sealed override bool Equals(object obj)
        {
            var other = obj as RangeCache;
            return other != null && Equals(other);
        }

        /// <summary>
        /// Two caches are equal when they reference the very same source object and have identical
        /// bounds.
        /// </summary>
        public bool Equals(RangeCache other)
        {
            return ReferenceEquals(_source, other._source)
                &&_row == other._row && _row2 == other._row2 && _column == other._column && _column2 == other._column2;
        }

        #endregion

        #region From and for Forecast.Ets
        /// <summary>
        /// Returns the cached ETS data for this values range and these parameters, or fits the
        /// model and caches its data on a miss. The timeline is not part of the key. When fitting
        /// yields no model, null is returned and nothing is stored, so the next call tries again.
        /// </summary>
        internal EtsModel.Data GetForecastEtsData(EvaluationContext context, Value timeline, Value values, int seasonality, int data_completion, AggregateFunction aggregation)
        {
            var wsrangeKey = new EtsModel.Key()
            {
                WsRef = new RangeReferenceWithSource(values.GetReferenceSource(context), values.GetAccessibleReference(context)),
                Seasonality = seasonality,
                DataCompletion = data_completion,
                Aggregation = aggregation
            };

            var d = this._forecastEts;
            EtsModel.Data cachedata = null;

            if (d == null || !d.TryGetValue(wsrangeKey, out cachedata))
            {
                // The detected-seasonality flag is set on the key only after the lookup has
                // missed, and before the key is stored.
                wsrangeKey.IsDetectedSeasonality = seasonality == 1;

                EtsModel model = BuiltInFunctions.Forecast_EtsFunctionExpression.FitEtsModel(context, timeline, values, seasonality, data_completion, aggregation, false, out double timelineDiff, true, false);
                if (model != null)
                {
                    if (d == null)
                        this._forecastEts = d = new System.Collections.Generic.Dictionary<EtsModel.Key, EtsModel.Data>();

                    cachedata = model.CreateData(model.Seasonality);
                    d.Add(wsrangeKey, cachedata);
                }
            }
            return cachedata;
        }
        #endregion
    }
}
