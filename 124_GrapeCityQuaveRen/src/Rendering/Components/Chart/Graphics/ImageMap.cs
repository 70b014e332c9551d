using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	/// <summary>
	/// Flat list of clickable shape areas, kept in the order they were added.
	/// </summary>
	internal sealed class ImageMap
	{
		/// <summary>
		/// Starting capacity only; the list still grows past 1024 entries.
		/// </summary>
		const int INITIAL_SHAPEBUFFER_SIZE = 1024; // 16*16*4

		/// <summary>
		/// Clears the buffer that contains the shape areas.
		/// </summary>
		public void Clear()
		{
			// Keeps the list's capacity, so the buffer can be refilled without reallocating.
			_shapeBuffer.Clear();


		}

		/// <summary>
		/// Adds an area to the flat shape buffer.
		/// </summary>
		/// <param name="area"> the area to add. </param>

		public void AddArea(ShapeArea area)
		{

			// Duplicates are not filtered; adding the same area twice stores it twice.
			_shapeBuffer.Add(area);
		}

		/// <summary>
		/// Gets the list of all the shape areas in the buffer.
		/// </summary>
		public IList<ShapeArea> Shapes
		{
			get
			{
				// Returns the live list, so changes made through it alter the map itself.
				return _shapeBuffer;
			}
		}

		readonly List<ShapeArea> _shapeBuffer = new List<ShapeArea>(INITIAL_SHAPEBUFFER_SIZE);



	}
}
