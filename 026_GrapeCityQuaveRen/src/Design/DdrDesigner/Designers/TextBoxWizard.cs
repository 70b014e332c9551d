/*
 * Builds the smart-panel wizard for text boxes and check boxes. Each page is a nested control
 * panel bound to the designer's report item, and the two entry methods stack those pages as steps
 * of one WizardGroup. Page constructors read the item's current values to set up their controls.
 * User edits are then written back through ComponentProperty, the base Properties provider,
 * style-bound editors or a sort wrapper. Some pages guard their handlers with an _isInitialized
 * flag that is set only after the initial state is loaded, so loading never writes values back.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using CheckBox = GrapeCity.QuaveRen.PageReportModel.CheckBox;
using TextBox = GrapeCity.QuaveRen.PageReportModel.TextBox;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Static holder for the wizard. Every page class except TextBoxPageBase is private, so only
	/// the two factory methods expose pages.
	/// </summary>
	internal static class TextBoxWizard
	{
		#region application entrance

		/// <summary>
		/// Builds the full panel. A CheckBox gets six steps: general, visibility, appearance, font,
		/// alignment and data output. Any other item also gets navigation, format and interactive
		/// sort, nine in all, in the order added here. Check boxes use their own page titles but
		/// share the text box headings and icons.
		/// </summary>
		public static IWizardNavigator CreateHomePageWizard(TextItemDesigner designer)
		{
			// Only an actual CheckBox counts; every other text item takes the text box path.
			bool isCheckBox = designer.ReportItem is CheckBox;
			var group = new WizardGroup(null, null, designer.ReportItem.Site);
			string pageTitle = isCheckBox ? TextBoxSmartPanel.CheckBoxSmartPanelGeneralPageTitle : TextBoxSmartPanel.TextBoxSmartPanelGeneralPageTitle;
			group.Steps.Add(new WizardStep(group, new GeneralPage(designer), pageTitle, TextBoxSmartPanel.TextBoxSmartPanelGeneralTitle, TextBoxSmartPanel.General_16));
			pageTitle = isCheckBox ? TextBoxSmartPanel.CheckBoxSmartPanelVisibilityPageTitle : TextBoxSmartPanel.TextBoxSmartPanelVisibilityPageTitle;
			group.Steps.Add(new WizardStep(group, new VisibilityPage(designer), pageTitle, TextBoxSmartPanel.TextBoxSmartPanelVisibilityTitle, TextBoxSmartPanel.Visibility_16));
			if (!isCheckBox)
			{
				// Navigation and interactive sort pages take a TextBoxDesigner, so the designer is
				// cast here. These steps are added only when the item is not a CheckBox.
				group.Steps.Add(new WizardStep(group, new NavigationPage(designer as TextBoxDesigner), TextBoxSmartPanel.TextBoxSmartPanelNavigationPageTitle, TextBoxSmartPanel.TextBoxSmartPanelNavigationTitle, TextBoxSmartPanel.Navigation_16));
			}
			pageTitle = isCheckBox ? TextBoxSmartPanel.CheckBoxSmartPanelAppearancePageTitle : TextBoxSmartPanel.TextBoxSmartPanelAppearancePageTitle;
			group.Steps.Add(new WizardStep(group, new AppearancePage(designer), pageTitle, TextBoxSmartPanel.TextBoxSmartPanelAppearanceTitle, TextBoxSmartPanel.Appearance_16));
			pageTitle = isCheckBox ? TextBoxSmartPanel.CheckBoxSmartPanelFontPageTitle : TextBoxSmartPanel.TextBoxSmartPanelFontPageTitle;
			group.Steps.Add(new WizardStep(group, new FontPage(designer), pageTitle, TextBoxSmartPanel.TextBoxSmartPanelFontTitle, TextBoxSmartPanel.Font_16));
			if (!isCheckBox)
			{
				group.Steps.Add(new WizardStep(group, new FormatPage(designer), TextBoxSmartPanel.TextBoxSmartPanelFormatPageTitle, TextBoxSmartPanel.TextBoxSmartPanelFormatTitle, TextBoxSmartPanel.Format_16));
			}
			pageTitle = isCheckBox ? TextBoxSmartPanel.CheckBoxSmartPanelAlignmentPageTitle : TextBoxSmartPanel.TextBoxSmartPanelAlignmentPageTitle;
			group.Steps.Add(new WizardStep(group, new AlignmentPage(designer), pageTitle, TextBoxSmartPanel.TextBoxSmartPanelAlignmentTitle, TextBoxSmartPanel.Format_16));
			if (!isCheckBox)
			{
				group.Steps.Add(new WizardStep(group, new InteractiveSortPage(designer as TextBoxDesigner), TextBoxSmartPanel.TextBoxSmartPanelInteractiveSortPageTitle, TextBoxSmartPanel.TextBoxSmartPanelInteractiveSortTitle, TextBoxSmartPanel.Interactive_Sort_16));
			}
			pageTitle = isCheckBox ? TextBoxSmartPanel.CheckBoxSmartPanelDataOutputPageTitle : TextBoxSmartPanel.TextBoxSmartPanelDataOutputPageTitle;
			group.Steps.Add(new WizardStep(group, new DataOutputPage(designer), pageTitle, TextBoxSmartPanel.TextBoxSmartPanelDataOutputTitle, TextBoxSmartPanel.DataOutput_16));
			return group;
		}

		/// <summary>
		/// Lighter entry point holding only the navigation page. It uses the shorter WizardStep
		/// overload, which takes one title and an icon.
		/// </summary>
		public static IWizardNavigator CreateActionPageWizard(TextItemDesigner designer)
		{
			var group = new WizardGroup(null, null, designer.ReportItem.Site);
			group.Steps.Add(new WizardStep(group, new NavigationPage(designer as TextBoxDesigner), TextBoxSmartPanel.TextBoxSmartPanelNavigationPageTitle, TextBoxSmartPanel.Navigation_16));
			return group;
		}

		#endregion

		#region general page

		/// <summary>
		/// First page: the item name and tooltip editor, then a value editor bound to the item's
		/// Value property.
		/// </summary>
		private sealed class GeneralPage : TextBoxPageBase
		{
			public GeneralPage(TextItemDesigner designer)
				: base(designer, "General_Panel")
			{
				// isColum is true whenever the report item is not a TextBox, because TextBox is an
				// as cast; a CheckBox is one example. It selects the plain text label instead of
				// the Value label.
				bool isColum = TextBox == null;
				using (new SuspendLayoutTransaction(this, true))
				{
					var valueEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, isColum ? CommonSmartPanel.TextLabel : ChartDataSmartPanel.Value, TextItem, "Value");
					Controls.Add(new ReportItemNameAndToolTipEditor(ServiceProvider, ReportItem));
					Controls.Add(valueEditor);
				}
			}
			
			/// <summary>
			/// Help context the smart panel uses for this page; the other pages follow the same
			/// pattern with their own constant.
			/// </summary>
			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.TextBoxSPGeneralContext;
				}
			}
		}
		#endregion

		#region navigation property

		/// <summary>
		/// Single-editor page for the document map label and bookmark id of the item.
		/// </summary>
		private sealed class NavigationPage : TextBoxPageBase
		{
			public NavigationPage(TextBoxDesigner designer)
				: base(designer, "Navigation_Panel")
			{
				var bookmarkEditor = new DocumentMapLabelBookmarkIdAction(ServiceProvider, ReportItem);
				using (SuspendLayoutTransaction.Create(this))
				{
					Controls.Add(bookmarkEditor);
				}
			}
			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.TextBoxSPNavigationContext;
				}
			}
		}
		#endregion
		#region visibility page

		/// <summary>
		/// Holds the common visibility settings for any text item. A TextBox also gets a three-way
		/// choice for the toggle image's InitialState. Expanded writes the expression True,
		/// Collapsed writes False, and Expression lets the user enter any expression in the
		/// associated editor.
		/// </summary>
		private sealed class VisibilityPage : TextBoxPageBase
		{
			public VisibilityPage(TextItemDesigner designer)
				: base(designer, "Visibility_Panel")
			{
				// Handlers that test this flag ignore events raised before the constructor
				// finishes.
				_isInitialized = false;
				bool isColum = TextBox == null;
				using (SuspendLayoutTransaction.Create(this))
				{
					//common visibility
					var commonVisibilityEditor = new VisibilityEditor(ServiceProvider, new VisibilityWrapper(ReportItem.Visibility, ReportItem));
					Controls.Add(commonVisibilityEditor);
					// Non-TextBox items stop after the common editor. The toggle-image fields stay
					// null and _isInitialized stays false, and no toggle handler is ever attached.
					if (isColum)
						return;
					//init and properties
					_toggleImageExpressionButton = new RadioButtonEx(ServiceProvider);
					_toggleImageExpandedButton = new RadioButtonEx(ServiceProvider);
					_toggleImageCollapsedButton = new RadioButtonEx(ServiceProvider);
					// Reads and writes InitialState on the ToggleImage object; the expression
					// editor is built on this property.
					_toggleImageState = ComponentProperty.Create(TextBox.ToggleImage, "InitialState");
					_toggleImageEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, string.Empty, _toggleImageState);
					var initialStateEditor = new AssociatedControlGroup(_toggleImageExpressionButton, _toggleImageEditor, ServiceProvider);
					var initialStateLabel = new LabelEx(ServiceProvider, null) { Text = CommonSmartPanel.InitialToggleImage };

					//expression
					var toggleImage = TextBox.ToggleImage;
					//expanded
					_toggleImageExpandedButton.Text = CommonSmartPanel.Expanded;
					// Expanded is selected when the stored expression matches true in any case.
					// For example, "True" or "TRUE" lowercases to "true", which equals
					// true.ToString().ToLower(). Checked is set before the handler is attached, so
					// loading does not write back.
					_toggleImageExpandedButton.Checked = toggleImage.InitialState.Expression.ToLower() == true.ToString().ToLower();
					_toggleImageExpandedButton.CheckedChanged += toggleImageExpandedButton_CheckedChanged;
					_toggleImageExpandedButton.Indentions = 1;
					//collapsed
					_toggleImageCollapsedButton.Text = CommonSmartPanel.Collapsed;
					// Same test against "false" selects Collapsed.
					_toggleImageCollapsedButton.Checked = toggleImage.InitialState.Expression.ToLower() == false.ToString().ToLower();
					_toggleImageCollapsedButton.CheckedChanged += toggleImageCollapsedButton_CheckedChanged;
					_toggleImageCollapsedButton.Indentions = 1;
					//custom
					_toggleImageExpressionButton.Text = CommonSmartPanel.Expression;
					// Any other text, including a field expression or an empty one, selects
					// Expression. Exactly one of the three buttons starts checked, since the two
					// comparisons cannot both match.
					_toggleImageExpressionButton.Checked = !_toggleImageExpandedButton.Checked && !_toggleImageCollapsedButton.Checked;
					_toggleImageExpressionButton.CheckedChanged += toggleImageExpressionButton_CheckedChanged;
					_toggleImageEditor.Enabled = _toggleImageExpressionButton.Checked;
					// The editor shows the stored expression only when Expression mode is selected
					// at load time.
					if (_toggleImageEditor.Enabled)
					{
						_toggleImageEditor.ValueAsExpression = toggleImage.InitialState;
					}
					_toggleImageEditor.ValueChanged += toggleImageEditor_ValueChanged;
					initialStateEditor.Indentions = 1;
					Controls.Add(initialStateLabel);
					Controls.Add(_toggleImageExpandedButton);
					Controls.Add(_toggleImageCollapsedButton);
					Controls.Add(initialStateEditor);
				}
				_isInitialized = true;
			}
			
			/// <summary>
			/// Write-only helper. It stores the value through the ComponentProperty, then raises a
			/// component-changed notification for the item.
			/// </summary>
			private ExpressionInfo ToggleImageState
			{
				set
				{
					_toggleImageState.SetValue(value);
					RaiseComponentChanged();
				}
			}
		
			/// <summary>
			/// Choosing Expression enables the editor and stores the current InitialState again,
			/// which raises a change notification. It then unchecks the other two buttons; their
			/// handlers act only when their own button becomes checked, so unchecking them writes
			/// nothing.
			/// </summary>
			private void toggleImageExpressionButton_CheckedChanged(object sender, EventArgs e)
			{
				if (!_isInitialized)
				{
					return;
				}
				_toggleImageEditor.Enabled = _toggleImageExpressionButton.Checked;
				if (_toggleImageExpressionButton.Checked)
				{
					ToggleImageState = TextBox.ToggleImage.InitialState;
					_toggleImageCollapsedButton.Checked = _toggleImageExpandedButton.Checked = false;
				}
			}
		
			/// <summary>
			/// Writes the expression True, since bool.ToString gives "True". The expression button
			/// is unchecked and the editor disabled before the editor is cleared. That way
			/// toggleImageEditor_ValueChanged sees Expression unchecked and does not overwrite the
			/// state with the empty expression.
			/// </summary>
			private void toggleImageExpandedButton_CheckedChanged(object sender, EventArgs e)
			{
				if (_toggleImageExpandedButton.Checked)
				{
					bool isChecked = true;
					ToggleImageState = ExpressionInfo.FromString(isChecked.ToString());
					_toggleImageExpressionButton.Checked = _toggleImageCollapsedButton.Checked = _toggleImageEditor.Enabled = false;
					_toggleImageEditor.ValueAsExpression = ExpressionInfo.FromString(string.Empty);
				}
			}
		
			/// <summary>
			/// Mirror of the Expanded handler; it writes False.
			/// </summary>
			private void toggleImageCollapsedButton_CheckedChanged(object sender, EventArgs e)
			{
				if (!_isInitialized)
				{
					return;
				}
				if (_toggleImageCollapsedButton.Checked)
				{
					bool isChecked = false;
					ToggleImageState = ExpressionInfo.FromString(isChecked.ToString());
					_toggleImageExpressionButton.Checked = _toggleImageExpandedButton.Checked = _toggleImageEditor.Enabled = false;
					_toggleImageEditor.ValueAsExpression = ExpressionInfo.FromString(string.Empty);
				}
			}
		
			/// <summary>
			/// Only values entered while Expression mode is active reach the model. Values set on
			/// the editor while another mode is active are ignored.
			/// </summary>
			private void toggleImageEditor_ValueChanged(object sender, EventArgs e)
			{
				if (!_isInitialized)
				{
					return;
				}
				if (_toggleImageExpressionButton.Checked)
					ToggleImageState = _toggleImageEditor.ValueAsExpression;
			}
		
			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.TextBoxSPVisibilityContext;
				}
			}

			/// <summary>
			/// These fields stay null for items that are not a TextBox.
			/// </summary>
			private readonly RadioButtonEx _toggleImageExpressionButton;
			private readonly RadioButtonEx _toggleImageExpandedButton;
			private readonly RadioButtonEx _toggleImageCollapsedButton;
			private readonly TypedValueEditor _toggleImageEditor;
			private readonly bool _isInitialized;
			private ComponentProperty _toggleImageState;
		}
		#endregion

		#region appearance page

		/// <summary>
		/// Border editor above background editor, both working on the item through the designer's
		/// StyleDesigner.
		/// </summary>
		private sealed class AppearancePage : TextBoxPageBase
		{
			public AppearancePage(TextItemDesigner designer)
				: base(designer, "Appearance_Panel")
			{
				using (SuspendLayoutTransaction.Create(this))
				{
					var borderPanel = new StyleBorderEditor(ServiceProvider, Designer.StyleDesigner, ReportItem);
					Controls.Add(borderPanel);
					var backgroundPanel = new StyleBackgroundEditor(ServiceProvider, Designer.StyleDesigner, ReportItem);
					Controls.Add(backgroundPanel);
				}
			}
			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.TextBoxSPAppearanceContext;
				}
			}
		}
		#endregion

		#region font page

		/// <summary>
		/// One font editor filling the page. The qualified name selects the DesignerActionUI
		/// StyleFontEditor among the imported namespaces.
		/// </summary>
		private sealed class FontPage : TextBoxPageBase
		{
			public FontPage(TextItemDesigner designer)
				: base(designer, "Font_Panel")
			{
				using (new SuspendLayoutTransaction(this))
				{
					var fontEdit = new Services.UI.DesignerActionUI.Controls.StyleFontEditor(ServiceProvider, designer.StyleDesigner, ReportItem);
					fontEdit.Dock = DockStyle.Fill;
					Controls.Add(fontEdit);
				}
			}
			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.TextBoxSPFontContext;
				}
			}
		}
		#endregion

		#region alignment page

		/// <summary>
		/// Check boxes get only padding. Other items get a text and vertical alignment editor
		/// first, addressed by the StyleDesigner's property names.
		/// </summary>
		private sealed class AlignmentPage : TextBoxPageBase
		{
			public AlignmentPage(TextItemDesigner designer)
				: base(designer, "Alignment_Panel")
			{
				using (new SuspendLayoutTransaction(this))
				{
					var styleDesigner = designer.StyleDesigner;
					if (!(designer.ReportItem is CheckBox))
					{
						var groupLabel = new ControlGroupHeadingLabel(ServiceProvider){Text=TextBoxSmartPanel.TextBoxSmartPanelAlignmentTitle};
						this.Controls.Add(groupLabel);
						var alignmentEditor = new AlignmentEditor(ServiceProvider, styleDesigner, styleDesigner.TextAlignProperty.Name, styleDesigner.VerticalAlignProperty.Name, true, true);
						this.Controls.Add(alignmentEditor);
					}
					var paddingGroupLabel = new ControlGroupHeadingLabel(ServiceProvider) { Text = TextBoxSmartPanel.PaddingEditorTitle };
					this.Controls.Add(paddingGroupLabel);
					var paddingEdit = new PaddingEditControl(ServiceProvider,styleDesigner);
					this.Controls.Add(paddingEdit);
				}
			}
			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.TextBoxSPFormatContext;
				}
			}
		}
		#endregion

		#region format&characterSpacing&lineSpacing page 

		/// <summary>
		/// Collects format code, line and character spacing, height growth options, shrink-to-fit,
		/// text direction, writing mode, angle and minimum condense rate. The growth and
		/// shrink-to-fit check boxes write through Properties by name. The other editors are bound
		/// directly to the StyleDesigner.
		/// </summary>
		private sealed class FormatPage : TextBoxPageBase
		{
			public FormatPage(TextItemDesigner designer)
				: base(designer, "Format_Panel")
			{
				//format
				using (new SuspendLayoutTransaction(this))
				{
					_formatEditor = new FormatEditControl(ServiceProvider, designer.StyleDesigner);
					Controls.Add(_formatEditor);
					var sizeLabel = new ControlGroupHeadingLabel(ServiceProvider);
					sizeLabel.Text = CommonSmartPanel.TextBoxHeight;
					Controls.Add(sizeLabel);
					// Utils.IsFplReport decides whether CanGrow and CanShrink are offered. When it
					// returns true, both check box fields remain null and their handlers are never
					// attached.
					if (!Utils.IsFplReport(TextBox))
					{
						//container
						canIncreaseBox = new CheckBoxEx(ServiceProvider);
						canIncreaseBox.Text = CommonSmartPanel.CanIncreaseToAccommodateContents;
						canIncreaseBox.Checked = TextBox.CanGrow;
						canIncreaseBox.CheckedChanged += canIncreaseBox_CheckedChanged;
						canIncreaseBox.Indentions = 1;
						Controls.Add(canIncreaseBox);
						canDecreaseBox = new CheckBoxEx(ServiceProvider);
						canDecreaseBox.Text = CommonSmartPanel.CanDescreaseToAccommodateContents;
						canDecreaseBox.Checked = TextBox.CanShrink;
						canDecreaseBox.CheckedChanged += canDecreaseBox_CheckedChanged;
						canDecreaseBox.Indentions = 1;
						Controls.Add(canDecreaseBox);
					}
					//shrink to fit
					bool shrinkToFitChecked = bool.Parse(TextBoxDesigner.StyleDesigner.ComputedStyle.ShrinkToFit.ToString());
					_shrinkToFit = new CheckBoxEx(ServiceProvider)
					{
						Text = CommonSmartPanel.ShrinkToFit,
						Checked = shrinkToFitChecked
					};
					_shrinkToFit.CheckedChanged += ShrinkToFitCheckedChanged;
					_shrinkToFit.Indentions = 1;
					this.Controls.Add(_shrinkToFit);
					//text direction and mode
					var groupLabel = new ControlGroupHeadingLabel(ServiceProvider);
					groupLabel.Text = TextBoxSmartPanel.TextDirectionAndWritingModeTitle;
					var styleDesigner = designer.StyleDesigner;
					// The direction, mode, angle and condense rate editors take their property
					// names from the StyleDesigner's property objects rather than from literals.
					directionEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, TextBoxSmartPanel.Direction, styleDesigner, styleDesigner.DirectionProperty.Name) { Indentions = 1 };
					modeEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, TextBoxSmartPanel.Mode, styleDesigner, styleDesigner.WritingModeProperty.Name) { Indentions = 1 };
					Controls.Add(groupLabel);
					Controls.Add(directionEditor);
					Controls.Add(modeEditor);
					//angle
					angleEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, TextBoxSmartPanel.TextboxAngle, styleDesigner, styleDesigner.AngleProperty.Name) { Indentions = 1 };
					_minCondenseRateEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, TextBoxSmartPanel.MinCondenseRate, styleDesigner, styleDesigner.MinCondenseRateProperty.Name) { Indentions = 1 };
					this.Controls.Add(angleEditor);
					this.Controls.Add(_minCondenseRateEditor);
				}
			}
			private void canIncreaseBox_CheckedChanged(object sender, EventArgs e)
			{
				// Writes the bool straight into the item's CanGrow through the base property
				// provider; CanShrink below works the same way.
				Properties["CanGrow"] = canIncreaseBox.Checked;
			}
		
			private void canDecreaseBox_CheckedChanged(object sender, EventArgs e)
			{
				Properties["CanShrink"] = canDecreaseBox.Checked;
			}
			private void ShrinkToFitCheckedChanged(object sender, EventArgs e)
			{
				// ShrinkToFit is stored as an expression, so the bool first becomes the text
				// "True" or "False".
				Properties["ShrinkToFit"] = ExpressionInfo.FromString(_shrinkToFit.Checked.ToString());
			}
			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.TextBoxSPFormatContext;
				}
			}
			/// <summary>
			/// Two-column block: format code top left, line spacing top right, character spacing
			/// under format code. ArrangeItems lays it out by hand at construction and on each
			/// resize.
			/// </summary>
			private sealed class FormatEditControl : DesignerActionContainer
			{
				public FormatEditControl(IServiceProvider provider, StyleDesigner styleDesigner)
					: base(provider, false)
				{
					_formatCodeEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ChartDataSmartPanel.FormatCode, styleDesigner, "Format");
					_lineSpacingEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.LineSpacing, styleDesigner, "LineSpacing");
					_characterSpacingEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, TextBoxSmartPanel.CharacterSpacing, styleDesigner, "CharacterSpacing");
					Controls.Add(_formatCodeEditor);
					Controls.Add(_lineSpacingEditor);
					Controls.Add(_characterSpacingEditor);
					ArrangeItems();
				}
				private void ArrangeItems()
				{
					// Gap between the two columns, taken from the rendering settings and the two
					// top editors.
					int gutter = LayoutUtils.GetGutter(ControlRendering, _formatCodeEditor, _lineSpacingEditor);
					// Example: Width 300 and gutter 10 give editWidth 300 / 2 - 10 / 2 = 145 for
					// each editor.
					int editWidth = Width / 2 - gutter / 2;
					_formatCodeEditor.Width = editWidth;
					
					_characterSpacingEditor.Top = _formatCodeEditor.Bottom;
					_characterSpacingEditor.Width = editWidth;
					
					// With the format editor at Left 0 and width 145, line spacing starts at 145 +
					// 5 = 150 and ends at 295.
					_lineSpacingEditor.Left = _formatCodeEditor.Right + gutter / 2;
					_lineSpacingEditor.Width = editWidth;
					
					// The container height follows the lower left editor, so the block is as tall
					// as its content.
					Height = _characterSpacingEditor.Bottom;
				}
				/// <summary>
				/// Re-lays out the block when its size changes. Setting Height inside ArrangeItems
				/// can raise one more resize, which computes the same height and stops.
				/// </summary>
				protected override void OnResize(EventArgs e)
				{
					base.OnResize(e);
					ArrangeItems();
				}
				private readonly TypedValueEditor _formatCodeEditor;
				private readonly TypedValueEditor _lineSpacingEditor;
				private readonly TypedValueEditor _characterSpacingEditor;
			}
			
			private readonly FormatEditControl _formatEditor;
			private readonly TypedValueEditor directionEditor;
			private readonly TypedValueEditor modeEditor;
		
			private readonly CheckBoxEx canIncreaseBox;
			private readonly CheckBoxEx canDecreaseBox;
			private readonly TypedValueEditor angleEditor;
			private readonly CheckBoxEx _shrinkToFit;
			private readonly TypedValueEditor _minCondenseRateEditor;
		}
		#endregion

		#region interactive sort Propertys

		/// <summary>
		/// Edits the TextBox's UserSort through a wrapper. A master check box turns interactive
		/// sorting on or off. Two radio pairs choose between the current scope, stored as an empty
		/// string, and a chosen sort target or sort expression scope.
		/// </summary>
		private sealed class InteractiveSortPage : TextBoxPageBase
		{
			public InteractiveSortPage(TextBoxDesigner designer)
				: base(designer, "InteractiveSort_Panel")
			{
				// The wrapper is created before Initialize because the editors are bound to it.
				_activeUserSort = new UserSortWrapper(TextBox.UserSort, TextBox);
				Initialize();
				UpdateUI();
				// Set last because UpdateUI checks the master box and the Choose buttons; with the
				// flag still false, their handlers return without rewriting the model while it is
				// being read.
				_isInitialized = true;
			}
			private void Initialize()
			{
				//ui
				_chkAddInteractiveSort = new CheckBoxEx(ServiceProvider);
				// Bound to the wrapper, so edits go through its change-checking setters.
				_tveSortExpression = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.SortExpression, _activeUserSort, "SortExpression");
				//target
				_lblSortTarget = new LabelEx(ServiceProvider, null);
				_rbSortTargetCurrent = new RadioButtonEx(ServiceProvider);
				_rbSortTargetChoose = new RadioButtonEx(ServiceProvider);
				_tveSortTarget = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, string.Empty, _activeUserSort, "SortTarget");
				// Groups the Choose radio button with the sort target editor; the scope pair below
				// is built the same way.
				_sortTargetControlGroup = new AssociatedControlGroup(_rbSortTargetChoose, _tveSortTarget, ServiceProvider);
				//scope
				_lblSortScope = new LabelEx(ServiceProvider, null);
				_rbSortScopeCurrent = new RadioButtonEx(ServiceProvider);
				_rbSortScopeChoose = new RadioButtonEx(ServiceProvider);
				_tveSortScope = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, string.Empty, _activeUserSort, "SortExpressionScope");
				_sortScopeControlGroup = new AssociatedControlGroup(_rbSortScopeChoose, _tveSortScope, ServiceProvider);
				using (new SuspendLayoutTransaction(this))
				{
					//ui
					_chkAddInteractiveSort.Checked = false;
					_chkAddInteractiveSort.Text = CommonSmartPanel.AddInteractiveSort;
					_chkAddInteractiveSort.CheckedChanged += OnAddInteractiveSortCheckedChanged;
					_tveSortExpression.Indentions = 1;
			
					//target
					_lblSortTarget.Text = CommonSmartPanel.SortTargetLabel;
					_lblSortTarget.Indentions = 1;
					_rbSortTargetCurrent.Checked = true;
					_rbSortTargetCurrent.Text = CommonSmartPanel.CurrentScope;
					_rbSortTargetCurrent.Indentions = 2;
					_rbSortTargetCurrent.CheckedChanged += OnSortTargetCurrentCheckedChanged;
					_rbSortTargetChoose.Checked = false;
					_rbSortTargetChoose.Text = CommonSmartPanel.InteractiveSortChoice;
					_rbSortTargetChoose.CheckedChanged += OnSortTargetChooseCheckedChanged;
					_tveSortTarget.Enabled = false;
					_sortTargetControlGroup.Indentions = 2;
			
					//scope
					_lblSortScope.Text = CommonSmartPanel.SortExpressionScopeLabel;
					_lblSortScope.Indentions = 1;
					_rbSortScopeCurrent.Checked = true;
					_rbSortScopeCurrent.Text = CommonSmartPanel.CurrentScope;
					_rbSortScopeCurrent.Indentions = 2;
					_rbSortScopeCurrent.CheckedChanged += OnSortScopeCurrentCheckedChanged;
					_rbSortScopeChoose.Checked = false;
					_rbSortScopeChoose.Text = CommonSmartPanel.InteractiveSortChoice;
					_rbSortScopeChoose.CheckedChanged += OnSortScopeChooseCheckedChanged;
					_tveSortScope.Enabled = false;
					_sortScopeControlGroup.Indentions = 2;
			
					this.Controls.Add(_chkAddInteractiveSort);
					this.Controls.Add(_tveSortExpression);
					DesignerActionContainer targetContainer = new DesignerActionContainer(ServiceProvider);
					targetContainer.Controls.Add(_lblSortTarget);
					targetContainer.Controls.Add(_rbSortTargetCurrent);
					targetContainer.Controls.Add(_sortTargetControlGroup);
					this.Controls.Add(targetContainer);
					DesignerActionContainer scopeContainer = new DesignerActionContainer(ServiceProvider);
					scopeContainer.Controls.Add(_lblSortScope);
					scopeContainer.Controls.Add(_rbSortScopeCurrent);
					scopeContainer.Controls.Add(_sortScopeControlGroup);
					this.Controls.Add(scopeContainer);
				}
			}
			/// <summary>
			/// Detaches this page's handlers from its controls; each field is null-checked first.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					if (_chkAddInteractiveSort != null)
					{
						_chkAddInteractiveSort.CheckedChanged -= OnAddInteractiveSortCheckedChanged;
					}
					if (_rbSortTargetCurrent != null)
					{
						_rbSortTargetCurrent.CheckedChanged -= OnSortTargetCurrentCheckedChanged;
					}
					if (_rbSortTargetChoose != null)
					{
						_rbSortTargetChoose.CheckedChanged -= OnSortTargetChooseCheckedChanged;
					}
					if (_rbSortScopeCurrent != null)
					{
						_rbSortScopeCurrent.CheckedChanged -= OnSortScopeCurrentCheckedChanged;
					}
					if (_rbSortScopeChoose != null)
					{
						_rbSortScopeChoose.CheckedChanged -= OnSortScopeChooseCheckedChanged;
					}
				}
				base.Dispose(disposing);
			}
			/// <summary>
			/// Unchecking caches the three sort values, then clears them in the model. Checking
			/// again restores the cached values if a cache exists, and otherwise leaves the model
			/// as it is. Example: expression E, an empty scope and target T are cached, cleared to
			/// empty, then written back on re-check.
			/// </summary>
			private void OnAddInteractiveSortCheckedChanged(object sender, EventArgs e)
			{
				if (!_isInitialized)
					return;
				if (_chkAddInteractiveSort.Checked)
				{
					// _cachedUserSort is only a marker that a cache was taken; it refers to the
					// same wrapper as _activeUserSort.
					if (_cachedUserSort != null)
					{
						_activeUserSort.SortExpression = _cachedSortExpression;
						_activeUserSort.SortExpressionScope = _cachedSortExpressionScope;
						_activeUserSort.SortTarget = _cachedSortTarget;
					}
					SetControlEnabledState(true);
				}
				else
				{
					//cache user sort
					_cachedUserSort = _activeUserSort;
					_cachedSortExpression = _activeUserSort.SortExpression;
					_cachedSortExpressionScope = _activeUserSort.SortExpressionScope;
					_cachedSortTarget = _activeUserSort.SortTarget;
					//clear user sort
					_activeUserSort.SortExpression = ExpressionInfo.FromString(string.Empty);
					_activeUserSort.SortExpressionScope = string.Empty;
					_activeUserSort.SortTarget = string.Empty;
					SetControlEnabledState(false);
				}
			}
			/// <summary>
			/// Current scope is stored as an empty SortTarget. The other radio button is unchecked
			/// by hand and the editor disabled.
			/// </summary>
			private void OnSortTargetCurrentCheckedChanged(object sender, EventArgs e)
			{
				if (!_isInitialized)
					return;
				if (_rbSortTargetCurrent.Checked)
				{
					_rbSortTargetChoose.Checked = false;
					_tveSortTarget.Enabled = false;
					_activeUserSort.SortTarget = string.Empty;
				}
			}
			private void OnSortTargetChooseCheckedChanged(object sender, EventArgs e)
			{
				if (!_isInitialized)
					return;
				if (_rbSortTargetChoose.Checked)
				{
					_rbSortTargetCurrent.Checked = false;
					_tveSortTarget.Enabled = true;
					// Copies whatever the editor currently holds. Convert.ToString turns a null
					// Value into an empty string, which means the same as Current.
					_activeUserSort.SortTarget = Convert.ToString(_tveSortTarget.Value);
				}
			}
			/// <summary>
			/// Same pattern as the target pair, applied to the sort expression scope.
			/// </summary>
			private void OnSortScopeCurrentCheckedChanged(object sender, EventArgs e)
			{
				if (!_isInitialized)
					return;
				if (_rbSortScopeCurrent.Checked)
				{
					_rbSortScopeChoose.Checked = false;
					_tveSortScope.Enabled = false;
					_activeUserSort.SortExpressionScope = string.Empty;
				}
			}
			private void OnSortScopeChooseCheckedChanged(object sender, EventArgs e)
			{
				if (!_isInitialized)
					return;
				if (_rbSortScopeChoose.Checked)
				{
					_rbSortScopeCurrent.Checked = false;
					_tveSortScope.Enabled = true;
					_activeUserSort.SortExpressionScope = Convert.ToString(_tveSortScope.Value);
				}
			}
			/// <summary>
			/// Shows the model in the controls. An empty sort expression leaves sorting off and the
			/// controls disabled. Otherwise the master box is checked, and each Choose radio is
			/// selected when its stored string is not empty.
			/// </summary>
			private void UpdateUI()
			{
				if (Utils.IsEmptyExpression(_activeUserSort.SortExpression))
				{
					SetControlEnabledState(false);
					return;
				}
				_chkAddInteractiveSort.Checked = true;
				SetControlEnabledState(true);
				if (!string.IsNullOrEmpty(_activeUserSort.SortTarget))
				{
					_rbSortTargetChoose.Checked = true;
					_rbSortTargetCurrent.Checked = false;
					_tveSortTarget.Enabled = true;
				}
				if (!string.IsNullOrEmpty(_activeUserSort.SortExpressionScope))
				{
					_rbSortScopeChoose.Checked = true;
					_rbSortScopeCurrent.Checked = false;
					_tveSortScope.Enabled = true;
				}
			}
			/// <summary>
			/// Toggles each dependent control but not the master check box, which stays usable so
			/// sorting can be turned back on.
			/// </summary>
			private void SetControlEnabledState(bool enabled)
			{
				_tveSortExpression.Enabled = enabled;
				_lblSortTarget.Enabled = enabled;
				_rbSortTargetCurrent.Enabled = enabled;
				_sortTargetControlGroup.Enabled = enabled;
				_lblSortScope.Enabled = enabled;
				_rbSortScopeCurrent.Enabled = enabled;
				_sortScopeControlGroup.Enabled = enabled;
			}
			
			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.TextBoxSPInteractiveSortContext;
				}
			}

			private CheckBoxEx _chkAddInteractiveSort;
			private TypedValueEditor _tveSortExpression;
			private LabelEx _lblSortTarget;
			private RadioButtonEx _rbSortTargetCurrent;
			private RadioButtonEx _rbSortTargetChoose;
			private TypedValueEditor _tveSortTarget;
			private AssociatedControlGroup _sortTargetControlGroup;
			private LabelEx _lblSortScope;
			private RadioButtonEx _rbSortScopeCurrent;
			private RadioButtonEx _rbSortScopeChoose;
			private TypedValueEditor _tveSortScope;
			private AssociatedControlGroup _sortScopeControlGroup;
			private readonly UserSortWrapper _activeUserSort;
			/// <summary>
			/// Not null once sorting has been switched off at least once; the three fields below
			/// hold the values saved at that time.
			/// </summary>
			private UserSortWrapper _cachedUserSort;
			private ExpressionInfo _cachedSortExpression;
			private string _cachedSortExpressionScope;
			private string _cachedSortTarget;
			private readonly bool _isInitialized;

			/// <summary>
			/// Stands in for UserSort so editors can bind to it. Each setter writes through only
			/// when the value differs, then raises a change notification on the owning TextBox. The
			/// attributes supply the UI type editor and type converters found through
			/// TypeDescriptor.
			/// </summary>
			private sealed class UserSortWrapper
			{
				private UserSort _realUserSort;
				private TextBox _owner;
				public UserSortWrapper(UserSort userSort, TextBox owner)
				{
					_realUserSort = userSort;
					_owner = owner;
				}
				/// <summary>
				/// Does nothing when there is no owner, site or change service. The null member and
				/// value arguments report a general change.
				/// </summary>
				private void RaiseComponentChanged()
				{
					if (_owner == null || _owner.Site == null)
						return;
					IComponentChangeService changeSvc = _owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
					if (changeSvc == null)
						return;
					changeSvc.OnComponentChanged(_owner, null, null, null);
				}
				[
				Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
				TypeConverter(typeof(FieldsListVariantExpressionInfoConverter))
				]
				public ExpressionInfo SortExpression
				{
					get
					{
						return _realUserSort.SortExpression;
					}
					set
					{
						// Setting a value equal by ExpressionInfo's != operator writes nothing and
						// raises nothing.
						if (_realUserSort.SortExpression != value)
						{
							_realUserSort.SortExpression = value;
							RaiseComponentChanged();
						}
					}
				}
				[TypeConverter(typeof(SortExpressionScopeConverter))]
				public string SortExpressionScope
				{
					get
					{
						return _realUserSort.SortExpressionScope;
					}
					set
					{
						// String inequality is ordinal and case-sensitive, so changing "a" to "A"
						// counts as a change; SortTarget below behaves the same way.
						if (_realUserSort.SortExpressionScope != value)
						{
							_realUserSort.SortExpressionScope = value;
							RaiseComponentChanged();
						}
					}
				}
				[TypeConverter(typeof(SortTargetConverter))]
				public string SortTarget
				{
					get
					{
						return _realUserSort.SortTarget;
					}
					set
					{
						if (_realUserSort.SortTarget != value)
						{
							_realUserSort.SortTarget = value;
							RaiseComponentChanged();
						}
					}
				}
			}
		}
		#endregion

		#region Data output
		/// <summary>
		/// Holds the element name and output editor, plus a Render As choice of three radio
		/// buttons. They map to DataElementStyle Auto, ElementNormal and AttributeNormal. Any other
		/// stored style leaves all three unchecked.
		/// </summary>
		private sealed class DataOutputPage : TextBoxPageBase
		{
			public DataOutputPage(TextItemDesigner designer)
				: base(designer, "DataOutput_Panel")
			{
				// Created first because RenderAsChangedHandler writes through it.
				_dataElementStyle = ComponentProperty.Create(TextItem, "DataElementStyle");
				using (new SuspendLayoutTransaction(this))
				{
					LabelEx renderAsLabel = new LabelEx(ServiceProvider, null);
					renderAsLabel.Text = TextBoxSmartPanel.RenderAs;
					renderAsLabel.TextAlign = ContentAlignment.BottomLeft;
					_autoRenderButton = new RadioButtonEx(ServiceProvider);
					_autoRenderButton.Text = CommonSmartPanel.Auto;
					// Each button's initial Checked value is set before its handler is attached,
					// so loading writes nothing.
					_autoRenderButton.Checked = TextItem.DataElementStyle == DataElementStyle.Auto;
					_autoRenderButton.CheckedChanged += RenderAsChangedHandler;
					_autoRenderButton.Indentions = 1;
					_elementRenderButton = new RadioButtonEx(ServiceProvider);
					_elementRenderButton.Text = CommonSmartPanel.Element;
					_elementRenderButton.Checked = TextItem.DataElementStyle == DataElementStyle.ElementNormal;
					_elementRenderButton.CheckedChanged += RenderAsChangedHandler;
					_elementRenderButton.Indentions = 1;
					_attributeRenderButton = new RadioButtonEx(ServiceProvider);
					_attributeRenderButton.Text = CommonSmartPanel.Attribute;
					_attributeRenderButton.Checked = TextItem.DataElementStyle == DataElementStyle.AttributeNormal;
					_attributeRenderButton.CheckedChanged += RenderAsChangedHandler;
					_attributeRenderButton.Indentions = 1;
					Controls.Add(new ElementNameAndOutputEditor(ServiceProvider, TextItem));
					Controls.Add(renderAsLabel);
					Controls.Add(_autoRenderButton);
					Controls.Add(_elementRenderButton);
					Controls.Add(_attributeRenderButton);
				}
			}
			/// <summary>
			/// Shared by all three buttons. It reads which button is checked now, not which one
			/// raised the event; when none is checked, nothing is written.
			/// </summary>
			private void RenderAsChangedHandler(object sender, EventArgs e)
			{
				if (_autoRenderButton.Checked)
				{
					DataElementStyle = DataElementStyle.Auto;
				}
				else if (_elementRenderButton.Checked)
				{
					DataElementStyle = DataElementStyle.ElementNormal;
				}
				else if (_attributeRenderButton.Checked)
				{
					DataElementStyle = DataElementStyle.AttributeNormal;
				}
			}

			public override Guid UserContext
			{
				get
				{
					return SmartPanelHelpConstants.TextBoxSPDataOutputContext;
				}
			}
			private readonly RadioButtonEx _autoRenderButton;
			private readonly RadioButtonEx _elementRenderButton;
			private readonly RadioButtonEx _attributeRenderButton;
			/// <summary>
			/// Write-only; stores through the ComponentProperty without calling
			/// RaiseComponentChanged.
			/// </summary>
			private DataElementStyle DataElementStyle
			{
				set
				{
					_dataElementStyle.SetValue(value);
				}
			}
			private ComponentProperty _dataElementStyle;
		}
		#endregion
		#region TextBoxPageBase

		/// <summary>
		/// Shared base for the pages. It provides typed views of the designer's item and designer,
		/// re-exposes the base property provider, and raises change notifications.
		/// </summary>
		internal class TextBoxPageBase : ReportItemPageBase
		{
			/// <summary>
			/// The short form always passes true for useStackLayoutManager.
			/// </summary>
			protected TextBoxPageBase(TextItemDesigner designer, string panelName)
				: this(designer, true, panelName)
			{
			}
			protected TextBoxPageBase(TextItemDesigner designer, bool useStackLayoutManager, string panelName)
				: base(designer, useStackLayoutManager, panelName)
			{
			}
			/// <summary>
			/// These are as casts, so each returns null when the item or designer is of another
			/// type. For example, TextBox is null for a CheckBox, and pages use that to skip
			/// TextBox-only controls.
			/// </summary>
			protected TextItem TextItem
			{
				get
				{
					return ReportItem as TextItem;
				}
			}
			protected TextBox TextBox
			{
				get
				{
					return ReportItem as TextBox;
				}
			}
			protected TextBoxDesigner TextBoxDesigner
			{
				get
				{
					return Designer as TextBoxDesigner;
				}
			}
			/// <summary>
			/// Hides the inherited member but returns the same provider.
			/// </summary>
			protected new PropertyItemProvider Properties
			{
				get
				{
					return base.Properties;
				}
			}
			/// <summary>
			/// Reports a general change on the TextItem. It returns without doing anything when the
			/// item is not a TextItem, has no site, or its site offers no IComponentChangeService.
			/// </summary>
			protected void RaiseComponentChanged()
			{
				if (TextItem == null || TextItem.Site == null)
					return;
				IComponentChangeService changeSvc = TextItem.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changeSvc == null)
					return;
				changeSvc.OnComponentChanged(TextItem, null, null, null);
			}
		}
		#endregion
	}
}
