/*
 * A paragraph field whose displayed text comes from its link kind: TxLink shows its formula's
 * display text, and any other kind shows a label derived from the kind. Apply reads the kind and
 * font from a ChartSeriesData model, and Create writes them back along with the current text.
 */
using System;
using GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable enable

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class TextField2 : //field
        TextRange,
        IConverter<OOModels.ChartSeriesData>
    {
        ChartSeriesData? model;
        private readonly ShapeBase? shape;
        private readonly ChartFormulaText formulaText;
        LinkType linkType;

        public TextField2(IShapeInfo shapeInfo, LinkType kind, TextParagraph paragraph) : base(shapeInfo, paragraph)
        {
            LinkType = kind;
            // The formula helper gets the shape only when shapeInfo is a ShapeBase, otherwise
            // null.
            shape = shapeInfo as ShapeBase;
            formulaText = new ChartFormulaText(shape);
        }

        internal ChartFormulaText Hyperlink => formulaText;
        public LinkType LinkType
        {
            get => linkType;
            private set => linkType = value;
        }

        public override string Text =>
            LinkType == LinkType.TxLink ? 
                    formulaText.DisplayText : 
                    ChartTypeHelper.ToDisplayLabel(LinkType);

        internal DrawingContext? Shape => shape?.OwnerSheet;
            

        public void Apply(OOModels.ChartSeriesData tf, WorkbookContext3? modelContext)
        {
            model = tf;
            // The kind is parsed from Description, and Create writes it back through ToTokenName.
            LinkType = ChartTypeHelper.ParseLabelToken(tf.Description);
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

        public OOModels.ChartSeriesData Create(WorkbookContext3 modelContext, bool deep = true)
        {
            OOModels.ChartSeriesData? tf = null;
            if (model is not null)
            {
                tf = (deep) ? model : model.Clone();
            }
            else
            {
                tf = new OOModels.ChartSeriesData();
            }
            if(tf.Label == null)
            {
                // A missing label gets a new GUID in upper case wrapped in braces; an existing
                // label is kept.
                string label = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
                tf.Label = label;
            }
            tf.Description = ChartTypeHelper.ToTokenName(LinkType);
            if (tf.Options == null)
            {
                tf.Options = new DrawingObjectOptions();
            }
            // The font's Create result becomes the options, and Name takes the text as currently
            // displayed.
            tf.Options = font.Create(modelContext, deep);
            
            tf.Name = Text;

            return tf;
        }

        internal void SetAddress(string formula, bool option = false)
        {
            formulaText.SetFormula(formula, option);
        }

    }
}
