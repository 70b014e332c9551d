using System.Collections;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines a BandedList object.
	/// </summary>
	public interface IBandedList
	{
		/// <summary>
		/// Gets an <see cref="IBand">IBand</see> that represents the Header of the Banded List.
		/// </summary>

		IBand Header { get; }

		/// <summary>
		/// Gets an <see cref="IBand">IBand</see> that represents the Footer of the Banded List.
		/// </summary>
		IBand Footer { get; }

		/// <summary>
		/// Gets a <see cref="ICollection">ICollection</see> of Groups from the instantiated <see cref="IBandedList">IBandedList</see> object.
		/// </summary>
		ICollection Groups { get; }

		/// <summary>
		/// Gets a <see cref="ICollection">ICollection</see> of Details from the instantiated <see cref="IBandedList">IBandedList</see> object.
		/// </summary>
		ICollection Details { get; }

		/// <summary>
		/// Gets or Sets a value indicating whether or not the BandedList cannot be split across pages.
		/// </summary>
		bool KeepTogether { get; set; }

		/// <summary>
		/// Gets or Sets a value indicating whether the BandedList starts on a new page.
		/// </summary>
		bool PageBreakAtStart { get; set; }

		/// <summary>
		/// Gets or Sets a value indicating whether the BandedList ends on a new page.
		/// </summary>
		bool PageBreakAtEnd { get; set; }
	}
}
