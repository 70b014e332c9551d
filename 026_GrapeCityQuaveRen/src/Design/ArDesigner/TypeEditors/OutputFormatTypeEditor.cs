/*
 * Opens a modal output-format dialog for one report TextBox or for a selection made up only of
 * TextBoxes. It works out a shared currency culture for the selection and shows it in the dialog
 * together with the current format string. When the user accepts, it writes OutputFormat and
 * CurrencyCulture back to every selected box. With a designer host available, these writes go
 * through property descriptors inside a designer transaction.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Globalization;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    internal sealed class OutputFormatTypeEditor : UITypeEditor
    {
        string resValue = string.Empty;
        IWindowsFormsEditorService edSvc = null;
        #region UITypeEditor Members

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Without an instance to edit, the base style is used, so no dialog button is offered.
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return base.GetEditStyle(context);
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Unrestricted = true)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object val)
        {
            if (context == null || context.Instance == null || provider == null)
            {
                return val;
            }

            edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (edSvc == null)
            {
                return val;
            }

            CultureInfo currPropertyCulture = null;
            TextBox textBox = context.Instance as TextBox;
            List<TextBox> textBoxes = new List<TextBox>();
            if (textBox != null)
            {
                currPropertyCulture = textBox.CurrencyCulture;
                textBoxes.Add(textBox);
            }
            else
            {
                // A multi-selection arrives as an object array. If it is empty, or holds anything
                // other than a TextBox, the value is returned unchanged.
                object[] objects = context.Instance as object[];
                if (objects == null || objects.Length == 0)
                {
                    return val;
                }

                //now we need to be sure that we are processing only textboxes. Otherwise just return.
                for (int i = 0; i < objects.Length; i++)
                {
                    TextBox txt = objects[i] as TextBox;
                    if (txt == null)
                    {
                        return val;
                    }
                    textBoxes.Add(txt);
                }
                currPropertyCulture = textBoxes[0].CurrencyCulture;
                // The shared culture is kept only if every box has the same CurrencyCulture. Any
                // difference clears it, so the dialog opens with no currency culture selected.
                for (int i = 1; i < textBoxes.Count; i++)
                {
                    if (!Object.Equals(textBoxes[i].CurrencyCulture, currPropertyCulture))
                    {
                        currPropertyCulture = null;
                        break;
                    }
                }
            }

            OutputFormatDialog outputFormatDialog = new OutputFormatDialog();
            string outputFormat = val as string;
            if (outputFormat == null)
            {
                currPropertyCulture = null;
            }
            else if (currPropertyCulture != null)
            {
                // A culture whose currency symbol does not appear in the format is not shown. For
                // example, with a culture whose symbol is "¥", "¥#,##0" keeps that culture, while
                // "#,##0" clears it.
                if (!outputFormat.Contains(currPropertyCulture.NumberFormat.CurrencySymbol))
                {
                    currPropertyCulture = null;
                }
            }

            outputFormatDialog.CurrencySymbolCultureString = currPropertyCulture == null ? "" : currPropertyCulture.Name;
            outputFormatDialog.FormatString = outputFormat;
            // Calendar and Culture are passed only for a single TextBox; for a multi-selection
            // they are null.
            outputFormatDialog.Calendar = textBox != null ? textBox.Calendar : null;
            outputFormatDialog.Culture = textBox != null ? textBox.Culture : null;
            if (edSvc.ShowDialog(outputFormatDialog) == System.Windows.Forms.DialogResult.OK)
            {
                val = outputFormatDialog.FormatString;
                // An empty culture string from the dialog means no currency culture and is stored
                // as null.
                currPropertyCulture = string.IsNullOrEmpty(outputFormatDialog.CurrencySymbolCultureString)
                    ? null
                    : CultureInfo.GetCultureInfo(outputFormatDialog.CurrencySymbolCultureString);
                foreach (TextBox txtBox in textBoxes)
                {
                    IDesignerHost host = context.Container as IDesignerHost;
                    if (host != null)
                    {
                        // Setting the values through property descriptors inside a transaction
                        // records them as one undoable designer change per box.
                        using (DesignerTransaction transaction = host.CreateTransaction())
                        {
                            //execute through undoable actions
                            TypeDescriptor.GetProperties(txtBox)["OutputFormat"].SetValue(txtBox, val);
                            TypeDescriptor.GetProperties(txtBox)["CurrencyCulture"].SetValue(txtBox, currPropertyCulture);
                            transaction.Commit();
                        }
                    }
                    else
                    {
                        // Without a host, only the culture is set directly here; the new format
                        // reaches the selection through the value this method returns.
                        txtBox.CurrencyCulture = currPropertyCulture;
                    }
                }
            }
            return val;
        }

        #endregion
    }
}
