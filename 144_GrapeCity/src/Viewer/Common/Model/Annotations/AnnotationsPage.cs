/*
 * Represents one page's annotations as an observable item collection. AnnotationBook returns the
 * shared NullInstance for out-of-range page lookups.
 */
namespace GrapeCity.Viewer.Common.Model.Annotations
{
	/// <summary>
	/// One page of annotations; only the shared null page drops PropertyChanged subscriptions.
	/// </summary>
	public abstract class AnnotationsPage : ActiveModel
	{
		public static readonly AnnotationsPage NullInstance = new NullPage();

		private class NullPage : AnnotationsPage
		{
			public override ObservableCollection<AnnotationItem> Items => __items;

			/// <summary>
			/// Static and empty, so every use of the null page sees the same empty list.
			/// </summary>
			private static readonly ObservableCollection<AnnotationItem> __items = new ObservableCollection<AnnotationItem>(new AnnotationItem[0]);

			protected override void AddPropertyChanged(System.ComponentModel.PropertyChangedEventHandler value)
			{
			}

			protected override void RemovePropertyChanged(System.ComponentModel.PropertyChangedEventHandler value)
			{
			}
		}

		public abstract ObservableCollection<AnnotationItem> Items { get; }
	}
}
