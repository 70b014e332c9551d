/*
 * An image report item that holds its source, its sizing, and expressions for value, MIME type and
 * alignment. The alignment setters check the value against an enum before storing it.
 * GetExpressions puts the base expressions first, then the localized values and MIME types, and
 * ends with MIMEType and Value. Validate reports a missing Value, a missing MIMEType for database
 * sources and an information entry for auto-size under file restriction, then checks both
 * expressions and appends base results.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.Enterprise.Data.Expressions;


namespace GrapeCity.QuaveRen.PageReportModel
{
	[ResourceDisplayName("ImageDisplayName")]
	[ToolboxItem(false)]
	public sealed class Image : ReportItem
	{
		ImageSource _source;
		ImageSizing _sizing;
		ExpressionInfo _mimeType = ExpressionInfo.EmptyString;
		ExpressionInfo _value = ExpressionInfo.EmptyString;
		/// <summary>
		/// The defaults are Left and Top, one parsed from a literal and one from the enum member's
		/// name.
		/// </summary>
		ExpressionInfo _horizontalAlignment = ExpressionInfo.Parse("Left");
		ExpressionInfo _verticalAlignment = ExpressionInfo.Parse(nameof(VerticalAlign.Top));

		public Image()
		{
		}

		public ExpressionInfo VerticalAlignment
		{
			get => _verticalAlignment;
			set
			{
				// The enum check runs before the field is updated.
				Validator2.ValidateEnum(value, typeof(VerticalAlign));

				_verticalAlignment = value;
			}
		}

		public ExpressionInfo HorizontalAlignment
		{
			get => _horizontalAlignment;
			set
			{
				Validator2.ValidateEnum(value, typeof(HorizontalAlignment));
				_horizontalAlignment = value;
			}
		}

		public ImageSource Source
		{
			get => _source;
			set => _source = value;
		}

		public ExpressionInfo Value
		{
			get => _value;
			set => _value = value;
		}

		public ExpressionInfo MIMEType
		{
			get => _mimeType;
			set => _mimeType = value;
		}

		public ImageSizing Sizing
		{
			get => _sizing;
			set => _sizing = value;
		}

		public override ExpressionInfo[] GetExpressions()
		{
			var baseExprs = base.GetExpressions();

			var localizedValues = RomUtils.GetAllLocalizedValues(this, nameof(Value), ExpressionInfo.FromString);
			var localizedMimes = RomUtils.GetAllLocalizedValues(this, nameof(MIMEType), ExpressionInfo.FromString);
			// Two slots are kept for MIMEType and Value, and a null localized array counts as
			// zero. With 3 base, 2 values and 1 MIME the length is 8: base at 0 to 2, values at 3
			// and 4, the MIME at 5, MIMEType at 6, Value at 7.
			var exprsCount = baseExprs.Length + 2 + (localizedValues?.Length ?? 0) + (localizedMimes?.Length ?? 0);
			var result = new ExpressionInfo[exprsCount];
			baseExprs.CopyTo(result, 0);
			if (localizedValues != null)
				localizedValues.CopyTo(result, baseExprs.Length);
			// The offset places the localized MIME types just before the last two slots, right
			// after the localized values.
			if (localizedMimes != null)
				localizedMimes.CopyTo(result, result.Length - localizedMimes.Length - 2);
			result[result.Length - 2] = MIMEType;
			result[result.Length - 1] = Value;
			return result;
		}

		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			var validationResults = new ArrayList();
			// Both null and an empty-string expression count as not set.
			if (Value == null || Value.IsEmptyString)
			{
				var msg = String.Format(GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.ItemNotSet, nameof(Image), nameof(Value));
				validationResults.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
			}

			// MIMEType must be specified whenever the source is database
			if (Source == ImageSource.Database)
			{
				if (MIMEType == null || MIMEType.IsEmptyString)
				{
					var msg = String.Format(GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.ItemNotSet, nameof(Image), nameof(MIMEType));
					validationResults.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
				}
			}

			// This is reported as information, not as an error.
			if (ExpressionValidator.IsImageFileRestructionRequired(this) && Sizing == ImageSizing.AutoSize)
			{
				var msg = String.Format(GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.ImageFileSizingAutoWarning, Name);
				validationResults.Add(new ValidationEntry(Severity.Information, msg, this));
			}
			// Both expressions are checked even when they were already reported as not set.
			ExpressionValidator.ValidateExpression(Value, validationResults, context, "InvalidUnnamedElementExpression", new object[] { nameof(Image), "Value", Value }, this);
			ExpressionValidator.ValidateExpression(MIMEType, validationResults, context, "InvalidUnnamedElementExpression", new object[] { nameof(Image), "MIMEType", MIMEType }, this);

			validationResults.AddRange(base.Validate(context));

			// Every entry added is a ValidationEntry, so the ArrayList converts to a typed array.
			return (ValidationEntry[])validationResults.ToArray(typeof(ValidationEntry));
		}
	}
}
