using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Layers
{
    /// <summary>
    /// This class wraps the document's optional content properties dictionary. Its OCGs array holds
    /// the layers, D holds the default configuration and Configs holds the alternate
    /// configurations.
    /// </summary>
    public partial class OptionalContentProperties : PdfDictWrapper
    {
        private readonly OpenType.DocumentCore di;

        internal OptionalContentProperties(OpenType.DocumentCore d) : base(new PdfDict())
        {
            di = d;
        }

        /// <summary>
        /// The wrapper is rebound to the parsed dictionary before the group collection is loaded
        /// and the object id is bound.
        /// </summary>
        internal void Load(OpenType.PdfDocumentParser d, IPdfDict dic)
        {
            EldeRaDocument.ParserLog?.BeginParseValue(GetType(), dic);

            m_PdfObject = dic;

            GetGroupCollection();

            Doc.BindObjectId(dic, this);

            EldeRaDocument.ParserLog?.EndOperation();
        }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData a)
        {
            return null;
        }

        private protected override void CopyFromForMerge(PdfWrapperBase w, MergeDocumentsData a)
        {
        }

        internal void ResetState()
        {
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal OptionalContentGroupCollection GetGroupCollection()
        {
            return OptionalContentGroupCollection.Load(Doc, m_PdfObject, PdfName.Std.OCGs, this, true);
        }

        public EldeRaDocument Doc => di.Document;

        /// <summary>
        /// Gets the collection of the OCGs in the document.
        /// </summary>
        public OptionalContentGroupCollection Groups => GetGroupCollection();

        /// <summary>
        /// Gets a value indicating whether the document has <see cref="Groups"/>.
        /// </summary>
        public bool HasGroups => OpenType.PdfResolveHelpers.CountDictItems(m_PdfObject, PdfName.Std.OCGs, true) > 0;

        /// <summary>
        /// Gets the default optional content configuration. 
        /// Specifies the visibility state of all OCGs in the document.
        /// </summary>
        public OptionalContentConfiguration DefaultConfig
        {
            // The D configuration dictionary is resolved or created on each access, and its owner
            // is set to this object every time.
            get
            {
                var config = OpenType.PdfResolveHelpers.GetDictWrapper<OptionalContentConfiguration, IPdfDict>(m_PdfObject, 

                    PdfName.Std.D,

                    Doc, () => new OptionalContentConfiguration(), (d, dt) => OptionalContentConfiguration.Wrap(d, dt));

                config.OwnerObject = this;

                return config;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the document has <see cref="DefaultConfig"/>.
        /// </summary>
        public bool HasDefaultConfig => IPdfDictExt.ContainsKey(m_PdfObject, PdfName.Std.D);

        /// <summary>
        /// Gets the collection of optional content configurations in the document.
        /// </summary>
        public OptionalContentConfigurationCollection Configs => OptionalContentConfigurationCollection.Load(Doc, m_PdfObject, PdfName.Std.Configs, this, true);

        /// <summary>
        /// Gets a value indicating whether the document has <see cref="Configs"/>.
        /// </summary>
        public bool HasConfigs => OpenType.PdfResolveHelpers.CountDictItems(m_PdfObject, PdfName.Std.Configs, true) > 0;

        /// <summary>
        /// Returns an instance of OptionalGroup that corresponds to the specified layer name.
        /// </summary>
        /// <param name="layerName">The name of the layer.</param>
        public OptionalContentGroup GetLayer(string layerName)
        {
            // The HasGroups check returns null for a document with no OCGs without running the
            // Groups getter.
            if (!HasGroups) return null;

            return Groups.FindByName(layerName);
        }

        /// <summary>
        /// Creates a new layer.
        /// </summary>
        /// <param name="name">Layer name.</param>
        /// <returns>Created layer.</returns>
        public OptionalContentGroup AddLayer(string name)
        {
            // The new layer is added both to the OCGs array and to the default configuration's
            // Order, so it is registered and also listed in the configuration's display order.
            var layer = new OptionalContentGroup() { Name = name };

            Groups.Add(layer);

            DefaultConfig.Order.Add(layer);
            
            return layer;
        }

        /// <summary>
        /// Removes the layers and, if <paramref name="removeContent"/> = true, their content from the document.
        /// </summary>
        /// <param name="removeContent">If true, the content of the layers is removed as well.</param>
        /// <param name="layers">Layers to remove.</param>
        public void RemoveLayers(bool removeContent, params OptionalContentGroup[] layers)
        {
            // An empty layer list returns before any page or annotation is visited.
            if (layers.Length == 0)
            {
                return;
            }

            // Page content is stripped while the groups still exist, before they are unregistered
            // from the OCGs array and the configurations below.
            if (removeContent)
            {
                foreach (var page in Doc.Pages)
                {
                    page.RemoveLayersContent(layers);
                }
            }

            foreach (var layer in layers)
            {
                // Each removal is guarded by a Has* check, so the Groups and DefaultConfig getters
                // never run when there is nothing to remove from.
                if (HasGroups)
                {
                    Groups.Remove(layer);
                }
                if (HasDefaultConfig)
                {
                    DefaultConfig.RemoveGroupReferences(layer);
                }
                if (HasConfigs)
                {
                    foreach (var config in Configs)
                    {
                        config.RemoveGroupReferences(layer);
                    }
                }
            }

            // After the groups are unregistered, the pages and annotations that still reference
            // the removed layers have those references dropped. The lambdas return true so that
            // every item is visited.
            Doc.AllPagesMatch(c =>
            {
                foreach (var layer in layers)
                {
                    c.RemoveLayer(layer);
                }
                return true;
            });

            Doc.AllAnnotationsMatch(a =>
            {
                foreach (var layer in layers)
                {
                    a.RemoveFromLayer(layer);
                }
                return true;
            });
        }

        /// <summary>
        /// Removes the <paramref name="layer"/> from the document.
        /// </summary>
        /// <param name="layer">Layer to remove.</param>
        public void RemoveLayer(OptionalContentGroup layer)
        {
            RemoveLayers(false, layer);
        }

        /// <summary>
        /// Removes the layer from the document.
        /// </summary>
        /// <param name="name">Name of the layer to remove.</param>
        public void RemoveLayer(string name)
        {
            var layer = Groups.FindByName(name);

            // Every name-based overload throws when no group has that name, while GetLayer returns
            // null instead.
            if (layer == null) throw new Exception(string.Format(Strings.LayerNotFound, name));

            RemoveLayer(layer);
        }

        /// <summary>
        /// Gets the initial state of a layer in the viewer.
        /// </summary>
        /// <param name="layer">Layer.</param>
        /// <returns>Layer state.</returns>
        public bool GetLayerDefaultState(OptionalContentGroup layer)
        {
            // A layer is reported as on unless it appears in the default configuration's OFF list.
            // A layer that appears in neither list therefore reads as on.
            return !DefaultConfig.OFF.Contains(layer);
        }

        /// <summary>
        /// Gets the initial state of a layer in the viewer.
        /// </summary>
        /// <param name="name">Layer name.</param>
        /// <returns>Layer state.</returns>
        public bool GetLayerDefaultState(string name)
        {
            var layer = Groups.FindByName(name);

            if (layer == null) throw new Exception(string.Format(Strings.LayerNotFound, name));

            return GetLayerDefaultState(layer);
        }

        /// <summary>
        /// Sets a new state of a layer in the viewer.
        /// </summary>
        /// <param name="layer">Layer.</param>
        /// <param name="on">New state.</param>
        public void SetLayerDefaultState(OptionalContentGroup layer, bool on)
        {
            // OFF and ON are both updated so that the layer never sits in both lists at once.
            if (on)
            {
                DefaultConfig.OFF.Remove(layer);
                DefaultConfig.ON.Add(layer);
            }
            else
            {
                DefaultConfig.OFF.Add(layer);
                DefaultConfig.ON.Remove(layer);
            }
        }

        /// <summary>
        /// Sets a new state of a layer in the viewer.
        /// </summary>
        /// <param name="name">Layer name.</param>
        /// <param name="on">New state.</param>
        public void SetLayerDefaultState(string name, bool on)
        {
            var layer = Groups.FindByName(name);

            if (layer == null) throw new Exception(string.Format(Strings.LayerNotFound, name));

            SetLayerDefaultState(layer, on);
        }

        /// <summary>
        /// Gets the Locked state of a layer in the viewer.
        /// </summary>
        /// <param name="layer">Layer.</param>
        /// <returns>Layer state.</returns>
        public bool GetLayerLocked(OptionalContentGroup layer)
        {
            return DefaultConfig.Locked.Contains(layer);
        }

        /// <summary>
        /// Gets the locked state of a layer in the viewer.
        /// </summary>
        /// <param name="name">Layer name.</param>
        /// <returns>Layer state.</returns>
        public bool GetLayerLocked(string name)
        {
            var layer = Groups.FindByName(name);

            if (layer == null) throw new Exception(string.Format(Strings.LayerNotFound, name));

            return GetLayerLocked(layer);
        }

        /// <summary>
        /// Sets the locked state of a layer in the viewer.
        /// </summary>
        /// <param name="layer">Layer.</param>
        /// <param name="locked">New state.</param>
        public void SetLayerLocked(OptionalContentGroup layer, bool locked)
        {
            if (locked)
            {
                DefaultConfig.Locked.Add(layer);
            }
            else
            {
                DefaultConfig.Locked.Remove(layer);
            }
        }

        /// <summary>
        /// Sets the locked state of a layer in the viewer.
        /// </summary>
        /// <param name="name">Layer name.</param>
        /// <param name="value">New state.</param>
        public void SetLayerLocked(string name, bool value)
        {
            var layer = Groups.FindByName(name);

            if (layer == null) throw new Exception(string.Format(Strings.LayerNotFound, name));

            SetLayerLocked(layer, value);
        }

        /// <summary>
        /// Gets the default view state of a layer.
        /// </summary>
        /// <param name="layer">Layer.</param>
        /// <returns>Layer view state.</returns>
        public LayerInitialViewState GetLayerInitialViewState(OptionalContentGroup layer)
        {
            // A layer counts as Never only when its ViewState is OFF and it is also listed in a
            // usage application whose category is exactly "View". Every other case reports
            // VisibleWhenOn.
            var vs = layer.Usage.View.ViewState;

            if (vs == null) return LayerInitialViewState.VisibleWhenOn;

            var category = new string[] { "View" };

            foreach (var app in DefaultConfig.UsageApplications)
            {
                if (UsageApplication.HasSameCategories(app.Category, category) && app.Groups.Contains(layer))
                {
                    return vs.Value == LayerContentState.ON ? LayerInitialViewState.VisibleWhenOn : LayerInitialViewState.Never;
                }
            }

            return LayerInitialViewState.VisibleWhenOn;
        }

        /// <summary>
        /// Gets the view state of a layer.
        /// </summary>
        /// <param name="name">Layer name.</param>
        /// <returns>Layer view state.</returns>
        public LayerInitialViewState GetLayerInitialViewState(string name)
        {
            var layer = Groups.FindByName(name);

            if (layer == null) throw new Exception(string.Format(Strings.LayerNotFound, name));

            return GetLayerInitialViewState(layer);
        }

        /// <summary>
        /// Sets the view state of a layer.
        /// </summary>
        /// <param name="layer">Layer.</param>
        /// <param name="value">View state.</param>
        public void SetLayerInitialViewState(OptionalContentGroup layer, LayerInitialViewState value)
        {
            var app = DefaultConfig.UsageApplications.FindByCategory("View");

            // Only VisibleWhenOn and Never fall through to write a ViewState. AlwaysVisible drops
            // the View usage entirely, and any other value leaves the layer untouched.
            switch (value)
            {
                case LayerInitialViewState.VisibleWhenOn:
                case LayerInitialViewState.Never:
                    break;

                case LayerInitialViewState.Always:
                    // Clearing View removes the ViewState, so GetLayerInitialViewState returns
                    // VisibleWhenOn for this layer from then on.
                    layer.Usage.View = null;
                    if (app != null)
                    {
                        app.Groups.Remove(layer);
                    }
                    return;

                default:
                    return;
            }

            // This line runs only for VisibleWhenOn and Never. Never maps to OFF and VisibleWhenOn
            // maps to ON.
            layer.Usage.View.ViewState = value ==
                LayerInitialViewState.Never ? LayerContentState.OFF : LayerContentState.ON;

            // A single "View" usage application is shared by all layers and is created on the
            // first request for it. The getter ignores a ViewState unless the layer is also listed
            // in an application whose category is "View".
            if (app == null)
            {
                app = new UsageApplication();

                app.Category = ["View"];

                app.Event = "View";

                DefaultConfig.UsageApplications.Add(app);
            }

            app.Groups.Add(layer);
        }

        /// <summary>
        /// Sets the view state of a layer.
        /// </summary>
        /// <param name="name">Layer name.</param>
        /// <param name="value">View state.</param>
        public void SetLayerInitialViewState(string name, LayerInitialViewState value)
        {
            var layer = Groups.FindByName(name);

            if (layer == null) throw new Exception(string.Format(Strings.LayerNotFound, name));

            SetLayerInitialViewState(layer, value);
        }

        /// <summary>
        /// Gets the print state of a layer.
        /// </summary>
        /// <param name="layer">Layer.</param>
        /// <returns>Layer print state.</returns>
        public LayerPrintState GetLayerPrintState(OptionalContentGroup layer)
        {
            // A layer counts as Never only when its PrintState is OFF and it is also listed in a
            // "Print" usage application. Otherwise it reports PrintIfVisible.
            var vs = layer.Usage.Print.PrintState;

            if (vs == null) return LayerPrintState.PrintIfVisible;

            var category = new string[] { "Print" };

            foreach (var app in DefaultConfig.UsageApplications)
            {
                if (UsageApplication.HasSameCategories(app.Category, category) && app.Groups.Contains(layer))
                {
                    return vs.Value == LayerContentState.ON ? LayerPrintState.PrintIfVisible : LayerPrintState.Never;
                }
            }

            return LayerPrintState.PrintIfVisible;
        }

        /// <summary>
        /// Gets the print state of a layer.
        /// </summary>
        /// <param name="name">Layer name.</param>
        /// <returns>Layer print state.</returns>
        public LayerPrintState GetLayerPrintState(string name)
        {
            var layer = Groups.FindByName(name);

            if (layer == null) throw new Exception(string.Format(Strings.LayerNotFound, name));

            return GetLayerPrintState(layer);
        }

        /// <summary>
        /// Sets the print state of a layer.
        /// </summary>
        /// <param name="layer">Layer.</param>
        /// <param name="value">Print state.</param>
        public void SetLayerPrintState(OptionalContentGroup layer, LayerPrintState value)
        {
            var app = DefaultConfig.UsageApplications.FindByCategory("Print");

            // This mirrors SetLayerInitialViewState. AlwaysPrint drops the Print usage entirely,
            // and any value not handled here leaves the layer untouched.
            switch (value)
            {
                case LayerPrintState.PrintIfVisible:
                case LayerPrintState.Never:
                    break;

                case LayerPrintState.Always:
                    layer.Usage.Print = null;
                    if (app != null)
                    {
                        app.Groups.Remove(layer);
                    }
                    return;

                default:
                    return;
            }

            layer.Usage.Print.PrintState = value ==
                LayerPrintState.Never ? LayerContentState.OFF : LayerContentState.ON;

            // The getter only honours a PrintState while the layer is listed in a "Print" usage
            // application, so the layer is always added to one here.
            if (app == null)
            {
                app = new UsageApplication();

                app.Category = ["Print"];

                app.Event = "Print";

                DefaultConfig.UsageApplications.Add(app);
            }

            app.Groups.Add(layer);
        }

        /// <summary>
        /// Sets the print state of a layer.
        /// </summary>
        /// <param name="name">Layer name.</param>
        /// <param name="value">Print state.</param>
        public void SetLayerPrintState(string name, LayerPrintState value)
        {
            var layer = Groups.FindByName(name);

            if (layer == null) throw new Exception(string.Format(Strings.LayerNotFound, name));

            SetLayerPrintState(layer, value);
        }

        /// <summary>
        /// Gets the export state of a layer.
        /// </summary>
        /// <param name="layer">Layer.</param>
        /// <returns>Layer export state.</returns>
        public LayerExportState GetLayerExportState(OptionalContentGroup layer)
        {
            // A layer counts as Never only when its ExportState is OFF and it is also listed in an
            // "Export" usage application. Otherwise it reports ExportIfVisible.
            var vs = layer.Usage.Export.ExportState;

            if (vs == null) return LayerExportState.ExportIfVisible;

            var category = new string[] { "Export" };

            foreach (var app in DefaultConfig.UsageApplications)
            {
                if (UsageApplication.HasSameCategories(app.Category, category) && app.Groups.Contains(layer))
                {
                    return vs.Value == LayerContentState.ON ? LayerExportState.ExportIfVisible : LayerExportState.Never;
                }
            }

            return LayerExportState.ExportIfVisible;
        }

        /// <summary>
        /// Gets the export state of a layer.
        /// </summary>
        /// <param name="name">Layer name.</param>
        /// <returns>Layer export state.</returns>
        public LayerExportState GetLayerExportState(string name)
        {
            var layer = Groups.FindByName(name);

            if (layer == null) throw new Exception(string.Format(Strings.LayerNotFound, name));

            return GetLayerExportState(layer);
        }

        /// <summary>
        /// Sets the export state of a layer.
        /// </summary>
        /// <param name="layer">Layer.</param>
        /// <param name="value">Export state.</param>
        public void SetLayerExportState(OptionalContentGroup layer, LayerExportState value)
        {
            var app = DefaultConfig.UsageApplications.FindByCategory("Export");

            // This mirrors SetLayerInitialViewState. AlwaysExport drops the Export usage entirely,
            // and any value not handled here leaves the layer untouched.
            switch (value)
            {
                case LayerExportState.ExportIfVisible:
                case LayerExportState.Never:
                    break;

                case LayerExportState.Always:
                    layer.Usage.Export = null;
                    if (app != null)
                    {
                        app.Groups.Remove(layer);
                    }
                    return;

                default:
                    return;
            }

            layer.Usage.Export.ExportState = value ==
                LayerExportState.Never ? LayerContentState.OFF : LayerContentState.ON;

            // The getter only honours an ExportState while the layer is listed in an "Export"
            // usage application, so the layer is always added to one here.
            if (app == null)
            {
                app = new UsageApplication();

                app.Category = ["Export"];

                app.Event = "Export";

                DefaultConfig.UsageApplications.Add(app);
            }

            app.Groups.Add(layer);
        }

        /// <summary>
        /// Sets the export state of a layer.
        /// </summary>
        /// <param name="name">Layer name.</param>
        /// <param name="value">Export state.</param>
        public void SetLayerExportState(string name, LayerExportState value)
        {
            var layer = Groups.FindByName(name);

            if (layer == null) throw new Exception(string.Format(Strings.LayerNotFound, name));

            SetLayerExportState(layer, value);
        }

        /// <summary>
        /// Removes all layers and resets the initial values of OCProperties.
        /// </summary>
        public void Clear()
        {
            // This empties the whole properties dictionary, so groups, the default configuration
            // and every alternate configuration are all removed together.
            IPdfDictExt.Clear(m_PdfObject);
        }
    }
}
