/*
 * Builds the map designer's smart-panel pages for a layer: visibility and transparency, shadow
 * offset, and the size, color and marker rules with their General, Distribution and Legend tabs.
 * Each page binds editors to a designer's property descriptors and builds its controls in
 * InitializeControls, except MarkerRulePage, which builds them in its constructor. The rule pages
 * nest their tab pages in a CustomSizedSmartPanel, which reports a fixed height to layout. Pages
 * that listen to a rule's Enabled property unsubscribe on dispose. Radio-button choices are
 * written straight back to the designer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls.Toolbar;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	using DesignerActionUI = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
	using StackLayoutManager = GrapeCity.QuaveRen.Design.Controls.StackLayoutManager;
	using StackLayoutDirection = GrapeCity.QuaveRen.Design.Controls.StackLayoutDirection;
	using SuspendLayoutTransaction = GrapeCity.QuaveRen.Design.Controls.SuspendLayoutTransaction;
	using Action = System.Action;

	/// <summary>
	/// Container for nested page classes; it holds no state of its own.
	/// </summary>
	internal static class LayerPages
	{
		/// <summary>
		/// Size rule page for point, line and polygon layers: a default/custom choice bound to the
		/// rule's Enabled flag, the template's default size editor, and the rule's tabs, which are
		/// enabled only while the rule is.
		/// </summary>
		public class SizeRulePage : ItemBasePage<VectorLayerDesigner>
		{
			public SizeRulePage(IServiceProvider serviceProvider, string defaultLabel, string customLabel, string startSizeLabel, string endSizeLabel)
				: base(serviceProvider, "SizeRule_Panel")
			{
				_defaultLabel = defaultLabel;
				_customLabel = customLabel;
				_startSizeLabel = startSizeLabel;
				_endSizeLabel = endSizeLabel;
			}

			protected override void InitializeControls(Control.ControlCollection controls, VectorLayerDesigner layerDesigner)
			{
				// Drops the handler from a previously resolved rule, so initializing the page
				// again does not leave a listener on the old designer.
				UnsubscribeFromSizeRule(_sizeRuleDesigner);

				SpatialElementTemplateDesigner template;
				PropertyDescriptor sizeProperty;

				ResolveTargets(layerDesigner, out _sizeRuleDesigner, out template, out sizeProperty);

				// ResolveTargets fills nothing unless the layer is a point, line or polygon layer
				// designer, so any other layer type ends here.
				if (_sizeRuleDesigner == null)
				{
					throw new ArgumentException("The size rule designer is not resolved.", "layerDesigner");
				}

				// Option false means the template's default size is used and true means the rule
				// applies; the editor writes the choice to EnabledProperty.
				var useDefaultSize = new RadioButtonsGroupEditor(ServiceProvider, _sizeRuleDesigner, _sizeRuleDesigner.EnabledProperty);

				useDefaultSize.AddOption(_defaultLabel, false);
				useDefaultSize.AddOption(_customLabel, true);

				this.Controls.Add(useDefaultSize);

				// The default-size editor is bound to the template, not the rule: a marker's Size
				// for points and polygon centers, a line's Width for lines.
				AddEditor(MapSmartPanel.SizeRuleDefaultLabel, template, sizeProperty.Name);

				var tabs = new DesignerActionUI.WizardGroup(null, null, ServiceProvider);

				tabs.Steps.Add(new DesignerActionUI.WizardStep(
					tabs,
					new SizeRuleGeneralPage(ServiceProvider, _startSizeLabel, _endSizeLabel).Attach(_sizeRuleDesigner),
					MapSmartPanel.AppearanceRuleGeneralTitle,
					"",
					null));

				tabs.Steps.Add(new DesignerActionUI.WizardStep(
					tabs,
					new AppearanceRuleDistributionPage(ServiceProvider).Attach(_sizeRuleDesigner),
					MapSmartPanel.AppearanceRuleDistributionTitle,
					"",
					null));

				tabs.Steps.Add(new DesignerActionUI.WizardStep(
					tabs,
					new AppearanceRuleLegendPage(ServiceProvider).Attach(_sizeRuleDesigner),
					MapSmartPanel.AppearanceRuleLegendTitle,
					"",
					null));

				// The tabs start in the rule's current Enabled state; OnRuleEnabledChanged keeps
				// them in step afterwards.
				controls.Add(_tabs = new CustomSizedSmartPanel(ServiceProvider)
				{
					Enabled = _sizeRuleDesigner.Enabled,
					WizardGroup = tabs,
					Style = DesignerActionUI.SmartPanelStyle.DocumentView,
					DesiredHeight = TabsHeight
				});

				// Subscribed only after _tabs is assigned, because the handler writes
				// _tabs.Enabled.
				SubscribeOnSizeRule(_sizeRuleDesigner);
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					UnsubscribeFromSizeRule(_sizeRuleDesigner);
				}

				base.Dispose(disposing);
			}

			/// <summary>
			/// Null-tolerant, so it can be called before a rule has been resolved.
			/// </summary>
			private void SubscribeOnSizeRule(AppearanceRuleDesigner designer)
			{
				if (designer != null)
				{
					designer.EnabledProperty.AddValueChanged(designer, OnRuleEnabledChanged);
				}
			}

			private void UnsubscribeFromSizeRule(AppearanceRuleDesigner designer)
			{
				if (designer != null)
				{
					designer.EnabledProperty.RemoveValueChanged(designer, OnRuleEnabledChanged);
				}
			}

			/// <summary>
			/// Ignores notifications whose sender is not the rule currently bound to this page.
			/// </summary>
			private void OnRuleEnabledChanged(object sender, EventArgs args)
			{
				if (Equals(_sizeRuleDesigner, sender))
				{
					_tabs.Enabled = _sizeRuleDesigner.Enabled;
				}
			}

			/// <summary>
			/// Picks the rule, template and size property for the concrete layer type; the three
			/// casts are separate checks, so all outputs stay null for any other type.
			/// </summary>
			private static void ResolveTargets(VectorLayerDesigner layerDesigner, out SizeRuleDesigner sizeRuleDesigner, out SpatialElementTemplateDesigner template, out PropertyDescriptor sizeProperty)
			{
				sizeRuleDesigner = null;
				template = null;
				sizeProperty = null;

				var pointLayerDesigner = layerDesigner as PointLayerDesigner;
				if (pointLayerDesigner != null)
				{
					sizeRuleDesigner = pointLayerDesigner.PointRules.SizeRule;
					template = pointLayerDesigner.PointTemplate;
					sizeProperty = ((MarkerTemplateDesigner)template).SizeProperty;
				}

				var lineLayerDesigner = layerDesigner as LineLayerDesigner;
				if (lineLayerDesigner != null)
				{
					sizeRuleDesigner = lineLayerDesigner.LineRules.SizeRule;
					template = lineLayerDesigner.LineTemplate;
					sizeProperty = ((LineTemplateDesigner)template).WidthProperty;
				}

				var polygonLayerDesigner = layerDesigner as PolygonLayerDesigner;
				if (polygonLayerDesigner != null)
				{
					// Polygon layers size their center-point markers, not the polygons themselves.
					sizeRuleDesigner = polygonLayerDesigner.CenterPointRules.SizeRule;
					template = polygonLayerDesigner.CenterPointTemplate;
					sizeProperty = ((MarkerTemplateDesigner)template).SizeProperty;
				}
			}

			/// <summary>
			/// Height in pixels that the tab panel asks for through GetDesiredSize.
			/// </summary>
			private const int TabsHeight = 440;

			private readonly string _defaultLabel;
			private readonly string _customLabel;
			private readonly string _startSizeLabel;
			private readonly string _endSizeLabel;

			/// <summary>
			/// The rule whose Enabled property this page currently listens to; replaced on each
			/// InitializeControls.
			/// </summary>
			private SizeRuleDesigner _sizeRuleDesigner;
			private CustomSizedSmartPanel _tabs;
		}

		/// <summary>
		/// General tab of a size rule: the data field, then start and end size editors placed side
		/// by side in one table row.
		/// </summary>
		public class SizeRuleGeneralPage : ItemBasePage<SizeRuleDesigner>
		{
			public SizeRuleGeneralPage(IServiceProvider serviceProvider, string startSizeLabel, string endSizeLabel)
				: base(serviceProvider, "General_Panel")
			{
				_startSizeLabel = startSizeLabel;
				_endSizeLabel = endSizeLabel;
			}

			protected override void InitializeControls(Control.ControlCollection controls, SizeRuleDesigner designer)
			{
				AddEditor(MapSmartPanel.SizeRuleDataFieldLabel, designer, designer.DataValueProperty.Name);

				// The anonymous object only names the two editors for the table below; they are
				// not added to the page until AddTable.
				var fieldEditor = new
				{
					StartSize = CreateEditor(_startSizeLabel, designer, designer.StartSizeProperty.Name),
					EndSize = CreateEditor(_endSizeLabel, designer, designer.EndSizeProperty.Name)
				};

				AddTable(new[,]
				{
					{fieldEditor.StartSize, fieldEditor.EndSize}
				});
			}

			private readonly string _startSizeLabel;
			private readonly string _endSizeLabel;
		}

		/// <summary>
		/// Color rule page: four options (default template, palette, ranges, custom colors) that
		/// set the switcher's Enabled flag and rule type, plus General, Distribution and Legend
		/// tabs that are rebuilt for the current type.
		/// </summary>
		public class ColorRulePage : ItemBasePage<ColorRuleDesignerSwitcher>
		{
			public ColorRulePage(IServiceProvider serviceProvider)
				: base(serviceProvider, "ColorRule_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, ColorRuleDesignerSwitcher designer)
			{
				var applyDefaultTemplate = new RadioButtonEx(ServiceProvider)
				{
					Text = MapSmartPanel.ColorRuleApplyDefaultTemplateLabel
				};

				Controls.Add(applyDefaultTemplate);

				var applyColorPalette = new RadioButtonEx(ServiceProvider)
				{
					Text = MapSmartPanel.ColorRuleApplyColorPaletteLabel
				};

				Controls.Add(applyColorPalette);

				var applyColorRanges = new RadioButtonEx(ServiceProvider)
				{
					Text = MapSmartPanel.ColorRuleApplyColorRangesLabel
				};

				Controls.Add(applyColorRanges);

				var applyCustomColors = new RadioButtonEx(ServiceProvider)
				{
					Text = MapSmartPanel.ColorRuleApplyCustomColorsLabel
				};

				Controls.Add(applyCustomColors);

				var tabs = new DesignerActionUI.WizardGroup(null, null, ServiceProvider);

				_generalPage = new ColorRuleGeneralPage(ServiceProvider);
				tabs.AddStep(_generalPage.Attach(designer), MapSmartPanel.AppearanceRuleGeneralTitle, "", null);

				_distributionPage = new AppearanceRuleDistributionPage(ServiceProvider);
				// The Distribution and Legend tabs bind to the switcher's CurrentDesigner, the
				// concrete rule for the current type, while the General tab binds to the switcher
				// itself.
				tabs.AddStep(_distributionPage.Attach(designer.CurrentDesigner), MapSmartPanel.AppearanceRuleDistributionTitle, "", null);

				_legendPage = new ColorRuleLegendPage(ServiceProvider);
				tabs.AddStep(_legendPage.Attach(designer.CurrentDesigner), MapSmartPanel.AppearanceRuleLegendTitle, "", null);

				var contentTabs = new CustomSizedSmartPanel(ServiceProvider)
				{
					WizardGroup = tabs,
					Style = DesignerActionUI.SmartPanelStyle.DocumentView,
					DesiredHeight = TabsHeight
				};

				controls.Add(contentTabs);

				// States are set before any handler is attached, so loading the page writes
				// nothing back to the designer. A disabled rule checks only the default option; an
				// enabled one checks the option matching Type.
				applyDefaultTemplate.Checked = !designer.Enabled;
				applyColorPalette.Checked = designer.Enabled && designer.Type == ColorRuleType.ColorPalette;
				applyColorRanges.Checked = designer.Enabled && designer.Type == ColorRuleType.ColorRange;
				applyCustomColors.Checked = designer.Enabled && designer.Type == ColorRuleType.Custom;

				contentTabs.Enabled = designer.Enabled;

				// Runs whenever the default option's checked state changes, so designer.Enabled
				// always mirrors it and the tabs follow.
				applyDefaultTemplate.CheckedChanged += (sender, args) =>
				{
					designer.Enabled = !applyDefaultTemplate.Checked;

					contentTabs.Enabled = designer.Enabled;
				};

				// These handlers act only when their option becomes checked; see
				// OnColorRuleTypeChecked.
				applyColorPalette.CheckedChanged += (sender, args) => OnColorRuleTypeChecked(applyColorPalette, ColorRuleType.ColorPalette, designer);
				applyColorRanges.CheckedChanged += (sender, args) => OnColorRuleTypeChecked(applyColorRanges, ColorRuleType.ColorRange, designer);
				applyCustomColors.CheckedChanged += (sender, args) => OnColorRuleTypeChecked(applyCustomColors, ColorRuleType.Custom, designer);
			}

			/// <summary>
			/// Sets the type first so CurrentDesigner reflects it, then rebuilds the General
			/// controls and rebinds the Distribution and Legend tabs to the new concrete rule.
			/// Example: checking ranges makes CurrentDesigner a range rule, and General then shows
			/// start, middle and end color editors.
			/// </summary>
			private void OnColorRuleTypeChecked(RadioButtonEx radioButton, ColorRuleType targetType, ColorRuleDesignerSwitcher designer)
			{
				if (radioButton.Checked)
				{
					designer.TypeProperty.SetValue(designer, targetType);
					_generalPage.UpdateTypeSpecificControls(designer);
					_distributionPage.UpdateDesigner(designer.CurrentDesigner);
					_legendPage.Update(designer.CurrentDesigner);
				}
			}

			private const int TabsHeight = 440;

			private ColorRuleGeneralPage _generalPage;
			private AppearanceRuleDistributionPage _distributionPage;
			private ColorRuleLegendPage _legendPage;

			/// <summary>
			/// General tab of a color rule: the data field editor, followed by controls that depend
			/// on which concrete rule the switcher holds.
			/// </summary>
			private class ColorRuleGeneralPage : ItemBasePage<ColorRuleDesignerSwitcher>
			{
				public ColorRuleGeneralPage(IServiceProvider serviceProvider)
					: base(serviceProvider, "General_Panel")
				{
				}

				protected override void InitializeControls(Control.ControlCollection controls, ColorRuleDesignerSwitcher designer)
				{
					// The editor targets the switcher, but takes its property name from the
					// current concrete rule's DataValueProperty.
					controls.Add(CreateEditor(MapSmartPanel.ColorRuleDataFieldLabel, designer, designer.CurrentDesigner.DataValueProperty.Name));

					AddTypeSpecificControls(designer, controls);
				}

				/// <summary>
				/// Removes and disposes the old type-specific controls, then appends new ones after
				/// the data field editor.
				/// </summary>
				public void UpdateTypeSpecificControls(ColorRuleDesignerSwitcher designer)
				{
					RemoveTypeSpecificControls();

					AddTypeSpecificControls(designer, Controls);
				}

				private void AddTypeSpecificControls(ColorRuleDesignerSwitcher designer, Control.ControlCollection controls)
				{
					_typeSpecificControls = CreateTypeSpecificControls(designer);

					foreach (var typeSpecific in _typeSpecificControls)
					{
						controls.Add(typeSpecific);
					}
				}

				/// <summary>
				/// Safe to call when nothing has been added yet; the field is cleared so a second
				/// call does nothing.
				/// </summary>
				private void RemoveTypeSpecificControls()
				{
					if (_typeSpecificControls != null)
					{
						foreach (var typeSpecific in _typeSpecificControls)
						{
							Controls.Remove(typeSpecific);
							typeSpecific.Dispose();
						}

						_typeSpecificControls = null;
					}
				}

				private const int CustomColorsSpacing = 8;

				/// <summary>
				/// Controls currently shown for the rule type; null after removal.
				/// </summary>
				private Control[] _typeSpecificControls;

				/// <summary>
				/// Palette rule gives one palette editor; range rule gives start, middle and end
				/// color editors; custom rule gives an empty spacer label and a custom colors list.
				/// Any other designer gives an empty array, so only the data field remains.
				/// </summary>
				private Control[] CreateTypeSpecificControls(ColorRuleDesignerSwitcher designer)
				{
					var colorPaletteDesigner = designer.CurrentDesigner as ColorRulePaletteDesigner;

					if (colorPaletteDesigner != null)
					{
						return new Control[]
						{
							CreateEditor(MapSmartPanel.ColorRulePaletteLabel, designer, colorPaletteDesigner.PaletteProperty.Name)
						};
					}

					var colorRangeDesigner = designer.CurrentDesigner as ColorRangeRuleDesigner;

					if (colorRangeDesigner != null)
					{
						return new Control[]
						{
							CreateEditor(MapSmartPanel.ColorRuleStartColorLabel, designer, colorRangeDesigner.StartColorProperty.Name),
							CreateEditor(MapSmartPanel.ColorRuleMiddleColorLabel, designer, colorRangeDesigner.MiddleColorProperty.Name),
							CreateEditor(MapSmartPanel.ColorRuleEndColorLabel, designer, colorRangeDesigner.EndColorProperty.Name)
						};
					}

					var customColorRuleDesigner = designer.CurrentDesigner as CustomColorRuleDesigner;

					if (customColorRuleDesigner != null)
					{
						return new Control[]
						{
							new LabelEx(ServiceProvider, null)
							{
								Height = CustomColorsSpacing,
								Text = string.Empty
							},
							new CustomColorsCollectionEditor(ServiceProvider, customColorRuleDesigner.CustomColors)
						};
					}

					return new Control[0];
				}
			}

			/// <summary>
			/// List editor for a custom color rule's colors, whose toolbar add button is a color
			/// expression picker.
			/// </summary>
			private class CustomColorsCollectionEditor : CollectionEditor<ExpressionInfo, MapCustomColorDesigner>
			{
				private readonly DesignCollection<ExpressionInfo, MapCustomColorDesigner> _collection;

				public CustomColorsCollectionEditor(IServiceProvider serviceProvider, DesignCollection<ExpressionInfo, MapCustomColorDesigner> collection)
					: base(serviceProvider, collection)
				{
					_collection = collection;

					// Initialize runs before CustomizeToolbar, so the base toolbar items exist
					// when one of them is replaced.
					Initialize();

					CustomizeToolbar();
				}

				private void CustomizeToolbar()
				{
					var colorsDropdownButton = new ToolStripColorExpressionSelector(ServiceProvider)
					{
						Image = CommonSmartPanel.Add,
						Text = CommonSmartPanel.AddButtonText,
						DisplayStyle = ToolStripItemDisplayStyle.Image
					};

					// Each pick appends one new color item. A value that is null or not an
					// ExpressionInfo adds nothing.
					colorsDropdownButton.SelectedValueChanged += (sender, args) =>
					{
						var color = colorsDropdownButton.Value as ExpressionInfo;

						if (null == color)
						{
							return;
						}

						var itemDesigner = _collection.CreateInstance(typeof(ExpressionInfo));

						itemDesigner.Color = color;

						_collection.Add(itemDesigner);
					};

					var toolbarContentItem = new ToolbarDropDown { Alignment = LeftRightAlignment.Right };

					var toolstrip = (ToolStrip)toolbarContentItem.Control;
					toolstrip.GripStyle = ToolStripGripStyle.Hidden;
					toolstrip.Anchor = AnchorStyles.None;
					toolstrip.Items.Add(colorsDropdownButton);

					// Replaces the toolbar item at index 1 with the color picker drop-down; the
					// base toolbar must already hold at least two items here.
					this.Toolbar.Items.RemoveAt(1);
					this.Toolbar.Items.Insert(1, toolbarContentItem);
				}

				/// <summary>
				/// Each list row shows the color expression's text.
				/// </summary>
				protected override ListViewItem ToNestedViewItem(MapCustomColorDesigner itemDesigner)
				{
					return new ListViewItem(itemDesigner.Color.ToString());
				}
			}

			/// <summary>
			/// Legend tab for color rules: adds the show-in-color-scale editor above the common
			/// legend controls.
			/// </summary>
			private class ColorRuleLegendPage : AppearanceRuleLegendPage
			{
				public ColorRuleLegendPage(IServiceProvider serviceProvider)
					: base(serviceProvider)
				{
				}

				protected override void InitializeControls(Control.ControlCollection controls, AppearanceRuleDesigner designer)
				{
					// Direct cast: the rule attached to this page must be a ColorRuleDesignerBase,
					// or this throws InvalidCastException.
					var colorRuleDesigner = (ColorRuleDesignerBase)designer;
					AddEditor(MapSmartPanel.ColorRuleShowInColorScaleLabel, colorRuleDesigner, colorRuleDesigner.ShowInColorScaleProperty.Name);

					base.InitializeControls(controls, designer);
				}
			}
		}

		/// <summary>
		/// Legend tab shared by all rules: a show-in-legend check box that enables the legend name
		/// and text editors.
		/// </summary>
		public class AppearanceRuleLegendPage : ItemBasePage<AppearanceRuleDesigner>
		{
			public AppearanceRuleLegendPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "Legend_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, AppearanceRuleDesigner designer)
			{
				var showInLegendChecker = new CheckBoxEx(ServiceProvider)
				{
					Text = MapSmartPanel.AppearanceRuleLegendShowLabel
				};

				Controls.Add(showInLegendChecker);

				var legendNameEditor = AddEditor(MapSmartPanel.AppearanceRuleLegendNameLabel, designer, designer.LegendNameProperty.Name);
				var legendTextEditor = AddEditor(MapSmartPanel.AppearanceRuleLegendTextLabel, designer, designer.LegendTextProperty.Name);

				// Turning the legend off disables both editors and clears the legend name in the
				// designer and in its editor; the legend text is kept.
				Action<bool> updateEditorsState = showLegend =>
				{
					legendNameEditor.Enabled = showLegend;
					legendTextEditor.Enabled = showLegend;

					if (!showLegend)
					{
						// Uses the page's bound Designer, not the designer argument captured at
						// initialization.
						Designer.LegendNameProperty.SetValue(Designer, null);
						// controls has no off-binding mechanism
						legendNameEditor.Value = null;
					}
				};

				// The check box starts checked only when the legend name is a non-empty string; it
				// is set before the handler is attached, so this sets no value.
				showInLegendChecker.Checked = !string.IsNullOrEmpty((string)designer.LegendNameProperty.GetValue(designer));

				showInLegendChecker.CheckedChanged += (sender, args) => updateEditorsState.Invoke(showInLegendChecker.Checked);

				// Applies the initial state once. With an empty name, this disables the editors
				// and writes null to the legend name.
				updateEditorsState.Invoke(showInLegendChecker.Checked);
			}
		}

		/// <summary>
		/// Visibility tab of a layer: four mutually exclusive modes (show, hide, zoom-based,
		/// expression), the zoom range editors, and a transparency editor.
		/// </summary>
		public class VisibilityPage : ItemBasePage<LayerDesigner>
		{
			public VisibilityPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "Visibility_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, LayerDesigner designer)
			{
				_designer = designer;

				_visibilityLabel = new LabelEx(ServiceProvider, null)
				{
					Text = MapSmartPanel.LayerPagesVisibility
				};

				_showButton = new RadioButtonEx(ServiceProvider)
				{
					Text = MapSmartPanel.LayerPagesShow,
					Indentions = 1,
				};

				_showButton.CheckedChanged += ShowButtonCheckedChanged;

				_hideButton = new RadioButtonEx(ServiceProvider)
				{
					Text = MapSmartPanel.LayerPagesHide,
					Indentions = 1
				};

				_hideButton.CheckedChanged += HideButtonCheckedChanged;

				_zoomBasedButton = new RadioButtonEx(ServiceProvider)
				{
					Text = MapSmartPanel.LayerPagesZoomBased,
					Indentions = 1,
				};

				_zoomBasedButton.CheckedChanged += ZoomBasedButtonCheckedChanged;

				// Each button gets its handler only after its initial state is set, so building
				// the page writes nothing back to the designer.
				_expressionBasedButton = new RadioButtonEx(ServiceProvider)
				{
					Text = MapSmartPanel.LayerPagesExpressionBased,
					Indentions = 1,
					Checked = !designer.Component.VisibilityMode.IsConstant,
				};

				_expressionBasedButton.CheckedChanged += ExpressionBasedButtonCheckedChanged;
				_visibilityExpressionEditor = CreateEditor(CommonSmartPanel.Expression, designer, designer.VisibilityProperty.Name);

				controls.Add(_visibilityLabel);
				controls.Add(_showButton);
				controls.Add(_hideButton);
				controls.Add(_zoomBasedButton);
				controls.Add(_expressionBasedButton);
				controls.Add(_visibilityExpressionEditor);

				controls.Add(TableLayoutContainer.Create(ServiceProvider, new[,]
				{
					{
						_minimumZoomEditor = CreateEditor(MapSmartPanel.LayerPagesMinimumZoom, designer, designer.MinimumZoomProperty.Name),
						_maximumZoomEditor = CreateEditor(MapSmartPanel.LayerPagesMaximumZoom, designer, designer.MaximumZoomProperty.Name)
					}
				}));

				AddEditor(MapSmartPanel.LayerPagesTransparency, designer, designer.TransparencyProperty.Name);

				// A non-constant visibility expression keeps the expression mode and leaves the
				// other three buttons unchecked.
				if (!designer.Component.VisibilityMode.IsConstant)
				{
					_expressionBasedButton.Checked = true;
					return;
				}

				var evaluator = (IExpressionEvaluatorService)ServiceProvider.GetService(typeof(IExpressionEvaluatorService));

				// A constant value is parsed as a MapVisibilityMode name, e.g. "ZoomBased" checks
				// the zoom-based button; Enum.Parse throws ArgumentException for any other text.
				var labelIndex = (MapVisibilityMode)Enum.Parse(typeof(MapVisibilityMode), (string)designer.Component.VisibilityMode);

				_showButton.Checked = labelIndex == MapVisibilityMode.Visible;
				_hideButton.Checked = labelIndex == MapVisibilityMode.Hidden;
				_zoomBasedButton.Checked = labelIndex == MapVisibilityMode.ZoomBased;
			}

			/// <summary>
			/// Each mode handler acts only when its own button becomes checked. It writes the mode
			/// and sets which editors are enabled, then unchecks the other three buttons; their
			/// handlers then see Checked false and do nothing.
			/// </summary>
			private void ShowButtonCheckedChanged(object sender, EventArgs e)
			{
				if (_showButton.Checked)
				{
					_designer.VisibilityProperty.SetValue(
						_designer,
						ExpressionInfo.FromString(MapVisibilityMode.Visible.ToString())
					);
					_visibilityExpressionEditor.Enabled = false;
					// Clears the expression text shown in the editor, since a fixed mode replaces
					// any expression.
					_visibilityExpressionEditor.ValueAsExpression = string.Empty;
					_minimumZoomEditor.Enabled = false;
					_maximumZoomEditor.Enabled = false;
					_expressionBasedButton.Checked = false;
					_hideButton.Checked = false;
					_zoomBasedButton.Checked = false;
				}
			}

			private void HideButtonCheckedChanged(object sender, System.EventArgs e)
			{
				if (_hideButton.Checked)
				{
					_designer.VisibilityProperty.SetValue(
						_designer,
						ExpressionInfo.FromString(MapVisibilityMode.Hidden.ToString())
					);
					_visibilityExpressionEditor.Enabled = false;
					_visibilityExpressionEditor.ValueAsExpression = string.Empty;
					_minimumZoomEditor.Enabled = false;
					_maximumZoomEditor.Enabled = false;
					_expressionBasedButton.Checked = false;
					_showButton.Checked = false;
					_zoomBasedButton.Checked = false;
				}
			}

			private void ZoomBasedButtonCheckedChanged(object sender, System.EventArgs e)
			{
				if (_zoomBasedButton.Checked)
				{
					_designer.VisibilityProperty.SetValue(
						_designer,
						ExpressionInfo.FromString(MapVisibilityMode.ZoomBased.ToString())
					);
					_visibilityExpressionEditor.Enabled = false;
					_visibilityExpressionEditor.ValueAsExpression = string.Empty;
					// Zoom-based is the only mode that enables the minimum and maximum zoom
					// editors.
					_minimumZoomEditor.Enabled = true;
					_maximumZoomEditor.Enabled = true;
					_expressionBasedButton.Checked = false;
					_showButton.Checked = false;
					_hideButton.Checked = false;
				}
			}

			/// <summary>
			/// Stores an empty expression and enables the expression editor, so the user enters the
			/// visibility condition there.
			/// </summary>
			private void ExpressionBasedButtonCheckedChanged(object sender, System.EventArgs e)
			{
				if (_expressionBasedButton.Checked)
				{
					_visibilityExpressionEditor.Enabled = true;
					_designer.VisibilityProperty.SetValue(
						_designer,
						ExpressionInfo.FromString(""));
					_minimumZoomEditor.Enabled = false;
					_maximumZoomEditor.Enabled = false;
					_zoomBasedButton.Checked = false;
					_showButton.Checked = false;
					_hideButton.Checked = false;
				}
			}

			private LabelEx _visibilityLabel;
			private TypedValueEditor _minimumZoomEditor;
			private TypedValueEditor _maximumZoomEditor;
			private TypedValueEditor _visibilityExpressionEditor;
			private RadioButtonEx _showButton;
			private RadioButtonEx _hideButton;
			private RadioButtonEx _zoomBasedButton;
			private RadioButtonEx _expressionBasedButton;
			private LayerDesigner _designer;
		}

		/// <summary>
		/// Appearance tab for a spatial element template: the base appearance controls with the
		/// ShadowOffset option, plus a shadow offset editor.
		/// </summary>
		public class AppearancePage : MapPages.AppearancePage<SpatialElementTemplateDesigner>
		{
			public AppearancePage(IServiceProvider serviceProvider)
				: base(serviceProvider, MapPages.AppearancePage<SpatialElementTemplateDesigner>.Options.ShadowOffset)
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, SpatialElementTemplateDesigner designer)
			{
				base.InitializeControls(controls, designer);

				// The null second cell leaves the other column of the row empty.
				AddTable(new[,] { { CreateEditor(MapSmartPanel.ShadowOffsetLabel, designer, Styles.ShadowOffset), null } });
			}
		}

		/// <summary>
		/// Distribution tab shared by rules: a distribution type editor, then either the bucket
		/// count and range editors or, for a custom distribution, a bucket list.
		/// </summary>
		public class AppearanceRuleDistributionPage : ItemBasePage<AppearanceRuleDesigner>
		{
			public AppearanceRuleDistributionPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "Distribution_Panel")
			{
			}

			protected override void InitializeControls(Control.ControlCollection controls, AppearanceRuleDesigner designer)
			{
				var distributionTypeEditor = AddEditor(MapSmartPanel.MarkerRuleDistributionTypeLabel, designer, designer.DistributionTypeProperty.Name);

				var ruleDistributionEditors = new Control[]
				{
					CreateEditor(MapSmartPanel.MarkerRuleDistributionSubrangesLabel, designer, designer.BucketCountProperty.Name),
					CreateEditor(MapSmartPanel.MarkerRUleDistributionRangeStartLabel, designer, designer.StartValueProperty.Name),
					CreateEditor(MapSmartPanel.MarkerRuleDistributionRangeEndLabel, designer, designer.EndValueProperty.Name)
				};

				var separator = new LabelEx(ServiceProvider, null)
				{
					Height = BucketsSpacing,
					Text = string.Empty
				};

				_bucketsEditor = new BucketsCollectionEditor(ServiceProvider, designer.Buckets);

				// Removes every optional control, then adds back only the set that fits the
				// current type. Removing first prevents duplicates and keeps the optional controls
				// after the type editor.
				_updateEditors = () =>
				{
					ruleDistributionEditors.ForEach(editor => Controls.Remove(editor));

					Controls.Remove(separator);
					Controls.Remove(_bucketsEditor);

					// Reads the type from the bound Designer, so the same closure still works
					// after UpdateDesigner rebinds the page.
					var distributionType = Designer.DistributionTypeProperty.GetValue(Designer) as ExpressionInfo;

					if (IsCustomDistribution(distributionType))
					{
						Controls.Add(separator);
						Controls.Add(_bucketsEditor);
					}
					else
					{
						Controls.AddRange(ruleDistributionEditors);
					}
				};

				distributionTypeEditor.ValueChanged += (sender, args) =>
				{
					_updateEditors.Invoke();
				};

				_updateEditors.Invoke();
			}

			/// <summary>
			/// Rebinds the tab to another rule, such as a color rule whose concrete type changed.
			/// The bucket list is recreated over the new rule's Buckets before the layout is
			/// refreshed.
			/// </summary>
			public void UpdateDesigner(AppearanceRuleDesigner designer)
			{
				Controls.Remove(_bucketsEditor);

				_bucketsEditor = new BucketsCollectionEditor(ServiceProvider, designer.Buckets);

				Update(designer);

				_updateEditors.Invoke();
			}

			/// <summary>
			/// Compares the expression text with the enum name "Custom", case-sensitively. "Custom"
			/// is true, while "custom", null or a field expression are false, which shows the range
			/// editors.
			/// </summary>
			private static bool IsCustomDistribution(ExpressionInfo distributionType)
			{
				return (null != distributionType) &&
					StringComparer.InvariantCulture.Equals(MapRuleDistributionType.Custom.ToString(), distributionType.ToString());
			}

			private const int BucketsSpacing = 8;

			private BucketsCollectionEditor _bucketsEditor;
			/// <summary>
			/// Starts as a no-op, so UpdateDesigner does nothing harmful before InitializeControls
			/// has run.
			/// </summary>
			private Action _updateEditors = () => { };

			/// <summary>
			/// Sortable list of a rule's buckets, edited by start and end value.
			/// </summary>
			private class BucketsCollectionEditor : SortableCollectionEditor<MapBucket, MapBucketDesigner>
			{
				public BucketsCollectionEditor(IServiceProvider serviceProvider, DesignCollection<MapBucket, MapBucketDesigner> collection)
					: base(serviceProvider, collection, MapSmartPanel.MapRuleBucketsTitle)
				{
					Initialize();
				}

				protected override IEnumerable<Control> CreateItemEditors()
				{
					// A throwaway designer over a new bucket, used only to supply property names
					// for the item editors.
					var sampleBucketDesigner = new MapBucketDesigner(new MapBucket());

					return new[]
					{
						new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, MapSmartPanel.MapRuleBucketStartValueLabel, sampleBucketDesigner, sampleBucketDesigner.StartValueProperty.Name),
						new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, MapSmartPanel.MapRuleBucketEndValueLabel, sampleBucketDesigner, sampleBucketDesigner.EndValueProperty.Name),
					};
				}

				protected override ListViewItem ToNestedViewItem(MapBucketDesigner itemDesigner)
				{
					return new ListViewItem(GetString(itemDesigner));
				}

				/// <summary>
				/// Formats a bucket as "start:end", e.g. "10:20"; a missing start gives ":20".
				/// </summary>
				private static string GetString(MapBucketDesigner itemDesigner)
				{
					var startValue = GrapeCity.Enterprise.Data.DataEngine.Extensions.FunctionalExtensions.IfNotNull(itemDesigner.StartValueProperty.GetValue(itemDesigner), x => x.ToString());

					var endValue = GrapeCity.Enterprise.Data.DataEngine.Extensions.FunctionalExtensions.IfNotNull(itemDesigner.EndValueProperty.GetValue(itemDesigner), x => x.ToString());

					return string.Format("{0}:{1}", startValue ?? string.Empty, endValue ?? string.Empty);
				}
			}
		}

		/// <summary>
		/// Smart panel that reports a preset size to a layout manager instead of its measured size.
		/// </summary>
		internal class CustomSizedSmartPanel : SmartPanelControl, ILayoutElement
		{
			public int? DesiredWidth { get; set; }
			public int? DesiredHeight { get; set; }

			public CustomSizedSmartPanel(IServiceProvider serviceProvider)
				: base(serviceProvider)
			{
			}

			/// <summary>
			/// Ignores availableSize. Example: DesiredHeight 440 with a current Width of 300 gives
			/// 300 x 440; unset values fall back to the current size.
			/// </summary>
			public Size GetDesiredSize(Size availableSize)
			{
				return new Size(DesiredWidth ?? Width, DesiredHeight ?? Height);
			}
		}

		/// <summary>
		/// Marker rule page: a default/custom option bound to the rule's Enabled flag, the marker's
		/// default style editor, and the rule's tabs, built once in the constructor.
		/// </summary>
		public class MarkerRulePage : ItemBasePage
		{
			public MarkerRulePage(IServiceProvider serviceProvider, MarkerDesigner marker, MarkerRuleDesigner markerRule)
				: base(serviceProvider, "MarkerRule_Panel")
			{
				if (marker == null)
				{
					throw new ArgumentNullException("marker");
				}

				if (markerRule == null)
				{
					throw new ArgumentNullException("markerRule");
				}

				_marker = marker;
				_markerRule = markerRule;

				// The vertical stack layout manager is registered for disposal together with the
				// page.
				ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider)
				{
					Direction = StackLayoutDirection.Vertical
				});

				// Layout is suspended while the controls are added and resumed when the
				// transaction is disposed.
				using (new SuspendLayoutTransaction(this, true))
				{
					var useDefaultSize = new RadioButtonsGroupEditor(ServiceProvider, _markerRule, _markerRule.EnabledProperty);

					useDefaultSize.AddOption(MapSmartPanel.MarkerRuleUseDefaultLabel, false);
					useDefaultSize.AddOption(MapSmartPanel.MarkerRuleUseCustomLabel, true);

					Controls.Add(useDefaultSize);

					AddEditor(MapSmartPanel.MarkerRuleDefaultLabel, _marker, _marker.MarkerStyleProperty.Name);

					var tabs = new DesignerActionUI.WizardGroup(null, null, ServiceProvider);

					tabs.AddStep(new PointLayerPages.MarkerRuleGeneralPage(ServiceProvider).Attach(_markerRule), MapSmartPanel.AppearanceRuleGeneralTitle, "", null);
					tabs.AddStep(new AppearanceRuleDistributionPage(ServiceProvider).Attach(_markerRule), MapSmartPanel.AppearanceRuleDistributionTitle, "", null);
					tabs.AddStep(new AppearanceRuleLegendPage(ServiceProvider).Attach(_markerRule), MapSmartPanel.AppearanceRuleLegendTitle, "", null);

					Controls.Add(_tabs = new CustomSizedSmartPanel(ServiceProvider)
					{
						Enabled = _markerRule.Enabled,
						WizardGroup = tabs,
						Style = DesignerActionUI.SmartPanelStyle.DocumentView,
						DesiredHeight = TabsHeight
					});

					// Subscribed after _tabs is assigned, because the handler updates it; the
					// subscription is removed in Dispose.
					_markerRule.EnabledProperty.AddValueChanged(_markerRule, OnRuleEnabledChanged);
				}
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					_markerRule.EnabledProperty.RemoveValueChanged(_markerRule, OnRuleEnabledChanged);
				}

				base.Dispose(disposing);
			}

			/// <summary>
			/// Only reacts to the rule this page was built for, keeping the tabs enabled exactly
			/// while the rule is.
			/// </summary>
			private void OnRuleEnabledChanged(object sender, EventArgs args)
			{
				if (Equals(_markerRule, sender))
				{
					_tabs.Enabled = _markerRule.Enabled;
				}
			}

			private const int TabsHeight = 440;

			private readonly MarkerDesigner _marker;
			private readonly MarkerRuleDesigner _markerRule;
			private readonly CustomSizedSmartPanel _tabs;
		}
	}
}
