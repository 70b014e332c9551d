/*
 * Deletes a conditional block by text ranges instead of rows, then removes the section template.
 * Both text checks always return false, so no surrounding text ever counts as clear.
 */
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    using Text = GrapeCity.Documents.Word.Text;
    internal class RangeDeleteTemplate : RowBlockRemover
    {
        public RangeDeleteTemplate(TemplateNode section, TemplateNode endTemplate)
        {
            this.startMark = section;
            this.endMark = endTemplate;
        }

        /// <summary>
        /// Returns true when the start and end templates are the same node. It also returns true
        /// when an end template exists and the section has exactly one child after RemoveTemplate.
        /// In every other case it returns false.
        /// </summary>
        public override bool Remove()
        {
            if(startMark.Children.Count > 1)
            {
                FindDeletableText().Delete();
            }
            if(endMark != null)
            {
                new GrapeCity.Documents.Word.Range(endMark.Text.ParentBody, endMark.Text.Start, endMark.EndText.End).Delete();
            }

            if(this.startMark == this.endMark)
                return true;

            // The cleanup scope has an empty body and is disposed before RemoveTemplate runs.
            using(new ParagraphCleanup(startMark))
            {
            }

            startMark.RemoveTemplate();

            // 블럭이 완성됨
            return (endMark != null) && (startMark.Children.Count == 1);
        }

        protected override bool IsEndTextAllowed(Text t)
        {
            return false;
        }

        protected override bool IsStartTextAllowed(Text t)
        {
            return false;
        }
    }
}
