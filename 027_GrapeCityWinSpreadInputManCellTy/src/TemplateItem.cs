using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// One format pattern that a field types builder offers in the collection editor's pattern menu
    /// (CollectionEditorControl.SetUpTemplates); choosing it builds the fields from <see cref="Format"/>.
    /// </summary>
    internal class TemplateItem<T>
    {
        public TemplateItem(string format)
            : this(format, format)
        {
        }

        public TemplateItem(string format, string text)
        {
            Format = format;
            Text = text;
        }

        /// <summary>The pattern the fields are built from.</summary>
        public string Format { get; }

        /// <summary>The menu text (the pattern, or the pattern with a sample of the rest of the format).</summary>
        public string Text { get; }

        public FieldTemplateMenuItem<T> BuildToolStripMenuItem()
        {
            return new FieldTemplateMenuItem<T>(this);
        }
    }

    /// <summary>
    /// The pattern menu's entry for a <see cref="TemplateItem{T}"/>; its click handler reads <see cref="Template"/>.
    /// </summary>
    internal class FieldTemplateMenuItem<T> : ToolStripMenuItem
    {
        public FieldTemplateMenuItem(TemplateItem<T> template)
            : base(template.Text)
        {
            Template = template;
        }

        public TemplateItem<T> Template { get; }
    }
}
