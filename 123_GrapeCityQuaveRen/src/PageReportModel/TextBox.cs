/*
 * Defines the text box report item, adding layout flags, duplicate hiding, a toggle image and user
 * sort settings on top of TextItem. GetExpressions gathers the expressions the box carries.
 * Validate combines its own checks with the entries from ToggleImage, UserSort and the base item.
 * The circular-reference check takes the report items named in Value and finds the component set
 * of the section holding this box (page header, page footer or body). It then follows references
 * recursively through other text boxes, reporting a self-reference or any chain that leads back to
 * this box.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Linq;
	using GrapeCity.QuaveRen.Rdl.Tools;
	using GrapeCity.QuaveRen.Rdl.Validation;
	using GrapeCity.Enterprise.Data.Expressions;
	using GrapeCity.QuaveRen.Core.Rdl.Serialization;
	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

	[DisplayNameKey("TextboxDisplayName")]
	[DebuggerDisplay("{GetType().FullName,nq}, {Name,nq}")]
	[ToolboxItem(false)]
	public sealed class TextBox : TextItem
	{
		private bool
			_canGrow;

		private bool
			_canShrink;

		private string
			_hideDuplicates = string.Empty;

		private ToggleImage
			_toggleImage = new ToggleImage();

		private UserSort
			_userSort = new UserSort();

		public TextBox()
		{
		}

		public bool CanGrow
		{
			get { return _canGrow; }
			set { _canGrow = value; }
		}

		public bool CanShrink
		{
			get { return _canShrink; }
			set { _canShrink = value; }
		}

		public string HideDuplicates
		{
			get { return _hideDuplicates; }
			// Null is stored as an empty string, so the getter never returns null.
			set { _hideDuplicates = value ?? ""; }
		}

		public ToggleImage ToggleImage
		{
			get { return _toggleImage; }
			set { _toggleImage = value; }
		}

		public UserSort UserSort
		{
			get { return _userSort; }
			set { _userSort = value; }
		}

		public override ExpressionInfo[] GetExpressions()
		{
			var
				core = base.GetExpressions();

			ExpressionInfo[]
				localizedValues = this.GetAllLocalizedValues("Value", ExpressionInfo.FromString);

			// Joins the base expressions, the localized Value variants, Value and
			// Style.HeadingLevel, then drops nulls, so an unset heading level adds nothing.
			return core.Concat(localizedValues).Concat(new[] {Value, this.Style.HeadingLevel}).Where(x => x != null).ToArray();
		}

		public static class Defaults
		{
			public const string
				HeadingLevel = "0";
		}

		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new System.ArgumentNullException("context");

			var
				results = new List<ValidationEntry>();
			if (Value == null)
			{
				ValidationReportException
					vre = ValidationReportException.MissingRequiredElement("Textbox " + Name, "Value");
				results.Add(new ValidationEntry(Severity.Error, vre.Message, vre, this));
			}
			// CanGrow and CanShrink only produce Information entries, and only when the box sits
			// in a fixed page.
			if (ReportComponentChecks.IsInFixedPage(this))
			{
				if (CanGrow)
				{
					string
						message = string.Format(AssemblyResources.Resources.rdlerr_Editor_TextboxSettingCanGrowIsNoteSupported, Name);
					results.Add(new ValidationEntry(Severity.Information, message, this));
				}
				if (CanShrink)
				{
					string
						message = string.Format(AssemblyResources.Resources.rdlerr_Editor_TextboxSettingCanGrowIsNoteSupported, Name);
					results.Add(new ValidationEntry(Severity.Information, message, this));
				}
			}
			ReportComponentChecks.AddWarning(Value, results, context, "InvalidTextboxValueExpression", new object[] {"Textbox", "Value", Value}, this);
			CheckForCircularReferences(results, context);
			results.AddRange(ToggleImage.Validate(context));
			results.AddRange(UserSort.Validate(context));
			results.AddRange(base.Validate(context));

			return results.ToArray();
		}

		private void CheckForCircularReferences(ICollection<ValidationEntry> entries, ValidationContext context)
		{
			string[]
				referencedNames = Value.GetReferencedReportItems();
			if (referencedNames.Length == 0)
				return;
			var
				components = FindSectionReportComponents(context);
			if (components == null)
				return;

			foreach (string reference in referencedNames)
			{
				// The comparison ignores case: a box named "Total" whose Value references "total"
				// is reported as referencing itself, and that name is not searched further.
				if (String.Compare(reference, Name, true) == 0)
				{
					ValidationReportException
						vre = ValidationReportException.TextboxCircularReferenceToItself(Name);
					entries.Add(new ValidationEntry(Severity.Error, vre.Message, vre, this));
					continue;
				}

				// The visited set is seeded with this box and the direct reference, so the
				// recursion never re-enters either; a fresh set is built for each direct
				// reference.
				var
					checkedReportItems = new Hashtable(StringComparer.InvariantCultureIgnoreCase)
					{
						{Name, null},
						{reference, null}
					};

				var
					chainOfReportItems = new List<string>();
				if (ReferencesThisTextbox(components, reference, chainOfReportItems, checkedReportItems))
				{
					// The recursion appends names innermost first; adding this box last lets the
					// loop below print the chain starting from this box by walking backwards.
					chainOfReportItems.Add(Name);
					var
						sb = new System.Text.StringBuilder();
					// Example: A references B, B references C, C references A. The chain becomes
					// [C, B, A] and prints "'A', 'B', and 'C'"; with two names, [B, A], it prints
					// "'A' and 'B'".
					for (int refIndex = chainOfReportItems.Count - 1; refIndex >= 0; refIndex--)
					{
						if (refIndex == 0)
							sb.Append("and ");
						sb.AppendFormat("'{0}'", chainOfReportItems[refIndex]);
						if (refIndex != 0)
							sb.Append(chainOfReportItems.Count > 2 ? ", " : " ");
					}
					ValidationReportException
						vre = ValidationReportException.TextboxCircularReferenceFromAnother(sb.ToString());
					entries.Add(new ValidationEntry(Severity.Error, vre.Message, vre, this));
				}
			}
		}

		private bool ReferencesThisTextbox(System.Collections.IEnumerable reportComponents, string soughtTextboxName,
			ICollection<string> chainOfReportItems, Hashtable checkedReportItems)
		{
			// Only text boxes are followed; a name that is not found, or that belongs to another
			// kind of item, ends this branch with false.
			var
				textbox = reportComponents.FindReportItemRecursively(soughtTextboxName) as TextBox;
			if (textbox != null)
			{
				string[]
					referencedNames = textbox.Value.GetReferencedReportItems();
				foreach (string referencedName in referencedNames)
				{
					// Returning true unwinds the recursion, and each level appends its own box
					// name to the chain on the way out.
					if (String.Compare(referencedName, Name, true) == 0)
					{
						chainOfReportItems.Add(textbox.Name);
						return true;
					}
					// Names already visited are skipped, which ends the search in loops that do
					// not pass through this box, such as B and C referencing each other.
					if (!checkedReportItems.ContainsKey(referencedName))
					{
						checkedReportItems.Add(referencedName, null);
						if (ReferencesThisTextbox(reportComponents, referencedName, chainOfReportItems, checkedReportItems))
						{
							chainOfReportItems.Add(textbox.Name);
							return true;
						}
					}
				}
			}
			return false;
		}

        private System.Collections.IEnumerable FindSectionReportComponents(ValidationContext context)
		{
			IReportComponent
				parentForSearchingBadReference = Parent;

			// A box without a Parent takes its parent from the context's component stack. The top
			// entry is popped to reach the one below and then pushed back, so the stack is left as
			// it was.
			if (parentForSearchingBadReference == null)
			{
				// instance of the TextBox from the context is being validated
				IReportComponent
					instance = context.ComponentStack.Pop();
				parentForSearchingBadReference = context.ComponentStack.Current;
				context.ComponentStack.Push(instance);

				if (parentForSearchingBadReference == null)
					return null;
			}

			IReportComponent
				section = parentForSearchingBadReference.GetParentSection();
			var report = section.GetReportFromComponent();
			ReportComponentCollection
				components;
			// Reference equality picks the section's own component set; any section that is
			// neither the page header nor the page footer uses the body components.
			if (ReferenceEquals(section, report.PageHeader))
				components = report.PageHeader.Components;
			else if (ReferenceEquals(section, report.PageFooter))
				components = report.PageFooter.Components;
			else
				components = report.Body.Components;
			return components;
		}
	}
}
