/*
 * Builds the General page of the banded list smart panel: a name editor, a new-section editor and,
 * depending on the report, a consume-white-space editor and a page-break editor, followed by the
 * header and footer options. Editors that change the banded list component call
 * UpdateCustomReportItemAndNotify after each value change, so the custom report item is refreshed.
 * Controls are added inside a layout-suspend block, and the order they are added in sets their
 * order on the page.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
	using FixedPage = GrapeCity.QuaveRen.PageReportModel.FixedPage;
	internal sealed class BandedListGeneralPage : BandedListPageBase
	{
		public BandedListGeneralPage(BandedListDesigner bandedListDesigner)
			: base(bandedListDesigner, "General_Panel")
		{
			InitializeComponent();
		}

		/// <summary>
		/// ConsumeWhiteSpace is offered when the report, its Report or its Body is missing, or when
		/// the body holds no FixedPage item. Page-break options are offered only when
		/// Utils.IsFplReport is false for the item.
		/// </summary>
		private void InitializeComponent()
		{
			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Clear();

				var reportNameEditor = new ReportItemNameTooltipDataSetNameEditor(ServiceProvider, ReportItem);

				var sectionEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
					CommonSmartPanel.NewSectionGeneralTab, ReportItem, nameof(BandedListDesigner.NewSection));


				Controls.Add(reportNameEditor);
				Controls.Add(sectionEditor);

				var report = ServiceProvider.GetService(typeof(PageReport)) as PageReport;
				if (report == null
					|| report.Report == null
					|| report.Report.Body == null
					|| !report.Report.Body.ReportItems.Any(x => x is FixedPage))
				{
					var consume = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
						BandedListSmartPanel.ConsumeWhiteSpace, BandedListComponent,
						nameof(BandedListComponent.ConsumeWhiteSpace));
					consume.ValueChanged += (sender, args) =>
					{
						if (BandedListComponent != null)
						{
							BandedListComponent.UpdateCustomReportItemAndNotify();
						}
					};
					Controls.Add(consume);
				}

				if (!Utils.IsFplReport(ReportItem))
				{
					var pageBreakEditor =
						new PageBreaksEditor(ServiceProvider, BandedListComponent,
							BandedListSmartPanel.InsertPageBreakBeforeBandedList,
							BandedListSmartPanel.InsertPageBreakAfterBandedList,
							BandedListSmartPanel.FitBandedListOnSinglePage);
					Controls.Add(pageBreakEditor);
				}

				var headFooterEditor = new HeaderFooterEditor(ServiceProvider, BandedListComponent);
				Controls.Add(headFooterEditor);
			}
		}

		public override Guid UserContext
		{
			get { return SmartPanelHelpConstants.BandedListSPGeneralContext; }
		}

		/// <summary>
		/// Shows the header and footer band options under one label, stacked by a
		/// StackLayoutManager that is disposed with the container.
		/// </summary>
		internal class HeaderFooterEditor : DesignerActionContainer
		{
			private readonly BandedListComponent _bandedList;

			private LabelEx _editorLabel;

			private TypedValueEditor _typedValueRepeatHeader;

			private TypedValueEditor _typedValueRepeatFooter;

			private TypedValueEditor _typedValuePreventOrphanedHeader;

			private TypedValueEditor _typedValuePreventOrphanedFooter;

			private TypedValueEditor _typedValuePrintAtBottomFooter;

			/// <summary>
			/// A null banded list throws at once, because every editor is bound to it.
			/// </summary>
			public HeaderFooterEditor(IServiceProvider provider, BandedListComponent bandedList)
				: base(provider)
			{
				if (bandedList == null)
				{
					throw new ArgumentNullException("bandedList");
				}
				_bandedList = bandedList;
				InitializeComponent();
			}

			private void InitializeComponent()
			{
				_editorLabel = new LabelEx(ServiceProvider);

				InitializeHeaderFooterOptions();

				using (new SuspendLayoutTransaction(this))
				{
					Controls.Clear();
					_editorLabel.Dock = DockStyle.Top;
					_editorLabel.TabStop = false;
					_editorLabel.Text = TableSmartPanel.HeaderFooter;

					_typedValueRepeatHeader.ValueChanged += OnValueChanged;
					_typedValueRepeatHeader.Indentions = 1;
					_typedValueRepeatFooter.ValueChanged += OnValueChanged;
					_typedValueRepeatFooter.Indentions = 1;

					_typedValuePreventOrphanedHeader.ValueChanged += OnValueChanged;
					_typedValuePreventOrphanedHeader.Indentions = 1;
					_typedValuePreventOrphanedFooter.ValueChanged += OnValueChanged;
					_typedValuePreventOrphanedFooter.Indentions = 1;
					_typedValuePrintAtBottomFooter.ValueChanged += OnValueChanged;
					_typedValuePrintAtBottomFooter.Indentions = 1;

					Controls.Add(_editorLabel);
					Controls.Add(_typedValueRepeatHeader);
					Controls.Add(_typedValueRepeatFooter);
					Controls.Add(_typedValuePreventOrphanedHeader);
					Controls.Add(_typedValuePreventOrphanedFooter);
					Controls.Add(_typedValuePrintAtBottomFooter);

					ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
				}
			}

			private void InitializeHeaderFooterOptions()
			{
				// Each editor is first bound to a new HeaderFooterBand so it always has a target.
				// When the header exists, the editor is rebound to it and enabled; otherwise it
				// stays disabled on that placeholder.
				_typedValueRepeatHeader = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
					BandedListSmartPanel.RepeatHeaderBand,
					new HeaderFooterBand(BandType.HeaderBand, _bandedList), "RepeatOnNewPage");

				_typedValuePreventOrphanedHeader = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
					BandedListSmartPanel.PreventOrphanedHeader,
					_bandedList, nameof(_bandedList.PreventOrphanedHeader));
				if (_bandedList.Header != null)
				{
					_typedValueRepeatHeader.Enabled = true;
					_typedValueRepeatHeader.ComponentProperty = ComponentProperty.Create(_bandedList.Header, "RepeatOnNewPage");
					_typedValuePreventOrphanedHeader.Enabled = true;
					_typedValuePreventOrphanedHeader.ComponentProperty =
						ComponentProperty.Create(_bandedList, nameof(_bandedList.PreventOrphanedHeader));
				}
				else
				{
					_typedValueRepeatHeader.Enabled = false;
					_typedValuePreventOrphanedHeader.Enabled = false;
				}

				// The footer follows the same pattern with three editors: repeat, prevent orphaned
				// footer and print at bottom.
				_typedValueRepeatFooter = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
					BandedListSmartPanel.RepeatFooterBand,
					new HeaderFooterBand(BandType.FooterBand, _bandedList), "RepeatOnNewPage");

				_typedValuePreventOrphanedFooter = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
					BandedListSmartPanel.PreventOrphanedFooter,
					_bandedList, nameof(_bandedList.PreventOrphanedFooter));

				_typedValuePrintAtBottomFooter = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
					BandedListSmartPanel.PrintAtBottomFooter,
					new HeaderFooterBand(BandType.FooterBand, _bandedList), "PrintAtBottom");

				if (_bandedList.Footer != null)
				{
					_typedValueRepeatFooter.Enabled = true;
					_typedValueRepeatFooter.ComponentProperty =
						ComponentProperty.Create(_bandedList.Footer, "RepeatOnNewPage");
					_typedValuePreventOrphanedFooter.Enabled = true;
					_typedValuePreventOrphanedFooter.ComponentProperty =
						ComponentProperty.Create(_bandedList, nameof(_bandedList.PreventOrphanedFooter));
					_typedValuePrintAtBottomFooter.Enabled = true;
					_typedValuePrintAtBottomFooter.ComponentProperty =
						ComponentProperty.Create(_bandedList.Footer, "PrintAtBottom");
				}
				else
				{
					_typedValueRepeatFooter.Enabled = false;
					_typedValuePreventOrphanedFooter.Enabled = false;
					_typedValuePrintAtBottomFooter.Enabled = false;
				}
			}

			/// <summary>
			/// Any option change refreshes the banded list's custom report item.
			/// </summary>
			private void OnValueChanged(object sender, EventArgs e)
			{
				if (_bandedList != null)
				{
					_bandedList.UpdateCustomReportItemAndNotify();
				}
			}
		}
	}
}
