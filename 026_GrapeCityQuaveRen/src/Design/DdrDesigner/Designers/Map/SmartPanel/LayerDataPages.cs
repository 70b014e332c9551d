/*
 * Builds the smart-panel pages that edit a map vector layer's data. A general page uses radio
 * buttons to choose the spatial data source and swaps in a matching sub-panel for dataset,
 * analytical, linked-file or embedded data. Further pages edit layer filters and the bindings
 * between spatial and analytical fields. Each page derives from ItemBasePage<VectorLayerDesigner>
 * and fills Controls in InitializeControls from the designer it is given, mostly with editors
 * bound by property name to designer.SpatialData or designer.LayerData. The linked and embedded
 * panels place their controls by hand in OnLayout, guarded by an initialized flag and a cached
 * size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using ExpressionResultType = GrapeCity.Enterprise.Data.Expressions.ExpressionResultType;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.Esri;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data.ESRI;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
    using EsriDataDecoder = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.ESRI.EsriDataDecoder;
    using EsriRecord = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.ESRI.EsriRecord;
    using BorderStyle = System.Windows.Forms.BorderStyle;
  internal static class LayerDataPages
  {
    public class GeneralPage : ItemBasePage<VectorLayerDesigner>
    {
      /// <summary>
      /// Sub-panel currently hosted for the chosen source type. SwitchPanel removes it before
      /// building the next one, and it is still null when SwitchPanel first runs from
      /// InitializeControls.
      /// </summary>
      private ItemBasePage<VectorLayerDesigner> _lastPanel;

      public GeneralPage(IServiceProvider serviceProvider) : base(serviceProvider, "General_Panel")
      {
      }

      protected override void InitializeControls(Control.ControlCollection controls, VectorLayerDesigner designer)
      {
        var serviceProvider = ServiceProvider;

        // One handler is shared by all four source buttons, so each button's Tag must hold its
        // SpatialDataSourceType. Within a group, CheckedChanged fires on both the button being
        // cleared and the one being checked. The Checked test lets only the newly checked button
        // write the type and rebuild the panel.
        var sourceTypeChangedHandler = new EventHandler((sender, args) =>
        {
          var sourceType = (VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType) ((Control)sender).Tag;
          if (((RadioButton)sender).Checked)
          {
            // The type is written before SwitchPanel runs because SwitchPanel reads
            // designer.SpatialData.Type to pick the panel. LayerData then republishes its optional
            // properties, which may depend on the new type.
            designer.SpatialData.TypeProperty.SetValue(designer.SpatialData, sourceType);
                        designer.LayerData.PublishOptionalProperties();
                        SwitchPanel( designer );
                    }
        } );

        Controls.Add( new ControlGroupHeadingLabel( serviceProvider )
                        {
                            Text = MapSmartPanel.SpatialDataSource
                        } );

        var rbEmbeddedData = new RadioButtonEx( serviceProvider )
                             {
                             Text = MapSmartPanel.Embedded,
                             Indentions = 1,
          Tag = VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.Embedded,
          Checked = designer.SpatialData.Type == VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.Embedded,
        };
        // The initial Checked value is set in the initializer before this handler is attached, so
        // building the page does not write the type back or rebuild the panel.
        rbEmbeddedData.CheckedChanged += sourceTypeChangedHandler;

        var rbLinkedData = new RadioButtonEx( serviceProvider )
                           {
                             Text = MapSmartPanel.Linked,
                             Indentions = 1,
                             Tag = VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.File,
                             Checked = designer.SpatialData.Type == VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.File,
                           };
        rbLinkedData.CheckedChanged += sourceTypeChangedHandler;

        var rbDataSet = new RadioButtonEx( serviceProvider )
                        {
                          Text = MapSmartPanel.Dataset,
                          Indentions = 1,
                          Tag = VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.DataSet,
                          Checked = designer.SpatialData.Type == VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.DataSet,
                        };
        rbDataSet.CheckedChanged += sourceTypeChangedHandler;

        var rbAnalyticalData = new RadioButtonEx( serviceProvider )
                               {
                          Text = MapSmartPanel.AnalyticalData,
                          Indentions = 1,
                          Tag = VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.DataRegion,
                          Checked = designer.SpatialData.Type == VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.DataRegion,
                        };
        rbAnalyticalData.CheckedChanged += sourceTypeChangedHandler;
        // The analytical option is re-evaluated each time it becomes visible, not only once at
        // creation. It is enabled only when LayerData.DataSetName is non-empty and differs from an
        // empty string expression. For example, a layer with no dataset chosen on the analytical
        // page leaves the button disabled.
        rbAnalyticalData.VisibleChanged += ( o, eventArgs ) =>
        {
          if ( !rbAnalyticalData.Visible )
            return;
          rbAnalyticalData.Enabled = !String.IsNullOrEmpty( designer.LayerData.DataSetName ) &&
            (ExpressionInfo)designer.LayerData.DataSetName != ExpressionInfo.Parse( string.Empty, ExpressionResultType.String );
        };

        Controls.Add( rbEmbeddedData );
        Controls.Add( rbLinkedData );
        Controls.Add( rbDataSet );
        Controls.Add( rbAnalyticalData );

        // Builds the sub-panel for the source type the designer already holds, so the page opens
        // showing the current configuration.
        SwitchPanel( designer );
      }

      private void SwitchPanel( VectorLayerDesigner designer )
      {
        var serviceProvider = ServiceProvider;

        // The old panel is removed before the switch, and the result of the switch is added back.
        // A type not matched by any case leaves _lastPanel unchanged, so the previous panel is
        // added again.
        Controls.Remove( _lastPanel );
        switch ( designer.SpatialData.Type )
        {
          case VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.DataSet:
            _lastPanel = new DatasetPanel( serviceProvider );
            // Each case creates a fresh panel and attaches it to the same layer designer, so its
            // editors bind to the current SpatialData.
            _lastPanel.Attach( designer );
            break;
          case VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.DataRegion:
            _lastPanel = new AnalyticalDataPanel( serviceProvider );
            _lastPanel.Attach( designer );
            break;
          case VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.Embedded:
            _lastPanel = new EmbeddedPanel( serviceProvider );
            _lastPanel.Attach( designer );
            break;
          case VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.File:
            _lastPanel = new LinkedPanel( serviceProvider );
            _lastPanel.Attach( designer );
            break;
        }
        Controls.Add( _lastPanel );
      }
    }

    public class AnalyticalDataPanel : ItemBasePage<VectorLayerDesigner>
    {
      public AnalyticalDataPanel( IServiceProvider serviceProvider ) : base( serviceProvider, "Analyticaldata_Panel" )
      {
      }

      protected override void InitializeControls( Control.ControlCollection controls, VectorLayerDesigner designer )
      {
        // A single editor is bound to the SpatialData property that names the data-region field
        // supplying vector data.
        var fieldValueEditor = CreateEditor(
          MapSmartPanel.FieldName,
          designer.SpatialData,
          designer.SpatialData.DataRegionVectorDataProperty.Name
        );

        Controls.Add( fieldValueEditor );
      }
    }

    public class DatasetPanel : ItemBasePage<VectorLayerDesigner>
    {
      public DatasetPanel( IServiceProvider serviceProvider ) : base( serviceProvider, "Dataset_Panel" )
      {
      }

      protected override void InitializeControls( Control.ControlCollection controls, VectorLayerDesigner designer )
      {
        // Both editors bind to SpatialData, unlike AnalyticalPage's dataset editor, which binds to
        // LayerData.
        var datasetNameEditor = CreateEditor(
          MapSmartPanel.DataSetName,
          designer.SpatialData,
          designer.SpatialData.DataSetNameProperty.Name
        );

        var fieldValueEditor = CreateEditor(
          MapSmartPanel.FieldName,
          designer.SpatialData,
          designer.SpatialData.DataSetSpatialFieldProperty.Name
        );

        Controls.Add( datasetNameEditor );
        Controls.Add( fieldValueEditor );
      }
    }

    public class LinkedPanel : ItemBasePage<VectorLayerDesigner>
    {
      /// <summary>
      /// Stays false while InitializeControls creates the fields. DoLayout checks it so that a
      /// layout pass raised while controls are being added never touches the editor or button
      /// before both exist.
      /// </summary>
      private bool _isInitialized;
      /// <summary>
      /// An empty size means layout is still needed. OnLayout clears it and DoLayout fills it, so
      /// each layout pass positions the controls once.
      /// </summary>
      private Size _cachedLayoutSize = Size.Empty;
      private TypedValueEditor _fileEditor;
      private ButtonEx _browseButton;

      public LinkedPanel( IServiceProvider serviceProvider ) : base( serviceProvider, "Linked_Panel" )
      {
      }

      protected override void InitializeControls( Control.ControlCollection controls, VectorLayerDesigner designer )
      {
        _isInitialized = false;

        _fileEditor = CreateEditor( MapSmartPanel.FileName, designer.SpatialData, designer.SpatialData.ShapeFileSourceProperty.Name );
        _browseButton = new ButtonEx( ServiceProvider )
        {
          Text = MapSmartPanel.Browse
        };
        // Lets the user pick a shape file with the ESRI filter. The chosen path is parsed as a
        // string expression, shown in the editor, and then written through the ShapeFileSource
        // property descriptor. The editor shows the path even if the write throws. The error is
        // then shown through IUIService, or rethrown when that service is not available.
        _browseButton.Click += ( b, j ) =>
        {
          using ( var dlg = new OpenFileDialog
          {
            Filter = MapWizard.EsriFilesFilter
          } )
          {
            // A cancelled dialog leaves both the editor and the property unchanged.
            if ( dlg.ShowDialog() != DialogResult.OK )
              return;
            ExpressionInfo expr = ExpressionInfo.Parse( dlg.FileName, ExpressionResultType.String );
            _fileEditor.Value = expr;
            try
            {
              designer.SpatialData.ShapeFileSourceProperty.SetValue( designer.SpatialData, expr );
            }
            catch ( Exception ex )
            {
              var uiService = ServiceProvider.GetService( typeof( IUIService ) ) as IUIService;
              if ( uiService != null )
                uiService.ShowError( ex.Message );
              else
                throw ex;
            }
          }
        };

        Controls.Add( _fileEditor );
        Controls.Add( _browseButton );
        _isInitialized = true;
      }

      protected override void OnLayout( LayoutEventArgs levent )
      {
        base.OnLayout( levent );
        _cachedLayoutSize = Size.Empty;
        DoLayout();
      }

      private void DoLayout()
      {
        if ( !_isInitialized || !_cachedLayoutSize.IsEmpty )
          return;

        using ( new SuspendLayoutTransaction( this ) )
        {
          int top = 0;
          int indent = LayoutUtils.GetIndention( ControlRendering, _fileEditor );
          int gutter = LayoutUtils.GetGutter( ControlRendering, _fileEditor, _browseButton );
          int buttonWidth = GetBrowseButtonWidth();
          // The editor starts at the indent and takes the width left after the gutter and the
          // button. For example, a client width of 300 with indent 10, gutter 6 and button 60
          // gives 224. BoundsSpecified omits Height, so the passed 0 is ignored and each control
          // keeps its own height.
          _fileEditor.SetBounds( indent, top, ClientSize.Width - ( gutter + indent + buttonWidth ), 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width );
          // The button sits one gutter to the right of the editor and is bottom-aligned with it: Y
          // is the editor's Bottom minus the button's height.
          _browseButton.SetBounds( _fileEditor.Right + gutter, _fileEditor.Bottom - _browseButton.Height, buttonWidth, 0,
            BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width );
          top = _fileEditor.Bottom;

          // Recording the editor's bottom makes the cached size non-empty, which stops DoLayout
          // from repeating until OnLayout clears it again.
          _cachedLayoutSize = new Size( Width, top );
        }
      }

      private int GetBrowseButtonWidth()
      {
        using ( Graphics g = CreateGraphics() )
        {
          SizeF size = g.MeasureString( _browseButton.Text, _browseButton.Font, ClientSize.Width );
          // The text width is measured with wrapping limited to the client width, rounded to an
          // int, and padded. For example, a measured 41.6 becomes 42 plus ButtonTextPadding.
          return Convert.ToInt32( size.Width ) + _browseButton.ControlInfo.ButtonTextPadding;
        }
      }
    }

    public class EmbeddedPanel : ItemBasePage<VectorLayerDesigner>
    {
      private bool _isInitialized;
      private Size _cachedLayoutSize = Size.Empty;
      private LabelEx _importLabel;
      private ButtonEx _browseButton;
      private FieldsCollectionEditor _fieldsEditor;

      public EmbeddedPanel(IServiceProvider serviceProvider) : base(serviceProvider, "Embedded_Panel")
      {}

      protected override void InitializeControls(Control.ControlCollection controls, VectorLayerDesigner designer)
      {
        _isInitialized = false;

        _importLabel = new LabelEx(ServiceProvider)
        {
          Text = MapSmartPanel.ImportSpatialDataFromFile
        };
        _browseButton = new ButtonEx(ServiceProvider)
        {
          Text = MapSmartPanel.Browse
        };

        // The grid edits the layer designer's FieldDefinitions collection directly.
        _fieldsEditor = new FieldsCollectionEditor( ServiceProvider, designer.FieldDefinitions );

                // The open dialog carries an EsriQualityControl, whose Value over MaxValue gives
                // the decode quality as a fraction. For example, 30 of 100 gives 0.3. The decoded
                // records go to MapDesigner.InitializeLayer to fill the layer. Decode errors reach
                // the callback, which shows them through IUIService or rethrows them when that
                // service is missing.
                _browseButton.Click += ( b, j ) =>
                                       {
                                         using ( var dlg = new OpenFileDialog
                                                           {
                                                             Filter = MapWizard.EsriFilesFilter
                                                           } )
                                         {
                                           using ( EsriQualityControl qualityControl = new EsriQualityControl() )
                                           {
                                             if ( dlg.ShowDialog( owner: null, customControl: qualityControl ) != DialogResult.OK )
                                               return;

                                             string file = dlg.FileName;
                                             // Casting Value to float before dividing keeps the
                                             // ratio fractional instead of truncating it to 0 or
                                             // 1.
                                             float quality = (float) qualityControl.Value / qualityControl.MaxValue;
                                             IEnumerable<EsriRecord> esriObjects =
                                               EsriDataDecoder.Decode(
                                                 file,
                                                 quality,
                                                 ex =>
                                                 {
                                                   var uiService = ServiceProvider.GetService( typeof( IUIService ) ) as IUIService;
                                                   if ( uiService != null )
                                                     uiService.ShowError( ex.Message );
                                                   else
                                                     throw ex;
                                                 } );

                                             MapDesigner.InitializeLayer( designer, esriObjects );
                                           }
                                         }
                                       };

        Controls.Add( _importLabel );
        Controls.Add( _browseButton );
        Controls.Add( _fieldsEditor );

        _isInitialized = true;
      }

      protected override void OnLayout(LayoutEventArgs levent)
      {
        base.OnLayout(levent);
        _cachedLayoutSize = Size.Empty;
        DoLayout();
      }

      private void DoLayout()
      {
        if (!_isInitialized || !_cachedLayoutSize.IsEmpty)
          return;

        using (new SuspendLayoutTransaction(this))
        {
          int top = 0;
          int indent = LayoutUtils.GetIndention(ControlRendering, _importLabel);
          int gutter = LayoutUtils.GetGutter(ControlRendering, _importLabel, _browseButton);

          int textWidth = GetControlWidth( _importLabel);
          int buttonWidth = GetControlWidth( _browseButton );
          // The label gets exactly its measured text width, and the button follows one gutter to
          // its right, bottom-aligned with the label.
          _importLabel.SetBounds( indent, top, textWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width );
          _browseButton.SetBounds( _importLabel.Right + gutter, _importLabel.Bottom - _browseButton.Height, buttonWidth, 0,
            BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width );
          // The fields grid starts one vertical gap below the label row, at the same indent, and
          // the cached size ends at the grid's bottom.
          int vgap = LayoutUtils.GetGap(ControlRendering, _importLabel, _browseButton);
          top = _importLabel.Bottom + vgap;

          // The grid is given the full client width, counted from the indent, and keeps its own
          // height because Height is not in BoundsSpecified.
          _fieldsEditor.SetBounds( indent, top, ClientSize.Width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width );
          top = _fieldsEditor.Bottom;

          _cachedLayoutSize = new Size(Width, top);
        }
      }

      /// <summary>
      /// Measures any control's text the same way as LinkedPanel's button. The browse button's text
      /// padding is added whatever control is passed, so the label's width also includes it.
      /// </summary>
      private int GetControlWidth(Control control)
      {
        using (Graphics g = CreateGraphics())
        {
          SizeF size = g.MeasureString(control.Text, control.Font, ClientSize.Width);
          return Convert.ToInt32(size.Width) + _browseButton.ControlInfo.ButtonTextPadding;
        }
      }
    }

        /// <summary>
        /// Collection grid for the layer's spatial field definitions, titled with the SpatialFields
        /// caption. Initialize runs only after the constructor's own setup, so the base has its
        /// collection and title before building its controls.
        /// </summary>
        private class FieldsCollectionEditor : CollectionEditor<MapFieldDefinition, MapFieldDefinitionDesigner>
        {
            public FieldsCollectionEditor(
              IServiceProvider serviceProvider,
              DesignCollection<MapFieldDefinition, MapFieldDefinitionDesigner> collection
            ) : base(serviceProvider, collection, MapSmartPanel.SpatialFields)
            {
                Initialize();
            }

            protected override IEnumerable<Control> CreateItemEditors()
            {
                // The item editors are built against this throwaway designer over a new
                // MapFieldDefinition with a null first argument. They bind only by property name:
                // Name and DataType.
                var designer = new MapFieldDefinitionDesigner(null, new MapFieldDefinition());
                yield return new TypedValueEditor
                (
                  ServiceProvider,
                  LayoutStyle.LabelAbove,
                  MapSmartPanel.FieldName,
                  designer,
                  designer.NameProperty.Name
                );
                yield return new TypedValueEditor
                (
                  ServiceProvider,
                  LayoutStyle.LabelAbove,
                  MapSmartPanel.FieldType,
                  designer,
                  designer.DataTypeProperty.Name
                );
            }

            protected override ListViewItem ToNestedViewItem(MapFieldDefinitionDesigner itemDesigner)
            {
                // Each list row shows only the field's name.
                return new ListViewItem(itemDesigner.Component.Name);
            }
        }

        public class FilterPage : ItemBasePage<VectorLayerDesigner>
        {
            public FilterPage(IServiceProvider serviceProvider) : base(serviceProvider, "Filter_Panel")
            {

            }

            protected override void InitializeControls(Control.ControlCollection controls, VectorLayerDesigner designer)
            {
                // The filter UI never sees LayerData directly. The provider supplies the owner,
                // the Filters descriptor and the live Filters list.
                Controls.Add(new FiltersPagePanel(ServiceProvider, new LayerDataFiltersPropertyProvider(designer.LayerData)));
            }
        }

        private sealed class LayerDataFiltersPropertyProvider : IFiltersPropertyProvider
        {
            private readonly VectorLayerDesigner.LayerDataDesigner _layerDataDesigner;

            public LayerDataFiltersPropertyProvider(VectorLayerDesigner.LayerDataDesigner layerDataDesigner)
            {
                _layerDataDesigner = layerDataDesigner;
            }

            /// <summary>
            /// The layer data designer is reported as the owning component of the filters being
            /// edited.
            /// </summary>
            public IComponent Owner => _layerDataDesigner;

            /// <summary>
            /// Looks up the property named Filters on the designer's runtime type. If that type has
            /// no such property, the collection indexer returns null.
            /// </summary>
            public PropertyDescriptor PropertyDescriptor => TypeDescriptor.GetProperties(_layerDataDesigner.GetType())["Filters"];

            /// <summary>
            /// Returns the designer's own collection, so edits made through the filters panel
            /// change the layer data immediately.
            /// </summary>
            public IList<Filter> Filters => _layerDataDesigner.Filters;

            public void Update()
            {
                // nothing to do because Filters property simply returns Filters collection of data source
            }
        }

        internal sealed class FiltersPagePanel : FiltersPageBase
      {
      /// <summary>
      /// Adds nothing to FiltersPageBase and only passes the service provider and filters provider
      /// through.
      /// </summary>
      public FiltersPagePanel(IServiceProvider serviceProvider, IFiltersPropertyProvider filtersPropertyProvider)
        : base(serviceProvider, filtersPropertyProvider)
            {
            }
        }

        public class AnalyticalPage : ItemBasePage<VectorLayerDesigner>
        {
            public AnalyticalPage(IServiceProvider serviceProvider) : base(serviceProvider, "Analytical_Panel")
            {
            }

            protected override void InitializeControls(Control.ControlCollection controls, VectorLayerDesigner designer)
            {
                // This dataset name lives on LayerData and is the value the general page checks
                // when enabling its analytical-data option.
                var datasetNameEditor = CreateEditor(
                  MapSmartPanel.DataSetName,
                  designer.LayerData,
                  designer.LayerData.DataSetNameProperty.Name
                );

                var fieldPairsEditor =
                  new BindingFieldsCollectionEditor(
                    ServiceProvider,
                    designer.LayerData.BindingFieldPairs,
                    MapSmartPanel.AnalyticalDataGridTitle,
                    designer
                    );

                Controls.Add(datasetNameEditor);
                // A bare label with height 10 serves as vertical spacing between the dataset
                // editor and the binding grid.
                Controls.Add( new Label()
                                {
                                  Height = 10
                                } );
                Controls.Add(fieldPairsEditor);
            }

            /// <summary>
            /// Grid of pairs, each linking a spatial field name to an analytical binding
            /// expression. It also acts as the service provider for its item designer's site, so
            /// that designer can obtain an IMapSpatialDataProvider for this layer.
            /// </summary>
            private class BindingFieldsCollectionEditor : CollectionEditor<MapBindingFieldPair, VectorLayerDesigner.MapBindingFieldPairDesigner>, IServiceProvider
            {
              private const string SpatialFieldColumnKey = "spatial";
              /// <summary>
              /// These three strings are passed to the column collection's Add(string), so they
              /// become the column header texts. The ":: " separator column is given a fixed
              /// 20-pixel width.
              /// </summary>
              private const string DelimeterColumnKey = "separator";
              private const string AnalyticalFieldColumnKey = "analytical";
              private const string Delimeter = "::";
              private const int DelimeterWidth = 20;

              private readonly VectorLayerDesigner _layerDesigner;

              public BindingFieldsCollectionEditor(
                IServiceProvider serviceProvider,
                DesignCollection<MapBindingFieldPair, VectorLayerDesigner.MapBindingFieldPairDesigner> collection,
                string toolbarTitle,
                VectorLayerDesigner layerDesigner
              ) : base(serviceProvider, collection, toolbarTitle)
              {
                _layerDesigner = layerDesigner;
                Initialize();
              }

              protected override IEnumerable<Control> CreateItemEditors()
              {
                // The item designer's site refers back to this editor. Its lambda reads the
                // editor's Site when asked rather than capturing it now, and service requests go
                // to GetService below.
                var designer = new VectorLayerDesigner.MapBindingFieldPairDesigner(new MapBindingFieldPair(), _layerDesigner)
                {
                  Site = new ItemSite(() => Site, this, string.Empty)
                };
                // Two editors bind to the item designer's FieldName and BindingExpression
                // properties, in that order.
                yield return new TypedValueEditor
                (
                  ServiceProvider,
                  LayoutStyle.LabelAbove,
                  MapSmartPanel.AnalyticalDataFieldNameLabel,
                  designer,
                  designer.FieldNameProperty.Name
                );
                yield return new TypedValueEditor
                (
                  ServiceProvider,
                  LayoutStyle.LabelAbove,
                  MapSmartPanel.AnalyticalDataFieldValueLabel,
                  designer,
                  designer.BindingExpressionProperty.Name
                );
              }

              protected override ListViewItem ToNestedViewItem(VectorLayerDesigner.MapBindingFieldPairDesigner itemDesigner)
              {
                var bindingPair = itemDesigner.Component;
                // Produces one row with three cells matching the three columns: shortened field
                // name, the "::" separator and the shortened binding expression.
                return new ListViewItem(new[]
                                        {
                                          Utils.ShortenDisplayText( bindingPair.FieldName ),
                                          Delimeter,
                                          Utils.ShortenDisplayText( bindingPair.BindingExpression ),
                                        } );
              }

              protected override ListView InitializeNestedView()
              {
                // A single-selection, full-row details list without a border, with one column per
                // key in the order the row cells are built.
                return new ListViewEx( ServiceProvider )
                       {
                         MultiSelect = false,
                         View = View.Details,
                         FullRowSelect = true,
                         BorderStyle = BorderStyle.None,
                         Columns =
                         {
                           SpatialFieldColumnKey,
                           DelimeterColumnKey,
                           AnalyticalFieldColumnKey
                         }
                       };
              }

              protected override void LayoutNestedView( ListView view )
              {
                // The outer columns split the width left after the separator. For example, a view
                // width of 220 gives (220 - 20) / 2 = 100 each. An odd remainder is dropped by
                // integer division, so 221 also gives 100.
                view.Columns[ 0 ].Width = view.Columns[ 2 ].Width = ( view.Width - DelimeterWidth ) / 2;
                view.Columns[ 1 ].Width = DelimeterWidth;
              }

              public object GetService( Type serviceType )
              {
                // Only IMapSpatialDataProvider is served, and a new SpatialDataProvider over the
                // layer designer is created on each request. Every other service type gets null.
                if ( serviceType != typeof( IMapSpatialDataProvider ) )
                  return null;

                return new SpatialDataProvider( _layerDesigner );
              }
            }
        }
    }
}
