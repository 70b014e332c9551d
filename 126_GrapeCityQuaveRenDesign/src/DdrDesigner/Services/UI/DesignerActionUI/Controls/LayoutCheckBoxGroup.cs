/*
 * Hosts an optional page-break editor and an optional new-section editor for a grouping. The
 * constructor flags decide which ones exist, and they are fixed for the life of the control.
 * InitializeComponent creates and adds only the flagged editors. ResetGrouping later points those
 * same editors at another GroupingWrapper and relies on the same flags to skip the editors that
 * were never created.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Reports;
using GrapeCity.QuaveRen.Design.DdrDesigner.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Picker;
using GrapeCity.QuaveRen.Design.DesignerActions;
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal class LayoutCheckBoxGroup : DesignerActionContainer
	{
		private PageBreakAtEditor _pageBreakAtEditor;
		private readonly bool _includePageBreakEditor;
		private readonly bool _includeNewSection;
		private TypedValueEditor _typedValueNewSection;
		private GroupingWrapper _grouping;

		public LayoutCheckBoxGroup(IServiceProvider serviceProvider, GroupingWrapper grouping, bool includePageBreakEditor, bool includeNewSection) :
			base(serviceProvider)
		{
			// A null grouping becomes an empty GroupingWrapper, so the editors always have a
			// target.
			if (grouping == null)
			{
				grouping = new GroupingWrapper();
			}
			_grouping = grouping;
			_includePageBreakEditor = includePageBreakEditor;
			_includeNewSection = includeNewSection;
			InitializeComponent();
		}

		public void ResetGrouping(GroupingWrapper grouping)
		{
			_grouping = grouping;
			// The flag checks are required because an unflagged editor is null.
			if (_includePageBreakEditor)
			{
				_pageBreakAtEditor.ResetComponent(_grouping);
			}
			if (_includeNewSection)
			{
				_typedValueNewSection.ComponentProperty = ComponentProperty.Create(_grouping, nameof(GroupingWrapper.NewSection));
			}
		}

		/// <summary>
		/// Editors are built before the layout transaction; the container is cleared first so only
		/// the flagged editors remain in it.
		/// </summary>
		private void InitializeComponent()
		{
			if (_includePageBreakEditor)
			{
				_pageBreakAtEditor = new PageBreakAtEditor(ServiceProvider, _grouping);
			}
			if (_includeNewSection)
			{
				_typedValueNewSection = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
					GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.NewSection, _grouping, nameof(GroupingWrapper.NewSection));
			}

			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Clear();
				if (_includePageBreakEditor)
				{
					Controls.Add(_pageBreakAtEditor);
				}
				if (_includeNewSection)
				{
					Controls.Add(_typedValueNewSection);
				}
			}
		}
	}
}
