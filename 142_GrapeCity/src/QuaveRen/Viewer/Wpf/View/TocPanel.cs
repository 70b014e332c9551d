using System.ComponentModel;
using System.Windows.Controls;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
	/// <summary>
	/// Defines the TOC panel in the <see cref="DocumentViewer"/>
	/// </summary>
	[TemplatePart(Name = TreeView, Type = typeof(TreeView))]
	[DesignTimeVisible(false)]
	public class TocPanel : Control
	{
		private const string TreeView = "TreeView";
		private TreeView _treeView;

		/// <summary>
		/// Initializes a new instance of the <see cref="TocPanel"/> class.
		/// </summary>
		public TocPanel()
		{
			DefaultStyleKey = typeof(TocPanel);
		}

		/// <summary>
		/// Performs template binding.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// This is null when the template has no part named TreeView.
			_treeView = GetTemplateChild(TreeView) as TreeView;
		}

		internal object SelectedItem
		{
			get
			{
				// This throws before the template is applied, or when the template has no TreeView
				// part.
				return _treeView.SelectedItem;
			}
		}
	}
}
