/*
 * A run of literal text in a paragraph, loaded from and saved to a DrawingNamedOptions model whose
 * Name carries the text and whose Options carry the font.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable enable

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class TextRun :  //run
        TextRange,
        IConverter<OOModels.DrawingNamedOptions>
    {
        DrawingNamedOptions? model;
        string text = "";

        public TextRun(IShapeInfo shapeInfo, string runText, TextParagraph paragraph) : base(shapeInfo, paragraph)
        {
            text = runText;
            context = shapeInfo;
        }
        public override string Text
        {
            get => text;
            set 
            {
                context.IsHidden = true;
                text = value;
            }
        }

        public void Apply(OOModels.DrawingNamedOptions tf, WorkbookContext3? modelContext)
        {
            model = tf;
            text = tf.Name;
            if (tf.Options != null)
            {
                font.Apply(tf.Options, modelContext);
            }
            else
            {
                // Without options the font is replaced by a fresh one under the same parent,
                // dropping earlier settings.
                font = new FontFormat(context, font.Parent as FontFormat);
            }
        }

        public OOModels.DrawingNamedOptions Create(WorkbookContext3 modelContext, bool deep = true)
        {
            OOModels.DrawingNamedOptions? tf = null;
            if (model != null)
            {
                // deep true updates the loaded model in place, deep false a clone; text and font
                // are rewritten either way.
                tf = (deep) ? model : model.Clone();
            }
            else
            {
                tf = new OOModels.DrawingNamedOptions();
            }
            tf.Name = Text;
            tf.Options = font.Create(modelContext, deep);
            return tf;

        }
    }
}
