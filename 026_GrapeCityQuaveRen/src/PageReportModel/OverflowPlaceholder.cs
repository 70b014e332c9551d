using System;
using System.ComponentModel;

using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the overflow placeholder in the Rdl Document
	/// </summary>
	[ToolboxItem(false)]
	[ResourceDisplayName("OverflowPlaceHolderDisplayName")]
	public sealed class OverflowPlaceHolder : ReportItem
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		public OverflowPlaceHolder()
		{
		}

		/// <summary>
		/// Gets or sets the name of the overflow.
		/// </summary>
		public string OverflowName
		{
			get;
			set;
		}

		#region Methods
		/// <summary>
		/// Validate the tree element.
		/// </summary>
		/// <param name="context"></param>
		/// <returns>The validation status at the element</returns>
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new ArgumentNullException("context");
			System.Collections.Generic.List<ValidationEntry> entries = new System.Collections.Generic.List<ValidationEntry>();

			// The linked placeholder is looked up only among the report items of a FixedPage
			// parent. Under any other parent, or with no name, the size checks are skipped.
			FixedPage fixedpage = Parent as FixedPage;
			if (!string.IsNullOrEmpty(OverflowName) && fixedpage != null)
			{
				OverflowPlaceHolder overflow = ReportValidationHelpers.FindReportItemInCollection(OverflowName, fixedpage.ReportItems) as OverflowPlaceHolder;
				if (overflow != null)
				{
					// An undefined size on either side skips that comparison. Otherwise the target
					// must be at least as large: a 2in target for a 3in placeholder is an error,
					// and a 3in target is accepted.
					if (!overflow.Width.IsUndefined && !Width.IsUndefined && overflow.Width < Width)
					{
						string message = string.Format(Resources.OverflowWidthTooSmall, OverflowName);
						entries.Add(new ValidationEntry(Severity.Error, message, this));
					}
					if (!overflow.Height.IsUndefined && !Height.IsUndefined && overflow.Height < Height)
					{
						string message = string.Format(Resources.OverflowHeightTooSmall, OverflowName);
						entries.Add(new ValidationEntry(Severity.Error, message, this));
					}
				}
			}
			// The base checks run last, so their entries follow the overflow entries in the
			// result.
			entries.AddRange(base.Validate(context));
			return entries.ToArray();
		}
		#endregion
	}
}
