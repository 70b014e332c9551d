/*
 * Represents a line break inside a paragraph: its text is always CRLF, and it keeps the
 * ShapeTextBody it was loaded from.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable enable

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class LineBreak : //br
        TextRange,
        IConverter<OOModels.ShapeTextBody>
    {
        OOModels.ShapeTextBody? model;


        public LineBreak(IShapeInfo shapeInfo, TextParagraph paragraph) : base(shapeInfo, paragraph)
        {
        }

        public override string Text => "\r\n";
        public void Apply(OOModels.ShapeTextBody tf, WorkbookContext3? modelContext)
        {
            model = tf;
        }

        /// <summary>
        /// deep true returns the loaded model itself, deep false a clone; without a loaded model an
        /// empty one is returned.
        /// </summary>
        public OOModels.ShapeTextBody Create(WorkbookContext3 modelContext, bool deep = true)
        {
            if (model != null)
            {
                if (deep == false)
                {
                    return model.Clone();
                }
                return model;
            }
            else
            {
                return new OOModels.ShapeTextBody();
            }
        }

    }
}
