/*
 * Groups the smart panel editors for a component's name, Tag, Visible and Enabled properties. The
 * name and Tag editors always appear. Constructor flags decide whether Visible and Enabled are
 * shown, and both default to true. When both are shown, layout puts them side by side in one row.
 */
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
	internal sealed class NameVisibilityTagEnabledEditor : SmartPanelControlGroupingBase
	{
		ReportItemNameEditor _reportItemNameEditor;
		TypedValueEditor _tagEditor;
		TypedValueEditor _visibleEditor;
		TypedValueEditor _enabledEditor;

		private readonly bool _showEnabled;
		private readonly bool _showVisible;


		//resources use CommonSmartPanel.Visible, CommonSmartPanel.EnabledText, CommonSmartPanel.Tag
		public NameVisibilityTagEnabledEditor(System.IServiceProvider serviceProvider, IComponent component)
			: this(serviceProvider, component, true, true)
		{
		}

		public NameVisibilityTagEnabledEditor(System.IServiceProvider serviceProvider, IComponent component, bool showEnabled)
			: this(serviceProvider, component, showEnabled, true)
		{
		}

		public NameVisibilityTagEnabledEditor(System.IServiceProvider serviceProvider, IComponent component, bool showEnabled, bool showVisible)
			: base(serviceProvider, component)
		{
			_showEnabled = showEnabled;
			_showVisible = showVisible;
			InitializeComponent();
		}

		/// <summary>
		/// The Visible editor is always created but added to Controls only when _showVisible is
		/// set. The Enabled editor is created only when it is shown.
		/// </summary>
		private void InitializeComponent()
		{
			_reportItemNameEditor = new ReportItemNameEditor(ServiceProvider, _component as IComponent);
			_tagEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Tag, _component, "Tag");
			_visibleEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.Visible, _component, "Visible");

			if (_showEnabled)
				_enabledEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.EnabledText, _component, "Enabled");

			Controls.Add(_reportItemNameEditor);
			Controls.Add(_tagEditor);
			if (_showVisible)
			{
				Controls.Add(_visibleEditor);
			}

			if (_showEnabled)
				Controls.Add(_enabledEditor);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			DoLayout();
		}

		private void DoLayout()
		{
			// Only the case with both editors shown needs arranging; otherwise the base layout is
			// left as it is.
			if (!_showEnabled || !_showVisible)
				return;
			var gutter = LayoutUtils.GetGutter(ControlRendering, _visibleEditor, _enabledEditor);
			// With Width 300 and gutter 10, each editor is 300/2 - 10/2 = 145 wide, and Enabled
			// starts 10 pixels to the right of Visible.
			var width = Width / 2 - gutter / 2;
			_visibleEditor.Width = width;
			_enabledEditor.Width = width;
			_enabledEditor.Top = _visibleEditor.Top;
			_enabledEditor.Left = _visibleEditor.Right + gutter;
		}
	}
}
