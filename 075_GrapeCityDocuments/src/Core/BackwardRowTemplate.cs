/*
 * Removes a conditional block laid out across table rows, reaching back toward the previous row.
 * The constructor may first move the first child's end text into the last cell of the previous
 * row. It then builds the delete range around the end template from the leading and trailing
 * checks. Remove deletes that range and strips the section template.
 */
using System.Linq;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    using Text = GrapeCity.Documents.Word.Text;
    internal class BackwardRowTemplate : RowBlockRemover
    {
        public BackwardRowTemplate(TemplateNode section, TemplateNode endTemplate)
        {
            this.startMark = section;
            this.endMark = endTemplate;
            this.rangeToDelete = CalaculateNewCondtionRange();
        }

        /// <summary>
        /// Returns true with no change when there is no end template or no range. Otherwise it
        /// deletes the range. Unless the start and end templates are the same node, it then removes
        /// the section template inside a ParagraphCleanup scope and returns false.
        /// </summary>
        public override bool Remove()
        {
            if(endMark == null) return true;
            if(rangeToDelete == null) return true;

            DeleteRowRange(rangeToDelete);

            if(this.startMark == this.endMark)
                return true;

            using(new ParagraphCleanup(startMark))
                startMark.RemoveTemplate();

            return false;
        }

        /// <summary>
        /// Decides which texts before the markers still allow a whole-row delete. Blank plain texts
        /// and Section or Inline markers pass, as do unscoped fields, unless they are Value fields
        /// with visible text. For example, a Value holding " " passes and one holding "x" fails.
        /// </summary>
        protected override bool IsStartTextAllowed(Text t)
        {
            if(!t.HasState)
                return string.IsNullOrWhiteSpace(t.Value);
            // template type
            if(t.State.HasScope)
            {
                switch(t.State.Scope.Kind)
                {
                    case MarkerKind.Section:
                        return true;
                    case MarkerKind.Inline:
                        return true;
                    default:
                        return false;
                } // switch
            }

            // not embedded field
            return t.State.Type != TemplateType.Value || string.IsNullOrWhiteSpace(t.Value);
        }

        /// <summary>
        /// Works like the start test, with three differences: an End marker passes only if it is
        /// the section's own end text, Range fields always fail, and End fields always pass.
        /// </summary>
        protected override bool IsEndTextAllowed(Text t)
        {
            if(!t.HasState)
                return string.IsNullOrWhiteSpace(t.Value);

            // template type
            if(t.State.HasScope)
            {
                switch(t.State.Scope.Kind)
                {
                    case MarkerKind.End:
                        return t == startMark.EndText;
                    case MarkerKind.Inline:
                        return true;
                    default:
                        return false;
                } // switch
            }

            // not embedded field
            // condition type
            switch(t.State.Type)
            {
                case TemplateType.Range:
                    return false;
                case TemplateType.End:
                    return true;
                case TemplateType.Value:
                    return string.IsNullOrWhiteSpace(t.Value);
                default:
                    return true;
            } // switch
        }

        /// <summary>
        /// The result of TryCopyFirstCell is unused; only the end text it may move matters. A clear
        /// leading side starts the range at the row start instead of the end template's text. A
        /// clear trailing side ends it at the row end. A row that is clear on both sides is
        /// therefore removed whole.
        /// </summary>
        private GrapeCity.Documents.Word.Range CalaculateNewCondtionRange()
        {
            TryCopyFirstCell(startMark.Children[0], startMark.Children[1]);
            var startParagraph = IsLeadingClear();
            var endParagraph = IsTrailingClear();

            var marker1 = (startParagraph) ? GetCell(endMark.Text).Row.Start : endMark.Text.Start;
            var marker2 = (endParagraph) ? GetCell(endMark.EndText).Row.End : endMark.EndText.End;

            // Range으로 condtion Range 계산해서 반환
            return new GrapeCity.Documents.Word.Range(endMark.Text.ParentBody, marker1, marker2);
        }

        /// <summary>
        /// Moves the first child's end text up a row, but only when the second child's text is in
        /// the first cell of a different row and exactly one Section and one BlockEnd marker come
        /// before it there. In every other case it returns false and changes nothing.
        /// </summary>
        private bool TryCopyFirstCell(TemplateNode first, TemplateNode second)
        {
            Row row1 = first.Text.FindAncestor<Row>();
            Row row2 = second.Text.FindAncestor<Row>();
            // 시작 Row가 같으면 rollback 할 필요가 없다.
            if(row1 == row2)
                return false;

            // first cell
            var firstCell = second.Text.FindAncestor<Cell>();
            if(!((row2.Children.First() as Cell) == firstCell))
                return false;
            var trip = CheckBetweenEndContents(firstCell, second);

            // mergefield가 cell 사이에 하나라도 있으면 복구할 수 없다.
            if(!trip.Item1)
                return false;

            // The destination is the last cell of the nearest earlier row that has any cells. A
            // new empty text placed there becomes the first child's end text.
            var dstCell = MoveLastCell(firstCell.Row.Previous);
            var dstCellRun = ChangeDstCellToRun(dstCell);
            var text = dstCellRun.GetRange().Texts.Add("");

            first.ReplaceEndText(text);
            return true;
        }

        /// <summary>
        /// Inserts a new paragraph just before the cell's end and returns its first run, adding one
        /// at the start if the paragraph has none.
        /// </summary>
        private Run ChangeDstCellToRun(Cell dstCell)
        {
            // change to run
            // run을 가져오든지 새로 만든다.
            var p = dstCell.GetRange().Paragraphs.Insert2(
                new Paragraph(dstCell.ParentBody),
                dstCell.End.Previous, dstCell.End);
            var run = p.GetRange().Runs.FirstOrDefault();
            if(run == null)
            {
                run = p.GetRange().Runs.Insert(InsertLocation.Start);
            }
            return run;
        }

        private Cell MoveLastCell(Row row)
        {
            while(row.Cells.Count == 0)
                row = row.Previous;
            return row.Cells.Last;
        }

        /// <summary>
        /// Scans from just after the cell start up to the new condition's text. Null content and
        /// empty plain texts are skipped. It fails at once on an ignored content kind, on a plain
        /// text with any characters (even a single space), on an unscoped field, or on any other
        /// marker kind. The flag is true only with exactly one Section and one BlockEnd; callers
        /// read only that flag.
        /// </summary>
        private (bool, Text, Text) CheckBetweenEndContents(Cell endCell, TemplateNode newCondition)
        {
            bool f1 = false;
            bool f2 = false;
            Text t1 = null, t2 = null;
            for(var m = endCell.Start.Next; m != newCondition.Text.Start; m = m.Next)
            {
                var content = m.Content;

                if(content != null)
                {
                    //table 
                    if(IgnoredContentKinds.Contains(content.ContentKind))
                        return (false, null, null);

                    //text
                    if(content.ContentKind == ContentKind.Text)
                    {
                        var t = content as Text;
                        if(!t.HasState && !string.IsNullOrEmpty(t.Value))
                            return (false, null, null);
                        if(!t.HasState)
                            continue;

                        if(!t.State.HasScope)
                            return (false, null, null);
                        switch(t.State.Scope.Kind)
                        {
                            case MarkerKind.Section:
                                if(f1)
                                    return (false, null, null);
                                t1 = t;
                                f1 = true;
                                break;
                            case MarkerKind.BlockEnd:
                                if(f2)
                                    return (false, null, null);
                                t2 = t;
                                f2 = true;
                                break;
                            default:
                                return (false, null, null);
                        }
                    }
                }
            }
            return (f1 && f2, t1, t2);
        }
    }
}
