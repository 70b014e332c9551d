using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using System.Diagnostics;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using PRO = GrapeCity.QuaveRen.PageReportModel;

#pragma warning disable 1591, 618
namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines the contents of a tablix or matrix cell.
	/// </summary>
	[ResourceDisplayName("TextboxDisplayName"), DebuggerDisplay("{GetType().FullName,nq}, {Name,nq}"), ToolboxItem(false)]
	public sealed class TextBox : TextItem
	{
		private bool _canGrow;
		/// <summary>
		/// True to expand the render size of the textbox if the contents of the report exceed the defined size.
		/// </summary>
		public bool CanGrow
		{
			get { return _canGrow; }
			set { _canGrow = value; }
		}

		private bool _canShrink;
		/// <summary>
		/// True to shrink the render size of the textbox if the contents of the report are smaller than the defined size.
		/// </summary>
		public bool CanShrink
		{
			get { return _canShrink; }
			set { _canShrink = value; }
		}

		private string _hideDuplicates = string.Empty;
		public string HideDuplicates
		{
			get { return _hideDuplicates; }
			set { _hideDuplicates = value ?? ""; }
		}

		private ToggleImage _toggleImage = new ToggleImage();
		public ToggleImage ToggleImage
		{
			get { return _toggleImage; }
			set { _toggleImage = value; }
		}

		private UserSort _userSort = new UserSort();
		public UserSort UserSort
		{
			get { return _userSort; }
			set { _userSort = value; }
		}

		public override ExpressionInfo[] GetExpressions()
		{
			var baseExpressions = base.GetExpressions();

			var expressionInfos = RomUtils.GetAllLocalizedValues(
				this, "Value", ExpressionInfo.FromString);

			// Null entries are dropped, so an unset Value or HeadingLevel never reaches callers of
			// GetExpressions.
			var res = baseExpressions
				.Concat(expressionInfos)
				.Concat(new[] { Value, Style.HeadingLevel })
				.Where(x => x != null)
				.ToArray();
			return res;
		}


		#region IValidateable nested members

		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			List<ValidationEntry> entries = new List<ValidationEntry>();

			if (Value == null)
			{
				string msg = string.Format(Rdl.AssemblyResources.Resources.bciq, "Textbox " + Name, "Value");
				entries.Add(
					new ValidationEntry(Severity.Error,
						msg,
						new InvalidOperationException(msg),
						this));
			}
			if (GrapeCity.QuaveRen.Core.Rdl.Serialization.ExpressionValidator.vod(this))
			{
				// CanGrow and CanShrink each add their own information entry with the same
				// message, so a box with both set reports it twice.
				if (CanGrow)
				{
					string msg = string.Format(Rdl.AssemblyResources.Resources.bccw, Name);
					entries.Add(
						new ValidationEntry(Severity.Information, msg, this));
				}
				if (CanShrink)
				{
					string msg = string.Format(Rdl.AssemblyResources.Resources.bccw, Name);
					entries.Add(
						new ValidationEntry(Severity.Information, msg, this));
				}
			}
			GrapeCity.QuaveRen.Core.Rdl.Serialization.ExpressionValidator.von(
				Value, entries, context, "InvalidTextboxValueExpression",
				new object[] { "Textbox", "Value", Value }, this);
			// CheckForCircularReferences reads Value without a null check, so a null Value reaches
			// it after the error above has already been added.
			CheckForCircularReferences(entries, context);

			entries.AddRange(ToggleImage.Validate(context));
			entries.AddRange(UserSort.Validate(context));

			entries.AddRange(base.Validate(context));
			return entries.ToArray();
		}

		/// <summary>
		/// Checks the expression of the textbox for circular references
		/// and adds warnings to the entries collection
		/// </summary>
		/// <param name="entries"></param>
		/// <param name="context"></param>
		private void CheckForCircularReferences(ICollection<ValidationEntry> entries, ValidationContext context)
		{
			// Only names referenced directly by Value start a search; a box that references
			// nothing returns at once.
			string[] referencedReportItems = Value.GetReferencedReportItems();
			if (referencedReportItems.Length == 0)
				return; //we have nothing to do here!

			//let`s locate all other textboxes in the same section!
			var sectionComponents = FindSectionReportComponents(context);
			if (sectionComponents == null)
			{
				Trace.TraceWarning("Unable to find section report components");
				return;
			}

			//let`s check all other items
			foreach (var reportItemName in referencedReportItems)
			{
				// A box that references itself is reported on its own and gets no chain search.
				if (string.Compare(reportItemName, Name, true) == 0)
				{
					entries.Add(new ValidationEntry(Severity.Error, string.Format(AssemblyResources.Resources.bckn, this.Name), this));
					continue;
				}
				// The visited set starts with this box and the direct target, so the search never
				// walks back into either; names match ignoring case.
				var checkedReportItems = new Hashtable(StringComparer.InvariantCultureIgnoreCase)
												{{Name, null}, {reportItemName, null}};
				List<string> chainOfReportItems = new List<string>();
				if (ReferencesThisTextbox(sectionComponents, reportItemName, chainOfReportItems, checkedReportItems))
				{
					chainOfReportItems.Add(this.Name);
					var chain = new StringBuilder();

					// The chain is built from the end of the path back to this box, so the list is
					// read in reverse. For A referencing B and B referencing A, the list is [B, A]
					// and the text is "'A' and 'B'"; with three or more names, commas are added.
					for (int i = chainOfReportItems.Count - 1; i >= 0; i--)
					{
						if (i == 0)
							chain.Append("and ");
						chain.AppendFormat("'{0}'", chainOfReportItems[i]);
						if (i != 0)
							chain.Append(chainOfReportItems.Count > 2 ? ", " : " ");
					}

					entries.Add(new ValidationEntry(Severity.Error, 
						string.Format(AssemblyResources.Resources.bckm, chain), 
						this));
				}
			}
		}


		/// <summary>
		/// Lookups specified item and recursively iterates within it`s references
		/// to find if eventually it references to the current textbox
		/// </summary>
		/// <param name="reportComponents">A collection of current report composites</param>
		/// <param name="soughtTextboxName">The textbox to search</param>
		/// <param name="chainOfReportItems">If the chain of dependencies is found is true we will have a chain here</param>
		/// <param name="checkedReportItems">The items which was already checked</param>
		/// <returns>True if the textbox references toghter</returns>
		private bool ReferencesThisTextbox(IEnumerable reportComponents, string soughtTextboxName, ICollection<string> chainOfReportItems, Hashtable checkedReportItems)
		{
			// Only TextBox items are followed; any other item, or a name that isn't found, ends
			// this branch with false.
			var textbox = RomUtils.FindReportItemRecursively(reportComponents,soughtTextboxName) as TextBox;
			while (textbox != null)
			{
				var tbx = textbox;
				var referencedReportItems = tbx.Value.GetReferencedReportItems();
				foreach (var referencedReportItem in referencedReportItems)
				{
					// The path is recorded as the recursion unwinds, so chainOfReportItems runs
					// from the box that closes the cycle back toward the starting reference.
					if (string.Compare(referencedReportItem,Name,true) == 0)
					{
						//we have found the chain!
						chainOfReportItems.Add(tbx.Name);
						return true;
					}

					// Each name is marked before it is followed, so shared or cyclic references
					// are visited once and the recursion always ends.
					if (checkedReportItems.ContainsKey(referencedReportItem))
						continue;
					
					checkedReportItems.Add(referencedReportItem,null);
					if (ReferencesThisTextbox(reportComponents, referencedReportItem, chainOfReportItems, checkedReportItems))
					{
						//we have found the chain!
						chainOfReportItems.Add(tbx.Name);
						return true;
					}
				}

				// The loop body runs at most once; break makes it act like an if.
				break;
			}

			//we had not found the chain yet!
			return false;
		}

		/// <summary>
		/// Retrieves section report collection of current report item
		/// </summary>
		/// <param name="context">Current validation context</param>
		/// <returns>Report item collection</returns>
		private IEnumerable FindSectionReportComponents(ValidationContext context)
		{
			IReportComponent parent = Parent;
			if (parent == null)
			{
				//take the parent from the validation context
				var current = context.ComponentStack.Pop();
				parent = context.ComponentStack.Current;
				context.ComponentStack.Push(current);
				if (parent == null)
				{
					Trace.TraceWarning("Unable to locate parent for {0}", this.Name);
					return null;
				}
			}
			//need to go to the parent section
			var parentSectionComponent = RomUtils.GetParentSection(parent);
			var report = RomUtils.GetReportFromComponent(parentSectionComponent);
			// References are resolved only within the page header, the page footer or the body,
			// whichever holds this box.
			if (ReferenceEquals(parentSectionComponent, report.PageHeader)) return report.PageHeader.Components;
			if (ReferenceEquals(parentSectionComponent, report.PageFooter)) return report.PageFooter.Components;
			return report.Body.Components;
		}

		#endregion IValidateable nested members

		#region Defaults class

		/// <summary>
		/// Contains the default values for optional fields.
		/// </summary>
		public static class Defaults
		{
			public const string HeadingLevel = "0";
		}

		#endregion Defaults class
	}
}
#pragma warning restore 1591, 618
