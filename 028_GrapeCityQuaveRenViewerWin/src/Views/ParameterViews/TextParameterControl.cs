/*
 * Edits a text parameter in one text box that is two-way bound to the view-model's StringValue.
 * Clipboard shortcuts are handled at the control level and act on the whole text, not on a
 * selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
	/// <summary>
	/// TextParameterControl
	/// </summary>
	[ToolboxItem(false)]
	internal class TextParameterControl : ParameterControlBase, IColorableControl
	{
		private TextBox _tbValue;

		/// <summary>
		/// Creates new TextParameterControl
		/// </summary>
		public TextParameterControl(ParameterViewModel model)
			: base(model)
		{
		}

		/// <summary>
		/// Processes a command key.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Returning true marks the key as handled, so the text box never sees it. Any other
			// key falls through to the base.
			switch (keyData)
			{
				case Keys.Control | Keys.V:
					// Paste replaces all existing text instead of inserting at the caret.
					_tbValue.Text = Clipboard.GetText();
					return true;
				case Keys.Control | Keys.C:
					if (!string.IsNullOrEmpty(_tbValue.Text))
						Clipboard.SetText(_tbValue.Text);
					return true;
				case Keys.Control | Keys.X:
					// Cut copies only non-empty text, but it always clears the box.
					if (!string.IsNullOrEmpty(_tbValue.Text))
						Clipboard.SetText(_tbValue.Text);
					_tbValue.Text = "";
					return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Binds control's content to view-model.
		/// </summary>
		protected override IDisposable BindContentControls(ParameterViewModel model, Panel contentHolder)
		{
			// A plain TextBox is used unless the model reports running inside Visual Studio. A
			// null delegate counts as not running there.
			_tbValue = model.IsRunningInsideVisualStudio?.Invoke() != true ? new TextBox() : new ColorableTextBox();

			_tbValue.Dock = DockStyle.Fill;
			_tbValue.Margin = new Padding(0);

			if (model.MultiLine)
			{
				_tbValue.Multiline = true;
				// Multiline boxes are at least MULTILINE_HEIGHT, 100 pixels, tall and scroll
				// vertically.
				_tbValue.MinimumSize = new Size(_tbValue.Width, MULTILINE_HEIGHT);
				_tbValue.ScrollBars = ScrollBars.Vertical;
			}
			contentHolder.Controls.Add(_tbValue);

			return model.TwoWayBind(_tbValue, m => m.StringValue, (a, b) => a.StringValue = b, new TextBoxAdapter(_tbValue, false));
		}

		/// <summary>
		/// Returns controls appearance elements.
		/// </summary>
		public IEnumerable<ColorableElement> GetElements()
		{
			return _tbValue.GetComponentElements();
		}

		public IEnumerable<IColorableControl> GetChildControls()
		{
			return Enumerable.Empty<IColorableControl>();
		}

		public Action<IColorableControl> ReApplyColors { get; set; }
	}
}
