/*
 * Static helpers used during report validation answer structural questions about the component
 * tree and record problems as ValidationEntry objects in a caller's list. Tree queries walk up
 * through Parent links or down through Components collections, and they stop at the first match.
 * Expression checks first run the expression's own Validate. For valid expressions they then
 * confirm that each referenced report item can be reached from the component on top of
 * validationContext.ComponentStack. Lists of page header and footer item names are built once per
 * report or section and cached in the context's ContextualInformation, so later lookups in the
 * same pass reuse them.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

    internal static class ContextualValidationTools
    {
        /// <summary>
        /// Walks from parent up through Parent links and returns true when some component's runtime
        /// type equals type exactly; a subclass of type does not match. A null parent returns
        /// false, while a null type throws.
        /// </summary>
        internal static bool IsHostInType(IReportComponent parent, Type type)
        {
            if (type == null) 
            {
                throw new ArgumentNullException("type");
            }
            if (parent == null)
            {
                return false;
            }
            if (parent.GetType() == type)
            {
                return true;
            }
            // Recursion ends at the root, whose Parent is null.
            return parent.Parent != null && IsHostInType(parent.Parent, type);
        }

        /// <summary>
        /// True when item itself or any ancestor is exactly a FixedPage.
        /// </summary>
        internal static bool IsInFplReport(IReportComponent item)
        {
            return IsHostInType(item, typeof(FixedPage));
        }

        /// <summary>
        /// Depth-first search of the container and every nested container for a Subreport, any
        /// DataRegion, or a CustomReportItem flagged as a data region. It returns on the first hit,
        /// and a null container yields false.
        /// </summary>
        internal static bool ContainsSubreportOrDataRegion(IReportComponentContainer container)
        {
            bool result;
            if (container != null)
            {
                foreach (IReportComponent component in container.Components)
                {
                    if (component is Subreport || component is DataRegion)
                    {
                        result = true;
                        return result;
                    }
                    if (IsCRIDataRegion(component))
                    {
                        result = true;
                        return result;
                    }
                    // Components that do not match but are themselves containers are searched
                    // recursively, so matches at any depth count.
                    IReportComponentContainer reportComponentContainer = component as IReportComponentContainer;
                    if (reportComponentContainer != null && ContainsSubreportOrDataRegion(reportComponentContainer))
                    {
                        result = true;
                        return result;
                    }
                }
            }
            result = false;
            return result;
        }
        /// <summary>
        /// Narrower than the subreport search. A DataRegion counts only when its DataSetName is
        /// null or empty, while an OverflowPlaceHolder or a data-region CustomReportItem always
        /// counts. Nested containers are searched recursively, and a null container yields false.
        /// </summary>
        internal static bool ContainsDataRegion(IReportComponentContainer container)
        {
            bool result;
            if (container != null)
            {
                foreach (IReportComponent component in container.Components)
                {
                    DataRegion dataRegion = component as DataRegion;
                    // A DataRegion with a dataset name such as "Orders" does not match here, but
                    // its children are still searched below.
                    if (dataRegion != null && string.IsNullOrEmpty(dataRegion.DataSetName))
                    {
                        result = true;
                        return result;
                    }
                    if (component is OverflowPlaceHolder)
                    {
                        result = true;
                        return result;
                    }
                    if (IsCRIDataRegion(component))
                    {
                        result = true;
                        return result;
                    }
                    IReportComponentContainer container2 = component as IReportComponentContainer;
                    if (container2 != null && ContainsDataRegion(container2))
                    {
                        result = true;
                        return result;
                    }
                }
            }
            result = false;
            return result;
        }

        /// <summary>
        /// True only for a CustomReportItem whose IsDataRegion is set; every other component
        /// returns false.
        /// </summary>
        private static bool IsCRIDataRegion(IReportComponent component)
        {
            if (component is CustomReportItem)
            {
                CustomReportItem customReportItem = component as CustomReportItem;
                return customReportItem.IsDataRegion;
            }
            return false;
        }

        /// <summary>
        /// True when any DataRegion at any depth has PageBreakAtStart or PageBreakAtEnd set; a null
        /// container yields false.
        /// </summary>
        internal static bool ContainsDataRegionPageBreaks(IReportComponentContainer container)
        {
            bool result;
            if (container != null)
            {
                foreach (IReportComponent component in container.Components)
                {
                    DataRegion dataRegion = component as DataRegion;
                    if (dataRegion != null)
                    {
                        if (dataRegion.PageBreakAtEnd || dataRegion.PageBreakAtStart)
                        {
                            result = true;
                            return result;
                        }
                    }
                    IReportComponentContainer container2 = component as IReportComponentContainer;
                    if (container2 != null && ContainsDataRegionPageBreaks(container2))
                    {
                        result = true;
                        return result;
                    }
                }
            }
            result = false;
            return result;
        }

        /// <summary>
        /// Returns the name of the first data region, in depth-first order, that starts a new
        /// section, or an empty string when none does. The container must be non-null, while a null
        /// Components collection yields an empty string.
        /// </summary>
        internal static string ContainsDataRegionWithNewSection(IReportComponentContainer container)
        {
            string text = string.Empty;
            if (container.Components == null)
            {
                return string.Empty;
            }
            foreach (object obj in container.Components)
            {
                text = ReportComponentHasNewSection((IReportComponent)obj);
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
            }
            return text;
        }

        /// <summary>
        /// Same search as the container overload, started from a ReportItemCollection; a null
        /// collection yields an empty string.
        /// </summary>
        internal static string ContainsDataRegionWithNewSection(ReportItemCollection items)
        {
            string text = string.Empty;
            if (items == null)
            {
                return string.Empty;
            }
            foreach (object obj in items)
            {
                text = ReportComponentHasNewSection((IReportComponent)obj);
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
            }
            return text;
        }

        /// <summary>
        /// Checks one component in this order: a DataRegion with NewSection, then a data-region
        /// CustomReportItem whose XML declares NewSection, then the component's own children. The
        /// result is the matching name or an empty string.
        /// </summary>
        private static string ReportComponentHasNewSection(IReportComponent component)
        {
            string result = string.Empty;
            if (component is DataRegion)
            {
                DataRegion dataRegion = component as DataRegion;
                if (dataRegion.NewSection)
                {
                    result = dataRegion.Name;
                    return result;
                }
            }
            if (IsCRIDataRegion(component))
            {
                CustomReportItem customReportItem = component as CustomReportItem;
                if (customReportItem != null && CRIHasNewSection(customReportItem))
                { 
                    result = customReportItem.Name;
                    return result;
                }
            }
            // Containers are searched through the container overload, which calls back here for
            // each child, giving the depth-first order.
            IReportComponentContainer reportComponentContainer = (component as IReportComponentContainer);
            if (reportComponentContainer != null)
            {
                result = ContainsDataRegionWithNewSection(reportComponentContainer);
                if (string.IsNullOrEmpty(result))
                {
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Parses the item's InnerXml and reports whether the root element has a child element
        /// named NewSection; only its presence is checked, not its value. Empty XML, a missing
        /// root, or XML that fails to parse all give false, because the XmlException is swallowed.
        /// </summary>
        internal static bool CRIHasNewSection(CustomReportItem cri)
        {
            if (!string.IsNullOrEmpty(cri.InnerXml))
            {
                XmlDocument xmlDocument = new XmlDocument();
                try
                {
                    xmlDocument.LoadXml(cri.InnerXml);
                    if (xmlDocument.DocumentElement != null && xmlDocument.DocumentElement["NewSection"] != null)
                    {
                        return true;
                    }
                }
                catch (XmlException)
                {
                }
            }
            return false;
        }
        /// <summary>
        /// Reports whether controlName is among the item names in the page header or footer of
        /// container's report section or, when there is no section, of the whole report. The lookup
        /// uses StringCollection.Contains, which is case-sensitive. All three arguments must be
        /// non-null.
        /// </summary>
        internal static bool IsControlInPageHeaderOrFooter(IReportComponentContainer container, ValidationContext context, string controlName)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (controlName == null)
            {
                throw new ArgumentNullException("controlName");
            }
            ReportSection reportSectionFromComponent = RomUtils.GetReportSectionFromComponent(container);
            StringCollection stringCollection = null;
            if (reportSectionFromComponent != null)
            {
                // Each section has its own cache key, so section "Section1" uses
                // "Section1PageHeaderFooterControlNames" and sections with different headers do
                // not share lists.
                string key = reportSectionFromComponent.Name + "PageHeaderFooterControlNames";
                // The list is built only on the first query for this key and is then reused from
                // the context for the rest of the pass.
                if (!context.ContextualInformation.Contains(key))
                {
                    BuildPageHeaderFooterControlList(reportSectionFromComponent, context);
                }
                stringCollection = (context.ContextualInformation[key] as StringCollection);
            }
            else
            {
                if (!context.ContextualInformation.Contains("PageHeaderFooterControlNames"))
                {
                    // The report-level builder throws ArgumentNullException if the container has
                    // no owning report.
                    BuildPageHeaderFooterControlList(RomUtils.GetReportFromComponent(container), context);
                }
                stringCollection = (context.ContextualInformation["PageHeaderFooterControlNames"] as StringCollection);
            }
            return stringCollection != null && stringCollection.Contains(controlName);
        }
        /// <summary>
        /// Convenience overload that uses Warning severity and allows page-level expressions.
        /// </summary>
        internal static void CheckIfExpressionIsBad(ExpressionInfo expression, IList entries, ValidationContext validationContext, string resourceKey, object[] resourceArgs, object owner)
        {
            CheckIfExpressionIsBad(expression, entries, validationContext, resourceKey, resourceArgs, Severity.Warning, owner, true);
        }

        /// <summary>
        /// Convenience overload that uses Warning severity.
        /// </summary>
        internal static void CheckIfExpressionIsBad(ExpressionInfo expression, IList entries, ValidationContext validationContext, string resourceKey, object[] resourceArgs, object owner, bool allowPageExpressions)
        {
            CheckIfExpressionIsBad(expression, entries, validationContext, resourceKey, resourceArgs, Severity.Warning, owner, allowPageExpressions);
        }

        /// <summary>
        /// Adds to entries one entry per syntax error or, for a valid expression, errors for
        /// out-of-scope report item references. Null or empty-string expressions add nothing. When
        /// allowPageExpressions is false and the expression is page-level, an extra Error is added,
        /// but only if resourceArgs has at least three elements. entries must be non-null.
        /// </summary>
        internal static void CheckIfExpressionIsBad(ExpressionInfo expression, IList entries, ValidationContext validationContext, string resourceKey, object[] resourceArgs, Severity severity, object owner, bool allowPageExpressions)
        {
            if (entries == null)
            {
                throw new ArgumentNullException("entries");
            }
            if (expression != null && !expression.IsEmptyString)
            {
                ValidationResults validationResults = expression.Validate();
                if (!validationResults.IsValid)
                {
                    // resourceKey names a format string in the assembly resources, and
                    // resourceArgs fills its placeholders.
                    string message = Resources.ResourceManager.GetString(resourceKey);
                    message = string.Format(message, resourceArgs);
                    foreach (ValidationResults.ErrorInformation errorInformation in validationResults.ErrorDetails)
                    {
                        // Cuts the offending text out of the error span; for example, start 2 and
                        // finish 7 take Substring(2, 5).
                        string text = expression.Expression.Substring((int)errorInformation.ErrorSpan.Start.Index, (int)errorInformation.ErrorSpan.Finish.Index - (int)errorInformation.ErrorSpan.Start.Index);
                        // The text is the formatted resource message, then the offending fragment
                        // in parentheses, then the parser's message. The same text is also wrapped
                        // in an InvalidOperationException.
                        entries.Add(new ValidationEntry(severity, message + " ( " + text + "): " + errorInformation.ErrorMessage, new InvalidOperationException(message + " ( " + text + "): " + errorInformation.ErrorMessage), owner));
                    }
                }
                else
                {
                    // Scope checks run only on expressions that parsed cleanly.
                    ValidateReportItemReferences(validationContext, expression, entries);
                }
                // The page-number error is owned by the component on top of the stack, not by the
                // owner argument.
                IReportComponent reportComponent = validationContext.ComponentStack.Current;
                if (reportComponent != null && !allowPageExpressions && expression.IsPageLevelExpression())
                {
                    if (resourceArgs != null && resourceArgs.Length >= 3)
                    {
                        // The message arguments are reordered: resourceArgs[1], then the current
                        // component's type name, then resourceArgs[0].
                        ValidationReportException ex = ValidationReportException.InvalidUsingPageNumberReference(new object[]
                        {
                            resourceArgs[1],
                            reportComponent.GetType().Name,
                            resourceArgs[0]
                        });
                        entries.Add(new ValidationEntry(Severity.Error, ex.Message, ex, reportComponent));
                    }
                }
            }
        }
        /// <summary>
        /// For each report item name the expression references, decides whether that item is
        /// reachable from the current component and adds an Error entry when it is not. Header,
        /// footer and body come from the current component's report section when there is one, and
        /// otherwise from the report.
        /// </summary>
        private static void ValidateReportItemReferences(ValidationContext validationContext, ExpressionInfo expression, IList validationEntries)
        {
            string[] referencedReportItems = expression.GetReferencedReportItems();
            if (referencedReportItems.Length <= 0)
            {
                return;
            }
            IReportComponent current = validationContext.ComponentStack.Current;
            IReportComponent parentSection = RomUtils.GetParentSection(current);
            Report reportFromComponent = RomUtils.GetReportFromComponent(current);
            ReportSection reportSectionFromComponent = RomUtils.GetReportSectionFromComponent(current);
            PageHeaderFooter pageHeader = (reportSectionFromComponent != null) ? reportSectionFromComponent.Page.PageHeader : (reportFromComponent != null ? reportFromComponent.PageHeader : null);
            PageHeaderFooter pageFooter = (reportSectionFromComponent != null) ? reportSectionFromComponent.Page.PageFooter : (reportFromComponent != null ? reportFromComponent.PageFooter : null);
            Body body = (reportSectionFromComponent != null) ? reportSectionFromComponent.Body : (reportFromComponent != null ? reportFromComponent.Body : null);
            string[] array = referencedReportItems;
            bool reportItemInScope;
            foreach (string soughtReportItem in array)
            {
                // With no current component, every reference is reported as out of scope.
                if (current == null)
                {
                    addException(null, soughtReportItem, Resources.ReportItemExpressionReferenceMustBeInScope, ValidationReportException.ErrorCodes.ReportItemExpressionReferenceMustBeInScope, validationEntries);
                }
                else
                {
                    if (parentSection == null)
                    {
                        reportItemInScope = false;
                    }
                    else if (parentSection is PageHeaderFooter || current is PageHeaderFooter)
                    {
                        if (parentSection == pageHeader)
                        {
                            reportItemInScope = (pageFooter != null && RomUtils.FindReportItemRecursively(pageFooter.ReportItems, soughtReportItem) != null);
                        }
                        else if (parentSection == pageFooter)
                        {
                            reportItemInScope = (pageHeader != null && RomUtils.FindReportItemRecursively(pageHeader.ReportItems, soughtReportItem) != null);
                        }
                        else
                        {
                            // A page section that is neither this section's header nor its footer
                            // is treated as in scope.
                            reportItemInScope = true;
                        }
                        if (!reportItemInScope && body != null)
                        {
                            reportItemInScope = (RomUtils.FindReportItemRecursively(body.ReportItems, soughtReportItem) != null);
                        }
                    }
                    else
                    {
                        // Outside page sections, an expression that mixes a report item reference
                        // with field, dataset or data source references is reported once per
                        // referenced item, and the scope search is skipped.
                        if (expression.ReferencesFields() || expression.ReferencesDataSets() || expression.ReferencesDataSource())
                        {
                            addException(current, soughtReportItem, Resources.ReportItemExpressionReferenceShouldNotContainOtherReferences, ValidationReportException.ErrorCodes.ReportItemExpressionReferenceShouldNotContainOtherReferences, validationEntries);
                            continue;
                        }
                        // Otherwise the item must be found in the current scope chain or anywhere
                        // in the body.
                        reportItemInScope = (FindReportItemInScopeOrParent(current, soughtReportItem) != null || (body != null && RomUtils.FindReportItemRecursively(body.ReportItems, soughtReportItem) != null));
                    }
                    if (!reportItemInScope)
                    {
                        addException(current, soughtReportItem, Resources.ReportItemExpressionReferenceMustBeInScope, ValidationReportException.ErrorCodes.ReportItemExpressionReferenceMustBeInScope, validationEntries);
                    }
                }
            }
        }
        /// <summary>
        /// Produces the name put into scope error messages: a report item's Name, fixed labels for
        /// body, page section and report, the type name for anything else, and "?" for null.
        /// </summary>
        private static string GetComponentName(IReportComponent referencingItem)
        {
            string result;
            if (referencingItem is ReportItem)
            {
                result = ((ReportItem)referencingItem).Name;
            }
            else if (referencingItem is Body)
            {
                result = "Body";
            }
            else if (referencingItem is PageHeaderFooter)
            {
                result = "Page Section";
            }
            else if (referencingItem is Report)
            {
                result = "Report";
            }
            else
            {
                result = ((referencingItem != null) ? referencingItem.GetType().Name : "?");
            }
            return result;
        }
        /// <summary>
        /// Searches each enclosing scope's ReportItemsInScope from the nearest outward. It then
        /// falls back to all items reachable in the body of the section or report, and returns null
        /// when nothing matches.
        /// </summary>
        private static ReportItem FindReportItemInScopeOrParent(IReportComponent currentReportItemOrSection, string soughtReportItem)
        {
            for (IScopeDefinition parentScope = FindScopeForReportItem(currentReportItemOrSection); parentScope != null; parentScope = parentScope.ParentScope)
            {
                ReportItem reportItem = FindReportItem(soughtReportItem, parentScope.ReportItemsInScope);
                if (reportItem != null)
                {
                    return reportItem;
                }
            }
            Report reportFromComponent = RomUtils.GetReportFromComponent(currentReportItemOrSection);
            ReportSection reportSectionFromComponent = RomUtils.GetReportSectionFromComponent(currentReportItemOrSection);
            Body body = (reportSectionFromComponent != null) ? reportSectionFromComponent.Body : reportFromComponent.Body;
            if (reportFromComponent == null || body == null)
            {
                return null;
            }
            return FindItemInScope(body.ReportItems, soughtReportItem);
        }
        /// <summary>
        /// Names are compared ignoring case under invariant culture, so "textbox1" finds
        /// "TextBox1". The first match in RomUtils enumeration order wins.
        /// </summary>
        private static ReportItem FindItemInScope(IEnumerable reportComponents, string soughtReportItemName)
        {
            foreach (IReportComponent value in RomUtils.GetReportItemsFromScopeRecursively(reportComponents))
            {
                ReportItem reportItem = value as ReportItem;
                if (reportItem != null && string.Compare(reportItem.Name, soughtReportItemName, true, CultureInfo.InvariantCulture) == 0)
                {
                    return reportItem;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first item whose name matches soughtReportItem ignoring case under invariant
        /// culture, or null. Every element of the collection is cast to ReportItem.
        /// </summary>
        internal static ReportItem FindReportItem(string soughtReportItem, IEnumerable reportItemsCollectionToSearch)
        {
            foreach (ReportItem reportItem in reportItemsCollectionToSearch)
            {
                if (string.Compare(soughtReportItem, reportItem.Name, true, CultureInfo.InvariantCulture) == 0)
                {
                    return reportItem;
                }
            }
            return null;
        }
        /// <summary>
        /// Starts at the component itself and climbs Parent links to the nearest component
        /// implementing IScopeDefinition; returns null when there is none.
        /// </summary>
        private static IScopeDefinition FindScopeForReportItem(IReportComponent componentOrReportItem)
        {
            for (IReportComponent reportComponent = componentOrReportItem; reportComponent != null; reportComponent = reportComponent.Parent)
            {
                if (reportComponent is IScopeDefinition)
                {
                    return (IScopeDefinition)reportComponent;
                }
            }
            return null;
        }
        /// <summary>
        /// Shared error reporter. It formats errorMessage with the component name as {0} and the
        /// referenced item as {1}, and stores both in the exception's Data under "componentName"
        /// and "referencedReportItem". It then adds an Error entry owned by the component.
        /// </summary>
        private static Action<IReportComponent, string, string, ValidationReportException.ErrorCodes, IList> addException = delegate(IReportComponent component, string referencedReportItem, string errorMessage, ValidationReportException.ErrorCodes code, IList validationEntries)
        {
            string componentName = GetComponentName(component);
            string message = string.Format(errorMessage, componentName, referencedReportItem);
            ValidationReportException validationReportException = new ValidationReportException(code, message);
            validationReportException.Data["componentName"] = componentName;
            validationReportException.Data["referencedReportItem"] = referencedReportItem;
            validationEntries.Add(new ValidationEntry(Severity.Error, validationReportException.Message, validationReportException, component));
        };
        /// <summary>
        /// Collects item names from the report's footer and then its header into one list and
        /// stores it under the report-level key. Callers check for the key first, so each list is
        /// built once.
        /// </summary>
        private static void BuildPageHeaderFooterControlList(Report report, ValidationContext context)
        {
            if (report == null)
            {
                throw new ArgumentNullException("report");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            StringCollection stringCollection = new StringCollection();
            if (report.PageFooter != null && report.PageFooter.ReportItems.Count > 0)
            {
                GetContainedReportItemNames(report.PageFooter, stringCollection);
            }
            if (report.PageHeader != null && report.PageHeader.ReportItems.Count > 0)
            {
                GetContainedReportItemNames(report.PageHeader, stringCollection);
            }
            context.ContextualInformation.Add("PageHeaderFooterControlNames", stringCollection);
        }
        /// <summary>
        /// Section counterpart with the same footer-then-header order, stored under the section
        /// name followed by "PageHeaderFooterControlNames".
        /// </summary>
        private static void BuildPageHeaderFooterControlList(ReportSection reportSection, ValidationContext context)
        {
            if (reportSection == null)
            {
                throw new ArgumentNullException("reportSection");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            StringCollection stringCollection = new StringCollection();
            if (reportSection.Page.PageFooter != null && reportSection.Page.PageFooter.ReportItems.Count > 0)
            {
                GetContainedReportItemNames(reportSection.Page.PageFooter, stringCollection);
            }
            if (reportSection.Page.PageHeader != null && reportSection.Page.PageHeader.ReportItems.Count > 0)
            {
                GetContainedReportItemNames(reportSection.Page.PageHeader, stringCollection);
            }
            context.ContextualInformation.Add(reportSection.Name + "PageHeaderFooterControlNames", stringCollection);
        }
        /// <summary>
        /// Adds the container's own name if it is a report item, then the names of all descendant
        /// report items, depth-first. Both arguments must be non-null.
        /// </summary>
        private static void GetContainedReportItemNames(IReportComponentContainer container, StringCollection names)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            if (names == null)
            {
                throw new ArgumentNullException("names");
            }
            ReportItem reportItem = container as ReportItem;
            if (reportItem != null)
            {
                names.Add(reportItem.Name);
            }
            foreach (IReportComponent component in container.Components)
            {
                reportItem = (component as ReportItem);
                if (reportItem != null)
                {
                    names.Add(reportItem.Name);
                }
                IReportComponentContainer container2 = component as IReportComponentContainer;
                if (container2 != null)
                {
                    GetContainedReportItemNames(container2, names);
                }
            }
        }
        /// <summary>
        /// Accepts a non-empty string that starts with a letter and contains only letters, digits
        /// and underscores, as judged by char.IsLetterOrDigit, which also counts non-ASCII letters.
        /// For example, "Total_1" passes, while "1Total", "_Total" and "Total-1" fail.
        /// </summary>
        public static bool IsValidCLRIdentifier(string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
            {
                return false;
            }
            if (char.IsDigit(identifier, 0) || identifier[0] == '_')
            {
                return false;
            }
            for (int i = 0; i < identifier.Length; i++)
            {
                if (!char.IsLetterOrDigit(identifier, i) && identifier[i] != '_')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
