using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Converters
{
	/// <summary>
	/// Converter for observable collection of search results.
	/// </summary>
	public class SearchResultCollectionConverter : AdapterConverter<ObservableCollection<SearchResultViewModel>, ObservableCollectionAdapter<SearchResultViewModel>>
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public SearchResultCollectionConverter()
			: base(c => new ObservableCollectionAdapter<SearchResultViewModel>(c))
		{
		}
	}
}
