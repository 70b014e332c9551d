using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Lists overflow placeholder names on the selected item's fixed page, excluding the item's own
	/// name.
	/// </summary>
	[Browsable(false)]
	/// <summary>
	/// Re-implements 'GetStandardValues' to get overflow placeholder names on the current page.
	/// </summary>
	public sealed class OverflowNameConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Provides the values of the list.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <returns>An System.ComponentModel.TypeConverter.StandardValuesCollection that holds a standard set of valid values; otherwise null.
		/// </returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var values = new StringCollection();
			if (context == null || context.Instance == null)
				return new StandardValuesCollection(values);

			var selSvc = Utils.GetServiceFromTypeDescriptorContext(typeof(ISelectionService), context) as ISelectionService;
			if (selSvc == null)
				return new StandardValuesCollection(values);

			var sel = selSvc.PrimarySelection as ReportItem;
			if (sel == null || !Utils.IsOverflowItem(sel))
				return new StandardValuesCollection(values);

			//we need to get the current page
			IReportComponentContainer? parentContainer = sel.Parent;
			// Climbs containers to the enclosing FixedPage; an item outside one gets no choices.
			while (parentContainer != null && !(parentContainer is FixedPage))
				parentContainer = parentContainer.Parent;
			var fp = parentContainer as FixedPage;

			if (fp == null)
				return new StandardValuesCollection(values);

			foreach (Page page in fp.Pages)
			{
				AddChildOverflowPlaceHolders(page, values);
			}

			//Remove self
			values.Remove(sel.Name);

			return new StandardValuesCollection(values);
		}

		private static void AddChildOverflowPlaceHolders(IRdlContainer? container, StringCollection stringCollection)
		{
			if (container == null)
				return;

			foreach (ReportItem ri in container.ReportItems)
			{
				// Placeholders inside data regions are not offered, and those regions are not
				// searched.
				if (Utils.IsDataRegionEx(ri))
					continue; //Don't want to descend into data regions

				if (ri is OverflowPlaceHolder)
				{
					stringCollection.Add(ri.Name);
				}
				else
				{
					AddChildOverflowPlaceHolders(ri as IRdlContainer, stringCollection);
				}
			}
		}
	}
}
