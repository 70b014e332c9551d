/*
 * Works out how cell text may spill into neighbouring cells, and builds a SheetData snapshot of a
 * range for export. ProcessRowRuns walks runs of tagged column spans over row bands. At the first
 * span of each gap-separated group it calls CollectRightAlignedTexts, and at the last span
 * CollectLeftAlignedTexts. Both add candidate spans to calcedSpans and rotated-text spans to
 * deltaSpans, giving each an inclusive offset extent: BorderTop to BorderBottom, around its own
 * offset BorderRight. ResolveOverflowSpans then filters calcedSpans by format and alignment and
 * cuts each extent to the side the text may spill into. GetRenderData separately gathers per-cell
 * formats, fills, merged cells, gridlines and borders for a range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    internal partial class Worksheet3 : TreeNode, Worksheet4, IWorksheet2, IFormulaContext, DrawingContext, IShapeInfo, CalcContext3
    {
        #region Text Overflow

        /// <summary>
        /// Returns the subset of calcedSpans that may be drawn as overflow, updating each kept span
        /// in place. Spans on array ranges, rotated spans (handled via deltaSpans) and empty texts
        /// are dropped. So are spans whose alignment or wrapping rules out spilling, and left or
        /// right spans with no free room on their side. Each span's Indent is used as the row and
        /// RotationAngle as the column of its cell.
        /// </summary>
        private List<CellStyleData> ResolveOverflowSpans(RunList<int> styleRuns, IntervalList mergedRanges, List<CellStyleData> calcedSpans, RangeMap3<CellFormat3> formats)
        {
            // Collects every array range so that any span whose cell lies inside one is skipped
            // below.
            var _ms = new IntervalList();
            foreach (var item in CellData.ArrayRanges)
            {
                _ms.AddRegion(item);
            }

            var _itg = formats;

            var result = new List<CellStyleData>();
            foreach (var sitem in calcedSpans)
            {
                var rg = new CellRange4(sitem.Indent, sitem.RotationAngle, 1, 1);
                if (_ms.Intersects(rg))
                    continue;

                // Rotated text is skipped here because the Collect methods already put it into
                // deltaSpans with its own extents.
                var p = _itg.GetValue(sitem.Indent, sitem.RotationAngle);
                if (p.Alignment != null && p.Alignment.TextRotation != 0d)
                    continue;

                if (!string.IsNullOrEmpty(sitem.Text))
                {
                    // The cell's resolved format and its font travel with the span, so the drawing
                    // side needs no second lookup.
                    sitem.Fill = p;
                    sitem.NumberFormat = p.Font;

                    HorizontalAlignment _alignment = HorizontalAlignment.Left;
                    VerticalAlignment _valign = VerticalAlignment.Bottom;
                    bool _cmp_edge = false;
                    // In Overflow mode numbers spill like text; General-aligned numbers then
                    // become right-aligned below.
                    bool _iso_right_edge = Workbook2.NumberFitMode == NumbersFitMode.Overflow;

                    // Gives the format a default CellAlignment2 when it has none, so the reads
                    // below see default values rather than null.
                    if (p.Alignment == null)
                    {
                        p.Alignment = new CellAlignment2();
                    }

                    var _pma = p.Alignment;

                    // Set for a number when not in Overflow mode, or when wrap, shrink, or
                    // vertical justify or distributed applies; it is computed for every non-empty
                    // span, including those dropped later.
                    sitem.IsShrinkToFit = sitem.Value is double && !_iso_right_edge || (_pma.WrapText || _pma.ShrinkToFit || _pma.VerticalAlign == VerticalAlignment.Justify) || _pma.VerticalAlign == VerticalAlignment.Distributed;

                    // Maps the stored alignment onto the drawn one. General resolves to Right only
                    // for a double in Overflow mode, and to Left otherwise; CenterContinuous also
                    // sets _cmp_edge.
                    switch (_pma.HorizontalAlign)
                    {
                        case HorizontalAlignment.General:
                            if (sitem.Value is double && _iso_right_edge)
                            {
                                _alignment = HorizontalAlignment.Right;
                            }
                            else
                            {
                                _alignment = HorizontalAlignment.Left;
                            }
                            break;
                        case HorizontalAlignment.Left:
                            _alignment = HorizontalAlignment.Left;
                            break;
                        case HorizontalAlignment.Center:
                            _alignment = HorizontalAlignment.Center;
                            break;
                        case HorizontalAlignment.Right:
                            _alignment = HorizontalAlignment.Right;
                            break;
                        case HorizontalAlignment.CenterContinuous:
                            _alignment = HorizontalAlignment.CenterContinuous;
                            _cmp_edge = true;
                            break;
                        // Any other horizontal alignment, such as Justify, Distributed or Fill,
                        // drops the span entirely.
                        default:
                            continue;
                    }

                    // CenterContinuous spans always pass; the rest pass only when no wrap, shrink,
                    // justify or distributed setting keeps the text inside its cell.
                    if (_cmp_edge || !(_pma.WrapText || _pma.ShrinkToFit || _pma.HorizontalAlign == HorizontalAlignment.Justify || _pma.HorizontalAlign == HorizontalAlignment.Distributed ||
                          _pma.VerticalAlign == VerticalAlignment.Justify || _pma.VerticalAlign == VerticalAlignment.Distributed))
                    {
                        _valign = _pma.VerticalAlign;
                        sitem.Layer = _pma.IndentLevel;

                        sitem.HorizontalAlignment = _alignment;
                        sitem.VerticalAlignment = _valign;

                        // Left text can spill only rightward. It is kept only if free offsets
                        // exist past its own, and its left extent then shrinks to its own offset.
                        // Example: BorderRight 4, BorderBottom 8 keeps offsets 4 to 8;
                        // BorderBottom 4 drops the span.
                        if (_alignment == HorizontalAlignment.Left)
                        {
                            if (sitem.BorderBottom > sitem.BorderRight)
                            {
                                sitem.BorderTop = sitem.BorderRight;
                                result.Add(sitem);
                            }
                        }
                        else if (_alignment == HorizontalAlignment.Right)
                        {
                            // Mirror of the left case: kept only when free offsets exist before
                            // its own, and the right extent shrinks to its own offset.
                            if (sitem.BorderTop < sitem.BorderRight)
                            {
                                sitem.BorderBottom = sitem.BorderRight;
                                result.Add(sitem);
                            }
                        }
                        else //center continuous
                        {
                            // Records how many cells the center-across run covers, counting the
                            // cell itself, and flags the span.
                            if (_cmp_edge)
                            {
                                var _spanDelta = FindContinuousSpan(styleRuns, mergedRanges, sitem);
                                sitem.Padding = _spanDelta;
                                sitem.IsWrapped = true;
                            }

                            result.Add(sitem);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Counts cells to the right of the span's cell, in the same row, to find where a
        /// center-across run ends. It returns the first step _red at which the neighbour is outside
        /// mergedRanges or intersects styleRuns. Example: column 3 with columns 4 and 5 in
        /// mergedRanges and column 6 outside gives 3.
        /// </summary>
        private static int FindContinuousSpan(RunList<int> styleRuns, IntervalList mergedRanges, CellStyleData _ns)
        {
            for (int _red = 1; _red < 16384; _red++)
            {
                var _flyc = new CellRange4(_ns.Indent, _ns.RotationAngle + _red, 1, 1);
                if (!mergedRanges.Intersects(_flyc))
                    return _red;

                if (styleRuns.Intersects(_flyc))
                    return _red;
            }

            // Reached only if all 16383 neighbours stay inside mergedRanges without touching
            // styleRuns; one cell is assumed then.
            return 1;
        }

        /// <summary>
        /// Drives span collection for each run. A run's row range is Start to End, and its Values
        /// are sorted tagged column-offset spans; contiguous spans whose End meets the next Start
        /// form a group. The first span of a group yields right-aligned candidates, the last yields
        /// left-aligned ones, and results accumulate in calcedSpans and deltaSpans.
        /// </summary>
        private void ProcessRowRuns(bool checkMerged, RunList<int> runs, IntervalList mergedRanges, RangeMap3<CellFormat3> formats, List<CellStyleData> calcedSpans, List<CellStyleData> deltaSpans)
        {
            foreach (var prange in runs)
            {
                for (int index = 0; index < prange.Values.Count; index++)
                {
                    var pitem = prange.Values[index];

                    // Only spans with these tags qualify unless checkMerged is set; tag 1
                    // qualifies only in Overflow mode.
                    if (checkMerged || (pitem.Tag == 1 && Workbook2.NumberFitMode == NumbersFitMode.Overflow)
                                        || pitem.Tag == 2 || pitem.Tag == 32)
                    {
                        var bStartAdded = false;
                        // A span starts a group when it is first in the run or a gap separates it
                        // from the previous span.
                        if (index == 0 || prange.Values[index - 1].End != pitem.Start)
                        {
                            CollectRightAlignedTexts(checkMerged, mergedRanges, formats, calcedSpans, deltaSpans, prange, index, ref pitem, ref bStartAdded);
                        }

                        // A span ends a group when it is last or a gap follows it. A single-cell
                        // group already handled by CollectRightAlignedTexts sets bStartAdded, so
                        // the same cell is not added twice.
                        if (!bStartAdded && (index == prange.Values.Count - 1 || pitem.End != prange.Values[index + 1].Start))
                        {
                            CollectLeftAlignedTexts(checkMerged, mergedRanges, formats, calcedSpans, deltaSpans, prange, index, pitem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each row of the run, reads the cell at the group's last offset and adds a span that
        /// may spill rightward into the gap. If the cell's text is rotated by a non-right angle, it
        /// also adds a deltaSpans entry. The extent ends at the offset before the next span, or at
        /// 16383 after the last one.
        /// </summary>
        private void CollectLeftAlignedTexts(bool checkMerged, IntervalList mergedRanges, RangeMap3<CellFormat3> formats, List<CellStyleData> calcedSpans, List<CellStyleData> deltaSpans, TypedTextSpan<int> _ov, int index, TaggedSpan<int> _ms1)
        {
            // _srow is a column offset; GetIndexAtOffset turns it into the sheet column used for
            // cell lookups.
            var _srow = _ms1.End - 1;
            var _sorg = ColumnAxis2.GetIndexAtOffset(_srow);

            for (int var3 = _ov.Start; var3 < _ov.End; var3++)
            {
                // Cells whose CellFills entry is enabled produce no spans, not even rotated ones.
                var _override = CellFills.Cells.GetValueAt(var3, _sorg);
                if (_override != null && _override.IsEnabled)
                    continue;

                var mrgNeed = checkMerged && mergedRanges.Intersects(new CellRange4(var3, _sorg, 1, 1));

                string _stxt;
                object _ot = this.GetValue(var3, _sorg, false, true);

                string _rot = this.GetComment2(var3, _sorg);

                // Text comes from GetText for merged cells, non-numeric, non-boolean and non-error
                // values, and for anything in Overflow mode. Otherwise the raw value is cast to
                // string, so a double, bool or CalcError then gives null and no calcedSpans entry.
                bool _flex_obj = (mrgNeed || (!(_ot is double) && !(_ot is bool) && !(_ot is CalcError))
                                        || Workbook2.NumberFitMode == NumbersFitMode.Overflow);

                if (_flex_obj)
                {
                    _stxt = this.GetText(var3, _sorg);
                }
                else
                {
                    _stxt = _ot as string;
                }

                if (_stxt != null)
                {
                    var _cksp = new CellStyleData();
                    _cksp.Text = _stxt;
                    _cksp.Indent = var3;
                    _cksp.RotationAngle = _sorg;
                    // Both edges start at the cell's own offset; BorderBottom is widened below to
                    // the free space on the right.
                    _cksp.BorderRight = _ms1.End - 1;
                    _cksp.BorderTop = _cksp.BorderRight;

                    var _vlu = CellData.GetTextId(var3, _sorg);

                    if (!string.IsNullOrEmpty(_rot))
                        _cksp.Tag = _rot;

                    // Rich text runs take priority over the raw value, which is kept for
                    // GetText-produced texts; otherwise the text itself is stored.
                    if (Workbook2.CellFormats.HasRuns(_vlu))
                        _cksp.Value = Workbook2.CellFormats.GetRuns(_vlu);
                    else if (_flex_obj)
                        _cksp.Value = this.GetValue(var3, _sorg, false, true);
                    else
                        _cksp.Value = _stxt;

                    // Example: spans [2,5) and [9,12), index 0, give BorderRight 4 and
                    // BorderBottom 8, so offsets 5 to 8 are free to the right.
                    if (index == _ov.Values.Count - 1)
                    {
                        _cksp.BorderBottom = 16383;
                    }
                    else
                    {
                        _cksp.BorderBottom = _ov.Values[index + 1].Start - 1;
                    }

                    calcedSpans.Add(_cksp);
                }

                #region Check rotation

                // Rotated-text pass. In Overflow mode a double is formatted with the cell's format
                // code; otherwise only string values qualify, so numbers, booleans and errors are
                // skipped here outside that mode.
                var _formatter = Workbook2.GetFontMetrics(CellValues.GetCellFormatAt(var3, _sorg).FormatCode);
                var _overflow = Workbook2.NumberFitMode == NumbersFitMode.Overflow;

                if (_overflow && _ot is double)
                {
                    _stxt = _formatter.FormatText(this.GetValue(var3, _sorg, false, true));
                }
                else
                {
                    _stxt = _ot as string;
                }

                if (_stxt != null)
                {
                    var _zobj = formats.GetValue(var3, _sorg);
                    if (_zobj.Alignment != null)
                    {
                        var _angle = _zobj.Alignment.TextRotation;
                        // Angles strictly between 0 and 90, or between 90 and 180, qualify; 0,
                        // exactly 90 and anything else add nothing.
                        if (_angle > 0d && _angle < 90d || _angle > 90d && _angle < 180d)
                        {
                            var _rckm = new CellStyleData();
                            _rckm.Text = _stxt;
                            _rckm.Indent = var3;
                            _rckm.RotationAngle = _sorg;
                            _rckm.BorderRight = _srow;
                            _rckm.Fill = _zobj;
                            _rckm.NumberFormat = _zobj.Font;
                            _rckm.IsWrapped = true;
                            if (_zobj.Alignment != null)
                            {
                                var _pma = _zobj.Alignment;
                                var _alignment = HorizontalAlignment.Left;
                                var _valign = VerticalAlignment.Bottom;

                                // Rotated text maps Distributed to Left and CenterContinuous to
                                // Center. General follows the angle: 0–90 goes left, the other
                                // accepted angles go right.
                                switch (_pma.HorizontalAlign)
                                {
                                    case HorizontalAlignment.Left:
                                    case HorizontalAlignment.Distributed:
                                        _alignment = HorizontalAlignment.Left;
                                        break;
                                    case HorizontalAlignment.Center:
                                    case HorizontalAlignment.CenterContinuous:
                                        _alignment = HorizontalAlignment.Center;
                                        break;
                                    case HorizontalAlignment.Right:
                                        _alignment = HorizontalAlignment.Right;
                                        break;
                                    case HorizontalAlignment.General:
                                        if (_pma.TextRotation > 0d && _pma.TextRotation < 90d)
                                        {
                                            _alignment = HorizontalAlignment.Left;
                                        }
                                        else
                                        {
                                            _alignment = HorizontalAlignment.Right;
                                        }
                                        break;
                                    // Other alignments skip to the next row without adding a
                                    // deltaSpans entry.
                                    default:
                                        continue;
                                }

                                _rckm.Layer = _pma.IndentLevel;
                                _rckm.VerticalAlignment = _valign;
                                _rckm.HorizontalAlignment = _alignment;
                                // Starts with no spill either way; the checks below widen an edge
                                // only toward a gap next to the group.
                                _rckm.BorderTop = _rckm.BorderRight;
                                _rckm.BorderBottom = _rckm.BorderRight;

                                // At the group's first offset, the left edge opens to 0 for the
                                // run's first span, or to the previous span's End when a gap lies
                                // between.
                                if (_srow == _ms1.Start)
                                {
                                    if (index == 0)
                                    {
                                        _rckm.BorderTop = 0;
                                    }
                                    if (index > 0 && _ms1.Start != _ov.Values[index - 1].End)
                                    {
                                        _rckm.BorderTop = _ov.Values[index - 1].End;
                                    }
                                }

                                // At the group's last offset, the right edge opens to 16383 after
                                // the final span, or to the offset before the next span across a
                                // gap.
                                if (_srow == _ms1.End - 1)
                                {
                                    if (index == _ov.Values.Count - 1)
                                    {
                                        _rckm.BorderBottom = 16383;
                                    }
                                    else if (_ms1.End != _ov.Values[index + 1].Start)
                                    {
                                        _rckm.BorderBottom = _ov.Values[index + 1].Start - 1;
                                    }
                                }

                                // Left rotated text keeps only its rightward reach and right
                                // rotated text only its leftward reach; centered text keeps both.
                                if (_alignment == HorizontalAlignment.Left)
                                {
                                    if (_rckm.BorderBottom >= _rckm.BorderRight)
                                    {
                                        _rckm.BorderTop = _rckm.BorderRight;
                                    }
                                }
                                else if (_alignment == HorizontalAlignment.Right)
                                {
                                    if (_rckm.BorderTop <= _rckm.BorderRight)
                                        _rckm.BorderBottom = _rckm.BorderRight;
                                }
                            }

                            if (!string.IsNullOrEmpty(_rot))
                                _rckm.Tag = _rot;

                            var _fsh = CellData.GetTextId(var3, _sorg);

                            // Same priority as the unrotated span, except that a double in
                            // Overflow mode is stored as the raw value.
                            if (Workbook2.CellFormats.HasRuns(_fsh))
                            {
                                _rckm.Value = Workbook2.CellFormats.GetRuns(_fsh);
                            }
                            else if (_overflow && _ot is double)
                            {
                                _rckm.Value = _ot;
                            }
                            else
                            {
                                _rckm.Value = _stxt;
                            }

                            deltaSpans.Add(_rckm);
                        }
                    }
                }

                #endregion Check rotation
            }
        }

        /// <summary>
        /// Counterpart of CollectLeftAlignedTexts for the first offset of a group: each row's cell
        /// there may spill leftward into the gap before it. When the group is a single cell also
        /// followed by a gap, the span gets both extents and bStartAdded is set. Rotated texts are
        /// added to deltaSpans in the same way.
        /// </summary>
        private void CollectRightAlignedTexts(bool checkMerged, IntervalList mergedRanges, RangeMap3<CellFormat3> formats, List<CellStyleData> calcedSpans, List<CellStyleData> deltaSpans, TypedTextSpan<int> _ov, int index, ref TaggedSpan<int> _ni, ref bool bStartAdded)
        {
            var _srow = _ni.Start;
            var _sorg = ColumnAxis2.GetIndexAtOffset(_srow);

            for (int var3 = _ov.Start; var3 < _ov.End; var3++)
            {
                var _override = CellFills.Cells.GetValueAt(var3, _sorg);
                if (_override != null && _override.IsEnabled)
                    continue;

                var mrgNeed = checkMerged && mergedRanges.Intersects(new CellRange4(var3, _sorg, 1, 1));

                string _stxt;
                object _ot = this.GetValue(var3, _sorg, false, true);

                var _flex_obj = (mrgNeed || (!(_ot is double) && !(_ot is bool) && !(_ot is CalcError))
                                        || Workbook2.NumberFitMode == NumbersFitMode.Overflow);

                string _rot = this.GetComment2(var3, _sorg);

                if (_flex_obj)
                {
                    _stxt = this.GetText(var3, _sorg);
                }
                else
                {
                    _stxt = _ot as string;
                }

                if (_stxt != null)
                {
                    var _cksp = new CellStyleData();
                    _cksp.Text = _stxt;
                    _cksp.Indent = var3;
                    _cksp.RotationAngle = _sorg;
                    // The span is anchored on the group's first offset, not its last as in
                    // CollectLeftAlignedTexts.
                    _cksp.BorderRight = _ni.Start;

                    if (!string.IsNullOrEmpty(_rot))
                        _cksp.Tag = _rot;

                    var _vlu = CellData.GetTextId(var3, _sorg);

                    // Unlike the _flex_obj test, booleans and errors also pass here, so their raw
                    // value is stored rather than the text.
                    if (Workbook2.CellFormats.HasRuns(_vlu))
                        _cksp.Value = Workbook2.CellFormats.GetRuns(_vlu);
                    else if (mrgNeed || !(_ot is double) || Workbook2.NumberFitMode == NumbersFitMode.Overflow)
                        _cksp.Value = this.GetValue(var3, _sorg, false, true);
                    else
                        _cksp.Value = _stxt;

                    // The left edge is the previous span's End, the first free offset after it.
                    // Example: spans [2,5) and [9,12) give BorderTop 5 for the second span at
                    // offset 9.
                    if (index > 0)
                    {
                        _cksp.BorderTop = _ov.Values[index - 1].End;
                    }

                    // A one-cell group followed by a gap is handled fully here, with a right
                    // extent too; bStartAdded tells ProcessRowRuns not to call
                    // CollectLeftAlignedTexts for it.
                    if (_ni.Length == 1 && (index == _ov.Values.Count - 1 || _ni.End != _ov.Values[index + 1].Start))
                    {
                        bStartAdded = true;

                        if (index == _ov.Values.Count - 1)
                        {
                            _cksp.BorderBottom = 16383;
                        }
                        else
                        {
                            _cksp.BorderBottom = _ov.Values[index + 1].Start - 1;
                        }
                    }
                    else
                    {
                        // Otherwise the text may reach only leftward; the group's last span
                        // supplies any rightward reach.
                        _cksp.BorderBottom = _cksp.BorderRight;
                    }

                    calcedSpans.Add(_cksp);
                }

                #region Check rotation

                // Rotated-text pass identical to the one in CollectLeftAlignedTexts, anchored on
                // the group's first offset.
                var _formatter = Workbook2.GetFontMetrics(CellValues.GetCellFormatAt(var3, _sorg).FormatCode);
                var _overflow = Workbook2.NumberFitMode == NumbersFitMode.Overflow;

                if (_overflow && _ot is double)
                {
                    _stxt = _formatter.FormatText(this.GetValue(var3, _sorg, false, true));
                }
                else
                {
                    _stxt = _ot as string;
                }

                if (_stxt != null)
                {
                    var _zobj = formats.GetValue(var3, _sorg);
                    if (_zobj.Alignment != null)
                    {
                        var _angle = _zobj.Alignment.TextRotation;
                        if (_angle > 0d && _angle < 90d || _angle > 90d && _angle < 180d)
                        {
                            var _rckm = new CellStyleData();
                            _rckm.Text = _stxt;
                            _rckm.Indent = var3;
                            _rckm.RotationAngle = _sorg;
                            _rckm.BorderRight = _srow;
                            _rckm.Fill = _zobj;
                            _rckm.NumberFormat = _zobj.Font;
                            _rckm.IsWrapped = true;
                            if (_zobj.Alignment != null)
                            {
                                var _pma = _zobj.Alignment;

                                var _alignment = HorizontalAlignment.Left;
                                var _valign = VerticalAlignment.Bottom;

                                switch (_pma.HorizontalAlign)
                                {
                                    case HorizontalAlignment.Left:
                                    case HorizontalAlignment.Distributed:
                                        _alignment = HorizontalAlignment.Left;
                                        break;
                                    case HorizontalAlignment.Center:
                                    case HorizontalAlignment.CenterContinuous:
                                        _alignment = HorizontalAlignment.Center;
                                        break;
                                    case HorizontalAlignment.Right:
                                        _alignment = HorizontalAlignment.Right;
                                        break;
                                    case HorizontalAlignment.General:
                                        if (_pma.TextRotation > 0d && _pma.TextRotation < 90d)
                                        {
                                            _alignment = HorizontalAlignment.Left;
                                        }
                                        else
                                        {
                                            _alignment = HorizontalAlignment.Right;
                                        }
                                        break;
                                    default:
                                        continue;
                                }

                                _rckm.Layer = _pma.IndentLevel;
                                _rckm.VerticalAlignment = _valign;
                                _rckm.HorizontalAlignment = _alignment;
                                _rckm.BorderTop = _rckm.BorderRight;
                                _rckm.BorderBottom = _rckm.BorderRight;

                                if (_srow == _ni.Start)
                                {
                                    if (index == 0)
                                    {
                                        _rckm.BorderTop = 0;
                                    }
                                    if (index > 0 && _ni.Start != _ov.Values[index - 1].End)
                                    {
                                        _rckm.BorderTop = _ov.Values[index - 1].End;
                                    }
                                }

                                if (_srow == _ni.End - 1)
                                {
                                    if (index == _ov.Values.Count - 1)
                                    {
                                        _rckm.BorderBottom = 16383;
                                    }
                                    else if (_ni.End != _ov.Values[index + 1].Start)
                                    {
                                        _rckm.BorderBottom = _ov.Values[index + 1].Start - 1;
                                    }
                                }

                                if (_alignment == HorizontalAlignment.Left)
                                {
                                    if (_rckm.BorderBottom >= _rckm.BorderRight)
                                    {
                                        _rckm.BorderTop = _rckm.BorderRight;
                                    }
                                }
                                else if (_alignment == HorizontalAlignment.Right)
                                {
                                    if (_rckm.BorderTop <= _rckm.BorderRight)
                                        _rckm.BorderBottom = _rckm.BorderRight;
                                }
                            }

                            if (!string.IsNullOrEmpty(_rot))
                                _rckm.Tag = _rot;

                            var _fsh = CellData.GetTextId(var3, _sorg);

                            if (Workbook2.CellFormats.HasRuns(_fsh))
                                _rckm.Value = Workbook2.CellFormats.GetRuns(_fsh);
                            else if (_overflow && _ot is double)
                                _rckm.Value = _ot;
                            else
                                _rckm.Value = _stxt;

                            deltaSpans.Add(_rckm);
                        }
                    }
                }

                #endregion Check rotation
            }
        }
        #endregion Text Overflow

        #region Export Prepared Cells

        /// <summary>
        /// Builds needAdds from a copy of formula ids marked with tag 10 over array ranges and over
        /// every cell with a style, fill or link. For each visible block of columns and rows, the
        /// marks outside that block are shifted into compacted column positions and overlaid onto
        /// needAdds.
        /// </summary>
        private void BuildMergeMask(int start, int count, out RunList<int> isDraw, out RunList<int> needAdds)
        {
            isDraw = CellData.GetFormulaIds();
            needAdds = new RunList<int>(0, true);
            foreach (var item in CellData.ArrayRanges)
            {
                isDraw.SetRegion(item, 10);
            }

            if (!CellStyles.Cells.Spans.IsEmpty)
            {
                var _hclp = CellStyles.Cells.Spans.ToRanges();
                isDraw.SetFromRanges(_hclp, 10);
            }

            if (!CellFills.Cells.Spans.IsEmpty)
            {
                var _hclp = CellFills.Cells.Spans.ToRanges();
                isDraw.SetFromRanges(_hclp, 10);
            }

            if (!CellLinks.Cells.Spans.IsEmpty)
            {
                var _hclp = CellLinks.Cells.Spans.ToRanges();
                isDraw.SetFromRanges(_hclp, 10);
            }

            // Row runs come from ColumnAxis over start..start+count, and column runs from
            // ColumnAxis2 over every column.
            var _hivRows = this.ColumnAxis.EnumerateVisibleRanges(start, count, false).ToList();

            var _hihColumns = this.ColumnAxis2.EnumerateVisibleRanges(0, CellData.ColumnCount, false).ToList();

            // Running count of visible columns already passed, used as the compacted start of the
            // current column block.
            var _iHValue = 0;
            foreach (var hpart in _hihColumns)
            {
                foreach (var vpart in _hivRows)
                {
                    // Each block works on a fresh clone, so removing one block's region never
                    // affects another block.
                    var _fpg = isDraw.Clone();
                    _fpg.RemoveRegion(new CellRange4(vpart.Start, hpart.Start, vpart.Length, hpart.Length));
                    if (_fpg.IsEmpty == false)
                    {
                        // Example: visible column blocks [0,3) and [5,8) shift by 0 and by 3-5 =
                        // -2, closing the hidden gap.
                        _fpg.OffsetRows(0, _iHValue - hpart.Start);
                        needAdds.Overlay(_fpg);
                    }
                }

                _iHValue += hpart.Length;
            }

            // Called once after all overlays, so needAdds is rebuilt once rather than per block.
            needAdds.Rebuild();
        }

        /// <summary>
        /// Unions the ranges of every format whose horizontal alignment is CenterContinuous; null
        /// formats and null ranges are skipped, and an empty map gives an empty list.
        /// </summary>
        private static IntervalList GetCenterContinuousRanges(RangeMap3<CellFormat3> formats)
        {
            var _ria = formats.ToKeyValueArray();
            var _fbm = new IntervalList();

            foreach (var kvp in _ria)
            {
                var value = kvp.Key;
                if (value != null)
                {
                    var alignment = value.Alignment;
                    if (alignment != null && alignment.HorizontalAlign == HorizontalAlignment.CenterContinuous)
                    {
                        var hasRange = kvp.Value;
                        if (hasRange != null)
                        {
                            _fbm.UnionWith(hasRange);
                        }
                    }
                }
            }

            return _fbm;
        }

        /// <summary>
        /// Splits a range into rectangular regions, one per pair of row run and column run from
        /// EnumerateVisibleRanges. Example: row runs [0,4) and [5,10) with one column run [0,3)
        /// give two regions.
        /// </summary>
        private IntervalList ExpandRangeToCells(CellRange4 _r)
        {
            var _gm = new IntervalList();

            var _hh = ColumnAxis.EnumerateVisibleRanges(_r.Row, _r.RowCount, false).ToList();

            var _hv = ColumnAxis2.EnumerateVisibleRanges(_r.Column, _r.ColumnCount, false).ToList();

            foreach (var hitem in _hh)
            {
                foreach (var vitem in _hv)
                {
                    _gm.AddRegion(new CellRange4(hitem.Start, vitem.Start, hitem.Length, vitem.Length));
                }
            }

            return _gm;
        }

        /// <summary>
        /// Assembles a SheetData for _ar with coordinates relative to the range's top-left. It
        /// builds cells, the format map and fill map, merged-cell anchors, and gridline and border
        /// maps; entries with border style 0 are dropped at the end.
        /// </summary>
        public SheetData GetRenderData(CellRange4 _ar, bool _iso, bool _dssb, bool _noDraw, bool customImageMode = false)
        {
            var _rlt = new SheetData();

            // _bsp supplies the row and column counts that size every output map and clamp merged
            // areas.
            var _bsp = this.ToPixelRange(_ar);
            _rlt.RowCount = _bsp.RowCount;
            _rlt.ColumnCount = _bsp.ColumnCount;
            _rlt.Cells = this.BuildCells(_ar.Row, _ar.Column, _bsp.RowCount, _bsp.ColumnCount);

            var _nclp = this.CalculateRanges(this.GetCellRangesFromMetrics(_ar.Row, _ar.Column, _bsp.RowCount, _bsp.ColumnCount), true, true, true, true, true, true);

            var _lgg = new RangeMap3<CellFormat3>();

            var _czs = 0;

            // Flattens the computed format runs into a map keyed by output cells. Each outer run
            // is a column band of _axs.Length columns, and its values are stacked row slices whose
            // Tag indexes _nclp.Values.
            for (int var3 = 0; var3 < _nclp.Ranges.Count; var3++)
            {
                var _axs = _nclp.Ranges[var3];
                var _bxs = 0;

                for (int var54 = 0; var54 < _axs.Values.Count; var54++)
                {
                    var _dxs = _axs.Values[var54];
                    _lgg.SetRegion(new CellRange4(_bxs, _czs, _dxs.Length, _axs.Length), _nclp.Values[_dxs.Tag]);
                    _bxs += _dxs.Length;
                }

                _czs += _axs.Length;
            }

            _rlt.FormatList = _nclp;

            var _fcs = new RangeMap3<StyleBase>();

            // Fills go into ColumnList except a PatternFillStyle whose PatternType,
            // Background.Kind and Foreground.Kind are all 0; fills of other types are always kept.
            foreach (var item in _lgg.ToDictionary())
            {
                if (item.Key.Fill != null)
                {
                    var _cpy = item.Key.Fill as PatternFillStyle;
                    if (_cpy == null || _cpy.PatternType != 0 || _cpy.Background.Kind != 0 || _cpy.Foreground.Kind != 0)
                        _fcs.SetSpan(item.Value, item.Key.Fill);
                }
            }

            _rlt.ColumnList = _fcs;

            var _iso_v_draw = false;

            // In custom image mode gridlines follow _iso and _noDraw; otherwise they follow the
            // sheet view's ShowHeadings.
            if (customImageMode)
            {
                _iso_v_draw = _iso && !_noDraw;
            }
            else
            {
                _iso_v_draw = SheetView.ShowHeadings;
            }

            var _gbg = new RangeMap3<BorderLine2>();

            var _fgg = new RangeMap3<BorderLine2>();

            if (_iso_v_draw)
            {
                // One extra column (and one extra row below) lets the maps hold the line on the
                // trailing edge of the last cell.
                _gbg.Assign(this.CollectGridLines(new CellRange4(_ar.Row, _ar.Column, _bsp.RowCount, _bsp.ColumnCount + 1), false, customImageMode));

                _fgg.Assign(this.CollectGridLines(new CellRange4(_ar.Row, _ar.Column, _bsp.RowCount + 1, _bsp.ColumnCount), true, customImageMode));

                // Gridlines under filled cells are cleared, including the filled region's trailing
                // edge, unless _dssb or _noDraw is set.
                if (!_dssb && !_noDraw && !_fcs.IsEmpty)
                {
                    foreach (var item in _fcs.Ranges.ToRanges().EnumerateRegions())
                    {
                        _gbg.Ranges.ClearRegion(new CellRange4(item.Row, item.Column, item.RowCount, item.ColumnCount + 1));
                        _fgg.Ranges.ClearRegion(new CellRange4(item.Row, item.Column, item.RowCount + 1, item.ColumnCount));
                    }
                }
            }

            var drawObjectRanges = this.GetAllMerges(_ar);

            RangeMap3<CellFormat3> _fbs = null;
            // Merge styles are fetched only when at least one merge exists; _fbs stays null
            // otherwise.
            if (drawObjectRanges != null && drawObjectRanges.Count() > 0)
            {
                _fbs = this.GetRangeStyles(drawObjectRanges);
            }

            if (drawObjectRanges != null)
            {
                foreach (var item in drawObjectRanges)
                {
                    if (item.IsEmpty)
                        continue;

                    var _ssr2 = this.ToPixelRange(item);
                    if (_ssr2.IsEmpty == false && _ssr2.Intersects(_bsp))
                    {
                        _ssr2.Offset(-_bsp.Column, -_bsp.Row);

                        // Clamps the merge to the output area, so a merge that starts above or
                        // left of _ar is anchored at its first visible cell.
                        var _hrm1 = Math.Max(0, _ssr2.FirstColumn);
                        var _hrm2 = Math.Max(0, _ssr2.FirstRow);
                        var _hrm3 = Math.Min(_ssr2.EndColumn, _bsp.ColumnCount);
                        var _hrm4 = Math.Min(_ssr2.EndRow, _bsp.RowCount);

                        // Cells is indexed column first, then row, as in the loops below.
                        var _fym = _rlt.Cells[_hrm1, _hrm2];

                        if (_fym != null)
                        {
                            for (int _krm5 = _hrm1; _krm5 < _hrm3; _krm5++)
                            {
                                for (int _jrm6 = _hrm2; _jrm6 < _hrm4; _jrm6++)
                                {
                                    // The anchor cell holds the merge's sheet size, its local
                                    // offset and its clamped size in _ssr2 units. The offset may
                                    // be negative when the merge begins before _ar. Content and
                                    // format come from the merge's true top-left cell, item.Row
                                    // and item.Column.
                                    if (_krm5 == _hrm1 && _jrm6 == _hrm2)
                                    {
                                        _fym.OutlineRow = item.RowCount;
                                        _fym.OutlineColumn = item.ColumnCount;
                                        _fym.RowSpan = _ssr2.Row;
                                        _fym.ColumnSpan = _ssr2.Column;
                                        _fym.OutlineRowLevel = _ssr2.RowCount;
                                        _fym.OutlineColumnLevel = _ssr2.ColumnCount;
                                        _fym.IsLocked = true;
                                        _fym.Format = _fbs.GetValue(item.Row, item.Column);
                                        _fym.Value = CellData.GetCellValue(item.Row, item.Column, true);

                                        var _eum1 = CellData.GetTextId(item.Row, item.Column);

                                        // A text id of 0 or more that has shared formula runs
                                        // replaces the plain value with those runs.
                                        if (_eum1 >= 0 && CellData.Book.SharedFormulas.HasRuns(_eum1))
                                        {
                                            _fym.Value = CellData.Book.SharedFormulas.GetRuns(_eum1);
                                        }

                                        var _dum2 = CellFills.ResolveValue(item.Row, item.Column, false);
                                        if (_dum2 != null)
                                            _fym.Borders = _dum2;

                                        ColumnSpec _cum3 = CellStyles.ResolveValue(item.Row, item.Column, false);
                                        if (_cum3 != null)
                                            _fym.Style = _cum3;
                                    }
                                    else
                                    {
                                        // Every other covered cell is cleared so that only the
                                        // anchor is drawn for the merge.
                                        _rlt.Cells[_krm5, _jrm6] = null;
                                    }
                                }
                            }

                            // The whole clamped merged area is painted with the anchor's fill,
                            // overriding per-cell fills collected earlier.
                            if (_fym.Format != null && _fym.Format.Fill != null)
                            {
                                _rlt.ColumnList.SetRegion(new CellRange4(_hrm2, _hrm1, _hrm4 - _hrm2, _hrm3 - _hrm1), _fym.Format.Fill);
                            }
                        }
                    }
                }
            }

            var _iso_can_add_supl_ex = true;

            // With _noDraw set, no cell borders are collected, leaving only gridlines, if any.
            if (_noDraw)
            {
                _iso_can_add_supl_ex = false;
            }

            if (_iso_can_add_supl_ex)
            {
                _gbg.Assign(this.CollectBorderSegments(new CellRange4(_ar.Row, _ar.Column, _bsp.RowCount, _bsp.ColumnCount), customImageMode));

                _fgg.Assign(this.CollectRowBorders(new CellRange4(_ar.Row, _ar.Column, _bsp.RowCount, _bsp.ColumnCount), customImageMode));
            }

            // RowList receives the lines from CollectGridLines(false) and CollectBorderSegments,
            // and RowHeightList those from CollectGridLines(true) and CollectRowBorders.
            _rlt.RowList = DropEmptyRanges(_gbg);
            _rlt.RowHeightList = DropEmptyRanges(_fgg);

            return _rlt;
        }

        /// <summary>
        /// Returns the map unchanged when no line has Style 0, including an empty map; otherwise it
        /// returns a new map holding only the lines with a non-zero Style.
        /// </summary>
        private static RangeMap3<BorderLine2> DropEmptyRanges(RangeMap3<BorderLine2> _eh)
        {
            var _idn = false;

            foreach (var item in _eh.Values)
            {
                if (item.Style == 0)
                {
                    _idn = true;
                }
            }

            if (!_idn)
                return _eh;

            var _ype = new RangeMap3<BorderLine2>();
            foreach (var item in _eh.ToDictionary())
            {
                if (item.Key.Style != 0)
                    _ype.SetSpan(item.Value, item.Key);
            }

            return _ype;
        }

        /// <summary>
        /// Builds per-column image options from OutlineColumn settings: indicator image and flags
        /// for summary columns, checkbox state, and a thumbnail from Images.
        /// </summary>
        private ImageExportOptions GetColumnOutlineInfo(int _zd)
        {
            var _zt = new ImageExportOptions();

            if (OutlineColumn.ShowIndicator)
            {
                _zt.KeepAspectRatio = true;
                // For a summary column, IsSummaryIndex picks the expand indicator with IsCropped;
                // otherwise the collapse indicator with IsScaled. Image bytes are copied only when
                // the indicator holds a byte array.
                if (this.ColumnAxis.IsSummaryRow(_zd))
                {
                    if (this.ColumnAxis.IsSummaryIndex(_zd))
                    {
                        _zt.IsCropped = true;
                        if (OutlineColumn.ExpandIndicator != null && OutlineColumn.ExpandIndicator.Item1 is byte[])
                        {
                            _zt.ImageData = (byte[])OutlineColumn.ExpandIndicator.Item1;
                        }
                    }
                    else
                    {
                        _zt.IsScaled = true;
                        if (OutlineColumn.CollapseIndicator != null && OutlineColumn.CollapseIndicator.Item1 is byte[])
                        {
                            _zt.ImageData = (byte[])OutlineColumn.CollapseIndicator.Item1;
                        }
                    }
                }
            }

            // Cleared whenever either indicator holds bytes, even when ShowIndicator is off.
            if (OutlineColumn.ExpandIndicator != null && OutlineColumn.ExpandIndicator.Item1 is byte[] || OutlineColumn.CollapseIndicator != null && OutlineColumn.CollapseIndicator.Item1 is byte[])
            {
                _zt.IsLinked = false;
            }

            _zt.EmbedImages = OutlineColumn.ShowCheckBox;
            _zt.IncludeAltText = OutlineColumn.CheckedItems.Contains(_zd);

            var _ft = OutlineColumn.Images.Count;
            if (OutlineColumn.ShowImage && _ft > 0)
            {
                _zt.IsCompressed = true;
                // Searches down from the run index for the first index within Images; a null or
                // non-byte entry there stops without a thumbnail. Example: 3 images and run index
                // 5 use Images[2]; a negative run index skips the loop.
                for (int _et = this.ColumnAxis.FindRunIndex(_zd); _et >= 0; _et--)
                {
                    if (_et < _ft)
                    {
                        if (OutlineColumn.Images[_et] == null || !(OutlineColumn.Images[_et].Item1 is byte[]))
                            break;

                        _zt.ThumbnailData = (byte[])OutlineColumn.Images[_et].Item1;
                        break;
                    }
                }
            }

            return _zt;
        }
        #endregion Export Prepared Cells
    }
}
