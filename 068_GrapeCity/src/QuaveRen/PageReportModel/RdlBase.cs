/*
 * Defines serializable model objects for an item's border style, color and width, its background
 * image, style sheets and subreports. The border and background classes keep each side or
 * attribute as an ExpressionInfo that starts as "Inherit". The setters for style, width,
 * background repeat and image source run Validator2 checks on non-inherited values at assignment.
 * Each Validate method rejects a null context, then gathers ExpressionValidator results into a
 * ValidationEntry array. StyleSheet is a list of Style objects that loads from and saves to XML
 * through a serialization surrogate; on load it rejects duplicate names, links each style to its
 * parent by name and rejects parent cycles. Subreport extends ReportItem with a report name,
 * parameters and extra expressions, and adds them to the base expression list and to validation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Rdl;
using System.Drawing;
using System.Resources;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using System.Xml.Serialization;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Border styles that identify a border style of the current item.
    /// </summary>
    [Serializable]
    public sealed class BorderStyle : IValidateable, ICloneable
    {
        /// <summary>
        /// Extra style names handed to Validator2.ValidateEnum along with the BorderDrawingStyle
        /// type whenever a non-inherited style is assigned to any side.
        /// </summary>
        private static readonly string[] AdditionalStyles =
            { "Transparent", "Dash", "Dot" };

        /// <summary>
        /// All five sides start as "Inherit". Field initializers bypass the setters, so these
        /// defaults are never run through ValidateValue.
        /// </summary>
        private ExpressionInfo _default = (ExpressionInfo)"Inherit";
        private ExpressionInfo _left = (ExpressionInfo)"Inherit";
        private ExpressionInfo _right = (ExpressionInfo)"Inherit";
        private ExpressionInfo _top = (ExpressionInfo)"Inherit";
        private ExpressionInfo _bottom = (ExpressionInfo)"Inherit";

        public BorderStyle()
        {
        }

        object ICloneable.Clone()
        {
            // Copies the five fields directly rather than through the properties, so no value is
            // re-validated during cloning. A field added to the class later must also be copied
            // here, or clones will fall back to "Inherit".
            BorderStyle clone = new BorderStyle();
            clone._default = this._default;
            clone._left = this._left;
            clone._right = this._right;
            clone._top = this._top;
            clone._bottom = this._bottom;
            return clone;
        }

        /// <summary>
        /// Border style for all borders if specific border border is not specified. 
        /// </summary>
        [ExpressionBaseType(typeof(BorderDrawingStyle))]
        public ExpressionInfo Default
        {
            get => this._default;
            set
            {
                // Validation runs before the assignment, so if ValidateValue throws, the previous
                // Default stays in place; the other four setters follow the same order.
                ValidateValue(value);
                this._default = value;
            }
        }

        /// <summary>
        /// Border style for left border 
        /// </summary>
        [ExpressionBaseType(typeof(BorderDrawingStyle))]
        public ExpressionInfo Left
        {
            get => this._left;
            set
            {
                ValidateValue(value);
                this._left = value;
            }
        }

        /// <summary>
        /// Border style for right border 
        /// </summary>
        [ExpressionBaseType(typeof(BorderDrawingStyle))]
        public ExpressionInfo Right
        {
            get => this._right;
            set
            {
                ValidateValue(value);
                this._right = value;
            }
        }

        /// <summary>
        /// Border style for top border 
        /// </summary>
        [ExpressionBaseType(typeof(BorderDrawingStyle))]
        public ExpressionInfo Top
        {
            get => this._top;
            set
            {
                ValidateValue(value);
                this._top = value;
            }
        }

        /// <summary>
        /// Border style for bottom border 
        /// </summary>
        [ExpressionBaseType(typeof(BorderDrawingStyle))]
        public ExpressionInfo Bottom
        {
            get => this._bottom;
            set
            {
                ValidateValue(value);
                this._bottom = value;
            }
        }

        /// <summary>
        /// Shared by all five setters. Values whose IsInheritedValue is true skip the check;
        /// anything else goes to Validator2.ValidateEnum with the BorderDrawingStyle type and
        /// AdditionalStyles.
        /// </summary>
        private static void ValidateValue(ExpressionInfo value)
        {
            if (!value.IsInheritedValue())
            {
                Validator2.ValidateEnum(value, typeof(BorderDrawingStyle), AdditionalStyles);
            }
        }

        /// <summary>
        /// Validates the BorderStyle
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            // A null context is rejected before any property is read, so no partial error list is
            // ever returned.
            if (context == null)
                throw new ArgumentNullException("context");
            List<ValidationEntry> errors = new List<ValidationEntry>();
            // Properties are checked in the order Default, Bottom, Top, Left, Right, and entries
            // come out in that order. Each call passes the class name, the property name and the
            // current value as message arguments.
            ExpressionValidator.Validate(this.Default, errors, context, "InvalidUnnamedElementExpression", new object[] { "BorderStyle", "Default", this.Default }, this);
            ExpressionValidator.Validate(this.Bottom, errors, context, "InvalidUnnamedElementExpression", new object[] { "BorderStyle", "Bottom", this.Bottom }, this);
            ExpressionValidator.Validate(this.Top, errors, context, "InvalidUnnamedElementExpression", new object[] { "BorderStyle", "Top", this.Top }, this);
            ExpressionValidator.Validate(this.Left, errors, context, "InvalidUnnamedElementExpression", new object[] { "BorderStyle", "Left", this.Left }, this);
            ExpressionValidator.Validate(this.Right, errors, context, "InvalidUnnamedElementExpression", new object[] { "BorderStyle", "Right", this.Right }, this);
            return errors.ToArray();
        }
    }

    /// <summary>
    /// Class corresponding to the BorderColor tag in parent elements element.
    /// </summary>
    [Serializable]
    public sealed class BorderColor : IValidateable, ICloneable
    {
        /// <summary>
        /// Unlike BorderStyle and BorderWidth, the color setters store any value without a check at
        /// assignment, so color problems are left to Validate.
        /// </summary>
        private ExpressionInfo _default = (ExpressionInfo)"Inherit";
        private ExpressionInfo _left = (ExpressionInfo)"Inherit";
        private ExpressionInfo _right = (ExpressionInfo)"Inherit";
        private ExpressionInfo _top = (ExpressionInfo)"Inherit";
        private ExpressionInfo _bottom = (ExpressionInfo)"Inherit";

        public BorderColor()
        {
        }

        object ICloneable.Clone()
        {
            // Direct field copy, bypassing the setters, as in the BorderStyle clone.
            BorderColor clone = new BorderColor();
            clone._default = this._default;
            clone._left = this._left;
            clone._right = this._right;
            clone._top = this._top;
            clone._bottom = this._bottom;
            return clone;
        }

        /// <summary>
        /// Border color for all borders if specific border border is not specified. 
        /// </summary>
        [ExpressionBaseType(typeof(Color))]
        public ExpressionInfo Default
        {
            get => this._default;
            set => this._default = value;
        }

        /// <summary>
        /// Border color for left border 
        /// </summary>
        [ExpressionBaseType(typeof(Color))]
        public ExpressionInfo Left
        {
            get => this._left;
            set => this._left = value;
        }

        /// <summary>
        /// Border color for right border 
        /// </summary>               
        [ExpressionBaseType(typeof(Color))]
        public ExpressionInfo Right
        {
            get => this._right;
            set => this._right = value;
        }

        /// <summary>
        /// Border color for top border 
        /// </summary>                
        [ExpressionBaseType(typeof(Color))]
        public ExpressionInfo Top
        {
            get => this._top;
            set => this._top = value;
        }

        /// <summary>
        /// Border color for bottom border 
        /// </summary>                
        [ExpressionBaseType(typeof(Color))]
        public ExpressionInfo Bottom
        {
            get => this._bottom;
            set => this._bottom = value;
        }

        /// <summary>
        /// Validates the BorderColor
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            // Entries are collected in an untyped ArrayList and converted to a typed array at the
            // end with ToArray(typeof(ValidationEntry)).
            ArrayList errors = new ArrayList();
            ExpressionValidator.Validate(this.Default, errors, context, "InvalidUnnamedElementExpression", new object[] { "BorderColor", "Default", this.Default }, this);
            ExpressionValidator.Validate(this.Bottom, errors, context, "InvalidUnnamedElementExpression", new object[] { "BorderColor", "Bottom", this.Bottom }, this);
            ExpressionValidator.Validate(this.Top, errors, context, "InvalidUnnamedElementExpression", new object[] { "BorderColor", "Top", this.Top }, this);
            ExpressionValidator.Validate(this.Left, errors, context, "InvalidUnnamedElementExpression", new object[] { "BorderColor", "Left", this.Left }, this);
            ExpressionValidator.Validate(this.Right, errors, context, "InvalidUnnamedElementExpression", new object[] { "BorderColor", "Right", this.Right }, this);

            return (ValidationEntry[])errors.ToArray(typeof(ValidationEntry));
        }
    }

    /// <summary>
    /// Class corresponding to the BorderWidth element in parent element.
    /// </summary>
    [Serializable]
    public sealed class BorderWidth : IValidateable, ICloneable
    {
        /// <summary>
        /// Bounds passed to Validator2.ValidateLength for every non-inherited width. For example,
        /// 1pt lies between 0.25pt and 20pt, while 30pt is above Max.
        /// </summary>
        private static readonly Length Min = new Length("0.25pt");
        private static readonly Length Max = new Length("20pt");
        private ExpressionInfo _default = (ExpressionInfo)"Inherit";
        private ExpressionInfo _left = (ExpressionInfo)"Inherit";
        private ExpressionInfo _right = (ExpressionInfo)"Inherit";
        private ExpressionInfo _top = (ExpressionInfo)"Inherit";
        private ExpressionInfo _bottom = (ExpressionInfo)"Inherit";

        public BorderWidth()
        {
        }

        object ICloneable.Clone()
        {
            // Copies fields directly, so widths are not range-checked again when cloned.
            BorderWidth clone = new BorderWidth();
            clone._default = this._default;
            clone._left = this._left;
            clone._right = this._right;
            clone._top = this._top;
            clone._bottom = this._bottom;
            return clone;
        }

        /// <summary>
        /// Border width for all borders if specific border border is not specified.
        /// </summary>
        public ExpressionInfo Default
        {
            get => this._default;
            set
            {
                // Inherited values bypass the range check; other values are checked against Min
                // and Max before being stored. The Left, Right, Top and Bottom setters repeat this
                // pattern.
                if (!value.IsInheritedValue())
                {
                    Validator2.ValidateLength(value, Min, Max);
                }

                this._default = value;
            }
        }

        /// <summary>
        /// Border width for left border. 
        /// </summary>
        public ExpressionInfo Left
        {
            get => this._left;
            set
            {
                if (!value.IsInheritedValue())
                {
                    Validator2.ValidateLength(value, Min, Max);
                }

                this._left = value;
            }
        }

        /// <summary>
        /// Border width for right border. 
        /// </summary>
        public ExpressionInfo Right
        {
            get => this._right;
            set
            {
                if (!value.IsInheritedValue())
                {
                    Validator2.ValidateLength(value, Min, Max);
                }

                this._right = value;
            }
        }

        /// <summary>
        /// Border width for top border. 
        /// </summary>
        public ExpressionInfo Top
        {
            get => this._top;
            set
            {
                if (!value.IsInheritedValue())
                {
                    Validator2.ValidateLength(value, Min, Max);
                }

                this._top = value;
            }
        }

        /// <summary>
        /// Border width for bottom border. 
        /// </summary>
        public ExpressionInfo Bottom
        {
            get => this._bottom;
            set
            {
                if (!value.IsInheritedValue())
                {
                    Validator2.ValidateLength(value, Min, Max);
                }

                this._bottom = value;
            }
        }

        /// <summary>
        /// Validates the BorderWidth
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            // Uses the same property order as BorderStyle: Default, Bottom, Top, Left, Right.
            ArrayList errors = new ArrayList();
            ExpressionValidator.Validate(this.Default, errors, context, "InvalidUnnamedElementExpression", new object[] { "BorderWidth", "Default", this.Default }, this);
            ExpressionValidator.Validate(this.Bottom, errors, context, "InvalidUnnamedElementExpression", new object[] { "BorderWidth", "Bottom", this.Bottom }, this);
            ExpressionValidator.Validate(this.Top, errors, context, "InvalidUnnamedElementExpression", new object[] { "BorderWidth", "Top", this.Top }, this);
            ExpressionValidator.Validate(this.Left, errors, context, "InvalidUnnamedElementExpression", new object[] { "BorderWidth", "Left", this.Left }, this);
            ExpressionValidator.Validate(this.Right, errors, context, "InvalidUnnamedElementExpression", new object[] { "BorderWidth", "Right", this.Right }, this);

            return (ValidationEntry[])errors.ToArray(typeof(ValidationEntry));
        }
    }

    /// <summary>
    /// Case corresponding to the BackgroundImage element in the parent element.
    /// </summary>
    [Serializable]
    public sealed class BackgroundImage : IValidateable, ICloneable
    {
        /// <summary>
        /// Source starts as ImageSource.Inherited and the three expressions as "Inherit", matching
        /// the inherit-by-default pattern of the border classes.
        /// </summary>
        private ImageSource _source = ImageSource.Inherited;
        private ExpressionInfo _value = (ExpressionInfo)"Inherit";
        private ExpressionInfo _mimeType = (ExpressionInfo)"Inherit";
        private ExpressionInfo _backgroundRepeat = (ExpressionInfo)"Inherit";

        public BackgroundImage()
        {
        }

        object ICloneable.Clone()
        {
            // All four fields are copied without passing through the Source or BackgroundRepeat
            // setter checks.
            BackgroundImage clone = new BackgroundImage();
            clone._source = this._source;
            clone._value = this._value;
            clone._mimeType = this._mimeType;
            clone._backgroundRepeat = this._backgroundRepeat;
            return clone;
        }

        /// <summary>
        /// Source of the image. 
        /// </summary>
        public ImageSource Source
        {
            get => this._source;
            set
            {
                // Unlike BackgroundRepeat, Source is checked against ImageSource on every
                // assignment, including when the value is Inherited.
                Validator2.ValidateEnum(value, typeof(ImageSource));
                this._source = value;
            }
        }

        /// <summary>
        /// Value of the image. Usage differs based on value of MIMEType property.
        /// </summary>
        public ExpressionInfo Value
        {
            // Value and MIMEType accept any expression at assignment, including null; a null Value
            // is only reported later by Validate.
            get => this._value;
            set => this._value = value;
        }

        /// <summary>
        /// MIME type of the image.
        /// </summary>
        public ExpressionInfo MIMEType
        {
            get => this._mimeType;
            set => this._mimeType = value;
        }

        /// <summary>
        ///  BackgroundImage BackgroundRepeat defined how image is tiled (repeated) to fit the dimensions of parent element
        /// </summary>
        [ExpressionBaseType(typeof(BackgroundRepeat))]
        public ExpressionInfo BackgroundRepeat
        {
            get => this._backgroundRepeat;
            set
            {
                // The enum check against BackgroundRepeat applies only when the value is not
                // inherited, so "Inherit" can always be stored.
                if (!value.IsInheritedValue())
                {
                    Validator2.ValidateEnum(value, typeof(BackgroundRepeat));
                }

                this._backgroundRepeat = value;
            }
        }

        /// <summary>
        /// Validates the BackgroundImage
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            ArrayList errors = new ArrayList();
            // A null Value adds an error whose message is built from the Resources.bciq format
            // with the element and property names. The three expression checks below still run
            // afterwards.
            if (this.Value == null)
            {
                string message = string.Format(Resources.bciq, "BackgroundImage", "Value");
                errors.Add(new ValidationEntry(Severity.Error, message,
                    new InvalidOperationException(message), this));
            }

            ExpressionValidator.Validate(this.Value, errors, context,
                "InvalidUnnamedElementExpression", new object[] { "BackgroundImage", "Value", this.Value }, this);

            ExpressionValidator.Validate(this.MIMEType, errors, context,
                "InvalidUnnamedElementExpression", new object[] { "BackgroundImage", "MIMEType", this.MIMEType }, this);

            ExpressionValidator.Validate(this.BackgroundRepeat, errors, context,
                "InvalidUnnamedElementExpression", new object[] { "BackgroundImage", "BackgroundRepeat",
                this.BackgroundRepeat }, this);

            return (ValidationEntry[])errors.ToArray(typeof(ValidationEntry));
        }
    }

    /// <summary>
    /// Class that is object model for RDL Stylesheet
    /// </summary>
    [Serializable]
    public sealed class StyleSheet : List<Style>
    {
        public StyleSheet()
        {
        }

        public bool AutoUpgrade { get; set; }

        /// <summary>
        /// Returns Style defined in this StyleSheet with the given name.
        /// </summary>
        /// <param name="styleName">Name of the Style inside the StyleSheet.</param>
        /// <returns></returns>
        public Style this[string styleName] => this.FirstOrDefault(x => x.Name == styleName);

        /// <summary>
        /// Reads a style sheet from XML, then checks it in three steps: duplicate names, parent
        /// links, parent cycles. The order matters: the cycle check walks ParentStyle, which
        /// SetParents fills in.
        /// </summary>
        public static StyleSheet Load(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            SerializationContext a = new SerializationContext();
            // DTD processing is prohibited, so a document with a DTD makes the reader throw, and
            // with no resolver set, no external resources are fetched.
            XmlTextReader xmlReader = new XmlTextReader(stream) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlElementReader x = new XmlElementReader(xmlReader, new SerializationContext()))
            {
                // The StyleSheet surrogate from the serialization context does the actual parsing
                // of the elements into Style objects.
                StyleSheet r = (StyleSheet)a.Surrogates.GetSurrogate(typeof(StyleSheet)).Read(x);
                // A repeated name throws here, before any parent link is made. Otherwise the
                // first-match lookup in SetParents would quietly pick one of the duplicates as the
                // parent.
                foreach (Style item in r)
                {
                    // Will do something to avoid duplicate style names
                    r.CheckStyleName(item.Name, item);
                }

                r.SetParents();
                foreach (Style style in r)
                {
                    CheckStyleHierarchy(style);
                }

                return r;
            }
        }

        public void Save(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            // Writes UTF-16 (Encoding.Unicode) with indentation. Disposing the writer at the end
            // of the using block flushes the output.
            using (XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.Unicode))
            {
                writer.Formatting = Formatting.Indented;
                SerializationContext a = new SerializationContext();
                a.Surrogates.GetSurrogate(typeof(StyleSheet)).Write(this, writer);
            }
        }

        /// <summary>
        /// Resolves each style's ParentName to the first style with that name; a name matching
        /// nothing leaves ParentStyle null. Styles whose ParentName is empty are skipped, so their
        /// ParentStyle is not touched.
        /// </summary>
        private void SetParents()
        {
            foreach (Style style in this)
            {
                string parentName = style.ParentName;
                if (parentName != string.Empty)
                {
                    // parentName is a per-iteration local, so the lambda compares against the
                    // current style's parent name.
                    style.ParentStyle = this.FirstOrDefault(x => x.Name == parentName);
                }
            }
        }

        /// <summary>
        /// Throws when any style other than ignoringStyle already has styleName. Passing the style
        /// itself as ignoringStyle lets an existing style be checked without matching itself.
        /// </summary>
        private void CheckStyleName(string styleName, Style ignoringStyle)
        {
            if (styleName == null)
            {
                throw new ArgumentNullException("styleName");
            }

            if (ignoringStyle == null)
            {
                throw new ArgumentNullException("ignoringStyle");
            }

            // String == is ordinal and case-sensitive, so "Title" and "title" are not treated as
            // duplicates.
            if (this.Any(style => style != ignoringStyle && style.Name == styleName))
            {
                throw new Exception("Another style with same name already exists");
            }
        }

        /// <summary>
        /// Walks the parent chain from the style's own parent and throws if the walk comes back to
        /// the style itself. For example, A -&gt; B -&gt; A throws, while A -&gt; B -&gt; C ends at
        /// C's null parent. A cycle higher up the chain that does not pass through this style
        /// also throws, because the walk reaches a style it has already visited.
        /// </summary>
        private static void CheckStyleHierarchy(Style style)
        {
            // Without the visited list, a cycle above this style, such as A -> B -> C -> B, would
            // loop forever, because the walk never returns to A. Each step scans the list, so cost
            // grows with the square of the chain length.
            var visited = new List<Style>();
            // The walk starts at the parent, not the style itself, so a style without a parent
            // passes at once.
            for (var item = style.ParentStyle; item != null; item = item.ParentStyle)
            {
                if (ReferenceEquals(style, item) || visited.Any(v => ReferenceEquals(v, item)))
                {
                    throw new Exception("Cyclic hierarchy of styles!");
                }

                visited.Add(item);
            }
        }
    }

    /// <summary>
    /// Hidden from the toolbox, with its display name taken from the SubreportDisplayName resource.
    /// The class adds a report name, parameters, no-rows text and a page name on top of ReportItem.
    /// </summary>
    [ResourceDisplayName("SubreportDisplayName")]
    [ToolboxItem(false)]
    public sealed class Subreport : ReportItem
    {
        private string _reportName = "";
        private bool _mergeTransactions;
        private bool _substituteTheme;
        /// <summary>
        /// Defaults to true, in line with the DefaultValue(true) attribute on InheritStyleSheet.
        /// </summary>
        private bool _inheritStyleSheet = true;
        private ExpressionInfo _noRows = ExpressionInfo.EmptyString;
        /// <summary>
        /// Created once and exposed only through the read-only Parameters property, so callers
        /// change parameters by editing this collection in place.
        /// </summary>
        private ParameterCollection _parameters = new ParameterCollection();

        public ExpressionInfo PageName { get; set; } = ExpressionInfo.EmptyString;

        public Subreport()
        {
        }

        public string ReportName
        {
            get => this._reportName;
            // ReportName never holds null: the setter turns null into an empty string, which
            // Validate then reports as missing.
            set => this._reportName = value ?? "";
        }

        /// <summary>
        /// Defines whether or not the transactions should be merged between reports.
        /// </summary>
        public bool MergeTransactions
        {
            get => this._mergeTransactions;
            set => this._mergeTransactions = value;
        }

        /// <summary>
        /// Defines whether or not the theme of the subreport should be overwritten by the parent report.
        /// </summary>
        public bool SubstituteThemeOnSubreport
        {
            get => this._substituteTheme;
            set => this._substituteTheme = value;
        }

        /// <summary>
        /// Defines whether or not the parent report stylesheet will be applied to controls on the subreport.
        /// </summary>
        [DefaultValue(true)]
        public bool InheritStyleSheet
        {
            get => this._inheritStyleSheet;
            set => this._inheritStyleSheet = value;
        }

        public ExpressionInfo NoRows
        {
            get => this._noRows;
            set => this._noRows = value;
        }

        public ParameterCollection Parameters => this._parameters;

        /// <summary>
        /// Builds the list in a fixed order: the base item's expressions, then Omit and Value for
        /// each parameter, then NoRows and PageName. For example, with two parameters the result
        /// holds the base count plus six entries.
        /// </summary>
        public override ExpressionInfo[] GetExpressions()
        {
            ArrayList al = new ArrayList();
            foreach (ExpressionInfo ei in base.GetExpressions())
            {
                al.Add(ei);
            }

            foreach (Parameter p in this.Parameters)
            {
                al.Add(p.Omit);
                al.Add(p.Value);
            }

            al.Add(this.NoRows);
            al.Add(this.PageName);

            return (ExpressionInfo[])al.ToArray(typeof(ExpressionInfo));
        }

        /// <summary>
        /// OverflowName is stored as given and takes no part in GetExpressions or Validate.
        /// </summary>
        public string OverflowName { get; set; }

        public override ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            ArrayList errors = new ArrayList();

            // Because the setter maps null to an empty string, this length check covers both a
            // missing name and an empty one.
            if (this.ReportName.Length < 1)
            {
                string message = string.Format(Resources.bciq, "Subreport", "ReportName");
                errors.Add(new ValidationEntry(Severity.Error, message,
                    new InvalidOperationException(message), this));
            }

            // NoRows and PageName use their own message keys and pass the item's Name, where the
            // border classes pass a property name.
            ExpressionValidator.Validate(this.NoRows, errors, context,
                "InvalidSubreportNoRowsExpression", new object[] { "Subreport,", this.Name, this.NoRows }, this);

            ExpressionValidator.Validate(this.PageName, errors, context,
                "InvalidSubreportPageNameExpression", new object[] { "Subreport,", this.Name, this.PageName }, this);

            // Each parameter validates itself, and its entries come after the subreport's own,
            // followed by the base ReportItem entries.
            foreach (Parameter p in this.Parameters)
                errors.AddRange(p.Validate(context));

            errors.AddRange(base.Validate(context));
            return (ValidationEntry[])errors.ToArray(typeof(ValidationEntry));
        }
    }
}
