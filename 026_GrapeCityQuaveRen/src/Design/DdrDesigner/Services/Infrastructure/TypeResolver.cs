/*
 * Builds and caches the designer's toolbox list. It combines concrete ReportItem subclasses that
 * carry a default ToolboxItem attribute and a designer attribute with custom items from the design
 * configuration, then sorts them by display name. Every lookup by Guid, predicate, report item or
 * type goes through GetToolboxItems. The array built on the first call is therefore kept for the
 * lifetime of the instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Tools;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	internal class TypeResolver
	{
		private const string ToolboxTypesFileName = "ToolboxTypes.dat";

		private ICollection<Type> allTypes;
		private ToolboxItemInfo[] itemsInfo;

		public ICollection<Type> AllReportItems
		{
			// The scan runs once per instance, and later reads return the same collection.
			get { return allTypes ?? (allTypes = LoadTypesFromAssembly()); }
		}
		private ICollection<Type> LoadTypesFromAssembly()
		{
			var all = typeof(ReportItem).Assembly.GetTypes()
				.Where(t => !t.IsAbstract && t.IsSubclassOf(typeof(ReportItem)))
				.ToArray();

			// Attributes from ComponentsDesigners must be registered before the filter runs.
			// HasToolboxDesigner reads attributes through TypeDescriptor, so a type whose designer
			// attribute comes only from that table would otherwise be dropped.
			all.ForEach(type =>
			{
				Attribute[] attrs;
				if (ComponentsDesigners.Attributes.TryGetValue(type, out attrs))
					TypeDescriptor.AddAttributes(type, attrs);
			});

			var res = all.Where(HasToolboxDesigner);
			return new List<Type>(res.ToArray());
		}

		private static bool HasToolboxDesigner(Type type)
		{
			var coll = TypeDescriptor.GetAttributes(type).Cast<Attribute>().ToArray();
			var attr = coll.FirstOrDefault(t => t is ToolboxItemAttribute) as ToolboxItemAttribute;
			// A type qualifies only when its ToolboxItemAttribute is present and equals the
			// default value, and at least one DesignerAttribute is present.
			if (attr != null && attr.IsDefaultAttribute())
				return coll.Count(t => t is DesignerAttribute) > 0;
			return false;
		}

		protected virtual List<ToolboxItemInfo> GetToolboxItemInfos()
		{
			return AllReportItems.Select(x => new ToolboxItemInfo(x)).ToList();
		}

		protected virtual ToolboxItemInfo GetToolboxItemInfo(ToolboxItemConfig toolboxItem)
		{
			return new ToolboxItemInfo(toolboxItem, null);
		}

		/// <summary>
		/// Returns a list of toolbox item infos for AR Reportitems.
		/// </summary>
		public ToolboxItemInfo[] GetToolboxItems()
		{
			// Once built, the array is returned as is, so later changes to the configuration are
			// not picked up.
			if (itemsInfo != null)
				return itemsInfo;

			var list = GetToolboxItemInfos();

			var designConfiguration = GlobalServices.Instance.EnsureDesignConfiguration(null);

			if (designConfiguration != null)
			{
				var toolboxItems = designConfiguration.CustomItemDesigners.GetToolboxItems();

				Trace.TraceInformation("Found '{0}' custom toolbox items.", toolboxItems.Count);

				foreach (ToolboxItemConfig toolboxItem in toolboxItems)
				{
					// A ClearItems entry discards everything gathered so far, both built-in items
					// and custom items from earlier entries. Entries after it still add to the
					// list.
					if (toolboxItem.ClearItems)
					{
						Trace.TraceInformation("Clearing toolbox items.");
						list.Clear();
						continue;
					}

					var itemType = toolboxItem.ReportItemDesignerType;

					if (string.IsNullOrEmpty(itemType))
						continue;

					// If resolving the type or reading its attributes fails with one of the caught
					// exceptions, the error is traced and only that entry is skipped.
					try
					{
						// loading full type may throw an exception
						var type = System.Type.GetType(itemType);

						// skip type without Guid attribute
						var guidAttr =
							TypeDescriptor.GetAttributes(type)[typeof(System.Runtime.InteropServices.GuidAttribute)] as
								System.Runtime.InteropServices.GuidAttribute;
						// Custom entries whose type lacks a Guid attribute are skipped, since
						// items are looked up by Guid in GetReportItem.
						if (guidAttr == null)
						{
							Trace.TraceError("Type '{0}' doesn't have Guid attribute. It can't be added to the toolbox",
								toolboxItem.ReportItemDesignerType);
							continue;
						}

						var newItem = GetToolboxItemInfo(toolboxItem);

						Trace.TraceInformation("Adding Custom ToolboxItem '{0}': '{1}'.", newItem.DisplayName,
							type.AssemblyQualifiedName);
						
						list.Add(newItem);
					}
					catch (TargetInvocationException ex)
					{
						Trace.TraceError(ex.Message);
					}
					catch (ArgumentException ex)
					{
						Trace.TraceError(ex.Message);
					}
					catch (TypeLoadException ex)
					{
						Trace.TraceError(ex.Message);
					}
				}
			}

			// The comparison is culture-aware for the current UI culture and case-sensitive,
			// because ignoreCase is false.
			list.Sort((x, y) => string.Compare(x.DisplayName, y.DisplayName, false, CultureInfo.CurrentUICulture));

			itemsInfo = list.ToArray();
			return itemsInfo;
		}

		public Type GetReportItem(Guid guid)
		{
			return GetReportItem(itemInfo => itemInfo.Guid == guid);
		}

		internal Type GetReportItem(Func<ToolboxItemInfo, bool> condition)
		{
			var items = GetToolboxItems();
			if (items == null || items.Length == 0)
				return null;

			// Items are checked in sorted display-name order, so if several match, the first one
			// wins.
			for (var i = 0; i < items.Length; i++)
			{
				if (condition(items[i]))
					return Type.GetTypeFromHandle(items[i].TypeHandle);
			}

			return null;
		}

		public virtual Image GetTypeImage(ReportItem reportItem)
		{
			GetToolboxItems();
			if (itemsInfo == null)
			{
				Trace.TraceError("Failed to obtain report components information");
				return null;
			}

			var originalType = reportItem.GetType();
			var customReportItem = reportItem as CustomReportItem;

			// An entry matches on the exact runtime type. A CustomReportItem can also match by
			// comparing its Type string with the custom item type name of each entry.
			foreach (var t in itemsInfo)
			{
				if (Type.GetTypeFromHandle(t.TypeHandle) == originalType)
					return t.Bitmap;

				if (customReportItem != null &&
					 customReportItem.Type == Utils.GetCustomItemTypeName(Type.GetTypeFromHandle(t.TypeHandle)))
					return t.Bitmap;
			}

			return null;
		}

		public bool IsToolboxItem(Type type)
		{
			var items = GetToolboxItems();

			// Only exact type equality counts, so a subclass of a toolbox type is not reported as
			// a toolbox item.
			return items != null && items.Any(t => type == Type.GetTypeFromHandle(t.TypeHandle));
		}
	}
}
