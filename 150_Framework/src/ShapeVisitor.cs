	/// <summary>
	/// Declares abstract drawing, filling, transform, reset, clear and flush operations on shapes
	/// and images. Subclasses supply every behaviour, including any state and call order.
	/// </summary>
	internal abstract class ShapeVisitor
	{
		public abstract void DrawShape(Shape shape, Pen2 pen);

		public abstract void FillShape(Shape shape, Brush2 brush);

		public abstract void DrawAndFillShape(Shape shape, Pen2 pen, Brush2 brush);

		public abstract void DrawImage(Image2 image);

		public abstract void Reset();

		public abstract void SetTransform(StrokeWidthBase transform);

		public abstract void Clear();

		public abstract void DrawShapeOutline(Shape shape);

		public abstract void Flush();

		protected ShapeVisitor()
		{
		}
	}
