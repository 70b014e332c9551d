/*
 * Fills a Word template in place from a data dictionary, one tagged range at a time. FillNode sets
 * the culture and passes the root to RenderNode, which sends conditional markers to
 * RenderConditional, drops empty ranges, and renders the current repeat and then the remaining
 * ones, opening and ending regions in regionBuilder around them. BuildRange copies a range or
 * walks it in place, sorts each tagged text via rangeBuilder and hands evaluated values to
 * changeTracker, which is built with ApplyValue as its callback. rangeManager holds the repeat
 * positions that GetEntries reads, so AdvanceRepeat runs before a repeat's values are evaluated.
 */
namespace GrapeCity.Documents.Core
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Text.Json;
    using GrapeCity.Documents.Word;
    using Newtonsoft.Json.Linq;

    internal partial class TemplateFiller
    {
        /// <summary>
        /// Largest width or height FitImageSize allows for a new picture; larger images are scaled
        /// down to fit it.
        /// </summary>
        private const int MaxImageSize = 500;

        private DataResolver dataResolver;
        /// <summary>
        /// Received as unevaluatedExpressionCache; supplies the repeat positions, repeat counts and
        /// entry segments used across this class.
        /// </summary>
        private RangeTemplateManager rangeManager;
        /// <summary>
        /// Set by FillNode or Configure and used for every conversion of a value to text.
        /// </summary>
        private CultureInfo culture;
        private TemplateRegionBuilder regionBuilder;
        private ChangeTracker changeTracker;
        private ValidatingExpressionEngine expressionEngine;
        private DataTemplateOptions options;
        /// <summary>
        /// When true and the node being rendered is the root t, RenderNode processes and ends a
        /// region on every repeat index, not only 0, and does not run the remaining repeats itself.
        /// </summary>
        private bool optimizeEvaluation;
        /// <summary>
        /// Copied into changeTracker.IsSuspended by Configure.
        /// </summary>
        private bool suspendTracking;
        private TemplateRangeBuilder rangeBuilder = new TemplateRangeBuilder();
        private ListTemplateCopier listCopier = new ListTemplateCopier();

        /// <summary>
        /// changeTracker is given ApplyValue as its callback, so values it passes on are written
        /// with this instance's culture and options.
        /// </summary>
        public TemplateFiller(IDictionary<String, Object> data, RangeTemplateManager unevaluatedExpressionCache, ValidatingExpressionEngine expressionEvaluator, DataTemplateOptions options, bool optimizeEvaluation)
        {
            this.dataResolver = new DataResolver(data);
            this.rangeManager = unevaluatedExpressionCache;
            this.options = options;
            this.changeTracker = new ChangeTracker(this.ApplyValue);
            this.regionBuilder = new TemplateRegionBuilder();
            this.expressionEngine = expressionEvaluator;
            this.optimizeEvaluation = optimizeEvaluation;
        }

        public RegionTracker Output
        {
            get
            {
                return this.regionBuilder.Regions;
            }
        }

        public void ResetState()
        {
            this.regionBuilder.CommitRegion();
            this.regionBuilder.Reset();
        }

        /// <summary>
        /// Passes the root as both t and current at index 0, so the root's region, empty check and
        /// remaining repeats are all handled.
        /// </summary>
        public void FillNode(TemplateNode t, CultureInfo culture)
        {
            this.rangeManager.FinalizeAll();
            this.culture = culture;

            this.RenderNode(t, t, 0);
        }

        /// <summary>
        /// Unlike ResetState, clears regionBuilder without committing the open region, then sets
        /// the culture and the tracking suspension flag.
        /// </summary>
        public void Configure(CultureInfo culture, bool suspend)
        {
            this.rangeManager.FinalizeAll();
            this.regionBuilder.Reset();
            this.culture = culture;
            this.suspendTracking = suspend;
            this.changeTracker.IsSuspended = this.suspendTracking;
        }

        /// <summary>
        /// Renders one tagged range for one repeat index, with t as the root of this fill. Index 0
        /// is the first pass: it processes the region, may drop the range as empty, and afterwards
        /// renders indexes 1 and up; calls with a higher index do not check emptiness or start the
        /// repeat loop again, so the loop does not recurse into itself.
        /// </summary>
        public Marker RenderNode(TemplateNode t, TemplateNode current, int repeatIndex)
        {
            // Formatting kinds c and f are rendered as conditionals and return before any region
            // or repeat handling.
            if (current.HasFormattingOverride())
            {
                if (current.Formatting.Kind == MarkerKind.c ||
                    current.Formatting.Kind == MarkerKind.f)
                {
                    return this.RenderConditional(t, current);
                }
            }

            // The (Object) cast makes t == current a reference comparison.
            if (repeatIndex == 0 || (this.optimizeEvaluation && t == (Object)current))
            {
                this.regionBuilder.ProcessNode(current);
            }

            // SkipIfEmpty calls GetRepeatCount, which throws for a node that is not a Range, so
            // every node reaching this point at index 0 must be a Range.
            if (repeatIndex == 0 && this.SkipIfEmpty(current))
            {
                return null;
            }


            var endRegion = repeatIndex == 0 || (this.optimizeEvaluation && t == (Object)current);

            // A collection range in Single span mode is not repeated: RemoveRange ends its region
            // when endRegion is set, or deletes its text otherwise, and returns false only for a
            // node that is not a Range.
            if (this.IsCollectionRange(current) &&
                this.GetSpanMode(current) == SpanMode.Single)
            {
                if (!this.RemoveRange(current, endRegion))
                {
                    throw new InvalidOperationException();
                }
                return null;
            }

            // The marker from RenderRepeat is the one the region is ended with and the value
            // returned to the caller.
            var marker = this.RenderRepeat(t, current, repeatIndex);

            if (repeatIndex == 0)
            {
                // In optimized mode the root's repeats are not driven from here.
                if (!this.optimizeEvaluation || t != (Object)current)
                {
                    this.RenderRemainingRepeats(t, current);
                }
            }


            if (endRegion)
            {
                this.regionBuilder.EndRegion(marker);
            }

            return marker;
        }

        /// <summary>
        /// Called after rendering to flush the values BuildRange passed to changeTracker, then
        /// clear it.
        /// </summary>
        public void FlushPending()
        {
            this.changeTracker.Flush();
            this.changeTracker.Reset();
        }

        /// <summary>
        /// Returns how many times a Range repeats: 1 when the formatting kind is not a, when the
        /// provider is a page, or when GetCount returns null, and the provider's count otherwise. A
        /// missing field (NullReferenceException or KeyNotFoundException) throws only in Strict
        /// mode and otherwise gives 0, so RenderRemainingRepeats adds no copies.
        /// </summary>
        public int GetRepeatCount(TemplateNode wt)
        {
            ErrorMessages.CurrentNode = wt;

            if (wt.Type != TemplateType.Range)
            {
                throw new InvalidTemplateStructureException(ErrorMessages.ForNode(wt, string.Format(LocalizedMessages.Label033, wt.Text.Value)));
            }

            if (wt.Formatting.Kind != MarkerKind.a)
            {
                return 1;
            }

            // Resolve runs outside the try, so its exceptions are not mapped by the catch below.
            var provider = this.dataResolver.Resolve(wt);

            // True when the expression is the root name itself; a date provider allows only this
            // form.
            var usedTagUnit = wt.Expression.Equals(wt.RootName);

            try
            {
                if (provider.Kind == FieldKind.Page)
                {
                    return 1;
                }

                // This exception type does not match the catch filter, so it always propagates.
                if (provider.Kind == FieldKind.Date && !usedTagUnit)
                {
                    throw new InvalidTemplateStructureException(ErrorMessages.ForNode(wt, string.Format(LocalizedMessages.Label064, wt.RootName, wt.Expression)));
                }


                var segments = this.rangeManager.GetEntries(wt, true, false);

                var val = provider.GetCount(wt.Expression, segments);

                return val ?? 1;
            }
            catch (Exception ex) when (ex is NullReferenceException ||
                                       ex is KeyNotFoundException)
            {
                if (this.options.MissingFieldsHandling == DataTemplateMissingFieldsHandling.Strict)
                {
                    throw new KeyNotFoundException(ErrorMessages.ForNode(wt, string.Format(LocalizedMessages.Label057, wt.Expression)));
                }
            }
            return 0;
        }

        /// <summary>
        /// Writes one value into the tag: formatting kind h with an override clears the text, and
        /// otherwise Classify picks the writer. Kind Shape deletes the tag's whole range, and any
        /// kind outside the four cases leaves the tag as it is.
        /// </summary>
        public void ApplyValue(TemplateNode t, object val)
        {
            if (t.HasFormattingOverride() && t.Formatting.Kind == MarkerKind.h)
            {
                t.Text.SetValueTracked("");
                return;
            }

            var r = t.Classify(val);

            switch (r.Kind)
            {
                case SourceKind.Unknown:
                    this.ApplyPlainValue(t, r.Value);
                    break;
                case SourceKind.Shape:
                    t.FullRange.Delete();
                    break;
                case SourceKind.Text:
                    this.ApplyImage(t, r.Source);
                    break;
                case SourceKind.Picture:
                    this.ApplyHyperlink(t, r.Key);
                    break;
            }
        }

        /// <summary>
        /// Writes a value that is neither a picture, a hyperlink nor a shape as the tag's text.
        /// </summary>
        private void ApplyPlainValue(TemplateNode t, object value)
        {
            // A null value becomes an empty string, and any other value is converted with the
            // culture set by FillNode or Configure.
            t.Text.SetValueTracked(value == null ? string.Empty : TemplateValueFilter.ConvertToString(value, this.culture));
        }

        private void SetErrorContext(TemplateNode t)
        {
            ErrorMessages.CurrentNode = t;
        }

        /// <summary>
        /// Returns the raw value for a tag: null for kinds h and d, the expression result for kind
        /// b, and otherwise the provider's value for the current segments, with a ValueNode
        /// unwrapped to its Raw value.
        /// </summary>
        private Object EvaluateValue(TemplateNode t)
        {
            Object val = null;

            if (t.Formatting.Kind == MarkerKind.h)
            {
                return val;
            }
            if (t.Formatting.Kind == MarkerKind.d)
            {
                return val;
            }

            if (t.Formatting.Kind == MarkerKind.b)
            {
                return this.EvaluateExpression(t);
            }

            ErrorMessages.CurrentNode = t;

            var segments = this.rangeManager.GetEntries(t, false, false);

            var provider = this.dataResolver.Resolve(t);

            try
            {
                val = provider.GetValue(t.Expression, segments);

                var nestedObj = val as ValueNode;

                if(nestedObj != null)
                {
                    val = nestedObj.Raw;
                }
            }
            catch(Exception ex) when (ex is NullReferenceException || ex is KeyNotFoundException)
            {
                // Here every mode except Relaxed throws on a missing field, while GetRepeatCount
                // throws only in Strict mode; in Relaxed mode the value stays null.
                if(this.options.MissingFieldsHandling != DataTemplateMissingFieldsHandling.Relaxed)
                {
                    throw new KeyNotFoundException(ErrorMessages.ForNode(t, string.Format(LocalizedMessages.Label057, t.Expression)));
                }
            }

            return val;
        }

        /// <summary>
        /// Spreads a sequence over table rows. An empty sequence clears the tag, and with no
        /// enclosing Row the whole value is written as text. For a sequence of three items whose
        /// values are arrays, rows for items 1 and 2 are inserted one after another below the tag's
        /// row, and item 0 goes into the original tag last.
        /// </summary>
        private void ApplySequence<V>(TemplateNode t, object valueObj,
            Func<int> getCountFunc,
            Func<int, V> getItemFunc,
            Func<V, Object> getValueFunc,
            Func<Func<V, object>, IEnumerable<Object>> getEnumerableFunc)
        {
            if (getCountFunc() == 0)
            {
                t.Text.SetValueTracked(string.Empty);
                return;
            }

            var row = t.Text.FindAncestor<Row>();
            if (row == null)
            {
                // cannot extend.
                t.Text.SetValueTracked(TemplateValueFilter.ConvertToString(valueObj, this.culture));
                return;
            }

            // If item 0's value is not itself an array, all item values are passed to ApplyValue
            // together as one array.
            if (!IsArrayValue(getValueFunc(getItemFunc(0))))
            {
                this.ApplyValue(t, getEnumerableFunc(getValueFunc).ToArray());
                return;
            }

            for (int i = 1; i < getCountFunc(); i++)
            {
                // The new row starts with the tag's current text, and its first text is wrapped in
                // a TemplateNode derived from t; row moves to it, so the next insertion follows
                // it.
                row = row.GetRange().Rows.Insert(new string[] { t.Text.Value }, InsertLocation.After);
                var t2 = new TemplateNode(row.GetRange().Texts.First, t);
                this.ApplyValue(t2, getValueFunc(getItemFunc(i)));
            }

            this.ApplyValue(t, getValueFunc(getItemFunc(0)));
        }

        /// <summary>
        /// True for CLR arrays, Newtonsoft JArray, and System.Text.Json elements whose kind is
        /// Array; a JsonElement holding an object or a scalar gives false.
        /// </summary>
        private static bool IsArrayValue(object obj)
        {
            var array = obj as Array;
            if (array != null)
            {
                return true;
            }

            var jarray = obj as JArray;
            if (jarray != null)
            {
                return true;
            }

            if(obj is System.Text.Json.JsonElement)
            {
                return ((JsonElement)obj).ValueKind == JsonValueKind.Array;
            }

            return false;
        }

        /// <summary>
        /// Spreads array items across table cells: an empty array clears the tag, with no enclosing
        /// Cell the array is written as text, and otherwise one cell copy per extra item follows
        /// the original, which receives item 0.
        /// </summary>
        private void ApplyArray(TemplateNode t, Array valueArray)
        {
            ErrorMessages.CurrentNode = t;

            if (valueArray.Length == 0)
            {
                t.Text.SetValueTracked(string.Empty);
                return;
            }

            var c = t.Text.FindAncestor<Cell>();

            if (c == null)
            {
                // cannot extend.
                t.Text.SetValueTracked(TemplateValueFilter.ConvertToString(valueArray, this.culture));
                return;
            }

            var pw = c.Format.PreferredWidth;

            // Only percent and point widths are divided, so with 3 items a 60-point width becomes
            // 20; other width types are left as they are.
            if(pw.Type == PreferredWidthType.Percent ||
                pw.Type == PreferredWidthType.Points)
            {
                // 合計が等しくなるように割る。
                pw.Value /= valueArray.Length;
            }

            // The tag's run and its paragraph are the pieces cloned into each new cell.
            var rt = t.Text.ParentRun;
            var padding = rt.FindAncestor<Paragraph>();

            for (int i = 1; i < valueArray.Length; i++)
            {
                // c moves to each new cell so the next copy lands after it; with 3 items, the
                // copies for items 1 and 2 follow the original in order.
                c = this.InsertCellCopy(c, padding, rt, t, valueArray.GetValue(i));
            }

            this.ApplyValue(t, valueArray.GetValue(0));
        }

        /// <summary>
        /// Clones the cell, paragraph, run and tag text, inserting the new cell after currentCell
        /// and each later clone at the start of the previous one. The copied text gets a
        /// TemplateNode derived from t2 and is filled with valueObj, and the new cell is returned
        /// as the point for the next insertion.
        /// </summary>
        private Cell InsertCellCopy(Cell currentCell, Paragraph currentPadding, Run currentRt, TemplateNode t2, object valueObj)
        {
            var nc = (currentCell.Clone(currentCell.ParentBody) as Cell);

            nc = currentCell.GetRange().Cells.Insert4(nc, InsertLocation.After);

            var np = (currentPadding.Clone(currentPadding.ParentBody) as Paragraph);

            np = nc.GetRange().Paragraphs.Insert4(np, InsertLocation.Start);

            var nr = (currentRt.Clone(currentRt.ParentBody) as Run);

            nr = np.GetRange().Runs.Insert4(nr, InsertLocation.Start);

            var nt = (t2.Text.Clone(t2.Text.ParentBody) as Text);

            nt = nr.GetRange().Texts.Insert4(nt, InsertLocation.Start);

            var nt2 = new TemplateNode(nt, t2);

            this.ApplyValue(nt2, valueObj);
            return nc;
        }

        /// <summary>
        /// Outside a shape, a new picture is inserted before the tag text, filled from val and
        /// sized by FitImageSize, and then the tag text is removed. Inside a shape, the shape's
        /// tags are checked first, the image is applied to the shape, and its whole text frame is
        /// deleted.
        /// </summary>
        private void ApplyImage(TemplateNode t, ImageFillApplier val)
        {
            var shape = t.Text.FindAncestor<Shape>();
            if (shape == null)
            {
                var (newWidth, newHeight) = this.FitImageSize(val.requestedWidth, val.requestedHeight);

                var picture = t.Text.GetRange().Pictures.Insert(InsertLocation.Before);

                val.ApplyToPicture(picture);
                this.SetPictureSize(picture, newWidth, newHeight);

                t.Text.Delete();
                return;
            }

            this.ValidateShapeTexts(t, shape);
            val.ApplyToShape(shape);

            shape.TextFrame.Delete();
        }

        /// <summary>
        /// For a rotated picture, as judged by IsRotated, the fitted width is written to Height and
        /// the fitted height to Width.
        /// </summary>
        private void SetPictureSize(Picture picture, int newWidth, int newHeight)
        {
            if (TemplateFiller.IsRotated(picture))
            {
                picture.Size.Width.Value = newHeight;
                picture.Size.Height.Value = newWidth;
            }
            else
            {
                picture.Size.Width.Value = newWidth;
                picture.Size.Height.Value = newHeight;
            }
        }

        /// <summary>
        /// Scales both sides by the same factor so that the larger overshoot fits MaxImageSize,
        /// truncating to int. Example: 1000 × 250 gives scaleX 0.5 and scaleY 2, so the scale is
        /// 0.5 and the result is 500 × 125; 400 × 300 is returned unchanged.
        /// </summary>
        private (int width, int height) FitImageSize(int width, int height)
        {
            if (width <= TemplateFiller.MaxImageSize &&
                height <= TemplateFiller.MaxImageSize)
            {
                // no resize.
                return (width, height);
            }

            var scaleX = (double)TemplateFiller.MaxImageSize / (double)width;
            var scaleY = (double)TemplateFiller.MaxImageSize / (double)height;

            var scale = System.Math.Min(scaleX, scaleY);

            var newWidth = (double)width * scale;
            var newHeight = (double)height * scale;

            return ((int)newWidth, (int)newHeight);
        }

        /// <summary>
        /// Every tagged text in the shape other than an End marker must have a key that begins
        /// t.Expression, or the template is rejected; ApplyImage deletes the whole text frame after
        /// this check.
        /// </summary>
        private void ValidateShapeTexts(TemplateNode t, Shape shape)
        {
            var txts = shape.TextFrame.GetRange().Texts;

            foreach (var t2 in txts)
            {
                if (t2.State.Key != null && t2.State.Type != TemplateType.End)
                {
                    if (!t.Expression.StartsWith(t2.State.Key))
                    {
                        throw new InvalidTemplateStructureException(ErrorMessages.ForNode(t, LocalizedMessages.Label034));
                    }
                }
            }
        }

        /// <summary>
        /// Inside a hyperlink, the label is inserted into the decoded address Index characters
        /// before its end, and the result is stored as a relative-or-absolute Uri. For example, a
        /// 10-character address with Index 3 gets the label at position 7. Outside a hyperlink, the
        /// tag's complex field is edited instead, and the tag text is removed in both cases.
        /// </summary>
        private void ApplyHyperlink(TemplateNode t, LabelInfo hlink)
        {
            var hl = t.Text.FindAncestor<Hyperlink>();
            if (hl == null)
            {
                this.ApplyHyperlinkField(t, hlink);
                return;
            }

            var srcAddr = WebUtility.UrlDecode(hl.Address.ToString());

            srcAddr = srcAddr.Insert((srcAddr.Length - hlink.Index), hlink.Label);

            hl.Address = new Uri(srcAddr, UriKind.RelativeOrAbsolute);

            t.Text.Delete();
        }

        /// <summary>
        /// Requires a complex field in the tag's range and edits only the first one. Its code is
        /// parsed as a HyperlinkField, falling back to FieldBase when that parser does not handle
        /// it, and the label is inserted at hlink.Index before the result is written back as the
        /// code.
        /// </summary>
        private void ApplyHyperlinkField(TemplateNode t, LabelInfo hlink)
        {
            var fields = t.Text.GetRange().ComplexFields;

            if (!fields.Any())
            {
                throw new InvalidOperationException();
            }

            var cf = fields.First;

            FieldBase fc = new HyperlinkField(cf.Code);
            if (!fc.IsHandled)
            {
                fc = new FieldBase(cf.Code);
            }
            fc.InsertText(hlink.Label, hlink.Index);

            cf.Code = fc.Field.Result;

            t.Text.Delete();
        }

        /// <summary>
        /// Precondition: t must be a Range, because GetRepeatCount throws otherwise. The range is
        /// removed by ending its region with no marker when it has an EmptyRejectFilter and at most
        /// one repeat, or when an enabled formatting override is present.
        /// </summary>
        private bool SkipIfEmpty(TemplateNode t)
        {
            var t2 = this.GetRepeatCount(t);
            if (t.Type == TemplateType.Range)
            {
                if ((t.Modifiers is EmptyRejectFilter && t2 <= 1)
                    || (t.HasFormattingOverride() && t.Formatting.IsEnabled))
                {
                    this.RemoveRange(t, true);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With buildTable, the range is only closed in regionBuilder with a null marker and this
        /// method deletes nothing; without it, the whole range is deleted. A node that is not a
        /// Range is left alone and false is returned.
        /// </summary>
        private bool RemoveRange(TemplateNode t, bool buildTable)
        {
            if (t.Type == TemplateType.Range)
            {
                if (buildTable)
                {
                    this.regionBuilder.EndRegion(null);
                }
                else
                {
                    t.FullRange.Delete();
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// For formatting kind f, renders a range in place without copying it: the tagged children
        /// are rendered at index 0 and then the template markup is removed.
        /// </summary>
        private Marker RenderInner(TemplateNode t, TemplateNode current)
        {
            var crrWt = this.BuildRange(current, true);

            foreach (var c2 in crrWt.Children)
            {
                if (c2.Text.State.Key != null)
                {
                    this.RenderNode(t, c2, 0);
                }
            }

            // The marker is read from just before the range's start text, before the markup is
            // removed.
            var marker = crrWt.Text.Start.Previous;

            // 区間要素の削除
            using (new ParagraphCleanup(crrWt))
            {
                crrWt.RemoveTemplate();
            }
            return marker;
        }

        /// <summary>
        /// Needs one or two child ranges and a Boolean condition. True: nearer is child 0 and
        /// farther is child 1 if present. False with one child: only farther, child 0. False with
        /// two: farther is child 0 and nearer is child 1. Farther goes to TableTemplateRunner; if
        /// Run returns true, nothing more is rendered, and otherwise nearer, if any, is rendered
        /// and its marker returned.
        /// </summary>
        private Marker RenderConditional(TemplateNode t, TemplateNode current)
        {
            if (current.Formatting.Kind == MarkerKind.f)
            {
                return this.RenderInner(t, current);
            }
            var crrWt = this.BuildRange(current, true);

            var nesting = crrWt.Children.Count;

            if (nesting == 0 || nesting > 2)
            {
                throw new InvalidOperationException();
            }

            var val = this.EvaluateExpression(crrWt);

            if (!(val is Boolean))
            {
                throw new InvalidTemplateStructureException(ErrorMessages.ForNode(current, LocalizedMessages.Label088));
            }

            var cond = (bool)val;

            TemplateNode nearerWt = null;
            TemplateNode fartherWt = null;

            var multi = nesting == 2;

            if (cond)
            {
                if (multi)
                {
                    fartherWt = crrWt.Children[1];
                }
                nearerWt = crrWt.Children[0];
            }
            else
            {
                if (!multi)
                {
                    fartherWt = crrWt.Children[0];
                }
                else
                {
                    fartherWt = crrWt.Children[0];
                    nearerWt = crrWt.Children[1];
                }
            }

            var runner = new TableTemplateRunner(crrWt, fartherWt);

            if (runner.Run())
            {
                return null;
            }

            return nearerWt == null ? null : this.RenderNode(t, nearerWt, 0);
        }

        /// <summary>
        /// Deletes everything from the start of the tag's text to the end of its end tag.
        /// </summary>
        private void DeleteWholeRange(TemplateNode current)
        {
            new Range(current.Text.ParentBody, current.Text.Start, current.EndText.End).Delete();
        }

        /// <summary>
        /// Moves rangeManager to repeatIndex before BuildRange, so values evaluated while building
        /// use that position. It then renders the copy's tagged children and strips its markup,
        /// returning the copy's start, which is read before the strip.
        /// </summary>
        private Marker RenderRepeat(TemplateNode t, TemplateNode circleBegin, int repeatIndex)
        {
            this.AdvanceRepeat(circleBegin, repeatIndex);

            var crrWt = this.BuildRange(circleBegin, false);

            foreach (var c2 in crrWt.Children)
            {
                if (c2.Text.State.Key != null)
                {
                    this.RenderNode(t, c2, 0);
                }
            }

            var m = crrWt.FullRange.Start;

            using (new ParagraphCleanup(crrWt))
            {
                crrWt.RemoveTemplate();
            }

            return m;
        }

        /// <summary>
        /// Renders indexes 1 to count − 1 after the caller has done index 0: a count of 3 adds
        /// calls for 1 and 2, and a count of 0 or 1 adds none. Collection ranges are skipped, and
        /// the position is reset to 0 before the count is read.
        /// </summary>
        private void RenderRemainingRepeats(TemplateNode t, TemplateNode current)
        {
            if (this.IsCollectionRange(current))
            {
                return;
            }

            this.ResetRepeat(current);

            var repeat = this.GetRepeatCount(current);

            for (int i = 1; i < repeat; i++)
            {
                this.RenderNode(t, current, i);
            }
        }

        /// <summary>
        /// Copies the template range and returns the copy. Inside an AllKeywordConverter,
        /// listCopier is reset and given the range's first and last paragraphs, plus the source
        /// paragraph unless IsAll is set, and its Register method becomes the matching condition
        /// passed to copyTo.
        /// </summary>
        private Range CopyTemplateRange(TemplateNode t)
        {
            if (t.Type != TemplateType.Range)
            {
                throw new InvalidTemplateStructureException(ErrorMessages.ForNode(t, string.Format(LocalizedMessages.Label033, t.Text.Value)));
            }

            Func<CopyService, bool> matchingCondition = null;

            if (t.FindAncestor<AllKeywordConverter>(out var rangeInf))
            {
                this.listCopier.Reset();
                if (!rangeInf.IsAll)
                {
                    this.listCopier.SetSourceParagraph(t.Text.FindAncestor<Paragraph>());
                }
                this.listCopier.SetRange(t.Text.FindAncestor<Paragraph>(), t.EndText.FindAncestor<Paragraph>());
                matchingCondition = this.listCopier.Register;
            }

            // The copy goes before regionBuilder.PreviousRange when there is one, and otherwise
            // before the template's own range.
            var orgm = this.regionBuilder.PreviousRange != null ? this.regionBuilder.PreviousRange : t.FullRange;

            return t.FullRange.copyTo(orgm, InsertLocation.Before,
                FormattingCopyStrategy.Copy, matchingCondition, ToggleMode.On);
        }

        /// <summary>
        /// Builds the working tree for a range: with iteralInnerRange it walks the original text
        /// from the tag to its end tag, and otherwise a fresh copy. Each tagged text is sorted by
        /// rangeBuilder.Classify: None records a resolved node in changeTracker, Insert deletes the
        /// text, Delete evaluates and tracks its value, Format adds a node, and Move closes a
        /// range; any other kind throws. rangeBuilder.Root is returned after EnsureComplete.
        /// </summary>
        private TemplateNode BuildRange(TemplateNode t, bool iteralInnerRange)
        {
            var wt = t;
            if (t.Type != TemplateType.Range)
            {
                throw new InvalidTemplateStructureException(ErrorMessages.ForNode(t, string.Format(LocalizedMessages.Label033, t.Text.Value)));
            }

            this.rangeBuilder.BeginRange(wt);

            var texts = wt.ContentRange.Texts.ToArray();

            var range = iteralInnerRange ?
                new Range(wt.Text.ParentBody, wt.Text.Start, wt.EndText.End) :
                this.CopyTemplateRange(wt);

            var txt = wt.Text.ParentBody.Text;

            // Taken as an array first because the loop deletes some of these texts.
            var sourceTexts = range.Texts.ToArray();

            foreach (var text in sourceTexts)
            {
                if (!text.HasState)
                {
                    continue;
                }

                if (text.State.Key != null)
                {
                    var p = this.rangeBuilder.Classify(text);
                    switch (p)
                    {
                        case RevisionKind.None:
                            if (text.State.IsResolved)
                            {
                                this.changeTracker.Record(new TemplateNode(text));
                            }
                            break;
                        case RevisionKind.Insert:
                            {
                                text.Delete();
                            }
                            break;
                        case RevisionKind.Delete:
                            {
                                var t3 = new TemplateNode(text);
                                this.changeTracker.Track(t3, this.EvaluateValue(t3));
                            }
                            break;
                        case RevisionKind.Format:
                            {
                                this.rangeBuilder.AddNode(new TemplateNode(text));
                            }
                            break;
                        case RevisionKind.Move:
                            {
                                this.rangeBuilder.CloseRange(new TemplateNode(text));
                            }
                            break;

                        default:
                            throw new InvalidOperationException();
                    }
                }
            }

            this.rangeBuilder.EnsureComplete();

            return this.rangeBuilder.Root;
        }

        /// <summary>
        /// Span mode that rangeManager gives for this range's current repeat count.
        /// </summary>
        private SpanMode GetSpanMode(TemplateNode t)
        {
            var cnt = this.GetRepeatCount(t);
            return this.rangeManager.GetRepeatItem(t, cnt);
        }

        private void AdvanceRepeat(TemplateNode t, int repeatIndex)
        {
            this.rangeManager.AdvanceRepeat(t, repeatIndex);
        }

        private void ResetRepeat(TemplateNode t)
        {
            this.rangeManager.AdvanceRepeat(t, 0);
        }

        private bool IsCollectionRange(TemplateNode t)
        {
            return this.rangeManager.IsCollectionRange(t);
        }

        /// <summary>
        /// Evaluates t's text as an expression after pointing each parsed field at its rangeManager
        /// entries, with one SetIndex call per entry. A field with a removable source and a
        /// non-leaf path is looked up by its parent path: an empty parent is skipped, and an
        /// unknown one gets SetIndex(0, -1). Every other field is looked up by its own path, with
        /// GetEntries' last argument set to true when the path has one segment or the scope name is
        /// special.
        /// </summary>
        private object EvaluateExpression(TemplateNode t)
        {
            this.expressionEngine.Expression = t.Text.Value;
            ErrorMessages.CurrentNode = t;

            foreach (var p in this.expressionEngine.ParseFields())
            {
                var exp = p.GetPath(true);

                if (ValidatingExpressionEngine.RemoveSource(p.ScopeName) && !p.IsLeaf)
                {
                    var src = ConditionalBlock.GetParentPath(exp);

                    if (string.IsNullOrEmpty(src))
                    {
                        continue;
                    }

                    var hyperTarget = t.Formatting.FindByKey(src, false);

                    if (hyperTarget == null)
                    {
                        p.SetIndex(0, -1);
                        continue;
                    }

                    var sgs = this.rangeManager.GetEntries(hyperTarget, false, false);

                    for (int i = 0; i < sgs.Count; i++)
                    {
                        p.SetIndex(i, sgs[i].Item2);
                    }
                }
                else
                {
                    var ri = ValidatingExpressionEngine.IsSpecialName(p.ScopeName);
                    var txtTarget = t.Formatting.FindByKey(exp, ri);
                    var effectiveConcat = p.Path.Count == 1 || ri;
                    var ptn = false;
                    var sgs = this.rangeManager.GetEntries(txtTarget, ptn, effectiveConcat);
                    for (int i = 0; i < sgs.Count; i++)
                    {
                        p.SetIndex(i, sgs[i].Item2);
                    }
                }
            }

            // CurrentNode is cleared only on success; a NotImplementedException becomes an
            // ArgumentException, and every other failure an InvalidTemplateFormatException, both
            // carrying the node.
            try
            {
                var val = this.expressionEngine.Evaluate();

                ErrorMessages.CurrentNode = null;

                return val;
            }
            catch (NotImplementedException)
            {
                throw new ArgumentException(ErrorMessages.ForNode(t, LocalizedMessages.Label089));
            }
            catch (Exception ex)
            {
                throw new InvalidTemplateFormatException(ErrorMessages.ForNode(t, ex.Message));
            }
        }

        /// <summary>
        /// Every nonzero direct rotation counts as rotated, since angle / 360 is zero only when the
        /// angle is zero.
        /// </summary>
        internal static bool IsRotated(Picture picture)
        {
            return picture.HasDirectRotation && Math.Abs(picture.Rotation.Angle / 360.0) != 0;
        }
    }
}
