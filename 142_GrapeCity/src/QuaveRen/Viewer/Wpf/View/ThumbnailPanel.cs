/*
 * Hosts the thumbnail list in the document viewer. OnApplyTemplate captures the "Views" template
 * part so that internal code can reach it through ViewsInternal.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View
{
	/// <summary>
	/// Defines the thumbnail panel in the <see cref="DocumentViewer"/>
	/// </summary>
	[DesignTimeVisible(false)]
	[TemplatePart(Name = Views, Type = typeof(VirtualViewsControl))]
	public class ThumbnailPanel : Control
	{

		private const string Views = "Views";
		private VirtualViewsControl _views;

		public ThumbnailPanel()
		{
			DefaultStyleKey = typeof(ThumbnailPanel);
		}
		/// <summary>
		/// Performs template binding.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// If the template lacks a VirtualViewsControl with this name, the field is left null.
			_views = GetTemplateChild(Views) as VirtualViewsControl;
		}

		/// <summary>
		/// Null until the template is applied or when the part is missing.
		/// </summary>
		internal VirtualViewsControl ViewsInternal
		{
			get
			{
				return _views;
			}
		}
	}
}
