namespace GrapeCity.Viewer.Common.Model.Annotations
{
	/// <summary>
	/// One page of annotations; this base class drops PropertyChanged subscriptions, so subclasses
	/// that raise events must override these methods.
	/// </summary>
	public abstract class AnnotationsPage : ActiveModel
	{
		public static readonly AnnotationsPage NullInstance = new NullPage();

		private class NullPage : AnnotationsPage
		{
			public override ObservableCollection<AnnotationItem> Items => __items;

			/// <summary>
			/// A single empty collection shared by every use of the null page.
			/// </summary>
			private static readonly ObservableCollection<AnnotationItem> __items = new ObservableCollection<AnnotationItem>(new AnnotationItem[0]);
		}

		public abstract ObservableCollection<AnnotationItem> Items { get; }

		protected override void AddPropertyChanged(System.ComponentModel.PropertyChangedEventHandler value)
		{
		}

		protected override void RemovePropertyChanged(System.ComponentModel.PropertyChangedEventHandler value)
		{
		}
	}
}
