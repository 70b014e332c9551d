/*
 * Generates and checks component names for the report designer. New names are a type name plus an
 * incrementing counter, for example "TextBox1", "TextBox2". Existence is checked
 * case-insensitively against sited designer components, report items in the body, page header and
 * footer, nested containers, grouping collections and BandedList inner names. IsValidName and
 * ValidateName restrict names to letters, digits, underscores and spaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.PageReportModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList;

namespace GrapeCity.QuaveRen.Design
{
    sealed internal class NameCreationService : INameCreationService
    {
        readonly PageReport _definition;
        /// <summary>
        /// With the parameterless constructor _definition is null, so only container sites are
        /// checked.
        /// </summary>
        public NameCreationService() { }

        public NameCreationService(PageReport definition)
        {
            _definition = definition;
        }

        #region INameCreationService Members

        /// <summary>
        /// Returns a unique name for an object.
        /// </summary>
        public string CreateName(IContainer container, Type dataType)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            if (dataType == null)
            {
                throw new ArgumentNullException(nameof(dataType));
            }

            string name;
            var baseName = dataType.Name;

            var num = 1;
            // Tries suffix 1, 2, 3 and so on until a name is free. If "TextBox1" is taken, the
            // result is "TextBox2".
            do
            {
                name = string.Format("{0}{1}", baseName, num++);
            } while (CheckNameExists(container, name, null));
            return name;
        }

        public static string CreateName(IList groupingCollection, Type dataType, string prefix)
        {
            if (groupingCollection == null)
            {
                throw new ArgumentNullException(nameof(groupingCollection));
            }

            if (dataType == null)
            {
                throw new ArgumentNullException(nameof(dataType));
            }

            if (prefix == null)
            {
                throw new ArgumentNullException(nameof(prefix));
            }

            string name;
            // Every "ing" is removed, so a dataType named RowGrouping with prefix "Table1" gives
            // "Table1_RowGroup1".
            var baseName = dataType.Name.Replace("ing", "");

            var num = 1;
            do
            {
                name = string.Format("{0}_{1}{2}", prefix, baseName, num++);
            } while (CheckNameExists(groupingCollection, name, null));
            return name;
        }

        internal bool CheckNameExists(IContainer container, string name, IComponent item)
        {
            // A name clashes if it is used by a sited component or anywhere in the report
            // definition. item is excluded from the definition search, so renaming an item to its
            // current name is not a clash.
            return NameExists(container, name) || NameExists(_definition, name, item);
        }

        internal static bool CheckNameExists(IEnumerable groupingCollection, string name, IComponent item)
        {
            return NameExists(groupingCollection, name, item);
        }

        /// <summary>
        /// Checks to see if a name is valid for the formatted output report.
        /// </summary>
        public bool IsValidName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            for (var i = 0; i < name.Length; i++)
            {
                // char.IsLetterOrDigit accepts Unicode letters and digits too. Any other
                // character, such as '-' or '.', makes the name invalid.
                if (!char.IsLetterOrDigit(name, i) && name[i] != '_' && name[i] != ' ')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Used to validate the name.
        /// </summary>
        /// <param name="name">
        /// The String to check for a legal variable name.
        /// </param>
        public void ValidateName(string name)
        {
            // An empty name gets its own message before the general character check.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException(Resources.CommonResources.NameCreationService_ValidateName_Name_property_can_t_be_empty, nameof(name));
            }

            if (!IsValidName(name))
            {
                throw new ArgumentException(string.Format(Resources.CommonResources.ErrorInvalidComponentItemName, name));
            }
        }
        #endregion

        public static bool NameExists(IContainer container, string name)
        {
            if (container == null || name == null)
            {
                return false;
            }

            var components = container.Components;
            if (components == null)
            {
                return false;
            }

            var count = components.Count;
            for (var i = 0; i < count; i++)
            {
                var site = components[i].Site;
                // Compared case-insensitively, so "textbox1" collides with "TextBox1". Unsited
                // components are skipped.
                if (site != null && string.Equals(site.Name, name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool NameExists(PageReport definition, string name, IComponent item)
        {
            if (definition == null || definition.Report == null)
            {
                return false;
            }
            return NameExists(definition.Report.Body, name, item) ||
                NameExists(definition.Report.PageHeader, name, item) ||
                NameExists(definition.Report.PageFooter, name, item);
        }

        static bool NameExists(IReportComponentContainer container, string name, IComponent item)
        {
            if (container == null)
            {
                return false;
            }
            return NameExists(container.Components, name, item);
        }

        static bool NameExists(IEnumerable reportComponentCollection, string name, IComponent item)
        {
            // Typed grouping collections compare only the inner Grouping name, and these branches
            // do not exclude item. They are tested before the general walk, which expects
            // IReportComponent elements.
            if (reportComponentCollection is IEnumerable<CategoryGrouping>)
            {
                return (reportComponentCollection as IEnumerable<CategoryGrouping>).Any(a => string.Equals(a.DynamicCategories.Grouping.Name, name, StringComparison.InvariantCultureIgnoreCase));
            }
            else if (reportComponentCollection is IEnumerable<SeriesGrouping>)
            {
                return (reportComponentCollection as IEnumerable<SeriesGrouping>).Any(a => string.Equals(a.DynamicSeries.Grouping.Name, name, StringComparison.InvariantCultureIgnoreCase));
            }
            else if (reportComponentCollection is IEnumerable<TableGroup>)
            {
                return (reportComponentCollection as IEnumerable<TableGroup>).Any(a => string.Equals(a.Grouping.Name, name, StringComparison.InvariantCultureIgnoreCase));
            }
            else if (reportComponentCollection is IEnumerable<ColumnGrouping>)
            {
                return (reportComponentCollection as IEnumerable<ColumnGrouping>).Any(a => string.Equals(a.DynamicColumns.Grouping.Name, name, StringComparison.InvariantCultureIgnoreCase));
            }
            else if (reportComponentCollection is IEnumerable<RowGrouping>)
            {
                return (reportComponentCollection as IEnumerable<RowGrouping>).Any(a => string.Equals(a.DynamicRows.Grouping.Name, name, StringComparison.InvariantCultureIgnoreCase));
            }
            else if (reportComponentCollection is IEnumerable<DataGrouping>)
            {
                return (reportComponentCollection as IEnumerable<DataGrouping>).Any(a => string.Equals(a.Grouping.Name, name, StringComparison.InvariantCultureIgnoreCase));
            }
            else if (reportComponentCollection is IEnumerable<Grouping>)
            {
                return (reportComponentCollection as IEnumerable<Grouping>).Any(a => string.Equals(a.Name, name, StringComparison.InvariantCultureIgnoreCase));
            }

            // Each element must be an IReportComponent, or the foreach cast throws
            // InvalidCastException. The search recurses into nested containers and into the
            // dynamic rows and columns of matrix groupings.
            foreach (IReportComponent component in reportComponentCollection)
            {
                var reportItem = component as ReportItem;
                if (reportItem != null && reportItem != item && string.Equals(reportItem.Name, name, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }

                if (NameExists(component as IReportComponentContainer, name, item))
                {
                    return true;
                }

                if (component is RowGrouping && NameExists((component as RowGrouping).DynamicRows, name, item))
                {
                    return true;
                }

                if (component is ColumnGrouping && NameExists((component as ColumnGrouping).DynamicColumns, name, item))
                {
                    return true;
                }
                //BandedList requires specific names like "BandedList1\Data1", they are not actual components
                var customReportItem = component as CustomReportItem;
                if (customReportItem != null && string.Equals(customReportItem.Type, "BandedList", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (customReportItem.Site == null)
                    {//At deserialization but before initialization
                        if (NameExists(BandedListComponent.GetReportItems(customReportItem), name, item))
                        {//check contained reportItems for name
                            return true;
                        }
                    }
                    // Group names inside a BandedList are matched exactly and case-sensitively
                    // with Contains, unlike the other checks.
                    if (customReportItem != item && BandedListComponent.GetGroupNames(customReportItem).Contains(name))
                    {//check group names for name or component
                        return true;//checks the inner names
                    }
                }
            }

            return false;
        }
    }
}
