/*
 * Defines a report item that names another placeholder on the same page and checks that the named
 * one is at least as large as itself. Validate looks up OverflowName among the parent page's
 * report items and reports an error for each dimension in which the found placeholder is smaller.
 * It then appends the base item's validation entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Design;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

	/// <include file="Documentation/doc.xml" path="doc/elements[@name='OverflowPlaceHolder']/*" />
	[DisplayNameKey("OverflowPlaceHolderDisplayName")]
	[ToolboxItem(false)]
	public sealed class OverflowPlaceHolder : ReportItem
	{
		/// <include file="Documentation/doc.xml" path="doc/OverflowPlaceHolder()/*" />
        public OverflowPlaceHolder()
        {
        }

        /// <include file="Documentation/doc.xml" path="doc/OverflowName/*" />
		public string OverflowName
		{
			get; set;
		}

		/// <include file="Documentation/doc.xml" path="doc/Validate/*" />
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
                throw new ArgumentNullException("context");
            List<ValidationEntry> entries = new List<ValidationEntry>();

            // The size check runs only when the direct parent is a Page and OverflowName is
            // non-empty; otherwise only base validation applies.
            Page Page = this.Parent as Page;
            if (Page != null && !string.IsNullOrEmpty(OverflowName))
            {
				OverflowPlaceHolder PlaceHolderObjFromPage = ReportComponentChecks.FindReportItemInList(OverflowName, Page.ReportItems) as OverflowPlaceHolder;
				// Nothing is reported if no item with that name is found or if the item found is
				// not an OverflowPlaceHolder.
				if(PlaceHolderObjFromPage != null)
				{
					if (!PlaceHolderObjFromPage.Width.IsUndefined)
					{
						if (!Width.IsUndefined)
						{
							// Both widths must be defined. For example, a found width of 2in
							// against this width of 3in is an error, and 3in against 2in is not.
							if (PlaceHolderObjFromPage.Width < Width)
							{
								string Message = string.Format(AssemblyResources.Resources.eqh, OverflowName);
								entries.Add(new ValidationEntry(Severity.Error, Message, this));
							}
						}
					}
				
					if (!PlaceHolderObjFromPage.Height.IsUndefined)
					{
						if (!Height.IsUndefined)
						{
							if (PlaceHolderObjFromPage.Height < Height)
							{
								string Message = string.Format(AssemblyResources.Resources.eqf, OverflowName);
								entries.Add(new ValidationEntry(Severity.Error, Message, this));
							}
						}
					}
				}
			}
			entries.AddRange(base.Validate(context));

			return entries.ToArray();
		}
	}
}
