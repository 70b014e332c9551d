/*
 * Base for the option and style classes here: content objects, visibility and editing flags, name
 * and tooltip, lazily made fill and outline objects, a color, four TextAction side slots and an
 * ActionSet. Subclasses add their own fields and, when they hold arrays or lists, override Clone
 * to copy them. Every flag except Printable starts false; Printable starts true and Color starts
 * Transparent.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ElementStyle
    {
        public object Content
        {
            get { return content; }
            set { content = value; }
        }
        private object content;

        public object AltContent
        {
            get { return altContent; }
            set { altContent = value; }
        }
        private object altContent;

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }
        private bool visible;

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
        private bool enabled;

        public bool Locked
        {
            get { return locked; }
            set { locked = value; }
        }
        private bool locked;

        public bool Printable
        {
            get { return printable; }
            set { printable = value; }
        }
        private bool printable = true;

        public bool Editable
        {
            get { return editable; }
            set { editable = value; }
        }
        private bool editable;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string name;

        public string Tooltip
        {
            get { return tooltip; }
            set { tooltip = value; }
        }
        private string tooltip;

        public FieldFont Fill
        {
            // Created on first read and never reassigned, since there is no setter, so callers
            // always get a non-null FieldFont and edit it in place.
            get
            {
                if (this.fill == null)
                {
                    this.fill = new FieldFont();
                }
                return this.fill;
            }
        }
        private FieldFont fill;

        public FieldBorder Outline
        {
            // Same lazy pattern as Fill: the first read creates the FieldBorder, so ColorScheme's
            // constructor can set Outline.Color on a fresh instance.
            get
            {
                if (this.outline == null)
                {
                    this.outline = new FieldBorder();
                }
                return this.outline;
            }
        }
        private FieldBorder outline;

        public System.Drawing.Color Color
        {
            get { return color; }
            set { color = value; }
        }
        private System.Drawing.Color color = System.Drawing.Color.Transparent;

        public TextAction Left
        {
            get { return left; }
            set { left = value; }
        }
        private TextAction left;

        public TextAction Top
        {
            get { return top; }
            set { top = value; }
        }
        private TextAction top;

        public TextAction Right
        {
            get { return right; }
            set { right = value; }
        }
        private TextAction right;

        public TextAction Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }
        private TextAction bottom;

        /// <summary>
        /// A read-only reference to the ActionSet made with this instance; the set itself changes
        /// slot by slot.
        /// </summary>
        public ActionSet Actions
        {
            get { return actions; }
        }
        private readonly ActionSet actions = new ActionSet();

        /// <summary>
        /// MemberwiseClone copies fields one by one, so reference fields such as Actions, Fill,
        /// Outline and Content point at the same objects in both copies; subclasses owning arrays
        /// or lists replace those afterwards.
        /// </summary>
        public virtual ElementStyle Clone()
        {
            return (ElementStyle)MemberwiseClone();
        }
    }
}
