using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel {
	internal static class RomUtils {

		/// <summary>
		/// Replaces the collection with a sorted copy instead of sorting in place. The ItemAdded
		/// handler is moved to the new instance so that later additions still notify the owner. The
		/// flag makes repeat calls do nothing until the caller resets it.
		/// </summary>
		internal static void SortReportItems(ReportItemCollectionEventHandler itemAddedHandler, ref ReportItemCollection reportItems, ref bool sorted) {
			if (sorted)
				return;

			sorted = true;

			ReportItemCollection sortedReportItems = new ReportItemCollection(reportItems);
			sortedReportItems.Sort(ReportItemsSortComparer.Instance);

			reportItems.ItemAdded -= itemAddedHandler;
			reportItems = sortedReportItems;
			reportItems.ItemAdded += itemAddedHandler;
		}

		/// <summary>
		/// Walks up the Parent chain. Returns null when the component is not under a Report.
		/// </summary>
		internal static Report GetReportFromComponent(IReportComponent component) {
			for (; component != null && !(component is Report); component = component.Parent) {
				/* do nothing */
			}

			return component as Report;
		}

		/// <summary>
		/// Fixed pages and content placeholders always target both devices, whatever layer they are
		/// on.
		/// </summary>
		public static TargetDeviceKind GetTargetDevice(ReportItem reportItem) {
			if ((System.Object) reportItem is FixedPage || reportItem.IsContentPlaceHolder())
				return TargetDeviceKind.Interactive | TargetDeviceKind.Print;

			Report report = GetReportFromComponent(reportItem);
			if (report == null) {
				// An item outside a report can only resolve the "default" layer. Any other layer
				// name cannot be looked up and throws.
				if (string.Equals(reportItem.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
					return TargetDeviceKind.Interactive | TargetDeviceKind.Print;
				else
					throw new ArgumentException("Failed to obtain report");
			}

			LayerCollection layers = report.Layers;
			if (layers == null)
				throw new ArgumentNullException("report.Layers");

			// Layer names match without regard to case. The first match wins, and an unknown name
			// falls back to the default layer.
			foreach (Layer layer in layers.Where(layer => string.Equals(layer.Name, reportItem.LayerName, StringComparison.InvariantCultureIgnoreCase)))
				return layer.TargetDevice;

			return layers.DefaultLayer.TargetDevice;
		}

		/// <summary>
		/// Collects report items without descending into scopes. A scope-defining component is
		/// added as an item itself, but its children are not. Containers that are not scopes are
		/// expanded through a stack, so the output order is not document order.
		/// </summary>
		internal static IEnumerable GetReportItemsFromScopeRecursively(IEnumerable components) {
			
			ArrayList result = new ArrayList();
			Stack stack = new Stack();
			foreach (IReportComponent component in components) {
				if (!RepresentsScope(component) && component is IReportComponentContainer) {
					stack.Push(component);
				}
				else if (component is ReportItem) {
					result.Add(component);
				}
			}

			while (stack.Count > 0) {
				
				IReportComponentContainer cont = (IReportComponentContainer) stack.Pop();
				if (cont is ReportItem) 
					result.Add(cont);

				foreach (IReportComponent component in cont.Components) {
					if (!RepresentsScope(component) && component is IReportComponentContainer) {
						stack.Push(component);
					}
					else if (component is ReportItem) {
						result.Add(component);
					}
				}
			}

			return result;
		}

		private static bool RepresentsScope(IReportComponent component) {
			return component is IScopeDefinition;
		}

		internal static IReportComponent GetParentSection(IReportComponent reportComponent) {
			// Returns the nearest page header/footer or body, or null if there is none.
			for (; reportComponent != null && !(reportComponent is PageHeaderFooter || reportComponent is Body); reportComponent = reportComponent.Parent) {
				/* do nothing */
			}

			return reportComponent;
		}

		/// <summary>
		/// Depth-first search with names compared without regard to case. Returns the first match,
		/// which may be a nested item found before a later sibling.
		/// </summary>
		public static ReportItem FindReportItemRecursively(IEnumerable components, string soughtReportItemName) {
			
			foreach (IReportComponent reportComponent in components) {
				ReportItem reportItem = reportComponent as ReportItem;
				if (reportItem != null && String.Compare(reportItem.Name, soughtReportItemName, true, CultureInfo.InvariantCulture) == 0)
					return reportItem;

				if (reportComponent is IReportComponentContainer) {
					reportItem = FindReportItemRecursively(((IReportComponentContainer)reportComponent).Components, soughtReportItemName);
					if (reportItem != null)
						return reportItem;
				}
			}

			return null;
		}

		internal delegate T FromStringConverter<T>(string stringValue);

		/// <summary>
		/// Gets the localized value by the specified property name for the specified report item.
		/// If a localization resource cannot be obtained for the locale specified in the specified report item,
		/// the specified default value will be returned.
		/// </summary>
		/// <typeparam name="T">The type of the value being obtained.</typeparam>
		/// <param name="reportItem">The report item the localized value requested for.</param>
		/// <param name="propertyName">The name of the property to get the localized value for.</param>
		/// <param name="defaultValue">The default value to return.</param>
		/// <param name="converter">The object which contains the method that converts a string to the type of the property value.</param>
		/// <returns>The localized value being requested or the default value.</returns>
		internal static T GetLocalizedValue<T>(ReportItem reportItem, string propertyName, T defaultValue, FromStringConverter<T> converter) {
			Report report = GetReportFromComponent(reportItem);

			// With no report language set, the default value is used even if localization
			// resources exist.
			if (report == null || (report.Language == null || report.Language.IsNullOrEmpty())) {
				return defaultValue;
			}

			LocalizationResource resources = report.LocalizationResources[(string)report.Language];

			// Resource keys have the form "ItemName.Property", for example "TextBox1.Value".
			string localizedValue = resources.GetResourceValue(string.Format(CultureInfo.InvariantCulture, "{0}.{1}", reportItem.Name, propertyName));

			if (localizedValue != null) {
				return converter(localizedValue);
			}
			else {
				return defaultValue;
			}
		}

		internal static string GetPropertyValue(this LocalizationResource resources, ReportItem item, string propertyName) {
			return resources.GetResourceValue(string.Format(CultureInfo.InvariantCulture, "{0}.{1}", item.Name, propertyName));
		}

		/// <summary>
		/// Gets all the localized values by the specified property name for the specified report item.
		/// </summary>
		/// <typeparam name="T">The type of the value being obtained.</typeparam>
		/// <param name="reportItem">The report item the localized value requested for.</param>
		/// <param name="propertyName">The name of the property to get the localized value for.</param>
		/// <param name="converter">The object which contains the method that converts a string to the type of the property value.</param>
		/// <returns>The array of all the available localized values of the specified property for the specified report item.</returns>
		internal static T[] GetAllLocalizedValues<T>(ReportItem reportItem, string propertyName, FromStringConverter<T> converter) {
			Report report = GetReportFromComponent(reportItem);

			// Returns one converted value per locale that defines the key. Locales without the key
			// add nothing, so the array can be shorter than the resource count.
			if (report == null || report.LocalizationResources.Count == 0) {
				return new T[0];
			}

			List<T> localizedValues = new List<T>(report.LocalizationResources.Count);

			string resourceName = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", reportItem.Name, propertyName);

			foreach (KeyValuePair<string, LocalizationResource> resourcePair in report.LocalizationResources) {
				string localizedValue = resourcePair.Value.GetResourceValue(resourceName);

				if (localizedValue != null) {
					localizedValues.Add(converter(localizedValue));
				}
			}

			return localizedValues.ToArray();
		}

		/// <summary>
		/// Returns null, not an empty collection, when the report has no localization resources.
		/// Empty resource values are not copied.
		/// </summary>
		internal static LocalizationResourceCollection FindLocalizedProperties(ReportItem parentReportItem, Report report) {
			if(report == null || report.LocalizationResources.Count == 0)
				return null;

			LocalizationResourceCollection result = new LocalizationResourceCollection();

			IList<String> reportItemProperties = GetAllContainedReportItemProperties(parentReportItem);

			if (reportItemProperties.Count > 0) {
				foreach (KeyValuePair<string, LocalizationResource> localeResourcePair in report.LocalizationResources) {
					foreach (string itemProperty in reportItemProperties) {
						string localizedValue = localeResourcePair.Value.GetResourceValue(itemProperty);

						if (string.IsNullOrEmpty(localizedValue) == false) {
							// The indexer on the result is used to get the resource for the
							// locale, and the value is added to it.
							result[localeResourcePair.Key].AddResourceValue(itemProperty, localizedValue);
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Gathers resource keys for the item and everything nested in it. Only text items and
		/// images contribute keys.
		/// </summary>
		private static IList<string> GetAllContainedReportItemProperties(ReportItem reportItem) {
			
			List<string> resourceNames = new List<string>();

			if (reportItem is IReportComponentContainer) {
				Stack<IReportComponentContainer> stack = new Stack<IReportComponentContainer>();
				stack.Push((IReportComponentContainer)reportItem);

				while (stack.Count > 0) {
					IReportComponentContainer container = stack.Pop();
					if (container is ReportItem)
						AddResourceNames((ReportItem)container, resourceNames);

					foreach (IReportComponent component in container.Components) {
						// A component that is both a container and an item is added here and again
						// when popped, so duplicate keys can occur.
						if (component is IReportComponentContainer)
							stack.Push((IReportComponentContainer)component);

						if (component is ReportItem)
							AddResourceNames((ReportItem)component, resourceNames);
					}
				}
			}
			else {
				AddResourceNames(reportItem, resourceNames);
			}

			return resourceNames;
		}

		private static void AddResourceNames(ReportItem reportItem, IList<string> resourceNames) {
			if (reportItem is TextItem) {
				resourceNames.Add(string.Format(CultureInfo.InvariantCulture, "{0}.{1}", reportItem.Name, "Value"));
			}
			else if (reportItem is Image) {
				resourceNames.Add(string.Format(CultureInfo.InvariantCulture, "{0}.{1}", reportItem.Name, "Value"));
				resourceNames.Add(string.Format(CultureInfo.InvariantCulture, "{0}.{1}", reportItem.Name, "Source"));
				resourceNames.Add(string.Format(CultureInfo.InvariantCulture, "{0}.{1}", reportItem.Name, "MIMEType"));
			}
		}

		public static bool IsContentPlaceHolder(this ReportItem reportItem) {
			var cri = reportItem as CustomReportItem;
			if (cri != null)
				return cri.Type == "ContentPlaceHolder";
			return false;
		}
	}
}
