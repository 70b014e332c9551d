using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// The toolbar's zoom box: shows the current pane's zoom as a percentage, offers the preset
	/// zooms and applies a picked or typed value to the toolbar model.
	/// </summary>
	[ToolboxItem(false)]
	internal class ZoomComboBox : ComboBox
	{
		/// <summary>
		/// Preset zooms, as fractions where 1 is 100%.
		/// </summary>
		private static readonly double[] PresetZooms = { 0.10, 0.25, 0.50, 0.75, 1.00, 1.50, 2.00, 4.00, 8.00 };

		private ToolbarViewModel _model;
		private bool _updatingText;

		public ZoomComboBox()
		{
			DropDownStyle = ComboBoxStyle.DropDown;
			foreach (var zoom in PresetZooms)
				Items.Add(zoom.ToString("p0"));
		}

		/// <summary>
		/// Gets the horizontal resolution of the screen the box is drawn on.
		/// </summary>
		public float DpiX
		{
			get
			{
				using (var graphics = CreateGraphics())
					return graphics.DpiX;
			}
		}

		/// <summary>
		/// Shows the model's zoom and sends the picked or typed zoom back to it. A text the model
		/// can't read leaves the zoom as it was and the model's value is shown again.
		/// </summary>
		public virtual void BindToModel(ToolbarViewModel model)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			_model = model;
			this.Bind(model, m => m.ZoomValue, (box, zoom) => box.ShowZoom(zoom));
			this.Bind(model, m => m.IsUIEnabled, (box, enabled) => box.Enabled = enabled);
		}

		protected override void OnSelectionChangeCommitted(EventArgs e)
		{
			base.OnSelectionChangeCommitted(e);
			if (SelectedIndex >= 0)
				SetZoomFromText((string)Items[SelectedIndex]);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode != Keys.Enter)
				return;
			SetZoomFromText(Text);
			e.Handled = e.SuppressKeyPress = true;
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			// Text typed but not applied gives way to the zoom in force.
			if (_model != null)
				ShowZoom(_model.ZoomValue);
		}

		/// <summary>
		/// Applies a zoom given as text ("150", "150%") through the toolbar model.
		/// </summary>
		protected void SetZoomFromText(string text)
		{
			if (_model == null || _updatingText)
				return;
			_model.ZoomValue = text == null ? null : text.Trim();
			ShowZoom(_model.ZoomValue);
		}

		private void ShowZoom(string zoom)
		{
			_updatingText = true;
			try
			{
				Text = zoom;
			}
			finally
			{
				_updatingText = false;
			}
		}
	}
}
