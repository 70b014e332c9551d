namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the properties of a Text Box report item.
	/// </summary>
	public interface ITextBox : ITextItem
	{
		/// <summary>
		/// Gets the boolean value CanGrow, required in RDL.
		/// </summary>
		/// <remarks>
		/// <c>true</c> if CanGrow so that we can't do RenderTime lookahead
		/// <c>false</c> if it does not.
		/// </remarks>
		bool CanGrow { get; }

		/// <summary>
		/// Gets the boolean value CanShrink, required in RDL.
		/// </summary>
		bool CanShrink { get; }

		/// <summary>
		/// Gets the boolean value ShrinkToFit, required in RDL at the report level.
		/// </summary>
		bool ShrinkToFit{get;}
		
		/// <summary>
		/// Gets the custom object that contains flags indicating if a TextBox has specific characteristics.
		/// </summary>
		Characteristics Characteristics{get;}

		/// <summary>
		/// Gets the angle of a rotated textbox indicated by the textbox instance.
		/// </summary>
		/// <remarks>
		/// It is valid only for matrix member headers for matrices that are rendered with <c>LayoutDirection=RTL</c>.
		/// The layout engine does not actually rotate text boxes by <see cref="Angle"/> - instead, it uses this value
		/// to check if its width and height change, a <c>MatrixCell</c> is adapted accordingly.
		/// </remarks>
		float Angle { get; }

	}
}
