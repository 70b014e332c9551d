/*
 * Chooses a removal strategy for a conditional template in a table and runs it. When there is no
 * end template, or the section's texts are not both in cells of one table, RangeDeleteTemplate is
 * used. Otherwise a single-child section gets RowBlockTemplate, an end template equal to the first
 * child gets ForwardRowTemplate, and anything else gets BackwardRowTemplate.
 */
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    using Text = GrapeCity.Documents.Word.Text;
    internal class TableTemplateRunner
    {
        private RowBlockRemover template;

        public TableTemplateRunner(TemplateNode section, TemplateNode endTemplate)
        {
            if(!IsSameCell(section, endTemplate))
            {
                this.template = new RangeDeleteTemplate(section, endTemplate);
            }
            else 
            {
                if(section.Children.Count == 1)
                    this.template = new RowBlockTemplate(section, endTemplate);
                else if(endTemplate == section.Children[0])
                    this.template = new ForwardRowTemplate(section, endTemplate);
                else
                    this.template = new BackwardRowTemplate(section, endTemplate);
            }
        }

        public bool Run()
        {
            return template.Remove();
        }

        /// <summary>
        /// Returns true when the section's texts lie in cells of one table and an end template
        /// exists. The section is checked before the null test, so a bad section throws even when
        /// there is no end template. For a multi-child section the end template is checked too, but
        /// only its exceptions count, since that result is discarded.
        /// </summary>
        private static bool IsSameCell(TemplateNode section, TemplateNode endTemplate)
        {
            var r = InitRange(section, section);
            if(endTemplate == null)
                return false;

            if(section.Children.Count != 1)
                InitRange(endTemplate, section);

            return r;
        }

        /// <summary>
        /// Returns false when both texts lie outside any cell. It throws, reporting the invalid
        /// node, when only one of them is in a cell or when the two cells belong to different
        /// tables. Each of those three cases passes a different StyleKind.
        /// </summary>
        private static bool InitRange(TemplateNode section, TemplateNode invalid)
        {
            var startText = section.Text;
            var endText = section.EndText;
            var srcStart = Cell(startText);
            var srcEnd = Cell(endText);
            if(srcStart == srcEnd && srcStart == null)
                return false;

            if(srcStart == null)
                throw new InvalidConditionalTemplateInTable(invalid, StyleKind.Character);
            if(srcEnd == null)
                throw new InvalidConditionalTemplateInTable(invalid, StyleKind.Paragraph);
            // check 
            if(srcStart.Row.Table != srcEnd.Row.Table)
                throw new InvalidConditionalTemplateInTable(invalid, StyleKind.Numbering);
            return true;
        }

        /// <summary>
        /// Returns null when the text is not inside a cell.
        /// </summary>
        private static Cell Cell(Text text)
        {
            return text.FindAncestor<Cell>();
        }
    }
}
