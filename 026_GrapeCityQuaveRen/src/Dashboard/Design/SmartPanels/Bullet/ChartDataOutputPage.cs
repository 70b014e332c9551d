/*
 * Builds the page that edits the bullet chart's data element name and data element output. The
 * page holds one nested editor, created with both the Auto and the ContentsOnly choices. That
 * editor shows a name editor, a caption and a radio button for each output value. Each button
 * starts checked when it matches the value currently stored on the report item. Any change of
 * check state writes the selected value back through a ComponentProperty bound to
 * DataElementOutput.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Bullet
{
	using System;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
	using GrapeCity.QuaveRen.Design.Resources.Dashboard;
	using GrapeCity.QuaveRen.Design.Tools;
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.Layout;
	using GrapeCity.QuaveRen.PageReportModel;
	using Tools;
	using Controls;

	internal sealed class ChartDataOutputPage : ChartPageBase
	{
		public ChartDataOutputPage(BulletChartDesigner designer)
			: base(designer, "DataOutputPanel")
		{
			InitializeControls();
		}

		#region ControlsInitialization

		private void InitializeControls()
		{
			using (new SuspendLayoutTransaction(this))
			{
				// Both flags are true, so all four output choices are shown on this page.
				ElementNameAndOutputEditor outputEditor = new ElementNameAndOutputEditor(ServiceProvider, Designer, true, true);
				Controls.Add(outputEditor);
			}
		}

		#endregion

		private sealed class ElementNameAndOutputEditor : VerticalPanel
		{
			private RadioButtonEx autoOutputButton;
			private RadioButtonEx yesOutputButton;
			private RadioButtonEx noOutputButton;
			private RadioButtonEx _contentsOnlyButton;
			private TypedValueEditor nameEditor;
			private readonly IServiceProvider _serviceProvider;
			private readonly BulletChartDesigner _designer;
			private readonly ComponentProperty elementOutput;
			private readonly bool hasAuto;
			private readonly bool _hasContentsOnly;

			public ElementNameAndOutputEditor(IServiceProvider serviceProvider, BulletChartDesigner designer, bool hasAutoOption, bool hasContentsOnlyOption)
			{
				if (serviceProvider == null) throw new ArgumentNullException("serviceProvider");

				if (designer == null) throw new ArgumentNullException("designer");

				_serviceProvider = serviceProvider;
				_designer = designer;
				hasAuto = hasAutoOption;
				_hasContentsOnly = hasContentsOnlyOption;
				// Binds to the report item's DataElementOutput property; the Output accessor reads
				// and writes through it, and the buttons' initial states depend on it being set
				// before InitializeComponent runs.
				elementOutput = ComponentProperty.Create(_designer.ReportItem, "DataElementOutput");

				InitializeComponent();
			}

			/// <summary>
			/// When contents-only is off, the early return after the No button skips only the last
			/// button; the using block still ends the layout suspension on that return.
			/// </summary>
			private void InitializeComponent()
			{
				using (new SuspendLayoutTransaction(this))
				{
					AutoSize = true;
					nameEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, Resources.ElementNameCaption, _designer.ReportItem, "DataElementName")
					{
						Dock = DockStyle.Top
					};
					Controls.Add(nameEditor);

					var outputLabel = new LabelEx(_serviceProvider, null) { Text = Resources.OutputCaption, Dock = DockStyle.Top };
					Controls.Add(outputLabel);

					if (hasAuto)
					{
						autoOutputButton = new RadioButtonEx(_serviceProvider)
						{
							Text = Resources.AutoLabel,
							Checked = Output == DataElementOutput.Auto
						};
						autoOutputButton.CheckedChanged += OutputChangedHandler;
						autoOutputButton.Margin = Tools.Utils.UpdateMarginByIndent(Padding.Empty, autoOutputButton.ControlInfo, 1);
						autoOutputButton.Dock = DockStyle.Top;
						Controls.Add(autoOutputButton);
					}

					yesOutputButton = new RadioButtonEx(_serviceProvider)
					{
						Text = Resources.YesLabel,
						Checked = Output == DataElementOutput.Output
					};
					yesOutputButton.CheckedChanged += OutputChangedHandler;
					yesOutputButton.Margin = Tools.Utils.UpdateMarginByIndent(Padding.Empty, yesOutputButton.ControlInfo, 1);
					yesOutputButton.Dock = DockStyle.Top;
					Controls.Add(yesOutputButton);

					noOutputButton = new RadioButtonEx(_serviceProvider)
					{
						Text = Resources.NoLabel,
						Checked = Output == DataElementOutput.NoOutput
					};
					noOutputButton.CheckedChanged += OutputChangedHandler;
					noOutputButton.Margin = Tools.Utils.UpdateMarginByIndent(Padding.Empty, noOutputButton.ControlInfo, 1);
					noOutputButton.Dock = DockStyle.Top;
					Controls.Add(noOutputButton);

					if (!_hasContentsOnly)
						return;

					_contentsOnlyButton = new RadioButtonEx(_serviceProvider)
					{
						Text = Resources.ContentOnlyButton,
						Checked = Output == DataElementOutput.ContentsOnly
					};
					_contentsOnlyButton.CheckedChanged += OutputChangedHandler;
					_contentsOnlyButton.Margin = Tools.Utils.UpdateMarginByIndent(Padding.Empty, _contentsOnlyButton.ControlInfo, 1);
					_contentsOnlyButton.Indentions = 1;
					_contentsOnlyButton.Dock = DockStyle.Top;
					Controls.Add(_contentsOnlyButton);
				}
			}

			/// <summary>
			/// Reads go to the report item each time, so the value always reflects the current
			/// model rather than a cached copy.
			/// </summary>
			private DataElementOutput Output
			{
				get
				{
					return ((DataElementOutput)elementOutput.GetValue());
				}
				set
				{
					elementOutput.SetValue(value);
				}
			}

			/// <summary>
			/// The handler ignores the sender and inspects every button in turn: Yes, then No, then
			/// the optional Auto and ContentsOnly. The first checked button wins, so whichever
			/// button raised the event, the stored value follows the one that is checked. The null
			/// tests matter because Auto and ContentsOnly exist only when their options were
			/// requested.
			/// </summary>
			private void OutputChangedHandler(object sender, EventArgs e)
			{
				if (yesOutputButton.Checked)
				{
					Output = DataElementOutput.Output;
				}
				else if (noOutputButton.Checked)
				{
					Output = DataElementOutput.NoOutput;
				}
				else if (autoOutputButton != null && autoOutputButton.Checked)
				{
					Output = DataElementOutput.Auto;
				}
				else if (_contentsOnlyButton != null && _contentsOnlyButton.Checked)
				{
					Output = DataElementOutput.ContentsOnly;
				}
			}
		}
	}
}
