using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Chart.Editors
{
	/// <summary>
	/// Base of the chart's enum editors that show each value as a painted sample (Backdrop.GradientEditor,
	/// Backdrop.PatternEditor): the grid cell paints the current value, and the drop-down lists every value of
	/// the enum with its sample. Derived editors paint a sample of value; currentValue is the value being edited.
	/// </summary>
	public abstract class DropDownEditor : UITypeEditor
	{
		protected abstract void PaintValueImpl(object value, object currentValue, System.Drawing.Graphics g, Rectangle bounds);

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			if (e.Value != null)
				PaintValueImpl(e.Value, e.Value, e.Graphics, e.Bounds);
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var editorService = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (editorService == null || value == null || !value.GetType().IsEnum)
				return value;

			using (var list = new ListBox { DrawMode = DrawMode.OwnerDrawFixed, BorderStyle = BorderStyle.None, ItemHeight = 18, IntegralHeight = false })
			{
				foreach (var item in Enum.GetValues(value.GetType()))
					list.Items.Add(item);
				list.SelectedItem = value;
				list.Height = list.ItemHeight * Math.Min(list.Items.Count, 12);
				list.DrawItem += (sender, e) =>
				{
					e.DrawBackground();
					if (e.Index < 0)
						return;
					var item = list.Items[e.Index];
					var sample = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, 30, e.Bounds.Height - 4);
					PaintValueImpl(item, value, e.Graphics, sample);
					e.Graphics.DrawRectangle(SystemPens.WindowText, sample);
					TextRenderer.DrawText(e.Graphics, item.ToString(), e.Font, new Point(sample.Right + 4, e.Bounds.Y + 2), e.ForeColor);
					e.DrawFocusRectangle();
				};
				list.Click += (sender, e) => editorService.CloseDropDown();
				editorService.DropDownControl(list);
				return list.SelectedItem ?? value;
			}
		}
	}
}
