// ReSharper disable CheckNamespace
namespace GrapeCity.Viewer.Common.Model.Annotations
{
    /// <summary>
    /// Base for one page's annotations, which it exposes as an observable item collection.
    /// </summary>
    public abstract class AnnotationsPage : ActiveModel
    {
        public abstract ObservableCollection<AnnotationItem> Items { get; }

        /// <summary>
        /// Shared empty page that AnnotationBook.GetPageSafe returns for out-of-range indices.
        /// </summary>
        public static readonly AnnotationsPage NullInstance = new NullPage();

        private class NullPage : AnnotationsPage
        {
            /// <summary>
            /// The field is static, so every use of the null page shares this one empty collection.
            /// </summary>
            private static readonly ObservableCollection<AnnotationItem> __items = new ObservableCollection<AnnotationItem>(new AnnotationItem[0]);

            public override ObservableCollection<AnnotationItem> Items
            {
                get { return __items; }
            }

            /// <summary>
            /// Subscriptions to the shared null page are ignored.
            /// </summary>
            protected override void AddPropertyChanged(System.ComponentModel.PropertyChangedEventHandler value)
            {
            }

            /// <summary>
            /// Unsubscribing is ignored as well, matching the add side, so the shared page keeps no
            /// handler references.
            /// </summary>
            protected override void RemovePropertyChanged(System.ComponentModel.PropertyChangedEventHandler value)
            {
            }
        }
    }
}
