/*
 * Builds the smart-panel pages for a map viewport. The general page edits coordinate system,
 * projection, limits, center, zoom range, resolution and grid-line placement, and the grid-lines
 * page edits one set of meridians or parallels. On the view page, radio buttons pick how the view
 * is centered. Each page creates editors bound to a designer or one of its sub-objects (Limits,
 * Style) and stacks them into its Controls. On the view page, one shared CheckedChanged handler
 * writes the chosen ViewType to the designer and swaps the editors that follow the radios. A
 * nested collection editor lists binding field pairs.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using R = GrapeCity.QuaveRen.Design.Resources.MapSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
    internal static class ViewportPages
    {
        public class GeneralPage : ItemBasePage<ViewportDesigner>
        {
            public GeneralPage(System.IServiceProvider serviceProvider)
                : base(serviceProvider, "General_Panel")
            {
            }

            protected override void InitializeControls(ControlCollection controls, ViewportDesigner designer)
            {
                var coordinateSystem = CreateEditor(R.ViewportCoordinateSystemLabel, designer, designer.CoordinateSystem.Name);
                var projectionEditor = CreateEditor(R.ViewportProjectionLabel, designer, designer.ProjectionProperty.Name);

                // Enables the projection editor only while the projection property is writable. It
                // is checked again after each coordinate system change, because that edit can
                // change the projection's read-only state.
                void forceProjectionReadOnly()
                    => projectionEditor.Enabled = !designer.ProjectionProperty.IsReadOnly;

                coordinateSystem.ValueChanged += (sender, args) => forceProjectionReadOnly();
                // Called once here so the initial enabled state matches the loaded coordinate
                // system before any change event fires.
                forceProjectionReadOnly();

                // The four limit editors bind to designer.Limits, not the viewport designer
                // itself. Each grid row pairs related values, such as min and max, or X and Y.
                var stack = Stack(
                    coordinateSystem,
                    projectionEditor,
                    Grid(new Control[,]
                    {
                        {
                            CreateEditor(R.ViewportXMinLabel, designer.Limits, designer.Limits.XMinProperty.Name),
                            CreateEditor(R.ViewportXMaxLabel, designer.Limits, designer.Limits.XMaxProperty.Name)
                        },
                        {
                            CreateEditor(R.ViewportYMinLabel, designer.Limits, designer.Limits.YMinProperty.Name),
                            CreateEditor(R.ViewportYMaxLabel, designer.Limits, designer.Limits.YMaxProperty.Name)
                        },
                        {
                            CreateEditor(R.ViewportCenterXLabel, designer, designer.CenterXProperty.Name),
                            CreateEditor(R.ViewportCenterYLabel, designer, designer.CenterYProperty.Name)
                        },
                        {
                            CreateEditor(R.ViewportMinZoomLabel, designer, designer.MinZoomProperty.Name),
                            CreateEditor(R.ViewportMaxZoomLabel, designer, designer.MaxZoomProperty.Name)
                        }
                    }, false),
                    CreateEditor(R.ViewportResolutionLabel, designer, designer.ResolutionProperty.Name),
                    CreateEditor(R.ViewportShowGridLinesBelowLabel, designer, designer.ShowGridLinesBelowProperty.Name)
                );

                // Scrolling lets the tall stack stay reachable when the panel is shorter than its
                // content.
                AutoScroll = true;
                Controls.Add(stack);
            }
        }

        public class GridLinesPage : ItemBasePage<ViewportDesigner.GridLinesDesigner>
        {
            /// <summary>
            /// Used only to choose the label of the hide editor; every other editor is the same for
            /// both kinds.
            /// </summary>
            private readonly GridLineTypes _gridLineType;

            public GridLinesPage(System.IServiceProvider serviceProvider, GridLineTypes gridLineType)
                : base(serviceProvider, "GridLines_Panel")
            {
                _gridLineType = gridLineType;
            }

            protected override void InitializeControls(ControlCollection controls, ViewportDesigner.GridLinesDesigner designer)
            {
                // For example, Paralells shows the hide-parallels label; any other value, that is
                // Meridians, shows the hide-meridians label.
                var hidden = CreateEditor(_gridLineType == GridLineTypes.Paralells ? R.ViewportGridlinesHideParallelsLabel : R.ViewportGridlinesHideMeridiansLabel, designer, designer.HiddenProperty.Name);
                var interval = CreateEditor(R.ViewportGridlinesIntervalLabel, designer, designer.IntervalProperty.Name);

                // Line style, width and color are the Style's border properties, and label format
                // is Style's Format, so the grid line is drawn from border settings.
                var lineStyle = CreateEditor(R.ViewportGridlinesLineStyleLabel, designer.Style, Styles.BorderStyle);
                var lineWidth = CreateEditor(R.ViewportGridlinesLineWidthLabel, designer.Style, Styles.BorderWidth);
                var lineColor = CreateEditor(R.ViewportGridlinesLineColorLabel, designer.Style, Styles.BorderColor);

                var showLabels = CreateEditor(R.ViewportGridlinesShowLabelsLabel, designer, designer.ShowLabelsProperty.Name);

                var labelFormat = CreateEditor(R.ViewportGridlinesLabelsFormatLabel, designer.Style, Styles.Format);
                var labelPosition = CreateEditor(R.ViewportGridlinesLabelsPositionLabel, designer, designer.LabelPositionProperty.Name);

                // The font editor works on the same Style object as the line and format editors.
                var fontEditor = new StyleFontEditor(ServiceProvider, designer.Style);

                var stack = Stack(
                    hidden,
                    interval,
                    Category(R.ViewportGridlinesLineGroup,
                        Grid(new Control[,] { { lineStyle, lineWidth } }, false),
                        lineColor
                    ),
                    showLabels,
                    Grid(new Control[,]
                    {
                        { labelFormat, labelPosition }
                    }, false),
                    Category(R.ViewportGridlinesFontGroup, fontEditor)
                );

                AutoScroll = true;
                Controls.Add(stack);
            }
        }

        public class ViewPage : ItemBasePage<ViewportViewDesigner>
        {
            /// <summary>
            /// Four choices in the UI map onto three ViewType values. Layer and Element both store
            /// ViewType.Element, and on load they are told apart only by whether BindingFields has
            /// entries.
            /// </summary>
            private enum ViewTypes
            {
                Custom,
                Layer,
                Element,
                All,
            }

            /// <summary>
            /// Holds the editors shown for the currently selected radio, so UpdateViewEditors can
            /// remove them before adding the next set.
            /// </summary>
            private readonly List<Control> _currentEditorControls = new List<Control>();

            public ViewPage(System.IServiceProvider serviceProvider)
                : base(serviceProvider, "View_Panel")
            {
            }

            protected override void InitializeControls(ControlCollection controls, ViewportViewDesigner designer)
            {
                AddHeader(R.ViewportViewCenterAndZoom);
                // Each radio carries its ViewTypes value in Tag, so one shared handler can tell
                // which choice was made.
                var customRadio = new RadioButtonEx(ServiceProvider) { Tag = ViewTypes.Custom, Text = R.ViewportViewCustom };
                Controls.Add(customRadio);

                var layerRadio = new RadioButtonEx(ServiceProvider) { Tag = ViewTypes.Layer, Text = R.ViewportViewLayer };
                Controls.Add(layerRadio);

                var elementRadio = new RadioButtonEx(ServiceProvider) { Tag = ViewTypes.Element, Text = R.ViewportViewElement };
                Controls.Add(elementRadio);

                var dataBoundRadio = new RadioButtonEx(ServiceProvider) { Tag = ViewTypes.All, Text = R.ViewportViewDataBound };
                Controls.Add(dataBoundRadio);

                var handler = new System.EventHandler((o, args) =>
                {
                    var radioButton = (RadioButton)o;
                    // CheckedChanged is raised when a button is unchecked as well as checked, so
                    // only the button that became checked goes on.
                    if (!radioButton.Checked)
                        return;
                    var viewType = (ViewTypes)radioButton.Tag;
                    switch (viewType)
                    {
                        case ViewTypes.Custom:
                            designer.ViewTypeProperty.SetValue(designer, ViewType.Custom);
                            break;
                        // Both choices store ViewType.Element; only the editors shown differ.
                        case ViewTypes.Layer:
                        case ViewTypes.Element:
                            designer.ViewTypeProperty.SetValue(designer, ViewType.Element);
                            break;
                        case ViewTypes.All:
                            designer.ViewTypeProperty.SetValue(designer, ViewType.DataBound);
                            break;
                    }

                    UpdateViewEditors(designer, viewType);
                });
                customRadio.CheckedChanged += handler;
                layerRadio.CheckedChanged += handler;
                elementRadio.CheckedChanged += handler;
                dataBoundRadio.CheckedChanged += handler;

                // The handler is attached before this step, so setting Checked here also writes
                // ViewType and builds the first editor set. For example, Element with zero binding
                // fields checks layerRadio, which writes Element again and shows the layer name
                // and zoom editors. A ViewType not listed here checks no radio and shows no
                // editors.
                switch (designer.ViewType)
                {
                    case ViewType.Custom:
                        customRadio.Checked = true;
                        break;
                    case ViewType.DataBound:
                        dataBoundRadio.Checked = true;
                        break;
                    case ViewType.Element:
                        {
                            if (designer.BindingFields.Count > 0)
                            {
                                elementRadio.Checked = true;
                            }
                            else
                            {
                                layerRadio.Checked = true;
                            }
                        }
                        break;
                }
            }

            private void UpdateViewEditors(ViewportViewDesigner designer, ViewTypes viewType)
            {
                // Removes every control recorded so far before the new set is added below.
                foreach (var editorControl in _currentEditorControls)
                {
                    Controls.Remove(editorControl);
                }

                // All adds nothing here. It gets only the zoom editor below.
                switch (viewType)
                {
                    case ViewTypes.Custom:
                        // AddEditor places the editor on the page and returns it, so it can be
                        // recorded for removal on the next switch.
                        _currentEditorControls.Add(AddEditor(R.ViewportViewCenterXLabel, designer, designer.CenterXProperty.Name));
                        _currentEditorControls.Add(AddEditor(R.ViewportViewCenteryLabel, designer, designer.CenterYProperty.Name));
                        break;
                    case ViewTypes.Layer:
                        _currentEditorControls.Add(AddEditor(R.ViewportViewLayerLabel, designer, designer.LayerNameProperty.Name));
                        break;
                    case ViewTypes.Element:
                        _currentEditorControls.Add(AddEditor(R.ViewportViewLayerLabel, designer, designer.LayerNameProperty.Name));
                        // An empty 10-pixel label used as a spacer between the layer editor and
                        // the bindings list; it is recorded so it is removed with them.
                        var labelAboveEditor = new Label
                        {
                            Height = 10
                        };
                        Controls.Add(labelAboveEditor);
                        _currentEditorControls.Add(labelAboveEditor);

                        var bindingsEditor = new BindingFieldsCollectionEditor(ServiceProvider, designer.BindingFields);
                        Controls.Add(bindingsEditor);
                        _currentEditorControls.Add(bindingsEditor);
                        break;
                }

                // The zoom editor is added last for every view type, so All shows only this
                // editor.
                _currentEditorControls.Add(AddEditor(R.ViewportViewZoomLabel, designer, designer.ZoomProperty.Name));
            }
        }

        /// <summary>
        /// Edits the viewport's binding field pairs. Each pair has a field name and a binding
        /// expression, and each list row shows both.
        /// </summary>
        private class BindingFieldsCollectionEditor : CollectionEditor<MapBindingFieldPair, ViewportViewDesigner.BindingFieldDesigner>
        {
            public BindingFieldsCollectionEditor(System.IServiceProvider serviceProvider, DesignCollection<MapBindingFieldPair, ViewportViewDesigner.BindingFieldDesigner> collection)
                : base(serviceProvider, collection)
            {
                // Called after the base constructor has stored the service provider and collection
                // that initialization relies on.
                Initialize();
            }

            protected override IEnumerable<Control> CreateItemEditors()
            {
                // Creates editors for one pair's field name and binding expression, bound to a new
                // designer over an empty MapBindingFieldPair.
                var designer = new ViewportViewDesigner.BindingFieldDesigner(new MapBindingFieldPair());
                yield return new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, R.ViewportViewFieldNameLabel, designer, designer.FieldNameProperty.Name);
                yield return new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, R.ViewportViewValueLabel, designer, designer.BindingExpressionProperty.Name);
            }

            protected override ListViewItem ToNestedViewItem(ViewportViewDesigner.BindingFieldDesigner itemDesigner)
            {
                var component = itemDesigner.Component;
                // The row text is the resource template filled with the pair's FieldName and then
                // its BindingExpression.
                return new ListViewItem(string.Format(R.ViewportViewBindingFieldListItemTemplate, component.FieldName, component.BindingExpression));
            }
        }

        /// <summary>
        /// Chooses which hide label GridLinesPage shows. The member spelling Paralells is the one
        /// the page compares against.
        /// </summary>
        public enum GridLineTypes
        {
            Meridians,
            Paralells,
        }
    }
}
