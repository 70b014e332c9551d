/*
 * Bare Windows Forms control that leaves painting entirely to the base Control and owns only the
 * component container it creates and releases on disposal.
 */
using System.ComponentModel;
using System.Windows.Forms;
namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
	internal class PropertyView : Control
	{
		private IContainer components;

		public PropertyView()
		{
			InitializeComponent();
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
	}
}
