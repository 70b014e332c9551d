using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines a visual appearance for an interactive object.
	/// </summary>
	public interface IVisualAppearance
	{
		/// <summary>
		/// Gets the image file name for interactivity states.
		/// </summary>
		string Image{get;}
		
		/// <summary>
		/// Gets an enum specifying the image source located for interactivity states: 'embedded', 'external', 'database'.
		/// </summary>
        ImageSource ImageSource { get; }
        
        /// <summary>
		/// Gets the image transparency for interactivity states.
		/// </summary>
		float Transparency{get;}
		
		/// <summary>
		/// Gets and sets the background color for interactivity states.
		/// </summary>
		ColorEx BackgroundColor { get; set;}

		/// <summary>
		/// Gets an <see cref="InteractivityStates"/> enum that specifies the interactivity states for this instance.
		/// </summary>
		/// <value>
		/// One of the InteractivityStates values.
		/// </value>
		InteractivityStates InteractivityStates {get;}

		/// <summary>
		/// Gets and sets the tooltip text for the <see cref="InteractivityStates"/> state specified.
		/// </summary>
		string TooltipText {get; set;}
		
		/// <summary>
		/// Gets the value indicating whether the visual data item object is visible.
		/// </summary>
		bool Visible {get;}

		/// <summary>
		/// Gets the tooltip type for this state <see cref="InteractivityStates"/>.
		/// </summary>
		TooltipType Tooltip {get;}
	}
}
