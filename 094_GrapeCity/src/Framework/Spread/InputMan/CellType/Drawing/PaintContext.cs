namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	using System;
	using System.Drawing;

	internal sealed class PaintContext : IDisposable
	{
		// Fields
		private GraphicsType _baseGraphicsType;
		private Graphics _gdiplusGraphics;
		private GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics _gdiGraphics;
		/// <summary>
		/// Passed on only when a GDI surface is derived from a GDI+ base.
		/// </summary>
		private bool _keptClipRegion;

		// Summary:
		//     Initializes a new instance of the PaintContext class based on the specified
		//     graphics of Gdip.
		//
		// Parameters:
		//   graphics:
		//     The graphics of Gdip.
		public PaintContext(Graphics gdiplusGraphics)
		{
			_baseGraphicsType = GraphicsType.Gdiplus;
			_gdiplusGraphics = gdiplusGraphics;
			_gdiGraphics = null;
		}

		public PaintContext(Graphics gdiplusGraphics, bool keptClipRegion) : this(gdiplusGraphics)
		{
			_keptClipRegion = keptClipRegion;
		}
		// Summary:
		//     Initializes a new instance of the PaintContext class based on the specified
		//     graphics of Gdi object.
		//
		// Parameters:
		//   graphics:
		//     The graphics.
		public PaintContext(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics gdiGraphics)
		{
			_baseGraphicsType = GraphicsType.Gdi;
			_gdiplusGraphics = null;
			_gdiGraphics = gdiGraphics;
		}

		// Properties
		//
		// Assign or retrieve the Gdip+ graphics of the current painting context.
		//
		// <returns> The graphics of Gdip+ library. If the current graphics is not this kind of graphics, a new object will be created according to the base type and then assigned to the property. </returns>
		public Graphics GdiplusGraphics
		{
			get
			{
				// Asking for the base surface disposes any derived GDI surface first, so both
				// surfaces are never live at once.
				if (this._baseGraphicsType == GraphicsType.Gdiplus)
				{
					if (this._gdiGraphics != null)
					{
						this._gdiGraphics.Dispose();
						this._gdiGraphics = null;
					}
				}
				else if (this._gdiplusGraphics == null)
				{
					// The GDI+ surface is created once from the GDI base and reused until Flush or
					// a GdiGraphics request.
					this._gdiplusGraphics = Gdi.Graphics.ToGdiplusGraphics(this._gdiGraphics);
				}
				return this._gdiplusGraphics;
			}
		}

		//
		// Assign or retrieve the Gdi graphics of the current painting context.
		//
		// <returns> The Gdi+ graphics. If the current graphics is not this kind of graphics, a new object will be created according to the base type and then assigned to the property. </returns>
		public GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics GdiGraphics
		{
			get
			{
				// Mirror of GdiplusGraphics: requesting the GDI base drops a derived GDI+ surface.
				if (this._baseGraphicsType == GraphicsType.Gdi)
				{
					if (this._gdiplusGraphics != null)
					{
						this._gdiplusGraphics.Dispose();
						this._gdiplusGraphics = null;
					}
				}
				else if (this._gdiGraphics == null)
				{
					this._gdiGraphics = Gdi.Graphics.FromGdiplusGraphics(this._gdiplusGraphics, _keptClipRegion);
				}
				return _gdiGraphics;
			}
		}

		// Methods
		//
		// Flush all the unfilled buffers.
		//
		public void Flush()
		{
			// Only the derived surface is released; the base surface belongs to the caller and
			// stays open.
			switch (this._baseGraphicsType)
			{
				case GraphicsType.Gdiplus:
					if (this._gdiGraphics != null)
					{
						this._gdiGraphics.Dispose();
						this._gdiGraphics = null;
					}
					break;

				case GraphicsType.Gdi:
					
					if (this._gdiplusGraphics != null)
					{
						// Pending GDI+ output is flushed before disposal so it reaches the GDI
						// surface.
						this._gdiplusGraphics.Flush();
						this._gdiplusGraphics.Dispose();
						this._gdiplusGraphics = null;
					}
					break;
			}
		}

		// Properties

		// Summary:
		//     Gets graphics type of the base(default) graphics.
		//
		// Returns:
		//     The specified base graphics type.
		internal GraphicsType BaseGraphicsType
		{
			get { return _baseGraphicsType; }
		}

		//
		// Gets graphics type of the current graphics.
		//
		// <returns> The actual graphics type of the current graphics. </returns>
		internal GraphicsType CurrentGraphicsType
		{
			get
			{
				// The derived surface, if present, is the one currently in use.
				if (_baseGraphicsType == GraphicsType.Gdiplus)
				{
					if (this._gdiGraphics != null)
					{
						return GraphicsType.Gdi;
					}
					return GraphicsType.Gdiplus;
				}

				if (this._gdiplusGraphics != null)
				{
					return GraphicsType.Gdiplus;
				}
				return GraphicsType.Gdi;
			}
		}

		// Methods
		//
		// Releases the resources occupied by the temporary buffer.
		//
		public void Dispose()
		{
			// Disposes the derived surface only; the base surface passed to the constructor is not
			// disposed here.
			switch (_baseGraphicsType)
			{
				case GraphicsType.Gdiplus:
					if (this._gdiGraphics != null)
					{
						this._gdiGraphics.Dispose();
					}
					break;

				case GraphicsType.Gdi:
					if (this._gdiplusGraphics != null)
					{
						this._gdiplusGraphics.Dispose();
					}
					break;
			}
		}
	}
}
