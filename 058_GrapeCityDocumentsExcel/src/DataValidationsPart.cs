/*
 * Writes the worksheet's data validations as one dataValidations element with a dataValidation
 * child for each rule in worksheet.Shapes2.Rules. Nothing is written when the save excludes styles
 * or when the list is null or empty. Sheet-level settings become attributes of the outer element.
 * Each rule writes its enum attributes only when they differ from the defaults Stop, NoControl and
 * Between. Its range and type are always written, and the formulas have their leading "=" removed.
 * A rule's optional icon is serialised as JSON inside a separate part that is not inline.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal class DataValidationsPart : XmlPart
    {
        private readonly Worksheet3 worksheet;
        public DataValidationsPart(Worksheet3 worksheet) : base("dataValidations")
        {
            this.worksheet = worksheet;
        }
        public override void WriteXml(XmlWriterBase writer)
        {
            // The save options are read through the base part's Link rather than through a context
            // passed to the constructor.
            if (!Link.SaveOptions2.IncludeStyles)
            {
                return;
            }

            writer.IsInline = IsVisible;

            var dataValidations = worksheet.Shapes2.Rules;
            if (dataValidations != null && dataValidations.Count > 0)
            {
                writer.WriteStartElement();
                writer.WriteAttribute("n_", "dataValidations");
                // disablePrompts is written whenever IsDirty is not false. xWindow and yWindow are
                // written only for positive values of Order and Version.
                if (worksheet.Shapes2.IsDirty != false)
                {
                    writer.WriteAttribute("disablePrompts", "1");
                }

                if (worksheet.Shapes2.Order > 0)
                {
                    writer.WriteProperty("xWindow", worksheet.Shapes2.Order);
                }

                if (worksheet.Shapes2.Version > 0)
                {
                    writer.WriteProperty("yWindow", worksheet.Shapes2.Version);
                }

                writer.WriteStartPart("c_");
                writer.WriteStartChildren();
                for (int i = 0; i < dataValidations.Count; i++)
                {
                    var dataValidation = dataValidations[i];
                    writer.WriteStartElement();
                    writer.WriteAttribute("n_", "dataValidation");

                    if (dataValidation.ErrorStyle != ErrorStyle.Stop)
                    {
                        writer.WriteAttribute("errorStyle", StringHelper.ToCamelCase(dataValidation.ErrorStyle.ToString()));
                    }
                    if (dataValidation.ImeMode != IMEModeType.NoControl)
                    {
                        writer.WriteAttribute("imeMode", StringHelper.ToCamelCase(dataValidation.ImeMode.ToString()));
                    }

                    if (dataValidation.Operator != ValidationOperator2.Between)
                    {
                        writer.WriteAttribute("operator", StringHelper.ToCamelCase(dataValidation.Operator.ToString()));
                    }
                    // Each boolean flag becomes an attribute with value "1" only when it is true.
                    if (dataValidation.IgnoreBlank)
                    {
                        writer.WriteAttribute("allowBlank", "1");
                    }

                    if (dataValidation.ShowInputMessage)
                    {
                        writer.WriteAttribute("showDropDown", "1");
                    }
                    if (dataValidation.ShowErrorMessage)
                    {
                        writer.WriteAttribute("showErrorMessage", "1");
                    }
                    if (dataValidation.InCellDropdown)
                    {
                        writer.WriteAttribute("showInputMessage", "1");
                    }


                    // Null or empty strings are left out. The error message alone is passed
                    // through XmlHelper.DecodeUnderscoreEscapes before it is written.
                    if (!string.IsNullOrEmpty(dataValidation.ErrorTitle))
                    {
                        writer.WriteAttribute("errorTitle", dataValidation.ErrorTitle);
                    }
                    if (!string.IsNullOrEmpty(dataValidation.ErrorMessage))
                    {
                        writer.WriteAttribute("error", XmlHelper.DecodeUnderscoreEscapes(dataValidation.ErrorMessage));
                    }
                    if (!string.IsNullOrEmpty(dataValidation.InputTitle))
                    {
                        writer.WriteAttribute("promptTitle", dataValidation.InputTitle);
                    }
                    if (!string.IsNullOrEmpty(dataValidation.InputMessage))
                    {
                        writer.WriteAttribute("prompt", dataValidation.InputMessage);
                    }

                    // sqref and type are written for every rule, whatever its other settings.
                    writer.WriteAttribute("sqref", dataValidation.RangeAddress);
                    writer.WriteAttribute("type", StringHelper.ToCamelCase(dataValidation.Type.ToString()));
                    writer.WriteStartPart("c_");
                    writer.WriteStartChildren();
                    // Each formula element is written only when its internal formula is non-null.
                    // One leading "=" is removed, so "=$A$1:$A$5" is written as "$A$1:$A$5".
                    if (dataValidation.Formula1Internal != null)
                    {
                        writer.WriteStartElement();
                        writer.WriteAttribute("n_", "formula1");
                        writer.WriteStartPart("c_");
                        writer.WriteStartChildren();
                        string formula = dataValidation.FormatFormula(FormulaSlot.Formula1, FormulaFormat.General, null, null);
                        if (formula.StartsWith("="))
                        {
                            formula = formula.Substring(1);
                        }
                        writer.WriteValue6(formula);
                        writer.WriteEndChildren();

                        writer.WriteEndElement();
                    }
                    if (dataValidation.Formula2Internal != null)
                    {
                        writer.WriteStartElement();
                        writer.WriteAttribute("n_", "formula2");
                        writer.WriteStartPart("c_");
                        writer.WriteStartChildren();
                        string formula = dataValidation.FormatFormula(FormulaSlot.Formula2, FormulaFormat.General, null, null);
                        if (formula.StartsWith("="))
                        {
                            formula = formula.Substring(1);
                        }
                        writer.WriteValue6(formula);
                        writer.WriteEndChildren();

                        writer.WriteEndElement();
                    }

                    // Closes the formula child list. This happens even when neither formula
                    // exists, which leaves that list empty.
                    writer.WriteEndChildren(); // formulaX

                    // The icon is written only when HasIcon is true and Icon is non-null. Inline
                    // mode is turned off for the lossless part and set to true again for the rest
                    // of the output.
                    if (dataValidation.HasIcon && dataValidation.Icon != null)
                    {
                        writer.IsInline = false;
                        writer.WriteStartPart("lossless");
                        writer.WriteStartElement();
                        writer.WriteAttribute("highlightStyle", dataValidation.Icon.ToJson());
                        writer.WriteEndElement();
                        writer.IsInline = true;
                    }

                    writer.WriteEndElement();
                }
                writer.WriteEndChildren();
                writer.WriteEndElement();
            }
        }
    }
}
