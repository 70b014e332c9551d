using System;

using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
    /// <summary>
    /// A UI editor for the alpha property of an ink stroke color.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AlphaTypeEditor : UITypeEditor
    {
        private bool scrolled = false;
        private IWindowsFormsEditorService wfes = null;
        private TrackBar tb = null;

        /// <summary>
        /// Gets the editor style for drop-down combo box.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;

        }		
		
        /// <summary>
        /// Displays the track bar for selecting the value for alpha color in visual studio property grid.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            if (wfes != null)
            {
                // Reset per edit so a scroll from an earlier edit cannot close this drop-down
                // early.
                scrolled = false;
                tb = new TrackBar();
                tb.Minimum = 0;
                tb.Maximum = 255;
                // The value must be a boxed int from 0 to 255, or the cast or setter throws.
                tb.Value = value != null ? (int)value : 255;
                tb.TickFrequency = 10;
                tb.Scroll += new EventHandler(tb_Scroll);
                tb.MouseUp += new MouseEventHandler(tb_MouseUp);
                // DropDownControl blocks until the drop-down closes, so the slider's value is read
                // only after the user is done.
                wfes.DropDownControl(tb);

                value = tb.Value;
                tb.Dispose();
                tb = null;
            }

            // Without the editor service, the value comes back unchanged.
            return value;
        }
		
        void tb_Scroll(object sender, EventArgs e)
        {
            scrolled = true;
        }

        void tb_MouseUp(object sender, MouseEventArgs e)
        {
            // Closes only after a scroll, so a mouse-up from simply clicking the thumb keeps the
            // drop-down open.
            if (scrolled)
            {
                wfes.CloseDropDown();
            }
        }
    }
}
