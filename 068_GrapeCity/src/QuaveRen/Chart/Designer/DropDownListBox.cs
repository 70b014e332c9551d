/*
 * A list box that hands item painting and the pick notification to its IListDraw owner. Return
 * acts like a click. A click reports the pick and then closes the ToolStripDropDown that contains
 * the list.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	internal class DropDownListBox : ListBox
	{
		IListDraw listDraw;

		public DropDownListBox(IListDraw listDraw)
		{
			this.listDraw = listDraw;
			BorderStyle = BorderStyle.None;
			// Caps the list at 130 by 150 pixels, whatever size the owner asks for.
			MaximumSize = new Size(130,150);
		}

		/// <summary>
		/// Hidden from the designer and from serialization, so items are only filled in code.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		new public ObjectCollection Items {
			get {
				return base.Items;
			}
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			//the following prevents initial items drawing when listbox being intialized
			//in contrast to base.Items.Count == 0, which is faster
			if (e.Index != -1 && null != listDraw)
				listDraw.DrawItem(e.Graphics, e.Bounds, e.Index, (e.State & DrawItemState.Selected) != 0);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);
			if (e.KeyCode == Keys.Return)
				OnClick(EventArgs.Empty);
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick (e);
			OnPicked(e);
		}

		/// <summary>
		/// The owner is told first, so it can read SelectedIndex before the parent drop-down
		/// closes.
		/// </summary>
		protected virtual void OnPicked(EventArgs e)
		{
			if (this.listDraw != null)
				this.listDraw.Picked();
			if (this.Parent is ToolStripDropDown)
				((ToolStripDropDown)this.Parent).Close();
		}
	}
}
