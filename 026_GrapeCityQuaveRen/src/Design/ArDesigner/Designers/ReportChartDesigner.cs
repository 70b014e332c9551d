/*
 * Design-time support for a chart report control on a Windows Forms design surface. Initialize
 * builds designer-owned wrappers for the chart's Series, ChartAreas, Legends and Titles, and
 * PreFilterProperties redirects those four properties to them. The Verbs collection offers clear,
 * load, save, customize, wizard and data-source commands that run chart actions. Every command
 * except save brackets its edit in component-change notifications, or sets the value through a
 * property descriptor, so the host records the edit. The data-source command first lets an
 * IARDesignerService handle the click; otherwise it shows a dialog and may copy cached SQL
 * credentials onto the chart.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
    // ReSharper disable once InconsistentNaming
    internal class ReportChartDesigner : ReportControlDesigner
    {
        /// <summary>
        /// Built on the first read of Verbs and reused afterwards, so the verbs and their handlers
        /// are created once per designer.
        /// </summary>
        DesignerVerbCollection verbs;
        /// <summary>
        /// Filled lazily by EudService. If the service lookup returns null, the field stays null
        /// and the lookup is repeated on the next access.
        /// </summary>
        IARDesignerService _eudService;

        IARDesignerService EudService
        {
            get
            {
                if (_eudService == null)
                {
                    _eudService = GetService(typeof(IARDesignerService)) as IARDesignerService;
                }
                return _eudService;
            }
        }

        /// <summary>
        /// Runs when a new chart is placed on the report. The default chart is created between
        /// OnComponentChanging and OnComponentChanged so the host treats it as a normal edit. The
        /// host is passed to CreateDefaultChart even if the lookup returned null.
        /// </summary>
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);

            var host = GetService(typeof(IDesignerHost)) as IDesignerHost;
            var cs = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            var chart = Component as ChartControl;
            if (chart != null)
            {
                if (cs != null)
                    cs.OnComponentChanging(chart, null);
                chart.CreateDefaultChart(host);
                if (cs != null)
                    cs.OnComponentChanged(chart, null, null, null);
            }
        }


        /// <summary>
        /// Wrappers created in Initialize and returned by the private Series, ChartAreas, Legends
        /// and Titles properties that PreFilterProperties points the property grid at.
        /// </summary>
        SeriesCollection seriesCollection;
        ChartAreasCollection chartAreasCollection;
        LegendsCollection legendsCollection;
        TitlesCollection titlesCollection;

        /// <summary>
        /// The wrappers are built before base.Initialize. The result of the ChartControl cast is
        /// passed to them unchecked.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            ChartControl comp = component as ChartControl;
            seriesCollection = new SeriesCollection(comp);
            chartAreasCollection = new ChartAreasCollection(comp);
            legendsCollection = new LegendsCollection(comp);
            titlesCollection = new TitlesCollection(comp);
            base.Initialize(component);
        }
        

        /// <summary>
        /// Each of the four chart collection properties is removed and re-added as a descriptor
        /// declared on this designer type. Design-time tools then read the value from the
        /// designer's private property instead of from the chart. Content visibility makes
        /// serialization write the collection's items. The category and description locals are not
        /// reset between blocks, so a property lacking one of these attributes takes the one found
        /// on an earlier property.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            Attribute category = null;
            Attribute description = null;
            if (properties.Contains("Series"))
            {
                foreach (var att in ((PropertyDescriptor)properties["Series"]).Attributes)
                {
                    if (att is CategoryAttribute)
                    {
                        category = (Attribute)att;
                    }
                    if (att is DescriptionAttribute)
                    {
                        description = (Attribute)att;
                    }
                }
                properties.Remove("Series");
                // The owner type is ReportChartDesigner, so this descriptor resolves to the
                // private Series property below, which returns seriesCollection. Passing null for
                // a missing category or description simply adds no such attribute.
                properties["Series"] = TypeDescriptor.CreateProperty(typeof(ReportChartDesigner), "Series", typeof(SeriesCollection),
                    BrowsableAttribute.Yes, new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content), category, description);
            }
            if (properties.Contains("ChartAreas"))
            {
                foreach (var att in ((PropertyDescriptor)properties["ChartAreas"]).Attributes)
                {
                    if (att is CategoryAttribute)
                    {
                        category = (Attribute)att;
                    }
                    if (att is DescriptionAttribute)
                    {
                        description = (Attribute)att;
                    }
                }
                properties.Remove("ChartAreas");
                properties["ChartAreas"] = TypeDescriptor.CreateProperty(typeof(ReportChartDesigner), "ChartAreas", typeof(ChartAreasCollection),
                    BrowsableAttribute.Yes, new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content), category, description);
            }
            if (properties.Contains("Legends"))
            {
                foreach (var att in ((PropertyDescriptor)properties["Legends"]).Attributes)
                {
                    if (att is CategoryAttribute)
                    {
                        category = (Attribute)att;
                    }
                    if (att is DescriptionAttribute)
                    {
                        description = (Attribute)att;
                    }
                }
                properties.Remove("Legends");
                properties["Legends"] = TypeDescriptor.CreateProperty(typeof(ReportChartDesigner), "Legends", typeof(LegendsCollection),
                    BrowsableAttribute.Yes, new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content), category, description);
            }
            if (properties.Contains("Titles"))
            {
                foreach (var att in ((PropertyDescriptor)properties["Titles"]).Attributes)
                {
                    if (att is CategoryAttribute)
                    {
                        category = (Attribute)att;
                    }
                    if (att is DescriptionAttribute)
                    {
                        description = (Attribute)att;
                    }
                }
                properties.Remove("Titles");
                properties["Titles"] = TypeDescriptor.CreateProperty(typeof(ReportChartDesigner), "Titles", typeof(TitlesCollection),
                    BrowsableAttribute.Yes, new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content), category, description);
            }
        }

        /// <summary>
        /// These declarations are marked Browsable(false), but the descriptors built in
        /// PreFilterProperties carry BrowsableAttribute.Yes, and those descriptors are what the
        /// grid shows.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        SeriesCollection Series => seriesCollection;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        ChartAreasCollection ChartAreas => chartAreasCollection;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        LegendsCollection Legends => legendsCollection;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        TitlesCollection Titles => titlesCollection;

        /// <summary>
        /// Verb order here is the order the commands appear. Each label comes from the resource
        /// table.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                if (verbs == null)
                {
                    verbs = new DesignerVerbCollection();

                    DesignerVerb verb = new DesignerVerb(Resources.CommonResources.CHARTVERBCLEARCHART, OnNewChart);
                    verbs.Add(verb);

                    verb = new DesignerVerb(Resources.CommonResources.CHARTVERBLOAD, OnLoadXML);
                    verbs.Add(verb);

                    verb = new DesignerVerb(Resources.CommonResources.CHARTVERBSAVEAS, OnSaveXML);
                    verbs.Add(verb);

                    verb = new DesignerVerb(Resources.CommonResources.CHARTVERBCUSTOMIZE, OnCustomize);
                    verbs.Add(verb);

                    verb = new DesignerVerb(Resources.CommonResources.CHARTVERBWIZARD, OnWizard);
                    verbs.Add(verb);

                    verb = new DesignerVerb(Resources.CommonResources.CHARTVERBDATASOURCE, OnDataSource);
                    verbs.Add(verb);
                }
                return verbs;
            }
        }

        /// <summary>
        /// Loads chart XML. When no chart is present it returns before raising any notification.
        /// After the load, a nested changing/changed pair is raised for AutoRefresh inside the
        /// outer pair, and then the outer change is closed. Finally the root report designer is
        /// refreshed so the surface shows the loaded chart.
        /// </summary>
        void OnLoadXML(object sender, System.EventArgs e)
        {
            var chart = Component as ChartControl;
            var cs = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (chart == null)
                return;

            if (cs != null)
                cs.OnComponentChanging(chart, null);
            chart.ExecuteAction(ChartControl.UIAction.OpenXml);
            if (cs != null)
            {
                // If the chart has no AutoRefresh property, the indexer yields null and the nested
                // pair becomes a whole-component notification.
                var autoRefresh = TypeDescriptor.GetProperties(chart)["AutoRefresh"];
                cs.OnComponentChanging(chart, autoRefresh);
                cs.OnComponentChanged(chart, autoRefresh, null, null);
                cs.OnComponentChanged(chart, null, null, null);
            }
            var host = GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host != null)
            {
                var designer = host.GetDesigner(host.RootComponent) as ReportDesigner.ReportDesigner;
                if (designer != null)
                {
                    designer.RefreshDesigner();
                }
            }
        }

        /// <summary>
        /// Clears the chart after confirmation. Button2 (Cancel) is the default, so pressing Enter
        /// aborts, and any result other than OK returns before anything changes.
        /// </summary>
        void OnNewChart(object sender, System.EventArgs e)
        {
            var chart = Component as ChartControl;
            var cs = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (chart != null)
            {
                string txt = Resources.CommonResources.CLEARCHARTMESSAGEBOX;
                string cap = Resources.CommonResources.CLEARCHARTCAPTION;
                if (System.Windows.Forms.MessageBox.Show(txt, cap, System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button2) != System.Windows.Forms.DialogResult.OK)
                {
                    return ;
                }
                // The dirty handler is attached only while the clear runs, so dirty events raised
                // by the action refresh the report designer. It is detached right after the change
                // is closed.
                chart.SetDirtyFired += OnChartDirtyFired;
                if (cs != null)
                    cs.OnComponentChanging(chart, null);
                chart.ExecuteAction(ChartControl.UIAction.Clear);
                if (cs != null)
                    cs.OnComponentChanged(chart, null, null, null);
                chart.SetDirtyFired -= OnChartDirtyFired;
            }
        }

        /// <summary>
        /// Saving only writes the chart out and does not alter the component, so no change
        /// notifications are raised.
        /// </summary>
        void OnSaveXML(object sender, System.EventArgs e)
        {
            var chart = Component as ChartControl;
            if (chart != null)
            {
                chart.ExecuteAction(ChartControl.UIAction.SaveXml);
            }
        }

        /// <summary>
        /// Refreshes the root report designer. The host is resolved through Component.Site, which
        /// is dereferenced without a null check.
        /// </summary>
        void OnChartDirtyFired(object sender, System.EventArgs e)
        {
            var host = Component.Site.GetService(typeof (IDesignerHost)) as IDesignerHost;
            if (host != null)
            {
                var designer = host.GetDesigner(host.RootComponent) as ReportDesigner.ReportDesigner;
                if (designer != null)
                {
                    designer.RefreshDesigner();
                }
            }
        }

        /// <summary>
        /// Same bracket and dirty-handler pattern as the clear command, without a confirmation
        /// prompt.
        /// </summary>
        void OnCustomize(object sender, System.EventArgs e)
        {
            var chart = Component as ChartControl;
            var cs = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (chart != null)
            {
                chart.SetDirtyFired += OnChartDirtyFired;
                if (cs != null)
                    cs.OnComponentChanging(chart, null);
                chart.ExecuteAction(ChartControl.UIAction.Customize);
                if (cs != null)
                    cs.OnComponentChanged(chart, null, null, null);
                chart.SetDirtyFired -= OnChartDirtyFired;
            }
        }

        void OnWizard(object sender, System.EventArgs e)
        {
            var host = GetService(typeof(IDesignerHost)) as IDesignerHost;
            var cs = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            var chart = Component as ChartControl;
            if (chart != null)
            {
                if (cs != null)
                    cs.OnComponentChanging(chart, null);
                // The designer host is handed to the wizard action as its argument.
                chart.ExecuteAction(ChartControl.UIAction.Wizard, (object)host);
                if (cs != null)
                    cs.OnComponentChanged(chart, null, null, null);
            }
        }

        /// <summary>
        /// Opens the data-source editor unless an external designer service takes over.
        /// </summary>
        void OnDataSource(object sender, System.EventArgs e)
        {
            var chart = Component as ChartControl;
            if (chart == null)
            {
                return;
            }

            // The service gets the first chance to act. If it sets handled to true, the built-in
            // dialog is skipped.
            if (EudService != null)
            {
                bool handled;
                EudService.OnChartDataSourceClicked(chart, out handled);
                if (handled)
                {
                    return;
                }
            }

            // The dialog is shown through IUIService. Without that service, the method returns
            // with nothing changed.
            var ds = Component.Site.GetService(typeof(IUIService)) as IUIService;
            if (ds == null)
            {
                return;
            }

            var designerService = Component.Site.GetService(typeof(IARDesignerService)) as IARDesignerService;
            // When the site offers no IARDesignerService, the dialog is opened in report-wizard
            // mode.
            bool isReportWizard = designerService == null;
            var dlg = new DatasourceDialog(chart, ds, isReportWizard)
            {
                Text = Resources.CommonResources.CHARTDATASOURCETITLE,
                DataSource = chart.DataSource
            };
            // Only an OK result applies the new data source. Cancel leaves the chart untouched.
            if (ds.ShowDialog(dlg) == System.Windows.Forms.DialogResult.OK)
            {
                // The value is set through the descriptor rather than by assigning
                // chart.DataSource directly, so the descriptor's change handling applies.
                var desc = TypeDescriptor.GetProperties(chart)["DataSource"];
                if (desc != null)
                {
                    desc.SetValue(chart, dlg.DataSource);
                    // Credentials are looked up only for SQL data sources that have a non-empty
                    // connection string.
                    var odataSource = chart.DataSource as SqlDBDataSource;
                    if (odataSource != null && !string.IsNullOrEmpty(odataSource.ConnectionString))
                    {
                        var credentialCache = (ICredentialsCacheService)GetService(typeof(ICredentialsCacheService));
                        // The cache is queried with a page-report DataSource built on the fly,
                        // with a fixed name and the chart's connection string as its connect
                        // expression.
                        Credentials? credentials = credentialCache.GetCredentials(
                            new DataSource
                            {
                                Name = "SQL DataSource",
                                ConnectionProperties = new ConnectionProperties()
                                {
                                    ConnectString = (ExpressionInfo)odataSource.ConnectionString
                                }
                            });
                        // Credentials are stored on the chart only when the cache returns an
                        // entry.
                        if (credentials != null)
                        {
                            chart.SaveDataSourceCredentials(credentials?.UserName, credentials?.Password);
                        }
                    }
                }
            }
        }

    }
}
