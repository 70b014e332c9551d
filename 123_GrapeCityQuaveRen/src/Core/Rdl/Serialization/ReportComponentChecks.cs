/*
 * Provides the static checks that report-component validation uses: recursive walks over component
 * containers, a cached lookup of page header and footer control names, and expression validation.
 * The walks look for subreports, data regions, unbound regions, page breaks and regions marked as
 * starting a new section. ValidateExpression turns each expression parse error into a
 * ValidationEntry. When the expression parses, it checks that each referenced report item can be
 * found from the component on top of the context's ComponentStack, first through enclosing scopes
 * and then through the body. Both the name cache and the owner lookup read shared state from the
 * ValidationContext, so these helpers assume a validation pass has pushed the component being
 * checked.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using System;
	using System.Xml;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using GrapeCity.QuaveRen.Rdl.Validation;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rdl.Tools;
	using GrapeCity.Enterprise.Data.Expressions;
	using System.Collections;
	using GrapeCity.QuaveRen;

	using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

	internal static class ReportComponentChecks
	{
		/// <summary>
		/// Formats baseMessage with {0} as the component's display name and {1} as the referenced
		/// item name. Both values are also stored in the exception's Data, and the result is
		/// appended as an Error entry owned by the component. A null component is allowed and is
		/// shown as "?".
		/// </summary>
		private static Action<PageReportModel.IReportComponent, string, string, GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes, IList> addException = delegate(GrapeCity.QuaveRen.PageReportModel.IReportComponent component, string referencedReportItem, string baseMessage, GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes errorCode, IList entries)
		{
			string componentName = GetComponentName(component);
			string message = string.Format(baseMessage, componentName, referencedReportItem);
			GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException exception = new GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException(errorCode, message);
			exception.Data["componentName"] = componentName;
			exception.Data["referencedReportItem"] = referencedReportItem;
			entries.Add(new ValidationEntry(Severity.Error, exception.Message, exception, component));
		};

		/// <summary>
		/// Compares exact runtime types, so a subclass of type does not match. The component itself
		/// counts, so a FixedPage passed in directly returns true. The search climbs Parent links
		/// until it finds a match or reaches the root.
		/// </summary>
		internal static bool HasAncestorOfType(PageReportModel.IReportComponent component, Type type)
		{
			if (type == null)
				throw new ArgumentNullException("type");
			if (component == null)
				return false;
			if (component.GetType() == type)
				return true;
			PageReportModel.IReportComponent parent = component.Parent;
			if (parent != null && HasAncestorOfType(parent, type))
				return true;
			return false;
		}

		internal static bool IsInFixedPage(PageReportModel.IReportComponent component)
		{
			return HasAncestorOfType(component, typeof(PageReportModel.FixedPage));
		}

		/// <summary>
		/// Depth-first search that stops at the first Subreport, DataRegion or data-region custom
		/// item at any nesting depth. A null container yields false.
		/// </summary>
		internal static bool ContainsDataRegionOrSubreport(PageReportModel.IReportComponentContainer container)
		{
			if (container == null)
				return false;
			foreach (PageReportModel.IReportComponent comp in container.Components)
			{
				if (comp is Subreport || comp is DataRegion)
				{
					return true;
				}
				if (IsDataRegionCRI(comp))
				{
					return true;
				}
				PageReportModel.IReportComponentContainer cont = comp as PageReportModel.IReportComponentContainer;
				if (cont != null && ContainsDataRegionOrSubreport(cont))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True for a data region with a null or empty DataSetName, or for any OverflowPlaceHolder.
		/// A custom item flagged as a data region counts as unbound whatever its binding.
		/// </summary>
		internal static bool HasUnboundDataRegion(PageReportModel.IReportComponentContainer container)
		{
			if (container == null)
				return false;
			foreach (PageReportModel.IReportComponent comp in container.Components)
			{
				DataRegion dr = comp as DataRegion;
				if ((dr != null && string.IsNullOrEmpty(dr.DataSetName)) || comp is OverflowPlaceHolder)
				{
					return true;
				}
				if (IsDataRegionCRI(comp))
				{
					return true;
				}
				PageReportModel.IReportComponentContainer cont = comp as PageReportModel.IReportComponentContainer;
				if (cont != null && HasUnboundDataRegion(cont))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A component that is not a CustomReportItem always yields false.
		/// </summary>
		private static bool IsDataRegionCRI(PageReportModel.IReportComponent comp)
		{
			if (comp is CustomReportItem)
			{
				if ((comp as CustomReportItem).IsDataRegion)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only DataRegion page-break flags are read. The walk still descends into every nested
		/// container, data regions included.
		/// </summary>
		internal static bool HasPageBreakInDataRegion(PageReportModel.IReportComponentContainer container)
		{
			if (container == null)
				return false;
			foreach (PageReportModel.IReportComponent comp in container.Components)
			{
				DataRegion dataRegion = comp as DataRegion;
				if (dataRegion != null)
				{
					if (dataRegion.PageBreakAtEnd || dataRegion.PageBreakAtStart)
					{
						return true;
					}
				}
				PageReportModel.IReportComponentContainer cont = comp as PageReportModel.IReportComponentContainer;
				if (cont != null && HasPageBreakInDataRegion(cont))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The container must be non-null. The walk returns the first hit in component order, and
		/// the empty string when nothing is marked.
		/// </summary>
		internal static string GetFirstNewSectionNameInContainer(PageReportModel.IReportComponentContainer container)
		{
			var DRName = String.Empty;
			if (container.Components == null)
			{
				return String.Empty;
			}
			foreach (PageReportModel.IReportComponent comp in container.Components)
			{
				// Each component is checked in full, including its own nested children, before the
				// next sibling is tried.
				DRName = FindNewSectionInComponent(comp);
				if (!String.IsNullOrEmpty(DRName))
					return DRName;
			}
			return DRName;
		}

		internal static string GetFirstNewSectionNameInItems(PageReportModel.ReportItemCollection reportItems)
		{
			var DRName = String.Empty;
			if(reportItems == null)
			{
				return String.Empty;
			}
			foreach (PageReportModel.IReportComponent comp in reportItems)
			{
				DRName = FindNewSectionInComponent(comp);
				if (!String.IsNullOrEmpty(DRName))
					return DRName;
			}
			return DRName;
		}

		/// <summary>
		/// Mutually recursive with GetFirstNewSectionNameInContainer. A data region without
		/// NewSection falls through to the container check, so regions nested inside it are still
		/// searched. A data-region custom item is marked only by a NewSection element in its inner
		/// XML.
		/// </summary>
		static string FindNewSectionInComponent(PageReportModel.IReportComponent comp)
		{
			string DRName = String.Empty;
			{
				if (comp is PageReportModel.DataRegion)
				{
					var dr = comp as PageReportModel.DataRegion;
					if (dr.NewSection)
						return dr.Name;
				}
			}
			if (IsDataRegionCRI(comp))
			{
				var cri = comp as PageReportModel.CustomReportItem;
				if (cri != null && HasNewSectionXml(cri))
				{
					return cri.Name;
				}
			}
			{
				var cont = comp as PageReportModel.IReportComponentContainer;
				if (cont != null)
				{
					// The container result is returned even when it is empty, since nothing else
					// is left to check.
					DRName = GetFirstNewSectionNameInContainer(cont);
					return DRName;
				}
			}
			return DRName;
		}

		/// <summary>
		/// Looks for a NewSection child element directly under the root element of the item's inner
		/// XML. Empty or malformed XML yields false.
		/// </summary>
		internal static bool HasNewSectionXml(CustomReportItem customReportItem)
		{
			if (!string.IsNullOrEmpty(customReportItem.InnerXml))
			{
				XmlDocument reportXml = new XmlDocument();
				// With no resolver, LoadXml does not fetch external DTDs or entities while
				// parsing.
				reportXml.XmlResolver = null;
				try
				{
					reportXml.LoadXml(customReportItem.InnerXml);
					if (reportXml.DocumentElement != null && reportXml.DocumentElement["NewSection"] != null)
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
		/// Names are collected once per ValidationContext and cached in ContextualInformation. In a
		/// sectioned report the cache key is the section name plus a suffix, for example
		/// "Section1PageHeaderFooterControlNames"; otherwise a single report-wide key is used. The
		/// lookup is an exact, case-sensitive match.
		/// </summary>
		internal static bool IsPageHeaderFooterControl(PageReportModel.IReportComponentContainer container, PageReportModel.ValidationContext context, string controlName)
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
			PageReportModel.ReportSection section = container.GetReportSectionFromComponent();
			StringCollection names = null;
			if (section != null)
			{
				string name = section.Name + "PageHeaderFooterControlNames";
				if (!context.ContextualInformation.Contains(name))
				{
					// Runs only when the key is absent, because the initializer adds the key and
					// HybridDictionary.Add throws on a duplicate.
					InitPageHeaderFooterControlNames(section, context);
				}
				names = context.ContextualInformation[name] as StringCollection;
			}
			else
			{
				if (!context.ContextualInformation.Contains("PageHeaderFooterControlNames"))
				{
					InitPageHeaderFooterControlNames(container.GetReportFromComponent(), context);
				}
				names = context.ContextualInformation["PageHeaderFooterControlNames"] as StringCollection;
			}
			if (names == null)
			{
				return false;
			}
			return names.Contains(controlName);
		}

		/// <summary>Verifies an ExpressionInfo object for errors</summary>
		/// <param name="expression">The expression to verify</param>
		/// <param name="entries">An collection of validation entries where any new errors will be appended to</param>
		/// <param name="context">The report context where the expression exists in</param>
		/// <param name="errorFormatId">The resources identifier for the exception message format</param>
		/// <param name="errorFormatParameter"> The resources identifier for the exception message format's parameter</param>
		/// <param name="owner"> Who own's the expression instance</param>
		internal static void AddWarning(ExpressionInfo expression, IList entries, PageReportModel.ValidationContext context,
			string errorFormatId, object[] errorFormatParameter, object owner)
		{
			// Passes true for the page-level flag, so the check for page-number references outside
			// page context is skipped.
			ValidateExpression(expression, entries, context, errorFormatId, errorFormatParameter, Severity.Warning, owner, true);
		}

		internal static void AddWarningWithFlag(
			ExpressionInfo expression, 
			IList entries,
			PageReportModel.ValidationContext context,
			string errorFormatId, 
			object[] errorFormatParameter,
			object owner,
			bool isPageLevelSemanticCheck
			)
		{
			ValidateExpression(expression, entries, context, errorFormatId, errorFormatParameter, Severity.Warning, owner, isPageLevelSemanticCheck);
		}

		/// <summary>
		/// A null or empty-string expression adds nothing. A parse failure adds one entry per error
		/// detail at the given severity. A valid expression goes on to the report-item reference
		/// check instead. The page-level check afterwards runs in both cases, and context must be
		/// non-null for it.
		/// </summary>
		internal static void ValidateExpression (
			ExpressionInfo expression, 
			IList entries,
			PageReportModel.ValidationContext context,
			string errorFormatId, 
			object[] errorFormatParameter,
			Severity severity,
			object owner,
			bool isPageLevelSemanticCheck
			)
		{
			if (entries == null)
			{
				throw new ArgumentNullException("entries");
			}
			if (expression == (ExpressionInfo)null || expression.IsEmptyString)
			{
				return;
			}
			ValidationResults validationResult = expression.Validate();
			if (!validationResult.IsValid)
			{
				// errorFormatId is a resource key; its format string is filled from
				// errorFormatParameter and shared by every error of this expression.
				string message = string.Format(AssemblyResources.Resources.ResourceManager.GetString(errorFormatId), errorFormatParameter);
				foreach (var error in validationResult.ErrorDetails)
				{
					// Cuts out the faulty part of the user's text from the error span. For
					// example, start 4 and finish 9 take 5 characters starting at index 4.
					string userExpression = expression.Expression.Substring((int)error.ErrorSpan.Start.Index,
						(int)(error.ErrorSpan.Finish.Index - error.ErrorSpan.Start.Index));
					entries.Add(new PageReportModel.ValidationEntry(severity, message + " ( " + userExpression + "): " + error.ErrorMessage,
					new System.InvalidOperationException(message + " ( " + userExpression + "): " + error.ErrorMessage), owner));
				}
			}
			else
			{
				ValidateReportItemReferences(context, expression, entries);
			}

			// Check if expression contains page level scope and is used outside page context.
			var excOwner = context.ComponentStack.Current;
			// The check applies only when a component is being validated and the caller did not
			// mark this as a page-level check. It needs at least three format parameters and
			// passes [1], the owner's type name, then [0]. The entry is always an Error, whatever
			// severity was requested.
			if (excOwner != null && !isPageLevelSemanticCheck && expression.IsPageLevelExpression())
			{
				if (errorFormatParameter == null || errorFormatParameter.Length < 3)
				{
					return;
				}

				var exception = ValidationReportException.InvalidUsingPageNumberReference(new object[] {errorFormatParameter[1], excOwner.GetType().Name,
					errorFormatParameter[0]});
				entries.Add(new PageReportModel.ValidationEntry(Severity.Error, exception.Message, exception, excOwner));
			}
		}

		/// <summary>
		/// Each referenced name yields at most one entry. Without a current owner, every reference
		/// is reported as out of scope.
		/// </summary>
		private static void ValidateReportItemReferences(PageReportModel.ValidationContext context, ExpressionInfo expression, IList entries)
		{
			string[] references = expression.GetReferencedReportItems();

			if (references.Length == 0)
			{
				return;
			}

			// owner may be null here; the loop adds the in-scope error for that case.
			var owner = context.ComponentStack.Current;
			// Header, footer and body come from the owning section's page when the report is
			// sectioned, and from the report otherwise.
			var parentSection = owner?.GetParentSection();

			var report = owner?.GetReportFromComponent();
			var reportSection = owner?.GetReportSectionFromComponent();
			var pageHeader = reportSection != null ? reportSection.Page.PageHeader : report?.PageHeader;
			var pageFooter = reportSection != null ? reportSection.Page.PageFooter : report?.PageFooter;
			var body = reportSection != null ? reportSection.Body : report?.Body;

			foreach (var item in references)
			{
				if (owner == null)
				{
					addException(null, item, AssemblyResources.Resources.eqt, GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.ReportItemExpressionReferenceMustBeInScope, entries);
				}
				else
				{
					bool found;
					// No parent section means the item cannot be placed, so the reference is
					// reported as out of scope.
					if (parentSection == null)
						found = false;
					else if ((parentSection is PageReportModel.PageHeaderFooter) || (owner is PageReportModel.PageHeaderFooter))
					{
						// A header item may reference footer items and a footer item header items;
						// the body is tried as a fallback. For a page section that is neither of
						// these, the reference is accepted.
						if (parentSection == pageHeader)
							found = pageFooter != null && pageFooter.ReportItems.FindReportItemRecursively( item) != null;
						else if (parentSection == pageFooter)
							found = pageHeader != null && pageHeader.ReportItems.FindReportItemRecursively( item) != null;
						else
							found = true;

						if (!found && body != null)
							found = body.ReportItems.FindReportItemRecursively( item) != null;
					}
					else
					{
						// Outside page sections, mixing report-item references with field, dataset
						// or data source references gets its own error, and no scope check is made
						// for that name.
						if (expression.ReferencesFields() || expression.ReferencesDataSets() || expression.ReferencesDataSource())
						{
							addException(owner, item, AssemblyResources.Resources.equ, GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.ReportItemExpressionReferenceShouldNotContainOtherReferences, entries);
							continue;
						}

						// Looks in the enclosing scopes first, then through the whole body.
						found = FindInScopes(owner, item) != null || (body != null && body.ReportItems.FindReportItemRecursively( item) != null);
					}

					if (!found)
						addException(owner, item, AssemblyResources.Resources.eqt, GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.ReportItemExpressionReferenceMustBeInScope, entries);
				}
			}
		}

		/// <summary>
		/// Report items are shown by their Name, while Body, page sections and the Report get fixed
		/// labels. Any other type uses its type name, and null gives "?".
		/// </summary>
		private static string GetComponentName(PageReportModel.IReportComponent component)
		{
			if (component is PageReportModel.ReportItem)
				return ((PageReportModel.ReportItem)component).Name;
			else if (component is PageReportModel.Body)
				return "Body";
			else if (component is PageReportModel.PageHeaderFooter)
				return "Page Section";
			else if (component is PageReportModel.Report)
				return "Report";
			else
				return component?.GetType().Name ?? "?";
		}

		/// <summary>
		/// Finds the ReportItem with the given name. It looks for the component in the parent scopes. If the 
		/// component is not found, then it searches the main body recursively
		/// Note that it is only meant for DataRegions and Subreports
		/// </summary>
		/// <param name="component">The context to search from (it will go up in the scope hierarchy)</param>
		/// <param name="name">The name of the component to search for without the scope prefix</param>
		/// <returns>A reference to the component if found. Null otherwise.</returns>
		static PageReportModel.ReportItem FindInScopes(PageReportModel.IReportComponent component, string name)
		{
			// Walks from the nearest scope at or above the component outward through ParentScope,
			// matching names case-insensitively. Only when no scope holds the item is the
			// section's body, or else the report's body, searched.
			for (PageReportModel.IScopeDefinition scope = GetClosestScope(component); scope != null; scope = scope.ParentScope)
			{
				var found = FindReportItemInList(name, scope.ReportItemsInScope);
				if (found != null)
					return found;
			}

			var report = component.GetReportFromComponent();
			var reportSection = component.GetReportSectionFromComponent();
			var body = reportSection != null ? reportSection.Body : report.Body;

			if (report == null || body == null)
				return null;

			return FindInScopeRecursively(body.ReportItems, name);
		}

		/// <summary>
		/// The first item whose name matches, ignoring case under the invariant culture, is
		/// returned; anything that is not a ReportItem is skipped.
		/// </summary>
		static PageReportModel.ReportItem FindInScopeRecursively(IEnumerable items, string name)
		{
			foreach (PageReportModel.IReportComponent item in items.GetReportItemsFromScopeRecursively())
			{
				var ri = item as PageReportModel.ReportItem;

				if (ri != null && string.Compare(ri.Name, name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					return ri;
				}
			}

			return null;
		}

		/// <summary>
		/// Finds an object with the specified name
		/// </summary>
		/// <param name="name">The name of the object to search for</param>
		/// <param name="items">The enumerator to search from</param>
		/// <returns>The object if found, null otherwise</returns>
		internal static PageReportModel.ReportItem FindReportItemInList(string name, IEnumerable items)
		{
			// Every element must be a ReportItem, or the cast in the foreach throws. Matching
			// ignores case, so "textbox1" finds "TextBox1".
			foreach (PageReportModel.ReportItem item in items)
			{
				if (string.Compare(name, item.Name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// The component itself is checked first, then each Parent in turn; null means no scope
		/// lies on the chain.
		/// </summary>
		static PageReportModel.IScopeDefinition GetClosestScope(PageReportModel.IReportComponent component)
		{
			for (PageReportModel.IReportComponent current = component; current != null; current = current.Parent)
			{
				PageReportModel.IScopeDefinition scope = current as PageReportModel.IScopeDefinition;
				if (scope != null)
					return scope;
			}

			return null;
		}

		/// <summary>
		/// Footer names are gathered before header names under the report-wide key. Sections with
		/// no items add nothing, and the collection may stay empty.
		/// </summary>
		private static void InitPageHeaderFooterControlNames(PageReportModel.Report report, PageReportModel.ValidationContext context)
		{
			if (report == null)
				throw new ArgumentNullException("report");

			if (context == null)
				throw new ArgumentNullException("context");

			StringCollection names = new StringCollection();
			if (report.PageFooter != null && report.PageFooter.ReportItems.Count > 0)
			{
				CollectControlNames(report.PageFooter, names);
			}
			if (report.PageHeader != null && report.PageHeader.ReportItems.Count > 0)
			{
				CollectControlNames(report.PageHeader, names);
			}

			context.ContextualInformation.Add("PageHeaderFooterControlNames", names);
		}

		/// <summary>
		/// Same as the report overload, but reads the section's page and keys the cache by the
		/// section name.
		/// </summary>
		private static void InitPageHeaderFooterControlNames(PageReportModel.ReportSection reportSection, PageReportModel.ValidationContext context)
		{
			if (reportSection == null)
				throw new ArgumentNullException("reportSection");

			if (context == null)
				throw new ArgumentNullException("context");

			StringCollection names = new StringCollection();
			if (reportSection.Page.PageFooter != null && reportSection.Page.PageFooter.ReportItems.Count > 0)
			{
				CollectControlNames(reportSection.Page.PageFooter, names);
			}
			if (reportSection.Page.PageHeader != null && reportSection.Page.PageHeader.ReportItems.Count > 0)
			{
				CollectControlNames(reportSection.Page.PageHeader, names);
			}

			context.ContextualInformation.Add(reportSection.Name + "PageHeaderFooterControlNames", names);
		}

		/// <summary>
		/// Adds the container's own name when it is a report item, then every nested report item's
		/// name. A child that is itself a container is named again by its recursive call; the
		/// duplicates do not change what Contains returns.
		/// </summary>
		private static void CollectControlNames(PageReportModel.IReportComponentContainer container, StringCollection names)
		{
			if (container == null)
				throw new ArgumentNullException("container");

			if (names == null)
				throw new ArgumentNullException("names");

			var comp = container as PageReportModel.ReportItem;
			if (comp != null)
			{
				names.Add(comp.Name);
			}
			foreach (PageReportModel.IReportComponent comp2 in container.Components)
			{
				comp = comp2 as PageReportModel.ReportItem;

				if (comp != null)
				{
					names.Add(comp.Name);
				}
				PageReportModel.IReportComponentContainer cont = comp2 as PageReportModel.IReportComponentContainer;
				if (cont != null)
				{
					CollectControlNames(cont, names);
				}
			}
		}

		/// <summary>
		/// Null or empty input yields false. For example, "Total_1" passes, while "1Total",
		/// "_Total" and "Total-1" fail.
		/// </summary>
		public static bool IsValidCLRIdentifier(string identifier)
		{
			if (string.IsNullOrEmpty(identifier))
			{
				return false;
			}
			//  return false if the first letter is a digit or an underscore
			if (Char.IsDigit(identifier, 0) || identifier[0] == '_')
			{
				return false;
			}
			// Index 0 is tested again here, so a leading symbol other than underscore is also
			// rejected. Any Unicode letter or digit is allowed.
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
