using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	/// <summary>
	/// This type editor lets the user pick an alpha value (0-255) with a drop-down track bar.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class AlphaTypeEditor : UITypeEditor
	{
		private bool scrolled;
		private IWindowsFormsEditorService wfes;
		private TrackBar tb;

		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Without the editor service the value is returned unchanged.
		/// </summary>
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			wfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

			if (wfes != null)
			{
				scrolled = false;

				//Create the track bar that will be shown in the drop down area
				tb = new TrackBar();
				tb.Minimum = 0;
				tb.Maximum = 255;
				// A null value starts at 255, the fully opaque end of the range.
				tb.Value = (value == null) ? 255 : (int)value;
				tb.TickFrequency = 10;

				//Add several event handlers.
				tb.Scroll += new EventHandler(tb_Scroll);
				tb.MouseUp += new MouseEventHandler(tb_MouseUp);

				// Blocks until the drop-down closes; the track bar value at that point becomes the
				// result.
				wfes.DropDownControl(tb);
				value = tb.Value;

				//Clean up
				tb.Dispose();
				tb = null;
			}

			return value;//return the selected alpha value
		}

		private void tb_Scroll(object sender, EventArgs e)
		{
			scrolled = true;
		}

		private void tb_MouseUp(object sender, MouseEventArgs e)
		{
			// Closes only after a drag or scroll, so a plain click does not dismiss the slider
			// before a change is made.
			if (scrolled)
				wfes.CloseDropDown();
		}
	}
}
