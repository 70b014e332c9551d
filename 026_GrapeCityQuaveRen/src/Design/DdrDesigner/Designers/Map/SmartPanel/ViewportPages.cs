/*
 * Builds the smart-panel pages for a map viewport designer: a general page, a grid-lines page
 * shared by meridians and parallels, a view page and a nested editor for binding-field pairs. Each
 * page overrides InitializeControls and adds editors bound by property name to the designer it
 * receives, or to its nested Limits or Style objects. The general page ties the projection
 * editor's enabled state to the coordinate system. The view page keeps the model's ViewType in
 * step with four radio buttons and rebuilds its editors each time the checked button changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using MapBindingFieldPair = GrapeCity.QuaveRen.PageReportModel.MapBindingFieldPair;
using ValueType = System.ValueType;
using Panel = System.Windows.Forms.Panel;
using Styles = GrapeCity.QuaveRen.Design.Styles;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
  internal static class ViewportPages
  {
    /// <summary>
    /// Picks which hide label a GridLinesPage shows; only that label text differs between the two
    /// values.
    /// </summary>
    public enum GridLineTypes
    {
      Meridians,
      Paralells
    }

    public class GeneralPage : ItemBasePage<ViewportDesigner>
    {
      public GeneralPage(IServiceProvider serviceProvider) : base(serviceProvider, "General_Panel")
      {
      }

      protected override void InitializeControls(Control.ControlCollection controls, ViewportDesigner designer)
      {
        var coordinateSystemEditor = AddEditor(MapSmartPanel.ViewportCoordinateSystemLabel, designer, designer.CoordinateSystem.Name);
        var projectionEditor = AddEditor(MapSmartPanel.ViewportProjectionLabel, designer, designer.ProjectionProperty.Name);

        // The lambda reads IsReadOnly afresh on each call, so it runs once now and again after
        // every coordinate-system change, since that change can alter whether the projection may
        // be edited.
        Action udpateProjectionEditorState = () => projectionEditor.Enabled = !designer.ProjectionProperty.IsReadOnly;

        coordinateSystemEditor.ValueChanged += (sender, args) =>
        {
          udpateProjectionEditorState();
        };

        // Without this first call the projection editor would keep its default Enabled state until
        // the coordinate system was first edited.
        udpateProjectionEditorState();

        // The X/Y min and max cells bind to the nested Limits designer, while center and zoom
        // range bind to the viewport designer itself.
        AddTable(new[,]
        {
          { CreateEditor(MapSmartPanel.ViewportXMinLabel, designer.Limits, designer.Limits.XMinProperty.Name), CreateEditor(MapSmartPanel.ViewportXMaxLabel, designer.Limits, designer.Limits.XMaxProperty.Name) },
          { CreateEditor(MapSmartPanel.ViewportYMinLabel, designer.Limits, designer.Limits.YMinProperty.Name), CreateEditor(MapSmartPanel.ViewportYMaxLabel, designer.Limits, designer.Limits.YMaxProperty.Name) },
          { CreateEditor(MapSmartPanel.ViewportCenterXLabel, designer, designer.CenterXProperty.Name), CreateEditor(MapSmartPanel.ViewportCenterYLabel, designer, designer.CenterYProperty.Name) },
          { CreateEditor(MapSmartPanel.ViewportMinZoomLabel, designer, designer.MinZoomProperty.Name), CreateEditor(MapSmartPanel.ViewportMaxZoomLabel, designer, designer.MaxZoomProperty.Name) }
        });

        AddEditor(MapSmartPanel.ViewportResolutionLabel, designer, designer.ResolutionProperty.Name);
        AddEditor(MapSmartPanel.ViewportShowGridLinesBelowLabel, designer, designer.ShowGridLinesBelowProperty.Name);
      }
    }

    public class GridLinesPage : ItemBasePage<ViewportDesigner.GridLinesDesigner>
    {
      private readonly GridLineTypes _gridLineType;

      public GridLinesPage(IServiceProvider serviceProvider, GridLineTypes gridLineType) : base(serviceProvider, "GridLines_Panel")
      {
        _gridLineType = gridLineType;
      }

      protected override void InitializeControls(Control.ControlCollection controls, ViewportDesigner.GridLinesDesigner designer)
      {
        // Both label choices bind the same HiddenProperty of the designer passed in.
        AddEditor(_gridLineType == GridLineTypes.Meridians ? MapSmartPanel.ViewportGridlinesHideMeridiansLabel : MapSmartPanel.ViewportGridlinesHideParallelsLabel, designer, designer.HiddenProperty.Name);
        AddEditor(MapSmartPanel.ViewportGridlinesIntervalLabel, designer, designer.IntervalProperty.Name);
        AddHeader(MapSmartPanel.ViewportGridlinesLineGroup);

        // Line style, width and color edit border keys on designer.Style rather than grid-line
        // properties, and are indented under the line header.
        AddTable(new[,]
        {
          { CreateEditor(MapSmartPanel.ViewportGridlinesLineStyleLabel, designer.Style, Styles.BorderStyle), CreateEditor(MapSmartPanel.ViewportGridlinesLineWidthLabel, designer.Style, Styles.BorderWidth) }

        }).Indent(1);

        AddEditor(MapSmartPanel.ViewportGridlinesLineColorLabel, designer.Style, Styles.BorderColor).Indent(1);

        AddEditor(MapSmartPanel.ViewportGridlinesShowLabelsLabel, designer, designer.ShowLabelsProperty.Name);

        AddTable(new[,]
        {
          { CreateEditor(MapSmartPanel.ViewportGridlinesLabelsFormatLabel, designer.Style, Styles.Format), CreateEditor(MapSmartPanel.ViewportGridlinesLabelsPositionLabel, designer, designer.LabelPositionProperty.Name) }
        });

        AddHeader(MapSmartPanel.ViewportGridlinesFontGroup);

        // The font editor is added straight to the page's control collection, indented under the
        // font header.
        controls.Add(new StyleFontEditor(ServiceProvider, designer.Style).Indent(1));
      }
    }

    public class ViewPage : ItemBasePage<ViewportViewDesigner>
    {
      private enum ViewTypes
      {
        Custom,
        Layer,
        Element,
        All
      }

      /// <summary>
      /// Holds the controls added by the last UpdateViewEditors call, so the next call can take
      /// them off the page before adding the editors for the new view type.
      /// </summary>
      private readonly List<Control> _currentEditorControls = new List<Control>();

      public ViewPage(IServiceProvider serviceProvider) : base(serviceProvider, "View_Panel")
      {
      }

      protected override void InitializeControls(Control.ControlCollection controls, ViewportViewDesigner designer)
      {
        AddHeader(MapSmartPanel.ViewportViewCenterAndZoom);

        // Each button carries its ViewTypes value in Tag, which the shared handler casts back.
        var customSourceButton = new RadioButtonEx(ServiceProvider) { Tag = ViewTypes.Custom, Text = MapSmartPanel.ViewportViewCustom };
        Controls.Add(customSourceButton);

        var layerSourceButton = new RadioButtonEx(ServiceProvider) { Tag = ViewTypes.Layer, Text = MapSmartPanel.ViewportViewLayer };
        Controls.Add(layerSourceButton);

        var elementSourceButton = new RadioButtonEx(ServiceProvider) { Tag = ViewTypes.Element, Text = MapSmartPanel.ViewportViewElement };
        Controls.Add(elementSourceButton);

        var dataBoundSourceButton = new RadioButtonEx(ServiceProvider) { Tag = ViewTypes.All, Text = MapSmartPanel.ViewportViewDataBound };
        Controls.Add(dataBoundSourceButton);

        // CheckedChanged fires on the button being unchecked as well as on the one being checked;
        // only the checked one gets past this guard, so the model is written and the editors are
        // rebuilt once per switch.
        EventHandler stateChanged = (o, args) =>
        {
          var b = (RadioButton)o;
          if (!b.Checked)
          {
            return;
          }

          var viewType = (ViewTypes)b.Tag;
          switch (viewType)
          {
            case ViewTypes.Custom:
              designer.ViewTypeProperty.SetValue(designer, ViewType.Custom);
              break;
            // Layer and Element both store ViewType.Element in the model; the page tells them
            // apart only when it opens, by whether any binding fields exist.
            case ViewTypes.Layer:
            case ViewTypes.Element:
              designer.ViewTypeProperty.SetValue(designer, ViewType.Element);
              break;
            case ViewTypes.All:
              designer.ViewTypeProperty.SetValue(designer, ViewType.DataBound);
              break;
          }

          UpdateViewEditors(designer, viewType);
        };

        // The handlers are attached before the initial Checked assignment below, so that
        // assignment runs the handler and builds the first set of editors.
        customSourceButton.CheckedChanged += stateChanged;
        layerSourceButton.CheckedChanged += stateChanged;
        elementSourceButton.CheckedChanged += stateChanged;
        dataBoundSourceButton.CheckedChanged += stateChanged;

        // For example, ViewType.Element with zero binding fields checks the Layer button, so only
        // the layer name and zoom editors appear. A ViewType outside these three cases checks no
        // button and builds no view editors.
        switch (designer.ViewType)
        {
          case ViewType.Custom:
            customSourceButton.Checked = true;
            break;
          case ViewType.DataBound:
            dataBoundSourceButton.Checked = true;
            break;
          case ViewType.Element:
            if (designer.BindingFields.Count > 0)
            {
              elementSourceButton.Checked = true;
            }
            else
            {
              layerSourceButton.Checked = true;
            }
            break;
        }
      }

      /// <summary>
      /// Removes the previous view editors, then adds those for the new type: center X/Y for
      /// Custom, layer name for Layer, layer name and binding fields for Element, nothing extra for All.
      /// </summary>
      private void UpdateViewEditors(ViewportViewDesigner designer, ViewTypes viewType)
      {
        foreach (var control in _currentEditorControls)
        {
          Controls.Remove(control);
        }

        if (viewType == ViewTypes.Custom)
        {
          _currentEditorControls.Add(AddEditor(MapSmartPanel.ViewportViewCenterXLabel, designer, designer.CenterXProperty.Name));
          _currentEditorControls.Add(AddEditor(MapSmartPanel.ViewportViewCenteryLabel, designer, designer.CenterYProperty.Name));
        }
        else if (viewType == ViewTypes.Layer)
        {
          _currentEditorControls.Add(AddEditor(MapSmartPanel.ViewportViewLayerLabel, designer, designer.LayerNameProperty.Name));
        }
        else if (viewType == ViewTypes.Element)
        {
          _currentEditorControls.Add(AddEditor(MapSmartPanel.ViewportViewLayerLabel, designer, designer.LayerNameProperty.Name));
          // An empty label 10 pixels high spaces the layer editor from the binding-field list; it
          // is tracked so that it is removed along with the other editors.
          var separator = new Label { Height = 10 };
          Controls.Add(separator);
          _currentEditorControls.Add(separator);

          var bindingFieldEditor = new BindingFieldsCollectionEditor(ServiceProvider, designer.BindingFields);
          Controls.Add(bindingFieldEditor);
          _currentEditorControls.Add(bindingFieldEditor);
        }

        // The zoom editor is added after the type-specific editors for every view type, including
        // All.
        _currentEditorControls.Add(AddEditor(MapSmartPanel.ViewportViewZoomLabel, designer, designer.ZoomProperty.Name));
      }
    }

    /// <summary>
    /// Lists a view's binding-field pairs and edits each one with a field-name editor and a
    /// binding-expression editor.
    /// </summary>
    private class BindingFieldsCollectionEditor : CollectionEditor<MapBindingFieldPair, ViewportViewDesigner.BindingFieldDesigner>
    {
      public BindingFieldsCollectionEditor(IServiceProvider serviceProvider, DesignCollection<MapBindingFieldPair, ViewportViewDesigner.BindingFieldDesigner> collection) : base(serviceProvider, collection)
      {
        Initialize();
      }

      protected override IEnumerable<Control> CreateItemEditors()
      {
        // The item editors are created against a new designer over an empty MapBindingFieldPair,
        // not against any item already in the collection.
        var designer = new ViewportViewDesigner.BindingFieldDesigner(new MapBindingFieldPair());
        yield return new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, MapSmartPanel.ViewportViewFieldNameLabel, designer, designer.FieldNameProperty.Name);
        yield return new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, MapSmartPanel.ViewportViewValueLabel, designer, designer.BindingExpressionProperty.Name);
      }

      protected override ListViewItem ToNestedViewItem(ViewportViewDesigner.BindingFieldDesigner itemDesigner)
      {
        var properties = itemDesigner.Component;
        // The localized template gets FieldName as its first argument and BindingExpression as its
        // second.
        return new ListViewItem(string.Format(MapSmartPanel.ViewportViewBindingFieldListItemTemplate, properties.FieldName, properties.BindingExpression));
      }
    }
  }
}
