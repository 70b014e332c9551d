using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	/// <summary>
	/// Image defines a static image in a report.
	/// </summary>
	[ToolboxItem(false), DisplayNameKey("ImageDisplayName")]
	public sealed class Image : ReportItem
	{
		#region Constructors

		/// <summary>
		/// Constructs an empty instance of an Image.
		/// </summary>
		public Image()
		{
		}

		#endregion

		/// <summary>
		/// The alignments start as the parsed expressions "Left" and "Top", so an image with no
		/// alignment set still has values in range for the enum checks.
		/// </summary>
		ImageSource _source;
        ExpressionInfo _mimeType = ExpressionInfo.EmptyString;
        ImageSizing _sizing;
        ExpressionInfo _value = ExpressionInfo.EmptyString;
        ExpressionInfo _horizontalAlignment = ExpressionInfo.Parse("Left");
        ExpressionInfo _verticalAlignment = ExpressionInfo.Parse("Top");

        /// <summary>
		/// Describes the image for accessibility.
		/// </summary>
		public ExpressionInfo AccessibleDescription { get; set; } = ExpressionInfo.EmptyString;

        /// <summary>
        /// Specifies the vertical alignment of the image within its bounding box.
        /// </summary>
        public ExpressionInfo VerticalAlignment
        {
            get
            {
                return _verticalAlignment;
            }
            set
            {
                // Additional runtime validation.
                ValidationUtils.ValidateEnum(value, typeof(VerticalAlign));

                _verticalAlignment = value;
            }
        }

        /// <summary>
        /// Specifies the horizontal alignment of the image within its bounding box.
        /// </summary>
        public ExpressionInfo HorizontalAlignment
        {
            get
            {
                return _horizontalAlignment;
            }
            set
            {
                // Additional runtime validation.
                ValidationUtils.ValidateEnum(value, typeof(PageReportModel.HorizontalAlignment));

                _horizontalAlignment = value;
            }
        }

        /// <summary>
        /// Defines where to locate the image - external, embedded, or database.
        /// </summary>
        public ImageSource Source
        {
            get
            {
                return _source;
            }
            set
            {
                _source = value;
            }
        }

        /// <summary>
        /// Expression that represents the image - usually the name of an embedded image, 
        /// an resource location, a URL location, or binary for a database image. 
        /// <para>For binary images, the height and width are unknown and the correct mime type is not known. 
        /// In those cases, the Sizing property setting is overridden to FitProportional with padding. 
        /// An internal resource name is passed with the binary data into the image, but is not exposed in RDL.</para>
        /// </summary>
        public ExpressionInfo Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// MIME Type. Must be provided when the Source is Database.
        /// </summary>
        public ExpressionInfo MIMEType
        {
            get
            {
                return _mimeType;
            }
            set
            {
                _mimeType = value;
            }
        }

        /// <summary>
        /// Determines how to fit the image in the overall size of the image report item.
        /// </summary>
        public ImageSizing Sizing
        {
            get
            {
                return _sizing;
            }
            set
            {
                _sizing = value;
            }
        }

        #region Overrides of ReportItem

        /// <summary>
        /// Retrieves expressions used by this image report item.
        /// </summary>
        /// <returns>An array of <see cref="ExpressionInfo"/> items that represent expressions in this report item.</returns>
        public override ExpressionInfo[] GetExpressions()
        {
        	var reportItemExpressions = base.GetExpressions();
            // These arrays may be null. Each one is added to the size and copied only when it is
            // present.
            var valueExpressions = RomUtils.GetAllLocalizedValues(this, "Value", ExpressionInfo.FromString);
            var mimeTypeExpressions = RomUtils.GetAllLocalizedValues(this, "MIMEType", ExpressionInfo.FromString);

        	// The + 2 reserves the last two slots for MIMEType and Value. Example: with 3 base, 2
        	// localized Value and 1 localized MIMEType expressions, the length is 3 + 2 + 1 + 2 =
        	// 8.
        	var length = reportItemExpressions.Length + 2;

        	if (valueExpressions != null)
        	{
				length += valueExpressions.Length;
        	}

			if (mimeTypeExpressions != null)
			{
				length += mimeTypeExpressions.Length;
			}

            // In the example, the layout is base at 0–2, localized Value at 3–4, localized
            // MIMEType at 5, MIMEType at 6 and Value at 7.
            var e = new ExpressionInfo[length];

            reportItemExpressions.CopyTo(e, 0);

			if (valueExpressions != null)
			{
				valueExpressions.CopyTo(e, reportItemExpressions.Length);
			}

            if (mimeTypeExpressions != null)
            {
                // The localized MIMEType values are placed so that they end just before the two
                // reserved slots: 8 − 1 − 2 = 5 in the example. This lines up only because the
                // localized Value values fill the slots right after the base ones.
                mimeTypeExpressions.CopyTo(e, e.Length - mimeTypeExpressions.Length - 2);
            }
            
            e[e.Length - 2] = MIMEType;
            e[e.Length - 1] = Value;

            // MIMEType or Value may be null, and slots are left null when a localized array is
            // missing. Those entries are dropped here, so the result can be shorter than length.
            return e.Where(x => x != null).ToArray();
        }

		#region Overrides of IValidateable
		/// <summary>
		/// Verifies that this instance conforms to constraints in <paramref name="context"/>.
		/// </summary>
		/// <returns>An array of <see cref="ValidationEntry"/> that represents the validation errors.</returns>
		/// <exception cref="ArgumentNullException"></exception>
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			var retVal = new ArrayList();
			// A missing Value is reported only as Information, so an image without a value is not
			// an error.
			if (Value == null || Value.IsEmptyString)
			{
				var vre = ValidationReportException.MissingRequiredElement("Image", "Value");
                retVal.Add(new ValidationEntry(Severity.Information, vre.Message, vre, this));
			}

            // MIMEType is required only when Source is Database, because that is the only case
            // where the type cannot come from anywhere else. For the other sources, an empty
            // MIMEType is not an error.
            if (Source == ImageSource.Database)
            {
                if (MIMEType == null || MIMEType.IsEmptyString)
                {
                    var vre = ValidationReportException.MissingRequiredElement("Image", "MIMEType");
                    retVal.Add(new ValidationEntry(Severity.Error, vre.Message, vre, this));
                }
            }
            

			// AutoSize inside a FixedPage gives only an Information entry, not an error.
			if (ReportComponentChecks.IsInFixedPage(this) && Sizing == ImageSizing.AutoSize)
			{
				string errorDesc = string.Format(Resources.R2042_ImageSizeWarning, Name);
				retVal.Add(new ValidationEntry(Severity.Information, errorDesc, this));
			}

			ReportComponentChecks.AddWarning(Value, retVal, context, "InvalidUnnamedElementExpression", new object[] { "Image", "Value", Value }, this);
			ReportComponentChecks.AddWarning(MIMEType, retVal, context, "InvalidUnnamedElementExpression", new object[] { "Image", "MIMEType", MIMEType }, this);


			// Validate our parent
			retVal.AddRange(base.Validate(context));
			return (ValidationEntry[])retVal.ToArray(typeof(ValidationEntry));
		}

        #endregion

        #endregion
    }

	/// <summary>
	/// Action defines a <see cref="Action"/> instance that permits one or 
	/// more actions to be associated with an instance of a report item.
	/// Only one action type (Hyperlink | Drillthrough | Bookmark) is permitted per instance.
	/// </summary>
	[Serializable]
	public sealed class Action : IValidateable
	{
        ExpressionInfo _hyperlink = ExpressionInfo.EmptyString;
		/// <summary>
		/// Drillthrough is readonly and always created, so Validate can read
		/// Drillthrough.ReportName without a null check.
		/// </summary>
		readonly Drillthrough _drillThrough = new Drillthrough();
        ExpressionInfo _bookmarkLink = ExpressionInfo.EmptyString;

		/// <summary>
		/// Constructs an instance of an empty <see cref="Action"/> object.
		/// </summary>
		public Action()
		{
		}

        /// <summary>
        /// Specifies a URL reference. A URL cannot reference a report bookmark (#bookmark)
        /// </summary>
        public ExpressionInfo Hyperlink
        {
            get
            {
                return _hyperlink;
            }
            set
            {
                _hyperlink = value;
            }
        }

		/// <summary>
		/// Specifies a report name reference 
		/// </summary>
		public Drillthrough Drillthrough => _drillThrough;

	    /// <summary>
        /// Specifies a report bookmark link as an expression.
        /// <para>A bookmark link cannot reference a URL. The expression returns a report bookmark (e.g. MyBookmark) for the current execution of the report.</para>
        /// </summary>
        public ExpressionInfo BookmarkLink
        {
            get
            {
                return _bookmarkLink;
            }
            set
            {
                _bookmarkLink = value;
            }
        }

        /// <summary>
        /// Defines the slice action.
        /// </summary>		
        public SliceAction Slice { get; set; }

        /// <summary>
        /// Defines the apply parameter action.
        /// </summary>		
        public ApplyParametersAction ApplyParameters { get; set; }

		#region Overrides of IValidateable

		/// <summary>
		/// Verifies that this instance conforms to constraints in <paramref name="context"/>.
		/// </summary>
		/// <returns>An array of <see cref="ValidationEntry"/> that represents the validation errors.</returns>
		/// <exception cref="ArgumentNullException"></exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			List<ValidationEntry> retVal = new List<ValidationEntry>();
			// Should exist one of the conditions:
			// 1. Hyperlink exists
			// 2. Drillthrough report name exists
			// 3. Only BookmarkLink exists
			ReportComponentChecks.AddWarning(BookmarkLink, retVal, context, "InvalidUnnamedElementExpression", new object[] { "Action", "BookmarkLink", BookmarkLink }, this);
			ReportComponentChecks.AddWarning(Hyperlink, retVal, context, "InvalidUnnamedElementExpression", new object[] { "Action", "Hyperlink", Hyperlink }, this);
			// Only a bookmark link together with a drillthrough report name is an error here.
			// Other pairs, such as Hyperlink with a bookmark link, are not rejected by this check.
			if (BookmarkLink != null && !BookmarkLink.IsEmptyString && !Drillthrough.ReportName.IsEmptyString)
			{
				string errorDesc = Resources.R2052_ActionDrillthroughBookmarkLink;
				retVal.Add(new ValidationEntry(Severity.Error, errorDesc, new InvalidOperationException(errorDesc), this));
			}
			// The drillthrough is always validated, even when no report name is set.
			retVal.AddRange(Drillthrough.Validate(context));

			// Slice is optional and is validated only when set. ApplyParameters is not validated
			// from here.
			if (Slice != null)
			{
				retVal.AddRange(Slice.Validate(context));
			}

			return retVal.ToArray();
		}
		#endregion

	}

    /// <summary>
    /// Defines apply parameters action.
    /// </summary>
    public sealed class ApplyParametersAction : IValidateable
    {

        /// <summary>
        /// Gets the collection of <see cref="ApplyParametersCollection"/> parameters.
        /// </summary>
        public ApplyParametersCollection Parameters { get; } = new ApplyParametersCollection();

        #region Implementation of IValidateable
        /// <summary>
        /// Verifies that this instance of <see cref="ApplyParametersAction"/> is valid with respect to the rules of <see cref="ValidationContext"/>.
        /// </summary>
        /// <param name="context">The <see cref="ValidationContext"/> against which to validate the constraints.</param>
        /// <returns>An array of <see cref="ValidationEntry"/> that represents the collection of validation errors.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="context"/> is null.</exception>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            List<ValidationEntry> retVal = new List<ValidationEntry>();

            // An apply-parameters action with no parameters is an error.
            if (Parameters.Count == 0)
            {
                var vre = ValidationReportException.MissingRequiredElement("ApplyParameters", "Parameters");
                retVal.Add(new ValidationEntry(Severity.Error, vre.Message, vre, this));
            }

            // Each parameter without a name adds its own error, so two unnamed parameters give two
            // entries.
            foreach (ApplyParameter parameter in Parameters)
            {
                if (string.IsNullOrEmpty(parameter.Name))
                {
                    var vre = ValidationReportException.MissingRequiredElement("Parameter", "Name");
                    retVal.Add(new ValidationEntry(Severity.Error, vre.Message, vre, this));
                }
            }
            return retVal.ToArray();
        }
        #endregion
    }

    /// <summary>
    /// Represents a collection of <see cref="ApplyParameter"/> objects. 
    /// </summary>
    public sealed class ApplyParametersCollection : Collection<ApplyParameter>
    {
    }
}
