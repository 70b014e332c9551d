/*
 * Edits the layout options of whichever banded-list group the owning groups page has selected:
 * page breaks, whether the group has a header or footer, repeat and print-at-bottom settings, new
 * section, keep-together and orphan prevention. The constructor builds the controls and subscribes
 * to the owner's selection event. Each selection change runs UpdateUi, which binds the editors to
 * the selected group's header, footer and group, or disables and resets them when nothing is
 * selected. Layout is computed in DoLayout and cached until OnLayout clears the cache.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
	using GroupingWrapper = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.GroupingWrapper;
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Controls;
	using Resources;
	using Services.Infrastructure;
	using Services.UI.DesignerActionUI.Controls;
	using ReportViewerWinForms.UI;

	/// <summary>
	/// Grouping layout page of the SmartPanel control.
	/// </summary>
	internal class BandedListGroupsLayoutPage : BandedListPageBase, ILayoutElement
	{
		/// <summary>
		/// Supplies the selected group and its index, and raises the event that triggers a refresh.
		/// </summary>
		private readonly BandedListGroupsPageBase _owner;
		/// <summary>
		/// Snapshot of the owner's selection, taken in UpdateUi. When it is null, the checkbox
		/// handlers do not write anything.
		/// </summary>
		private DesignBandedListGroup _activeGroup;
		private CheckBoxEx _checkboxIncludeGroupFooter;
		private CheckBoxEx _checkboxIncludeGroupHeader;
		/// <summary>
		/// Size.Empty means the layout must be recomputed on the next call to DoLayout.
		/// </summary>
		private Size _cachedLayoutSize = Size.Empty;
		/// <summary>
		/// DoLayout does nothing until this is set, so layout requests raised while the controls
		/// are still being created do not position a partial set.
		/// </summary>
		private bool _isInitialized;
		private PageBreakAtEditor _pageBreakAtEditor;
		/// <summary>
		/// Set by UpdateUi while it writes checkbox states. Only OnIncludeGroupCheckedChanged
		/// checks it.
		/// </summary>
		private bool _suspendEvents;
		private TypedValueEditor _typedValueNewSection;
		private CheckBoxEx _keepTogether;
		private CheckBoxEx _preventOrphanedHeader, _preventOrphanedFooter;
		private TypedValueEditor _typedValueRepeatGroupFooter;
		private TypedValueEditor _typedValueRepeatGroupHeader;
		private TypedValueEditor _typedValuePrintAtBottomFooter;

		public BandedListGroupsLayoutPage(BandedListDesigner bandedListDesigner, BandedListGroupsPageBase owner) : base(bandedListDesigner, "GroupLayout_Panel")
		{
			// Must be assigned before InitializeComponent, which subscribes to the owner's event
			// and calls UpdateUi, and UpdateUi reads the owner's selection.
			_owner = owner;
			InitializeComponent();
		}

		/// <summary>
		/// Returns the desired size of the container (can be smaller or greater than available size).
		/// </summary>
		/// <param name="availableSize">The actual size of the container</param>
		/// <returns></returns>
		public Size GetDesiredSize(Size availableSize)
		{
			// Returns the cached size without positioning controls again when the cache is filled.
			// Before initialization it returns Size.Empty.
			return DoLayout();
		}

		/// <summary>
		/// Editors start bound to new HeaderFooterBand and GroupWrapper objects. _activeGroup is
		/// still null here, so the initial Checked values are all false. The UpdateUi call at the
		/// end loads the real selection.
		/// </summary>
		private void InitializeComponent()
		{
			_isInitialized = false;
			_pageBreakAtEditor = new PageBreakAtEditor(ServiceProvider, new GroupingWrapper());
			_typedValueRepeatGroupHeader = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, BandedListSmartPanel.RepeatGroupHeaderBand, new HeaderFooterBand(BandType.HeaderBand, this.BandedListComponent), "RepeatOnNewPage");
			_typedValueRepeatGroupFooter = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, BandedListSmartPanel.RepeatGroupFooterBand, new HeaderFooterBand(BandType.FooterBand, this.BandedListComponent), "RepeatOnNewPage");
			_typedValuePrintAtBottomFooter = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, BandedListSmartPanel.PrintAtBottomFooter, new HeaderFooterBand(BandType.FooterBand, this.BandedListComponent), "PrintAtBottom");

			_checkboxIncludeGroupHeader = new CheckBoxEx(ServiceProvider);
			_checkboxIncludeGroupFooter = new CheckBoxEx(ServiceProvider);
			_typedValueNewSection = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.NewSection, new GroupWrapper(this.BandedListComponent), "NewSection");
			_keepTogether = new CheckBoxEx(ServiceProvider);
			_preventOrphanedHeader = new CheckBoxEx(ServiceProvider);
			_preventOrphanedFooter = new CheckBoxEx(ServiceProvider);

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_checkboxIncludeGroupHeader.Checked = _activeGroup?.Header != null;
				_checkboxIncludeGroupHeader.Text = BandedListSmartPanel.IncludeGroupHeaderBand;
				_checkboxIncludeGroupHeader.CheckedChanged += OnIncludeGroupCheckedChanged;
				_checkboxIncludeGroupHeader.Visible = true;

				_checkboxIncludeGroupFooter.Checked = _activeGroup?.Footer != null;
				_checkboxIncludeGroupFooter.Text = BandedListSmartPanel.IncludeGroupFooterBand;
				_checkboxIncludeGroupFooter.CheckedChanged += OnIncludeGroupCheckedChanged;
				_checkboxIncludeGroupFooter.Visible = true;

				_typedValueRepeatGroupHeader.ValueChanged += OnRepeatGroupChanged;
				_typedValueRepeatGroupFooter.ValueChanged += OnRepeatGroupChanged;
				_typedValuePrintAtBottomFooter.ValueChanged += PrintAtBottomChanged;
				
				_keepTogether.Checked = _activeGroup?.KeepTogether == true;
				_keepTogether.Text = CommonSmartPanel.KeepTogether;
				_keepTogether.CheckedChanged += KeepTogetherCheckedChanged;

				_preventOrphanedHeader.Checked = _activeGroup?.PreventOrphanedHeader == true;
				_preventOrphanedHeader.Text = CommonSmartPanel.PreventOrphanedHeader;
				_preventOrphanedHeader.CheckedChanged += PreventOrphanedHeaderChanged;

				_preventOrphanedFooter.Checked = _activeGroup?.PreventOrphanedFooter == true;
				_preventOrphanedFooter.Text = CommonSmartPanel.PreventOrphanedFooter;
				_preventOrphanedFooter.CheckedChanged += PreventOrphanedFooterChanged;

				Controls.Add(_pageBreakAtEditor);
				Controls.Add(_checkboxIncludeGroupHeader);
				Controls.Add(_checkboxIncludeGroupFooter);
				Controls.Add(_typedValueRepeatGroupHeader);
				Controls.Add(_typedValueRepeatGroupFooter);
				Controls.Add(_typedValuePrintAtBottomFooter);
				Controls.Add(_preventOrphanedHeader);
				Controls.Add(_preventOrphanedFooter);
				Controls.Add(_typedValueNewSection);
				Controls.Add(_keepTogether);

				_owner.SelectedBandedListGroupChanged += OnSelectedBandedListGroupChanged;
			}

			UpdateUi();

			_isInitialized = true;
		}

		private void OnSelectedBandedListGroupChanged(object sender, EventArgs e)
		{
			// Rebinds the editors to the new selection, then asks the component to update and
			// notify.
			UpdateUi();
			BandedListComponent.UpdateCustomReportItemAndNotify();
		}
		
		private void OnRepeatGroupChanged(object sender, EventArgs e)
		{
			// Both repeat editors share this handler.
			if (sender == _typedValueRepeatGroupHeader || sender == _typedValueRepeatGroupFooter)
			{
				RaiseComponentChanged();
			}
		}

		private void PrintAtBottomChanged(object sender, EventArgs e)
		{
			if (sender == _typedValuePrintAtBottomFooter)
			{
				RaiseComponentChanged();
			}
		}

		/// <summary>
		/// Show or hide header/footer when checkbox state is changed in the UI.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnIncludeGroupCheckedChanged(object sender, EventArgs e)
		{
			// Skips checkbox changes made by UpdateUi or ClearControls. Otherwise a programmatic
			// change would run the toggle command and add or remove a band.
			if (_suspendEvents)
			{
				return;
			}

			if (sender == _checkboxIncludeGroupHeader)
			{
				var index = _owner.SelectedBandedListGroupIndex;
				// A negative index means no group is selected, so no command runs.
				if (index < 0)
				{
					return;
				}
				// Toggles the header band of the group at this index. UpdateUi then reloads the
				// group so the header-dependent editors are enabled or disabled to match.
				Properties.ExecuteCommand(DdrCommands.ToggleBandedListHeader, new[] { index }, out var _);
				UpdateUi();
				return;
			}
			if (sender == _checkboxIncludeGroupFooter)
			{
				var index = _owner.SelectedBandedListGroupIndex;
				if (index < 0)
				{
					return;
				}
				Properties.ExecuteCommand(DdrCommands.ToggleBandedListFooter, new[] { index }, out var _);
				UpdateUi();
				return;
			}
		}

		/// <summary>
		/// Update KeepTogether property when checkbox state change in the UI.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void KeepTogetherCheckedChanged(object sender, EventArgs e)
		{
			// With no selected group the change is ignored. UpdateUi sets this checkbox from the
			// group, so the handler writes the same value back.
			if (_activeGroup != null)
			{
				_activeGroup.KeepTogether = _keepTogether.Checked;
			}
		}

		/// <summary>
		/// Update PreventOrphanedHeader property when checkbox state change in the UI.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PreventOrphanedHeaderChanged(object sender, EventArgs e)
		{
			if (_activeGroup != null)
			{
				_activeGroup.PreventOrphanedHeader = _preventOrphanedHeader.Checked;
			}
		}

		/// <summary>
		/// Update PreventOrphanedFooter property when checkbox state change in the UI.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PreventOrphanedFooterChanged(object sender, EventArgs e)
		{
			if (_activeGroup != null)
			{
				_activeGroup.PreventOrphanedFooter = _preventOrphanedFooter.Checked;
			}
		}

		/// <summary>
		/// Update the editors in the UI for the selected group.
		/// </summary>
		private void UpdateUi()
		{
			// Read again on every refresh, so after a toggle command the snapshot reflects the
			// group's new header and footer.
			_activeGroup = _owner.SelectedBandedListGroup;
			_suspendEvents = true;
			try
			{
				var groupSelected = _activeGroup != null;
				// Enables every editor first. The header and footer branches below then disable
				// the editors whose band is missing, so this call must come before them.
				SetEnabledState(groupSelected);
				if (!groupSelected)
				{
					ClearControls();
					return;
				}

				// Points the page-break editor at the selected group's Group object.
				_pageBreakAtEditor.ResetComponent(_activeGroup.Group);

				_checkboxIncludeGroupHeader.Checked = _activeGroup.Header != null;
				_checkboxIncludeGroupFooter.Checked = _activeGroup.Footer != null;
				
				if (_activeGroup.Header != null)
				{
					_typedValueRepeatGroupHeader.Enabled = true;
					// Binds the editor to the real header band's RepeatOnNewPage property.
					_typedValueRepeatGroupHeader.ComponentProperty = ComponentProperty.Create(_activeGroup.Header, "RepeatOnNewPage");
					_preventOrphanedHeader.Enabled = true;
				}
				else
				{
					// With no header, the editor keeps its previous binding but is disabled.
					_typedValueRepeatGroupHeader.Enabled = false;
					_preventOrphanedHeader.Enabled = false;
				}

				if (_activeGroup.Footer != null)
				{
					_typedValueRepeatGroupFooter.Enabled = true;
					_typedValueRepeatGroupFooter.ComponentProperty = ComponentProperty.Create(_activeGroup.Footer, "RepeatOnNewPage");

					_typedValuePrintAtBottomFooter.Enabled = true;
					_typedValuePrintAtBottomFooter.ComponentProperty = ComponentProperty.Create(_activeGroup.Footer, "PrintAtBottom");

					_preventOrphanedFooter.Enabled = true;
				}
				else
				{
					_typedValueRepeatGroupFooter.Enabled = false;
					_typedValuePrintAtBottomFooter.Enabled = false;
					_preventOrphanedFooter.Enabled = false;
				}
				// NewSection stays editable whether or not the group has bands.
				_typedValueNewSection.ComponentProperty = ComponentProperty.Create(_activeGroup.Group, "NewSection");
				
				_keepTogether.Checked = _activeGroup.KeepTogether;
				_preventOrphanedHeader.Checked = _activeGroup.PreventOrphanedHeader;
				_preventOrphanedFooter.Checked = _activeGroup.PreventOrphanedFooter;
			}
			finally
			{
				// Clears the flag even after the early return for an empty selection.
				_suspendEvents = false;
			}
		}
		
		private void SetEnabledState(bool enabled)
		{
			_pageBreakAtEditor.Enabled = enabled;
			_typedValueRepeatGroupHeader.Enabled = enabled;
			_typedValueRepeatGroupFooter.Enabled = enabled;
			_typedValuePrintAtBottomFooter.Enabled = enabled;
			_checkboxIncludeGroupHeader.Enabled = enabled;
			_checkboxIncludeGroupFooter.Enabled = enabled;
			_typedValueNewSection.Enabled = enabled;
			_keepTogether.Enabled = enabled;
			_preventOrphanedHeader.Enabled = enabled;
			_preventOrphanedFooter.Enabled = enabled;
		}

		private void ClearControls()
		{
			// Rebinds the editors to new placeholder objects built from BandedListComponent,
			// matching the bindings set in InitializeComponent.
			_pageBreakAtEditor.ResetComponent(new GroupWrapper(this.BandedListComponent));
			_typedValueRepeatGroupHeader.ComponentProperty = ComponentProperty.Create(new HeaderFooterBand(BandType.HeaderBand, this.BandedListComponent), "RepeatOnNewPage");
			_typedValueRepeatGroupFooter.ComponentProperty = ComponentProperty.Create(new HeaderFooterBand(BandType.FooterBand, this.BandedListComponent), "RepeatOnNewPage");
			_typedValuePrintAtBottomFooter.ComponentProperty = ComponentProperty.Create(new HeaderFooterBand(BandType.FooterBand, this.BandedListComponent), "PrintAtBottom");
			_typedValueNewSection.ComponentProperty = ComponentProperty.Create(new GroupWrapper(this.BandedListComponent), "NewSection");
			
			_checkboxIncludeGroupHeader.Checked = false;
			_checkboxIncludeGroupFooter.Checked = false;
			_keepTogether.Checked = false;
			_preventOrphanedHeader.Checked = false;
			_preventOrphanedFooter.Checked = false;
		}

		protected override void Dispose(bool disposing)
		{
			// Nulling the field makes a repeated Dispose call skip this editor.
			if (disposing && _pageBreakAtEditor != null)
			{
				_pageBreakAtEditor.Dispose();
				_pageBreakAtEditor = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Reset the cache so that next call to DoLayout method updates the layout in the UI.
		/// </summary>
		/// <param name="levent"></param>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// Clears the cache so that DoLayout recomputes instead of returning the old size.
			_cachedLayoutSize = Size.Empty;
			DoLayout();
		}

		/// <summary>
		/// Position the controls of this tabpage in the UI.
		/// </summary>
		/// <returns>Returns the layout size.</returns>
		private Size DoLayout()
		{
			// Each half-width cell is (ClientSize.Width − indention) / 2 − gutter / 2. For
			// example, width 300, indention 10 and gutter 8 give 145 − 4 = 141. The header
			// checkbox then sits at x 10, and the footer checkbox at 10 + 141 + 8 = 159, ending at
			// 300.
			if (_isInitialized && _cachedLayoutSize.IsEmpty)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					var indention = LayoutUtils.GetIndention(ControlRendering, _pageBreakAtEditor);
					int contentWidth = ClientSize.Width;
					var gap = LayoutUtils.GetGap(ControlRendering, _pageBreakAtEditor, _checkboxIncludeGroupHeader);
					var top = _pageBreakAtEditor.Bottom + gap;

					var gutter = LayoutUtils.GetGutter(ControlRendering, _checkboxIncludeGroupHeader, _checkboxIncludeGroupFooter);
					var cell = (ClientSize.Width - indention) / 2 - gutter / 2;
					// The height argument is ignored because BoundsSpecified omits Height, so each
					// control keeps its own height.
					_checkboxIncludeGroupHeader.SetBounds(indention, top, cell, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					_checkboxIncludeGroupFooter.SetBounds(_checkboxIncludeGroupHeader.Right + gutter, top, cell, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					gutter = LayoutUtils.GetGutter(ControlRendering, _typedValueRepeatGroupHeader, _typedValueRepeatGroupFooter);
					// The indention and gap are recomputed relative to the checkbox row, so the
					// repeat editors may be indented differently from the checkboxes.
					indention = LayoutUtils.GetIndention(ControlRendering, _checkboxIncludeGroupHeader);
					gap = LayoutUtils.GetGap(ControlRendering, _checkboxIncludeGroupHeader, _typedValueRepeatGroupHeader);
					top = _checkboxIncludeGroupHeader.Bottom + gap;
					
					_typedValueRepeatGroupHeader.SetBounds(indention, top, cell, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					_typedValueRepeatGroupFooter.SetBounds(_typedValueRepeatGroupHeader.Right + gutter, top, cell, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					// NewSection and KeepTogether share the next row with no gap. KeepTogether is
					// aligned with the footer column.
					top = _typedValueRepeatGroupFooter.Bottom;
					_typedValueNewSection.SetBounds(indention, top, cell, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					_keepTogether.SetBounds(_typedValueRepeatGroupFooter.Left, top, cell, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					// Takes the larger bottom so that the next row clears the taller of the two
					// controls.
					top = Math.Max(_typedValueNewSection.Bottom, _keepTogether.Bottom);
					// The orphan checkboxes span the full width minus the indention and the
					// gutter, not a half cell.
					_preventOrphanedHeader.SetBounds(indention, top, ClientSize.Width - indention - gutter, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					top = _preventOrphanedHeader.Bottom;
					_preventOrphanedFooter.SetBounds(indention, top, ClientSize.Width - indention - gutter, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					top = _preventOrphanedFooter.Bottom;
					_typedValuePrintAtBottomFooter.SetBounds(indention, top, cell, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					top = _typedValuePrintAtBottomFooter.Bottom;

					// Width is the page's current width. Height is the bottom of the last control,
					// so GetDesiredSize reports the content height whatever size is available.
					_cachedLayoutSize = new Size(Width, top);
				}
			}
			return _cachedLayoutSize;
		}
	}
}
