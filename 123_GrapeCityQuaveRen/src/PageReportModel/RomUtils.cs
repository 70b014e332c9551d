using GrapeCity.Enterprise.Data.Expressions;
using System.Globalization;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Provides helper methods for Report Object Model of page reports.
    /// </summary>
    public static class RomUtils
    {
        /// <summary>
        /// Sorts the specified report items so that the corresponding
        /// document map can be created.
        /// </summary>
        /// <param name="itemAddedHandler">The item added handler.</param>
        /// <param name="reportItems">The report items.</param>
        /// <param name="sorted">if set to <c>true</c> then reportItems are already sorted.</param>
        internal static void SortReportItems(ReportItemCollectionEventHandler itemAddedHandler, ref ReportItemCollection reportItems, ref bool sorted)
        {
            // Sorting happens at most once; the caller's flag is set before the work so repeated
            // calls do nothing.
            if (sorted)
            {
                return;
            }
                
            sorted = true;

            // The items are sorted in a copy, and the caller's reference is then replaced by it,
            // which is why reportItems is passed by ref.
            ReportItemCollection tempCollection = new ReportItemCollection(reportItems);
            tempCollection.Sort(GrapeCity.QuaveRen.Core.Rdl.Serialization.ReportItemComparer.Instance);

            // The handler is moved from the old collection to the new one, so it stays subscribed
            // exactly once and the old collection no longer raises events into it.
            reportItems.ItemAdded -= itemAddedHandler;

            reportItems = tempCollection;

            reportItems.ItemAdded += itemAddedHandler;
        }

        /// <summary>
        /// Retrieves the Report related to the specified component.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <returns>The Report related to the specified component or null if none exist.</returns>
        public static Report GetReportFromComponent(this IReportComponent component)
        {
            // Walks Parent links upward; the result is null when the chain ends without reaching a
            // Report.
            while (component != null && !(component is Report))
            {
                component = component.Parent;
            }

            return component as Report;
        }

        /// <summary>
        /// Retrieves the ReportSection related to the specified component.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <returns>The ReportSection related to the specified component or null if none exist.</returns>
        public static ReportSection GetReportSectionFromComponent(this IReportComponent component)
        {
            // Same upward walk as GetReportFromComponent, but it stops at the nearest
            // ReportSection.
            while (component != null && !(component is ReportSection))
            {
                component = component.Parent;
            }

            return component as ReportSection;
        }

        /// <summary>
        /// Evaluates target device the specified reportItem shows at.
        /// </summary>
        /// <param name="reportItem">The report item.</param>
        /// <returns>Valid aggregate of <see cref="TargetDeviceKind"/> value flags if succcess.</returns>
        /// <exception cref="ArgumentException">Occurs when <paramref name="reportItem"/> is outside a
        /// <see cref="Report"/> and is not on the default layer.</exception>
        /// <exception cref="ArgumentNullException">Occurs when the report has no layers.</exception>
        public static TargetDeviceKind GetTargetDevice(ReportItem reportItem)
        {
            // Fixed pages and content placeholders show on every device regardless of which layer
            // they belong to.
            if (reportItem is FixedPage || IsContentPlaceHolder(reportItem))
            {
                return TargetDeviceKind.All;
            }

            Report report = RomUtils.GetReportFromComponent(reportItem);

            // Items outside a Report are accepted only on the "default" layer, compared
            // case-insensitively; any other layer name throws.
            if (report == null)
            {
                // don't treat this situation as error if this items are in the section
                if (String.Equals(reportItem.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
                {
                    return TargetDeviceKind.All;
                }
                
                throw new ArgumentException("Failed to obtain report");
            }

            LayerCollection layers = report.Layers;
            if (layers == null)
            {
                throw new ArgumentNullException("report.Layers");
            }

            // Only the first layer whose name matches, ignoring case, is used; duplicate names
            // after it are ignored.
            foreach (Layer layer in layers.Where(layer => String.Equals(layer.Name, reportItem.LayerName, StringComparison.InvariantCultureIgnoreCase)))
            {
                return (TargetDeviceKind)layer.TargetDevice;
            }

            // An item whose layer name matches no layer falls back to the default layer's target
            // device.
            return (TargetDeviceKind)layers.DefaultLayer.TargetDevice;
        }

        /// <summary>
        /// Gets all report items from those components which present a scope. This returns those report items
        /// recursively from inner containers regardless of whether we get report items themselves or interameiate 
        /// containers during the recursive descend.
        /// </summary>
        /// <param name="components">Enumerable collection of components.</param>
        /// <returns>Enumerable collection of report items.</returns>
        internal static System.Collections.IEnumerable GetReportItemsFromScopeRecursively(this System.Collections.IEnumerable components)
        {
            // Scope definitions are skipped entirely and not descended into, while containers that
            // are not scopes are expanded. The result order is not tree order, because a stack
            // drives the walk.
            ArrayList reportItems = new ArrayList();

            Stack reportComponents = new Stack();
            foreach (IReportComponent component in components)
            {
                // we're interested in none scope components, except of those which are containers
                if (!RepresentsScope(component) && component is IReportComponentContainer)
                {
                    reportComponents.Push(component);
                } // handle report items which are not scope
                else if (component is ReportItem)
                {
                    reportItems.Add(component);
                }
            }

            while (reportComponents.Count > 0)
            {
                // Each popped container's children are filtered with the same rule as the top
                // level.
                IReportComponentContainer container = (IReportComponentContainer)reportComponents.Pop();

                // if we have a report item as a container just add it to the collection
                if (container is ReportItem)
                {
                    reportItems.Add(container);
                }

                // hand down already filtered components to avoid iteration twice
                foreach (IReportComponent component in container.Components)
                {
                    // we're interested in none scope components, except of those which are containers
                    if (!RepresentsScope(component) && component is IReportComponentContainer)
                    {
                        reportComponents.Push(component);
                    } // handle report items which are not scope
                    else if (component is ReportItem)
                    {
                        reportItems.Add(component);
                    }
                }
            }

            return reportItems;
        }

        /// <summary>
        /// Checks wherether specified component represents scope.
        /// </summary>
        /// <param name="component">Component to check.</param>
        /// <returns>True if component is <see cref="IScopeDefinition"/> so it represents scope, otherwise false.</returns>
        private static bool RepresentsScope(IReportComponent component)
        {
            return component is IScopeDefinition;
        }

        /// <summary>
        /// Gets report section the specified report component is located in.
        /// </summary>
        /// <param name="reportComponent">The report component.</param>
        /// <returns>Report section the sprecified report component is placed in.</returns>
        internal static IReportComponent GetParentSection(this IReportComponent reportComponent)
        {
            // Stops at the nearest page header, footer or body; returns null when none is an
            // ancestor.
            while (reportComponent != null 
                && !(reportComponent is PageHeaderFooter || reportComponent is Body))
            {
                reportComponent = reportComponent.Parent;
            }
            return reportComponent;
        }

        /// <summary>
        /// Searches the report for report item with specified name. This can return null if none report
        /// item can be found by specified name.
        /// </summary>
        /// <param name="components">Collection of enumerable components to search in.</param>
        /// <param name="soughtReportItemName">Name of the report item to find.</param>
        /// <returns>Report item if such exists, otherwise null.</returns>
        public static ReportItem FindReportItemRecursively(this IEnumerable components, string soughtReportItemName)
        {
            // Depth-first search with the first match winning; names are compared
            // case-insensitively with the invariant culture.
            ReportItem reportItem;

            foreach (IReportComponent component in components)
            {
                reportItem = component as ReportItem;

                // report item, just enough to check for the name match
                if (reportItem != null)
                {
                    if (string.Compare(reportItem.Name, soughtReportItemName, true, CultureInfo.InvariantCulture) == 0)
                    {
                        return reportItem;
                    }
                }

                // report container, so we have to recursively go inside it to find our report item
                var container = component as IReportComponentContainer;

                // Items that are also containers are searched inside after their own name fails to
                // match.
                if (container == null) continue;

                reportItem = FindReportItemRecursively(container.Components, soughtReportItemName);

                if (reportItem != null)
                {
                    return reportItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Common delegate for conversion from string to T.
        /// </summary>
        /// <typeparam name="T">Type to convert the string to.</typeparam>
        /// <param name="stringValue">String value to convert to T.</param>
        /// <returns>Result of conversion to typeparamref name="T"</returns>
        public delegate T FromStringConverter<T>(string stringValue);

        /// <summary>
        /// Get localized value from the report's localization resource using the specified conversion procedure.
        /// </summary>
        /// <typeparam name="T">Type of the expected result. Should be Value, Label and MIMEType</typeparam>
        /// <param name="reportItem">Report item the localized value should be retrieved for.</param>
        /// <param name="propertyName">Name of the property to obtain localized value for.</param>
        /// <param name="defaultValue">Default value to return if localized was not found or provided.</param>
        /// <param name="converter">Delegate used to convert string to <typeparamref name="T"/>.</param>
        /// <returns>Localized value if it was found or defaultValue.</returns>
        public static T GetLocalizedValue<T>(ReportItem reportItem, string propertyName, T defaultValue, FromStringConverter<T> converter)
        {
            // Resource keys take the form "ItemName.Property"; for example, Textbox1 with Value
            // gives "Textbox1.Value".
            return GetLocalizedValue<T>(reportItem.GetReportFromComponent(), reportItem.Name + "."+ propertyName, defaultValue, converter);
        }
        
        /// <summary>
        /// Set localized value for specified report item and property name. Returns boolean variable if localized
        /// value was set or not.
        /// </summary>
        /// <param name="reportItem">Report item to asign localized value for.</param>
        /// <param name="propertyName">Report item property name to assign localized value for.</param>
        /// <param name="value">Localized value to assign.</param>
        /// <returns>True is localized value was assigned, false if it wasn't set due to lack defult language 
        /// specification in the report.</returns>
        public static bool SetLocalizedValue(ReportItem reportItem, string propertyName, object value)
        {
            return SetLocalizedValue(reportItem.GetReportFromComponent(), reportItem.Name + "." + propertyName, value);
        }

        /// <summary>
        /// Get localized value from the report's localization resource using the specified conversion procedure.
        /// </summary>
        /// <typeparam name="T">Type of the expected result. Should be Value, Label and MIMEType</typeparam>
        /// <param name="report">Report object from which such value should be retrieved.</param>
        /// <param name="propertyName">Name of the property to obtain localized value for.</param>
        /// <param name="defaultValue">Default value to return if localized was not found or provided.</param>
        /// <param name="converter">Delegate used to convert string to T.</param>
        /// <returns>Localized value if it was found or defaultValue.</returns>
        public static T GetLocalizedValue<T>(Report report, string propertyName, T defaultValue, FromStringConverter<T> converter)
        {
            // With no report or no report language, the default is returned without calling the
            // converter.
            if (report == null || report.Language.IsNullOrEmpty())
            {
                return defaultValue;
            }

            // Only the resource for the report's own language is read. A key that is present but
            // whose value is null also falls back to the default.
            string stringValue = report.LocalizationResources[(string)report.Language].GetResourceValue(propertyName);

            if (stringValue != null)
            {
                return converter((string)stringValue);
            }

            return defaultValue;
        }

        /// <summary>
        /// Set localized value for specified report object entity and property name. Returns boolean variable 
        /// if localized value was set or not.
        /// </summary>
        /// <param name="report">Report object model.</param>
        /// <param name="propertyName">Name of the property to obtain localized value for.</param>
        /// <param name="value">Localized value to assign.</param>
        /// <returns>True is localized value was assigned, false if it wasn't set due to lack defult language 
        /// specification in the report.</returns>
        public static bool SetLocalizedValue(Report report, string propertyName, object value)
        {
            // Returns false without storing anything when there is no language to key the resource
            // by. The value is stored as its ToString text, so a null value throws here.
            if (report == null || report.Language.IsNullOrEmpty())
            {
                return false;
            }
            report.LocalizationResources[(string)report.Language].AddResourceValue(propertyName, value.ToString());
            return true;
        }

        /// <summary>
        /// Retrieves the property value.
        /// </summary>
        /// <param name="resources">The resources.</param>
        /// <param name="item">The item.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        public static string GetPropertyValue(this LocalizationResource resources, ReportItem item, string propertyName)
        {
            return resources.GetResourceValue(item.Name + "." + propertyName);
        }

        /// <summary>
        /// Gets all localized values from the report's localization resources using the specified conversion procedure.
        /// </summary>
        /// <typeparam name="T">Type of the expected result. Should be Value, Label and MIMEType</typeparam>
        /// <param name="reportItem">The report item.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="converter">Delegate used to convert string to T.</param>
        /// <returns>Array of localized all values.</returns>
        public static T[] GetAllLocalizedValues<T>(this ReportItem reportItem, string propertyName, FromStringConverter<T> converter)
        {
            var report = reportItem.GetReportFromComponent();

            // Returns an empty array, never null, when there is nothing to read.
            if (report == null || report.LocalizationResources.Count == 0)
            {
                return new T[0];
            }

            List<T> values = new List<T>(report.LocalizationResources.Count);

            // Uses the same "ItemName.Property" key format as GetLocalizedValue.
            string name = string.Format("{0}.{1}", reportItem.Name, propertyName);

            // One converted entry per culture that has this key; cultures without it are skipped,
            // so the array may be shorter than the resource count.
            foreach (KeyValuePair<string, LocalizationResource> resource in report.LocalizationResources)
            {
                string value = resource.Value.GetResourceValue(name);
                if (value != null)
                {
                    values.Add(converter(value));
                }
            }

            return values.ToArray();
        }

        /// <summary>
        /// Looks for localized properties which are being contained within specified report item.
        /// </summary>
        /// <param name="parentReportItem">Report item to retrieve localized resources from.</param>
        /// <param name="report">Report object.</param>
        /// <returns>Loocalized resources for culturesm, which the report was localized to.</returns>
        internal static LocalizationResourceCollection FindLocalizedProperties(ReportItem parentReportItem, Report report)
        {
            // Returns null, not an empty collection, when the report has no localization
            // resources.
            if (report == null || report.LocalizationResources.Count == 0)
            {
                return null;
            }

            var reportItemCollection = new LocalizationResourceCollection();

            var resourceNames = GetAllContainedReportItemProperties(parentReportItem);

            if (resourceNames.Count > 0)
            {
                foreach (var keyValue in report.LocalizationResources)
                {
                    foreach (var entryName in resourceNames)
                    {
                        var val = keyValue.Value.GetResourceValue(entryName);
                        // Empty values are dropped as well as missing ones, so the result holds
                        // only usable translations.
                        if (!string.IsNullOrEmpty(val))
                        {
                            // Relies on the collection indexer to supply a resource for a culture
                            // key it has not seen yet.
                            reportItemCollection[keyValue.Key].AddResourceValue(entryName, val);
                        }
                    }
                }
            }

            return reportItemCollection;
        }

        /// <summary>
        /// Collects "Name.Property" keys for the item and everything nested in it; a non-container
        /// item contributes only its own keys.
        /// </summary>
        private static IList<string> GetAllContainedReportItemProperties(ReportItem reportItem)
        {
            var list = new List<string>();
            if (reportItem is IReportComponentContainer)
            {
                // walk through all components inside to find localizable items
                Stack<IReportComponentContainer> containers = new Stack<IReportComponentContainer>();
                containers.Push((IReportComponentContainer)reportItem);
                while (containers.Count > 0)
                {
                    IReportComponentContainer container = containers.Pop();
                    var curitem = container as ReportItem;
                    if (curitem != null)
                    {
                        AddResourceNames(curitem, list);
                    }

                    // Custom data regions keep their grouping items outside Components, so those
                    // items are gathered separately for both the container itself and each child.
                    ProcessCustomItem(container, containers, list);
                    foreach (var child in container.Components)
                    {
                        ProcessItem(child, containers, list);
                        ProcessCustomItem(child, containers, list);
                    }
                }
            }
            else
            {
                AddResourceNames(reportItem, list);
            }
            return list;
        }

        private static void ProcessCustomItem(IReportComponent child, Stack<IReportComponentContainer> containers, IList<string> resourceNames)
        {
            var customItem = child as CustomReportItem;

            // Only custom items acting as data regions carry grouping report items.
            if (customItem == null || !customItem.IsDataRegion)
            {
                return;
            }

            foreach (var reportItem in customItem.CustomData.DataRowGroupings.SelectMany(group => @group.ReportItems))
            {
                ProcessItem(reportItem, containers, resourceNames);
            }

            foreach (var reportItem in customItem.CustomData.DataColumnGroupings.SelectMany(group => @group.ReportItems))
            {
                ProcessItem(reportItem, containers, resourceNames);
            }
        }

        /// <summary>
        /// A component that is both a container and a report item gets its names added here and is
        /// then pushed; when it is popped, the loop adds its names again, so keys can be
        /// duplicated.
        /// </summary>
        private static void ProcessItem(IReportComponent item, Stack<IReportComponentContainer> containers, IList<string> resourceNames)
        {
            var container = item as IReportComponentContainer;
            if (container != null)
            {
                containers.Push(container);
            }

            var reportItem = item as ReportItem;
            if (reportItem != null)
            {
                AddResourceNames(reportItem, resourceNames);
            }
        }

        private static void AddResourceNames(ReportItem reportItem, IList<string> resourceNames)
        {
            // Text items localize only Value; images localize Value, Source and MIMEType; all
            // other kinds contribute no keys.
            if (reportItem is TextItem)
            {
                resourceNames.Add(string.Format("{0}.{1}", reportItem.Name, "Value"));
            }
            else if (reportItem is Image)
            {
                resourceNames.Add(string.Format("{0}.{1}", reportItem.Name, "Value"));
                resourceNames.Add(string.Format("{0}.{1}", reportItem.Name, "Source"));
                resourceNames.Add(string.Format("{0}.{1}", reportItem.Name, "MIMEType"));
            }
        }

        /// <summary>
        /// Checks whether the report item is content placeholder.
        /// </summary>
        /// <param name="reportItem">The report item.</param>
        /// <returns>True if specified report item is content placeholder.</returns>
        public static bool IsContentPlaceHolder(this ReportItem reportItem)
        {
            var item = reportItem as CustomReportItem;
            // The type comparison is ordinal and case-sensitive.
            return item != null && item.Type == "ContentPlaceHolder";
        }
    }
}
