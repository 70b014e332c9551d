/*
 * Copies report-library dependencies (data sources, data sets, embedded images, embedded
 * stylesheets and report parameters) into a page report and redirects references to any that had
 * to take a new name. AddDependencies deserializes each dependency with a serializer taken from
 * the report's site, picks a name the matching report collection does not already use, and records
 * the old and new names in one shared RenameInfo list before adding the object. Later dependencies
 * consult that list to fix references to earlier ones, so dependency order matters. The recorded
 * renames are then applied to the inserted report item and, recursively, to every component nested
 * inside it.
 */
namespace GrapeCity.QuaveRen.Design.Win.Internal;

using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

internal static class PageReportDependencyRenamer
{
    /// <summary>
    /// Entry point: imports every dependency of pageReportItem into pageReport, then rewrites
    /// references inside reportItem to match. Dependency types not covered by the switch are
    /// ignored, and nothing happens when the report has no site.
    /// </summary>
    internal static void AddDependencies(this PageReport pageReport, ReportItemNode pageReportItem, GrapeCity.QuaveRen.PageReportModel.ReportItem reportItem)
    {
        // The loop body runs at most once, because every path through it ends in break; it serves
        // only as an early-exit block.
        PageReport pageReport2 = pageReport;
        while (pageReport2 != null)
        {
            // Every Add method reads Report.Site to obtain the serialization provider, so without
            // a report or a site no dependency can be imported.
            if (pageReport.Report == null || ((global::System.ComponentModel.Component)pageReport.Report).Site == null)
            {
                break;
            }
            // Shared by all Add calls and the final renaming pass; entries are only appended, so
            // each lookup sees only dependencies handled earlier in this loop.
            var list = new global::System.Collections.Generic.List<RenameInfo>();
            // Iteration order decides which cross-references get fixed: a data set sees a data
            // source rename only if that source came first, and a parameter sees data set or
            // parameter renames only from earlier entries.
            foreach (ItemDependency dependency in pageReportItem.Dependencies)
            {
                switch (dependency.Type)
                {
                    case GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType.DataSource:
                        AddDataSource(pageReport, dependency, list);
                        break;
                    case GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType.DataSet:
                        AddDataSet(pageReport, dependency, list);
                        break;
                    case GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType.EmbeddedImage:
                        AddEmbeddedImage(pageReport, dependency, list);
                        break;
                    case GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType.EmbeddedStylesheet:
                        AddEmbeddedStylesheet(pageReport, dependency, list);
                        break;
                    case GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType.ReportParameter:
                        AddReportParameter(pageReport, dependency, list);
                        break;
                }
            }
            // Applied once, after all dependencies are in the report, so the item sees the
            // complete set of renames.
            DependenciesRenaming(list, reportItem);
            break;
        }
    }

    /// <summary>
    /// Adds one report parameter under a free name and rewrites its valid-values data set reference
    /// and any parameter references in its labels, values and defaults.
    /// </summary>
    private static void AddReportParameter(this PageReport pageReport, ItemDependency dependency, global::System.Collections.Generic.List<RenameInfo> renameInfos)
    {
        // If the site supplies no serializer for this type, the dependency is skipped silently and
        // no RenameInfo is recorded for it.
        IComponentSerializationService serializer = ComponentSerializers.GetSerializer<ReportParameter>(ServiceProviderExtension.GetService<IComponentSerializationProvider>((global::System.IServiceProvider)((global::System.ComponentModel.Component)pageReport.Report).Site));
        if (serializer == null)
        {
            return;
        }

        using (global::System.IO.Stream stream = DependencyStreamHelper.ToStream(dependency.Data))
        {
            var reportParameter = (ReportParameter)serializer.Deserialize(stream);
            // The predicate accepts a candidate only when no existing report parameter already has
            // that name.
            var newName = DependencyStreamHelper.GetNewName(reportParameter.Name, (string s) => pageReport.Report.ReportParameters.OfType<ReportParameter>().All(rp => rp.Name != s));

            // Recorded before the parameter's own expressions are scanned, so a reference to
            // itself is also redirected to the new name.
            renameInfos.Add(new RenameInfo(dependency.Type, newName, reportParameter.Name));
            reportParameter.Name = newName;
            // Only data sets renamed earlier in this import are matched; otherwise the reference
            // is left unchanged.
            if (reportParameter.ValidValues != null && reportParameter.ValidValues.DataSetReference != null && !string.IsNullOrEmpty(reportParameter.ValidValues.DataSetReference.DataSetName))
            {
                RenameInfo dsr = renameInfos.FirstOrDefault(i => i.Type == GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType.DataSet && i.WasRenamed && i.OldName == reportParameter.ValidValues.DataSetReference.DataSetName);
                if (dsr != null)
                {
                    reportParameter.ValidValues.DataSetReference.DataSetName = dsr.NewName;
                }
            }

            if (reportParameter.ValidValues != null && reportParameter.ValidValues.ParameterValues != null)
            {
                foreach (ParameterValue parameterValue in reportParameter.ValidValues.ParameterValues.Cast<ParameterValue>())
                {
                    // Label and Value are checked independently, so either one, both or neither
                    // may be rewritten.
                    var parameterName = ReportLibrary.GetParameterName(parameterValue.Label);
                    if (!string.IsNullOrEmpty(parameterName))
                    {
                        var r = renameInfos.FirstOrDefault(i =>
                            i.Type == GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType.ReportParameter &&
                            i.WasRenamed && i.OldName == parameterName
                        );
                        if (r != null)
                        {
                            // The whole label is replaced by a plain parameter reference. For
                            // example, if Region was recorded as renamed to Region2, the label
                            // becomes "=Parameters!Region2.Value".
                            parameterValue.Label = "=Parameters!" + r.NewName + ".Value";
                        }
                    }

                    var parameterName2 = ReportLibrary.GetParameterName(parameterValue.Value);
                    if (!string.IsNullOrEmpty(parameterName2))
                    {
                        var r = renameInfos.FirstOrDefault(i =>
                            i.Type == GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType.ReportParameter && i.WasRenamed &&
                            i.OldName == parameterName2
                        );
                        if (r != null)
                        {
                            parameterValue.Value = "=Parameters!" + r.NewName + ".Value";
                        }
                    }
                }
            }

            if (reportParameter.DefaultValue != null && reportParameter.DefaultValue.Values != null)
            {
                // Iterates over a copy, because the loop body removes and inserts entries in the
                // live Values list.
                var array = reportParameter.DefaultValue.Values.ToArray();
                foreach (var expInfo in array)
                {
                    var parameterName = ReportLibrary.GetParameterName(expInfo);
                    if (!string.IsNullOrEmpty(parameterName))
                    {
                        var r = renameInfos.FirstOrDefault(i =>
                            i.Type == GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType.ReportParameter && i.WasRenamed &&
                            i.OldName == parameterName
                        );
                        if (r != null)
                        {
                            // Removing and inserting at the same index keeps the default values in
                            // their original order.
                            var index = reportParameter.DefaultValue.Values.IndexOf(expInfo);
                            reportParameter.DefaultValue.Values.RemoveAt(index);
                            reportParameter.DefaultValue.Values.Insert(index,
                                ExpressionInfo.FromString("=Parameters!" + r.NewName + ".Value"));
                        }
                    }
                }
            }

            // The parameter is added while this ComponentUpdate for the ReportParameters property
            // is alive; the using declaration disposes it at the end of the enclosing block, after
            // the Add.
            using var componentUpdate = new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate.ComponentUpdate(
                pageReport.Report, global::System.ComponentModel.TypeDescriptor.GetProperties(typeof(GrapeCity.QuaveRen.PageReportModel.Report))["ReportParameters"]);
            pageReport.Report.ReportParameters.Add(reportParameter);
        }
    }

    /// <summary>
    /// Imports one embedded stylesheet under a free name; stylesheets hold no references to other
    /// dependencies, so only the name changes.
    /// </summary>
    private static void AddEmbeddedStylesheet(this PageReport pageReport, ItemDependency dependency, global::System.Collections.Generic.List<RenameInfo> renameInfos)
    {
        IComponentSerializationService serializer = ComponentSerializers.GetSerializer<EmbeddedStyleSheet>(ServiceProviderExtension.GetService<IComponentSerializationProvider>((global::System.IServiceProvider)((global::System.ComponentModel.Component)pageReport.Report).Site));
        if (serializer == null)
        {
            return;
        }

        // The try/finally releases the stream even when deserialization or the Add throws.
        global::System.IO.Stream stream = DependencyStreamHelper.ToStream(dependency.Data);
        try
        {
            var embeddedStyleSheet = (EmbeddedStyleSheet)serializer.Deserialize(stream);
            var newName = DependencyStreamHelper.GetNewName(embeddedStyleSheet.Name,
                (string s) => pageReport.Report.EmbeddedStyleSheets.All(es => es.Name != s));
            renameInfos.Add(new RenameInfo(dependency.Type, newName, embeddedStyleSheet.Name));
            embeddedStyleSheet.Name = newName;
            using var componentUpdate = new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate.ComponentUpdate(
                pageReport.Report, global::System.ComponentModel.TypeDescriptor.GetProperties(typeof(GrapeCity.QuaveRen.PageReportModel.Report))["EmbeddedStyleSheets"]);
            pageReport.Report.EmbeddedStyleSheets.Add(embeddedStyleSheet);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    /// <summary>
    /// Imports one embedded image under a free name. Image references in the report item are fixed
    /// later by DependenciesRenaming.
    /// </summary>
    private static void AddEmbeddedImage(this PageReport pageReport, ItemDependency dependency, global::System.Collections.Generic.List<RenameInfo> renameInfos)
    {
        IComponentSerializationService serializer = ComponentSerializers.GetSerializer<EmbeddedImage>(ServiceProviderExtension.GetService<IComponentSerializationProvider>((global::System.IServiceProvider)((global::System.ComponentModel.Component)pageReport.Report).Site));
        if (serializer == null)
        {
            return;
        }

        global::System.IO.Stream stream = DependencyStreamHelper.ToStream(dependency.Data);
        try
        {
            var embeddedImage = (EmbeddedImage)serializer.Deserialize(stream);
            var newName = DependencyStreamHelper.GetNewName(embeddedImage.Name,
                (string s) => pageReport.Report.EmbeddedImages.OfType<EmbeddedImage>().All(ei => ei.Name != s));
            renameInfos.Add(new RenameInfo(dependency.Type, newName, embeddedImage.Name));
            embeddedImage.Name = newName;
            using var componentUpdate = new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate.ComponentUpdate(
                pageReport.Report, global::System.ComponentModel.TypeDescriptor.GetProperties(typeof(GrapeCity.QuaveRen.PageReportModel.Report))["EmbeddedImages"]);
            pageReport.Report.EmbeddedImages.Add(embeddedImage);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    /// <summary>
    /// Imports one data set under a free name, repointing its query at a renamed data source and
    /// its query parameters at renamed report parameters.
    /// </summary>
    private static void AddDataSet(this PageReport pageReport, ItemDependency dependency, global::System.Collections.Generic.List<RenameInfo> renameInfos)
    {
        IComponentSerializationService serializer = ComponentSerializers.GetSerializer<DataSet>(ServiceProviderExtension.GetService<IComponentSerializationProvider>((global::System.IServiceProvider)((global::System.ComponentModel.Component)pageReport.Report).Site));
        if (serializer == null)
        {
            return;
        }

        using (global::System.IO.Stream stream = DependencyStreamHelper.ToStream(dependency.Data))
        {
            var dataSet = (DataSet)serializer.Deserialize(stream);
            var newName = DependencyStreamHelper.GetNewName(dataSet.Name, (string s) => pageReport.Report.DataSets.OfType<DataSet>().All(ds => ds.Name != s));

            renameInfos.Add(new RenameInfo(dependency.Type, newName, dataSet.Name));
            dataSet.Name = newName;
            // Finds a rename only if the data source was imported earlier in this call.
            RenameInfo dataSourceRenameInfo = renameInfos.FirstOrDefault(i =>
                i.Type == GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType.DataSource && i.WasRenamed &&
                i.OldName == dataSet.Query.DataSourceName
            );
            if (dataSourceRenameInfo != null)
            {
                dataSet.Query.DataSourceName = dataSourceRenameInfo.NewName;
            }

            // Each query parameter whose value is a parameter reference and whose parameter was
            // renamed gets the whole value replaced by a reference to the new name.
            foreach (QueryParameter queryParameter in dataSet.Query.QueryParameters.OfType<QueryParameter>())
            {
                var parameterName = ReportLibrary.GetParameterName(queryParameter.Value);
                // Here only null is tested, unlike the IsNullOrEmpty checks in AddReportParameter.
                if (parameterName != null)
                {
                    var renameInfo = renameInfos.FirstOrDefault(i =>
                        i.Type == GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType.ReportParameter && i.WasRenamed &&
                        i.OldName == parameterName
                    );
                    if (renameInfo != null)
                    {
                        queryParameter.Value = "=Parameters!" + renameInfo.NewName + ".Value";
                    }
                }
            }

            // Same ComponentUpdate scoping as for parameters, here for the DataSets property.
            using var componentUpdate = new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate.ComponentUpdate(
                pageReport.Report, global::System.ComponentModel.TypeDescriptor.GetProperties(typeof(GrapeCity.QuaveRen.PageReportModel.Report))["DataSets"]);
            pageReport.Report.DataSets.Add(dataSet);
        }
    }

    /// <summary>
    /// Imports one data source under a free name. Data sets imported afterwards take up the new
    /// name through the RenameInfo entry added here.
    /// </summary>
    private static void AddDataSource(this PageReport pageReport, ItemDependency dependency, global::System.Collections.Generic.List<RenameInfo> renameInfos)
    {
        IComponentSerializationService serializer = ComponentSerializers.GetSerializer<DataSource>(ServiceProviderExtension.GetService<IComponentSerializationProvider>((global::System.IServiceProvider)((global::System.ComponentModel.Component)pageReport.Report).Site));
        if (serializer == null)
        {
            return;
        }

        global::System.IO.Stream stream = DependencyStreamHelper.ToStream(dependency.Data);
        try
        {
            var dataSource = (DataSource)serializer.Deserialize(stream);
            var newName = DependencyStreamHelper.GetNewName(dataSource.Name,
                (string s) => pageReport.Report.DataSources.OfType<DataSource>().All(ds => ds.Name != s));
            // Every dependency gets an entry, renamed or not; consumers filter with WasRenamed.
            renameInfos.Add(new RenameInfo(dependency.Type, newName, dataSource.Name));
            dataSource.Name = newName;
            using var componentUpdate = new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate.ComponentUpdate(
                pageReport.Report, global::System.ComponentModel.TypeDescriptor.GetProperties(typeof(GrapeCity.QuaveRen.PageReportModel.Report))["DataSources"]);
            pageReport.Report.DataSources.Add(dataSource);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    /// <summary>
    /// Applies each actual rename to one report item, then descends into its nested components
    /// through the container overload.
    /// </summary>
    private static void DependenciesRenaming(global::System.Collections.Generic.List<RenameInfo> renameInfos, ReportItem reportItem)
    {
        foreach (RenameInfo renameInfo in renameInfos.Where(renameInfo => renameInfo.WasRenamed))
        {
            switch (renameInfo.Type)
            {
                case GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType.DataSet:
                    // A data region switches to the new data set name only when it currently
                    // points at the old one.
                    if (reportItem is DataRegion dataRegion && dataRegion.DataSetName == renameInfo.OldName)
                    {
                        dataRegion.DataSetName = renameInfo.NewName;
                    }

                    // Custom report items count only when they act as a data region and carry
                    // custom data.
                    if (reportItem is CustomReportItem customReportItem && customReportItem.IsDataRegion && customReportItem.CustomData != null &&
                        customReportItem.CustomData.DataSetName == renameInfo.OldName)
                    {
                        customReportItem.CustomData.DataSetName = renameInfo.NewName;
                    }

                    // A map can bind several data regions, and each one is checked separately.
                    if (reportItem is Map map)
                    {
                        foreach (MapDataRegion mapDataRegion in map.MapDataRegions)
                        {
                            if (mapDataRegion.DataSetName == renameInfo.OldName)
                            {
                                mapDataRegion.DataSetName = renameInfo.NewName;
                            }
                        }
                    }

                    break;
                case GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType.DataSource:
                    // Data source names are referenced by data sets, not by report items, and
                    // AddDataSet has already fixed those references.
                    break;
                case GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType.EmbeddedImage:
                {
                    var image = reportItem as Image;

                    // The image value is compared with the old name converted to an
                    // ExpressionInfo, so only an image whose value is exactly that name is
                    // rewritten.
                    if (image != null && image.Value == (ExpressionInfo)renameInfo.OldName)
                    {
                        image.Value = (ExpressionInfo)renameInfo.NewName;
                    }

                    // Style.BackgroundImage is read for every report item, so reportItem must not
                    // be null here.
                    var backgroundImage = reportItem.Style.BackgroundImage;
                    // Only embedded background images refer to embedded-image names, so other
                    // sources are left untouched.
                    if (backgroundImage.Source == ImageSource.Embedded && backgroundImage.Value == (ExpressionInfo)renameInfo.OldName)
                    {
                        backgroundImage.Value = (ExpressionInfo)renameInfo.NewName;
                    }

                    break;
                }
                case GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType.ReportParameter:
                {
                    if (reportItem is TextItem textItem)
                    {
                        var parameterName = ReportLibrary.GetParameterName(textItem.Value);
                        if (parameterName == null)
                        {
                            // Moves on to the next rename entry; in this switch that has the same
                            // effect as break.
                            continue;
                        }

                        if (parameterName == renameInfo.OldName)
                        {
                            // As elsewhere, the text value is replaced by a plain reference to the
                            // renamed parameter.
                            textItem.Value = (ExpressionInfo)("=Parameters!" + renameInfo.NewName + ".Value");
                        }
                    }

                    break;
                }
            }
        }

        // The cast selects the container overload; an item that is not a container becomes null
        // and stops the descent there.
        DependenciesRenaming(renameInfos, reportItem as IReportComponentContainer);
    }

    /// <summary>
    /// Walks a container's components, sending report items to the item overload and everything
    /// else back here as a possible container.
    /// </summary>
    private static void DependenciesRenaming(global::System.Collections.Generic.List<RenameInfo> renameInfos, IReportComponentContainer reportComponentContainer)
    {
        if (reportComponentContainer == null)
        {
            return;
        }

        // Nested containers are reached depth-first, so renames reach items at any depth inside
        // the imported item.
        foreach (object obj in reportComponentContainer.Components)
        {
            if (obj is ReportItem)
            {
                DependenciesRenaming(renameInfos, obj as ReportItem);
            }
            else
            {
                // A component that is neither a report item nor a container becomes null and is
                // ignored by the null check above.
                DependenciesRenaming(renameInfos, obj as IReportComponentContainer);
            }
        }
    }

    /// <summary>
    /// Holds one imported dependency's type with its name before and after import, for use in later
    /// lookups and the final renaming pass.
    /// </summary>
    private class RenameInfo
    {
        public RenameInfo(GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType type, string newName, string oldName)
        {
            Type = type;
            NewName = newName;
            OldName = oldName;
        }

        public GrapeCity.QuaveRen.Design.ReportsLibrary.ReportsLibraryItemDependencyType Type { get; }

        /// <summary>
        /// True only when the chosen name differs from the original, for example when the name was
        /// already taken in the report. Lookups skip unrenamed entries, since their references need
        /// no change.
        /// </summary>
        public bool WasRenamed => NewName != OldName;

        public string NewName { get; }

        public string OldName { get; }
    }
}
