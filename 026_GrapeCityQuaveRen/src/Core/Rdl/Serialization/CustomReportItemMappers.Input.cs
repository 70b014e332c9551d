/*
 * Maps an input field both ways between a custom report item, which keeps its settings as named
 * custom properties, and a design-side InputField with typed properties. Each direction first
 * copies the shared item data through ReportConverter2.ConvertReportItem and then moves each
 * setting under the same key constants, so a key written by one direction is the key read by the
 * other. For check boxes, the check size is carried in the item's style font size.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class InputFieldConverter
	{
		#region StreamNames

		/// <summary>
		/// Custom property keys used for both reading and writing; if one is renamed, properties
		/// stored under the old key are no longer read.
		/// </summary>
		internal const string SNChecked = "Checked";
		internal const string CheckStyleProperty = "CheckStyle";
		internal const string SNFieldName = "FieldName";
		internal const string SNInputType = "InputType";
		internal const string SNMaxLength = "MaxLength";
		internal const string SNMultiline = "Multiline";
		internal const string SNPassword = "Password";
		internal const string SNReadonly = "Readonly";
		internal const string SNRequired = "Required";
		internal const string SNSpellCheck = "SpellCheck";
		internal const string SNValue = "Value";

		#endregion

		/// <summary>
		/// Checked and Value are assigned as given, and FieldName is cast to string. Enum and
		/// boolean keys convert with DefaultValues3 fallbacks. MaxLength is evaluated as a constant
		/// string and parsed, so "12" gives 12 and "abc" gives null.
		/// </summary>
		[SuppressMessage("Performance", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Reviewed. Suppression is OK here.")]
		public static InputField Convert(PageReportModel.CustomReportItem reportItem)
		{
			var inputField = new InputField();

			ReportConverter2.ConvertReportItem(inputField, reportItem);

			reportItem
				.CustomProperties
					.SetIfNotNull(SNChecked, value => inputField.Checked = value)
					.SetIfNotNull(CheckStyleProperty, value => inputField.CheckStyle = value.ToEnum(DefaultValues3.CheckStyle))
					.SetIfNotNull(SNFieldName, value => inputField.FieldName = (string)value)
					.SetIfNotNull(SNInputType, value => inputField.InputType = value.ToEnum(DefaultValues3.InputType))
					.SetIfNotNull(SNMaxLength, value => inputField.MaxLength = int.TryParse(value.EvalConstString(), out var maxLength) ? maxLength : (int?)null)
					.SetIfNotNull(SNMultiline, value => inputField.Multiline = value.ToBoolean(DefaultValues3.Multiline))
					.SetIfNotNull(SNPassword, value => inputField.Password = value.ToBoolean(DefaultValues3.Password))
					.SetIfNotNull(SNReadonly, value => inputField.Readonly = value.ToBoolean(DefaultValues3.Readonly))
					.SetIfNotNull(SNRequired, value => inputField.Required = value.ToBoolean(DefaultValues3.Required))
					.SetIfNotNull(SNSpellCheck, value => inputField.SpellCheck = value.ToBoolean(DefaultValues3.SpellCheck))
					.SetIfNotNull(SNValue, value => inputField.Value = value);

			// An unset InputType counts as the default type. An inherited font size is not copied;
			// it is replaced by the default check size.
			if ((inputField.InputType ?? DefaultValues3.InputType) == InputType.CheckBox)
			{
				inputField.CheckSize = reportItem.Style.FontSize.IsInheritedValue() ? DefaultValues3.CheckSize : reportItem.Style.FontSize;
			}

			return inputField;
		}

		/// <summary>
		/// Nullable values pass through ToString, so a null MaxLength reaches AddIfNotNullOrEmpty
		/// as an empty string.
		/// </summary>
		public static PageReportModel.CustomReportItem Convert(InputField inputField)
		{
			var customReportItem = new PageReportModel.CustomReportItem();

			ReportConverter2.ConvertReportItem(customReportItem, inputField);

			// This is assigned after ConvertReportItem, so it overwrites any Type set there.
			customReportItem.Type = ReportConverter2.GetCustomReportItemRomType(inputField.Type);

			var customProperties = new PageReportModel.CustomPropertyDefinitionCollection()
					.AddIfNotNullOrEmpty(SNChecked, inputField.Checked)
					.AddIfNotNullOrEmpty(CheckStyleProperty, inputField.CheckStyle.ToString())
					.AddIfNotNullOrEmpty(SNFieldName, inputField.FieldName)
					.AddIfNotNullOrEmpty(SNInputType, inputField.InputType.ToString())
					.AddIfNotNullOrEmpty(SNMaxLength, inputField.MaxLength.ToString())
					.AddIfNotNullOrEmpty(SNMultiline, inputField.Multiline.ToString())
					.AddIfNotNullOrEmpty(SNPassword, inputField.Password.ToString())
					.AddIfNotNullOrEmpty(SNReadonly, inputField.Readonly.ToString())
					.AddIfNotNullOrEmpty(SNRequired, inputField.Required.ToString())
					.AddIfNotNullOrEmpty(SNSpellCheck, inputField.SpellCheck.ToString())
					.AddIfNotNullOrEmpty(SNValue, inputField.Value);

			customReportItem.CustomProperties.AddRange(customProperties);

			if ((inputField.InputType ?? DefaultValues3.InputType) == InputType.CheckBox)
			{
				// Mirrors the read side: CheckSize becomes the font size, or the default size when
				// it is unset.
				customReportItem.Style.FontSize = inputField.CheckSize ?? DefaultValues3.CheckSize;
			}

			return customReportItem;
		}
	}
}
