/*
 * Holds a report item's background image settings: a source kind plus three expressions, each
 * starting at "Inherit". The setters check Source, and any non-inherited BackgroundRepeat, before
 * storing. Value and MIMEType are stored as given. Validate later checks all three expressions
 * against a ValidationContext and returns the problems as an array.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Reporting;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class BackgroundImage : IValidateable, ICloneable
	{
		private ImageSource _source = ImageSource.Embedded;

		private ExpressionInfo _value = (ExpressionInfo)"Inherit";

		private ExpressionInfo _mimeType = (ExpressionInfo)"Inherit";

		private ExpressionInfo _backgroundRepeat = (ExpressionInfo)"Inherit";

		public BackgroundImage()
		{
		}

		/// <summary>
		/// Builds the copy by assigning each field of a new instance directly, with no per-field
		/// clone call.
		/// </summary>
		object ICloneable.Clone()
		{
			var result = new BackgroundImage();
			result._source = this._source;
			result._value = this._value;
			result._mimeType = this._mimeType;
			result._backgroundRepeat = this._backgroundRepeat;
			return result;
		}

		public ImageSource Source
		{
			get => _source;
			set
			{
				// The check runs before the assignment, so if ValidateEnum throws, the previous
				// source stays in place.
				ValidationUtils.ValidateEnum(value, typeof(ImageSource));
				_source = value;
			}
		}

		public ExpressionInfo Value
		{
			get => this._value;
			set => this._value = value;
		}

		public ExpressionInfo MIMEType
		{
			get => this._mimeType;
			set => this._mimeType = value;
		}

		[ExpressionBaseType(typeof(BackgroundRepeat))]
		public ExpressionInfo BackgroundRepeat
		{
			get => _backgroundRepeat;
			set
			{
				// Unlike Source, a value for which IsInheritedValue returns true skips the enum
				// check and is stored as is.
				if (!value.IsInheritedValue())
					ValidationUtils.ValidateEnum(value, typeof(BackgroundRepeat));
				_backgroundRepeat = value;
			}
		}

		/// <summary>
		/// Throws on a null context. Otherwise it gathers entries in an ArrayList and returns them
		/// as a ValidationEntry array, which is empty when nothing was added.
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));
			var result = new ArrayList();
			// A null Value adds an Error entry here, and the expression check below still runs on
			// that same Value.
			if (Value == null)
			{
				const DdrResources.ResourceKey rKey = DdrResources.ResourceKey.InvalidArgumentNull;
				var resKeyMessage = DdrResources.GetString(rKey, new object[] { "BackgroundImage", "Value" });
				result.Add(new ValidationEntry(Severity.Error, resKeyMessage, new InvalidOperationException(resKeyMessage), this));
			}
			ContextualValidationTools.CheckIfExpressionIsBad(Value,
				result, context, DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BackgroundImage", "Value", Value }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(MIMEType,
				result, context, DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BackgroundImage", "MIMEType", MIMEType }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(this.BackgroundRepeat,
				result, context, DdrResources.ResourceKey.ValidationBadExpressionAssignedMemberOfObject,
				new object[] { "BackgroundImage", "BackgroundRepeat", this.BackgroundRepeat }, this);
			return (ValidationEntry[])result.ToArray(typeof(ValidationEntry));
		}
	}
}
