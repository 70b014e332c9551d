namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Carries a paint context and clip rectangle; neither is copied, so the caller keeps ownership
	/// of the context.
	/// </summary>
	internal class PaintEventArgs : EventArgs
	{
		// Fields
		private PaintContext _context;
		private Rectangle _clipRectangle;

		// Summary:
		//     Initializes a new instance of the PaintEventArgs class with specified paint
		//     context and clip Rectangle.
		//
		// Parameters:
		//   context:
		//     The paint context.
		//
		//   clipRectangle:
		//     The clip Rectangle.
		public PaintEventArgs(PaintContext context, Rectangle clipRectangle)
		{
			_context = context;
			_clipRectangle = clipRectangle;
		}

		// Properties
		//
		// Gets the clip Rectangle.
		//
		// <returns> The Rectangle object instance you set. </returns>
		public Rectangle ClipRectangle
		{
			get { return _clipRectangle; }
		}

		//
		// Gets the paint context.
		//
		// <returns> The PaintContext object instance you set. </returns>
		public PaintContext Context
		{
			get { return _context; }
		}
	}
}
