/*
 * An owner-drawn ListBox that passes item painting and pick notification to an
 * IDropDownListHandler. A click, or the Enter key routed through OnClick, notifies the handler. It
 * then closes the parent if that parent is a ToolStripDropDown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal class DropDownListBox : ListBox
	{
		private IDropDownListHandler listDraw;

        /// <summary>
		/// Creates an instance of the owner-drawn drop-down list box.
		/// </summary>
		/// <param name="listDraw">Draws the items and is notified when an item is picked.
		/// </param>
		public DropDownListBox(IDropDownListHandler listDraw)
		{
			this.listDraw = listDraw;
			BorderStyle = BorderStyle.None;
			MaximumSize = new Size(130, 150);
		}

		/// <summary>
		/// Hidden from the property grid and from designer serialization. It returns the base
		/// collection unchanged.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new ObjectCollection Items
		{
			get { return base.Items; }
		}

		#region Overridden Methods

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// An index of -1 is skipped. The handler receives only the Selected bit of the draw
			// state, not the full state.
			if (e.Index != -1 && listDraw != null)
			{
				listDraw.DrawItem(e.Graphics, e.Bounds, e.Index,(e.State & DrawItemState.Selected) != 0);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if( e.KeyCode == Keys.Return) 
			{
				OnClick(EventArgs.Empty);
			}
		}
		protected override void OnClick(EventArgs e)
		{
			base.OnClick (e);
			OnPicked(e);
		}
		
		protected virtual void OnPicked(EventArgs e)
		{
			if(listDraw!=null)
				listDraw.Picked();
			if(Parent is ToolStripDropDown)
				((ToolStripDropDown) Parent).Close();
		}
		#endregion Overridden Methods
	}
}
