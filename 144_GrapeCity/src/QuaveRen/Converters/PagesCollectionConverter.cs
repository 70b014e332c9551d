/*
 * Exposes a notifying collection of page views to WPF bindings as an ObservableCollection of
 * IPageModel items. The inherited AdapterConverter.Convert calls the private Convert only when the
 * bound value is an INotificationCollection of PageView, and otherwise yields null. The returned
 * adapter fills itself from the source and then follows its change events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common;
using View = GrapeCity.QuaveRen.Viewer.Wpf.View;

namespace GrapeCity.QuaveRen.Converters
{
	using System.Collections.ObjectModel;
	using GrapeCity.QuaveRen.Viewer.Wpf.Converters;

	public class PagesCollectionConverter : AdapterConverter<INotificationCollection<GrapeCity.Viewer.Common.PageView>, ObservableCollection<IPageModel>>
	{
		public PagesCollectionConverter() : base( Convert )
		{
		}

		private class PageModel : IPageModel
		{
			public GrapeCity.Viewer.Common.PageView PageView { get; set; }

			public string Caption { get; set; }
		}

		private static NotificationCollectionAdapter<GrapeCity.Viewer.Common.PageView, IPageModel> Convert( INotificationCollection<GrapeCity.Viewer.Common.PageView> views )
		{
			// Each page model gets an empty caption, and the index passed by the adapter is
			// ignored.
			return new NotificationCollectionAdapter<GrapeCity.Viewer.Common.PageView, IPageModel>( views, ( view, i ) => new PageModel { Caption = string.Empty, PageView = view } );
		}
	}
}
