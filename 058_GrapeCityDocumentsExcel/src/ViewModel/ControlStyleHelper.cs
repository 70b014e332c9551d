/*
 * Two helpers that fill a FormFieldModel. One copies name, print and lock flags from a form
 * control and turns Enabled and Visible into the inverse Disabled and Hidden flags. The other sets
 * a white background, black text, a black border 1 wide and font size 11.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal static class ControlStyleHelper
    {
        public static void CopyControlProperties(FormFieldModel model,GrapeCity.Documents.Excel.Forms.IControl control)
        {
            model.Name=control.Name;
            model.Disabled=!control.Enabled;
            model.Printable=control.PrintObject;
            model.Locked=control.Locked;
            model.Hidden=!control.Visible;
        }
        public static void ApplyDefaultStyle(FormFieldModel model)
        {
            model.BackColor=System.Drawing.Color.White;
            model.ForeColor=System.Drawing.Color.Black;
            model.FontSize=11;
            model.BorderColor=System.Drawing.Color.Black;
            model.BorderWidth=1;
        }
    }
}
