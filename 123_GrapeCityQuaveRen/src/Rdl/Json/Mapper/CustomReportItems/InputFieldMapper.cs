/*
 * Maps an input field between the design model and a page model CustomReportItem. Its settings
 * travel as custom properties under the keys below, with flags, numbers and enums written as text
 * and parsed back with ToBoolean, ToInt32 and ToEnum against Defaults values. For check boxes the
 * check size has no property of its own and is carried in the item's Style.FontSize, so both
 * directions handle it after the shared MapHelper copy.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using InputField = GrapeCity.QuaveRen.Rdl.Json.Design.InputField;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper.CustomReportItems
{
	internal static class InputFieldMapper
	{
		/// <summary>
		/// Custom property keys used by both Convert methods.
		/// </summary>
		internal const string Checked = "Checked";
		internal const string CheckStyle = "CheckStyle";
		internal const string FieldName = "FieldName";
		internal const string InputType = "InputType";
		internal const string TabIndex = "TabIndex";
		internal const string MaxLength = "MaxLength";
		internal const string Multiline = "Multiline";
		internal const string Password = "Password";
		internal const string Readonly = "Readonly";
		internal const string Required = "Required";
		internal const string SpellCheck = "SpellCheck";
		internal const string Value = "Value";

		public static InputField Convert(CustomReportItem reportItem)
		{
			var inputField = new InputField();
			reportItem.CustomProperties
				.SetIfNotNullAndRemove(Checked, (ExpressionInfo ei) => { inputField.Checked = ei; })
				.SetIfNotNullAndRemove(CheckStyle, (ExpressionInfo ei) => { inputField.CheckStyle = ei.ToEnum(Defaults.CheckStyle); })
				.SetIfNotNullAndRemove(FieldName, (ExpressionInfo ei) => { inputField.FieldName = (string)ei; })
				.SetIfNotNullAndRemove(InputType, (ExpressionInfo ei) => { inputField.InputType = ei.ToEnum(Defaults.InputType); })
				.SetIfNotNullAndRemove(TabIndex, (ExpressionInfo ei) => { inputField.TabIndex = ei.ToInt32(Defaults.TabIndex); })
				.SetIfNotNullAndRemove(MaxLength, (ExpressionInfo ei) =>
				{
					// MaxLength is read as a constant string and kept only if it parses as an
					// Int32: "40" gives 40, while text, an empty value or a number beyond Int32
					// range gives null.
					var evaluatedMaxLength = ei.EvalConstString();
					if (Int32.TryParse(evaluatedMaxLength, out var iMaxLength))
						inputField.MaxLength = iMaxLength;
					else
						inputField.MaxLength = null;
				})
				.SetIfNotNullAndRemove(Multiline, (ExpressionInfo ei) => { inputField.Multiline = ei.ToBoolean(Defaults.Multiline); })
				.SetIfNotNullAndRemove(Password, (ExpressionInfo ei) => { inputField.Password = ei.ToBoolean(Defaults.Password); })
				.SetIfNotNullAndRemove(Readonly, (ExpressionInfo ei) => { inputField.Readonly = ei.ToBoolean(Defaults.Readonly); })
				.SetIfNotNullAndRemove(Required, (ExpressionInfo ei) => { inputField.Required = ei.ToBoolean(Defaults.Required); })
				.SetIfNotNullAndRemove(SpellCheck, (ExpressionInfo ei) => { inputField.SpellCheck = ei.ToBoolean(Defaults.SpellCheck); })
				.SetIfNotNullAndRemove(Value, (ExpressionInfo ei) => { inputField.Value = ei; });

			MapHelper.ConvertReportItem(inputField, reportItem);

			// A missing InputType counts as Defaults.InputType. This runs after ConvertReportItem;
			// for a check box an inherited font size yields Defaults.CheckSize, and any other font
			// size becomes CheckSize.
			if ((inputField.InputType ?? Defaults.InputType) == Design.InputType.CheckBox)
			{
				inputField.CheckSize = reportItem.Style.FontSize.IsInheritedValue() ? Defaults.CheckSize : reportItem.Style.FontSize;
			}
			return inputField;
		}

		public static CustomReportItem Convert(InputField inputField)
		{
			var cri = new CustomReportItem();
			MapHelper.ConvertReportItem(cri, inputField);

			cri.Type = MapHelper.GetCustomReportItemRomType(inputField.Type);

			// A null MaxLength becomes an empty string here, because Nullable<T>.ToString returns
			// "" when there is no value.
			var customProperties = new CustomPropertyDefinitionCollection()
				.AddIfNotNullOrEmpty(Checked, inputField.Checked)
				.AddIfNotNullOrEmpty(CheckStyle, inputField.CheckStyle.ToString())
				.AddIfNotNullOrEmpty(FieldName, inputField.FieldName)
				.AddIfNotNullOrEmpty(InputType, inputField.InputType.ToString())
				.AddIfNotNullOrEmpty(TabIndex, inputField.TabIndex.ToString())
				.AddIfNotNullOrEmpty(MaxLength, inputField.MaxLength.ToString())
				.AddIfNotNullOrEmpty(Multiline, inputField.Multiline.ToString())
				.AddIfNotNullOrEmpty(Password, inputField.Password.ToString())
				.AddIfNotNullOrEmpty(Readonly, inputField.Readonly.ToString())
				.AddIfNotNullOrEmpty(Required, inputField.Required.ToString())
				.AddIfNotNullOrEmpty(SpellCheck, inputField.SpellCheck.ToString())
				.AddIfNotNullOrEmpty(Value, inputField.Value);

			cri.CustomProperties.AddRange(customProperties);

			// The check size is written into Style.FontSize after the shared copy, so this value
			// is the one kept; a null CheckSize falls back to Defaults.CheckSize.
			if ((inputField.InputType ?? Defaults.InputType) == Design.InputType.CheckBox)
			{
				cri.Style.FontSize = inputField.CheckSize ?? Defaults.CheckSize;
			}

			return cri;
		}
	}
}
