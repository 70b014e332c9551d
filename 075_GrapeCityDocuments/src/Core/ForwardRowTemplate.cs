/*
 * Removes a conditional block laid out across table rows, reaching forward toward the next row.
 * The constructor may first move the second child's start text into the first cell of the next
 * row. It then builds the delete range around the end template from the leading and trailing
 * checks. Remove deletes that range and strips the section template.
 */
using System.Linq;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    using Text = GrapeCity.Documents.Word.Text;
    internal class ForwardRowTemplate : RowBlockRemover
    {
        public ForwardRowTemplate(TemplateNode section, TemplateNode endTemplate)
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
        /// and Inline markers pass, and a Start marker passes only if it is the section's own text.
        /// Unscoped fields pass unless they are Value fields with visible text, so a Value holding
        /// "x" fails.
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
                    case MarkerKind.Start:
                        return startMark.Text == t;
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
        /// For texts after the markers, Section and Inline markers pass and other scoped kinds
        /// fail. Among unscoped fields, Range always fails, End always passes, and Value passes
        /// only when blank.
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
                    case MarkerKind.Section:
                        return true;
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
        /// The result of TryCopyFirstCell is unused; only the start text it may move matters. Clear
        /// leading and trailing sides widen the range from the end template's texts to the whole
        /// row, so a row with nothing else in it is deleted entirely.
        /// </summary>
        private Range CalaculateNewCondtionRange()
        {
            TryCopyFirstCell(startMark.Children[0], startMark.Children[1]);
            var startParagraph = IsLeadingClear();
            var endParagraph = IsTrailingClear();

            var marker1 = (startParagraph) ? GetCell(endMark.Text).Row.Start : endMark.Text.Start;
            var marker2 = (endParagraph) ? GetCell(endMark.EndText).Row.End : endMark.EndText.End;

            // Range으로 condtion Range 계산해서 반환
            return new Range(endMark.Text.ParentBody, marker1, marker2);
        }

        /// <summary>
        /// Moves the second child's start text down a row, but only when the first child's end text
        /// is in the last cell of its row, the second child's end text lies in another row, and
        /// only one Section and one BlockStart marker follow it in that cell. Otherwise it returns
        /// false with no change.
        /// </summary>
        private bool TryCopyFirstCell(TemplateNode first, TemplateNode second)
        {
            var row1 = first.EndText.FindAncestor<Row>();
            var row2 = second.EndText.FindAncestor<Row>();
            // 시작 Row가 같으면 rollback 할 필요가 없다.
            if(row1 == row2)
                return false;

            // first cell
            var firstCell = first.EndText.FindAncestor<Cell>();
            if(!((row1.Children.Last() as Cell) == firstCell))
                return false;
            var trip = CheckBetweenEndContents(firstCell, first);

            // mergefield가 cell 사이에 하나라도 있으면 복구할 수 없다.
            if(!trip.Item1)
                return false;

            // The destination is the first cell of the nearest later row that has any cells. A new
            // empty text placed there replaces the second child's text.
            var dstCell = MoveLastCell(firstCell.Row.Next);
            var dstCellRun = ChangeDstCellToRun(dstCell);
            var text = dstCellRun.GetRange().Texts.Add("");
            second.ReplaceText(text);
            return true;
        }

        /// <summary>
        /// Inserts a new paragraph at the very start of the cell and returns its first run,
        /// creating one if the paragraph has none.
        /// </summary>
        private Run ChangeDstCellToRun(Cell dstCell)
        {
            // change to run
            // run을 가져오든지 새로 만든다.
            var p = dstCell.GetRange().Paragraphs.Insert2(new Paragraph(dstCell.ParentBody), dstCell.Start, dstCell.Start.Next);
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
                row = row.Next;
            return row.Cells.First;
        }

        /// <summary>
        /// Scans from just after the end text to the cell end. Null content and empty plain texts
        /// are skipped. It fails at once on an ignored content kind, on a plain text with any
        /// characters (a space included), on an unscoped field, or on any other marker kind. The
        /// flag is true only with exactly one Section and one BlockStart.
        /// </summary>
        private (bool, Text, Text) CheckBetweenEndContents(Cell endCell, TemplateNode newCondition)
        {
            bool f1 = false;
            bool f2 = false;
            Text t1 = null, t2 = null;
            for(var m = newCondition.EndText.End.Next; m != endCell.End; m = m.Next)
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
                            case MarkerKind.BlockStart:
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
