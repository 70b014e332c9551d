/*
 * Removes a conditional block row by row, deleting a whole row when the texts sharing it with the
 * markers pass the allowed-text tests. The constructor checks the section's row before its start
 * text and after its end text. From that it builds the delete range around the end template.
 * Remove deletes the range and strips the section template.
 */
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    using Text = GrapeCity.Documents.Word.Text;
    internal class RowBlockTemplate : RowBlockRemover
    {
        public RowBlockTemplate(TemplateNode section, TemplateNode endTemplate)
        {
            this.startMark = section;
            this.endMark = endTemplate;
            this.rangeToDelete = CalaculateNewCondtionRange();
        }

        /// <summary>
        /// Returns true on every path, including after a deletion.
        /// </summary>
        public override bool Remove()
        {
            if(endMark == null) return true;
            if(rangeToDelete == null) return true;

            DeleteRowRange(rangeToDelete);

            using(new ParagraphCleanup(startMark))
                startMark.RemoveTemplate();

            return true;
        }

        /// <summary>
        /// A scoped marker of any kind other than None passes only if it is Inline. A None scope
        /// falls through to the field-type test.
        /// </summary>
        protected override bool IsStartTextAllowed(Text t)
        {
            if(!t.HasState)
                return string.IsNullOrWhiteSpace(t.Value);
            // template type
            if(t.State.HasScope)
            {
                var kind = t.State.Scope.Kind;
                if(kind != MarkerKind.None)
                    return kind == MarkerKind.Inline;
            }

            // not embedded field
            return t.State.Type != TemplateType.Value || string.IsNullOrWhiteSpace(t.Value);
        }

        protected override bool IsEndTextAllowed(Text t)
        {
            if(!t.HasState)
                return string.IsNullOrWhiteSpace(t.Value);

            // template type
            if(t.State.HasScope)
            {
                var kind = t.State.Scope.Kind;
                if(kind != MarkerKind.None)
                    return kind == MarkerKind.Inline;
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
        /// Each clear side widens the range to the row start or row end instead of the end
        /// template's own texts.
        /// </summary>
        private GrapeCity.Documents.Word.Range CalaculateNewCondtionRange()
        {
            var startParagraph = CalcStartParagraph();
            var endParagraph = CalcEndParagraph();

            var marker1 = (startParagraph) ? GetCell(endMark.Text).Row.Start : endMark.Text.Start;
            var marker2 = (endParagraph) ? GetCell(endMark.EndText).Row.End : endMark.EndText.End;

            // Range으로 condtion Range 계산해서 반환
            return new GrapeCity.Documents.Word.Range(endMark.Text.ParentBody, marker1, marker2);
        }

        /// <summary>
        /// Checks from just after the row start up to the section's text. If every text in that
        /// span passes IsStartTextAllowed, the delete may begin at the row start.
        /// </summary>
        private bool CalcStartParagraph()
        {
            // section의 시작 ~ 같은 row의 start
            var r = new GrapeCity.Documents.Word.Range(
                startMark.Text.ParentBody,
                GetCell(startMark.Text).Row.Start.Next,
                startMark.Text.Start);
            return AllTextsMatch(r, IsStartTextAllowed);
        }

        /// <summary>
        /// Checks from just after the section's end text to the row end with IsEndTextAllowed.
        /// </summary>
        private bool CalcEndParagraph()
        {
            // section의 같은 row의 끝 ~ 끝 마커
            var r = new GrapeCity.Documents.Word.Range(
                startMark.Text.ParentBody,
                startMark.EndText.End.Next,
                GetCell(startMark.EndText).Row.End);
            return AllTextsMatch(r, IsEndTextAllowed);
        }
    }
}
