/*
 * Holds one predefined entry of a report parameter as a value expression and a label expression,
 * and checks it for errors. Validate rejects a null context, flags a bad Label or Value, a Value
 * that references fields, and each parameter name in Value that is missing from the context's
 * "Parameters" list. It then appends the type checks from ValidateParameterValue. That helper
 * reads "ValueKind" and "Owner" from the context and parses Value only when the owner is a
 * ReportParameter and Value is a constant.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;

using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.BI.Data.Implementation.ExpressionsIntegration;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel {
	/// <summary>
	/// Represents a predefined valid value of a report parameter.
	/// </summary>
	[Serializable]
	public sealed class ParameterValue : IValidateable {

		/// <summary>
		/// Both expressions start as ExpressionInfo.EmptyString, so an unset Value passes
		/// Validate's IsEmptyString check as empty rather than being null.
		/// </summary>
		private ExpressionInfo _value = ExpressionInfo.EmptyString;
		private ExpressionInfo _label = ExpressionInfo.EmptyString;

		/// <summary>
		/// Initializes a new instance of the <see cref="ParameterValue"/> class.
		/// </summary>
		public ParameterValue() {
		}

		/// <summary>
		/// Gets or sets the value of the predefined valid value.
		/// </summary>
		/// <value>
		/// The value.
		/// </value>
		public ExpressionInfo Value {
			get { return this._value; }
			set { this._value = value; }
		}

		/// <summary>
		/// Gets or sets the label of the predefined valid value.
		/// </summary>
		/// <value>
		/// The label.
		/// </value>
		public ExpressionInfo Label {
			get { return this._label; }
			set { this._label = value; }
		}

		/// <summary>
		/// Returns entries only for a constant Value that does not fit the owner's data type; a
		/// non-constant Value, a missing owner or an empty Default value gives an empty array.
		/// </summary>
		internal static ValidationEntry[] ValidateParameterValue(ValidationContext context, ParameterValue paramValue) {
			System.Collections.ArrayList ret = new System.Collections.ArrayList();

			// The kind falls back to Valid when the context has no "ValueKind" entry; it is passed
			// into the messages, and Default selects the message form without the kind and label.
			ValueKind kind = ValueKind.Valid;
			object kindObj = context.ContextualInformation["ValueKind"];
			if (kindObj != null)
				kind = (ValueKind)kindObj;

			ReportParameter rp = context.ContextualInformation["Owner"] as ReportParameter;
			// An empty constant default skips every type check, so a Default of "" on an Integer
			// parameter raises no parse error.
			bool isDefaultValueEmpty = (kind == ValueKind.Default && paramValue.Value.IsEmptyString);
			if (rp != null && paramValue.Value.IsConstant && !isDefaultValueEmpty) {
				string val = paramValue.Value.ToString();
				int intVal;
				string message;

				switch (rp.DataType) {
					case ReportParameterDataType.String:
						// String parameters are checked only for emptiness, which gives a
						// StrongWarning rather than an Error, and only when blanks are not
						// allowed.
						if (!rp.AllowBlank && paramValue.Value.IsEmptyString) {
							ret.Add(new ValidationEntry(Severity.StrongWarning, DdrResources.GetString(DdrResources.ResourceKey.EmptyAndNotAllowBlank, kind, rp.Name, paramValue.Label), paramValue));
						}
						break;
					case ReportParameterDataType.Integer:
						// Invariant culture makes parsing independent of the machine locale: "1,5"
						// fails as an Integer, while the Float styles below allow thousands
						// separators, so "1,000.5" passes there.
						if (!Int32.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out intVal)) {
							message = kind == ValueKind.Default
							? DdrResources.GetString(DdrResources.ResourceKey.InvalidConstantNoPrefix, rp.Name, "Integer")
							: DdrResources.GetString(DdrResources.ResourceKey.InvalidConstant, kind, rp.Name, paramValue.Label, "Integer");
							ret.Add(new ValidationEntry(Severity.Error, message, paramValue));
						}
						break;
					case ReportParameterDataType.Float:
						float floatVal;
						if (!Single.TryParse(val, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out floatVal)) {
							message = kind == ValueKind.Default
							? DdrResources.GetString(DdrResources.ResourceKey.InvalidConstantNoPrefix, rp.Name, "Float")
							: DdrResources.GetString(DdrResources.ResourceKey.InvalidConstant, kind, rp.Name, paramValue.Label, "Float");
							ret.Add(new ValidationEntry(Severity.Error, message, paramValue));
						}
						break;
					case ReportParameterDataType.DateTime:
						DateTime dtVal;
						if (!DateTime.TryParse(val, CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtVal)) {
							message = kind == ValueKind.Default
							? DdrResources.GetString(DdrResources.ResourceKey.InvalidConstantNoPrefix, rp.Name, "DateTime")
							: DdrResources.GetString(DdrResources.ResourceKey.InvalidConstant, kind, rp.Name, paramValue.Label, "DateTime");
							ret.Add(new ValidationEntry(Severity.Error, message, paramValue));
						}
						break;
					case ReportParameterDataType.Boolean:
						bool bVal;
						// Boolean.TryParse accepts only "true" or "false", ignoring case and
						// surrounding whitespace, so "1" or "yes" becomes an Error.
						if (!Boolean.TryParse(val, out bVal)) {
							message = kind == ValueKind.Default
							? DdrResources.GetString(DdrResources.ResourceKey.InvalidConstantNoPrefix, rp.Name, "Boolean")
							: DdrResources.GetString(DdrResources.ResourceKey.InvalidConstant, kind, rp.Name, paramValue.Label, "Boolean");
							ret.Add(new ValidationEntry(Severity.Error, message, paramValue));
						}
						break;
				}
			}

			return (ValidationEntry[])ret.ToArray(typeof(ValidationEntry));
		}

		/// <summary>
		/// Validates the object in context in the specified <paramref name="context"/>.
		/// </summary>
		/// <param name="context">The validation context.</param>
		/// <returns>
		/// An array of the validation entries that describe problems found.
		/// If no problem is found, an empty array is returned.
		/// </returns>
		public ValidationEntry[] Validate(ValidationContext context) {
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> entries = new List<ValidationEntry>();

			ContextualValidationTools.CheckIfExpressionIsBad(Label, entries, context, DdrResources.ResourceKey.ExpressionIsEmpryErrorMessage, new object[] { "ParameterValue", "Label", Label }, this);
			ContextualValidationTools.CheckIfExpressionIsBad(Value, entries, context, DdrResources.ResourceKey.ExpressionIsEmpryErrorMessage, new object[] { "ParameterValue", "Value", Value }, this);

			if (!Value.IsEmptyString) {
				// Any field reference adds one Error, however many fields Value references.
				if (ExpressionHelper.GetReferencedFields(Value).Length > 0) {
					string message = DdrResources.GetString(DdrResources.ResourceKey.InvalidValidValueValuesReference);
					entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
				}

				StringCollection parameters = context.ContextualInformation["Parameters"] as StringCollection;
				string[] referencedParams = ExpressionHelper.GetReferencedParameters(Value);
				foreach (string paramName in referencedParams) {
					// A missing "Parameters" entry makes every referenced parameter an error, and
					// each unknown reference adds its own entry.
					if (parameters == null || !parameters.Contains(paramName)) {
						string message = DdrResources.GetString(DdrResources.ResourceKey.InvalidValidValueNoParameter, Value);
						entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
					}
				}
			}

			// The data-type checks run last, so their entries follow the expression and reference
			// entries in the returned array.
			entries.AddRange(ValidateParameterValue(context, this));

			return entries.ToArray();
		}
	}
}
