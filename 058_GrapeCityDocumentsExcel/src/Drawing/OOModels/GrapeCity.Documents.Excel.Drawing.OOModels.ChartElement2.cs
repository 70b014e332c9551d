/*
 * Base chart element holding six drawing parts (fill, line, shadow, glow, soft edge and 3-D) and
 * exposing them through IShapeEffects. The derived element classes call its Clone first and then
 * copy their own extra parts. Clone uses DeepClone for glow and soft edge and Clone for the other
 * four parts.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartElement2 : IShapeEffects
	{
		private OoDrawingModel fill;

		private SheetDrawingModel line;

		private SheetDrawingInfo shadow;

		private DrawingContainer glow;

		private DrawingContainerLite softEdge;

		private DrawingModelCollections threeD;

		public OoDrawingModel Fill
		{
			get
			{
				return fill;
			}
			set
			{
				fill = value;
			}
		}

		public SheetDrawingModel Line
		{
			get
			{
				return this.line;
			}
			set
			{
				this.line = value;
			}
		}

		public SheetDrawingInfo Shadow
		{
			get
			{
				return this.shadow;
			}
			set
			{
				this.shadow = value;
			}
		}

		public DrawingContainer Glow
		{
			get
			{
				return this.glow;
			}
			set
			{
				this.glow = value;
			}
		}

		public DrawingContainerLite SoftEdge
		{
			get
			{
				return softEdge;
			}
			set
			{
				softEdge = value;
			}
		}

		public DrawingModelCollections ThreeD
		{
			get
			{
				return threeD;
			}
			set
			{
				threeD = value;
			}
		}

		public ChartElement2 Clone()
		{
			// MemberwiseClone creates an object of the runtime type, so a derived class can cast
			// this result back to its own type.
			ChartElement2 clone = (ChartElement2)base.MemberwiseClone();
			if (fill != null)
			{
				clone.fill = fill.Clone();
			}
			if (this.line != null)
			{
				clone.line = this.line.Clone();
			}
			if (this.shadow != null)
			{
				clone.shadow = this.shadow.Clone();
			}
			if (this.glow != null)
			{
				clone.glow = this.glow.DeepClone();
			}
			if (softEdge != null)
			{
				clone.softEdge = softEdge.DeepClone();
			}
			if (threeD != null)
			{
				clone.threeD = threeD.Clone();
			}
			return clone;
		}

		IShapeEffects IShapeEffects.Copy()
		{
			// This binds to ChartElement2.Clone, because the derived Clone methods hide it rather
			// than override it. Copying through IShapeEffects therefore copies only the six base
			// parts, even for a derived element.
			return this.Clone();
		}

		public ChartElement2()
			: base()
		{
		}
	}
}
