/*
 * Finds the report item types that can appear in the designer toolbox and answers lookups against
 * that list. Report item types are found lazily by reflection over the assembly of ReportItem.
 * Designer attributes from ComponentsDesigners are registered with TypeDescriptor, and only types
 * carrying a default ToolboxItemAttribute and a DesignerAttribute are kept. GetToolboxItems adds
 * custom items from the design configuration, sorts them by display name and caches the array;
 * every lookup method calls it first. The two virtual methods let subclasses change how toolbox
 * infos are built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    internal class TypeResolver
    {
        const string ToolboxTypesFileName = "ToolboxTypes.dat";

        ICollection<Type> allTypes;

        /// <summary>
        /// Loaded on first access and cached; LoadTypesFromAssembly returns a list, never null, so
        /// it runs only once.
        /// </summary>
        public ICollection<Type> AllReportItems => allTypes ?? (allTypes = LoadTypesFromAssembly());

        ICollection<Type> LoadTypesFromAssembly()
        {
            var allTypes = GetLoadableTypes(typeof(ReportItem).Assembly)
                .Where(t => !t.IsAbstract && t.IsSubclassOf(typeof(ReportItem)))
                .ToArray();
            allTypes.ForEach(type =>
            {
                // The attributes must be registered before HasToolboxDesigner reads them through
                // TypeDescriptor, which is why the filter runs after this loop.
                if (Designers.ComponentsDesigners.Attributes.TryGetValue(type, out var attributes))
                    TypeDescriptor.AddAttributes(type, attributes);
            });
            return allTypes.Where(HasToolboxDesigner).ToList();
        }

        static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // When some types fail to load, the ones that did load are kept and the null
                // entries are dropped.
                return e.Types.Where(t => t != null);
            }
        }

        static bool HasToolboxDesigner(Type type)
        {
            var attributes = TypeDescriptor.GetAttributes(type).Cast<Attribute>().ToArray();
            var toolboxSupport = attributes.FirstOrDefault(t => t is ToolboxItemAttribute) as ToolboxItemAttribute;
            // A type is excluded when it has no ToolboxItemAttribute or its attribute is not the
            // default one.
            if (toolboxSupport?.IsDefaultAttribute() != true)
                return false;

            return attributes.Count(t => t is DesignerAttribute) > 0;
        }

        protected virtual List<ToolboxItemInfo> GetToolboxItemInfos() =>
            AllReportItems.Select(x => new ToolboxItemInfo(x)).ToList();

        protected virtual ToolboxItemInfo GetToolboxItemInfo(ToolboxItemConfig toolboxItem) =>
            new ToolboxItemInfo(toolboxItem, null);

        //this method is used in non-toolbox application, where we must load all the designers
        public ToolboxItemInfo[] GetToolboxItems()
        {
            // Cached after the first call, so later configuration changes are not picked up.
            if (itemsInfo != null)
                return itemsInfo;

            var items = GetToolboxItemInfos();

            var configuration = GlobalServices.Instance.EnsureDesignConfiguration();

            if (configuration != null)
            {
                //find customs from application configuration
                foreach (ToolboxItemConfig toolboxItem in configuration.CustomItemDesigners.GetToolboxItems())
                {
                    // if we found a general "clear" then purge the whole series; we're designer code is presumably going to want to substitute
                    // something later..
                    if (toolboxItem.ClearItems)
                    {
                        // Also drops custom items added by earlier entries; entries after the
                        // clear are still added.
                        items.Clear();
                    }
                    else
                    {
                        var typeName = toolboxItem.ReportItemDesignerType;
                        if (!string.IsNullOrEmpty(typeName))
                        {
                            try
                            {
                                // Only configured designer types carrying a GuidAttribute are
                                // added; the others are skipped.
                                if (!(TypeDescriptor.GetAttributes(Type.GetType(typeName))[typeof(GuidAttribute)] is GuidAttribute
                                    guidAttribute))
                                {
                                    continue;
                                }

                                var info = GetToolboxItemInfo(toolboxItem);
                                items.Add(info);
                            }
                            catch (TargetInvocationException)
                            {
                                //do not load assemblies, which  types are registered in application configuration
                            }
                            catch (ArgumentException)
                            {
                                //ignore strange types in configuration as not designers, but exceptions
                            }
                            catch (TypeLoadException)
                            {
                                //Just ignore silently
                            }
                        }
                    }
                }
            }

            // Culture-aware and case-sensitive, using the current UI culture.
            items.Sort((x, y) => string.Compare(x.DisplayName, y.DisplayName, false, CultureInfo.CurrentUICulture));
            itemsInfo = items.ToArray();
            return itemsInfo;
        }

        ToolboxItemInfo[] itemsInfo;

        /// <summary>
        /// Returns the type of the first toolbox item with this Guid, or null when none matches.
        /// </summary>
        public Type GetReportItem(Guid guid) => GetReportItem(itemInfo => itemInfo.Guid == guid);

        internal Type GetReportItem(Func<ToolboxItemInfo, bool> condition)
        {
            var itemsInfos = GetToolboxItems();
            if (itemsInfos == null || itemsInfos.Length == 0)
                return null;
            for (int i = 0; i < itemsInfos.Length; i++)
            {
                if (condition(itemsInfos[i]))
                {
                    // The type is recovered from the RuntimeTypeHandle stored in the item info.
                    return Type.GetTypeFromHandle(itemsInfos[i].TypeHandle);
                }
            }
            return null;
        }

        public virtual Image GetTypeImage(ReportItem reportItem)
        {
            // Called only to fill the itemsInfo cache; its return value is not needed.
            GetToolboxItems();
            if (itemsInfo == null)
                return null;

            var type = reportItem.GetType();
            var custom = reportItem as CustomReportItem;

            foreach (var info in itemsInfo)
            {
                if (Type.GetTypeFromHandle(info.TypeHandle) == type)
                {
                    return info.Bitmap;
                }

                // A custom report item matches when its Type string equals the custom item name
                // derived from a toolbox type; the first match in display-name order wins.
                if (custom != null && custom.Type == Utils.GetCustomItemTypeName(Type.GetTypeFromHandle(info.TypeHandle)))
                    return info.Bitmap;
            }

            return null;
        }

        internal virtual Bitmap GetBitmapFromType(string type)
        {
            // The name must match an embedded .bmp resource, e.g. "Foo" gives
            // "GrapeCity.QuaveRen.Resources.Foo.bmp".
            return new Bitmap(typeof(SectionReport).Assembly.GetManifestResourceStream("GrapeCity.QuaveRen.Resources." + type + ".bmp"));
        }

        public bool IsToolboxItem(Type type)
        {
            var items = GetToolboxItems();
            // Compares exact types, so a subclass of a toolbox type does not count as a toolbox
            // item.
            return items != null && items.Any(t => type == Type.GetTypeFromHandle(t.TypeHandle));
        }
    }
}
