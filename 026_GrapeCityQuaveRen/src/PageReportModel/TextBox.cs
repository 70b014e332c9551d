/*
 * Models a text box report item: growth and shrink flags, HideDuplicates, a ToggleImage and a
 * UserSort, on top of the Value expression from TextItem. GetExpressions gathers every expression
 * the box uses for other code to inspect. Validate reports a missing Value and fixed-page layout
 * notes. It then looks for circular references: it reads the ReportItems names used in Value and
 * follows them through the other text boxes in the same section (page header, page footer or body)
 * until one refers back to this box. After that it adds the entries from ToggleImage, UserSort and
 * the base class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Text;
using System.Linq;
using System.Collections;
using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[ResourceDisplayName("TextboxDisplayName")]
	[ToolboxItem(false)]
	[DebuggerDisplay("{GetType().FullName,nq}, {Name,nq}")]
	public sealed class TextBox : TextItem
	{
		public static class Defaults
		{
			public const string HeadingLevel = "0";
		}

		private bool _canGrow;
		private bool _canShrink;
		private string _hideDuplicates = string.Empty;
		private ToggleImage _toggleImage = new ToggleImage();
		private UserSort _userSort = new UserSort();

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
			// A null value becomes an empty string, so readers never see null here.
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
			// Localized variants of the Value property are turned into expressions by
			// ExpressionInfo.FromString; nulls from any source are dropped below, so an unset
			// HeadingLevel does not appear in the result.
			var allValueExpressions = RomUtils.GetAllLocalizedValues(this, "Value", ExpressionInfo.FromString);

			return base.GetExpressions()
				.Concat(allValueExpressions)
				.Concat(new[] { Value, Style.HeadingLevel })
				.Where(x => x != null)
				.ToArray();
		}

		public override ValidationEntry[] Validate(ValidationContext context)
		{
		    if (context == null)
		    {
		        throw new ArgumentNullException("context");
		    }
		    var entries = new List<ValidationEntry>();

			if (Value == null)
			{
				var message = String.Format(AssemblyResources.Resources.MissingRequiredElement, "Textbox " + Name, "Value");
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}

			// Inside a fixed page, CanGrow and CanShrink produce Information entries only, not
			// errors.
			if (ReportValidationHelpers.IsInsideFixedPage(this))
			{
				if (CanGrow)
				{
					var message = string.Format(AssemblyResources.Resources.FplTextBoxHasCanGrowSet, Name);
					entries.Add(new ValidationEntry(Severity.Information, message, this));
				}
				if (CanShrink)
				{
					var message = string.Format(AssemblyResources.Resources.FplTextBoxHasCanGrowSet, Name);
					entries.Add(new ValidationEntry(Severity.Information, message, this));
				}
			}

			ReportValidationHelpers.AddExpressionWarning(Value, entries, context, "InvalidTextboxValueExpression", new object[] { "Textbox", "Value", Value }, this);

			CheckForCircularReferences(entries, context);

			entries.AddRange(ToggleImage.Validate(context));

			entries.AddRange(UserSort.Validate(context));

			entries.AddRange(base.Validate(context));

			return entries.ToArray();
		}

		/// <summary>
		/// A reference whose name equals this box's name, compared case-insensitively, is reported
		/// as a self-reference. Each other reference starts a fresh depth-first search through the
		/// section's components.
		/// </summary>
		private void CheckForCircularReferences(ICollection<ValidationEntry> entries, ValidationContext context)
		{
			var references = Value.GetExpressionReferences(ExpressionReferenceType.ReportItems);
			if (references.Length == 0)
				return;

			var sectionComponents = FindSectionReportComponents(context);

			IEnumerable reportComponents = sectionComponents;

			if (sectionComponents == null)
			{
				Trace.TraceWarning("Unable to find section report components");
				return;
			}

			foreach (var reference in references)
			{
				if (string.Compare(reference, Name, true) == 0)
				{
					entries.Add(new ValidationEntry(Severity.Error, string.Format(AssemblyResources.Resources.TextboxCircularReferenceToItself, Name), this));
					continue;
				}

				// The visited set starts with this box and the first hop, compared
				// case-insensitively, so the search never expands either again.
				var checkedReportItems = new Hashtable(StringComparer.InvariantCultureIgnoreCase) { { Name, null }, { reference, null } };
				var chainOfReportItems = new List<string>();
				if (!ReferencesThisTextbox(reportComponents, reference, chainOfReportItems, checkedReportItems))
					continue;

				// The chain is filled innermost-first as the recursion unwinds. Example: TextBox1
				// → TextBox2 → TextBox3 → TextBox1 gives [TextBox3, TextBox2], then TextBox1.
				// Reading it backwards produces "'TextBox1', 'TextBox2', and 'TextBox3'". A
				// two-item chain gives "'TextBox1' and 'TextBox2'".
				chainOfReportItems.Add(Name);
				var sb = new StringBuilder();
				for (var i = chainOfReportItems.Count - 1; i >= 0; --i)
				{
					if (i == 0)
						sb.Append("and ");
					sb.AppendFormat("'{0}'", chainOfReportItems[i]);
					if (i != 0)
						sb.Append(chainOfReportItems.Count > 2 ? ", " : " ");
				}

				entries.Add(new ValidationEntry(Severity.Error, string.Format(AssemblyResources.Resources.TextboxCircularReferenceFromAnother, sb), this));
			}
		}

		/// <summary>
		/// Returns true when the named item, found recursively among reportComponents, is a TextBox
		/// whose Value leads back to this box. On success every text box on the path appends its
		/// name to chainOfReportItems. A name that does not resolve to a TextBox yields false.
		/// </summary>
		private bool ReferencesThisTextbox(IEnumerable reportComponents, string soughtTextboxName,
			ICollection<string> chainOfReportItems, Hashtable checkedReportItems)
		{
			var textbox = RomUtils.FindReportItemRecursively(reportComponents, soughtTextboxName) as TextBox;

			while (textbox != null)
			{
				var references = textbox.Value.GetExpressionReferences(ExpressionReferenceType.ReportItems);
                    foreach (var reference in references)
                    {
                        if (string.Compare(reference, Name, true) == 0)
                        {
                            chainOfReportItems.Add(textbox.Name);
                            return true;
                        }
                        // Names already visited are skipped, which stops endless recursion on
                        // cycles that do not pass through this box.
                        if (checkedReportItems.ContainsKey(reference))
                            continue;
                        checkedReportItems.Add(reference, null);
                        if (!ReferencesThisTextbox(reportComponents, reference, chainOfReportItems, checkedReportItems))
                            continue;

                        chainOfReportItems.Add(textbox.Name);
                        return true;
                    }


                // The loop body runs at most once; break ends it after all references of the found
                // text box have been tried.
                break;
			}

			return false;
		}

		/// <summary>
		/// When Parent is null, the validator's component stack supplies the container. The search
		/// is then limited to the components of the section holding it, so references into other
		/// sections are not followed.
		/// </summary>
		private IEnumerable FindSectionReportComponents(ValidationContext context)
		{
			IReportComponentContainer parent = Parent;
			IReportComponent focusedComponent = parent;
			if (focusedComponent == null)
			{
				// The top entry is popped to read the one beneath it, then pushed back, so the
				// stack is left as it was for later validation.
				var current = context.ComponentStack.Pop();
				focusedComponent = context.ComponentStack.Current;
				context.ComponentStack.Push(current);

				if (focusedComponent == null)
				{
					Trace.TraceWarning("Unable to locate parent for {0}", Name);
					return null;
				}
			}

			var section = RomUtils.GetParentSection(focusedComponent);

			var report = RomUtils.GetReportFromComponent(section);
			if (section == report.PageHeader)
				return report.PageHeader.Components;

			if (section == report.PageFooter)
				return report.PageFooter.Components;

			return report.Body.Components;
		}
	}
}
