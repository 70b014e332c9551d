using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Design.Controls
{
	/// <summary>
	/// Drop-down list editor of the font toolbar buttons (ToolStripFontButton): lists the
	/// subclass's DropDownObjects (font names or sizes) and returns the picked one.
	/// </summary>
	internal abstract class BaseFontEditor : UITypeEditor
	{
		protected abstract object[] DropDownObjects { get; }

		/// <summary>Width of the list; zero leaves sizing to the drop-down host.</summary>
		public int Width { get; set; }

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var editorService = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (editorService == null)
				return value;

			var listBox = new ListBox { BorderStyle = BorderStyle.None, Width = Width };
			listBox.Items.AddRange(DropDownObjects ?? new object[0]);
			if (value != null)
				listBox.SelectedIndex = listBox.FindStringExact(value.ToString());
			listBox.Click += (sender, e) => editorService.CloseDropDown();
			listBox.KeyDown += (sender, e) =>
			{
				if (e.KeyCode == Keys.Enter)
					editorService.CloseDropDown();
			};

			editorService.DropDownControl(listBox);
			return listBox.SelectedItem ?? value;
		}
	}
}
