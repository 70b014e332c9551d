/*
 * Static helpers used during report validation. They answer where a component sits in the report
 * tree and what it contains, and they validate expressions. Tree queries either walk upward
 * through Parent links or go depth-first down through Components, and they stop at the first
 * match. Expression checks report syntax errors first. For valid expressions they then check that
 * every referenced report item name can be resolved from the current component, which is the top
 * of the context's component stack. The page header and footer item names are computed once per
 * ValidationContext and cached in its ContextualInformation.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using System.Xml;

using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

using System.Linq;
using GrapeCity.BI.Data.Implementation.ExpressionsIntegration;

namespace GrapeCity.QuaveRen.PageReportModel
{
	internal static class ContextualValidationTools
	{
		/// <summary>
		/// Key of the ContextualInformation entry that holds the StringCollection of page header
		/// and footer item names; IsControlInPageHeaderOrFooter fills it on first use.
		/// </summary>
		private const string PageHeaderFooterControlNamesKey = "PageHeaderFooterControlNames";

		/// <summary>
		/// Walks from parent up through its Parent links, with parent itself included. Returns true
		/// at the first component whose runtime type equals type exactly, so a subclass does not
		/// match. A null parent gives false and a null type throws.
		/// </summary>
		internal static bool IsHostInType(IReportComponent parent, Type type)
		{
			if (type == null) throw new ArgumentNullException("type");
			if (parent == null) return false;
			if (parent.GetType() == type) return true;
			IReportComponent itemContainer = parent.Parent;
			if (itemContainer != null)
				return IsHostInType(itemContainer, type);
			return false;
		}

		/// <summary>
		/// True when the item or one of its ancestors is exactly a FixedPage.
		/// </summary>
		internal static bool IsInFplReport(IReportComponent item)
		{
			return IsHostInType(item, typeof (FixedPage));
		}

		/// <summary>
		/// Depth-first search that stops at the first Subreport, DataRegion or custom report item
		/// flagged as a data region, and recurses into nested containers. A null container gives
		/// false.
		/// </summary>
		internal static bool ContainsSubreportOrDataRegion(IReportComponentContainer container)
		{
			if (container == null) return false;
			foreach (IReportComponent component in container.Components)
			{
				if (component is Subreport || component is DataRegion)
					return true;
				if (IsCRIDataRegion(component))
					return true;
				IReportComponentContainer itemContainer = component as IReportComponentContainer;
				if (itemContainer != null && ContainsSubreportOrDataRegion(itemContainer)) return true;
			}
			return false;
		}

		/// <summary>
		/// Only a CustomReportItem with IsDataRegion set counts; any other component gives false.
		/// </summary>
		private static bool IsCRIDataRegion(IReportComponent component)
		{
			if (component is CustomReportItem)
			{
				CustomReportItem cri = component as CustomReportItem;
				if (cri.IsDataRegion)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Same walk as ContainsSubreportOrDataRegion, except that an OverflowPlaceHolder counts as
		/// a hit and a Subreport does not.
		/// </summary>
		internal static bool ContainsDataRegion(IReportComponentContainer container)
		{
			if (container == null) return false;
			foreach (IReportComponent component in container.Components)
			{
				if (component is DataRegion || component is OverflowPlaceHolder)
					return true;
				if (IsCRIDataRegion(component))
					return true;
				IReportComponentContainer itemContainer = component as IReportComponentContainer;
				if (itemContainer != null && ContainsDataRegion(itemContainer)) return true;
			}
			return false;
		}

		/// <summary>
		/// Looks only for DataRegion instances with PageBreakAtStart or PageBreakAtEnd set; custom
		/// report items are not tested here. A data region without breaks is still searched when it
		/// is itself a container.
		/// </summary>
		internal static bool ContainsDataRegionPageBreaks(IReportComponentContainer container)
		{
			if (container == null) return false;
			foreach (IReportComponent component in container.Components)
			{
				DataRegion dataRegion = component as DataRegion;
				if (dataRegion != null)
					if (dataRegion.PageBreakAtEnd || dataRegion.PageBreakAtStart)
						return true;

				IReportComponentContainer itemContainer = component as IReportComponentContainer;
				if (itemContainer != null && ContainsDataRegionPageBreaks(itemContainer))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the name of the first component, in depth-first order, that
		/// ReportComponentHasNewSection flags. Returns an empty string when none is found or
		/// Components is null. The container itself must be non-null, since Components is read
		/// before any check.
		/// </summary>
		internal static string ContainsDataRegionWithNewSection(IReportComponentContainer container)
		{
			string regionName = String.Empty;
			if (container.Components == null) return String.Empty;
			foreach (IReportComponent component in container.Components)
			{
				regionName = ReportComponentHasNewSection(component);
				if (!String.IsNullOrEmpty(regionName))
				{
					return regionName;
				}
			}
			return regionName;
		}

		/// <summary>
		/// Same search over a ReportItemCollection; a null collection gives an empty string.
		/// </summary>
		internal static string ContainsDataRegionWithNewSection(ReportItemCollection items)
		{
			string regionName = String.Empty;
			if (items == null) return String.Empty;
			foreach (IReportComponent component in items)
			{
				regionName = ReportComponentHasNewSection(component);
				if (!String.IsNullOrEmpty(regionName))
				{
					return regionName;
				}
			}
			return regionName;
		}

		/// <summary>
		/// A DataRegion with NewSection set returns its own name, and a data-region custom report
		/// item carrying a NewSection element returns its name. Otherwise any nested container is
		/// searched. Example: a container holding a DataRegion named Table1 with NewSection true
		/// yields "Table1".
		/// </summary>
		private static string ReportComponentHasNewSection(IReportComponent component)
		{
			string regionName = String.Empty;
			if (component is DataRegion)
			{
				DataRegion region = component as DataRegion;
				if (region.NewSection)
					return region.Name;
			}

			if (IsCRIDataRegion(component))
			{
				CustomReportItem cri = component as CustomReportItem;
				if (cri != null && CRIHasNewSection(cri))
					return cri.Name;
			}

			IReportComponentContainer itemContainer = component as IReportComponentContainer;
			if (itemContainer != null)
			{
				regionName = ContainsDataRegionWithNewSection(itemContainer);
				if (!String.IsNullOrEmpty(regionName))
				{
					return regionName;
				}
			}
			return regionName;
		}

		/// <summary>
		/// Parses InnerXml and returns true when the root element has a direct child element named
		/// NewSection, whatever that element holds; empty InnerXml gives false.
		/// </summary>
		internal static bool CRIHasNewSection(CustomReportItem cri)
		{
			if (!String.IsNullOrEmpty(cri.InnerXml))
			{
				XmlDocument control = new XmlDocument();
				// A null resolver stops LoadXml from fetching external DTDs or entities named in
				// the markup.
				control.XmlResolver = null;
				try
				{
					control.LoadXml(cri.InnerXml);
					if (control.DocumentElement != null
						&& control.DocumentElement["NewSection"] != null)
						return true;
				}
				catch (XmlException e)
				{
					//we are unable to parse InnerXml so assume nothing is wrong with report definition
					//and HasNewSection=false
					DiagContext.Validation.TraceWarning(("The configuration of CRI is invalid : " + e.Message));
				}
			}
			return false;
		}

		/// <summary>
		/// Builds the name list on the first call for a given context and reuses it afterwards, so
		/// later header or footer changes in the same run are not seen. The lookup is an exact,
		/// case-sensitive match.
		/// </summary>
		internal static bool IsControlInPageHeaderOrFooter(IReportComponentContainer container, ValidationContext context, string controlName)
		{
			if (container == null) throw new ArgumentNullException("container");
			if (context == null) throw new ArgumentNullException("context");
			if (controlName == null) throw new ArgumentNullException("controlName");

			if (!context.ContextualInformation.Contains(PageHeaderFooterControlNamesKey))
			{
				// If the container is not inside a Report, report is null and the build below
				// throws ArgumentNullException.
				Report report = RomUtils.GetReportFromComponent(container);
				BuildPageHeaderFooterControlList(report, context);
			}
			StringCollection names = context.ContextualInformation[PageHeaderFooterControlNamesKey] as StringCollection;
			if (names == null) return false;
			return names.Contains(controlName);
		}

		/// <summary>
		/// Reports syntax problems as warnings and permits page-level expressions.
		/// </summary>
		internal static void CheckIfExpressionIsBad(ExpressionInfo expression, IList entries, ValidationContext validationContext, ReportsCore.AssemblyResources.DdrResources.ResourceKey resourceKey, object[] resourceArgs, object owner)
		{
			CheckIfExpressionIsBad(expression, entries, validationContext, resourceKey, resourceArgs, Severity.Warning, owner, true);
		}

		/// <summary>
		/// Reports syntax problems as warnings and leaves the page-expression choice to the caller.
		/// </summary>
		internal static void CheckIfExpressionIsBad(ExpressionInfo expression, IList entries, ValidationContext validationContext, ReportsCore.AssemblyResources.DdrResources.ResourceKey resourceKey, object[] resourceArgs, object owner, bool allowPageExpressions)
		{
			CheckIfExpressionIsBad(expression, entries, validationContext, resourceKey, resourceArgs, Severity.Warning, owner, allowPageExpressions);
		}

		/// <summary>
		/// Adds one entry per syntax error at the given severity, and resolves report item
		/// references only for syntactically valid expressions. Independently of validity, a
		/// page-level expression gets an Error when allowPageExpressions is false and a component
		/// is on the stack. Null or empty-string expressions add nothing.
		/// </summary>
		internal static void CheckIfExpressionIsBad(ExpressionInfo expression, IList entries, ValidationContext validationContext, ReportsCore.AssemblyResources.DdrResources.ResourceKey resourceKey, object[] resourceArgs, Severity severity, object owner, bool allowPageExpressions)
		{
			if (entries == null) throw new ArgumentNullException("entries");
			if (expression == null || expression.IsEmptyString) return;

			ValidationResults validationResults = expression.Validate();
			if (!validationResults.IsValid)
			{
				ReportsCore.AssemblyResources.DdrResources.ResourceKey resource = resourceKey;
				string message = DdrResources.GetString(resource, resourceArgs);
				foreach (ValidationResults.ErrorInformation error in validationResults.ErrorDetails)
				{
					// Each error's span is cut out of the expression text: a span from index 5 to
					// 9 takes four characters from index 5, giving "message ( text): error".
					string expressionText = expression.Expression.Substring(error.ErrorSpan.Start.Index, (error.ErrorSpan.Finish.Index - error.ErrorSpan.Start.Index));
					entries.Add(new ValidationEntry(severity, message + " ( " + expressionText + "): " + error.ErrorMessage, new InvalidOperationException(message + " ( " + expressionText + "): " + error.ErrorMessage), owner));
				}
			}
			else
			{
				ValidateReportItemReferences(validationContext, expression, entries);
			}
			IReportComponent item = validationContext.ComponentStack.Current;
			if (item != null && !allowPageExpressions && ExpressionHelperReports.IsPageLevelExpression(expression))
			{
				ReportsCore.AssemblyResources.DdrResources.ResourceKey resource = DdrResources.ResourceKey.InvalidPageExpressionValue;
				// resourceArgs[0] and resourceArgs[1] fill the page-expression message together
				// with the current item's type name; with fewer than three args no entry is added.
				DiagContext.Validation.Assert(resourceArgs != null && resourceArgs.Length == 3, "invalid resource args specified");
				if (resourceArgs == null || resourceArgs.Length < 3) return;
				string message = DdrResources.GetString(resource, resourceArgs[1], item.GetType().Name, resourceArgs[0]);
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), item));
			}
		}

		/// <summary>
		/// For each report item name the expression references, decides from where the current
		/// component sits whether the name resolves, and adds an Error entry for each name that
		/// does not. With no current component, every reference is reported with "?" as the
		/// referencing name.
		/// </summary>
		private static void ValidateReportItemReferences(ValidationContext validationContext, ExpressionInfo expression, IList validationEntries)
		{
			var expressionReferences = ExpressionHelperReports.GetExpressionReferences(expression, ExpressionReferenceType.ReportItems);
			if (expressionReferences.Length == 0) return;
			IReportComponent currentReportItemOrSection = validationContext.ComponentStack.Current;
			var parentSection = RomUtils.GetParentSection(currentReportItemOrSection);
			Report report = RomUtils.GetReportFromComponent(currentReportItemOrSection);
			foreach (string reportItemNameReference in expressionReferences)
			{
				if (currentReportItemOrSection == null)
				{
					ReportInvalidReportItemReferenceError(reportItemNameReference, null, validationEntries);
					continue;
				}

				bool hasItemReferences;
				// Without a parent section nothing can be resolved, so the reference is reported.
				if (parentSection == null)
				{
					hasItemReferences = false;
				}
				else if (parentSection is PageHeaderFooter || currentReportItemOrSection is PageHeaderFooter)
				{
					// A page header may point to items in the page footer and a footer to items in
					// the header; either may also point to body items.
					if (ReferenceEquals(parentSection, report.PageHeader))
					{
						hasItemReferences = report.PageFooter != null && RomUtils.FindReportItemRecursively(report.PageFooter.ReportItems, reportItemNameReference) != null;
					}
					else if (ReferenceEquals(parentSection, report.PageFooter))
					{
						hasItemReferences = report.PageHeader != null && RomUtils.FindReportItemRecursively(report.PageHeader.ReportItems, reportItemNameReference) != null;
					}
					else
					{
						// An unrecognized page section is flagged to diagnostics, but the
						// reference counts as resolved and no entry is added.
						DiagContext.ReportObjectModel.Fail("Unexpected parent section");
						hasItemReferences = true;
					}
					if (!hasItemReferences && (report.Body != null))
						hasItemReferences = (RomUtils.FindReportItemRecursively(report.Body.ReportItems, reportItemNameReference) != null);
				}
				else
				{
					// In the body, an expression naming report items must not also reference
					// fields, data sets or data sources; that case gets its own error and skips
					// the name lookup.
					if (ExpressionHelper.GetReferencedFields(expression).Length > 0
						|| ExpressionHelperReports.GetExpressionReferences(expression, ExpressionReferenceType.DataSet).Length > 0
						|| ExpressionHelperReports.GetExpressionReferences(expression, ExpressionReferenceType.DataSource).Length > 0)
					{
						ReportInvalidReportItemReferenceError(reportItemNameReference, currentReportItemOrSection, validationEntries,
																DdrResources.ResourceKey.ReportItemExpressionReferenceShouldNotContainOtherReferences);
						continue;
					}

					// Resolves through the enclosing scopes first, then anywhere in the body.
					hasItemReferences = FindReportItemInScopeOrParent(currentReportItemOrSection, reportItemNameReference) != null ||
						(report.Body != null && RomUtils.FindReportItemRecursively(report.Body.ReportItems, reportItemNameReference) != null);
				}

				if (!hasItemReferences)
					ReportInvalidReportItemReferenceError(reportItemNameReference, currentReportItemOrSection, validationEntries);
			}
		}

		/// <summary>
		/// Reports an unresolved reference with the must-be-in-scope message.
		/// </summary>
		private static void ReportInvalidReportItemReferenceError(string referencedReportItem, IReportComponent referencingItem, IList validationEntries)
		{
			ReportInvalidReportItemReferenceError(referencedReportItem, referencingItem, validationEntries,
													DdrResources.ResourceKey.ReportItemExpressionReferenceMustBeInScope);
		}

		/// <summary>
		/// Picks a display name: a report item's Name, a fixed label for Body, page sections or
		/// Report, else the type name, or "?" when null.
		/// </summary>
		private static void ReportInvalidReportItemReferenceError(string referencedReportItem, IReportComponent referencingItem, IList validationEntries, DdrResources.ResourceKey errorMessage)
		{
			string referencingItemName;
			if (referencingItem is ReportItem)
				referencingItemName = ((ReportItem)referencingItem).Name;
			else if (referencingItem is Body)
				referencingItemName = "Body";
			else if (referencingItem is PageHeaderFooter)
				referencingItemName = "Page Section";
			else if (referencingItem is Report)
				referencingItemName = "Report";
			else referencingItemName = referencingItem != null ? referencingItem.GetType().Name : "?";
			string messageText = DdrResources.GetString(errorMessage, referencingItemName,
															referencedReportItem);

			validationEntries.Add(new ValidationEntry(Severity.Error, messageText, referencingItem));
		}

		/// <summary>
		/// Starts at the nearest enclosing IScopeDefinition and checks only the items that scope
		/// lists directly, then moves to each ParentScope in turn. If no scope has the name, the
		/// body's items are searched. Null when nothing matches or the report or body is missing.
		/// </summary>
		private static ReportItem FindReportItemInScopeOrParent(IReportComponent currentReportItemOrSection, string soughtReportItem)
		{
			IScopeDefinition scopeDefinition = FindScopeForReportItem(currentReportItemOrSection);
			while (scopeDefinition != null)
			{
				var foundItem = FindReportItem(soughtReportItem, scopeDefinition.ReportItemsInScope);
				if (foundItem != null)
					return foundItem;
				scopeDefinition = scopeDefinition.ParentScope;
			}
			Report report = RomUtils.GetReportFromComponent(currentReportItemOrSection);
			return report == null || report.Body == null ? null : FindItemInScope(report.Body.ReportItems, soughtReportItem);
		}

		/// <summary>
		/// Comparison ignores case under the invariant culture, so "textbox1" matches an item named
		/// "TextBox1".
		/// </summary>
		private static ReportItem FindItemInScope(IEnumerable reportComponents, string soughtReportItemName)
		{
			foreach (IReportComponent comp in RomUtils.GetReportItemsFromScopeRecursively(reportComponents))
			{
				ReportItem item = comp as ReportItem;
				if (item != null && String.Compare(item.Name, soughtReportItemName, true, CultureInfo.InvariantCulture) == 0)
					return item;
			}
			return null;
		}

		/// <summary>
		/// Linear, case-insensitive search; the foreach casts every element to ReportItem, so the
		/// sequence must hold only report items.
		/// </summary>
		internal static ReportItem FindReportItem(string soughtReportItem, IEnumerable reportItemsCollectionToSearch)
		{
			foreach (ReportItem reportItem in reportItemsCollectionToSearch)
				if (String.Compare(soughtReportItem, reportItem.Name, true, CultureInfo.InvariantCulture) == 0)
					return reportItem;
			return null;
		}

		/// <summary>
		/// Returns the component itself when it is an IScopeDefinition, otherwise the closest
		/// ancestor that is one, or null.
		/// </summary>
		private static IScopeDefinition FindScopeForReportItem(IReportComponent componentOrReportItem)
		{
			for (IReportComponent current = componentOrReportItem; current != null; current = current.Parent)
				if (current is IScopeDefinition)
					return (IScopeDefinition)current;
			return null;
		}

		/// <summary>
		/// Collects footer names first, then header names, into one StringCollection stored in the
		/// context. Hashtable-style Add throws on an existing key, so this runs only when the key
		/// is absent.
		/// </summary>
		private static void BuildPageHeaderFooterControlList(Report report, ValidationContext context)
		{
			if (report == null) throw new ArgumentNullException("report");
			if (context == null) throw new ArgumentNullException("context");

			StringCollection names = new StringCollection();
			if (report.PageFooter != null && report.PageFooter.ReportItems.Count > 0)
				GetContainedReportItemNames(report.PageFooter, names);
			if (report.PageHeader != null && report.PageHeader.ReportItems.Count > 0)
				GetContainedReportItemNames(report.PageHeader, names);
			context.ContextualInformation.Add(PageHeaderFooterControlNamesKey, names);
		}

		/// <summary>
		/// Adds the container's own name when it is a report item, then each child report item's
		/// name, recursing into nested containers.
		/// </summary>
		private static void GetContainedReportItemNames(IReportComponentContainer container,
								StringCollection names)
		{
			if (container == null) throw new ArgumentNullException("container");
			if (names == null) throw new ArgumentNullException("names");
			ReportItem reportItem = container as ReportItem;
			if (reportItem != null)
				names.Add(reportItem.Name);
			foreach (IReportComponent component in container.Components)
			{
				reportItem = component as ReportItem;
				if (reportItem != null)
					names.Add(reportItem.Name);
				IReportComponentContainer subContainer = component as IReportComponentContainer;
				if (subContainer != null) GetContainedReportItemNames(subContainer, names);
			}
		}

		/// <summary>
		/// Needs a non-empty string whose first character is neither a digit nor an underscore and
		/// whose characters are all letters, digits or underscores. For example, "Sales_2" passes,
		/// while "2Sales", "_Sales" and "Sales-2" fail.
		/// </summary>
		public static bool IsValidCLRIdentifier(string identifier)
		{
			if (string.IsNullOrEmpty(identifier))
				return false;

			// The first character cannot be a number.
			if (Char.IsDigit(identifier, 0) || identifier[0] == '_')
				return false;

			for (int i = 0; i < identifier.Length; i++)
			{
				if (!Char.IsLetterOrDigit(identifier, i) && identifier[i] != '_')
					return false;
			}

			return true;
		}
	}
}
