/// <summary>
/// Event data that carries a GraphicsContext and the rectangle to paint within. The constructor
/// sets both once, and both are exposed read-only.
/// </summary>
internal class ClipPaintEventArgs : System.EventArgs
{
    private GraphicsContext m_graphics;

	private System.Drawing.Rectangle m_clipRectangle;

    public System.Drawing.Rectangle ClipRectangle { get { return this.m_clipRectangle; } }

    public GraphicsContext Context { get { return this.m_graphics; } }
    public ClipPaintEventArgs(GraphicsContext graphics, System.Drawing.Rectangle clipRectangle)
    {
		this.m_graphics = graphics;
		this.m_clipRectangle = clipRectangle;
	}
}
