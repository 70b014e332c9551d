/*
 * Edits the layout options of the table group selected in the owner page: page breaks, whether a
 * header and footer are included, header and footer repetition, new section, keep-together and
 * orphaned-footer prevention. InitializeComponent builds the editors, wires their events and
 * subscribes to the owner's SelectedTableGroupChanged. Each selection change runs UpdateUi, which
 * rebinds the editors to the new group, or for detail grouping to a wrapper around the table's
 * detail grouping. Header and footer toggles go through designer commands keyed by the owner's
 * selected index, while keep-together and orphaned-footer are written straight to the active
 * group. DoLayout positions the controls and caches the resulting size until the next OnLayout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel;
using GrapeCity.QuaveRen.PageReportModel;
using Res = GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
	internal class TableGroupsLayoutPage : TablePageBase, ILayoutElement
	{
		#region Private fileds

		/// <summary>
		/// Result of the last DoLayout pass; Size.Empty marks it stale, and OnLayout resets it so
		/// the next call recomputes.
		/// </summary>
		private Size _cachedLayoutSize = Size.Empty;

		#region Components
		private readonly TableGroupsPageBase _owner;
		private DesignTableGroup _activeTableGroup;
		private PageBreakAtEditor _pageBreakAtEditor;
		private CheckBoxEx _checkboxIncludeGroupFooter;
		private CheckBoxEx _checkboxIncludeGroupHeader;
		/// <summary>
		/// Stays false while InitializeComponent runs, so DoLayout does nothing until every control
		/// exists.
		/// </summary>
		private bool _isInitialized;
		private CheckBoxEx _keepTogether;
		/// <summary>
		/// Set by UpdateUi while it copies group state into the checkboxes, so
		/// OnIncludeGroupCheckedChanged does not turn those programmatic changes into toggle
		/// commands.
		/// </summary>
		private bool _suspendEvents;
		private TypedValueEditor _typedValueNewSection;
		private TypedValueEditor _typedValueRepeatGroupFooter;
		private TypedValueEditor _typedValueRepeatGroupHeader;
		private CheckBoxEx _checkboxPreventOrphanedFooter;
		#endregion

		#endregion

		#region Public fileds

		public TableGroupsLayoutPage(TableDesigner tableDesigner, TableGroupsPageBase owner)
			: base(tableDesigner, "GroupLayout_Panel")
		{
			_owner = owner;
			InitializeComponent();
		}

		#endregion

		#region Public and protected methods and properties

		/// <summary>
		/// The help context depends on whether the owner is the detail-grouping page.
		/// </summary>
		public override Guid UserContext => _owner is TableDetailGroupsPage ? SmartPanelHelpConstants.TableDetailGroupingSPGeneralContext : SmartPanelHelpConstants.TableGroupsSPGeneralContext;

		/// <summary>
		/// availableSize is ignored; the width comes from ClientSize inside DoLayout, and the
		/// cached size is returned when still valid.
		/// </summary>
		public Size GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// _activeTableGroup is still null here, so the checkboxes start unchecked, except
		/// prevent-orphaned-footer, which starts checked; UpdateUi at the end overwrites them from
		/// the owner's selection. The keep-together box is added only when the report is not an FPL
		/// report, and the handlers are attached before UpdateUi runs under _suspendEvents.
		/// </summary>
		private void InitializeComponent()
		{
			_isInitialized = false;

			// components init

			_pageBreakAtEditor = new PageBreakAtEditor(ServiceProvider, new GroupingWrapper());
			_typedValueRepeatGroupHeader = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, Res.TableSmartPanel.RepeatGroupHeader, new Header(), "RepeatOnNewPage");

			_typedValueRepeatGroupFooter = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, Res.TableSmartPanel.RepeatGroupFooter, new Footer(), "RepeatOnNewPage");
			_typedValueNewSection = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, Res.CommonSmartPanel.NewSection, new GroupingWrapper(), "NewSection");
			_checkboxIncludeGroupHeader = new CheckBoxEx(ServiceProvider);
			_checkboxIncludeGroupFooter = new CheckBoxEx(ServiceProvider);
			_keepTogether = new CheckBoxEx(ServiceProvider);
			_checkboxPreventOrphanedFooter = new CheckBoxEx(ServiceProvider);

			// dialog layout
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				_checkboxIncludeGroupHeader.Checked = _activeTableGroup == null ? false : _activeTableGroup.Header != null;
				_checkboxIncludeGroupHeader.Text = Res.TableSmartPanel.IncludeGroupHeader;
				_checkboxIncludeGroupHeader.CheckedChanged += OnIncludeGroupCheckedChanged;
				_checkboxIncludeGroupHeader.Visible = !_owner.IsDetailGrouping;

				_checkboxIncludeGroupFooter.Checked = _activeTableGroup == null ? false : _activeTableGroup.Footer != null;
				_checkboxIncludeGroupFooter.Text = Res.TableSmartPanel.IncludeGroupFooter;
				_checkboxIncludeGroupFooter.CheckedChanged += OnIncludeGroupCheckedChanged;
				_checkboxIncludeGroupFooter.Visible = !_owner.IsDetailGrouping;

				_typedValueRepeatGroupHeader.ValueChanged += OnRepeatGroupChanged;
				_typedValueRepeatGroupFooter.ValueChanged += OnRepeatGroupChanged;

				_keepTogether.Checked = _activeTableGroup == null ? false : _activeTableGroup.KeepTogether;
				_keepTogether.Text = Res.CommonSmartPanel.KeepTogether;
				_keepTogether.CheckedChanged += KeepTogetherCheckedChanged;
				_keepTogether.Visible = !_owner.IsDetailGrouping;

				_checkboxPreventOrphanedFooter.Checked = _activeTableGroup == null ? true : _activeTableGroup.PreventOrphanedFooter;
				_checkboxPreventOrphanedFooter.Text = Res.CommonSmartPanel.PreventOrphanedFooter;
				_checkboxPreventOrphanedFooter.CheckedChanged += PreventOrphanedFooterChanged;
				_checkboxPreventOrphanedFooter.Visible = !_owner.IsDetailGrouping;

				Controls.Add(_pageBreakAtEditor);
				Controls.Add(_checkboxIncludeGroupHeader);
				Controls.Add(_checkboxIncludeGroupFooter);

				Controls.Add(_typedValueRepeatGroupHeader);
				Controls.Add(_typedValueRepeatGroupFooter);
				Controls.Add(_checkboxPreventOrphanedFooter);

				Controls.Add(_typedValueNewSection);
				if (!Utils.IsFplReport(TableDesigner.ReportItem))
				{
					Controls.Add(_keepTogether);
				}

				_owner.SelectedTableGroupChanged += OnSelectedTableGroupChanged;
			}
			UpdateUi();

			_isInitialized = true;
		}

		/// <summary>
		/// Writes straight to the model object, with no designer command.
		/// </summary>
		private void PreventOrphanedFooterChanged(object sender, System.EventArgs e)
		{
			if (_activeTableGroup != null)
			{
				_activeTableGroup.PreventOrphanedFooter = _checkboxPreventOrphanedFooter.Checked;
			}
		}

		private void KeepTogetherCheckedChanged(object sender, EventArgs e)
		{
			if (_activeTableGroup != null)
			{
				_activeTableGroup.KeepTogether = _keepTogether.Checked;
			}
		}

		/// <summary>
		/// Only the two repeat editors raise a component-changed notification here.
		/// </summary>
		private void OnRepeatGroupChanged(object sender, EventArgs e)
		{
			if (sender == _typedValueRepeatGroupHeader || sender == _typedValueRepeatGroupFooter)
			{
				RaiseComponentChanged();
			}
		}

		/// <summary>
		/// The checkboxes set no property themselves; they run a toggle command on the owner's
		/// selected index. Nothing happens while _suspendEvents is set or when no group is selected
		/// (index below 0), and any returned warnings are discarded.
		/// </summary>
		private void OnIncludeGroupCheckedChanged(object sender, EventArgs e)
		{
			if (_suspendEvents)
			{
				return;
			}

			ICollection warnings;

			if (sender == _checkboxIncludeGroupHeader)
			{
				int selectedIndex = _owner.SelectedTableGroupIndex;
				if (selectedIndex < 0)
				{
					return;
				}

				Properties.ExecuteCommand(DdrCommands.ToggleTableGroupHeader, new int[] { selectedIndex }, out warnings);
				return;
			}

			if (sender == _checkboxIncludeGroupFooter)
			{
				int selectedIndex = _owner.SelectedTableGroupIndex;
				if (selectedIndex < 0)
				{
					return;
				}

				Properties.ExecuteCommand(DdrCommands.ToggleTableGroupFooter, new int[] { selectedIndex }, out warnings);
				return;
			}
		}

		private void OnSelectedTableGroupChanged(object sender, EventArgs e)
		{
			UpdateUi();
		}

		private void UpdateUi()
		{
			// Caches the group that the direct-write handlers update later.
			_activeTableGroup = _owner.SelectedTableGroup;

			_suspendEvents = true;
			try
			{
				// For detail grouping, the page-break and new-section editors are bound to a fresh
				// GroupingWrapper initialized from Table.Details.Grouping, and everything else is
				// hidden. The early return still runs the finally block.
				if (_owner.IsDetailGrouping)
				{
					GroupingWrapper gw = new GroupingWrapper();
					gw.Initialize(Table.Details.Grouping, Table);
					_pageBreakAtEditor.ResetComponent(gw);
					_typedValueNewSection.ComponentProperty = ComponentProperty.Create(gw, "NewSection");
					_typedValueRepeatGroupHeader.Visible = false;
					_typedValueRepeatGroupFooter.Visible = false;
					_keepTogether.Visible = false;
					_checkboxIncludeGroupHeader.Visible = false;
					_checkboxIncludeGroupFooter.Visible = false;
					_checkboxPreventOrphanedFooter.Visible = false;
					return;
				}

				// With no selection, the controls are disabled and bound to throwaway placeholder
				// objects.
				bool enabled = _activeTableGroup != null;
				SetEnabledState(enabled);
				if (!enabled)
				{
					ClearControls();
					return;
				}

				if (_activeTableGroup.Header == null)
				{
					_checkboxIncludeGroupHeader.Checked = false;
				}
				else
				{
					// A header counts as included only if it exists and has at least one row, so
					// an empty header shows as unchecked.
					_checkboxIncludeGroupHeader.Checked = _activeTableGroup.Header.TableRows.Count > 0;
				}

				if (_activeTableGroup.Footer == null)
				{
					_checkboxIncludeGroupFooter.Checked = false;
				}
				else
				{
					_checkboxIncludeGroupFooter.Checked = _activeTableGroup.Footer.TableRows.Count > 0;
				}

				_typedValueRepeatGroupHeader.ComponentProperty = ComponentProperty.Create(_activeTableGroup.Header, "RepeatOnNewPage");
				_typedValueRepeatGroupFooter.ComponentProperty = ComponentProperty.Create(_activeTableGroup.Footer, "RepeatOnNewPage");
				_typedValueNewSection.ComponentProperty = ComponentProperty.Create(_activeTableGroup.Grouping, "NewSection");
				_keepTogether.Checked = _activeTableGroup.KeepTogether;
				_checkboxPreventOrphanedFooter.Checked = _activeTableGroup.PreventOrphanedFooter;
				_pageBreakAtEditor.ResetComponent(_activeTableGroup.Grouping);
			}
			finally
			{
				_suspendEvents = false;
			}
		}

		private void SetEnabledState(bool enabled)
		{
			_pageBreakAtEditor.Enabled = enabled;
			_typedValueRepeatGroupHeader.Enabled = enabled;
			_typedValueRepeatGroupFooter.Enabled = enabled;
			_keepTogether.Enabled = enabled;
			_typedValueNewSection.Enabled = enabled;

			_checkboxIncludeGroupHeader.Enabled = enabled;
			_checkboxIncludeGroupFooter.Enabled = enabled;
		}

		/// <summary>
		/// Binds the editors to new, empty Header, Footer and GroupingWrapper objects, so they show
		/// defaults without touching the report. Prevent-orphaned-footer returns to checked,
		/// matching its initial value. Called from UpdateUi under _suspendEvents, so these checkbox
		/// changes issue no commands.
		/// </summary>
		private void ClearControls()
		{
			_pageBreakAtEditor.ResetComponent(new GroupingWrapper());
			_typedValueRepeatGroupHeader.ComponentProperty = ComponentProperty.Create(new Header(), "RepeatOnNewPage");
			_typedValueRepeatGroupFooter.ComponentProperty = ComponentProperty.Create(new Footer(), "RepeatOnNewPage");
			_typedValueNewSection.ComponentProperty = ComponentProperty.Create(new GroupingWrapper(), "NewSection");
			_checkboxIncludeGroupHeader.Checked = false;
			_checkboxIncludeGroupFooter.Checked = false;
			_keepTogether.Checked = false;
			_checkboxPreventOrphanedFooter.Checked = true;
		}

		#region Overridden methods
		/// <summary>
		/// Only the page-break editor is disposed explicitly; the other editors sit in Controls and
		/// are disposed by the base Control.Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_pageBreakAtEditor != null)
				{
					_pageBreakAtEditor.Dispose();
					_pageBreakAtEditor = null;
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Layout

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// Clears the cache so that DoLayout recomputes positions for the new client size.
			_cachedLayoutSize = Size.Empty;
			DoLayout();
		}

		/// <summary>
		/// Rows start below the page-break editor, whose position is left unchanged, and use two
		/// columns. Example: with ClientSize.Width 300, indention 10 and gutter 8, elemWidth =
		/// 290/2 - 4 = 141, so the right column starts at 10 + 141 + 8 = 159. Passing height 0
		/// without BoundsSpecified.Height keeps each control's own height.
		/// </summary>
		private Size DoLayout()
		{
			if (_isInitialized && _cachedLayoutSize.IsEmpty)
			{
				using (new SuspendLayoutTransaction(this, /*recursive:*/ true))
				{
					int indention = LayoutUtils.GetIndention(ControlRendering, _pageBreakAtEditor);
					int width = ClientSize.Width - indention;

					int gap = LayoutUtils.GetGap(ControlRendering, _pageBreakAtEditor, _checkboxIncludeGroupHeader);
					int yPos = _pageBreakAtEditor.Bottom + gap;
					if (!_owner.IsDetailGrouping)
					{
						int gutter = LayoutUtils.GetGutter(ControlRendering, _checkboxIncludeGroupHeader, _checkboxIncludeGroupFooter);
						int elemWidth = (ClientSize.Width - indention) / 2 - (gutter / 2);
						_checkboxIncludeGroupHeader.SetBounds(indention, yPos, elemWidth, 0,
								BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
						_checkboxIncludeGroupFooter.SetBounds(_checkboxIncludeGroupHeader.Right + gutter, yPos, elemWidth, 0,
								BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
						yPos = Math.Max(_checkboxIncludeGroupHeader.Bottom, _checkboxIncludeGroupFooter.Bottom);

						gap = LayoutUtils.GetGap(ControlRendering, _checkboxIncludeGroupHeader, _typedValueRepeatGroupHeader);
						yPos += gap;
						_typedValueRepeatGroupHeader.SetBounds(indention, yPos, elemWidth, 0,
								BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

						_typedValueRepeatGroupFooter.SetBounds(_typedValueRepeatGroupHeader.Right + gutter, yPos, elemWidth, 0,
								BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
						yPos = Math.Max(_typedValueRepeatGroupHeader.Bottom, _typedValueRepeatGroupFooter.Bottom);

						gap = LayoutUtils.GetGap(ControlRendering, _typedValueRepeatGroupHeader, _typedValueNewSection);
						yPos += gap;
						_typedValueNewSection.SetBounds(indention, yPos, elemWidth, 0,
								BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

						// Keep-together is aligned with the right column, beside new-section.
						_keepTogether.SetBounds(_typedValueRepeatGroupFooter.Left, yPos, elemWidth, 0,
								BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
						yPos = Math.Max(_typedValueNewSection.Bottom, _keepTogether.Bottom);
						// The full-width row ends one gutter short of the right edge. Its bottom
						// becomes the reported height.
						_checkboxPreventOrphanedFooter.SetBounds(indention, yPos, ClientSize.Width - indention - gutter, 0,
								BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
						yPos = _checkboxPreventOrphanedFooter.Bottom;
					}
					else
					{
						// In detail mode only new-section is laid out, at the full width.
						_typedValueNewSection.SetBounds(indention, yPos, width, 0,
								BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
						yPos = _typedValueNewSection.Bottom;
					}

					// The reported width is the control's full Width; the height is the bottom of
					// the last placed row.
					_cachedLayoutSize = new Size(Width, yPos);
				}
			}

			return _cachedLayoutSize;
		}

		#endregion

		#endregion
	}
}
