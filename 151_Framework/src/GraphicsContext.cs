// GraphicsBackend is 094's GraphicsType (Gdiplus, Gdi): one enum for both parts.
using GraphicsBackend = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.GraphicsType;
/// <summary>
/// Wraps one drawing surface that starts as either a GDI+ Graphics or a DeviceGraphics, and makes
/// the other kind on demand. m_baseGraphicsType records which kind the caller supplied; the other
/// field holds a derived object only while one is in use.
/// </summary>
internal sealed class GraphicsContext : System.IDisposable
{
	private GraphicsBackend m_baseGraphicsType;

	private System.Drawing.Graphics m_graphics;

	private DeviceGraphics m_gdiGraphics;

    /// <summary>
    /// Handed to DeviceGraphics.FromGdiplusGraphics whenever GdiGraphics builds a device wrapper
    /// from a GDI+ base. The DeviceGraphics constructor leaves it false.
    /// </summary>
    private bool m_isHDCOwnedExternal = false;

    public GraphicsContext(System.Drawing.Graphics gpGraphics)
    {
		this.m_baseGraphicsType = GraphicsBackend.Gdiplus;
		this.m_graphics = gpGraphics;
		this.m_gdiGraphics = null;
	}

    public GraphicsContext(System.Drawing.Graphics gpGraphics, bool isHDCOwnedExternal) : this(gpGraphics)
    {
        this.m_isHDCOwnedExternal = isHDCOwnedExternal;
    }

    public GraphicsContext(DeviceGraphics gdiGraphics)
    {
		this.m_baseGraphicsType = GraphicsBackend.Gdi;
		this.m_graphics = null;
		this.m_gdiGraphics = gdiGraphics;
	}

	/// <summary>
	/// For a GDI+ base, this disposes any derived device wrapper before returning the original
	/// Graphics, so the two are not in use together. For a GDI base, it converts once and caches
	/// the result.
	/// </summary>
	public System.Drawing.Graphics GdiplusGraphics { get {
			if (this.m_baseGraphicsType == GraphicsBackend.Gdiplus) {
				if (this.m_gdiGraphics != null) {
					this.m_gdiGraphics.Dispose();
					this.m_gdiGraphics = null;
				}
			} else if (this.m_graphics == null) {
				this.m_graphics = DeviceGraphics.ToGdiplusGraphics(this.m_gdiGraphics);
			}
			return this.m_graphics;
		} }

	/// <summary>
	/// Mirrors GdiplusGraphics. A GDI base drops any derived Graphics first, and a GDI+ base
	/// creates a device wrapper on the first read and caches it.
	/// </summary>
	public DeviceGraphics GdiGraphics { get {
			if (this.m_baseGraphicsType == GraphicsBackend.Gdi) {
				if (this.m_graphics != null) {
					this.m_graphics.Dispose();
					this.m_graphics = null;
				}
			} else if (this.m_gdiGraphics == null) {
				this.m_gdiGraphics = DeviceGraphics.FromGdiplusGraphics(this.m_graphics, this.m_isHDCOwnedExternal);
			}
			return this.m_gdiGraphics;
		} }

	/// <summary>
	/// Releases only the derived object and keeps the base, so either accessor can rebuild it
	/// later. A derived Graphics is flushed before disposal so its pending drawing reaches the
	/// device.
	/// </summary>
	public void Flush()
    {
        switch (this.m_baseGraphicsType)
        {
        case GraphicsBackend.Gdiplus:
            if (this.m_gdiGraphics != null)
            {
                this.m_gdiGraphics.Dispose();
                this.m_gdiGraphics = null;
            }
            break;
        case GraphicsBackend.Gdi:
            if (this.m_graphics != null)
            {
                this.m_graphics.Flush();
                this.m_graphics.Dispose();
                this.m_graphics = null;
            }
            break;
        }
    }

	internal GraphicsBackend BaseGraphicsType { get {
			return this.m_baseGraphicsType;
		} }

	/// <summary>
	/// Reports the kind that is live right now: the derived kind while a derived object exists,
	/// otherwise the base kind. For example, a GDI+ base whose GdiGraphics was read reports Gdi
	/// until Flush runs.
	/// </summary>
	internal GraphicsBackend CurrentGraphicsType { get {
			if (this.m_baseGraphicsType == GraphicsBackend.Gdiplus) {
				if (this.m_gdiGraphics != null) {
					return GraphicsBackend.Gdi;
				} else {
					return GraphicsBackend.Gdiplus;
				}
			} else if (this.m_graphics != null) {
				return GraphicsBackend.Gdiplus;
			} else {
				return GraphicsBackend.Gdi;
			}
		} }

	/// <summary>
	/// Disposes only a derived object. The Graphics or DeviceGraphics passed to a constructor stays
	/// with whoever created it.
	/// </summary>
	public void Dispose()
    {
        switch (this.m_baseGraphicsType)
        {
        case GraphicsBackend.Gdiplus:
            if (this.m_gdiGraphics != null)
            {
                this.m_gdiGraphics.Dispose();
            }
            break;

        case GraphicsBackend.Gdi:
            if (this.m_graphics != null)
            {
                this.m_graphics.Dispose();
            }
            break;
        }
    }
}
