using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
	/// <summary>
	/// Link destination at target page.
	/// </summary>
    public interface IDestination
    {
		/// <summary>
		/// Gets the zero-based page index.
		/// </summary>
        int PageNumber { get; }
		
		/// <summary>
		/// Gets the area.
		/// </summary>
		/// <value>Area on page.</value>
        RectangleFEx Area{ get;}
    }
}
