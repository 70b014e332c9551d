/*
 * Hosts an optional page-break editor and an optional NewSection editor for a grouping. Which
 * editors exist is fixed at construction. ResetGrouping rebinds only the editors that were
 * created, so it depends on the same flags.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	/// <summary>
	/// Internal class to manage the layout options for the group expressions dialog panel.
	/// </summary>
	internal class LayoutCheckBoxGroup : DesignerActionContainer
	{
		private PageBreakAtEditor _pageBreakAtEditor;
		private readonly bool _includePageBreakEditor;
		private readonly bool _includeNewSection;
		private TypedValueEditor _typedValueNewSection;

		private GroupingWrapper _grouping;

		public LayoutCheckBoxGroup(
			IServiceProvider serviceProvider,
			GroupingWrapper grouping,
			bool includePageBreakEditor,
			bool includeNewSection) : base(serviceProvider)
		{
			if (grouping == null)
				grouping = new GroupingWrapper();

			_grouping = grouping;
			_includePageBreakEditor = includePageBreakEditor;
			_includeNewSection = includeNewSection;

			InitializeComponent();
		}

		public void ResetGrouping(GroupingWrapper grouping)
		{
			_grouping = grouping;

			if (_includePageBreakEditor) _pageBreakAtEditor.ResetComponent(_grouping);
			if (_includeNewSection) _typedValueNewSection.ComponentProperty = ComponentProperty.Create(_grouping, "NewSection");
		}

		/// <summary>
		/// Controls are cleared and then refilled, page-break editor first, inside a layout
		/// suspension.
		/// </summary>
		private void InitializeComponent()
		{
			if (_includePageBreakEditor) _pageBreakAtEditor = new PageBreakAtEditor(ServiceProvider, _grouping);
			if (_includeNewSection) _typedValueNewSection = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.NewSection, _grouping, "NewSection");
			using (new GrapeCity.QuaveRen.Design.Controls.SuspendLayoutTransaction(this, true))
			{
				Controls.Clear();
				if (_includePageBreakEditor) Controls.Add(_pageBreakAtEditor);
				if (_includeNewSection) Controls.Add(_typedValueNewSection);
			}
		}
	}
}
