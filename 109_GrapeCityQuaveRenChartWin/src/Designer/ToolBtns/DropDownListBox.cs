/*
 * A borderless list box, shown inside a toolbar drop-down, that hands item painting to an
 * IDropDownPicker and treats a click or an Enter press as a pick. On a pick it notifies the picker
 * first, then closes the parent ToolStripDropDown if there is one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	///<summary>为ToolBtn的ToolDropDown作承载之用)</summary>
	///<remarks>在.Net提供的下拉菜单中进行操作时(如某个按钮),下拉菜单将被立即释放.所以作为泛用的工具栏控件,工具图标的菜单需要这样的一个支持控件.</remarks>
	class DropDownListBox : ListBox
	{
		private IDropDownPicker listDraw;

		public DropDownListBox(IDropDownPicker listDraw)
		{
			this.listDraw = listDraw;
			this.BorderStyle = BorderStyle.None;
			// Caps the size at 130x150 device-independent pixels, scaled for the display.
			this.MaximumSize = ScaleHelper.ScaleSizeFromDips(new Size(130, 150));
		}

		#region Items显示修改
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public new ObjectCollection Items
		{
			get { return base.Items; }
		}
		#endregion

		/// <summary> 把操作交由IDropDownPicker的实作体来处理 </summary>
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// This runs at most once, and it skips index -1, which arrives when there is no item
			// to draw.
			for (var i = e.Index; i != -1; i = -1)
			{
				if (this.listDraw == null)
					break;

				listDraw.DrawItem(e.Graphics, e.Bounds, e.Index, (e.State & DrawItemState.Selected) != 0);
			}
		}

		#region 回车键代替鼠标菜单上的的单击
		/// <summary> 回车键代替鼠标菜单上的的单击 </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Enter)
			{
				// Keyboard picks take the same path as mouse clicks.
				OnClick(EventArgs.Empty);
			}
		}
		#endregion

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			OnPicked(e);
		}

		/// <summary> 【挑选完成】后不忘关闭掉Parent </summary>
		/// <remarks>标示一个时序点,表明菜单上有项目被选择了</remarks>
		protected virtual void OnPicked(EventArgs e)
		{
			for (var i = this.listDraw; i != null; i = null)
				listDraw.Picked();

			// This acts as an if, and break ends it after a single Close.
			for (; Parent is ToolStripDropDown; )
			{
				((ToolStripDropDown) Parent).Close();
				break;
			}

		}
	}
}
