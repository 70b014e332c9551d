using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Parser;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	/// <summary>
	/// Stateless helpers used during layout validation; state shared between calls lives only in
	/// the ValidationContext passed in.
	/// </summary>
	internal static class ReportValidationHelpers
	{
		#region RDL Type Checking
		/// <summary>
		/// Determines whether the RdlObject is located (recursively) inside another RdlObject of
		/// a certain type
		/// </summary>
		/// <param name="parent">Starting point for hierarchy search</param>
		/// <param name="type">Type to check</param>
		/// <returns>True if this object is located inside an object of "type"</returns>
		internal static bool HasAncestorOfType(IReportComponent parent, Type type)
		{
			if (type == null)
				throw new ArgumentNullException("type");
			for (IReportComponent item = parent; item != null; item = item.Parent)
			{
				// Exact type match only, so an ancestor of a type derived from "type" does not
				// count. The walk starts at "parent" itself, so an item of that type answers true
				// for itself.
				if (item.GetType() == type) return true;
			}

			return false;
		}

		/// <summary>
		/// Determines whether the RdlObject is located anywhere inside a FixedPage.
		/// </summary>
		/// <param name="item">Item to check</param>
		/// <returns>True if this object is located in the FixedPage subtree</returns>
		internal static bool IsInsideFixedPage(IReportComponent item)
		{
			return HasAncestorOfType(item, typeof(FixedPage));
		}

		/// <summary>
		/// Determines whether the specified report component has data region children (recursively) 
		/// within its tree that are subreports and/or data regions.
		/// </summary>
		/// <param name="container">Component with children to check. Can be null.</param>
		/// <returns>true if the container has subreports and/or data regions within; otherwise false.</returns>
		internal static bool ContainsSubreportOrDataRegion(IReportComponentContainer container)
		{
			if (container == null)
				return false;
			foreach (IReportComponent item in container.Components)
			{
				// A subreport or data region stops the search at once; items inside it are not
				// visited because the tree already qualifies.
				if ((item is Subreport) || (item is DataRegion))
					return true;
				// A CustomReportItem flagged as a data region counts even though it does not
				// derive from DataRegion.
				if (IsCustomReportItemAndContainsDR(item))
					return true;
				IReportComponentContainer containerItem = item as IReportComponentContainer;
				// Recursion is depth-first and returns on the first hit, so cost depends on where
				// the first match sits.
				if (containerItem != null && ContainsSubreportOrDataRegion(containerItem))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Determines whether the specified report component has data regions or OverflowPlaceHolders
		/// within its tree.
		/// </summary>
		/// <param name="container">Component with children to check. Can be null.</param>
		/// <returns>true if the container has data regions or OverflowPlaceHolders within; otherwise false.</returns>
		internal static bool ContainsDataRegionOrOverflowPlaceHolder(IReportComponentContainer container)
		{
			if (container == null)
				return false;
			foreach (IReportComponent item in container.Components)
			{
				if ((item is DataRegion) || (item is OverflowPlaceHolder))
					return true;
				// Same custom item rule as above, so a data-region custom item also satisfies this
				// check.
				if (IsCustomReportItemAndContainsDR(item))
					return true;
				IReportComponentContainer containerItem = item as IReportComponentContainer;
				if (containerItem != null && ContainsDataRegionOrOverflowPlaceHolder(containerItem))
					return true;
			}
			return false;
		}

		private static bool IsCustomReportItemAndContainsDR(IReportComponent component)
		{
			if (component is CustomReportItem && (component as CustomReportItem).IsDataRegion)
				return true;
			return false;
		}

		/// <summary>
		/// Determines whether the specified report component has a data region with PageBreakAtStart or PageBreakAtEnd set to true
		/// within its tree.
		/// </summary>
		/// <param name="container">Component with children to check. Can be null.</param>
		/// <returns>true if the container has such a data region within; otherwise false.</returns>
		internal static bool HasPageBreakInDataRegion(IReportComponentContainer container)
		{
			if (container == null)
				return false;
			foreach (IReportComponent item in container.Components)
			{
				// Only true DataRegion instances are checked; custom items flagged as data regions
				// are not considered here.
				DataRegion dr = item as DataRegion;
				if (dr != null)
				{
					if (dr.PageBreakAtEnd || dr.PageBreakAtStart)
						return true;
				}
				IReportComponentContainer containerItem = item as IReportComponentContainer;
				if (containerItem != null && HasPageBreakInDataRegion(containerItem))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the name of the first DataRegion in the specified container with NewSection set to True.
		/// </summary>
		/// <param name="container">Component containing datalregions</param>
		/// <returns>The name of the first datalregions with NewSection=True</returns>
		internal static string GetNewSectionNameFromContainer(IReportComponentContainer container)
		{
			// Empty string, not null, means no data region with NewSection was found.
			string value = string.Empty;

			// container itself is not null-checked; passing null throws NullReferenceException.
			if (container.Components != null)
			{
				IEnumerator components = ((IEnumerable)container.Components).GetEnumerator();
				try
				{
					while (components.MoveNext())
					{
						IReportComponent item = (IReportComponent)components.Current;
						value = FindFirstDataRegionWithNewSection(item);
						// The first non-empty name wins, so document order decides which section
						// name is reported.
						if (!String.IsNullOrEmpty(value))
						{
							break;
						}
					}
				}
				finally
				{
					// The enumerator is disposed by hand because the loop uses MoveNext directly
					// instead of foreach.
					if (components is IDisposable)
						((IDisposable)(components)).Dispose();
				}
			}

			return value;
		}
		
		/// <summary>
		/// Gets the name of the first DataRegion in the specified report items collection with NewSection set to True.
		/// </summary>
		/// <param name="items">ReportItemCollection</param>
		/// <returns>The name of the first datalregions with NewSection=True</returns>
		internal static string GetNewSectionNameFromItems(ReportItemCollection items)
		{
			string value = string.Empty;

			// Unlike the container overload, a null collection yields an empty string.
			if (items != null)
			{
				IEnumerator components = ((IEnumerable)items).GetEnumerator();
				try
				{
					while (components.MoveNext())
					{
						IReportComponent item = (IReportComponent)components.Current;
						value = FindFirstDataRegionWithNewSection(item);
						if (!String.IsNullOrEmpty(value))
						{
							break;
						}
					}
				}
				finally
				{
					if (components is IDisposable)
						((IDisposable)(components)).Dispose();
				}
			}

			return value;
		}

		private static string FindFirstDataRegionWithNewSection(IReportComponent component)
		{
			DataRegion dataregion = component as DataRegion;
			string value = string.Empty;

			if (dataregion != null)
			{
				// A data region without NewSection is not a leaf; its children are searched
				// further below.
				if (dataregion.NewSection)
				{
					return dataregion.Name;
				}
			}

			// Custom items carry NewSection in their inner XML rather than as a typed property.
			if (IsCustomReportItemAndContainsDR(component))
			{
				CustomReportItem cri = component as CustomReportItem;
				if (cri != null && HasNewSectionXml(cri))
				{
					return cri.Name;
				}
			}

			IReportComponentContainer container = component as IReportComponentContainer;
			if (container != null)
			{
				// Mutual recursion with GetNewSectionNameFromContainer walks the whole subtree
				// depth-first.
				value = ReportValidationHelpers.GetNewSectionNameFromContainer(container);
			}

			return value;
		}

		/// <summary>
		/// Checks if the given CustomReportItem has the NewSection property set.
		/// </summary>
		/// <param name="cri">CustomReportItem object to check</param>
		/// <returns>True if the given CustomReportItem has NewSection=True, False otherwise</returns>
		internal static bool HasNewSectionXml(CustomReportItem cri)
		{
			// Null or empty inner XML means no NewSection.
			if (!string.IsNullOrEmpty(cri.InnerXml))
			{
				XmlDocument configXML = new XmlDocument();
				// With no resolver, external entities and DTDs in the item XML are not fetched.
				configXML.XmlResolver = null;

				try
				{
					configXML.LoadXml(cri.InnerXml);
					// Only the presence of a direct NewSection child of the root element matters;
					// its value is not read, so a NewSection element set to False still counts.
					if (configXML.DocumentElement != null && configXML.DocumentElement["NewSection"] != null)
					{
						return true;
					}
				}
				catch (XmlException e)
				{
					// Malformed XML is logged and treated as having no NewSection instead of
					// failing validation.
					Trace.TraceWarning("The configuration of CRI is invalid : " + e.Message);
				}
			}

			return false;
		}
		#endregion

		#region Helper functions
		/// <summary>
		/// Performs a check to see if the given control name is only present in the page header and/or footer. For example if an RDL contained only a 
		/// ReportInformation control in the PageFooter then the method would return true when the controlName 
		/// was "ReportInformation1" but if the RDL contained a ReportInformation control with the same name
		/// in each of the page header and page footer then this method would return false when the controlName was "ReportInformation1".
		/// </summary>
		/// <remarks>
		/// This method relies upon the information that is stored in the ValidationContext. If the
		/// method that is performing this check is not clear that it started with a fresh (empty) 
		/// ValidationContext then results may be unpredictable.
		/// </remarks>
		/// <param name="container">Report container (e.g page header or page footer) that is performing this check.</param>
		/// <param name="context">Validation context as supplied by the current validation pass.</param>
		/// <param name="controlName">The name of the control that is to be checked.</param>
		/// <returns>True if the named control is only present in page header and/or footer; false otherwise.</returns>
		internal static bool IsPageHeaderFooterControl(
			IReportComponentContainer container,
			ValidationContext context,
			string controlName)
		{
			if (container == null)
				throw new ArgumentNullException("container");
			if (context == null)
				throw new ArgumentNullException("context");
			if (controlName == null)
				throw new ArgumentNullException("controlName");
			// Record control names
			if (!context.ContextualInformation.Contains("PageHeaderFooterControlNames"))
				RecordPageHeaderFooterControlNames(
					RomUtils.GetReportFromComponent(container),
					context);
			
			// Now we have recorded the names we can do our check
			StringCollection controlNames = context.ContextualInformation["PageHeaderFooterControlNames"] as StringCollection;
			// The recorded names are built once per ValidationContext; later calls reuse them even
			// if the report changed meanwhile.
			if (controlNames == null)
				return false;
			// StringCollection.Contains is case-sensitive, unlike the report item lookups below.
			return controlNames.Contains(controlName);
		}

		/// <summary>
		/// Adds an element to the specified validation entries collection after checking to make sure that the supplied expression
		/// has a valid syntax.
		/// </summary>
		/// <param name="expression">Expression to be checked for validity.</param>
		/// <param name="entries">Validation entries collection to add to.</param>
		/// <param name="validationContext">Validation context to use.</param>
		/// <param name="resourceKey">Name of the use to retrieve from Strings.Core resource.</param>
		/// <param name="resourceArgs">Arguments to be used to format the method.</param>
		/// <param name="owner">Object that apepared to owner of the expression.</param>
		internal static void AddExpressionWarning(
			ExpressionInfo expression,
			IList entries,
			ValidationContext validationContext,
			string resourceKey,
			object[] resourceArgs,
			object owner)
		{
			// This overload always allows page-level expressions.
			ValidateExpression(expression, entries, validationContext, resourceKey,
				resourceArgs, Severity.Warning, owner, true);
		}

		/// <summary>
		/// Adds an element to the specified validation entries collection after checking to make sure that the supplied expression
		/// has a valid syntax.
		/// </summary>
		/// <param name="expression">Expression to be checked for validity.</param>
		/// <param name="entries">Validation entries collection to add to.</param>
		/// <param name="validationContext">Validation context to use.</param>
		/// <param name="resourceKey">Name of the use to retrieve from Strings.Core resource.</param>
		/// <param name="resourceArgs">Arguments to be used to format the method.</param>
		/// <param name="owner">Object that apepared to owner of the expression.</param>
		/// <param name="allowPageExpressions">True if it is valid to have an expression that contains page-level fields</param>
		internal static void AddExpressionWarning(
			ExpressionInfo expression,
			IList entries,
			ValidationContext validationContext,
			string resourceKey,
			object[] resourceArgs,
			object owner,
			bool allowPageExpressions)
		{
			ValidateExpression(expression, entries, validationContext, resourceKey,
				resourceArgs, Severity.Warning, owner, allowPageExpressions);
		}

		/// <summary>
		/// Adds an element to the specified validation entries collection after checking to make sure that the supplied expression
		/// has a valid syntax.
		/// </summary>
		/// <param name="expression">Expression to be checked for validity.</param>
		/// <param name="entries">Validation entries collection to add to.</param>
		/// <param name="validationContext">Validation context to use.</param>
		/// <param name="resourceKey">Name of the use to retrieve from Strings.Core resource.</param>
		/// <param name="resourceArgs">Arguments to be used to format the method.</param>
		/// <param name="owner">Object that apepared to owner of the expression.</param>
		/// <param name="allowPageExpressions">True if it is valid to have an expression that contains page-level fields</param>
		internal static void ValidateExpression(
			ExpressionInfo expression,
			IList entries,
			ValidationContext validationContext,
			string resourceKey,
			object[] resourceArgs,
			Severity severity,
			object owner,
			bool allowPageExpressions)
		{
			if (entries == null)
				throw new ArgumentNullException("entries");
			if (expression == null)
				return;							// Expression null; nothing to check
			// An empty-string expression is skipped just like null.
			if (expression.IsEmptyString)
				return;							// Expression empty string; nothing to check

			// Scope checks run only when the syntax is valid, because references cannot be
			// extracted from a broken expression.
			ValidationResults results = expression.Validate();
			if (!results.IsValid)
			{
				// Check expression failed; add a layout validation entry
				string errorMessage = string.Format(
					Resources.ResourceManager.GetString(resourceKey),
					resourceArgs);
				foreach (ValidationResults.ErrorInformation error in results.ErrorDetails)
				{
					// The error span marks the faulty text; for example Start 4 and Finish 9 give
					// the five characters from index 4.
					string sub = expression.Expression.Substring((int)error.ErrorSpan.Start.Index, (int)(error.ErrorSpan.Finish.Index - error.ErrorSpan.Start.Index));
					entries.Add(new ValidationEntry(
						severity,
						errorMessage + " ( " + sub + "): " + error.ErrorMessage,
						new InvalidOperationException(errorMessage + " ( " + sub + "): " + error.ErrorMessage),
						owner));
				}
			}
			else
			{
				// We only proceed to check the expression semantics if the expression is syntactically
				// valid 
				CheckReportItemExpressionReferencesComply(validationContext, expression, entries);
			}

			// Check for the presence of page-level expressions
			IReportComponent item = validationContext.ComponentStack.Current;
			// Page-level checks run whether or not the syntax was valid, so a broken expression
			// can yield both kinds of entries.
			if (item != null && !allowPageExpressions && expression.IsPageLevelExpression())
			{
				// see if we have enough args for a useful message
				if (resourceArgs != null && resourceArgs.Length >= 3)
				{
					string errMsg = string.Format(Resources.InvalidUsingPageNumberReference,
						resourceArgs[1],
						item.GetType().Name,
						resourceArgs[0]);
					entries.Add(new ValidationEntry(
						Severity.Error, errMsg, new InvalidOperationException(errMsg), item));
				}
			}
		}

		/// <summary>
		/// Ensures that all report items referenced by a given expression are in scope.
		/// </summary>
		/// <param name="validationContext">Validation context in which to perform the check.</param>
		/// <param name="expression">Expression that is to be checked.</param>
		/// <param name="validationEntries">Validation entries collection in which to record any validation errors.</param>
		private static void CheckReportItemExpressionReferencesComply(
			ValidationContext validationContext,
			ExpressionInfo expression,
			IList validationEntries)
		{
			string[] referencedReportItems = expression.GetReferencedReportItems();
			// Most expressions reference no report items, so this early return skips the scope
			// walk.
			if (referencedReportItems.Length == 0)
				return;												// Expression does not reference any report items

			IReportComponent itemForWhichExpressionIsUsed = validationContext.ComponentStack.Current;
			
			IReportComponent scope = RomUtils.GetParentSection(itemForWhichExpressionIsUsed);
			Report report = RomUtils.GetReportFromComponent(itemForWhichExpressionIsUsed);

			foreach (string reportItemReferenced in referencedReportItems)
			{
				// With no current item, every reference is reported as out of scope.
				if (itemForWhichExpressionIsUsed == null)
				{
					CheckReportItemInScope(reportItemReferenced, null, validationEntries);
					continue;
				}

				bool isInScope;
				
				if (scope == null)
				{
					// An item outside any section cannot see any other report item.
					isInScope = false;
				}
				else if (scope is PageHeaderFooter || itemForWhichExpressionIsUsed is PageHeaderFooter)
				{
					// A header may reference footer items and a footer header items, but not their
					// own section through this branch.
					if (scope == report.PageHeader)
					{
						isInScope = report.PageFooter != null && RomUtils.FindReportItemRecursively(report.PageFooter.ReportItems, reportItemReferenced) != null;
					}
					else if (scope == report.PageFooter)
					{
						isInScope = report.PageHeader != null && RomUtils.FindReportItemRecursively(report.PageHeader.ReportItems, reportItemReferenced) != null;
					}
					else
					{
						isInScope = true;
					}
					// items in report body are referenced from pageheader/pagefooter
					if (!isInScope && report.Body != null)
					{
						isInScope = RomUtils.FindReportItemRecursively(report.Body.ReportItems, reportItemReferenced) != null;
					}
				}
				else if (expression.GetReferencedFields().Length > 0
					|| expression.ReferencesDataSets()
					|| expression.ReferencesDataSource())
				{
					CheckReportItemExpressionReferencesItemInSchemaList(
						reportItemReferenced, itemForWhichExpressionIsUsed,
						validationEntries, "ReportItemExpressionReferenceShouldNotContainOtherReferences");
					continue;
				}
				else
				{
					// Otherwise the item is visible if found along enclosing scopes or anywhere in
					// the body.
					isInScope =
						FindReportItemByName(itemForWhichExpressionIsUsed, reportItemReferenced) != null
						|| (report.Body != null &&
							RomUtils.FindReportItemRecursively(report.Body.ReportItems, reportItemReferenced) != null);
				}

				if (!isInScope)
				{
					CheckReportItemInScope(
						reportItemReferenced, itemForWhichExpressionIsUsed, validationEntries);
				}
			}
		}

		/// <summary>
		/// Adds a validation entry to an error messages collection reporting that
		/// "referencedReportItem" is not in scope of the referencing item.
		/// </summary>
		/// <param name="referencedReportItem">Name of the referenced report item.</param>
		/// <param name="referencingItem">Report item which references referencedReportItem in the schema</param>
		/// <param name="validationEntries">Collection of validation entries to add a new validation entry to.</param>
		private static void CheckReportItemInScope(
			string referencedReportItem,
			IReportComponent referencingItem,
			IList validationEntries)
		{
			CheckReportItemExpressionReferencesItemInSchemaList(
				referencedReportItem,
				referencingItem,
				validationEntries,
				"ReportItemExpressionReferenceMustBeInScope");
		}

		/// <summary>
		/// Adds a validation entry with the given error message to an error messages collection
		/// for a reference to "referencedReportItem".
		/// </summary>
		/// <param name="referencedReportItem">Name of the referenced report item.</param>
		/// <param name="referencingItem">Report item which references referencedReportItem in the schema</param>
		/// <param name="validationEntries">Collection of validation entries to add a new validation entry to.</param>
		/// <param name="errorMessage">Resource key of the error message.</param>
		private static void CheckReportItemExpressionReferencesItemInSchemaList(
			string referencedReportItem,
			IReportComponent referencingItem,
			IList validationEntries,
			string errorMessage)
		{
			string item;
			// The display name picked here fills the first format argument of the resource
			// message.
			ReportItem reportItem = referencingItem as ReportItem;
			if (reportItem != null)
			{
				item = reportItem.Name;
			}
			else if (referencingItem is Body)
			{
				item = "Body";
			}
			else if (referencingItem is PageHeaderFooter)
			{
				item = "Page Section";
			}
			else if (referencingItem is Report)
			{
				item = "Report";
			}
			else if (referencingItem != null)
			{
				item = referencingItem.GetType().Name;
			}
			else
			{
				item = "?";
			}

			string errorMessageFinal = string.Format(
				Resources.ResourceManager.GetString(errorMessage),
					item , referencedReportItem);
			validationEntries.Add(new ValidationEntry(Severity.Error, errorMessageFinal, referencingItem));
		}

		private static ReportItem FindReportItemByName(IReportComponent currentReportItemOrSection, string soughtReportItem)
		{
			// Climb the tree to find a scope that matches; stop at report item or section
			for (IScopeDefinition scope = FindParentScope(currentReportItemOrSection); scope != null; scope = scope.ParentScope)
			{
				// Does this scope match?
				ReportItem match = FindReportItemInCollection(soughtReportItem, scope.ReportItemsInScope);
				if (match != null)
					return match;
			}

			// Now check report-wide check
			Report report = RomUtils.GetReportFromComponent(currentReportItemOrSection);
			if (report == null || report.Body == null)
				return null;				// can't find it
			// Fallback to a body-wide search covers items not reachable through scope definitions.
			return FindReportItemByName(report.Body.ReportItems, soughtReportItem);
		}

		/// <summary>
		/// Finds a report item with the specified name in a given collection of report items. This search includes
		/// any child items in scope of the specified report item collection.
		/// </summary>
		/// <param name="reportComponents">Report item collection to search.</param>
		/// <param name="soughtReportItemName">Name of report item for which we are looking.</param>
		/// <returns>Report item with name given by "soughtReportItemName", if found; null otherwise.</returns>
		private static ReportItem FindReportItemByName(IEnumerable reportComponents, string soughtReportItemName)
		{
			foreach (IReportComponent component in RomUtils.GetReportItemsFromScopeRecursively(reportComponents))
			{
				ReportItem reportItem = component as ReportItem;
				if (reportItem == null)
					continue;
				// Names match case-insensitively with invariant culture, so "TextBox1" matches
				// "textbox1".
				if (string.Compare(reportItem.Name, soughtReportItemName, true, CultureInfo.InvariantCulture) == 0)
					return reportItem;
			}

			return null;
		}

		/// <summary>
		/// Take a report item and search it's parents for the nearest scope
		/// </summary>
		/// <param name="componentOrReportItem">The report item to start searching in</param>
		/// <returns>The nearest scope of the item given as an argument</returns>
		private static IScopeDefinition FindParentScope(IReportComponent componentOrReportItem)
		{
			IReportComponent component = componentOrReportItem;
			while (component != null)
			{
				if (component is IScopeDefinition)
					return (IScopeDefinition)component;
				component = component.Parent;
			}

			return null;
		}

		/// <summary>
		/// Retrieves the specified report item, provided that it is in the specified scope.
		/// </summary>
		/// <param name="soughtReportItem">Name of report item to look for.</param>
		/// <param name="reportItemsCollectionToSearch">Reportitems collection to scan for suitable scope elements.</param>
		/// <returns>A ReportItem instance if found; null otherwise.</returns>
		/// <remarks>
		/// The search is case-insensitive.
		/// </remarks>
		internal static ReportItem FindReportItemInCollection(string soughtReportItem, IEnumerable reportItemsCollectionToSearch)
		{
			// Every element is cast to ReportItem; a collection holding other component types
			// would throw InvalidCastException.
			foreach (ReportItem reportItem in reportItemsCollectionToSearch)
			{
				if (string.Compare(soughtReportItem, reportItem.Name, true, CultureInfo.InvariantCulture) == 0)
					return reportItem;
			}
			return null;
		}

		/// <summary>
		/// Checks for clr identifier validity
		/// </summary>
		/// <param name="identifier">The identifier to check</param>
		/// <returns>True if the identifier is valid. False otherwise</returns>
		public static bool IsValidCLRIdentifier(string identifier)
		{
			if (string.IsNullOrEmpty(identifier))
				return false;

			// C1RDL-210 Rules for identifier:
			// 1. Can only be composed of letters (a-z and A-Z), digits (0-9), and underscore (_).
			// 2. The first character has to be a letter.
			// 3. Cannot begine with a digit.
			if (char.IsDigit(identifier, 0) || identifier[0] == '_')
				return false;
			for (int i = 0; i < identifier.Length; i++)
			{
				// char.IsLetterOrDigit accepts any Unicode letter or digit, not only ASCII.
				if (!char.IsLetterOrDigit(identifier, i) && identifier[i] != '_')
					return false;
			}
			return true;
		}

		/// <summary>
		/// Generates and stores a list of all RDL control names (e.g textbox1) into a ValidationContext 
		/// that are directly contained in a given report's page header and footer sections - this will help
		/// us identify when there are name collisions in the report body - to resolve this we will
		/// need to create compound control names using the section name as a prefix.
		/// </summary>
		/// <param name="report">The report which header and footer control names have to be recorded</param>
		/// <param name="context">Validation context to store results in</param>
		private static void RecordPageHeaderFooterControlNames(
			Report report,
			ValidationContext context)
		{
			if (report == null)
				throw new ArgumentNullException("report");
			if (context == null)
				throw new ArgumentNullException("context");
			// Names are gathered from the footer before the header; order does not affect Contains
			// lookups.
			StringCollection controlNames = new StringCollection();
			
			// Page footer first as it tends to contain more stuff
			if (report.PageFooter != null)
			{
				if (report.PageFooter.ReportItems.Count > 0)
					ExtractControlNamesFromRomHierarchy(
						report.PageFooter,
						controlNames);
			}
			// ...then the page header
			if (report.PageHeader != null)
			{
				if (report.PageHeader.ReportItems.Count > 0)
					ExtractControlNamesFromRomHierarchy(
						report.PageHeader,
						controlNames);
			}
			// Now let us stash our control names list in the validation context for future invocations of this method pass
			context.ContextualInformation.Add("PageHeaderFooterControlNames", controlNames);
		}
		
		/// <summary>
		/// Adds the name of the specified component and all its child components to the specified StringCollection.
		/// </summary>
		/// <param name="container">Component whose name is to be added to the collection.</param>
		/// <param name="names">Names collection to which we should add the corresponding names.</param>
		private static void ExtractControlNamesFromRomHierarchy(
			IReportComponentContainer container,
			StringCollection names)
		{
			if (container == null)
				throw new ArgumentNullException("container");
			if (names == null)
				throw new ArgumentNullException("names");
			// Wind the effective type of this component to see if it's a control-like object
			ReportItem reportItem = container as ReportItem;
			// The container's own name is added when it is a ReportItem; its nested children are
			// added again on recursion, so duplicates can appear.
			if (reportItem != null)
				names.Add(reportItem.Name);
			// Now recurse through our child objects
			foreach (IReportComponent item in container.Components)
			{
				reportItem = item as ReportItem;
				if (reportItem != null)
				{
					names.Add(reportItem.Name);
				}
				IReportComponentContainer containerItem = item as IReportComponentContainer;
				if (containerItem != null)
					ExtractControlNamesFromRomHierarchy(
						containerItem,
						names);
			}
		}

		#endregion
	}
}
