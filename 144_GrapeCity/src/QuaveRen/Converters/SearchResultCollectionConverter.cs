/*
 * The constructor gives AdapterConverter a lambda that wraps a search-result collection in an
 * ObservableCollectionAdapter, which exposes standard change notifications to WPF bindings.
 */
using GrapeCity.QuaveRen.Viewer.Wpf.View;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.Viewer.Common;
using System.Windows;

namespace GrapeCity.QuaveRen.Converters
{
    public class SearchResultCollectionConverter : AdapterConverter<ObservableCollection<SearchResultViewModel>, ObservableCollectionAdapter<SearchResultViewModel>>
    {
        public SearchResultCollectionConverter() : base((ObservableCollection<SearchResultViewModel> s) =>
        {
            return new ObservableCollectionAdapter<SearchResultViewModel>(s);
        })
        { }
    }
}
