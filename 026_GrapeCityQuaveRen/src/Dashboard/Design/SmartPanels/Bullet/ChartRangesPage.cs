/*
 * Builds the ranges page: a worst value editor, a range editor, and a best value editor, stacked
 * from top to bottom. The range editor always shows the first range boundary. A checkbox turns the
 * second range boundary on or off. Clearing the checkbox empties the second boundary expression on
 * the designer.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Bullet
{
	using System;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
	using GrapeCity.QuaveRen.Design.Resources.Dashboard;
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.Layout;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	using GrapeCity.Enterprise.Data.Expressions;
	using Controls;

	internal sealed class ChartRangesPage : ChartPageBase
	{
		public ChartRangesPage(BulletChartDesigner designer)
			: base(designer, "Range_Panel")
		{
			InitializeControls();
		}

		#region ControlsInitialization

		private void InitializeControls()
		{
			using (new SuspendLayoutTransaction(this))
			{
				var minEditor = new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.LabelAbove,
					Resources.BulletChartSmartPanelMinLabel,
					Designer.ReportItem,
					"WorstValue");
				Controls.Add(minEditor);

				var rangeEditor = new RangeEditor(ServiceProvider, Designer);
				Controls.Add(rangeEditor);

				var maxEditor = new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.LabelAbove,
					Resources.BulletChartSmartPanelMaxLabel,
					Designer.ReportItem,
					"BestValue");
				Controls.Add(maxEditor);
			}
		}

		#endregion

		private sealed class RangeEditor : VerticalPanel
		{
			private readonly IServiceProvider _serviceProvider;
			private readonly BulletChartDesigner _designer;
			private readonly bool isCreated;

			private CheckBoxEx _range2CheckBox;
			private TypedValueEditor _range1Editor;
			private TypedValueEditor _range2Editor;

			public RangeEditor(IServiceProvider serviceProvider, BulletChartDesigner designer)
			{
				if (serviceProvider == null) throw new ArgumentNullException("serviceProvider");
				if (designer == null) throw new ArgumentNullException("designer");

				_serviceProvider = serviceProvider;
				_designer = designer;

				InitializeComponent();
				// The initial check state fires CheckedChanged. The handler returns early because
				// isCreated becomes true only afterwards, so construction never clears the model.
				_range2Editor.Enabled = _range2CheckBox.Checked = _designer.Ranges.Count > 1;
				isCreated = true;
			}

			private void InitializeComponent()
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					AutoSize = true;

					_range1Editor = new TypedValueEditor(
						_serviceProvider,
						LayoutStyle.LabelAbove,
						Resources.BulletChartSmartPanelRange1Label,
						_designer.ReportItem,
						"Range1Boundary")
						{
							Margin = Padding.Empty,
							Dock = DockStyle.Top
						};
					Controls.Add(_range1Editor);

					_range2CheckBox = new CheckBoxEx(_serviceProvider)
					{
						AutoSize = true,
						Text = Resources.BulletChartSmartPanelRange2Indicator,
					};
					_range2CheckBox.CheckedChanged += (sender, args) => UpdateRange2EditorState();
					_range2CheckBox.Dock = DockStyle.Top;
					Controls.Add(_range2CheckBox);

					_range2Editor = new TypedValueEditor(
						_serviceProvider,
						LayoutStyle.LabelAbove,
						Resources.BulletChartSmartPanelRange2Label,
						_designer.ReportItem,
						"Range2Boundary");
					_range2Editor.Margin = Tools.Utils.UpdateMarginByIndent(Padding.Empty, _range2Editor.ControlInfo, 1);
					_range2Editor.Dock = DockStyle.Top;
					Controls.Add(_range2Editor);
				}
			}

			/// <summary>
			/// Checking the box sets it again to Ranges.Count &gt; 0. Unchecking it empties a
			/// non-empty Range2Boundary on both the designer and the editor, and the editor's
			/// enabled state then follows the box. Example: with no ranges, a user check sets
			/// Checked to false. That nested call takes the clearing branch and disables the
			/// editor, and the outer call disables it again.
			/// </summary>
			private void UpdateRange2EditorState()
			{
				if (!isCreated)
					return;
				if (_range2CheckBox.Checked)
				{
					_range2CheckBox.Checked = _designer.Ranges.Count > 0;
				}
				else if (
					_designer.Range2Boundary != null
					&& !ReportItemDesignerBase.IsEmptyExpression(_designer.Range2Boundary))
				{
					_range2Editor.Value = _designer.Range2Boundary = ExpressionInfo.FromString(string.Empty);
				}
				_range2Editor.Enabled = _range2CheckBox.Checked;
			}
		}
	}
}
