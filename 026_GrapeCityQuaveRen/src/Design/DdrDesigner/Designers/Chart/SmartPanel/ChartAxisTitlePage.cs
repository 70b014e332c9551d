/*
 * Builds the axis Title panel. For the category axis it shows caption, alignment, orientation and
 * font editors bound to the axis title. When the selected axis has a non-null Name,
 * InitializeComponentEx adds a Y-axis section once: a name editor, a two-column row for location
 * and offset, and the title editors. Name and offset edits are checked when they are validated,
 * and the results go to the user message service. Changing SelectedAxis builds that section if it
 * is needed, then rebinds the editors to the new axis.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	using StyleFontEditor = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.StyleFontEditor;
	internal class ChartAxisTitlePage : ChartAxisPageBase
	{
		/// <summary>
		/// Lays its children out in pairs, side by side, and caches the resulting size until the
		/// next layout pass.
		/// </summary>
		private class TwoColumnPanel : DesignerActionContainer
		{
			private Size _cachedLayoutSize = Size.Empty;

			public TwoColumnPanel(IServiceProvider serviceProvider) : base(serviceProvider, false) { }

			/// <summary>
			/// Until this is true, DoLayout returns the cached size, which starts out empty.
			/// </summary>
			public bool Initialized { get; set; }

			public override Size GetDesiredSize(Size availableSize)
			{
				return DoLayout();
			}

			protected override void OnLayout(LayoutEventArgs levent)
			{
				base.OnLayout(levent);
				// Clearing the cache forces DoLayout to recompute the positions; GetDesiredSize
				// alone reuses the cached size.
				_cachedLayoutSize = Size.Empty;
				DoLayout();
			}

			private Size DoLayout()
			{
				if (Initialized && _cachedLayoutSize.IsEmpty)
				{
					using (new SuspendLayoutTransaction(this, true))
					{
						Control[] controls = Controls.OfType<Control>().ToArray();
						var y = 0;
						// Controls are taken two at a time. With an odd count, the last control is
						// not positioned.
						for (var i = 0; i + 1 < controls.Length; i += 2)
						{
							var control1 = controls[i];
							var control2 = controls[i + 1];
							var preferredSize = control1.GetPreferredSize(Size);
							var indention = LayoutUtils.GetIndention(ControlRendering, control1);
							var gutter = LayoutUtils.GetGutter(ControlRendering, control1, control2);
							// Both columns share the width left after indentation and gutter. For
							// example, with client width 300, indention 10 and gutter 8, each
							// column is (290 / 2) - 4 = 141, and the second column starts at 10 +
							// 141 + 8 = 159.
							var controlWidth = ((ClientSize.Width - indention) / 2) - (gutter / 2);

							control1.SetBounds(
								indention,
								y,
								controlWidth,
								preferredSize.Height);

							// Only X, Y and Width are set, so the second control keeps its own
							// height.
							control2.SetBounds(
								control1.Right + gutter,
								y,
								controlWidth,
								0,
								BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

							// The next row starts below the taller control of the pair, plus the
							// larger gap either control needs to the next control. The last row
							// adds no gap.
							if (i + 2 < controls.Length)
							{
								y = Math.Max(control1.Bottom, control2.Bottom) + Math.Max(
										LayoutUtils.GetGap(ControlRendering, control1, controls[i + 2]),
										LayoutUtils.GetGap(ControlRendering, control2, controls[i + 2]));
							}
							else
							{
								y = Math.Max(control1.Bottom, control2.Bottom);
							}
						}

						// The height is the bottom of the last row; the width is the panel's
						// current width.
						_cachedLayoutSize = new Size(Width, y);
					}
				}

				return _cachedLayoutSize;
			}
		}

		private ChildPanelHeadingLabel _headingLabel;
		private TypedValueEditor _typedValueAxisName;
		private TypedValueEditor _typedValueAxisLocation;
		private TypedValueEditor _typedValueAxisTitle;
		private TypedValueEditor _typedValueAxisTextAlignment;
		private TypedValueEditor _typedValueAxisTextOrientation;
		private StyleFontEditor _styleFontEditor;
		/// <summary>
		/// Supplies IsUniqueName, which is used to check a renamed axis.
		/// </summary>
		private readonly ChartYAxesListPage _listOwner;
		private readonly IUserMessageProvider _userMessageProvider;
		private LengthUpDownEx _lengthUpDownOffset;

		public ChartAxisTitlePage(ChartDesigner chartDesigner, bool isCategoryAxis, ChartYAxesListPage listOwner) :
				base(chartDesigner, isCategoryAxis, "Title_Panel")
		{
			_listOwner = listOwner;
			// May be null; in that case both validation handlers return at once.
			_userMessageProvider = ServiceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
			InitializeComponent();
		}

		/// <summary>
		/// The title editors are always created, but they are added here only for the X axis. For a
		/// named axis, InitializeComponentEx adds them later.
		/// </summary>
		private void InitializeComponent()
		{
			var style = new StyleDesigner(SelectedAxis.Title.Style, Chart) { Site = Chart.Site };
			_styleFontEditor = new StyleFontEditor(ServiceProvider, style, Chart);

			_typedValueAxisTitle = new TypedValueEditor(
				ServiceProvider, LayoutStyle.LabelAbove, AxisTitleLabel, SelectedAxis.Title, "Caption");

			_typedValueAxisTextAlignment = new TypedValueEditor(
				ServiceProvider, LayoutStyle.LabelAbove, ChartAxesSmartPanel.ChartAxisTextAlignmentLabel, SelectedAxis.Title, "Position");

			_typedValueAxisTextOrientation = new TypedValueEditor(
				ServiceProvider, LayoutStyle.LabelAbove, ChartAxesSmartPanel.ChartAxisTextOrientationLabel, SelectedAxis.Title, "TextOrientation");

			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				if (IsXAxis)
				{
					_headingLabel.Text = ChartAxesSmartPanel.AxisTitleTitle;
					Controls.Add(_headingLabel);
					Controls.Add(_typedValueAxisTitle);
					Controls.Add(_typedValueAxisTextAlignment);
					Controls.Add(_typedValueAxisTextOrientation);
					Controls.Add(_styleFontEditor);
				}
			}

			InitializeComponentEx();
		}

		public override Guid UserContext
		{
			get { return IsXAxis ? SmartPanelHelpConstants.ChartXAxisSPTitleContext : SmartPanelHelpConstants.ChartYAxisSPTitleContext; }
		}


		/// <summary>
		/// The name and location editors exist only after InitializeComponentEx has run for an axis
		/// with a non-null Name.
		/// </summary>
		internal void UpdateUi()
		{
			_typedValueAxisName.ComponentProperty = ComponentProperty.Create(SelectedAxis, "Name");
			_typedValueAxisLocation.ComponentProperty = ComponentProperty.Create(SelectedAxis, "Location");
		}


		protected override void OnSelectedAxisChanged()
		{
			// Builds the named-axis section first, so the editors it rebinds below already exist.
			InitializeComponentEx();
			if (SelectedAxis.Name != null)
			{
				UpdateUi();
				_lengthUpDownOffset.Value = SelectedAxis.Offset;
			}
			_typedValueAxisTitle.ComponentProperty = ComponentProperty.Create(SelectedAxis.Title, "Caption");
			_typedValueAxisTextAlignment.ComponentProperty = ComponentProperty.Create(SelectedAxis.Title, "Position");
			_typedValueAxisTextOrientation.ComponentProperty = ComponentProperty.Create(SelectedAxis.Title, "TextOrientation");
			var style = new StyleDesigner(SelectedAxis.Title.Style, Chart) { Site = Chart.Site };
			_styleFontEditor.RebindStyle(style);
		}

		private void InitializeComponentEx()
		{
			// Testing _typedValueAxisName makes this a one-time build. Later axes reuse the same
			// controls, which OnSelectedAxisChanged rebinds.
			if (SelectedAxis.Name != null && _typedValueAxisName == null)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					// The heading is re-added with Y-axis text. The title editors from
					// InitializeComponent are reused below under a group heading.
					_headingLabel.Text = ChartAxesSmartPanel.YAxisTitle;
					Controls.Add(_headingLabel);
					_typedValueAxisName = new TypedValueEditor(
						ServiceProvider, LayoutStyle.LabelAbove, ChartAxesSmartPanel.AxisNameLabel, SelectedAxis, "Name");
					_typedValueAxisName.Validated += OnNameChanged;

					Controls.Add(_typedValueAxisName);

					_typedValueAxisLocation = new TypedValueEditor(
						ServiceProvider, LayoutStyle.LabelAbove, ChartAxesSmartPanel.AxisLocationLabel, SelectedAxis, "Location");

					var locationPanel = new TwoColumnPanel(ServiceProvider)
					{
						Controls = { _typedValueAxisLocation, GetOffsetControl() },
						Initialized = true
					};
					Controls.Add(locationPanel);

					var headingLabel = new ControlGroupHeadingLabel(ServiceProvider)
					{
						Dock = DockStyle.None,
						Text = ChartAxesSmartPanel.AxisTitleTitle
					};
					Controls.Add(headingLabel);
					Controls.Add(_typedValueAxisTitle);

					// Alignment and orientation share one row of a table layout.
					Controls.Add(TableLayoutContainer.Create(ServiceProvider, new[,] { { _typedValueAxisTextAlignment, _typedValueAxisTextOrientation } }));

					Controls.Add(_styleFontEditor);
				}
			}
		}

		/// <summary>
		/// Keeps the length editor in _lengthUpDownOffset so OnSelectedAxisChanged can load the
		/// axis's Offset into it.
		/// </summary>
		private Control GetOffsetControl()
		{
			var label = new LabelEx(ServiceProvider) { Text = ChartAxesSmartPanel.AxisMarginLabel };
			_lengthUpDownOffset = new LengthUpDownEx(ServiceProvider);
			_lengthUpDownOffset.Validated += OnOffsetChanged;
			return new AssociatedControlGroup(label, _lengthUpDownOffset, ServiceProvider) { CausesValidation = true };
		}

		private void OnOffsetChanged(object sender, EventArgs eventArgs)
		{
			if (_userMessageProvider == null)
			{
				return;
			}

			var kind = MessageKind.None;
			var message = string.Empty;
			Length length;
			// Text that does not parse as a Length leaves Offset unchanged and reports an error.
			// If the Offset setter throws, the exception's message is reported instead.
			if (!Length.TryParse(((LengthUpDownEx)sender).Text, out length))
			{
				kind = MessageKind.Error;
				message = CommonResources.InvalidExpressionLength;
			}
			else
			{
				try
				{
					SelectedAxis.Offset = length;
				}
				catch (Exception exception)
				{
					kind = MessageKind.Error;
					message = exception.Message;
				}
			}

			// Success is reported through the same call, with MessageKind.None and empty text.
			var userMessage = new UserMessage(kind, message, sender as Control, true);
			_userMessageProvider.SetMessage(userMessage);
		}

		private void OnNameChanged(object sender, EventArgs e)
		{
			if (_userMessageProvider == null)
			{
				return;
			}

			var kind = MessageKind.None;
			var message = string.Empty;
			var name = ((TypedValueEditor)sender).Value.ToString();
			// The list page decides whether the name is unique. A duplicate only produces an error
			// message here; nothing is reverted.
			if (!_listOwner.IsUniqueName(name))
			{
				kind = MessageKind.Error;
				message = CommonSmartPanel.NonUniqueAxisNameMessage;
			}

			var userMessage = new UserMessage(kind, message, sender as Control, true);
			_userMessageProvider.SetMessage(userMessage);
		}
	}
}
