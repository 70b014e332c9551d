namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Core.Rdl;
    using Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.QuaveRen.Core.Rdl.Serialization;
    using GrapeCity.QuaveRen.Rdl.AssemblyResources;
    using Rdl;

    /// <summary>
    /// Represents an image report item.
    /// </summary>
    [ToolboxItem(false)]
    [ResourceDisplayName("ImageDisplayName")]
    public sealed class Image : ReportItem
    {
        private ImageSource _source;
        private ImageSizing _sizing;
        private ExpressionInfo _mimeType = ExpressionInfo.EmptyString;
        private ExpressionInfo _value = ExpressionInfo.EmptyString;
        /// <summary>
        /// Alignments default to "Left" and "Top"; the setters reject values that are not members
        /// of the matching enum.
        /// </summary>
        private ExpressionInfo _horizontalAlignment = ExpressionInfo.Parse("Left");
        private ExpressionInfo _verticalAlignment = ExpressionInfo.Parse("Top");

        /// <summary>
        /// Initializes a new instance of the <see cref="Image"/> class.
        /// </summary>
        public Image()
        {
        }

        /// <summary>
        /// Gets or sets the alignment that this textbox uses when a resized image doesn't fill the report item bounds.
        /// </summary>
        /// <value>The vertical alignment.</value>
        public ExpressionInfo VerticalAlignment
        {
            get { return this._verticalAlignment; }
            set
            {
                Validator2.ValidateEnum(value, typeof(VerticalAlign));
                this._verticalAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets the alignment that this textbox uses when a resized image doesn't fill the report item bounds.
        /// </summary>
        /// <value>The horizontal alignment.</value>
        public ExpressionInfo HorizontalAlignment
        {
            get { return this._horizontalAlignment; }
            set
            {
                Validator2.ValidateEnum(value, typeof(HorizontalAlignment));
                this._horizontalAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets the image source: Embedded, External or Database.
        /// </summary>
        /// <value>The source.</value>
        public ImageSource Source
        {
            get { return this._source; }
            set { this._source = value; }
        }

        /// <summary>
        /// Gets or sets a string expression that returns the name of the embedded image, the file path on the report server,
        /// the URI, or a byte stream containing an image.
        /// </summary>
        /// <value>The value.</value>
        public ExpressionInfo Value
        {
            get { return this._value; }
            set { this._value = value; }
        }

        /// <summary>
        /// Gets or sets the MIMEType of the image data stored as byte stream in the report. A common MIMEType is "image/png".
        /// </summary>
        public ExpressionInfo MIMEType
        {
            get { return this._mimeType; }
            set { this._mimeType = value; }
        }

        /// <summary>
        /// Gets or sets the way the image is sized when the image is imported.
        /// </summary>
        public ImageSizing Sizing
        {
            get { return this._sizing; }
            set { this._sizing = value; }
        }

        /// <summary>
        /// Returns all <see cref="ExpressionInfo"/> representation - and localized if the case - for this image.
        /// </summary>
        /// <returns>The <see cref="ExpressionInfo"/> objects for this image.</returns>
        public override ExpressionInfo[] GetExpressions()
        {
            var baseList = base.GetExpressions();
            var imagesValues = RomUtils.GetAllLocalizedValues<ExpressionInfo>(
                this,
                "Value",
                ExpressionInfo.FromString);

            var mimeValues = RomUtils.GetAllLocalizedValues<ExpressionInfo>(
                this,
                "MIMEType",
                ExpressionInfo.FromString);

            // The two extra slots hold MIMEType and Value themselves. Layout: base expressions,
            // localized Value entries, localized MIMEType entries, then MIMEType, then Value. For
            // example with 3 base, 2 localized values and 1 localized MIME type, the length is 8:
            // indices 0-2 base, 3-4 values, 5 MIME, 6 MIMEType, 7 Value.
            var displayedLength = baseList.Length + 2;
            if (imagesValues != null)
            {
                displayedLength += imagesValues.Length;
            }

            if (mimeValues != null)
            {
                displayedLength += mimeValues.Length;
            }

            var returnedList = new ExpressionInfo[displayedLength];
            baseList.CopyTo(returnedList, 0);

            if (imagesValues != null)
            {
                imagesValues.CopyTo(returnedList, baseList.Length);
            }

            if (mimeValues != null)
            {
                // Placed directly before the last two slots, which is right after the localized
                // values whether or not those exist.
                mimeValues.CopyTo(returnedList, returnedList.Length - mimeValues.Length - 2);
            }

            returnedList[returnedList.Length - 2] = this.MIMEType;
            returnedList[returnedList.Length - 1] = this.Value;

            return returnedList;
        }

        /// <summary>
        /// Points to Validate image is valid or not
        /// </summary>
        /// <param name="context">ValidationContext</param>
        /// <returns>ValidationEntry[]</returns>
        public override ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null) throw new System.ArgumentNullException(nameof(context));
            var errors = new ArrayList();
            // Value is required for every source; MIMEType is required only when the image comes
            // from a database.
            if (Value == null || Value.IsEmptyString)
            {
                var sValidateEntry = string.Format(Resources.MissingRequiredElement, "Image", "Value");
                errors.Add(new ValidationEntry(Severity.Error, sValidateEntry, new System.InvalidOperationException(sValidateEntry), this));
            }
            if (this.Source == ImageSource.Database)
            {
                if (this.MIMEType == null || this.MIMEType.IsEmptyString)
                {
                    var sValidateEntry = string.Format(Resources.MissingRequiredElement, "Image", "MIMEType");
                    errors.Add(new ValidationEntry(Severity.Error, sValidateEntry, new System.InvalidOperationException(sValidateEntry), this));
                }
            }
            // AutoSize inside a fixed page yields only an informational entry, not an error.
            if (ReportValidationHelpers.IsInsideFixedPage(this) && this.Sizing == ImageSizing.AutoSize)
            {
                var message = string.Format(Resources.FplImageHasAutoSizeSizing, Name);
                errors.Add(new ValidationEntry(Severity.Information, message, this));
            }
            ReportValidationHelpers.AddExpressionWarning(Value, errors, context, "InvalidUnnamedElementExpression", new object[] { "Image", "Value", Value }, this);
            ReportValidationHelpers.AddExpressionWarning(MIMEType, errors, context, "InvalidUnnamedElementExpression", new object[] { "Image", "MIMEType", MIMEType }, this);
            // Base checks are appended after the image-specific entries, so image errors come
            // first.
            errors.AddRange(base.Validate(context));
            return (ValidationEntry[])errors.ToArray(typeof(ValidationEntry));
        }
    }
}
