/*
 * Opens a modal dialog in the property grid that edits a holiday-style collection together with
 * the calendar's list of active style names. OK commits both values; any other result returns the
 * original value.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    /// <summary>
    /// The HolidayEditor provides an editor to modify the collection of HolidayStyle objects.
    /// </summary>
    internal class HolidayEditor : UITypeEditor
    {
        /// <summary>
        /// Returns the editing style of the Edit method.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal means the grid shows a button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }
        
        /// <summary>
        /// Display the HolidayEditorForm.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The edited object must be a DropDownCalendar; otherwise calendar is null and the
            // read on the line seeding the form's active styles throws.
            DropDownCalendar calendar = context.Instance as DropDownCalendar;
            using (HolidayEditorForm frm = new HolidayEditorForm())
            {
                frm.HolidayStyles = value as HolidayStyleCollection;
                frm.ActiveHolidayStyles = calendar.ActiveHolidayStyles;
                IWindowsFormsEditorService editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                DialogResult result = DialogResult.Cancel;
                // Inside a designer host the editor service owns the dialog; otherwise it falls
                // back to a plain ShowDialog.
                if (editorService != null)
                {
                    result = editorService.ShowDialog(frm);
                }
                else
                {
                    result = frm.ShowDialog();
                }
                if (result == DialogResult.OK)
                {
                    // Active style names are written straight to the calendar, while the
                    // collection goes back through the return value.
                    calendar.ActiveHolidayStyles = frm.ActiveHolidayStyles;
                    return frm.HolidayStyles;
                }
                else
                {
                    // Returning the incoming value unchanged tells the grid that nothing was
                    // edited.
                    return value;
                }
            }
        }
    }
}
