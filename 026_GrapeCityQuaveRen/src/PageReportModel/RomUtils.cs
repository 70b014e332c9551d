namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using GrapeCity.QuaveRen.Core.Rdl.Serialization;
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.Enterprise.Data.Expressions;

    /// <summary>
    /// Provides utility methods used by <see cref="ReportItem"/> and it's descendants.
    /// </summary>
    public static class RomUtils
    {
        /// <summary>
        /// The converter of a string value into typed.
        /// </summary>
        /// <typeparam name="T">The tyoe of target value.</typeparam>
        /// <param name="stringValue">The string value.</param>
        /// <returns>
        /// The converted value.
        /// </returns>
        public delegate T FromStringConverter<T>(string stringValue);

        /// <summary>
        /// Sorts a given collection of the items in <see cref="Tablix"/>.
        /// </summary>
        /// <param name="itemAddedHandler">The event handler to be removed during the sort.</param>
        /// <param name="reportItems">The collection to sort.</param>
        /// <param name="sorted">Specifies whether the collection is sorted.</param>
        internal static void SortReportItems(ReportItemCollectionEventHandler itemAddedHandler, ref ReportItemCollection reportItems, ref bool sorted)
        {
            // The flag is shared with the caller, so a collection that is already sorted is never
            // copied or sorted again.
            if (sorted)
            {
                return;
            }

            // The flag is set before the sort, so if the sort throws, the collection stays marked
            // as sorted while still unsorted.
            sorted = true;

            // The sort runs on a copy, so the caller's original collection keeps its order and
            // only the ref variable is replaced.
            ReportItemCollection sortedReportItems = new ReportItemCollection(reportItems);
            sortedReportItems.Sort(ReportItemComparer.Instance);
            // The handler is moved from the old collection to the new one, so additions to the
            // sorted copy still raise it and the old collection stops raising it.
            reportItems.ItemAdded -= itemAddedHandler;
            reportItems = sortedReportItems;
            reportItems.ItemAdded += itemAddedHandler;
        }

        /// <summary>
        /// Gets report that is enclosing the specified report item.
        /// </summary>
        /// <param name="component">The report item that specified report is enclosing.</param>
        /// <returns>The report</returns>
        public static Report GetReportFromComponent(this IReportComponent component)
        {
            // Walks up the Parent chain until it reaches a Report. An item that is not attached to
            // a report gives null.
            while (component != null && !(component is Report))
            {
                component = component.Parent;
            }

            return component as Report;
        }

        /// <summary>
        /// Gets type of device where report item will be reflected.
        /// </summary>
        /// <param name="reportItem">The report item which device type must be obtained.</param>
        /// <returns>An instance of <see cref="TargetDeviceKind"/></returns>
        public static TargetDeviceKind GetTargetDevice(ReportItem reportItem)
        {
            // Fixed pages and content placeholders are shown on every device, whatever their layer
            // says.
            if (reportItem is FixedPage || IsContentPlaceHolder(reportItem))
            {
                return TargetDeviceKind.All;
            }

            var report = GetReportFromComponent(reportItem);
            if (report == null)
            {
                // An item with no enclosing report can only be resolved when it sits on the
                // "default" layer, compared without regard to case.
                if (string.Equals(reportItem.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
                {
                    return TargetDeviceKind.All;
                }

                throw new ArgumentException("Failed to obtain report");
            }

            var layers = report.Layers;
            if (layers == null)
            {
                throw new ArgumentNullException("report.Layers");
            }

            // The first layer whose name matches, ignoring case, wins. If no layer matches, the
            // default layer's device is used.
            foreach (var layer in layers.Where(layer => string.Equals(layer.Name, reportItem.LayerName, StringComparison.InvariantCultureIgnoreCase)))
            {
                return (TargetDeviceKind)layer.TargetDevice;
            }

            return (TargetDeviceKind)layers.DefaultLayer.TargetDevice;
        }

        /// <summary>
        /// Gets a set of report items from a given scope.
        /// </summary>
        /// <param name="components">the report items collection from which to retrieve the report components.</param>
        /// <returns>The collection of report items.</returns>
        internal static IEnumerable GetReportItemsFromScopeRecursively(IEnumerable components)
        {
            // The traversal uses an explicit stack instead of recursion, so the order of the
            // results is not document order: top-level leaf items come first, then containers in
            // last-pushed-first order.
            ArrayList retVal = new ArrayList();

            Stack containers = new Stack();

            foreach (IReportComponent component in components)
            {
                // Scope definitions are treated as leaves: their children are not collected, but
                // the scope itself is still added when it is a ReportItem.
                if (!RepresentsScope(component) && component is IReportComponentContainer)
                {
                    containers.Push(component);
                    continue;
                }

                if (component is ReportItem)
                {
                    retVal.Add(component);
                }
            }

            while (containers.Count > 0)
            {
                var container = (IReportComponentContainer)containers.Pop();

                // A container is added only when it is popped, so containers come after every
                // top-level leaf item.
                if (container is ReportItem)
                {
                    retVal.Add(container);
                }

                foreach (IReportComponent component in container.Components)
                {
                    if (!RepresentsScope(component) && component is IReportComponentContainer)
                    {
                        containers.Push(component);
                    }
                    else
                    {
                        if (component is ReportItem)
                        {
                            retVal.Add(component);
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Checks, whether the specified report component is type of <see cref="IScopeDefinition"/>.
        /// </summary>
        /// <param name="component">The report component.</param>
        /// <returns>True or false.</returns>
        private static bool RepresentsScope(IReportComponent component)
        {
            return component is IScopeDefinition;
        }

        /// <summary>
        /// Return section type object for specified component.
        /// </summary>
        /// <param name="reportComponent">Rom component of parent.</param>
        /// <remarks>
        /// If the <paramref name="reportComponent"/> type is PageHeaderFooter simply returns the specified component;
        /// if component type is Body - same here; otherwise - repeat the check for every component in the parent chain.
        /// </remarks>
        /// <returns>Page section or body</returns>
        internal static IReportComponent GetParentSection(IReportComponent reportComponent)
        {
            // Stops at the first page header or footer or body. If neither is an ancestor, the
            // result is null.
            while (reportComponent != null && !(reportComponent is PageHeaderFooter)
                                           && !(reportComponent is Body))
            {
                reportComponent = reportComponent.Parent;
            }

            return reportComponent;
        }

        /// <summary>
        /// Recursively search for the specified report item.
        /// </summary>
        /// <param name="components">Container of report item.</param>
        /// <param name="soughtReportItemName">Name of report item being sought.</param>
        /// <remarks>
        /// If the sought report items is not contained directly in this collection, but
        /// is contained in the nester collection of the directly contained report item,
        /// this method recursively searches both collection and report items.
        /// </remarks>
        /// <returns>An instance of <see cref="ReportItem"/>, <c>null</c> if not found.</returns>
        public static ReportItem FindReportItemRecursively(IEnumerable components, string soughtReportItemName)
        {
            foreach (IReportComponent component in components)
            {
                var reportItem = component as ReportItem;
                if (reportItem != null)
                {
                    // Names are matched ordinally, ignoring case, with the invariant culture, so
                    // "TextBox1" also matches "textbox1".
                    if (string.Compare(reportItem.Name, soughtReportItemName, true, CultureInfo.InvariantCulture) == 0)
                    {
                        return reportItem;
                    }
                }

                // Search is depth-first, and an item's own name is checked before its children, so
                // the first match in that order is returned even when names repeat.
                var container = component as IReportComponentContainer;
                if (container != null)
                {
                    reportItem = FindReportItemRecursively(container.Components, soughtReportItemName);
                    if (reportItem != null)
                    {
                        return reportItem;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the value of localized property.
        /// </summary>
        /// <typeparam name="T">The type of property value.</typeparam>
        /// <param name="reportItem">The instance of <see cref="ReportItem"/>.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="converter">The converter of string value into typed value.</param>
        /// <returns>
        /// The localized property value.
        /// </returns>
        public static T GetLocalizedValue<T>(ReportItem reportItem, string propertyName, T defaultValue, FromStringConverter<T> converter)
        {
            Report report = GetReportFromComponent(reportItem);
            // A report with no language returns the default without looking at the resources.
            if (report == null || report.Language.IsNullOrEmpty())
            {
                //// no language specified - the property has no localized value
                return defaultValue;
            }

            // The resource key is "<item name>.<property name>", for example "Title.Value". The
            // lookup indexes the collection directly by the report's language.
            string stringValue = report.LocalizationResources[report.Language].GetResourceValue($"{reportItem.Name}.{propertyName}");
            // A missing key, meaning null, falls back to the default. An empty string is still
            // passed to the converter.
            if (stringValue != null)
            {
                return converter(stringValue);
            }

            return defaultValue;
        }

        /// <summary>
        /// GetLocalized valud with specified item name and property name.
        /// </summary>
        /// <param name="resources">LocalizationResource instance contains localized value.</param>
        /// <param name="item">Report item requesting localized value.</param>
        /// <param name="propertyName">Property requesting localized value.</param>
        /// <returns>Localized value in string type.</returns>
        public static string GetPropertyValue(this LocalizationResource resources, ReportItem item, string propertyName)
        {
            // Builds the same "<name>.<property>" key that GetLocalizedValue uses.
            return resources.GetResourceValue(item.Name + "." + propertyName);
        }

        /// <summary>
        /// Gets the specified localized property in all available localization resourcces.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="reportItem">The instance of <see cref="ReportItem"/>.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="converter">The converter of string value into .</param>
        /// <returns>
        /// The values of property that is available in the report.
        /// </returns>
        public static T[] GetAllLocalizedValues<T>(ReportItem reportItem, string propertyName, FromStringConverter<T> converter)
        {
            Report report = GetReportFromComponent(reportItem);
            if (report == null || report.LocalizationResources.Count == 0)
            {
                //// the report has no localization resources
                return new T[] { };
            }

            // The capacity is the number of resources, but resources without the key are skipped,
            // so the array can be shorter than that count. The values follow the collection's
            // enumeration order.
            var l = new List<T>(report.LocalizationResources.Count);
            string resourceName = $"{reportItem.Name}.{propertyName}";
            foreach (var x in report.LocalizationResources)
            {
                string stringValue = x.Value.GetResourceValue(resourceName);
                if (stringValue == null)
                {
                    continue;
                }

                l.Add(converter(stringValue));
            }

            return l.ToArray();
        }

        /// <summary>
        /// Finds the localized properties for the specified report item in the entire report.
        /// </summary>
        /// <param name="parentReportItem">The report item being localized.</param>
        /// <param name="report">The report that contains the report item.</param>
        /// <returns>
        /// <see cref="LocalizationResourceCollection"/> that contains localized report item's properties.
        /// </returns>
        internal static LocalizationResourceCollection FindLocalizedProperties(ReportItem parentReportItem, Report report)
        {
            // Looks at the given report and then climbs to any parent Report. In practice the body
            // always returns on its first pass, so only the first non-null report is examined.
            for (; report != null; report = report.Parent as Report)
            {
                // A report with no resources gives null rather than an empty collection. Callers
                // must tell this apart from an empty result.
                if (report.LocalizationResources.Count == 0)
                {
                    return null;
                }

                var retVal = new LocalizationResourceCollection();

                // Gathers the candidate keys for the item and every item nested in it, including
                // items in the groupings of custom data regions.
                var resourceNames = GetAllContainedReportItemProperties(parentReportItem);
                if (resourceNames.Count <= 0)
                {
                    //// all available report arguments are not bound to these properties
                    return retVal;
                }

                foreach (var l in report.LocalizationResources)
                {
                    foreach (string resourceName in resourceNames)
                    {
                        string propertyValue = l.Value.GetResourceValue(resourceName);
                        // Empty values and missing values are both left out of the result.
                        if (!string.IsNullOrEmpty(propertyValue))
                        {
                            // The indexer is used to reach the entry for each resource key. Only
                            // keys that have a value are copied.
                            retVal[l.Key].AddResourceValue(resourceName, propertyValue);
                        }
                    }
                }

                return retVal;
            }

            return null;
        }

        /// <summary>
        /// Gets the report item properties that are used in binding.
        /// </summary>
        /// <param name="reportItem">The report item for which to find the properties.</param>
        /// <returns>
        /// The collection of report item properties.
        /// </returns>
        private static IList<string> GetAllContainedReportItemProperties(ReportItem reportItem)
        {
            var retVal = new List<string>();
            // Only TextItem and Image add keys, so a plain item of any other kind gives an empty
            // list.
            if (reportItem is IReportComponentContainer)
            {
                var containers = new Stack<IReportComponentContainer>();
                containers.Push((IReportComponentContainer)reportItem);

                while (containers.Count > 0)
                {
                    var container = containers.Pop();

                    if (container is ReportItem item)
                    {
                        //// only specific properties
                        AddResourceNames(item, retVal);
                    }

                    // Custom data regions keep their grouping items outside Components, so these
                    // items are reached separately.
                    ProcessCustomItem(container, containers, retVal);

                    foreach (IReportComponent child in container.Components)
                    {
                        // Each child is pushed when it is a container and gets its own keys when
                        // it is an item. A child that is both gets its keys now, and its nested
                        // items are read when it is popped.
                        ProcessItem(child, containers, retVal);
                        ProcessCustomItem(child, containers, retVal);
                    }
                }
            }
            else
            {
                AddResourceNames(reportItem, retVal);
            }

            return retVal;
        }

        private static void ProcessCustomItem(IReportComponent child, Stack<IReportComponentContainer> containers, IList<string> resourceNames)
        {
            // Only custom items that act as data regions have groupings to walk.
            if (!(child is CustomReportItem reportItem) || !reportItem.IsDataRegion)
            {
                return;
            }

            var itemsFromGroupings = reportItem.CustomData.DataRowGroupings
                .SelectMany(group => group.ReportItems);

            foreach (ReportItem item in itemsFromGroupings)
            {
                ProcessItem(item, containers, resourceNames);
            }

            itemsFromGroupings = reportItem.CustomData.DataColumnGroupings
                .SelectMany(group => group.ReportItems);

            foreach (ReportItem item in itemsFromGroupings)
            {
                ProcessItem(item, containers, resourceNames);
            }
        }

        private static void ProcessItem(IReportComponent item, Stack<IReportComponentContainer> containers, IList<string> resourceNames)
        {
            if (item is IReportComponentContainer subContainer)
            {
                containers.Push(subContainer);
            }

            if (item is ReportItem reportItem)
            {
                //// only specific properties
                AddResourceNames(reportItem, resourceNames);
            }
        }

        /// <summary>
        /// Gets all properties those values a report item contains.
        /// </summary>
        /// <param name="reportItem">The report item instance for which to get the properties.</param>
        /// <param name="resourceNames">The list of property names.</param>
        private static void AddResourceNames(ReportItem reportItem, IList<string> resourceNames)
        {
            if (reportItem is TextItem)
            {
                // Text items localize only their Value.
                resourceNames.Add($"{reportItem.Name}.{"Value"}");
            }
            else if (reportItem is Image)
            {
                // Images localize their value, source and MIME type, so each image adds three
                // keys.
                resourceNames.Add($"{reportItem.Name}.{"Value"}");
                resourceNames.Add($"{reportItem.Name}.{"Source"}");
                resourceNames.Add($"{reportItem.Name}.{"MIMEType"}");
            }
        }

        public static bool IsContentPlaceHolder(this ReportItem reportItem)
        {
            // The type name is compared ordinally and with case, so "contentplaceholder" does not
            // match.
            return (reportItem is CustomReportItem customReportItem) &&
                customReportItem.Type == "ContentPlaceHolder";

        }
    }
}
