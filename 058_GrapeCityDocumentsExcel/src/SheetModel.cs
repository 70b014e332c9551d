/*
 * Holds the state of one sheet template as independently settable references: a root and a parent
 * TemplateCell, lists of node cells and link cells, a name, a list of values, and several option
 * and state objects, with no logic tying them together.
 */
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// No constructor is declared, so every field starts at its default: the three lists, both
    /// cells and all option objects are null until a caller assigns them.
    /// </summary>
    internal class SheetModel
    {
        private TemplateCell root;
        /// <summary>
        /// Nodes and Links are separate lists; nothing here checks that Root or Parent appears in
        /// either, or that a cell is kept out of both.
        /// </summary>
        private System.Collections.Generic.List<TemplateCell> nodes;
        private System.Collections.Generic.List<TemplateCell> links;
        private string name;
        private TemplateCell parent;
        private System.Collections.Generic.List<object> values;
        private FormulaContext2 options;
        private object tag;
        private LayoutOptions style;
        private ViewState format;
        private BindingState layout;
        private ElementStyle context;
        public TemplateCell Root
        {
            get
            {
                return root;
            }
            set
            {
                root = value;
            }
        }
        /// <summary>
        /// The getter hands back the stored list itself rather than a copy, so adding through Nodes
        /// changes this model, while the setter replaces the reference outright.
        /// </summary>
        public System.Collections.Generic.List<TemplateCell> Nodes
        {
            get
            {
                return nodes;
            }
            set
            {
                nodes = value;
            }
        }
        public System.Collections.Generic.List<TemplateCell> Links
        {
            get
            {
                return links;
            }
            set
            {
                links = value;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public TemplateCell Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }
        /// <summary>
        /// Values holds untyped objects with no check on what is added, so readers must cast each
        /// element.
        /// </summary>
        public System.Collections.Generic.List<object> Values
        {
            get
            {
                return values;
            }
            set
            {
                values = value;
            }
        }
        public FormulaContext2 Options
        {
            get
            {
                return options;
            }
            set
            {
                options = value;
            }
        }
        public object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }
        public LayoutOptions Style
        {
            get
            {
                return style;
            }
            set
            {
                style = value;
            }
        }
        /// <summary>
        /// Format returns the ViewState kept in format, and Layout returns the BindingState kept in
        /// layout.
        /// </summary>
        public ViewState Format
        {
            get
            {
                return format;
            }
            set
            {
                format = value;
            }
        }
        public BindingState Layout
        {
            get
            {
                return layout;
            }
            set
            {
                layout = value;
            }
        }

        /// <summary>
        /// Like every setter here, this one stores null as readily as a value, so readers of
        /// Context must allow for null.
        /// </summary>
        public ElementStyle Context
        {
            get
            {
                return context;
            }
            set
            {
                context = value;
            }
        }
    }
}
