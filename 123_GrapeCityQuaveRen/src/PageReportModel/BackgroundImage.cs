using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Definition of image display behind the shape (Type=Rectangle). Image can be embedded or an external image.
    /// </summary>
    [Serializable]
    public sealed class BackgroundImage : IValidateable, System.ICloneable
    {
        /// <summary>
        /// Shallow copy; Source is an enum and is copied by value, the expressions are shared.
        /// </summary>
        object System.ICloneable.Clone() => new BackgroundImage { 
            _source = _source, 
            _value = _value, 
            _mimeType = _mimeType, 
            _backgroundRepeat = _backgroundRepeat,
        };

        /// <summary>
        /// Inherited by default, so an unset image defers to the parent style.
        /// </summary>
        private ImageSource _source = ImageSource.Inherited;

        /// <summary>
        /// Indicates the source for the image data and how that data is interpreted.
        /// </summary>
        public ImageSource Source
        {
            get { return _source; }
            set
            {
                // Rejects values cast from integers that are not defined members of ImageSource.
                ArgumentValidator.ValidateEnum((object)value, typeof(ImageSource));
                _source = value;
            }
        }

        private ExpressionInfo _value = (ExpressionInfo)"Inherit";

        /// <summary>
        /// The value of the image based on the type setting: a URL name, the name of the embedded image, database field name, or expression for the image data of type MIMEType.
        /// </summary>
        public ExpressionInfo Value
        {
            get { return _value; }
            // Stored without a check; a null Value is only reported later by Validate as a missing
            // required element.
            set { _value = value; }
        }

        private ExpressionInfo _mimeType = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Optional MIME type if the background image is database or embedded.
        /// </summary>
        public ExpressionInfo MIMEType
        {
            get { return _mimeType; }
            set { _mimeType = value; }
        }

        private ExpressionInfo _backgroundRepeat = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Optional image tiling specification for image size smaller than display item background.
        /// </summary>
        [ExpressionBaseType(typeof(BackgroundRepeat))]
        public ExpressionInfo BackgroundRepeat
        {
            get { return _backgroundRepeat; }
            set
            {
                // Only BackgroundRepeat has a constant check; "Inherit" is let through.
                if (!value.IsInheritedValue())
                    ArgumentValidator.ValidateEnum(value, typeof(BackgroundRepeat));

                _backgroundRepeat = value;
            }
        }

        /// <summary>
        /// Verifies that the object instance has a valid structure and value.
        /// </summary>
        /// <param name="context">A ValidationContext instance that specifies information about the validation operation.</param>
        /// <returns>A validation result.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            ArrayList entries = new ArrayList();
            // Null Value is the one error here; everything else in this method is a warning. The
            // warning call below still receives the null.
            if (this.Value == null)
            {
                ValidationReportException e = ValidationReportException.MissingRequiredElement("BackgroundImage", "Value");
                entries.Add(new ValidationEntry(Severity.Error, e.Message, e, this));
            }
            ReportComponentChecks.AddWarning(Value, entries, context, "InvalidUnnamedElementExpression", new object[] { "BackgroundImage", "Value", Value }, this);
            ReportComponentChecks.AddWarning(MIMEType, entries, context, "InvalidUnnamedElementExpression", new object[] { "BackgroundImage", "MIMEType", MIMEType }, this);
            ReportComponentChecks.AddWarning(this.BackgroundRepeat, entries, context, "InvalidUnnamedElementExpression", new object[] { "BackgroundImage", "BackgroundRepeat", this.BackgroundRepeat }, this);
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }
    }
}
