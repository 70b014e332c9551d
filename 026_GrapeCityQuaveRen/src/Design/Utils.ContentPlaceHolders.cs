/*
 * Helpers for the report designer that decide whether items are protected by a master report's
 * ContentPlaceHolder, which tools and item types a report, header/footer or container will accept,
 * and which components the designer handles. They also convert expressions between their full text
 * and a bracketed short display form using the regex set below. Other helpers copy localized
 * resources when an item is renamed and delete or destroy report items together with their
 * children. The rest rename a designer site through reflection and create report items from a
 * type. Every method is static and keeps no state except the lazily built regex list.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Design
{
    static internal partial class Utils
    {
        /// <summary>
        /// Built on first access and cached in _regularExpressions. The list order matters because
        /// ShortenDisplayText runs each regex against the text already shortened by the ones before
        /// it.
        /// </summary>
        static IEnumerable<Regex> RegularExpressions => _regularExpressions ?? (_regularExpressions = new List<Regex>()
        {
            _fieldsAndParametersRegularExpression,
            _globalsShortRegularExpression,
            _globalsBracesRegularExpression,
            _globalsItemRegularExpression,
            _userRegularExpression,
        });

        /// <summary>
        /// Whether the report item is from ContentPlaceHolder element in the master report
        /// </summary>
        /// <param name="masterContentService">The service of the master content</param>
        /// <param name="reportComponent">The report item to be checked</param>
        /// <returns>True if the report item is from ContentPlaceHolder element in the master report</returns>
        public static bool IsItemProtected(IMasterContentService masterContentService,
            IReportComponent reportComponent)
        {
            // Null arguments give false instead of throwing, so callers can pass an unsited
            // component or a missing service.
            if (masterContentService == null || reportComponent == null)
                return false;

            ItemOwners owner = masterContentService.GetOwner(reportComponent);
            // Protected means the owner is set to something other than the enum's default (zero)
            // value and is not Child. Items that belong to the child report, or that have no
            // owner, stay editable.
            return (owner != default(ItemOwners)) && (owner != ItemOwners.Child);
        }

        /// <summary>
        /// Whether the component is published to the ddr designer.
        /// </summary>
        /// <param name="component">The component to be checked</param>    
        /// <returns>True if the component is published to the ddr designer</returns>
        public static bool IsComponentSupported(IComponent component)
        {
            // A Body counts only when IsFplReport is false for it, so the body of a fixed-page
            // report is never handled here.
            if (component is Body)
                return !IsFplReport(component);
            // Apart from Body, only a Report, a ReportItem or a PageHeaderFooter is supported; any
            // other component gives false.
            return (component is Report)
                || (component is ReportItem)
                || (component is PageHeaderFooter);
        }

        /// <summary>
        /// Determines a specific ReportItem is an element of type ContentPlaceHolder
        /// </summary>
        /// <param name="masterContentService">Indicator of a report template master or report</param>
        /// <param name="reportItem">The report item to be checked</param>
        /// <returns>True if the report item is an element of type ContentPlaceHolder in master report</returns>
        public static bool IsProtectedContentPlaceHolder(IMasterContentService masterContentService,
            ReportItem reportItem)
        {
            if (masterContentService == null)
                return false;
            if(reportItem == null)
                return false;
            // Inside the master report itself a placeholder is never treated as protected. The
            // check goes on only when the service says the report is not the master.
            if (masterContentService.IsMaster)
                return false;
            var customReportItem = reportItem as CustomReportItem;
            if (customReportItem == null)
                return false;
            // The ignoreCase argument is false, so the comparison is case-sensitive:
            // "contentplaceholder" would not match.
            return string.Compare(customReportItem.Type, "ContentPlaceHolder", false) == 0;
        }

        /// <summary>
        /// Whether the pageReport is a master report
        /// </summary>
        /// <param name="pageReport">The report to be checked</param>
        /// <returns>True if the pageReport is a master report</returns>
        public static bool IsMasterReport(PageReport pageReport)
        {
            // Without a site there is no service provider to ask, so the report is treated as a
            // non-master.
            if (pageReport == null || pageReport.Site == null)
                return false;
            // The type pattern yields false both when the service is missing and when it is not an
            // IMasterContentService.
            return
                (pageReport.Site.GetService(typeof(IMasterContentService)) is IMasterContentService masterContentService)
                && masterContentService.IsMaster;
        }

        /// <summary>
        /// Whether the tool supported in the pageReport 
        /// </summary>
        /// <param name="type">The type is the result of func GetToolSupportedType</param>
        /// <returns>True if item type is allowed to create on target pageReport</returns>
        public static bool GetToolSupported(PageReport pageReport, Type type)
        {
            if (pageReport == null || type == null)
                return false;
            // The TypeResolver comes from GlobalServices; if it is not registered, no tool is
            // supported.
            if (!(GlobalServices.Instance.GetService(typeof(TypeResolver)) is TypeResolver resolver))
                return false;
            if (!resolver.IsToolboxItem(type))
                return false;
            // The placeholder tool is offered only in master reports and the overflow placeholder
            // only in fixed-page reports. Every other toolbox type is allowed without further
            // checks.
            if (type == typeof(ContentPlaceHolderDesigner))
                return IsMasterReport(pageReport);
            if (type == typeof(OverflowPlaceHolder))
                return IsFplReport(pageReport);
            return true;
        }

        /// <summary>
        /// Whether the designer contains a child of ChildContentPlaceHolder type, recursively 
        /// </summary>
        /// <param name="designer">The designer to be checked</param>
        public static bool ContainsChildContentPlaceHolder(ReportComponentDesigner designer)
        {
            // Recursion stops at null. A child control that is not a ReportComponentDesigner
            // becomes null through the "as" cast, so it and everything under it are skipped.
            if (designer == null || designer.MasterContentService == null)
                return false;
            // Both conditions must hold: the component is owned by the child report and its
            // designer is a ContentPlaceHolderDesigner.
            if ((designer.MasterContentService.GetOwner(designer.Component) == ItemOwners.Child)
                && (designer is ContentPlaceHolderDesigner))
                return true;
            // The search is depth-first and returns on the first match.
            foreach (var control in designer.Controls)
            {
                if (ContainsChildContentPlaceHolder(control as ReportComponentDesigner))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Whether the report is a master(i.e. is a main report containing ContentPlaceHolder element)
        /// </summary>
        /// <param name="masterContentService">The master content service for the report</param>
        /// <returns>True if the report is a master</returns>
        public static bool IsInMasterReport(IMasterContentService masterContentService)
        {
            // True when a service exists and its MasterReport value is not null or empty.
            return (masterContentService != null)
                && (!string.IsNullOrEmpty(masterContentService.MasterReport));
        }

        /// <summary>
        /// Identifies whether an element type (type parameter) can be contained within a header or footer based on user-
        /// defined element types.
        /// </summary>
        /// <param name="componentType">Type to be contained within a header or footer.</param>
        /// <returns>True, if the element type is a user-defined element type.</returns>
        internal static bool CanAcceptRequiresDesigner(Type componentType)
        {
            // Only the exact CustomReportItem type qualifies; a subclass of it returns false.
            return componentType == typeof(CustomReportItem);
        }

        /// <summary>
        /// Decides whether a designer or item type may be placed in a page header or footer. The
        /// four designer-type checks come first, so those types are accepted whatever
        /// IsIntrinsicReportItem says about them.
        /// </summary>
        public static bool IsItemAllowedInHeaderFooter(System.Type componentType)
        {
            if (componentType == null)
                return false;
            if (componentType == typeof(ContentPlaceHolderDesigner))
                return true;
            if (componentType == typeof(FormattedTextDesigner))
                return true;
            if (componentType == typeof(BarcodeDesigner))
                return true;
            if (componentType == typeof(TextInputDesigner) || componentType == typeof(CheckboxInputDesigner))
                return true;

            // Only intrinsic report items can be added to header/footer
            if (!IsIntrinsicReportItem(componentType))
                return false;

            // The remaining checks exclude intrinsic types that header and footer sections reject:
            // custom items, data regions, subreports and tables of contents.
            if (componentType == typeof(CustomReportItem))
                return false;
            // BaseType looks only at the direct base class. A type that derives from DataRegion
            // through an intermediate class is not excluded by this test.
            if (componentType.BaseType == typeof(DataRegion))
                return false;
            if (componentType == typeof(Subreport))
                return false;
            if (componentType == typeof(TableOfContents))
                return false;
            return true;
        }

        /// <summary>
        /// The data can be a designer Type, a ReportItem or a DataObjectNavigator. The host is used
        /// only when data is a ReportItem, to look up that item's designer.
        /// </summary>
        public static bool DataContainsContentPlaceHolder(IDesignerHost host, object data)
        {
            if (data == null)
                return false;
            var navigator = data as DataObjectNavigator;
            // There are three direct hits: the placeholder designer type itself, a report item
            // whose designer is a placeholder designer, and a navigator describing a report item
            // of the placeholder designer type.
            if (data == typeof(ContentPlaceHolderDesigner) || (data is ReportItem reportItem
                && host.GetDesigner(reportItem) is ContentPlaceHolderDesigner)
                || (navigator != null && navigator.ObjectCategory == DataObjectNavigator.Category.ReportItem
                && navigator.ObjectType == typeof(ContentPlaceHolderDesigner)))
                return true;

            // A navigator that wraps a glyph collection is searched glyph by glyph. Both the
            // glyph's component and its designer's control tree are checked, and the search
            // returns on the first hit.
            if (navigator != null)
            {
                if (navigator.GetObject() is GlyphCollection glyphs)
                {
                    foreach (Glyph glyph in glyphs)
                    {
                        if (DataContainsContentPlaceHolder(host, glyph.Component) || DesignerContainsContentPlaceHolder(glyph.ComponentDesigner))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Walks the Windows Forms control tree depth-first and stops at the first
        /// ContentPlaceHolderDesigner.
        /// </summary>
        static bool DesignerContainsContentPlaceHolder(System.Windows.Forms.Control controlDesigner)
        {
            if (controlDesigner == null)
                return false;
            if (controlDesigner is ContentPlaceHolderDesigner)
                return true;
            foreach (System.Windows.Forms.Control control in controlDesigner.Controls)
            {
                if (DesignerContainsContentPlaceHolder(control))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Return Whether the designer can accept ContentPlaceHolders
        /// </summary>
        /// <param name="host">The designer host for report item</param>
        /// <param name="designer">The designer to be checked</param>
        internal static bool CanAcceptContentPlaceHolders(IDesignerHost host, ReportComponentDesigner designer)
        {
            if (host == null || designer == null)
                return false;

            // Section designers always accept placeholders, before any ancestor checks.
            if (designer is SectionDesigner)
                return true;

            if (!(designer is ReportItemDesigner reportItemDesigner))
                return false;
            // The item must itself be a container. Leaf items such as a textbox cannot hold a
            // placeholder.
            IReportComponentContainer reportItemContainer = reportItemDesigner.ReportItem as IReportComponentContainer;
            if (reportItemContainer == null)
                return false;
            // Walks from the item up through its Parent chain, checking the item itself too. Any
            // DataRegion, or any container whose designer is a BandedListDesigner, rejects.
            // Reaching a null parent without a rejection returns true.
            while (reportItemContainer != null)
            {
                var currentDesigner = host.GetDesigner(reportItemContainer) as ReportItemDesigner;
                if (reportItemContainer is DataRegion
                    || currentDesigner is BandedListDesigner)
                    return false;
                reportItemContainer = reportItemContainer.Parent;
            }
            return true;
        }

        /// <summary>
        /// Only text starting with "=" (an expression) is shortened. Null and empty text come back
        /// unchanged, and so does any text without a leading "=".
        /// </summary>
        internal static string ShortenDisplayText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            string displayText = text;
            if (displayText.StartsWith("="))
            {
                // Each regex is matched against the output of the previous one. Later patterns
                // therefore see the bracketed forms that earlier ones produced.
                foreach (var regularExpression in RegularExpressions)
                {
                    Match match = regularExpression.Match(displayText);
                    if (match.Success)
                        displayText = ShortenDisplayText(displayText, match);
                }
            }

            return displayText;
        }

        static string ShortenDisplayText(string shortenedText, Match match)
        {
            while (match.Success)
            {
                string expressionType = match.Groups["ExpressionType"].Value;
                string expression = match.Groups["Expression"].Value;
                string field = match.Groups["Field"].Value;
                string prefix = string.Empty;

                if (string.Equals(_fieldsCollectionName, expressionType, StringComparison.InvariantCultureIgnoreCase))
                {
                    prefix = string.Empty;
                    field = EscapeShortName(UnescapeFieldOrParameterName(field));
                }
                else if (string.Equals(_parametersCollectionName, expressionType,
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    prefix = "@";
                    field = EscapeShortName(UnescapeFieldOrParameterName(field));
                }
                else if (string.Equals(_globalsCollectionName, expressionType,
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    prefix = "&";
                }
                else if (string.Equals(_userCollectionName, expressionType,
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    prefix = "&";
                }
                // Replace swaps every occurrence of the expression text at once. NextMatch keeps
                // walking the matches found in the original input string, not in the rewritten
                // text.
                shortenedText = shortenedText.Replace(expression, "[" + prefix + field + "]");
                match = match.NextMatch();
            }
            return shortenedText;
        }

        /// <summary>
        /// The reverse of ShortenDisplayText. Null gives null, and only text starting with "=" is
        /// changed. Fields, then "@" parameters, then "&amp;" globals are expanded in three passes,
        /// and each pass sees the previous pass's result.
        /// </summary>
        internal static string ExpandShortenedText(string text)
        {
            if (text == null)
                return null;

            string expandedText = text;
            if (expandedText.StartsWith("="))
            {
                // Matching on text is the same as matching on expandedText here, because nothing
                // has been replaced yet.
                Match match = _shortenedFieldsRegularExpression.Match(text);
                if (match.Success)
                {
                    expandedText = ExpandShortenedText(expandedText, match, string.Empty,
                        delegate (string s)
                        {
                            return GenerateFieldValueExpression(UnescapeShortFieldOrParameterName(s));
                        });
                }

                match = _shortenedParametersRegularExpression.Match(expandedText);
                if (match.Success)
                {
                    expandedText = ExpandShortenedText(expandedText, match, "@",
                        delegate (string s)
                        {
                            return GenerateParameterValueExpression(UnescapeShortFieldOrParameterName(s));
                        });
                }

                match = _shortenedGlobalsRegularExpression.Match(expandedText);
                if (match.Success)
                    expandedText = ExpandShortenedText(expandedText, match, "&", GenerateGlobalValueExpression);
            }

            return expandedText;
        }

        /// <summary>
        /// For each match the delegate builds the full expression. The replacement happens only if
        /// the first occurrence of the bracket token has an even number of double quotes before it,
        /// meaning it is not inside a string literal. For example, in ="x" &amp; [A] there are two
        /// quotes before "[A]", so it is expanded; in ="[A]" there is one, so it is left alone.
        /// </summary>
        static string ExpandShortenedText(string expandedText, Match match, string prefix,
            GenerateExpressionDelegate generateExpression)
        {
            while (match.Success)
            {
                string field = match.Groups["Field"].Value;
                string newExpression = generateExpression(field);
                int pos = expandedText.IndexOf("[" + prefix + field + "]");

                // Skip fields which in double quotes
                if (pos >= 0 && CharCountEven('\"', expandedText.Substring(0, pos)))
                    expandedText = expandedText.Replace("[" + prefix + field + "]", newExpression);

                match = match.NextMatch();
            }
            return expandedText;
        }

        /// <summary>
        /// Gets a field name from expression
        /// </summary>
        /// <param name="expression">The expression to get the field name from</param>
        /// <returns>The field name if found, otherwise null</returns>
        public static string GetFieldNameFromExpression(string expression)
        {
            // Returns the Field group of the first pattern in FieldsPatterns that matches, so the
            // pattern order decides which result wins. Null means no pattern matched.
            foreach (var regularExpression in FieldsPatterns)
            {
                Match match = regularExpression.Match(expression);
                if (match.Success)
                {
                    return match.Groups["Field"].Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Flips a flag for each occurrence of c, starting from true, so zero occurrences give true
        /// and three give false.
        /// </summary>
        static bool CharCountEven(char c, string text)
        {
            bool ret = true;
            for (int pos = text.IndexOf(c); pos != -1; pos = text.IndexOf(c, pos + 1))
            {
                ret = !ret;
            }
            return ret;
        }

        /// <summary>
        /// Nothing happens when there is no report or when both names are equal (two nulls also
        /// count as equal). For each culture, the item's entries are re-keyed under the new name,
        /// and the old entries are not removed.
        /// </summary>
        internal static void CopyLocalizedValues(Report report, string oldItemName, string newItemName)
        {
            if (report == null || String.Equals(oldItemName, newItemName, StringComparison.InvariantCulture))
                return;

            foreach (KeyValuePair<string, LocalizationResource> culture in report.LocalizationResources)
            {
                LocalizationResource resource = culture.Value;
                // New entries are gathered into a separate dictionary first, so the resource is
                // not changed while GetResourcesByItemName's result is being enumerated.
                Dictionary<string, string> newResources = new Dictionary<string, string>();
                IEnumerable<KeyValuePair<string, string>> resources = resource.GetResourcesByItemName(oldItemName);
                foreach (KeyValuePair<string, string> oldResource in resources)
                {
                    string property = oldResource.Key;
                    int pos = property.IndexOf('.');
                    // Each key is expected to be the item name, then the first dot, then the
                    // property path. The text after that first dot is reused unchanged under
                    // newItemName through KeyFormat.
                    Debug.Assert(pos == oldItemName.Length);
                    string localizedProperty = property.Substring(pos + 1);
                    newResources.Add(string.Format(LocalizationResource.KeyFormat, newItemName, localizedProperty),
                        oldResource.Value);
                }
                foreach (KeyValuePair<string, string> newResource in newResources)
                {
                    resource.AddResourceValue(newResource.Key, newResource.Value);
                }
            }
        }

        /// <summary>
        /// Deletes report item, including the localized resources of nested  parent childs.
        /// </summary>
        /// <param name="designer">The designer containing the report item</param>
        /// <returns>True, if the delete operation is successfully</returns>
        public static bool DeleteReportItem(ReportComponentDesigner designer)
        {
            // Deletion needs a ReportItem component, a parent designer implementing
            // IReportItemCompositeDesigner, and a site on the item; otherwise an error is traced
            // and false is returned.
            if (designer == null)
                return false;
            var reportComponent = designer.Component as ReportItem;
            if (reportComponent == null || !(designer.Parent is IReportItemCompositeDesigner parentDesigner) || (reportComponent.Site == null))
            {
                Trace.TraceError("Invalid target for delete command");
                return false;
            }

            // Components are destroyed only after the parent designer has accepted the delete. A
            // refused delete leaves everything in place and returns false.
            bool result = parentDesigner.Delete(reportComponent);
            if (result)
            {
                DestroyRecursively(reportComponent.Site.GetService(typeof(IDesignerHost)) as IDesignerHost,
                    reportComponent);
            }

            return result;
        }

        /// <summary>
        /// Destroys an item and, when it is a container, every nested item. When no fixed-page
        /// designer is passed in, it is looked up from the item's report and then handed down the
        /// recursion.
        /// </summary>
        public static void DestroyRecursively(IDesignerHost host, ReportItem reportItem,
            FixedPageDesigner fplDesigner = null, bool removeLocalizedResources = true)
        {
            if (host == null || reportItem == null)
                return;

            fplDesigner = fplDesigner ?? GetFplDesigner(RomUtils.GetReportFromComponent(reportItem), host);
            // Localized resources are removed unless the caller opts out, or a fixed-page designer
            // exists with RemoveAllResources false.
            if (removeLocalizedResources && (fplDesigner == null || fplDesigner.RemoveAllResources))
                RemoveLocalizedResources(reportItem);

            // A container goes to the other overload, which destroys its children before the
            // container itself. The early return keeps the container from being destroyed twice.
            if (reportItem is IRdlContainer container)
            {
                DestroyRecursively(host, container, fplDesigner, removeLocalizedResources);
                return;
            }

            host.DestroyComponent(reportItem);
        }

        /// <summary>
        /// Children are destroyed depth-first, each through the item overload, and the container is
        /// destroyed last.
        /// </summary>
        public static void DestroyRecursively(IDesignerHost host, IRdlContainer container,
            FixedPageDesigner fplDesigner = null, bool removeLocalizedResources = true)
        {
            if (host == null || container == null)
                return;
            foreach (ReportItem reportItem in container.ReportItems)
            {
                DestroyRecursively(host, reportItem, fplDesigner, removeLocalizedResources);
            }
            host.DestroyComponent(container);
        }

        /// <summary>
        /// Changes site.Name in horrible way
        /// </summary>
        /// <param name="site">ISite to change name for</param>
        /// <param name="newName">value to set</param>
        public static void HackSiteName(ISite site, string newName)
        {
            // Renames a site through reflection. A null site, a null new name, a null current name
            // or no IDesignerHost service leaves everything unchanged.
            if (site == null || newName == null || site.Name == null)
                return;
            IDesignerHost host = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host == null)
                return;
            string oldName = site.Name;

            // GetMethod with only a name finds public members only. If the site's runtime type has
            // no public SetName, the name is not changed.
            MethodInfo setNameMethod = site.GetType().GetMethod("SetName");
            if (setNameMethod == null)
                return;
            setNameMethod.Invoke(site, new object[] { newName });

            // The host's "sites" table is keyed by name. If the field is missing or is not a
            // Hashtable, the site is renamed but the table keeps its old key.
            FieldInfo fieldInfo = host.GetType().GetField("sites", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (fieldInfo == null)
                return;
            if (!(fieldInfo.GetValue(host) is Hashtable sites))
                return;
            // The old key is removed before the new one is stored. The indexer overwrites any
            // entry already registered under newName.
            sites.Remove(oldName);
            sites[newName] = site;
        }

        /// <summary>
        /// Returns an empty string when the host or report is null, or when the report's designer
        /// is not a ReportDesigner.
        /// </summary>
        internal static string GetDesignPaperSizeName(IDesignerHost designerHost, Report report)
        {
            if (designerHost == null || report == null)
                return string.Empty;
            var reportDesigner = designerHost.GetDesigner(report) as ReportDesigner;
            if (reportDesigner != null)
                return reportDesigner.DesignPaperSizeName;
            return string.Empty;
        }

        /// <summary>
        /// Creates the report item given the type
        /// </summary>
        /// <param name="designerHost">The report designer to get the report from</param>        
        /// <param name="reportItemType">The type for the report item to be created</param>
        /// <returns>The created report item</returns>
        public static ReportItem CreateReportItem(IDesignerHost designerHost, Type reportItemType)
        {
            // The asserts fire only in debug builds. In release builds null arguments just return
            // null.
            Debug.Assert(designerHost != null);
            Debug.Assert(reportItemType != null);

            if (designerHost == null || reportItemType == null)
                return null;

            // Intrinsic types are created through the host, which also sites them. Other types are
            // wrapped in a CustomReportItem named by GetCustomItemTypeName.
            if (IsIntrinsicReportItem(reportItemType))
                return designerHost.CreateComponent(reportItemType) as ReportItem;

            CustomReportItem result = new CustomReportItem();
            result.Type = GetCustomItemTypeName(reportItemType);

            IEnumerable<KeyValuePair<string, ExpressionInfo>> defaultStyles =
                GetCustomItemStyleDefaults(reportItemType);
            if (defaultStyles != null)
            {
                Style style = result.Style;
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(style);
                // Default styles are applied by property name through TypeDescriptor. A name that
                // does not match a Style property is skipped.
                foreach (KeyValuePair<string, ExpressionInfo> defaultStyle in defaultStyles)
                {
                    PropertyDescriptor pd = properties[defaultStyle.Key];
                    if (pd != null)
                        pd.SetValue(style, defaultStyle.Value);
                }
            }
            // The custom item was built with new rather than by the host, so it has to be sited
            // here before it is returned.
            SiteReportComponent(designerHost, result);

            return result;
        }
    }
}
