using System;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI
{
	/// <summary>
	/// Creates editor controls for designer action panels.
	/// </summary>
	public static class DesignerActionContainersFactory
	{
		/// <summary>
		/// Interface for designer controls that edit groups.
		/// </summary>
		public interface IGroupsEditor
		{
			/// <summary>
			/// Method for resetting grid size limits.
			/// </summary>
			/// <param name="height">New height of grid.</param>
			void SetGridHeight(int height);
		}

		/// <summary>
		/// Creates control that contains a grid with groups and a grid with sorting.
		/// </summary>
		/// <param name="serviceProvider">The service provider.</param>
		/// <param name="groupping">The grouping.</param>
		/// <param name="reportItem">The report item.</param>
		/// <returns>A <see cref="GeneralGroupsEditor"/> control.</returns>
		public static System.Windows.Forms.Control CreateGroupsEditor(
			IServiceProvider serviceProvider,
			Grouping groupping,
			CustomReportItem reportItem
			)
		{
			// The two trailing flags are passed straight to the editor; this overload differs from
			// the next only in passing a flag where the next passes a caption.
			var editor=new GeneralGroupsEditor( serviceProvider, new GroupingWrapper( groupping, reportItem ), true, true );
			// The initial group name comes from the report item's name, e.g. an item named "List1"
			// gives "List1_Detail_Group". The invariant culture keeps the text the same under
			// every UI locale.
			editor.SetInitialGroupName( string.Format( CultureInfo.InvariantCulture, "{0}_Detail_Group", reportItem.Name ) );
			return editor;
		}

		/// <summary>
		/// Creates control that contains a grid with groups and a grid with sorting.
		/// </summary>
		/// <param name="serviceProvider">The service provider.</param>
		/// <param name="groupping">The grouping.</param>
		/// <param name="reportItem">The report item.</param>
		/// <param name="caption">Caption of group grid.</param>
		/// <returns>A <see cref="GeneralGroupsEditor"/> control.</returns>
		public static System.Windows.Forms.Control CreateGroupsEditor(
			IServiceProvider serviceProvider,
			Grouping groupping,
			CustomReportItem reportItem,
			string caption
			)
		{
			var editor=new GeneralGroupsEditor( serviceProvider, new GroupingWrapper( groupping, reportItem ), caption, true );
			// Same naming rule as the overload without a caption.
			editor.SetInitialGroupName( string.Format( CultureInfo.InvariantCulture, "{0}_Detail_Group", reportItem.Name ) );
			return editor;
		}

		/// <summary>
		/// Creates control for editing sorting.
		/// </summary>
		/// <param name="serviceProvider">The service provider.</param>
		/// <param name="sortingCollection">The sorting settings to be editing.</param>
		/// <param name="reportItem">The report item.</param>
		/// <returns>A <see cref="SortingEditor"/> control.</returns>
		public static System.Windows.Forms.Control CreateSortingEditor(
			IServiceProvider serviceProvider,
			SortByCollection sortingCollection,
			CustomReportItem reportItem
			)
		{
			// The sorting editor works on the collection through a provider that also carries the
			// owning report item.
			return new SortingEditor(
				serviceProvider,
				new SortingPropertyProvider { Owner = reportItem, Sorting = sortingCollection }
			);
		}
	}
}
