/*
 * Defines report-model parts for per-side border style, color and width, a background image, and a
 * named collection of styles read from and written to XML. Each border class holds a Default
 * expression plus Left, Right, Top and Bottom expressions, and all of them start as "Inherit".
 * BorderStyle and BorderWidth check a new value in the setter unless it is inherited, while
 * BorderColor stores any value unchecked. Every Validate method rejects a null context, hands each
 * expression to ReportValidationHelpers.AddExpressionWarning and returns the collected entries as
 * an array. StyleSheet.Load reads a sheet through the RdlManager surrogate, then checks for
 * duplicate names, links each style to its parent by name and rejects parent cycles, in that
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel.Primitives;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Serialization;
using GrapeCity.QuaveRen.Serialization.Conversions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Per-side border line style whose setters store a value only after ValidateValue returns, so
    /// a value rejected by Validator2.ValidateEnum never reaches the field.
    /// </summary>
    [Serializable]
    public sealed class BorderStyle : IValidateable, ICloneable
    {
        [ExpressionBaseType(typeof(BorderDrawingStyle))]
        public ExpressionInfo Default
        {
            get => _default;
            set
            {
                // Validation runs before the assignment, so if it throws, the field keeps its
                // previous value.
                ValidateValue(value);
                _default = value;
            }
        }
        [ExpressionBaseType(typeof(BorderDrawingStyle))]
        public ExpressionInfo Left
        {
            get => _left;
            set
            {
                ValidateValue(value);
                _left = value;
            }
        }
        [ExpressionBaseType(typeof(BorderDrawingStyle))]
        public ExpressionInfo Right
        {
            get => _right;
            set
            {
                ValidateValue(value);
                _right = value;
            }
        }
        [ExpressionBaseType(typeof(BorderDrawingStyle))]
        public ExpressionInfo Top
        {
            get => _top;
            set
            {
                ValidateValue(value);
                _top = value;
            }
        }
        [ExpressionBaseType(typeof(BorderDrawingStyle))]
        public ExpressionInfo Bottom
        {
            get => _bottom;
            set
            {
                ValidateValue(value);
                _bottom = value;
            }
        }

        /// <summary>
        /// Extra style names handed to Validator2.ValidateEnum along with the BorderDrawingStyle
        /// type on every non-inherited set.
        /// </summary>
        private static readonly string[] AdditionalStyles = { "Transparent", "Dash", "Dot" };
        /// <summary>
        /// All five sides start as the literal "Inherit", which ValidateValue skips, so building a
        /// new instance needs no validation.
        /// </summary>
        private ExpressionInfo _default = (ExpressionInfo)"Inherit";
        private ExpressionInfo _left = (ExpressionInfo)"Inherit";
        private ExpressionInfo _right = (ExpressionInfo)"Inherit";
        private ExpressionInfo _top = (ExpressionInfo)"Inherit";
        private ExpressionInfo _bottom = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Copies the five fields directly instead of going through the setters, so cloning never
        /// reruns ValidateValue.
        /// </summary>
        object ICloneable.Clone()
        {
            return new BorderStyle
            {
                _default = _default,
                _left = _left,
                _right = _right,
                _top = _top,
                _bottom = _bottom
            };
        }

        /// <summary>
        /// An inherited value skips the enum check entirely. Any other value is passed to
        /// Validator2.ValidateEnum with the enum type and AdditionalStyles.
        /// </summary>
        private static void ValidateValue(ExpressionInfo value)
        {
            if (value.IsInheritedValue())
                return;
            Validator2.ValidateEnum(value, typeof(BorderDrawingStyle), AdditionalStyles);
        }

        /// <summary>
        /// Adds warnings in the order Default, Bottom, Top, Left, Right. Each call gets the class
        /// name, the property name and the current value as message arguments under the
        /// InvalidUnnamedElementExpression message name.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            var list = new List<ValidationEntry>();

            ReportValidationHelpers.AddExpressionWarning(Default, list, context, "InvalidUnnamedElementExpression", new object[] { "BorderStyle", "Default", Default }, this);
            ReportValidationHelpers.AddExpressionWarning(Bottom, list, context, "InvalidUnnamedElementExpression", new object[] { "BorderStyle", "Bottom", Bottom }, this);
            ReportValidationHelpers.AddExpressionWarning(Top, list, context, "InvalidUnnamedElementExpression", new object[] { "BorderStyle", "Top", Top }, this);
            ReportValidationHelpers.AddExpressionWarning(Left, list, context, "InvalidUnnamedElementExpression", new object[] { "BorderStyle", "Left", Left }, this);
            ReportValidationHelpers.AddExpressionWarning(Right, list, context, "InvalidUnnamedElementExpression", new object[] { "BorderStyle", "Right", Right }, this);

            return list.ToArray();
        }
    }

    /// <summary>
    /// Per-side border color. Unlike BorderStyle and BorderWidth, its setters store any value
    /// without a check, so a bad color shows up only through Validate.
    /// </summary>
    [Serializable]
    public sealed class BorderColor : IValidateable, ICloneable
    {
        [ExpressionBaseType(typeof(Color))]
        public ExpressionInfo Default { get => _default; set => _default = value; }
        [ExpressionBaseType(typeof(Color))]
        public ExpressionInfo Left { get => _left; set => _left = value; }
        [ExpressionBaseType(typeof(Color))]
        public ExpressionInfo Right { get => _right; set => _right = value; }
        [ExpressionBaseType(typeof(Color))]
        public ExpressionInfo Top { get => _top; set => _top = value; }
        [ExpressionBaseType(typeof(Color))]
        public ExpressionInfo Bottom { get => _bottom; set => _bottom = value; }

        private ExpressionInfo _default = (ExpressionInfo)"Inherit";
        private ExpressionInfo _left = (ExpressionInfo)"Inherit";
        private ExpressionInfo _right = (ExpressionInfo)"Inherit";
        private ExpressionInfo _top = (ExpressionInfo)"Inherit";
        private ExpressionInfo _bottom = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Field-by-field copy into a new instance, the same way as the other border classes.
        /// </summary>
        object ICloneable.Clone()
        {
            return new BorderColor
            {
                _default = _default,
                _left = _left,
                _right = _right,
                _top = _top,
                _bottom = _bottom
            };
        }

        /// <summary>
        /// Checks the same five expressions in the same order as BorderStyle.Validate, collecting
        /// the entries in an ArrayList that is converted with ToArray(typeof(ValidationEntry)).
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            var list = new ArrayList();

            ReportValidationHelpers.AddExpressionWarning(Default, list, context, "InvalidUnnamedElementExpression", new object[] { "BorderColor", "Default", Default }, this);
            ReportValidationHelpers.AddExpressionWarning(Bottom, list, context, "InvalidUnnamedElementExpression", new object[] { "BorderColor", "Bottom", Bottom }, this);
            ReportValidationHelpers.AddExpressionWarning(Top, list, context, "InvalidUnnamedElementExpression", new object[] { "BorderColor", "Top", Top }, this);
            ReportValidationHelpers.AddExpressionWarning(Left, list, context, "InvalidUnnamedElementExpression", new object[] { "BorderColor", "Left", Left }, this);
            ReportValidationHelpers.AddExpressionWarning(Right, list, context, "InvalidUnnamedElementExpression", new object[] { "BorderColor", "Right", Right }, this);

            return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
        }
    }

    /// <summary>
    /// Per-side border width. Each non-inherited value is checked against the Min and Max lengths
    /// before it is stored.
    /// </summary>
    [Serializable]
    public sealed class BorderWidth : IValidateable, ICloneable
    {
        /// <summary>
        /// Bounds handed to Validator2.ValidateLength: 0.25pt at the low end and 20pt at the high
        /// end.
        /// </summary>
        private static readonly Length Min = new Length("0.25pt");
        private static readonly Length Max = new Length("20pt");
        public ExpressionInfo Default { get => _default; set { ValidateValue(value); _default = value; } }
        public ExpressionInfo Left { get => _left; set { ValidateValue(value); _left = value; } }
        public ExpressionInfo Right { get => _right; set { ValidateValue(value); _right = value; } }
        public ExpressionInfo Top { get => _top; set { ValidateValue(value); _top = value; } }
        public ExpressionInfo Bottom { get => _bottom; set { ValidateValue(value); _bottom = value; } }

        private ExpressionInfo _default = (ExpressionInfo)"Inherit";
        private ExpressionInfo _left = (ExpressionInfo)"Inherit";
        private ExpressionInfo _right = (ExpressionInfo)"Inherit";
        private ExpressionInfo _top = (ExpressionInfo)"Inherit";
        private ExpressionInfo _bottom = (ExpressionInfo)"Inherit";

        object ICloneable.Clone()
        {
            return new BorderWidth
            {
                _default = _default,
                _left = _left,
                _right = _right,
                _top = _top,
                _bottom = _bottom
            };
        }

        /// <summary>
        /// An inherited value bypasses the length check, so "Inherit" is accepted even though it is
        /// not a length.
        /// </summary>
        private static void ValidateValue(ExpressionInfo value)
        {
            if (value.IsInheritedValue())
                return;
            Validator2.ValidateLength(value, Min, Max);
        }

        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            var list = new ArrayList();

            ReportValidationHelpers.AddExpressionWarning(Default, list, context, "InvalidUnnamedElementExpression", new object[] { "BorderWidth", "Default", Default }, this);
            ReportValidationHelpers.AddExpressionWarning(Bottom, list, context, "InvalidUnnamedElementExpression", new object[] { "BorderWidth", "Bottom", Bottom }, this);
            ReportValidationHelpers.AddExpressionWarning(Top, list, context, "InvalidUnnamedElementExpression", new object[] { "BorderWidth", "Top", Top }, this);
            ReportValidationHelpers.AddExpressionWarning(Left, list, context, "InvalidUnnamedElementExpression", new object[] { "BorderWidth", "Left", Left }, this);
            ReportValidationHelpers.AddExpressionWarning(Right, list, context, "InvalidUnnamedElementExpression", new object[] { "BorderWidth", "Right", Right }, this);

            return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
        }
    }

    /// <summary>
    /// Background image settings. Source is a plain enum, while Value, MIMEType and
    /// BackgroundRepeat are expressions, and every one of them starts out inherited.
    /// </summary>
    [Serializable]
    public sealed class BackgroundImage : IValidateable, ICloneable
    {
        private ImageSource _source = ImageSource.Inherited;
        private GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo _value = (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)"Inherit";
        private GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo _mimeType = (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)"Inherit";
        private GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo _backgroundRepeat = (GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)"Inherit";

        /// <summary>
        /// Assigns the four fields directly, so neither the Source check nor the BackgroundRepeat
        /// check runs on the copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return new BackgroundImage
            {
                _source = _source,
                _value = _value,
                _mimeType = _mimeType,
                _backgroundRepeat = _backgroundRepeat,
            };
        }

        public ImageSource Source
        {
            get => _source;
            set
            {
                // Source has no inherited shortcut, so every value, ImageSource.Inherited
                // included, goes through ValidateEnum.
                Validator2.ValidateEnum(value, typeof(ImageSource));
                _source = value;
            }
        }
        /// <summary>
        /// Value and MIMEType are stored without any check. A null Value is reported only when
        /// Validate runs.
        /// </summary>
        public GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo Value { get => _value; set => _value = value; }
        public GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo MIMEType { get => _mimeType; set => _mimeType = value; }
        [ExpressionBaseType(typeof(BackgroundRepeat))]
        public GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo BackgroundRepeat
        {
            get => _backgroundRepeat;
            set
            {
                // Only a non-inherited value is matched against the BackgroundRepeat enum;
                // "Inherit" is stored as it is.
                if (!value.IsInheritedValue())
                {
                    Validator2.ValidateEnum(value, typeof(BackgroundRepeat));
                }
                _backgroundRepeat = value;
            }
        }

        /// <summary>
        /// Adds an Error entry when Value is null, carrying an InvalidOperationException with the
        /// same text. It then still passes Value, MIMEType and BackgroundRepeat to
        /// AddExpressionWarning.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            var list = new ArrayList();

            if (Value == null)
            {
                var error = string.Format(Resources.MissingRequiredElement, "BackgroundImage", "Value");
                list.Add(new ValidationEntry(Severity.Error, error, new InvalidOperationException(error), this));
            }
            ReportValidationHelpers.AddExpressionWarning(Value, list, context, "InvalidUnnamedElementExpression", new object[] { "BackgroundImage", "Value", Value }, this);
            ReportValidationHelpers.AddExpressionWarning(MIMEType, list, context, "InvalidUnnamedElementExpression", new object[] { "BackgroundImage", "MIMEType", MIMEType }, this);
            ReportValidationHelpers.AddExpressionWarning(this.BackgroundRepeat, list, context, "InvalidUnnamedElementExpression", new object[] { "BackgroundImage", "BackgroundRepeat", this.BackgroundRepeat }, this);

            return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
        }
    }

    [Serializable]

    public sealed class StyleSheet : List<Style>
    {
        public StyleSheet() : base()
        {
        }

        public bool AutoUpgrade { get; set; }

        /// <summary>
        /// Returns the first style whose Name equals styleName under ordinal string equality, or
        /// null when no style matches.
        /// </summary>
        public Style this[string styleName]
        {
            get { return this.FirstOrDefault(x => x.Name == styleName); }
        }

        public static StyleSheet Load(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));

            var rh = new RdlManager();

            // Setting XmlResolver to null stops the reader from fetching external DTDs or entities
            // that the document references.
            using (var x = new ReportXmlReader(new XmlTextReader(stream) { XmlResolver = null }, new RdlManager()))
            {
                var s = (StyleSheet)rh.Surrogates.GetSurrogate(typeof(StyleSheet)).Read(x);

                // Each style is checked against all the others, so the first member of any pair of
                // duplicates triggers the throw.
                foreach (var item in s)
                {
                    s.CheckStyleName(item.Name, item);
                }
                s.SetParents();
                foreach (var item in s)
                {
                    CheckStyleHierarchy(item);
                }

                return s;
            }
        }

        /// <summary>
        /// Writes indented UTF-16 XML through the same surrogate that Load uses. Disposing the
        /// XmlTextWriter also closes the caller's stream.
        /// </summary>
        public void Save(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));

            using (XmlTextWriter tw = new XmlTextWriter(stream, new UnicodeEncoding()))
            {
                tw.Formatting = Formatting.Indented;
                RdlManager rh = new RdlManager();
                rh.Surrogates.GetSurrogate(typeof(StyleSheet)).Write(this, tw);
            }
        }

        /// <summary>
        /// A style with an empty ParentName keeps whatever ParentStyle it already had. Any other
        /// name is linked to the first style with that name, or to null when no style has it.
        /// </summary>
        private void SetParents()
        {
            foreach (var style in this)
            {
                var parentName = style.ParentName;
                if (parentName != string.Empty)
                {
                    style.ParentStyle = this.FirstOrDefault(x => x.Name == parentName);
                }
            }
        }

        /// <summary>
        /// Throws if any style other than ignoringStyle, compared by reference, already uses
        /// styleName. Passing the style itself lets Load check every item without it matching
        /// itself. With two styles named "A", checking the first finds the second and throws.
        /// </summary>
        private void CheckStyleName(string styleName, Style ignoringStyle)
        {
            if (styleName == null) throw new ArgumentNullException(nameof(styleName));
            if (ignoringStyle == null) throw new ArgumentNullException(nameof(ignoringStyle));

            if (this.Any(style => style != ignoringStyle && style.Name == styleName))
            {
                throw new Exception("Another style with same name already exists");
            }
        }

        /// <summary>
        /// Walks up the ParentStyle chain from style and throws if the walk comes back to style
        /// itself or to a style it has already passed. A chain that ends in null passes.
        /// </summary>
        private static void CheckStyleHierarchy(Style style)
        {
            var visited = new List<Style>();
            var parentStyle = style;
            while (parentStyle != null)
            {
                parentStyle = parentStyle.ParentStyle;
                // Example with A whose parent is B whose parent is A: the first step reaches B and
                // records it, the second reaches A, which equals style, so it throws. For A to B
                // to C to B, the walk records B and C, then meets B again in visited and throws.
                // At the end of the chain null is recorded and ends the loop.
                if (style == parentStyle || visited.Any(v => ReferenceEquals(v, parentStyle))) throw new Exception("Cyclic hierarchy of styles!");
                visited.Add(parentStyle);
            }
        }
    }
}
