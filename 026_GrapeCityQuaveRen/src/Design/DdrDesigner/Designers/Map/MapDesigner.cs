/*
 * Provides design-time behavior for a report Map item. It wraps the map model in a DesignerImpl
 * that exposes the viewport, scales, titles, legends and layers as shadow properties. It also
 * backs a smart-tag action list whose UI commands add, edit, delete and embed layers, and keeps a
 * lazily built DesignTimeMap for painting. Edits run inside TransactedAction or
 * StartTransaction/EndTransaction scopes, and the ListChanged and component-change handlers
 * invalidate the rendered map and adorners afterwards. Map templates seed a new map with a default
 * title, legend, viewport and scales, then optionally add layers from a bundled embedded map or
 * from an ESRI shape file decoded into point, line or polygon layers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.Components;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.Esri;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.MapPages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Dbf = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.Dbf;
using GeoData = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    using MapCoordinateSystem = GrapeCity.QuaveRen.PageReportModel.MapCoordinateSystem;
    using MapProjection = GrapeCity.QuaveRen.PageReportModel.MapProjection;
    using BackgroundGradientType = GrapeCity.QuaveRen.PageReportModel.BackgroundGradientType;
    using FontWeight = GrapeCity.QuaveRen.PageReportModel.FontWeight;
    using EsriData = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.Data.ESRI;
    using WellKnown = GrapeCity.QuaveRen.Rendering.Components.Map.Data.WellKnown;
    using Map = GrapeCity.QuaveRen.PageReportModel.Map;
    using DesignerActionList = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList;
    using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
    using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
    using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
    using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;

    /// <summary>
    /// Designer class for the Map component
    /// </summary>
    [ToolboxItem(false)]
    public sealed class MapDesigner : GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportItemDesigner, IComponentUpdateProvider, IDesignerWithNotify, IWizardProvider
    {
        #region Private

        #region Fields

        /// <summary>
        /// Non-null only between StartComponentUpdate and EndComponentUpdate, that is while a layer
        /// delete runs. It is the value IComponentUpdateProvider.ComponentUpdate reports, and it is
        /// null at all other times.
        /// </summary>
        private ComponentUpdate _componentUpdate;
        /// <summary>
        /// Created in Initialize and holds the in-map selection, the adorner state and the control
        /// glyph, so SelectedItem and AdornerVisible must not be read before Initialize has run.
        /// </summary>
        private MapUi _mapUi;
        /// <summary>
        /// Built on the first read of the DesignTimeMap property and reused afterwards; the change
        /// handlers invalidate it only when it already exists.
        /// </summary>
        private DesignTimeMap _designTimeMap;
        /// <summary>
        /// Set by InitializeProperties and cleared in Dispose; every access to layers, legends,
        /// titles, viewport and scales goes through it.
        /// </summary>
        private DesignerImpl _designer;

        #endregion

        #region Inner Classes 

        /// <summary>
        /// Smart-tag action list for the map. Each UICommand attribute names a status method, and
        /// the numbers in those attributes are the ones the status switches below test, so adding a
        /// command means adding both a handler and a matching case.
        /// </summary>
        internal sealed class MapActionList : DesignerActionList
        {
            private readonly Map map;
            private readonly MapDesigner designer;

            /// <summary>
            /// Reads the report item through the designer, so the designer must already be
            /// initialized; a component that is not a Map makes ReportItem null, and the
            /// constructor then throws.
            /// </summary>
            public MapActionList(MapDesigner mapDesigner)
                : base(mapDesigner.Component)
            {
                designer = mapDesigner;
                map = designer.ReportItem;
                if (map == null) throw new ArgumentException("designer");
            }

            /// <summary>
            /// Builds the panel content: the Appearance and Data headers first, then one property
            /// item for each shadow property that IsDesignerProperty accepts for Map, and finally
            /// the collection is passed to InferCommandItems.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                var actionItems = new DesignerActionItemCollection();
                actionItems.Add(new DesignerActionHeaderItem("Appearance"));
                actionItems.Add(new DesignerActionHeaderItem("Data"));

                foreach (PropertyDescriptor property in designer.ShadowProperties.PropertyDescriptors)
                {
                    if (!IsDesignerProperty(property, typeof(Map)))
                    {
                        continue;
                    }

                    // Properties declared on MapDesigner itself are edited against the designer;
                    // all other properties are edited against the Map report item.
                    actionItems.Add(new DesignerActionPropertyItem(property, property.ComponentType == typeof(MapDesigner) ? designer : (IComponent)designer.ReportItem));
                }
                InferCommandItems(this, actionItems);
                return actionItems;
            }

            /// <summary>
            /// Deletes either the layer passed as the first command parameter or, when there are no
            /// parameters, the layer selected inside the map; any other object is ignored. The
            /// delete runs inside a component-update scope that the finally block always closes.
            /// </summary>
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 773, "UpdateSelectedItemCommandStatus")]
            public CommandStatus OnDeleteMapLayer(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                designer.StartComponentUpdate();
                try
                {
                    var layer = (paramsIn != null ? ((object[])paramsIn)[0] : designer.SelectedItem) as LayerDesigner;
                    if (layer != null) designer.DeleteMapLayer(layer);
                    return CommandStatus.NoError;
                }
                finally
                {
                    designer.EndComponentUpdate();
                }
            }

            /// <summary>
            /// The four add commands differ only in the model type they hand to AddLayer; their
            /// status cases show them only while no layer is selected.
            /// </summary>
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 768, "UpdateSelectedItemCommandStatus")]
            public CommandStatus OnAddTileLayer(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null; return AddLayer<MapTileLayer>();
            }
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 769, "UpdateSelectedItemCommandStatus")]
            public CommandStatus OnAddPointLayer(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null; return AddLayer<MapPointLayer>();
            }
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 770, "UpdateSelectedItemCommandStatus")]
            public CommandStatus OnAddPolygonLayer(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null; return AddLayer<MapPolygonLayer>();
            }
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 771, "UpdateSelectedItemCommandStatus")]
            public CommandStatus OnAddLineLayer(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null; return AddLayer<MapLineLayer>();
            }

            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 774, "UpdateSelectedItemCommandStatus")]
            public CommandStatus OnEmbedSpatialData(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null; return CommandStatus.NoError;
            }

            /// <summary>
            /// Embeds all spatial data of the target vector layer, while the command below embeds
            /// only the visible part; both go through EmbedSpatialData.
            /// </summary>
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 785, "UpdateSelectedItemCommandStatus")]
            public CommandStatus OnEmbedAllSpatialData(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                return EmbedSpatialData(paramsIn, VectorLayerDesigner.SpatialDataVisibility.All);
            }
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 786, "UpdateSelectedItemCommandStatus")]
            public CommandStatus OnEmbedVisibleSpatialData(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                return EmbedSpatialData(paramsIn, VectorLayerDesigner.SpatialDataVisibility.OnlyVisible);
            }

            /// <summary>
            /// Toggles center-point visibility of the selected polygon layer by writing a constant
            /// Hidden expression: if the points are currently shown Hidden becomes true, otherwise
            /// false. The direct cast depends on the status method enabling this command only for a
            /// polygon layer.
            /// </summary>
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 777, "UpdateSelectedItemCommandStatus")]
            public CommandStatus OnShowCenterPoints(ICollection paramsIn, out ICollection paramsOut)
            {
                var designer = (PolygonLayerDesigner)this.designer.SelectedItem;
                var value = ExpressionInfo.FromString("true");
                var differentValue = ExpressionInfo.FromString("false");
                var newValue = AreCenterPointsShown(designer) ? value : differentValue;
                designer.CenterPointTemplate.HiddenProperty.SetValue(designer.CenterPointTemplate, newValue);
                paramsOut = null; return CommandStatus.NoError;
            }
            /// <summary>
            /// Opens the designer-action UI for the selected polygon layer's center point; nothing
            /// happens when anything other than a polygon layer is selected.
            /// </summary>
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 784, "UpdateSelectedItemCommandStatus")]
            public CommandStatus OnCenterPointProperties(ICollection paramsIn, out ICollection paramsOut)
            {
                var layer = designer.SelectedItem as PolygonLayerDesigner;
                if (layer != null) ShowUI(layer.CenterPoint);
                paramsOut = null; return CommandStatus.NoError;
            }

            /// <summary>
            /// Shows the layer-data UI of the selected vector layer under a wait cursor, which is
            /// reset to the default afterwards.
            /// </summary>
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 776, "UpdateSelectedItemCommandStatus")]
            public CommandStatus OnLayerData(ICollection paramsIn, out ICollection paramsOut)
            {
                Cursor.Current = Cursors.WaitCursor;
                var layer = designer.SelectedItem as VectorLayerDesigner;
                if (layer != null) ShowUI(layer.LayerData);
                Cursor.Current = Cursors.Default;
                paramsOut = null; return CommandStatus.NoError;
            }

            /// <summary>
            /// Sets the Source of the selected tile layer to Embedded; any selection that is not a
            /// tile layer leaves everything unchanged.
            /// </summary>
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 775, "UpdateSelectedItemCommandStatus")]
            public CommandStatus OnEmbedTiles(ICollection paramsIn, out ICollection paramsOut)
            {
                Cursor.Current = Cursors.WaitCursor;
                TileLayerDesigner layer = designer.SelectedItem as TileLayerDesigner;
                if (layer != null) layer.Source = TileLayerDesigner.TileLayerSource.Embedded;
                Cursor.Current = Cursors.Default;
                paramsOut = null; return CommandStatus.NoError;
            }

            /// <summary>
            /// Shared by both embed commands. The first command parameter takes precedence over the
            /// selection, targets that are not vector layers are skipped, and the finally block
            /// restores the default cursor even when embedding throws.
            /// </summary>
            private CommandStatus EmbedSpatialData(ICollection paramsIn, VectorLayerDesigner.SpatialDataVisibility visibility)
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    VectorLayerDesigner layer = (paramsIn != null ? ((object[])paramsIn)[0] : designer.SelectedItem) as VectorLayerDesigner;
                    if (layer != null) layer.EmbedSpatialData(visibility);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
                return CommandStatus.NoError;
            }


            /// <summary>
            /// Creates a detached layer of model type T, lets the user configure it in a wizard,
            /// and inserts it into the map only if the wizard closes with OK; on cancel the new
            /// layer is dropped.
            /// </summary>
            private CommandStatus AddLayer<T>()
            {
                var newMapLayerReportItem = designer.Layers.CreateInstance(typeof(T));
                // The layer gets a site on the map component with an empty name before it is part
                // of the Layers collection, and the wizard is built against this sited layer.
                newMapLayerReportItem.Site = new ItemSite(Component, newMapLayerReportItem, string.Empty);
                IWizardProvider wizardProvider = newMapLayerReportItem;
                var vectorLayer = newMapLayerReportItem as VectorLayerDesigner;
                // Vector layers are configured through their LayerData wizard; tile layers and any
                // other layer kind use their own wizard.
                if (vectorLayer != null) wizardProvider = vectorLayer.LayerData;
                if (ShowSmartDialog(wizardProvider) == DialogResult.OK)
                {
                    designer.InsertMapLayer(newMapLayerReportItem);
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Reuses the shared designer-action panel host from SmartDialogService and replaces
            /// its wizard group with the new one. The host is shown modally through IUIService when
            /// that service is available, otherwise directly. The wizard must be a WizardGroup, or
            /// the cast throws.
            /// </summary>
            private DialogResult ShowSmartDialog(IWizardProvider wizardProvider)
            {
                var site = Component.Site;
                var smartDialogService = (SmartDialogService)site.GetService(typeof(SmartDialogService));
                var host = smartDialogService.DesignerActionPanelHost;
                host.SmartPanelControl.WizardGroup = (WizardGroup)wizardProvider.CreateWizard();

                var service = site.GetService(typeof(IUIService)) as IUIService;
                return service != null ? service.ShowDialog(host) : host.ShowDialog();
            }

            /// <summary>
            /// Opens the designer-action UI for the parameter layer or, when there are no
            /// parameters, for the selected layer; other objects are ignored.
            /// </summary>
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 772, "UpdateSelectedItemCommandStatus")]
            public CommandStatus OnEditMapLayer(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var layer = (paramsIn != null ? ((object[])paramsIn)[0] : designer.SelectedItem) as LayerDesigner;
                if (layer != null) ShowUI(layer);
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Handles the standard delete command while a layer inside the map is selected; with
            /// no layer selected it returns NoError and leaves the map alone.
            /// </summary>
            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 17, "UpdateDeleteCommandStatus")]
            public CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var layerDesigner = designer.SelectedItem as LayerDesigner;
                if(layerDesigner != null)
                {
                    designer.StartComponentUpdate();
                    try
                    {
                        designer.DeleteMapLayer(layerDesigner);
                    }
                    finally
                    {
                        designer.EndComponentUpdate();
                    }
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Only sited components can be shown; if the map's site offers no
            /// DesignerActionUIService, the call does nothing.
            /// </summary>
            private void ShowUI(IComponent component)
            {
                if (component != null && component.Site != null)
                {
                    var svc = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                    if (svc != null)
                        svc.ShowUI(component);
                }
            }

            /// <summary>
            /// Computes the state of every map command from the selected item in two passes. The
            /// first switch decides whether the selection supports the command and whether it is
            /// checked; the second turns that into visibility and availability. Numbers not listed
            /// leave supported false, so such commands are hidden and unavailable.
            /// </summary>
            private CommandState UpdateSelectedItemCommandStatus(int cookie)
            {
                bool itemChecked = false;
                bool supported = false;
                switch (cookie)
                {
                    case 768:
                    case 769:
                    case 770:
                    case 771:
                    case 772:
                    case 773:
                        // Edit and delete need a selected layer; for the add cases this value is
                        // later inverted into visibility.
                        supported = designer.SelectedItem is LayerDesigner;
                        break;
                    case 774:
                    case 785:
                    case 786:
                        // All three embed commands need a vector layer whose spatial data is not
                        // already embedded.
                        supported = IsCompatibleItemForSpatialDataEmbeding(designer.SelectedItem);
                        break;
                    // Show center points: the command is checked when the polygon layer's center
                    // points are not hidden.
                    case 777:
                        {
                            var layer = designer.SelectedItem as PolygonLayerDesigner;
                            supported = layer != null;
                            itemChecked = supported && AreCenterPointsShown(layer);
                            break;
                        }
                    case 784:
                        supported = designer.SelectedItem is PolygonLayerDesigner;
                        break;
                    case 775:
                        supported = designer.SelectedItem is TileLayerDesigner;
                        break;
                    case 776:
                        supported = designer.SelectedItem is VectorLayerDesigner;
                        break;
                }
                // By default a command is visible exactly when it is supported. Example: with a
                // point layer selected, 775 (OnEmbedTiles) gets supported false, so it is both
                // hidden and unavailable.
                bool visible = supported;
                bool available;
                switch (cookie)
                {
                    case 768:
                    case 769:
                    case 770:
                    case 771:
                        // Add-layer commands are shown only when no layer is selected and are
                        // always enabled, so selecting a layer removes them from the panel.
                        visible = !supported;
                        available = true;
                        break;
                    case 784:
                        // Center-point properties are enabled only for a polygon layer whose
                        // center points are visible; the cast is evaluated only when supported is
                        // true.
                        available = supported && AreCenterPointsShown((PolygonLayerDesigner)designer.SelectedItem);
                        break;
                    case 774:
                        // The single-layer embed command is also disabled when the layer's
                        // data-set spatial field is an expression.
                        available = supported && !IsDataSetSpatialFieldExpression(designer.SelectedItem);
                        break;
                    default:
                        available = supported;
                        break;
                }
                return new CommandState(visible, available, itemChecked);
            }

            private static bool IsCompatibleItemForSpatialDataEmbeding(IComponent item)
            {
                var layer = item as VectorLayerDesigner;
                // Only vector layers whose spatial data comes from a source (a file, a data set or
                // a data region) can have their data embedded; embedded data has nothing to copy.
                return layer != null && layer.SpatialData != null && layer.SpatialData.Type != VectorLayerDesigner.SpatialDataDesigner.SpatialDataSourceType.Embedded;
            }

            /// <summary>
            /// True only for a vector layer bound to a data-set spatial field that is given as an
            /// expression; null spatial data or a missing field yields false.
            /// </summary>
            public static bool IsDataSetSpatialFieldExpression(IComponent item)
            {
                var layer = item as VectorLayerDesigner;
                return layer != null && layer.SpatialData != null && layer.SpatialData.DataSetSpatialField != null
                    && layer.SpatialData.DataSetSpatialField.IsExpression;
            }

            /// <summary>
            /// Delete is visible whenever the map adorner is visible, but enabled only while a
            /// layer is selected.
            /// </summary>
            private CommandState UpdateDeleteCommandStatus(int cookie)
            {
                var available = designer.SelectedItem is LayerDesigner;
                return new CommandState(designer.AdornerVisible, available, false);
            }

            /// <summary>
            /// Center points count as shown unless Hidden equals the constant expression true, so a
            /// null Hidden, false or any other expression all count as shown. DefaultStyles sets
            /// Hidden to true on new polygon layers, so their center points start hidden.
            /// </summary>
            private static bool AreCenterPointsShown(PolygonLayerDesigner designer)
            {
                return !Equals(designer.CenterPointTemplate.HiddenProperty.GetValue(designer.CenterPointTemplate),
                    ExpressionInfo.FromString("true"));
            }
        }

        /// <summary>
        /// Service provider for the design-time map: types found in the given dictionary are
        /// answered from it, and every other request is forwarded to the parent site.
        /// </summary>
        private class MapServiceProvider : IServiceProvider
        {
            private readonly IServiceProvider _parent;
            private readonly IDictionary<Type, object> _services;

            public MapServiceProvider(IServiceProvider parent, IDictionary<Type, object> services)
            {
                if (parent == null) throw new ArgumentNullException("parent");
                if (services == null) throw new ArgumentNullException("services");
                _parent = parent;
                _services = services;
            }

            /// <summary>
            /// A key that is present with a null value returns null and is not forwarded to the
            /// parent.
            /// </summary>
            public object GetService(Type serviceType)
            {
                object service;
                return _services.TryGetValue(serviceType, out service) ? service : _parent.GetService(serviceType);
            }
        }

        #endregion

        #endregion

        #region IComponentUpdateProvider Members

        /// <summary>
        /// Returns the scope created by StartComponentUpdate, or null outside it.
        /// </summary>
        ComponentUpdate IComponentUpdateProvider.ComponentUpdate { get { return _componentUpdate; } }

        #endregion

        #region Infrastructure

        /// <summary>
        /// Must be paired with EndComponentUpdate; both delete handlers in the action list make
        /// that call in a finally block.
        /// </summary>
        private void StartComponentUpdate()
        {
            _componentUpdate = new ComponentUpdate(Component);
        }

        /// <summary>
        /// Requires an active scope from StartComponentUpdate; disposes it and resets the field so
        /// the provider reports null again.
        /// </summary>
        private void EndComponentUpdate()
        {
            _componentUpdate.Dispose();
            _componentUpdate = null;
        }

        /// <summary>
        /// Adds the layer with notification inside a transaction opened on the map's site.
        /// </summary>
        private void InsertMapLayer(LayerDesigner layerDesigner)
        {
            TransactedAction.Invoke(ReportItem.Site, () => _designer.Layers.AddWithNotify(layerDesigner));
        }

        /// <summary>
        /// Removal counterpart of InsertMapLayer, also wrapped in a transaction on the map's site.
        /// </summary>
        private void DeleteMapLayer(LayerDesigner layer)
        {
            TransactedAction.Invoke(ReportItem.Site, () => _designer.Layers.RemoveWithNotify(layer));
        }

        /// <summary>
        /// Copies the tiles the design-time map currently has loaded for this layer into the
        /// layer's Tiles collection, replacing any previous ones. Reading DesignTimeMap creates
        /// that map if it does not exist yet.
        /// </summary>
        internal void EmbedTiles(TileLayerDesigner layerDesigner)
        {
            var mapTileLayer = (MapTileLayer)layerDesigner.Component;
            MapTile[] mapTiles = DesignTimeMap.GetLoadedTiles(mapTileLayer).ToArray();
            // With no loaded tiles nothing changes and earlier embedded tiles are kept; no
            // transaction is opened.
            if (mapTiles.Length == 0) return;
            StartTransaction();
            try
            {
                // Clears the collection, then adds one TileDesigner per loaded tile, all within
                // one transaction that the finally block closes.
                layerDesigner.Tiles.Clear();
                foreach (MapTile mapTile in mapTiles)
                {
                    layerDesigner.Tiles.AddWithNotify(new TileLayerDesigner.TileDesigner(mapTile));
                }
            }
            finally
            {
                EndTransaction();
            }
        }

        internal void ResetEmbededTiles(TileLayerDesigner layerDesigner)
        {
            StartTransaction();
            try
            {
                // The collection is copied with ToList first because each RemoveWithNotify changes
                // the collection being walked.
                foreach (var tile in layerDesigner.Tiles.ToList()) layerDesigner.Tiles.RemoveWithNotify(tile);
            }
            finally
            {
                EndTransaction();
            }
        }

        /// <summary>
        /// Refreshes embedded tiles from what is loaded now; layers with any other source are left
        /// unchanged. If nothing is loaded, the reset still empties Tiles and EmbedTiles then adds
        /// nothing.
        /// </summary>
        internal void ReembedTiles(TileLayerDesigner layerDesigner)
        {
            if (layerDesigner.Source == TileLayerDesigner.TileLayerSource.Embedded)
            {
                ResetEmbededTiles(layerDesigner);
                EmbedTiles(layerDesigner);
            }
        }
        
        #endregion

        #region Designer Overrides

        /// <summary>
        /// Runs once before MapDesigner is first used and registers the culture-specific default
        /// map size when the global DesignerCultureService exists.
        /// </summary>
        static MapDesigner()
        {
            var dcs = GlobalServices.Instance.GetService(typeof(DesignerCultureService))
                as DesignerCultureService;
            if (dcs != null)
            {
                dcs.AddPreferableComponentSize(typeof(MapDesigner), new DesignSize(dcs.MapDefaultWidth, dcs.MapDefaultHeight));
            }
        }

        /// <summary>
        /// Unsubscribes the three handlers added in Initialize before disposing the DesignerImpl;
        /// the _designer null check makes a second Dispose skip this part.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _designer != null)
            {
                Layers.ListChanged -= OnLayersChanged;
                _designer.Legends.ListChanged -= OnLegendsChanged;
                _designer.Titles.ListChanged -= OnTitlesChanged;

                _designer.Dispose();
                _designer = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Order matters. The viewport and its view are created before InitializeProperties builds
        /// DesignerImpl and its ViewportDesigner, and _designer must exist before the ListChanged
        /// subscriptions below, which read it.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            AccessibleName = component.Site.Name;
            
            var item = ReportItem;
            // A new map may have no viewport or view; a MapCustomView is supplied so that the view
            // always exists and has a type, which ChangeViewportCenter checks.
            if (item.MapViewport == null)
            {
                item.MapViewport = new MapViewport();
            }

            if (item.MapViewport.MapView == null)
            {
                item.MapViewport.MapView = new MapCustomView();
            }

            InitializeProperties(item);
            _mapUi = new MapUi(this);
            ActionLists.Add(new MapActionList(this));

            Layers.ListChanged += OnLayersChanged;
            _designer.Legends.ListChanged += OnLegendsChanged;
            _designer.Titles.ListChanged += OnTitlesChanged;

        }

        /// <summary>
        /// Null when the component is not a Map; MapActionList treats that case as an error.
        /// </summary>
        internal Map ReportItem
        {
            get { return base.ReportItem as Map; }
        }

        /// <summary>
        /// Selection inside the map, such as a layer, rather than the designer-host selection; it
        /// is delegated to MapUi.
        /// </summary>
        private IComponent SelectedItem
        {
            get { return _mapUi.SelectedItem; }
            set { _mapUi.SelectedItem = value; }
        }

        private bool AdornerVisible
        {
            get { return _mapUi.AdornerVisible; }
        }

        /// <summary>
        /// Null before Initialize has created MapUi.
        /// </summary>
        public override Glyph ControlGlyph 
        { 
            get 
            {
                return this._mapUi == null ? null : this._mapUi.ControlGlyph;
            } 
        }

        internal override bool IsTransparent
        {
            get
            {
                return this.IsTransparentItem();
            }
        }

        internal override bool IsTransparentParent
        {
            get
            {
                return IsParentsTransparent();
            }
        }

        #endregion

        #region IWizardProvider Members

        /// <summary>
        /// Builds the map's smart-panel wizard with four steps in a fixed order: General,
        /// Visibility, Appearance and Data Output. Each step is attached to the same DesignerImpl,
        /// so all pages edit one set of properties.
        /// </summary>
        public IWizardNavigator CreateWizard()
        {
            var groupName = MapSmartPanel.MapSmartPanelTitle;
            var site = ReportItem.Site;
            var wizardGroup = new WizardGroup(null, null, site);
            wizardGroup.AddStep(new GeneralPage(site, this).Attach(_designer), groupName, MapSmartPanel.StepGeneral,
                MapSmartPanel.General_16);
            wizardGroup.AddStep(new VisibilityPage(site, this).Attach(_designer), groupName, MapSmartPanel.StepVisibility,
                MapSmartPanel.Visibility_16);
            wizardGroup.AddStep(new AppearancePage<DesignerImpl>(site).Attach(_designer), groupName, MapSmartPanel.StepAppearance,
                MapSmartPanel.Appearance_16);
            wizardGroup.AddStep(new DataOutputPage(site, this).Attach(_designer), groupName, MapSmartPanel.StepDataOutput,
                MapSmartPanel.DataOutput_16);
            return wizardGroup;
        }

        #endregion

        #region Component Event Handlers

        /// <summary>
        /// Reports whether the map itself is selected in the host; without a selection service it
        /// logs a warning and answers false.
        /// </summary>
        internal bool IsSelected()
        {
            if (SelectionService == null)
            {
                Trace.TraceWarning("Selection service is unavailable");
                return false;
            }

            return SelectionService.GetComponentSelected(Component);
        }

        protected override void OnScaleChanged(object sender, EventArgs e)
        {
            if (_designTimeMap != null)
            {
                _designTimeMap.Invalidate();
            }

            base.OnScaleChanged(sender, e);
        }

        /// <summary>
        /// Reacts to changes on the map and its parts. For a matching component it drops the cached
        /// rendering objects and refreshes the design-time map and the behavior layer; for zoom
        /// members it also refreshes the view adorner. The base handler runs in every case.
        /// </summary>
        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e != null && e.Component != null)
            {
                var site = LookupSite(e.Component);
                // Only components whose site name begins with the map's own name are treated as
                // part of this map; all others go straight to the base handler.
                if (site != null && site.Name.StartsWith(ReportItem.Name))
                {
                    DeleteRenderingObjects();
                    if (_designTimeMap != null)
                    {
                        _designTimeMap.Invalidate();
                    }
                    if (BehaviorService != null)
                        BehaviorService.Invalidate();
                    InvalidateViewAdorner(e.Member);
                }
            }
            base.OnComponentChanged(sender, e);
        }

        /// <summary>
        /// The three list handlers do the same thing: repaint the cached design-time map if it
        /// exists, and refresh the behavior service's adorners.
        /// </summary>
        private void OnLayersChanged(object sender, ListChangedEventArgs e)
        {
            if (_designTimeMap != null)
            {
                _designTimeMap.Invalidate();
            }
            if (BehaviorService != null)
                BehaviorService.Invalidate();
        }

        private void OnLegendsChanged(object sender, ListChangedEventArgs e)
        {
            if (_designTimeMap != null)
            {
                _designTimeMap.Invalidate();
            }
            if (BehaviorService != null)
                BehaviorService.Invalidate();
        }

        private void OnTitlesChanged(object sender, ListChangedEventArgs e)
        {
            if (_designTimeMap != null)
            {
                _designTimeMap.Invalidate();
            }
            if (BehaviorService != null)
                BehaviorService.Invalidate();
        }

        /// <summary>
        /// Resolves a site for both public components and internal model items that implement
        /// IComponentInternal; anything else yields null, which OnComponentChanged ignores.
        /// </summary>
        private static ISite LookupSite(object source)
        {
            var component = source as IComponent;
            if (component != null) return component.Site;
            var internalComponent = source as IComponentInternal;
            return internalComponent != null ? internalComponent.Site : null;
        }

        /// <summary>
        /// Only MinimumZoom, MaximumZoom and Zoom changes refresh the view adorner; a change
        /// reported without a member does nothing.
        /// </summary>
        private void InvalidateViewAdorner(MemberDescriptor member)
        {
            if (member == null)
            {
                return;
            }
            var name = member.Name;
            if (name == "MinimumZoom" || name == "MaximumZoom" || name == "Zoom")
            {
                _mapUi.InvalidateViewAdorner();
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Evaluates with the designer's Evaluator and converts with the invariant culture, so a
        /// string result such as "1.5" parses the same under any locale.
        /// </summary>
        private double EvalDouble(ExpressionInfo expression)
        {
            return Convert.ToDouble(Evaluator.Evaluate(expression), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Formats with the invariant culture and parses the text as a Float expression, the
        /// inverse of EvalDouble; 2.5 becomes the expression text 2.5 whatever the locale.
        /// </summary>
        private static ExpressionInfo CreateExpression(double value)
        {
            return ExpressionInfo.Parse(
                value.ToString(System.Globalization.CultureInfo.InvariantCulture),
                ExpressionResultType.Float);
        }

        /// <summary>
        /// Sets the view zoom to the requested value clamped between the viewport's minimum and
        /// maximum zoom. Both limits must be constant expressions; otherwise the zoom is left
        /// unchanged.
        /// </summary>
        internal void ChangeViewportZoom(double value)
        {
            var viewDesigner = _designer.Viewport.View;
            var viewport = _designer.Viewport;
            var minZoomExp = (ExpressionInfo)viewport.MinZoomProperty.GetValue(viewport);
            var maxZoomExp = (ExpressionInfo)viewport.MaxZoomProperty.GetValue(viewport);
            if (minZoomExp == null || maxZoomExp == null || !minZoomExp.IsConstant || !maxZoomExp.IsConstant) return;

            var minZoom = EvalDouble(minZoomExp);
            var maxZoom = EvalDouble(maxZoomExp);
            // Clamping example: with MinZoom 50 and MaxZoom 400, a request of 500 stores 400, a
            // request of 20 stores 50, and a request of 120 stores 120.
            var newZoom = CreateExpression(value < minZoom ? minZoom : (value > maxZoom ? maxZoom : value));
            viewDesigner.ZoomProperty.SetValue(viewDesigner, newZoom);
        }

        internal enum MoveDirection { Left, Right, Up, Down }

        /// <summary>
        /// Pans a custom view by a step that depends on the zoom. Other view types, a non-constant
        /// zoom, or a non-constant center coordinate leave the view unchanged.
        /// </summary>
        internal void ChangeViewportCenter(MoveDirection direction)
        {
            if (_designer.Viewport.View.ViewType != ViewType.Custom)
            {
                return;
            }
            var viewDesigner = _designer.Viewport.View;
            if (viewDesigner == null) return;
            var zoom = (ExpressionInfo)viewDesigner.ZoomProperty.GetValue(viewDesigner);
            if (zoom == null || !zoom.IsConstant) return;
            double zoomOffset = EvalDouble(zoom);
            // The step shrinks as zoom grows: zoom 100 gives 200 / 100 = 2 units, and zoom 400
            // gives 0.5 units.
            double offset = 200 / zoomOffset;
            // Left and Up move toward smaller coordinates. With zoom 100, Left changes CenterX 10
            // into 8 and Up changes CenterY 10 into 8, while Right and Down add 2.
            if (direction != MoveDirection.Right && direction != MoveDirection.Down)
            {
                offset *= -1d;
            }
            if (direction == MoveDirection.Left || direction == MoveDirection.Right)
            {
                var centerXExp = (ExpressionInfo)viewDesigner.CenterXProperty.GetValue(viewDesigner);
                if (centerXExp == null || !centerXExp.IsConstant) return;
                var centerX = EvalDouble(centerXExp) + offset;
                viewDesigner.CenterXProperty.SetValue(viewDesigner, CreateExpression(centerX));
            }
            else
            {
                var centerYExp = (ExpressionInfo)viewDesigner.CenterYProperty.GetValue(viewDesigner);
                if (centerYExp == null || !centerYExp.IsConstant) return;
                var centerY = EvalDouble(centerYExp) + offset;
                viewDesigner.CenterYProperty.SetValue(viewDesigner, CreateExpression(centerY));
            }
        }

        /// <summary>
        /// Lazily builds the design-time renderer. Each read also makes sure a global
        /// IConfigurationManager exists: when only IConfigurationProvider is available, it creates
        /// a ReportingConfiguration and registers it globally.
        /// </summary>
        internal DesignTimeMap DesignTimeMap
        {
            get
            {
                IConfigurationManager configurationManager = GlobalServices.Instance.GetService(typeof(IConfigurationManager)) as IConfigurationManager;

                if (configurationManager == null)
                {
                    IConfigurationProvider configurationProvider = GlobalServices.Instance.GetService(typeof(IConfigurationProvider)) as IConfigurationProvider;
                    if (configurationProvider != null)
                    {
                        configurationManager = new ReportingConfiguration(configurationProvider);
                        GlobalServices.Instance.AddService(typeof(IConfigurationManager), configurationManager);
                    }
                }

                // Created only once, so the image locator and configuration captured here are
                // reused for the designer's lifetime. Images are resolved through the site's
                // ResourceLocator, or through a DefaultResourceLocator when the site has none.
                if (_designTimeMap == null)
                {
                    var imageLocator = new GrapeCity.QuaveRen.Rendering.Tools.Image.MapImageLocator(
                        Component.Site.GetService(typeof(ResourceLocator)) as ResourceLocator ?? new DefaultResourceLocator(),
                        GrapeCity.QuaveRen.ReportsCore.Tools.ImageConverterService.Instance,
                        Utils.GetReportFromServiceProvider(Component.Site));
                    // Overrides IConfigurationManager and the map image locator for the renderer,
                    // while every other service is resolved through the component's site. If no
                    // configuration manager could be found, requests for it answer null.
                    var serviceProvider = new MapServiceProvider(Component.Site, new Dictionary<Type, object>
                    {
                        {typeof (IConfigurationManager), configurationManager},
                        {
                            typeof (GrapeCity.QuaveRen.Rendering.Components.Interfaces.IMapImageLocator),
                            imageLocator
                        },
                    });
                    _designTimeMap = new DesignTimeMap(ReportItem, serviceProvider);
                }
                return _designTimeMap;
            }
        }

        /// <summary>
        /// Painting entry point; the first call creates the DesignTimeMap.
        /// </summary>
        internal void Render(Graphics graphics, Rectangle rectangle, float scaleFactor, Brush backBrush, ImageAttributes attributes)
        {
            DesignTimeMap.Render(graphics, rectangle, scaleFactor, backBrush, attributes);
        }

        internal LayerCollection Layers { get { return _designer.Layers; } }
        internal ColorScaleDesigner ColorScale { get { return _designer.ColorScale; } }
        internal DistanceScaleDesigner DistanceScale { get { return _designer.DistanceScale; } }
        internal PropertyDescriptor AntiAliasingProperty { get { return _designer.AntiAliasingProperty; } }
        internal PropertyDescriptor TextAntiAliasingQualityProperty { get { return _designer.TextAntiAliasingQualityProperty; } }

        /// <summary>
        /// Creates DesignerImpl and publishes each of its properties as a shadow property of this
        /// designer; these are the properties GetSortedActionItems enumerates.
        /// </summary>
        private void InitializeProperties(Map map)
        {
            _designer = new DesignerImpl(map, this);
            foreach (var property in _designer.GetProperties().OfType<PropertyDescriptor>())
            {
                // Assignment by name means a later property with the same name replaces an earlier
                // one.
                ShadowProperties[property.Name] = property;
            }
        }

        /// <summary>
        /// Modifies component's MapLayers collection as specified by 'templateType' parameter.
        /// </summary>
        /// <param name="templateType">Type of template to be applied to the Map component.</param>
        /// <returns>value indicates operation result (in the successful case true will be returned.</returns>
        internal bool ProcessTemplate(MapUi.MapTemplateType templateType)
        {
            // EnsureDefaultItems runs for every template type before the switch, inside the same
            // transaction as any layers that are added. Template values not in the switch leave
            // result false, and EsriFile reports false when the user cancels the file dialog or a
            // decoding error was reported.
            bool result = false;
            TransactedAction.Invoke(ReportItem.Site, () =>
            {
                EnsureDefaultItems(ReportItem);
                switch (templateType)
                {
                    case MapUi.MapTemplateType.Empty:
                        result = true;
                        break;
                    case MapUi.MapTemplateType.Embedded:
                        EmbedMap();
                        result = true;
                        break;
                    case MapUi.MapTemplateType.EsriFile:
                        result = EmbedFromEsriFile();
                        break;
                }
            });
            return result;
        }

        /// <summary>
        /// Seeds a new map. It styles the map itself, adds a styled Title and Legend docked outside
        /// the viewport, and replaces the viewport, color scale and distance scale with freshly
        /// styled objects. Enum values are stored as their names through ConvertEnum.
        /// </summary>
        private void EnsureDefaultItems(Map map)
        {
            // StyleFactory always returns DefaultStyle, and Stylize returns the element it was
            // given, so construction and styling can be written as one expression.
            IMapStyle style = StyleFactory.Create();
            style.Stylize(map);

            // add default title
            _designer.Titles.AddWithNotify(new MapTitleDesigner(style.Stylize(new MapTitle
            {
                Name = "Title",
                Text = "Map",
                DockOutsideViewport = bool.TrueString,
                Position = ConvertEnum(MapDockableSubItem.MapPosition.TopCenter)
            })));
            
            // add default legend
            _designer.Legends.AddWithNotify(new LegendDesigner(style.Stylize(new MapLegend
            {
                Name = "Legend",
                DockOutsideViewport = bool.TrueString,
                Position = ConvertEnum(MapDockableSubItem.MapPosition.RightTop),
                MapLegendTitle = new MapLegendTitle { Caption = "Legend" },  // set caption to not-null
            })));

            // UpdateProperty wraps each new model object in a fresh designer of the property's
            // type, so earlier viewport, color scale and distance scale settings are replaced, not
            // merged.
            UpdateProperty(_designer.ViewportProperty, style.Stylize(new MapViewport
            {
                MapCoordinateSystem = ConvertEnum(MapCoordinateSystem.Geographic),
                MapProjection = ConvertEnum(MapProjection.Mercator),
            }));
            UpdateProperty(_designer.ColorScaleProperty, style.Stylize(new MapColorScale
            {
                Position = ConvertEnum(MapDockableSubItem.MapPosition.LeftBottom),
                MapColorScaleTitle = new MapColorScaleTitle { Caption = "Color scale" },
            }));
            UpdateProperty(_designer.DistanceScaleProperty, style.Stylize(new MapDistanceScale
            {
                Position = ConvertEnum(MapDockableSubItem.MapPosition.RightBottom),
            }));
        }

        /// <summary>
        /// Adds the layers of the bundled embedded map. Each layer is renamed by type with a
        /// per-type counter and given default marker styles, and then all of them are added in one
        /// notified range.
        /// </summary>
        private void EmbedMap()
        {
            var map = DeserializeEmbeddedMap(ReportItem.Site);
            // Process names and defaults styles then add layers
            var counters = new Dictionary<Type, int>();
            foreach (var layer in map.MapLayers)
            {
                var type = layer.GetType();
                int suffixNumber;
                if (!counters.TryGetValue(type, out suffixNumber)) suffixNumber = 0;
                counters[type] = ++suffixNumber;
                // Names drop a leading "map" from the type name: the first MapPolygonLayer becomes
                // PolygonLayer1 and the second PolygonLayer2. A type without that prefix keeps its
                // full name plus the counter.
                layer.Name = type.Name.StartsWith("map", StringComparison.OrdinalIgnoreCase)
                    ? type.Name.Substring(3) + suffixNumber
                    : type.Name + suffixNumber;
                DefaultStyles.Apply(layer);
            }
            // Opens its own transaction, which here runs inside the one ProcessTemplate has
            // already opened.
            TransactedAction.Invoke(ReportItem.Site, () => _designer.Layers.AddRangeWithNotify(map.MapLayers));
        }

        /// <summary>
        /// Deserializes the map bundled as MapWizard.EmbeddedMap through the component
        /// serialization service; the stream is disposed once deserialization returns.
        /// </summary>
        internal static Map DeserializeEmbeddedMap(IServiceProvider serviceProvider)
        {
            using (var stream = new MemoryStream(MapWizard.EmbeddedMap))
            {
                return (Map)DeserializeItem<Map>(serviceProvider, stream);
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when the serialization provider service is missing, and
        /// NotSupportedException when the provider has no serializer for T.
        /// </summary>
        private static T DeserializeItem<T>(IServiceProvider serviceProvider, Stream input)
        {
            if (!(serviceProvider.GetService(typeof (IComponentSerializationProvider)) is IComponentSerializationProvider provider))
                throw new InvalidOperationException("No required IComponentSerializationProvider service");
            if (!(provider.GetSerializer(typeof (T)) is IComponentSerializationService service))
                throw new NotSupportedException();
            return (T) service.Deserialize(input);
        }

        /// <summary>
        /// Lets the user pick an ESRI file and a quality level, decodes the file, and adds one
        /// layer built from its records. Returns false on cancel or when the decoder reported an
        /// error, and true otherwise, including when the file produced no layer.
        /// </summary>
        private bool EmbedFromEsriFile()
        {
            using (var dlg = new OpenFileDialog { Filter = MapWizard.EsriFilesFilter })
            using (var qualityControl = new EsriQualityControl())
            {
                // The quality control is shown inside the file dialog; canceling returns before
                // the cursor is changed.
                if (dlg.ShowDialog(null, qualityControl) != DialogResult.OK) return false;
                var savedCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                var hasError = false;
                // Decoder errors set hasError and are shown through IUIService; without that
                // service the exception is rethrown out of the decode call.
                Action<Exception> errorHandler = ex =>
                {
                    hasError = true;
                    var service = ReportItem.Site.GetService(typeof(IUIService)) as IUIService;
                    if (service != null)
                        service.ShowError(ex.Message);
                    else
                        throw ex;
                };
                try
                {
                    // The quality is passed to the decoder as a fraction of the control's maximum:
                    // a Value of 50 with a MaxValue of 100 gives 0.5.
                    var ratio = (float)qualityControl.Value / qualityControl.MaxValue;
                    TransactedAction.Invoke(ReportItem.Site, () =>
                    {
                        var records = EsriData.EsriDataDecoder.Decode(dlg.FileName, ratio, errorHandler);
                        // A null record set, or records that produce no layer, end the action
                        // without adding anything or changing the viewport.
                        if (records == null) return;
                        var layerReportItem = CreateLayer(records);
                        if (layerReportItem == null) return;
                        DefaultStyles.Apply(layerReportItem);
                        var layer = _designer.Layers.CreateDesigner(layerReportItem);
                        _designer.Layers.AddWithNotify(layer);
                        // After the layer is added, the viewport is set to the Geographic
                        // coordinate system and the Mercator projection, the same values
                        // EnsureDefaultItems writes.
                        _designer.Viewport.CoordinateSystem.SetValue(_designer.Viewport,
                            (ExpressionInfo)"Geographic");
                        _designer.Viewport.ProjectionProperty.SetValue(_designer.Viewport,
                            (ExpressionInfo)"Mercator");
                    });
                }
                finally
                {
                    Cursor.Current = savedCursor;
                }
                return !hasError;
            }
        }

        /// <summary>
        /// Fills an existing vector layer from decoded records, choosing the target collection by
        /// layer kind. Only polygon, line and point layers are accepted; any other kind throws
        /// NotSupportedException.
        /// </summary>
        internal static void InitializeLayer(VectorLayerDesigner layer, IEnumerable<EsriData.EsriRecord> records)
        {
            if (layer is PolygonLayerDesigner)
            {
                FillLayer(layer, ((PolygonLayerDesigner.PolygonLayerSpatialDataDesigner)layer.SpatialData).Polygons,
                    records, SpatialType.Polygon);
            }
            else if (layer is LineLayerDesigner)
            {
                FillLayer(layer, ((LineLayerDesigner.LineLayerSpatialDataDesigner)layer.SpatialData).Lines,
                    records, SpatialType.Line);
            }
            else if (layer is PointLayerDesigner)
            {
                FillLayer(layer, ((PointLayerDesigner.PointLayerSpatialDataDesigner)layer.SpatialData).Points,
                    records, SpatialType.Point);
            }
            else throw new NotSupportedException();
        }

        /// <summary>
        /// Keeps only the records whose shape matches the layer's kind. When at least one matches,
        /// the layer's field definitions are replaced by those of the first matching record and the
        /// element collection by the converted shapes; with no match the layer is left as it was.
        /// </summary>
        private static void FillLayer<T, TD>(VectorLayerDesigner layer, DesignCollection<T, TD> collection, IEnumerable<EsriData.EsriRecord> records, SpatialType type)
            where T : MapSpatialElement where TD : class, IItemDesigner<T>
        {
            if (records == null) return;
            var items = (from r in records
                         where ResolveSpatialType(r) == type
                         select new { record = r, element = CreateSpatialElement(r) }).ToArray();
            if (items.Length == 0) return;
            layer.FieldDefinitions.ReplaceAllWithNotify(GetFieldDefinitions(items[0].record));
            collection.ReplaceAllWithNotify(items.Select(x => (T)x.element));
        }

        /// <summary>
        /// Builds a new model layer whose kind is fixed by the first record, and skips later
        /// records of any other kind. Empty input returns null, and a first record with an
        /// unrecognized shape makes the inner CreateLayer throw.
        /// </summary>
        private static MapLayer CreateLayer(IEnumerable<EsriData.EsriRecord> records)
        {
            var type = SpatialType.Unknown;
            MapLayer layerReportItem = null;
            foreach (var record in records)
            {
                var spatialType = ResolveSpatialType(record);
                // Field definitions come only from this first record. Its own shape is then added
                // by the code below, because its type equals the one just chosen.
                if (layerReportItem == null)
                {
                    type = spatialType;
                    layerReportItem = CreateLayer(record, spatialType);
                }
                if (spatialType != type) continue;
                var spatialElement = CreateSpatialElement(record);
                switch (type)
                {
                    case SpatialType.Polygon:
                        ((MapPolygonLayer) layerReportItem).MapPolygons.Add((MapPolygon) spatialElement);
                        break;
                    case SpatialType.Line:
                        ((MapLineLayer) layerReportItem).MapLines.Add((MapLine) spatialElement);
                        break;
                    case SpatialType.Point:
                        ((MapPointLayer) layerReportItem).MapPoints.Add((MapPoint) spatialElement);
                        break;
                }
            }
            return layerReportItem;
        }

        /// <summary>
        /// Each new layer gets a fixed name ending in 1 and field definitions copied from the given
        /// record.
        /// </summary>
        private static MapLayer CreateLayer(EsriData.EsriRecord record, SpatialType type)
        {
            switch (type)
            {
                case SpatialType.Polygon:
                    {
                        var layer = new MapPolygonLayer { Name = "PolygonLayer1" };
                        layer.MapFieldDefinitions.AddRange(GetFieldDefinitions(record));
                        return layer;
                    }
                case SpatialType.Line:
                    {
                        var layer = new MapLineLayer { Name = "LineLayer1" };
                        layer.MapFieldDefinitions.AddRange(GetFieldDefinitions(record));
                        return layer;
                    }
                case SpatialType.Point:
                    {
                        var layer = new MapPointLayer { Name = "PointLayer1" };
                        layer.MapFieldDefinitions.AddRange(GetFieldDefinitions(record));
                        return layer;
                    }
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Maps each DBF field of the record to a definition with the same name; a record without
        /// attribute data gives no definitions.
        /// </summary>
        private static IEnumerable<MapFieldDefinition> GetFieldDefinitions(EsriData.EsriRecord record)
        {
            return record.Data == null
                ? Enumerable.Empty<MapFieldDefinition>()
                : from f in record.Data.Fields select new MapFieldDefinition { Name = f.Name, DataType = GetMapDataType(f.Type) };
        }

        /// <summary>
        /// Groups shapes into three families: single and multi points, curves and multi line
        /// strings, and surfaces and multi polygons. Any other shape is Unknown.
        /// </summary>
        private static SpatialType ResolveSpatialType(EsriData.EsriRecord record)
        {
            GeoData.GeoShape shape = record.Shape;
            if (shape is GeoData.GeoPoint || shape is GeoData.GeoMultiPoint)
            {
                return SpatialType.Point;
            }
            if (shape is GeoData.GeoCurve || shape is GeoData.GeoMultiLineString)
            {
                return SpatialType.Line;
            }
            if (shape is GeoData.GeoSurface || shape is GeoData.GeoMultiPolygon)
            {
                return SpatialType.Polygon;
            }
            return SpatialType.Unknown;
        }

        /// <summary>
        /// Converts a record to a model element. The shape geometry goes to VectorData as base64
        /// well-known binary in big-endian order, and attribute values become MapFields written as
        /// invariant strings. Unknown shapes throw NotSupportedException.
        /// </summary>
        private static MapSpatialElement CreateSpatialElement(EsriData.EsriRecord record)
        {
            MapSpatialElement spatialElement;
            switch (ResolveSpatialType(record))
            {
                case SpatialType.Point:
                    spatialElement = new MapPoint();
                    break;
                case SpatialType.Line:
                    spatialElement = new MapLine();
                    break;
                case SpatialType.Polygon:
                    spatialElement = new MapPolygon();
                    break;
                default:
                    throw new NotSupportedException();
            }
            spatialElement.VectorData = WellKnown.WkCoder.ToBase64String(record.Shape, WellKnown.WkCoder.WkbByteOrder.BigEndian);
            if (record.Data != null)
            {
                spatialElement.MapFields.AddRange(
                    from f in record.Data.Fields
                    select new MapField { Name = f.Name, Value = record.Data.GetInvariantString(f.Ordinal) });
            }
            return spatialElement;
        }

        /// <summary>
        /// Translates DBF column types to map data types: both floating types map to Float, Numeric
        /// maps to Decimal, and any type not listed falls back to String.
        /// </summary>
        private static MapDataType GetMapDataType(Dbf.DbfType type)
        {
            switch (type)
            {
                case Dbf.DbfType.Char:
                    return MapDataType.String;
                case Dbf.DbfType.Long:
                    return MapDataType.Integer;
                case Dbf.DbfType.Float:
                case Dbf.DbfType.Double:
                    return MapDataType.Float;
                case Dbf.DbfType.Numeric:
                    return MapDataType.Decimal;
                case Dbf.DbfType.Logical:
                    return MapDataType.Boolean;
                case Dbf.DbfType.Date:
                    return MapDataType.DateTime;
                default:
                    return MapDataType.String;
            }
        }

        /// <summary>
        /// Replaces a DesignerImpl sub-object. The property type is constructed with the value as
        /// its only constructor argument and assigned through the descriptor; if the result is an
        /// internal component, it is then sited on DesignerImpl under that descriptor. For
        /// ViewportProperty this builds a ViewportDesigner around the new MapViewport.
        /// </summary>
        private void UpdateProperty<T>(PropertyDescriptor propertyDescriptor, T value)
        {
            var instance = Activator.CreateInstance(propertyDescriptor.PropertyType, new object[] { value });
            propertyDescriptor.SetValue(null, instance);
            var internalComponent = instance as IComponentInternal;
            if (internalComponent != null)
            {
                internalComponent.Site = new ItemSite(_designer, internalComponent as IComponent, propertyDescriptor);
            }
        }

        /// <summary>
        /// Returns the enum member's name, so MapProjection.Mercator gives "Mercator", the text the
        /// model's string properties receive.
        /// </summary>
        private static string ConvertEnum<T>(T value)
        {
            return Enum.Format(typeof(T), value, "G");
        }

        /// <summary>
        /// Default styles for layers added from the embedded map or an ESRI file: point layers and
        /// polygon center points get circle markers.
        /// </summary>
        internal static class DefaultStyles
        {
            /// <summary>
            /// Runs the action only when the element is of type TValue, so Apply can list rules for
            /// several layer types and each layer receives only its own.
            /// </summary>
            private static void Process<TValue>(object element, Action<TValue> action)
                where TValue : class
            {
                var item = element as TValue;
                if (item != null) action.Invoke(item);
            }

            public static void Apply(MapLayer layer)
            {
                Process(layer, (MapPointLayer x) =>
                {
                    x.MapPointTemplate.MapMarker = new MapMarker
                    {
                        MapMarkerStyle = ExpressionInfo.FromString(MapMarkerStyle.Circle.ToString())
                    };
                });

                Process(layer, (MapPolygonLayer x) =>
                {
                    x.MapCenterPointTemplate.MapMarker = new MapMarker
                    {
                        MapMarkerStyle = ExpressionInfo.FromString(MapMarkerStyle.Circle.ToString())
                    };
                    // Center points start hidden, so AreCenterPointsShown reports false and the
                    // center-point properties command stays disabled until the points are shown.
                    x.MapCenterPointTemplate.Hidden = ExpressionInfo.FromString("true");
                });
            }
        }

        /// <summary>
        /// Design-time wrapper of the Map model. It makes sure the color scale, distance scale,
        /// viewport and page break exist on the model, wraps each in a designer, and registers the
        /// descriptors that MapDesigner copies into its shadow properties.
        /// </summary>
        private sealed class DesignerImpl : ItemDesignerBase
        {
            private readonly Map _map;
            private ColorScaleDesigner _colorScale;
            private DistanceScaleDesigner _distanceScale;
            private ViewportDesigner _viewport;

            public DesignerImpl(Map map, MapDesigner mapDesigner)
            {
                _map = map;
                Site = map.Site;

                // Each ?? assignment creates and stores a model object when the map has none, so
                // every designer here wraps an object that is attached to the map.
                _colorScale = new ColorScaleDesigner(map.MapColorScale ?? (map.MapColorScale = new MapColorScale()));
                _distanceScale = new DistanceScaleDesigner(map.MapDistanceScale ?? (map.MapDistanceScale = new MapDistanceScale()));
                _viewport = new ViewportDesigner(map.MapViewport ?? (map.MapViewport = new MapViewport()));
                PageBreak = new PageBreakDesigner(map.PageBreak ?? (map.PageBreak = new PageReportModel.PageBreak()));

                Titles = MapTitleCollection.New(map);
                Legends = LegendCollection.New(map);
                // Unlike titles and legends, the layer collection also receives the MapDesigner
                // and the site.
                Layers = LayerCollection.New(map, mapDesigner, Site);

                // Only the two anti-aliasing descriptors are kept for MapDesigner's pass-through
                // properties; the other model properties are only registered.
                AntiAliasingProperty = AddProperty(map, x => x.AntiAliasing, Categories.Appearance);
                TextAntiAliasingQualityProperty = AddProperty(map, x => x.TextAntiAliasingQuality, Categories.Appearance);
                AddProperty(map, x => x.ShadowIntensity, Categories.Appearance);
                AddProperty(map, x => x.MaximumSpatialElementCount, Categories.Spatial);
                AddProperty(map, x => x.MaximumTotalPointCount, Categories.Spatial);
                AddProperty(map, x => x.TileLanguage, Categories.International,
                    new TypeConverterAttribute(typeof(LanguageExpressionInfoConverter)));
                // These descriptors are built on DesignerImpl's own properties rather than on the
                // Map; the setters of ColorScale, DistanceScale and Viewport keep the model in
                // step.
                ColorScaleProperty = AddProperty(this, x => x.ColorScale, Categories.Elements);
                DistanceScaleProperty = AddProperty(this, x => x.DistanceScale, Categories.Elements);
                ViewportProperty = AddProperty(this, x => x.Viewport, Categories.Elements);
                AddProperty(this, x => x.PageBreak, Categories.General);
                TitlesProperty = AddProperty(this, x => x.Titles, Categories.Elements);
                LegendsProperty = AddProperty(this, x => x.Legends, Categories.Elements);
                LayersProperty = AddProperty(this, x => x.Layers, Categories.Elements);
                
                {
                    Style = new StyleDesigner(map.Style, map);
                    Style.SetRdl2008();
                    RegisterStyles(this, Style, Styles.BorderStyle, Styles.BorderWidth, Styles.BorderColor,
                        Styles.BackgroundColor, Styles.BackgroundGradientType, Styles.BackgroundGradientEndColor,
                        Styles.Calendar, Styles.Language, Styles.NumeralLanguage, Styles.Direction, Styles.NumeralVariant);
                }
            }

            public PropertyDescriptor AntiAliasingProperty { get; private set; }
            public PropertyDescriptor TextAntiAliasingQualityProperty { get; private set; }
            public PropertyDescriptor ColorScaleProperty { get; private set; }
            public PropertyDescriptor DistanceScaleProperty { get; private set; }
            public PropertyDescriptor ViewportProperty { get; private set; }
            public PropertyDescriptor LayersProperty { get; private set; }
            public PropertyDescriptor TitlesProperty { get; private set; }
            public PropertyDescriptor LegendsProperty { get; private set; }

            public StyleDesigner Style { get; private set; }
            /// <summary>
            /// Setting ColorScale, DistanceScale or Viewport also replaces the matching object on
            /// the Map with the designer's RomObject, so designer and model stay in step.
            /// </summary>
            public ColorScaleDesigner ColorScale
            {
                get { return _colorScale; }
                private set
                {
                    _colorScale = value;
                    _map.MapColorScale = (MapColorScale) value.RomObject;
                }
            }
            public DistanceScaleDesigner DistanceScale
            {
                get { return _distanceScale; }
                private set
                {
                    _distanceScale = value;
                    _map.MapDistanceScale = (MapDistanceScale) value.RomObject;
                }
            }
            public ViewportDesigner Viewport
            {
                get { return _viewport; }
                private set
                {
                    _viewport = value;
                    _map.MapViewport = (MapViewport) value.RomObject;
                }
            }
            public ItemDesignerBase PageBreak { get; private set; }
            public MapTitleCollection Titles { get; private set; }
            public LegendCollection Legends { get; private set; }
            public LayerCollection Layers { get; private set; }

            /// <summary>
            /// Exposes BreakLocation, Disabled and ResetPageNumber of the map's page break as one
            /// nested property.
            /// </summary>
            private sealed class PageBreakDesigner : ItemDesignerBase
            {
                public PageBreakDesigner(PageReportModel.PageBreak pageBreak)
                {
                    AddProperty(pageBreak, x => x.BreakLocation);
                    AddProperty(pageBreak, x => x.Disabled);
                    AddProperty(pageBreak, x => x.ResetPageNumber);
                }
            }
        }
        
        /// <summary>
        /// Styling contract used by EnsureDefaultItems. The implementation returns the element it
        /// was passed, so calls can wrap object initializers directly.
        /// </summary>
        private interface IMapStyle
        {
            /// <summary>
            /// Applies style to the element
            /// </summary>
            T Stylize<T>(T element);
        }

        private static class StyleFactory
        {
            public static IMapStyle Create()
            {
                return new DefaultStyle();
            }
        }

        /// <summary>
        /// Fixed default look. Each element type has a table of selector expressions and values;
        /// the map itself is written through property descriptors, and every other element is
        /// written by walking the selector path with reflection.
        /// </summary>
        private class DefaultStyle : IMapStyle
        {
            /// <summary>
            /// Dictionary keyed by selector lambdas, so each table can be written as a collection
            /// initializer that pairs a property path with its value.
            /// </summary>
            private class Settings<TElement> : Dictionary<Expression<Func<TElement, object>>, object>
            {
            }

            /// <summary>
            /// Dispatches on the runtime type. An element of none of the six types is returned
            /// unchanged, and an element of one of them gets only its own table.
            /// </summary>
            public TElement Stylize<TElement>(TElement element)
            {
                Apply<Map>(element, x => Stylize(x));
                Apply<MapTitle>(element, x => Stylize(x));
                Apply<MapLegend>(element, x => Stylize(x));
                Apply<MapViewport>(element, x => Stylize(x));
                Apply<MapColorScale>(element, x => Stylize(x));
                Apply<MapDistanceScale>(element, x => Stylize(x));
                return element;
            }

            private static void Apply<TValue>(object element, Action<TValue> action)
                where TValue : class
            {
                var item = element as TValue;
                if (item != null) action.Invoke(item);
            }

            /// <summary>
            /// Uses StylizeComponent rather than reflection, so the values are applied through the
            /// Map's property descriptors.
            /// </summary>
            private static void Stylize(Map map)
            {
                var component = map;
                var settings = new Settings<Map>
                {
                    {x => x.Style.BackgroundColor, "#9FB7C1"},
                    {x => x.Style.BackgroundGradientType, BackgroundGradientType.TopBottom.ToString()},
                    {x => x.Style.BackgroundGradientEndColor, "#61818C"},
                };
                StylizeComponent(component, settings);
            }

            /// <summary>
            /// Property paths may go several levels deep, such as MapMeridians.Style.FontFamily.
            /// Every object along a path must already exist, because the walk reads intermediate
            /// objects but never creates them.
            /// </summary>
            private static void Stylize(MapViewport element)
            {
                var component = element;
                var settings = new Settings<MapViewport>
                {
                    {x => x.LeftMargin, "20pt"},
                    {x => x.RightMargin, "0pt"},
                    {x => x.TopMargin, "2pt"},
                    {x => x.BottomMargin, "20pt"},
                    {x => x.Style.BackgroundGradientType, ConvertEnum(BackgroundGradientType.TopBottom)},
                    {x => x.Style.BackgroundColor, "#DFE3E6"},
                    {x => x.Style.BackgroundGradientEndColor, "#D3D7DA"},
                    {x => x.Style.BorderStyle.Default, ConvertEnum(BorderDrawingStyle.Solid)},
                    {x => x.Style.BorderColor.Default, "White"},
                    {x => x.Style.ShadowOffset, "1pt"},
                    {x => x.MapMeridians.ShowLabels, "True"},
                    {x => x.MapMeridians.Style.BorderColor.Default, "#C3CAD0"},
                    {x => x.MapMeridians.Style.FontFamily, "Verdana"},
                    {x => x.MapMeridians.Style.FontSize, "8pt"},
                    {x => x.MapMeridians.Style.Format, "#°E;#°W;0°"},
                    {x => x.MapMeridians.Style.Color, "#5E5E5E"},
                    {x => x.MapParallels.ShowLabels, "True"},
                    {x => x.MapParallels.Style.BorderColor.Default, "#C3CAD0"},
                    {x => x.MapParallels.Style.FontFamily, "Verdana"},
                    {x => x.MapParallels.Style.FontSize, "8pt"},
                    {x => x.MapParallels.Style.Format, "#°N;#°S;0°"},
                    {x => x.MapParallels.Style.Color, "#5E5E5E"},
                };
                Stylize(component, settings);
            }

            private static void Stylize(MapTitle element)
            {
                var component = element;
                var settings = new Settings<MapTitle>
                {
                    {x => x.LeftMargin, "2pt"},
                    {x => x.RightMargin, "2pt"},
                    {x => x.TopMargin, "2pt"},
                    {x => x.BottomMargin, "2pt"},
                    {x => x.Style.BackgroundColor, "#00FFFFFF"},
                    {x => x.Style.BackgroundGradientType, ConvertEnum(BackgroundGradientType.None)},
                    {x => x.Style.BorderColor.Default, "Gray"},
                    {x => x.Style.BorderStyle.Default, ConvertEnum(BorderDrawingStyle.None)},
                    {x => x.Style.FontFamily, "Verdana"},
                    {x => x.Style.FontSize, "20pt"},
                    {x => x.Style.FontWeight, ConvertEnum(FontWeight.Bold)},
                    {x => x.Style.Color, "White"},
                    {x => x.Style.ShadowOffset, "0pt"},
                };
                Stylize(component, settings);
            }

            private static void Stylize(MapLegend element)
            {
                var component = element;
                var settings = new Settings<MapLegend>
                {
                    {x => x.LeftMargin, "0pt"},
                    {x => x.RightMargin, "2pt"},
                    {x => x.TopMargin, "2pt"},
                    {x => x.BottomMargin, "2pt"},
                    {x => x.Style.BackgroundColor, "#BDBDBD"},
                    {x => x.Style.BackgroundGradientType, ConvertEnum(BackgroundGradientType.None)},
                    {x => x.Style.BorderStyle.Default, ConvertEnum(BorderDrawingStyle.None)},
                    {x => x.Style.FontFamily, "Verdana"},
                    {x => x.Style.Color, "#5E5E5E"},
                    {x => x.Style.ShadowOffset, "1pt"},
                    {x => x.MapLegendTitle.Style.BackgroundColor, "#00FFFFFF"},
                    {x => x.MapLegendTitle.Style.FontFamily, "Verdana"},
                    {x => x.MapLegendTitle.Style.FontSize, "12pt"},
                    {x => x.MapLegendTitle.Style.FontWeight, ConvertEnum(FontWeight.Bold)},
                    {x => x.MapLegendTitle.Style.Color, "#5E5E5E"},
                };
                Stylize(component, settings);
            }

            private static void Stylize(MapColorScale element)
            {
                var component = element;
                var settings = new Settings<MapColorScale>
                {
                    {x => x.LeftMargin, "0pt"},
                    {x => x.RightMargin, "0pt"},
                    {x => x.TopMargin, "0pt"},
                    {x => x.BottomMargin, "0pt"},
                    {x => x.TickMarkLength, "2pt"},
                    {x => x.ColorBarBorderColor, "#5e5e5e"},
                    {x => x.HideEndLabels, "False"},
                    {x => x.NoDataText, "No data"},
                    {x => x.Style.BackgroundGradientType, ConvertEnum(BackgroundGradientType.None)},
                    {x => x.Style.BackgroundColor, "White"},
                    {x => x.Style.BorderStyle.Default, ConvertEnum(BorderDrawingStyle.None)},
                    {x => x.Style.BorderColor.Default, "#5e5e5e"},
                    {x => x.Style.FontFamily, "Verdana"},
                    {x => x.Style.Format, "#,##0.##"},
                    {x => x.Style.Color, "#5e5e5e"},
                    {x => x.Style.ShadowOffset, "1pt"},
                    {x => x.MapColorScaleTitle.Style.FontFamily, "Verdana"},
                    {x => x.MapColorScaleTitle.Style.FontSize, "10pt"},
                    {x => x.MapColorScaleTitle.Style.FontWeight, ConvertEnum(FontWeight.Bold)},
                    {x => x.MapColorScaleTitle.Style.Color, "#5E5E5E"},
                };
                Stylize(component, settings);
            }

            private static void Stylize(MapDistanceScale element)
            {
                var component = element;
                var settings = new Settings<MapDistanceScale>
                {
                    {x => x.LeftMargin, "0pt"},
                    {x => x.RightMargin, "0pt"},
                    {x => x.TopMargin, "0pt"},
                    {x => x.BottomMargin, "0pt"},
                    {x => x.ScaleColor, "#b4b4b4"},
                    {x => x.ScaleBorderColor, "#b4b4b4"},
                    {x => x.Style.BackgroundGradientType, ConvertEnum(BackgroundGradientType.None)},
                    {x => x.Style.BackgroundColor, "White"},
                    {x => x.Style.BorderStyle.Default, ConvertEnum(BorderDrawingStyle.None)},
                    {x => x.Style.BorderColor.Default, "Gray"},
                    {x => x.Style.FontFamily, "Verdana"},
                    {x => x.Style.FontSize, "10pt"},
                    {x => x.Style.Color, "#5E5E5E"},
                    {x => x.Style.ShadowOffset, "0pt"},
                };
                Stylize(component, settings);
            }

            /// <summary>
            /// For each entry, reads down the selector path to the owner of the last property. It
            /// then converts the value with that property type's TypeConverter when the converter
            /// accepts the value's type, and assigns the result by reflection.
            /// </summary>
            private static void Stylize<T>(T component, IDictionary<Expression<Func<T, object>>, object> settings)
            {
                foreach (var kvp in settings)
                {
                    var selector = kvp.Key;
                    var value = kvp.Value;

                    object parent = component;
                    PropertyInfo propertyInfo = null;
                    // Traverse yields members from the last property back to the first, so Reverse
                    // puts them in access order: x.Style.BackgroundColor gives [Style,
                    // BackgroundColor].
                    var path = Traverse(selector).Reverse().OfType<PropertyInfo>().ToArray();
                    for (var i = 0; i < path.Length; i++)
                    {
                        propertyInfo = path[i];
                        if (propertyInfo == null) break;
                        // Every property except the last is read to move parent down one level; in
                        // the example parent ends as component.Style, and BackgroundColor is then
                        // set on it.
                        if (i < path.Length - 1)
                        {
                            parent = propertyInfo.GetValue(parent, null);
                        }
                    }
                    if (propertyInfo != null)
                    {
                        // Null values, and values the converter cannot take from their type, are
                        // assigned as given, so they must already match the property type.
                        var converter = TypeDescriptor.GetConverter(propertyInfo.PropertyType);
                        if (value != null && converter.CanConvertFrom(value.GetType()))
                        {
                            value = converter.ConvertFrom(value);
                        }
                        propertyInfo.SetValue(parent, value, null);
                    }
                }
            }

            /// <summary>
            /// Applies settings through the component's property descriptors, matching each one by
            /// the name of the last member of its selector; entries whose name has no descriptor
            /// are skipped silently.
            /// </summary>
            private static void StylizeComponent<T>(T component, IDictionary<Expression<Func<T, object>>, object> settings)
                where T : IComponent
            {
                var properties = TypeDescriptor.GetProperties(component).OfType<PropertyDescriptor>().
                    ToDictionary(x => x.Name, x => x);

                foreach (var kvp in settings)
                {
                    // First() is the last member in the path, so x.Style.BackgroundColor looks up
                    // a descriptor named BackgroundColor on the component itself. A selector that
                    // is not a member access gives an empty sequence, and First then throws.
                    var methodName = Traverse(kvp.Key).First().Name;
                    var value = kvp.Value;
                    PropertyDescriptor pd;
                    if (properties.TryGetValue(methodName, out pd))
                    {
                        var target = (IComponent) component;
                        // For a report item, the converter context receives the item's designer
                        // from IDesignerHost, when both the host and the designer exist, instead
                        // of the item itself.
                        if (target is ReportItem)
                        {
                            var designerHost = (IDesignerHost) component.Site.GetService(typeof(IDesignerHost));
                            if (designerHost != null) target = designerHost.GetDesigner(component) as IComponent;
                        }
                        var context = new StyleDesigner.StyleTypeDescriptorContext(target, pd);
                        // The value goes through the descriptor's converter with a
                        // StyleTypeDescriptorContext when a converter exists. The component
                        // argument to SetValue is null, as in UpdateProperty.
                        pd.SetValue(null, pd.Converter != null ? pd.Converter.ConvertFrom(context, null, value) : value);
                    }
                }
            }

            /// <summary>
            /// Traverses expression method and returns all members in it.
            /// </summary>
            private static IEnumerable<MemberInfo> Traverse(Expression method)
            {
                // Follows MemberExpression.Expression links from the outermost access inward,
                // stopping at the lambda parameter or at any other node that is not a member
                // access.
                MemberExpression memberInfo = GetMemberInfo(method);

                while (memberInfo != null)
                {
                    yield return memberInfo.Member;
                    memberInfo = memberInfo.Expression as MemberExpression;
                }
            }

            /// <summary>
            /// Gets MemberExpression from the root Expression.
            /// </summary>
            private static MemberExpression GetMemberInfo(Expression method)
            {
                // Accepts a lambda whose body is a member access or a conversion of one; the
                // conversion appears when a value-typed member is returned as object. Anything
                // else returns null, which gives Traverse nothing to yield.
                if (method is LambdaExpression lambda)
                {
                    MemberExpression memberExpr = null;

                    if (lambda.Body.NodeType == ExpressionType.Convert)
                    {
                        memberExpr = ((UnaryExpression) lambda.Body).Operand as MemberExpression;
                    }
                    else if (lambda.Body.NodeType == ExpressionType.MemberAccess)
                    {
                        memberExpr = lambda.Body as MemberExpression;
                    }
                    return memberExpr;
                }
                return null;
            }
        }

        /// <summary>
        /// Shape family used to choose layer and element types; Unknown marks shapes outside the
        /// three families and makes layer or element creation throw.
        /// </summary>
        private enum SpatialType
        {
            Unknown,
            Point,
            Line,
            Polygon,
        }

        #endregion
    }
}
