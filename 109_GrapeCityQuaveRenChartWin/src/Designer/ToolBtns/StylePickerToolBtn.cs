/*
 * A drop-down that hosts one StyleEditorControl for picking a named style, and paints the current
 * style name as a toolbar button face. Setting ObjectType and ObjectValue passes them to the
 * hosted control, and OnObjectChanged refreshes the shown name from the last value assigned. When
 * the control reports a new value, the name is stored and StyleChanged is raised with that name's
 * template, unless the name is the custom item. The drop-down then closes.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Win.Styling;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Styling;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	internal sealed class StylePickerToolBtn : ToolStripDropDown, IButtonPainter
	{
		private StyleEditorControl control = new StyleEditorControl();
		private string styleName = string.Empty;
		private Type objectType;
		private object objectValue;

		public StylePickerToolBtn()
		{
			control.BackColor = Color.AliceBlue;
			control.Size = new Size(138, 98);
			control.Value = styleName;
			control.ValueChanged += new EventHandler(ctl_Picked);
			// With AutoSize off and the host sized to the control, the drop-down shows exactly the
			// 138 by 98 editor.
			Items.Add( new ToolStripControlHost(control) { AutoSize = false, Size = control.Size } );
		}

		protected override void OnOpened(EventArgs e)
		{
			base.OnOpened(e);
			control.Focus();
		}

		public Type ObjectType
		{
			get { return objectType; }
			set
			{
				objectType = value;
				((StyleEditorControl)((ToolStripControlHost)Items[0]).Control).Type = value;
			}
		}

		public object ObjectValue
		{
			// Reads from the hosted control rather than the objectValue field, which only records
			// what was last assigned here.
			get { return ((StyleEditorControl)((ToolStripControlHost)Items[0]).Control).ObjectValue; }
			set
			{
				objectValue = value;
				((StyleEditorControl)((ToolStripControlHost)Items[0]).Control).ObjectValue = value;
			}
		}

		public object SelectedStyleTemplate
		{
			get { return StyleManager.GetValue(ObjectType, styleName); }
		}

		public void OnObjectChanged()
		{
			styleName = StyleManager.GetName(objectValue, null);
		}

		void IButtonPainter.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			int PenWidthH = 0;
			int PenWidthV = -1;
			int DrawOffsetH = -3;
			int DrawOffsetV = 0;
			// These steps shrink the height by 2 and shift the area left 3 while widening it 3;
			// for example, bounds (10,5,40,20) become (7,6,43,18).
			bounds.Inflate(PenWidthH, PenWidthV);
			bounds.Offset(DrawOffsetH, DrawOffsetV);
			int DrawWidth = bounds.Width + 3;
			bounds.Width = DrawWidth;

			g.FillRectangle(SystemBrushes.Window, bounds);
			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Near;
			sf.LineAlignment = StringAlignment.Center;
			sf.FormatFlags = StringFormatFlags.NoWrap;
			g.DrawString(styleName, this.Font, SystemBrushes.ControlText, bounds, sf);

			Rectangle r = bounds;
			// The outline runs 12 pixels past the text area.
			r.Width += 12;
			g.DrawRectangle(new Pen(SystemColors.Window), r);

			if (!enabled)
				HatchPainter.FillHatch(g, bounds);
		}

		private void ctl_Picked(object sender, EventArgs e)
		{
			StyleEditorControl ctl = sender as StyleEditorControl;
			if (ctl != null)
			{
				if (ctl.Value != null)
				{
					styleName = ctl.Value;
					if (StyleChanged != null && styleName != StyleManager.ItemCustom)
						StyleChanged(this, StyleManager.GetValue(ObjectType, styleName));
				}
				// The drop-down closes even when the control's value is null.
				if (ctl.Parent is ToolStripDropDown)
					((ToolStripDropDown)ctl.Parent).Close();
			}
		}

		public StyleChangedHandler StyleChanged;
	}
}
