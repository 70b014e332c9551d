/*
 * Converts spreadsheet data validations between the DataValidation3 model and a JSON form keyed by
 * names such as "type", "condition" and "ranges". The write path sends only the settings that
 * differ from a new DataValidation3. It then turns the rule's type and operator into a "condition"
 * object; a between or not-between rule is split into two one-sided comparisons under "item1" and
 * "item2". The read path walks a Newtonsoft token stream, gathers the condition into a dictionary,
 * and then decides between a between rule and a single rule from "conType". AddValidation does the
 * same mapping from an already parsed dictionary and adds the result to the sheet's rules. Reading
 * depends on key order, because a condition's compareType is decoded according to the validation
 * type that has already been read.
 */
using System;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel
{
	internal class DataValidationSerializer
	{
		/// <summary>
		/// Within this class it is used only to log the exception that ReadValidation swallows when
		/// it applies ranges.
		/// </summary>
		private static readonly ILogger Logger = LogHelper.GetLogger<DataValidationSerializer>();
		const string ErrorStyleKey = "errorStyle";
		const string IgnoreBlankKey = "ignoreBlank";
		const string InCellDropdownKey = "inCellDropdown";
		const string ShowInputMessageKey = "showInputMessage";
		const string ShowErrorMessageKey = "showErrorMessage";
		const string InputTitleKey = "inputTitle";
		const string ErrorTitleKey = "errorTitle";
		const string InputMessageKey = "inputMessage";
		const string ErrorMessageKey = "errorMessage";
		const string ComparisonOperatorKey = "comparisonOperator";
		const string TypeKey = "type";
		const string ConditionKey = "condition";
		const string RangesKey = "ranges";
		const string HighlightStyleKey = "highlightStyle";

		/// <summary>
		/// Compares each property with a freshly built DataValidation3, so default values are left
		/// out of the output and the reader's defaults fill them back in. The "ranges" key is the
		/// only property that is always written.
		/// </summary>
		internal void WriteValidation(DataValidation3 validation, JsonStreamWriter2 writer) {
			DataValidation3 defaults = new DataValidation3();
			writer.StartObject();
			if (validation.ErrorStyle != defaults.ErrorStyle)
				writer.WriteProperty("errorStyle", (int) validation.ErrorStyle);

			if (validation.IgnoreBlank != defaults.IgnoreBlank)
				writer.WriteProperty("ignoreBlank", validation.IgnoreBlank);

			// The key "inCellDropdown" carries the negation of ShowInputMessage, and
			// "showInputMessage" carries InCellDropdown. ReadValidation and AddValidation reverse
			// this same mapping, so a value keeps its meaning across a round trip.
			if (validation.ShowInputMessage != defaults.ShowInputMessage)
				writer.WriteProperty("inCellDropdown", !validation.ShowInputMessage);

			if (validation.InCellDropdown != defaults.InCellDropdown)
				writer.WriteProperty("showInputMessage", validation.InCellDropdown);

			if (validation.ShowErrorMessage != defaults.ShowErrorMessage)
				writer.WriteProperty("showErrorMessage", validation.ShowErrorMessage);

			if (validation.InputTitle != defaults.InputTitle)
				writer.WriteProperty("inputTitle", validation.InputTitle);

			if (validation.ErrorTitle != defaults.ErrorTitle)
				writer.WriteProperty("errorTitle", validation.ErrorTitle);

			if (validation.InputMessage != defaults.InputMessage)
				writer.WriteProperty("inputMessage", validation.InputMessage);

			if (validation.ErrorMessage != defaults.ErrorMessage)
				writer.WriteProperty("errorMessage", validation.ErrorMessage);

			if (validation.Operator != defaults.Operator)
				writer.WriteProperty("comparisonOperator", ToComparisonOperatorCode(validation.Operator));

			if (validation.Type != defaults.Type)
				writer.WriteProperty("type", (int) validation.Type);

			// The condition is written under the same test as "type". A validation whose type
			// equals the default type therefore gets neither key.
			if (validation.Type != defaults.Type) {
				writer.WritePropertyName("condition");
				this.WriteCondition(validation, writer);
				writer.EndProperty();
			}

			// Range2 is joined with ", " by GetRangesText, so a rule with no ranges writes an
			// empty string here.
			writer.WriteProperty("ranges", this.GetRangesText(validation));
			// HasIcon alone is not enough: the icon object must also exist before its own JSON
			// text is embedded as a string value.
			if (validation.HasIcon && validation.Icon != null)
				writer.WriteProperty("highlightStyle", validation.Icon.ToJson());

			writer.EndObject();
		}

		/// <summary>
		/// Concatenates each range's text with ", " between items and no trailing separator. Two
		/// ranges give "first, second", one range gives just its text, and none gives "".
		/// </summary>
		private string GetRangesText(DataValidation3 validation) {
			StringBuilder builder = new StringBuilder();
			foreach (var range in validation.Range2) {
				if (builder.Length > 0)
					builder.Append(", ");

				builder.Append(range.ToString());
			}

			return builder.ToString();
		}

		/// <summary>
		/// Wraps whichever condition writer applies in one JSON object. A type with no matching
		/// case, such as None with a single operator, leaves that object empty.
		/// </summary>
		private void WriteCondition(DataValidation3 validation, JsonStreamWriter2 writer) {
			writer.StartObject();
			// Between and NotBetween go to the two-sided writer except for List and Custom, which
			// keep their one-sided form and ignore the operator's range meaning.
			if (validation.Type != ValidationType.List && validation.Type != ValidationType.Custom && (validation.Operator == ValidationOperator2.Between || validation.Operator == ValidationOperator2.NotBetween)) {
				this.WriteBetweenCondition(validation, writer);
			} else {
				switch (validation.Type) {
					case ValidationType.Whole:
					case ValidationType.Decimal:
						this.WriteNumberCondition(validation, validation.Formula1Internal, writer);
						break;

					case ValidationType.List:
						this.WriteListCondition(validation, validation.Formula1Internal, writer);
						break;

					case ValidationType.Date:
					case ValidationType.Time:
						this.WriteDateCondition(validation, validation.Formula1Internal, writer);
						break;

					case ValidationType.TextLength:
						this.WriteTextLengthCondition(validation, validation.Formula1Internal, writer);
						break;

					case ValidationType.Custom:
						this.WriteCustomCondition(validation, writer);
						break;
				}
			}

			writer.EndObject();
		}

		/// <summary>
		/// Writes conType 0 with compareType 1 for Between and 0 for NotBetween. It then builds
		/// "item1" from Formula1 and "item2" from Formula2. For each item it swaps the shared
		/// Operator to a one-sided comparison, calls the single-condition writer, and restores the
		/// saved operator. Between 1 and 10 thus becomes item1 "&gt;= 1" and item2 "&lt;= 10".
		/// NotBetween 1 and 10 becomes item1 "&lt; 1" and item2 "&gt; 10".
		/// </summary>
		private void WriteBetweenCondition(DataValidation3 validation, JsonStreamWriter2 writer) {
			writer.WriteProperty("conType", 0);
			writer.WriteProperty("compareType", validation.Operator == ValidationOperator2.Between ? 1 : 0);
			writer.WritePropertyName("item1");
			writer.StartObject();
			ValidationOperator2 savedOperator;
			switch (validation.Type) {
				case ValidationType.Whole:
				case ValidationType.Decimal:
					// The helper writers read validation.Operator rather than taking it as a
					// parameter, so the operator is changed in place and must be restored after
					// each call. Without the restore, the item2 branch and later code would see
					// the wrong operator.
					savedOperator = validation.Operator;
					if (validation.Operator == ValidationOperator2.Between) {
						validation.Operator = ValidationOperator2.GreaterThanOrEqual;
						this.WriteNumberCondition(validation, validation.Formula1Internal, writer);
					} else {
						validation.Operator = ValidationOperator2.LessThan;
						this.WriteNumberCondition(validation, validation.Formula1Internal, writer);
					}

					validation.Operator = savedOperator;
					break;

				case ValidationType.List:
					savedOperator = validation.Operator;
					if (validation.Operator == ValidationOperator2.Between) {
						validation.Operator = ValidationOperator2.GreaterThanOrEqual;
						this.WriteListCondition(validation, validation.Formula1Internal, writer);
					} else {
						validation.Operator = ValidationOperator2.LessThan;
						this.WriteListCondition(validation, validation.Formula1Internal, writer);
					}

					validation.Operator = savedOperator;
					break;

				case ValidationType.Date:
				case ValidationType.Time:
					savedOperator = validation.Operator;
					if (validation.Operator == ValidationOperator2.Between) {
						validation.Operator = ValidationOperator2.GreaterThanOrEqual;
						this.WriteDateCondition(validation, validation.Formula1Internal, writer);
					} else {
						validation.Operator = ValidationOperator2.LessThan;
						this.WriteDateCondition(validation, validation.Formula1Internal, writer);
					}

					validation.Operator = savedOperator;
					break;

				case ValidationType.TextLength:
					savedOperator = validation.Operator;
					if (validation.Operator == ValidationOperator2.Between) {
						validation.Operator = ValidationOperator2.GreaterThanOrEqual;
						this.WriteTextLengthCondition(validation, validation.Formula1Internal, writer);
					} else {
						validation.Operator = ValidationOperator2.LessThan;
						this.WriteTextLengthCondition(validation, validation.Formula1Internal, writer);
					}

					validation.Operator = savedOperator;
					break;

				case ValidationType.None:
				case ValidationType.Custom:
					break;
			}

			// The item1 object and its property are closed here, before item2 opens. Both items
			// are always written, even as empty objects when a type or formula writes nothing.
			writer.EndObject();
			writer.EndProperty();
			writer.WritePropertyName("item2");
			writer.StartObject();
			ValidationType type = validation.Type;
			switch (type) {
				case ValidationType.Whole:
				case ValidationType.Decimal:
					savedOperator = validation.Operator;
					if (validation.Operator == ValidationOperator2.Between) {
						validation.Operator = ValidationOperator2.LessThanOrEqual;
						this.WriteNumberCondition(validation, validation.Formula2Internal, writer);
					} else {
						validation.Operator = ValidationOperator2.GreaterThan;
						this.WriteNumberCondition(validation, validation.Formula2Internal, writer);
					}

					validation.Operator = savedOperator;
					break;

				case ValidationType.List:
					savedOperator = validation.Operator;
					if (validation.Operator == ValidationOperator2.Between) {
						validation.Operator = ValidationOperator2.LessThanOrEqual;
						this.WriteListCondition(validation, validation.Formula2Internal, writer);
					} else {
						validation.Operator = ValidationOperator2.GreaterThan;
						this.WriteListCondition(validation, validation.Formula2Internal, writer);
					}

					validation.Operator = savedOperator;
					break;

				case ValidationType.Date:
				case ValidationType.Time:
					savedOperator = validation.Operator;
					if (validation.Operator == ValidationOperator2.Between) {
						validation.Operator = ValidationOperator2.LessThanOrEqual;
						this.WriteDateCondition(validation, validation.Formula2Internal, writer);
					} else {
						validation.Operator = ValidationOperator2.GreaterThan;
						this.WriteDateCondition(validation, validation.Formula2Internal, writer);
					}

					validation.Operator = savedOperator;
					break;

				case ValidationType.TextLength:
					savedOperator = validation.Operator;
					if (validation.Operator == ValidationOperator2.Between) {
						validation.Operator = ValidationOperator2.LessThanOrEqual;
						this.WriteTextLengthCondition(validation, validation.Formula2Internal, writer);
					} else {
						validation.Operator = ValidationOperator2.GreaterThan;
						this.WriteTextLengthCondition(validation, validation.Formula2Internal, writer);
					}

					validation.Operator = savedOperator;
					break;

				case ValidationType.None:
				case ValidationType.Custom:
					break;
			}

			writer.EndObject();
			writer.EndProperty();
			// The rule's IgnoreBlank is written again at the outer level beside the two items.
			writer.WriteProperty("ignoreBlank", validation.IgnoreBlank);
		}

		/// <summary>
		/// Does nothing when the formula is null, which leaves the enclosing object without a
		/// conType. A Whole rule is marked with integerValue true; Decimal and any other type get
		/// false.
		/// </summary>
		private void WriteNumberCondition(DataValidation3 validation, ValidationCell formula, JsonStreamWriter2 writer) {
			if (formula == null)
				return;

			writer.WriteProperty("conType", 1);
			writer.WriteProperty("compareType", StyleWriter.ToOperatorCode(validation.Operator));
			if (validation.Type == ValidationType.Whole)
				writer.WriteProperty("integerValue", true);
			else
				writer.WriteProperty("integerValue", false);

			var text = formula.GetDisplayText(FormulaFormat.General, null, null);
			// For a formula, the display text loses one leading "=", so "=A1*2" is written as
			// "A1*2". ReadConditionValue and ReadSingleCondition add the "=" back. Plain values go
			// under "expected" unchanged.
			if (formula.IsFormula) {
				writer.WriteProperty("formula", text.StartsWith("=", StringComparison.Ordinal) ? text.Substring(1) : text);
			} else {
				writer.WriteProperty("expected", text);
			}

			writer.WriteProperty("ignoreBlank", validation.IgnoreBlank);
		}

		/// <summary>
		/// A Custom rule always writes conType 4 and customValueType 4. Its formula or expected
		/// text comes from Formula1 and is left out when Formula1 is null, while ignoreBlank is
		/// still written.
		/// </summary>
		private void WriteCustomCondition(DataValidation3 validation, JsonStreamWriter2 writer) {
			writer.WriteProperty("conType", 4);
			writer.WriteProperty("customValueType", 4);
			if (validation.Formula1Internal != null) {
				if (validation.Formula1Internal.IsFormula) {
					var text = validation.Formula1Internal.GetDisplayText(FormulaFormat.General, null, null);
					writer.WriteProperty("formula", text.StartsWith("=", StringComparison.Ordinal) ? text.Substring(1) : text);
				} else {
					writer.WriteProperty("expected", validation.Formula1Internal.GetDisplayText(FormulaFormat.General, null, null));
				}
			}

			writer.WriteProperty("ignoreBlank", validation.IgnoreBlank);
		}

		/// <summary>
		/// A Date rule gets conType 5 and any other type gets 13. The compare code comes from the
		/// Alt operator table for Date and Time rules.
		/// </summary>
		private void WriteDateCondition(DataValidation3 validation, ValidationCell formula, JsonStreamWriter2 writer) {
			if (formula == null)
				return;

			writer.WriteProperty("conType", validation.Type == ValidationType.Date ? 5 : 13);
			int compareType = 0;
			if (validation.Type == ValidationType.Date || validation.Type == ValidationType.Time)
				compareType = StyleWriter.ToOperatorCodeAlt(validation.Operator);
			else
				compareType = StyleWriter.ToOperatorCode(validation.Operator);

			writer.WriteProperty("compareType", compareType);
			var text = formula.GetDisplayText(FormulaFormat.General, null, null);
			if (formula.IsFormula) {
				writer.WriteProperty("formula", text.StartsWith("=", StringComparison.Ordinal) ? text.Substring(1) : text);
			} else {
				double number;
				// A non-formula value that parses as a floating-point number with the
				// InvariantFormats.e provider is written under "formula" rather than "expected".
				// For example, "45000" goes to formula and "abc" goes to expected.
				if (double.TryParse(text, NumberStyles.Float, InvariantFormats.e, out number))
					writer.WriteProperty("formula", text);
				else
					writer.WriteProperty("expected", text);
			}

			writer.WriteProperty("ignoreBlank", validation.IgnoreBlank);
		}

		/// <summary>
		/// Text-length rules use conType 7 and the standard operator table. Otherwise they follow
		/// the same formula/expected split as numbers.
		/// </summary>
		private void WriteTextLengthCondition(DataValidation3 validation, ValidationCell formula, JsonStreamWriter2 writer) {
			if (formula == null)
				return;

			writer.WriteProperty("conType", 7);
			writer.WriteProperty("compareType", StyleWriter.ToOperatorCode(validation.Operator));
			var text = formula.GetDisplayText(FormulaFormat.General, null, null);
			if (formula.IsFormula) {
				writer.WriteProperty("formula", text.StartsWith("=", StringComparison.Ordinal) ? text.Substring(1) : text);
			} else {
				writer.WriteProperty("expected", text);
			}

			writer.WriteProperty("ignoreBlank", validation.IgnoreBlank);
		}

		/// <summary>
		/// List rules write conType 12 with no compareType, because a list has no comparison.
		/// </summary>
		private void WriteListCondition(DataValidation3 validation, ValidationCell formula, JsonStreamWriter2 writer) {
			if (formula == null)
				return;

			writer.WriteProperty("conType", 12);
			var text = formula.GetDisplayText(FormulaFormat.General, null, null);
			if (formula.IsFormula) {
				writer.WriteProperty("formula", text.StartsWith("=", StringComparison.Ordinal) ? text.Substring(1) : text);
			} else {
				writer.WriteProperty("expected", text);
			}

			writer.WriteProperty("ignoreBlank", validation.IgnoreBlank);
		}

		/// <summary>
		/// Maps the operator onto the top-level "comparisonOperator" code: Equal 0, NotEqual 1,
		/// GreaterThan 2, GreaterThanOrEqual 3, LessThan 4, LessThanOrEqual 5, Between 6,
		/// NotBetween 7. Any other value falls back to 6.
		/// </summary>
		private int ToComparisonOperatorCode(ValidationOperator2 validationOperator) {
			int code = 6;
			switch (validationOperator) {
				case ValidationOperator2.Between:
					code = 6;
					break;

				case ValidationOperator2.NotBetween:
					code = 7;
					break;

				case ValidationOperator2.Equal:
					code = 0;
					break;

				case ValidationOperator2.NotEqual:
					code = 1;
					break;

				case ValidationOperator2.GreaterThan:
					code = 2;
					break;

				case ValidationOperator2.LessThan:
					code = 4;
					break;

				case ValidationOperator2.GreaterThanOrEqual:
					code = 3;
					break;

				case ValidationOperator2.LessThanOrEqual:
					code = 5;
					break;
			}

			return code;
		}

		/// <summary>
		/// Reads one validation object whose start the reader sits at or before. It stops at the
		/// EndObject found at the depth recorded on entry. It returns null when neither a condition
		/// nor range text was found, when the range text is empty, when no condition range survives
		/// filtering, or when applying ranges throws.
		/// </summary>
		internal static DataValidation3 ReadValidation(CellRange4? range, Newtonsoft.Json.JsonTextReader reader) {
			bool? dropdown;
			dropdown = null;
			var validation = new DataValidation3();
			var hasCondition = false;
			List<CellRange4> conditionRanges = null;
			var rangesText = (string) null;
			// A caller-supplied range seeds both the fallback text and Range2. A later "ranges"
			// key replaces the text.
			if (range.HasValue) {
				rangesText = range.Value.ToString();
			}

			bool? ignoreBlank;
			ignoreBlank = null;
			bool? conditionIgnoreBlank;
			conditionIgnoreBlank = null;
			if (range.HasValue)
				validation.Range2 = new RangeList(new List<CellRange4> {range.Value});

			// The depth is recorded before reading, so only the EndObject that closes this object
			// ends the loop. Nested objects closing at deeper levels do not end it.
			int depth = reader.Depth;
			while (reader.Read()) {
				if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth) {
					break;
				}

				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName) {
					switch (reader.Value as string) {
						case "errorStyle":
							reader.Read();
							validation.ErrorStyle = (ErrorStyle) Convert.ToInt32(reader.Value);
							break;

						// The ignoreBlank value is held back so that it can take precedence over
						// the value inside the condition after the loop.
						case "ignoreBlank":
							reader.Read();
							ignoreBlank = Convert.ToBoolean(reader.Value);
							break;

						case "inCellDropdown":
							reader.Read();
							// This reverses the writer's negation. It is applied to
							// ShowInputMessage only for List rules, after the loop.
							dropdown = !Convert.ToBoolean(reader.Value);
							break;

						case "showInputMessage":
							reader.Read();
							validation.InCellDropdown = Convert.ToBoolean(reader.Value);
							break;

						case "showErrorMessage":
							reader.Read();
							validation.ShowErrorMessage = Convert.ToBoolean(reader.Value);
							break;

						case "inputTitle":
							reader.Read();
							validation.InputTitle = reader.Value as string;
							break;

						case "errorTitle":
							reader.Read();
							validation.ErrorTitle = reader.Value as string;
							break;

						case "inputMessage":
							reader.Read();
							validation.InputMessage = reader.Value as string;
							break;

						case "errorMessage":
							reader.Read();
							validation.ErrorMessage = reader.Value as string;
							break;

						case "comparisonOperator":
							reader.Read();
							validation.Operator = StyleWriter.FromOperatorCode(Convert.ToInt32(reader.Value));
							break;

						case "type":
							reader.Read();
							validation.Type = (ValidationType) Convert.ToInt32(reader.Value);
							break;

						// The condition decodes its compareType using the validation's current
						// Type. A "type" key that appears after "condition" therefore arrives too
						// late to select the Date/Time operator table.
						case "condition":
							hasCondition = true;
							reader.Read();
							conditionRanges = ReadCondition(validation, reader, out conditionIgnoreBlank);
							break;

						case "ranges":
							reader.Read();
							rangesText = reader.Value as string;
							break;

						case "highlightStyle":
							reader.Read();
							ReadHighlightStyle(validation, reader);
							break;
					}
				}
			}

			// A validation with no condition and no range text has nothing to attach to, so it is
			// dropped.
			if (!hasCondition && string.IsNullOrEmpty(rangesText)) {
				return null;
			}

			try {
				// When the condition had no "ranges", the address text is used. Commas become
				// spaces, so "A1:B2, C3" becomes "A1:B2  C3" before it is assigned to
				// RangeAddress.
				if (conditionRanges == null) {
					if (string.IsNullOrEmpty(rangesText))
						return null;

					rangesText = rangesText.Replace(',', ' ');
					if (string.IsNullOrEmpty(rangesText))
						return null;

					validation.RangeAddress = rangesText;
				} else {
					// Condition ranges are kept only when both start coordinates are non-negative
					// and both counts are positive. A range with RowCount 0 or Row -1 is
					// discarded, and an empty result drops the whole validation.
					var validRanges = new RangeList();
					foreach (var item in conditionRanges)
					{
						if (item.Row >= 0 && item.Column >= 0 && item.RowCount > 0 && item.ColumnCount > 0)
						{
							validRanges.Add(item);
						}
					}

					if (validRanges.Count == 0)
						return null;

					validation.Range2 = validRanges;
				}
			} catch (Exception ex) {
				Logger.LogWarning(ex, "Catch Exception when reading json of datavalidation.");
				return null;
			}

			// For List rules a missing "inCellDropdown" key yields false for ShowInputMessage.
			// Other types keep whatever value they had.
			if (validation.Type == ValidationType.List) {
				if (dropdown.HasValue)
					validation.ShowInputMessage = dropdown.Value;
				else
					validation.ShowInputMessage = false;
			}

			// The top-level ignoreBlank wins over the condition's value. If neither is present,
			// the constructor's default stays.
			if (ignoreBlank.HasValue)
				validation.IgnoreBlank = ignoreBlank.Value;
			else if (conditionIgnoreBlank.HasValue)
				validation.IgnoreBlank = conditionIgnoreBlank.Value;

			return validation;
		}

		/// <summary>
		/// Builds a validation for one range from a dictionary that has already been parsed and
		/// adds it to the sheet's rules. A null dictionary adds nothing. Keys are handled in
		/// enumeration order, and boolean keys are cast directly, so a non-bool value there throws
		/// InvalidCastException.
		/// </summary>
		internal void AddValidation(Worksheet3 sheet, CellRange4 range, Dictionary<string, object> properties) {
			if (properties == null)
				return;

			var validation = new DataValidation3();
			validation.Range2 = new RangeList(new List<CellRange4> {range});
			bool? ignoreBlank;
			ignoreBlank = null;
			foreach (var property in properties) {
				switch (property.Key) {
					case "errorStyle":
						validation.ErrorStyle = (ErrorStyle) Convert.ToInt32(property.Value);
						break;

					case "ignoreBlank":
						// The value is only recorded in the local variable. ApplyCondition uses it
						// to skip the condition's ignoreBlank when this key was enumerated before
						// "condition".
						ignoreBlank = (bool) property.Value;
						break;

					case "inCellDropdown":
						validation.ShowInputMessage = !(bool) property.Value;
						break;

					case "showInputMessage":
						validation.InCellDropdown = (bool) property.Value;
						break;

					case "showErrorMessage":
						validation.ShowErrorMessage = (bool) property.Value;
						break;

					case "inputTitle":
						validation.InputTitle = property.Value as string;
						break;

					case "errorTitle":
						validation.ErrorTitle = property.Value as string;
						break;

					case "inputMessage":
						validation.InputMessage = property.Value as string;
						break;

					case "errorMessage":
						validation.ErrorMessage = property.Value as string;
						break;

					case "comparisonOperator":
						validation.Operator = StyleWriter.FromOperatorCode(Convert.ToInt32(property.Value));
						break;

					case "type":
						validation.Type = (ValidationType) Convert.ToInt32(property.Value);
						break;

					case "condition":
						// A "condition" value that is not a Dictionary<string, object> becomes
						// null, and ApplyCondition then does nothing.
						this.ApplyCondition(validation, property.Value as Dictionary<string, object>, ref ignoreBlank);
						break;
				}
			}

			sheet.Shapes2.Rules.Add(validation);
		}

		/// <summary>
		/// Collects every key of the condition object into a dictionary before interpreting it,
		/// because the conType that selects the interpretation may appear after the keys it
		/// governs. Nested item1 and item2 objects and the ranges array are read by StyleWriter
		/// helpers. A repeated key makes Dictionary.Add throw ArgumentException.
		/// </summary>
		private static List<CellRange4> ReadCondition(DataValidation3 validation, Newtonsoft.Json.JsonTextReader reader, out bool? ignoreBlank) {
			List<CellRange4> ranges = null;
			int depth = reader.Depth;
			ignoreBlank = null;
			var condition = new Dictionary<string, object>();
			var item1 = new Dictionary<string, object>();
			var item2 = new Dictionary<string, object>();
			while (reader.Read()) {
				if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth) {
					break;
				}

				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName) {
					var name = reader.Value as string;
					// The reader moves onto the value token before the switch, so the nested
					// helpers start at the opening token of item1, item2 or ranges.
					reader.Read();
					object value = reader.Value;
					switch (name) {
						case "item1":
							StyleWriter.ReadObjectProperties(item1, reader);
							value = item1;
							break;

						case "item2":
							StyleWriter.ReadObjectProperties(item2, reader);
							value = item2;
							break;

						case "ranges":
							ranges = StyleWriter.ReadRanges(reader);
							value = ranges;
							break;
					}

					condition.Add(name, value);
				}
			}

			// An empty condition object returns null without changing the validation's type or
			// formulas.
			if (condition.Count == 0) {
				return null;
			}

			object conditionType = null;
			// conType 0 marks a two-sided rule. Any other number is read as a single comparison. A
			// condition without conType resets the type to None.
			if (condition.TryGetValue("conType", out conditionType)) {
				if (Convert.ToInt32(conditionType) == 0) {
					ReadBetweenCondition(validation, condition);
				} else {
					ReadSingleCondition(validation, condition);
				}
			} else {
				validation.Type = ValidationType.None;
			}

			object ignoreBlankValue = null;
			// The direct cast needs a boolean token. The caller applies this value only when there
			// was no top-level ignoreBlank.
			if (condition.TryGetValue("ignoreBlank", out ignoreBlankValue)) {
				ignoreBlank = (bool) ignoreBlankValue;
			}

			return ranges;
		}

		/// <summary>
		/// The highlight style arrives as a JSON document embedded in a string value, so a second
		/// reader parses that string separately. Fields that are not present keep their previous
		/// values, and the color defaults to "rgb(255, 0, 0)" when none is given.
		/// </summary>
		private static void ReadHighlightStyle(DataValidation3 validation, Newtonsoft.Json.JsonTextReader reader) {
			var json = reader.Value as string;
			validation.Icon = new ColorMarker();
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json))) {
				using (var streamReader = new StreamReader(stream)) {
					if (stream.CanSeek)
						stream.Seek(0, SeekOrigin.Begin);

					using (var styleReader = new Newtonsoft.Json.JsonTextReader(streamReader)) {
						int depth = styleReader.Depth;
						while (styleReader.Read()) {
							if (styleReader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == styleReader.Depth) {
								break;
							}

							if (styleReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName) {
								var position = 0;
								switch (styleReader.Value as string) {
									case "position":
										styleReader.Read();
										// Accepts the position either as a number or as numeric
										// text. Text that does not parse, such as "left", becomes
										// -1 before it is cast to ArrowPosition.
										if (styleReader.Value is string) {
											if (!int.TryParse(styleReader.Value as string, out position))
												position = -1;
										} else
											position = Convert.ToInt32(styleReader.Value);

										validation.IconPosition = (ArrowPosition) position;
										break;

									case "type":
										styleReader.Read();
										validation.IconShape = (HighlightType) Convert.ToInt32(styleReader.Value);
										break;

									case "color":
										styleReader.Read();
										validation.IconColor = styleReader.Value as string;
										break;

									case "image":
										styleReader.Read();
										validation.IconLabel = styleReader.Value as string;
										break;
								}
							}
						}
					}
				}
			}

			if (validation.IconColor == null)
				validation.IconColor = "rgb(255, 0, 0)";
		}

		/// <summary>
		/// A compareType of 1 means Between and any other code means NotBetween, the reverse of
		/// WriteBetweenCondition. Both formula slots are set even when an item is absent, in which
		/// case they are set to null.
		/// </summary>
		private static void ReadBetweenCondition(DataValidation3 validation, Dictionary<string, object> condition) {
			object value1 = null;
			object value2 = null;
			foreach (var property in condition) {
				switch (property.Key) {
					case "compareType":
						validation.Operator = Convert.ToInt32(property.Value) == 1 ? ValidationOperator2.Between : ValidationOperator2.NotBetween;
						break;

					case "item1":
						ReadConditionValue(ref value1, property.Value as Dictionary<string, object>);
						break;

					case "item2":
						ReadConditionValue(ref value2, property.Value as Dictionary<string, object>);
						break;
				}
			}

			validation.SetFormula(FormulaSlot.Formula1, value1);
			validation.SetFormula(FormulaSlot.Formula2, value2);
		}

		/// <summary>
		/// Leaves value unchanged when the item is null or has neither key. When both "expected"
		/// and "formula" are present, the one enumerated last wins.
		/// </summary>
		private static void ReadConditionValue(ref object value, Dictionary<string, object> item) {
			if (item == null)
				return;

			foreach (var property in item) {
				string key = property.Key;
				switch (key) {
					case "expected":
						if (property.Value == null)
							break;
						// Strings that mention "oadate" in any letter case are converted by
						// ParseOADate. A result of -1 means the conversion failed, and the raw
						// string is kept instead.
						if (property.Value is string && ((string) property.Value).ToLowerInvariant().Contains("oadate")) {
							var date = StyleWriter.ParseOADate(property.Value as string);
							if (date != -1) {
								value = date;
								break;
							}
						}

						value = property.Value;
						break;

					// Restores the leading "=" that the writers removed, so "A1*2" becomes
					// "=A1*2". Non-string values are converted with the InvariantFormats.e
					// provider.
					case "formula":
						if (property.Value != null)
							value = "=" + Convert.ToString(property.Value, InvariantFormats.e);

						break;
				}
			}
		}

		/// <summary>
		/// Decodes the compare code using the validation type that has already been read. It stores
		/// the expected or formula value in Formula1, and stores null when neither key is present.
		/// </summary>
		private static void ReadSingleCondition(DataValidation3 validation, Dictionary<string, object> condition) {
			object value = null;
			foreach (var property in condition) {
				switch (property.Key) {
					case "compareType":
						if (validation.Type == ValidationType.Date || validation.Type == ValidationType.Time)
							validation.Operator = StyleWriter.FromOperatorCodeAlt(Convert.ToInt32(property.Value));
						else
							validation.Operator = StyleWriter.FromOperatorCode(Convert.ToInt32(property.Value));

						break;

					case "expected":
						if (property.Value == null)
							break;

						value = property.Value;
						break;

					case "formula":
						if (property.Value != null)
							value = "=" + Convert.ToString(property.Value, InvariantFormats.e);

						break;
				}
			}

			validation.SetFormula(FormulaSlot.Formula1, value);
		}

		/// <summary>
		/// Does the same between/single decision as ReadCondition for an already parsed dictionary.
		/// Indexing "conType" directly means a condition without it throws KeyNotFoundException.
		/// </summary>
		private void ApplyCondition(DataValidation3 validation, Dictionary<string, object> condition, ref bool? ignoreBlank) {
			if (condition == null)
				return;

			if (Convert.ToInt32(condition["conType"]) == 0)
				ReadBetweenCondition(validation, condition);
			else
				ReadSingleCondition(validation, condition);

			object ignoreBlankValue = null;
			// The condition's ignoreBlank applies only when no top-level ignoreBlank has been
			// enumerated before this call.
			if (!ignoreBlank.HasValue && condition.TryGetValue("ignoreBlank", out ignoreBlankValue))
				validation.IgnoreBlank = (bool) ignoreBlankValue;
		}

		/// <summary>
		/// Finds the largest EndRow and EndColumn over every range of every rule, then caps them at
		/// 1000 rows and 200 columns. For example, rules ending at row 1500 and column 30 give
		/// (1000, 30), and a sheet with no rules gives (0, 0). Each rule needs at least one range,
		/// because Max throws InvalidOperationException on an empty sequence.
		/// </summary>
		internal static Tuple<int, int> GetMaxCellBounds(Worksheet3 sheet) {
			var maxRow = 0;
			var maxColumn = 0;
			if (sheet.Shapes2 != null && sheet.Shapes2.Rules != null)
			{
				foreach (var item in sheet.Shapes2.Rules)
				{
					maxRow = Math.Max(maxRow, item.Range2.Max(range => range.EndRow));
					maxColumn = Math.Max(maxColumn, item.Range2.Max(range => range.EndColumn));
				}
			}

			maxRow = Math.Min(maxRow, 1000);
			maxColumn = Math.Min(maxColumn, 200);
			return new Tuple<int, int>(maxRow, maxColumn);
		}

		/// <summary>
		/// Passes no seed range, so the result's ranges come only from the JSON's "ranges" text or
		/// the condition's ranges. The result is null under the same conditions as in
		/// ReadValidation.
		/// </summary>
		internal static DataValidation3 ParseValidation(string json) {
			var reader = new Newtonsoft.Json.JsonTextReader(new StringReader(json));
			return ReadValidation(null, reader);
		}

		internal static string SerializeValidation(DataValidation3 validation) {
			var serializer = new DataValidationSerializer();
			var writer = new StringJsonWriter();
			// Only InvalidFormulaException is wrapped, with the rule's ranges added to the
			// message. Other exceptions from writing pass through unchanged.
			try {
				serializer.WriteValidation(validation, writer);
			} catch (InvalidFormulaException ex) {
				throw new InvalidFormulaException($"The data validation's formula in {validation.Range2} is invalid! [{ex.Message}]");
			}

			return writer.ToString();
		}
	}
}
