/*
 * Edits a chart label number format in a NumberFormatEditorDialog. The dialog is seeded either
 * from a label formatter or from the instance's LabelNumberFormat string property. On OK, a
 * returned formatter goes back in the response. A returned string is instead written directly into
 * LabelNumberFormat, and the method returns null rather than a response. Any non-OK result sends
 * back the original value.
 */
using Microsoft.DotNet.DesignTools.Protocol.Endpoints;
using GrapeCity.Win.Spread.Protocol.EndPoints;
using System.ComponentModel;
using System;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Chart;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Handlers
{
    [ExportRequestHandler("FarPoint.Win.Chart.Design.LabelNumberFormatEditor/ShowLabelNumberFormatEditor")]
    internal class ShowLabelNumberFormatEditorHandler : RequestHandler<ShowLabelNumberFormatEditorRequest, ShowLabelNumberFormatEditorResponse>
    {
        public ShowLabelNumberFormatEditorHandler() : base()
        {
        }
        public override ShowLabelNumberFormatEditorResponse HandleRequest(ShowLabelNumberFormatEditorRequest request)
        {
            var instance = request.Instance;
            var value = request.Value;
            object editvalue = null;

            var dlg = new NumberFormatEditorDialog();

            // The formatter path is taken when a value came with the request, or when the instance
            // is an Axis with a LabelFormatter set. For example, a Legend-like non-Axis instance
            // with a null value falls to the string path.
            bool useLabelNumberFormatter = (value != null) || ((instance is Axis) && (((Axis)instance).LabelFormatter != null));
            if (useLabelNumberFormatter)
                dlg.LoadFromNumberFormatter((ILabelFormatter)value);
            else {
                PropertyDescriptor p = TypeDescriptor.GetProperties(instance)["LabelNumberFormat"];
                string text = (string)p.GetValue(instance);
                dlg.LoadFromNumberFormatString(text);
            }

            // Unlike the sibling editors, this dialog is shown with its own ShowDialog instead of
            // UIUtility's helper.
            var dr = dlg.ShowDialog();
            if (dr == DialogResult.OK) {
                object formatterOrText = dlg.FormatterOrText;
                if (useLabelNumberFormatter) {
                    if (formatterOrText is ILabelFormatter) {
                        editvalue = formatterOrText;
                    }
                    else {
                        PropertyDescriptor p = TypeDescriptor.GetProperties(instance)["LabelNumberFormat"];
                        // The string is applied only when the property exists, is typed string,
                        // and the dialog produced a string. The method then returns null whether
                        // or not anything was set.
                        if (p != null && formatterOrText is string && p.PropertyType == typeof(string))
                            p.SetValue(instance, formatterOrText);
                        return null;
                    }
                }
                else {
                    if (formatterOrText is ILabelFormatter) {
                        editvalue = formatterOrText;
                    }
                    else {
                        PropertyDescriptor p = TypeDescriptor.GetProperties(instance)["LabelNumberFormat"];
                        if (p != null && formatterOrText is string && p.PropertyType == typeof(string))
                            p.SetValue(instance, formatterOrText);
                        return null;
                    }
                }
            }
            else
                editvalue = value;
            return new ShowLabelNumberFormatEditorResponse(false, editvalue);
        }
        private void Editor_Shown(object sender, System.EventArgs e)
        {
            Form form = sender as Form;
            form.Shown -= new EventHandler(Editor_Shown);
            form.Activate();
        }
    }
}
